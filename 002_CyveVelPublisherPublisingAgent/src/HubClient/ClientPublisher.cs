/*
 * Sends client-side messages to the SignalR hub through the shared HubClient.connection. Each
 * method maps one client action to a named hub method or message. Some send fire-and-forget with
 * SendAsync, some use InvokeCoreAsync without awaiting it, and some use the SendEx and
 * InvokeAsyncEx extensions. Methods that don't check for a null connection expect
 * HubClient.ConnectToHub to have built one first. The Verify methods report false instead of
 * failing when there is no connection.
 */
using CyveVel.Publisher.PublisingAgent.Extension;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;

namespace CyveVel.Publisher.PublisingAgent.HubClient
{
    public class ClientPublisher
    {
        /// <summary>
        /// Connected, Connecting and Reconnecting all count as connected here, because only
        /// Disconnected is excluded. A null connection or any exception while reading State gives
        /// false.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                try
                {
                    if (HubClient.connection != null && HubClient.connection.State != HubConnectionState.Disconnected)
                    {
                        return true;
                    }
                }
                catch (Exception) { }
                return false;
            }
        }

        #region Common Method
        /// <summary>
        /// The hub method name is taken from this method's own name. The call returns without
        /// waiting for the send to complete.
        /// </summary>
        public static void SendMessage(string eInfo)
        {
            HubClient.connection.SendAsync(nameof(SendMessage), eInfo);
        }
        #endregion

        #region Upload Debug Log File
        /// <summary>
        /// Passes the async byte-array sequence as a streaming argument to the hub's
        /// UploadDebugFile method.
        /// </summary>
        public static void UploadDebugLogFile(IAsyncEnumerable<byte[]> stream)
        {
            HubClient.connection.SendAsync("UploadDebugFile", stream);
        }
        #endregion

        #region NotifyWebPortal
        /// <summary>
        /// InvokeCoreAsync takes its arguments as an object array, so the dto is wrapped as the
        /// single argument. The returned task is not awaited here.
        /// </summary>
        public static void NotifyWebPortal(Common.Shared.Models.ClientResponseDto retDto)
        {
            HubClient.connection.InvokeCoreAsync("NotifyPortal", new[] { retDto });
        }
        #endregion

        #region Sent Signature
        public static void UpdateSentSignature(Common.Shared.Models.SentSignatureModel model)
        {
            HubClient.connection.SendEx("UpdateSentSignatures", model);
        }
        #endregion

        #region Push Error Logs to Live Control Server
        public static void PushAgentErrorLogs(Common.Shared.Models.TAAgentLogs model)
        {
            HubClient.connection.SendEx(nameof(PushAgentErrorLogs), model);
        }
        #endregion

        #region Sync Resources
        public static void SyncResources()
        {
            HubClient.connection.SendAsync(nameof(SyncResources));
        }
        #endregion

        #region Authenticate Client

        public static void AuthenticateToken(string token)
        {
            HubClient.connection.InvokeCoreAsync("AuthenticateToken", new[] { token });
        }
        #endregion

        #region Push Utility Name and Update Targetname
        public static void PushMachineNameToHub(string machineName)
        {
            HubClient.connection.SendAsync("PushMachineNameToHUB", machineName);
        }
        #endregion

        #region Push AgentDetails 
        public static void PushAgentDetailsToServer(Common.Shared.Models.AgentDetailsDto agentDetails)
        {
            HubClient.connection.SendEx("PushAgentDetailsToServer", agentDetails);
        }
        #endregion

        #region Push Entity Error Logs to Live Control Server
        public static void AddEntitySyncLog(Common.Shared.Models.EntityAuditLogDto auditLog)
        {
            // With no connection, this tries a utility-mode connect. ConnectToHub with an empty
            // token and isUtility true reads the stored token and appends "::Test". The second
            // null check covers a connect that failed to create a connection.
            if (HubClient.connection == null)
            {
                HubClient.ConnectToHub("", true);
            }
            if (HubClient.connection != null)
            {
                HubClient.connection.SendEx("AddEntityAuditLog", auditLog);
            }
        }
        #endregion

        #region Log Exception To Log Db
        public static void LogException(Common.Shared.Models.ExceptionLogDto exceptionLog)
        {
            // A caller-supplied Origin is kept, and only a null or empty one is given the default.
            if (string.IsNullOrEmpty(exceptionLog.Origin))
            {
                exceptionLog.Origin = "Publishing Agent Client";
            }
            if (HubClient.connection != null)
            {
                HubClient.connection.SendEx("LogEntityException", exceptionLog);
            }
            else
            {
                // With no hub connection, only the exception message is serialized and written to
                // the local agent log.
                Common.Shared.Logger.Logger.LogAgentException("LogExceptionToControlServer", "", "", JsonConvert.SerializeObject(exceptionLog.ExceptionMsg));
            }
        }
        #endregion

        #region Verify Quota
        public static void SyncEntityMbxCount()
        {
            HubClient.connection.SendAsync(nameof(SyncEntityMbxCount));
        }
        /// <summary>
        /// Without a connection this gives false, and the server's CheckEntityVerification result
        /// is never requested.
        /// </summary>
        public static async Task<bool> VerifyEntityMbx()
        {
            bool isValid = false;
            if (HubClient.connection != null)
            {
                var result = await HubClient.connection.InvokeAsyncEx<bool>("CheckEntityVerification");
                isValid = result;
            }
            return isValid;
        }
        #endregion
        #region Verify Organization Quota       
        public static async Task<bool> VerifyOrganizationQuota(int organizationId)
        {
            bool isValid = false;
            if (HubClient.connection != null)
            {
                var result = await HubClient.connection.InvokeAsyncEx<bool>("VerifyOrganizationQuota", organizationId);
                isValid = result;
            }
            return isValid;
        }
        #endregion

        /// <summary>
        /// ConnectToHub calls this synchronously via .Result to decide whether an existing
        /// connection can be reused.
        /// </summary>
        public static async Task<bool> VerifyConnectivity()
        {
            bool isValid = false;

            if (HubClient.connection != null)
            {
                var result = await HubClient.connection.InvokeAsyncEx<bool>("VerifyConnectivity");
                isValid = result;
            }
            return isValid;
        }
    }


}
