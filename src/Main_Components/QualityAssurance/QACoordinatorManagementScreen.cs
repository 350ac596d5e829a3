/*
 * A QA coordinator screen that shows saved QA worklist searches and active QA lists, and lets the
 * user start a new search and save it. Load builds the shared worklist config dataset and filters
 * it, optionally narrowing it to an organization subtree. It binds the dataset's default view to
 * the config grid, starts loading the active lists view, and then arranges the grid columns and
 * the right-to-left layout. The click handlers below read and change that same dataset, the
 * current row and the edit-mode flag, so Load must run before any of them. The Layout handler
 * unhooks itself after it registers the form once for authorization.
 */
namespace Velneto.LandeTor.UI.Main_Components.QualityAssurance
{
    using System;
    using System.Data;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Utils.ApplicationServer;
    using Velneto.LandeTor.UI.Utils;
    using r2Common.Login;
    using log4net;

    public partial class QACoordinatorManagementScreen : RISForm
    {
        #region Controls

        private System.Windows.Forms.SplitContainer sptListCriteria;
        private Infragistics.Win.Misc.UltraGroupBox gbSavedSearches;
        private System.Windows.Forms.FlowLayoutPanel fpnlSavedSearchButtons;
        private System.Windows.Forms.Button btnNewSearch;
        private System.Windows.Forms.Button btnEditRunSearch;
        private System.Windows.Forms.Button btnDeleteSearch;
        private System.Windows.Forms.Button btnEditSchedule;
        private Infragistics.Win.Misc.UltraGroupBox gbActiveQALists;
        private System.Windows.Forms.FlowLayoutPanel fpnlActiveListButtons;
        private System.Windows.Forms.Button btnOpenQAList;
        private System.Windows.Forms.Button btnDeleteQAList;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugQAWorklistConfig;
        private System.Windows.Forms.Panel pnlActiveQALists;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugActiveQAList;
        private System.Windows.Forms.Panel pnlCriteriaControl;
        private System.Windows.Forms.Label lblListDescription;
        private System.Windows.Forms.SplitContainer sptAll;
        private System.Windows.Forms.TextBox txtListDescription;
        private Infragistics.Win.Misc.UltraGroupBox gbParameters;
        private Infragistics.Win.Misc.UltraGroupBox gbFilterQALists;
        private System.Windows.Forms.FlowLayoutPanel fpnlCriteriaButtons;
        private System.Windows.Forms.Button btnRunWorklist;
        private System.Windows.Forms.Button btnSaveSearchCriteria;
        private System.Windows.Forms.FlowLayoutPanel fpnlCloseBtn;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.SplitContainer sptTop;
        private System.Windows.Forms.SplitContainer stpBottom;
        private System.Windows.Forms.Button btnCancelEdit;
        private System.Windows.Forms.Label lblCriteriaNotification;
        /// <summary>
        /// Search criteria editor for the current worklist config row; it is cleared when a new
        /// search starts.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.QA.QASearchCriteria ctlQASerachCriteria;
        /// <summary>
        /// Its title text goes through the translation interceptor during Load.
        /// </summary>
        private Owf.Controls.OwfProgressControl prgProgressMsg;
        private System.Windows.Forms.Label lblFilterByOrg;
        private Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.OrgStructureCombobox cmbFilterOrganization;
        private System.Windows.Forms.Label lblOwnerOrg;
        private Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Base.OrgStructureCombobox cmbOwnerOrganization;
        /// <summary>
        /// Shown only when org filtering is configured but no positive default organization key can
        /// be found.
        /// </summary>
        private System.Windows.Forms.Label lblOrgError;
        private System.Windows.Forms.Button btnDeleteSchedule;
        /// <summary>
        /// Load sets this provider never to blink.
        /// </summary>
        private System.Windows.Forms.ErrorProvider errDescriptionValidation;
        private System.Windows.Forms.Button btnRefesh;
        /// <summary>
        /// Load makes this visible just before the active lists view is requested, so the user sees
        /// a loading notice while it is built.
        /// </summary>
        private Owf.Controls.OwfProgressControl prgLoadingMsg;

        #endregion

        #region Members

        /// <summary>
        /// QA WorklistDetail
        /// </summary>
        private QAWorklistDetail m_dsQAWorklist = null;

        /// <summary>
        /// QA Worklist dataview
        /// </summary>
        private DataSet m_dsQAWorklistView = null;

        /// <summary>
        /// DataStore Object
        /// </summary>
        private QAWorklistConfig m_dsQAWLConfig = null;

        /// <summary>
        /// DataStore Object
        /// </summary>
        private ApplicationServer m_dsAppServer = null;

