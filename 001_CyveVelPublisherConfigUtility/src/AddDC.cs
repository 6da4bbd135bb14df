/*
 * A small fixed-size dialog that takes one domain controller name or IP address. When opened with
 * an existing entry, it looks that entry up in the configured domain controller list and prefills
 * the text box. On Add, it hands the typed text to EntityConfigurationForm.DCInfo, records a
 * pending audit entry and closes.
 */
using CyveVel.Publisher.ConfigUtility.Configurations;
using CyveVel.Services.SI.ConfigUtility.Helpers;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CyveVel.Publisher.ConfigUtility
{
    public class AddDC : Form
    {
        private IContainer components;
        private Label label1;
        private TextBox txtDC;
        private Label label2;
        private Label label3;
        private Button btnSaveDC;
        private Panel mainPanel;
        private Label messageArea;
        private ToolTip toolTipMessage;

        public AddDC(string domainController = "")
        {
            InitializeComponent();

            this.MaximizeBox = false;
            this.MinimizeBox = false;

            if (!string.IsNullOrEmpty(domainController))
            {
                // If the passed value is not in the list, FirstOrDefault yields null and the text
                // box stays empty.
                var value = EntityDetails.DCConfiguration.DomainControllers
                    .Where((dc) => dc.Equals(domainController))
                    .FirstOrDefault();

                txtDC.Text = value;
            }
            UtilityHelper.SetFormTheme(mainPanel);

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSaveDC_Click(object sender, EventArgs e)
        {
            // Only this handler writes DCInfo, so closing the form any other way leaves it as it
            // was.
            EntityConfigurationForm.DCInfo = txtDC.Text;
            AuditLogHelper.CommitLog("AddNewDomainController", "Pending", txtDC.Text);
            this.Close();
        }

        /// <summary>
        /// OwnerDraw is on, so the tooltip paints nothing unless this handler draws it.
        /// </summary>
        private void toolTipMessage_Draw(object sender, DrawToolTipEventArgs e)
        {
            UtilityHelper.ToolTipDraw(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddDC));
            mainPanel = new Panel();
            messageArea = new Label();
            btnSaveDC = new Button();
            label3 = new Label();
            label2 = new Label();
            label1 = new Label();
            txtDC = new TextBox();
            toolTipMessage = new ToolTip(components);
            mainPanel.SuspendLayout();
            SuspendLayout();
            // 
            // mainPanel
            // 
            mainPanel.Controls.Add(messageArea);
            mainPanel.Controls.Add(btnSaveDC);
            mainPanel.Controls.Add(label3);
            mainPanel.Controls.Add(label2);
            mainPanel.Controls.Add(label1);
            mainPanel.Controls.Add(txtDC);
            mainPanel.Dock = DockStyle.Fill;
            mainPanel.Location = new Point(0, 0);
            mainPanel.Name = "mainPanel";
            mainPanel.Size = new Size(497, 208);
            mainPanel.TabIndex = 0;
            // 
            // messageArea
            // 
            messageArea.AutoSize = true;
            messageArea.Location = new Point(33, 165);
            messageArea.Name = "messageArea";
            messageArea.Size = new Size(67, 20);
            messageArea.TabIndex = 0;
            messageArea.Text = "Message";
            messageArea.Visible = false;
            // 
            // btnSaveDC
            // 
            btnSaveDC.FlatStyle = FlatStyle.Popup;
            btnSaveDC.Image = (Image)resources.GetObject("btnSaveDC.Image");
            btnSaveDC.Location = new Point(363, 150);
            btnSaveDC.Name = "btnSaveDC";
            btnSaveDC.Size = new Size(100, 35);
            btnSaveDC.TabIndex = 2;
            btnSaveDC.Text = " Add";
            btnSaveDC.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnSaveDC.UseVisualStyleBackColor = true;
            btnSaveDC.Click += new EventHandler(btnSaveDC_Click);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            label3.Location = new Point(33, 10);
            label3.Name = "label3";
            label3.Size = new Size(187, 28);
            label3.TabIndex = 0;
            label3.Text = "Domain Controller";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.BorderStyle = BorderStyle.Fixed3D;
            label2.Location = new Point(38, 135);
            label2.MaximumSize = new Size(600, 2);
            label2.MinimumSize = new Size(427, 2);
            label2.Name = "label2";
            label2.Size = new Size(427, 2);
            label2.TabIndex = 0;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(35, 45);
            label1.Name = "label1";
            label1.Size = new Size(147, 20);
            label1.TabIndex = 0;
            label1.Text = "Name or IP Address :";
            // 
            // txtDC
            // 
            txtDC.Location = new Point(38, 70);
            txtDC.MinimumSize = new Size(425, 30);
            txtDC.Name = "txtDC";
            txtDC.Size = new Size(425, 30);
            txtDC.TabIndex = 1;
            // 
            // toolTipMessage
            // 
            toolTipMessage.OwnerDraw = true;
            toolTipMessage.Draw += new DrawToolTipEventHandler(toolTipMessage_Draw);
            // 
            // AddDC
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(497, 208);
            Controls.Add(mainPanel);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximumSize = new Size(515, 255);
            MinimumSize = new Size(515, 255);
            Name = "AddDC";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Add Domain Controller";
            mainPanel.ResumeLayout(false);
            mainPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
