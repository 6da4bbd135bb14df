using CyveVel.Common.Shared.Models;

namespace CyveVel.Publisher.ConfigUtility.Configurations;

/// <summary>
/// The agent's stored entity details, read by the entity configuration form when it opens.
/// </summary>
public static class EntityDetails
{
    public static DCConfigurationDto DCConfiguration { get; set; }
}