        /// <summary>
        /// Scheduler form object - to add/edit schedules
        /// </summary>
        private AppServerSchedulerForm m_frmScheduler = null;

        /// <summary>
        /// current config row selected for search/edit/delete etc
        /// </summary>
        private QAWorklistConfig.QA_WORKLIST_CONFIGRow m_drCurrWLRow = null;
        
        /// <summary>
        /// whether the QA lists are filtered by org structure
        /// </summary>
        private bool m_bFilterByOrgStructure = false;

        /// <summary>
        /// Name of QA_WORKLIST_CONFIG__KEY column
        /// </summary>
        private string m_strQAWoLConfigColName = string.Empty;

        /// <summary>
        /// default org key
        /// </summary>
        private decimal m_decDefaultOrgKey = -1;

        /// <summary>
        /// mode - edit or view
        /// </summary>
        private bool m_bIsEditMode = false;

        /// <summary>
        /// Regex object to parse number of results
        /// </summary>
        private Regex rgxReplaceCount = new Regex(@"^.*\(([0-9]+)\).*$");

        #endregion

        #region ctor, ctor overloads and final

        /// <summary>
        /// name of w.l. config view
        /// </summary>
        private const string QA_WL_VIEW_NAME = "QA_ACTIVE_LISTS";

        /// <summary>
        /// name of org str column in w.l. config view
        /// </summary>
        private const string QA_WL_ORG_STRUCT_COL_NAME = "ORG_STRUCTURE_KEY";

        /// <summary>
        /// thread used to load QAWrklist
        /// </summary>
        private System.Threading.Thread m_trdGetView = null;

        /// <summary>
        /// Constructor for the class
        /// </summary>
        public QACoordinatorManagementScreen()
            : base()
        {
            // Builds the designer controls declared above, which Load and the handlers use.
            this.InitializeComponent();

            // Clears the NavBarTag and mShowNavBar members inherited from RISForm.
            this.NavBarTag = "";
            this.mShowNavBar = false;
        }

