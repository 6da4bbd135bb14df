namespace CyveVel.Publisher.ConfigUtility.Forms
{
    partial class ConnectionStatus
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConnectionStatus));
            pbPasswordComplexity = new System.Windows.Forms.PictureBox();
            pbTokenValidation = new System.Windows.Forms.PictureBox();
            pbHubConnection = new System.Windows.Forms.PictureBox();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            lblAuthenticationMessage = new System.Windows.Forms.Label();
            lblConnectionMessage = new System.Windows.Forms.Label();
            lblPasswordMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)pbPasswordComplexity).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbTokenValidation).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbHubConnection).BeginInit();
            SuspendLayout();
            // 
            // pbPasswordComplexity
            // 
            pbPasswordComplexity.Image = Properties.Resources.Spin_1s_200px;
            pbPasswordComplexity.Location = new System.Drawing.Point(244, 261);
            pbPasswordComplexity.Name = "pbPasswordComplexity";
            pbPasswordComplexity.Size = new System.Drawing.Size(36, 25);
            pbPasswordComplexity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pbPasswordComplexity.TabIndex = 29;
            pbPasswordComplexity.TabStop = false;
            // 
            // pbTokenValidation
            // 
            pbTokenValidation.Image = Properties.Resources.Spin_1s_200px;
            pbTokenValidation.Location = new System.Drawing.Point(244, 191);
            pbTokenValidation.Name = "pbTokenValidation";
            pbTokenValidation.Size = new System.Drawing.Size(36, 25);
            pbTokenValidation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pbTokenValidation.TabIndex = 28;
            pbTokenValidation.TabStop = false;
            // 
            // pbHubConnection
            // 
            pbHubConnection.Image = (System.Drawing.Image)resources.GetObject("pbHubConnection.Image");
            pbHubConnection.Location = new System.Drawing.Point(244, 112);
            pbHubConnection.Name = "pbHubConnection";
            pbHubConnection.Size = new System.Drawing.Size(27, 25);
            pbHubConnection.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            pbHubConnection.TabIndex = 27;
            pbHubConnection.TabStop = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(72, 261);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(149, 20);
            label3.TabIndex = 26;
            label3.Text = "Password Complexity";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(72, 191);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(106, 20);
            label2.TabIndex = 25;
            label2.Text = "Authentication";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(72, 112);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(116, 20);
            label7.TabIndex = 24;
            label7.Text = "Hub Connection";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            label1.Location = new System.Drawing.Point(29, 30);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(242, 28);
            label1.TabIndex = 30;
            label1.Text = "Prerequisite Verification";
            // 
            // lblAuthenticationMessage
            // 
            lblAuthenticationMessage.AutoSize = true;
            lblAuthenticationMessage.Location = new System.Drawing.Point(244, 226);
            lblAuthenticationMessage.Name = "lblAuthenticationMessage";
            lblAuthenticationMessage.Size = new System.Drawing.Size(0, 20);
            lblAuthenticationMessage.TabIndex = 31;
            // 
            // lblConnectionMessage
            // 
            lblConnectionMessage.AutoSize = true;
            lblConnectionMessage.Location = new System.Drawing.Point(244, 146);
            lblConnectionMessage.Name = "lblConnectionMessage";
            lblConnectionMessage.Size = new System.Drawing.Size(0, 20);
            lblConnectionMessage.TabIndex = 32;
            // 
            // lblPasswordMessage
            // 
            lblPasswordMessage.AutoSize = true;
            lblPasswordMessage.Location = new System.Drawing.Point(244, 296);
            lblPasswordMessage.Name = "lblPasswordMessage";
            lblPasswordMessage.Size = new System.Drawing.Size(0, 20);
            lblPasswordMessage.TabIndex = 33;
            // 
            // ConnectionStatus
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(556, 469);
            Controls.Add(lblPasswordMessage);
            Controls.Add(lblConnectionMessage);
            Controls.Add(lblAuthenticationMessage);
            Controls.Add(label1);
            Controls.Add(pbPasswordComplexity);
            Controls.Add(pbTokenValidation);
            Controls.Add(pbHubConnection);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label7);
            Name = "ConnectionStatus";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Prerequisite Verification";
            ((System.ComponentModel.ISupportInitialize)pbPasswordComplexity).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbTokenValidation).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbHubConnection).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion
        private System.Windows.Forms.PictureBox pbPasswordComplexity;
        private System.Windows.Forms.PictureBox pbTokenValidation;
        private System.Windows.Forms.PictureBox pbHubConnection;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblAuthenticationMessage;
        private System.Windows.Forms.Label lblConnectionMessage;
        private System.Windows.Forms.Label lblPasswordMessage;
    }
}
