using System.Text;
using CyveVel.Common.Shared.Helpers;
using CyveVel.Publisher.ConfigUtility;
using CyveVel.Publisher.ConfigUtility.Configurations;
using CyveVel.Publisher.ConfigUtility.Forms;
using CyveVel.Publisher.PublisingAgent.Helper;
using CyveVel.Publisher.PublisingAgent.HubClient;
using Newtonsoft.Json.Linq;

namespace CyveVel.Tests.Publisher;

/// <summary>
/// The publisher configuration utility's entity form on the agent database, with the token and DC
/// settings of entity 1 of the control-server stand-in (whose controller is the AD stand-in).
/// Dialogs are driven directly (shown non-modal) and what they return is handed to the form.
/// </summary>
[Collection("Agent")]
public class EntityConfigurationFormTests
{
    /// <summary>
    /// The key that token validation accepts for entity 1; any other key fails the password row.
    /// </summary>
    private const string SenderKey = "contoso-sender-key-4f1c9a";
    private readonly string token;
    /// <summary>
    /// The first domain controller in the stored DC settings.
    /// </summary>
    private readonly string Dc;

    public EntityConfigurationFormTests()
    {
        // The token is stored before the form opens, so the form shows it as the current token.
        token = TestEnvironment.StandIn("/stub/token/1");
        PersistanceHelper.UpdateJwtToken(token);
        var dcSettings = TestEnvironment.StoreDCSettings();
        Dc = (string)JObject.Parse(dcSettings)["DomainControllers"][0];
    }

