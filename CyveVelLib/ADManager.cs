using CyveVel.Common.Shared.Models;

// ADManager lives in this assembly, beside DCSetting, because it takes CyveVelLib.DCSetting.
namespace CyveVel.Common.Shared.Helpers;

public static class ADManager
{
    public static ADUserResponseDto ValidateUser(string username, string password, CyveVelLib.DCSetting dcSetting, string organizationalUnits, string securityType, bool isGCEnabled) => throw new NotImplementedException();
    public static DeletedMailboxDto CheckMailboxDeletion(string property, CyveVelLib.DCSetting dcSetting, string securityType, bool isGCEnabled) => throw new NotImplementedException();
    public static ADUserResponseDto ValidateAzureUser(string property, CyveVelLib.DCSetting dcSetting, string securityType, bool isGCEnabled) => throw new NotImplementedException();
    public static StatusDto CreateGroup(string groupName, string organizationalUnits, string domainController, string username, string password, string protocol) => throw new NotImplementedException();
    public static List<ADTreeDto> GetOusList(string domainController, string username, string password, string property, string securityType, bool isGCEnabled) => throw new NotImplementedException();
    public static ADGroupsList GetGroups(string domainController, string username, string password, string property, string securityType, bool isGCEnabled) => throw new NotImplementedException();
    public static ADGroupMembersListDto GetGroupMembers(CyveVelLib.DCSetting dcSetting, string property, string securityType, bool isGCEnabled) => throw new NotImplementedException();
    public static bool ConnectAgentsAD(string domainController, string username, string password, string securityType, bool isGCEnabled) => throw new NotImplementedException();
}
