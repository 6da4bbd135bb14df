using System.DirectoryServices;
using CyveVel.Common.Shared.Models;
using CyveVelLib;

// ADManager lives in this assembly, beside DCSetting, because it takes CyveVelLib.DCSetting.
namespace CyveVel.Common.Shared.Helpers;

/// <summary>
/// The agent's directory commands, run against the domain controller of the stored DC settings
/// (the first of DCSetting.DC) with its credentials. Organizational units come as ';'-separated
/// DNs, as the agent stores them. Connection and bind failures of the stored credentials throw,
/// except in ConnectAgentsAD.
/// </summary>
public static class ADManager
{
    /// <summary>
    /// Finds the user by logon name (sAMAccountName), UPN or mail, checks the password by binding as
    /// the user and checks the user lies under one of organizationalUnits (none given: it does not).
    /// </summary>
    public static ADUserResponseDto ValidateUser(string username, string password, CyveVelLib.DCSetting dcSetting, string organizationalUnits, string securityType, bool isGCEnabled)
    {
        var response = new ADUserResponseDto();
        var user = FindUser(dcSetting, securityType, isGCEnabled, "(&(objectClass=user)(|(sAMAccountName={0})(userPrincipalName={0})(mail={0})))", username, response);
        if (user == null)
        {
            return response;
        }
        string dn = ADConnection.DistinguishedName(user);
        // An empty password would bind anonymously, which proves nothing.
        if (!string.IsNullOrEmpty(password))
        {
            try
            {
                using var entry = ADConnection.Entry(dcSetting.DC.First(), dn, password, securityType, isGCEnabled, dn);
                entry.RefreshCache();
                response.IsPasswordValid = true;
            }
            catch (Exception)
            {
                // The stored credentials found the user, so a refused bind is a wrong password.
            }
        }
        response.IsInOrganizationalUnit = SplitOUs(organizationalUnits).Any(ou => dn.EndsWith("," + ou, StringComparison.OrdinalIgnoreCase));
        response.IsSuccess = response.IsPasswordValid && response.IsInOrganizationalUnit;
        response.ErrorDetails = !response.IsPasswordValid ? "The password is not valid."
            : !response.IsInOrganizationalUnit ? "The user is not in the entity's organizational units." : null;
        if (response.IsSuccess)
        {
            SetNames(response, user);
        }
        return response;
    }

    /// <summary>
    /// Whether the property names a user by UPN or mail.
    /// </summary>
    public static ADUserResponseDto ValidateAzureUser(string property, CyveVelLib.DCSetting dcSetting, string securityType, bool isGCEnabled)
    {
        var response = new ADUserResponseDto();
        var user = FindUser(dcSetting, securityType, isGCEnabled, "(&(objectClass=user)(|(userPrincipalName={0})(mail={0})))", property, response);
        if (user != null)
        {
            response.IsSuccess = true;
            SetNames(response, user);
        }
        return response;
    }

    /// <summary>
    /// Of the addresses in property (separated by ';' or ','), those no directory object carries any
    /// more as mail or smtp proxy address.
    /// </summary>
    public static DeletedMailboxDto CheckMailboxDeletion(string property, CyveVelLib.DCSetting dcSetting, string securityType, bool isGCEnabled)
    {
        var response = new DeletedMailboxDto();
        using var root = ADConnection.Entry(dcSetting.DC.First(), dcSetting.Username, dcSetting.Password, securityType, isGCEnabled);
        foreach (var address in property.Split(';', ',').Select(a => a.Trim()).Where(a => a.Length > 0))
        {
            if (ADConnection.Search(root, ADConnection.Filter("(|(mail={0})(proxyAddresses=smtp:{0}))", address)).Count == 0)
            {
                response.DeletedMailboxes.Add(address);
            }
        }
        response.IsSuccess = true;
        return response;
    }

    /// <summary>
    /// Creates the group under the first of organizationalUnits unless a group of that name or
    /// logon name exists anywhere (then IsSuccess is false and ErrorDetails says so).
    /// </summary>
    public static StatusDto CreateGroup(string groupName, string organizationalUnits, string domainController, string username, string password, string protocol)
    {
        var response = new StatusDto();
        using (var root = ADConnection.Entry(domainController, username, password, protocol, false))
        {
            if (ADConnection.Search(root, ADConnection.Filter("(&(objectClass=group)(|(cn={0})(sAMAccountName={0})))", groupName)).Count > 0)
            {
                response.ErrorDetails = "The group " + groupName + " already exists.";
                return response;
            }
        }
        using var ou = ADConnection.Entry(domainController, username, password, protocol, false, SplitOUs(organizationalUnits).FirstOrDefault());
        // The new entry shares the connection of ou: under Mono disposing it would close that.
        var group = ou.Children.Add("CN=" + groupName, "group");
        group.Properties["objectClass"].Value = "group";
        group.Properties["cn"].Value = groupName;
        group.Properties["sAMAccountName"].Value = groupName;
        group.CommitChanges();
        ADConnection.Release(group);
        response.IsSuccess = true;
        return response;
    }

