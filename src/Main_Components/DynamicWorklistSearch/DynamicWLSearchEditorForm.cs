/*
 * Manages the editor for dynamic worklist searches: two trees list personal and group worklists,
 * and a definition panel plus a tabbed query control hold the fields of the selected search. The
 * constructor fetches the shared organization, dynamic worklist configuration and specification
 * lookup tables from the datastore, records the current user, builds a per-type reset table and
 * moves the definition controls into the upper split panel. On load, the query control is loaded,
 * the image list is filled, and the trees and combo boxes are populated before button states are
 * set from how many nodes each tree holds. reloadForm rebuilds both trees around a supplied
 * organization root and applies the same selection rules. disableSearchDefGroupBox and
 * enableSearchDefGroupBox switch the definition area between read-only and editable, and the SQL
 * and explain-plan buttons are enabled only in the read-only state.
 */
#region Namespace
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using log4net;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Properties;
using r2DynamicSearch;
using r2DynamicSearch.Filters;
#endregion
namespace Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch
{
    public partial class DynamicWLSearchEditorForm : Velneto.LandeTor.UI.Main_Components.Base.RISForm
    {
        #region Variables Fields
        /// <summary>
        /// Captions are translated once, when the field initializers run just before the
        /// constructor body, so each form instance keeps the text of the language active at
        /// creation.
        /// </summary>
        private string CANCEL_EDIT_BTN_TEXT = GUIIntercept.ApplyTranslation("Cancel Edit");
        private string CANCEL_NEW_BTN_TEXT = GUIIntercept.ApplyTranslation("Cancel New");
        private string NEW_BTN_TEXT = GUIIntercept.ApplyTranslation("New");
        private string EDIT_BTN_TEXT = GUIIntercept.ApplyTranslation("Edit");
        private string SHARED_LABEL = GUIIntercept.ApplyTranslation("Share...");
        private string NONE_OPTION = GUIIntercept.ApplyTranslation("(none)");
        private string OPEN_BTN_TEXT = GUIIntercept.ApplyTranslation("Open");
        private string NEW_CATEGORY_CLICKED = GUIIntercept.ApplyTranslation("Please enter a new category here");
        private string WARNING = "Warning"; // No need to translate, because it's a warning type text for message box.

        /// <summary>
        /// These empty instances exist only so the constructor can read each DataSetName and ask
        /// the datastore for the matching lookup table; the constructor then replaces each field
        /// with the datastore's instance.
        /// </summary>
        private OrganizationStructure dsOrgStructure = new OrganizationStructure();
        private DynamicWLConfig dsDynamicWLConfig = new DynamicWLConfig();
        private DynamicWLSpec dsDynamicWLSpec = new DynamicWLSpec();
        private Dictionary<string, string> dicPersonalCategories = new Dictionary<string, string>();
        private Dictionary<string, string> dicGroupCategories = new Dictionary<string, string>();
        /// <summary>
        /// form_Load and reloadForm auto-select a tree's top node only while this is still null.
        /// </summary>
        TreeNodeCS mRecentSelectedNode = null;

        /// <summary>
        /// Person key of the logged-in user, copied from the user context in the constructor.
        /// </summary>
        private decimal mCurrentUser;
        private bool mIsNewWL = false;
        private bool mIsEdited = false;
        private bool mIsFieldsValid = true;
        private bool mDynsmicWLDefinitionsChanged = false;
        private bool mFormClosing = false;
        private bool isBeforeSelectInProgress = false;
        private const string ORG_TAB = "ORG_STRUCTURE";
        private const string CATEGORY_TAB = "CATEGORY";
        private const string WORKLIST_TAB = "TAB_WL";
        /// <summary>
        /// Filled in the constructor; each entry resets one control type to an empty state, and the
        /// container entries pass their child collections back to clearControls.
        /// </summary>
        private Dictionary<Type, Action<Control>> controlDefaults;
        private Font treeFont = new Font("MS Sans Serif", 9, FontStyle.Regular);

