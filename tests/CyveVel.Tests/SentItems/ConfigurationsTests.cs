using System.Text;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Services.SI.ConfigUtility;
using CyveVel.Services.SI.ConfigUtility.Constants;
using CyveVel.Services.SI.ConfigUtility.ServiceClient;
using Newtonsoft.Json.Linq;
using SI = CyveVel.Services.SI.ConfigUtility.Helpers;

namespace CyveVel.Tests.SentItems;

/// <summary>
/// The Sent Items utility's window actions, driven through the methods its buttons call, on the test
/// environment's Sent Items database (emptied before each test).
/// </summary>
[Collection("SentItems")]
public class ConfigurationsTests
{
    private static readonly string Url = TestEnvironment.ControlServerUrl;
    private static readonly HttpClient Http = new();

    public ConfigurationsTests()
    {
        // Touching TestEnvironment runs its static constructor, which writes the registry values
        // and creates the databases before any SQL below runs.
        TestEnvironment.Init();
        // Clears every stored entity so that counts such as the two listed entries in
        // OpenLoadsTheSelectedEntity depend only on the test's own saves.
        TestEnvironment.Execute(TestEnvironment.SentItemsDatabase, "DELETE FROM tblSetting");
    }

    [Fact]
    public void OpenLoadsTheSelectedEntity()
    {
        Window("Contoso", Url, LocalToken(1)).SaveEntity();
        Window("Fabrikam", "http://127.0.0.1:1", LocalToken(2)).SaveEntity();
        // A blank window lists the entities already stored, so both saves above show up here.
        var window = Window();
        Assert.Equal(2, window.cmbEntities.Items.Count);
        // Selecting index 1, Fabrikam (saved second), fills the three text boxes from the stored
        // entry.
        window.cmbEntities.SelectedIndex = 1;
        Assert.Equal("Fabrikam", window.textEntityName.Text);
        Assert.Equal("http://127.0.0.1:1", window.textApiUrl.Text);
        Assert.Equal(LocalToken(2), window.textAuthToken.Text);
    }

    [Fact]
    public void ValidateAcceptsATokenTheServerIssued()
    {
        var status = Window("Contoso", Url, ServerToken(1)).ValidateToken();
        Assert.True(status.IsSuccess);
        Assert.Equal(UtilityMessages.TokenValidated, status.ErrorDetails);
    }

    [Fact]
    public void ValidateReportsATokenTheServerRefuses()
    {
        var status = Window("Contoso", Url, LocalToken(1)).ValidateToken();
        Assert.False(status.IsSuccess);
        // The refusal must carry a non-empty reason other than the generic ValidationError, so the
        // server's answer is passed through.
        Assert.NotEqual(UtilityMessages.ValidationError, status.ErrorDetails);
        Assert.False(string.IsNullOrEmpty(status.ErrorDetails));
    }

    [Fact]
    public void ValidateReportsAnErrorAnswerWithoutABodyAsAFailure()
    {
        var missing = Url + "/missing/";
        Assert.Equal(UtilityMessages.UnableToConnect, Window("Contoso", missing, LocalToken(1)).ValidateToken().ErrorDetails);
        Assert.False(new CyveVelServiceClient(LocalToken(1), missing).ValidateToken(LocalToken(1)).IsSuccess);
    }

    [Fact]
    public void ValidateWithTheApiUnreachableLogsTheErrorLocally()
    {
        // Nothing listens on port 1, so the call fails, the window reports ValidationError, and
        // the error CSV of the day gets the LogExceptionToControlServer entry.
        var status = Window("Contoso", "http://127.0.0.1:1", LocalToken(1)).ValidateToken();
        Assert.Equal(UtilityMessages.ValidationError, status.ErrorDetails);
        Assert.Contains("LogExceptionToControlServer:e1", File.ReadAllText(LogFile(Logging.logType.Error)));
    }

