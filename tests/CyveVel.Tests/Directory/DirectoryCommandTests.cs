using CyveVel.Publisher.PublisingAgent.Helper;
using Newtonsoft.Json.Linq;

// Not CyveVel.Tests.Directory: that namespace would hide System.IO.Directory from the other tests.
namespace CyveVel.Tests.ActiveDirectory;

/// <summary>
/// The agent's directory commands, sent by the control-server stand-in to the connected agent of
/// entity 1 (OUs Sales and Engineering under Corp), whose stored DC settings point at the AD
/// stand-in (users and passwords in stubs/ad/seed.ldif).
/// </summary>
[Collection("Agent")]
public class DirectoryCommandTests
{
    /// <summary>
    /// Runs before each test; WithoutDomainControllerNothingIsQueried empties the stored settings,
    /// and this restores them.
    /// </summary>
    public DirectoryCommandTests()
    {
        TestEnvironment.ConnectAgent();
        TestEnvironment.StoreDCSettings();
    }

    [Fact]
    public void ValidateUser()
    {
        // A bare account name is accepted as the user name.
        var reply = Send("ValidateUser", new { Username = "alice", Password = "AlicePass1" });
        Assert.True((bool)reply["IsSuccess"]);
        Assert.Equal("Alice Smith", (string)reply["DisplayName"]);
    }

    [Fact]
    public void ValidateUserRefusesWrongPasswordAndUserOutsideTheOUs()
    {
        // The user is looked up by mail address; the reply separates found, password and OU
        // results, and IsSuccess needs all of them.
        var wrongPassword = Send("ValidateUser", new { Username = "bob@contoso.test", Password = "AlicePass1" });
        Assert.True((bool)wrongPassword["IsUserFound"]);
        Assert.False((bool)wrongPassword["IsPasswordValid"]);
        Assert.False((bool)wrongPassword["IsSuccess"]);
        // A correct password still fails for an account outside the entity's OUs.
        var outside = Send("ValidateUser", new { Username = "scanner", Password = "ScanPass1" });
        Assert.True((bool)outside["IsPasswordValid"]);
        Assert.False((bool)outside["IsInOrganizationalUnit"]);
        Assert.False((bool)outside["IsSuccess"]);
        Assert.False((bool)Send("ValidateUser", new { Username = "nobody", Password = "x" })["IsUserFound"]);
    }

    [Fact]
    public void ValidateAzureUser()
    {
        Assert.Equal("carol@contoso.test", (string)Send("ValidateAzureUser", new { Property = "carol@contoso.test" })["Mail"]);
        Assert.False((bool)Send("ValidateAzureUser", new { Property = "gone@contoso.test" })["IsSuccess"]);
    }

    [Fact]
    public void CheckMailboxDeletion()
    {
        // Property holds addresses separated by ';' or ',' with spaces around them; only the
        // address not found comes back as deleted.
        var reply = Send("CheckMailboxDeletion", new { Property = "alice.smith@contoso.test; gone@contoso.test,sales@contoso.test" });
        Assert.Equal(new[] { "gone@contoso.test" }, reply["DeletedMailboxes"].ToObject<string[]>());
    }

    [Fact]
    public void CheckAndCreateGroup()
    {
        // A random suffix gives each run a new group, since a group created by an earlier run
        // would make the first create fail.
        var name = "Group " + Guid.NewGuid().ToString("N").Substring(0, 8);
        Assert.True((bool)Send("CheckAndCreateGroup", new { Property = name })["IsSuccess"]);
        var groups = Send("GetAllGroups", new { Property = "OU=Sales,OU=Corp" })["Groups"];
        // The group is created under the entity's first OU; the distinguished name starts with a
        // lower-case "cn=".
        Assert.Contains(groups, g => (string)g["DistinguishedName"] == "cn=" + name + ",OU=Sales,OU=Corp");
        var again = Send("CheckAndCreateGroup", new { Property = name });
        Assert.False((bool)again["IsSuccess"]);
        // A second create of the same name is refused with an "already exists" message instead of
        // succeeding.
        Assert.Contains("already exists", (string)again["ErrorDetails"]);
    }

    [Fact]
    public void GetOUs()
    {
        // An empty Property returns the tree from the top: two top-level OUs, with children nested
        // under "Children".
        var tree = Send("GetOUs", new { Property = "" });
        Assert.Equal(new[] { "Corp", "Service Accounts" }, tree.Select(ou => (string)ou["Name"]).OrderBy(n => n));
        var sales = tree.Single(ou => (string)ou["Name"] == "Corp")["Children"].Single(ou => (string)ou["Name"] == "Sales");
        Assert.Equal("OU=Berlin,OU=Sales,OU=Corp", (string)sales["Children"].Single()["DistinguishedName"]);
    }

    [Fact]
    public void GetAllGroupsOfTheEntityOUs()
    {
        // An empty Property lists the groups of all the entity's OUs.
        var groups = Send("GetAllGroups", new { Property = "" })["Groups"].Select(g => (string)g["Name"]).ToList();
        Assert.Contains("Sales Team", groups);
        Assert.Contains("Engineering Team", groups);
    }

    [Fact]
    public void GetGroupMembers()
    {
        var members = Send("GetGroupMembers", new { Property = "Sales Team" })["Members"];
        Assert.Equal(new[] { "alice@contoso.test", "bob@contoso.test" }, members.Select(m => (string)m["Mail"]).OrderBy(m => m));
    }

    [Fact]
    public void GetServerADConn()
    {
        Assert.True((bool)Send("GetServerADConn", null)["IsSuccess"]);
    }

    [Fact]
    public void GetSenderProperties()
    {
        var properties = Send("GetSenderProperties", new { Sender = "alice.smith@contoso.test", Thumbnail = true })["UserProperties"];
        Assert.Equal("Sales Manager", (string)properties["title"]);
        Assert.StartsWith("iVBORw0KGgo", (string)properties["thumbnailPhoto"]);
        // With Thumbnail false, thumbnailPhoto is left out of the properties.
        Assert.Null(Send("GetSenderProperties", new { Sender = "bob@contoso.test", Thumbnail = false })["UserProperties"]["thumbnailPhoto"]);
    }

    [Fact]
    public void GetSenderPropertiesOfUnknownSenderIsEmpty()
    {
        var reply = Send("GetSenderProperties", new { Sender = "gone@contoso.test", Thumbnail = false });
        // An unknown sender is a success with an empty property set, not an error.
        Assert.True((bool)reply["IsSuccess"]);
        Assert.Empty(reply["UserProperties"]);
    }

    [Fact]
    public void WithoutDomainControllerNothingIsQueried()
    {
        // Empty DC settings make every directory command fail or come back empty, each in its own
        // way.
        Assert.True(PersistanceHelper.UpdateDCSettings(""));
        Assert.False((bool)Send("GetServerADConn", null)["IsSuccess"]);
        Assert.False((bool)Send("ValidateUser", new { Username = "alice", Password = "AlicePass1" })["IsSuccess"]);
        Assert.Empty(Send("GetOUs", new { Property = "" }));
        Assert.NotNull((string)Send("GetSenderProperties", new { Sender = "alice@contoso.test", Thumbnail = false })["ErrorDetails"]);
    }

    private static JToken Send(string command, object body) => TestEnvironment.SendCommand(command, body);
}
