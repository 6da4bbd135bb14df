using System.Data;
using System.Reflection;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.PublisingAgent;
using CyveVel.Publisher.PublisingAgent.Extension;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVel.Publisher.PublisingAgent.HubClient;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyveVel.Tests.Agent;

/// <summary>
/// The agent's commands, sent by the control-server stand-in to the agent of entity 1 joined as the
/// worker joins (stored token, ConnectToHub); checked in the agent database, replies and calls.
/// </summary>
[Collection("Agent")]
public class AgentCommandTests
{
    private static readonly HttpClient Http = new();
    private static readonly string Url = TestEnvironment.ControlServerUrl;
    /// <summary>
    /// Static and overwritten by each constructor; the test that stores another entity's token
    /// restores this one afterwards.
    /// </summary>
    private static string token;

    public AgentCommandTests()
    {
        // Runs before every test, so a test that disconnects the agent (Session) or swaps its
        // stored token does not leave the next test without a connection.
        token = TestEnvironment.ConnectAgent();
        Http.DeleteAsync(Url + "/stub/calls").Wait();
    }

    [Fact]
    public void Rules()
    {
        // The stored row shows IsContainBodyCondition as 1 and SigHtml built by Rule, giving
        // "501:2:1:<p>501</p>".
        Assert.True((bool)Send("PublishAddRule", Rule(501, 2, Condition(601, 501)))["IsSuccess"]);
        Assert.Equal("501:2:1:<p>501</p>", Rows("select ReferenceId, Priority, IsContainBodyCondition, SigHtml from tblRules where ReferenceId=501"));
        Send("PublishAddRuleCondition", new AddUpdateRuleConditionsDto { RuleReferenceId = 501, RuleConditions = new() { Condition(602, 501), Condition(603, 501) } });
        // The array body carries two values, the condition id and a token string.
        Send("PublishDeleteRuleCondition", new object[] { 603, "jwt" });
        Send("PublishUpdateRuleSignature", new UpdateRuleSignatureDto { ReferenceId = 501, Type = 2, SigHtml = "<p>new</p>", SigText = "new" });
        Send("SyncRule", Rule(502, 1, Condition(604, 502)));
        // A command the agent answers, sent after one-way commands and before their effects are
        // read; the same pattern recurs in the tests below.
        Send("IsAgentAlive");
        // After the commands in between, rule 501 reads IsContainBodyCondition 0, and Type and
        // both signature texts come from PublishUpdateRuleSignature.
        Assert.Equal("501:0:2:<p>new</p>:new", Rows("select ReferenceId, IsContainBodyCondition, Type, SigHtml, SigText from tblRules where ReferenceId=501"));
        // Condition 601 is absent because the list sent by PublishAddRuleCondition replaces the
        // rule's list; 603 is gone through PublishDeleteRuleCondition, and 604 belongs to the
        // synced rule 502.
        Assert.Equal("602:501,604:502", Rows("select ReferenceId, RuleReferenceId from tblRuleConditions where RuleReferenceId in (501, 502) order by ReferenceId"));
        // Each of these two commands is expected to report to the portal through NotifyPortal,
        // with its own name as ActionName and IsSuccess true.
        Assert.All(new[] { "PublishDeleteRuleCondition", "PublishUpdateRuleSignature" },
            action => Assert.Contains(Calls("NotifyPortal"), c => (string)c["ActionName"] == action && (bool)c["IsSuccess"]));
        Assert.True((bool)Send("PublishDeleteRule", 501)["IsSuccess"]);
        // Deleting 501 removes its row and its remaining condition 602, leaving 502 and 604.
        Assert.Equal("502", Rows("select ReferenceId from tblRules where ReferenceId in (501, 502)"));
        Assert.Equal("604", Rows("select ReferenceId from tblRuleConditions where RuleReferenceId in (501, 502)"));
    }