        #region Personalization
        /// <summary>
        /// Standard Win32 values: -16 is the GetWindowLong index for a window's style, and 0x200000
        /// is the style bit that is set while a vertical scrollbar is shown, so testing that bit on
        /// the returned style tells whether the bar is visible.
        /// </summary>
        private const int GWL_STYLE = (-16);
        private const int WS_VSCROLL = 0x200000;

        /// <summary>
        /// Reads a 32-bit window attribute of a native handle; CharSet.Auto lets the runtime bind
        /// to the ANSI or Unicode export of user32.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        #endregion

        #region Controls
        private System.ComponentModel.IContainer components = null;
        private SplitContainer screenSplitContainer;
        private SplitContainer SearchesContainer;
        private SplitContainer personalSearchesContainer;
        private TreeView PersonalTreeView;
        private SplitContainer searchDefinitionContainer;
        private SplitContainer groupSearchesContainer;
        private TreeView groupTreeView;
        private Label personalSearchesLabel;
        private Label groupSearchesLabel;
        private SplitContainer splitSearchesAndDefinitions;
        private Label seachDefinitionLabel;
        private FlowLayoutPanel personalSearchButtons;
        private Button newButton_personalSearches;
        private Button editButton_personalSearches;
        private Button openButton_personalSearches;
        private Button deleteButton_personalSearches;
        private Button sharedButton_personalSearches;
        private FlowLayoutPanel flowLayoutPanel1;
        private Button newButton_groupSearches;
        private Button editButton_groupSearches;
        private Button openButton_groupSearches;
        private Button deleteButton_groupSearches;
        private SplitContainer splitSearchDefFromGroupAndPersonal;
        private TreeView trvPersonalSearch;
        private SplitContainer splitDefinitionsAndTabControl;
        private Button btnOrgSectionPicker;
        private ImageList imglistGroupSearches;
        private SplitContainer spliterSaveAndCancle;
        private Button btnClose;
        private Button btnSave;
        private Panel pnlOfButtons;
        private ToolTip toolTip1;
        private DynamicSearchTabControl tabbedControlSearchQuery;
        private Button btnNewCategory;
        private ComboBox comboBoxCategory;
        private Label lblTabDisplayName;
        private Label lblSelectNavBarForResults;
        private TextBox txtBoxTabDisplayName;
        private Label lblSelectWLForResults;
        private CheckBox chkAutomaticWorklistRefresh;
        private Label lblCategory;
        private ComboBox comboBoxSelectWLForResults;
        private GroupBox gbOrganizationInSearchDef;
        private Button btnSelectOrganization;
        private RadioButton radioBtnSelectChoice;
        private RadioButton radioBtnUseMainChoice;
        private ComboBox comboBoxSelectNavigationBar;
        private GroupBox gbWorklistTypeInSearchDef;
        private Button btnSelectGroupWLType;
        private RadioButton radioBtnGroupChoice;
        private RadioButton radioBtnPersonalChoice;
        private CheckBox chkShared;
        private UltraGroupBox ugbSearchDefinition;
        private Label lblShared;
        private Label lblAutomaticWorklistRefresh;
        private Label lblSelect;
        private Label lblUseMain;
        private Label lblGroup;
        private Label lblPersonal;
        private Label lbDescription;
        private TextBox txtBoxDescription;
        private Button btExplainPlan;
        private Button btnSQL;
        private ErrorProvider errorProvider;
        private UltraGroupBox gbGroupSearches;
        private TreeView trvGroupSearch;
        private FlowLayoutPanel pnlGroupSearchButtons;
        private Panel panelBtnOpenGroup;
        private Button btnOpenGroup;
        private Button btnNewGroup;
        private Button btnEditGroup;
        private Button btnDeleteGroup;
        private UltraGroupBox gbPersonalSearches;
        private FlowLayoutPanel pnlPersonalSearchButtons;
        private Panel panelBtnOpenPersonal;
        private Button btnOpenPersonal;
        private Button btnNewPersonal;
        private Button btnEditPersonal;
        private Button btnDeletePersonal;
        private Button btnSharedPersonal;
        #endregion
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor for Dynamic Worklist Search Editor.
        /// </summary>
        public DynamicWLSearchEditorForm()
        {
            // The debug check keeps message building out of the path when debug logging is off.
            if (Logger.IsDebugEnabled) Logger.Debug("DynamicWLSearchEditorForm constructor start.");

            // Must run before anything else in the constructor, because every later line touches
            // controls or fields that the designer code creates.
            InitializeComponent();

            // The lookup table is found by data set name, and the direct cast throws
            // InvalidCastException if the datastore returns a table of another type.
            dsOrgStructure = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(dsOrgStructure.DataSetName);
            dsDynamicWLConfig = (DynamicWLConfig)RISDataStore.getInstance().getLookupTable(dsDynamicWLConfig.DataSetName);
            dsDynamicWLSpec = (DynamicWLSpec)RISDataStore.getInstance().getLookupTable(dsDynamicWLSpec.DataSetName);

            mCurrentUser = UserContext.getInstance().userPersonKey;
            // Editing state starts clean: no new worklist, no edits, fields valid, definitions
            // unchanged, and saving allowed.
            mIsFieldsValid = true;
            mIsNewWL = false;
            mIsEdited = false;
            mDynsmicWLDefinitionsChanged = false;
            btnSave.Enabled = true;

            // Keys are exact control types; for example a TextBox is emptied, a CheckBox or
            // RadioButton is unchecked, a Button is disabled, and a ComboBox only has its
            // displayed text reset while its items stay.
            controlDefaults = new Dictionary<Type, Action<Control>>
            {
                { typeof(TextBox), (c) => ((TextBox)c).Clear() },
                { typeof(TreeView), (c) => ((TreeView)c).Nodes.Clear() },
                { typeof(ListBox), (c) => ((ListBox)c).Items.Clear() },
                { typeof(CheckBox), (c) => ((CheckBox)c).Checked = false },
                { typeof(RadioButton), (c) => ((RadioButton)c).Checked = false },
                { typeof(Button), (c) => ((Button)c).Enabled = false },
                { typeof(ComboBox), (c) => ((ComboBox)c).ResetText() },
                { typeof(FlowLayoutPanel), (c) => clearControls(c.Controls) }, // recursive when type is still a container
                { typeof(GroupBox), (c) => clearControls(c.Controls) } // recursive when type is still a container
            };
            // Adding a control to a new ControlCollection removes it from its previous parent, so
            // these calls move the definition fields into ugbSearchDefinition, which now sits in
            // the top panel of splitDefinitionsAndTabControl.
            splitDefinitionsAndTabControl.Panel1.Controls.Add(ugbSearchDefinition);
            ugbSearchDefinition.Controls.Add(btnNewCategory);
            ugbSearchDefinition.Controls.Add(comboBoxCategory);
            ugbSearchDefinition.Controls.Add(lblTabDisplayName);
            ugbSearchDefinition.Controls.Add(lblSelectNavBarForResults);
            ugbSearchDefinition.Controls.Add(txtBoxTabDisplayName);
            ugbSearchDefinition.Controls.Add(lblSelectWLForResults);
            ugbSearchDefinition.Controls.Add(chkAutomaticWorklistRefresh);
            ugbSearchDefinition.Controls.Add(lblCategory);
            ugbSearchDefinition.Controls.Add(comboBoxSelectWLForResults);
            ugbSearchDefinition.Controls.Add(gbOrganizationInSearchDef);
            ugbSearchDefinition.Controls.Add(comboBoxSelectNavigationBar);
            ugbSearchDefinition.Controls.Add(gbWorklistTypeInSearchDef);
            ugbSearchDefinition.Controls.Add(chkShared);
            ugbSearchDefinition.Controls.Add(lblShared);
            ugbSearchDefinition.Controls.Add(lblAutomaticWorklistRefresh);
            ugbSearchDefinition.Controls.Add(txtBoxDescription);
            ugbSearchDefinition.Controls.Add(lbDescription);
            // The group caption gets four leading spaces before the translated text; the
            // definition caption is translated from whatever text the designer set.
            gbGroupSearches.Text = "    " + GUIIntercept.ApplyTranslation("Group Worklists");
            this.ugbSearchDefinition.Text = GUIIntercept.ApplyTranslation(this.ugbSearchDefinition.Text);
            gbPersonalSearches.Text = GUIIntercept.ApplyTranslation("Personal Worklists");
            // The group tree gets initial focus, and only that tree is ordered by NodeSorter; the
            // personal tree keeps insertion order.
            this.ActiveControl = trvGroupSearch;
            this.trvGroupSearch.TreeViewNodeSorter = new NodeSorter();
            if (Logger.IsDebugEnabled) Logger.Debug(string.Format("DynamicWLSearchEditorForm constructor for user: {0} end.", mCurrentUser));
        }
        #endregion Constructor
        #region Events Methods

