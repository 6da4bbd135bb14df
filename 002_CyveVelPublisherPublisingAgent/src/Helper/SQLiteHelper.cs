/*
 * Runs SQL against one SQLite file whose path comes from RegistryHelper.GetDatabaseFilePath, read
 * once when the class is first used. Each call opens its own connection from the shared DbAddress
 * string and disposes it before returning. Write methods report success as a bool and log
 * failures; ExecuteQuery returns a DataTable, or null when the query throws. The row accessors
 * turn a column into a typed value and fall back to a default on a null row, a missing column or a
 * failed conversion. UpdateDB and AddColumn2Table bring an existing database file up to the
 * expected schema.
 */
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;

namespace CyveVel.Publisher.PublisingAgent.Helper
{
    public class SQLiteHelper
    {
        /// <summary>
        /// Read once in the static initializer; an empty value makes each Execute method log and
        /// return without opening a connection.
        /// </summary>
        private static string databaseFile = RegistryHelper.GetDatabaseFilePath();

        public static SQLiteDataReader sqlite_datareader = null;
        /// <summary>
        /// Built from databaseFile at type initialization, so the path stays fixed for the life of
        /// the process.
        /// </summary>
        public static string DbAddress = "Data Source=" + databaseFile + ";Version=3;New=True;Compress=True;Read Only= False;datetimeformat=CurrentCulture";
        public static SQLiteDataAdapter dataadp = new SQLiteDataAdapter();

