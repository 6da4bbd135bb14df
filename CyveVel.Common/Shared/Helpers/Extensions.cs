using System.Data;

namespace CyveVel.Common.Shared.Helpers;

public static class DataRowExtensions
{
    /// <summary>
    /// A missing column or DBNull gives an empty string.
    /// </summary>
    public static string GetStringValue(this DataRow row, string columnName)
    {
        return row.Table.Columns.Contains(columnName) ? row[columnName].ToString() : string.Empty;
    }

    /// <summary>
    /// A missing column or a value that is not a number gives 0.
    /// </summary>
    public static int GetIntValue(this DataRow row, string columnName)
    {
        return row.GetStringValue(columnName).ToInt();
    }
}

public static class StringExtensions
{
    public static int ToInt(this string value)
    {
        return int.TryParse(value, out var result) ? result : 0;
    }

    public static string[] Split(this string value, string separator, StringSplitOptions options = StringSplitOptions.None)
    {
        return value.Split(new[] { separator }, options);
    }
}
