namespace CyveVelLib;

/// <summary>
/// The stored domain controller settings. DC and DomainControllers name the same list.
/// </summary>
public class DCSetting
{
    public List<string> DomainControllers { get; set; } = new();

    [Newtonsoft.Json.JsonIgnore]
    public List<string> DC
    {
        get => DomainControllers;
        set => DomainControllers = value;
    }

    public string Username { get; set; }
    public string Password { get; set; }
    public string SecurityType { get; set; }
    public bool IsGCEnabled { get; set; }
}
