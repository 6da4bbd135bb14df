namespace CyveVel.Publisher.ConfigUtility.Forms
{
    partial class EntityConfigurationForm
    {
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private System.Windows.Forms.TabControl tabEntities;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage brnAddTab;
        private Panel panel2;
        private ListView listViewDomainControllers;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader6;
        private ColumnHeader columnHeader7;
        private Button btnSelectOU;
        private TextBox txtSelectedOU;
        private Label label14;
        private ComboBox cmboSelectDC;
        private Label label13;
        private Button btnSave;
        private Label label10;
        private Button btnCancel;
        private ListView listViewOUs;
        private ColumnHeader OU_Serial;
        private ColumnHeader OU_DN;
        private ColumnHeader OU_Name;
        private ColumnHeader OU_SyncGroup;
        private ColumnHeader OU_Status;
        private ColumnHeader OU_Action;
        private ColumnHeader DC_Id;
        private Label label8;
        private Button btnAddDC;
        private Label label12;
        private PictureBox pbPasswordComplexity;
        private PictureBox pbTokenValidation;
        private PictureBox pbHubConnection;
        private Label label3;
        private Label label2;
        private Label label7;
        private Label lblConfigurationDetails;
        private Label lblConnectivityDetails;
        private Label lblPrivateKey;
        private TextBox txtDataEncryptionKey;
        private Button btnValidateJWT;
        private RichTextBox txtAuthToken;
        private Label lblAuthenticationToken;
        private TextBox textBox2;
        private TextBox textBox1;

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
            ListViewItem listViewItem1 = new ListViewItem("");
            panel1 = new Panel();
            tabEntities = new TabControl();
            tabPage1 = new TabPage();
            panel2 = new Panel();
            listViewDomainControllers = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            columnHeader4 = new ColumnHeader();
            columnHeader5 = new ColumnHeader();
            columnHeader6 = new ColumnHeader();
            columnHeader7 = new ColumnHeader();
            btnSelectOU = new Button();
            txtSelectedOU = new TextBox();
            label14 = new Label();
            cmboSelectDC = new ComboBox();
            label13 = new Label();
            btnSave = new Button();
            label10 = new Label();
            btnCancel = new Button();
            listViewOUs = new ListView();
            OU_Serial = new ColumnHeader();
            OU_DN = new ColumnHeader();
            OU_Name = new ColumnHeader();
            OU_SyncGroup = new ColumnHeader();
            OU_Status = new ColumnHeader();
            OU_Action = new ColumnHeader();
            DC_Id = new ColumnHeader();
            label8 = new Label();
            btnAddDC = new Button();
            label12 = new Label();
            pbPasswordComplexity = new PictureBox();
            pbTokenValidation = new PictureBox();
            pbHubConnection = new PictureBox();
            label3 = new Label();
            label2 = new Label();
            label7 = new Label();
            lblConfigurationDetails = new Label();
            lblConnectivityDetails = new Label();
            lblPrivateKey = new Label();
            txtDataEncryptionKey = new TextBox();
            btnValidateJWT = new Button();
            txtAuthToken = new RichTextBox();
            lblAuthenticationToken = new Label();
            brnAddTab = new TabPage();
            panel1.SuspendLayout();
            tabEntities.SuspendLayout();
            tabPage1.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbPasswordComplexity).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbTokenValidation).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbHubConnection).BeginInit();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.Controls.Add(tabEntities);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Margin = new Padding(3, 2, 3, 2);
            panel1.Name = "panel1";
            panel1.Size = new Size(776, 677);
            panel1.TabIndex = 2;
            // 
            // tabEntities
            // 
            tabEntities.Controls.Add(tabPage1);
            tabEntities.Controls.Add(brnAddTab);
            tabEntities.Dock = DockStyle.Fill;
            tabEntities.Location = new Point(0, 0);
            tabEntities.Margin = new Padding(3, 2, 3, 2);
            tabEntities.Name = "tabEntities";
            tabEntities.SelectedIndex = 0;
            tabEntities.Size = new Size(776, 677);
            tabEntities.TabIndex = 0;
            tabEntities.Selecting += tabEntities_Selecting;
            tabEntities.MouseDown += tabEntities_MouseDown;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(panel2);
            tabPage1.Location = new Point(4, 24);
            tabPage1.Margin = new Padding(3, 2, 3, 2);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new Padding(3, 2, 3, 2);
            tabPage1.Size = new Size(768, 649);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "tabPage1";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            panel2.Controls.Add(listViewDomainControllers);
            panel2.Controls.Add(btnSelectOU);
            panel2.Controls.Add(txtSelectedOU);
            panel2.Controls.Add(label14);
            panel2.Controls.Add(cmboSelectDC);
            panel2.Controls.Add(label13);
            panel2.Controls.Add(btnSave);
            panel2.Controls.Add(label10);
            panel2.Controls.Add(btnCancel);
            panel2.Controls.Add(listViewOUs);
            panel2.Controls.Add(label8);
            panel2.Controls.Add(btnAddDC);
            panel2.Controls.Add(label12);
            panel2.Controls.Add(pbPasswordComplexity);
            panel2.Controls.Add(pbTokenValidation);
            panel2.Controls.Add(pbHubConnection);
            panel2.Controls.Add(label3);
            panel2.Controls.Add(label2);
            panel2.Controls.Add(label7);
            panel2.Controls.Add(lblConfigurationDetails);
            panel2.Controls.Add(lblConnectivityDetails);
            panel2.Controls.Add(lblPrivateKey);
            panel2.Controls.Add(txtDataEncryptionKey);
            panel2.Controls.Add(btnValidateJWT);
            panel2.Controls.Add(txtAuthToken);
            panel2.Controls.Add(lblAuthenticationToken);
            panel2.Dock = DockStyle.Fill;
            panel2.Location = new Point(3, 2);
            panel2.Margin = new Padding(3, 2, 3, 2);
            panel2.MaximumSize = new Size(766, 656);
            panel2.MinimumSize = new Size(766, 656);
            panel2.Name = "panel2";
            panel2.Size = new Size(766, 656);
            panel2.TabIndex = 0;
            // 
            // listViewDomainControllers
            // 
            listViewDomainControllers.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2, columnHeader3, columnHeader4, columnHeader5, columnHeader6, columnHeader7 });
            listViewDomainControllers.FullRowSelect = true;
            listViewDomainControllers.GridLines = true;
            listViewDomainControllers.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewDomainControllers.Location = new Point(39, 248);
            listViewDomainControllers.Margin = new Padding(3, 2, 3, 2);
            listViewDomainControllers.Name = "listViewDomainControllers";
            listViewDomainControllers.Size = new Size(683, 118);
            listViewDomainControllers.TabIndex = 77;
            listViewDomainControllers.UseCompatibleStateImageBehavior = false;
            listViewDomainControllers.View = View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "#";
            columnHeader1.Width = 40;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Domain Controller";
            columnHeader2.TextAlign = HorizontalAlignment.Center;
            columnHeader2.Width = 160;
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Domain Admin";
            columnHeader3.TextAlign = HorizontalAlignment.Center;
            columnHeader3.Width = 160;
            // 
            // columnHeader4
            // 
            columnHeader4.Text = "Universal Security Group";
            columnHeader4.TextAlign = HorizontalAlignment.Center;
            columnHeader4.Width = 180;
            // 
            // columnHeader5
            // 
            columnHeader5.Text = "Security Type";
            columnHeader5.TextAlign = HorizontalAlignment.Center;
            columnHeader5.Width = 100;
            // 
            // columnHeader6
            // 
            columnHeader6.Text = "Status";
            columnHeader6.TextAlign = HorizontalAlignment.Center;
            // 
            // columnHeader7
            // 
            columnHeader7.Text = "Action";
            columnHeader7.TextAlign = HorizontalAlignment.Center;
            // 
            // btnSelectOU
            // 
            btnSelectOU.Enabled = false;
            btnSelectOU.FlatStyle = FlatStyle.Flat;
            btnSelectOU.Image = Properties.Resources.Add;
            btnSelectOU.ImageAlign = ContentAlignment.MiddleLeft;
            btnSelectOU.Location = new Point(630, 376);
            btnSelectOU.Margin = new Padding(3, 2, 3, 2);
            btnSelectOU.MaximumSize = new Size(105, 22);
            btnSelectOU.MinimumSize = new Size(39, 22);
            btnSelectOU.Name = "btnSelectOU";
            btnSelectOU.Size = new Size(93, 22);
            btnSelectOU.TabIndex = 76;
            btnSelectOU.Text = "Add OU";
            btnSelectOU.TextAlign = ContentAlignment.MiddleCenter;
            btnSelectOU.UseVisualStyleBackColor = true;
            // 
            // txtSelectedOU
            // 
            txtSelectedOU.Location = new Point(360, 372);
            txtSelectedOU.Margin = new Padding(3, 2, 3, 2);
            txtSelectedOU.MaximumSize = new Size(4, 30);
            txtSelectedOU.MinimumSize = new Size(4, 30);
            txtSelectedOU.Name = "txtSelectedOU";
            txtSelectedOU.Size = new Size(4, 23);
            txtSelectedOU.TabIndex = 75;
            txtSelectedOU.Visible = false;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(267, 374);
            label14.Name = "label14";
            label14.Size = new Size(58, 15);
            label14.TabIndex = 74;
            label14.Text = "Select OU";
            label14.Visible = false;
            // 
            // cmboSelectDC
            // 
            cmboSelectDC.FormattingEnabled = true;
            cmboSelectDC.Location = new Point(247, 574);
            cmboSelectDC.Margin = new Padding(3, 2, 3, 2);
            cmboSelectDC.MaximumSize = new Size(476, 0);
            cmboSelectDC.MinimumSize = new Size(476, 0);
            cmboSelectDC.Name = "cmboSelectDC";
            cmboSelectDC.Size = new Size(476, 23);
            cmboSelectDC.TabIndex = 73;
            cmboSelectDC.Visible = false;
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(154, 579);
            label13.Name = "label13";
            label13.Size = new Size(57, 15);
            label13.TabIndex = 72;
            label13.Text = "Select DC";
            label13.Visible = false;
            // 
            // btnSave
            // 
            btnSave.Enabled = false;
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.ImageAlign = ContentAlignment.MiddleLeft;
            btnSave.Location = new Point(522, 617);
            btnSave.Margin = new Padding(3, 2, 3, 2);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(93, 26);
            btnSave.TabIndex = 71;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.BorderStyle = BorderStyle.Fixed3D;
            label10.Location = new Point(40, 604);
            label10.MaximumSize = new Size(0, 2);
            label10.MinimumSize = new Size(682, 0);
            label10.Name = "label10";
            label10.Size = new Size(682, 2);
            label10.TabIndex = 70;
            // 
            // btnCancel
            // 
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.Location = new Point(630, 617);
            btnCancel.Margin = new Padding(3, 2, 3, 2);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(93, 26);
            btnCancel.TabIndex = 69;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // listViewOUs
            // 
            listViewOUs.Columns.AddRange(new ColumnHeader[] { OU_Serial, OU_DN, OU_Name, OU_SyncGroup, OU_Status, OU_Action, DC_Id });
            listViewOUs.FullRowSelect = true;
            listViewOUs.GridLines = true;
            listViewOUs.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listViewOUs.Items.AddRange(new ListViewItem[] { listViewItem1 });
            listViewOUs.Location = new Point(40, 412);
            listViewOUs.Margin = new Padding(3, 2, 3, 2);
            listViewOUs.Name = "listViewOUs";
            listViewOUs.Size = new Size(683, 157);
            listViewOUs.TabIndex = 68;
            listViewOUs.UseCompatibleStateImageBehavior = false;
            listViewOUs.View = View.Details;
            // 
            // OU_Serial
            // 
            OU_Serial.Text = "#";
            OU_Serial.Width = 40;
            // 
            // OU_DN
            // 
            OU_DN.Text = "OU DN";
            OU_DN.TextAlign = HorizontalAlignment.Center;
            OU_DN.Width = 280;
            // 
            // OU_Name
            // 
            OU_Name.Text = "OU Name";
            OU_Name.TextAlign = HorizontalAlignment.Center;
            OU_Name.Width = 130;
            // 
            // OU_SyncGroup
            // 
            OU_SyncGroup.Text = "Sync Group";
            OU_SyncGroup.TextAlign = HorizontalAlignment.Center;
            OU_SyncGroup.Width = 140;
            // 
            // OU_Status
            // 
            OU_Status.Text = "Status";
            OU_Status.TextAlign = HorizontalAlignment.Center;
            OU_Status.Width = 90;
            // 
            // OU_Action
            // 
            OU_Action.Text = "Ation";
            OU_Action.TextAlign = HorizontalAlignment.Center;
            OU_Action.Width = 85;
            // 
            // DC_Id
            // 
            DC_Id.Width = 0;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            label8.Location = new Point(39, 374);
            label8.Name = "label8";
            label8.Size = new Size(103, 21);
            label8.TabIndex = 67;
            label8.Text = "OUs To Sync";
            // 
            // btnAddDC
            // 
            btnAddDC.FlatStyle = FlatStyle.Flat;
            btnAddDC.Image = Properties.Resources.Add;
            btnAddDC.ImageAlign = ContentAlignment.MiddleLeft;
            btnAddDC.Location = new Point(630, 208);
            btnAddDC.Margin = new Padding(3, 2, 3, 2);
            btnAddDC.Name = "btnAddDC";
            btnAddDC.Size = new Size(92, 22);
            btnAddDC.TabIndex = 66;
            btnAddDC.Text = "Add DC";
            btnAddDC.UseVisualStyleBackColor = true;
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.ForeColor = Color.Red;
            label12.Location = new Point(247, 194);
            label12.Name = "label12";
            label12.Size = new Size(261, 15);
            label12.TabIndex = 65;
            label12.Text = "Password complexity does not meet with server.";
            label12.Visible = false;
            // 
            // pbPasswordComplexity
            // 
            pbPasswordComplexity.Image = Properties.Resources.Spin_1s_200px;
            pbPasswordComplexity.Location = new Point(692, 164);
            pbPasswordComplexity.Margin = new Padding(3, 2, 3, 2);
            pbPasswordComplexity.Name = "pbPasswordComplexity";
            pbPasswordComplexity.Size = new Size(32, 19);
            pbPasswordComplexity.SizeMode = PictureBoxSizeMode.Zoom;
            pbPasswordComplexity.TabIndex = 64;
            pbPasswordComplexity.TabStop = false;
            // 
            // pbTokenValidation
            // 
            pbTokenValidation.Image = Properties.Resources.Spin_1s_200px;
            pbTokenValidation.Location = new Point(513, 162);
            pbTokenValidation.Margin = new Padding(3, 2, 3, 2);
            pbTokenValidation.Name = "pbTokenValidation";
            pbTokenValidation.Size = new Size(32, 19);
            pbTokenValidation.SizeMode = PictureBoxSizeMode.Zoom;
            pbTokenValidation.TabIndex = 63;
            pbTokenValidation.TabStop = false;
            // 
            // pbHubConnection
            // 
            pbHubConnection.Image = Properties.Resources.Tick_Black;
            pbHubConnection.Location = new Point(361, 162);
            pbHubConnection.Margin = new Padding(3, 2, 3, 2);
            pbHubConnection.Name = "pbHubConnection";
            pbHubConnection.Size = new Size(24, 19);
            pbHubConnection.SizeMode = PictureBoxSizeMode.Zoom;
            pbHubConnection.TabIndex = 62;
            pbHubConnection.TabStop = false;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(556, 164);
            label3.Name = "label3";
            label3.Size = new Size(121, 15);
            label3.TabIndex = 61;
            label3.Text = "Password Complexity";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(396, 164);
            label2.Name = "label2";
            label2.Size = new Size(93, 15);
            label2.TabIndex = 60;
            label2.Text = "Token Validation";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(246, 162);
            label7.Name = "label7";
            label7.Size = new Size(95, 15);
            label7.TabIndex = 59;
            label7.Text = "Hub Connection";
            // 
            // lblConfigurationDetails
            // 
            lblConfigurationDetails.AutoSize = true;
            lblConfigurationDetails.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lblConfigurationDetails.Location = new Point(39, 206);
            lblConfigurationDetails.Name = "lblConfigurationDetails";
            lblConfigurationDetails.Size = new Size(150, 21);
            lblConfigurationDetails.TabIndex = 58;
            lblConfigurationDetails.Text = "DC Configurations";
            // 
            // lblConnectivityDetails
            // 
            lblConnectivityDetails.AutoSize = true;
            lblConnectivityDetails.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lblConnectivityDetails.Location = new Point(39, 10);
            lblConnectivityDetails.Name = "lblConnectivityDetails";
            lblConnectivityDetails.Size = new Size(164, 21);
            lblConnectivityDetails.TabIndex = 57; 
            lblConnectivityDetails.Text = "Connectivity Details";
            // 
            // lblPrivateKey
            // 
            lblPrivateKey.AutoSize = true;
            lblPrivateKey.Location = new Point(40, 128);
            lblPrivateKey.Name = "lblPrivateKey";
            lblPrivateKey.Size = new Size(160, 15);
            lblPrivateKey.TabIndex = 56;
            lblPrivateKey.Text = "Private Key (Data Encryption)";
            // 
            // txtDataEncryptionKey
            // 
            txtDataEncryptionKey.Location = new Point(246, 124);
            txtDataEncryptionKey.Margin = new Padding(3, 2, 3, 2);
            txtDataEncryptionKey.MinimumSize = new Size(4, 30);
            txtDataEncryptionKey.Name = "txtDataEncryptionKey";
            txtDataEncryptionKey.Size = new Size(379, 30);
            txtDataEncryptionKey.TabIndex = 55;
            // 
            // btnValidateJWT
            // 
            btnValidateJWT.FlatStyle = FlatStyle.Flat;
            btnValidateJWT.Location = new Point(630, 124);
            btnValidateJWT.Margin = new Padding(3, 2, 3, 2);
            btnValidateJWT.Name = "btnValidateJWT";
            btnValidateJWT.Size = new Size(92, 22);
            btnValidateJWT.TabIndex = 54;
            btnValidateJWT.Text = "Validate Token";
            btnValidateJWT.UseVisualStyleBackColor = true;
            // 
            // txtAuthToken
            // 
            txtAuthToken.Location = new Point(246, 39);
            txtAuthToken.Margin = new Padding(3, 2, 3, 2);
            txtAuthToken.Name = "txtAuthToken";
            txtAuthToken.Size = new Size(476, 75);
            txtAuthToken.TabIndex = 53;
            txtAuthToken.Text = "";
            // 
            // lblAuthenticationToken
            // 
            lblAuthenticationToken.AutoSize = true;
            lblAuthenticationToken.Location = new Point(87, 39);
            lblAuthenticationToken.Name = "lblAuthenticationToken";
            lblAuthenticationToken.Size = new Size(120, 15);
            lblAuthenticationToken.TabIndex = 52;
            lblAuthenticationToken.Text = "Authentication Token";
            // 
            // brnAddTab
            // 
            brnAddTab.Location = new Point(4, 24);
            brnAddTab.Margin = new Padding(0);
            brnAddTab.Name = "brnAddTab";
            brnAddTab.Size = new Size(768, 649);
            brnAddTab.TabIndex = 1;
            brnAddTab.Text = "+";
            brnAddTab.UseVisualStyleBackColor = true;
            // 
            // TempForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(776, 677);
            Controls.Add(panel1);
            Margin = new Padding(3, 2, 3, 2);
            Name = "TempForm";
            Text = "TempForm";
            panel1.ResumeLayout(false);
            tabEntities.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pbPasswordComplexity).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbTokenValidation).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbHubConnection).EndInit();
            ResumeLayout(false);
        }
    }
}
