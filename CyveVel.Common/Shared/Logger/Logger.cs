/*
 * Each public method tags the entry with a type and passes it to Write. Write prints a line to the
 * console and then, if the agent registry names a LogFolder, appends a row to the SQLite table.
 * The folder is read on every call and the table is created if it is missing, so no setup call is
 * needed before logging.
 */
using System.Data.SQLite;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using Newtonsoft.Json;

namespace CyveVel.Common.Shared.Logger;

/// <summary>
/// Writes agent errors as rows of tblExceptions in Exception.db under the agent's LogFolder,
/// from where the agent pushes them to the control server. Logging never throws.
/// </summary>
public static class Logger
{
    /// <summary>
    /// Only one thread of this process at a time opens, creates and inserts. Other processes
    /// writing the same file are not covered by this lock.
    /// </summary>
    private static readonly object _lock = new();

    public static void LogAgentException(string methodName, string context, string detail, string message)
    {
        Write(methodName, "AgentException", context, detail, message);
    }

    public static void LogDBException(string methodName, string context, string query, string message)
    {
        Write(methodName, "DBException", context, query, message);
    }

    public static void LogAgentMessage(string message, string methodName, bool isDebug, bool isInfo)
    {
        Write(methodName, "AgentMessage", "", "", message);
    }

    private static void Write(string methodName, string type, string context, string detail, string message)
    {
        try
        {
            // Empty parts are dropped before joining, so context "Sync", detail "" and message
            // "timeout" give "Sync | timeout".
            var text = string.Join(" | ", new[] { context, detail, message }.Where(s => !string.IsNullOrEmpty(s)));
            Console.WriteLine($"{type} {methodName}: {text}");
            var logFolder = RegistryHelper.ReadKey("LogFolder", CyveVelRegistry.AgentRegistryPath);
            // Without a log folder the entry goes to the console only.
            if (string.IsNullOrEmpty(logFolder))
            {
                return;
            }
            lock (_lock)
            {
                using var conn = new SQLiteConnection("Data Source=" + logFolder + "\\Exception.db;Version=3;New=True;");
                conn.Open();
                // Runs on every write, so a new or deleted Exception.db gets its table back before
                // the insert.
                using var create = new SQLiteCommand("CREATE TABLE IF NOT EXISTS tblExceptions (Id INTEGER PRIMARY KEY AUTOINCREMENT, Message TEXT, ExceptionObj TEXT, DateAdded TEXT, MethodName TEXT, Type TEXT)", conn);
                create.ExecuteNonQuery();
                using var insert = new SQLiteCommand("INSERT INTO tblExceptions (Message, ExceptionObj, DateAdded, MethodName, Type) VALUES (@Message, @ExceptionObj, @DateAdded, @MethodName, @Type)", conn);
                insert.Parameters.AddWithValue("@Message", text);
                // Stores the JSON of a new Exception built from the text, not of any caught
                // exception. It is never thrown, so its stack trace is empty.
                insert.Parameters.AddWithValue("@ExceptionObj", JsonConvert.SerializeObject(new Exception(text)));
                // UTC in the round-trip "o" format, which sorts correctly as text.
                insert.Parameters.AddWithValue("@DateAdded", DateTime.UtcNow.ToString("o"));
                insert.Parameters.AddWithValue("@MethodName", methodName);
                insert.Parameters.AddWithValue("@Type", type);
                insert.ExecuteNonQuery();
            }
        }
        catch (Exception)
        {
        }
    }
}
