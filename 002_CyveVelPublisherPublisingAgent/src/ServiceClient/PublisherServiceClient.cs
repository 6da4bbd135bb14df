/*
 * Builds an HTTP client for reporting errors to the server named inside an agent token, then posts
 * error records to it. The constructor uses the given token, or the persisted one when the given
 * token is null or empty. It AES-decrypts the token, decodes the result as an entity JWT and takes
 * the base address from its hub URL. InitServiceClient then applies that address, a bearer header
 * and a three-minute timeout. Failures in the constructor or in LogErrors are logged and swallowed
 * rather than thrown.
 */
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using System.Net.Http.Headers;
using CyveVel.Publisher.PublisingAgent.Helper;

namespace CyveVel.Publisher.PublisingAgent.ServiceClient
{
    public class PublisherServiceClient
    {
        private readonly HttpClient _serviceClient;
        private readonly string _baseAddress;

        public TimeSpan Timeout { get; set; }

        public PublisherServiceClient(string token)
        {
            try
            {
                var handler = new HttpClientHandler();
                _serviceClient = new HttpClient(handler);
                if (string.IsNullOrEmpty(token))
                {
                    token = PersistanceHelper.GetClientToken();
                }
                var claim = EncryptionHelper.AESDecrypt(token, EncryptionHelper.DefaultKey);
                var entityModel = JWTHelper.DecodeEntityJWT(claim);
                // Replace removes every occurrence, so a hub URL made of a host plus
                // "/ServerNotificationHub" leaves just the host as the base for relative paths
                // such as "/error".
                _baseAddress = entityModel.HubURL.Replace("/ServerNotificationHub", "");

                InitServiceClient(token);
            }
            catch (Exception ex)
            {
                Logger.LogAgentException("PublisherServiceClient", "Initialization", "", ex.Message + ex.InnerException?.Message);
            }
        }

        private bool InitServiceClient(string token)
        {
            _serviceClient.BaseAddress = new Uri(_baseAddress);
            // The bearer value is the token as passed in, not the decrypted claim.
            _serviceClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            _serviceClient.Timeout = TimeSpan.FromMinutes(3);
            return true;
        }

        public bool LogErrors(AppErrorDto errorDto)
        {
            var response = false;
            try
            {
                var requestUrl = "/error";
                // Blocks on .Result until the POST completes or the three-minute timeout ends; a
                // non-success status returns false, and a thrown error is logged and also returns
                // false.
                HttpResponseMessage responsemessage = _serviceClient.PostAsJsonAsync(requestUrl, errorDto).Result;
                if (responsemessage.IsSuccessStatusCode)
                {
                    response = true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogAgentException("PublisherServiceClient", "LogErrors", "", ex.Message + ex.InnerException?.Message);
            }
            return response;
        }
    }
}