    [Fact]
    public void ExistingRuleIsUpdatedAndItsConditionListReplaced()
    {
        Send("PublishAddRule", Rule(511, 1, Condition(611, 511), Condition(612, 511)));
        // A second PublishAddRule with the same ReferenceId updates the row rather than adding
        // one; a duplicate would read "511:1,511:7".
        Assert.True((bool)Send("PublishAddRule", Rule(511, 7, Condition(613, 511)))["IsSuccess"]);
        Assert.Equal("511:7", Rows("select ReferenceId, Priority from tblRules where ReferenceId=511"));
        // Conditions 611 and 612 are dropped; only the list of the latest send remains.
        Assert.Equal("613", Rows("select ReferenceId from tblRuleConditions where RuleReferenceId=511"));
    }

    [Fact]
    public void Banners()
    {
        var banner = new PublishBannerDto { ReferenceId = 70, IsEnabled = true, BannerHtml = "<b>External</b>" };
        banner.BannerExceptions = new[] { "ceo@contoso.test", "cfo@contoso.test" }.Select(e => new BannerExceptionDto { BannerReferenceId = 70, Email = e }).ToList();
        Assert.True((bool)Send("PublishBanner", banner)["IsSuccess"]);
        banner.BannerHtml = "<b>Outside</b>";
        // The second send keeps the same ReferenceId, a new html and one exception fewer, so the
        // stored banner and its exception list are replaced.
        banner.BannerExceptions.RemoveAt(0);
        Assert.True((bool)Send("PublishBanner", banner)["IsSuccess"]);
        Assert.Equal("70:1:<b>Outside</b>", Rows("select ReferenceId, IsEnabled, BannerHtml from tblBanners where ReferenceId=70"));
        Assert.Equal("cfo@contoso.test", Rows("select Email from tblBannerExceptions where BannerReferenceId=70"));
        Assert.True((bool)Send("PublishDeleteBanner", 70)["IsSuccess"]);
        // The concatenation is empty only when both queries return no rows.
        Assert.Equal("", Rows("select ReferenceId from tblBanners where ReferenceId=70") + Rows("select Email from tblBannerExceptions where BannerReferenceId=70"));
    }

    [Fact]
    public void Settings()
    {
        // The entity's DC settings as JSON text, passed on unchanged as the first argument of
        // UpdateDCSettings.
        var dcSettings = Http.GetStringAsync(Url + "/stub/dcsettings/1").Result;
        Send("UpdateSentItems", true);
        Send("UpdateIsSplitMessageSettings", true);
        Send("UpdateCustomDelimeters", new CustomDelimeterListDto { TextDelimiters = { "-- " }, HTMLDelimiters = { "<hr>" } });
        Send("UpdateOrganizationLevelSettings", true);
        Send("UpdateEntityDebugSetting", new AgentDebugSettingPublishDto { IsDebugEnabled = true });
        Send("UpdateTextToHtmlSettings", new TextToHtmlSettingsPublishDto { OrganizationReferenceId = 3, IsEnabled = true });
        Send("UpdateExceptionalSMTPS", new ExceptionalSMTPDto { SMTPs = { "noreply@contoso.test", "bot@contoso.test" } });
        Send("UpdateDCSettings", new object[] { dcSettings, "jwt" });
        Send("IsAgentAlive");
        // Boolean settings read back as 1 once the four enabling commands are handled.
        Assert.Equal("1:1:1:1", Rows("select IsSentItemsEnabled, IsSplitMessage, IsOrganizationLevel, IsDebugEnabled from tblSetting"));
        Assert.Equal(new[] { "-- " }, JsonConvert.DeserializeObject<EmailDelimiter>(Rows("select JsonEmailDelimiter from tblSetting")).TextDelimiters);
        Assert.Equal("bot@contoso.test,noreply@contoso.test", Rows("select SMTP from tblExceptionalSMTPs order by SMTP"));
        Assert.Equal("AdminPass1", PersistanceHelper.GetEntityDetails().DCConfiguration.DecryptedPassword);
        Send("RevertDebugLogsSettings");
        Send("SyncTextToHtmlSettings", new[] { new TextToHtmlSettingsPublishDto { OrganizationReferenceId = 4 } });
        Send("IsAgentAlive");
        Assert.Equal("0", Rows("select IsDebugEnabled from tblSetting"));
        // SyncTextToHtmlSettings replaces the table: organisation 3 is gone and 4 is stored with
        // IsEnabled 0.
        Assert.Equal("4:0", Rows("select * from tblTextToHtmlSettings"));
        // A mailbox and a banner are inserted so that PrepareForDisable has rows to clear.
        Execute("insert into tblMailboxes values ('x@contoso.test'); insert into tblBanners (ReferenceId) values (71)");
        Assert.True((bool)Send("PrepareForDisable")["IsSuccess"]);
        // PrepareForDisable turns stamping off and empties rules, banners and mailboxes; the next
        // line expects the text delimiters emptied too.
        Assert.Equal("0:0:0:0", Rows("select IsSignatureStampingEnabled, (select count(*) from tblRules), (select count(*) from tblBanners), (select count(*) from tblMailboxes) from tblSetting"));
        Assert.Empty(JsonConvert.DeserializeObject<EmailDelimiter>(Rows("select JsonEmailDelimiter from tblSetting")).TextDelimiters);
        Assert.True((bool)Send("PrepareForEnable")["IsSuccess"]);
        Assert.True(PersistanceHelper.GetServerStatus());
    }