        /// <summary>
        /// Runs once when the form loads, and the order matters. It reads the org-filter setting,
        /// loads the config lookup table, and builds the row filter. It then hides or shows the org
        /// controls and starts the active-lists load before the config grid is bound. Column
        /// visibility, formats and positions are applied only after binding, because the grid
        /// columns exist only once DataSource is set.
        /// </summary>
        private void QACoordinatorManagementScreen_Load(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load started"); }
            if (perfLogger.IsInfoEnabled) { perfLogger.Info("QACoordinatorManagementScreen_Load started. Loading lookups and datasets"); }
            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load Retrieving data"); }
            // Start tick for the perf log; the end value minus this gives the elapsed milliseconds
            // reported at both perf points.
            int iMilliSecTicksPerfStart = Environment.TickCount;
            // Retrieve State values from datastore
            m_bFilterByOrgStructure = ((Configuration.SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).QACoordinatorFilterByOrgStructure;

            // Every later step and the click handlers use this dataset, so it has to be created
            // and filled first.
            m_dsQAWLConfig = new QAWorklistConfig();
            RISDataStore.getInstance().loadLookupTable(m_dsQAWLConfig);

            // Created empty here; nothing in this code fills it.
            m_dsQAWorklist = new QAWorklistDetail();
            int iMilliSecTicksPerfEnd = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) { perfLogger.Info(string.Format("QACoordinatorManagementScreen_Load - Loaded lookups and datasets: {0} (ms)", iMilliSecTicksPerfEnd - iMilliSecTicksPerfStart)); }
            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load Data retrieved"); }

            this.prgProgressMsg.TitileText = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(prgProgressMsg.TitileText);

            // The key column name is cached in m_strQAWoLConfigColName. The base filter keeps only
            // rows whose key is above zero. With the key column QA_WORKLIST_CONFIG_KEY the filter
            // reads "QA_WORKLIST_CONFIG_KEY > 0".
            this.m_strQAWoLConfigColName = this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.QA_WORKLIST_CONFIG_KEYColumn.ColumnName;
            this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.DefaultView.RowFilter = string.Format("{0} > 0", this.m_strQAWoLConfigColName);

            // The org branch can still turn filtering off (see below), so m_bFilterByOrgStructure
            // is final only after this block.
            if (m_bFilterByOrgStructure)
            {
                // set default org if there is one
                if (UserPreferenceContainer.getInstance().QACoordinatorDefaultOrganization != 0)
                {
                    // A stored preference of 0 counts as unset, and the root organization is used
                    // instead.
                    this.m_decDefaultOrgKey = UserPreferenceContainer.getInstance().QACoordinatorDefaultOrganization;
                }
                else
                {
                    this.m_decDefaultOrgKey = OrganizationStructureHelper.GetRootOrganization();
                }

                // set default org and filter worklists to show
                if (m_decDefaultOrgKey > 0)
                {
                    // Only a positive key is applied. Zero or a negative result falls through to
                    // the else branch.
                    if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load Selected default org. Key: " + m_decDefaultOrgKey); }
                    this.cmbFilterOrganization.SelectedOrgKey = m_decDefaultOrgKey;
                    // Appends an "in" clause to the existing filter, so the helper's result must
                    // be a list the DataView expression parser accepts. For example, a result of
                    // "5, 7" gives "QA_WORKLIST_CONFIG_KEY > 0 and ORG_STRUCTURE_KEY in (5, 7)".
                    this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.DefaultView.RowFilter += string.Format(" and {0} in ({1})", this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTURE_KEYColumn.ColumnName, OrganizationStructureHelper.GetOrgHeirarchyFromParent(m_decDefaultOrgKey));
                    if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load Org structure filter added. Org structure keys: " + OrganizationStructureHelper.GetOrgHeirarchyFromParent(m_decDefaultOrgKey)); }
                }
                else
                {
                    // Clearing the flag here makes the column logic later in Load hide the org
                    // columns. The owner org combo and its label stay visible in this case.
                    this.m_bFilterByOrgStructure = false;
                    this.lblFilterByOrg.Visible = false;
                    this.cmbFilterOrganization.Visible = false;
                    this.lblOrgError.Visible = true;
                }
            }
            else
            {
                // With org filtering off, both org combos are hidden and the filter panel of
                // sptTop is collapsed. The criteria panel takes the owner combo's place.
                this.cmbFilterOrganization.Visible = false;
                this.cmbOwnerOrganization.Visible = false;
                this.lblOwnerOrg.Visible = false;
                this.sptTop.Panel1Collapsed = true;
                // Moves the criteria panel up to the owner combo's top and grows it by the combo
                // height plus 5 pixels. For example, a 200 px panel with a 21 px combo becomes 226
                // px tall.
                this.pnlCriteriaControl.Top = this.cmbOwnerOrganization.Top;
                System.Drawing.Size szNew = new System.Drawing.Size(this.pnlCriteriaControl.Width, this.pnlCriteriaControl.Height + this.cmbOwnerOrganization.Height + 5);
                this.pnlCriteriaControl.Size = szNew;
                if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load Org structure filter NOT added"); }
            }

            // set loading misc to visible before starting the thread
            this.prgLoadingMsg.Visible = true;
            // Layout of the active list grid and its group box is suspended before the view load
            // starts and stays suspended for the rest of this method.
            this.ugActiveQAList.SuspendLayout();
            this.gbActiveQALists.SuspendLayout();
            this.GetActiveListsView();
            //The View creation is done in BG Thread. calling the below functionality in that thread
            //Done so because the Window gets locked if it not done this way.

            this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.DefaultView.Sort = "DESCRIPTION ASC";
            // Binding to the DefaultView means the grid shows only rows that pass RowFilter,
            // ordered by description.
            this.ugQAWorklistConfig.DataSource = m_dsQAWLConfig.QA_WORKLIST_CONFIG.DefaultView;
            // Marks all loaded rows as unchanged, so RowState shows only edits made after this
            // point.
            this.m_dsQAWLConfig.AcceptChanges();
            // Selects the first config row, then locks the editor so the screen opens in view
            // mode.
            this.SelectWLConfigFirstRow();
            this.LockUnlockEditor(true);
            // These three lookups are not guarded by Exists, so the band must contain these
            // columns after the header change.
            UtilsLib.ModifyGridHeaders(ref this.ugQAWorklistConfig);
            this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.SEARCH_CRITERIA_VALUESColumn.ColumnName].Hidden = true;
            this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_UPDATEDColumn.ColumnName].Hidden = true;
            this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ACTIVEColumn.ColumnName].Hidden = true;

            // Applies the final org-filter flag, including a reset made above, to the org columns
            // of both grids. Each column is touched only if it exists in the band.
            if (!m_bFilterByOrgStructure)
            {
                if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName))
                {
                    this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName].Hidden = true;
                }

                if (this.ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("ORG_STRUCTURE"))
                {
                    this.ugActiveQAList.DisplayLayout.Bands[0].Columns["ORG_STRUCTURE"].Hidden = true;
                }
            }
            else
            {
                if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName))
                {
                    this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName].Hidden = false;
                }

                if (this.ugActiveQAList.DisplayLayout.Bands[0].Columns.Exists("ORG_STRUCTURE"))
                {
                    this.ugActiveQAList.DisplayLayout.Bands[0].Columns["ORG_STRUCTURE"].Hidden = false;
                }
            }

            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load Grids' layout set and fixed"); }

            // Shows date and time in the current culture. Under en-US this gives "M/d/yyyy h:mm
            // tt".
            if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_RUN_DATEColumn.ColumnName))
            {
                this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_RUN_DATEColumn.ColumnName].Format = string.Format("{0} {1}", System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
            }

            // Orders the visible columns as description 1, org structure 2, last run date 3,
            // scheduled 4, last modified by 5. Each column is skipped if absent.
            if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName))
            {
                this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.DESCRIPTIONColumn.ColumnName].Header.VisiblePosition = 1;
            }

            if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName))
            {
                this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.ORG_STRUCTUREColumn.ColumnName].Header.VisiblePosition = 2;
            }

            if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_RUN_DATEColumn.ColumnName))
            {
                this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_RUN_DATEColumn.ColumnName].Header.VisiblePosition = 3;
            }

            if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.SCHEDULEDColumn.ColumnName))
            {
                this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.SCHEDULEDColumn.ColumnName].Header.VisiblePosition = 4;
            }

            if (this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns.Exists(this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_MODIFIED_BYColumn.ColumnName))
            {
                this.ugQAWorklistConfig.DisplayLayout.Bands[0].Columns[this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.LAST_MODIFIED_BYColumn.ColumnName].Header.VisiblePosition = 5;
            }

            // Resizes the columns of both grids after the visibility and order changes above.
            this.ugActiveQAList.DisplayLayout.PerformAutoResizeColumns(false, Infragistics.Win.UltraWinGrid.PerformAutoSizeType.None);
            this.ugQAWorklistConfig.DisplayLayout.PerformAutoResizeColumns(false, Infragistics.Win.UltraWinGrid.PerformAutoSizeType.None);
            this.errDescriptionValidation.BlinkStyle = ErrorBlinkStyle.NeverBlink;

            // For right-to-left layouts the button panels dock left, the active list panel docks
            // right, and the group box headers move to the top right.
            if (RightToLeftLayout)
            {
                // Setting controls (Buttons and grids) position and direction to RTL
                this.fpnlCloseBtn.RightToLeft = RightToLeft.No;
                // The active list panel keeps all four anchors so it still stretches with the form
                // after docking.
                this.pnlActiveQALists.Dock = DockStyle.Right;
                this.fpnlActiveListButtons.Dock = DockStyle.Left;
                this.fpnlSavedSearchButtons.Dock = DockStyle.Left;
                this.pnlActiveQALists.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                this.cmbFilterOrganization.RightToLeft = RightToLeft.Yes;

                // Filter Control Group Box
                this.gbFilterQALists.RightToLeft = RightToLeft.Yes;
                this.gbFilterQALists.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopRight;
                this.gbFilterQALists.CaptionAlignment = Infragistics.Win.Misc.GroupBoxCaptionAlignment.Leftmost;

                // Text Parameter Group box
                this.gbParameters.RightToLeft = RightToLeft.Yes;
                this.gbParameters.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopRight;
                this.gbParameters.CaptionAlignment = Infragistics.Win.Misc.GroupBoxCaptionAlignment.Leftmost;

                // Saved Search Control Group box
                this.gbSavedSearches.RightToLeft = RightToLeft.Yes;
                this.gbSavedSearches.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopRight;
                this.gbSavedSearches.CaptionAlignment = Infragistics.Win.Misc.GroupBoxCaptionAlignment.Leftmost;

                // Gives the refresh button a fixed 23 by 23 size in right-to-left mode.
                this.btnRefesh.Height = 23;
                this.btnRefesh.Width = 23;
            }

            // Measured from the same start tick, so this figure includes the lookup load timed
            // earlier.
            iMilliSecTicksPerfEnd = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) { perfLogger.Info(string.Format("QACoordinatorManagementScreen_Load ended: {0} (ms)", iMilliSecTicksPerfEnd - iMilliSecTicksPerfStart)); }
            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Load ended"); }

        }

        /// <summary>
        /// Handles Layout only when the sender is a Form. It removes itself first, so
        /// AuthorizationManager.Register runs once for that form. Later layout passes do nothing.
        /// </summary>
        private void QACoordinatorManagementScreen_Layout(object sender, LayoutEventArgs e)
        {
            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Layout started"); }
            Form frmCaller = sender as Form;
            if (frmCaller != null)
            {
                // The handler is unhooked before registering, so layout events raised during
                // registration do not call it again.
                frmCaller.Layout -= new LayoutEventHandler(this.QACoordinatorManagementScreen_Layout);
                AuthorizationManager.Register(frmCaller);
            }
            if (Logger.IsDebugEnabled) { Logger.Debug("QACoordinatorManagementScreen_Layout ended"); }
        }

        #endregion

        #region interactive methods

        /// <summary>
        /// Starts a new search. It adds a new config row with default values to the shared table
        /// and makes it the current row. It clears the grid selection, unlocks the criteria editor
        /// and switches to edit mode. The row stays in the table unsaved until SaveData runs.
        /// </summary>
        private void btnNewSearch_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) { Logger.Debug("btnNewSearch_Click started"); }
            if (Logger.IsDebugEnabled) { Logger.Debug("btnNewSearch_Click Creating new QA Worklist Config row"); }
            if (perfLogger.IsInfoEnabled) { perfLogger.Info("btnNewSearch_Click started"); }
            int iMilliSecTicksPerfStart = Environment.TickCount;
            // create a new wl config row with basic default values
            QAWorklistConfig.QA_WORKLIST_CONFIGRow drNewConfig = this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.NewQA_WORKLIST_CONFIGRow();
            // A new search starts active and not scheduled.
            drNewConfig.ACTIVE = "Y";
            drNewConfig.SCHEDULED = "N";
            //Setting description to space - TFS 12475
            drNewConfig.DESCRIPTION = " ";
            // The criteria values start as a single space, like the description.
            drNewConfig.SEARCH_CRITERIA_VALUES = " ";
            // The current user's person key is recorded as the last modifier.
            drNewConfig.LAST_MODIFIED_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
            // Owner org comes from the filter combo only when filtering is on and its key is
            // positive; otherwise the root organization is used. For example, filtering on with
            // key 12 selected gives 12, and filtering off gives the root key.
            if (this.m_bFilterByOrgStructure && this.cmbFilterOrganization.SelectedOrgKey > 0)
            {
                drNewConfig.ORG_STRUCTURE_KEY = this.cmbFilterOrganization.SelectedOrgKey;
            }
            else
            {
                drNewConfig.ORG_STRUCTURE_KEY = OrganizationStructureHelper.GetRootOrganization();
            }

            // The new row goes into the shared table. The grid shows it only if it passes the
            // current RowFilter.
            this.m_dsQAWLConfig.QA_WORKLIST_CONFIG.AddQA_WORKLIST_CONFIGRow(drNewConfig);
            if (Logger.IsDebugEnabled) { Logger.Debug("btnNewSearch_Click Added new QA Workist Config to the dataset"); }

            // set current working QAWorklist Config row to this new row
            this.m_drCurrWLRow = drNewConfig;

            // Clears the grid's selection and active row, so no existing search looks like the one
            // being edited. The work now targets m_drCurrWLRow instead.
            this.ugQAWorklistConfig.Selected.Rows.Clear();
            this.ugQAWorklistConfig.ActiveRow = null;

            // in a new search, all search controls should be enabled
            this.LockUnlockEditor(false);
            this.EnableDisableForEdit(false, true);
            this.ClearParameters();
            this.txtListDescription.Focus();
            // New search is disabled while this row is being edited, so only one new row is
            // pending at a time.
            this.btnNewSearch.Enabled = false;
            this.m_bIsEditMode = true;
            //TFS 5949 - CoordinatorManagementScreen:QA Worklist search never filters on organization and is always set to root node
            this.cmbOwnerOrganization.SelectedOrgKey = drNewConfig.ORG_STRUCTURE_KEY;
            if (Logger.IsDebugEnabled) { Logger.Debug("btnNewSearch_Click QA Worklist Config criteria and parameters set and fixed for new WL"); }
            int iMilliSecTicksPerfEnd = Environment.TickCount;
            if (perfLogger.IsInfoEnabled) { perfLogger.Info(string.Format("btnNewSearch_Click ended: {0} (ms)", iMilliSecTicksPerfEnd - iMilliSecTicksPerfStart)); }
            if (Logger.IsDebugEnabled) { Logger.Debug("btnNewSearch_Click Ended"); }
        }

        /// <summary>
        /// All save work, including the current row and its criteria, is handled by SaveData.
        /// </summary>
        private void btnSaveSearchCriteria_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled) { Logger.Debug("btnSaveSearchCriteria_Click Started"); }
            
            this.SaveData();
            if (Logger.IsDebugEnabled) { Logger.Debug("btnSaveSearchCriteria_Click Ended"); }

        }

        #endregion
    }
}
