using System.Security.Cryptography;
using System.Text;

namespace CyveVel.Common.Shared.Helpers;

/// <summary>
/// Password-based AES for secrets stored in settings, such as the domain controller password:
/// the key comes from PBKDF2 over the password and a random salt; the cipher text is the base64
/// of salt, IV and encrypted bytes.
/// </summary>
public static class CryptoHelper
{
    /// <summary>
    /// The password the stored domain controller settings are encrypted with.
    /// </summary>
    public const string DCSettingPassword = "<ENCRYPTION_PASSWORD>";

    public static string Encrypt(string plainText, string password)
    {
        var salt = new byte[16];
        using (var random = RandomNumberGenerator.Create())
        {
            random.GetBytes(salt);
        }
        using var aes = CreateAes(password, salt);
        aes.GenerateIV();
        using var encryptor = aes.CreateEncryptor();
        var plainBytes = Encoding.UTF8.GetBytes(plainText ?? string.Empty);
        var cipherBytes = encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
        return Convert.ToBase64String(salt.Concat(aes.IV).Concat(cipherBytes).ToArray());
    }

    /// <summary>
    /// Throws when the text was not encrypted with this password.
    /// </summary>
    public static string Decrypt(string cipherText, string password)
    {
        var data = Convert.FromBase64String(cipherText);
        using var aes = CreateAes(password, data.Take(16).ToArray());
        aes.IV = data.Skip(16).Take(16).ToArray();
        using var decryptor = aes.CreateDecryptor();
        return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 32, data.Length - 32));
    }

    private static Aes CreateAes(string password, byte[] salt)
    {
        var aes = Aes.Create();
        using var derive = new Rfc2898DeriveBytes(password, salt, 10000);
        aes.Key = derive.GetBytes(32);
        return aes;
    }
}