    [Fact]
    public void OpensWithTheStoredTokenControllersAndOUsAndCancelCloses()
    {
        var form = Open();
        Assert.Equal(token, Find<RichTextBox>(form, "txtAuthToken").Text);
        Assert.Equal(new[] { Dc }, Rows(form, "listViewDomainControllers"));
        Assert.Equal(new[] { "OU=Sales,OU=Corp", "OU=Engineering,OU=Corp" }, Rows(form, "listViewOUs"));
        // The third column holds the OU name taken from the distinguished name.
        Assert.Equal("Sales", Find<ListView>(form, "listViewOUs").Items[0].SubItems[2].Text);
        Assert.Equal(Dc, Find<ComboBox>(form, "cmboSelectDC").Text);
        Find<Button>(form, "btnCancel").PerformClick();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void ControllersAddedAndEditedInAddDCAreSavedForTheAgent()
    {
        var form = Open();
        // Read before editing, so the test can check that saving keeps the stored password.
        var password = EntityDetails.DCConfiguration.DecryptedPassword;
        // AddDC hands back its value through the static EntityConfigurationForm.DCInfo, which
        // SaveInAddDC returns.
        form.AddDomainController(SaveInAddDC(new AddDC(), "dc2.contoso.local"));
        // Built with an existing controller, the dialog opens in edit mode with that controller
        // filled in.
        var edit = new AddDC(Dc);
        Assert.Equal(Dc, Find<TextBox>(edit, "txtDC").Text);
        form.EditDomainController(Find<ListView>(form, "listViewDomainControllers").Items[0], SaveInAddDC(edit, "dc1.contoso.local"));
        // The selection box follows the list: the edited first row and the added second row.
        Assert.Equal(new object[] { "dc1.contoso.local", "dc2.contoso.local" }, Find<ComboBox>(form, "cmboSelectDC").Items.Cast<object>());

        Find<RichTextBox>(form, "txtAuthToken").Text = "new token";
        form.btnSave_Click(null, EventArgs.Empty);
        var stored = PersistanceHelper.GetEntityDetails();
        Assert.Equal(new[] { "dc1.contoso.local", "dc2.contoso.local" }, stored.DCConfiguration.DomainControllers);
        Assert.Equal(password, stored.DCConfiguration.DecryptedPassword);
        Assert.Equal("LDAP", stored.DCConfiguration.SecurityType);
        // Saving joins the OUs with ';', keeps the password and stores LDAP as the security type.
        Assert.Equal("OU=Sales,OU=Corp;OU=Engineering,OU=Corp", stored.OrganizationalUnits);
        Assert.Equal("new token", PersistanceHelper.GetClientToken());
        form.Close();
    }

    [Fact]
    public void AddDCLeavesAControllerNotInTheStoredListOut()
    {
        Open().Close();
        // A controller name that is not among the stored controllers leaves the edit box empty.
        Assert.Equal("", Find<TextBox>(new AddDC("dc9.contoso.local"), "txtDC").Text);
    }

    [Fact]
    public void OUPickedInTheTreeBecomesARow()
    {
        var form = Open();
        var config = EntityDetails.DCConfiguration;
        // Arguments are the controller, user name, password and "true"; err false means the
        // directory bind succeeded.
        var tree = new OUTreeList(new[] { Dc, config.Username, config.DecryptedPassword, "true" });
        Assert.False(tree.err);
        tree.Show();
        var treeView = Find<TreeView>(tree, "treeView");
        // Finds a child of the tree's root node by its text.
        TreeNode Node(string name) => treeView.Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == name);

        // An OU whose child OUs are loaded is chosen when selected again.
        treeView.SelectedNode = Node("OU=Corp");
        treeView.SelectedNode = Node("OU=Service Accounts");
        treeView.SelectedNode = Node("OU=Corp");
        // Selecting Corp loaded its two child OUs.
        Assert.Equal(2, Node("OU=Corp").Nodes.Count);
        Assert.Equal("OU=Corp", tree.SelectedOUDN);

        // An OU that is gone (deleted meanwhile) is reported, not thrown, and not chosen.
        var gone = treeView.Nodes[0].Nodes.Add("OU=Gone");
        // The Tag points at an OU that does not exist, so selecting the node fails inside the
        // dialog.
        gone.Tag = new System.DirectoryServices.DirectoryEntry("LDAP://" + Dc + "/OU=Gone", config.Username, config.DecryptedPassword);
        // Exactly one message box is expected, and it is closed so the selection can return.
        Assert.Equal(1, CloseMessageBoxes(() => treeView.SelectedNode = gone));
        Assert.Equal("", tree.SelectedOUDN);

        treeView.SelectedNode = Node("OU=Service Accounts");
        // button1 confirms the dialog, setting DialogResult to OK.
        Find<Button>(tree, "button1").PerformClick();
        Assert.Equal(DialogResult.OK, tree.DialogResult);
        form.AddOrganizationalUnit(tree.SelectedOUDN, tree.SelectedOUName);
        Assert.Equal("OU=Service Accounts", Rows(form, "listViewOUs").Last());
        Assert.Equal("Service Accounts", Find<ListView>(form, "listViewOUs").Items[2].SubItems[2].Text);

        // A wrong password is reported through err and errMsg instead of an exception.
        var wrong = new OUTreeList(new[] { Dc, config.Username, "wrong password", "true" });
        Assert.True(wrong.err);
        Assert.False(string.IsNullOrEmpty(wrong.errMsg));
        form.Close();
    }

    [Fact]
    public void ValidatingTheTokenEnablesSaveOnlyWhenHubServerAndKeyAgree()
    {
        var form = Open();
        try
        {
            // The three rows are connection, authentication and password; all empty enables Save.
            Assert.Equal(new[] { "", "", "" }, Validate(form, token, SenderKey));
            Assert.True(Find<Button>(form, "btnSave").Enabled);

            // A wrong key fails only the password row, and Save is disabled.
            Assert.Equal(new[] { "", "", "Password complexity does not meet with server." }, Validate(form, token, "another key"));
            Assert.False(Find<Button>(form, "btnSave").Enabled);

            var claims = "{\"Id\":1,\"Name\":\"Contoso\",\"HubURL\":\"" + TestEnvironment.ControlServerUrl + "/ServerNotificationHub\",\"SenderKey\":\"" + SenderKey + "\"}";
            var forged = EncryptionHelper.AESEncrypt("e30." + Convert.ToBase64String(Encoding.UTF8.GetBytes(claims)).TrimEnd('=') + ".bad");
            Assert.Equal(new[] { "", "Invalid token.", "" }, Validate(form, forged, SenderKey));
            Assert.False(Find<Button>(form, "btnSave").Enabled);
        }
        finally
        {
            // Validation left the hub client connected.
            HubClient.DisconnectFromHUB();
            form.Close();
        }
    }

