using System.Text;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVel.Publisher.PublisingAgent.HubClient;
using Newtonsoft.Json.Linq;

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
        TestEnvironment.Init();
        using var http = new HttpClient();
        var token = http.GetStringAsync(TestEnvironment.ControlServerUrl + "/stub/token/1").Result;
        PersistanceHelper.UpdateJwtToken(token);
        PersistanceHelper.UpdateDCSettings(http.GetStringAsync(TestEnvironment.ControlServerUrl + "/stub/dcsettings/1").Result);
        PersistanceHelper.DeleteAllRules();
        Assert.True(HubClient.ConnectToHub(token, false).IsSuccess);
        foreach (var sample in new[] { "rule-signature.json", "rule-disclaimer.json" })
        {
            Assert.True((bool)Command(http, "PublishAddRule", File.ReadAllText(Path.Combine(Samples, sample)))["IsSuccess"]);
        }
        var alice = Command(http, "TestRules", "{\"Sender\": \"alice@contoso.test\", \"Subject\": \"Hello\"}");
        Assert.Equal("<p>Alice Smith<br/>Sales Manager, Sales<br/>+49 30 1234 501</p><p><small>Sales at Contoso: this offer is not binding.</small></p>", (string)alice["Signature"]);
        Assert.False((bool)alice["IsAppliedOnTop"]);
        var carol = Command(http, "TestRules", "{\"Sender\": \"carol@contoso.test\", \"Subject\": \"Hello\"}");
        Assert.Equal("<p>Carol White<br/>Software Engineer, Engineering<br/>+49 30 1234 503</p>", (string)carol["Signature"]);
    }

    private static JToken Command(HttpClient http, string name, string body)
    {
        var response = http.PostAsync(TestEnvironment.ControlServerUrl + "/stub/command/" + name + "?entityId=1", new StringContent(body, Encoding.UTF8, "application/json")).Result;
        return JObject.Parse(response.Content.ReadAsStringAsync().Result)["reply"];
    }
}
