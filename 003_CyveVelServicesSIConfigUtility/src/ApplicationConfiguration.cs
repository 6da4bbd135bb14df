namespace CyveVel.Services.SI.ConfigUtility;

/// <summary>
/// The application's WinForms start-up settings.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