    [Fact]
    public void Licences()
    {
        Send("UpdateEntityLicensceQuota", 25);
        Send("UpdateOrganizationLicensceQuota", new[] { new OrganizationLicenseDto { ReferenceId = 3, Count = 10 } });
        Send("IsAgentAlive");
        Assert.Equal("25", Rows("select EntityLicenseQuota from tblSetting"));
        Assert.Equal("3:10", Rows("select * from tblOrganizationLicenses"));
    }

    [Fact]
    public void ZeroQuotaIsRefusedByTheLicenceCheck()
    {
        // 9 is stored first, so that the refused 0 is seen to leave it in place.
        Send("UpdateEntityLicensceQuota", 9);
        Send("UpdateEntityLicensceQuota", 0);
        Send("UpdateOrganizationLicensceQuota", new[] { new OrganizationLicenseDto { ReferenceId = 3, Count = 4 }, new OrganizationLicenseDto { ReferenceId = 5, Count = 0 } });
        Send("IsAgentAlive");
        Assert.Equal("9", Rows("select EntityLicenseQuota from tblSetting"));
        Assert.Equal("3:4", Rows("select * from tblOrganizationLicenses"));
        Assert.Single(Calls("CheckEntityVerification"));
        Assert.Equal(5, (int)Calls("VerifyOrganizationQuota").Single());
    }

    [Fact]
    public void Mailboxes()
    {
        Send("SyncEntityMailboxes", new EntityMailboxListDto { EntityMailboxes = new() { new() { Mailbox = "b@contoso.test" }, new() { Mailbox = "c@contoso.test" } } });
        Send("AddUpdateEntityMailbox", new EntityMailboxDto { Mailbox = "a@contoso.test", OrganizationId = 3 });
        // Mailboxes come back in the order they were stored: the synced list first, then the added
        // one.
        Assert.Equal(new[] { "b@contoso.test", "c@contoso.test", "a@contoso.test" }, Send("GetEntityMailboxes")["Mailboxes"].ToObject<string[]>());
        Assert.Equal(3, (int)Send("GetUsedMailboxCount"));
        Assert.True((bool)Send("RemoveEntityMailbox", new[] { "b@contoso.test" })["IsSuccess"]);
        Assert.Equal("c@contoso.test,a@contoso.test", Rows("select Mailbox from tblMailboxes"));
    }

