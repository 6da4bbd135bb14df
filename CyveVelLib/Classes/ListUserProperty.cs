namespace CyveVelLib.Classes;

public class ListUserProperty
{
    public Dictionary<string, string> ADProperties { get; set; } = new();

    public void PopulateProperties(string sender, string domainName, string userName, string password, string securityType, bool isGCEnabled, bool thumbnail = false)
    {
        throw new NotImplementedException();
    }
}
