using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    /// <summary>
    /// The context aware scheduling template for a Site Mammo Screening group.
    /// </summary>
    public partial class ContextAwareEditBatchMammoSched : ContextAwareForm
    {
        #region member variables
        // The names of the business objects.
        public static readonly string FactoryIdentifier = "EditBatchMammoScreening";
        public static readonly new string NavBarString = "";

        // The datasets to load from
        private MammoScreeningGroup _mdsGroup = new MammoScreeningGroup();
        private ModalityType _mdsModalityTypes = new ModalityType();
        private RPCodes _mdsRpCodes = new RPCodes();
        private ModalityScheduleGroup _mdsModSchedGroup = new ModalityScheduleGroup();
        private Modality _mdsModalities = new Modality();
        private ProcedurePlan _mdsProcPlan = new ProcedurePlan();
        private SPSCodes _mdsSpsCodes = new SPSCodes();
        private OrganizationStructure _mdsOrgStruct = new OrganizationStructure();
        private string _msGroupDesc = "";
        private string _msBatchDesc = "";

        private bool _isWorkingOnNewBatch;
        private bool _mbKillProgress;
        private int _miCounter;
        private bool _mbPrintCancelled;
        private ProgressBarWindow pBarWindow;

        // Holders for populated data
        private DataTable _fullAvailablePatientList;
        private DataTable _currAvailablePatientList;
        private DataTable _currInBatchPatientList;
        #endregion member variables

        #region constructors
        public ContextAwareEditBatchMammoSched()
            : base(true)
        {
            Logger.Log(100529, "started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();

            //During workflow, don't bother correcting the Patient ID because it doesn't get resaved
            this.allowPatientIdentification = false;

            /*
             * Must explicitly set the NavBarTag to nothing in order to prevent navigator switching when a Legacy RIS1 workflow or viewer is activated.
             * This may occur when the user logs out of RIS2, saves data in RIS1, and then returns to RIS2.
             * Because switching to a meta workflow loads the appropriate navigator before the workflow is activated, the navigator will be switched back to meta anyway.
             */
            NavBarTag = "Empty";
            Logger.Log(100529, "finished:" + DateTime.Now.TimeOfDay);

            //Disable Buttons
            Set4ButtonsEnable(false);
        }
        #endregion constructors
        #region methods

        /// <summary>
        /// Enables or disables all 4 'Add\Remove Patients From\To Batch'
        /// buttons at once.  Also sets the 'Schedule' button.
        /// </summary>
        /// <param name="enabled">'true' if you want to enable the buttons, 'false' to disable them</param>

        private void Set4ButtonsEnable(bool enabled)
        {
            // Print Letters and Delete Group are not set here. They follow the batch grid instead.
            addAllPatientsToBatch.Enabled = enabled;
            addOnePatientToBatch.Enabled = enabled;
            removeOnePatientFromBatch.Enabled = enabled;
            removeAllPatientsFromBatch.Enabled = enabled;
            btnSelectFirstX.Enabled = enabled;
            btnSchedule.Enabled = enabled;
            btnRemovePatient.Enabled = enabled;
        }



        /// <summary>
        /// Desktop layout pull in (runs when this control is visibly loaded, or becomes a tab)
        /// Loads all of the groups in the pull-down menu.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextAwareEditBatchMammoSchedLayout(object sender, LayoutEventArgs e)
        {
            // Layout can fire many times, for example on resize. Each call refetches the groups
            // and clears the selection.
            PopulateGroupGrid();
        }

        /// <summary>
        /// Gets the currently selected Group Key
        /// </summary>
        /// <returns></returns>
        private decimal? GetCurrentGroupKey()
        {
            UltraGridRow uRow;
            if (ugGroups.Selected.Rows.Count > 0)
            {
                uRow = ugGroups.Selected.Rows[0];
                if (uRow != null)
                {
                    decimal adGroupKey;
                    if (decimal.TryParse(uRow.Cells[_mdsGroup.MAMMO_GROUP.MAMMO_GROUP_KEYColumn.ColumnName].Value.ToString(), out adGroupKey))
                    {
                        return adGroupKey;
                    }
                }
                else
                {
                    // The selected row is null, so the group saved at Deactivate is reselected and
                    // returned.
                    if (CurrGroup != -1)
                    {
                        foreach (UltraGridRow row in ugGroups.Rows)
                        {
                            if ((decimal)row.Cells["MAMMO_GROUP_KEY"].Value == CurrGroup)
                            {
                                row.Selected = true;
                            }
                        }
                        return CurrGroup;
                    }
                }
            }
            else
            {
                // With nothing selected, the remembered group is reselected. The method returns
                // null only when there is no remembered group or the key cell does not parse.
                if (CurrGroup != -1)
                {
                    foreach (UltraGridRow row in ugGroups.Rows)
                    {
                        if ((decimal)row.Cells["MAMMO_GROUP_KEY"].Value == CurrGroup)
                        {
                            row.Selected = true;
                        }
                    }
                    return CurrGroup; 
                }
            }
            return null;
        }

        /// <summary>
        /// When a row inside the Group grid is selected, this method is executed.
        /// It populates the other three grids based on which group key was selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UgGroupsAfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            Set4ButtonsEnable(false);
            btnSchedule.Enabled = false;
            decimal? groupKey = GetCurrentGroupKey();
            if (groupKey.HasValue)
            {
                PopulateBatchGrid(groupKey.Value);
                PopulatePatientGrid(groupKey.Value, 0, ugPatientsAvailable);
                ugPatientsInBatch.DataSource = null;
                _isWorkingOnNewBatch = false;
            }
            // Delete is offered only for a group with no batches.
            if (ugBatches.Rows.Count == 0)
            {
                btnDeleteGroup.Enabled = true;
            }
            else
            {
                btnDeleteGroup.Enabled = false;
            }
        }


        /// <summary>
        /// Populates the patients in batch grid for the selected batch.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UgBatchesAfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (ugBatches.Selected.Rows.Count > 0)
            {
                Set4ButtonsEnable(false);
                //Turn on the Print Letters button
                btnPrintLetters.Enabled = true;

                btnSchedule.Enabled = false;

                UltraGridRow uRow = ugBatches.Selected.Rows[0];
                if (uRow != null)
                {
                    decimal adBatchKey;
                    if (decimal.TryParse(uRow.Cells[_mdsGroup.MAMMO_BATCH.MAMMO_BATCH_KEYColumn.ColumnName].Value.ToString(), out adBatchKey))
                    {
                        decimal adGroupKey;
                        if (decimal.TryParse(uRow.Cells[_mdsGroup.MAMMO_BATCH.MAMMO_GROUP_KEYColumn.ColumnName].Value.ToString(), out adGroupKey))
                        {
                            // Selecting a saved batch shows its patients. The move buttons stay
                            // disabled for it.
                            PopulatePatientGrid(adGroupKey, adBatchKey, ugPatientsInBatch);
                            // Leaving new-batch mode reloads the unbooked list from the store,
                            // dropping any moves not yet scheduled.
                            if (_isWorkingOnNewBatch)
                            {
                                PopulatePatientGrid(adGroupKey, 0, ugPatientsAvailable);
                                _isWorkingOnNewBatch = false;
                            }
                        }
                    }
                }
            }
            else
            {
                //Turn off the Print Letters button
                btnPrintLetters.Enabled = false;
            }
        }

        /// <summary>
        /// The method executed when  a row in the available patients grid is selected.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UgPatientsAvailableAfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            decimal? groupKey = GetCurrentGroupKey();
            if (!groupKey.HasValue)
            {
                ugBatches.DataSource = null;
                ugPatientsAvailable.DataSource = null;
                ugPatientsInBatch.DataSource = null;
            }
            else
            {
                if (!_isWorkingOnNewBatch)//this is so that the patient list will not lose its data if the user has clicked cancel on the create batch dialog
                {
                    // The flag is set before the grids are rebound and the saved row is
                    // reselected, because reselecting raises this handler again and it must then
                    // do nothing. It stays true until a batch or group is selected, so the moved
                    // patients are not reloaded on later clicks.
                    _isWorkingOnNewBatch = true;
                    // Any saved batch is deselected so that the in-batch grid now holds the new
                    // batch.
                    ugBatches.Selected.Rows.Clear();
                    // Batch key 0 fetches the group's unbooked patients. This refreshes
                    // _fullAvailablePatientList, which the next two lines copy, and the in-batch
                    // grid is rebound to its own list straight after.
                    PopulatePatientGrid(groupKey.Value, 0, ugPatientsInBatch);
                    // Copy takes schema and rows, while Clone on the next line takes the schema
                    // only, so the new batch list starts empty with the same columns as the
                    // available list.
                    _currAvailablePatientList = _fullAvailablePatientList.Copy(); //currently available patients starts as all patients
                    _currInBatchPatientList = _fullAvailablePatientList.Clone();
                    // Rebinding both grids replaces their rows, so the position of the clicked row
                    // is saved here and reselected afterwards.
                    int selectedRow  = ugPatientsAvailable.Selected.Rows.Count > 0 ? ugPatientsAvailable.Selected.Rows[0].Index : -1;
                    SetGridDataSource(ugPatientsInBatch, _currInBatchPatientList);
                    SetGridDataSource(ugPatientsAvailable, _currAvailablePatientList); //currently available patients is updated appropriately when adding/removing patients from batch
                    if (selectedRow != -1 && selectedRow < ugPatientsAvailable.Rows.Count)
                    {
                        ugPatientsAvailable.Selected.Rows.Clear();
                        ugPatientsAvailable.ActiveRow = null;
                        ugPatientsAvailable.Rows[selectedRow].Selected = true;
                        ugPatientsAvailable.Rows[selectedRow].Activated = true;
                    }
                    Set4ButtonsEnable(true);
                }
            }
        }

        /// <summary>
        /// The action to run when the 'close' button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Populates the group grid with any available mammo groups.
        /// 
        /// This method is called when the user moves the RIS Context Aware Form
        /// (after loading from XML in the basic desktop), from the default position.
        /// </summary>
        private void PopulateGroupGrid()
        {
            MammoScreeningGroup mMammoScreeningGroup = RISDataStore.getInstance().getDataByMammoGroup();
            // The grid is bound to a copy, so it is not tied to the dataset the store returned.
            DataTable dt = (DataTable)mMammoScreeningGroup.MAMMO_GROUP.Copy();
            ugGroups.DataSource = dt;
            UtilsLib.ModifyGridHeaders(ref ugGroups);
            //resize and hide every column
            foreach (UltraGridColumn column in ugGroups.DisplayLayout.Bands[0].Columns)
            {
                column.PerformAutoResize();
                column.Hidden = true;
            }
            //show selected columns
            ugGroups.DisplayLayout.Bands[0].Columns["CREATED_DATE"].Hidden = false;
            ugGroups.DisplayLayout.Bands[0].Columns["USERID"].Hidden = false;
            ugGroups.DisplayLayout.Bands[0].Columns["SUM_FOUND"].Hidden = false;
            ugGroups.DisplayLayout.Bands[0].Columns["SUM_BOOKED"].Hidden = false;
            ugGroups.DisplayLayout.Bands[0].Columns["DESCRIPTION"].Hidden = false;
            // The selection is cleared after every reload, and callers that need a group reselect
            // it by MAMMO_GROUP_KEY.
            ugGroups.Selected.Rows.Clear();
            ugGroups.ActiveRow = null;

        }

        /// <summary>
        /// Populates the batch grid for the given group.
        /// </summary>
        /// <param name="adBatchKey"></param>
        private void PopulateBatchGrid(decimal adBatchKey)
        {
            // Callers pass the group key here. _mdsGroup is replaced, and later print-flag and
            // patient edits are made on this dataset.
            _mdsGroup = RISDataStore.getInstance().getMammoScreeningGroup(adBatchKey);

            decimal adGroupKey;
            if (ugGroups.Selected.Rows.Count > 0)
            {
                decimal.TryParse(ugGroups.Selected.Rows[0].Cells[_mdsGroup.MAMMO_GROUP.MAMMO_GROUP_KEYColumn.ColumnName].Value.ToString(), out adGroupKey);
            }
            // The grid shows a copy, so edits to _mdsGroup.MAMMO_BATCH appear only after this
            // method runs again.
            DataTable dt = (DataTable)_mdsGroup.MAMMO_BATCH.Copy();
            ugBatches.DataSource = dt;
            UtilsLib.ModifyGridHeaders(ref ugBatches);
            foreach (UltraGridColumn column in ugBatches.DisplayLayout.Bands[0].Columns)
            {
                column.PerformAutoResize();
            }
            ugBatches.Selected.Rows.Clear();
            ugBatches.ActiveRow = null;
        }

        /// <summary>
        /// Populates the 'available patients' grid.
        /// </summary>
        /// <param name="adGroupKey"></param>
        /// <param name="adBatchKey"></param>
        /// <param name="grid"></param>
        private void PopulatePatientGrid(decimal adGroupKey, decimal adBatchKey, UltraGrid grid)
        {
            DataSet mGroupPatientList = RISDataStore.getInstance().getMammoGroupPatientListSchema(adGroupKey, adBatchKey);
            // This holds whichever list was loaded last, including a saved batch's list when the
            // in-batch grid is filled.
            _fullAvailablePatientList = mGroupPatientList.Tables[0];
            SetGridDataSource(grid, _fullAvailablePatientList);
            grid.Selected.Rows.Clear();
            grid.ActiveRow = null;
        }

        private static void SetGridDataSource(UltraGrid grid, DataTable dataTable)
        {
            grid.DataSource = dataTable;
            UtilsLib.ModifyGridHeaders(ref grid);
            foreach (UltraGridColumn column in grid.DisplayLayout.Bands[0].Columns)
            {
                column.PerformAutoResize();
            }
        }

        /// <summary>
        /// Prints the 'lay letters' to the screen (or printer if preconfigured).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnPrintLettersClick(object sender, EventArgs e)
        {
            if (ugBatches.Selected.Rows.Count > 0)
            {
                UltraGridRow uRow = ugBatches.Selected.Rows[0];
                decimal batchKey;
                if (decimal.TryParse(uRow.Cells[_mdsGroup.MAMMO_BATCH.MAMMO_BATCH_KEYColumn.ColumnName].Value.ToString(), out batchKey))
                {
                    // Only positive batch keys print. 0 is the key used for the unbooked list.
                    if (batchKey > 0)
                    {
                        PrintLayLettersForBatch(batchKey);
                        if (_mbPrintCancelled) return;
                    }
                }
                
                // The flag is written to _mdsGroup and saved, then the batch grid is reloaded so
                // the flag shows.
                _mdsGroup.MAMMO_BATCH.FindByMAMMO_BATCH_KEY(batchKey).PRINT_FLAG = "Y";
                RISDataStore.getInstance().updateMammoGroup(_mdsGroup);
                decimal? groupKey = GetCurrentGroupKey();
                if (groupKey.HasValue)
                {
                    PopulateBatchGrid(groupKey.Value);
                }
            }
        }

        /// <summary>
        /// This method will run a job that will print the first letter to each patient in the batch (aka document 'packet' in the
        /// rearrange dialog).  A progress window is shown from a background thread.
        /// </summary>
        /// <param name="adBatchKey"></param>
        private void PrintLayLettersForBatch(decimal adBatchKey)
        {
            string docType = GUIConfiguration.getInstance().DocumentTypeLetter;
            _mbKillProgress = false;
            _mbPrintCancelled = false;
            _miCounter = 0;

            // Start a new thread to do the print progress bar
            System.Threading.Thread mt = new System.Threading.Thread(this.BatchPrintProgress);

            // Make sure the form's handle exists.
            int handle = this.Handle.ToInt32();

            // This collects the SiteWorklistKey of patients skipped without a letter.
            List<decimal> deceasedPatientList = new List<decimal>();

            // Reset any of the static members that tell the printer how to execute.
            DocumentPickerDialog dpd = null;

            try
            {
                List<object> documentList = new List<object>();
                foreach (MammoScreeningGroup.MAMMO_PATIENTRow uRow in RISDataStore.getInstance().getMammoBatchData(adBatchKey).MAMMO_PATIENT.Rows)
                {
                    // Rows without a positive SPS_ID are skipped and are not counted in
                    // _miCounter.
                    if (uRow.IsSPS_IDNull() || uRow.SPS_ID < 1) continue;

                    DataSetContainer tempds = RISDataStore.getInstance().getAppointmentDetails(uRow.SPS_ID);

                    RISContext risContext = new RISContext()
                    {
                        DSC = tempds
                    };

                    dpd = new DocumentPickerDialog(tempds, docType, true, true, risContext, false);
                    dpd.chkPreview.Visible = false;
                    dpd.ultraTabControl1.Tabs[4].Visible = false; //Scan Attachment

                    // Force a selection to happen since the property is masked
                    // and does not select correctly on form load.  But only do
                    // this if no other tabs have been selected
                    Infragistics.Win.UltraWinTabControl.UltraTab mselectTab = null;
                    // If any visible tab is already selected, nothing is forced. Otherwise the
                    // first visible tab gets selected.
                    foreach (Infragistics.Win.UltraWinTabControl.UltraTab test in dpd.ultraTabControl1.Tabs)
                    {
                        if (test.Visible && test.Selected)
                        {
                            mselectTab = null;
                            break;
                        }

                        if (test.Visible && mselectTab == null)
                        {
                            mselectTab = test;
                        }
                    }

                    if (mselectTab != null)
                    {
                        mselectTab.Selected = true;
                    }

                    // Deceased patients get no letter, but they still count towards the progress
                    // total.
                    if (risContext.Deceased == true)
                    {
                        deceasedPatientList.Add(risContext.SiteWorklistKey);
                        _miCounter++;
                        continue;
                    }

                    // A picker that has disposed itself is handled in the else branch. The patient
                    // is recorded as skipped unless cancellation was already chosen.
                    if (!dpd.IsDisposed)
                    {
                        /*Determine whether the patient's language is different than the currently selected document language
                          If so, need to be sure there is an appropriate language document; otherwise just use the system default language*/
                        bool patLangDiff = false;
                        // For lay letters the language check applies only when
                        // PatientLanguageLayLetters is on. Every other document type is always
                        // checked.
                        if (docType == GUIConfiguration.getInstance().DocumentTypeLayLetter)
                        {
                            if (GUIConfiguration.getInstance().PatientLanguageLayLetters)
                            {
                                // A missing language key is treated as -1, the same value used
                                // when the document has no language key.
                                if (tempds.patientDetail.PERSON[0].IsLANGUAGE_KEYNull())
                                    patLangDiff = DocumentPickerDialog.sDocLanguageKey != -1;
                                else
                                    patLangDiff = decimal.Parse(tempds.patientDetail.PERSON[0].LANGUAGE_KEY.ToString()) != DocumentPickerDialog.sDocLanguageKey;
                            }      
                        }
                        else
                        {
                            if (tempds.patientDetail.PERSON[0].IsLANGUAGE_KEYNull())
                                patLangDiff = DocumentPickerDialog.sDocLanguageKey != -1;
                            else
                                patLangDiff = decimal.Parse(tempds.patientDetail.PERSON[0].LANGUAGE_KEY.ToString()) != DocumentPickerDialog.sDocLanguageKey;
                        }
                        
                        if (patLangDiff)
                        {
                            // When exactly one document is offered, it becomes the static
                            // selection and the letter is exported without prompting. Otherwise
                            // the picker is shown so a document can be chosen.
                            if (dpd._FlatPSCDocuments.Rows.Count == 1)
                            {
                                DocumentPickerDialog.sDocKey = decimal.Parse(dpd._FlatPSCDocuments.Rows[0][DocumentPickerDialog.DocumentKeyColName].ToString());
                                DocumentPickerDialog.sDocTypeKey = decimal.Parse(dpd._FlatPSCDocuments.Rows[0][DocumentPickerDialog.DocumentTypeKeyColName].ToString());
                                string dl = dpd._FlatPSCDocuments.Rows[0][DocumentPickerDialog.DocumentLanguageKeyColName].ToString();
                                DocumentPickerDialog.sDocLanguageKey = dl != "" ? decimal.Parse(dl) : -1;
                                patLangDiff = false;
                            }
                        }

                        // sSelectedPrinter is static, so once it holds a printer, later patients
                        // in the run are exported without the picker being shown.
                        if (DocumentPickerDialog.sSelectedPrinter != "" && !patLangDiff)
                        {
                            dpd.ExportDocuments();              
                        }
                        else
                        {
                            DialogResult printChoice = dpd.ShowDialog(this);
                            // The progress thread is started only once, after the first picker
                            // returns. A run that exports every letter without a dialog never
                            // shows the progress window.
                            if (mt.ThreadState == System.Threading.ThreadState.Unstarted) mt.Start();
                            if (DocumentPickerDialog.sSelectedPrinter == "Cancel_Click" || printChoice == DialogResult.Cancel)
                            {
                                // The marker is stored so that a later picker that has already
                                // been disposed also stops the run.
                                DocumentPickerDialog.sSelectedPrinter = "Cancel_Click";
                                _mbPrintCancelled = true;
                                if (!dpd.IsDisposed) dpd.Dispose();
                                break; //user clicked Cancel, don't print anything else
                            }
                        }
                    }
                    else //the picker dialog has already been disposed
                    {
                        if (DocumentPickerDialog.sSelectedPrinter != "Cancel_Click")
                        {
                            deceasedPatientList.Add(risContext.SiteWorklistKey);
                        }
                        else
                        {
                            _mbPrintCancelled = true;
                            break; //user clicked close, don't print anything else
                        }
                    }
                    if (!dpd.IsDisposed) dpd.Dispose();
                    _miCounter++;
                }

                if (dpd != null && !dpd.IsDisposed) dpd.Dispose();


                // Kill the progress thread
                _mbKillProgress = true;
                if (mt.IsAlive) mt.Join();
            }
            finally
            {
                // These are static and shared with every DocumentPickerDialog, so they are reset
                // even on failure. That way the next print run starts with no printer or document
                // chosen.
                DocumentPickerDialog.sSelectedPrinter = "";
                DocumentPickerDialog.PatientEmailAddress = "";
                DocumentPickerDialog.sNumCopies = 1;
                DocumentPickerDialog.sDocKey = default(decimal);
                DocumentPickerDialog.sDocTypeKey = default(decimal);
                DocumentPickerDialog.sDocLanguageKey = -1;

                // This is reached only when an exception skipped the normal kill-and-join above.
                if (mt.IsAlive) mt.Abort();
            }
        }

        /// <summary>
        /// Shows a progress window while the lay letters for the patients are printed.
        /// </summary>
        private void BatchPrintProgress()
        {
            try
            {
                // Let the other thread get underway before we start checking
                DateTime startTime = DateTime.Now;
                // The thread polls every 60 ms for 2 seconds. A run that finishes within that time
                // never shows a window.
                while (DateTime.Now.Subtract(startTime).TotalSeconds < 2)
                {
                    if (_mbKillProgress) return;
                    System.Threading.Thread.Sleep(60);
                }

                // Create a modal form to show the progress bar
                Form f = new Form();
                f.Text = "";
                f.Size = new System.Drawing.Size(f.Width, 50);
                f.MaximizeBox = false;
                f.MinimizeBox = false;
                f.ControlBox = false;
                f.FormBorderStyle = FormBorderStyle.Fixed3D;

                // Create a label for the message text
                Label l = new Label();
                l.Location = new System.Drawing.Point(0, 0);
                l.AutoSize = false;
                l.Size = new System.Drawing.Size(300, l.Size.Height);

                // Create the progress bar
                ProgressBar p = new ProgressBar();
                // Form's default width is 300 and the height is set to 50 above, so the bar is 280
                // by 25.
                p.Size = new Size(f.Size.Width - 20, f.Size.Height - 25);
                p.Location = new System.Drawing.Point(5, 15);
                f.StartPosition = FormStartPosition.CenterParent;

                // Create a timer to update progress
                Timer mTimer = new Timer();
                // This is a Windows Forms timer, so its ticks are dispatched by ShowDialog's
                // message loop on this same thread and can touch the form directly.
                mTimer.Tick += new EventHandler(this.TmrUpdateProgressTick);
                mTimer.Enabled = true;
                mTimer.Interval = 100;
                mTimer.Start();
                // Tag carries the form so the tick handler can reach it from the sender.
                mTimer.Tag = f;

                // Put the objects on the form.
                f.Controls.Add(p);
                f.Controls.Add(l);

                // Set the progress bar's number of steps
                int numberSongs = ugPatientsInBatch.Selected.Rows.Count;
                p.Minimum = 0;
                p.Maximum = numberSongs;
                p.Step = 1;
                p.Value = 0;

                f.TopLevel = true;
                // This blocks the thread until the tick handler closes the form.
                f.ShowDialog();
                _mbKillProgress = true;

                f.Close();
                f.Dispose();
                mTimer.Dispose();
                this.BringToFront();
            }
            catch { }
        }

        /// <summary>
        /// This tick is used to update the progress bar with the amount of patients still awaiting a lay letter print,
        /// as well as closing the form when all of the print jobs are done.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TmrUpdateProgressTick(object sender, EventArgs e)
        {
            Form f = (Form)((Timer)sender).Tag;
            ProgressBar p = (ProgressBar)f.Controls[0];
            Label l = (Label)f.Controls[1];

            // This shows, for example, "Printing 3 of 10".
            if (l != null) l.Text = String.Format("Printing {0} of {1}", _miCounter, p.Maximum);

            // Setting Value above Maximum throws, hence this guard and the catch below.
            if (_miCounter < p.Maximum)
            {
                try
                {
                    p.Value = _miCounter;
                }
                catch
                {
                    ; // eat the exception, just means the progress is already finished
                }
            }

            if (_mbKillProgress)
            {
                f.Close();
            }
        }

        /// <summary>
        /// Event handler for when the user clicks 'Add All Patients'.  This method adds all currently listed PATIENTS,
        /// NOT 'ALL PATIENTS THAT MEET THE CURRENT SEARCH CRITERIA'. This is an important distinction.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddAllPatientsToBatchClick(object sender, EventArgs e)
        {
            // Each grid row's bound DataRowView gives its row in _currAvailablePatientList. The
            // rows are gathered into a list first because each removal shifts the positions of
            // the rows after it.
            List<DataRow> selectedRows = (from UltraGridRow curr in ugPatientsAvailable.Rows.GetFilteredInNonGroupByRows() select ((DataRowView)curr.ListObject).Row).ToList();
            foreach (DataRow dr in selectedRows)
            {
                // A DataRow can belong to only one table, so a new row is built from its values
                // instead of adding the row itself.
                _currInBatchPatientList.Rows.Add(dr.ItemArray);
                // Remove detaches the row at once rather than marking it deleted, so it leaves the
                // grid without becoming a pending change.
                _currAvailablePatientList.Rows.Remove(dr); //remove the data row from the records for patients in the available list
            }
            btnSchedule.Enabled = true;
        }

        /// <summary>
        /// Removes all patients from the 'added to batch' list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveAllPatientsFromBatchClick(object sender, EventArgs e)
        {
            List<DataRow> selectedRows = (from UltraGridRow curr in ugPatientsInBatch.Rows.GetFilteredInNonGroupByRows() select ((DataRowView)curr.ListObject).Row).ToList();
            foreach (DataRow dr in selectedRows)
            {
                _currAvailablePatientList.Rows.Add(dr.ItemArray);
                _currInBatchPatientList.Rows.Remove(dr);
            }
            // Schedule needs at least one patient in the batch.
            if (ugPatientsInBatch.Rows.Count == 0)
            {
                btnSchedule.Enabled = false;
            }
        }

        /// <summary>
        /// Used to add one patient to the list of patients in the batch.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddOnePatientToBatchClick(object sender, EventArgs e)
        {
            // This looks each row up by MAMMO_PATIENT_KEY, so sorting or filtering the grid does
            // not matter. The key must still be present in the table.
            List<DataRow> selectedRows = (from UltraGridRow currRow in ugPatientsAvailable.Selected.Rows select _currAvailablePatientList.Select("MAMMO_PATIENT_KEY = '" + currRow.Cells["MAMMO_PATIENT_KEY"].Value + "'")[0]).ToList();
            foreach (DataRow dr in selectedRows)
            {
                _currInBatchPatientList.Rows.Add(dr.ItemArray);
                _currAvailablePatientList.Rows.Remove(dr);
            }
            btnSchedule.Enabled = true;
        }

        /// <summary>
        /// Used to remove one patient from the list of patients in the batch.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RemoveOnePatientFromBatchClick(object sender, EventArgs e)
        {
            List<DataRow> selectedRows = (from UltraGridRow currRow in ugPatientsInBatch.Selected.Rows select ((DataRowView)currRow.ListObject).Row).ToList();
            foreach (DataRow dr in selectedRows)
            {
                _currAvailablePatientList.Rows.Add(dr.ItemArray);
                _currInBatchPatientList.Rows.Remove(dr); //remove the data row from the records for patients in the batch list
            }
            if (ugPatientsInBatch.Rows.Count == 0)
            {
                btnSchedule.Enabled = false;
            }
        }

        /// <summary>
        /// Load event handler (run on desktop layout.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextAwareEditBatchMammoSchedLoad(object sender, EventArgs e)
        {
            this.Text = GUIIntercept.ApplyTranslation("Schedule Screening Group");
        }
        #endregion methods

        /// <summary>
        /// Opens the create batch dialog for the patients in the batch list.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSchedule_Click(object sender, EventArgs e)
        {
            Set4ButtonsEnable(false);
            List<decimal> patientList = new List<decimal>();
            foreach (UltraGridRow row in ugPatientsInBatch.Rows)
            {
                patientList.Add(decimal.Parse(row.Cells["MAMMO_PATIENT_KEY"].Text));
            }
            // The modal is shown modelessly. Its cleanup and any printing happen in
            // batch_AfterFormClosing.
            batch = new CreateMammoBatchModal();
            if (ugGroups.Selected.Rows.Count > 0)
            {
                batch.mGroupKey = decimal.Parse(ugGroups.Selected.Rows[0].Cells["MAMMO_GROUP_KEY"].Text);
                batch.mPatientList = patientList;
                batch.mMsg = _mdsGroup;
                batch.AfterFormClosing += new EventHandler(batch_AfterFormClosing);
                batch.Show();
            }
        }

        /// <summary>
        /// This event will run and take care of sweeping up the data
        /// once the CreateMammoBatchModal class has closed and it's values
        /// determined.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void batch_AfterFormClosing(object sender, EventArgs e)
        {
            // The group key is read before PopulateGroupGrid clears the selection, so the same
            // group can be reselected afterwards.
            decimal currGroup = -1;
            //Set up Group display
            if (ugGroups.Selected.Rows.Count > 0)
            {
                currGroup = (decimal)ugGroups.Selected.Rows[0].Cells["MAMMO_GROUP_KEY"].Value;
            }
            PopulateGroupGrid();
            if (currGroup != -1)
            {
                foreach (UltraGridRow row in ugGroups.Rows)
                {
                    if ((decimal)row.Cells["MAMMO_GROUP_KEY"].Value == currGroup)
                    {
                        row.Selected = true;
                    }
                }
                // If the remembered key is no longer listed, the first group is selected instead.
                if (ugGroups.Selected.Rows.Count == 0)
                {
                    ugGroups.Rows[0].Selected = true;
                }

            }
            else
            {
                if (ugGroups.Rows.Count > 0)
                {
                    ugGroups.Rows[0].Selected = true;
                }
            }

            //Print the mammo letters
            batch = sender as CreateMammoBatchModal;
            if (batch != null)
                if (batch.mPrint)
                    PrintLayLettersForBatch(batch.mBatchKey);
            batch.Dispose();
            batch = null;
        }

        private void ugPatientsInBatch_AfterRowInsert(object sender, RowEventArgs e)
        {
            // Schedule is enabled on insert only while a new batch is being built.
            if (_isWorkingOnNewBatch)
            {
                btnSchedule.Enabled = true;
            }
        }

        private void btnNewGroup_Click(object sender, EventArgs e)
        {
            var action = RISShell.ShellActions.ShellActionFactory.getAction("Action=TabFocusOrCreate;Tab=BatchMammoScreening;PullContextFromShell=true");
            action.DoAction(CurrentContext);
        }

        private void btnDeleteGroup_Click(object sender, EventArgs e)
        {
            if (this.ugGroups.Selected.Rows.Count > 0)
            {
                // batchKey here holds the selected group's key.
                decimal batchKey = decimal.Parse(this.ugGroups.Selected.Rows[0].Cells["MAMMO_GROUP_KEY"].Value.ToString());
                RISDataStore.getInstance().DeleteMammoGroup(batchKey);
                PopulateGroupGrid();
            }
            else
            {
                MessageBoxCS.Show("You must select a group to delete.");
            }
        }

        private void ContextAwareEditBatchMammoSched_Activated(object sender, EventArgs e)
        {
            // PopulateGroupGrid clears the selection, so the group saved in Deactivate is
            // reselected by key.
            PopulateGroupGrid();
            if (CurrGroup != -1)
            {
                foreach (UltraGridRow row in ugGroups.Rows)
                {
                    if ((decimal)row.Cells["MAMMO_GROUP_KEY"].Value == CurrGroup)
                    {
                        row.Selected = true;
                    }
                }
            }
        }

        private void btnSelectFirstX_Click(object sender, EventArgs e)
        {
            if (ugPatientsAvailable.ActiveRow != null)
            {
                ugPatientsAvailable.ActiveRow.Activated = false;
            }
            if (this.ugPatientsAvailable.Rows.Count > 0 && nudNumOfPatients.Value > 0)
            {
                // Each row is looked up by key rather than by position, so removing earlier rows
                // does not shift later lookups.
                IEnumerable<DataRow> selectedRows = from UltraGridRow curr in ugPatientsAvailable.Rows.GetFilteredInNonGroupByRows() select _currAvailablePatientList.Select("MAMMO_PATIENT_KEY = " + curr.Cells["MAMMO_PATIENT_KEY"].Value)[0];
                int i = 0;
                foreach (DataRow dr in selectedRows)
                {
                    _currInBatchPatientList.Rows.Add(dr.ItemArray);
                    _currAvailablePatientList.Rows.Remove(dr); //remove the data row from the records for patients in the available list
                    i++;
                    // This stops after the number in nudNumOfPatients. For example, with the
                    // default of 50 and 30 filtered rows, all 30 are moved.
                    if (i >= nudNumOfPatients.Value)
                    {
                        break;
                    }
                }
                btnSchedule.Enabled = true;
            }
        }

        private void ContextAwareEditBatchMammoSched_Deactivate(object sender, EventArgs e)
        {
            if (ugGroups.Selected.Rows.Count > 0)
            {
                // The selection is remembered because Activated reloads the group grid, which
                // clears it.
                CurrGroup = (decimal)ugGroups.Selected.Rows[0].Cells["MAMMO_GROUP_KEY"].Value;
            }
            else
            {
                CurrGroup = -1;
            }
        }


        /// <summary>
        /// Handle when the user clicks the remove patient btn.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemovePatient_Click(object sender, EventArgs e)
        {
            if (this.ugPatientsAvailable.Selected.Rows.Count == 0) return;
            if (GetCurrentGroupKey() == null) return;
            decimal groupKey = (decimal)GetCurrentGroupKey();
            // This query is lazy: it is run again by Count, by the loop and by the worker's
            // ToArray, so the selection must not change in between.
            IEnumerable<decimal> patientKeys = from UltraGridRow row in this.ugPatientsAvailable.Selected.Rows select (decimal)row.Cells["MAMMO_PATIENT_KEY"].Value; //all of the keys to remove
            List<decimal> personKeys = new List<decimal>(); //the person keys to pass into the web service
            // Up to BatchMammoNumberOfRecordsToProcess keys go in one inline call. Larger
            // selections are handed to backgroundWorker, which sends them in chunks of that size.
            if (patientKeys.Count() <= GUIConfiguration.getInstance().BatchMammoNumberOfRecordsToProcess)
            {
                foreach (decimal PATIENT_KEY in patientKeys)
                {
                    MammoScreeningGroup.MAMMO_PATIENTRow mp = _mdsGroup.MAMMO_PATIENT.FindByMAMMO_PATIENT_KEY(PATIENT_KEY);
                    personKeys.Add(mp.PATIENT_PERSON_KEY);
                    // Delete only marks the row in _mdsGroup. updateMammoGroup below is called
                    // with that dataset on both paths.
                    mp.Delete();
                }
                RISDataStore.getInstance().removePersonKeysFromMammoScreeningGroup(personKeys.ToArray(), groupKey);
            }
            else //do background processing
            {
                pBarWindow = new ProgressBarWindow();
                pBarWindow.StartPosition = FormStartPosition.CenterParent;
                _workerError = null;
                backgroundWorker.RunWorkerAsync(patientKeys);
                pBarWindow.ShowDialog();     //setting as a modal dialog disables interaction with this parent window (this calling class) but the backgroundWorker continues to work	
                if (_workerError != null) throw new InvalidOperationException(_workerError.Message, _workerError);
            }
            // On the background path this runs only after ShowDialog returns, which happens once
            // RunWorkerCompleted has closed pBarWindow, so by then the worker has finished every
            // chunk.
            RISDataStore.getInstance().updateMammoGroup(_mdsGroup);
            PopulateGroupGrid();
            // The grid was reloaded, so the group is found again by key and reselected.
            IEnumerable<UltraGridRow> match = from UltraGridRow row in this.ugGroups.Rows where (decimal)row.Cells["MAMMO_GROUP_KEY"].Value == groupKey select row;
            if (match.Count() > 0)
            {
                ugGroups.ActiveRow = match.First();
                ugGroups.ActiveRow.Selected = true;
            }
        }

        #region background worker
        int recordsProcessed = 0;
        int processInterval = 0;
        int recordsTotal = 0;
        private Exception _workerError;


        /// <summary>
        /// Do the work on a separate thread
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            decimal groupKey = GetCurrentGroupKey().Value;
            decimal[] patientKeys = ((IEnumerable<decimal>)e.Argument).ToArray(); //all of the keys to remove
            processInterval = GUIConfiguration.getInstance().BatchMammoNumberOfRecordsToProcess;
            recordsTotal = patientKeys.Count();
            // The count is rounded up so that a partial last chunk is still processed, for example
            // 25 / 10 gives 2 and the remainder bumps it to 3.
            int iterations = recordsTotal / processInterval;
            if (recordsTotal % processInterval != 0) iterations++;
            for (int j = 0; j < iterations; j++)
            {
                // Worked example with a chunk size of 10 and 25 keys: there are 3 iterations
                // starting at 0, 10 and 20. On the last one, 20 + 10 > 25, so processInterval
                // shrinks to 5.
                recordsProcessed = j * processInterval;
                if ((recordsProcessed + processInterval) > recordsTotal) processInterval = recordsTotal - recordsProcessed;
                backgroundWorker.ReportProgress((recordsProcessed / recordsTotal));
                List<decimal> personKeys = new List<decimal>(); //the person keys to be removed
                for (int i = 0; i < processInterval; i++)
                {
                    int currentProcesInterval = recordsProcessed + i;
                    decimal PATIENT_KEY = patientKeys[currentProcesInterval];
                    MammoScreeningGroup.MAMMO_PATIENTRow mp = _mdsGroup.MAMMO_PATIENT.FindByMAMMO_PATIENT_KEY(PATIENT_KEY);
                    personKeys.Add(mp.PATIENT_PERSON_KEY);
                    mp.Delete();
                }
                RISDataStore.getInstance().removePersonKeysFromMammoScreeningGroup(personKeys.ToArray(), groupKey);
            }
            // Setting this to the total makes the final progress update show an empty message.
            recordsProcessed = recordsTotal;
            backgroundWorker.ReportProgress(100);
        }

        /// <summary>
        /// The ProgressChanged event is raised when you call the ReportProgress method.
        /// Update the UI here since it synchronizes to the thread that created the BackgroundWorker object:
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string statusMessage = "";
            // The fields shared with DoWork build the message. With 20 done, a chunk of 5 and 25
            // in total, it reads "Processing 21 - 25 of 25".
            if (recordsProcessed < recordsTotal) statusMessage = string.Format(GUIIntercept.ApplyTranslation("Processing {0} - {1} of {2}"), recordsProcessed + 1, recordsProcessed + processInterval, recordsTotal);
            pBarWindow.UpdateProgress(statusMessage, recordsProcessed, recordsTotal);
        }

        /// <summary>
        /// The RunWorkerCompleted event is executed when the background operation has completed, 
        /// has been canceled, or has raised an exception.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _workerError = e.Error;
            pBarWindow.Close();
        }
        #endregion background worker

        private CreateMammoBatchModal batch = null;

        private void ContextAwareEditBatchMammoSched_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The handler is detached so that a modal still open cannot call back into this closed
            // form.
            if (this.batch != null)
            {
                this.batch.AfterFormClosing -= batch_AfterFormClosing;
            }
        }

        /// <summary>
        /// -1 means no remembered group.
        /// </summary>
        private decimal CurrGroup = -1;
    }
}
