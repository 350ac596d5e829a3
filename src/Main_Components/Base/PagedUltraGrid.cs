/*
 * Wraps an UltraGrid and a view toolbar in a user control that loads rows through a
 * caller-supplied delegate, passing it the first band's filters and sorts. RefreshGridData starts
 * a worker thread that runs DoRefresh, which reads grid state on the UI thread, calls the
 * delegate, and posts ReLoadGridLayout back to bind the data and restore expansion, selection,
 * scroll position and second-band settings. The bGridCurrentlyRefreshing flag spans that whole
 * path so overlapping requests drop out. Filter edits and page clicks start short timers instead
 * of refreshing at once. Expanded and active rows are matched by primary key values, so they
 * survive a rebind.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Timers;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Controls.MyViews;
using Velneto.LandeTor.UI.Main_Components.MyViews;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Owf.Controls;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// PagedUltraGrid, a user control that allows:
    ///     Refresh, Paging, Sorting, Filtering
    ///     Show and hide columns and to organize them using the Column Selector
    ///     MyViews support
    ///     AutoRefresh support
    /// </summary>
    public class PagedUltraGrid : UserControl
    {
        #region Delegates declarations
        /// <summary>
        /// Pointer to the user's refresh method
        /// </summary>
        private Func<List<PagedFilter>, List<PagedSort>, GridDataContainer> dlgRefreshMethod;

        /// <summary>
        /// Delegate declaration for the AfterSelectChange event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PagedUltraGridAfterSelectChangeEventHandler(object sender, PagedUltraGridAfterSelectChangeEventArgs e);

        /// <summary>
        /// Delegate declaration for the RowRightClicked event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void PagedUltraGridRowRightClickEventHandler(object sender, PagedUltraGridRowRightClickEventArgs e);
        #endregion

        #region Events
        /// <summary>
        /// PageChanged event
        /// fires after page buttons are pressed to indicate what page we are on currently
        /// </summary>
        public event EventHandler PageChanged;

        /// <summary>
        /// AfterSelectChange event
        /// </summary>
        public event PagedUltraGridAfterSelectChangeEventHandler AfterSelectChange;

        /// <summary>
        /// BeforeRowExpanded event
        /// </summary>
        public event CancelableRowEventHandler BeforeRowExpanded;

        /// <summary>
        /// BeforeGridRefreshed event
        /// </summary>
        public event EventHandler BeforeGridRefreshed;

        /// <summary>
        /// AfterGridRefreshed event
        /// </summary>
        public event EventHandler AfterGridRefreshed;

        /// <summary>
        /// AfterViewChanged event
        /// </summary>
        public event EventHandler AfterViewChanged;

        /// <summary>
        /// BeforeFilterStart event
        /// </summary>
        public event EventHandler BeforeFilterStart;

        /// <summary>
        /// ClickUp event
        /// </summary>
        public event MouseEventHandler MouseUp;

        /// <summary>
        /// HeaderRightClick event
        /// </summary>
        public event MouseEventHandler HeaderRightClick;

        /// <summary>
        /// RowRightClicked event
        /// </summary>
        public event PagedUltraGridRowRightClickEventHandler RowRightClicked;

        /// <summary>
        /// InitializeRow event
        /// </summary>
        public event InitializeRowEventHandler InitializeRow;

        /// <summary>
        /// ClickCell event
        /// </summary>
        public event ClickCellEventHandler ClickCell;

        /// <summary>
        /// KeyUp event
        /// </summary>
        public event KeyEventHandler KeyUp;
        #endregion

        #region Public parameters
        /// <summary>
        /// The grid's active row scroll region
        /// </summary>
        public RowScrollRegion ActiveRowScrollRegion
        {
            // Pass-through to the inner grid; ExpandRows and ReLoadGridLayout also write its
            // ScrollPosition from nScrollbarPosition, so a value set here can be overwritten by
            // the next refresh.
            get
            {
                return this.ugGrid.ActiveRowScrollRegion;
            }

            set
            {
                this.ugGrid.ActiveRowScrollRegion = value;
            }
        }

        /// <summary>
        /// The grid's active row
        /// </summary>
        public UltraGridRow ActiveRow
        {
            get
            {
                return this.ugGrid.ActiveRow;
            }

            set
            {
                this.ugGrid.ActiveRow = value;
            }
        }

        /// <summary>
        /// True: Display column chooser 
        /// False: don't display column chooser
        /// </summary>
        public bool AllowColumnChooser
        {
            // Read by ugGrid_MouseUp together with two GUIConfiguration switches; when false,
            // right-clicking any header never opens the column selector menu.
            get
            {
                return bAllowColumnChooser;
            }

            set
            {
                bAllowColumnChooser = value;
            }
        }

        /// <summary>
        /// Receives a list of ColumnDisplayFormat and sets the columns accordingly
        /// </summary>
        public List<ColumnDisplayFormat> ColumnFormat
        {
            get
            {
                return lstFormats;
            }

            set
            {
                // Formats are applied at once to whatever bands and columns currently exist;
                // entries whose band or column is missing are skipped and only take effect after
                // the next refresh calls FormatColumns again.
                lstFormats = value;
                FormatColumns();
            }
        }

        /// <summary>
        /// DisplayDateAndTime
        /// determines whether or not the time should be displayed
        /// </summary>
        public bool DisplayDateAndTime
        {
            get
            {
                return bTimeDisplay;
            }

            set
            {
                // Read by FormatStandard, so a change shows only after the next FormatColumns
                // call, for example on the next refresh or when ColumnFormat is set.
                bTimeDisplay = value;
            }
        }

        /// <summary>
        /// PageNumber
        /// indicates what page we are currently on
        /// </summary>
        public int PageNumber
        {
            get
            {
                // Updated by the paging buttons before the paging timer fires and overwritten from
                // a PagedDataContainer after each load. The refresh delegate receives only filters
                // and sorts, so this property is where the current page can be read from.
                return nPageNum;
            }
        }

        /// <summary>
        /// NumOfPages
        /// calculates the ammount of pages the grid has
        /// </summary>
        public int NumOfPages
        {
            get
            {
                int nPages = 1;
                // Non-paged containers count as a single page. For a paged container with 45 total
                // rows and 20 rows per page, 45 / 20 = 2.25 is rounded up to 3 pages; a zero row
                // count or zero page size leaves the result at 1.
                if (this.dsGridDataSource is PagedDataContainer)
                {
                    if (this.dsGridDataSource.EntireRowsCount > 0
                        && ((PagedDataContainer)this.dsGridDataSource).RowsPerPage > 0)
                    {
                        double dRes = ((double)this.dsGridDataSource.EntireRowsCount / (double)((PagedDataContainer)this.dsGridDataSource).RowsPerPage);
                        nPages = Convert.ToInt32(Math.Ceiling(dRes));
                        if (nPages < 1)
                        {
                            nPages = 1;
                        }
                    }
                }

                return nPages;
            }
        }

        /// <summary>
        /// RowsPerPage
        /// indicates how many rows we display per page
        /// </summary>
        public int RowsPerPage
        {
            get
            {
                // For a non-paged container the whole row count is treated as one page, so the
                // status bar shows rows 1 to the total.
                int nRows = this.dsGridDataSource.EntireRowsCount;
                if (this.dsGridDataSource is PagedDataContainer)
                {
                    nRows = ((PagedDataContainer)this.dsGridDataSource).RowsPerPage;
                }

                return nRows;
            }
        }

        /// <summary>
        /// GridDataSource
        /// Gets or sets the grid's data source
        /// </summary>
        public GridDataContainer GridDataSource
        {
            get
            {
                return this.dsGridDataSource;
            }

            set
            {
                // A null value throws here when DataSet is read, before any field other than the
                // container reference is changed.
                this.dsGridDataSource = value;
                this.ugGrid.DataSource = this.dsGridDataSource.DataSet;
                // The page number is taken from the container so the status bar and paging buttons
                // agree with the data just bound.
                if (this.dsGridDataSource is PagedDataContainer)
                {
                    nPageNum = ((PagedDataContainer)this.dsGridDataSource).PageNumber;
                }

                FormatColumns();
                // Formatting runs before re-expansion so rows are expanded against the final
                // column layout; ExpandRows also restores the remembered active row and scroll
                // position.
                ExpandRows();
            }
        }

        /// <summary>
        /// Selected
        /// </summary>
        public Selected Selected
        {
            get
            {
                return ugGrid.Selected;
            }
        }

        /// <summary>
        /// RefreshMethod
        /// Gets or sets a pointer to the user's refresh method\
        /// </summary>
        public Func<List<PagedFilter>, List<PagedSort>, GridDataContainer> RefreshMethod
        {
            get
            {
                return this.dlgRefreshMethod;
            }

            set
            {
                // A null value is ignored and the previous delegate kept; any non-null value
                // starts a refresh with the progress indicator right away.
                if (value != null)
                {
                    this.dlgRefreshMethod = value;
                    RefreshGridData(true);
                }
            }
        }

        /// <summary>
        /// FirstBandPrimaryKeyColumnNames
        /// sets the first band primary key column name
        /// The grid uses this to decide what is each row when expanding/collapsing
        /// </summary>
        public List<String> FirstBandPrimaryKeyColumnNames
        {
            get
            {
                return this.lstPrimaryKeyColumnName;
            }

            set
            {
                // These names drive every row match in the control: the expanded-row list, the
                // remembered active row, and ExpandRows. With an empty list every stored row
                // matches every grid row, and the first grid row becomes active after a refresh.
                this.lstPrimaryKeyColumnName = value;
            }
        }

        /// <summary>
        /// BandsCount
        /// Gets the number of bands the grid has
        /// </summary>
        public int BandsCount
        {
            get
            {
                int nRetVal = 0;
                // Returns the smaller of the depth limit and the number of bands present. The
                // constructor sets the limit to 2, so with three bands in the data only bands 0
                // and 1 are visited by FormatStandard and AdjustFilterCell.
                if (ugGrid.DisplayLayout.MaxBandDepth < ugGrid.DisplayLayout.Bands.Count)
                {
                    nRetVal = ugGrid.DisplayLayout.MaxBandDepth;
                }
                else 
                {
                    nRetVal = ugGrid.DisplayLayout.Bands.Count;
                }

                return nRetVal;
            }
        }

        /// <summary>
        /// SelectTypeRow
        /// gets or sets whether the grid allows selection when clicking a row
        /// </summary>
        public SelectType SelectTypeRow
        {
            get
            {
                return ugGrid.DisplayLayout.Override.SelectTypeRow;
            }

            set 
            {
                ugGrid.DisplayLayout.Override.SelectTypeRow = value;
            }
        }

        /// <summary>
        /// FitStyle
        /// gets the grid's auto fit style
        /// </summary>
        public AutoFitStyle FitStyle
        {
            get
            {
                return ugGrid.DisplayLayout.AutoFitStyle;
            }

            set 
            {
                ugGrid.DisplayLayout.AutoFitStyle = value;
            }
        }

        /// <summary>
        /// Rows
        /// Gets the grids rows
        /// </summary>
        public RowsCollection Rows
        {
            get
            {
                return ugGrid.Rows;
            }
        }

        /// <summary>
        /// Bands
        /// Gets the grids bands
        /// </summary>
        public BandsCollection Bands
        {
            get
            {
                return ugGrid.DisplayLayout.Bands;
            }
        }

        /// <summary>
        /// DisplayLayout
        /// Gets the Display layout of the grid
        /// </summary>
        public UltraGridLayout DisplayLayout
        {
            get
            {
                return ugGrid.DisplayLayout;
            }
        }
        #endregion

        #region Private properties
        /// <summary>
        /// Starts as an empty container so properties such as RowsPerPage and
        /// GetRowCountForStatusBar have an object to read before the first load. DoRefresh replaces
        /// it with whatever the delegate returns, including null.
        /// </summary>
        private GridDataContainer dsGridDataSource = new GridDataContainer();

        /// <summary>
        /// Lock object for DoRefresh. Monitor.TryEnter is used, so a second worker arriving while
        /// one holds it returns at once without calling the delegate.
        /// </summary>
        private Object objRefeshMethodBox = new Object();

        /// <summary>
        /// nPageNumber:
        /// Indicates what page number we are currently on
        /// </summary>
        private int nPageNum = 1;

        /// <summary>
        /// lstExpandedRows
        /// keeps all row mapping that are expanded
        /// </summary>
        private List<DataRow> lstExpandedRows = new List<DataRow>();

        /// <summary>
        /// bTimeDisplay
        /// indicates if the grid should display time in the date time columns
        /// </summary>
        private bool bTimeDisplay = false;

        /// <summary>
        /// DATETIME_COL_DATATYPE_NAME
        /// </summary>
        private const string DATETIME_COL_DATATYPE_NAME = "DateTime";

        /// <summary>
        /// LOG_LEVEL_L5, LOG_LEVEL_L6
        /// logging levels used by the grid
        /// </summary>
        private const decimal LOG_LEVEL_L5 = 125287m;
        private const decimal LOG_LEVEL_L6 = 125288m;

        /// <summary>
        /// ugCurrentlyFiltered
        /// keeps the cell that is currently being filtered
        /// </summary>
        private UltraGridCell ugCurrentlyFiltered = null;

        /// <summary>
        /// dctFirstBandActiveRowPrimaryKey
        /// keeps the primary key values of the first band active row
        /// </summary>
        Dictionary<string, object> dctFirstBandActiveRowPrimaryKey = new Dictionary<string, object>();

        /// <summary>
        /// nScrollbarPosition
        /// keeps the grid's scroll bar position
        /// </summary>
        private int nScrollbarPosition = int.MinValue;

        /// <summary>
        /// strFilter
        /// keeps the applied filters
        /// </summary>
        private string strFilter = string.Empty;

        /// <summary>
        /// prgLoading
        /// Shows the grid in progress while loading
        /// </summary>
        OwfProgressControl prgLoading = new OwfProgressControl();

        /// <summary>
        /// bAutoRefreshActive
        /// indicates if the grid should automatically refresh every few minutes
        /// </summary>
        private bool bAutoRefreshActive = false;

        /// <summary>
        /// lstPrimaryKeyColumnName
        /// contains the column names that represent the first band itens PK
        /// </summary>
        private List<String> lstPrimaryKeyColumnName = new List<String>();

        /// <summary>
        /// lstFormats
        /// keeps the columns formats for the grid
        /// </summary>
        private List<ColumnDisplayFormat> lstFormats = new List<ColumnDisplayFormat>();

        /// <summary>
        /// bSortRefreshRequired
        /// indicates if the grid should do refresh because a sort was done
        /// </summary>
        private bool bSortRefreshRequired = false;

        /// <summary>
        /// bAllowColumnChooser
        /// indicates if the grid can have column chooser
        /// </summary>
        private bool bAllowColumnChooser = true;

        /// <summary>
        /// bGridCurrentlyRefreshing:
        /// indicates if the grid is currently refreshing the grid - the grid cannot refresh
        /// if it already does it. it needs to wait to the first refreshing to end 
        /// </summary>
        private bool bGridCurrentlyRefreshing = false;

        /// <summary>
        /// dctSecondBandFilters
        /// holds the second band filters
        /// </summary>
        private Dictionary<string, FilterCondition> dctSecondBandFilters = new Dictionary<string, FilterCondition>();

        /// <summary>
        /// dctSecondBandSorts
        /// holds the second band sorts
        /// </summary>
        private Dictionary<string, SortIndicator> dctSecondBandSorts = new Dictionary<string, SortIndicator>();

        /// <summary>
        /// strFormName
        /// Holds the form's name which hosts the grid
        /// </summary>
        private String strFormName = String.Empty;

        /// <summary>
        /// tmrAutoRefresh;
        /// Holds a timer for auto refresh mechanizem
        /// </summary>
        private System.Timers.Timer tmrAutoRefresh = new System.Timers.Timer(60000);

        /// <summary>
        /// tmrFilterDelay
        /// Holds a timer for filter watching mechanizem
        /// </summary>
        private System.Timers.Timer tmrFilterDelay = new System.Timers.Timer(800);

        /// <summary>
        /// tmrPagingDelay
        /// Holds a timer for paging mechanizem
        /// </summary>
        private System.Timers.Timer tmrPagingDelay = new System.Timers.Timer(200);
        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public PagedUltraGrid()
        {
            // Designer setup must run first because every line below touches controls it creates.
            InitializeComponent();
            // Limits the grid to a parent band and one child band; the rest of the class treats
            // band index 0 as the paged data and band index 1 as the locally filtered and sorted
            // detail.
            this.ugGrid.DisplayLayout.MaxBandDepth = 2;

            // setup event handling for the my view tool strip control
            tsMyViews.RegisterEvent("RefreshClicked", new EventHandler(tsbRefresh_Click));
            // The toolbar raises named events; each is routed to the same handler a button click
            // would use, so toolbar and grid share one paging and refresh path.
            tsMyViews.RegisterEvent("NextClicked", new EventHandler(tsbNextPage_Click));
            tsMyViews.RegisterEvent("PreviousClicked", new EventHandler(tsbPreviousPage_Click));
            tsMyViews.RegisterEvent("ClearFiltersClicked", new EventHandler(tsbClearFilters_Click));
            tsMyViews.RegisterEvent("AfterViewLoaded", new EventHandler(tsMyViews_AfterViewLoaded));
        }

        private void tsMyViews_AfterViewLoaded(object sender, EventArgs e)
        {
            // Replays the filter-changed handler for band 0 so that the filter summary tooltip,
            // the clear-filters button and, for paged data, the delayed server refresh all reflect
            // the filters the loaded view brought in. Band 0 must have at least one column and one
            // column filter, or this indexer throws.
            ugGrid_AfterRowFilterChanged(null, new AfterRowFilterChangedEventArgs(this.ugGrid.DisplayLayout.Bands[0].Columns[0], this.ugGrid.DisplayLayout.Bands[0].ColumnFilters[0]));
            AfterViewLoaded(EventArgs.Empty);
        }

        #region private methods
        
        private void tmrPagingDelay_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The paging timer is used as a one-shot: the handler is detached and the timer
            // disabled before anything else, so one burst of page clicks yields one refresh 250 ms
            // after the last restart.
            Logger.Log(LOG_LEVEL_L5, "Paging delay elapsed");
            this.tmrPagingDelay.UnRegisterEvent("Elapsed", new ElapsedEventHandler(tmrPagingDelay_Elapsed));
            this.tmrPagingDelay.Enabled = false;
            // A new page is shown from the top; ReLoadGridLayout applies this position after
            // binding.
            nScrollbarPosition = 0;

            Logger.Log(LOG_LEVEL_L5, "Calling grid refresh");
            // System.Timers.Timer raises Elapsed on a pool thread, so the refresh is posted to the
            // UI thread that owns the grid.
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke((Action)(() =>
                {
                    RefreshGridData(false);
                }));
            }
        }

        private void tmrFilterDelay_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Filter delay elapsed");
            // The handler is detached so one filter edit produces one refresh. BeforeFilterStart
            // below is raised on the timer's thread, not on the UI thread, before the refresh is
            // posted.
            this.tmrFilterDelay.UnRegisterEvent("Elapsed", new ElapsedEventHandler(tmrFilterDelay_Elapsed));
            FilterStart(EventArgs.Empty);

            Logger.Log(LOG_LEVEL_L5, "Calling grid refresh");
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke((Action)(() => 
                {
                    RefreshGridData(false);
                }));
            }
        }

        private void tmrAutoRefresh_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Auto refresh timer elapsed");
            // Skips the tick when a refresh is already running. The flag is read on the timer
            // thread; ReLoadGridLayout restarts this timer when each load ends, so the interval
            // counts from the end of the last refresh.
            if (bGridCurrentlyRefreshing == false)
            {
                if (this.InvokeRequired == true)
                {
                    this.BeginInvoke((Action)(() =>
                    {
                        RefreshGridData(false);
                    }));
                }
            }
        }

        private void tsbRefresh_Click(object sender, EventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Refresh clicked");
            if (bGridCurrentlyRefreshing == false)
            {
                // The refresh runs on a worker and reloads later through BeginInvoke, so setting
                // the scroll position to zero after this call still takes effect when
                // ReLoadGridLayout applies it.
                RefreshGridData(true);
                nScrollbarPosition = 0;
            }
        }

        private void tsbNextPage_Click(object sender, EventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Next page clicked");
            // The page moves only within the current page count; for example on page 3 of 3 it
            // stays at 3. The second check pulls the page back if the page count dropped below it.
            if ((nPageNum + 1) <= NumOfPages)
            {
                nPageNum++;
            }

            if (nPageNum > NumOfPages)
            {
                nPageNum = NumOfPages;
            }

            // PageChanged fires with the new number before any data is fetched; the data follows
            // when the paging timer elapses.
            PageChange(e);
            Logger.Log(LOG_LEVEL_L5, "Page number set to: " + nPageNum.ToString());
            HandlePagingButtons();
            StartPagingDelayTimer(); // must be after the page number is set
        }

        private void tsbPreviousPage_Click(object sender, EventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Previous page clicked");
            // Mirror of the next-page handler: the page never goes below 1, and the event, button
            // update and delayed refresh follow in the same order.
            if ((nPageNum - 1) >= 1)
            {
                nPageNum--;
            }

            if (nPageNum < 1)
            {
                nPageNum = 1;
            }

            PageChange(e);
            Logger.Log(LOG_LEVEL_L5, "Page number set to: " + nPageNum.ToString());
            HandlePagingButtons();
            StartPagingDelayTimer(); // must be after the page number is set
        }

        private void columnSelectorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Column selector menu item clicked");
            // The chooser form gets the inner grid itself, so column visibility and order changes
            // it makes apply directly to the grid.
            GridColumnChooser columnWindow = new GridColumnChooser(ugGrid);
            columnWindow.StartPosition = FormStartPosition.CenterParent;
            Logger.Log(LOG_LEVEL_L5, "Opening column selector form");
            columnWindow.ShowDialog(this);
        }

        private void tsbClearFilters_Click(object sender, EventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Clear all filters clicked");
            // Only band 0 filters are cleared; second-band filters kept in dctSecondBandFilters
            // are reapplied on the next load.
            this.ugGrid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
            strFilter = string.Empty;
            tsMyViews.ClearFiltersButton.Visible = false;
            tsMyViews.RevealFiltersButton.Visible = false;
            tsMyViews.RevealFiltersButton.ToolTipText = string.Empty;
            // Clearing the remembered filter cell stops ReLoadGridLayout from putting the cursor
            // back into a filter cell after this refresh.
            ugCurrentlyFiltered = null;
            RefreshGridData(false);
        }

        private void ugGrid_BeforeRowExpanded(object sender, CancelableRowEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Before row expanded");
            // The grid row is copied into a detached DataRow so the record can be recognised by
            // key values after a rebind creates new grid row objects; a row whose keys are already
            // stored is not added twice.
            if (!DoesExpandedListContainsRow(e.Row))
            {
                lstExpandedRows.Add(GetDataRowByGridRow(e.Row));
            }

            // Remembering the expanded row's keys makes it the active row again when ExpandRows
            // runs after the next load.
            dctFirstBandActiveRowPrimaryKey.Clear();
            foreach (String strKey in lstPrimaryKeyColumnName)
            {
                if (e.Row.Cells.Exists(strKey))
                {
                    dctFirstBandActiveRowPrimaryKey.Add(strKey, e.Row.Cells[strKey].Value);
                }
            }

            nScrollbarPosition = this.ugGrid.ActiveRowScrollRegion.ScrollPosition;
            // Subscribers receive the grid's cancelable arguments, so they can cancel the
            // expansion after the row has already been recorded in the expanded list.
            RowExpended(e);
        }

        private void ugGrid_AfterRowExpanded(object sender, RowEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "After row expanded");
            nScrollbarPosition = this.ugGrid.ActiveRowScrollRegion.ScrollPosition;
                
            // Re-running ExpandRows after any expansion reopens rows stored in the list;
            // ExpandRows detaches this handler while it expands, which keeps the call from
            // recursing.
            ExpandRows();
        }

        private void ugGrid_BeforeRowCollapsed(object sender, CancelableRowEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Before row collapsed");
            // Collapsing removes the matching stored row, so it stays closed after the next
            // refresh; the collapsed row becomes the remembered active row.
            if (DoesExpandedListContainsRow(e.Row))
            {
                RemoveRowFromExpandedList(GetDataRowByGridRow(e.Row));
            }

            dctFirstBandActiveRowPrimaryKey.Clear();
            foreach (String strKey in lstPrimaryKeyColumnName)
            {
                if (e.Row.Cells.Exists(strKey))
                {
                    dctFirstBandActiveRowPrimaryKey.Add(strKey, e.Row.Cells[strKey].Value);
                }
            }

            nScrollbarPosition = this.ugGrid.ActiveRowScrollRegion.ScrollPosition;
        }

        private void ugGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            RowInit(e);
        }

        private void ugGrid_AfterRowRegionScroll(object sender, RowScrollRegionEventArgs e)
        {
            // Every scroll is recorded so each refresh can restore the user's position.
            nScrollbarPosition = e.RowScrollRegion.ScrollPosition;
        }

        private void ugGrid_FilterCellValueChanged(object sender, FilterCellValueChangedEventArgs e)
        {
            // Band 0 filters are evaluated by the refresh delegate, while band 1 filters are
            // applied by the grid itself and kept in dctSecondBandFilters so ReLoadGridLayout can
            // reapply them.
            if (e != null && e.FilterCell.Band.Index == 0)
            {
                if (DATETIME_COL_DATATYPE_NAME == e.FilterCell.Column.DataType.Name)
                {
                    ColumnFilter cfColumnFilter = this.ugGrid.DisplayLayout.Bands[0].ColumnFilters[e.FilterCell.Column.Key];
                    UltraGridColumn ugColumn = e.FilterCell.Column;
                    DateTime dtResult;
                    // A date condition is added only when the typed text parses as a date.
                    // Otherwise the text is cut to the length of a short date string and tried
                    // again.
                    if (DateTime.TryParse(e.FilterCell.Text, out dtResult))
                    {
                        cfColumnFilter.FilterConditions.Add(new DateFilterCondition(ugColumn, e.FilterCell.FilterOperator, e.FilterCell.Value));
                    }
                    else
                    {
                        // TryParse leaves dtResult at its default value on failure, so this string
                        // only measures the culture's short date length. With pattern M/d/yyyy the
                        // default value formats as 1/1/0001, eight characters, so only the first
                        // eight typed characters are parsed.
                        string dateString = dtResult.ToShortDateString();

                        if (e.FilterCell.Text.Length >= dateString.Length)
                        {
                            string input = e.FilterCell.Text.Substring(0, dateString.Length);
                            if (DateTime.TryParse(input, out dtResult))
                            {
                                cfColumnFilter.FilterConditions.Add(new DateFilterCondition(ugColumn, e.FilterCell.FilterOperator, e.FilterCell.Value));
                            }
                        }
                    }
                }
            }
            else if (e != null && e.FilterCell.Band.Index == 1)
            {
                // Any older entry for this column is removed first, so the dictionary holds at
                // most one condition per second-band column.
                for (int i = dctSecondBandFilters.Count - 1; i >= 0; i--)
                {
                    if (dctSecondBandFilters.ContainsKey(e.FilterCell.Column.Key))
                    {
                        dctSecondBandFilters.Remove(e.FilterCell.Column.Key);
                    }
                }

                // An empty or blank filter cell leaves the column out of the dictionary, so the
                // next reload does not reapply a filter for it.
                if (e.FilterCell.Value != null && ExtensionMethods.IsNullEmptyOrSpaces(e.FilterCell.Text) == false)
                {
                    dctSecondBandFilters.Add(e.FilterCell.Column.Key, new FilterCondition(e.FilterCell.Column, e.FilterCell.FilterOperator, e.FilterCell.EditorResolved.Value));
                    this.ugGrid.DisplayLayout.Bands[1].ColumnFilters[e.FilterCell.Column.Key].FilterConditions.Add(new FilterCondition(e.FilterCell.Column, e.FilterCell.FilterOperator, e.FilterCell.EditorResolved.Value));
                }
            }
        }

        private void ugGrid_CellDataError(object sender, CellDataErrorEventArgs e)
        {
            // Only invalid input in a DateTime column is handled here; for those the value is
            // restored, the cell stays in edit mode, and the grid's own error is suppressed after
            // the message is shown.
            if (sender is UltraGrid && DATETIME_COL_DATATYPE_NAME == ((UltraGrid)sender).ActiveCell.Column.DataType.Name)
            {
                MessageBoxCS.Show("Invalid date", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Error, true);
                e.RaiseErrorEvent = false;
                e.RestoreOriginalValue = true;
                e.StayInEditMode = true;
            }
        }

        private void ugGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The right-to-left setting is applied each time the layout is initialised, which
            // happens when new data is bound.
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                this.ugGrid.RightToLeft = RightToLeft.Yes;
                MirrorHelper.UltraGridRightToLeftChange(this.ugGrid);
            }

            foreach (UltraGridColumn ugColumn in e.Layout.Bands[0].Columns)
            {
                if (DATETIME_COL_DATATYPE_NAME == ugColumn.DataType.Name)
                {
                    // Date filters are evaluated as the cell value changes, which triggers
                    // FilterCellValueChanged for date columns on each edit.
                    ugColumn.FilterEvaluationTrigger = FilterEvaluationTrigger.OnCellValueChange;
                }
            }
        }

        private void ugGrid_MouseDown(object sender, MouseEventArgs e)
        {
            UIElement aUIElement = this.ugGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            // Only a left click on a header sets the flag, so AfterSortChange refreshes from the
            // data source for sorts the user starts, while sorts set by SetGridSorts or by a
            // loaded view stay local.
            if (e.Button == MouseButtons.Left)
            {
                if (IsHeader(aUIElement))
                {
                    Logger.Log(LOG_LEVEL_L5, "Header left clicked");
                    this.bSortRefreshRequired = true;
                }
            }
        }

        private void ugGrid_MouseUp(object sender, MouseEventArgs e)
        {
            // The outer MouseUp event is raised for every button before any header or row
            // handling.
            MouseClickUp(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));

            UIElement aUIElement = this.ugGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            if (e.Button == MouseButtons.Right)
            {
                if (IsHeader(aUIElement))
                {
                    HeaderRight(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta));
                    Logger.Log(LOG_LEVEL_L5, "Header right clicked");

                    // The header menu opens only if the column chooser is allowed here and the
                    // matching GUIConfiguration switch is on for the clicked band. GetBandIndex
                    // returns int.MinValue when no band is found, which matches neither band.
                    if ((GetBandIndex(aUIElement) == 0 && this.bAllowColumnChooser && GUIConfiguration.getInstance().AllowColumnPickerOnGridPrimaryBand) 
                        || (GetBandIndex(aUIElement) == 1 && this.bAllowColumnChooser && GUIConfiguration.getInstance().AllowColumnPickerOnGridInnerBand))
                    {
                        cmsHeaderContextMenu.Show(this.ugGrid, e.Location);
                    }
                }
                else if (IsRow(aUIElement))
                {
                    UltraGridRow ugRow = (UltraGridRow)aUIElement.GetContext(typeof(UltraGridRow));
                    // A right click inside an existing selection keeps that selection, so a
                    // context action can apply to several rows; a click outside it selects only
                    // the clicked row.
                    if (!this.ugGrid.Selected.Rows.Contains(ugRow))
                    {
                        this.ugGrid.Selected.Rows.Clear();
                        this.ugGrid.ActiveRow = ugRow;
                        this.ugGrid.Selected.Rows.Add(ugRow);
                    }

                    RowRight(new PagedUltraGridRowRightClickEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta, ugRow));
                    Logger.Log(LOG_LEVEL_L5, "Row right clicked");
                }
            }
        }

        private void ugGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "After sort changed, calling grid refresh");
            // Removing the last sort leaves no sorted columns, so nothing is refreshed or recorded
            // for that change.
            if (e.Band.SortedColumns.Count > 0)
            {
                if (e.Band.Index == 0)
                {
                    // The flag is reset before refreshing so one header click causes one server
                    // refresh even if the grid raises this event more than once.
                    if (this.bSortRefreshRequired)
                    {
                        this.bSortRefreshRequired = false;
                        RefreshGridData(false);
                    }
                }
                else
                {
                    // Second-band sorts are local; they are recorded here so ReLoadGridLayout can
                    // restore them after rebinding.
                    dctSecondBandSorts.Clear();
                    foreach (UltraGridColumn ugColumn in this.ugGrid.DisplayLayout.Bands[1].SortedColumns)
                    {
                        dctSecondBandSorts.Add(ugColumn.Key, ugColumn.SortIndicator);
                    }
                }
            }
        }

        private void ugGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Grid selected changed");
            // Only the first selected row's keys are remembered, so after a refresh ExpandRows
            // makes that row active again.
            if (ugGrid.Selected.Rows.Count > 0)
            {
                dctFirstBandActiveRowPrimaryKey.Clear();
                foreach (String strKey in lstPrimaryKeyColumnName)
                {
                    if (ugGrid.Selected.Rows[0].Cells.Exists(strKey))
                    {
                        dctFirstBandActiveRowPrimaryKey.Add(strKey, ugGrid.Selected.Rows[0].Cells[strKey].Value);
                    }
                }
            }

            nScrollbarPosition = this.ugGrid.ActiveRowScrollRegion.ScrollPosition;
            SelectChanged(new PagedUltraGridAfterSelectChangeEventArgs(e.Type, this.ugGrid.Selected));
        }

        private void ugGrid_AfterRowFilterChanged(object sender, AfterRowFilterChangedEventArgs e)
        {
            // Only band 0 changes are handled; second-band filters go through
            // FilterCellValueChanged.
            if (e != null && e.Column.Band.Index == 0)
            {
                Logger.Log(LOG_LEVEL_L5, "Filter changed");
                strFilter = string.Empty;
                // The active cell is the filter cell being typed in; ReLoadGridLayout puts the
                // cursor back there after the refresh.
                ugCurrentlyFiltered = this.ugGrid.ActiveCell;

                // Only paged data is refreshed from the source after a filter change, 800 ms after
                // this call; non-paged data is filtered by the grid alone.
                if (this.dsGridDataSource is PagedDataContainer)
                {
                    tmrFilterDelay.Interval = 800;
                    tmrFilterDelay.RegisterEvent("Elapsed", new ElapsedEventHandler(tmrFilterDelay_Elapsed));
                    tmrFilterDelay.Enabled = true;
                    tmrFilterDelay.Start();
                }

                // For date columns - parse fiter condition to dates(with time removed)
                var enumerator = this.ugGrid.DisplayLayout.Bands[0].Columns.GetEnumerator();
                using (enumerator as IDisposable)
                {
                    while (enumerator.MoveNext())
                    {
                        UltraGridColumn ugColumn = enumerator.Current;
                        if (DATETIME_COL_DATATYPE_NAME == ugColumn.DataType.Name)
                        {
                            ColumnFilter cfColumnFilter = this.ugGrid.DisplayLayout.Bands[0].ColumnFilters[ugColumn];
                            if (cfColumnFilter.FilterConditions.Count > 0)
                            {
                                // Only the first condition is checked; when it is not yet a
                                // DateFilterCondition a wrapped copy of it is appended to the same
                                // column filter.
                                if (!(cfColumnFilter.FilterConditions[0] is DateFilterCondition))
                                {
                                    DateFilterCondition datefilt = new DateFilterCondition(cfColumnFilter.FilterConditions[0]);

                                    cfColumnFilter.FilterConditions.Add(datefilt);
                                }
                            }
                        }
                    }
                }

                // Builds the tooltip text, one line group per filtered column. For a column
                // captioned Name with an operator translated as Contains and values ab and cd
                // joined by Or, the text is Name contains, newline, tab, then " ab or" plus a tab
                // and " cd".
                for (int i = 0; i < this.ugGrid.DisplayLayout.Bands[0].ColumnFilters.Count; i++)
                {
                    string strTempFilter = string.Empty;
                    System.Collections.IEnumerator filterEnumerator = ((System.Collections.IEnumerable)this.ugGrid.DisplayLayout.Bands[0].ColumnFilters[i].FilterConditions).GetEnumerator();
                    using (filterEnumerator as IDisposable)
                    {
                        while (filterEnumerator.MoveNext())
                        {
                            FilterCondition fcCondition = (FilterCondition)filterEnumerator.Current;
                            if (strTempFilter.Length > 0)
                                strTempFilter += String.Format(" {0}\t", GUIIntercept.ApplyTranslation(this.ugGrid.DisplayLayout.Bands[0].ColumnFilters[i].LogicalOperator.ToString()).ToLower());
                            else
                                strTempFilter += String.Format("{0} {1}\n\t", fcCondition.Column.Header.Caption, GUIIntercept.ApplyTranslation(fcCondition.ComparisionOperator.ToString()).ToLower());
                            // A null compare value is shown as the translated word Blank.
                            if (fcCondition.CompareValue == null)
                            {
                                strTempFilter += " " + GUIIntercept.ApplyTranslation("Blank");
                            }
                            else
                            {
                                strTempFilter += " " + fcCondition.CompareValue.ToString();
                            }
                        }
                    }

                    if (strFilter.Length > 0 && strTempFilter.Length > 0)
                    {
                        strFilter += "\n";
                    }

                    strFilter += strTempFilter;
                }

                // With any band 0 filter the toolbar shows clear and reveal buttons and the
                // summary as a tooltip; with none, date columns get their default filter operand
                // style back.
                if (strFilter != "")
                {
                    Logger.Log(LOG_LEVEL_L5, "Filters: " + strFilter);
                    tsMyViews.ClearFiltersButton.Visible = true;
                    tsMyViews.RevealFiltersButton.Visible = true;
                    tsMyViews.RevealFiltersButton.ToolTipText = strFilter;
                }
                else
                {
                    tsMyViews.ClearFiltersButton.Visible = false;
                    tsMyViews.RevealFiltersButton.Visible = false;

                    var dateEnumerator = this.ugGrid.DisplayLayout.Bands[0].Columns.GetEnumerator();
                    using (dateEnumerator as IDisposable)
                    {
                        while (dateEnumerator.MoveNext())
                        {
                            UltraGridColumn ugColumn = dateEnumerator.Current;
                            if (DATETIME_COL_DATATYPE_NAME == ugColumn.DataType.Name)
                            {
                                ugColumn.FilterOperandStyle = FilterOperandStyle.Default;
                            }
                        }
                    }

                    tsMyViews.RevealFiltersButton.ToolTipText = "";
                }
            }
        }

        private void ugGrid_BeforeRowFilterChanged(object sender, BeforeRowFilterChangedEventArgs e)
        {
            Logger.Log(LOG_LEVEL_L5, "Before Filter changed");
            // Every condition in a date column's new filter is replaced by a DateFilterCondition
            // built from it before the grid applies the filter, which is why the after-change
            // handler usually finds the first condition already wrapped.
            if (e.NewColumnFilter.Column.DataType.Name == DATETIME_COL_DATATYPE_NAME)
            {
                object[] fcArray = e.NewColumnFilter.FilterConditions.All;
                e.NewColumnFilter.FilterConditions.Clear();
                for (int i = 0; i < fcArray.Length; i++)
                {
                    FilterCondition fc = (FilterCondition)fcArray[i];
                    e.NewColumnFilter.FilterConditions.Add(new DateFilterCondition(fc));
                }
            }
        }

        private void ugGrid_AfterRowFilterDropDownPopulate(object sender, AfterRowFilterDropDownPopulateEventArgs e)
        {
            if (e.Column.DataType.Name == DATETIME_COL_DATATYPE_NAME)
            {
                // The drop-down items are copied out and the list rebuilt, so items can be merged
                // while iterating the copy.
                ValueListItem[] valueItems = new ValueListItem[e.ValueList.ValueListItems.Count];
                e.ValueList.ValueListItems.CopyTo(valueItems, 0);
                e.ValueList.ValueListItems.Clear();
                for (int i = 0; i < valueItems.Length; i++)
                {
                    // Items whose text has a parenthesis, such as the grid's own special entries,
                    // are kept as they are; real dates are reduced to the short date pattern, so
                    // two values on the same day at different times give a single entry.
                    if (valueItems[i].DisplayText.IndexOf("(") == -1)
                    {
                        string dateString = ((DateTime)valueItems[i].DataValue).ToString(System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern);

                        var newItem = new ValueListItem((DateTime)DateTime.Parse(dateString), dateString);
                        // An item is added only if no entry with the same date text exists yet.
                        if (e.ValueList.ValueListItems.All.Where(item => ((ValueListItem)item).DisplayText.Equals(dateString)).Count() == 0)
                        {
                            e.ValueList.ValueListItems.Add(newItem);
                        }
                    }
                    else
                        e.ValueList.ValueListItems.Add(valueItems[i]);
                }
            }
        }

        private void ugGrid_ClickCell(object sender, ClickCellEventArgs e)
        {
            CellClicked(e);
        }

        private void ugGrid_KeyUp(object sender, KeyEventArgs e)
        {
            KeyPressUp(e);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// SelectChanged
        /// raises SelectChanged event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void SelectChanged(PagedUltraGridAfterSelectChangeEventArgs e)
        {
            // Each raiser checks for subscribers first, so raising without any handler is a no-op
            // apart from logging.
            if (AfterSelectChange != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising AfterSelectChange");
                AfterSelectChange(this, e);
            }
        }

        /// <summary>
        /// BeforeRefresh
        /// fires the BeforeGridRefreshed handler
        /// </summary>
        /// <param name="e"></param>
        protected virtual void BeforeRefresh(EventArgs e)
        {
            if (BeforeGridRefreshed != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising BeforeGridRefreshed");
                BeforeGridRefreshed(this, e);
            }
        }

        /// <summary>
        /// AfterRefresh
        /// Raises the after refresh event
        /// </summary>
        protected virtual void AfterRefresh(EventArgs e)
        {
            if (AfterGridRefreshed != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising AfterGridRefreshed");
                AfterGridRefreshed(this, e);
            }
        }

        /// <summary>
        /// AfterViewLoaded
        /// raises the AfterViewLoaded event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void AfterViewLoaded(EventArgs e)
        {
            if (AfterViewChanged != null)
            {
                // This raiser fires AfterViewChanged; the log text names a different event.
                Logger.Log(LOG_LEVEL_L5, "Raising AfterRowFilterChanged");
                AfterViewChanged(this, e);
            }
        }

        /// <summary>
        /// PageChange
        /// raises the PageChanged event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void PageChange(EventArgs e)
        {
            if (this.PageChanged != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising PageChanged");
                PageChanged(this, e);
            }
        }

        /// <summary>
        /// FilterStart
        /// raises the BeforeFilterStart event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void FilterStart(EventArgs e)
        {
            if (this.BeforeFilterStart != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising BeforeFilterStart");
                BeforeFilterStart(this, e);
            }
        }

        /// <summary>
        /// RowInit
        /// raises the InitializeRow event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void RowInit(InitializeRowEventArgs e)
        {
            if (this.InitializeRow != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising InitializeRow");
                InitializeRow(this, e);
            }
        }

        protected virtual void MouseClickUp(MouseEventArgs e)
        {
            if (this.MouseUp != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising MouseUp");
                MouseUp(this, e);
            }
        }

        protected virtual void RowRight(PagedUltraGridRowRightClickEventArgs e)
        {
            if (this.RowRightClicked != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising RowRightClicked");
                RowRightClicked(this, e);
            }
        }

        protected virtual void HeaderRight(MouseEventArgs e)
        {
            if (this.HeaderRightClick != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising HeaderRightClick");
                HeaderRightClick(this, e);
            }
        }

        /// <summary>
        /// RowExpended
        /// raises the RowExpanded event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void RowExpended(CancelableRowEventArgs e)
        {
            if (this.BeforeRowExpanded != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising BeforeRowExpanded");
                BeforeRowExpanded(this, e);
            }
        }

        /// <summary>
        /// CellClicked
        /// raises the ClickCell event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void CellClicked(ClickCellEventArgs e)
        {
            if (this.ClickCell != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising ClickCell");
                ClickCell(this, e);
            }
        }

        /// <summary>
        /// KeyPressUp
        /// raises the KeyUp event
        /// </summary>
        protected virtual void KeyPressUp(KeyEventArgs e)
        {
            if (KeyUp != null)
            {
                Logger.Log(LOG_LEVEL_L5, "Raising KeyUp");
                KeyUp(this, e);
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// InitializeGrid
        /// initializes the grid
        /// </summary>
        /// <param name="fncDataRefreshMethod">user's refresh method</param>
        /// <param name="arrColumnsFormat">columns format</param>
        public void InitializeGrid(Func<List<PagedFilter>, List<PagedSort>, GridDataContainer> fncDataRefreshMethod, List<ColumnDisplayFormat> arrColumnsFormat, List<String> lstFirstBandPrimaryKeyColumnName)
        {
            Logger.Log(LOG_LEVEL_L5, "Initialize grid");
            // The progress control is shown before loading; RefreshGridData below starts it and
            // ReLoadGridLayout stops it.
            this.prgLoading.Show();

            // The key names are stored even when the delegate is null and the method throws.
            this.lstPrimaryKeyColumnName = lstFirstBandPrimaryKeyColumnName;
            if (fncDataRefreshMethod != null)
            {
                dlgRefreshMethod = fncDataRefreshMethod;
                lstFormats = arrColumnsFormat;
                // The view manager is initialised with strFormName, which is still empty unless
                // ActivateMyViews set it earlier.
                tsMyViews.Initialize(strFormName, new GridMyViewManagedItem(ugGrid, strFormName), false);
                // Filters and sorts are cleared so the first delegate call receives empty lists
                // regardless of earlier grid state.
                this.ugGrid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
                this.ugGrid.DisplayLayout.Bands[0].SortedColumns.Clear();
                RefreshGridData(true);
                Logger.Log(LOG_LEVEL_L5, "Refresh called");
            }
            else
            {
                Logger.Log(LOG_LEVEL_L6, "InitializeGrid got a null delegate of the refresh method");
                // A null delegate is rejected with an exception after the error is logged; no
                // refresh starts.
                throw new Exception("Null delegate of the refresh method - Refresh method cannot be null");
            }
        }

        /// <summary>
        /// ActivateMyViews
        /// a call to this method must be before InitializeGrid if you want to have MyView relevat when calling initialize grid
        /// if this method is not called the MyView won't work at all - even if initialize occures
        /// </summary>
        /// <param name="strFormViewName"></param>
        public void ActivateMyViews(String strFormViewName)
        {
            this.strFormName = strFormViewName;
            // Binds the view toolbar to the grid under this form name; InitializeGrid later
            // re-initialises it with the same name.
            tsMyViews.Initialize(strFormName, new GridMyViewManagedItem(ugGrid, strFormName), true);
        }

        /// <summary>
        /// ActivateAutoRefresh
        /// Sets the time in seconds in which the grid will refresh itself without the user's request
        /// and activates the AutoRefresh
        /// </summary>
        /// <param name="nInterval">the rytm in seconds by which the grid should refresh itself</param>
        public void ActivateAutoRefresh(int nInterval)
        {
            Logger.Log(LOG_LEVEL_L5, "Auto refresh activated");
            // A second call while active changes nothing, including the interval. The interval is
            // in seconds: 300 gives 300000 ms. Zero or a negative value makes the timer's Interval
            // setter throw.
            if (bAutoRefreshActive == false)
            {
                bAutoRefreshActive = true;
                this.tmrAutoRefresh.Interval = nInterval * 1000;
                tmrAutoRefresh.RegisterEvent("Elapsed", new ElapsedEventHandler(tmrAutoRefresh_Elapsed));
                tmrAutoRefresh.Enabled = true;
                tmrAutoRefresh.Start();
            }
        }

        /// <summary>
        /// IsFilterApplied
        /// checks if the grid has filters applied
        /// </summary>
        /// <returns></returns>
        private bool IsFilterApplied()
        {
            // Only band 0 is checked; second-band filters do not count as applied here.
            var enumerator = this.ugGrid.DisplayLayout.Bands[0].Columns.GetEnumerator();
            using (enumerator as IDisposable)
            {
                while (enumerator.MoveNext())
                {
                    UltraGridColumn ugColumn = enumerator.Current;
                    if (this.ugGrid.DisplayLayout.Bands[0].ColumnFilters[ugColumn].FilterConditions.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// GetRowCountForStatusBar
        /// Returns the status bar text
        /// </summary>
        /// <returns></returns>
        public String GetRowCountForStatusBar()
        {
            Logger.Log(LOG_LEVEL_L5, "Get row count for status bar");
            //we need to get the number of rows filtered in the grid (not the data container size)
            //NonGroupByRowCount (which counts difunk/group by rows as well) so its not suitable
            int nTotalRowsCount = this.ugGrid.Rows.FilteredInNonGroupByRowCount;
            int nTotalExpandedRowsCount = this.ugGrid.Rows.GetAllNonGroupByRows().Count();

            //check if grid is filtered
            bool bIsGridFiltered = IsFilterApplied();

            String strStatusBarText = "";
            if (nTotalRowsCount > 0)
            {
                // Page 2 with 20 rows per page gives rows 21 to 40; on page 3 of 45 rows the last
                // row 60 is cut to 45.
                int nCurrentFirstRow = (PageNumber - 1) * this.RowsPerPage + 1;
                int nCurrentLastRow = PageNumber * this.RowsPerPage;

                if (nCurrentLastRow > this.dsGridDataSource.EntireRowsCount)
                {
                    nCurrentLastRow = this.dsGridDataSource.EntireRowsCount;
                }

                //check if there's multiple rows selected
                //Note: we check that the selected is not a group by row since group by row represent (and not contain) real rows
                //that are already selected and counted (if more that 1)
                int nSelectedRows = (this.Selected.Rows.Count > 0 && this.Selected.Rows[0].IsGroupByRow == false) ? this.Selected.Rows.Count : 0;

                if (bIsGridFiltered == true)
                {
                    // A filtered multi-page result shows the page range and total; a filtered
                    // single page shows only the visible count, with singular wording for one row.
                    if (NumOfPages > 1)
                    {
                        strStatusBarText = String.Format(GUIIntercept.ApplyTranslation("Rows {0} to {1} of {2}, selected: {3}"), nCurrentFirstRow, nCurrentLastRow, this.dsGridDataSource.EntireRowsCount, nSelectedRows);
                    }
                    else
                    {
                        strStatusBarText = String.Format(GUIIntercept.ApplyTranslation(nTotalRowsCount == 1 ? "{0} row, selected: {1}" : "{0} rows, selected: {1}"), nTotalRowsCount, nSelectedRows);
                    }
                }
                else
                {
                    // Unfiltered data always shows the range, selection count and total.
                    strStatusBarText = String.Format(GUIIntercept.ApplyTranslation("Rows {0} to {1}, selected: {2} [total: {3}]"), nCurrentFirstRow, nCurrentLastRow, nSelectedRows, this.dsGridDataSource.EntireRowsCount);
                }
            }
            else
            {
                strStatusBarText = GUIIntercept.ApplyTranslation("No rows to display");
            }

            Logger.Log(LOG_LEVEL_L5, "Row count: " + strStatusBarText);
            return strStatusBarText;
        }
        /// <summary>
        /// DeactivateAutoRefresh
        /// Stops the Auto Refresh work
        /// </summary>
        public void DeactivateAutoRefresh()
        {
            Logger.Log(LOG_LEVEL_L5, "Auto refresh stoped");
            // Stopping clears the active flag, so ReLoadGridLayout no longer restarts the timer
            // and a later ActivateAutoRefresh can set a new interval.
            bAutoRefreshActive = false;
            tmrAutoRefresh.UnRegisterEvent("Elapsed", new ElapsedEventHandler(tmrAutoRefresh_Elapsed));
            tmrAutoRefresh.Stop();
            tmrAutoRefresh.Enabled = false;
        }

        /// <summary>
        /// ParseColumn
        /// Allows parsing an item in a specific column according to a method
        /// </summary>
        /// <param name="strColumnName"></param>
        /// <param name="dlgParsingMethod"></param>
        public void ParseColumn(String strColumnName, String strBandTableName, Func<string, String> dlgParsingMethod)
        {
            Logger.Log(LOG_LEVEL_L5, "Parsingn column: " + strColumnName);
            // Rewrites the bound DataSet in place; every value passes through the delegate as a
            // string and the result is stored back in the same column. The table name must exist
            // in the DataSet.
            foreach (DataRow drRow in dsGridDataSource.DataSet.Tables[strBandTableName].Rows)
            {
                drRow[strColumnName] = dlgParsingMethod(drRow[strColumnName].ToString());
            }
        }

        /// <summary>
        /// RefreshGrid
        /// refresh the grid
        /// </summary>
        /// <param name="bResetCurrentData">TRUE: to clear the data before refreshing the grid (grid will show loading...)
        /// FALSE: do not delete current data when refreshing the grid</param>
        public void RefreshGrid(bool bResetCurrentData)
        {
            Logger.Log(LOG_LEVEL_L5, "User called refresh grid");
            if (bResetCurrentData)
            {
                // A reset scrolls to the top, collapses all rows, returns to page 1 and raises
                // PageChanged before the load starts with progress shown; the stored expanded-row
                // keys are left as they are.
                nScrollbarPosition = 0;
                this.ugGrid.Rows.CollapseAll(true);
                nPageNum = 1;
                PageChange(EventArgs.Empty);
                RefreshGridData(true);
            }
            else
            {
                RefreshGridData(false);
            }
        }

        /// <summary>
        /// SetGridFilters
        /// Sets the grid filters setting
        /// </summary>
        /// <param name="lstFilters"></param>
        /// <param name="strBandKey"></param>
        public void SetGridFilters(List<PagedFilter> lstFilters, String strBandKey)
        {
            Logger.Log(LOG_LEVEL_L5, "Setting Filters");
            foreach (PagedFilter filter in lstFilters)
            {
                // Filters for a missing band or column are skipped without error.
                if (this.ugGrid.DisplayLayout.Bands.Exists(strBandKey) && this.ugGrid.DisplayLayout.Bands[strBandKey].ColumnFilters.Exists(filter.ColumnName))
                {
                    if (this.ugGrid.DisplayLayout.Bands[strBandKey].ColumnFilters[filter.ColumnName].FilterConditions.Count > 0)
                    {
                        FilterCondition filterCondition = this.ugGrid.DisplayLayout.Bands[strBandKey].ColumnFilters[filter.ColumnName].FilterConditions[0];
                        // A condition is added only when the column has none, or when its first
                        // condition differs in operator name or value text, so applying the same
                        // settings twice does not stack duplicates.
                        if (!filterCondition.ComparisionOperator.ToString().Equals(filter.Comparison) || !filterCondition.CompareValue.ToString().Equals(filter.Value.ToString()))
                        {
                            this.ugGrid.DisplayLayout.Bands[strBandKey].ColumnFilters[filter.ColumnName].FilterConditions.Add(GetOperatorFromString(filter.Comparison), filter.Value);
                        }
                    }
                    else
                    {
                        this.ugGrid.DisplayLayout.Bands[strBandKey].ColumnFilters[filter.ColumnName].FilterConditions.Add(GetOperatorFromString(filter.Comparison), filter.Value);
                    }

                    // The filter row cell is put into edit mode with the caret at the end, so the
                    // user can go on typing in it.
                    this.ugGrid.ActiveCell = this.ugGrid.Rows.FilterRow.Cells[filter.ColumnName];
                    this.ugGrid.PerformAction(UltraGridAction.EnterEditMode);
                    this.ugGrid.Rows.FilterRow.Cells[filter.ColumnName].EditorResolved.SelectionStart = this.ugGrid.Rows.FilterRow.Cells[filter.ColumnName].EditorResolved.TextLength;
                }
            }

            // Filters are applied once after all conditions are set, which raises the
            // filter-changed events a single time.
            this.ugGrid.Rows.FilterRow.ApplyFilters();
        }

        /// <summary>
        /// SetGridSorts
        /// Sets the grid sorting setting
        /// </summary>
        /// <param name="lstSorts"></param>
        /// <param name="strBandKey"></param>
        public void SetGridSorts(List<PagedSort> lstSorts, String strBandKey)
        {
            Logger.Log(LOG_LEVEL_L5, "Setting Filters");
            bool bIsDescending = false;
            foreach (PagedSort sort in lstSorts)
            {
                // The column's existence is checked through the column filters collection; columns
                // already sorted keep their current direction.
                if (this.ugGrid.DisplayLayout.Bands.Exists(strBandKey) && this.ugGrid.DisplayLayout.Bands[strBandKey].ColumnFilters.Exists(sort.ColumnName))
                {
                    if (!this.ugGrid.DisplayLayout.Bands[strBandKey].SortedColumns.Exists(sort.ColumnName))
                    {
                        bIsDescending = false;
                        // Only the exact text DESC sorts descending; anything else, including
                        // lower case, sorts ascending.
                        if (sort.OrderType == "DESC")
                        {
                            bIsDescending = true;
                        }

                        this.ugGrid.DisplayLayout.Bands[strBandKey].SortedColumns.Add(sort.ColumnName, bIsDescending);
                    }
                }
            }
        }
        #endregion

        #region Private methods
        private FilterComparisionOperator GetOperatorFromString(string strComparisonOperator)
        {
            FilterComparisionOperator onVal;
            // The case names match the operator's ToString text, the same text DoRefresh sends as
            // PagedFilter.Comparison; any other text falls back to Equals.
            switch (strComparisonOperator)
            {
                case "Contains":
                    onVal = FilterComparisionOperator.Contains;
                    break;
                case "StartsWith":
                    onVal = FilterComparisionOperator.StartsWith;
                    break;
                case "EndsWith":
                    onVal = FilterComparisionOperator.EndsWith;
                    break;
                case "Equals":
                    onVal = FilterComparisionOperator.Equals;
                    break;
                case "GreaterThan":
                    onVal = FilterComparisionOperator.GreaterThan;
                    break;
                case "LessThan":
                    onVal = FilterComparisionOperator.LessThan;
                    break;
                case "GreaterThanOrEqualTo":
                    onVal = FilterComparisionOperator.GreaterThanOrEqualTo;
                    break;
                case "LessThanOrEqualTo":
                    onVal = FilterComparisionOperator.LessThanOrEqualTo;
                    break;
                default:
                    onVal = FilterComparisionOperator.Equals;
                    break;
            }

            return onVal;
        }

        private DataRow GetDataRowByGridRow(UltraGridRow ugRow)
        {
            Logger.Log(LOG_LEVEL_L5, "Create a data row from a grid row");
            // The returned row has the first table's schema but is not added to it; only cells
            // whose keys exist as columns there are copied, and the rest stay at their defaults.
            DataRow drRetRow = dsGridDataSource.DataSet.Tables[0].NewRow();
            foreach (UltraGridCell celLCell in ugRow.Cells)
            {
                if (drRetRow.Table.Columns.Contains(celLCell.Column.Key))
                {
                    drRetRow[celLCell.Column.Key] = celLCell.Value;
                }
            }

            return drRetRow;
        }

        private bool DoesExpandedListContainsRow(UltraGridRow ugChecedRow)
        {
            DataRow drChecedRow = GetDataRowByGridRow(ugChecedRow);
            return DoesExpandedListContainsRow(drChecedRow);
        }

        private bool DoesExpandedListContainsRow(DataRow drChecedRow)
        {
            Logger.Log(LOG_LEVEL_L5, "Check if a row exist in the expanded list");
            bool bExist = false;
            foreach (DataRow drExpRow in lstExpandedRows)
            {
                bool bCurrExists = true;
                // A stored row matches when every key column exists in both tables and its values
                // are equal; with no key columns any stored row matches.
                foreach (String strKey in lstPrimaryKeyColumnName)
                {
                    if (drExpRow.Table.Columns.Contains(strKey) && drChecedRow.Table.Columns.Contains(strKey))
                    {
                        if (!(drExpRow[strKey].Equals(drChecedRow[strKey])))
                        {
                            bCurrExists = false;
                        }
                    }
                    else
                    {
                        bCurrExists = false;
                    }
                }

                if (bCurrExists)
                {
                    bExist = true;
                    break;
                }
            }

            return bExist;
        }

        private void RemoveRowFromExpandedList(DataRow drRemovedRow)
        {
            Logger.Log(LOG_LEVEL_L5, "Removing row from expanded list");
            foreach (DataRow drExpRow in lstExpandedRows)
            {
                bool bCurrExists = true;
                foreach (String strKey in lstPrimaryKeyColumnName)
                {
                    if (drExpRow.Table.Columns.Contains(strKey) && drRemovedRow.Table.Columns.Contains(strKey))
                    {
                        if (!(drExpRow[strKey].Equals(drRemovedRow[strKey])))
                        {
                            bCurrExists = false;
                        }
                    }
                    else
                    {
                        bCurrExists = false;
                    }
                }

                if (bCurrExists)
                {
                    // The loop stops right after removing, since continuing to enumerate a List
                    // after changing it throws; only the first matching row is removed.
                    lstExpandedRows.Remove(drExpRow);
                    break;
                }
            }
        }

        private void ExpandRows()
        {
            Logger.Log(LOG_LEVEL_L5, "Expand rows");
            // Expand handlers are detached so ExpandAll below neither adds rows to the expanded
            // list nor calls back into this method.
            this.ugGrid.UnRegisterEvent("BeforeRowExpanded", new CancelableRowEventHandler(ugGrid_BeforeRowExpanded));
            this.ugGrid.UnRegisterEvent("AfterRowExpanded", new RowEventHandler(ugGrid_AfterRowExpanded));

            bool bOneRowSelected = false;
            foreach (UltraGridRow ugRow in this.ugGrid.Rows)
            {
                // Only the first row whose key values all equal the remembered ones becomes active
                // and selected; later matches are ignored.
                if (!bOneRowSelected)
                {
                    bool bCurrRow = true;

                    foreach (String strKey in this.lstPrimaryKeyColumnName)
                    {
                        if (ugRow.Cells.Exists(strKey))
                        {
                            object objVal = null;
                            this.dctFirstBandActiveRowPrimaryKey.TryGetValue(strKey, out objVal);
                            if (!ugRow.Cells[strKey].Value.Equals(objVal))
                            {
                                bCurrRow = false;
                            }
                        }
                        else
                        {
                            bCurrRow = false;
                        }
                    }

                    if (bCurrRow)
                    {
                        this.ugGrid.ActiveRow = ugRow;
                        ugGrid.Selected.Rows.Add(ugRow);
                        bOneRowSelected = true;
                    }
                }

                // Every top-level row whose keys are in the expanded list is fully expanded,
                // including its child rows.
                if (DoesExpandedListContainsRow(ugRow))
                {
                    ugRow.ExpandAll();
                }
            }

            // Scrolling is restored after expansion, since expanding rows changes the scrollable
            // range.
            this.ugGrid.ActiveRowScrollRegion.ScrollPosition = nScrollbarPosition;

            this.ugGrid.RegisterEvent("BeforeRowExpanded", new CancelableRowEventHandler(ugGrid_BeforeRowExpanded));
            this.ugGrid.RegisterEvent("AfterRowExpanded", new RowEventHandler(ugGrid_AfterRowExpanded));
        }

        /// <summary>
        /// RefreshGridData
        /// Call to the user's refresh method and passes filter and sorting settings
        /// </summary>
        /// <param name="bShowProgress"></param>
        private void RefreshGridData(Boolean bShowProgress)
        {
            // BeforeGridRefreshed fires on every call, including calls skipped because a refresh
            // is already running.
            BeforeRefresh(EventArgs.Empty);
            if (bGridCurrentlyRefreshing == false)
            {
                Logger.Log(LOG_LEVEL_L5, "Refresh grid started");
                if (bShowProgress)
                {
                    this.prgLoading.Start();
                }

                try
                {

                    // perform refresh on thread
                    Logger.Log(LOG_LEVEL_L5, "Starting refresh thread");
                    // This is set here and cleared in ReLoadGridLayout's finally block, after a
                    // failed delegate call in DoRefresh, or below if the thread fails to start. It
                    // therefore spans both the delegate call and the UI reload. Auto refresh and
                    // the refresh button test it so requests do not stack.
                    // The worker posts the reload back through this control, so its handle must exist first.
                    if (!this.IsHandleCreated && !this.IsDisposed)
                    {
                        this.CreateHandle();
                    }

                    bGridCurrentlyRefreshing = true;
                    // The delegate runs on a new thread so a slow data source does not block the
                    // UI; the results come back through ReLoadGridLayout.
                    Thread pRefreshThead = new Thread(new ThreadStart(DoRefresh));
                    pRefreshThead.Start();
                }
                catch (Exception ex)
                {
                    Logger.Log(LOG_LEVEL_L6, ex);
                    this.prgLoading.Stop();
                    bGridCurrentlyRefreshing = false;
                    throw;
                }
            }
        }

        /// <summary>
        /// ReLoadGridLayout
        /// gets the grid data and presents it
        /// </summary>
        private void ReLoadGridLayout()
        {
            Logger.Log(LOG_LEVEL_L5, "Displaying grid after refresh");
            try
            {
                Logger.Log(LOG_LEVEL_L5, "Set new data source");
                // A null result from the delegate ends up here; the exception leaves through the
                // finally block, which still clears the busy flag and stops the progress control.
                if (this.dsGridDataSource == null)
                {
                    throw new Exception("An error has occured while trying to load the data");
                }

                this.ugGrid.DataSource = this.dsGridDataSource.DataSet;
                if (this.dsGridDataSource is PagedDataContainer)
                {
                    // For paged data the page number follows the container even if the user
                    // clicked again while loading.
                    nPageNum = ((PagedDataContainer)this.dsGridDataSource).PageNumber;
                }

                HandlePagingButtons();
                ExpandRows();
                FormatColumns();
                AdjustFilterCell();
                this.ugGrid.ActiveRowScrollRegion.ScrollPosition = nScrollbarPosition;

                // These handlers are detached while second-band filters and sorts are restored, so
                // those programmatic changes are not recorded again or turned into another
                // refresh; the finally block reattaches them.
                this.ugGrid.UnRegisterEvent("AfterSortChange", new BandEventHandler(ugGrid_AfterSortChange));
                this.ugGrid.UnRegisterEvent("FilterCellValueChanged", new FilterCellValueChangedEventHandler(ugGrid_FilterCellValueChanged));

                if (this.ugGrid.DisplayLayout.Bands.Count > 1)
                {
                    foreach (KeyValuePair<string, FilterCondition> kvpFilter in dctSecondBandFilters)
                    {
                        if (this.ugGrid.DisplayLayout.Bands[1].ColumnFilters.Exists(kvpFilter.Key))
                        {
                            this.ugGrid.DisplayLayout.Bands[1].ColumnFilters[kvpFilter.Key].FilterConditions.Clear();
                            this.ugGrid.DisplayLayout.Bands[1].ColumnFilters[kvpFilter.Key].FilterConditions.Add(kvpFilter.Value);
                        }
                    }

                    foreach (KeyValuePair<string, SortIndicator> kvpSort in dctSecondBandSorts)
                    {
                        if (this.ugGrid.DisplayLayout.Bands[1].SortedColumns.Exists(kvpSort.Key))
                        {
                            if (kvpSort.Value != SortIndicator.None && kvpSort.Value != SortIndicator.Disabled)
                            {
                                // A stored Descending indicator restores a descending sort; any
                                // other indicator apart from None and Disabled restores an
                                // ascending one.
                                bool bIsDescending = false;
                                if (kvpSort.Value == Infragistics.Win.UltraWinGrid.SortIndicator.Descending)
                                {
                                    bIsDescending = true;
                                }

                                this.ugGrid.DisplayLayout.Bands[1].SortedColumns.Clear();
                                this.ugGrid.DisplayLayout.Bands[1].SortedColumns.Add(kvpSort.Key, bIsDescending);
                            }
                        }
                    }

                    this.ugGrid.Rows.FilterRow.ApplyFilters();
                }

                // The cursor is put back into the filter cell the user was typing in, at the end
                // of its text, so typing can continue after the data reloads.
                if (this.ugCurrentlyFiltered != null && this.ugCurrentlyFiltered.Value != null)
                {
                    ugGrid.ActiveCell = this.ugCurrentlyFiltered;
                    ugGrid.ActiveCell.Activate();
                    this.ugGrid.PerformAction(UltraGridAction.EnterEditMode);
                    if (this.ugGrid.ActiveRow.Cells.Exists(this.ugCurrentlyFiltered.Column.Key) && this.ugGrid.ActiveRow.Cells[this.ugCurrentlyFiltered.Column.Key].EditorResolved.IsInEditMode)
                    {
                        this.ugGrid.ActiveRow.Cells[this.ugCurrentlyFiltered.Column.Key].EditorResolved.SelectionStart = this.ugGrid.ActiveRow.Cells[this.ugCurrentlyFiltered.Column.Key].EditorResolved.TextLength;
                    }
                }
            }
            finally
            {
                this.ugGrid.RegisterEvent("AfterSortChange", new BandEventHandler(ugGrid_AfterSortChange));
                this.ugGrid.RegisterEvent("FilterCellValueChanged", new FilterCellValueChangedEventHandler(ugGrid_FilterCellValueChanged));

                if (this.bAutoRefreshActive == true)
                {
                    // Stop and Start restart the interval, so the next automatic refresh comes one
                    // full interval after this load ends.
                    this.tmrAutoRefresh.Stop();
                    this.tmrAutoRefresh.Start();
                }

                this.prgLoading.Stop();
                bGridCurrentlyRefreshing = false;
            }

            Logger.Log(LOG_LEVEL_L5, "Refresh ended");
            // AfterGridRefreshed is raised only when the reload finishes without an exception.
            AfterRefresh(EventArgs.Empty);
        }

        /// <summary>
        /// DoRefresh
        /// basic refresh method
        /// </summary>
        private void DoRefresh()
        {
            //Call the refresh delegate
            if (dlgRefreshMethod != null)
            {
                // The lock keeps two workers from calling the delegate at once; the monitor is
                // released in the finally block on every path after it is taken.
                if (Monitor.TryEnter(this.objRefeshMethodBox))
                {
                    try
                    {
                        Logger.Log(LOG_LEVEL_L5, "Threaded Do refresh entered");

                        //Get the filtering data
                        List<PagedFilter> lstFilters = new List<PagedFilter>();
                        List<PagedSort> lstSorts = new List<PagedSort>();

                        // The grid's filters and sorts are read on the UI thread, which owns them.
                        Action actReadGrid = () =>
                        {

                        // Each filter condition of band 0 becomes one PagedFilter; a null compare
                        // value becomes an empty string through Convert.ToString.
                        foreach (ColumnFilter cfColumn in ugGrid.DisplayLayout.Bands[0].ColumnFilters)
                        {
                            foreach (FilterCondition fcFilter in cfColumn.FilterConditions)
                            {
                                PagedFilter strFilter = new PagedFilter();
                                strFilter.ColumnName = fcFilter.Column.Key;
                                strFilter.Comparison = fcFilter.ComparisionOperator.ToString();
                                strFilter.Value = Convert.ToString(fcFilter.CompareValue);
                                strFilter.DataType = fcFilter.Column.DataType.ToString();
                                lstFilters.Add(strFilter);
                            }
                        }

                        //Get the Sorting data
                        foreach (UltraGridColumn ugColumn in ugGrid.DisplayLayout.Bands[0].SortedColumns)
                        {
                            // Sorts are sent in the band's sorted-column order; any indicator
                            // other than Descending is sent as ASC.
                            PagedSort sorts = new PagedSort();
                            sorts.ColumnName = ugColumn.Key;
                            sorts.DataType = ugColumn.DataType.ToString();

                            String strOrderType = "ASC";
                            if (ugColumn.SortIndicator == SortIndicator.Descending)
                            {
                                strOrderType = "DESC";
                            }

                            sorts.OrderType = strOrderType;
                            lstSorts.Add(sorts);
                        }
                        };

                        if (this.InvokeRequired)
                        {
                            // Invoke blocks until the UI thread has filled both lists, so the
                            // delegate below always receives the complete filter and sort state.
                            this.Invoke(actReadGrid);
                        }
                        else
                        {
                            actReadGrid();
                        }

                        Logger.Log(LOG_LEVEL_L5, "calling user's refresh method");
                        // The field is replaced directly from the worker thread before the UI
                        // reload runs.
                        this.dsGridDataSource = dlgRefreshMethod(lstFilters, lstSorts);
                        if (this.dsGridDataSource != null && this.dsGridDataSource is PagedDataContainer)
                        {
                            nPageNum = ((PagedDataContainer)this.dsGridDataSource).PageNumber;
                        }

                        //Refresh Grid
                        if (this.InvokeRequired)
                        {
                            Logger.Log(LOG_LEVEL_L5, "Main thread invoke");
                            this.BeginInvoke((Action)(() =>
                                {
                                    ReLoadGridLayout();
                                }));
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(LOG_LEVEL_L6, ex);
                        // On failure the busy flag and progress control are reset on the UI
                        // thread, otherwise later refreshes would keep being skipped.
                        if (this.InvokeRequired)
                        {
                            this.BeginInvoke((Action)(() =>
                                {
                                    this.prgLoading.Stop();
                                    bGridCurrentlyRefreshing = false;
                                }));
                        }
                    }
                    finally
                    {
                        Logger.Log(LOG_LEVEL_L5, "Exit monitor");
                        Monitor.Exit(this.objRefeshMethodBox);
                    }
                }
            }
        }

        /// <summary>
        /// StartPagingDelayTimer
        /// </summary>
        private void StartPagingDelayTimer()
        {
            Logger.Log(LOG_LEVEL_L5, "Start paging delay timer");
            // The interval is set to 250 ms here, replacing the 200 ms given when the timer was
            // created.
            this.tmrPagingDelay.Interval = 250;
            this.tmrPagingDelay.RegisterEvent("Elapsed", new ElapsedEventHandler(tmrPagingDelay_Elapsed));
            this.tmrPagingDelay.Enabled = true;
            this.tmrPagingDelay.Start();
        }

        /// <summary>
        /// HandlePaginButtons
        /// handles buttons visibility according to page number and max page number
        /// </summary>
        private void HandlePagingButtons()
        {
            Logger.Log(LOG_LEVEL_L5, "Handle paging buttons visibility");
            // The next button is disabled on or past the last page and the previous button on page
            // 1 or below; with 3 pages, page 2 enables both.
            if (nPageNum >= NumOfPages)
            {
                tsMyViews.NextPageButton.Enabled = false;
            }
            else
            {
                tsMyViews.NextPageButton.Enabled = true;
            }

            if (nPageNum <= 1)
            {
                tsMyViews.PreviousPageButton.Enabled = false;
            }
            else
            {
                tsMyViews.PreviousPageButton.Enabled = true;
            }

            // Paging buttons are shown only for paged containers, whatever their enabled state.
            if (this.dsGridDataSource is PagedDataContainer)
            {
                tsMyViews.NextPageButton.Visible = true;
                tsMyViews.PreviousPageButton.Visible = true;
            }
            else
            {
                tsMyViews.NextPageButton.Visible = false;
                tsMyViews.PreviousPageButton.Visible = false;
            }
        }

        private bool IsHeader(UIElement aElement)
        {
            Logger.Log(LOG_LEVEL_L5, "Has user clicked header");
            bool bRetVal = false;
            if (aElement != null)
            {
                // A header is recognised by the clicked element's parent being a header element,
                // which covers clicks on the caption text.
                bRetVal = (aElement.Parent is HeaderUIElement);
            }

            return bRetVal;
        }

        private bool IsRow(UIElement aElement)
        {
            Logger.Log(LOG_LEVEL_L5, "Has user clicked header");
            bool bRetVal = false;
            if (aElement != null)
            {
                UltraGridRow aRow = (UltraGridRow)aElement.GetContext(typeof(UltraGridRow));
                if (aRow != null)
                {
                    bRetVal = true;
                }
            }

            return bRetVal;
        }

        private int GetBandIndex(UIElement aElement)
        {
            // int.MinValue means the element belongs to neither a row nor a column; callers
            // compare it with 0 and 1 and so treat it as no band.
            int nBandVal = int.MinValue;
            if (aElement != null)
            {
                // Row context is tried first, so clicks on a cell report the row's band and clicks
                // on a header fall back to the column's band.
                UltraGridRow aRow = (UltraGridRow)aElement.GetContext(typeof(UltraGridRow));
                if (aRow != null)
                {
                    nBandVal = aRow.Band.Index;
                }
                else 
                {
                    UltraGridColumn aColumn = (UltraGridColumn)aElement.GetContext(typeof(UltraGridColumn));
                    if (aColumn != null) 
                    {
                        nBandVal = aColumn.Band.Index;
                    }
                }
            }

            return nBandVal;
        }

        private void FormatStandard()
        {
            //format Columns names
            for (int i = 0; i < BandsCount; i++)
            {
                var enumerator = this.ugGrid.DisplayLayout.Bands[i].Columns.GetEnumerator();
                using (enumerator as IDisposable)
                {
                    while (enumerator.MoveNext())
                    {
                        UltraGridColumn ugColumn = enumerator.Current;
                        // Header captions come from the translated column key, so captions set
                        // elsewhere are replaced on every format pass.
                        ugColumn.Header.Caption = GUIIntercept.ApplyTranslation(ugColumn.Key);
                        ugColumn.MaxWidth = 200;
                        if (UserPreferenceContainer.getInstance().RightToLeftSetting)
                        {
                            ugColumn.Header.Appearance.TextHAlign = HAlign.Right;
                        }
                        else
                        {
                            ugColumn.Header.Appearance.TextHAlign = HAlign.Left;
                        }

                        // Date and time format applies only when DisplayDateAndTime is true;
                        // AdjustFilterCell runs after this during a reload and sets date columns
                        // to the g format.
                        if (DisplayDateAndTime && ugColumn.DataType == typeof(DateTime))
                        {
                            ugColumn.Format = String.Format("{0} {1}", System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern, System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongTimePattern);
                        }
                    }
                }
            }

            // Columns are auto-sized by the visible rows only, so widths can change after each
            // refresh and are capped at the 200 set above.
            this.ugGrid.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
        }

        private void FormatColumns()
        {
            Logger.Log(LOG_LEVEL_L5, "Formating columns");
            //format sorting
            this.ugGrid.UnRegisterEvent("AfterSortChange", new BandEventHandler(ugGrid_AfterSortChange));

            foreach (ColumnDisplayFormat cfFormat in this.lstFormats)
            {
                if (this.ugGrid.DisplayLayout.Bands.Exists(cfFormat.Band) && this.ugGrid.DisplayLayout.Bands[cfFormat.Band].Columns.Exists(cfFormat.ColumnName))
                {
                    // Visibility and position come from each format entry; disabling filtering or
                    // sorting is applied only when the entry's flag is false.
                    this.ugGrid.DisplayLayout.Bands[cfFormat.Band].Columns[cfFormat.ColumnName].Hidden = cfFormat.Hidden;
                    this.ugGrid.DisplayLayout.Bands[cfFormat.Band].Columns[cfFormat.ColumnName].Header.VisiblePosition = cfFormat.Position;

                    if (!cfFormat.AllowFilter)
                    {
                        this.ugGrid.DisplayLayout.Bands[cfFormat.Band].Columns[cfFormat.ColumnName].AllowRowFiltering = DefaultableBoolean.False;
                    }

                    if (!cfFormat.AllowSort)
                    {
                        this.ugGrid.DisplayLayout.Bands[cfFormat.Band].Columns[cfFormat.ColumnName].SortIndicator = SortIndicator.Disabled;
                    }
                }
            }

            FormatStandard();
            this.ugGrid.RegisterEvent("AfterSortChange", new BandEventHandler(ugGrid_AfterSortChange));
        }

        private void AdjustFilterCell()
        {
            for (int i = 0; i < BandsCount; i++)
            {
                var enumerator = this.ugGrid.DisplayLayout.Bands[i].Columns.GetEnumerator();
                using (enumerator as IDisposable)
                {
                    while (enumerator.MoveNext())
                    {
                        UltraGridColumn ugColumn = enumerator.Current;
                        int nCountFilters = this.ugGrid.DisplayLayout.Bands[i].ColumnFilters[ugColumn.Key].FilterConditions.Count;
                        // String columns get text operators; other types get equality and
                        // inclusive range operators, which date columns then replace.
                        if (ugColumn.DataType == typeof(String))
                        {
                            ugColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Contains | FilterOperatorDropDownItems.Equals | FilterOperatorDropDownItems.StartsWith | FilterOperatorDropDownItems.EndsWith;
                        }
                        else
                        {
                            ugColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.Equals | FilterOperatorDropDownItems.LessThanOrEqualTo | FilterOperatorDropDownItems.GreaterThanOrEqualTo;
                        }

                        if (DATETIME_COL_DATATYPE_NAME == ugColumn.DataType.Name)
                        {
                            // Date columns get a masked date and time editor, default to greater
                            // than or equal, and offer only ordering operators; every other column
                            // gets a combo operand list.
                            ugColumn.FilterOperandStyle = FilterOperandStyle.Default;
                            ugColumn.FilterOperatorDefaultValue = FilterOperatorDefaultValue.GreaterThanOrEqualTo;
                            ugColumn.FilterOperatorDropDownItems = FilterOperatorDropDownItems.LessThan | FilterOperatorDropDownItems.LessThanOrEqualTo | FilterOperatorDropDownItems.GreaterThan | FilterOperatorDropDownItems.GreaterThanOrEqualTo;
                            ugColumn.Format = "g";
                            ugColumn.MaskInput = "{date} {time}";
                        }
                        else
                        {
                            ugColumn.FilterOperandStyle = FilterOperandStyle.Combo;
                        }

                        // Every column's filter is evaluated as the cell value changes, which is
                        // what makes each edit start the filter delay timer.
                        ugColumn.FilterEvaluationTrigger = FilterEvaluationTrigger.OnCellValueChange;
                    }
                }
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PagedUltraGrid));
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            this.ugGrid = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.sptAll = new System.Windows.Forms.SplitContainer();
            this.cmsHeaderContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.columnSelectorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tsMyViews = new Velneto.LandeTor.r2Common.Controls.MyViews.MyViewToolStrip();
            ((System.ComponentModel.ISupportInitialize)(this.ugGrid)).BeginInit();
            this.sptAll.Panel1.SuspendLayout();
            this.sptAll.Panel2.SuspendLayout();
            this.sptAll.SuspendLayout();
            this.cmsHeaderContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // ugGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugGrid.DisplayLayout.Appearance = appearance1;
            this.ugGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugGrid.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.ugGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.ugGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugGrid.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugGrid.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugGrid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.ugGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.ugGrid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugGrid.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
            this.ugGrid.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.None;
            this.ugGrid.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.None;
            this.ugGrid.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.ugGrid.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.None;
            this.ugGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugGrid.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugGrid.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugGrid.DisplayLayout.Override.CellPadding = 0;
            this.ugGrid.DisplayLayout.Override.ColumnSizingArea = Infragistics.Win.UltraWinGrid.ColumnSizingArea.EntireColumn;
            this.ugGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnDisplay;
            appearance9.Image = resources.GetObject("appearance9.Image");
            this.ugGrid.DisplayLayout.Override.FilterClearButtonAppearance = appearance9;
            this.ugGrid.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.FilterCell;
            this.ugGrid.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.ugGrid.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance11.TextHAlignAsString = "Left";
            this.ugGrid.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.ugGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            this.ugGrid.DisplayLayout.Override.RowAppearance = appearance12;
            this.ugGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.None;
            this.ugGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            appearance13.BackColor = System.Drawing.Color.RoyalBlue;
            appearance13.BorderColor = System.Drawing.Color.Fuchsia;
            appearance13.BorderColor2 = System.Drawing.Color.FromArgb(255, 128, 255);
            appearance13.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance13.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ugGrid.DisplayLayout.Override.SelectedRowAppearance = appearance13;
            this.ugGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance14.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance14;
            this.ugGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugGrid.Location = new System.Drawing.Point(0, 0);
            this.ugGrid.Name = "ugGrid";
            this.ugGrid.Size = new System.Drawing.Size(1081, 459);
            this.ugGrid.TabIndex = 3;
            this.ugGrid.Text = "Distribution Rules Tasks";
            this.ugGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugGrid_InitializeLayout);
            this.ugGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ugGrid_InitializeRow);
            this.ugGrid.AfterRowRegionScroll += new Infragistics.Win.UltraWinGrid.RowScrollRegionEventHandler(this.ugGrid_AfterRowRegionScroll);
            this.ugGrid.AfterRowExpanded += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ugGrid_AfterRowExpanded);
            this.ugGrid.BeforeRowCollapsed += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.ugGrid_BeforeRowCollapsed);
            this.ugGrid.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.ugGrid_BeforeRowExpanded);
            this.ugGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.ugGrid_AfterSelectChange);
            this.ugGrid.CellDataError += new Infragistics.Win.UltraWinGrid.CellDataErrorEventHandler(this.ugGrid_CellDataError);
            this.ugGrid.ClickCell += new Infragistics.Win.UltraWinGrid.ClickCellEventHandler(this.ugGrid_ClickCell);
            this.ugGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.ugGrid_AfterSortChange);
            this.ugGrid.BeforeRowFilterChanged += new Infragistics.Win.UltraWinGrid.BeforeRowFilterChangedEventHandler(this.ugGrid_BeforeRowFilterChanged);
            this.ugGrid.AfterRowFilterChanged += new Infragistics.Win.UltraWinGrid.AfterRowFilterChangedEventHandler(this.ugGrid_AfterRowFilterChanged);
            this.ugGrid.FilterCellValueChanged += new Infragistics.Win.UltraWinGrid.FilterCellValueChangedEventHandler(this.ugGrid_FilterCellValueChanged);
            this.ugGrid.AfterRowFilterDropDownPopulate += new Infragistics.Win.UltraWinGrid.AfterRowFilterDropDownPopulateEventHandler(this.ugGrid_AfterRowFilterDropDownPopulate);
            this.ugGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugGrid_KeyUp);
            this.ugGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ugGrid_MouseDown);
            this.ugGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ugGrid_MouseUp);
            // 
            // sptAll
            // 
            this.sptAll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sptAll.IsSplitterFixed = true;
            this.sptAll.Location = new System.Drawing.Point(0, 0);
            this.sptAll.Name = "sptAll";
            this.sptAll.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // sptAll.Panel1
            // 
            this.sptAll.Panel1.Controls.Add(this.tsMyViews);
            // 
            // sptAll.Panel2
            // 
            this.sptAll.Panel2.Controls.Add(this.ugGrid);
            this.sptAll.Size = new System.Drawing.Size(1081, 488);
            this.sptAll.SplitterDistance = 25;
            this.sptAll.TabIndex = 40;
            // 
            // cmsHeaderContextMenu
            // 
            this.cmsHeaderContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.columnSelectorToolStripMenuItem});
            this.cmsHeaderContextMenu.Name = "cmsHeaderContextMenu";
            this.cmsHeaderContextMenu.Size = new System.Drawing.Size(163, 26);
            // 
            // columnSelectorToolStripMenuItem
            // 
            this.columnSelectorToolStripMenuItem.Name = "columnSelectorToolStripMenuItem";
            this.columnSelectorToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.columnSelectorToolStripMenuItem.Text = "Column Selector";
            this.columnSelectorToolStripMenuItem.Click += new System.EventHandler(this.columnSelectorToolStripMenuItem_Click);
            // 
            // tsMyViews
            // 
            this.tsMyViews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tsMyViews.Location = new System.Drawing.Point(0, 0);
            this.tsMyViews.Name = "tsMyViews";
            this.tsMyViews.Size = new System.Drawing.Size(1081, 25);
            this.tsMyViews.TabIndex = 0;
            // 
            // PagedUltraGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sptAll);
            this.Name = "PagedUltraGrid";
            this.Size = new System.Drawing.Size(1081, 488);
            ((System.ComponentModel.ISupportInitialize)(this.ugGrid)).EndInit();
            this.sptAll.Panel1.ResumeLayout(false);
            this.sptAll.Panel2.ResumeLayout(false);
            this.sptAll.ResumeLayout(false);
            this.cmsHeaderContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The inner grid; all public pass-through properties and every grid event handler above
        /// refer to it.
        /// </summary>
        private Infragistics.Win.UltraWinGrid.UltraGrid ugGrid;
        private System.Windows.Forms.SplitContainer sptAll;
        private System.Windows.Forms.ContextMenuStrip cmsHeaderContextMenu;
        private System.Windows.Forms.ToolStripMenuItem columnSelectorToolStripMenuItem;
        /// <summary>
        /// View toolbar hosting refresh, paging, clear-filter and reveal-filter buttons; the
        /// constructor routes its named events into this control's handlers.
        /// </summary>
        private Velneto.LandeTor.r2Common.Controls.MyViews.MyViewToolStrip tsMyViews;
        #endregion
    }
}
