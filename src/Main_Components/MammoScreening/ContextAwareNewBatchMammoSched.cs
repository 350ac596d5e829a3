/*
 * Lets a user search mammography import records by criteria entered in a data-window container,
 * review the matches in a grid, and save the selected rows either as a new screening group or into
 * an existing group. Searches run on a separate thread through a search engine object. Its result,
 * exception and cancel events are re-posted to the UI thread through the shell view's BeginInvoke
 * before they touch controls. Saving assigns selected import keys to a group through RISDataStore.
 * When the selection exceeds the configured batch size, one of two BackgroundWorkers does the
 * assignment in chunks, reports progress, and undoes the group or the assignments on cancel or
 * error. The working MammoScreeningGroup dataset, whose first MAMMO_GROUP row is the group being
 * built, is created in Load and must exist before a search or save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using SystemConfiguration = Velneto.LandeTor.Configuration.SystemConfiguration;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    /// <summary>
    /// Form state is the working mdsScreening dataset, the current search engine and thread, and
    /// the two background workers; grid and label updates happen on the UI thread, either directly
    /// in handlers or after the callbacks re-post themselves.
    /// </summary>
    public class ContextAwareNewBatchMammoSched : ContextAwareForm
    {
        #region enumeration

        /// <summary>
        /// Tells btnCancelSave_Click which background worker to stop; each save path sets it just
        /// before starting its worker.
        /// </summary>
        private enum GroupSaveType
        {
            GroupSave,
            AddToGroup
        }
        #endregion

        #region Designer fields

        private System.Windows.Forms.Label mlblInProgress;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitWindowControls;
        private ContextAwareDWContainer dwcBatchCriteria;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnSearch;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupPatients;
        private System.Windows.Forms.Label lblNoResults;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugPatients;
        private System.Windows.Forms.Button btnBatchAll;
        private System.Windows.Forms.Button btnAddToGroup;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.ProgressBar pBar;
        /// <summary>
        /// Runs the chunked save of a new group when the selection is larger than the batch size;
        /// InitializeComponent enables progress reporting and cancellation on it.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorkerSaveGroup;
        private System.Windows.Forms.Label lblProcessCount;
        /// <summary>
        /// Enabled only while a background save is running; both completion handlers disable it
        /// again.
        /// </summary>
        private System.Windows.Forms.Button btnCancelSave;
        /// <summary>
        /// Runs the chunked assignment to an existing group, configured the same way as
        /// backgroundWorkerSaveGroup.
        /// </summary>
        private System.ComponentModel.BackgroundWorker backgroundWorkerAddToGroup;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor
        public ContextAwareNewBatchMammoSched()
        {
            // Start and finish times bracket InitializeComponent in the log.
            Logger.Log(104266, "started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();
            NavBarTag = "Empty";
       
            Logger.Log(104266, "finished:" + DateTime.Now.TimeOfDay);
            // Set after InitializeComponent, which otherwise leaves the form caption as the class
            // name.
            Text = GUIIntercept.ApplyTranslation("Create Screening Group");
        }
        #endregion
        #region Fields

        /// <summary>
        /// Only read in btnClose_Click, where a false value lets the form close.
        /// </summary>
        private bool mbSchedError = false;
        /// <summary>
        /// Criteria dataset handed to the search thread by doSearch; btnSearch_Click sets it after
        /// the modifier columns are added.
        /// </summary>
        public DataSet dsInputForSearch
        {
            get { return mdsInputForSearch; }
            set { mdsInputForSearch = value; }
        }
        /// <summary>
        /// Replaced with a new empty table at the start of every search.
        /// </summary>
        private Hashtable mhtSearchResults = new Hashtable();
        /// <summary>
        /// Engine for the current search; doSearch replaces it on each search after detaching the
        /// old one's cancel handler.
        /// </summary>
        private BatchPatientSearchEngine mEngine = null;
        private Thread mSearchThread = null;
        /// <summary>
        /// Buttons that DoneSearchingButtonState re-enables and then forgets.
        /// </summary>
        private List<Button> EnabledControls = new List<Button>();
        private bool mbKillProgress = false;
        private int miThisHandel = 0;
        private int miCounter = 0;
        public static readonly string FactoryIdentifier = "BatchMammoScreening";
        public static readonly string NavBarString = "";
        private string msGroupDesc = "";
        private string msBatchDesc = "";
        /// <summary>
        /// Stays -1 until Load picks a screening type; stamped on every new MAMMO_GROUP row this
        /// form creates.
        /// </summary>
        private decimal mdScreeningTypeKey = -1;
        private decimal mdBatchKey = -1;
        /// <summary>
        /// Set by every search and cleared when a group description is accepted; while true,
        /// closing asks the user for confirmation.
        /// </summary>
        private bool mHasChanged = false;
        /// <summary>
        /// True while a worker's DoWork is running and reset by the completion handlers;
        /// FormClosing refuses to close while it is set.
        /// </summary>
        private bool mbProcessActive = false;
        /// <summary>
        /// Key of the group being saved; the save worker's completion handler deletes the group
        /// with this key on cancel or error when it is positive.
        /// </summary>
        private decimal mdGroupKey = default(Decimal);
        /// <summary>
        /// Existing group picked in btnAddToGroup_Click; the add worker's completion handler
        /// removes the selected imports from it on cancel or error.
        /// </summary>
        private decimal mdAddToGroupKey = default(Decimal);
        private GroupSaveType meSavingType = GroupSaveType.GroupSave;
        #endregion

        #region Form Events
        /// <summary>
        /// Builds the working dataset and picks the screening type. A row with CODE "M" is
        /// preferred, otherwise the first row is used. With rows ("X", key 3) and ("M", key 7) the
        /// key is 7; without an "M" row it is 3. An "M" row whose key is below 1 is also replaced
        /// by the first row's key.
        /// </summary>
        private void ContextAwareNewBatchMammoSched_Load(object sender, EventArgs e)
        {
            Logger.Log(104267);
            // Requested with key -1; the result becomes the dataset the criteria data window is
            // bound to through mdscContainer.
            mdsScreening = (MammoScreeningGroup) RISDataStore.getInstance().getMammoScreeningGroup(-1);
            mdscContainer.mammoGroup = mdsScreening;
            lblCount.Visible = false;
            lblProcessCount.Visible = false;
            pBar.Visible = false;
            btnCancelSave.Enabled = false;
            ScreeningGroupType lkp = new ScreeningGroupType();
            lkp = (ScreeningGroupType) RISDataStore.getInstance().getLookupTable(lkp.DataSetName);
            // With an empty lookup only a message is shown, so the new group row below is stamped
            // with the -1 default.
            if (lkp.SCREENING_GROUP_TYPE.Rows.Count < 1)
            {
                MessageBoxCS.Show("Configuration Missing: ScreeningGroupType data must be populated with at least one value.");
            }
            else
            {
                foreach (ScreeningGroupType.SCREENING_GROUP_TYPERow type in
                    lkp.SCREENING_GROUP_TYPE.Rows)
                {
                    if (type.CODE == "M")
                    {
                        mdScreeningTypeKey = type.SCREENING_GROUP_TYPE_KEY;
                        break;
                    }
                }
                if (mdScreeningTypeKey < 1) mdScreeningTypeKey = lkp.SCREENING_GROUP_TYPE[0].SCREENING_GROUP_TYPE_KEY;
            }

            // This row becomes MAMMO_GROUP[0], which SaveGroup and wEngine_SearchReturned read.
            MammoScreeningGroup.MAMMO_GROUPRow newRow = mdsScreening.MAMMO_GROUP.NewMAMMO_GROUPRow();
            newRow.CREATED_DATE = DateTime.Now;
            newRow.USERID = UserContext.getInstance().userID;
            newRow.SCREENING_GROUP_TYPE_KEY = mdScreeningTypeKey;
            mdsScreening.MAMMO_GROUP.AddMAMMO_GROUPRow(newRow);
            // The criteria data window binds through the container that holds mdsScreening.
            dwcBatchCriteria.LoadData(mdscContainer);

            ugPatients.DataSource = null;
        }

        /// <summary>
        /// Two independent checks: a running worker cancels the close, and unsaved changes ask for
        /// confirmation. Answering Yes leaves e.Cancel as it was, so a running save still keeps the
        /// form open.
        /// </summary>
        private void ContextAwareNewBatchMammoSched_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (mbProcessActive)
            {
                e.Cancel = true;
                MessageBoxCS.Show("The group save process is still running, this window cannot be closed.");
            }

            if (mHasChanged)
            {
                DialogResult result = DialogResult.None;
                result = MessageBoxCS.Show("You haven't saved all your changes, are you sure you want to close?", "Close Window", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// The same button starts or cancels a search, chosen by comparing its caption with the
        /// translated "Search" and "Cancel". Captions must therefore always be set through
        /// ApplyTranslation.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            Logger.Log(104268);
            //clear the grid for every click
            ClearResults();
            lblCount.Visible = false;
            Cursor.Current = Cursors.Default;
            // Any search, including the automatic re-search after a save, marks the form as
            // changed again.
            mHasChanged = true;
            #region search

            if (btnSearch.Text == GUIIntercept.ApplyTranslation("Search"))
            {
                // Starts from the site schema's group dataset and is replaced by the first
                // MammoScreeningGroup the criteria data window holds, if it has one.
                MammoScreeningGroup dsInput = new MammoScreeningGroup();
                dsInput = RISDataStore.getInstance().getSiteMammoScreeningGroupSchema().mammoGroup;
                ArrayList sets = (dwcBatchCriteria.mDWCC.DataWindowGetDataSets()) as ArrayList;
                foreach (DataSet ds in sets)
                {
                    if (ds is MammoScreeningGroup)
                    {
                        dsInput = ds as MammoScreeningGroup;
                        break;
                    }
                }
                btnSearch.Focus();
                mhtSearchResults = new Hashtable();
                DataSet aDS = dsInput;
                // Modifier columns must be in the dataset before it reaches the engine, which
                // reads them as part of the criteria.
                UpdateDSwithMods(aDS);

                dsInputForSearch = aDS;

                // Reset to the default cursor by each search callback.
                Cursor = Cursors.AppStarting;
                doSearch();
            }
                #endregion

            #region cancel

            else if (btnSearch.Text == GUIIntercept.ApplyTranslation("Cancel"))
            {
                // Caption is restored first so the next click starts a new search.
                btnSearch.Text = GUIIntercept.ApplyTranslation("Search");
                cancelSearch();
            }

            #endregion
        }
        /// <summary>
        /// Selects every row that passes the grid's filter row; group-by rows are left out.
        /// </summary>
        private void btnBatchAll_Click(object sender, EventArgs e)
        {
            ugPatients.Selected.Rows.Clear();
            ugPatients.Selected.Rows.AddRange(ugPatients.Rows.GetFilteredInNonGroupByRows());
        }

   
        #endregion
        #region internal methods

        private DataSet mdsInputForSearch = null;
        private MammoScreeningGroup mdsScreening = new MammoScreeningGroup();
        private DataSetContainer mdscContainer = new DataSetContainer();
        private ModalityType mdsModalityTypes = new ModalityType();
        private RPCodes mdsRPCodes = new RPCodes();
        private ModalityScheduleGroup mdsModSchedGroup = new ModalityScheduleGroup();
        private Modality mdsModalities = new Modality();
        private ProcedurePlan mdsProcPlan = new ProcedurePlan();
        private SPSCodes mdsSPSCodes = new SPSCodes();
        private OrganizationStructure mdsOrgStruct = new OrganizationStructure();
        private MammoDefaultTimeslot mdsSchedDefault = new MammoDefaultTimeslot();

        /// <summary>
        /// Binds the MAMMO_PATIENT table only when it has rows, otherwise unbinds and blanks the
        /// count; selection and active row are cleared in both cases.
        /// </summary>
        private void PopulateGrid(MammoScreeningGroup adsGroup)
        {
            if (adsGroup.MAMMO_PATIENT.Rows.Count > 0)
            {
                ugPatients.DataSource = adsGroup.MAMMO_PATIENT;
                UtilsLib.ModifyGridHeaders(ref ugPatients, true);
                lblCount.Text = String.Format(GUIIntercept.ApplyTranslation("Patient Rows: {0}"), ugPatients.Rows.Count.ToString());
            }
            else
            {
                ugPatients.DataSource = null;
                lblCount.Text = "";
            }
            ugPatients.Selected.Rows.Clear();
            ugPatients.ActiveRow = null; 
        }

        /// <summary>
        /// Loads a group's patient list from the store, binds its first table and auto-sizes every
        /// column of the first band.
        /// </summary>
        private void PopulatePatientGrid(decimal adGroupKey)
        {
            DataSet ds = RISDataStore.getInstance().getMammoGroupPatientListSchema(adGroupKey, 0);
            // DisplayResultsFromDS leaves a table name in DataMember, and the new source here is a
            // single table rather than a DataSet, so the member is cleared before rebinding.
            ugPatients.DataMember = null;
            ugPatients.DataSource = null;
            ugPatients.DataSource = ds.Tables[0];
            UtilsLib.ModifyGridHeaders(ref ugPatients);
            lblCount.Visible = true;

            lblCount.Text = String.Format(GUIIntercept.ApplyTranslation("Patient Rows: {0}"), ugPatients.Rows.Count.ToString());

            foreach (UltraGridColumn col in ugPatients.DisplayLayout.Bands[0].Columns)
            {
                col.PerformAutoResize();
            }
            ugPatients.Selected.Rows.Clear();
            ugPatients.ActiveRow = null;
        }

        /// <summary>
        /// Clear the article search grid
        /// </summary>
        public void ClearResults()
        {
            Logger.Log(104269);
            // A NullReferenceException while unbinding is logged and swallowed, so clearing never
            // stops a search from starting.
            try
            {
                ugPatients.DataSource = null;
            }
            catch (NullReferenceException exp)
            {
                Logger.Log(100528, "R2UI -Mammo Group Screening Patient Search: ClearResults: " + exp.ToString());
            }
            // Pumps pending messages so the emptied grid repaints before the caller continues.
            Application.DoEvents();
        }

        /// <summary>
        /// modify the dataset directly by putting the modifier for each appropriate field into it's own column with "_Modifier" 
        /// appended to it's name.  The searchengine will look for these columns when evaluating incoming requests.
        /// </summary>
        /// <param name="aDS">DataSet to update with value modifiers</param>
        private void UpdateDSwithMods(DataSet aDS)
        {
            Logger.Log(104270);

            // Before the window handle exists the dataset is returned unchanged.
            if (IsHandleCreated)
            {
                var searchMod = "";
                object retCriteria = "";
                string strModifier = "";
                //
                //now look at this search tab.  We are dealing here with data INPUT SEARCH CRITERION NOT SEARCH RESULTS
                //No results have yet been obtained.  They will be processed later once the search is performend.
                //
                foreach (Control panel in dwcBatchCriteria.GetControls())
                {
                    // Each Panel is read as one criterion: its checked radio button gives the
                    // modifier and its TextBox gives the field name.
                    if (panel is Panel)
                    {
                        searchMod = "";
                        foreach (Control rbutton in panel.GetControls())
                        {
                            if (rbutton is RadioButton)
                            {
                                var rRbutton = (RadioButton) rbutton;

                                if (rRbutton.Checked == true)
                                {
                                    // The modifier is the text after the last underscore in the
                                    // button name. For example, "rbName_SoundsLike" gives
                                    // "SoundsLike", which is mapped to "Sounds Like". A name with
                                    // no underscore makes LastIndexOf return -1, so Substring(0)
                                    // returns the whole name and the button's Text is used. Any
                                    // suffix other than the three mapped ones also falls back to
                                    // Text.
                                    searchMod = rRbutton.Name.Substring(rRbutton.Name.LastIndexOf("_") + 1);
                                    var bySubnull = false;
                                    if (searchMod != rRbutton.Name)
                                    {
                                        if (searchMod == "StartsWith")
                                        {
                                            searchMod = "Starts with...";
                                            bySubnull = true;
                                        }
                                        else if (searchMod == "Whole")
                                        {
                                            bySubnull = true;
                                        }
                                        else if (searchMod == "SoundsLike")
                                        {
                                            searchMod = "Sounds Like";
                                            bySubnull = true;
                                        }
                                        if (!bySubnull)
                                        {
                                            searchMod = rRbutton.Text;
                                        }
                                    }
                                    else
                                    {
                                        searchMod = rRbutton.Text;
                                    }
                                }
                            }
                            if (rbutton is TextBox)
                            {
                                // The field name comes from the parent data window's field lookup;
                                // a field named NAME gives the column "NAME_Modifier".
                                var cntlName = rbutton.FindParentDataWindow().fieldInfoProvider.GetField(rbutton);
                                strModifier = cntlName + "_Modifier";

                                var rRbutton = (TextBox) rbutton;
                            }
                        }
                        // The column is added on first use and the value is written to row 0, so
                        // the first table must already hold a row.
                        if (strModifier != "" && searchMod != "")
                        {
                            if (!aDS.Tables[0].Columns.Contains(strModifier))
                                aDS.Tables[0].Columns.Add(strModifier);
                            aDS.Tables[0].Rows[0][strModifier] = searchMod;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a fresh search on its own thread, first stopping any search still running.
        /// </summary>
        private void doSearch()
        {
            // The cancel handler is detached before cancelling so the old engine's cancellation
            // cannot reset the UI of the new search.
            if (mEngine != null && mEngine.IsSearching)
            {
                mEngine.SearchCancelled -= mEngine_SearchCancelled;
            mEngine.CancelSearch();
            }
            if (mSearchThread != null)
            {
                if (mSearchThread.ThreadState == ThreadState.Running)
                {
                    mSearchThread.Abort();
                }
            }
            btnSearch.Text = GUIIntercept.ApplyTranslation("Cancel");
            lblNoResults.Visible = false;
            lblNoResults.SendToBack();
            ShowSearchInProgressButtonState();
            // A new engine is created for each search, so events from an earlier engine never
            // reach handlers wired here.
            mEngine = (BatchPatientSearchEngine)Activator.CreateInstance(typeof (InternalBatchMammoSearch));
            // Removing before adding keeps each handler attached exactly once.
            mEngine.SearchReturned -= wEngine_SearchReturned;
            mEngine.SearchExceptioned -= wEngine_SearchExceptioned;
            mEngine.SearchCancelled -= mEngine_SearchCancelled;
            mEngine.SearchReturned += wEngine_SearchReturned;
            mEngine.SearchExceptioned += wEngine_SearchExceptioned;
            mEngine.SearchCancelled += mEngine_SearchCancelled;

            // A one-element array makes doThreadedSearch call the single-argument StartSearch.
            object[] parms = {dsInputForSearch};
            ParameterizedThreadStart thread = doThreadedSearch;
            mSearchThread = new Thread(thread);
            mSearchThread.Start(parms);
        }

        /// <summary>
        /// Asks the engine to stop. If the thread is still running it is aborted and all handlers
        /// are detached, so no result or cancel callback reaches the form afterwards.
        /// </summary>
        private void cancelSearch()
        {
            if (mEngine != null && mEngine.IsSearching)
            {
                mEngine.CancelSearch();
            }
            if (mSearchThread != null && mSearchThread.ThreadState == ThreadState.Running)
            {
                mSearchThread.Abort();
                if (mEngine != null)
                {
                    mEngine.CancelSearch();
                    mEngine.SearchReturned -= wEngine_SearchReturned;
                    mEngine.SearchExceptioned -= wEngine_SearchExceptioned;
                    mEngine.SearchCancelled -= mEngine_SearchCancelled;
                }
            }
        }

        /// <summary>
        /// Disables every top-level control in the criteria container; DoneSearchingButtonState
        /// enables them again.
        /// </summary>
        private void ShowSearchInProgressButtonState()
        {
            Logger.Log(104271);
            foreach (Control ctrl in dwcBatchCriteria.GetControls())
            {
                ctrl.Enabled = false;
            }

        }

        /// <summary>
        /// Re-enables the remembered buttons, empties the list, then re-enables every criteria
        /// control.
        /// </summary>
        private void DoneSearchingButtonState()
        {
            Logger.Log(104272);
            foreach (Button btn in EnabledControls)
            {
                btn.Enabled = true;
            }
            EnabledControls.Clear();

            foreach (Control ctrl in dwcBatchCriteria.GetControls())
            {
                ctrl.Enabled = true;
            }
        }

        /// <summary>
        /// Runs on the search thread. A two-element array passes its second element to StartSearch
        /// as an int; doSearch always sends one element.
        /// </summary>
        private void doThreadedSearch(object aSearchArguments)
        {
            object[] parms = (object[]) aSearchArguments;
            if (parms.Length == 2)
                mEngine.StartSearch((DataSet) parms[0], (int) parms[1]);
            else
                mEngine.StartSearch((DataSet) parms[0]);
        }

        /// <summary>
        /// Strips a "^^ ^^ ^^" marker plus modifier label from top-level TextBoxes. Only the first
        /// of the three markers found in a box is handled, but every occurrence of that marker is
        /// removed.
        /// </summary>
        private void RemoveModifiersFromTextBox()
        {
            Logger.Log(104273);

            foreach (Control panel in dwcBatchCriteria.GetControls())
            {
                if (panel is TextBox)
                {
                    var modText = "";
                    var tb = (TextBox) panel;
                    if (tb.Text.Contains("^^ ^^ ^^Starts with..."))
                    {
                        modText = tb.Text.Replace("^^ ^^ ^^Starts with...", "");
                        tb.Text = modText;
                    }
                    else if (tb.Text.Contains("^^ ^^ ^^Whole"))
                    {
                        modText = tb.Text.Replace("^^ ^^ ^^Whole", "");
                        tb.Text = modText;
                    }
                    else if (tb.Text.Contains("^^ ^^ ^^Sounds Like"))
                    {
                        modText = tb.Text.Replace("^^ ^^ ^^Sounds Like", "");
                        tb.Text = modText;
                    }
                }
            }
        }

        /// <summary>
        /// Display results passed from searchEngine
        /// </summary>
        /// <param name="aResultDS">Dataset to display</param>
        /// <param name="aTableName">Name of incoming table</param>
        private void DisplayResultsFromDS(DataSet aResultDS, string aTableName)
        {
            Logger.Log(104274);
            if (ugPatients.DataSource != null)
            {
                ugPatients.DataSource = null;
            }
            // The named table must exist in the dataset. Binding the DataSet with DataMember shows
            // just that table; all cells are then disabled and every filtered-in row is
            // pre-selected, so a save uses all results unless the user narrows the selection.
            if (aResultDS.Tables[aTableName].Rows.Count != 0)
            {
                ugPatients.DataSource = aResultDS;
                ugPatients.DataMember = aTableName;
                UtilsLib.ModifyGridHeaders(ref ugPatients);
                ultraGridReadOnlyRows();
                lblCount.Visible = true;
                lblCount.Text = String.Format(GUIIntercept.ApplyTranslation("Patient Rows: {0}"), ugPatients.Rows.Count.ToString());
                ugPatients.Selected.Rows.Clear();
                ugPatients.Selected.Rows.AddRange(ugPatients.Rows.GetFilteredInNonGroupByRows());
            }
            else
            {
                MessageBoxCS.Show("There are no results to display");
            }
        }

        /// <summary>
        /// Sets Activation.Disabled on every cell of the grid's top-level rows so results cannot be
        /// edited.
        /// </summary>
        private void ultraGridReadOnlyRows()
        {
            foreach (UltraGridRow row in ugPatients.Rows)
            {
                foreach (UltraGridCell cell in row.Cells)
                {
                    cell.Activation = Activation.Disabled;
                }
            }
        }

        #endregion

        #region callbacks

   

        /// <summary>
        /// Can be raised on the search thread, so it re-posts itself through the shell view before
        /// restoring criteria, caption and cursor and showing the no-results label.
        /// </summary>
        private void mEngine_SearchCancelled(Object sender, EventArgs e)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new EventHandler(mEngine_SearchCancelled));
                return;
            }
            DoneSearchingButtonState();
            btnSearch.Text = GUIIntercept.ApplyTranslation("Search");
            Cursor = Cursors.Default;
            this.ugPatients.ActiveRow = null;
            lblNoResults.Visible = true;
            lblNoResults.BringToFront();
        }

        /// <summary>
        /// Re-posted to the UI thread with its arguments. The message depends on the exception: the
        /// server's too-many-results marker, a message containing that database error code, or any
        /// other exception except ThreadAbortException. The no-message case for aborts covers
        /// searches stopped by doSearch or cancelSearch. The UI is reset afterwards in every case.
        /// </summary>
        private void wEngine_SearchExceptioned(object sender, Exception e)
        {
            bool tooMany = false;

            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new SearchEngineExceptionHandler(wEngine_SearchExceptioned), new[] { sender, e });
                return;
            }
            if (e.Message.Contains(@"<ExceptionMessage>Too many search results</ExceptionMessage>"))
            {
                tooMany = true;
                MessageBoxCS.Show("Your query has returned too many results.  Please refine you search criteria and search again.", "Too Many Results", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (e.Message.Contains("ORA-00936:"))
            {
                MessageBoxCS.Show(this, "Please input search criteria");
            }
            else if (e.GetType() != typeof(ThreadAbortException))
            {
                MessageBoxCS.Show(this, e.Message);
            }
            ClearResults();
            lblNoResults.Visible = true;
            lblNoResults.BringToFront();
            DoneSearchingButtonState();
            btnSearch.Text = GUIIntercept.ApplyTranslation("Search");
            var pParentForm = Parent as Form;
            // When the form sits inside another form, that form's Enter key goes back to Search.
            if (pParentForm != null) pParentForm.AcceptButton = btnSearch;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Re-posted to the UI thread. A null result or a zero TotalCount only shows the no-results
        /// label. The finally block still runs on that early return, restoring the buttons, caption
        /// and cursor.
        /// </summary>
        void wEngine_SearchReturned(BatchPatientSearchEngine sender, BatchMammoSearchResult aResult)
        {
            if (RISShellView.getInstance().InvokeRequired)
            {
                RISShellView.getInstance().BeginInvoke(new SearchReturnedHandler(wEngine_SearchReturned), new object[] { sender, aResult });
                return;
            }
            Logger.Log(104275);
            try
            {
                // TotalCount is checked, not the table's row count; DisplayResultsFromDS
                // separately reports an empty table.
                if (aResult == null || aResult.TotalCount == 0)
                {
                    RemoveModifiersFromTextBox();
                    lblNoResults.Visible = true;
                    lblNoResults.BringToFront();
                    return;
                }
                DisplayResultsFromDS(aResult.PatientList, aResult.TableName);
                string sOut = GUIIntercept.ApplyTranslation("A total of {0} record(s) were found.");
                RemoveModifiersFromTextBox();
            }
            catch (ThreadAbortException exp)
            {
                Logger.Log(100528, "R2UI -Mammo Group Screening Patient Search:wEngine_SearchReturned - Message:" + exp.Message);
                Logger.Log(101566, "R2UI -Mammo Group Screening Patient Search:wEngine_SearchReturned - Stack Trace:" + exp.StackTrace);
            }
            finally
            {
                DoneSearchingButtonState();
                btnSearch.Text = GUIIntercept.ApplyTranslation("Search");
                Cursor = Cursors.Default;
                this.ugPatients.ActiveRow = null;
                if (this.ugPatients != null)
                {
                    if (this.ugPatients.Rows != null)
                    {
                        if (this.ugPatients.Rows.Count >= 1)
                        {
                            this.ugPatients.Focus();

                            //Add screening group key to all resulting imports
                            decimal groupKey = mdsScreening.MAMMO_GROUP[0].MAMMO_GROUP_KEY;
                            foreach (UltraGridRow row in ugPatients.Rows)
                            {
                                // The cell is looked up by the MAMMO_IMPORT schema's column name,
                                // so the result table needs a column of the same name.
                                row.Cells[mdsScreening.MAMMO_IMPORT.MAMMO_GROUP_KEYColumn.ColumnName].Value = groupKey;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// A changed form always closes because the flag is cleared first; FormClosing then asks
        /// about unsaved changes.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            if (mHasChanged)
            {
                mbSchedError = false;
            }
            if (!mbSchedError)
            {
                mbSchedError = false;
                Close();
            }
        }

        /// <summary>
        /// Wired to btnOK, whose caption is "Save Group".
        /// </summary>
        private void btnSaveGroup_Click(object sender, EventArgs e)
        {
            SaveGroup();
        }

        /// <summary>
        /// Clears criteria, grid and progress display; the working dataset and its group row are
        /// kept.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            ClearSearchCriteria();
            ugPatients.DataMember = null;
            ugPatients.DataSource = null;
            lblCount.Text = "";
            msGroupDesc = "";
            msBatchDesc = "";
            pBar.Visible = false;
            lblCount.Visible = false;
            lblProcessCount.Visible = false;
        }

        /// <summary>
        /// Reads the MAMMO_IMPORT_KEY cell of each selected row and skips values that do not parse
        /// as decimal. Distinct then drops repeats, so selected keys 12, 12 and 15 give {12, 15}.
        /// </summary>
        private IEnumerable<decimal> getSelectedPatientsIDs()
        {
            List<decimal> selectedPatientImportIDs = new List<decimal>();
            foreach (UltraGridRow row in ugPatients.Selected.Rows)
            {
                decimal importID;
                if (decimal.TryParse(row.Cells[mdsScreening.MAMMO_IMPORT.MAMMO_IMPORT_KEYColumn.ColumnName].Value.ToString(), out importID))
                    selectedPatientImportIDs.Add(importID);
            }
            return selectedPatientImportIDs.Distinct();
        }

        /// <summary>
        /// Needs at least one selected row and a group row, then asks for a description; closing
        /// the dialog without OK abandons the save. Larger selections go to the background worker.
        /// Otherwise the group is saved, the imports are assigned, a fresh group row replaces the
        /// dataset contents, and the search is re-run.
        /// </summary>
        private void SaveGroup()
        {
            if (ugPatients.Selected.Rows.Count < 1)
            {
                MessageBoxCS.Show("This group will not be saved until there are patients selected.");
                return;
            }
            if (mdsScreening.MAMMO_GROUP.Rows.Count > 0)
            {
                BatchNameModal aModal = new BatchNameModal();
                aModal.Mode = BatchNameModal.DescriptionMode.Group;
                aModal.WindowTitle = "New Group Description";
                if (aModal.ShowDialog(this) == DialogResult.OK)
                {
                    mHasChanged = false;
                    msGroupDesc = aModal.GroupDescription;
                    aModal.Dispose();
                    mdsScreening.MAMMO_GROUP[0].DESCRIPTION = msGroupDesc;
                    // Holds the row's current key until either save path overwrites it with the
                    // key returned by updateMammoGroup.
                    mdGroupKey = mdsScreening.MAMMO_GROUP[0].MAMMO_GROUP_KEY;
                }
                else
                {
                    aModal.Dispose();
                    return;
                }
            }
            else
            {
                return;
            }

            #region background worker selected counts

            // Strictly greater: with a batch size of 100, 100 selected rows save here and 101 go
            // to the worker.
            if (ugPatients.Selected.Rows.Count > ((SystemConfiguration)GUIConfiguration.getInstance()).BatchMammoNumberOfRecordsToProcess)
            {
                meSavingType = GroupSaveType.GroupSave;
                // Stamps the group key on each MAMMO_IMPORT row of the working dataset before the
                // worker starts.
                foreach (MammoScreeningGroup.MAMMO_IMPORTRow row in mdsScreening.MAMMO_IMPORT.Rows)
                {
                    row.MAMMO_GROUP_KEY = mdGroupKey;
                }
                // Save and Close stay disabled until the worker's completion handler enables them
                // again.
                pBar.Visible = true;
                btnCancelSave.Enabled = true;
                btnOK.Enabled = false;
                btnClose.Enabled = false;
                backgroundWorkerSaveGroup.RunWorkerAsync();
                return;
            }

            #endregion background

            #region regular save

            // The group is stored first because the returned key is what the imports are assigned
            // to.
            mdGroupKey = RISDataStore.getInstance().updateMammoGroup(mdsScreening);

            //Add all result importIDs to the group
            IEnumerable<decimal> selectedPatientIDs = getSelectedPatientsIDs();
            RISDataStore.getInstance().assignImportToGroup(selectedPatientIDs.ToArray(), mdGroupKey);

            //Clear out the exsiting DS from the dataWindow, add a new empty Mammo group in it's place, the user already saved currect group to DB
            //Clear open group and make a new empty one.
            mdsScreening.Clear();

            // The new empty row keeps MAMMO_GROUP[0] present for the next save and for the key
            // stamping in wEngine_SearchReturned.
            MammoScreeningGroup.MAMMO_GROUPRow newRow = mdsScreening.MAMMO_GROUP.NewMAMMO_GROUPRow();
            newRow.CREATED_DATE = DateTime.Now;
            newRow.USERID = UserContext.getInstance().userID;
            newRow.SCREENING_GROUP_TYPE_KEY = mdScreeningTypeKey;

            mdsScreening.MAMMO_GROUP.AddMAMMO_GROUPRow(newRow);
            // With null arguments the handler behaves like a click; since the caption reads
            // "Search", it runs a new search with the same criteria.
            btnSearch_Click(null, null); //Re-search with previous values (will be empty results for this empty group)

            #endregion regular save
        }

        /// <summary>
        /// Collects distinct import keys, saves the group, and assigns keys in batches. Batches are
        /// the ceiling of count over batch size: 250 keys with size 100 give Floor(2.5) = 2, plus 1
        /// for the remainder, so 3 batches and 4 steps. A batch size of zero makes the division
        /// throw, which reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void backgroundWorkerSaveGroup_DoWork(object sender, DoWorkEventArgs e)
        {
            mbProcessActive = true;
            List<decimal> selectedPatientImportIDs = new List<decimal>();
            foreach (UltraGridRow row in ugPatients.Selected.Rows)
            {
                decimal importID;
                if (decimal.TryParse(row.Cells[mdsScreening.MAMMO_IMPORT.MAMMO_IMPORT_KEYColumn.ColumnName].Value.ToString(), out importID))
                {
                    if (!selectedPatientImportIDs.Contains(importID))
                        selectedPatientImportIDs.Add(importID);
                }
            }
            decimal processStep = 1;
            decimal batchCount = ((SystemConfiguration)GUIConfiguration.getInstance()).BatchMammoNumberOfRecordsToProcess;
            // Decimal division keeps the fraction so that Floor and the remainder check together
            // round up.
            decimal batches = Math.Floor(selectedPatientImportIDs.Count / batchCount);
            if (selectedPatientImportIDs.Count % batchCount > 0) batches++;

            // Save the group first, then update the import:
            mdGroupKey = RISDataStore.getInstance().updateMammoGroup(mdsScreening);
            // Reloaded by the stored key, so the cancel and error paths can find the saved group
            // row in this dataset.
            mdsScreening = (MammoScreeningGroup) RISDataStore.getInstance().getMammoScreeningGroup(mdGroupKey);


            decimal totalSteps = batches + 1; //Batches to update + save of group info and list of names/IDs
            // The first report counts the group save as one step: with 4 steps it reports 25.
            int progress = (int)(new decimal(100) / totalSteps);
            backgroundWorkerSaveGroup.ReportProgress(progress);

            List<decimal> batchGroup = new List<decimal>();
            decimal[] allSelectedPatientImportIDs = selectedPatientImportIDs.ToArray();
            do
            {
                #region cancel

                // Cancellation is checked before each batch and again just before the store call;
                // setting e.Cancel makes RunWorkerCompleted see Cancelled.
                if (backgroundWorkerSaveGroup.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                #endregion cancel

                //Handle case of totalSchedCount < BatchCount:
                progress = (int) (processStep*new decimal(100)/totalSteps);
                if(progress>100) progress=100;
                // For 250 keys, step 1 reports 25 and "Processing 1 - 100 of 250" and sends
                // indices 0 to 99. Step 3 reports 75; its end of 300 is clamped to 250, giving
                // "201 - 250 of 250" and indices 200 to 249.
                int firstInmportIDToBuild = (int)(processStep*batchCount);
                if (firstInmportIDToBuild > selectedPatientImportIDs.Count) firstInmportIDToBuild = selectedPatientImportIDs.Count;
                string sProcessing = String.Format(GUIIntercept.ApplyTranslation("Processing {0} - {1} of {2}"), (processStep - 1)*batchCount+1, firstInmportIDToBuild, selectedPatientImportIDs.Count.ToString());
                backgroundWorkerSaveGroup.ReportProgress(progress, sProcessing);

                //Populate next batch of results to schedule
                decimal batchSchedCount = processStep*batchCount;
                if (batchSchedCount > selectedPatientImportIDs.Count) batchSchedCount = selectedPatientImportIDs.Count;

                batchGroup.Clear();
                for (decimal i = (processStep - 1)*batchCount; i < batchSchedCount; i++)
                {
                    batchGroup.Add(allSelectedPatientImportIDs[(int)i]);
                }
                #region cancel

                //Handle cancellation:
                if (!backgroundWorkerSaveGroup.CancellationPending)
                {
                    RISDataStore.getInstance().assignImportToGroup(batchGroup.ToArray(), mdGroupKey);
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
                #endregion cancel

                // The do-while runs at least once. If no selected key parsed, batches is 0 and one
                // empty batch is sent.
                processStep++;
            } while (processStep <= batches);
            backgroundWorkerSaveGroup.ReportProgress(100, "");

            // After the last batch the dataset is replaced by a new one with a fresh group row,
            // ready for the next group.
            mdsScreening = new MammoScreeningGroup();

            MammoScreeningGroup.MAMMO_GROUPRow newRow = mdsScreening.MAMMO_GROUP.NewMAMMO_GROUPRow();
            newRow.CREATED_DATE = DateTime.Now;
            newRow.USERID = UserContext.getInstance().userID;
            newRow.SCREENING_GROUP_TYPE_KEY = mdScreeningTypeKey;
            msGroupDesc = string.Empty;

            mdsScreening.MAMMO_GROUP.AddMAMMO_GROUPRow(newRow);

            HasChanges = false;
            // A cancel that arrives after the last batch still marks the run cancelled, so the
            // completion handler deletes the group just saved.
            if (backgroundWorkerSaveGroup.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Stops whichever worker meSavingType names; Reset stays disabled until the completion
        /// handler enables it.
        /// </summary>
        private void btnCancelSave_Click(object sender, EventArgs e)
        {
            if (meSavingType == GroupSaveType.GroupSave)
            backgroundWorkerSaveGroup.CancelAsync();
            else if (meSavingType == GroupSaveType.AddToGroup)
            backgroundWorkerAddToGroup.CancelAsync();
            btnReset.Enabled = false;
        }

        /// <summary>
        /// Runs on the UI thread. The final ReportProgress(100, "") hides the processing label
        /// because its state text is empty.
        /// </summary>
        private void backgroundWorkerSaveGroup_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pBar.Value = e.ProgressPercentage;
            if (e.UserState != null && !string.IsNullOrEmpty(e.UserState.ToString()))
            {
                lblProcessCount.Visible = true;
                lblProcessCount.Text = e.UserState.ToString();
            }
            else
            {
                lblProcessCount.Visible = false;
            }
        }

        /// <summary>
        /// On cancel or error with a positive key, the saved group is deleted, the group key is
        /// cleared on each import row, and the group row, if still present, is marked Added again.
        /// When the cancel was seen after the dataset was replaced, the lookup returns null and no
        /// row is marked. On success the search is re-run.
        /// </summary>
        private void backgroundWorkerSaveGroup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mbProcessActive = false;
            if (e.Cancelled)
            {
                mbProcessActive = false;
                if (mdGroupKey > 0)
                {
                    RISDataStore.getInstance().DeleteMammoGroup(mdGroupKey);
                    foreach (MammoScreeningGroup.MAMMO_IMPORTRow row in mdsScreening.MAMMO_IMPORT.Rows)
                    {
                        row.SetMAMMO_GROUP_KEYNull();
                    }
                    var newGroup = mdsScreening.MAMMO_GROUP.FindByMAMMO_GROUP_KEY(mdGroupKey);
                    if (newGroup != null) newGroup.SetAdded();
                }
                ugPatients.DataSource = null;
                lblNoResults.Visible = true;
                lblNoResults.BringToFront();

                lblProcessCount.Visible = false;
                lblCount.Visible = false;
                pBar.Value = 0;
                pBar.Visible = false;
                btnReset.Enabled = true;
            }
            else if (e.Error == null)
            {
                btnSearch_Click(sender, null);
                lblProcessCount.Visible = false;
                lblCount.Visible = false;
                pBar.Value = 0;
                pBar.Visible = false;
            }
            else
            {
                // These disables are overridden by the unconditional re-enable at the end of the
                // handler.
                btnOK.Enabled = false;
                btnClose.Enabled = false;
                btnReset.Enabled = false;
                MessageBoxCS.ShowException(e.Error);

                if (mdGroupKey > 0)
                {
                    RISDataStore.getInstance().DeleteMammoGroup(mdGroupKey);
                    foreach (MammoScreeningGroup.MAMMO_IMPORTRow row in mdsScreening.MAMMO_IMPORT.Rows)
                    {
                        row.SetMAMMO_GROUP_KEYNull();
                    }
                    var newGroup = mdsScreening.MAMMO_GROUP.FindByMAMMO_GROUP_KEY(mdGroupKey);
                    if (newGroup != null) newGroup.SetAdded();

                }
            }
            // Runs on every outcome, returning the buttons to their idle state.
            btnOK.Enabled = true;
            btnClose.Enabled = true;
            btnCancelSave.Enabled = false;
            btnReset.Enabled = true;
        }
        
        /// <summary>
        /// Resets TextBoxes inside panels and checks the radio button whose caption is the
        /// translated "Starts with...". Top-level radio buttons are left alone, and every other
        /// top-level control is reset.
        /// </summary>
        public void ClearSearchCriteria()
        {
            Logger.Log(104276);
            foreach (Control panel in dwcBatchCriteria.GetControls())
            {
                if (panel is Panel)
                {
                    var p = (Panel)panel;
                    foreach (Control c in p.GetControls())
                    {
                        if (c is TextBox)
                        {
                            ControlHelper.ResetControl(c);
                        }
                        else if (c is RadioButton)
                        {
                            var r = (RadioButton) c;
                            if (r.Text == GUIIntercept.ApplyTranslation("Starts with..."))
                            {
                                r.Checked = true;
                            }
                        }
                    }
                }
                else if (panel is RadioButton)
                {
                }
                else
                {
                    ControlHelper.ResetControl(panel);
                }
            }
        }

        private void ugPatients_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            // Marks the form as changed whenever at least one row is selected.
            HasChanges = ugPatients.Selected.Rows.Count > 0;
        }

        /// <summary>
        /// Uses the same size threshold as SaveGroup, but assigns to a group picked in a modal
        /// dialog and creates nothing new. The direct path assigns the keys and re-runs the search.
        /// </summary>
        private void btnAddToGroup_Click(object sender, EventArgs e)
        {
            if (ugPatients.Selected.Rows.Count < 1)
            {
                MessageBoxCS.Show("This group will not be saved until there are patients selected.");
                return;
            }
            else
            {
                ExistingGroupModal addGroup = new ExistingGroupModal();
                DialogResult mResultsModalResult = addGroup.ShowDialog();
                if (mResultsModalResult == DialogResult.OK)
                {
                    decimal group = addGroup.SelectedGroupKey;
                    // Kept in a field so the completion handler can undo the assignment.
                    mdAddToGroupKey = group;

                    #region background worker selected counts

                    if (ugPatients.Selected.Rows.Count > ((SystemConfiguration)GUIConfiguration.getInstance()).BatchMammoNumberOfRecordsToProcess)
                    {
                        meSavingType = GroupSaveType.AddToGroup;
                        pBar.Visible = true;
                        btnCancelSave.Enabled = true;
                        btnAddToGroup.Enabled = false;
                        btnOK.Enabled = false;
                        btnClose.Enabled = false;
                        // The key also travels as the worker argument; DoWork assigns through
                        // mdAddToGroupKey, which holds the same value.
                        backgroundWorkerAddToGroup.RunWorkerAsync(group);
                        return;
                    }

                    #endregion background

                    #region regular save

                    //Add all result importIDs to the group
                    IEnumerable<decimal> selectedPatientIDs = getSelectedPatientsIDs();
                    RISDataStore.getInstance().assignImportToGroup(selectedPatientIDs.ToArray(), group);

                    #endregion

                    btnSearch_Click(sender, null); //Re-search with previous values

                }
                addGroup.Dispose();
            }
        }

        /// <summary>
        /// Same batching as the save worker without creating a group; the extra step still counts.
        /// For 250 keys with size 100, progress goes 25, 25, 50, 75, then 100.
        /// </summary>
        private void backgroundWorkerAddToGroup_DoWork(object sender, DoWorkEventArgs e)
        {
            mbProcessActive = true;
            List<decimal> selectedPatientImportIDs = new List<decimal>();
            foreach (UltraGridRow row in ugPatients.Selected.Rows)
            {
                decimal importID;
                if (decimal.TryParse(row.Cells[mdsScreening.MAMMO_IMPORT.MAMMO_IMPORT_KEYColumn.ColumnName].Value.ToString(), out importID))
                {
                    if (!selectedPatientImportIDs.Contains(importID))
                        selectedPatientImportIDs.Add(importID);
                }
            }
            decimal processStep = 1;
            decimal batchCount = ((SystemConfiguration)GUIConfiguration.getInstance()).BatchMammoNumberOfRecordsToProcess;
            decimal batches = Math.Floor(selectedPatientImportIDs.Count / batchCount);
            if (selectedPatientImportIDs.Count % batchCount > 0) batches++;

            decimal groupKey = (decimal)e.Argument;

            decimal totalSteps = batches + 1; //Batches to update + save of group info and list of names/IDs
            int progress = (int)(new decimal(100) / totalSteps);
            backgroundWorkerAddToGroup.ReportProgress(progress);

            List<decimal> batchGroup = new List<decimal>();
            decimal[] allSelectedPatientImportIDs = selectedPatientImportIDs.ToArray();
            do
            {
                #region cancel

                if (backgroundWorkerAddToGroup.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }

                #endregion cancel

                //Handle case of totalSchedCount < BatchCount:
                progress = (int)(processStep * new decimal(100) / totalSteps);
                if (progress > 100) progress = 100;
                int firstInmportIDToBuild = (int)(processStep * batchCount);
                if (firstInmportIDToBuild > selectedPatientImportIDs.Count) firstInmportIDToBuild = selectedPatientImportIDs.Count;
                string sProcessing = String.Format(GUIIntercept.ApplyTranslation("Processing {0} - {1} of {2}"), (processStep - 1) * batchCount + 1, firstInmportIDToBuild, selectedPatientImportIDs.Count.ToString());
                backgroundWorkerAddToGroup.ReportProgress(progress, sProcessing);

                //Populate next batch of results to schedule
                decimal batchSchedCount = processStep * batchCount;
                if (batchSchedCount > selectedPatientImportIDs.Count) batchSchedCount = selectedPatientImportIDs.Count;

                batchGroup.Clear();
                for (decimal i = (processStep - 1) * batchCount; i < batchSchedCount; i++)
                {
                    batchGroup.Add(allSelectedPatientImportIDs[(int)i]);
                }
                #region cancel

                //Handle cancellation:
                if (!backgroundWorkerAddToGroup.CancellationPending)
                {
                    // Each batch goes to the chosen existing group.
                    RISDataStore.getInstance().assignImportToGroup(batchGroup.ToArray(), mdAddToGroupKey);
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
                #endregion cancel

                processStep++;
            } while (processStep <= batches);
            backgroundWorkerAddToGroup.ReportProgress(100, "");

            HasChanges = false;
            if (backgroundWorkerAddToGroup.CancellationPending)
            {
                e.Cancel = true;
            }
        }

        private void backgroundWorkerAddToGroup_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            pBar.Value = e.ProgressPercentage;
            if (e.UserState != null && !string.IsNullOrEmpty(e.UserState.ToString()))
            {
                lblProcessCount.Visible = true;
                lblProcessCount.Text = e.UserState.ToString();
            }
            else
            {
                lblProcessCount.Visible = false;
            }
        }

        /// <summary>
        /// On cancel or error, every currently selected key is removed from the chosen group, not
        /// only the keys of batches that finished. The cancel path then hides the no-results label
        /// and re-runs the search.
        /// </summary>
        private void backgroundWorkerAddToGroup_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            mbProcessActive = false;
            if (e.Cancelled)
            {
                mbProcessActive = false;
                if (mdAddToGroupKey > 0)
                {
                    RISDataStore.getInstance().RemoveImportFromGroup(getSelectedPatientsIDs().ToArray(), mdAddToGroupKey);
                }
                lblNoResults.Visible = false;
                

                lblProcessCount.Visible = false;
                lblCount.Visible = false;
                pBar.Value = 0;
                pBar.Visible = false;
                btnReset.Enabled = true;
                btnSearch_Click(null, null);
            }
            else if (e.Error == null)
            {
                btnSearch_Click(sender, null);
                lblProcessCount.Visible = false;
                lblCount.Visible = false;
                pBar.Value = 0;
                pBar.Visible = false;
            }
            else
            {
                btnOK.Enabled = false;
                btnClose.Enabled = false;
                btnReset.Enabled = false;
                MessageBoxCS.ShowException(e.Error);

                if (mdAddToGroupKey > 0)
                {
                    RISDataStore.getInstance().RemoveImportFromGroup(getSelectedPatientsIDs().ToArray(), mdAddToGroupKey);
                }
            }
            btnAddToGroup.Enabled = true;
            btnOK.Enabled = true;
            btnClose.Enabled = true;
            btnCancelSave.Enabled = false;
            btnReset.Enabled = true;
        }

        #region Designer

        /// <summary>
        /// Disposes designer components before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. btnOK and btnAddToGroup carry DialogResult OK and btnClose carries
        /// Cancel, so a form shown with ShowDialog closes after their click handlers. Enter
        /// triggers Search, both workers report progress and support cancellation, and
        /// WebServiceMethod names the site schema call.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dwcBatchCriteria = new ContextAwareDWContainer();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.ultraGroupPatients = new Infragistics.Win.Misc.UltraGroupBox();
            this.lblProcessCount = new System.Windows.Forms.Label();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblNoResults = new System.Windows.Forms.Label();
            this.btnBatchAll = new System.Windows.Forms.Button();
            this.ugPatients = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.splitWindowControls = new System.Windows.Forms.SplitContainer();
            this.btnAddToGroup = new System.Windows.Forms.Button();
            this.btnCancelSave = new System.Windows.Forms.Button();
            this.backgroundWorkerSaveGroup = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerAddToGroup = new System.ComponentModel.BackgroundWorker();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupPatients)).BeginInit();
            this.ultraGroupPatients.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugPatients)).BeginInit();
            this.splitWindowControls.Panel1.SuspendLayout();
            this.splitWindowControls.Panel2.SuspendLayout();
            this.splitWindowControls.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(746, 5);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Save Group";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnSaveGroup_Click);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(483, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 3;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.dwcBatchCriteria);
            this.splitContainer1.Panel1.Controls.Add(this.btnReset);
            this.splitContainer1.Panel1.Controls.Add(this.btnSearch);
            this.splitContainer1.Panel2.Controls.Add(this.ultraGroupPatients);
            this.splitContainer1.Size = new System.Drawing.Size(833, 468);
            this.splitContainer1.SplitterDistance = 130;
            this.splitContainer1.TabIndex = 2;
            // 
            // dwcBatchCriteria
            // 
            this.dwcBatchCriteria.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dwcBatchCriteria.DataWindowName = "MammoBatchScreening";
            this.dwcBatchCriteria.HasChanges = false;
            this.dwcBatchCriteria.Location = new System.Drawing.Point(5, 10);
            this.dwcBatchCriteria.Name = "dwcBatchCriteria";
            this.dwcBatchCriteria.Size = new System.Drawing.Size(819, 82);
            this.dwcBatchCriteria.TabIndex = 10;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnReset.Location = new System.Drawing.Point(673, 98);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 30;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnSearch.Location = new System.Drawing.Point(754, 98);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 20;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // ultraGroupPatients
            // 
            this.ultraGroupPatients.Controls.Add(this.lblProcessCount);
            this.ultraGroupPatients.Controls.Add(this.pBar);
            this.ultraGroupPatients.Controls.Add(this.lblCount);
            this.ultraGroupPatients.Controls.Add(this.lblNoResults);
            this.ultraGroupPatients.Controls.Add(this.btnBatchAll);
            this.ultraGroupPatients.Controls.Add(this.ugPatients);
            this.ultraGroupPatients.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupPatients.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupPatients.Name = "ultraGroupPatients";
            this.ultraGroupPatients.Size = new System.Drawing.Size(833, 334);
            this.ultraGroupPatients.TabIndex = 5;
            this.ultraGroupPatients.Text = "Patients";
            // 
            // lblProcessCount
            // 
            this.lblProcessCount.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblProcessCount.AutoSize = true;
            this.lblProcessCount.Location = new System.Drawing.Point(621, 306);
            this.lblProcessCount.Name = "lblProcessCount";
            this.lblProcessCount.Size = new System.Drawing.Size(35, 13);
            this.lblProcessCount.TabIndex = 55;
            this.lblProcessCount.Text = "label1";
            // 
            // pBar
            // 
            this.pBar.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pBar.Location = new System.Drawing.Point(175, 301);
            this.pBar.Name = "pBar";
            this.pBar.Size = new System.Drawing.Size(440, 23);
            this.pBar.TabIndex = 54;
            // 
            // lblCount
            // 
            this.lblCount.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.lblCount.AutoSize = true;
            this.lblCount.Location = new System.Drawing.Point(13, 306);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(35, 13);
            this.lblCount.TabIndex = 53;
            this.lblCount.Text = "label1";
            // 
            // lblNoResults
            // 
            this.lblNoResults.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblNoResults.AutoSize = true;
            this.lblNoResults.Font = new System.Drawing.Font("Tahoma", 14.25F);
            this.lblNoResults.Location = new System.Drawing.Point(241, 75);
            this.lblNoResults.Name = "lblNoResults";
            this.lblNoResults.Size = new System.Drawing.Size(348, 23);
            this.lblNoResults.TabIndex = 52;
            this.lblNoResults.Text = "There are no rows to display at this time";
            this.lblNoResults.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnBatchAll
            // 
            this.btnBatchAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnBatchAll.Location = new System.Drawing.Point(746, 301);
            this.btnBatchAll.Name = "btnBatchAll";
            this.btnBatchAll.Size = new System.Drawing.Size(75, 23);
            this.btnBatchAll.TabIndex = 50;
            this.btnBatchAll.Text = "Select All";
            this.btnBatchAll.UseVisualStyleBackColor = true;
            this.btnBatchAll.Click += new System.EventHandler(this.btnBatchAll_Click);
            // 
            // ugPatients
            // 
            this.ugPatients.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugPatients.DisplayLayout.Appearance = appearance1;
            this.ugPatients.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugPatients.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatients.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatients.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.ugPatients.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugPatients.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.ugPatients.DisplayLayout.MaxColScrollRegions = 1;
            this.ugPatients.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugPatients.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.BackColor = System.Drawing.SystemColors.Highlight;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugPatients.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.ugPatients.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.True;
            this.ugPatients.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugPatients.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.ugPatients.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugPatients.DisplayLayout.Override.CellAppearance = appearance8;
            this.ugPatients.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugPatients.DisplayLayout.Override.CellPadding = 0;
            this.ugPatients.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance9.BackColor = System.Drawing.SystemColors.Control;
            appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance9.BorderColor = System.Drawing.SystemColors.Window;
            this.ugPatients.DisplayLayout.Override.GroupByRowAppearance = appearance9;
            appearance10.TextHAlignAsString = "Left";
            this.ugPatients.DisplayLayout.Override.HeaderAppearance = appearance10;
            this.ugPatients.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugPatients.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.ugPatients.DisplayLayout.Override.RowAppearance = appearance11;
            this.ugPatients.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugPatients.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatients.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugPatients.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugPatients.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ugPatients.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugPatients.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.ugPatients.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugPatients.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugPatients.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugPatients.Location = new System.Drawing.Point(7, 26);
            this.ugPatients.Name = "ugPatients";
            this.ugPatients.Size = new System.Drawing.Size(820, 273);
            this.ugPatients.TabIndex = 40;
            this.ugPatients.Text = "ultraGrid1";
            // 
            // splitWindowControls
            // 
            this.splitWindowControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitWindowControls.Location = new System.Drawing.Point(0, 0);
            this.splitWindowControls.Name = "splitWindowControls";
            this.splitWindowControls.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitWindowControls.Panel1.Controls.Add(this.splitContainer1);
            this.splitWindowControls.Panel2.Controls.Add(this.btnAddToGroup);
            this.splitWindowControls.Panel2.Controls.Add(this.btnCancelSave);
            this.splitWindowControls.Panel2.Controls.Add(this.btnClose);
            this.splitWindowControls.Panel2.Controls.Add(this.btnOK);
            this.splitWindowControls.Size = new System.Drawing.Size(833, 506);
            this.splitWindowControls.SplitterDistance = 468;
            this.splitWindowControls.TabIndex = 0;
            // 
            // btnAddToGroup
            // 
            this.btnAddToGroup.AccessibleName = "UI.BatchScheduling.CreateGroup.Buttons.AddToGroup";
            this.btnAddToGroup.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnAddToGroup.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnAddToGroup.Location = new System.Drawing.Point(564, 5);
            this.btnAddToGroup.Name = "btnAddToGroup";
            this.btnAddToGroup.Size = new System.Drawing.Size(95, 23);
            this.btnAddToGroup.TabIndex = 2;
            this.btnAddToGroup.Text = "Add To Group";
            this.btnAddToGroup.UseVisualStyleBackColor = true;
            this.btnAddToGroup.Click += new System.EventHandler(this.btnAddToGroup_Click);
            // 
            // btnCancelSave
            // 
            this.btnCancelSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancelSave.Location = new System.Drawing.Point(665, 5);
            this.btnCancelSave.Name = "btnCancelSave";
            this.btnCancelSave.Size = new System.Drawing.Size(75, 23);
            this.btnCancelSave.TabIndex = 1;
            this.btnCancelSave.Text = "Cancel";
            this.btnCancelSave.UseVisualStyleBackColor = true;
            this.btnCancelSave.Click += new System.EventHandler(this.btnCancelSave_Click);
            // 
            // backgroundWorkerSaveGroup
            // 
            this.backgroundWorkerSaveGroup.WorkerReportsProgress = true;
            this.backgroundWorkerSaveGroup.WorkerSupportsCancellation = true;
            this.backgroundWorkerSaveGroup.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerSaveGroup_DoWork);
            this.backgroundWorkerSaveGroup.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerSaveGroup_RunWorkerCompleted);
            this.backgroundWorkerSaveGroup.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerSaveGroup_ProgressChanged);
            // 
            // backgroundWorkerAddToGroup
            // 
            this.backgroundWorkerAddToGroup.WorkerReportsProgress = true;
            this.backgroundWorkerAddToGroup.WorkerSupportsCancellation = true;
            this.backgroundWorkerAddToGroup.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerAddToGroup_DoWork);
            this.backgroundWorkerAddToGroup.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerAddToGroup_RunWorkerCompleted);
            this.backgroundWorkerAddToGroup.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerAddToGroup_ProgressChanged);
            // 
            // ContextAwareNewBatchMammoSched
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(833, 506);
            this.Controls.Add(this.splitWindowControls);
            this.Name = "ContextAwareNewBatchMammoSched";
            this.Text = "ContextAwareNewBatchMammoSched";
            this.WebServiceMethod = "getSiteMammoScreeningGroupSchema";
            this.Load += new System.EventHandler(this.ContextAwareNewBatchMammoSched_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ContextAwareNewBatchMammoSched_FormClosing);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupPatients)).EndInit();
            this.ultraGroupPatients.ResumeLayout(false);
            this.ultraGroupPatients.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugPatients)).EndInit();
            this.splitWindowControls.Panel1.ResumeLayout(false);
            this.splitWindowControls.Panel2.ResumeLayout(false);
            this.splitWindowControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
