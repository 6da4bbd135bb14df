using System.Data;
using System.Data.SQLite;
using System.Text;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVel.Publisher.PublisingAgent.HubClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyveVel.Tests;

/// <summary>
/// Writes the registry values the programs read and creates their databases from the shipped
/// schema files, once per test run, in a folder of the run (test.sh sets RUN_DIR and
/// MONO_REGISTRY_PATH).
/// </summary>
public static class TestEnvironment
{
    public static readonly string Folder = Path.Combine(Environment.GetEnvironmentVariable("RUN_DIR") ?? Path.GetTempPath(), "env");
    public static readonly string AgentDatabase = Path.Combine(Folder, "agent.db");
    public static readonly string SentItemsDatabase = Path.Combine(Folder, "sentitems.db");
    public static readonly string LogFolder = Path.Combine(Folder, "logs");
    public static readonly string ControlServerUrl = Environment.GetEnvironmentVariable("CONTROL_SERVER_URL") ?? "http://127.0.0.1:5080";
    private static readonly HttpClient Http = new();
    private static string agentToken;

    static TestEnvironment()
    {
        if (Directory.Exists(Folder))
        {
            Directory.Delete(Folder, true);
        }
        Directory.CreateDirectory(LogFolder);
        var agent = CyveVelRegistry.AgentRegistryPath;
        RegistryHelper.WriteKey("DatabasePath", AgentDatabase, agent);
        RegistryHelper.WriteKey("LogFolder", LogFolder, agent);
        RegistryHelper.WriteKey("LogPath", LogFolder, agent);
        RegistryHelper.WriteKey("InstallPath", Folder + Path.DirectorySeparatorChar, agent);
        RegistryHelper.WriteKey("SyncNow", "0", agent);
        var sentItems = CyveVelRegistry.SentItemsRegistryPath;
        RegistryHelper.WriteKey("DatabasePath", SentItemsDatabase, sentItems);
        RegistryHelper.WriteKey("InstallPath", Folder + Path.DirectorySeparatorChar, sentItems);
        RegistryHelper.WriteKey("BuildNo", "1.0.0.7", sentItems);
        RegistryHelper.WriteKey("ReleaseDate", "2026-12-01", sentItems);
        RegistryHelper.WriteKey("MultipleEntities", "1", sentItems);
        Execute(AgentDatabase, File.ReadAllText("AgentDatabase.sql"));
        Execute(SentItemsDatabase, File.ReadAllText("SentItemsDatabase.sql"));
    }

    /// <summary>
    /// Runs nothing itself; the first call makes the static constructor set the environment up.
    /// </summary>
    public static void Init()
    {
    }

    public static void Execute(string database, string sql)
    {
        using var conn = new SQLiteConnection("Data Source=" + database + ";Version=3;New=True;");
        conn.Open();
        using var command = new SQLiteCommand(sql, conn);
        command.ExecuteNonQuery();
    }

    public static DataTable Query(string database, string sql)
    {
        using var conn = new SQLiteConnection("Data Source=" + database + ";Version=3;");
        conn.Open();
        var table = new DataTable();
        using var adapter = new SQLiteDataAdapter(sql, conn);
        adapter.Fill(table);
        return table;
    }

    /// <summary>
    /// A GET from the control-server stand-in, e.g. "/stub/token/1".
    /// </summary>
    public static string StandIn(string path)
    {
        return Http.GetStringAsync(ControlServerUrl + path).Result;
    }

    /// <summary>
    /// Stores a token of entity 1 as the agent's and connects the agent as its worker does (the
    /// database brought up to date first, as the agent's start does); returns the token.
    /// </summary>
    public static string ConnectAgent()
    {
        if (agentToken == null)
        {
            SQLiteHelper.UpdateDB();
            agentToken = StandIn("/stub/token/1");
        }
        PersistanceHelper.UpdateJwtToken(agentToken);
        Assert.True(HubClient.ConnectToHub(agentToken, false).IsSuccess);
        return agentToken;
    }

    /// <summary>
    /// Stores entity 1's DC settings, which point at the AD stand-in, as the agent's; returns them.
    /// </summary>
    public static string StoreDCSettings()
    {
        var dcSettings = StandIn("/stub/dcsettings/1");
        Assert.True(PersistanceHelper.UpdateDCSettings(dcSettings));
        return dcSettings;
    }

    /// <summary>
    /// Has the control-server stand-in send a command to the agent of entity 1; body is the input
    /// model, JSON text or null. The agent's reply, null for commands without one. The agent handles
    /// commands in order, so a command with a reply (IsAgentAlive) also waits for the ones before it.
    /// </summary>
    public static JToken SendCommand(string name, object body = null)
    {
        var json = body == null ? "" : body as string ?? JsonConvert.SerializeObject(body);
        var response = Http.PostAsync(ControlServerUrl + "/stub/command/" + name + "?entityId=1", new StringContent(json, Encoding.UTF8, "application/json")).Result;
        var text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, text);
        return JObject.Parse(text)["reply"];
    }
}
