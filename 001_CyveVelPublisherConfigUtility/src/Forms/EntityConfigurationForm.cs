using System.ComponentModel;
using System.Runtime.InteropServices;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Common.Shared.Models;
using CyveVel.Publisher.ConfigUtility.Configurations;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVel.Publisher.PublisingAgent.HubClient;
using Newtonsoft.Json;

namespace CyveVel.Publisher.ConfigUtility.Forms;

public partial class EntityConfigurationForm : Form
{
    #region Properties
    /// <summary>
    /// The domain controller AddDC passes back when its Add button is clicked.
    /// </summary>
    public static string DCInfo { get; set; }
    #endregion Properties

    #region Constructor
    public EntityConfigurationForm()
    {
        InitializeComponent();
        Load += EntityConfigurationForm_Load;
        btnAddDC.Click += btnAddDC_Click;
        listViewDomainControllers.ItemActivate += listViewDomainControllers_ItemActivate;
        btnSelectOU.Click += btnSelectOU_Click;
        btnValidateJWT.Click += btnValidateJWT_Click;
        btnSave.Click += btnSave_Click;
        btnCancel.Click += (sender, e) => Close();
    }

    private const int TCM_SETMINTABWIDTH = 0x1300 + 49; // Define the constant value

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp); // Declare SendMessage function
    #endregion Constructor

    #region Events
    private void tabEntities_HandleCreated(object sender, EventArgs e)
    {
        // Sets the minimum tab width to 16 pixels.
        SendMessage(this.tabEntities.Handle, TCM_SETMINTABWIDTH, IntPtr.Zero, (IntPtr)16); // Send message to set tab width
    }

    /// <summary>
    /// Shows what the agent has stored: its token, domain controllers and OUs.
    /// </summary>
    private void EntityConfigurationForm_Load(object sender, EventArgs e)
    {
        var details = PersistanceHelper.GetEntityDetails();
        EntityDetails.DCConfiguration = details.DCConfiguration;
        txtAuthToken.Text = PersistanceHelper.GetClientToken();
        details.DCConfiguration.DomainControllers.ForEach(AddDomainController);
        listViewOUs.Items.Clear();
        foreach (var dn in (details.OrganizationalUnits ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
        {
            AddOrganizationalUnit(dn, dn.Substring(dn.IndexOf('=') + 1).Split(',')[0]);
        }
    }

    private void btnAddDC_Click(object sender, EventArgs e)
    {
        DCInfo = null;
        using var addDC = new AddDC();
        addDC.ShowDialog(this);
        AddDomainController(DCInfo);
    }

    /// <summary>
    /// Opens the activated (double-clicked) controller in AddDC and puts what it passes back in
    /// its place.
    /// </summary>
    private void listViewDomainControllers_ItemActivate(object sender, EventArgs e)
    {
        var row = listViewDomainControllers.SelectedItems[0];
        DCInfo = null;
        using var addDC = new AddDC(row.SubItems[1].Text);
        addDC.ShowDialog(this);
        EditDomainController(row, DCInfo);
    }

    /// <summary>
    /// Browses the OUs of the controller selected in cmboSelectDC with the stored credentials;
    /// the OU picked becomes a row of the OU list.
    /// </summary>
    private void btnSelectOU_Click(object sender, EventArgs e)
    {
        var config = EntityDetails.DCConfiguration;
        using var ouTreeList = new OUTreeList(new[] { cmboSelectDC.Text, config.Username, config.DecryptedPassword, "true" });
        if (ouTreeList.err)
        {
            MessageBox.Show(this, ouTreeList.errMsg, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }
        if (ouTreeList.ShowDialog(this) == DialogResult.OK)
        {
            AddOrganizationalUnit(ouTreeList.SelectedOUDN, ouTreeList.SelectedOUName);
        }
    }

    /// <summary>
    /// Shows the status window and fills its rows: the hub connection with the token, the
    /// server's answer to its authentication (awaited up to 10 s) and whether the private key
    /// typed is the token's SenderKey. Save is enabled only when all three pass.
    /// </summary>
    internal void btnValidateJWT_Click(object sender, EventArgs e)
    {
        var token = txtAuthToken.Text;
        var connectionStatus = new ConnectionStatus(token);
        connectionStatus.Show(this);
        btnSave.Enabled = false;

        var connection = HubClient.ConnectToHub(token, true);
        connectionStatus.UpdateConnectionIcon(connection);
        var authentication = connection;
        if (connection.IsSuccess)
        {
            TokenValidationDto.IsUpdated = false;
            authentication = HubClient.Authenticate(token);
            for (var i = 0; authentication.IsSuccess && !TokenValidationDto.IsUpdated && i < 100; i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            if (authentication.IsSuccess)
            {
                authentication = new StatusDto { IsSuccess = TokenValidationDto.IsUpdated && TokenValidationDto.IsSuccess, ErrorDetails = TokenValidationDto.ErrorDetails ?? "No answer from the server." };
            }
        }
        connectionStatus.UpdateAuthenticationIcon(authentication);

        var senderKey = JWTHelper.DecodeEntityJWT(EncryptionHelper.AESDecrypt(token)).SenderKey;
        var privateKey = new StatusDto { IsSuccess = !string.IsNullOrEmpty(senderKey) && senderKey == txtDataEncryptionKey.Text, ErrorDetails = label12.Text };
        label12.Visible = !privateKey.IsSuccess;
        connectionStatus.UpdatePasswordComplexityIcon(privateKey);

        btnSave.Enabled = connection.IsSuccess && authentication.IsSuccess && privateKey.IsSuccess;
    }

    /// <summary>
    /// Stores the token and the listed controllers and OUs in the agent's database, with the
    /// stored credentials and security type; the agent connects with them when it next starts.
    /// </summary>
    internal void btnSave_Click(object sender, EventArgs e)
    {
        var config = EntityDetails.DCConfiguration;
        var dcSettings = new
        {
            DomainControllers = listViewDomainControllers.Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text).ToList(),
            config.Username,
            Password = CryptoHelper.Encrypt(config.DecryptedPassword, CryptoHelper.DCSettingPassword),
            config.SecurityType,
            config.IsGCEnabled,
            OrganizationalUnits = string.Join(";", listViewOUs.Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text))
        };
        PersistanceHelper.UpdateJwtToken(txtAuthToken.Text);
        PersistanceHelper.UpdateDCSettings(JsonConvert.SerializeObject(dcSettings));
    }

    #endregion

    #region Methods
    private void tabEntities_Selecting(object sender, TabControlCancelEventArgs e)
    {
        // The last tab is the "+" tab, so selecting it is cancelled and only its click in
        // MouseDown acts.
        if (e.TabPageIndex == tabEntities.TabCount - 1)
        {
            e.Cancel = true;
        }
    }

    private void tabEntities_MouseDown(object sender, MouseEventArgs e)
    {
        var lastIndex = tabEntities.TabCount - 1;

        // Only a click inside the "+" tab's header adds an entity.
        if (tabEntities.GetTabRect(lastIndex).Contains(e.Location))
        {
            // Needs an entity tab before "+" whose first control is its panel.
            var previousEntityPanel = tabEntities.TabPages[lastIndex - 1].Controls[0];
            // With tabs [tabPage1, +], lastIndex is 1, giving "Entity 1".
            var tabPage = new System.Windows.Forms.TabPage("Entity " + lastIndex);
            var panel = new Panel { Dock = previousEntityPanel.Dock, Size = previousEntityPanel.Size };

            // Copy each control of the previous entity's panel
            foreach (Control item in previousEntityPanel.Controls)
            {
                try
                {
                    // Needs a parameterless constructor; any exception while creating or copying
                    // leaves that control out.
                    var control = (Control)Activator.CreateInstance(item.GetType());
                    foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(item, new Attribute[] { BrowsableAttribute.Yes }))
                    {
                        object value = prop.GetValue(item);
                        if (!Equals(value, prop.GetValue(control))) prop.SetValue(control, value);
                    }
                    panel.Controls.Add(control);
                }
                catch (Exception)
                {
                    continue;
                }
            }

            tabPage.Controls.Add(panel);

            // Add the new tab page to the tab control
            tabEntities.TabPages.Insert(lastIndex, tabPage);

            // Select the new tab page
            tabEntities.SelectedIndex = lastIndex;
        }
    }

    /// <summary>
    /// Adds a row for the controller (an empty name adds nothing) and offers it in cmboSelectDC.
    /// </summary>
    internal void AddDomainController(string dc)
    {
        if (string.IsNullOrEmpty(dc))
        {
            return;
        }
        var config = EntityDetails.DCConfiguration;
        var row = (listViewDomainControllers.Items.Count + 1).ToString();
        listViewDomainControllers.Items.Add(new ListViewItem(new[] { row, dc, config.Username, "", config.SecurityType, "", "Edit" }));
        cmboSelectDC.Items.Add(dc);
        cmboSelectDC.SelectedIndex = Math.Max(cmboSelectDC.SelectedIndex, 0);
        cmboSelectDC.Visible = label13.Visible = btnSelectOU.Enabled = true;
    }

    /// <summary>
    /// Renames the controller of the row; an empty name leaves the row as it is.
    /// </summary>
    internal void EditDomainController(ListViewItem row, string dc)
    {
        if (!string.IsNullOrEmpty(dc))
        {
            row.SubItems[1].Text = dc;
            cmboSelectDC.Items[row.Index] = dc;
        }
    }

    internal void AddOrganizationalUnit(string dn, string name)
    {
        if (!string.IsNullOrEmpty(dn))
        {
            listViewOUs.Items.Add(new ListViewItem(new[] { (listViewOUs.Items.Count + 1).ToString(), dn, name }));
            txtSelectedOU.Text = dn;
        }
    }

    #endregion
}
