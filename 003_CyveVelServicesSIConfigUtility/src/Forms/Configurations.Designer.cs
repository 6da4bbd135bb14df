namespace CyveVel.Services.SI.ConfigUtility
{
    partial class Configurations
    {
        private System.ComponentModel.IContainer components = null;
        private Panel pnlMain;
        private Label lblVersion;
        private Label lblEntities;
        internal ComboBox cmbEntities;
        private Label lblEntityName;
        internal TextBox textEntityName;
        private Label lblApiUrl;
        internal TextBox textApiUrl;
        private Label lblAuthToken;
        internal TextBox textAuthToken;
        private Button btnValidate;
        private Button btnSave;
        private Button btnDelete;
        private PictureBox pbStatus;
        private Label lblMessage;
        private ToolTip toolTip;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            pnlMain = new Panel();
            lblVersion = new Label();
            lblEntities = new Label();
            cmbEntities = new ComboBox();
            lblEntityName = new Label();
            textEntityName = new TextBox();
            lblApiUrl = new Label();
            textApiUrl = new TextBox();
            lblAuthToken = new Label();
            textAuthToken = new TextBox();
            btnValidate = new Button();
            btnSave = new Button();
            btnDelete = new Button();
            pbStatus = new PictureBox();
            lblMessage = new Label();
            toolTip = new ToolTip(components);
            pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbStatus).BeginInit();
            SuspendLayout();
            // 
            // pnlMain
            // 
            pnlMain.Controls.Add(lblVersion);
            pnlMain.Controls.Add(lblEntities);
            pnlMain.Controls.Add(cmbEntities);
            pnlMain.Controls.Add(lblEntityName);
            pnlMain.Controls.Add(textEntityName);
            pnlMain.Controls.Add(lblApiUrl);
            pnlMain.Controls.Add(textApiUrl);
            pnlMain.Controls.Add(lblAuthToken);
            pnlMain.Controls.Add(textAuthToken);
            pnlMain.Controls.Add(pbStatus);
            pnlMain.Controls.Add(lblMessage);
            pnlMain.Controls.Add(btnValidate);
            pnlMain.Controls.Add(btnSave);
            pnlMain.Controls.Add(btnDelete);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new Size(520, 320);
            pnlMain.TabIndex = 0;
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(12, 12);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(200, 15);
            lblVersion.TabIndex = 0;
            // 
            // lblEntities
            // 
            lblEntities.AutoSize = true;
            lblEntities.Location = new Point(12, 47);
            lblEntities.Name = "lblEntities";
            lblEntities.Size = new Size(45, 15);
            lblEntities.TabIndex = 1;
            lblEntities.Text = "Entities";
            // 
            // cmbEntities
            // 
            cmbEntities.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbEntities.Location = new Point(120, 44);
            cmbEntities.Name = "cmbEntities";
            cmbEntities.Size = new Size(380, 23);
            cmbEntities.TabIndex = 2;
            cmbEntities.SelectedIndexChanged += cmbEntities_SelectedIndexChanged;
            // 
            // lblEntityName
            // 
            lblEntityName.AutoSize = true;
            lblEntityName.Location = new Point(12, 84);
            lblEntityName.Name = "lblEntityName";
            lblEntityName.Size = new Size(70, 15);
            lblEntityName.TabIndex = 3;
            lblEntityName.Text = "Entity Name";
            // 
            // textEntityName
            // 
            textEntityName.Location = new Point(120, 81);
            textEntityName.Name = "textEntityName";
            textEntityName.Size = new Size(380, 23);
            textEntityName.TabIndex = 4;
            // 
            // lblApiUrl
            // 
            lblApiUrl.AutoSize = true;
            lblApiUrl.Location = new Point(12, 121);
            lblApiUrl.Name = "lblApiUrl";
            lblApiUrl.Size = new Size(50, 15);
            lblApiUrl.TabIndex = 5;
            lblApiUrl.Text = "API URL";
            // 
            // textApiUrl
            // 
            textApiUrl.Location = new Point(120, 118);
            textApiUrl.Name = "textApiUrl";
            textApiUrl.Size = new Size(380, 23);
            textApiUrl.TabIndex = 6;
            // 
            // lblAuthToken
            // 
            lblAuthToken.AutoSize = true;
            lblAuthToken.Location = new Point(12, 158);
            lblAuthToken.Name = "lblAuthToken";
            lblAuthToken.Size = new Size(68, 15);
            lblAuthToken.TabIndex = 7;
            lblAuthToken.Text = "Auth Token";
            // 
            // textAuthToken
            // 
            textAuthToken.Location = new Point(120, 155);
            textAuthToken.Multiline = true;
            textAuthToken.Name = "textAuthToken";
            textAuthToken.ScrollBars = ScrollBars.Vertical;
            textAuthToken.Size = new Size(380, 80);
            textAuthToken.TabIndex = 8;
            // 
            // pbStatus
            // 
            pbStatus.Location = new Point(120, 252);
            pbStatus.Name = "pbStatus";
            pbStatus.Size = new Size(28, 28);
            pbStatus.TabIndex = 9;
            pbStatus.TabStop = false;
            // 
            // lblMessage
            // 
            lblMessage.AutoSize = true;
            lblMessage.Location = new Point(120, 285);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(0, 15);
            lblMessage.TabIndex = 10;
            lblMessage.Visible = false;
            // 
            // btnValidate
            // 
            btnValidate.Image = Properties.Resources.Tick_Black;
            btnValidate.ImageAlign = ContentAlignment.MiddleLeft;
            btnValidate.Location = new Point(200, 252);
            btnValidate.Name = "btnValidate";
            btnValidate.Size = new Size(95, 28);
            btnValidate.TabIndex = 11;
            btnValidate.Text = "Validate";
            btnValidate.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnValidate.Click += btnValidate_Click;
            // 
            // btnSave
            // 
            btnSave.Image = Properties.Resources.Save2;
            btnSave.ImageAlign = ContentAlignment.MiddleLeft;
            btnSave.Location = new Point(305, 252);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(95, 28);
            btnSave.TabIndex = 12;
            btnSave.Text = "Save";
            btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnSave.Click += btnSave_Click;
            // 
            // btnDelete
            // 
            btnDelete.Image = Properties.Resources.cross;
            btnDelete.ImageAlign = ContentAlignment.MiddleLeft;
            btnDelete.Location = new Point(410, 252);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(90, 28);
            btnDelete.TabIndex = 13;
            btnDelete.Text = "Delete";
            btnDelete.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnDelete.Click += btnDelete_Click;
            // 
            // toolTip
            // 
            toolTip.OwnerDraw = true;
            toolTip.Draw += toolTip_Draw;
            // 
            // Configurations
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(520, 320);
            Controls.Add(pnlMain);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "Configurations";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "CyveVel Sent Items Service Configuration Utility";
            pnlMain.ResumeLayout(false);
            pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pbStatus).EndInit();
            ResumeLayout(false);
        }
    }
}
