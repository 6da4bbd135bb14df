/*
 * Registers the agent's hub message handlers on a SignalR client connection, so a remote hub can
 * push rule, condition, signature, banner, mailbox, licence and setting changes into local storage
 * and can run directory queries against the entity's configured domain controllers. Most handlers
 * unwrap an incoming RequestResponseModel with ClientEncryptionHelper.VerifyAndDecrypt, call
 * PersistanceHelper, ADManager or TransportAgentHelper, and fill a response DTO. Handlers whose
 * lambda returns a value hand that DTO back through ReturnResponse as the result of the hub's
 * invocation. Several others instead report to the web portal through
 * ClientPublisher.NotifyWebPortal. Each handler catches its own exceptions, mostly reporting them
 * with HubClient.LogExceptionToControlServer, and AddListeners only registers handlers without
 * starting the connection.
 */
using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.PublisingAgent.Extension;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVelLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyveVel.Publisher.PublisingAgent.HubClient
{
    /// <summary>
    /// Has no fields and one static method, so all state a handler touches lives behind
    /// PersistanceHelper, HubClient and ClientPublisher rather than in this class.
    /// </summary>
    public class ClientListener
    {
        /// <summary>
        /// Each conn.On call binds a hub method name to a lambda. The generic arguments give the
        /// argument types, and where the lambda returns a value the last one is the result type
        /// sent back to the hub for that invocation; so On&lt;RequestResponseModel&gt; means an
        /// incoming argument for UpdateSentItems but a returned result for IsAgentAlive.
        /// </summary>
        public static void AddListeners(Microsoft.AspNetCore.SignalR.Client.HubConnection conn)
        {

            // The decrypted payload is a flag: true clears the stored JWT before disconnecting,
            // false disconnects but keeps the token. Nothing is returned to the hub.
            conn.On<RequestResponseModel>("DisconnectClient", input =>
            {
                try
                {
                    bool isLoggedOut = ClientEncryptionHelper.VerifyAndDecrypt<bool>(input);

                    if (isLoggedOut)
                    {
                        PersistanceHelper.UpdateJwtToken("");
                    }
                    // Reached for either flag value; only an exception from decryption or the
                    // token update skips the disconnect and goes to the catch.
                    HubClient.DisconnectFromHUB();
                }
                catch (Exception ex)
                {
                    // Unlike the other handlers, failures here are not sent through
                    // HubClient.LogExceptionToControlServer; they go to the local agent log and
                    // then, when a token is available, straight to the publisher service.
                    Common.Shared.Logger.Logger.LogAgentException("Publishing Agent Client", "Authenticate", "", (ex.Message + ex.InnerException?.Message));

                    // A null or empty stored client token skips the remote report, leaving the
                    // local log entry as the only record of the failure.
                    string clientToken = PersistanceHelper.GetClientToken();

                    if (!string.IsNullOrEmpty(clientToken))
                    {
                        var publisherClient = new ServiceClient.PublisherServiceClient(clientToken);
                        // ExceptionType is the runtime class name of the exception, and a missing
                        // inner exception becomes an empty InnerMessage instead of null.
                        publisherClient.LogErrors(new AppErrorDto
                        {
                            ActionName = "DisconnectClient",
                            DateAdded = DateTime.UtcNow,
                            ExceptionType = ex.GetType().Name,
                            InnerMessage = ex.InnerException?.Message ?? "",
                            Message = ex.Message,
                            InputParam = ex.Source,
                            StackTrace = ex.StackTrace,
                            Type = 1,
                            Username = "Publishing Agent"
                        });
                    }
                }
            });


            //listen to publish add rule API
            conn.On<RequestResponseModel, RequestResponseModel>("PublishAddRule", input =>
            {
                // ActionName tells the receiver which hub operation this result answers; the other
                // fields are filled only as far as the steps below get.
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "PublishAddRule";
                try
                {
                    // A null result skips every write, so the hub gets back a response carrying
                    // just ActionName.
                    var ruleModel = ClientEncryptionHelper.VerifyAndDecrypt<RuleDetailDto>(input);

                    if (ruleModel != null)
                    {
                        // Jwt and ReferenceId from the request are echoed so the result can be
                        // tied back to the rule that was sent.
                        response.JwtToken = ruleModel.Jwt;
                        response.ReferenceId = ruleModel.ReferenceId;

                        // Upsert on ReferenceId: both branches take the same arguments, so
                        // publishing the same rule twice updates the stored row the second time
                        // instead of adding a duplicate.
                        bool ruleExist = PersistanceHelper.CheckRuleExist(ruleModel.ReferenceId);
                        //add/update the rule info into DC
                        if (ruleExist)
                        {
                            response.IsSuccess = PersistanceHelper.UpdateRule(ruleModel.ReferenceId, ruleModel.OrganizationReferenceId, ruleModel.Organization,
                               ruleModel.IsEnabled, ruleModel.Priority, ruleModel.IsStopProcessing, ruleModel.IsAppliedOnTop, ruleModel.IsLogicalAND);
                        }
                        else
                        {
                            response.IsSuccess = PersistanceHelper.InsertRule(ruleModel.ReferenceId, ruleModel.OrganizationReferenceId,
                               ruleModel.Organization, ruleModel.IsEnabled, ruleModel.Priority, ruleModel.IsStopProcessing, ruleModel.IsAppliedOnTop, ruleModel.IsLogicalAND);
                        }
                        //Add/Update Rule Conditions
                        if (response.IsSuccess)
                        {
                            // Conditions are replaced as a set. A null RuleConditions leaves
                            // stored conditions as they are; a non-null list, even an empty one,
                            // first deletes all conditions of the rule. If that delete returns
                            // false, the loop and body-flag step are skipped, IsSuccess keeps its
                            // true from the rule write, and the signature is still stored.
                            if (ruleModel.RuleConditions != null && PersistanceHelper.DeleteAllConditionsForRule(ruleModel.ReferenceId))
                            {
                                foreach (var item in ruleModel.RuleConditions)
                                {
                                    bool conditionExists = PersistanceHelper.CheckRuleConditionExist(item.ReferenceId);
                                    if (conditionExists)
                                    {
                                        // IsSuccess accumulates with &=, so with three conditions
                                        // whose writes return true, false, true it ends false, yet
                                        // all three writes are still attempted.
                                        response.IsSuccess &= PersistanceHelper.UpdateRuleCondition(item.ReferenceId, item.RuleReferenceId, item.Field, item.Operator, item.Value, item.IsException);
                                    }
                                    else
                                    {
                                        response.IsSuccess &= PersistanceHelper.InsertRuleCondition(item.ReferenceId, item.RuleReferenceId, item.Field, item.Operator, item.Value, item.IsException);
                                    }
                                }
                                //Check and update Body Condition
                                if (response.IsSuccess)
                                {
                                    // Runs only when every condition write returned true, and
                                    // replaces IsSuccess with the result of storing the rule's
                                    // body-condition flag.
                                    response.IsSuccess = PersistanceHelper.IsContainBodyCondition(ruleModel.ReferenceId, ruleModel.IsContainBodyCondition);
                                }
                            }

                            // At this point a false IsSuccess can only come from the conditions
                            // step, because the rule write already succeeded; the signature is
                            // then skipped and the conditions message is reported.
                            if (response.IsSuccess)
                            {
                                // The signature is written last, so a false result here leaves the
                                // rule and its conditions already stored; IsSuccess then reflects
                                // only this call and no ErrorDetails text is set.
                                response.IsSuccess = PersistanceHelper.UpdateRuleSignature(ruleModel.ReferenceId, ruleModel.Type, ruleModel.SigHtml, ruleModel.SigText, ruleModel.SigRtf);
                            }
                            else
                            {
                                response.ErrorDetails = "Some error Occurred while adding Rule Conditions.";
                            }
                        }
                        else
                        {
                            // Reached when InsertRule or UpdateRule returned false; no condition
                            // or signature writes are attempted.
                            response.ErrorDetails = "Some error Occurred while adding Rule.";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Earlier writes are not undone when a later step throws; the caller gets the
                    // outer message followed directly by any inner message.
                    HubClient.LogExceptionToControlServer("PublishAddRule", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
                // Every path, including the catch, reaches this return, so the hub always receives
                // a response for the invocation.
                return response.ReturnResponse(true);
            });

            conn.On<RequestResponseModel, RequestResponseModel>("PublishDeleteRule", input =>
            {
                ClientResponseDto response = new ClientResponseDto();
                var ruleReferenceId = ClientEncryptionHelper.VerifyAndDecrypt<int>(input);
                response.ActionName = "PublishDeleteRule";
                try
                {
                    // The rule's ID is echoed back, and IsSuccess is whatever DeleteRule reports
                    // for it.
                    response.ReferenceId = ruleReferenceId;

                    //remove the rule info into DC
                    response.IsSuccess = PersistanceHelper.DeleteRule(ruleReferenceId);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PublishDeleteRule", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }

                return response.ReturnResponse(true);
            });

            //publish banner from control server
            conn.On<RequestResponseModel, RequestResponseModel>("PublishBanner", input =>
            {

                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "PublishBanner";
                var model = ClientEncryptionHelper.VerifyAndDecrypt<PublishBannerDto>(input);
                try
                {
                    // The JWT is echoed, but ReferenceId is not set on this response, unlike in
                    // the rule handlers.
                    response.JwtToken = model.Jwt;
                    // Same upsert pattern as the rules, keyed on the banner's ReferenceId, with
                    // the whole DTO handed to UpdateBanner or AddBanner.
                    bool bannerExist = PersistanceHelper.CheckBanner(model.ReferenceId);
                    if (bannerExist)
                    {
                        response.IsSuccess = PersistanceHelper.UpdateBanner(model);
                    }
                    else
                    {
                        response.IsSuccess = PersistanceHelper.AddBanner(model);
                    }
                    if (response.IsSuccess)
                    {
                        // Banner exceptions are replaced as a set, and only after the banner write
                        // succeeded. Neither the delete nor the inserts change IsSuccess. A null
                        // BannerExceptions list throws in the foreach after the old exceptions are
                        // already deleted, and the catch then fills ErrorDetails while IsSuccess
                        // stays true.
                        PersistanceHelper.DeleteAllExceptionsForBanner(model.ReferenceId);
                        foreach (var item in model.BannerExceptions)
                        {
                            PersistanceHelper.InsertBannerException(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PublishBanner", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }


                return response.ReturnResponse(true);
            });

            //delete banner from control server
            conn.On<RequestResponseModel, RequestResponseModel>("PublishDeleteBanner", input =>
            {
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "PublishDeleteBanner";
                var bannerReferenceId = ClientEncryptionHelper.VerifyAndDecrypt<int>(input);
                try
                {
                    response.ReferenceId = bannerReferenceId;
                    // The banner ID is echoed back, and IsSuccess is DeleteBanner's result.
                    response.IsSuccess = PersistanceHelper.DeleteBanner(bannerReferenceId);
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("PublishDeleteBanner", ex, "Publishing Agent Client");
                }

                return response.ReturnResponse(true);
            });

            //listen authentication status 
            conn.On<StatusDto>("TokenAuthenticationResponse", status =>
            {
                // The status object goes straight to HubClient.UpdateAuthResponse; nothing is sent
                // back because the handler has no result type.
                try
                {
                    //Update Authentication Response received from Control Server
                    HubClient.UpdateAuthResponse(status);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("TokenAuthenticationResponse", ex, "Publishing Agent Client");
                }
            });

            //check if publishing agent is alive
            conn.On<RequestResponseModel>("IsAgentAlive", () =>
            {
                // Needs no input and touches no storage: it always answers IsSuccess true, so any
                // reply means the agent received and handled the call.
                return new StatusDto { IsSuccess = true }.ReturnResponse(true);
            });

            //Update Sent Items setting 
            conn.On<RequestResponseModel>("UpdateSentItems", input =>
            {
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "UpdateSentItems";
                bool isUpdated = ClientEncryptionHelper.VerifyAndDecrypt<bool>(input);
                try
                {
                    // The decrypted flag is passed unchanged to the stored sent-items setting.
                    response.IsSuccess = PersistanceHelper.UpdateSentItems(isUpdated);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("UpdateSentItems", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
            });

            //Listen to sync rule api from control
            conn.On<RuleDetailDto>("SyncRule", ruleModel =>
            {
                // Runs the same rule, condition, body-flag and signature sequence as
                // PublishAddRule. Here the RuleDetailDto arrives as a plain hub argument without
                // VerifyAndDecrypt, no JWT is echoed, and nothing is returned to the hub. Changes
                // to that write sequence should be kept in step in both handlers.
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "SyncRule";
                response.ReferenceId = ruleModel.ReferenceId;
                try
                {
                    if (ruleModel != null)
                    {
                        bool ruleExist = PersistanceHelper.CheckRuleExist(ruleModel.ReferenceId);
                        //add/update the rule info into DC
                        if (ruleExist)
                        {
                            response.IsSuccess = PersistanceHelper.UpdateRule(ruleModel.ReferenceId, ruleModel.OrganizationReferenceId, ruleModel.Organization,
                               ruleModel.IsEnabled, ruleModel.Priority, ruleModel.IsStopProcessing, ruleModel.IsAppliedOnTop, ruleModel.IsLogicalAND);
                        }
                        else
                        {
                            response.IsSuccess = PersistanceHelper.InsertRule(ruleModel.ReferenceId, ruleModel.OrganizationReferenceId,
                               ruleModel.Organization, ruleModel.IsEnabled, ruleModel.Priority, ruleModel.IsStopProcessing, ruleModel.IsAppliedOnTop, ruleModel.IsLogicalAND);
                        }
                        //Add/Update Rule Conditions
                        if (response.IsSuccess)
                        {
                            // As in PublishAddRule, a null condition list keeps the existing
                            // conditions, and a failed delete skips straight to the signature
                            // step.
                            if (ruleModel.RuleConditions != null && PersistanceHelper.DeleteAllConditionsForRule(ruleModel.ReferenceId))
                            {
                                foreach (var item in ruleModel.RuleConditions)
                                {
                                    bool conditionExists = PersistanceHelper.CheckRuleConditionExist(item.ReferenceId);
                                    if (conditionExists)
                                    {
                                        // A single false condition write turns IsSuccess false for
                                        // the rest of the loop, while later conditions are still
                                        // written.
                                        response.IsSuccess &= PersistanceHelper.UpdateRuleCondition(item.ReferenceId, item.RuleReferenceId, item.Field, item.Operator, item.Value, item.IsException);
                                    }
                                    else
                                    {
                                        response.IsSuccess &= PersistanceHelper.InsertRuleCondition(item.ReferenceId, item.RuleReferenceId, item.Field, item.Operator, item.Value, item.IsException);
                                    }

                                }
                                //Check and update Body Condition
                                if (response.IsSuccess)
                                {
                                    response.IsSuccess = PersistanceHelper.IsContainBodyCondition(ruleModel.ReferenceId, ruleModel.IsContainBodyCondition);
                                }
                            }

                            // A false here comes from the conditions or body-flag step, since the
                            // rule write already succeeded.
                            if (response.IsSuccess)
                            {
                                response.IsSuccess = PersistanceHelper.UpdateRuleSignature(ruleModel.ReferenceId, ruleModel.Type, ruleModel.SigHtml, ruleModel.SigText, ruleModel.SigRtf);
                            }
                            else
                            {
                                response.ErrorDetails = "Some error Occurred while adding Rule Conditions.";
                            }
                        }
                        else
                        {
                            // Only reached when the rule insert or update returned false;
                            // conditions and signature stay untouched.
                            response.ErrorDetails = "Some error Occurred while adding Rule.";
                        }
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("SyncRule", ex, "Publishing Agent Client");
                }
            });

            //Log if Host already exists error received from control server
            conn.On<StatusDto>("NotifyConnectionAlreadyExist", details =>
            {
                try
                {
                    // Only records the hub's ErrorDetails in the local agent log; the connection
                    // itself is left as it is.
                    Common.Shared.Logger.Logger.LogAgentException("Publishing Agent Client", "Notification Already Exist", "", details.ErrorDetails);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("NotifyConnectionAlreadyExist", ex, "Publishing Agent Client");
                }
            });

            //restart service from control server
            conn.On("RestartAgent", () =>
            {
                try
                {
                    // Restarts the service registered as CyveVelAgentService through
                    // ServiceHelper; the handler takes no arguments and sends no reply.
                    Common.Shared.Helpers.ServiceHelper.RestartService("CyveVelAgentService");
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("RestartAgent", ex, "Publishing Agent Client");
                    // A failed restart is reported twice: to the control server with the
                    // exception, and to the local log with a fixed message.
                    Common.Shared.Logger.Logger.LogAgentException("RestartAgent", "", "", "Service restart called by publishing hub.");
                }
            });

            conn.On<RequestResponseModel>("GetUsedMailboxCount", () =>
            {
                // Starts at 0, so an exception returns the same 0 as an entity with no mailboxes.
                int mbxCount = 0;
                try
                {
                    mbxCount = PersistanceHelper.GetEntityMailboxCount();
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("GetUsedMailboxCount", ex, "Publishing Agent Client");
                }
                return mbxCount.ReturnResponse(true);
            });

            //validate user
            conn.On<RequestResponseModel, RequestResponseModel>("ValidateUser", model =>
            {
                // The default ADUserResponseDto is returned when entity details are missing, no
                // domain controller is configured, or any step throws.
                ADUserResponseDto responseModel = new ADUserResponseDto();
                try
                {
                    LoginModel entityModel = ClientEncryptionHelper.VerifyAndDecrypt<LoginModel>(model);

                    var entityInfo = PersistanceHelper.GetEntityDetails();

                    // Directory work needs stored entity details with at least one domain
                    // controller. The condition reads DCConfiguration and DomainControllers
                    // directly, so a null in either throws and lands in the catch.
                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        // Built from entity details read again on this call, so the next
                        // invocation uses any change to the stored domain controller settings. The
                        // password comes from DCConfiguration.DecryptedPassword.
                        DCSetting DCSetting = new DCSetting
                        {
                            DC = entityInfo.DCConfiguration.DomainControllers,
                            Password = entityInfo.DCConfiguration.DecryptedPassword,
                            Username = entityInfo.DCConfiguration.Username
                        };

                        // The decrypted username and password are checked through ADManager with
                        // the full controller list, the entity's OrganizationalUnits, its
                        // SecurityType and its IsGCEnabled flag.
                        responseModel = Common.Shared.Helpers.ADManager.ValidateUser(entityModel.Username,
                            entityModel.Password, DCSetting, entityInfo.OrganizationalUnits, entityInfo.DCConfiguration.SecurityType,entityInfo.DCConfiguration.IsGCEnabled);

                        responseModel.ReturnResponse(true);
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("ValidateUser", ex, "Publishing Agent Client");
                }
                return responseModel.ReturnResponse(true);
            });

            // check mailbox deletion
            conn.On<RequestResponseModel, RequestResponseModel>("CheckMailboxDeletion", model =>
            {
                // Starts as an empty DeletedMailboxDto, which is what the hub receives when no
                // domain controller is configured or a step throws.
                DeletedMailboxDto response = new DeletedMailboxDto();
                try
                {
                    GeneralRequestModel inputModel = ClientEncryptionHelper.VerifyAndDecrypt<GeneralRequestModel>(model);

                    var entityInfo = PersistanceHelper.GetEntityDetails();
                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        DCSetting DCSetting = new DCSetting
                        {
                            DC = entityInfo.DCConfiguration.DomainControllers,
                            Password = entityInfo.DCConfiguration.DecryptedPassword,
                            Username = entityInfo.DCConfiguration.Username
                        };

                        // inputModel.Property holds the value to check; unlike ValidateUser, no
                        // organizational units are passed.
                        response = Common.Shared.Helpers.ADManager.CheckMailboxDeletion(inputModel.Property, DCSetting, entityInfo.DCConfiguration.SecurityType,entityInfo.DCConfiguration.IsGCEnabled);
                        response.ReturnResponse(true);
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("CheckMailboxDeletion", ex, "Publishing Agent Client");
                }
                return response.ReturnResponse(true);
            });

            //validate user
            conn.On<RequestResponseModel, RequestResponseModel>("ValidateAzureUser", model =>
            {
                // Same structure as CheckMailboxDeletion: decrypt, load entity details, build
                // DCSetting, and return the default DTO on missing configuration or an exception.
                ADUserResponseDto response = new ADUserResponseDto();
                try
                {
                    GeneralRequestModel inputModel = ClientEncryptionHelper.VerifyAndDecrypt<GeneralRequestModel>(model);
                    var entityInfo = PersistanceHelper.GetEntityDetails();

                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        DCSetting DCSetting = new DCSetting
                        {
                            DC = entityInfo.DCConfiguration.DomainControllers,
                            Password = entityInfo.DCConfiguration.DecryptedPassword,
                            Username = entityInfo.DCConfiguration.Username
                        };
                        // Only the request's Property and the stored connection settings are
                        // passed; the request itself carries no password here.
                        response = Common.Shared.Helpers.ADManager.ValidateAzureUser(inputModel.Property, DCSetting, entityInfo.DCConfiguration.SecurityType, entityInfo.DCConfiguration.IsGCEnabled);
                        response.ReturnResponse(true);
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("ValidateAzureUser", ex, "Publishing Agent Client");
                }
                return response.ReturnResponse(true);
            });

            //checkadngroup api
            conn.On<RequestResponseModel, RequestResponseModel>("CheckAndCreateGroup", input =>
            {
                // The default StatusDto is returned if no controller is configured or a step
                // throws.
                StatusDto response = new StatusDto();
                try
                {
                    GeneralRequestModel inputModel = ClientEncryptionHelper.VerifyAndDecrypt<GeneralRequestModel>(input);

                    var entityInfo = PersistanceHelper.GetEntityDetails();
                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        DCSetting DCSetting = new DCSetting
                        {
                            DC = entityInfo.DCConfiguration.DomainControllers,
                            Password = entityInfo.DCConfiguration.DecryptedPassword,
                            Username = entityInfo.DCConfiguration.Username
                        };
                        // Unlike the other directory handlers, this one uses only the first domain
                        // controller, passes username and password separately, and fixes the
                        // protocol argument to "LDAP". First cannot throw here because the Count >
                        // 0 check ran first.
                        response = Common.Shared.Helpers.ADManager.CreateGroup(inputModel.Property, entityInfo.OrganizationalUnits,
                             DCSetting.DC.First(), DCSetting.Username, DCSetting.Password, "LDAP");
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("CheckAndCreateGroup", ex, "Publishing Agent Client");
                }

                return response.ReturnResponse(true);
            });

            //get ou api
            conn.On<RequestResponseModel, RequestResponseModel>("GetOUs", input =>
            {
                // Starts as an empty list, so the hub receives an empty list rather than null when
                // nothing is configured or an exception occurs.
                List<ADTreeDto> OUs = new List<ADTreeDto>();
                try
                {
                    GeneralRequestModel inputModel = ClientEncryptionHelper.VerifyAndDecrypt<GeneralRequestModel>(input);

                    var entityInfo = PersistanceHelper.GetEntityDetails();

                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        // Only the first domain controller is queried; FirstOrDefault always finds
                        // one here because the list was checked to be non-empty.
                        OUs = Common.Shared.Helpers.ADManager.GetOusList(entityInfo.DCConfiguration.DomainControllers.FirstOrDefault(), entityInfo.DCConfiguration.Username,
                            entityInfo.DCConfiguration.DecryptedPassword, inputModel.Property, entityInfo.DCConfiguration.SecurityType, entityInfo.DCConfiguration.IsGCEnabled);
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("GetOUs", ex, "Publishing Agent Client");
                }
                return OUs.ReturnResponse(true);
            });

            //Get AD Groups API
            conn.On<RequestResponseModel, RequestResponseModel>("GetAllGroups", input =>
            {
                ADGroupsList response = new ADGroupsList();
                try
                {
                    var inputModel = ClientEncryptionHelper.VerifyAndDecrypt<GeneralRequestModel>(input);

                    var entityInfo = PersistanceHelper.GetEntityDetails();

                    // A null or empty Property falls back to the entity's OrganizationalUnits. If
                    // entity details are missing, entityInfo?. makes Property null, and the check
                    // below then skips the query anyway.
                    if (string.IsNullOrEmpty(inputModel.Property))
                    {
                        inputModel.Property = entityInfo?.OrganizationalUnits;
                    }

                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        // Queries the first domain controller with the stored credentials and the
                        // request's Property, or its substituted value.
                        response = Common.Shared.Helpers.ADManager.GetGroups(entityInfo.DCConfiguration.DomainControllers.FirstOrDefault(), entityInfo.DCConfiguration.Username,
                            entityInfo.DCConfiguration.DecryptedPassword, inputModel.Property, entityInfo.DCConfiguration.SecurityType, entityInfo.DCConfiguration.IsGCEnabled);

                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("GetAllGroups", ex, "Publishing Agent Client");
                }
                return response.ReturnResponse(true);
            });

            //Get AD Groups Members API
            conn.On<RequestResponseModel, RequestResponseModel>("GetGroupMembers", input =>
            {
                // Returned as an empty ADGroupMembersListDto when configuration is missing or a
                // step throws.
                ADGroupMembersListDto response = new ADGroupMembersListDto();
                try
                {
                    var inputModel = ClientEncryptionHelper.VerifyAndDecrypt<GeneralRequestModel>(input);

                    var entityInfo = PersistanceHelper.GetEntityDetails();

                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {
                        DCSetting DCSetting = new DCSetting
                        {
                            DC = entityInfo.DCConfiguration.DomainControllers,
                            Password = entityInfo.DCConfiguration.DecryptedPassword,
                            Username = entityInfo.DCConfiguration.Username
                        };
                        // inputModel.Property goes to GetGroupMembers together with the full
                        // controller list, the stored credentials and the security settings.
                        response = Common.Shared.Helpers.ADManager.GetGroupMembers(DCSetting, inputModel.Property, entityInfo.DCConfiguration.SecurityType, entityInfo.DCConfiguration.IsGCEnabled);
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("GetGroupMembers", ex, "Publishing Agent Client");
                }
                return response.ReturnResponse(true);
            });

            //get server ad connection
            conn.On<RequestResponseModel>("GetServerADConn", () =>
            {
                // IsSuccess starts false, so a missing configuration or an exception reports no
                // connection; it becomes true only when ConnectAgentsAD succeeds against the first
                // controller.
                var response = new StatusDto { IsSuccess = false };
                try
                {
                    var entityInfo = PersistanceHelper.GetEntityDetails();
                    if (entityInfo != null && entityInfo.DCConfiguration.DomainControllers.Count > 0)
                    {

                        response.IsSuccess = Common.Shared.Helpers.ADManager.ConnectAgentsAD(entityInfo.DCConfiguration.DomainControllers.FirstOrDefault(),
                            entityInfo.DCConfiguration.Username, entityInfo.DCConfiguration.DecryptedPassword, entityInfo.DCConfiguration.SecurityType, entityInfo.DCConfiguration.IsGCEnabled);

                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("GetServerADConn", ex, "Publishing Agent Client");
                }
                return response.ReturnResponse(true);
            });

            //Update Custom Delimeters API
            conn.On<RequestResponseModel>("UpdateCustomDelimeters", input =>
            {
                ClientResponseDto response = new ClientResponseDto();
                try
                {
                    var delimeters = ClientEncryptionHelper.VerifyAndDecrypt<CustomDelimeterListDto>(input);
                    // A null decrypted list is ignored rather than treated as a request to clear;
                    // PrepareForDisable stores an empty CustomDelimeterListDto instead.
                    if (delimeters != null)
                    {
                        response.IsSuccess = PersistanceHelper.UpdateCustomDelimeters(delimeters);
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateCustomDelimeters", ex, "Publishing Agent Client");
                }
            });

            //Update Split Message Settings API
            conn.On<RequestResponseModel>("UpdateIsSplitMessageSettings", input =>
            {
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "UpdateIsSplitMessageSettings";
                bool isSplit = ClientEncryptionHelper.VerifyAndDecrypt<bool>(input);
                try
                {
                    // The decrypted flag is stored as the split-message setting.
                    response.IsSuccess = PersistanceHelper.UpdateIsSplitMessage(isSplit);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("UpdateIsSplitMessageSettings", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
            });

            //Test Rules API
            conn.On<RequestResponseModel, RequestResponseModel>("TestRules", input =>
            {
                var response = new RuleTestResultDto();
                try
                {
                    // The decrypted mail is passed to TransportAgentHelper.SendTestMail, and its
                    // RuleTestResultDto is returned unchanged.
                    var mailDetails = ClientEncryptionHelper.VerifyAndDecrypt<CyveVelLib.Mail>(input);

                    response = TransportAgentHelper.SendTestMail(mailDetails);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("TestRules", ex, "Publishing Agent Client");
                    // Only the outer exception message is kept here, without the inner message
                    // that most other handlers append.
                    response.ErrorDetails = ex.Message;
                }
                return response.ReturnResponse(true);
            });

            //Get Sender's Properties API
            conn.On<RequestResponseModel, RequestResponseModel>("GetSenderProperties", input =>
            {
                var response = new ADUserPropertiesDto();
                try
                {
                    var request = ClientEncryptionHelper.VerifyAndDecrypt<SenderPropertiesRequestModel>(input);

                    // request.Sender and request.Thumbnail are passed through to
                    // TransportAgentHelper.GetUserProperties, and its DTO is returned as is.
                    response = TransportAgentHelper.GetUserProperties(request.Sender, request.Thumbnail);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("GetSenderProperties", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message;
                }
                return response.ReturnResponse(true);
            });

            //Add a Rule Conditions API
            conn.On<AddUpdateRuleConditionsDto>("PublishAddRuleCondition", ruleConditionsDto =>
            {
                // Replaces one rule's conditions without touching the rule row or its signature.
                // The hub argument is a plain AddUpdateRuleConditionsDto without VerifyAndDecrypt,
                // and the outcome goes to the web portal rather than back to the hub.
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "PublishAddRuleCondition";
                response.JwtToken = ruleConditionsDto.Jwt;
                response.ReferenceId = ruleConditionsDto.RuleReferenceId;

                try
                {
                    if (ruleConditionsDto != null)
                    {
                        //Remove all existing conditions for the rule
                        if (PersistanceHelper.DeleteAllConditionsForRule(ruleConditionsDto.RuleReferenceId))
                        {
                            // Seeds the &= chain with true; when DeleteAllConditionsForRule
                            // returns false, this line is never reached and IsSuccess is not set
                            // to true.
                            response.IsSuccess = true;
                            foreach (var item in ruleConditionsDto.RuleConditions)
                            {
                                bool conditionExists = PersistanceHelper.CheckRuleConditionExist(item.ReferenceId);
                                if (conditionExists)
                                {
                                    response.IsSuccess &= PersistanceHelper.UpdateRuleCondition(item.ReferenceId, item.RuleReferenceId,
                                        item.Field, item.Operator, item.Value, item.IsException);
                                }
                                else
                                {
                                    response.IsSuccess &= PersistanceHelper.InsertRuleCondition(item.ReferenceId, item.RuleReferenceId,
                                        item.Field, item.Operator, item.Value, item.IsException);
                                }
                            }
                            //Check and update Body Condition
                            if (response.IsSuccess)
                            {
                                // Stored only when every condition write succeeded, and its result
                                // becomes the final IsSuccess.
                                response.IsSuccess = PersistanceHelper.IsContainBodyCondition(ruleConditionsDto.RuleReferenceId, ruleConditionsDto.IsContainBodyCondition);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PublishAddRuleCondition", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
                // Runs after the try/catch on every path, so the portal is notified of both
                // successes and failures.
                ClientPublisher.NotifyWebPortal(response);
            });

            //Delete a Rule Condition API
            conn.On<int, string>("PublishDeleteRuleCondition", (referenceId, token) =>
            {
                // The condition ID and the token arrive as two plain arguments; the token is only
                // echoed in the response.
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "PublishDeleteRuleCondition";
                response.JwtToken = token;
                response.ReferenceId = referenceId;
                try
                {
                    // IsSuccess is DeleteRuleCondition's result; the rule's body-condition flag is
                    // not recalculated here.
                    response.IsSuccess = PersistanceHelper.DeleteRuleCondition(referenceId);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PublishDeleteRuleCondition", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
                ClientPublisher.NotifyWebPortal(response);
            });

            //Publish Update Rule Signature API
            conn.On<UpdateRuleSignatureDto>("PublishUpdateRuleSignature", ruleModel =>
            {
                // Updates only the signature of an already stored rule and reports the outcome to
                // the web portal.
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "PublishUpdateRuleSignature";
                response.JwtToken = ruleModel.Jwt;
                response.ReferenceId = ruleModel.ReferenceId;
                try
                {
                    if (ruleModel != null)
                    {
                        //check for rule existense
                        var rule = PersistanceHelper.GetRule(ruleModel.ReferenceId);

                        // The signature is written only when GetRule reports success. Otherwise
                        // IsSuccess is not assigned and no ErrorDetails text is set, so the portal
                        // receives a result with no message.
                        if (rule.IsSuccess)
                        {
                            response.IsSuccess = PersistanceHelper.UpdateRuleSignature(ruleModel.ReferenceId, ruleModel.Type, ruleModel.SigHtml, ruleModel.SigText,
                            ruleModel.SigRtf);
                        }
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PublishUpdateRuleSignature", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
                ClientPublisher.NotifyWebPortal(response);
            });

            //Update DC Settings API
            conn.On<string, string>("UpdateDCSettings", (dcSettings, token) =>
            {
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "UpdateDCSettings";
                response.JwtToken = token;
                try
                {
                    // dcSettings arrives as one string and is handed to UpdateDCSettings as given.
                    // Exceptions here are only copied into ErrorDetails and are not sent to
                    // LogExceptionToControlServer.
                    response.IsSuccess = PersistanceHelper.UpdateDCSettings(dcSettings);
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
                ClientPublisher.NotifyWebPortal(response);
            });

            //Update JWT Token API
            conn.On<string, string>("UpdateJwtToken", (newJwt, token) =>
            {
                ClientResponseDto response = new ClientResponseDto();
                response.ActionName = "UpdateJwtToken";
                response.JwtToken = token;
                try
                {
                    // The first argument is stored as the new JWT, while the second, token, is
                    // only echoed in the response sent to the portal.
                    response.IsSuccess = PersistanceHelper.UpdateJwtToken(newJwt);
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
                ClientPublisher.NotifyWebPortal(response);
            });

            //Update Agent Quota API
            conn.On<RequestResponseModel>("UpdateEntityLicensceQuota", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    int quota = ClientEncryptionHelper.VerifyAndDecrypt<int>(input);

                    //there is no policy left so blockage policy needs to be verified
                    if (quota == 0)
                    {
                        // A quota of 0 is stored only after ClientPublisher.VerifyEntityMbx
                        // confirms it; any other value, including a negative one, is stored at
                        // once. If verification returns false, the stored quota is left as it was
                        // and IsSuccess is not set.
                        CyveVel.Common.Shared.Logger.Logger.LogAgentMessage("EntityLicense has blockage limit.", "UpdateEntityLicensceQuota", true, true);
                        // .Result blocks this handler until the verification task finishes; if the
                        // task faults, an AggregateException reaches the catch with its message
                        // and inner message.
                        bool isEntityMbxVerified = ClientPublisher.VerifyEntityMbx().Result;
                        if (isEntityMbxVerified)
                        {
                            CyveVel.Common.Shared.Logger.Logger.LogAgentMessage("EntityLicense is verified.", "UpdateEntityLicensceQuota", true, true);
                            response.IsSuccess = PersistanceHelper.UpdateEntityLicense(quota);
                        }
                    }
                    else
                    {
                        response.IsSuccess = PersistanceHelper.UpdateEntityLicense(quota);
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateEntityLicensceQuota", ex, "Publishing Agent Client");
                }
            });

            //Update Organization Quota API
            conn.On<RequestResponseModel>("UpdateOrganizationLicensceQuota", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var quotaInfo = ClientEncryptionHelper.VerifyAndDecrypt<List<OrganizationLicenseDto>>(input);

                    // A null list leaves all stored organization licenses in place, while an empty
                    // list deletes them all and adds none.
                    if (quotaInfo != null)
                    {
                        // Because deletion comes first, an organization with count 0 whose
                        // verification fails ends up with no stored license at all.
                        PersistanceHelper.DeleteOrganizationLicense();
                        foreach (var item in quotaInfo)
                        {

                            //apply blockage policy
                            if (item.Count == 0)
                            {
                                CyveVel.Common.Shared.Logger.Logger.LogAgentMessage("Organization has blockage limit.", "UpdateOrganizationLicensceQuota", true, true);
                                // As with the entity quota, .Result waits here for each
                                // organization's verification before the loop moves on.
                                bool isOrgVerified = ClientPublisher.VerifyOrganizationQuota(item.ReferenceId).Result;
                                if (isOrgVerified)
                                {
                                    CyveVel.Common.Shared.Logger.Logger.LogAgentMessage("Organization is verified.", "UpdateOrganizationLicensceQuota", true, true);
                                    response.IsSuccess = PersistanceHelper.AddOrganizationLicense(item.ReferenceId, item.Count);
                                }
                            }
                            else
                            {
                                // IsSuccess is overwritten by each write, so it reflects the last
                                // organization actually written. For example, A with count 5 is
                                // written and returns true, then B with count 0 fails verification
                                // and is skipped; the result stays true from A.
                                response.IsSuccess = PersistanceHelper.AddOrganizationLicense(item.ReferenceId, item.Count);
                            }


                        }
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateOrganizationLicensceQuota", ex, "Publishing Agent Client");
                }
            });

            //Update Organization Level Settings API
            conn.On<RequestResponseModel>("UpdateOrganizationLevelSettings", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    bool isOrgLevel = ClientEncryptionHelper.VerifyAndDecrypt<bool>(input);
                    // The decrypted flag is stored as the organization-level setting.
                    PersistanceHelper.UpdateOrganizationLevelSettings(isOrgLevel);
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateOrganizationLevelSettings", ex, "Publishing Agent Client");
                }
            });

            //Update Entity Mailbox API
            conn.On<RequestResponseModel>("AddUpdateEntityMailbox", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var mailboxInfo = ClientEncryptionHelper.VerifyAndDecrypt<EntityMailboxDto>(input);
                    // The decrypted mailbox and organization ID are stored together; a null DTO
                    // throws here and is reported through the catch.
                    response.IsSuccess = PersistanceHelper.AddEntityMailbox(mailboxInfo.Mailbox, mailboxInfo.OrganizationId);
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("AddUpdateEntityMailbox", ex, "Publishing Agent Client");
                }
            });

            //Get Entity's Mailboxes API
            conn.On<RequestResponseModel>("GetEntityMailboxes", () =>
            {
                var response = new MailboxDto();
                try
                {
                    response.Mailboxes = PersistanceHelper.GetEntityMailboxes();
                    // IsSuccess is true whenever GetEntityMailboxes returns without throwing,
                    // whatever the list holds.
                    response.IsSuccess = true;
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("GetEntityMailboxes", ex, "Publishing Agent Client");
                }

                return response.ReturnResponse(true);
            });

            //REMOVE ENTITY MAILBOXES API
            conn.On<RequestResponseModel, RequestResponseModel>("RemoveEntityMailbox", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var mailboxes = ClientEncryptionHelper.VerifyAndDecrypt<List<string>>(input);

                    // Each address is removed in turn, and IsSuccess is set only after the whole
                    // list. An exception part-way leaves the earlier mailboxes removed and the
                    // response failed.
                    foreach (var mailbox in mailboxes)
                    {
                        PersistanceHelper.RemoveEntityMailbox(mailbox, true);
                    }
                    response.IsSuccess = true;
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("RemoveEntityMailbox", ex, "Publishing Agent Client");
                }

                return response.ReturnResponse(true);
            });

            //Prepare for Disable Signature Stamping on Exchange API
            conn.On<RequestResponseModel>("PrepareForDisable", () =>
            {
                // Rules, banners, mailboxes and delimiters are cleared in a fixed order before
                // stamping is switched off. If one step throws, the later clears and the stamping
                // change are skipped. The clears' return values are not checked, so IsSuccess
                // reflects only EnableDisableSignatureStamping.
                var response = new StatusDto();
                try
                {
                    //Remove Rules, Banners, Delimeters and Mailboxes
                    PersistanceHelper.DeleteAllRules();
                    PersistanceHelper.DeleteAllBanners();
                    PersistanceHelper.RemoveAllMailboxes();
                    // Stores an empty delimiter list through the same PersistanceHelper call that
                    // the UpdateCustomDelimeters handler uses.
                    PersistanceHelper.UpdateCustomDelimeters(new CustomDelimeterListDto());
                    //Update Agent Setting
                    response.IsSuccess = PersistanceHelper.EnableDisableSignatureStamping(false);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PrepareForDisable", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message;
                }
                return response.ReturnResponse(true);
            });

            //Prepare for Enable Signature Stamping on Exchange API
            conn.On<RequestResponseModel>("PrepareForEnable", () =>
            {
                // Only switches stamping back on; nothing cleared by PrepareForDisable is restored
                // here.
                var response = new StatusDto();
                try
                {
                    //Update Agent Setting
                    response.IsSuccess = PersistanceHelper.EnableDisableSignatureStamping(true);
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("PrepareForEnable", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message;
                }
                return response.ReturnResponse(true);
            });

            //Sync Entity Mailboxes API
            conn.On<RequestResponseModel>("SyncEntityMailboxes", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var mailboxInfoList = ClientEncryptionHelper.VerifyAndDecrypt<EntityMailboxListDto>(input);
                    // Full replace: all stored mailboxes are removed, then each listed one is
                    // added. A null EntityMailboxes or a throw inside the loop leaves only the
                    // mailboxes added so far. Individual AddEntityMailbox results are not checked.
                    PersistanceHelper.RemoveAllMailboxes();
                    foreach (var mailboxInfo in mailboxInfoList.EntityMailboxes)
                    {
                        PersistanceHelper.AddEntityMailbox(mailboxInfo.Mailbox, mailboxInfo.OrganizationId);
                    }
                }
                catch (Exception ex)
                {
                    HubClient.LogExceptionToControlServer("SyncEntityMailboxes", ex, "Publishing Agent Client");
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                }
            });

            //Update Entity Debug Setting API
            conn.On<RequestResponseModel>("UpdateEntityDebugSetting", input =>
            {
                ClientResponseDto response = new ClientResponseDto();
                try
                {
                    var setting = ClientEncryptionHelper.VerifyAndDecrypt<AgentDebugSettingPublishDto>(input);
                    if (setting != null)
                    {
                        // A null setting is skipped; otherwise the whole DTO goes to
                        // UpdateEntityDebugSetting and its result becomes IsSuccess.
                        response.IsSuccess = PersistanceHelper.UpdateEntityDebugSetting(setting);
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateEntityDebugSetting", ex, "Publishing Agent Client");
                }
            });

            // Revert Debug Logs Setting API
            conn.On("RevertDebugLogsSettings", () =>
            {
                ClientResponseDto response = new ClientResponseDto();
                try
                {
                    // Takes no arguments and restores the debug settings through
                    // PersistanceHelper.RevertDebugSettings.
                    response.IsSuccess = PersistanceHelper.RevertDebugSettings();
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("RevertDebugLogsSettings", ex, "Publishing Agent Client");
                }
            });

            //Update Text To Html Settings API
            conn.On<RequestResponseModel>("UpdateTextToHtmlSettings", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var ttHtmlSettings = ClientEncryptionHelper.VerifyAndDecrypt<TextToHtmlSettingsPublishDto>(input);
                    if (ttHtmlSettings != null)
                    {
                        // Handles a single settings object; SyncTextToHtmlSettings below takes a
                        // list instead.
                        response.IsSuccess = PersistanceHelper.UpdateEntityTextToHtmlSettings(ttHtmlSettings);
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateTextToHtmlSettings", ex, "Publishing Agent Client");
                }
            });

            //Sync Text To Html Settings API
            conn.On<RequestResponseModel>("SyncTextToHtmlSettings", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var ttHtmlSettings = ClientEncryptionHelper.VerifyAndDecrypt<List<TextToHtmlSettingsPublishDto>>(input);
                    if (ttHtmlSettings != null)
                    {
                        // The whole list is passed in one call. A null list is skipped, while an
                        // empty list is still passed through.
                        response.IsSuccess = PersistanceHelper.SyncEntityTextToHtmlSettings(ttHtmlSettings);
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("SyncTextToHtmlSettings", ex, "Publishing Agent Client");
                }
            });

            //Update Entity Exceptional SMTPs API
            conn.On<RequestResponseModel>("UpdateExceptionalSMTPS", input =>
            {
                var response = new ClientResponseDto();
                try
                {
                    var exceptionalSMTPsInfo = ClientEncryptionHelper.VerifyAndDecrypt<ExceptionalSMTPDto>(input);
                    if (exceptionalSMTPsInfo != null)
                    {
                        // A null DTO is skipped; otherwise the whole DTO is handed to
                        // UpdateExceptionalSMTPS and its result becomes IsSuccess.
                        response.IsSuccess = PersistanceHelper.UpdateExceptionalSMTPS(exceptionalSMTPsInfo);
                    }
                }
                catch (Exception ex)
                {
                    response.ErrorDetails = ex.Message + ex.InnerException?.Message;
                    HubClient.LogExceptionToControlServer("UpdateExceptionalSMTPS", ex, "Publishing Agent Client");
                }
            });

        }
    }
}
