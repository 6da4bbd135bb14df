/*
 * Provides WinForms helpers for status icons, tooltips and a panel colour theme. SetIcon and
 * SetLoadingImage load image files from the folder returned by RegistryHelper.GetImagesPath, and
 * they swallow load errors. DisplayError hides a label and shows the message in a coloured tooltip
 * anchored to it. SetFormTheme recolours a panel's direct child controls by their type name, but
 * only when ThemeSettings.UserPanelThemeColor is set.
 */
using CyveVel.Services.SI.ConfigUtility.Constants;
using System.Drawing;
using System.Windows.Forms;
using CyveVel.Common.Shared.Helpers;

namespace CyveVel.Services.SI.ConfigUtility.Helpers
{
    public static class UtilityHelper
    {
        public static Color DisabledColor
        {
            get
            {
                return Color.LightGray;
            }
        }

        public static Color ControlColor
        {
            get
            {
                return SystemColors.Control;
            }
        }

        /// <summary>
        /// When isInit is true, the spinner is shown with Zoom and isSuccess is ignored. Otherwise
        /// the tick or cross is shown with CenterImage. The method returns false if the folder
        /// lookup or the file load throws, and in that case the previous image is left assigned.
        /// </summary>
        public static bool SetIcon(PictureBox pb, bool isInit = false, bool isSuccess = true)
        {
            try
            {
                string imageFolderPath = GetImagesFolderPath();
                // Image.FromFile keeps the file open until the image is disposed, so the image
                // replaced is disposed.
                Image previous = pb.Image;
                if (isInit)
                {
                    pb.Image = Image.FromFile(imageFolderPath + "\\spin.gif");
                    pb.SizeMode = PictureBoxSizeMode.Zoom;
                }
                else
                {
                    pb.SizeMode = PictureBoxSizeMode.CenterImage;
                    if (isSuccess)
                    {
                        pb.Image = Image.FromFile(imageFolderPath + "\\tick.PNG");
                    }
                    else
                    {
                        pb.Image = Image.FromFile(imageFolderPath + "\\cross.png");
                    }
                }
                // The old image is disposed only after the new one is assigned, so the control
                // never paints a disposed image.
                previous?.Dispose();
            }
            catch
            {
                return false;
            }
            return true;
        }

        public static void SetLoadingImage(PictureBox pb)
        {
            try
            {
                string imageFolderPath = GetImagesFolderPath();
                // Leaves SizeMode as it is, unlike SetIcon, so the spinner is drawn in whatever
                // mode the box already has.
                pb.Image = Image.FromFile(imageFolderPath + "\\spin.gif");
            }
            catch
            {

            }
        }

        public static void ClearIcon(PictureBox pb)
        {
            try
            {
                pb.Image = null;
            }
            catch
            {

            }
        }

        /// <summary>
        /// The label is hidden and serves only as the tooltip's anchor. The message appears at its
        /// top-left corner for delay milliseconds, which defaults to 10 s. A null or empty message
        /// still applies the styling but shows nothing.
        /// </summary>
        public static void DisplayError(Label window, string msg, ToolTip toolTip, bool isSuccess = true, int delay = 10000)
        {
            window.Visible = false;
            toolTip.UseFading = true;
            toolTip.UseAnimation = true;
            toolTip.AutoPopDelay = delay;
            toolTip.InitialDelay = 500;
            toolTip.ReshowDelay = 500;
            toolTip.BackColor = isSuccess ? Color.Green : Color.Red;
            toolTip.ForeColor = isSuccess ? Color.White : Color.Snow;
            if (!string.IsNullOrEmpty(msg))
            {
                if (msg.Contains("\n"))
                {
                    // Line feeds become spaces so the message shows as a single line.
                    msg = msg.Replace("\n", " ");
                }

                toolTip.Show(msg, window, 0, 0, delay);
            }
        }

        /// <summary>
        /// Visits only direct children of the panel, not controls nested inside containers. Type
        /// names are matched case-insensitively against the Controls.Button and Controls.Label
        /// constants, so a subclass with a different type name falls through to the name check.
        /// </summary>
        public static void SetFormTheme(Panel formParentPanel)
        {
            if (!ThemeSettings.UserPanelThemeColor)
            {
                return;
            }

            formParentPanel.BackColor = Color.White;
            foreach (Control control in formParentPanel.Controls)
            {
                var type = control.GetType();

                if (CISComparison(type.Name, Controls.Button))
                {
                    control.BackColor = GetButtonBackColor();
                    control.ForeColor = GetButtonForeColor();
                }
                else if (CISComparison(type.Name, Controls.Label))
                {
                    // Bold labels take the button background colour as their text colour; all
                    // other labels get the grey label colour.
                    if (control.Font.Bold)
                    {
                        control.ForeColor = GetButtonBackColor();
                    }
                    else
                    {
                        control.ForeColor = GetLabelForeColor();
                    }
                }
                else if (control.Name.ToLowerInvariant().Contains("text"))
                {
                    control.ForeColor = GetButtonBackColor();
                }
            }
        }

        /// <summary>
        /// Paints the tooltip with its default background, border and text, in that order, so the
        /// border and text appear on top of the background.
        /// </summary>
        public static void ToolTipDraw(DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }

        private static string GetImagesFolderPath()
        {
            return RegistryHelper.GetImagesPath();
        }

        /// <summary>
        /// Null and empty count as equal, so (null, "") gives true, while (null, "Label") gives
        /// false.
        /// </summary>
        private static bool CISComparison(string string1, string string2)
        {
            if (string.IsNullOrEmpty(string1) && string.IsNullOrEmpty(string2))
            {
                return true;
            }

            if (string.IsNullOrEmpty(string1) || string.IsNullOrEmpty(string2))
            {
                return false;
            }

            return string1.ToLowerInvariant().Equals(string2.ToLowerInvariant());
        }

        private static Color GetButtonBackColor()
        {
            return ColorTranslator.FromHtml("#1d1d1d");
        }

        private static Color GetButtonForeColor()
        {
            return Color.FromArgb(255, 255, 255);
        }

        private static Color GetHeadingForeColor()
        {
            return ColorTranslator.FromHtml("#050505cc");
        }

        private static Color GetLabelForeColor()
        {
            return ColorTranslator.FromHtml("#898989 ");
        }
    }
}
