using System.Security.Cryptography;
using System.Text;
using CyveVel.Common.Shared.Models;
using Newtonsoft.Json;

namespace CyveVel.Common.Shared.Helpers;

/// <summary>
/// The message envelope: the model's JSON is encrypted under a fresh random key, that key is
/// encrypted under the sender's key, and the encrypted payload is signed with HMAC-SHA256 under
/// the sender's key.
/// </summary>
public static class ExtensionHelper
{
    /// <summary>
    /// Item1 is the new symmetric key, Item2 the encrypted JSON of the model.
    /// </summary>
    public static Tuple<string, string> GenerateEncryptedPayLoad(object model)
    {
        var keyBytes = new byte[32];
        using (var random = RandomNumberGenerator.Create())
        {
            random.GetBytes(keyBytes);
        }
        var symmetricKey = Convert.ToBase64String(keyBytes);
        return Tuple.Create(symmetricKey, EncryptionHelper.AESEncrypt(JsonConvert.SerializeObject(model), symmetricKey));
    }

    public static string EncryptSymmetricKey(string symmetricKey, string privateKey)
    {
        return EncryptionHelper.AESEncrypt(symmetricKey, privateKey);
    }

    public static string SignEncryptedData(string encryptedPayload, string privateKey)
    {
        using var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(privateKey ?? string.Empty));
        return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(encryptedPayload ?? string.Empty)));
    }

    public static bool ValidateHashedData(RequestResponseModel model, string key)
    {
        return model != null && model.Signature == SignEncryptedData(model.PayLoad, key);
    }

    /// <summary>
    /// Returns default(T) when the symmetric key or the payload does not decrypt.
    /// </summary>
    public static T DecryptPayload<T>(RequestResponseModel model, string key)
    {
        var symmetricKey = EncryptionHelper.AESDecrypt(model.SymmetricKey, key);
        var json = EncryptionHelper.AESDecrypt(model.PayLoad, symmetricKey);
        return string.IsNullOrEmpty(json) ? default : JsonConvert.DeserializeObject<T>(json);
    }
}
