/*
 * Collects a name and description for a new personal group and accepts them only when the name is
 * non-empty and not already in the set of existing names. Either constructor fills that set,
 * btnOK_Click checks the typed name against it, and on success the form closes with
 * DialogResult.OK so the caller can read GroupName and GroupDescription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using InstantMessageServices.Models;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Instant_Messaging.Broadcast_message
{
    public partial class AddPersonalGroupForm : Base.RISForm
    {
        public string GroupName
        {
            get
            {
                return txtName.Text;
            }
        }
        public string GroupDescription
        {
            get
            {
                return txtDescription.Text;
            }
        }

        /// <summary>
        /// Names to reject as duplicates; it stays null when the list constructor gets a null or
        /// empty list, and then any non-empty name is accepted.
        /// </summary>
        HashSet<string> groupNames = null;

        public AddPersonalGroupForm(List<PersonalGroup> personalGroupList)
        {
            InitializeComponent();

            if (personalGroupList != null && personalGroupList.Count > 0)
            {
                groupNames = new HashSet<string>(personalGroupList.Select(g => g.Name));
            }
        }

        public AddPersonalGroupForm(HashSet<string> personalGroupNameHasSet)
        {
            InitializeComponent();

            // Keeps the caller's set instance itself, so names the caller adds to it before OK is
            // clicked are also rejected.
            groupNames = personalGroupNameHasSet;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(GroupName))
            {
                MessageBoxCS.Show(this, "You must enter a group name.", "Validate", true);
            }
            else if (groupNames != null && groupNames.Contains(GroupName))
            {
                MessageBoxCS.Show(this, "This group name already exists. Enter a different name.", "Validate", true);
            }
            else
            {
                // Cancel gets its DialogResult.Cancel from the designer, so this branch is the
                // only way the form returns OK.
                DialogResult = DialogResult.OK; 
                Close();
            }
        }
    }
}
