using CyveVel.Common.Constants;
using Microsoft.Win32;

namespace CyveVel.Common.Shared.Helpers;

/// <summary>
/// Reads and writes values under HKEY_LOCAL_MACHINE. A missing key or value reads as an empty
/// string.
/// </summary>
public static class RegistryHelper
{
    public static string ReadKey(string valueName, string registryPath)
    {
        try
        {
            using var key = Registry.LocalMachine.OpenSubKey(registryPath);
            return key?.GetValue(valueName)?.ToString() ?? string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    public static void WriteKey(string valueName, object value, string registryPath)
    {
        using var key = Registry.LocalMachine.CreateSubKey(registryPath);
        key.SetValue(valueName, value);
    }

    public static string GetDatabaseFilePath()
    {
        return ReadKey("DatabasePath", CyveVelRegistry.AgentRegistryPath);
    }

    /// <summary>
    /// Ends with a path separator, as stored by the installer.
    /// </summary>
    public static string GetAgentInstallPath()
    {
        return ReadKey("InstallPath", CyveVelRegistry.AgentRegistryPath);
    }

    public static string GetSentItemInstallPath()
    {
        return ReadKey("InstallPath", CyveVelRegistry.SentItemsRegistryPath);
    }

    public static string GetSentItemDatabaseFilePath()
    {
        return ReadKey("DatabasePath", CyveVelRegistry.SentItemsRegistryPath);
    }
}
