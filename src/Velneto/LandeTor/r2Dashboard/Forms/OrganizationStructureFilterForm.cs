/*
 * Shows the organizations below the given roots as a check-box tree and reports which ones are
 * checked. The constructor builds the dialog and calls Fill once. Fill reads the
 * OrganizationStructure lookup and starts a walk at each root row. Add walks down by
 * PARENT_ORG_STRUCTURE_KEY and puts every organization it reaches both into the tree and into
 * mShown, so mShown lists exactly the organizations that have nodes. Every key goes through
 * DashboardFilterSource.NormalizeKey, so tree node keys, mShown keys and the keys passed to
 * CheckOrgKeysInTree compare in one form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls.SearchTreeView;
using Velneto.LandeTor.r2Dashboard.Filters;

namespace Velneto.LandeTor.r2Dashboard.Forms
{
    /// <summary>
    /// Picks organizations in the organization structure below the given roots: a tree with a
    /// check box per organization (checking one checks its sub organizations) and a search box.
    /// </summary>
    public class OrganizationStructureFilterForm : Form
    {
        private readonly UltraSearchTree mTree = new UltraSearchTree { Dock = DockStyle.Fill, CheckRecursively = true, SearchBoxVisible = true };
        /// <summary>
        /// Has no columns until Fill adds them. Add then appends its rows parent before children,
        /// in the order the tree is built.
        /// </summary>
        private readonly DataTable mShown = new DataTable("ORG_STRUCTURE");

        /// <param name="aRootOrgKeys">The organizations whose structure is shown.</param>
        /// <param name="aReadOnly">Only show the selection.</param>
        public OrganizationStructureFilterForm(List<string> aRootOrgKeys, bool aReadOnly)
        {
            Text = GUIIntercept.ApplyTranslation("Organization Structure");
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 480);
            mTree.NodeStyle = NodeStyle.CheckBox;
            mTree.Enabled = !aReadOnly;
            Button wOk = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK };
            Button wCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel };
            // With right-to-left flow the first control added sits at the right edge, so Cancel
            // ends up rightmost with OK to its left.
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            wButtons.Controls.Add(wCancel);
            wButtons.Controls.Add(wOk);
            Controls.Add(mTree);
            Controls.Add(wButtons);
            AcceptButton = wOk;
            CancelButton = wCancel;
            // A null root list is treated as empty: the tree stays empty, but the table still gets
            // its columns.
            Fill(aRootOrgKeys ?? new List<string>());
        }

        private void Fill(List<string> aRootOrgKeys)
        {
            // The columns are added before the lookup check, so GetStoredDataTable always returns
            // the three columns, even when no rows follow. The own key is text, while the parent
            // key is stored as decimal.
            mShown.Columns.Add("ORG_STRUCTURE_KEY", typeof(string));
            mShown.Columns.Add("DESCRIPTION", typeof(string));
            mShown.Columns.Add("PARENT_ORG_STRUCTURE_KEY", typeof(decimal));
            DataSet wLookup = RISDataStore.getInstance().getLookupTable("OrganizationStructure");
            // When the lookup or its table is missing, the tree is left empty and no error is
            // raised.
            if (wLookup == null || !wLookup.Tables.Contains("ORG_STRUCTURE"))
            {
                return;
            }
            // Deleted rows are skipped because reading their fields throws. Rows with no key can
            // be neither a root nor a child.
            List<DataRow> wOrgs = wLookup.Tables["ORG_STRUCTURE"].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("ORG_STRUCTURE_KEY")).ToList();
            HashSet<string> wRoots = new HashSet<string>(aRootOrgKeys.Select(DashboardFilterSource.NormalizeKey));
            // Roots are taken in the lookup's row order, not in the order of aRootOrgKeys, and a
            // key listed twice there still yields one root.
            foreach (DataRow wRoot in wOrgs.Where(r => wRoots.Contains(DashboardFilterSource.NormalizeKey(r["ORG_STRUCTURE_KEY"]))))
            {
                // Each root gets its own visited set. An organization reachable from two roots
                // therefore appears under both, and again in mShown.
                Add(wRoot, mTree.Nodes, wOrgs, new HashSet<string>());
            }
        }

        private void Add(DataRow aOrg, TreeNodesCollection aLevel, List<DataRow> aAll, HashSet<string> aDone)
        {
            string wKey = DashboardFilterSource.NormalizeKey(aOrg["ORG_STRUCTURE_KEY"]);
            // HashSet.Add returns false for a key already reached in this root's walk. This stops
            // a cycle or a repeated row from recursing without end.
            if (!aDone.Add(wKey))
            {
                return;
            }
            string wDescription = Convert.ToString(aOrg["DESCRIPTION"]);
            mShown.Rows.Add(wKey, wDescription, aOrg["PARENT_ORG_STRUCTURE_KEY"]);
            UltraTreeNode wNode = aLevel.Add(wKey, wDescription);
            wNode.Expanded = true;
            // Each level scans the whole list for rows whose normalized parent key equals this
            // key; rows with a null parent are never children.
            foreach (DataRow wChild in aAll.Where(r => !r.IsNull("PARENT_ORG_STRUCTURE_KEY") && DashboardFilterSource.NormalizeKey(r["PARENT_ORG_STRUCTURE_KEY"]) == wKey))
            {
                Add(wChild, wNode.Nodes, aAll, aDone);
            }
        }

        public void CheckAllTreeNodes()
        {
            // The cast to string holds because Fill types the key column as string. The keys
            // passed in are those of every row in mShown.
            mTree.SelectedNodesKeys = mShown.Rows.Cast<DataRow>().Select(r => (string)r["ORG_STRUCTURE_KEY"]).ToList();
        }

        public void CheckOrgKeysInTree(List<string> aOrgKeys)
        {
            // Replaces the whole selection; null clears it.
            mTree.SelectedNodesKeys = (aOrgKeys ?? new List<string>()).Select(DashboardFilterSource.NormalizeKey).ToList();
        }

        /// <summary>
        /// The keys (as text) of the checked organizations.
        /// </summary>
        public List<object> GetAllCheckedOrgKeys()
        {
            return mTree.SelectedNodesKeys.Cast<object>().ToList();
        }

        /// <summary>
        /// The shown organizations: ORG_STRUCTURE_KEY (as text), DESCRIPTION, PARENT_ORG_STRUCTURE_KEY.
        /// </summary>
        public DataTable GetStoredDataTable()
        {
            // Returns the form's own table instance, so changes made by the caller show up in the
            // form's data.
            return mShown;
        }
    }
}