    [Fact]
    public void Session()
    {
        Assert.True((bool)Send("IsAgentAlive")["IsSuccess"]);
        // Reset, so that the check after the commands shows the response handled by the agent and
        // not a value left from an earlier test.
        TokenValidationDto.IsUpdated = false;
        Send("TokenAuthenticationResponse", new StatusDto { IsSuccess = true });
        // The error details are expected in the agent's exception database.
        Send("NotifyConnectionAlreadyExist", new StatusDto { ErrorDetails = "Host already connected" });
        Send("RestartAgent");
        var newToken = Http.GetStringAsync(Url + "/stub/token/1").Result;
        Send("UpdateJwtToken", new object[] { newToken, "jwt" });
        Send("IsAgentAlive");
        Assert.True(TokenValidationDto.IsUpdated && TokenValidationDto.IsSuccess);
        Assert.Contains("Host already connected", Rows("select Message from tblExceptions", ExceptionDb));
        // RestartAgent is expected to be reported through LogEntityException with its own name as
        // MethodName.
        Assert.Contains(Calls("LogEntityException"), c => (string)c["MethodName"] == "RestartAgent");
        Assert.Equal(newToken, PersistanceHelper.GetClientToken());
        Send("DisconnectClient", true);
        // Disconnecting happens asynchronously, so the connection flag is polled rather than read
        // once.
        Until(() => !HubClient.IsConnectedToHub);
        // DisconnectClient is expected to clear the stored token as well.
        Assert.Equal("", PersistanceHelper.GetClientToken());
    }

    [Fact]
    public void WorkerPushes()
    {
        // Each item set up before the service starts gives the worker one thing to push: the sync
        // flag, a sent signature, a debug file and a logged exception.
        RegistryHelper.WriteKey("SyncNow", "1", CyveVelRegistry.AgentRegistryPath);
        Execute("insert into tblSentSignatures (RuleReferenceId, Sender, DateSent) values (501, 'a@contoso.test', '2026-12-14')");
        var debugFile = Path.Combine(TestEnvironment.Folder, "Dump", "Debug.eml");
        Directory.CreateDirectory(Path.GetDirectoryName(debugFile));
        File.WriteAllText(debugFile, "Subject: debug\r\n\r\n");
        Logger.LogAgentMessage("worker test", "WorkerPushes", true, true);
        Execute("update tblSetting set IsSignatureStampingEnabled=1");
        var service = new SignalRClientService(NullLogger<SignalRClientService>.Instance);
        // The worker's two private timers, read by reflection so the interval can be shortened and
        // both can be stopped afterwards.
        var timers = new[] { "_timer", "_exceptionsTimer" }.Select(name => (System.Timers.Timer)typeof(SignalRClientService)
            .GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(service)).ToArray();
        // Error logs are pushed every 15 minutes; shortened here.
        timers[1].Interval = 2000;
        service.StartAsync(CancellationToken.None).Wait();
        try
        {
            // 600 tries of 100 ms give the worker about a minute for its first pushes.
            Until(() => new[] { "PushAgentErrorLogs", "UploadDebugFile", "UpdateSentSignatures" }.All(m => Calls(m).Any()), 600);
            Assert.Equal("a@contoso.test", (string)Calls("UpdateSentSignatures").Single()["Sender"]);
            Assert.Contains(Calls("PushAgentErrorLogs"), c => (string)c["Method"] == "WorkerPushes");
            Assert.All(new[] { "PushMachineNameToHUB", "SyncResources", "SyncEntityMbxCount" }, m => Assert.NotEmpty(Calls(m)));
            // After syncing, the worker resets SyncNow to "0".
            Assert.Equal("0", RegistryHelper.ReadKey("SyncNow", CyveVelRegistry.AgentRegistryPath));
            // Pushed rows are expected to be deleted: the sent signature from the agent database
            // and the logged exception from the exception database.
            Assert.Equal("", Rows("select Id from tblSentSignatures") + Rows("select Id from tblExceptions where MethodName='WorkerPushes'", ExceptionDb));
            // The debug file is expected to be removed once uploaded.
            Assert.False(File.Exists(debugFile));
        }
        finally
        {
            // Stopping is given 15 seconds; the timers are stopped as well, so they cannot fire
            // into later tests.
            service.StopAsync(new CancellationTokenSource(15000).Token).Wait();
            Array.ForEach(timers, t => t.Stop());
        }
    }

