/*
 * Shapes for error, exception and audit records. TAAgentLogs mirrors the rows that Logger writes
 * to tblExceptions.
 */
namespace CyveVel.Common.Shared.Models;

public class AppErrorDto
{
    public string ActionName { get; set; }
    public DateTime DateAdded { get; set; }
    public string ExceptionType { get; set; }
    public string InnerMessage { get; set; }
    public string Message { get; set; }
    public string InputParam { get; set; }
    public string StackTrace { get; set; }
    public int Type { get; set; }
    public string Username { get; set; }
}

public class ExceptionLogDto
{
    public DateTime DateAdded { get; set; }
    public string ExceptionType { get; set; }
    public Exception ExpceptionObj { get; set; }
    public string ExceptionMsg { get; set; }
    public object InputParams { get; set; }
    public string StackTrace { get; set; }
    public string Origin { get; set; }
    public string MethodName { get; set; }
    public string UserName { get; set; }
    public string SourceName { get; set; }
}

public class EntityAuditLogDto
{
    public string SessionId { get; set; }
    public string Ipaddress { get; set; }
    public string Username { get; set; }
    public string ActionName { get; set; }
    public DateTime Timestamp { get; set; }
    public string Response { get; set; }
    public string Data { get; set; }
}

/// <summary>
/// A row of tblExceptions in Exception.db.
/// </summary>
public class TAAgentLogs
{
    public int Id { get; set; }
    public string Message { get; set; }
    /// <summary>
    /// The column holds JSON text of an Exception, so filling this property means deserialising
    /// that text.
    /// </summary>
    public Exception ExceptionObj { get; set; }
    /// <summary>
    /// The column stores UTC text in the "o" format, which has to be parsed into this DateTime.
    /// </summary>
    public DateTime DateAdded { get; set; }
    /// <summary>
    /// The column it mirrors is named MethodName, not Method.
    /// </summary>
    public string Method { get; set; }
    public string Type { get; set; }
}
