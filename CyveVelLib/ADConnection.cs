using System.DirectoryServices;

namespace CyveVelLib;

/// <summary>
/// The LDAP entries and search helpers ADManager and ListUserProperty share.
/// </summary>
internal static class ADConnection
{
    /// <summary>
    /// Under Mono, the entries, searchers and connections that were used, kept open instead of
    /// disposed: there a disconnect (Dispose, or the connection's finalizer) aborts the reader thread
    /// of Novell.Directory.Ldap, which races with that thread's own end on the server's close and
    /// can end the process. Kept connections close when the server drops them (AD: after its idle
    /// time). Null elsewhere.
    /// </summary>
    private static readonly List<object> Kept = Type.GetType("Mono.Runtime") != null ? new List<object>() : null;

    /// <summary>
    /// The entry at dn (the top when empty) on the domain controller, bound with username (a DN
    /// under Mono) and password. A domain controller without a port gets the one AD uses: 389 for
    /// LDAP, 636 for LDAPS, 3268 and 3269 for the global catalog.
    /// </summary>
    public static DirectoryEntry Entry(string domainController, string username, string password, string securityType, bool isGCEnabled, string dn = null)
    {
        bool ssl = string.Equals(securityType, "LDAPS", StringComparison.OrdinalIgnoreCase);
        string host = domainController.Contains(':') ? domainController
            : domainController + ":" + (isGCEnabled ? (ssl ? 3269 : 3268) : (ssl ? 636 : 389));
        return new KeptEntry("LDAP://" + host + (string.IsNullOrEmpty(dn) ? "" : "/" + dn), username, password,
            ssl ? AuthenticationTypes.SecureSocketsLayer : AuthenticationTypes.None);
    }

    public static List<SearchResult> Search(DirectoryEntry root, string filter, SearchScope scope = SearchScope.Subtree)
    {
        var searcher = new DirectorySearcher(root, filter) { SearchScope = scope };
        try
        {
            return searcher.FindAll().Cast<SearchResult>().ToList();
        }
        finally
        {
            Release(searcher);
        }
    }

    /// <summary>
    /// Disposes the item, or under Mono keeps it (see Kept).
    /// </summary>
    public static void Release(IDisposable item)
    {
        if (Kept == null)
        {
            item.Dispose();
            return;
        }
        Keep(item);
    }

    private static void Keep(object item)
    {
        lock (Kept)
        {
            Kept.Add(item);
        }
    }

    /// <summary>
    /// The filter with {0} replaced by value, escaped as RFC 4515 asks.
    /// </summary>
    public static string Filter(string format, string value)
    {
        return string.Format(format, value.Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29"));
    }

    /// <summary>
    /// Taken from the result's path: not every server returns a distinguishedName attribute.
    /// </summary>
    public static string DistinguishedName(SearchResult result)
    {
        return result.Path.Substring(result.Path.IndexOf('/', "LDAP://".Length) + 1);
    }

    /// <summary>
    /// The first value, or null when the attribute is missing.
    /// </summary>
    public static string Value(SearchResult result, string name)
    {
        var values = result.Properties[name];
        return values != null && values.Count > 0 ? values[0].ToString() : null;
    }

    /// <summary>
    /// The raw bytes of a binary attribute. System.DirectoryServices gives them on Windows; Mono's
    /// returns every value decoded as UTF-8 text, so there they are read again through
    /// Novell.Directory.Ldap, the library Mono's System.DirectoryServices is built on.
    /// </summary>
    public static byte[] Bytes(SearchResult result, string name, string username, string password, string securityType)
    {
        return result.Properties[name][0] as byte[] ?? ReadBytes(result, name, username, password, securityType);
    }

    private static byte[] ReadBytes(SearchResult result, string name, string username, string password, string securityType)
    {
        var url = new Novell.Directory.Ldap.LdapUrl(result.Path);
        var conn = new Novell.Directory.Ldap.LdapConnection { SecureSocketLayer = string.Equals(securityType, "LDAPS", StringComparison.OrdinalIgnoreCase) };
        try
        {
            conn.Connect(url.Host, url.Port);
            conn.Bind(username, password);
            return (byte[])(Array)conn.Read(url.getDN(), new[] { name }).getAttribute(name).ByteValue;
        }
        finally
        {
            Keep(conn);
        }
    }

    /// <summary>
    /// A DirectoryEntry whose Dispose keeps it under Mono (see Kept).
    /// </summary>
    private sealed class KeptEntry : DirectoryEntry
    {
        public KeptEntry(string path, string username, string password, AuthenticationTypes authenticationType)
            : base(path, username, password, authenticationType)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (Kept == null || !disposing)
            {
                base.Dispose(disposing);
                return;
            }
            Keep(this);
        }
    }
}
