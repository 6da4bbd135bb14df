using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CyveVel.Publisher.ConfigUtility.Forms;

public partial class EntityConfigurationForm : Form
{
    #region Constructor
    public EntityConfigurationForm()
    {
        InitializeComponent();
    }

    private const int TCM_SETMINTABWIDTH = 0x1300 + 49; // Define the constant value

    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp); // Declare SendMessage function
    #endregion Constructor

    #region Events
    private void tabControl1_HandleCreated(object sender, EventArgs e)
    {
        // Sets the minimum tab width to 16 pixels.
        SendMessage(this.tabEntities.Handle, TCM_SETMINTABWIDTH, IntPtr.Zero, (IntPtr)16); // Send message to set tab width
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
            var firstTabPannel = tabEntities.TabPages[lastIndex - 1].Controls[0];
            // With tabs [tabPage1, +], lastIndex is 1, giving "Entity 1".
            var tabPage = new System.Windows.Forms.TabPage("Entity " + lastIndex);
            var panel = firstTabPannel;

            // Copy each control of the previous entity's panel
            foreach (Control item in firstTabPannel.Controls)
            {
                try
                {
                    // Needs a parameterless constructor; any exception while creating or copying
                    // leaves that control out.
                    var control = (Control)Activator.CreateInstance(item.GetType());
                    foreach (PropertyDescriptor prop in TypeDescriptor.GetProperties(item))
                    {
                        object value = prop.GetValue(item);
                        prop.SetValue(control, value);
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

    #endregion
}
