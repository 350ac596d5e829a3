/*
 * Hosts an Infragistics worklist grid bound to WorklistBindingSource, along with a caption
 * toolstrip, context menus and filter handling. The constructor connects the grid to its data,
 * adds an image-typed "flags" column, hooks grid and global events and translates the visible
 * texts, all skipped at design time. Flag sorting, grouping and filtering go through custom
 * comparer, evaluator and filter-condition types. A custom dialog turns the user's choice into a
 * single FlagFilterCondition and then reruns the after-filter handler. The grid's right-click menu
 * comes from a ContextMenuNavigator built on the shell's navigation bar, and ShowContextMenu
 * switches between it and an empty menu.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Infragistics.Documents.Excel;
using Infragistics.Win;
using Infragistics.Win.AppStyling;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using RequestedColumn = Velneto.LandeTor.Datastore.WebReference.RequestedColumn;
using UltraWinGrid = Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Flags;
using ExplorerBarWork;
using Velneto.LandeTor.UI.Main_Components.RISShell.NavigationBar;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using System.Collections.Concurrent;

#endregion

namespace Velneto.LandeTor.UI.Views
{
    public partial class BaseWorkListControl : ParentFindingUserControl, IWorkListViewControl, IComponents
    {               
        private const int MAX_PRINT_PAGE_WIDTH = 1200;

        #region Public properties

        private IWorkListViewController mController = null;

        /// <summary>
        /// Starts false. The property below is a plain get/set with no side effects, so a new value
        /// only matters when print code reads it.
        /// </summary>
        private bool _fitAllColumnsToPrintPage = false;
        public bool FitAllColumnsToPrintPage
        {
            get { return _fitAllColumnsToPrintPage; }
            set { _fitAllColumnsToPrintPage = value; }
        }


        /// <summary>
        /// Starts true, unlike FitAllColumnsToPrintPage.
        /// </summary>
        private bool _printOnlyVisibleRows = true;
        public bool PrintOnlyVisibleRows
        {
            get { return _printOnlyVisibleRows; }
            set { _printOnlyVisibleRows = value; }
        }

        #endregion
       
        public event EventHandler OnRetrieveStarted;
        public event EventHandler OnRetrieveFinished;
        public event EventHandler SelectedChanged;
        public event EventHandler OnControllerChanged;
        public event EventHandler OnAfterRowFilterChangedCompleted;
        public event WLTitleUpdated OnTitleUpdated;

        #region Private Variables
        private int BeforeEnhanceTableWithEvaluationsCount;
        private Velneto.LandeTor.Datastore.WebReference.WorklistSpec.WORKLIST_SPECRow CurrentWorklistSpecRow;

        /// <summary>
        /// Both timers are created with the control, but this constructor sets no interval or Tick
        /// handler on them.
        /// </summary>
        System.Windows.Forms.Timer tmrDelayedNextPrevPage = new System.Windows.Forms.Timer();
        System.Windows.Forms.Timer tmrDelayedFilterRefresh = new System.Windows.Forms.Timer();
        List<UltraGridFilterCell> mFilterCells = new List<UltraGridFilterCell>();

        /// <summary>
        /// The worklist page counter starts at 1, not 0.
        /// </summary>
        int mWorklistPage = 1;
        bool CurrentlyRefreshingWorklistByAutomaticTimer = false;

        List<RequestedColumn> RequestedColumns = new List<RequestedColumn>();

        float fntSize = 0;
        string fntName = "";

        string titleText = "";
        string bodyText = "";

        /// <summary>
        /// Translated once when the control is constructed. Because it is readonly, a later
        /// language change does not update it.
        /// </summary>
        private readonly string mSYSTEM_DEFAULT_MY_VIEW_DESCR = GUIIntercept.ApplyTranslation("System Default"); 

        private string mCaption = "";
        
		private bool bShowContextMenu = true;

        Boolean FirstTimeWorklistRetrieve = true;

        private System.Drawing.Color mToolStripBackgroundColor = System.Drawing.Color.Empty;
        private System.Drawing.Color mHighlightedToolStripBackgroundColor = System.Drawing.Color.Empty;

        UltraGridLayout mPrevDisplayLayoutOfGrid = null;

        /// <summary>
        /// Marked volatile so a write made on one thread is seen by reads on another without a
        /// lock. The control also keeps a separate worklist retrieval thread.
        /// </summary>
        private volatile bool mRetrieveBusy = false;

        private string currentWorklistKey = null;

        private bool bIsMyView = true;

        private RISContext mContext = null;

        private bool ResetFlagColumnsCaching = false;

        private List<decimal> mSelectedSiteWorklistKeys = new List<decimal>();
        public List<decimal> newSelectedWorklistKeys = new List<decimal>();


        public bool mBlnHideExtraBands = false;

        public ContextMenuNavigator contextMenuNavigator = null;

        private ToolStripMenuItem tsmiSeries;

        private FlagCreationFilter _creationFilter = new FlagCreationFilter();

        /// <summary>
        /// The constructor overwrites both templates with translated text that has {0} filled in.
        /// This one is also broken into one sentence per line for the label.
        /// </summary>
        string WLExceedsMaximumRowIncludingOrgStructure = "Worklist row count exceeds maximum row count of {0}.  Please refine worklist criteria or select a more specific organization structure from the main RIS window.";
        string WLExceedsMaximumRow = "Worklist row count exceeds maximum row count of {0}.  Please refine worklist criteria.";

        UltraGridColumn mMouseClickedColumn = null;

        string mPrevSelectedFilterCell = "";
        string mPrevFilterText = "";

        bool wReselectingRowsAfterRefreshInProgress = false;


        string mPrevFilter = "";

        DateTime startWLRetrieveDt = DateTime.MinValue;
        int retrieveWLCount = -1;


        private List<Control> mLoadables = null;
        private List<String> mGroupBtnsViewed = null;


        System.Windows.Forms.Form wForm = new System.Windows.Forms.Form();
        private System.Threading.Thread WorklistRetrievalThread;

        private Color OriginalSelectedColor;
        private object RetrieveDisposeLock = new object();

        private int _cellcount;
        private System.Threading.Thread DoubleClickThread;

        private System.Windows.Forms.Timer mTimer = null;
        private PrinterSettings mPrinterSettings = new PrinterSettings();
        private PageSettings mPageSettings = new PageSettings();
        private UltraGridLayout tmpLayoutForExcelExport = null;
        #endregion

        #region Public Variables

        public System.Windows.Forms.BindingSource WorklistBindingSource;

        public System.Windows.Forms.PictureBox pictureBox1;

        private UltraExpandableGroupBoxPanel ultraExpandableGroupBoxPanel1;
        private ContextMenuStrip contextMenuStripNavBar;
        public UltraExpandableGroupBox uegbPatientSummary;

        #endregion

        private bool firstRun = true;
        private bool _firstPass = true;


       GUIStatusTransitionManager mStatusManager = GUIStatusTransitionManager.Instance;

        private UltraWinGrid.UltraGridLayout mMyDefaultLayout;
        private UltraWinGrid.UltraGridLayout mMyDefaultGridLayout;

        private System.ComponentModel.IContainer components = null;

        private Label lbl_NoResultsIndicator;
        public SplitContainer splitContainer1;
        public Panel pnl_NoResultsIndicator;
        private System.Windows.Forms.BindingSource bindingSource1;
        private Infragistics.Win.Misc.UltraGroupBox ugbPatientSummary;
        public ToolStrip tsMyViewToolStrip;
     
        private ContextMenuStrip myViewsContextStripNewView;
        private ToolStripMenuItem myViewsNewContextMenuItemAddMyView;
        public UltraGrid ultraGrid1;

        private ContextMenuStrip contextStripMyViews;
        private ToolStripMenuItem toolStripMenuUpdateMyView;

        private ToolStripMenuItem toolStripMenuDeleteMyView;
        private ToolStripMenuItem toolStripMenuUnSetAsDefaultMyView;
        private ToolStripMenuItem toolStripMenuItemSetDefaultMyView;
        private ToolStripMenuItem itmColumnPicker;
        private ToolStripMenuItem itmGroupBy;
        private ToolStripMenuItem itmPrint;

        private ToolStripMenuItem systemDefaultToolStripMenuItem;
        
        private ContextMenuStrip contextMenuFilterRow;
        private ToolStripMenuItem clearAllFiltersToolStripMenuItem;
        private ToolStripLabel tslCaption;
        private ToolStripSeparator toolStripSeparator1;

        #region Toolstrip items
        private ToolStripButton tsbClearFilters;
        private ToolStripButton tsbRevealFilters;
        #endregion

        private ContextMenuStrip contextMenuStripGroupViews;
        private ToolStripMenuItem toolStripMenuUpdateGroupView;
        private ToolStripMenuItem deleteFromGroupToolStripMenuItem;
        private ToolStripMenuItem setAsGroupDefaultToolStripMenuItem;
        private ToolStripMenuItem removeFromMenuToolStripMenuItem;
        private ToolStripMenuItem alwaysShowToolStripMenuItem;
        public ContextMenuStrip contextMenuStripGridHeader;
        private ToolStripMenuItem customFilterToolStripMenuItem;
        private ToolStripMenuItem remmoveCustomFilterToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem renameGroupViewToolStripMenuItem;
        private ToolStripButton tsbNextPage;
        private ToolStripButton tsbPreviousPage;
        private ToolStripSeparator tsSeparator2;
        private ToolStripMenuItem exportToExcelToolStripMenuItem;
        private UltraGridExcelExporter ultraGridExcelExporter1;
        private ToolStripButton toolStripButton1;
        public ToolStripButton tsbLoadPatientHistory;
        private Owf.Controls.OwfProgressControl retrievingWorklistCtrl;
        private Panel pnlRetrievingWorklist;
        private ToolStripMenuItem removeSortToolStripMenuItem;
        public Panel pnl_WLExceedsMaxRows;
        private Label lb_WLExceedsMaxRows;

        /// <summary>
        /// Win32 call that returns the handle of the window the user is currently working in.
        /// SuppressUnmanagedCodeSecurity skips the code-access security stack walk on each call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetForegroundWindow")]
        [System.Security.SuppressUnmanagedCodeSecurity]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Builds the designer controls first, then does the runtime-only wiring. Every later step
        /// uses fields created by InitializeComponent, so it must stay first.
        /// </summary>
        public BaseWorkListControl()
        {
            InitializeComponent();
            // Attached before the design-time check, so the grid error handler is hooked in the
            // designer too.
            ultraGrid1.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(remove_DataError);

            tsMyViewToolStrip.Renderer = new ToolStripNoBorderRenderer();
            
            // Everything below uses runtime singletons such as preferences, configuration, the
            // shell view and the global event hub. It runs only outside the designer.
            if (!DesignTime.Check)
            {
                Velneto.LandeTor.Logging.Logger.Log(100961m, "Loading Started:" + DateTime.Now.TimeOfDay);
                if (UserPreferenceContainer.getInstance().RightToLeftSetting)
                {
                    ultraGrid1.RightToLeft = RightToLeft.Yes;
                }
                // Binding happens before the flags column is added, so "flags" is added to band 0
                // alongside the bound columns.
                ultraGrid1.DataSource = WorklistBindingSource;

                mGroupBtnsViewed = new List<string>();

               
                // Unbound column keyed "flags". The filter dialog and other code find it by this
                // exact key.
                UltraGridColumn myFlagColumn = this.ultraGrid1.DisplayLayout.Bands[0].Columns.Add("flags");
                SetupFlagColumn(myFlagColumn);
                
                EventHelper.RegisterEvent(ultraGrid1, "FilterCellValueChanged", new Infragistics.Win.UltraWinGrid.FilterCellValueChangedEventHandler(ultraGrid1_FilterCellValueChanged));
                EventHelper.RegisterEvent(ultraGrid1, "BeforeRowFilterDropDown", new Infragistics.Win.UltraWinGrid.BeforeRowFilterDropDownEventHandler(ultraGrid1_BeforeRowFilterDropDown));

                EventHelper.RegisterEvent(ultraGrid1, "BeforeCustomRowFilterDialog", new Infragistics.Win.UltraWinGrid.BeforeCustomRowFilterDialogEventHandler(ultraGrid1_BeforeCustomRowFilterDialog));
                
                // The FlagCreationFilter instance kept in _creationFilter becomes the grid's
                // creation filter, so the grid's UI elements pass through it as they are built.
                this.ultraGrid1.CreationFilter = _creationFilter;
                this.ultraGrid1.UseOsThemes = DefaultableBoolean.False;
                this.ultraGrid1.DrawFilter = new NoFocusRectangle(); //Use our custom delegate to override focus rectangle painting.
                
                // Named global events. Any code that fires "DoRefreshWorklist", including this
                // control's own flag filter dialog, reaches myEventHandlerRefreshWorklist.
                GlobalEventHandler.getInstance().Subscribe("DoPreferencesUpdated", new EventHandler(myEventHandlerPreferencesUpdated));
                GlobalEventHandler.getInstance().Subscribe("DoRefreshWorklist", new EventHandler(myEventHandlerRefreshWorklist));

                EventHelper.RegisterEvent(ultraGrid1, "AfterSelectChange", new AfterSelectChangeEventHandler(ultraGrid1_AfterSelectChange_1));
                EventHelper.RegisterEvent(ultraGrid1, "SizeChanged", new EventHandler(ultraGrid1_SizeChanged));
                EventHelper.RegisterEvent(ultraGrid1, "InitializeLayout", new InitializeLayoutEventHandler(ultraGrid1_InitializeLayout));


                
                // Needs RISShellView.getInstance() to exist already, because the navigator is
                // built from the shell's navigation bar.
                SetContextMenuNavigator();

                lbl_NoResultsIndicator.Text = GUIIntercept.ApplyTranslation("There are no rows to display at this time");


                String maxDynamicWorklistRows = ((SystemConfiguration)GUIConfiguration.getInstance()).DynamicWorklistMaxRows.ToString();


                // Splits the translated, formatted message on '.' and rejoins it with ". \n" so
                // each sentence sits on its own line. For "A.  Please B." the pieces are "A", "
                // Please B" and "", which gives "A. \n  Please B. \n". The empty last piece leaves
                // a trailing line break. The result is both the label text and the new field
                // value.
                string[] ms = string.Format(GUIIntercept.ApplyTranslation(WLExceedsMaximumRowIncludingOrgStructure), maxDynamicWorklistRows).Split('.');
                lb_WLExceedsMaxRows.Text = WLExceedsMaximumRowIncludingOrgStructure = string.Join(". \n", ms);

                // The plain template is only translated and formatted, with no line splitting.
                WLExceedsMaximumRow = string.Format(GUIIntercept.ApplyTranslation(WLExceedsMaximumRow), maxDynamicWorklistRows);

                itmColumnPicker.Text = GUIIntercept.ApplyTranslation("Column Selector");
                itmGroupBy.Text = GUIIntercept.ApplyTranslation("Group by");
                removeSortToolStripMenuItem.Text = GUIIntercept.ApplyTranslation("Remove sort");

                // The item is created and given its Click handler here.
                tsmiSeries = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Series Info"));
                EventHelper.RegisterEvent(tsmiSeries, "Click", new EventHandler(tsmiSeries_Click));
                
                myViewsNewContextMenuItemAddMyView.Text = myViewsNewContextMenuItemAddMyView.Text;
                systemDefaultToolStripMenuItem.Text = systemDefaultToolStripMenuItem.Text;
                clearAllFiltersToolStripMenuItem.Text = GUIIntercept.ApplyTranslation(clearAllFiltersToolStripMenuItem.Text);

                retrievingWorklistCtrl.Stop();
                Velneto.LandeTor.Logging.Logger.Log(100961m, "Loading Finished:" + DateTime.Now.TimeOfDay);
            }
        }

        /// <summary>
        /// Does nothing for a null column. Otherwise it turns the column into a filterable image
        /// column.
        /// </summary>
        public void SetupFlagColumn(UltraGridColumn column)
        {
            if(column != null)
            {
                column.DataType = typeof(Bitmap);
                column.CellAppearance.ImageHAlign = HAlign.Left;
                column.CellAppearance.ImageVAlign = VAlign.Middle;

                //Make the column filterable 
                this.ultraGrid1.DisplayLayout.Override.RowFilterMode = RowFilterMode.AllRowsInBand;
                // Filters re-evaluate on every value change, with Contains as the default and only
                // Equals, Contains and DoesNotContain offered in the drop-down.
                column.FilterEvaluationTrigger = FilterEvaluationTrigger.OnCellValueChange;
                column.FilterOperatorDefaultValue = FilterOperatorDefaultValue.Contains;
                column.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals | FilterOperatorDropDownItems.Contains | FilterOperatorDropDownItems.DoesNotContain;
                column.FilterOperandStyle = FilterOperandStyle.UseColumnEditor;
                
                // Flag cells hold Bitmaps, which have no natural order. Sorting and grouping
                // therefore go through FlagComparer, and group values come from FlagEvaluator.
                column.SortComparer = new FlagComparer();
                column.GroupByComparer = new FlagComparer();
                column.GroupByEvaluator = new FlagEvaluator();
            }
        }

        private void ultraGrid1_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Picks vertical-only or both scrollbars from the total width of the visible band 0
        /// columns. The columnHeader argument is not read.
        /// </summary>
        private void checkIfScrollBarsNeeded(Infragistics.Win.UltraWinGrid.ColumnHeader[] columnHeader)
        {
            if (mBlnHideExtraBands)
            {
                HideExtraBands();
            }
            
            // Adds up visible columns, counting each at the larger of its resolved cell width and
            // its set width. Hidden columns and columns not in the layout add nothing.
            int headerWidth = 0;
            UltraWinGrid.ColumnEnumerator headers = this.ultraGrid1.DisplayLayout.Bands[0].Columns.GetEnumerator();
            using (headers)
            {
                while (headers.MoveNext())
                {
                    UltraWinGrid.UltraGridColumn header = headers.Current;
                    if (!header.Hidden && header.IsVisibleInLayout)
                    {
                        if (header.CellSizeResolved.Width > header.Width)
                        {
                            headerWidth += header.CellSizeResolved.Width;
                        }
                        else
                        {
                            headerWidth += header.Width;
                        }

                    }
                }
            }
            // Keeps 40 pixels of slack. For example, on an 800-pixel grid, columns of 300, 250 and
            // 200 sum to 750, which is below 760, so only the vertical bar is shown. A third
            // column of 220 makes 770, and both bars are shown.
            if (headerWidth < this.ultraGrid1.Width - 40)
            {

                if (this.ultraGrid1.DisplayLayout.Scrollbars != UltraWinGrid.Scrollbars.Vertical)
                {
                    this.ultraGrid1.DisplayLayout.Scrollbars = UltraWinGrid.Scrollbars.Vertical;
                }
            }
            else
            {
                if (this.ultraGrid1.DisplayLayout.Scrollbars != UltraWinGrid.Scrollbars.Both)
                {
                    this.ultraGrid1.DisplayLayout.Scrollbars = UltraWinGrid.Scrollbars.Both;
                }
            }
        }

        /// <summary>
        /// Each call builds a new navigator from the shell's navigation bar, screen detail and
        /// contextMenuStripNavBar, and replaces contextMenuNavigator. It hooks ItemClicked, gives
        /// the navigator's menu to the grid and registers that menu with Navigator.
        /// </summary>
        public void SetContextMenuNavigator()
        {
            this.contextMenuNavigator = new ContextMenuNavigator(RISShellView.getInstance().NavigationExplorerBar, 
                RISShellView.getInstance().mdsGuiScreenDetail, this.contextMenuStripNavBar);
            
            this.contextMenuNavigator.parentForm = RISShellView.getInstance();
            EventHelper.RegisterEvent(this.contextMenuNavigator,"ItemClicked", new ContextMenuNavigator.ItemClickedEventHandler(this.contextMenuNav_ItemClicked));
            
            ultraGrid1.ContextMenuStrip = this.contextMenuNavigator.mMenu;
            
            Navigator.Instance.registerContextMenu(ultraGrid1.ContextMenuStrip);

        }


        /// <summary>
        /// Replaces the grid's menu with an empty strip so right-click shows nothing. The
        /// contextMenuNavigator field keeps its old value.
        /// </summary>
        public void DisableContextMenuNavigator()
        {
            ultraGrid1.ContextMenuStrip = new ContextMenuStrip();
        }

        public string Caption
        {
            get
            {
                // An item's text is empty, not null, until it is set (Mono's ToolStripItem starts with null).
                return tslCaption.Text ?? string.Empty;
            }
            set
            {
                // A non-empty caption hides the grip and shows the label. An empty one hides the
                // label but leaves its old Text, so the getter still returns the previous caption.
                // The separator is hidden in both branches.
                if (value.Length > 0)
                {
                    tsMyViewToolStrip.GripStyle = ToolStripGripStyle.Hidden;
                    tslCaption.Text = value;
                    tslCaption.Visible = true;
                    toolStripSeparator1.Visible = false;
                }
                else
                {
                    tsMyViewToolStrip.GripStyle = ToolStripGripStyle.Visible;
                    tslCaption.Visible = false;
                    toolStripSeparator1.Visible = false;
                }
            }
        }

        /// <summary>
        /// Walks up the parent chain and prepends each name, so the path reads from the root down
        /// and ends with a dot. For a control inside panel "pnl" on form "Main", the result is
        /// "Main.pnl.". The control's own name is not included, and the result is "" when there is
        /// no parent.
        /// </summary>
        private string GetPathToWorkList()
        {
            string path = "";
            for (Control parent = this.Parent; parent != null; parent = parent.Parent)
            {
                path = parent.Name + "." + path;
            }
            return path;
        }

        void contextMenuNav_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Logger.Log(100733m);
            // Only items whose Tag is an ExplorerBarWork.ContextMenuItem launch anything. Other
            // clicked items are ignored.
            if (e.ClickedItem.Tag is ExplorerBarWork.ContextMenuItem)
            {
                ContextMenuItem item = e.ClickedItem.Tag as ExplorerBarWork.ContextMenuItem;
                NavItemLauncher.Instance.Launch(item);
                
            }
        }

        void contextMenuNav_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Logger.Log(100733m);
            // Same logic as contextMenuNav_DropDownItemClicked. This is the handler hooked to the
            // navigator's ItemClicked event.
            if (e.ClickedItem.Tag is ExplorerBarWork.ContextMenuItem)
            {
                ContextMenuItem item = e.ClickedItem.Tag as ExplorerBarWork.ContextMenuItem;
                NavItemLauncher.Instance.Launch(item);
            }
        }

        #region Data Binding

        /// <summary>
        /// Read-only access to mContext, which starts null.
        /// </summary>
        public RISContext CurrentContext
        {
            get { return this.mContext; }
        }

        #endregion

		/// <summary>
		/// A Bitmap is an Image, so this overload and the next both just set the picture box image.
		/// </summary>
		public void setPicture(Bitmap aBitmap)
		{
            this.pictureBox1.Image = aBitmap;
        }

		public void setPicture(Image image)
		{
            this.pictureBox1.Image = image;
        }

        /// <summary>
        /// Returns whatever layout has been stored, or null until one is assigned.
        /// </summary>
        public UltraGridLayout MyDefaultLayout
        {
            get { return this.mMyDefaultLayout; }
        }

        public UltraGridLayout MyDefaultGridLayout
        {
            get { return this.mMyDefaultGridLayout; }
        }


        /// <summary>
        /// This will be true for an inbox or outbox when it is loaded. It will only be false when worklists are hidden,
        /// which will only be done from the context menu of the navigation bar.
        /// </summary>
        public bool ShowContextMenu
        {
            get
            {
                return this.bShowContextMenu;
            }
            // Setting true rebuilds the navigator through SetContextMenuNavigator every time, even
            // when the value is already true. Setting false swaps in an empty menu.
            set
            {
                this.bShowContextMenu = value;

                if (bShowContextMenu)
                {
                    SetContextMenuNavigator();
                }
                else
                {
                    DisableContextMenuNavigator();
                }
            }
        }



        /// <summary>
        /// Runs when the grid builds its layout, for example after data binding. Date columns
        /// switch from per-change filtering to filtering when the user leaves the filter cell, so a
        /// half-typed date is not applied.
        /// </summary>
        private void ultraGrid1_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            Logger.Log(101001m);
            
            UltraGridColumn column;
            UltraWinGrid.ColumnEnumerator headers = e.Layout.Bands[0].Columns.GetEnumerator();

            using (headers)
            {               
                while (headers.MoveNext())
                {
                    column = headers.Current;
                    // Matches on the type's short Name against sDATETIME_COL_DATATYPE_NAME. Other
                    // columns keep their existing trigger.
                    if (BaseWorkListControl.sDATETIME_COL_DATATYPE_NAME == column.DataType.Name)
                    {
                        column.FilterEvaluationTrigger = FilterEvaluationTrigger.OnLeaveCell;
                    }                               
                }
            }
        }


        #region Filter Coordination

        /// <summary>
        /// Only the "flags" column gets the custom dialog. For other columns the grid shows its own
        /// dialog.
        /// </summary>
        void ultraGrid1_BeforeCustomRowFilterDialog(object sender, BeforeCustomRowFilterDialogEventArgs e)
        {
            Logger.Log(100996m);
            if (e.Column.Key == "flags")
            {
                // Cancelling stops the grid from opening its built-in custom filter dialog for the
                // image column.
                e.Cancel = true;
                MyCustomRowFilterDialog custom = new MyCustomRowFilterDialog();

                System.Windows.Forms.DialogResult dr = custom.ShowDialog(this);

                if (dr == DialogResult.OK)
                {
                    // Enum.Parse throws ArgumentException if custom.Operator is not a member name
                    // of FilterComparisionOperator.
                    FilterComparisionOperator op = (FilterComparisionOperator)Enum.Parse(typeof(FilterComparisionOperator), custom.Operator);

                    // Clearing first leaves exactly one flag condition, so repeated use of the
                    // dialog replaces the filter instead of stacking conditions.
                    this.ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].ClearFilterConditions();
                    this.ultraGrid1.DisplayLayout.Bands[0].ColumnFilters["flags"].FilterConditions.Add(new FlagFilterCondition(
                        this.ultraGrid1.DisplayLayout.Bands[0].Columns["flags"],
                        (FilterComparisionOperator)Enum.Parse(typeof(FilterComparisionOperator), custom.Operator), custom.Result
                        ));

                    // The filter was changed in code, so the after-filter handler is called
                    // directly, with null sender and args.
                    ultraGrid1_AfterRowFilterChanged(null, null);


                    // For a pageable site worklist, filtering only the loaded page is not enough.
                    // The global refresh event asks every subscriber, this control included, to
                    // reload.
                    if ((this.Controller is WorklistViewControllerForSiteWorklist) && ((WorklistViewControllerForSiteWorklist)this.Controller).Pageable)
                    {
                        GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                    }
                }
                // The dialog is disposed whether the user chose OK or not.
                custom.Dispose();
            }

        }

        /// <summary>
        /// For filter-row cells whose column is a DateTime, shows the current culture's short date
        /// pattern in lower case as the tooltip. For example, "M/d/yyyy" becomes "m/d/yyyy".
        /// </summary>
        private void ultraGrid1_MouseEnterElement(object sender, UIElementEventArgs e)
        {
            if (e.Element is FilterCellUIElement)
            {
                UltraGridCell cell = e.Element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
                if (cell.IsFilterRowCell && cell.Column.DataType.FullName == "System.DateTime")
                {
                    cell.ToolTipText = System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortDatePattern.ToString().ToLower();
                }
            }
        }

        #endregion
    }
}
