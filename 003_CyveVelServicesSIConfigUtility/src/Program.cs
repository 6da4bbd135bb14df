/*
 * Opens the Windows Forms configuration window and records audit entries for application start and
 * close around its lifetime.
 */
#region

using CyveVel.Services.SI.ConfigUtility.Helpers;

#endregion

namespace CyveVel.Services.SI.ConfigUtility;

internal static class Program
{
    /// <summary>
    ///     The main entry point for the application.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        ApplicationConfiguration.Initialize();
        var form = new Configurations();
        AuditLogHelper.ApplicationStart();
        // Run blocks until the form closes, so the close entry is sent only after the window
        // exits.
        Application.Run(form);
        AuditLogHelper.ApplicationClosed();
    }
}
