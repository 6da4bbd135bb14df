/*
 * Owns the one process-wide SignalR connection to the hub and the static flags describing it.
 * ConnectToHub reuses a live connection when it can. Otherwise it decrypts and decodes the client
 * token to find the hub URL, builds and starts a new connection, and registers listeners and the
 * close handler. Connection_Closed clears IsConnectedToHub, so the next ConnectToHub builds a
 * fresh connection. The remaining methods wrap ClientPublisher calls with exception logging, or
 * record an authentication response into TokenValidationDto's static fields.
 */
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.PublisingAgent.Helper;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using System.Net.Http.Headers;
using CyveVel.Common.Shared.Helpers;

namespace CyveVel.Publisher.PublisingAgent.HubClient
{
    public static class HubClient
    {
        /// <summary>
        /// Shared by ClientPublisher and replaced on every full connect. It stays null until the
        /// first connect attempt gets as far as building a connection.
        /// </summary>
        public static HubConnection connection { get; set; }
        public static string EntityName { get; set; }
        public static string MediationServerName { get; set; }
        public static string HubURL { get; set; }
        public static bool IsValidJWT { get; set; }
        public static bool IsSyncEnabled { get; set; }
        public static bool IsSource { get; set; }
        public static bool IsTarget { get; set; }
        /// <summary>
        /// Set only after StartAsync reaches Connected. Cleared by a failed connect, a failed
        /// Authenticate, or the Closed event.
        /// </summary>
        public static bool IsConnectedToHub { get; set; }