        /// <summary>
        /// The handler detaches itself on the first Layout event raised by a Form, so
        /// AuthorizationManager.Register runs once per form; if the sender is not a Form, nothing
        /// is registered and the handler stays attached for the next Layout event.
        /// </summary>
        private void dynamicWLSearchAddForm_Layout(object sender, LayoutEventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("DynamicWLSearchAddForm_Layout start.");
            Form thisForm = sender as Form;
            if (thisForm != null)
            {
                thisForm.Layout -= new LayoutEventHandler(dynamicWLSearchAddForm_Layout);
                AuthorizationManager.Register(thisForm);
            }
            if (Logger.IsDebugEnabled) Logger.Debug("DynamicWLSearchAddForm_Layout end.");
        }

        #endregion Events

        #region Load other Calls
        private void form_Load(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("Form_Load start.");

            // The query tab control must be loaded before the trees are built and a selection can
            // fill it.
            tabbedControlSearchQuery.LoadControl("DynamicSearch", null, null, true);

            // The image list is filled before the trees so node image indexes resolve against its
            // three images.
            buildImageList();
            buildPersonalSearchTrv();
            buildGroupSearchTrv();
            loadSelectWLComboBox();
            loadSelectNavBar();
            loadCategoriesLst();

            // Every New, Edit, Open and Delete button starts disabled; the selection blocks below
            // re-enable New depending on which trees contain nodes, while Share stays enabled.
            btnNewGroup.Enabled = false;
            btnEditGroup.Enabled = false;
            btnOpenGroup.Enabled = false;
            btnDeleteGroup.Enabled = false;

            btnNewPersonal.Enabled = false;
            btnEditPersonal.Enabled = false;
            btnOpenPersonal.Enabled = false;
            btnDeletePersonal.Enabled = false;
            btnSharedPersonal.Enabled = true;

            btnEditGroup.Text = EDIT_BTN_TEXT;
            btnEditPersonal.Text = EDIT_BTN_TEXT;
            btnNewGroup.Text = NEW_BTN_TEXT;
            btnNewPersonal.Text = NEW_BTN_TEXT;

            btnOrgSectionPicker.Enabled = true;

            // In right-to-left mode, the trees take the height of their button panels and stretch
            // with the form, and the button panels are docked left and anchored right.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                trvPersonalSearch.Height = pnlPersonalSearchButtons.Height;
                trvPersonalSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                trvGroupSearch.Height = pnlGroupSearchButtons.Height;
                trvGroupSearch.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                // flow layout panel doesn't support AnchorStyles.Left
                // setting the dock to left and the anchor to right causes problems when scrolling horizontally as well as creating extra white space
                pnlGroupSearchButtons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                pnlPersonalSearchButtons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
                pnlPersonalSearchButtons.Dock = DockStyle.Left;
                pnlGroupSearchButtons.Dock = DockStyle.Left;
                // Save and Close are anchored left, and the definition and tree group boxes are
                // given bottom-outside, centered right-to-left captions.
                pnlOfButtons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                pnlOfButtons.Location = new Point(3, 0);
                btnClose.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
                //button panel is close to btnClose which is fine except that AutoHiding a scrollbar shows the scrollbar if the button panel is bellow.
                //positioning it at 3, 0 is making the autohide work right.

                ugbSearchDefinition.HeaderPosition = GroupBoxHeaderPosition.BottomOutsideBorder;
                ugbSearchDefinition.CaptionAlignment = GroupBoxCaptionAlignment.Center;
                ugbSearchDefinition.RightToLeft = RightToLeft.Yes;
                gbGroupSearches.HeaderPosition = GroupBoxHeaderPosition.BottomOutsideBorder;
                gbGroupSearches.CaptionAlignment = GroupBoxCaptionAlignment.Center;
                gbGroupSearches.RightToLeft = RightToLeft.Yes;
                gbPersonalSearches.HeaderPosition = GroupBoxHeaderPosition.BottomOutsideBorder;
                gbPersonalSearches.CaptionAlignment = GroupBoxCaptionAlignment.Center;
                gbPersonalSearches.RightToLeft = RightToLeft.Yes;

            }
            // Example: a personal tree with three nodes and an empty group tree selects the
            // personal top node and enables New for groups; with both trees empty, focus goes to
            // the definition box and both New buttons are enabled. When both trees hold nodes,
            // none of these blocks runs and both New buttons stay disabled.
            if (trvPersonalSearch.Nodes.Count != 0 && trvGroupSearch.Nodes.Count == 0 && mRecentSelectedNode == null)
            {
                trvPersonalSearch.SelectedNode = trvPersonalSearch.TopNode;
                btnNewGroup.Enabled = true;
            }
            if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count != 0 && mRecentSelectedNode == null)
            {
                trvGroupSearch.SelectedNode = trvGroupSearch.TopNode;
                btnNewPersonal.Enabled = true;
            }
            if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count == 0 && mRecentSelectedNode == null)
            {
                ugbSearchDefinition.Focus();
                btnNewPersonal.Enabled = true;
                btnNewGroup.Enabled = true;
            }

            if (Logger.IsDebugEnabled) Logger.Debug("Form_Load end.");
        }
        /// <summary>
        /// For setting up the Search definition tree structure view.
        /// </summary>
        /// <param name="rootOfGroupTree">
        /// Root of Organization tree.
        /// </param>
        private void reloadForm(TreeNodeCS rootOfGroupTree)
        {
            if (Logger.IsDebugEnabled) Logger.Debug("ReloadForm start.");

            tabbedControlSearchQuery.Clear();

            // The personal tree is rebuilt first and then left without a selection, so no worklist
            // is shown until the user picks one.
            addCategoryAndWLNodesInPersonalTrv();

            trvPersonalSearch.SelectedNode = null;
            // HideSelection set to false keeps a later selection highlighted even when the tree
            // loses focus.
            trvPersonalSearch.HideSelection = false;

            // The copy takes the root's Tag, NodeValue, text, tooltip and images but none of its
            // child nodes, so the children shown come only from addChildOrgs and the category and
            // worklist builder; Tag is shared by reference with the supplied root.
            TreeNodeCS root = new TreeNodeCS();
            root.Tag = rootOfGroupTree.Tag;
            root.NodeValue = rootOfGroupTree.NodeValue;
            root.ToolTipText = root.Text = rootOfGroupTree.Text;
            root.ImageIndex = rootOfGroupTree.ImageIndex;
            root.SelectedImageIndex = rootOfGroupTree.SelectedImageIndex;
            trvGroupSearch.Nodes.Add(root);

            addChildOrgs(root);
            addCategoryAndWLNodesInGroupTrv(root);

            trvGroupSearch.SelectedNode = null;
            trvGroupSearch.HideSelection = false;

            // The worklist, navigation-bar and category choices are reloaded after the trees so
            // they match the current data.
            loadSelectWLComboBox();
            loadSelectNavBar();
            loadCategoriesLst();

            // Unlike form_Load, New is enabled in both trees here, so the selection blocks below
            // only choose a top node or move focus.
            btnNewGroup.Enabled = true;
            btnEditGroup.Enabled = false;
            btnOpenGroup.Enabled = false;
            btnDeleteGroup.Enabled = false;

            btnNewPersonal.Enabled = true;
            btnEditPersonal.Enabled = false;
            btnOpenPersonal.Enabled = false;
            btnDeletePersonal.Enabled = false;
            btnSharedPersonal.Enabled = true;

            btnEditGroup.Text = EDIT_BTN_TEXT;
            btnEditPersonal.Text = EDIT_BTN_TEXT;
            btnNewGroup.Text = NEW_BTN_TEXT;
            btnNewPersonal.Text = NEW_BTN_TEXT;
            btnOpenGroup.Text = OPEN_BTN_TEXT;
            btnOpenPersonal.Text = OPEN_BTN_TEXT;
            btnSharedPersonal.Text = SHARED_LABEL;

            btnOrgSectionPicker.Enabled = true;

            // The Share checkbox state follows the current user's authorization level for its
            // accessible name, while its label is always shown.
            changeStateWithAutho(chkShared, AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));
            lblShared.Visible = true;

            if (trvPersonalSearch.Nodes.Count != 0 && trvGroupSearch.Nodes.Count == 0 && mRecentSelectedNode == null)
            {
                trvPersonalSearch.SelectedNode = trvPersonalSearch.TopNode;
                btnNewGroup.Enabled = true;
            }
            if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count != 0 && mRecentSelectedNode == null)
            {
                trvGroupSearch.SelectedNode = trvGroupSearch.TopNode;
                btnNewPersonal.Enabled = true;
            }
            if (trvPersonalSearch.Nodes.Count == 0 && trvGroupSearch.Nodes.Count == 0 && mRecentSelectedNode == null)
            {
                ugbSearchDefinition.Focus();
                btnNewPersonal.Enabled = true;
                btnNewGroup.Enabled = true;
            }

            if (Logger.IsDebugEnabled) Logger.Debug("ReloadForm end.");
        }

        private void buildImageList()
        {
            // 32-bit depth keeps the alpha channel of the icons; images go in at indexes 0
            // (organization chart), 1 (folder) and 2 (table column), and tree nodes select their
            // icons by these positions.
            imglistGroupSearches.ColorDepth = ColorDepth.Depth32Bit;
            imglistGroupSearches.Images.Add(Resources.org_chart);
            imglistGroupSearches.Images.Add(Resources.Folder);
            imglistGroupSearches.Images.Add(Resources.TableSelectColumn);
        }

        /// <summary>
        /// Puts the definition area into read-only mode: inputs are disabled, the personal and
        /// group radio buttons and their labels are made visible but not selectable, and the query
        /// control is disabled.
        /// </summary>
        private void disableSearchDefGroupBox()
        {
            txtBoxTabDisplayName.Enabled = false;
            txtBoxDescription.Enabled = false;
            comboBoxCategory.Enabled = false;
            comboBoxSelectWLForResults.Enabled = false;
            comboBoxSelectNavigationBar.Enabled = false;
            chkAutomaticWorklistRefresh.Enabled = false;
            chkShared.Enabled = false;
            btnNewCategory.Enabled = false;

            radioBtnGroupChoice.Visible = true;
            lblGroup.Visible = true;
            lblGroup.Enabled = true;

            radioBtnPersonalChoice.Visible = true;
            lblPersonal.Visible = true;
            lblPersonal.Enabled = true;

            btnSelectGroupWLType.Visible = true;

            radioBtnPersonalChoice.Enabled = false;
            radioBtnGroupChoice.Enabled = false;
            btnSelectGroupWLType.Enabled = false;

            radioBtnUseMainChoice.Enabled = false;
            radioBtnSelectChoice.Enabled = false;
            btnSelectOrganization.Enabled = false;

            tabbedControlSearchQuery.Enabled = false;

            // SQL and explain-plan stay usable while viewing, which is the reverse of
            // enableSearchDefGroupBox.
            btnSQL.Enabled = true;//always shows by make SQL button clickable when this group box is disabled.
            btExplainPlan.Enabled = true;
        }

        /// <summary>
        /// Makes the definition area editable; the Share checkbox is enabled first and then limited
        /// by the user's authorization level for it.
        /// </summary>
        private void enableSearchDefGroupBox()
        {
            txtBoxTabDisplayName.Enabled = true;
            txtBoxDescription.Enabled = true;
            comboBoxCategory.Enabled = true;
            comboBoxSelectWLForResults.Enabled = true;
            comboBoxSelectNavigationBar.Enabled = true;
            chkAutomaticWorklistRefresh.Enabled = true;
            chkShared.Enabled = true;
            changeStateWithAutho(chkShared, AuthorizationManager.GetAuthLevelCurrentUser(chkShared.AccessibleName));

            // For a group worklist, New Category also depends on the user's authorization level;
            // for a personal worklist it is always enabled.
            if (radioBtnGroupChoice.Checked)
            {
                changeStateWithAutho(btnNewCategory, AuthorizationManager.GetAuthLevelCurrentUser(btnNewCategory.AccessibleName));
            }
            else
            {
                btnNewCategory.Enabled = true;
            }
            radioBtnPersonalChoice.Enabled = true;
            radioBtnGroupChoice.Enabled = true;
            btnSelectGroupWLType.Enabled = true;

            radioBtnUseMainChoice.Enabled = true;
            radioBtnSelectChoice.Enabled = true;
            btnSelectOrganization.Enabled = true;

            tabbedControlSearchQuery.Enabled = true;

            // SQL and explain-plan are disabled while a definition is being edited.
            btnSQL.Enabled = false;
            btExplainPlan.Enabled = false;
        }

        /// <summary>
        /// For loading the drop down box.
        /// drop down box will updated with the current WL list in DB show in "Select WL for Results" area within DynamicWLAddEditForm
        /// </summary>
        private void loadSelectWLComboBox()
        {
            if (Logger.IsDebugEnabled) Logger.Debug("LoadSelectWLComboBox start.");
            WorklistSpec dsWorklistSpec = new WorklistSpec();
            // Unlike the direct casts in the constructor, the as cast yields null instead of
            // throwing when the lookup table has another type.
            dsWorklistSpec = RISDataStore.getInstance().getLookupTable(dsWorklistSpec.DataSetName) as WorklistSpec;

            Dictionary<decimal, string> WLList = new Dictionary<decimal, string>();
            foreach (WorklistSpec.WORKLIST_SPECRow r in dsWorklistSpec.WORKLIST_SPEC)
            {
                // only worklists allowed in dynamic search, without duplicate keys
                if (!r.IsALLOW_IN_DYNAMIC_SEARCHNull() && r.ALLOW_IN_DYNAMIC_SEARCH == "Y" && !WLList.ContainsKey(r.WORKLIST_SPEC_KEY))
                {
                    WLList.Add(r.WORKLIST_SPEC_KEY, r.WORKLIST_TITLE);
                }
            }

            //sort the worklists alphabetically so that the dynamic worklist can be sorted alphabetically as well
            WLList = WLList.OrderBy(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
            // DisplayMember and ValueMember name the Value and Key properties of each KeyValuePair
            // exposed through the binding source.
            BindingSource bs = new BindingSource();
            bs.DataSource = WLList;

            // When no worklist qualifies, the data source is detached before Items.Clear, because
            // clearing the items of a data-bound combo box throws ArgumentException.
            if (WLList.Count() > 0)
            {
                comboBoxSelectWLForResults.DataSource = bs;
                comboBoxSelectWLForResults.DisplayMember = "Value";
                comboBoxSelectWLForResults.ValueMember = "Key";
            }
            else
            {
                comboBoxSelectWLForResults.DataSource = null;
                comboBoxSelectWLForResults.Items.Clear();
            }
            // Binding a data source selects the first item, so the index is reset to leave no
            // worklist preselected.
            comboBoxSelectWLForResults.SelectedIndex = -1;
            if (Logger.IsDebugEnabled) Logger.Debug("LoadSelectWLComboBox end.");
        }
        #endregion
    }
}
