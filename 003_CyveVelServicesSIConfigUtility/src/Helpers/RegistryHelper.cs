/*
 * Reads application details from a key under HKEY_LOCAL_MACHINE and builds the images folder path
 * from the install path. GetRegData fills a RegistryDto from that key; a missing key or a read
 * error leaves the remaining fields unset and is not reported. The private readers turn a missing
 * value into null or false.
 */
#region

using System;
using Microsoft.Win32;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;
using CyveVel.Services.SI.ConfigUtility.Constants;

#endregion

namespace CyveVel.Services.SI.ConfigUtility.Helpers;

public static class RegistryHelper
{
    #region methods

    public static RegistryDto GetRegData()
    {
        var reg = new RegistryDto();
        try
        {
            // OpenSubKey returns null for an absent key. The readers then fall back to empty text
            // and false, and key.Close throws into the empty catch.
            var key = Registry.LocalMachine.OpenSubKey(Registrykeys.AppReg);
            reg.AppVersion = GetStringValue(key, Registrykeys.AppVersion);
            reg.ReleaseDate = GetStringValue(key, Registrykeys.ReleaseDate);
            reg.IsMultipleEntities = GetBooleanValue(key, Registrykeys.MultipleEntities);
            key.Close();
        }
        catch (Exception ex)
        {
        }

        return reg;
    }

    private static string GetStringValue(RegistryKey reg, string key)
    {
        var keyValue = string.Empty;
        try
        {
            // A missing value gives null, while a null key makes the read throw and leaves the
            // empty string.
            keyValue = reg.GetValue(key)?.ToString();
        }
        catch (Exception ex)
        {
        }

        return keyValue;
    }

    public static string GetImagesPath()
    {
        var path = "";
        var SentItemPath = CyveVel.Common.Shared.Helpers.RegistryHelper.GetSentItemInstallPath();
        if (!string.IsNullOrEmpty(SentItemPath))
            path = SentItemPath + "Utility\\Resources";
        return path;
    }

    private static bool GetBooleanValue(RegistryKey reg, string key)
    {
        var keyValue = false;
        try
        {
            // Only the exact text "1" counts as true; "true", "0" or a missing value give false.
            keyValue = reg.GetValue(key)?.ToString().Equals("1") ?? false;
        }
        catch (Exception ex)
        {
        }

        return keyValue;
    }

    #endregion
}
