/*
 * Pulls keys out of the stored client token and uses them to check and decrypt payloads received
 * by the client. Each key lookup reads the persisted token, AES-decrypts it, decodes the entity
 * JWT and returns one field. VerifyAndDecrypt checks the hash with the ReceiverKey before it
 * decrypts.
 */
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;

namespace CyveVel.Publisher.PublisingAgent.Helper
{
    public static class ClientEncryptionHelper
    {
        /// <summary>
        /// Throws rather than returning null in three cases: no key, hash check failed, or
        /// decryption gave nothing. So callers get either a populated T or an exception.
        /// </summary>
        public static T VerifyAndDecrypt<T>(RequestResponseModel requestModel)
            where T : new()
        {
            // The ReceiverKey from the token, used for both verification and decryption.
            var receiverKey = GetEntityPublicKey();
            if (string.IsNullOrEmpty(receiverKey))
            {
                throw new Exception("VerifyAndDecrypt => Private key not found to encrypt data.");
            }
            // Hash validation runs first, so a payload that fails it is never decrypted.
            if (ExtensionHelper.ValidateHashedData(requestModel, receiverKey))
            {
                var retModel = ExtensionHelper.DecryptPayload<T>(requestModel, receiverKey);
                if (retModel == null)
                {
                    throw new Exception("VerifyAndDecrypt => Unable to decrypt data on client, keys might be invalid.");
                }
                return retModel;
            }
            else
            {
                throw new Exception("VerifyAndDecrypt => Unable to verify data on client.");
            }
        }
        /// <summary>
        /// Repeats the full read, decrypt and decode chain on every call. Returns the SenderKey
        /// field.
        /// </summary>
        public static string GetEntityPrivateKey()
        {
            var jwt = PersistanceHelper.GetClientToken();
            var decryptedJwt = EncryptionHelper.AESDecrypt(jwt);
            var serverModel = JWTHelper.DecodeEntityJWT(decryptedJwt);
            return serverModel.SenderKey;
        }

        /// <summary>
        /// Same chain as GetEntityPrivateKey, but returns the ReceiverKey field.
        /// </summary>
        public static string GetEntityPublicKey()
        {
            var jwt = PersistanceHelper.GetClientToken();
            var decryptedJwt = EncryptionHelper.AESDecrypt(jwt);
            var serverModel = JWTHelper.DecodeEntityJWT(decryptedJwt);
            return serverModel.ReceiverKey;
        }
    }
}
