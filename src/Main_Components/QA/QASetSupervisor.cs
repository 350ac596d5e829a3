/*
 * Lets the user pick one RIS user as supervisor from a sorted, filterable list and returns that
 * user's person key. The constructor reads the application users lookup once into mUsers. Every
 * filter change rebuilds the list box from that list, and OK is only enabled while an item is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.QA
{
    /// <summary>
    /// Dialog that picks the supervisor (a RIS user) to register on the selected QA audits.
    /// </summary>
    public class QASetSupervisor : Form
    {
        private TextBox txtFilter;
        private ListBox lstUsers;
        private Button btnOK;
        private Button btnCancel;
        private List<KeyValuePair<decimal, string>> mUsers = new List<KeyValuePair<decimal, string>>();

        public QASetSupervisor()
        {
            InitializeComponent();
            ApplicationUser users = (ApplicationUser)RISDataStore.getInstance().getLookupTable(new ApplicationUser().DataSetName);
            foreach (ApplicationUser.PERSONRow person in users.PERSON)
            {
                mUsers.Add(new KeyValuePair<decimal, string>(person.PERSON_KEY, person.LAST_NAME + ", " + person.FIRST_NAME));
            }
            // Sorted by the displayed "Last, First" text, so the list is alphabetical by last
            // name.
            mUsers = mUsers.OrderBy(u => u.Value).ToList();
            FillList();
        }

        /// <summary>
        /// The person key of the chosen supervisor; -1 when none was chosen.
        /// </summary>
        public decimal SupervisorPersonKey
        {
            get
            {
                // Items are the key/name pairs themselves, shown through DisplayMember "Value", so
                // the key comes straight from the selected item.
                return lstUsers.SelectedItem == null ? -1 : ((KeyValuePair<decimal, string>)lstUsers.SelectedItem).Key;
            }
        }

        private void FillList()
        {
            string filter = txtFilter.Text.Trim();
            lstUsers.BeginUpdate();
            // Clearing drops the selection, so every filter change leaves OK disabled until a user
            // is picked again.
            lstUsers.Items.Clear();
            foreach (KeyValuePair<decimal, string> user in mUsers)
            {
                // The filter matches anywhere in the name, ignoring case.
                if (filter.Length == 0 || user.Value.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                {
                    lstUsers.Items.Add(user);
                }
            }
            lstUsers.EndUpdate();
            btnOK.Enabled = lstUsers.SelectedItem != null;
        }

        private void InitializeComponent()
        {
            Label lblFilter = new Label { Text = GUIIntercept.ApplyTranslation("Supervisor"), Location = new Point(12, 15), AutoSize = true };
            txtFilter = new TextBox { Location = new Point(90, 12), Width = 230, Name = "txtFilter" };
            lstUsers = new ListBox { Location = new Point(12, 42), Size = new Size(308, 200), DisplayMember = "Value", Name = "lstUsers" };
            btnOK = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, Location = new Point(164, 252), Enabled = false };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(245, 252) };
            txtFilter.TextChanged += delegate { FillList(); };
            lstUsers.SelectedIndexChanged += delegate { btnOK.Enabled = lstUsers.SelectedItem != null; };
            lstUsers.DoubleClick += delegate { if (lstUsers.SelectedItem != null) { DialogResult = DialogResult.OK; } };

            Text = GUIIntercept.ApplyTranslation("Set Supervisor");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(332, 287);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblFilter, txtFilter, lstUsers, btnOK, btnCancel });
        }
    }
}