        /// <summary>
        /// Returns a StatusDto rather than throwing. IsSuccess stays false unless an existing
        /// connection is accepted or a new one reaches Connected.
        /// </summary>
        public static StatusDto ConnectToHub(string JWTToken = "", bool isUtility = false)
        {
            StatusDto returnResult = new StatusDto();

            try
            {
                if (IsConnectedToHub)
                {
                    try
                    {
                        // A reused connection is checked against the server only for a non-utility
                        // call with an explicit token that is not test-suffixed. Every other call
                        // on an already-connected client returns success without checking.
                        if (!isUtility && !string.IsNullOrEmpty(JWTToken) && !JWTToken.EndsWith("::Test"))
                        {
                            bool result = ClientPublisher.VerifyConnectivity().Result;
                            if (result)
                            {
                                returnResult.IsSuccess = true;
                                return returnResult;
                            }
                            else
                            {
                                // After disconnecting, control falls through to build a new
                                // connection with the same token.
                                DisconnectFromHUB();
                            }
                        }
                        else
                        {
                            returnResult.IsSuccess = true;
                            return returnResult;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogAgentException("VerifyConnectivity", "", "", ex.Message);
                        DisconnectFromHUB();
                    }
                }
                // An empty token means the stored client token is used. In utility mode the
                // "::Test" marker is appended, which later marks the install as a utility one.
                if (string.IsNullOrEmpty(JWTToken))
                {
                    JWTToken = PersistanceHelper.GetClientToken();
                    if (isUtility)
                    {
                        JWTToken = JWTToken + "::Test";
                    }
                }

                bool isUtilityInstall = JWTToken.EndsWith("::Test");
                // Splitting "abc::Test" on "::Test" gives ["abc", ""], so tokenArr[0] is the token
                // without its suffix. A token without the suffix stays whole.
                string[] tokenArr = JWTToken.Split("::Test");
                string decryptedJwtToken = EncryptionHelper.AESDecrypt(tokenArr[0]);
                if (string.IsNullOrEmpty(decryptedJwtToken))
                {
                    Logger.LogAgentException("ConnectToHub", "", "", "Token can't be decrypted.");
                    returnResult.IsSuccess = false;
                }
                var serverModel = JWTHelper.DecodeEntityJWT(decryptedJwtToken);
                // A decoded model with Id 0 or less stops the connect with an error and no
                // connection is built.
                if (serverModel.Id <= 0)
                {
                    returnResult.ErrorDetails = "Error occured while validating Auth Token";
                    return returnResult;
                }
                HubURL = serverModel.HubURL;
                // ErrorDetails is filled before connecting so that a later exception message is
                // appended after the hub URL and entity name.
                returnResult.ErrorDetails = "HubUrl => " + serverModel.HubURL + "  \n " + serverModel.Name;
                // The token, including any "::Test" suffix, goes both in the ACCESS_TOKEN query
                // parameter and in a Bearer Authorization header.
                connection = new HubConnectionBuilder()
                  .WithUrl(HubURL + "?ACCESS_TOKEN=" + JWTToken, options =>
                  {
                      options.Headers.Add("Authorization", "Bearer " + JWTToken);
                  })
                  .Build();
                // Handlers are registered before StartAsync, so messages arriving right after the
                // connection opens already have listeners.
                ClientListener.AddListeners(connection);
                // The connection is closed if nothing is heard from the server for two minutes,
                // and that close then reaches Connection_Closed.
                connection.ServerTimeout = TimeSpan.FromMinutes(2);
                connection.Closed += Connection_Closed;
                // Blocks the caller until the start attempt finishes. A failure surfaces as an
                // exception caught below.
                connection.StartAsync().Wait();
                if (connection.State == HubConnectionState.Connected)
                {
                    IsConnectedToHub = true;
                    returnResult.IsSuccess = true;
                }
            }
            catch (Exception ex)
            {
                // A connection that was built but failed to start is stopped, and the flag is
                // cleared so the next call rebuilds.
                if (connection != null)
                {
                    connection.StopAsync().Wait();
                }
                IsConnectedToHub = false;
                returnResult.ErrorDetails += ex.Message;
                Console.WriteLine("Connecting to hub Exception => " + returnResult.ErrorDetails);
                Logger.LogAgentException("Publishing Agent Client", "", "Connect to Hub", ex.Message + ex.InnerException?.Message);

            }
            return returnResult;
        }

        /// <summary>
        /// Handles both a clean close (ex null) and a close caused by an error. Either way the
        /// client is marked disconnected, and nothing here reconnects.
        /// </summary>
        private static async Task<bool> Connection_Closed(Exception ex)
        {
            Console.WriteLine("Connection_Closed. Exception: " + ex?.Message);
            if (ex != null)
            {
                Logger.LogAgentException("Publishing Agent Client", "", "ConnectionClosed", ex.Message + ex.InnerException?.Message);
            }
            else
            {
                Logger.LogAgentException("Publishing Agent Client", "", "ConnectionClosed", "Connection is closed.");
            }
            IsConnectedToHub = false;
            return true;
        }

        public static HubConnection GetHubConnection()
        {
            return connection;
        }

        /// <summary>
        /// Returns true when there is no connection to stop. Returns false only when StopAsync
        /// throws.
        /// </summary>
        public static bool DisconnectFromHUB()
        {
            try
            {
                if (connection != null)
                {
                    connection.StopAsync().Wait();
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogAgentException("Publishing Agent Client", "", "DisconnectFromHUB", ex.Message + ex.InnerException?.Message);
            }
            return false;
        }

        /// <summary>
        /// AuthenticateToken does not await its invocation, so only exceptions thrown before the
        /// invocation task is returned reach this catch, such as a null connection. Success here
        /// means the request was issued, not accepted.
        /// </summary>
        public static StatusDto Authenticate(string authToken)
        {
            StatusDto result = new StatusDto();
            try
            {
                ClientPublisher.AuthenticateToken(authToken);
                result.IsSuccess = true;
            }
            catch (Exception ex)
            {
                if (connection != null)
                {
                    connection.StopAsync().Wait();
                }
                IsConnectedToHub = false;
                result.ErrorDetails = ex.Message;
                Console.WriteLine("Exception occured while authenticating token => " + result.ErrorDetails);
                Logger.LogAgentException("Publishing Agent Client", "", "Authenticate", ex.Message + ex.InnerException?.Message);
            }
            return result;
        }
        /// <summary>
        /// The machine name is pushed only while the connected flag is set. Otherwise the call does
        /// nothing.
        /// </summary>
        public static void PushMachineNameToServer()
        {
            try
            {
                if (IsConnectedToHub)
                {
                    ClientPublisher.PushMachineNameToHub(Environment.MachineName);
                }
            }
            catch (Exception ex)
            {
                Logger.LogAgentException("Publishing Agent Client", "", "PushMachineNameToServer", ex.Message + ex.InnerException?.Message);

            }
        }
        public static void PushAgentDetailsToServer(AgentDetailsDto agentDetails)
        {
            try
            {
                ClientPublisher.PushAgentDetailsToServer(agentDetails);
            }
            catch (Exception ex)
            {
                Logger.LogAgentException("Publishing Agent Client", "", "PushAgentDetailsToServer", ex.Message + ex.InnerException?.Message);
            }
        }

        /// <summary>
        /// Copies the response into static TokenValidationDto fields. IsUpdated marks that a
        /// response has been recorded.
        /// </summary>
        public static void UpdateAuthResponse(StatusDto response)
        {
            TokenValidationDto.IsUpdated = true;
            TokenValidationDto.IsSuccess = response.IsSuccess;
            TokenValidationDto.ErrorDetails = response.ErrorDetails;
        }

        /// <summary>
        /// Forwards the exception to the hub log only when a client token is stored. If building or
        /// sending the entry throws, the message is written to the local agent log under the given
        /// method name.
        /// </summary>
        public static void LogExceptionToControlServer(string methodName, Exception ex, string serviceName = "Publishing Agent Client")
        {
            try
            {
                string token = PersistanceHelper.GetClientToken();
                if (!string.IsNullOrEmpty(token))
                {
                    ClientPublisher.LogException(new ExceptionLogDto()
                    {
                        DateAdded = DateTime.UtcNow,
                        ExceptionType = ex.GetType().Name,
                        ExpceptionObj = ex,
                        StackTrace = ex.StackTrace,
                        Origin = serviceName,
                        MethodName = methodName,
                        UserName = serviceName,
                        SourceName = serviceName
                    });
                }
            }
            catch (Exception)
            {
                Logger.LogAgentException("LogExceptionToControlServer", "", methodName, ex.Message);
            }
        }

    }
}
