/*
 * Extension methods wrap SignalR hub calls so each outgoing model is packed into a
 * RequestResponseModel and each reply is unpacked into a typed object. An outgoing model is either
 * serialized to plain JSON or encrypted with a symmetric key. That key is itself encrypted with
 * the entity private key, and the same private key signs the payload. Replies pass through
 * GetResponse, which either verifies and decrypts them or deserializes them, depending on the
 * encryption flag. Each public send or invoke first checks the connection and, when it is not
 * usable, logs and returns false or a new T instead of calling the hub.
 */
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.PublisingAgent.Helper;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using System.Threading;
using System.Threading.Tasks;

namespace CyveVel.Publisher.PublisingAgent.Extension
{
    public static class ClientExtension
    {
        public static bool SendEx(this HubConnection hubConnection, string methodName, dynamic model, bool encryptData = true, CancellationToken cancellationToken = default)
        {
            // The connection is treated as usable only when it exists, has a connection id and is
            // not in the Disconnected state.
            if (hubConnection == null || string.IsNullOrEmpty(hubConnection.ConnectionId) || hubConnection.State.Equals(HubConnectionState.Disconnected))
            {
                Logger.LogAgentException("SendEx", "", "", "Hub Not Connected.");

                return false;
            }
            RequestResponseModel requestResponseModel = MakeRequestResponseObject(model, encryptData);
            // The send task is not awaited, so true means the message was handed to SendAsync, not
            // that the hub received it.
            hubConnection.SendAsync(methodName, requestResponseModel, cancellationToken);

            return true;
        }

        public static async Task<T> InvokeAsyncEx<T>(this HubConnection hubConnection, string methodName, dynamic model, bool encryptData = true, CancellationToken cancellationToken = default) where T : new()
        {
            if (hubConnection == null || string.IsNullOrEmpty(hubConnection.ConnectionId) || hubConnection.State.Equals(HubConnectionState.Disconnected))
            {
                Logger.LogAgentException("InvokeAsyncEx", "", "", "Hub Not Connected.");

                return new T();
            }
            RequestResponseModel requestResponseModel = MakeRequestResponseObject(model, encryptData);
            var response = await hubConnection.InvokeAsync<RequestResponseModel>(methodName, requestResponseModel, cancellationToken);
            // The same flag decides how the reply is read, so the hub must answer encrypted
            // whenever the request was encrypted.
            return GetResponse<T>(response, encryptData);
        }

        public static async Task<T> InvokeAsyncEx<T>(this HubConnection hubConnection, string methodName, CancellationToken cancellationToken = default) where T : new()
        {
            if (hubConnection == null || string.IsNullOrEmpty(hubConnection.ConnectionId) || hubConnection.State.Equals(HubConnectionState.Disconnected))
            {
                Logger.LogAgentException("InvokeAsyncEx", "", "", "Hub Not Connected.");

                return new T();
            }           
            var response = await hubConnection.InvokeAsync<RequestResponseModel>(methodName, cancellationToken);
            // No model is sent here, yet the reply is still read as encrypted, because GetResponse
            // defaults encrypted to true.
            return GetResponse<T>(response);
        }

        private static RequestResponseModel MakeRequestResponseObject(dynamic model, bool encryptData = true)
        {
            var requestResponseModel = new RequestResponseModel();
            // A null model yields an empty RequestResponseModel with no payload, key or signature.
            if (model != null)
            {
                if (!encryptData)
                {
                    requestResponseModel.PayLoad = JsonConvert.SerializeObject(model);
                }
                else
                {
                    var entityPrivateKey = ClientEncryptionHelper.GetEntityPrivateKey();
                    if (string.IsNullOrEmpty(entityPrivateKey))
                    {
                        Logger.LogAgentException("MakeRequestResponseObject", "", "", "Private key not found to encrypt data.");
                    }
                    // Item1 is the symmetric key and Item2 the encrypted payload, so the signature
                    // covers the encrypted payload rather than the original model.
                    var payLoadData = ExtensionHelper.GenerateEncryptedPayLoad(model);
                    requestResponseModel.PayLoad = payLoadData.Item2;
                    requestResponseModel.SymmetricKey = ExtensionHelper.EncryptSymmetricKey(payLoadData.Item1, entityPrivateKey);
                    requestResponseModel.Signature = ExtensionHelper.SignEncryptedData(requestResponseModel.PayLoad, entityPrivateKey);
                }
            }

            return requestResponseModel;
        }
        public static RequestResponseModel ReturnResponse(this object model, bool encrypt = true)
        {
            var response = MakeRequestResponseObject(model, encrypt);
            return response;
        }
        public static T GetResponse<T>(RequestResponseModel response, bool encrypted = true) where T : new()
        {
            var responseHandler = encrypted ? ClientEncryptionHelper.VerifyAndDecrypt<T>(response) : JsonConvert.DeserializeObject<T>(response.PayLoad);
            // A null result from decryption or deserialization becomes an exception, unlike the
            // disconnected paths, which return a new T.
            if (responseHandler == null)
            {
                throw new System.Exception("GetResponse => Unable to decrypt data on client.");
            }
            return responseHandler;
        }
    }
}
