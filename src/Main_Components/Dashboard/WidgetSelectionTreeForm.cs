/*
 * Lets the user pick one dashboard KPI from a searchable tree, adjust its settings and return it
 * wrapped in a TileWidget. The constructor translates the captions, keeps the caller's master
 * filter lists and fills the tree. Activating a leaf node builds a fresh widget from the node's
 * Tag, seeds its patient class, organization and date filters from those lists, and loads it into
 * the settings control. OK turns that widget and the edited settings into the result; the caller
 * reads TileWidget and WidgetName after the dialog closes with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Dashboard.Factory;
using Velneto.LandeTor.r2Dashboard;
using Velneto.LandeTor.r2Common.Controls.SearchTreeView;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.r2Dashboard.Filters;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    /// <summary>
    /// Dialog for selecting and configuring a dashboard KPI widget.
    /// </summary>
    public partial class WidgetSelectionTreeForm : Form
    {
        /// <summary>
        /// Null until OK succeeds; because a successful InitSelectedWidget is followed at once by
        /// Close, a cancelled dialog leaves this null.
        /// </summary>
        public TileWidget TileWidget
        {
            get
            {
                return mTileWidget;
            }
        }

        /// <summary>
        /// Taken from the settings control at OK time, so it holds the user's edited name rather
        /// than the factory widget's own name.
        /// </summary>
        public string WidgetName
        {
            get
            {
                return mWidgetName;
            }
        }

        private TileWidget mTileWidget = null;

        /// <summary>
        /// Widget built for the active leaf node; null when a non-leaf or untagged node is active,
        /// which also keeps OK disabled.
        /// </summary>
        private IWidget mCurrentWidget = null;
        private List<object> mlsMasterFilterSelectedOrgKeys = new System.Collections.Generic.List<object>();
        private List<object> mMasterFilterSelectedPatientClass = new System.Collections.Generic.List<object>();
        private List<object> mMasterFilterSelectedDate = new System.Collections.Generic.List<object>();
        private string mWidgetName = string.Empty;

        #region Constructors & Form Init

        /// <summary>
        /// Each key of aWidgetsLocationsAndIdentifiers is a dotted tree path and each value is the
        /// identifier handed to WidgetFactory when that leaf is activated.
        /// </summary>
        public WidgetSelectionTreeForm(Dictionary<string, string> aWidgetsLocationsAndIdentifiers,
                                       List<object> lsMasterFilterSelectedOrgKeys,
                                       List<object> MasterFilterSelectedPatientClass,
                                       List<object> MasterFilterSelectedDate)
        {
            InitializeComponent();
            // Returning here leaves the captions untranslated and the tree empty, so the form
            // still opens in the designer.
            if (DesignTime.Check)//Allow having GUI editing at design time
                return;
            this.Text = GUIIntercept.ApplyTranslation(this.Text);
            this.ugbWidgets.Text = GUIIntercept.ApplyTranslation(this.ugbWidgets.Text);
            this.ugbWidgetSettings.Text = GUIIntercept.ApplyTranslation(this.ugbWidgetSettings.Text);
            this.btnCancel.Text = GUIIntercept.ApplyTranslation(this.btnCancel.Text);
            this.btnOK.Text = GUIIntercept.ApplyTranslation(this.btnOK.Text);
            this.utWidgetTree.TreeStyleSetName = "DashboardForm";
            mlsMasterFilterSelectedOrgKeys = lsMasterFilterSelectedOrgKeys;
            mMasterFilterSelectedPatientClass = MasterFilterSelectedPatientClass;
            mMasterFilterSelectedDate = MasterFilterSelectedDate;
            DashboardHelper.PopulateSearchTreeWithNodes(this.utWidgetTree, aWidgetsLocationsAndIdentifiers, true);

            this.utWidgetTree.OnAfterNodeActivated += new UltraSearchTree.AfterNodeActivatedHandler(UtWidgetTree_OnAfterNodeActivated);
        }

        private void UtWidgetTree_OnAfterNodeActivated(object sender, NodeEventArgs e)
        {
            // Only leaves that carry a Tag become widgets; a folder node or a null node falls to
            // the else branch.
            if (e.TreeNode != null && e.TreeNode.Nodes.Count == 0 && e.TreeNode.Tag != null)
            {
                // Instantiate new copy of selected indicator to work on
                IWidget newIndicator = WidgetFactory.getWidget(e.TreeNode.Tag.ToString());

                // Each master filter list is applied only if the new widget declares a filter with
                // that identifier; widgets without one keep their own values.
                var FilterData = newIndicator.FilterData.Find(x => x.Identifier == PatientClassFilter.Identifier);
                if (FilterData != null)
                {
                    FilterData.Values = mMasterFilterSelectedPatientClass;
                }

                FilterData = newIndicator.FilterData.Find(x => x.Identifier == r2Dashboard.Filters.OrganizationStructureFilter.Identifier); //Org Structure
                if (FilterData != null)
                {
                    FilterData.Values = mlsMasterFilterSelectedOrgKeys;
                }

                FilterData = newIndicator.FilterData.Find(x => x.Identifier == "DateFilter"); //Date
                if (FilterData != null)
                {
                    FilterData.Values = mMasterFilterSelectedDate;
                }

                // Set objects
                this.mCurrentWidget = newIndicator;

                // Init sample widget of selected indicator
                this.widgetSettingsControl1.WidgetName = this.mCurrentWidget.WidgetName;
                this.widgetSettingsControl1.IsFilterLocked = false;
                this.widgetSettingsControl1.IsAutoRefresh = true;

                // Enable Accept button
                this.btnOK.Enabled = true;
            }
            else
            {
                this.mCurrentWidget = null;
                this.btnOK.Enabled = false;
            }

            // Runs for both branches, so on a non-leaf node the settings control receives null.
            this.widgetSettingsControl1.InitWithWidgetData(this.mCurrentWidget);
        }

        /// <summary>
        /// Builds the tree itself; the constructor uses DashboardHelper.PopulateSearchTreeWithNodes
        /// instead.
        /// </summary>
        public void PopulateSearchTreeWithNodes(Dictionary<string, string> aWidgetsLocationsAndIdentifiers)
        {
            decimal userPersonKey = UserContext.getInstance().userPersonKey;

            foreach (KeyValuePair<string, string> kvp in aWidgetsLocationsAndIdentifiers)
            {
                // Check user permissions
                if (AuthorizationManager.GetAuthLevel(String.Format("UI.Dashboard.{0}", kvp.Key), userPersonKey) !=
                    AuthorizationLevel.Authorized)
                    continue;

                // Get identifier for terminal node
                string[] treePath = kvp.Key.Split('.');

                // Check if node structure already exist and add missing nodes
                TreeNodesCollection levelCollection = this.utWidgetTree.Nodes;
                UltraTreeNode selectedNode = null;
                string intermediatePath = string.Empty;

                // Node keys are cumulative paths: for "Finance.Revenue.Daily" the loop looks up
                // "Finance", then "Finance.Revenue", then "Finance.Revenue.Daily", so equal labels
                // under different parents stay distinct.
                for (int i = 0; i < treePath.Length; i++)
                {
                    string s = treePath[i];
                    intermediatePath += s;

                    // Existing nodes are reused as they are; a leaf that already exists does not
                    // get its Tag replaced.
                    if (levelCollection.IndexOf(intermediatePath) == -1)
                    {
                        UltraTreeNode newNode = new UltraTreeNode(intermediatePath, s);
                        levelCollection.Add(newNode);

                        if (i == treePath.Length - 1)
                        {
                            // Set object in Node
                            newNode.Tag = kvp.Value;

                            // Parent is checked because a one-segment key adds a top-level node
                            // with no parent; otherwise the folder holding a leaf starts
                            // collapsed.
                            if (newNode.Parent != null) newNode.Parent.Expanded = false;
                        }

                        // Expand nodes
                        else
                        {
                            // New intermediate folders start expanded, though a later leaf
                            // directly beneath them collapses them again.
                            newNode.Expanded = true;
                        }
                    }

                    // Looked up again after a possible Add so that both new and existing nodes are
                    // descended into.
                    selectedNode = levelCollection[levelCollection.IndexOf(intermediatePath)];
                    levelCollection = selectedNode.Nodes;
                    // The separator is appended after the lookup so the next segment builds the
                    // child's full key.
                    intermediatePath += ".";
                }
            }
        }

        private bool InitSelectedWidget()
        {
            if (this.mCurrentWidget != null)
            {
                // If SaveValues returns false, no TileWidget is created and the previous result
                // fields stay untouched.
                if (this.widgetSettingsControl1.SaveValues())
                {
                    // The tile is refreshed first and then receives the lock, auto-refresh and
                    // drill-down settings saved by the control.
                    TileWidget newWidget = new TileWidget(this.mCurrentWidget);
                    newWidget.RefreshWidget();
                    newWidget.SetFilterLock(this.widgetSettingsControl1.IsFilterLocked);
                    newWidget.IsAutoRefreshEnabled = this.widgetSettingsControl1.IsAutoRefresh;
                    newWidget.DrillDownWorklistName = this.widgetSettingsControl1.DrillDownWorklistName.ToString();

                    this.mTileWidget = newWidget;
                    this.mWidgetName = this.widgetSettingsControl1.WidgetName;

                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Events

        private void btnOK_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open with no DialogResult, so the user can correct the
            // settings.
            if (!this.InitSelectedWidget())
                return;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is saved here, so TileWidget stays null for the caller.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion


    }
}