    [Fact]
    public void ValidateAndSaveAskForEveryField()
    {
        // An empty API URL alone is enough for both actions to answer MissingRequiredFields and
        // store nothing.
        var window = Window("Contoso", "", LocalToken(1));
        Assert.Equal(UtilityMessages.MissingRequiredFields, window.ValidateToken().ErrorDetails);
        Assert.Equal(UtilityMessages.MissingRequiredFields, window.SaveEntity().ErrorDetails);
        Assert.Empty(SI.PersistanceHelper.GetEntities().Entities);
    }

    [Fact]
    public void SaveAddsOrUpdatesByTheTokensOrganizationId()
    {
        Assert.Equal(UtilityMessages.EntityAdded, Window("Contoso", Url, LocalToken(7)).SaveEntity().ErrorDetails);
        // Same Id claim 7 with a new name, URL and token, so the save updates the Contoso entry
        // rather than adding a third.
        var window = Window("Contoso Ltd", "http://localhost:1/", LocalToken(7, "renewed"));
        Assert.Equal(UtilityMessages.EntityUpdated, window.SaveEntity().ErrorDetails);
        Assert.Equal(UtilityMessages.EntityAdded, Window("Fabrikam", Url, LocalToken(8)).SaveEntity().ErrorDetails);
        var stored = SI.PersistanceHelper.GetEntities().Entities;
        Assert.Equal(new[] { "Contoso Ltd", "Fabrikam" }, stored.Select(e => e.EntityName));
        Assert.Equal(LocalToken(7, "renewed"), stored[0].AuthToken);
        Assert.Equal("http://localhost:1/", stored[0].ApiUrl);
        // After a save, the window's combo box selects the entry just saved.
        Assert.Equal("Contoso Ltd", ((ComboBoxItem)window.cmbEntities.SelectedItem).Value);
        // A value that is not an encrypted token is refused with InvalidToken.
        Assert.Equal(UtilityMessages.InvalidToken, Window("X", Url, "not a token").SaveEntity().ErrorDetails);
    }

    [Fact]
    public void SaveInSingleEntityModeReplacesTheStoredEntity()
    {
        // "0" switches the utility to single-entity mode; finally restores "1", the value the
        // static constructor writes and RegistryValuesReachTheUtility expects.
        RegistryHelper.WriteKey("MultipleEntities", "0", CyveVelRegistry.SentItemsRegistryPath);
        try
        {
            Window("Contoso", Url, LocalToken(7)).SaveEntity();
            Window("Fabrikam", Url, LocalToken(8)).SaveEntity();
            // In this mode there is at most one stored entity, so a save answers EntityUpdated and
            // the stored entity ends up as "Fabrikam 2".
            Assert.Equal(UtilityMessages.EntityUpdated, Window("Fabrikam 2", Url, LocalToken(8)).SaveEntity().ErrorDetails);
            Assert.Equal("Fabrikam 2", Assert.Single(SI.PersistanceHelper.GetEntities().Entities).EntityName);
        }
        finally
        {
            RegistryHelper.WriteKey("MultipleEntities", "1", CyveVelRegistry.SentItemsRegistryPath);
        }
    }

    [Fact]
    public void DeleteRemovesTheEntityFromTheList()
    {
        Window("Contoso", Url, LocalToken(1)).SaveEntity();
        Window("Fabrikam", Url, LocalToken(2)).SaveEntity();
        var window = Window();
        window.cmbEntities.SelectedIndex = 0;
        // Deleting removes Contoso from the database and the combo box, and clears the name box.
        Assert.Equal(UtilityMessages.EntityDeleted, window.DeleteEntity("Contoso").ErrorDetails);
        Assert.Equal("Fabrikam", Assert.Single(window.cmbEntities.Items.Cast<ComboBoxItem>()).Value);
        Assert.Equal("", window.textEntityName.Text);
        Assert.Equal("Fabrikam", Assert.Single(SI.PersistanceHelper.GetEntities().Entities).EntityName);
    }

