/*
 * Lets the user check which resources to view, starting with the caller's current ones checked.
 * The constructor stores the existing keys, builds the controls and fills the list right away, so
 * the check state is fixed at construction. LoadResources reads the RESOURCE_ID rows of the shared
 * PersonResource lookup, joins each to its PERSON row for a name, sorts them by display text and
 * adds each one checked if its key was passed in. OK rebuilds ResourceKeyIDs from the checked
 * items and refuses to close with none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// Dialog of the resource availability viewer to choose several resources at once. The
    /// resources already open (their RESOURCE_ID_KEYs) start checked; OK returns all checked
    /// resources as (RESOURCE_ID_KEY, RESOURCE_ID) pairs in ResourceKeyIDs.
    /// </summary>
    public class MultipleResourceSelection : Form
    {
        private List<decimal> mExistingResources;
        private List<KeyValuePair<decimal, string>> mResourceKeyIDs = new List<KeyValuePair<decimal, string>>();

        private Label lblInfo;
        private CheckedListBox clbResources;
        private Button btnOK;
        private Button btnCancel;

        public MultipleResourceSelection(List<decimal> existingResources)
        {
            // A null argument is treated as no existing resources, so the Contains check in
            // LoadResources always has a list.
            mExistingResources = existingResources ?? new List<decimal>();
            InitializeComponent();
            LoadResources();
        }

        /// <summary>The checked resources: RESOURCE_ID_KEY and RESOURCE_ID, in list order.</summary>
        public List<KeyValuePair<decimal, string>> ResourceKeyIDs
        {
            get { return mResourceKeyIDs; }
        }

        /// <summary>
        /// CheckedListBox shows each item's ToString, so Display is the visible text. Key and
        /// ResourceID ride along for OK.
        /// </summary>
        private class ResourceItem
        {
            public decimal Key;
            public string ResourceID;
            public string Display;

            public override string ToString()
            {
                return Display;
            }
        }

        private void LoadResources()
        {
            // When the lookup is missing or of another type, the list stays empty; OK then always
            // refuses, and only Cancel closes.
            PersonResource dsPersonResource = RISDataStore.getInstance().getLookupTable(new PersonResource().DataSetName) as PersonResource;
            if (dsPersonResource == null)
            {
                return;
            }
            List<ResourceItem> items = new List<ResourceItem>();
            foreach (PersonResource.RESOURCE_IDRow row in dsPersonResource.RESOURCE_ID.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                ResourceItem item = new ResourceItem();
                item.Key = row.RESOURCE_ID_KEY;
                item.ResourceID = row.IsRESOURCE_IDNull() ? string.Empty : row.RESOURCE_ID;
                item.Display = item.ResourceID;
                // When no PERSON row matches, the item shows only its resource ID.
                PersonResource.PERSONRow person = dsPersonResource.PERSON.FindByPERSON_KEY(row.PERSON_KEY);
                if (person != null)
                {
                    string last = person.IsLAST_NAMENull() ? string.Empty : person.LAST_NAME;
                    string first = person.IsFIRST_NAMENull() ? string.Empty : person.FIRST_NAME;
                    // For example, ID "R12" with "Smith" and "Ann" shows "R12 - Smith, Ann"; with
                    // no first name it shows "R12 - Smith".
                    item.Display = item.ResourceID + " - " + (last + ", " + first).Trim(',', ' ');
                }
                items.Add(item);
            }
            // The sort ignores case and follows the current culture, so "r12" and "R12" sort
            // together.
            items.Sort(delegate (ResourceItem a, ResourceItem b) { return string.Compare(a.Display, b.Display, StringComparison.CurrentCultureIgnoreCase); });
            foreach (ResourceItem item in items)
            {
                // The second argument is the initial check state: checked when the key is among
                // the existing resources.
                clbResources.Items.Add(item, mExistingResources.Contains(item.Key));
            }
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.clbResources = new CheckedListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.lblInfo.Text = GUIIntercept.ApplyTranslation("Select the resources to view:");
            this.lblInfo.Location = new Point(12, 9);
            this.lblInfo.AutoSize = true;
            this.clbResources.Name = "clbResources";
            this.clbResources.CheckOnClick = true;
            this.clbResources.Location = new Point(12, 30);
            this.clbResources.Size = new Size(330, 260);
            this.clbResources.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Location = new Point(176, 300);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Location = new Point(262, 300);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.clbResources);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(354, 336);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "MultipleResourceSelection";
            this.Text = GUIIntercept.ApplyTranslation("Multiple Resource Selection");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The list is rebuilt from scratch on each click in list order, that is, sorted
            // display order. A refused OK therefore leaves it empty.
            mResourceKeyIDs.Clear();
            foreach (object checkedItem in clbResources.CheckedItems)
            {
                ResourceItem item = (ResourceItem)checkedItem;
                mResourceKeyIDs.Add(new KeyValuePair<decimal, string>(item.Key, item.ResourceID));
            }
            if (mResourceKeyIDs.Count == 0)
            {
                MessageBoxCS.Show("Please select at least one resource.");
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
