/*
 * Wraps a drop-down list bound to the ORG_STRUCTURE table of the OrganizationStructure lookup and
 * tracks the ORG_STRUCTURE_KEY of the chosen row. The list is bound once, on the first load
 * outside the designer. A key set before that is stored and shown as soon as the binding exists.
 * mChanging mutes the combo's own selection event while code moves the selection, so only user
 * choices raise SelectedOrgChanged. A handler can cancel a choice to restore the old key.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base
{
    /// <summary>
    /// A drop-down of the organization structure (ORG_STRUCTURE rows of the OrganizationStructure
    /// lookup, shown by their path). SelectedOrgKey is -1 when nothing is chosen.
    /// </summary>
    public class OrgStructureCombobox : UserControl
    {
        public delegate void SelectedOrgChangedEventHandler(object sender, SelectedOrgChangedEventArgs e);

        public event SelectedOrgChangedEventHandler SelectedOrgChanged;

        private readonly ComboBox mCombo = new ComboBox();
        private decimal mSelectedOrgKey = -1;
        /// <summary>
        /// Setting this true before the lookup means a lookup without the table is not tried again,
        /// and the list stays empty.
        /// </summary>
        private bool mLoaded;
        private bool mChanging;

        public OrgStructureCombobox()
        {
            mCombo.Dock = DockStyle.Fill;
            mCombo.DropDownStyle = ComboBoxStyle.DropDownList;
            mCombo.SelectedIndexChanged += Combo_SelectedIndexChanged;
            Controls.Add(mCombo);
            Height = mCombo.PreferredHeight;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            EnsureLoaded();
        }

        private void EnsureLoaded()
        {
            // In the designer the method returns before mLoaded is set, so a later load at run
            // time still binds.
            if (mLoaded || DesignMode)
            {
                return;
            }
            mLoaded = true;
            DataSet orgs = RISDataStore.getInstance().getLookupTable("OrganizationStructure") as DataSet;
            if (orgs == null || !orgs.Tables.Contains("ORG_STRUCTURE"))
            {
                return;
            }
            DataTable table = orgs.Tables["ORG_STRUCTURE"];
            mChanging = true;
            mCombo.DisplayMember = table.Columns.Contains("DISPLAY_PATH_NAME") ? "DISPLAY_PATH_NAME" : "DESCRIPTION";
            mCombo.ValueMember = "ORG_STRUCTURE_KEY";
            // Setting DataSource raises SelectedIndexChanged, which is why mChanging is true here.
            // The view is sorted by whichever column is displayed.
            mCombo.DataSource = new DataView(table, "", mCombo.DisplayMember, DataViewRowState.CurrentRows);
            ShowSelected();
            mChanging = false;
        }

        private void ShowSelected()
        {
            // Clearing first means that a key of -1, or a key with no row, leaves nothing selected
            // rather than the previous row.
            mCombo.SelectedIndex = -1;
            if (mSelectedOrgKey >= 0 && mCombo.DataSource != null)
            {
                mCombo.SelectedValue = mSelectedOrgKey;
            }
        }

        public decimal SelectedOrgKey
        {
            get { return mSelectedOrgKey; }
            set
            {
                // The key is stored even before the list is bound; EnsureLoaded shows it later
                // through ShowSelected.
                mSelectedOrgKey = value;
                mChanging = true;
                ShowSelected();
                mChanging = false;
            }
        }

        private void Combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Ignores selections made by code and the cleared state (index -1).
            if (mChanging || mCombo.SelectedIndex < 0)
            {
                return;
            }
            decimal newKey = Convert.ToDecimal(mCombo.SelectedValue);
            if (newKey == mSelectedOrgKey)
            {
                return;
            }
            // The args carry the old key, while SelectedOrgKey already returns the new one inside
            // the handler.
            SelectedOrgChangedEventArgs args = new SelectedOrgChangedEventArgs(mSelectedOrgKey, newKey);
            mSelectedOrgKey = newKey;
            if (SelectedOrgChanged != null)
            {
                SelectedOrgChanged(this, args);
            }
            if (args.Cancel)
            {
                // Going through the property setter moves the combo back under mChanging, so no
                // second event is raised.
                SelectedOrgKey = args.OldOrgKey;
            }
        }
    }
}
