/*
 * Sends audit entries for user actions to the remote service and stamps each one with session data
 * captured once at startup. ApplicationStart fills the shared static session id, user name and IP
 * address, so it must run before other CommitLog calls or those fields go out as null. Each
 * CommitLog builds an entry, takes the token and API address from the first stored entity, and
 * posts the entry through a new service client. Any failure along that path is written to the
 * local error log instead of being thrown to the caller.
 */
#region

using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using System.Net;
using System.Security.Principal;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;
using CyveVel.Services.SI.ConfigUtility.ServiceClient;
using Newtonsoft.Json;

#endregion

namespace CyveVel.Services.SI.ConfigUtility.Helpers;

public static class AuditLogHelper
{
    #region fields

    /// <summary>
    /// Static state shared by every call for the whole process; it is set by ApplicationStart and
    /// StartLog and read by CommitLog.
    /// </summary>
    private static string _sessionId { get; set; }
    private static string _userName { get; set; }
    private static string _entityName { get; set; }
    private static string _ipAddress { get; set; }
    private static string _methodName { get; set; }
    private static DateTime _actionStartTime { get; set; }

    #endregion

    #region methods

    public static void StartLog(string methodName)
    {
        _methodName = methodName;
        _actionStartTime = DateTime.UtcNow;
    }

    /// <summary>
    /// The session id comes from DateTimeHelper.GetUniqueValue and the user is the Windows identity
    /// of the running process. Always returns true, because CommitLog catches its own failures.
    /// </summary>
    public static bool ApplicationStart()
    {
        _ipAddress = GetIPAddress();
        _sessionId = DateTimeHelper.GetUniqueValue();
        _userName = WindowsIdentity.GetCurrent().Name;
        CommitLog("ApplicationStarted", "Success");
        return true;
    }

    public static bool ApplicationClosed()
    {
        CommitLog("ApplicationClosed", "Success");
        return true;
    }

    /// <summary>
    /// Maps the flag to the "Success" or "Failed" text that the string overload stores as Response.
    /// </summary>
    public static void CommitLog(string methodName, bool isSuccess)
    {
        var status = isSuccess ? "Success" : "Failed";
        CommitLog(methodName, status);
    }

    public static void CommitLog(string methodName, string status, object data = null)
    {
        try
        {
            var log = new EntityAuditLogDto
            {
                SessionId = _sessionId,
                Ipaddress = _ipAddress,
                Username = _userName,
                ActionName = methodName,
                Timestamp = DateTime.UtcNow,
                Response = status
            };
            // The cast needs data to already be a string; any other type throws
            // InvalidCastException, which the catch below logs.
            if (data != null) log.Data = (string)data;

            // The entry goes to the first saved entity's endpoint. With no rows, First throws and
            // the entry reaches only the local error log.
            var dto = PersistanceHelper.GetEntities();
            var entity = dto?.Entities.First();
            var serviceClient = new CyveVelServiceClient(entity.AuthToken, entity.ApiUrl);
            serviceClient.AddEntitySyncLog(log);
        }
        catch (Exception exception)
        {
            // Logged locally under "AddEntitySyncLog", so a failed audit never interrupts the
            // calling action.
            EntityExceptionHelper.LogEntry("AddEntitySyncLog", Common.Shared.Logger.Logging.logType.Error,
                Common.Shared.Logger.Logging.actType.FileDownload,
                exception.Message, Common.Shared.Logger.Logging.resType.Error, exception.StackTrace,
                "Sent Item Service Config. Utility");
        }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Looks up a domain controller for the named domain and returns its address as normalised by
    /// IPAddress.Parse. If the lookup or the parse fails, the result stays at "::1".
    /// </summary>
    private static string GetIPAddress()
    {
        var result = "::1"; //loopback address (representation of localhost in IPv6)
        try
        {
            result = IPAddress.Parse(DomainController.FindOne(new DirectoryContext(DirectoryContextType.Domain, "project.local")).IPAddress).ToString();
        }
        catch (Exception exception)
        {
            EntityExceptionHelper.LogEntry("GetIPAddress", Common.Shared.Logger.Logging.logType.Error,
                Common.Shared.Logger.Logging.actType.FileDownload,
                exception.Message, Common.Shared.Logger.Logging.resType.Error, exception.StackTrace,
                "Sent Item Service Config. Utility");
        }

        return result;
    }

    #endregion
}
