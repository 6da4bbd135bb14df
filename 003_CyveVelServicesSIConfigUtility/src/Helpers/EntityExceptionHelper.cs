/*
 * Sends exception details to the remote error endpoint and writes entries to dated local CSV logs.
 * CommitLog maps an ExceptionLogDto onto an AppErrorDto and posts it when a token is given. When
 * no token is given, or when posting fails, it records that fact locally through LogEntry.
 * LogEntry reads the log folder from the agent registry path and writes nothing when that value is
 * empty.
 */
#region

using System;
using CyveVel.Common.Constants;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Logger;
using CyveVel.Common.Shared.Models;
using CyveVel.Services.SI.ConfigUtility.ServiceClient;
using Newtonsoft.Json;

#endregion

namespace CyveVel.Services.SI.ConfigUtility.Helpers;

public static class EntityExceptionHelper
{
    #region methods

    public static void CommitLog(ExceptionLogDto exceptionDto, string token = "", string apiUrl = "")
    {
        try
        {
            // An empty token skips the network call. An empty apiUrl with a token makes the client
            // constructor throw, which is logged under ":e1".
            if (!string.IsNullOrEmpty(token))
            {
                var serviceClient = new CyveVelServiceClient(token, apiUrl);
                serviceClient.LogErrors(new AppErrorDto
                {
                    ActionName = exceptionDto.MethodName,
                    DateAdded = DateTime.UtcNow,
                    ExceptionType = exceptionDto.ExceptionType,
                    InnerMessage = exceptionDto.ExpceptionObj.InnerException?.Message ?? "",
                    Message = exceptionDto.ExceptionMsg,
                    InputParam = JsonConvert.SerializeObject(exceptionDto.InputParams),
                    StackTrace = exceptionDto.StackTrace,
                    Type = 5,
                    Username = "Sent Item Service Config. Utility"
                });
            }
            else
            {
                LogEntry("LogExceptionToControlServer:e4", Logging.logType.Debug,
                    Logging.actType.FileDownload,
                    "Token is not available for service.", Logging.resType.Debug);
            }
        }
        catch (Exception ex)
        {
            LogEntry("LogExceptionToControlServer:e1", Logging.logType.Error,
                Logging.actType.FileDownload,
                ex.Message, Logging.resType.Error, ex.StackTrace, "Sent Item Service Config. Utility");
        }
    }

    public static void LogEntry(string operation, Logging.logType logType, Logging.actType actType, string logMessage,
        Logging.resType resType, string stackTrace = "", string serviceName = "Sent Item Service Config. Utility")
    {
        var logPath = CyveVel.Common.Shared.Helpers.RegistryHelper.ReadKey("LogPath", CyveVelRegistry.AgentRegistryPath);
        if (!string.IsNullOrEmpty(logPath))
        {
            // One file per service name, log type and local calendar day; for example, the default
            // service name with Error becomes "Sent Item Service Config. Utility_Error-" followed
            // by the dd-MMM-yyyy date and ".csv".
            var fileName = serviceName + "_" + logType;
            var log = new Logging(
                $"{logPath}\\{fileName}-{DateTime.Now.ToString("dd-MMM-yyyy")}.csv", logType);
            log.Log(actType, operation, logMessage, resType, stackTrace);
            // Closing after each entry means the file is not held open between calls.
            log?.Close();
        }
    }

    #endregion
}