    [Fact]
    public void CommandSealedWithAnotherKeyChangesNothing()
    {
        // The agent now holds entity 2's token while its connection belongs to entity 1, so
        // commands sealed for the connection are expected not to open.
        PersistanceHelper.UpdateJwtToken(Http.GetStringAsync(Url + "/stub/token/2").Result);
        try
        {
            Send("PublishAddRule", Rule(521, 1));
            Send("UpdateEntityLicensceQuota", 77);
            Send("IsAgentAlive");
            Assert.Equal("", Rows("select ReferenceId from tblRules where ReferenceId=521"));
            Assert.NotEqual("77", Rows("select EntityLicenseQuota from tblSetting"));
            // Each refused command is expected to be logged and reported through
            // LogEntityException.
            Assert.NotEmpty(Calls("LogEntityException"));
        }
        finally
        {
            PersistanceHelper.UpdateJwtToken(token);
        }
    }

    [Fact]
    public void WithoutHubConnectionNothingIsSent()
    {
        // With a null connection the helpers send nothing, return false and log "Hub Not
        // Connected." under their own method names.
        Assert.False(ClientExtension.SendEx(null, "SyncResources", new object()));
        Assert.False(ClientExtension.InvokeAsyncEx<bool>(null, "VerifyConnectivity").Result);
        Assert.False(ClientExtension.InvokeAsyncEx<bool>(null, "VerifyOrganizationQuota", 3).Result);
        Assert.Contains("Hub Not Connected.", Rows("select Message from tblExceptions where MethodName in ('SendEx', 'InvokeAsyncEx')", ExceptionDb));
    }

    private static void Execute(string sql) => TestEnvironment.Execute(TestEnvironment.AgentDatabase, sql);

    /// <summary>
    /// The exception database lives in the agent's log folder, apart from the agent database.
    /// </summary>
    private static string ExceptionDb => TestEnvironment.LogFolder + "\\Exception.db";

    /// <summary>
    /// SigHtml is "&lt;p&gt;" plus the id, so rule 501 reads "&lt;p&gt;501&lt;/p&gt;".
    /// </summary>
    private static RuleDetailDto Rule(int id, int priority, params RuleConditionDto[] conditions) => new()
    {
        ReferenceId = id, Organization = "Contoso", IsEnabled = true, Priority = priority, IsContainBodyCondition = true,
        RuleConditions = conditions.ToList(), Type = 1, SigHtml = "<p>" + id + "</p>"
    };

    private static RuleConditionDto Condition(int id, int ruleId) => new() { ReferenceId = id, RuleReferenceId = ruleId, Field = "Sender", Operator = "Equals", Value = "a@contoso.test" };

    private static JToken Send(string name, object body = null) => TestEnvironment.SendCommand(name, body);

    private static IEnumerable<JToken> Calls(string method) =>
        JArray.Parse(Http.GetStringAsync(Url + "/stub/calls").Result).Where(c => (string)c["method"] == method).Select(c => c["payload"]);

    /// <summary>
    /// The rows as text: columns joined by ':', rows by ','.
    /// </summary>
    private static string Rows(string sql, string database = null) =>
        string.Join(",", TestEnvironment.Query(database ?? TestEnvironment.AgentDatabase, sql).Rows.Cast<DataRow>().Select(r => string.Join(":", r.ItemArray)));

    /// <summary>
    /// Polls every 100 ms for at most tries sleeps, then asserts once more; the default of 100
    /// waits about 10 seconds, 600 about a minute.
    /// </summary>
    private static void Until(Func<bool> done, int tries = 100)
    {
        while (!done() && tries-- > 0)
        {
            Thread.Sleep(100);
        }
        Assert.True(done());
    }
}