    [Fact]
    public void ClosingTheApplicationReachesTheAuditLogOfTheStoredEntity()
    {
        Window("Fabrikam", Url, ServerToken(2)).SaveEntity();
        int Closed() => JArray.Parse(Http.GetStringAsync(Url + "/stub/calls").Result).Count(c =>
            (string)c["method"] == "POST sentItems/auditLog" && (int?)c["entityId"] == 2 && c["payload"].ToString().Contains("ApplicationClosed"));
        var before = Closed();
        SI.AuditLogHelper.ApplicationStart();
        SI.AuditLogHelper.ApplicationClosed();
        Assert.Equal(before + 1, Closed());
    }

    [Fact]
    public void RegistryValuesReachTheUtility()
    {
        // All three values are the ones TestEnvironment's static constructor writes, BuildNo
        // surfacing as AppVersion.
        var reg = SI.RegistryHelper.GetRegData();
        Assert.Equal("1.0.0.7", reg.AppVersion);
        Assert.Equal("2026-12-01", reg.ReleaseDate);
        Assert.True(reg.IsMultipleEntities);
    }

    [Fact]
    public void LogEntryWritesTheCsvLog()
    {
        SI.EntityExceptionHelper.LogEntry("Op", Logging.logType.Debug, Logging.actType.FileDownload, "entry 42", Logging.resType.Debug);
        // The Debug CSV row carries the quoted operation name followed by the quoted message.
        Assert.Contains("\"Op\",\"entry 42\"", File.ReadAllText(LogFile(Logging.logType.Debug)));
    }

    [Fact]
    public void AuditLogWithoutAStoredEntityGoesToTheCsvErrorLog()
    {
        // With tblSetting empty there is no entity to log for, so the failure lands in the error
        // CSV under AddEntitySyncLog with the empty-sequence exception message.
        SI.AuditLogHelper.CommitLog("NoEntity", true);
        Assert.Contains("\"AddEntitySyncLog\",\"Sequence contains no elements\"", File.ReadAllText(LogFile(Logging.logType.Error)));
    }

    /// <summary>
    /// Defaults are empty, so Window() gives a blank window that only shows the stored entities.
    /// </summary>
    private static Configurations Window(string name = "", string apiUrl = "", string token = "")
    {
        var window = new Configurations();
        window.textEntityName.Text = name;
        window.textApiUrl.Text = apiUrl;
        window.textAuthToken.Text = token;
        return window;
    }

    /// <summary>
    /// A stored-token shaped value (encrypted JWT) that the control server did not issue.
    /// </summary>
    private static string LocalToken(int id, string name = "local")
    {
        // Base64url encoding: padding removed, '+' to '-', '/' to '_'; for example "{}" becomes
        // "e30=" and then "e30". The token is header "{}", a payload with the Id and Name claims,
        // and the signature "x".
        string Part(string json) => Convert.ToBase64String(Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        // AESEncrypt uses a random IV, so the same claims give one fixed value per test run.
        return Tokens.GetOrAdd(id + name, _ => EncryptionHelper.AESEncrypt(Part("{}") + "." + Part($"{{\"Id\":{id},\"Name\":\"{name}\"}}") + ".x"));
    }

    /// <summary>
    /// Shared by all tests of the class, so two calls with the same id and name return the same
    /// string; the key joins both, e.g. 7 and "renewed" give "7renewed".
    /// </summary>
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, string> Tokens = new();

    private static string ServerToken(int entityId) => Http.GetStringAsync($"{Url}/stub/token/{entityId}").Result;

    /// <summary>
    /// The file name holds the log type and today's date as dd-MMM-yyyy.
    /// </summary>
    private static string LogFile(Logging.logType type) =>
        Path.Combine(TestEnvironment.LogFolder, $"Sent Item Service Config. Utility_{type}-{DateTime.Now:dd-MMM-yyyy}.csv");
}
