using System.Security.Cryptography;
using System.Text;

namespace CyveVel.Common.Shared.Helpers;

/// <summary>
/// AES-256-CBC over UTF-8 text. The key is the SHA-256 of the key text; the cipher text is the
/// base64 of a random IV followed by the encrypted bytes. The stored client token is encrypted
/// with the default key.
/// </summary>
public static class EncryptionHelper
{
    public const string DefaultKey = "AES_KEY_PLACEHOLDER";

    public static string AESEncrypt(string plainText, string key = DefaultKey)
    {
        using var aes = CreateAes(key);
        aes.GenerateIV();
        using var encryptor = aes.CreateEncryptor();
        var plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
        var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        return Convert.ToBase64String(aes.IV.Concat(cipherBytes).ToArray());
    }

    /// <summary>
    /// Returns an empty string when the text is not a cipher text of this key.
    /// </summary>
    public static string AESDecrypt(string cipherText, string key = DefaultKey)
    {
        try
        {
            var data = Convert.FromBase64String(cipherText);
            using var aes = CreateAes(key);
            aes.IV = data.Take(16).ToArray();
            using var decryptor = aes.CreateDecryptor();
            var plainBytes = decryptor.TransformFinalBlock(data, 16, data.Length - 16);
            return Encoding.UTF8.GetString(plainBytes);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private static Aes CreateAes(string key)
    {
        var aes = Aes.Create();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        using var sha = SHA256.Create();
        aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key ?? string.Empty));
        return aes;
    }
}
