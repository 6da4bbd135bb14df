/*
 * Holds one mutable static flag, false initially, shared across the process.
 */
namespace CyveVel.Services.SI.ConfigUtility.Constants
{
    public static class ThemeSettings
    {
        public static bool UserPanelThemeColor = false;
    }
}
