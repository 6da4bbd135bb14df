namespace CyveVel.Common.Shared.Models;

public class SentItemServiceSettingDto
{
    public int Id { get; set; }
    public int ExchangeOrganizationId { get; set; }
    public string AuthToken { get; set; }
    public string ApiUrl { get; set; }
    public string EntityName { get; set; }
    public EWSSettings EntitySetting { get; set; }
    public bool IsSuccess { get; set; }
}

public class SentItemServiceList
{
    public List<SentItemServiceSettingDto> Entities { get; set; } = new();
    public bool IsSuccess { get; set; }
}

/// <summary>
/// An entity's Exchange Web Services settings, stored as JSON with the entity.
/// </summary>
public class EWSSettings
{
}
