namespace CyveVelLib.Classes;

/// <summary>
/// The directory properties of a mail's sender.
/// </summary>
public class ListUserProperty
{
    /// <summary>
    /// Attribute name (any case) to value; the values of a multi-valued attribute are joined with ';'.
    /// </summary>
    public Dictionary<string, string> ADProperties { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Finds the sender by mail or smtp proxy address on the domain controller domainName and fills
    /// ADProperties with its text attributes, and thumbnailPhoto as base64 when thumbnail is true.
    /// An unknown sender leaves ADProperties empty.
    /// </summary>
    public void PopulateProperties(string sender, string domainName, string userName, string password, string securityType, bool isGCEnabled, bool thumbnail = false)
    {
        using var root = ADConnection.Entry(domainName, userName, password, securityType, isGCEnabled);
        var user = ADConnection.Search(root, ADConnection.Filter("(|(mail={0})(proxyAddresses=smtp:{0}))", sender)).FirstOrDefault();
        if (user == null)
        {
            return;
        }
        foreach (string name in user.Properties.PropertyNames)
        {
            var values = user.Properties[name].Cast<object>().ToList();
            if (!string.Equals(name, "adspath", StringComparison.OrdinalIgnoreCase) && !string.Equals(name, "thumbnailPhoto", StringComparison.OrdinalIgnoreCase) && !(values[0] is byte[]))
            {
                ADProperties[name] = string.Join(";", values);
            }
        }
        if (thumbnail && user.Properties["thumbnailPhoto"] != null)
        {
            ADProperties["thumbnailPhoto"] = Convert.ToBase64String(ADConnection.Bytes(user, "thumbnailPhoto", userName, password, securityType));
        }
    }
}