    /// <summary>
    /// The tree of organizational units below the DN property names (the top when empty).
    /// </summary>
    public static List<ADTreeDto> GetOusList(string domainController, string username, string password, string property, string securityType, bool isGCEnabled)
    {
        using var top = ADConnection.Entry(domainController, username, password, securityType, isGCEnabled, property);
        var ous = ADConnection.Search(top, "(objectClass=organizationalUnit)")
            .Select(r => new ADTreeDto { Name = ADConnection.Value(r, "ou"), DistinguishedName = ADConnection.DistinguishedName(r) })
            .Where(ou => !string.Equals(ou.DistinguishedName, property, StringComparison.OrdinalIgnoreCase))
            .ToDictionary(ou => ou.DistinguishedName, StringComparer.OrdinalIgnoreCase);
        var tree = new List<ADTreeDto>();
        foreach (var ou in ous.Values)
        {
            int comma = ou.DistinguishedName.IndexOf(',');
            (comma > 0 && ous.TryGetValue(ou.DistinguishedName.Substring(comma + 1), out var parent) ? parent.Children : tree).Add(ou);
        }
        return tree;
    }

    /// <summary>
    /// The groups under the organizational units property names.
    /// </summary>
    public static ADGroupsList GetGroups(string domainController, string username, string password, string property, string securityType, bool isGCEnabled)
    {
        var response = new ADGroupsList();
        foreach (var ou in SplitOUs(property))
        {
            using var entry = ADConnection.Entry(domainController, username, password, securityType, isGCEnabled, ou);
            response.Groups.AddRange(ADConnection.Search(entry, "(objectClass=group)")
                .Select(r => new ADGroupDto { Name = ADConnection.Value(r, "cn"), DistinguishedName = ADConnection.DistinguishedName(r), Mail = ADConnection.Value(r, "mail") })
                .Where(g => !response.Groups.Any(known => string.Equals(known.DistinguishedName, g.DistinguishedName, StringComparison.OrdinalIgnoreCase))));
        }
        response.IsSuccess = true;
        return response;
    }

    /// <summary>
    /// The members of the group property names by DN, name or logon name.
    /// </summary>
    public static ADGroupMembersListDto GetGroupMembers(CyveVelLib.DCSetting dcSetting, string property, string securityType, bool isGCEnabled)
    {
        var response = new ADGroupMembersListDto();
        using var root = ADConnection.Entry(dcSetting.DC.First(), dcSetting.Username, dcSetting.Password, securityType, isGCEnabled);
        string groupDn = property;
        if (!property.Contains('='))
        {
            var group = ADConnection.Search(root, ADConnection.Filter("(&(objectClass=group)(|(cn={0})(sAMAccountName={0})))", property)).FirstOrDefault();
            if (group == null)
            {
                response.ErrorDetails = "The group " + property + " was not found.";
                return response;
            }
            groupDn = ADConnection.DistinguishedName(group);
        }
        response.Members = ADConnection.Search(root, ADConnection.Filter("(memberOf={0})", groupDn))
            .Select(r => new ADGroupMemberDto { Name = ADConnection.Value(r, "displayName") ?? ADConnection.Value(r, "cn"), Mail = ADConnection.Value(r, "mail") })
            .ToList();
        response.IsSuccess = true;
        return response;
    }

    /// <summary>
    /// Whether the credentials bind to the domain controller.
    /// </summary>
    public static bool ConnectAgentsAD(string domainController, string username, string password, string securityType, bool isGCEnabled)
    {
        try
        {
            using var entry = ADConnection.Entry(domainController, username, password, securityType, isGCEnabled);
            entry.RefreshCache();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// The user the filter finds (IsUserFound set on response), or null (ErrorDetails set).
    /// </summary>
    private static SearchResult FindUser(CyveVelLib.DCSetting dcSetting, string securityType, bool isGCEnabled, string filter, string value, ADUserResponseDto response)
    {
        using var root = ADConnection.Entry(dcSetting.DC.First(), dcSetting.Username, dcSetting.Password, securityType, isGCEnabled);
        var user = ADConnection.Search(root, ADConnection.Filter(filter, value)).FirstOrDefault();
        if (user == null)
        {
            response.ErrorDetails = "The user " + value + " was not found.";
            return null;
        }
        response.IsUserFound = true;
        return user;
    }

    private static void SetNames(ADUserResponseDto response, SearchResult user)
    {
        response.DisplayName = ADConnection.Value(user, "displayName");
        response.Mail = ADConnection.Value(user, "mail");
    }

    private static IEnumerable<string> SplitOUs(string organizationalUnits)
    {
        return (organizationalUnits ?? "").Split(';').Select(ou => ou.Trim()).Where(ou => ou.Length > 0);
    }
}
