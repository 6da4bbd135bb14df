/*
 * Wraps access to one SQLite database whose file path is read once, when the class is first used,
 * and built into a static connection string. Each query method opens its own connection, runs
 * either SQL text or a prepared command, and closes it again. Errors during execution are logged
 * through Logger.LogDBException and reported as false or null instead of being thrown. The DataRow
 * getters read one column as a long, int, string, list, bool or DateTime. They return that type's
 * default when the row is null or the conversion throws.
 */
using CyveVel.Common.Shared.Logger;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using CyveVel.Common.Shared.Helpers;

namespace CyveVel.Services.SI.ConfigUtility.Helpers
{
    public class SQLiteHelper
    {
        /// <summary>
        /// Every query method checks this path first; a null or empty value makes it log and return
        /// without opening a connection.
        /// </summary>
        private static string databaseFile = CyveVel.Common.Shared.Helpers.RegistryHelper.GetSentItemDatabaseFilePath();
        /// <summary>
        /// Built once from databaseFile at type initialization. The query methods test only
        /// databaseFile, so they connect with whatever this public field holds at the time.
        /// </summary>
        public static string DbAddress = "Data Source=" + databaseFile + ";Version=3;New=True;Compress=True;Read Only= False;datetimeformat=CurrentCulture";

        public static SQLiteDataReader sqlite_datareader = null;
        /// <summary>
        /// Shared by every ExecuteQuery call; each call replaces its SelectCommand before calling
        /// Fill.
        /// </summary>
        public static SQLiteDataAdapter dataadp = new SQLiteDataAdapter();

        /// <summary>
        /// Returns true once ExecuteNonQuery completes. It returns false, after logging the query
        /// text, when the path is missing, the connection is not open, or the command throws. An
        /// exception from Open sits outside the try, so it reaches the caller.
        /// </summary>
        public static bool ExecuteUpdateQuery(string query)
        {
            if (!string.IsNullOrEmpty(databaseFile))
            {
                using (SQLiteConnection sqlite_conn = new SQLiteConnection(DbAddress))
                {
                    sqlite_conn.Open();

                    if (sqlite_conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();

                            sqlite_cmd.CommandText = query;
                            sqlite_cmd.ExecuteNonQuery();
                            sqlite_conn.Close();
                            return true;

                        }
                        catch (Exception Ex)
                        {
                            Logger.LogDBException("ExecuteUpdateQuery", "", query, Ex.Message);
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
        /// Three outcomes, which callers must tell apart: a filled table on success, null on any
        /// exception (Open is inside the try here), and an empty table when the path is missing.
        /// </summary>
        public static DataTable ExecuteQuery(string query)
        {
            DataTable dat = new DataTable();

            if (!string.IsNullOrEmpty(databaseFile))
            {
                using (SQLiteConnection sqlite_conn = new SQLiteConnection(DbAddress))
                {
                    try
                    {
                        sqlite_conn.Open();
                        SQLiteCommand sqlite_cmd = new SQLiteCommand(sqlite_conn);
                        sqlite_cmd.CommandText = query;
                        sqlite_cmd.ExecuteNonQuery();
                        dataadp.SelectCommand = sqlite_cmd;
                        dataadp.Fill(dat);
                        sqlite_conn.Close();
                        return dat;

                    }

                    catch (Exception Ex)
                    {
                        Logger.LogDBException("ExecuteQuery", "", query, Ex.Message);
                        return null;
                    }
                }
            }
            else
            {
                Logger.LogDBException("ExecuteUpdateQuery", "", query, "Database path in Registry is not found.");
                return dat;
            }
        }

        /// <summary>
        /// CodeBase is a file URI. UriBuilder.Path gives its escaped path, and unescaping turns
        /// sequences such as %20 back into spaces. GetDirectoryName then removes the file name,
        /// leaving the folder.
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                return System.IO.Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
            }
        }

        /// <summary>
        /// Returns default(DateTime) when the row is null, or when the column is missing, DBNull or
        /// unconvertible; Convert throws in each of those cases and the exception is swallowed.
        /// </summary>
        public static DateTime GetDateTimeValue(DataRow reader, string columnName)
        {
            DateTime vDateTime = new DateTime();
            if (reader == null)
            {
                return vDateTime;
            }

            try
            {
                vDateTime = Convert.ToDateTime(reader[columnName]);
            }
            catch (Exception)
            {

            }
            return vDateTime;
        }

        /// <summary>
        /// Works like the string overload but takes a prepared command, such as one carrying
        /// parameters. The command's Connection is overwritten with a fresh connection, and Open is
        /// again outside the try.
        /// </summary>
        public static bool ExecuteUpdateQuery(SQLiteCommand sqlite_cmd)
        {
            if (!string.IsNullOrEmpty(databaseFile))
            {
                using (SQLiteConnection sqlite_conn = new SQLiteConnection(DbAddress))
                {
                    sqlite_conn.Open();

                    if (sqlite_conn.State == ConnectionState.Open)
                    {
                        try
                        {
                            sqlite_cmd.Connection = sqlite_conn;
                            sqlite_cmd.ExecuteNonQuery();
                            sqlite_conn.Close();
                            return true;

                        }
                        catch (Exception Ex)
                        {
                            Logger.LogDBException("ExecuteUpdateQuery", "", sqlite_cmd.CommandText, Ex.Message);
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
        /// DBNull, a missing column or unparsable text makes Convert.ToInt64 throw, which yields 0.
        /// </summary>
        public static long GetLongValue(DataRow reader, string columnName)
        {
            long vLong = 0;
            if (reader == null)
            {
                return vLong;
            }

            try
            {
                vLong = Convert.ToInt64(reader[columnName]);
            }
            catch (Exception)
            {

            }
            return vLong;
        }

        /// <summary>
        /// A value outside the Int32 range throws OverflowException and yields 0, the same as a
        /// missing or null column.
        /// </summary>
        public static int GetIntValue(DataRow reader, string columnName)
        {
            int vInt = 0;
            if (reader == null)
            {
                return vInt;
            }

            try
            {
                vInt = Convert.ToInt32(reader[columnName]);
            }
            catch (Exception)
            {

            }
            return vInt;
        }

        /// <summary>
        /// A DBNull cell gives an empty string through DBNull.ToString. A missing column throws
        /// ArgumentException, which also leaves the empty string.
        /// </summary>
        public static string GetStringValue(DataRow reader, string columnName)
        {
            string vStr = string.Empty;
            if (reader == null)
            {
                return vStr;
            }

            try
            {
                vStr = reader[columnName].ToString();
            }
            catch (Exception)
            {

            }
            return vStr;
        }

        /// <summary>
        /// Splits on commas without trimming: "a, b" gives "a" and " b". An empty cell gives a list
        /// holding one empty string, while a null row or missing column gives an empty list.
        /// </summary>
        public static List<string> GetStringListValue(DataRow reader, string columnName)
        {
            List<string> vStr = new List<string>();
            if (reader == null)
            {
                return vStr;
            }

            try
            {
                vStr = reader[columnName].ToString().Split(',').ToList();
            }
            catch (Exception)
            {

            }
            return vStr;
        }

        /// <summary>
        /// True only when the value converts to the integer 1. The values 0, 2, or -1 give false.
        /// The string "1" converts to true, while text such as "true" throws FormatException and
        /// gives false.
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
                int value = Convert.ToInt32(reader[columnName]);
                result = value == 1 ? true : false;
            }
            catch (Exception)
            {

            }
            return result;
        }
    }
}