        /// <summary>
        /// Runs a statement that returns no rows; true means it ran, false means it was logged for
        /// an empty path, a connection that is not open, or an exception from the command.
        /// </summary>
        public static bool ExecuteUpdateQuery(string query)
        {
            if (!string.IsNullOrEmpty(databaseFile))
            {
                using (SQLiteConnection conn = new SQLiteConnection(DbAddress))
                {
                    conn.Open();
                    // An exception from Open above is outside this try, so it reaches the caller
                    // rather than being logged.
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
                            Logger.LogDBException("ExecuteUpdateQuery", "", query, ex.Message);
                            return false;
                        }
                    }
                    else
                    {
                        Logger.LogDBException("ExecuteUpdateQuery", "", query, "Unable to connect with SQLite database");
                        return false;
                    }
                }
            }
            else
            {
                Logger.LogDBException("ExecuteUpdateQuery", "", query, "Database path in Registry is not found.");
                return false;
            }
        }

        /// <summary>
        /// Three outcomes reach the caller: a filled table, null when any step inside the try
        /// throws (Open included), or an empty table when the path is empty, so callers must check
        /// for null.
        /// </summary>
        public static DataTable ExecuteQuery(string query)
        {
            var dt = new DataTable();
            if (!string.IsNullOrEmpty(databaseFile))
            {
                using (SQLiteConnection conn = new SQLiteConnection(DbAddress))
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
                        Logger.LogDBException("ExecuteQuery", "", query, Genex.Message);
                        return null;
                    }

                }
            }
            else
            {
                Logger.LogDBException("ExecuteUpdateQuery", "", query, "Database path in Registry is not found.");
            }
            // Reached only on the empty-path branch, which gives an empty table, not null.
            return dt;
        }

        /// <summary>
        /// Turns the executing assembly's CodeBase URI into a directory: UriBuilder takes the path
        /// part, UnescapeDataString turns escapes such as %20 back into spaces, and
        /// GetDirectoryName drops the file name.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return System.IO.Path.GetDirectoryName(path);
            }
        }

        #region Getting Datarow data

        /// <summary>
        /// Returns default(DateTime) for a null row, a missing column, a DBNull value or text that
        /// cannot be converted, so a missing date cannot be told apart from DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTimeValue(DataRow reader, string columnName)
        {
            DateTime result = new DateTime();
            if (reader == null)
            {
                return result;
            }
            try
            {
                result = Convert.ToDateTime(reader[columnName]);
            }
            catch (Exception)
            {
            }
            return result;
        }
        /// <summary>
        /// Overload for commands the caller has built, for example with parameters; it attaches the
        /// command to a fresh connection, so the command needs no connection beforehand, and it is
        /// not disposed here.
        /// </summary>
        public static bool ExecuteUpdateQuery(SQLiteCommand sqlite_cmd)
        {
            if (!string.IsNullOrEmpty(databaseFile))
            {
                using (SQLiteConnection conn = new SQLiteConnection(DbAddress))
                {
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
                            Logger.LogDBException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, ex.Message);
                            return false;
                        }
                    }
                    else
                    {
                        Logger.LogDBException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, "Unable to connect with SQLite database");
                        return false;
                    }
                }
            }
            else
            {
                Logger.LogDBException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, "Database path in Registry is not found.");
                return false;
            }
        }
        /// <summary>
        /// Returns 0 for a null row, a missing column, DBNull or a value that cannot be converted,
        /// so a stored 0 and a failure look the same.
        /// </summary>
        public static long GetLongValue(DataRow reader, string columnName)
        {
            long result = 0;
            if (reader == null)
            {
                return result;
            }
            try
            {
                result = Convert.ToInt64(reader[columnName]);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Same fallback as GetLongValue; a stored value outside the Int32 range, such as
        /// 3000000000, overflows inside the try and gives 0.
        /// </summary>
        public static int GetIntValue(DataRow reader, string columnName)
        {
            int result = 0;
            if (reader == null)
            {
                return result;
            }
            try
            {
                result = Convert.ToInt32(reader[columnName]);
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// A DBNull value gives an empty string through ToString, and a missing column throws and
        /// is caught, so both come back as string.Empty.
        /// </summary>
        public static string GetStringValue(DataRow reader, string columnName)
        {
            string result = string.Empty;

            if (reader == null)
            {
                return result;
            }
            try
            {
                result = reader[columnName].ToString();
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Splits on commas without trimming, so "a, b" gives "a" and " b"; an empty or DBNull
        /// value gives a list holding one empty string, while only a null row or a failure gives an
        /// empty list.
        /// </summary>
        public static List<string> GetStringListValue(DataRow reader, string columnName)
        {
            List<string> result = new List<string>();
            if (reader == null)
            {
                return result;
            }
            try
            {
                result = reader[columnName].ToString().Split(',').ToList();
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Only a value that converts to 1 is true: 1 or "1" gives true, 2 or -1 gives false, and
        /// text such as "true" fails to convert and gives false.
        /// </summary>
        public static bool GetBooleanValue(DataRow reader, string columnName)
        {
            bool result = false;
            if (reader == null)
            {
                return result;
            }
            try
            {
                result = Convert.ToInt32(reader[columnName]) == 1;
            }
            catch (Exception)
            {
            }

            return result;
        }

        #endregion Getting Datarow data

        /// <summary>
        /// Brings an existing file up to date: it adds the Info column to tblSetting, then creates
        /// tblMailboxes if it is missing; any exception is logged and not rethrown.
        /// </summary>
        public static bool UpdateDB()
        {
            var result = false;
            try
            {
                // AddColumn2Table uses its own connection and logs its own errors, so the table
                // check below still runs if it fails; SQLite allows a NOT NULL column to be added
                // only with a non-null default, which the empty string is.
                AddColumn2Table("tblSetting", "Info", "TEXT NOT NULL", "");
                using (SQLiteConnection conn = new SQLiteConnection(DbAddress))
                {
                    conn.Open();
                    // Counts table entries of that name in sqlite_master; 0 means the table does
                    // not exist yet.
                    var query = string.Format("SELECT count(*) FROM sqlite_master WHERE type='table' AND name='{0}'", "tblMailboxes");
                    int isTableExist = 0;
                    using (SQLiteCommand command = new SQLiteCommand(query, conn))
                    {
                        isTableExist = Convert.ToInt32(command.ExecuteScalar());
                    }
                    if (isTableExist <= 0)
                    {
                        // The UNIQUE constraint makes a second insert of the same mailbox fail.
                        query = string.Format(@"CREATE TABLE '{0}' (
	                        'Mailbox' TEXT NOT NULL UNIQUE
	                        );", "tblMailboxes");
                        using (SQLiteCommand mycommand = new SQLiteCommand(query, conn))
                        {
                            mycommand.ExecuteScalar();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogDBException("UpdateDB", "", ex.Message, "Database can't be updated.");
            }
            return result;
        }

        public static void AddColumn2Table(string tableName, string columnName, string columnType, string defaultValue, bool isAutoUpdate = false)
        {
            try
            {
                // Quotes identifiers by doubling embedded double quotes, so my"tab becomes
                // "my""tab".
                string quotedTable = "\"" + tableName?.Replace("\"", "\"\"") + "\"";
                string quotedColumn = "\"" + columnName?.Replace("\"", "\"\"") + "\"";
                string query = string.Format("PRAGMA table_info({0})", quotedTable);
                bool isColumnExist = false;
                using (SQLiteConnection conn = new SQLiteConnection(DbAddress))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(query, conn))
                    {
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var colName = Convert.ToString(reader["name"]);
                                // Compares without regard to case, matching SQLite, which treats
                                // column names case-insensitively.
                                if (colName.ToLower() == columnName.ToLower())
                                {
                                    isColumnExist = true;
                                    break;
                                }
                            }
                            reader.Close();
                        }
                    }
                    if (!isColumnExist)
                    {
                        // Single quotes in the default are doubled, so O'Neil becomes 'O''Neil'; a
                        // null default formats as empty, giving DEFAULT ''. columnType is inserted
                        // as given.
                        query = string.Format("ALTER TABLE {0} ADD COLUMN {1} {2} DEFAULT '{3}'", quotedTable, quotedColumn, columnType, defaultValue?.Replace("'", "''"));
                        using (SQLiteCommand mycommand = new SQLiteCommand(query, conn))
                        {
                            mycommand.ExecuteScalar();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogDBException("AddColumn2Table", "", ex.Message, columnName + " can't be updated.");
            }
        }
    }
}
