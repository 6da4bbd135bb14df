namespace CyveVel.Common.Constants;

/// <summary>
/// Registry key paths under HKEY_LOCAL_MACHINE shared by the agent and the utilities.
/// </summary>
public static class CyveVelRegistry
{
    public const string AgentRegistryPath = @"Software\CyveVel\Agent";
    public const string SentItemsRegistryPath = @"Software\CyveVel\Sent Items";
}
