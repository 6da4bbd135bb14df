/*
 * Stores and reads exception records in the tblExceptions table of an Exception.db file placed
 * under the agent's LogFolder registry value. The path is read from the registry again on every
 * call, so a changed LogFolder takes effect without a restart. The execute methods follow the same
 * connect, run, close and log pattern as SQLiteHelper but log through LogAgentException.
 * GetAgentLogs reads every row, maps it with SQLiteHelper's row accessors, and rebuilds the stored
 * exception from its JSON text.
 */
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace CyveVel.Publisher.PublisingAgent.Helper
{
    public class TAExceptionDb
    {
        public static SQLiteDataAdapter dataadp = new SQLiteDataAdapter();

        /// <summary>
        /// With LogFolder set to C:\Logs this returns C:\Logs\Exception.db.
        /// </summary>
        private static string GetDbPath()
        {
            string logFolderPath = RegistryHelper.ReadKey("LogFolder", CyveVelRegistry.AgentRegistryPath);
            // A missing or empty LogFolder gives an empty path, which the callers report.
            string databaseFile = string.IsNullOrEmpty(logFolderPath) ? "" : logFolderPath + "\\Exception.db";
            return databaseFile;
        }

        /// <summary>
        /// Uses the same connection options as SQLiteHelper, but for the exception database file.
        /// </summary>
        private static string GetConnectionString()
        {
            var databaseFile = GetDbPath();
            var connStr = "Data Source=" + databaseFile + ";Version=3;New=True;Compress=True;Read Only= False;datetimeformat=CurrentCulture";
            return connStr;
        }

        /// <summary>
        /// Runs a caller-built command; GetDbPath is called here and again inside
        /// GetConnectionString, so the registry is read twice per call.
        /// </summary>
        public static bool ExecuteUpdateQuery(SQLiteCommand sqlite_cmd)
        {
            if (!string.IsNullOrEmpty(GetDbPath()))
            {
                var dbConnStr = GetConnectionString();
                using (SQLiteConnection conn = new SQLiteConnection(dbConnStr))
                {
                    // An exception from Open is outside the try below, so it reaches the caller
                    // instead of being logged.
                    conn.Open();
                    if (conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            sqlite_cmd.Connection = conn;
                            sqlite_cmd.ExecuteNonQuery();

                            conn.Close();
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Logger.LogAgentException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, ex.Message);
                            return false;
                        }
                    }
                    else
                    {
                        Logger.LogAgentException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, "Unable to connect with SQLite database");
                        return false;
                    }
                }
            }
            else
            {
                Logger.LogAgentException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, "Database Path not found.");
                return false;
            }
        }

        /// <summary>
        /// String overload; returns false after logging for an empty path, a connection that is not
        /// open, or a failing statement.
        /// </summary>
        public static bool ExecuteUpdateQuery(string query)
        {
            if (!string.IsNullOrEmpty(GetDbPath()))
            {
                var dbConnStr = GetConnectionString();
                using (SQLiteConnection conn = new SQLiteConnection(dbConnStr))
                {
                    conn.Open();
                    if (conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            SQLiteCommand sqlite_cmd = new SQLiteCommand(conn);
                            sqlite_cmd.CommandText = query;
                            sqlite_cmd.ExecuteNonQuery();

                            conn.Close();
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Logger.LogAgentException("ExecuteUpdateQuery", "", query, ex.Message);
                            return false;
                        }
                    }
                    else
                    {
                        Logger.LogAgentException("ExecuteUpdateQuery", "", query, "Unable to connect with SQLite database");
                        return false;
                    }
                }
            }
            else
            {
                Logger.LogAgentException("ExecuteUpdateQuery", "", query, "Database Path not found.");
                return false;
            }
        }

        /// <summary>
        /// id is an int, so the interpolated text holds only a number; for id 7 the statement is
        /// "Delete from tblExceptions  where Id=7". The result is true even when no row matches,
        /// because deleting zero rows is not an error.
        /// </summary>
        public static bool DeleteExceptionLogs(int id)
        {
            bool result = false;
            string sqlstr = $"Delete from tblExceptions  where Id={id}";
            result = ExecuteUpdateQuery(sqlstr);
            return result;
        }

        /// <summary>
        /// Returns null when any step inside the try throws and an empty table when the path is
        /// empty, which GetAgentLogs handles by checking for null.
        /// </summary>
        public static DataTable ExecuteQuery(string query)
        {
            var dt = new DataTable();
            if (!string.IsNullOrEmpty(GetDbPath()))
            {
                using (SQLiteConnection conn = new SQLiteConnection(GetConnectionString()))
                {
                    try
                    {
                        conn.Open();
                        SQLiteCommand mycommand = new SQLiteCommand(conn);
                        mycommand.CommandText = query;
                        mycommand.ExecuteNonQuery();
                        // Each call fills through its own adapter, so concurrent calls never
                        // share a command.
                        using (var adapter = new SQLiteDataAdapter(mycommand))
                        {
                            adapter.Fill(dt);
                        }
                        conn.Close();
                        return dt;

                    }
                    catch (Exception Genex)
                    {
                        Logger.LogAgentException("ExecuteQuery", "", query, Genex.Message);
                        return null;
                    }

                }
            }
            else
            {
                Logger.LogAgentException("ExecuteQuery", "", query, "Database path in Registry is not found.");
                return dt;
            }

        }

        /// <summary>
        /// Never returns null: a failed query or an empty table both give an empty list.
        /// </summary>
        public static List<TAAgentLogs> GetAgentLogs()
        {
            List<TAAgentLogs> agentLogsList = new List<TAAgentLogs>();
            string sqlString = "Select * from tblExceptions";
            DataTable dt = ExecuteQuery(sqlString);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    TAAgentLogs agentLogs = new TAAgentLogs();
                    // Id, Message and Type are read by their property names, while the Method
                    // property comes from the MethodName column.
                    agentLogs.Id = SQLiteHelper.GetIntValue(dr, nameof(agentLogs.Id));
                    agentLogs.Message = SQLiteHelper.GetStringValue(dr, nameof(agentLogs.Message));
                    string errorObj = SQLiteHelper.GetStringValue(dr, "ExceptionObj");
                    if (!string.IsNullOrEmpty(errorObj))
                    {
                        try
                        {
                            // A row whose JSON cannot be rebuilt into an Exception is logged and
                            // still added, with ExceptionObj left unset.
                            agentLogs.ExceptionObj = JsonConvert.DeserializeObject<Exception>(errorObj);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogAgentException("GetAgentLogs", "", "Unable to Deserialize.", ex.Message);
                        }
                    }
                    // A missing or unreadable DateAdded becomes default(DateTime) through
                    // GetDateTimeValue.
                    agentLogs.DateAdded = SQLiteHelper.GetDateTimeValue(dr, "DateAdded");
                    agentLogs.Method = SQLiteHelper.GetStringValue(dr, "MethodName");
                    agentLogs.Type = SQLiteHelper.GetStringValue(dr, nameof(agentLogs.Type));
                    agentLogsList.Add(agentLogs);
                }
            }
            return agentLogsList;
        }
    }
}
