using System.ServiceProcess;

namespace CyveVel.Common.Shared.Helpers;

public static class ServiceHelper
{
    /// <summary>
    /// Stops and starts the Windows service; throws when the service cannot be reached.
    /// </summary>
    public static void RestartService(string serviceName)
    {
        using var service = new ServiceController(serviceName);
        var timeout = TimeSpan.FromSeconds(30);
        if (service.Status != ServiceControllerStatus.Stopped)
        {
            service.Stop();
            service.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
        }
        service.Start();
        service.WaitForStatus(ServiceControllerStatus.Running, timeout);
    }
}
