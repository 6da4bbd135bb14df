namespace CyveVelLib;

/// <summary>
/// The agent's settings the signature logic needs, as stored in its database.
/// </summary>
public class SigSetting
{
    public string DCSetting { get; set; }
    public string JsonEmailDelimiter { get; set; }
}
