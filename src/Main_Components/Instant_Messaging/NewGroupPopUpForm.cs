/*
 * Dialog that collects a new group name and, optionally, a parent group picked from a list. The
 * parameterless constructor hides the parent picker. The other constructor binds the supplied
 * dictionary to the combo box and preselects the entry whose displayed text matches defaultGroup.
 * Add, or Return in the name box, either shows a translated warning for a blank name or does the
 * following: it copies the name and the combo's displayed text into public fields, sets
 * IsGroupWasAdded, raises OnGroupWasAdded and closes. Callers can subscribe to the event or
 * inspect the flag and fields after the form closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using InstantMessageServices.Common.Enums;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib.LogWriter;


namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging
{
    public partial class NewGroupPopUpForm : RISForm
    {
        public string m_NewGroupName;
        public string m_SubGroupOf;
        /// <summary>
        /// Raised with null EventArgs after m_NewGroupName, m_SubGroupOf and IsGroupWasAdded are
        /// set, so handlers can read them.
        /// </summary>
        public event EventHandler OnGroupWasAdded;
        /// <summary>
        /// Translated once per instance, when field initializers run before either constructor
        /// body.
        /// </summary>
        private string ERROR_FILL_TEXT_MESSAGE = GUIIntercept.ApplyTranslation("Please Fill New Group Name");
        public bool IsGroupWasAdded = false;

        private Dictionary<string, string> m_dicOfGroups = new Dictionary<string, string>();

        public NewGroupPopUpForm()
        {
            InitializeComponent();
            this.Text = GUIIntercept.ApplyTranslation("New Group Addition");
            lblNewGroupName.Text = GUIIntercept.ApplyTranslation("New Group Name:");
            lblSubGroupOf.Text = GUIIntercept.ApplyTranslation("Sub Group Of:");
            btnAdd.Text = GUIIntercept.ApplyTranslation("Add");
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");

            // Without the picker, m_SubGroupOf later receives the text of this hidden, unbound
            // combo box.
            lblSubGroupOf.Visible = false;
            cmboBoxListOfGroups.Visible = false;
        }

        public NewGroupPopUpForm(Dictionary<string, string> dicOfGroups, string defaultGroup)
        {
            InitializeComponent();
            this.Text = GUIIntercept.ApplyTranslation("New Group Addition");
            lblNewGroupName.Text = GUIIntercept.ApplyTranslation("New Group Name:");
            lblSubGroupOf.Text = GUIIntercept.ApplyTranslation("Sub Group Of:");
            btnAdd.Text = GUIIntercept.ApplyTranslation("Add");
            btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");

            BindingSource bindingSource1 = new BindingSource();
            // The BindingSource exposes the dictionary's KeyValuePair entries, which is why the
            // display and value members are named Value and Key.
            bindingSource1.DataSource = dicOfGroups;
            if (dicOfGroups.Count() > 0)
            {
                cmboBoxListOfGroups.DataSource = bindingSource1;
                cmboBoxListOfGroups.DisplayMember = "Value";
                cmboBoxListOfGroups.ValueMember = "Key";
            }
            else
            {
                // An empty dictionary leaves the combo box with no data source and no items.
                cmboBoxListOfGroups.DataSource = null;
                cmboBoxListOfGroups.Items.Clear();
            }

            // The search matches displayed Value strings, not keys; it returns -1 when nothing
            // matches, and setting SelectedIndex to -1 leaves nothing selected.
            int index = cmboBoxListOfGroups.FindStringExact(defaultGroup);
            cmboBoxListOfGroups.SelectedIndex = index;
        }

        private void txtBoxTypeGroupName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                // Return goes through the same validation as the Add button; the null arguments
                // are never read.
                btnAdd_Click(null, null);
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtBoxTypeGroupName.Text))
            {
                // Modal-event registration with RISChatController is suspended only while the
                // warning box is shown, then restored once it is dismissed; the form stays open.
                RISChatController.Instance.UnregisterToThreadModalEvents();
                MessageBoxCS.Show(this, ERROR_FILL_TEXT_MESSAGE, false);
                RISChatController.Instance.RegisterToThreadModalEvents();
            }
            else
            {
                m_NewGroupName = txtBoxTypeGroupName.Text;
                // Text is the displayed Value of the selected entry, not its Key, and is empty
                // when nothing is selected.
                m_SubGroupOf = cmboBoxListOfGroups.Text;
                IsGroupWasAdded = true;
                LogManager.GetCachedLogger(IMLoggers.ChatConsumer.DisplayName()).Debug(String.Format("New group name: {0}, sub group of: {1}",
                    m_NewGroupName, m_SubGroupOf));
                // The event fires before Close, so subscribers run while the form is still open.
                OnGroupWasAdded?.Invoke(this, null);
                Close();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void NewGroupPopUpForm_Load(object sender, EventArgs e)
        {
            this.BackColor = System.Drawing.Color.FromArgb(238, 238, 238);
        }
    }
}
