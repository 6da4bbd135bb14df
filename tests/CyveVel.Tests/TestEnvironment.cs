using System.Data;
using System.Data.SQLite;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;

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
}