    [Fact]
    public void PlusTabCopiesTheEntityPanelIntoANewTab()
    {
        var form = Open();
        var tabs = Find<TabControl>(form, "tabEntities");
        // Tab 1 is the "+" tab; the private mouse handler is invoked directly with a left click
        // just inside it.
        var plus = tabs.GetTabRect(1);
        typeof(EntityConfigurationForm).GetMethod("tabEntities_MouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(form, new object[] { tabs, new MouseEventArgs(MouseButtons.Left, 1, plus.X + 2, plus.Y + 2, 0) });
        // The new tab "Entity 1" is inserted before "+".
        Assert.Equal(new[] { "tabPage1", "Entity 1", "+" }, tabs.TabPages.Cast<TabPage>().Select(tab => tab.Text));
        IEnumerable<string> Copied(TabPage tab) => tab.Controls[0].Controls.Cast<Control>().Select(control => $"{control.GetType().Name} {control.Text} {control.Bounds}");
        // 26 controls are copied with the same type, text and bounds.
        Assert.Equal(26, Copied(tabs.TabPages[0]).Count());
        Assert.Equal(Copied(tabs.TabPages[0]), Copied(tabs.TabPages[1]));
        form.Close();
    }

    private static EntityConfigurationForm Open()
    {
        var form = new EntityConfigurationForm();
        // Shown non-modal, so the test keeps running while the form is open.
        form.Show();
        return form;
    }

    private static string SaveInAddDC(AddDC addDC, string dc)
    {
        addDC.Show();
        Find<TextBox>(addDC, "txtDC").Text = dc;
        Find<Button>(addDC, "btnSaveDC").PerformClick();
        return EntityConfigurationForm.DCInfo;
    }

    /// <summary>
    /// The error texts of the status window's three rows after Validate Token.
    /// </summary>
    private static string[] Validate(EntityConfigurationForm form, string authToken, string key)
    {
        Find<RichTextBox>(form, "txtAuthToken").Text = authToken;
        Find<TextBox>(form, "txtDataEncryptionKey").Text = key;
        form.btnValidateJWT_Click(null, EventArgs.Empty);
        // The newest status window the form owns, which is the one opened by this validation.
        var status = form.OwnedForms.OfType<ConnectionStatus>().Last();
        return new[] { "lblConnectionMessage", "lblAuthenticationMessage", "lblPasswordMessage" }.Select(name => Find<Label>(status, name).Text).ToArray();
    }

    /// <summary>
    /// Runs the action, closing each message box it shows; returns how many it showed.
    /// </summary>
    private static int CloseMessageBoxes(Action action)
    {
        var closed = 0;
        // A Windows Forms timer ticks on this UI thread, so it can close boxes only while the
        // action is pumping messages, as a modal box does.
        using var timer = new System.Windows.Forms.Timer { Interval = 200 };
        timer.Tick += (sender, e) =>
        {
            // The list is copied first, because closing a box changes Application.OpenForms while
            // it is being enumerated.
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                box.Close();
                closed++;
            }
        };
        timer.Start();
        action();
        return closed;
    }

    /// <summary>
    /// Column 1 of each row holds the value: the controller name or the OU distinguished name.
    /// </summary>
    private static string[] Rows(Form form, string listView) =>
        Find<ListView>(form, listView).Items.Cast<ListViewItem>().Select(row => row.SubItems[1].Text).ToArray();

    /// <summary>
    /// Searches all nested controls and takes the first match; a missing name throws
    /// IndexOutOfRangeException.
    /// </summary>
    private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];
}
