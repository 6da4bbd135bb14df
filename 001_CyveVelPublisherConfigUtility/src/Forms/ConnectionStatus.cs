/*
 * Shows a three-row checklist for hub connection, authentication and password complexity, each row
 * with an icon and a message label. The constructor puts spinners in place. The caller then
 * reports each check through its Update method, which uses SetIcon to swap the spinner for a tick
 * or cross and, on failure, SetErrorMessage to show the error text. Icons are read from an Images
 * folder found relative to the working directory, with embedded resources used when the files
 * can't be read.
 */
using CyveVel.Common.Shared.Models;
using CyveVel.Services.SI.ConfigUtility.Helpers;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace CyveVel.Publisher.ConfigUtility.Forms
{
    public partial class ConnectionStatus : Form
    {
        public ConnectionStatus(string token)
        {
            InitializeComponent();
            // Any spinner not loaded from disk keeps the image set by the designer.
            SetLoadingImages();
        }

        public void UpdateConnectionIcon(StatusDto status)
        {
            SetIcon(pbHubConnection, status);
            SetErrorMessage(lblConnectionMessage, status);
        }

        public void UpdateAuthenticationIcon(StatusDto status)
        {
            SetIcon(pbTokenValidation, status);
            SetErrorMessage(lblAuthenticationMessage, status);
        }

        public void UpdatePasswordComplexityIcon(StatusDto status)
        {
            SetIcon(pbPasswordComplexity, status);
            SetErrorMessage(lblPasswordMessage, status);
        }

        /// <summary>
        /// Text is written only for a failed status, so a later success leaves an earlier message
        /// showing. A null status is caught and gives false.
        /// </summary>
        private bool SetErrorMessage(Label label, StatusDto status)
        {
            try
            {
                if (!status.IsSuccess)
                {
                    label.Text = status.ErrorDetails;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Strips three path levels, so C:\app\bin\Debug\x64 becomes C:\app and gives
        /// C:\app\Images. With fewer than three backslashes, Substring throws, and the callers
        /// catch it.
        /// </summary>
        private string GetImagesFolderPath()
        {
            string path = Directory.GetCurrentDirectory();

            for (int i = 0; i < 3; i++)
            {
                path = path.Substring(0, path.LastIndexOf('\\'));
            }

            return path + "\\Images";
        }

        /// <summary>
        /// Returns false instead of throwing when the folder or image can't be loaded; the
        /// embedded tick or cross then stands in. The replaced image is disposed.
        /// </summary>
        private bool SetIcon(PictureBox pb, StatusDto status)
        {
            Image previous = pb.Image;
            try
            {
                string basePath = GetImagesFolderPath();

                if (status.IsSuccess)
                {
                    pb.Image = Image.FromFile(basePath + "\\tick.PNG");
                }
                else
                {
                    pb.Image = Image.FromFile(basePath + "\\cross.png");
                }
            }
            catch
            {
                pb.Image = status.IsSuccess ? Properties.Resources.Tick : Properties.Resources.cross;
                return false;
            }
            finally
            {
                previous?.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Errors are swallowed. Once one file fails, the boxes not yet reached keep their designer
        /// images.
        /// </summary>
        private void SetLoadingImages()
        {
            try
            {
                string basePath = GetImagesFolderPath();

                pbHubConnection.Image = Image.FromFile(basePath + "\\Spin-1s-200px.gif");
                pbTokenValidation.Image = Image.FromFile(basePath + "\\Spin-1s-200px.gif");
                pbPasswordComplexity.Image = Image.FromFile(basePath + "\\Spin-1s-200px.gif");
            }
            catch { }
        }
    }
}
