namespace CyveVel.Common.Shared.Helpers;

public static class DateTimeHelper
{
    /// <summary>
    /// A value unique to this moment, such as a session id: the UTC time to the millisecond
    /// followed by a random suffix.
    /// </summary>
    public static string GetUniqueValue()
    {
        return DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString("N").Substring(0, 8);
    }
}
