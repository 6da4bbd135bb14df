/*
 * Binds to an LDAP directory and lets the user pick an organizational unit from a tree. The
 * constructor binds with the server and credentials in the values array and lists the OU children
 * of the root. Deeper levels load as nodes are selected. Selecting a node fills SelectedOUDN and
 * SelectedOUName, and the button closes the form with DialogResult.OK so the caller can read them.
 * If the first listing fails, the form sets err and errMsg and closes itself, so callers should
 * check err.
 */
using CyveVel.Services.SI.ConfigUtility.Helpers;
using System;
using System.DirectoryServices;
using System.Windows.Forms;

namespace CyveVel.Publisher.ConfigUtility.Forms
{
    public partial class OUTreeList : Form
    {
        /// <summary>
        /// The root entry. Its node's Tag holds it, and each OU node's Tag holds that OU's own
        /// DirectoryEntry, which AfterSelect casts back.
        /// </summary>
        private DirectoryEntry Base;
        private string[] connectionValues;
        /// <summary>
        /// Public results read by the caller: err and errMsg after construction, and the selection
        /// fields after the dialog closes.
        /// </summary>
        public bool err;
        public string errMsg;
        public string SelectedOUDN;
        public string SelectedOUName;

        /// <summary>
        /// values is read by position: 0 is the server, 1 the user name, 2 the password and 3 a
        /// boolean string. Any nonzero iSSL selects SSL.
        /// </summary>
        public OUTreeList(string[] values, int iSSL = 0)
        {
            InitializeComponent();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            UtilityHelper.SetFormTheme(mainPanel);
            Connect(values, iSSL);
        }

        private void Connect(string[] values, int iSSL)
        {
            connectionValues = values;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            string SvrName = GetValue(connectionValues, 0);
            bool auth = System.Convert.ToBoolean(GetValue(connectionValues, 3));

            /* Determine secure connection vs. normal */
            AuthenticationTypes atype = System.Convert.ToBoolean(iSSL) ? AuthenticationTypes.Secure | AuthenticationTypes.SecureSocketsLayer : AuthenticationTypes.Secure | AuthenticationTypes.Signing | AuthenticationTypes.Sealing;
            if (System.Convert.ToBoolean(iSSL))
            {
                SvrName += ":636";
            }

            /* Bind to the OU to use as our base */
            Base = new DirectoryEntry("LDAP://" + SvrName, GetValue(connectionValues, 1), GetValue(connectionValues, 2), atype);
            
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            
            if (Base != null)
            {
                //Clear any existing tree view nodes
                treeView.Nodes.Clear();

                //Begin updating the view
                treeView.BeginUpdate();
                // DirectoryEntry binds lazily, so bind and credential errors surface here when
                // Name or Children is first read. The inner finally still expands the root and
                // ends the update before the catch closes the form.
                try
                {
                    //Add all the child nodes to the base
                    TreeNode NewTN = treeView.Nodes.Add(Base.Name);
                    NewTN.Tag = Base;

                    try
                    {
                        foreach (DirectoryEntry de in Base.Children)
                        {
                            // Only OU entries are listed; entries named any other way, such as CN=
                            // containers, are skipped.
                            if (de.Name.Contains("OU="))
                            {
                                TreeNode tn = NewTN.Nodes.Add(de.Name);
                                tn.Tag = de;
                            }
                        }
                    }
                    finally
                    {
                        NewTN.Expand();
                        //Finish updating the view
                        treeView.EndUpdate();
                    }
                }
                catch (Exception e)
                {
                    err = true;
                    errMsg = e.Message;
                    Close();
                }
            }
        }

        /// <summary>
        /// Any failure, such as an index past the end or a null array, yields an empty string.
        /// </summary>
        private string GetValue(string[] arr, int index)
        {
            string val = string.Empty;

            try
            {
                val = arr[index];
            }
            catch
            {
            }

            return val;
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            // Children load on demand. A node with no OU children is queried again on every
            // selection; an OU whose children are loaded is selected all the same. Reselecting
            // the root, whose path holds no DN, clears SelectedOUDN.
            if (e.Node.Nodes.Count == 0 || e.Node.Parent != null)
            {
                DirectoryEntry de = (DirectoryEntry)e.Node.Tag;

                if (de != null)
                {
                    // An OU that can't be read or listed (no rights, connection lost) is reported
                    // and not chosen.
                    try
                    {
                        SelectedOUDN = de.Path.Substring(de.Path.LastIndexOf('/') + 1);
                        SelectedOUName = de.Name.Substring(de.Name.IndexOf('=') + 1);

                        // Children are queried only for a node that has none yet, so an OU whose
                        // children are loaded is not listed twice.
                        if (e.Node.Nodes.Count == 0 && de.Children != null)
                        {
                            foreach (DirectoryEntry _de in de.Children)
                            {
                                if (_de.Name.Contains("OU="))
                                {
                                    TreeNode tn = e.Node.Nodes.Add(_de.Name);
                                    tn.Tag = _de;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the DN is cleared; SelectedOUName is left as it was.
                        SelectedOUDN = "";
                        MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                SelectedOUDN = "";
            }
            Cursor.Current = Cursors.Default;
        }
        
        /// <summary>
        /// The dialog closes with OK even when nothing valid is selected, so SelectedOUDN may be
        /// empty or null and callers must check it.
        /// </summary>
        private void SelectOU_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
