/*
 * Publishes the two sample rules to the connected agent, then runs the TestRules command for two
 * senders and checks the signature each one gets. Alice receives the signature followed by the
 * Sales disclaimer, while Carol receives only the signature.
 */
using CyveVel.Publisher.PublisingAgent.Helper;

namespace CyveVel.Tests.Signature;

/// <summary>
/// TestRules as the agent joins it: the sample rules published from the control-server stand-in,
/// then test mails of two senders of the AD stand-in.
/// </summary>
[Collection("Agent")]
public class TestRulesTests
{
    private static readonly string Samples = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/ControlServer/samples");

    [Fact]
    public void TestRulesAppliesPublishedRules()
    {
        TestEnvironment.StoreDCSettings();
        // Stored rules are deleted first, so only the two published samples are evaluated.
        PersistanceHelper.DeleteAllRules();
        TestEnvironment.ConnectAgent();
        foreach (var sample in new[] { "rule-signature.json", "rule-disclaimer.json" })
        {
            // Each PublishAddRule reply must report IsSuccess before the test mails run.
            Assert.True((bool)TestEnvironment.SendCommand("PublishAddRule", File.ReadAllText(Path.Combine(Samples, sample)))["IsSuccess"]);
        }
        var alice = TestEnvironment.SendCommand("TestRules", "{\"Sender\": \"alice@contoso.test\", \"Subject\": \"Hello\"}");
        Assert.Equal("<p>Alice Smith<br/>Sales Manager, Sales<br/>+49 30 1234 501</p><p><small>Sales at Contoso: this offer is not binding.</small></p>", (string)alice["Signature"]);
        Assert.False((bool)alice["IsAppliedOnTop"]);
        var carol = TestEnvironment.SendCommand("TestRules", "{\"Sender\": \"carol@contoso.test\", \"Subject\": \"Hello\"}");
        Assert.Equal("<p>Carol White<br/>Software Engineer, Engineering<br/>+49 30 1234 503</p>", (string)carol["Signature"]);
    }
}
