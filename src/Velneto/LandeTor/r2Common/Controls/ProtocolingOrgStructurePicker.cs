/*
 * Builds a tree of the organisation structure from the OrganizationStructure lookup table, with
 * each node's Tag holding its decimal key. Fill preselects the user's default protocoling
 * organisation, or else the current organisation, and SelectedOrgStructureKey unboxes the Tag of
 * the selected node. Closing with OK while the visible check box is checked stores the key as the
 * user's default and saves the preferences. The nested button opens the dialog modally and raises
 * its event only when the dialog returned OK with a positive key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// Picks the organisation whose protocols are offered when protocoling: a tree of the
    /// organisation structure, and (when shown) a check box that makes the choice the user's
    /// default. ProtocolingOrgStructurePickerButton opens it and tells the choice.
    /// </summary>
    public class ProtocolingOrgStructurePicker : Form
    {
        /// <summary>The organisation picked.</summary>
        public class OrgStructureSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// Carries the chosen key to OnOrgStructureSelected handlers.
            /// </summary>
            public OrgStructureSelectedEventArgs(decimal aSelectedOrgStructureKey)
            {
                SelectedOrgStructureKey = aSelectedOrgStructureKey;
            }

            public decimal SelectedOrgStructureKey { get; private set; }
        }

        /// <summary>A small button that opens the picker and raises OnOrgStructureSelected with the choice.</summary>
        public class ProtocolingOrgStructurePickerButton : Button
        {
            public delegate void OrgStructureSelected(object sender, OrgStructureSelectedEventArgs e);

            /// <summary>
            /// Raised only after OK with a key above zero.
            /// </summary>
            public event OrgStructureSelected OnOrgStructureSelected;

            public ProtocolingOrgStructurePickerButton()
            {
                Text = "...";
            }

            /// <summary>Whether the picker offers to make the choice the user's default.</summary>
            public bool SetAsDefaultVisible { get; set; }

            protected override void OnClick(EventArgs e)
            {
                base.OnClick(e);
                // The key is read inside the using block, before the dialog is disposed. The form
                // holding the button becomes the dialog's owner.
                using (ProtocolingOrgStructurePicker picker = new ProtocolingOrgStructurePicker(SetAsDefaultVisible))
                {
                    if (picker.ShowDialog(FindForm()) == DialogResult.OK && picker.SelectedOrgStructureKey > 0)
                    {
                        // Copying the delegate first avoids a null call if the last handler
                        // unsubscribes between the check and the call.
                        OrgStructureSelected handlers = OnOrgStructureSelected;
                        if (handlers != null)
                        {
                            handlers(this, new OrgStructureSelectedEventArgs(picker.SelectedOrgStructureKey));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// HideSelection is off, so the chosen node stays highlighted while focus is on the
        /// buttons.
        /// </summary>
        private readonly TreeView mTree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly CheckBox mSetAsDefault = new CheckBox { AutoSize = true };
        private readonly Button mOk = new Button { DialogResult = DialogResult.OK, AutoSize = true };

        public ProtocolingOrgStructurePicker(bool aSetAsDefaultVisible)
        {
            Text = GUIIntercept.ApplyTranslation("Protocoling Organization");
            Size = new Size(360, 460);
            StartPosition = FormStartPosition.CenterParent;
            // The chained assignment turns all three off.
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            mSetAsDefault.Text = GUIIntercept.ApplyTranslation("Set as default");
            mSetAsDefault.Visible = aSetAsDefaultVisible;
            mOk.Text = GUIIntercept.ApplyTranslation("OK");
            Button cancel = new Button { DialogResult = DialogResult.Cancel, AutoSize = true, Text = GUIIntercept.ApplyTranslation("Cancel") };
            FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            // In right-to-left flow, Cancel sits rightmost, then OK, then the check box.
            bottom.Controls.AddRange(new Control[] { cancel, mOk, mSetAsDefault });
            // The Fill tree is added before the Bottom panel, so the panel takes its strip first
            // and the tree fills the rest.
            Controls.Add(mTree);
            Controls.Add(bottom);
            AcceptButton = mOk;
            CancelButton = cancel;
            // OK is enabled only while a node is selected.
            mTree.AfterSelect += (s, e) => mOk.Enabled = e.Node != null;
            // A double-click closes the dialog with OK; the button's key check still filters out a
            // zero key.
            mTree.NodeMouseDoubleClick += (s, e) => { DialogResult = DialogResult.OK; };
            Fill();
        }

        public decimal SelectedOrgStructureKey
        {
            // Tags are boxed decimals set in Fill; zero means nothing is selected, and callers
            // treat it as no choice.
            get { return mTree.SelectedNode == null ? 0 : (decimal)mTree.SelectedNode.Tag; }
        }

        /// <summary>Builds the tree and selects the user's default organisation.</summary>
        private void Fill()
        {
            OrganizationStructure orgs = (OrganizationStructure)RISDataStore.getInstance().getLookupTable("OrganizationStructure");
            // Two passes: first a node for every key, then the links, so a child is attached
            // whether its parent row comes before or after it.
            Dictionary<decimal, TreeNode> nodes = new Dictionary<decimal, TreeNode>();
            foreach (OrganizationStructure.ORG_STRUCTURERow row in orgs.ORG_STRUCTURE.Rows)
            {
                // A row without a description shows its key as its text.
                nodes[row.ORG_STRUCTURE_KEY] = new TreeNode(row.IsDESCRIPTIONNull() ? row.ORG_STRUCTURE_KEY.ToString() : row.DESCRIPTION) { Tag = row.ORG_STRUCTURE_KEY };
            }
            foreach (OrganizationStructure.ORG_STRUCTURERow row in orgs.ORG_STRUCTURE.Rows)
            {
                TreeNode parent;
                // Rows with no parent, a parent equal to themselves, or a parent key that is not
                // in the table become roots.
                if (!row.IsPARENT_ORG_STRUCTURE_KEYNull() && row.PARENT_ORG_STRUCTURE_KEY != row.ORG_STRUCTURE_KEY && nodes.TryGetValue(row.PARENT_ORG_STRUCTURE_KEY, out parent))
                {
                    parent.Nodes.Add(nodes[row.ORG_STRUCTURE_KEY]);
                }
                else
                {
                    mTree.Nodes.Add(nodes[row.ORG_STRUCTURE_KEY]);
                }
            }
            TreeNode current;
            // A positive stored default wins; otherwise the user's current organisation is used.
            // For example, a default of 0 and a current organisation of 12 select node 12 when it
            // exists.
            decimal preferred = UserPreferenceContainer.getInstance().DefaultProtocolingOrgStructureKey;
            if (nodes.TryGetValue(preferred > 0 ? preferred : UserContext.getInstance().CurrentOrganization, out current))
            {
                mTree.SelectedNode = current;
                current.EnsureVisible();
            }
            // If neither key matches a node, OK stays disabled until the user picks one.
            mOk.Enabled = mTree.SelectedNode != null;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Only an OK close with the check box shown and ticked and a real key changes the
            // preference; Cancel leaves it untouched.
            if (DialogResult == DialogResult.OK && mSetAsDefault.Visible && mSetAsDefault.Checked && SelectedOrgStructureKey > 0)
            {
                UserPreferenceContainer.getInstance().DefaultProtocolingOrgStructureKey = SelectedOrgStructureKey;
                UserPreferenceContainer.getInstance().saveUserPreferences();
            }
            base.OnFormClosed(e);
        }
    }
}
