/*
 * Lets a user build, save, run and delete text-search filters on a WinForms screen, and open their
 * results. A cached DataWindow supplies the criteria controls. GetAllCriterias reads those
 * controls, panel by panel, into ReportSearchFilterCriteria objects, and
 * UpdateDataWindowWithSavedFilter writes a stored filter back into them. Stored filters come from
 * RISDataStore into _savedSearches, while new ones live in _notSavedSearches under negative ids
 * until a save returns the server id; PopulateFilterGrid merges both lists into the grid.
 * Switching rows, closing and running compare the controls with the stored copy through
 * CheckIdentical and save when they differ. After a run, a timer polls the server at a doubling
 * interval and announces finished searches.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.Misc;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.Exceptions;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.TextSearch.Filters;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch
{
    #region Text

    public partial class TextSearch : RISForm
    {
        #region Constants

        /// <summary>
        /// Assembly and type name passed to CachableDWContainer.GetSingleDWInstance in
        /// TextSearchFormLoad to obtain the criteria DataWindow.
        /// </summary>
        private const string DW_DLL_NAME = "DataWindow.dll";
        private const string TEXT_SERARCH_DW_NAME = "DataWindow.dw.TextSearch";
        /// <summary>
        /// Ceiling in milliseconds for the polling timer: RefreshGridStatuses doubles the interval
        /// only while the doubled value stays at or below 300000.
        /// </summary>
        private const int MAX_UPDATE_TIME = 300*1000; // 5 min

        #region Translated TEXT

        /// <summary>
        /// Status words for the grid's status column. The constructor translates each one once and
        /// keeps the result in a read-only field.
        /// </summary>
        private const string TEXT_RUNNING = "Running";
        private const string TEXT_NOT_RUN_YET = "Not run yet";
        private const string TEXT_NEW = "New";
        private const string TEXT_ERROR = "Error";

        private const string TEXT_TEXT_SEARCH = "Text Search";
        private const string TEXT_FILTER_NAME = "Filter Name";
        private const string TEXT_STATUS = "Status";
        
        #endregion
        /// <summary>
        /// Message texts. Some call sites show them as they are and others translate them first, so
        /// a change here affects both kinds of display.
        /// </summary>
        private const string TEXT_PLEASE_CREATE_A_NEW_SEARCH_CRITERIA = "Please create a new search criteria";
        private const string TEXT_PLEASE_FILL_IN_AT_LEAST_ONE_SEARCH_CRITERIA = "Please fill in at least one search criteria";
        private const string TEXT_WOULD_YOU_LIKE_TO_SAVE_THE_FILTER_NOW = "Would you like to save the filter now?";
        private const string TEXT_NOTE_THAT_OLD_SEARCH_RESULTS_WILL_BE_DELETED = "Note that old search results will be deleted";
        private const string TEXT_WARNING_SAVING_THE_FILTER_WILL_CLEAR_THE_RESULTS = "Warning! Saving the filter will clear the results. Would you like to continue?";
        private const string TEXT_PLEASE_SELECT_A_FILTER_FROM_THE_LIST = "Please select a filter from the list";
        private const string TEXT_SEARCH_IS_STILL_RUNNING_YOU_WILL_BE_NOTIFIED_WHEN_IT_IS_FINISHED = "Search is still running. You will be notified when it is finished";
        private const string TEXT_FILTER_WAS_NOT_RUN_PLEASE_RUN_IT_FIRST = "Filter was not run. Please run it first";
        private const string TEXT_FILTER_HAS_NO_RESULTS = "Filter has no results";
        /// <summary>
        /// The texts with an X in their name carry a {0} placeholder that
        /// UpdateDataWindowWithSavedFilter fills with the criterion's data field.
        /// </summary>
        private const string TEXT_UNABLE_TO_RESTORE_CRITERIA_OPTION_FOR_X = "Unable to restore criteria option for {0}";
        private const string TEXT_THERE_WERE_PROBLEMS_WITH_THE_FILTER_CRITERIA_NOT_ALL_FIELDS_WERE_RESOTRED = "There were problems with the filter criteria. Not All fields were resotred";
        private const string TEXT_WOULD_YOU_LIKE_TO_CLEAR_THE_CURRENT_CRITERIA = "Would you like to clear the current criteria?";
        private const string TEXT_NAME_ALREADY_EXIST_PLEASE_CHOOSE_A_DIFFERENT_NAME = "Name already exist. Please choose a different name";
        private const string TEXT_ERROR_RUNNING_THE_FILTER = "There was an error running the filter. Please refer to the grid for more details";
        private const string TEXT_FILTER_HAS_ERRORS = "Filter has errors and can not be saved";
        private const string TEXT_CLIENT_ERROR = "There was an unexpected error while performing the required operation";
        /// <summary>
        /// This text also works as a marker: ShowUserFriendlyException searches a server exception
        /// for it to pick its own branch, so the server and this constant must match word for word.
        /// </summary>
        private const string TEXT_NOT_ALLOWED_TO_SEARCH_WITH_ONLY_NONE_TEXT_FILTER = "When searching with \"None of list\" you must search by some other text criteria as well";
        private const string TEXT_FRIENDLY_EXCEPTION_INPUT_ERROR = "Search criteria error. Please revise your input. (with details)";

        #region Translated FORMAT

        /// <summary>
        /// Format strings with {0} and {1} placeholders. For example, FORMAT_X_RESULTS_Y with 12
        /// and a date gives "12 results (date)" in the status column.
        /// </summary>
        private const string FORMAT_FRIENDLY_EXCEPTION_ORACLE_UNKNOWN = "Search filter error. Please revise your input\n({0})";
        private const string FORMAT_FRIENDLY_EXCEPTION_UNKNOWN = "Search filter unknown error\n({0})";
        private const string FORMAT_X_RESULTS_Y = "{0} results ({1})";
        private const string FORMAT_FILTER_STATUS_UPDATED = "Filter {0} status updated";
        private const string FORMAT_CONFIGURATION_ERROR_RADIO_BUTTON_FILTER_NONE = "Configuration error: in text Search DW, panel {0}, radio button Search filter type is 'None'";
        private const string FORMAT_CONFIGURATION_ERROR_NO_RADIO_BUTTON_SELECTED = "Configuration error: in text Search DW, panel {0} has no radio button selected\nYou should define one as the default";
        private const string FORMAT_FILTER_X_HAS_CHANGED = "Filter {0} has changed";
        private const string FORMAT_CONFIGURATION_ERROR_PANEL_HAS_NO_MAPPING = "Configuration error: in text Search DW, panel {0} has no mapping for the panel or the controls inside it";
        private const string FORMAT_UNABLE_TO_RESTORE_CRITERIA_FOR_X = "Unable to restore criteria for {0}";
        private const string FORMAT_ARE_YOU_SURE_YOU_WANT_TO_DELETE_X = "Are you sure you want to delete filter {0}?";
        /// <summary>
        /// The text ends without a separator; ShowSearchDoneMessage appends the friendly exception
        /// text right after it.
        /// </summary>
        private const string FORMAT_FILTER_ERROR = "Report Search {0} failed. Reason";
        /// <summary>
        /// Used when a finished run has a count other than zero; when the count is null, "?" fills
        /// {1}.
        /// </summary>
        private const string FORMAT_FILTER_DONE = "Report Search '{0}' done.\nThere are {1} results\n\nWould you like to view the results now?";
        private const string FORMAT_FILTER_DONE_NO_RESULTS = "Report Search '{0}' done.\nThere are no results";
        #endregion
        #endregion
        #region Members

        /// <summary>
        /// Assigned in TextSearchFormLoad and detached from panelForDW on closing; every method
        /// that collects, restores, resets or validates criteria walks its child controls.
        /// </summary>
        private DataWindow.DataWindowBase.DataWindow _dwTextSearchCriteria;   // Holds control on which to search
        /// <summary>
        /// Replaced as a whole on each PopulateFilterGrid, while RefreshGridStatuses only patches
        /// the run fields of matching entries in place.
        /// </summary>
        private SearchFilterCriterias[] _savedSearches;  // Holds the list of search filters saved in DB for current user
        /// <summary>
        /// Holds the single data set loaded into the DataWindow at Load.
        /// </summary>
        private System.Collections.ArrayList _dataWindowDataSets;

        /// <summary>
        /// Translated status texts and result format, filled once in the constructor and used by
        /// CreateGridItemFromSFC and for unsaved rows.
        /// </summary>
        private readonly string _runningName;
        private readonly string _notRunYetName;
        private readonly string _notSavedYetName;
        private readonly string _errorName;
        private readonly string _resultsFormat;

        /// <summary>
        /// Row that was selected before the current selection change.
        /// GridFiltersListSelectionChanged uses it to decide whether the filter being left must be
        /// saved, then replaces it with the new row.
        /// </summary>
        private MyGridItem _prevSelectedRowGridItem;
        /// <summary>
        /// New filters not yet on the server, under negative ids. An entry is dropped once
        /// SaveFilter gets back a different id, or when the user deletes it.
        /// </summary>
        private readonly System.Collections.Generic.List<SearchFilterCriterias> _notSavedSearches;
        /// <summary>
        /// Grid rows: stored filters plus unsaved ones, sorted by name. PopulateFilterGrid rebuilds
        /// the list and binds it to gridFiltersList.
        /// </summary>
        private System.Collections.Generic.List<MyGridItem> _gridDataSource;
        /// <summary>
        /// Counter for unsaved filter ids, pre-decremented before each use: the first new filter
        /// gets -301 and the next -302. The ids stay below zero, which PromptAndSaveFilter and
        /// BtnLastResultsClick read as not yet saved.
        /// </summary>
        private int _newSearchId = -300;
        /// <summary>
        /// Polling timer created at Load, started by ButtonSearchNowClick and disposed on closing.
        /// </summary>
        private System.Windows.Forms.Timer _tmr;
        /// <summary>
        /// True while PopulateFilterGrid rebinds with preventControlsReset set, so
        /// GridFiltersListSelectionChanged ignores the selection events that the rebinding raises.
        /// </summary>
        private bool refreshingGrid = false;
        #endregion

        #region Constructor & Destructor

        /// <summary>
        /// Translates the context menu labels and the status texts once; the DataWindow, the grid
        /// and the timer are set up later, in TextSearchFormLoad.
        /// </summary>
        public TextSearch()
        {
            InitializeComponent();

            toolStripMenuItemSave.Text = GUIIntercept.ApplyTranslation(toolStripMenuItemSave.Text);
            toolStripMenuItemRun.Text = GUIIntercept.ApplyTranslation(toolStripMenuItemRun.Text);
            toolStripMenuItemView.Text = GUIIntercept.ApplyTranslation(toolStripMenuItemView.Text);
            _runningName = GUIIntercept.ApplyTranslation(TEXT_RUNNING);
            _notRunYetName = GUIIntercept.ApplyTranslation(TEXT_NOT_RUN_YET);
            _notSavedYetName = GUIIntercept.ApplyTranslation(TEXT_NEW);
            _errorName = GUIIntercept.ApplyTranslation(TEXT_ERROR);
            _resultsFormat = GUIIntercept.ApplyTranslation(FORMAT_X_RESULTS_Y);
            _notSavedSearches = new System.Collections.Generic.List<SearchFilterCriterias>();
        }

        #endregion

        /// <summary>
        /// Runs on the first Layout event only: it unsubscribes itself before registering the form
        /// with AuthorizationManager, so later layouts do not register the form again.
        /// </summary>
        private static void TextSearchLayout(object sender, LayoutEventArgs e)
        {
            var Form = sender as Form;
            if(Form != null)
            {
                Form.Layout -= TextSearchLayout;
                AuthorizationManager.Register(Form);
            }
        }


        /// <summary>
        /// Places the shared criteria DataWindow in panelForDW and loads its data. It then resets
        /// the radio buttons to their defaults, fills the filter grid and creates the polling timer
        /// without starting it.
        /// </summary>
        private void TextSearchFormLoad(object sender, EventArgs e)
        {
            _dwTextSearchCriteria = CachableDWContainer.GetSingleDWInstance(DW_DLL_NAME, TEXT_SERARCH_DW_NAME);
            _dwTextSearchCriteria.AutoScrollMinSize = new Size(0, 0);
            _dwTextSearchCriteria.DWAutoResize = false;
            // Clearing first leaves the DataWindow as the only child of panelForDW.
            panelForDW.Controls.Clear();
            panelForDW.Controls.Add(_dwTextSearchCriteria);
            _dwTextSearchCriteria.Dock = DockStyle.Fill;

            _dataWindowDataSets = new System.Collections.ArrayList { RISDataStore.getInstance().getReportByVersion(-1, -1) };
            _dwTextSearchCriteria.LoadData(_dataWindowDataSets);
            panelForDW.Visible = true;
            // The criteria stay disabled until PopulateFilterGrid finds at least one grid row,
            // because criteria are always edited for a selected filter.
            panelForDW.Enabled = false;
            NavBarTag = TEXT_TEXT_SEARCH;
            Text = GUIIntercept.ApplyTranslation(TEXT_TEXT_SEARCH);
            ResetRadioButtons();
            // Passing true keeps the selection events raised by the first binding from running the
            // save-and-restore logic in GridFiltersListSelectionChanged.
            PopulateFilterGrid(null, true);

            // Column 0 is hidden. RefreshGridStatuses addresses column 2, the status column, by
            // index, so the column order must stay as set here.
            gridFiltersList.Columns[0].Visible = false;
            gridFiltersList.Columns[1].HeaderText = GUIIntercept.ApplyTranslation(TEXT_FILTER_NAME);
            gridFiltersList.Columns[2].HeaderText = GUIIntercept.ApplyTranslation(TEXT_STATUS);
            gridFiltersList.Columns[0].Width = gridFiltersList.Columns[0].MinimumWidth;
            gridFiltersList.Columns[1].Width = 208;
            gridFiltersList.Columns[2].Width = 208;

            // No interval is set here; ButtonSearchNowClick sets one before each start.
            _tmr = new System.Windows.Forms.Timer();
            _tmr.Tick += RefreshGridStatuses;
        }

        /// <summary>
        /// Handles each timer tick. It reloads the user's filters from the server and, for each
        /// grid row whose filter is found, updates the status cell and announces any change through
        /// ShowSearchDoneMessage. It then copies the run fields into the matching _savedSearches
        /// entry, so later running and results checks see the new state without a full rebind.
        /// </summary>
        private void RefreshGridStatuses(object sender, EventArgs e)
        {
            SearchFilterCriterias[] adjustedSavedSearches = RISDataStore.getInstance().ReportSearchGetUserCriterias(UserContext.getInstance().userPersonKey);
            int row = 0;
            foreach (MyGridItem gridItem in _gridDataSource)
            {
                // Unsaved filters have negative ids that the server list does not contain, so they
                // are skipped.
                SearchFilterCriterias sfc = adjustedSavedSearches.Where(x => x.Id == gridItem.Id).FirstOrDefault();
                if (sfc == null) continue;
                string newStatus = CreateGridItemFromSFC(sfc).Status;
                // A change is detected by text containment. A shown "Running" with a computed
                // "Running" gives no message; a shown "Running" with a computed "12 results (...)"
                // updates the cell and raises the done message.
                if (!gridItem.Status.Contains(newStatus))
                {
                    gridItem.Status = newStatus;
                    gridFiltersList.UpdateCellValue(2, row);
                    ShowSearchDoneMessage(sfc);
                }

                row++;
                // Patching the stored entry keeps LockExpireDate current, which the Save, Run,
                // View and Delete handlers check before acting.
                SearchFilterCriterias sfc2 = _savedSearches.Where(x => x.Id == gridItem.Id).FirstOrDefault();
                if (sfc2 != null)
                {
                    sfc2.LastException = sfc.LastException;
                    sfc2.LockExpireDate = sfc.LockExpireDate;
                    sfc2.LastResultCount = sfc.LastResultCount;
                    sfc2.LastResultsDate = sfc.LastResultsDate;
                }
            }
            gridFiltersList.Refresh();
            // Backs off the polling. Starting from 4687 ms, the interval goes to 9374, 18748,
            // 37496, 74992, 149984 and 299968, then stays there because 599936 would exceed
            // MAX_UPDATE_TIME.
            if (_tmr.Interval * 2 <= MAX_UPDATE_TIME)
                _tmr.Interval *= 2;
        }

        /// <summary>
        /// Reports the outcome of a filter's run. It shows an error message when LastException is
        /// set and nothing while LockExpireDate is set. Otherwise it shows a no-results notice when
        /// the count is exactly 0, or else a Yes/No prompt that opens the results worklist on Yes.
        /// </summary>
        private void ShowSearchDoneMessage(SearchFilterCriterias p)
        {
            if (!string.IsNullOrEmpty(p.LastException))
            {
                MessageBoxCS.Show(
                    string.Format(GUIIntercept.ApplyTranslation(FORMAT_FILTER_ERROR), p.Name) + ShowUserFriendlyException(p.LastException),
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    false
                );
            }
            else if (!p.LockExpireDate.HasValue)
            {
                if (p.LastResultCount.HasValue && p.LastResultCount.Value == 0)
                {
                    MessageBoxCS.Show(
                        string.Format(GUIIntercept.ApplyTranslation(FORMAT_FILTER_DONE_NO_RESULTS), p.Name),
                        ProductName,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information,
                        false
                    );
                }
                else
                {
                    // An unknown count is shown as "?", and the prompt still offers to open the
                    // results.
                    DialogResult res = MessageBoxCS.Show(
                        string.Format(GUIIntercept.ApplyTranslation(FORMAT_FILTER_DONE), p.Name, p.LastResultCount.HasValue ? p.LastResultCount.Value.ToString() : "?"),
                        ProductName,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        false
                    );
                    if (res == DialogResult.Yes)
                    {
                        OpenResultWorkList(p.Id, p.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Maps a server exception text to a message for the user, testing in order. Four listed
        /// ORA- prefixes give the generic input-error text, and any other ORA- text is wrapped in
        /// the Oracle format. A text containing the "None of list" message yields that message, and
        /// anything else is wrapped in the unknown-error format. The specific codes must stay
        /// before the general ORA- test, or they would never match.
        /// </summary>
        private static string ShowUserFriendlyException(string e)
        {
            if (e.StartsWith("ORA-00920") || e.StartsWith("ORA-29902") || e.StartsWith("ORA-00907") || // dB Syntax
                e.StartsWith("ORA-00936"))  // should not happen because we validate the controls first
            {
                return GUIIntercept.ApplyTranslation(TEXT_FRIENDLY_EXCEPTION_INPUT_ERROR);
            }
            else if (e.StartsWith("ORA-")) // extra error the dba should know about
            {
                return string.Format(GUIIntercept.ApplyTranslation(FORMAT_FRIENDLY_EXCEPTION_ORACLE_UNKNOWN), e);
            }
            else if (e.Contains(TEXT_NOT_ALLOWED_TO_SEARCH_WITH_ONLY_NONE_TEXT_FILTER))
            {
                // The template has no placeholder, so string.Format returns the translated text
                // alone and e is not included.
                return string.Format(GUIIntercept.ApplyTranslation(TEXT_NOT_ALLOWED_TO_SEARCH_WITH_ONLY_NONE_TEXT_FILTER), e);
            }
            else 
                return string.Format(GUIIntercept.ApplyTranslation(FORMAT_FRIENDLY_EXCEPTION_UNKNOWN), e);
        }

        /// <summary>
        /// In each DataWindow panel, checks the radio button with the lowest TabIndex, which makes
        /// it the default search type; panels without radio buttons are left alone.
        /// </summary>
        private void ResetRadioButtons()
        {
            foreach (Panel panel in DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(_dwTextSearchCriteria).OfType<Panel>())
            {
                RadioButton rb = DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(panel).OfType<RadioButton>().OrderBy(rdb => rdb.TabIndex).FirstOrDefault();
                if (rb != null)
                    rb.Checked = true;
            }
        }

        // Gets all possible criterias (including fixed ones)
        // Can throw DataWindowConfigurationException
        private System.Collections.Generic.List<ReportSearchFilterCriteria> GetAllCriterias()
        {

            // Builds one entry per panel. The checked radio button gives the filter type, which
            // stays FreeText when no button is checked, and the other input controls become the
            // value sources. The data set, table and field come from the panel mapping or, while
            // the field is still empty, from the input controls in order.
            var retVal = new System.Collections.Generic.List<ReportSearchFilterCriteria>();
            foreach (Panel panel in DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(_dwTextSearchCriteria).OfType<Panel>())
            {
                if (panel.Text == "runtimeHide")     // Special case used by oracle hide radio buttons
                    continue;
                ReportSearchFilterTypes filterType = ReportSearchFilterTypes.FreeText;
                var searchControls = new System.Collections.Generic.List<Control>();
                string searchDataSet = _dwTextSearchCriteria.fieldInfoProvider.GetDataSet(panel);
                string searchDataTable = _dwTextSearchCriteria.fieldInfoProvider.GetDataTable(panel);
                string searchField = _dwTextSearchCriteria.fieldInfoProvider.GetField(panel);
                foreach (Control cntrl in DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(panel))
                {
                    // Layout-only controls never hold criteria values.
                    if ((cntrl is UltraGroupBox) || (cntrl is Panel) || (cntrl is Label))
                        continue;
                    if (cntrl is RadioButton)        // Go over radio buttons and find Checked one
                    {
                        if (((RadioButton)cntrl).Checked)
                        {
                            filterType = _dwTextSearchCriteria.fieldInfoProvider.GetSearchFilterType(cntrl);
                            // A checked button mapped to None is a DataWindow setup error, so the
                            // whole collection stops with an exception instead of skipping the
                            // panel.
                            if (filterType == ReportSearchFilterTypes.None)
                            {
                                throw new DataWindowConfigurationException(string.Format(FORMAT_CONFIGURATION_ERROR_RADIO_BUTTON_FILTER_NONE, panel.Name));
                            }
                        }
                    }
                    else
                    {
                        if (searchField == string.Empty)
                        {
                            searchDataSet = _dwTextSearchCriteria.fieldInfoProvider.GetDataSet(cntrl);
                            searchDataTable = _dwTextSearchCriteria.fieldInfoProvider.GetDataTable(cntrl);
                            searchField = _dwTextSearchCriteria.fieldInfoProvider.GetField(cntrl);
                        }
                        searchControls.Add(cntrl);
                    }
                }
                // The filter object for the chosen type reads the values out of the controls. A
                // non-null list, even an empty one, still adds a criterion.
                BaseTextSearchFilter txtFilter = BaseTextSearchFilter.GetTextSearchFilter(filterType);
                System.Collections.Generic.List<object> values = txtFilter.GetFilterCriteria(searchControls);

                // nulls only when configuration error
                if (values == null) continue;

                retVal.Add(new ReportSearchFilterCriteria
                {
                    GUIPanelName = panel.Name,
                    DataField = searchField,
                    DataSet = searchDataSet,
                    DataTable = searchDataTable,
                    FilterType = filterType,
                    Values = values.ToArray(),
                });
            }
            return retVal;
        }

        /// <summary>
        /// Reloads the stored filters for the current user and merges in the unsaved ones with
        /// status "New". It then sorts the rows by name and rebinds the grid. When idToSelect is
        /// given, that row is selected, and the criteria panel is enabled only when at least one
        /// row exists.
        /// </summary>
        private void PopulateFilterGrid(decimal? idToSelect, bool preventControlsReset)
        {
            // The flag is cleared in finally, so an exception from the data store cannot leave
            // selection handling switched off.
            if (preventControlsReset) refreshingGrid = true;
            try
            {
                _savedSearches = RISDataStore.getInstance().ReportSearchGetUserCriterias(UserContext.getInstance().userPersonKey);
                _gridDataSource = _savedSearches.Select(x => CreateGridItemFromSFC(x)).ToList();
                _gridDataSource.AddRange(_notSavedSearches.Select(x => new MyGridItem(x.Id, x.Name, _notSavedYetName)));
                // Because rows are sorted by name, a grid row index does not follow server order,
                // so rows are always found by id.
                _gridDataSource.Sort((x, y) => x.Name.CompareTo(y.Name));
                gridFiltersList.DataSource = _gridDataSource;
                if (idToSelect.HasValue)
                {
                    int index = _gridDataSource.FindIndex(x => x.Id == idToSelect);
                    gridFiltersList.Rows[index].Selected = true;
                }
                panelForDW.Enabled = _gridDataSource.Count > 0;
            }
            finally
            {
                if (preventControlsReset) refreshingGrid = false;
            }
        }

        /// <summary>
        /// Picks the status text by precedence: an error beats running, running beats not run yet,
        /// and otherwise the count and date are shown. For example, no exception, no lock, a
        /// results date and a count of 7 give the results format filled with "7" and that date; a
        /// null count shows "?".
        /// </summary>
        private MyGridItem CreateGridItemFromSFC(SearchFilterCriterias x)
        {
            string statiste;
            if (!string.IsNullOrEmpty(x.LastException)) statiste = _errorName + ": " + ShowUserFriendlyException(x.LastException);
            else if (x.LockExpireDate.HasValue) statiste = _runningName;
            else if (!x.LastResultsDate.HasValue) statiste = _notRunYetName;
            else statiste = string.Format(_resultsFormat, x.LastResultCount.HasValue ? x.LastResultCount.Value.ToString() : "?", x.LastResultsDate);
            return new MyGridItem(x.Id, x.Name, statiste);
        }

        /// <summary>
        /// Requires a selected row, at least one criterion read from the controls and no run in
        /// progress, then saves with the warning about clearing old results enabled.
        /// </summary>
        private void BtnSaveCriteriaClick(object sender, EventArgs e)
        {
            if (gridFiltersList.SelectedRows.Count == 0)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_CREATE_A_NEW_SEARCH_CRITERIA,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            // Combines the current control values with the stored metadata of the selected row.
            SearchFilterCriterias currentFilter = GetCurrentReportSearchFilter((MyGridItem)gridFiltersList.SelectedRows[0].DataBoundItem);
            if (currentFilter == null)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_FILL_IN_AT_LEAST_ONE_SEARCH_CRITERIA,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            if (currentFilter.LockExpireDate.HasValue)
            {
                MessageBoxCS.Show(
                    TEXT_SEARCH_IS_STILL_RUNNING_YOU_WILL_BE_NOTIFIED_WHEN_IT_IS_FINISHED,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            SaveFilter(currentFilter, true);
        }

        /// <summary>
        /// Saves a filter the user is leaving. For an id above zero it first asks Yes/No, naming
        /// the filter through message1 and adding a line about old results once the filter has been
        /// run; any answer but Yes returns false without saving. Ids of zero or below are saved
        /// without a question.
        /// </summary>
        private bool PromptAndSaveFilter(SearchFilterCriterias sfc, string message1)
        {
            if (sfc.Id > 0)
            {
                string message;
                DialogResult res;
                if (sfc.LastResultsDate.HasValue)
                {
                    message = string.Format(message1, sfc.Name) + Environment.NewLine + Environment.NewLine +
                              GUIIntercept.ApplyTranslation(TEXT_WOULD_YOU_LIKE_TO_SAVE_THE_FILTER_NOW) + Environment.NewLine +
                              GUIIntercept.ApplyTranslation(TEXT_NOTE_THAT_OLD_SEARCH_RESULTS_WILL_BE_DELETED);
                    res = MessageBoxCS.Show(
                        message,
                        "Vue RIS",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Exclamation,
                        false
                    );
                }
                else
                {
                    message = string.Format(message1, sfc.Name) + Environment.NewLine + Environment.NewLine +
                              GUIIntercept.ApplyTranslation(TEXT_WOULD_YOU_LIKE_TO_SAVE_THE_FILTER_NOW);
                    res = MessageBoxCS.Show(
                        message,
                        "Vue RIS",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        false
                    );
                }
                if (res != DialogResult.Yes)
                {
                    return false;
                }
            }
            return SaveFilter(sfc, false);
        }

        /// <summary>
        /// Validates every DataWindow control and, when asked, confirms before overwriting a filter
        /// that already has results. It then submits the filter, drops the local copy when a new id
        /// comes back, and rebinds the grid selecting that id. It returns true only when the submit
        /// and rebind succeed; a failed validation, a No answer or an exception all give false.
        /// </summary>
        private bool SaveFilter(SearchFilterCriterias reportSearchFilter, bool promptDeleteOldResults)
        {
            // Kept to find the unsaved entry after the submit, since a new filter goes in with a
            // negative id and comes back with the server's id.
            decimal oroginialId = reportSearchFilter.Id;
            if (!ValidateControls())
            {
                MessageBoxCS.Show(
                    TEXT_FILTER_HAS_ERRORS,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return false;
            }
            try
            {
                if (promptDeleteOldResults && reportSearchFilter.LastResultsDate.HasValue)
                {
                    DialogResult r = MessageBoxCS.Show(
                        TEXT_WARNING_SAVING_THE_FILTER_WILL_CLEAR_THE_RESULTS,
                        "Vue RIS",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question
                        );
                    if (r != DialogResult.Yes) return false;
                }
                decimal id = RISDataStore.getInstance().ReportSearchSubmitFilterCriteria(reportSearchFilter);
                // Example: new filter -301 is submitted and 42 comes back, so the loop removes
                // every entry with id -301, walking backwards to keep the indexes valid. The grid
                // then selects 42.
                if (id != oroginialId)
                {
                    // The search was not saved prior
                    for (int i = _notSavedSearches.Count - 1; i >= 0; i--)
                    {
                        if (_notSavedSearches[i].Id == oroginialId) _notSavedSearches.RemoveAt(i);
                    }
                }
                // Reloading brings the stored copy into _savedSearches; passing true keeps the
                // selection handler from saving or restoring during the rebind.
                PopulateFilterGrid(id, true);

                return true;
            }
            catch (Exception)
            {
                // Any failure in the submit or the rebind ends here, with the generic message and
                // a false result.
                MessageBoxCS.Show(
                    TEXT_CLIENT_ERROR,
                    "Vue RIS",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
            return false;
        }

        /// <summary>
        /// Returns null when the controls yield no criteria. Otherwise the criteria come from the
        /// controls and the id and name from the grid row, so a rename reaches the server only
        /// through this object. Creation date, visibility, owner, ResultsLiveDays and run fields
        /// come from the stored filter with that id, falling back to now, private, the current
        /// user, 5 and empty. The modification fields always take the current user and time;
        /// CheckIdentical ignores them.
        /// </summary>
        private SearchFilterCriterias GetCurrentReportSearchFilter(MyGridItem currentSelectedFilter)
        {
            var allCriterias = GetAllCriterias();
            if ((allCriterias == null) || (allCriterias.Count == 0)) return null;
            decimal userKey = UserContext.getInstance().userPersonKey;
            SearchFilterCriterias currFilter = _savedSearches.Where(x => x.Id == currentSelectedFilter.Id).FirstOrDefault();
            var reportSearchFilter = new SearchFilterCriterias
            {
                CreationDate = currFilter != null ? currFilter.CreationDate : DateTime.Now,
                Criterias = allCriterias.ToArray(),
                Description = currentSelectedFilter.Name,
                Id = currentSelectedFilter.Id,
                IsPublic = currFilter != null ? currFilter.IsPublic : false,
                LastModifiedByPersonKey = userKey,
                LastModifiedDate = DateTime.Now,
                LastResultsDate = currFilter != null ? currFilter.LastResultsDate : null,
                Name = currentSelectedFilter.Name,
                OwnerPersonKey = currFilter != null ? currFilter.OwnerPersonKey : userKey,
                ResultsLiveDays = currFilter != null ? currFilter.ResultsLiveDays : 5,
                LastResultCount = currFilter != null ? currFilter.LastResultCount : null,
                LastException = currFilter != null ? currFilter.LastException : null,
                LockExpireDate = currFilter != null ? currFilter.LockExpireDate : null,
            };
            return reportSearchFilter;
        }

        /// <summary>
        /// Checks the selection and the criteria and refuses a filter that is running. It saves
        /// first when the controls differ from the stored copy or no stored copy exists, then asks
        /// the server to run the filter by key. Afterwards it refreshes the grid, shows any
        /// immediate outcome and restarts polling.
        /// </summary>
        private void ButtonSearchNowClick(object sender, EventArgs e)
        {
            decimal? filterKey = GetCurrentFilterKey();
            if (filterKey == null)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_SELECT_A_FILTER_FROM_THE_LIST,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }

            // Looked up before any save, so a new or changed filter is compared with the state
            // before this click.
            SearchFilterCriterias lastSavedFilter = _savedSearches.Where(x => x.Id == filterKey).FirstOrDefault();
            if (gridFiltersList.SelectedRows.Count == 0)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_CREATE_A_NEW_SEARCH_CRITERIA,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return;
            }
            SearchFilterCriterias currFilter = GetCurrentReportSearchFilter((MyGridItem)gridFiltersList.SelectedRows[0].DataBoundItem);
            if (currFilter == null)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_FILL_IN_AT_LEAST_ONE_SEARCH_CRITERIA,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            if (currFilter.LockExpireDate.HasValue)
            {
                MessageBoxCS.Show(
                    TEXT_SEARCH_IS_STILL_RUNNING_YOU_WILL_BE_NOTIFIED_WHEN_IT_IS_FINISHED,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            // The server runs the stored criteria by key, so a new or changed filter is saved
            // first; a failed or declined save cancels the run.
            if ((lastSavedFilter == null) || (!CheckIdentical(lastSavedFilter, currFilter)))
            {
                if (!SaveFilter(currFilter, false))
                    return;
            }
            try
            {
                // Read again because SaveFilter rebinds the grid, and a new filter now carries its
                // server id instead of the negative one.
                filterKey = GetCurrentFilterKey();
                if (filterKey == null)
                {
                    MessageBoxCS.Show(
                        TEXT_CLIENT_ERROR,
                        "Vue RIS",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error
                    );
                    return;
                }

                RISDataStore.getInstance().ReportSearchPerformSearchNow(filterKey.Value);

                // The rebind refreshes the run fields. If the run has already finished,
                // LockExpireDate is empty and the done message appears at once; while the run goes
                // on, ShowSearchDoneMessage shows nothing and the timer takes over.
                PopulateFilterGrid(filterKey, true);
                var CurrentFilter = _savedSearches.Where(x => x.Id == filterKey.Value).FirstOrDefault();
                if (CurrentFilter != null)
                    ShowSearchDoneMessage(CurrentFilter);

                _tmr.Stop();
                // Each run restarts polling at the short interval, undoing any earlier back-off.
                _tmr.Interval = 4687;
                _tmr.Enabled = true;
                _tmr.Start();
            }
            catch (Exception)
            {
                MessageBoxCS.Show(
                    TEXT_CLIENT_ERROR,
                    "Vue RIS",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                    );
            }
        }

        // checks that two search filters are identical
        private static bool CheckIdentical(SearchFilterCriterias lastSavedFilter, SearchFilterCriterias currFilter)
        {
            // Compares name, visibility and criterion count first. Each current criterion is then
            // matched to the stored one with the same panel name, so the stored order does not
            // matter. Filter type, data field, value count and each value's ToString text are
            // compared in order, and the first mismatch ends both loops. Stored values ["a","b"]
            // against current ["b","a"] count as different.
            bool retVal = (currFilter.Name == lastSavedFilter.Name) &&
                          (currFilter.IsPublic == lastSavedFilter.IsPublic) &&
                          (currFilter.Criterias.Length == lastSavedFilter.Criterias.Length);
            for (int i = 0; (i < currFilter.Criterias.Length) && retVal; i++)
            {
                ReportSearchFilterCriteria currCrit = currFilter.Criterias[i];
                ReportSearchFilterCriteria savedCrit = lastSavedFilter.Criterias.FirstOrDefault(t => t.GUIPanelName == currCrit.GUIPanelName);
                retVal = (savedCrit != null) &&
                         (currCrit.GUIPanelName == savedCrit.GUIPanelName) &&
                              (currCrit.FilterType == savedCrit.FilterType) &&
                              (currCrit.DataField == savedCrit.DataField) &&       // we assume column does not change from config and only values might change
                              (currCrit.Values.Length == savedCrit.Values.Length);
                for (int j = 0; (j < currFilter.Criterias[i].Values.Length) && retVal; j++)
                {
                    retVal = currCrit.Values[j].ToString().Equals(savedCrit.Values[j].ToString());
                }
            }
            return retVal;
        }

        /// <summary>
        /// Refuses, with a message, when nothing is selected, the filter is running, it was never
        /// stored or never run, or its last run found exactly zero results. Otherwise it opens the
        /// results worklist; a null count still opens it.
        /// </summary>
        private void BtnLastResultsClick(object sender, EventArgs e)
        {
            decimal? filterKey = GetCurrentFilterKey();
            string filterName = GetCurrentFilterName();
            if (filterKey == null)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_SELECT_A_FILTER_FROM_THE_LIST,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            SearchFilterCriterias sfc = _savedSearches.Where(x => x.Id == filterKey).FirstOrDefault();
            if ((sfc != null) && (sfc.LockExpireDate.HasValue))
            {
                MessageBoxCS.Show(
                    TEXT_SEARCH_IS_STILL_RUNNING_YOU_WILL_BE_NOTIFIED_WHEN_IT_IS_FINISHED,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            // A negative key marks an unsaved filter, which has no results on the server.
            if ((filterKey < 0) || (sfc == null) || (!sfc.LastResultsDate.HasValue))
            {
                MessageBoxCS.Show(
                    TEXT_FILTER_WAS_NOT_RUN_PLEASE_RUN_IT_FIRST,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                    );
                return;
            }
            if ((sfc != null) && sfc.LastResultCount.HasValue && sfc.LastResultCount.Value == 0)
            {
                MessageBoxCS.Show(
                    TEXT_FILTER_HAS_NO_RESULTS,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                    );
                return;
            }
            OpenResultWorkList(filterKey.Value, filterName);
        }

        /// <summary>
        /// Opens the results worklist and turns any exception into the generic client error
        /// message.
        /// </summary>
        private static void OpenResultWorkList(decimal filterKey, string filterName)
        {
            try
            {
                OpenWorklistWithResults(filterKey, filterName);
            }
            catch (Exception)
            {
                MessageBoxCS.Show(
                    TEXT_CLIENT_ERROR,
                    "Vue RIS",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }

        /// <summary>
        /// Id of the selected grid row, or null when none is selected; the grid allows only one
        /// selected row.
        /// </summary>
        private decimal? GetCurrentFilterKey()
        {
            if (gridFiltersList.SelectedRows.Count <= 0) return null;
            var currentRow = (MyGridItem)gridFiltersList.SelectedRows[0].DataBoundItem;
            return currentRow.Id;
        }

        private string GetCurrentFilterName()
        {
            if (gridFiltersList.SelectedRows.Count <= 0) return string.Empty;
            var currentRow = (MyGridItem)gridFiltersList.SelectedRows[0].DataBoundItem;
            return currentRow.Name;
        }

        /// <summary>
        /// Joins the commands with semicolons into a string such as
        /// Action=OpenWorkList;ReportSearchFilterKey=42;ReportSearchFilterName=Mine;NavBar=ReportSearch,
        /// where ReportSearch is the fallback nav bar name. It then runs the shell action that the
        /// factory returns for that string.
        /// </summary>
        private static void OpenWorklistWithResults(decimal filterKey, string filterName)
        {
            string[] commands = {
                                    "Action=OpenWorkList",
                                    "ReportSearchFilterKey=" + filterKey,
                                    "ReportSearchFilterName=" + filterName,
                                 "NavBar=" + GUIConfiguration.getInstance().getString("ReportSearchResultsNavBarName", "ReportSearch")
                                };
            string action = string.Join(";", commands);
            IShellAction shellAction = ShellActionFactory.getAction(action);
            shellAction.DoAction();
        }

        // Fills the search controls based on savedFilter
        private void UpdateDataWindowWithSavedFilter(SearchFilterCriterias newFilter)
        {
            // A null filter leaves the controls unchanged.
            if (newFilter == null) return;
            // Everything is reset first, so fields the stored filter lacks show their defaults.
            // For each criterion the panel is found by name, the radio button of the matching type
            // is checked and the values go to that type's filter object. Missing panels, unmatched
            // types and messages from SetFilterCriteria are gathered into one text shown at the
            // end.
            ResetRadioButtons();
            ResetAllControls();
            // ToArray takes one snapshot of the control list, which is then searched once per
            // criterion.
            IEnumerable<Panel> panels = DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(_dwTextSearchCriteria).ToArray().OfType<Panel>();
            string toolTip = string.Empty; ;
            // Populate the DW with the saved filter
            foreach (ReportSearchFilterCriteria criteria in newFilter.Criterias)
            {
                Panel panel = panels.Where(x => x.Name == criteria.GUIPanelName).FirstOrDefault();
                if (panel == null)
                {
                    toolTip += string.Format(GUIIntercept.ApplyTranslation(FORMAT_UNABLE_TO_RESTORE_CRITERIA_FOR_X), criteria.DataField) + Environment.NewLine;
                    continue;
                } // Cant restore
                IEnumerable<Control> subControls = DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(panel).ToArray().OfType<Control>();
                // First find the correct radio button to fill
                bool foundRadio = false;
                bool filledRadio = false;
                var searchControls = new System.Collections.Generic.List<Control>();
                foreach (Control subControl in subControls)
                {
                    // Ignore labels, groups and panels (as in the designer)
                    if ((subControl is UltraGroupBox) || (subControl is Panel) || (subControl is Label))
                        continue;
                    if (subControl is RadioButton)  // Search for the correct radio button
                    {
                        foundRadio = true;
                        ReportSearchFilterTypes filterType = _dwTextSearchCriteria.fieldInfoProvider.GetSearchFilterType(subControl);
                        if (filterType == criteria.FilterType)
                        {
                            ((RadioButton)subControl).Checked = true;
                            filledRadio = true;
                        }
                    }
                    else
                    {
                        searchControls.Add(subControl);
                    }
                }
                // A panel whose radio buttons all differ from the stored type keeps its default
                // button; this is reported, but the values are still restored.
                if (foundRadio && !filledRadio)
                    toolTip += string.Format(GUIIntercept.ApplyTranslation(TEXT_UNABLE_TO_RESTORE_CRITERIA_OPTION_FOR_X), criteria.DataField) + Environment.NewLine;
                BaseTextSearchFilter txtFilter = BaseTextSearchFilter.GetTextSearchFilter(criteria.FilterType);
                string assignmentResults = txtFilter.SetFilterCriteria(searchControls, criteria.Values.ToList());
                if (!string.IsNullOrEmpty(assignmentResults))
                {
                    toolTip += GUIIntercept.ApplyTranslation(assignmentResults) + Environment.NewLine;
                }
            }

            if (!string.IsNullOrEmpty(toolTip))
            {
                string restoreError = GUIIntercept.ApplyTranslation(TEXT_THERE_WERE_PROBLEMS_WITH_THE_FILTER_CRITERIA_NOT_ALL_FIELDS_WERE_RESOTRED);
                MessageBoxCS.Show(
                    restoreError + Environment.NewLine + toolTip,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    false
                    );
            }
        }

        /// <summary>
        /// Clears every input control of the DataWindow except layout controls and radio buttons,
        /// which ResetRadioButtons handles. For a DataGrid bound to a DataView, the rows of the
        /// underlying table are cleared before the generic reset.
        /// </summary>
        private void ResetAllControls()
        {
            IEnumerable<Control> controls = DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(_dwTextSearchCriteria).ToArray().OfType<Control>();
            foreach (Control control in controls)
            {
                if ((control is UltraGroupBox) || (control is Panel) || (control is Label) || (control is RadioButton))
                    continue;
                if (control is DataGrid)
                {
                    var grd = (control as DataGrid);
                    if (grd.DataSource is DataView)
                    {
                        var dSet = grd.DataSource as DataView;
                        dSet.Table.Clear();
                    }
                }
                DataWindow.DataWindowBase.DWHelpers.ControlHelper.ResetControl(control);
            }
        }

        /// <summary>
        /// Removes an unsaved filter from _notSavedSearches, or deletes a stored one on the server.
        /// A running filter cannot be deleted, and the confirmation defaults to its second button,
        /// No.
        /// </summary>
        private void BtnDeleteClick(object sender, EventArgs e)
        {
            decimal? filterKey = GetCurrentFilterKey();
            if (filterKey == null)
            {
                MessageBoxCS.Show(
                    TEXT_PLEASE_SELECT_A_FILTER_FROM_THE_LIST,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            SearchFilterCriterias lastSavedFilter = _savedSearches.Where(x => x.Id == filterKey).FirstOrDefault();
            if ((lastSavedFilter != null) && (lastSavedFilter.LockExpireDate.HasValue))
            {
                MessageBoxCS.Show(
                    TEXT_SEARCH_IS_STILL_RUNNING_YOU_WILL_BE_NOTIFIED_WHEN_IT_IS_FINISHED,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            DialogResult r = MessageBoxCS.Show(
                 string.Format(GUIIntercept.ApplyTranslation(FORMAT_ARE_YOU_SURE_YOU_WANT_TO_DELETE_X), GetCurrentFilterName()),
                 "Vue RIS",
                 MessageBoxButtons.YesNo,
                 MessageBoxIcon.Question,
                 MessageBoxDefaultButton.Button2,
                 false
                 );
            if (r != DialogResult.Yes)
                return;
            if (lastSavedFilter == null)
            {
                SearchFilterCriterias nfilter = _notSavedSearches.Where(x => x.Id == filterKey).FirstOrDefault();
                if (nfilter == null) return;
                _notSavedSearches.Remove(nfilter);
            }
            else
            {
                RISDataStore.getInstance().ReportSearchRemoveFilterCriteria(filterKey.Value); // cannot be 0 or negative
            }
            // Passing false lets the rebind's selection events run the normal handler, so the
            // controls are reloaded for whichever row becomes selected.
            PopulateFilterGrid(null, false);
        }

        /// <summary>
        /// When the controls differ from the stored copy, or no stored copy exists, the filter is
        /// offered for saving; an unsaved filter is saved without asking. The timer is then
        /// disposed and the DataWindow detached, because disposing a form also disposes its child
        /// controls.
        /// </summary>
        private void TextSearchFormClosing(object sender, FormClosingEventArgs e)
        {
            if (gridFiltersList.SelectedRows.Count != 0)  // Should always be
            {
                SearchFilterCriterias currFilter = GetCurrentReportSearchFilter((MyGridItem)gridFiltersList.SelectedRows[0].DataBoundItem);
                if (currFilter != null)
                {
                    SearchFilterCriterias lastSavedFilter = _savedSearches.Where(x => x.Id == currFilter.Id).FirstOrDefault();
                    if ((currFilter != null) && ((lastSavedFilter == null) || (!CheckIdentical(lastSavedFilter, currFilter))))
                        PromptAndSaveFilter(currFilter, GUIIntercept.ApplyTranslation(FORMAT_FILTER_X_HAS_CHANGED));
                }
            }
            if (_tmr != null) _tmr.Dispose();
            panelForDW.Controls.Remove(_dwTextSearchCriteria);          // need to remove otherwise the caching will be useless
        }

        /// <summary>
        /// Changes only the name on the in-memory grid row. The new name reaches the server when
        /// GetCurrentReportSearchFilter next builds the filter and it is saved. A cancelled dialog,
        /// an empty name or an unchanged name does nothing.
        /// </summary>
        private void BtnRenameClick(object sender, EventArgs e)
        {
            if (gridFiltersList.SelectedRows.Count == 0)
            {
                MessageBoxCS.Show( 
                    TEXT_PLEASE_CREATE_A_NEW_SEARCH_CRITERIA,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                return;
            }
            var row =(MyGridItem)gridFiltersList.SelectedRows[0].DataBoundItem;
            string oldFilterName = row.Name;
            decimal id = row.Id;
            string newFilterName = ShowFilterNameDialog(oldFilterName);
            if (string.IsNullOrEmpty(newFilterName) || (newFilterName == oldFilterName)) return;
            MyGridItem nfilter = _gridDataSource.Where(x => x.Id == id).FirstOrDefault();
            if (nfilter == null) return;
            nfilter.Name = newFilterName;
            gridFiltersList.Refresh();
        }

        /// <summary>
        /// Asks for a unique name, and asks whether to clear the controls only when a row is
        /// selected. It then adds a local filter under the next negative id, with empty criteria
        /// when cleared and a copy of the current controls otherwise. The new row is selected
        /// during a guarded rebind, so _prevSelectedRowGridItem is set here by hand.
        /// </summary>
        private void BtnNewSearchClick(object sender, EventArgs e)
        {
            string filterName = ShowFilterNameDialog(string.Empty);
            if (!string.IsNullOrEmpty(filterName))
            {
                bool clearCurrentCriteria = true;
                if (GetCurrentFilterKey().HasValue)
                {
                    DialogResult r = MessageBoxCS.Show(
                         TEXT_WOULD_YOU_LIKE_TO_CLEAR_THE_CURRENT_CRITERIA,
                         "Vue RIS",
                         MessageBoxButtons.YesNo,
                         MessageBoxIcon.Question
                        );
                    clearCurrentCriteria = r == DialogResult.Yes;
                }
                if (clearCurrentCriteria)
                {
                    ResetRadioButtons();
                    ResetAllControls();
                }
                decimal userKey = UserContext.getInstance().userPersonKey;
                var newFilter = new SearchFilterCriterias
                {
                    CreationDate = DateTime.Now,
                    Criterias = clearCurrentCriteria ? new ReportSearchFilterCriteria[0] : GetAllCriterias().ToArray(),
                    Description = filterName,
                    Id = --_newSearchId,
                    IsPublic = false,
                    LastModifiedByPersonKey = userKey,
                    LastModifiedDate = DateTime.Now,
                    LastResultsDate = null,
                    Name = filterName,
                    OwnerPersonKey = userKey,
                    ResultsLiveDays = 5
                };
                _notSavedSearches.Add(newFilter);
                PopulateFilterGrid(newFilter.Id, true);
                if (gridFiltersList.SelectedRows.Count != 0) _prevSelectedRowGridItem = gridFiltersList.SelectedRows[0].DataBoundItem as MyGridItem;
            }
        }

        /// <summary>
        /// Shows the name dialog, limited to 50 characters, and returns the trimmed name, or an
        /// empty string on cancel. Names are compared without regard to case against all stored and
        /// unsaved filters, and a clash reopens the dialog. For example, with "Weekly" stored,
        /// typing "weekly " trims to "weekly", matches, and prompts again.
        /// </summary>
        private string ShowFilterNameDialog(string initialText)
        {
            var filterNameBox = new TextBoxInput
            {
                Text = GUIIntercept.ApplyTranslation(TEXT_FILTER_NAME),
                MaximizeBox = false,
                MinimizeBox = false,
                ShowInTaskbar = false,
                ControlBox = false,
                FormBorderStyle = FormBorderStyle.FixedSingle,
                StartPosition = FormStartPosition.CenterScreen
            };
            filterNameBox.textBox1.MaxLength = 50;
            filterNameBox.ShowCancel = true;
            filterNameBox.textBox1.Text = initialText;
            filterNameBox.ShowDialog();
            string newFilterName = filterNameBox.GetText().Trim();
            if (filterNameBox.CancelPressed)
            {
                return string.Empty;
            }
            // The initial text is exempt, so keeping a filter's own name is not treated as a
            // duplicate.
            while (!newFilterName.Equals(initialText, StringComparison.InvariantCultureIgnoreCase) &&
                   ((_savedSearches.Where(x => x.Name.Equals(newFilterName, StringComparison.InvariantCultureIgnoreCase)).Count() > 0) ||
                    (_notSavedSearches.Where(x => x.Name.Equals(newFilterName, StringComparison.InvariantCultureIgnoreCase)).Count() > 0)))
            {
                MessageBoxCS.Show(
                    TEXT_NAME_ALREADY_EXIST_PLEASE_CHOOSE_A_DIFFERENT_NAME,
                    ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
                filterNameBox.ShowDialog();
                newFilterName = filterNameBox.GetText().Trim();
            }
            filterNameBox.Dispose();
            return newFilterName;
        }

        /// <summary>
        /// Does nothing during a guarded rebind. Otherwise it first handles the row being left,
        /// then loads the new row's filter into the controls, or resets them when no row is
        /// selected. Finally it remembers the new row for the next change.
        /// </summary>
        private void GridFiltersListSelectionChanged(object sender, EventArgs e)
        {
            if (refreshingGrid) return;
            decimal? newKey = GetCurrentFilterKey();
            if (_prevSelectedRowGridItem != null && newKey != null)
            {
                SearchFilterCriterias lastSavedFilter = _savedSearches.Where(x => x.Id == _prevSelectedRowGridItem.Id).FirstOrDefault();
                SearchFilterCriterias currFilter;
                bool doSave = false;
                if (lastSavedFilter == null)
                {
                    // For a filter not yet on the server, the current controls are passed on, or the
                    // stored object when they hold no criteria.
                    // PromptAndSaveFilter saves negative ids without asking.
                    currFilter = _notSavedSearches.Where(x => x.Id == _prevSelectedRowGridItem.Id).FirstOrDefault();
                    if(currFilter!=null)
                    {
                        currFilter = GetCurrentReportSearchFilter(_prevSelectedRowGridItem) ?? currFilter;
                        doSave = true;
                    }
                }
                else
                {
                    // For a stored filter, a save is offered only when the controls hold criteria
                    // that differ from the stored copy.
                    currFilter = GetCurrentReportSearchFilter(_prevSelectedRowGridItem);
                    if ((currFilter != null) && (!CheckIdentical(lastSavedFilter, currFilter)))
                    {
                        doSave = true;
                    }
                }
                if (doSave) PromptAndSaveFilter(currFilter, GUIIntercept.ApplyTranslation(FORMAT_FILTER_X_HAS_CHANGED));
            }
            // Read again because a save in the step above rebinds the grid and sets its selection.
            newKey = GetCurrentFilterKey();
            if (newKey != null)
            {
                // Stored filters are searched first, then unsaved ones.
                SearchFilterCriterias newFilter = (_savedSearches.Where(x => x.Id == newKey).FirstOrDefault())
                        ?? _notSavedSearches.Where(x => x.Id == newKey).FirstOrDefault(); ;
                UpdateDataWindowWithSavedFilter(newFilter);
            }
            else
            {
                ResetRadioButtons();
                ResetAllControls();
            }
            if (gridFiltersList.SelectedRows.Count != 0) _prevSelectedRowGridItem = gridFiltersList.SelectedRows[0].DataBoundItem as MyGridItem;
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The context menu entries forward to the matching button handlers, so both paths share
        /// the same checks and messages.
        /// </summary>
        private void ToolStripMenuItemSaveClick(object sender, EventArgs e)
        {
            BtnSaveCriteriaClick(sender, e);
        }

        private void ToolStripMenuItemRunClick(object sender, EventArgs e)
        {
            ButtonSearchNowClick(sender, e);
        }

        private void ToolStripMenuItemViewClick(object sender, EventArgs e)
        {
            BtnLastResultsClick(sender, e);
        }

        /// <summary>
        /// On a right click over a data row, selects that row first when needed, which runs
        /// GridFiltersListSelectionChanged before the menu opens. It then shows the context menu at
        /// the click point with its entries filtered by AuthorizationManager.ApplySecurity.
        /// </summary>
        private void GridFiltersListCellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || e.RowIndex < 0) return;
            if (!gridFiltersList.Rows[e.RowIndex].Selected)
            {
                if (gridFiltersList.CurrentRow != null) gridFiltersList.CurrentRow.Selected = false;
                gridFiltersList.Rows[e.RowIndex].Selected = true;
                gridFiltersList.CurrentCell = gridFiltersList.Rows[e.RowIndex].Cells[1];
            }
            // e.Location is relative to the cell, so the cell's offset is added; a click at (5,3)
            // in a cell displayed at (0,44) opens the menu at (5,47).
            Rectangle r = gridFiltersList.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, true);
            Point p = e.Location;
            p.X += r.X;
            p.Y += r.Y;
            AuthorizationManager.ApplySecurity(contextMenuStrip1);
            contextMenuStrip1.Show(gridFiltersList, p);
        }

        /// <summary>
        /// True only when every DataWindow control passes the DataWindow's validation; All stops at
        /// the first failure, so later controls are not validated.
        /// </summary>
        private bool ValidateControls()
        {
            return DataWindow.DataWindowBase.DWHelpers.ControlHelper.GetControls(_dwTextSearchCriteria).OfType<Control>()
                .All(ctrl => _dwTextSearchCriteria.validationiProvider1.DoValidation(ctrl));
        }

        private void ToolStripMenuDeleteClick(object sender, EventArgs e)
        {
            BtnDeleteClick(sender, e);
        }

        private void ToolStripMenuRenameClick(object sender, EventArgs e)
        {
            BtnRenameClick(sender, e);
        }

        private void ToolStripMenuNewClick(object sender, EventArgs e)
        {
            BtnNewSearchClick(sender, e);
        }

        /// <summary>
        /// A double click on a cell opens the results through the same checks as the View Results
        /// button.
        /// </summary>
        private void GridFiltersListCellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            BtnLastResultsClick(sender, e);
        }
    }
}

#endregion
