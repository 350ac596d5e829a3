/*
 * Swaps a tree node's metadata value for the text of the link-study panel box while the node's
 * study still needs linking, and restores the original once it no longer does. LoadParameters must
 * run first, because PerformStrategy reads both parameter maps. The first PerformStrategy call
 * finds the hosting form and hooks the tree's BeforeSelect, the form's context change and the
 * form's close. Each BeforeSelect asks isLinkStudyRequired, which compares the root node's value
 * with procedure codes gathered from the PPSDETAIL and SPSDETAIL datasets. The link button opens
 * the link dialog, and when the dialog closes the tree node is reselected so the check runs again.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.IsraelMammoStrategy
{

    /// <summary>
    /// Names the three controls this strategy takes from the parameter map, with the control type
    /// each one is used as.
    /// </summary>
    [RequiredParameterAttribute("TREE", typeof(MetadataTreeView))]
    [RequiredParameterAttribute("LINK_STUDY_PANEL_ID", typeof(TextBox))]
    [RequiredParameterAttribute("LINK_BUTTON", typeof(Button))]
    class ShowLinkStudyPanel : IStrategy
    {
        private Dictionary<string, Control> mParametersByParamName = null;
        private Dictionary<Control, string> mParametersByControl = null;
        private DataWindow mDW = null;
        private MetadataTreeView MDTreeView = null;
        private Form mParentForm = null;
        /// <summary>
        /// Holds the original values of nodes whose metadata now holds the panel id, keyed by node.
        /// Null also means the events are not hooked, so PerformStrategy wires them on its next
        /// call.
        /// </summary>
        private Dictionary<TreeNode, string> mNodeMetadataValue = null;
        public ShowLinkStudyPanel()
        {
        }
        public static string Identifier = "ShowLinkStudyPanel";

        #region IStrategy Members

        public void PerformStrategy(DataWindow dw, Control sender)
        {
            Logger.Log(124145, "ShowLinkStudyPanel");
            if (mNodeMetadataValue == null)
            {
                mNodeMetadataValue = new Dictionary<TreeNode, string>();
                // Without a hosting form no events are hooked, and mNodeMetadataValue is reset
                // to null so a later call retries the wiring.
                mParentForm = FindParent(dw);
                if (mParentForm != null)
                {
                    mDW = dw;
                    MDTreeView = mParametersByParamName["TREE"] as MetadataTreeView;
                    EventHelper.RegisterEvent(MDTreeView, "BeforeSelect", new TreeViewCancelEventHandler(Tree_BeforeSelect));
                    EventHelper.RegisterEvent(mParentForm as ContextAwareForm, "OnContextChanged", new ContextChanged(Tree_ContextChanged));
                    EventHelper.RegisterEvent(mParentForm, "FormClosed", new FormClosedEventHandler(ParentForm_FormClosed));
                }
                else
                {
                    Logger.Log(124147, "ShowLinkStudyPanel - mParentForm is null");
                    mNodeMetadataValue = null;
                    return;
                }
            }

            // The sender must be one of the loaded parameter controls; the indexer throws
            // KeyNotFoundException for any other control.
            if (mParametersByControl[sender] == "LINK_BUTTON")
            {
                ShowLinkDialog();
            }

            Logger.Log(124146, "ShowLinkStudyPanel");
        }

        private void Tree_ContextChanged(RISContext aContext)
        {
            DataWindow parentDW = ControlHelper.FindParentDataWindow(this.MDTreeView);
            parentDW.ExpandAllCollapsibleControls();
            if (MDTreeView.SelectedNode != null)
            {
                // Raising BeforeSelect for the current node runs the swap or restore again against
                // the new context's data, before the data window gets the tree's lost-focus call.
                MDTreeView.RaiseBeforeSelect(new TreeViewCancelEventArgs(MDTreeView.SelectedNode, false, TreeViewAction.ByMouse));
                mDW.ctr_LostFocus(MDTreeView, null);
            }
            MDTreeView.CollapseAll();
            // The tree must hold at least one node; Nodes[0] throws on an empty tree.
            MDTreeView.SelectedNode = MDTreeView.Nodes[0];

        }

        private void ShowLinkDialog()
        {
            LinkController ctrlLink = LinkController.getInstance();
            // The handler is hooked before the dialog opens so that closing the dialog triggers a
            // reselect; the handler removes itself on close.
            EventHelper.RegisterEvent(ctrlLink, "FormClosed", new FormClosedEventHandler(ctrlLink_FormClosed));
            ctrlLink.OpenLinkForm(false);
        }

        private void ctrlLink_FormClosed(object sender, FormClosedEventArgs e)
        {
            EventHelper.UnRegisterEvent(sender, "FormClosed", new FormClosedEventHandler(ctrlLink_FormClosed));
            TreeNode selectedNode = MDTreeView.SelectedNode;
            // Moving the selection to the root and back fires BeforeSelect again, so the node's
            // value is rechecked after linking.
            MDTreeView.SelectedNode = MDTreeView.Nodes[0];
            MDTreeView.SelectedNode = selectedNode;
        }

        private void Tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (isLinkStudyRequired(e.Node))
            {
                //save
                if (!mNodeMetadataValue.ContainsKey(e.Node))
                {
                    mNodeMetadataValue.Add(e.Node, MDTreeView.getNodeMetadata(e.Node).Value);
                    MDTreeView.getNodeMetadata(e.Node).Value = mParametersByParamName["LINK_STUDY_PANEL_ID"].Text;
                }
            }
            else
            {
                // A value equal to the panel id marks a node that was swapped earlier, so its
                // saved original is put back and its entry is dropped.
                if (MDTreeView.getNodeMetadata(e.Node).Value == mParametersByParamName["LINK_STUDY_PANEL_ID"].Text)
                {
                    //restore        
                    MDTreeView.getNodeMetadata(e.Node).Value = mNodeMetadataValue[e.Node];
                    mNodeMetadataValue.Remove(e.Node);
                }
            }
        }

        private bool isLinkStudyRequired(TreeNode node)
        {
            TreeNode studyNode = getStudyNode(node);

            if (studyNode == null)
            {
                return false;
            }

            string fieldValue = string.Empty;

            // Uses the saved original if the root was swapped, because its current value would be
            // the panel id text.
            if (mNodeMetadataValue.ContainsKey(studyNode))
            {
                fieldValue = mNodeMetadataValue[studyNode];
            }
            else
            {
                fieldValue = MDTreeView.getNodeMetadata(studyNode).Value;
            }

            // if scheduled procedures did not chosen do not need to check if study completed
            if (string.IsNullOrEmpty(fieldValue))
            {
                return false;
            }

            PPSDetail ppsDetail = mDW.mHashDataSets["PPSDETAIL"] as PPSDetail;
            SPSDetail spsDetail =  mDW.mHashDataSets["SPSDETAIL"] as SPSDetail;

            // If either dataset is missing there are no codes to compare against, so no swap is
            // made.
            if ((ppsDetail == null) || (spsDetail == null))
            {
                Logger.Log(124147, "ShowLinkStudyPanel - spsDetail or ppsDetail are null");
                return false;
            }
            List<decimal> spsCodes = getSPSCodes(spsDetail, ppsDetail);

            // Example: with codes 12 and 45 and a value of "12,45", code 12 matches and the method
            // returns false. With only code 7 and the same value, nothing matches and it returns
            // true.
            foreach (decimal code in spsCodes)
            {
                // Whole-number match: code 12 does not match a value of "123".
                if (Regex.IsMatch(fieldValue, @"(?<!\d)" + Regex.Escape(code.ToString()) + @"(?!\d)"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Collects one code per PPS row: the row's own PPS_CODE_KEY when it is set, otherwise the
        /// SPS_CODE_KEY of the first SPS linked through SPS_X_PPS. A row with no link adds nothing.
        /// </summary>
        private List<decimal> getSPSCodes(SPSDetail spsDetail, PPSDetail ppsDetail)
        {
            List<decimal> ret = new List<decimal>();
            for (int i = 0; i < ppsDetail.PPS.Rows.Count; i++)
            {
                if (!ppsDetail.PPS[i].IsPPS_CODE_KEYNull())
                {
                    ret.Add(ppsDetail.PPS[i].PPS_CODE_KEY);
                }
                else
                {
                    // DataTable.Select runs with a filter expression built from the key, and only
                    // the first matching row is used.
                    SPSDetail.SPS_X_PPSRow[] sps_X_PPSRow = (SPSDetail.SPS_X_PPSRow[])spsDetail.SPS_X_PPS.Select("PPS_KEY = " + ppsDetail.PPS[i].PPS_KEY);
                    if (sps_X_PPSRow.Length > 0)
                    {
                        SPSDetail.SPSRow[] sPSRow = (SPSDetail.SPSRow[])spsDetail.SPS.Select("SPS_ID = " + sps_X_PPSRow[0].SPS_ID);
                        if (sPSRow.Length > 0)
                        {
                            ret.Add(sPSRow[0].SPS_CODE_KEY);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Climbs to the tree's root, which serves as the study node, so a grandchild and its
        /// parent both give the same root. A root with no children is not a study and gives null.
        /// </summary>
        private TreeNode getStudyNode(TreeNode node)
        {
            if ((node.Parent == null) && (node.Nodes.Count == 0))
            {
                return null;
            }
            if (node.Parent == null)
            {
                return node;
            }
            else
            {
                return getStudyNode(node.Parent);
            }
        }

        /// <summary>
        /// Walks the Parent chain upward and returns the first Form it finds, or null when the
        /// chain ends without one.
        /// </summary>
        private Form FindParent(Control aCtr)
        {
            if (aCtr == null)
                return null;

            if (aCtr is Form)
                return aCtr as Form;

            return (FindParent(aCtr.Parent));
        }

        private void ParentForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            EventHelper.UnRegisterEvent(MDTreeView, "BeforeSelect", new TreeViewCancelEventHandler(Tree_BeforeSelect));
            EventHelper.UnRegisterEvent(mParentForm, "FormClosed", new FormClosedEventHandler(ParentForm_FormClosed));
            // Setting the map to null makes the next PerformStrategy call hook the events again
            // for a new form.
            mNodeMetadataValue.Clear();
            mNodeMetadataValue = null;
        }
        #endregion

        #region IProvider Members
        /// <summary>
        /// Builds the reverse map from control to parameter name. If two names share one control,
        /// Add throws ArgumentException.
        /// </summary>
        public void LoadParameters(Dictionary<string, Control> parameters)
        {
            mParametersByParamName = parameters;
            mParametersByControl = new Dictionary<Control, string>();
            foreach (string paramName in mParametersByParamName.Keys)
            {
                mParametersByControl.Add(mParametersByParamName[paramName], paramName);
            }
        }

        #endregion
    }
}
