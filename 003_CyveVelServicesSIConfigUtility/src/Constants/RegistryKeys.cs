/*
 * Groups the registry strings as constants: one subkey path plus several short names. Being const,
 * their values are compiled into any code that references them.
 */
namespace CyveVel.Services.SI.ConfigUtility.Constants
{
    public static class Registrykeys
    {
        /// <summary>
        /// A verbatim string, so the backslashes stay literal path separators.
        /// </summary>
        public const string AppReg = @"Software\CyveVel\Sent Items";
        public const string AppVersion = "BuildNo";
        public const string ReleaseDate = "ReleaseDate";
        public const string DatabasePath = "DatabasePath";
        public const string MultipleEntities = "MultipleEntities";
        public const string PasswordAttribute = "PasswordAttribute";
    }
}
