namespace CyveVel.Services.SI.ConfigUtility.Constants
{
    /// <summary>
    /// Contains constants for accessing Control properties.
    /// </summary>
    public static class Controls
    {
        /// <summary>
        /// These strings are matched against control properties, so a change must match the values
        /// they are compared with.
        /// </summary>
        public const string Label = "label";
        public const string Button = "button";
    }
}
