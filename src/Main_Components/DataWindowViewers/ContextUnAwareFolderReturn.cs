/*
 * Lets a user build a batch of loaned folders or loaned exams and record them all as returned in
 * one step. Two grids share one spot on the form and only one is visible at a time, switched by
 * the Folders/Exams radio buttons. Pressing Enter or Tab in a grid's entry cell runs that grid's
 * KeyUp handler. The handler looks the typed value up through RISDataStore, checks it against the
 * loans still out and against rows already listed, fills the row with the patient and loan
 * details, and appends a blank entry row. Save gathers folder keys from the folder grid and
 * performed-procedure-step IDs from the exam grid, returns them, moves the folders to LocationRow,
 * and then rebuilds both grids empty. mClosing, mFolderId and LocationRow are shared by all these
 * paths.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

using Velneto.LandeTor.Configuration;

using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using VelnetoUIUtils = Velneto.LandeTor.UI.Utils;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Searches for folders using a Patient ID.
    /// Lists all the Folders / Exams associated with that Patient ID that are available to return.
    /// 
    /// Modes:
    /// Folder Mode - the loaned folders of a patient ID are looked up (by folder number or folder type)
    /// and listed. Once you've found your list and hit Return, the listed folders are recorded as returned
    /// and moved to the selected location.
    /// Exam Mode - loaned exams are looked up by their PACS SPS ID and listed. On Return the listed
    /// exams are recorded as returned.
    /// </summary>
    public partial class ContextUnAwareFolderReturn : ContextAwareForm
    {
        /// <summary>
        /// Location chosen in comboBox1. It is set when the form loads and again on every selection
        /// change, and Save moves every returned folder to this row's key.
        /// </summary>
        private PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow mLocationRow;
        public PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow LocationRow
        {
            get { return mLocationRow; }
            set { mLocationRow = value; }
        }
        /// <summary>
        /// Grid column keys used by both grid tables, the row builders and the key handlers. The
        /// literal keys exist only in the tables built here. The rest take their names from the
        /// typed data set, so that grid cells and data set rows can be matched by the same string.
        /// </summary>
        private static string msPatientNameColumnName = "patient_name";
        private static string msPatientIDColumnName = "PATIENT_ID";
        private static string msFolderTypeColumnName = "FOLDER_TYPE";
        private static string msPatientIssuerColumnName = "PATIENT_ISSUER";
        private static string msPatientPersonKeyColumnName = Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName;
        private static string msFolderNumberColumnName = Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;
        private static string msPPSKeyColumnName = Datastore.DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.ColumnName;
        private static string msLoanKeyColumnName = Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_KEYColumn.ColumnName;
        private static string msPatientFolderKeyColumnName = Datastore.DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName;
        private static string msLoanStatusKeyColumnName = Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName;
        private static string msCommentsColumnName = Datastore.DSDetails.PatientFolderDetail.LOAN.COMMENTSColumn.ColumnName;
        private static string msPacsSpsIDColumnName = Datastore.DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName;
        private static string msPerfomedProcedureStepIdColumnName = Datastore.DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName;

        /// <summary>
        /// Built once, when the class is first used, from the configured returned status. It
        /// selects loans that are still out: the status differs from the returned status and no
        /// return date is set. With a returned status of 3, the filter reads "&lt;loan status
        /// column&gt; &lt;&gt; 3 AND &lt;return date column&gt; is null".
        /// </summary>
        private static string msLoanedFilter = msLoanStatusKeyColumnName
            + " <> " + SystemConfiguration.getInstance().FilmLoanReturned.ToString()
            + " AND " + Datastore.DSDetails.PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName + " is null";

        //holds the folders that we retrieve
        private PatientFolderDetail mdsFolders = new PatientFolderDetail();
        private DataSetContainer mdscSource = new DataSetContainer();
        private DataSetContainer mdscSave = new DataSetContainer();

        //this contains the reference to our loan status values.
        private LoanedFilmStatus mdsLoanStatus = new LoanedFilmStatus();
        private UserList mdsUsers = new UserList();
        private OrganizationStructure mdsOrgs = new OrganizationStructure();

        /// <summary>
        /// True while the form is closing or deactivated, false after it is activated or shown.
        /// SetErrorMessage beeps only while this is false, so validation run by leaving edit mode
        /// during a close or a focus change stays silent.
        /// </summary>
        private bool mClosing = false;

        public static readonly string FactoryIdentifier = "FolderReturn";

        /// <summary>
        /// Selects the folder-lookup column. When both FilmBatchActionsByFolderType and
        /// UseUniqueFolderType are on, the user picks a folder type from a per-patient list, and
        /// that type must be unique for the patient. Otherwise the user types a folder number.
        /// </summary>
        private string mFolderId = SystemConfiguration.getInstance().FilmBatchActionsByFolderType && SystemConfiguration.getInstance().UseUniqueFolderType ? msFolderTypeColumnName : Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;
        /// <summary>
        /// The opposite choice to mFolderId. PopulateLoans hides this column so that only one way
        /// of naming a folder is shown.
        /// </summary>
        private string mDisabledFolderId = SystemConfiguration.getInstance().FilmBatchActionsByFolderType && SystemConfiguration.getInstance().UseUniqueFolderType ? Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName : msFolderTypeColumnName;

        /// <summary>
        /// The new instances only supply DataSetName, which the constructor uses to swap in the
        /// data store's shared lookup tables.
        /// </summary>
        private PatientFolderLocation mLocations = new PatientFolderLocation();
        private AssigningAuthority mAssigningAuthority = new AssigningAuthority();
        private PersonResource mPersonResource = new PersonResource();
        /// <summary>
        /// Swaps in the shared lookup tables before InitializeComponent, because the designer code
        /// and the Load handler read mLocations. It then wires the Return button helpers and builds
        /// the empty grids.
        /// </summary>
        public ContextUnAwareFolderReturn() :base(true)
        {
            mLocations = (PatientFolderLocation)Datastore.RISDataStore.getInstance().getLookupTable(mLocations.DataSetName);
            mAssigningAuthority = (AssigningAuthority)Datastore.RISDataStore.getInstance().getLookupTable(mAssigningAuthority.DataSetName);
            mPersonResource = (PersonResource)Datastore.RISDataStore.getInstance().getLookupTable(mPersonResource.DataSetName);

            InitializeComponent();
            // Hooked in code rather than in the designer, so mClosing is raised and ugLoans leaves
            // edit mode before the form goes away.
            this.FormClosing += new FormClosingEventHandler(ContextAwareFolderReturn_FormClosing);
            // Binds fresh, empty tables to both grids, so InitializeLayout has columns to
            // configure before the form is shown.
            getData();
            SetErrorMessage("");
            // The return date defaults to today. MaxDate stops a date later than the moment the
            // form was built.
            dtsReturnDate.Value = System.DateTime.Now;
            dtsReturnDate.MaxDate = System.DateTime.Now;
            NavBarTag = "Film Management";
            // Recomputes HasChanges just before Close acts, so the base form knows whether items
            // are still listed.
            cancel1.PreAction += new EventHandler(cancel1_PreAction);
            // The helpers attach to btnReturn. The first one carries the translated confirmation
            // question, and the others add close-after-action and busy-cursor behaviour.
            new WorkItems.ButtonHelpers.ActionOnClose(btnReturn, GUIIntercept.ApplyTranslation("Do you wish to return these items?"));
            new WorkItems.ButtonHelpers.CloseOnAction(btnReturn);
            new WorkItems.ButtonHelpers.Busy(btnReturn);
            allowPatientIdentification = false;
        }

        /// <summary>
        /// A grid with one row holds only the blank entry row, because a successful lookup always
        /// appends a new blank row. Two or more rows in either grid therefore mean that looked-up
        /// items are waiting, and HasChanges is set.
        /// </summary>
        void cancel1_PreAction(object sender, EventArgs e)
        {
            if (ugLoans.Rows.Count > 1 || ugExams.Rows.Count > 1)
            {
                this.HasChanges = true;                
            }
            else
            {
                HasChanges = false;
            }            
        }

        /// <summary>
        /// This window never matches a shell request, whatever the criteria or context.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria)
        {
            return false;
        }

        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            return false;
        }

        /// <summary>
        /// mClosing is set first, so the validation that ExitEditMode may trigger in ugLoans does
        /// not beep while the form closes.
        /// </summary>
        private void ContextAwareFolderReturn_FormClosing(object sender, FormClosingEventArgs e)
        {
            mClosing = true;
            ugLoans.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        #region ContextAwareForm
        private void ContextAwareFolderReturn_SELECTEDPrint(object sender, EventArgs e)
        {
            MessageBoxCS.Show("Not really printing - just logging an export event.");
            RISDataStore.getInstance().recordPHIExportEvent(TransactionType.Export_PHI_Print,
                CurrentContext.PatientPK, 0, CurrentContext.OrderID, CurrentContext.RequestedProcID,
                0, 0, 0, "Test Print Export PHI");
        }
        #endregion    

        /// <summary>
        /// Applies the user's default mode, and seeds a blank entry row in the chosen grid if it is
        /// empty. Layout is suspended so the visibility swaps repaint once.
        /// </summary>
        private void ContextAwareFolderReturn_Shown(object sender, EventArgs e)
        {
            this.SuspendLayout();
            if (UserPreferenceContainer.getInstance().FilmManagementDefaultToExamMode == true)
            {
                rbExams.Checked = true;
                ugExams.Enabled = true;
                ugExams.Visible = true;
                ugLoans.Enabled = false;
                ugLoans.Visible = false;
                comboBox1.Enabled = false;

                // ubAdd_Click reads rbExams.Checked, which was set just above, so the new row goes
                // into the exam grid.
                if (ugExams.Rows.Count < 1) ubAdd_Click(null, null);
                ugExams.Select();
            }
            else
            {
                rbFolders.Checked = true;
                ugExams.Enabled = false;
                ugExams.Visible = false;
                ugLoans.Enabled = true;
                ugLoans.Visible = true;
                comboBox1.Enabled = true;

                if (ugLoans.Rows.Count < 1) ubAdd_Click(null, null);
                // Return is enabled only when the first cell of the first row has text in either
                // grid. That cell is PATIENT_ID in the folder table and PACS SPS ID in the exam
                // table. A grid holding just the blank entry row gives an empty string, so the
                // button stays disabled.
                btnReturn.Enabled = (ugLoans.Rows.Count > 0 && ugLoans.Rows[0].Cells[0].Value.ToString().Length > 0)
                    ||(ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);                    
            }
            this.ResumeLayout();
            // Cleared last, so any message raised while the rows were seeded above stays silent.
            mClosing = false;
        }

        private void ContextAwareFolderReturn_Layout(object sender, LayoutEventArgs e)
        {
            
        }

        /// <summary>
        /// Binds the location combo to a filtered copy of the shared location table and sets the
        /// initial LocationRow.
        /// </summary>
        private void ContextAwareFolderReturn_Load(object sender, EventArgs e)
        {
            // Detached while the data source is set, because binding changes the selected index;
            // otherwise the handler would parse a half-bound value. It is attached again once the
            // members are set.
            comboBox1.SelectedIndexChanged -= comboBox1_SelectedIndexChanged;

            //Populate our locations
            PatientFolderLocation.PATIENT_FOLDER_LOCATIONDataTable tableLocations = (PatientFolderLocation.PATIENT_FOLDER_LOCATIONDataTable)mLocations.PATIENT_FOLDER_LOCATION.Copy();
            // The filter is set on the copy's own default view, so the shared lookup table's view
            // is left untouched.
            tableLocations.DefaultView.RowFilter = "ACTIVE = 'Y'";
            if (SystemConfiguration.getInstance().FilterPatientFolderLocations)
            {
                // This replaces the ACTIVE filter rather than adding to it. With the flag on,
                // permanent locations are listed whether they are active or not.
                tableLocations.DefaultView.RowFilter = "PERMANENT = 'Y'";
            }
            
            this.comboBox1.DataSource = tableLocations.DefaultView;
            this.comboBox1.DisplayMember = tableLocations.DESCRIPTIONColumn.ColumnName;
            this.comboBox1.ValueMember = tableLocations.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName;
            comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            
            //Set the currently selected location.
            LocationRow = comboBox1.SelectedValue != null
                ? mLocations.PATIENT_FOLDER_LOCATION.FindByPATIENT_FOLDER_LOCATION_KEY(Decimal.Parse(comboBox1.SelectedValue.ToString()))
                : mLocations.PATIENT_FOLDER_LOCATION[0];
        }

        /// <summary>
        /// Used to set the mClosing flag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextUnAwareFolderReturn_Deactivate(object sender, EventArgs e)
        {
            mClosing = true;
        }

        /// <summary>
        /// Use to set the mClosing flag.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContextUnAwareFolderReturn_Activated(object sender, EventArgs e)
        {
            mClosing = false;
        }
        #region BUTTON Add
        /// <summary>
        /// Shared by the Add button, the context menu, mode switches, Delete, Clear, Shown and Save
        /// to give the current grid an editable entry row. The last row is reused while its
        /// patient-name cell is empty, meaning no lookup has filled it yet, so repeated calls never
        /// stack blank rows. The entry cell is then put in edit mode with the caret at the start.
        /// </summary>
        private void ubAdd_Click(object sender, EventArgs e)
        {
            UltraGrid activeGrid = new UltraGrid();
            if (rbFolders.Checked) activeGrid = ugLoans;
            if (rbExams.Checked) activeGrid = ugExams;

            UltraGridRow newRow = null;
            if (activeGrid.Rows.Count > 0)
            {
                newRow = activeGrid.Rows[activeGrid.Rows.Count - 1];

                // Example: the last row reads "DOE, JANE" in the name column, so a new row is
                // added. If the name cell is empty, that same row is reselected instead.
                if (newRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                {
                    newRow = activeGrid.DisplayLayout.Bands[0].AddNew();
                }
            }
            else
            {
                newRow = activeGrid.DisplayLayout.Bands[0].AddNew();
            }

            activeGrid.Selected.Rows.Clear();
            activeGrid.Selected.Rows.Add(newRow);
            newRow.Activate();

            // The entry column differs by mode: patient ID for folders, PACS SPS ID for exams.
            if (rbFolders.Checked) newRow.Cells[msPatientIDColumnName].Activate();
            if (rbExams.Checked) newRow.Cells[msPacsSpsIDColumnName].Activate();            
            activeGrid.Select();
            activeGrid.PerformAction(UltraGridAction.EnterEditMode, false, false);
            // SelStart and SelLength of 0 place the caret at the start with nothing selected, so a
            // masked ID is typed from its first position.
            activeGrid.ActiveCell.SelStart = 0;
            activeGrid.ActiveCell.SelLength = 0;
        }
        #endregion
        #region BUTTON Delete
        /// <summary>
        /// Removes the active row of whichever grid is visible, then drops from mdsFolders.LOAN
        /// every loan whose key no longer appears in that grid. Finally it restores an entry row.
        /// </summary>
        private void ubDelete_Click(object sender, EventArgs e)
        {
            UltraGrid delete = null;
            if (this.ugLoans.Visible)
            {
                delete = ugLoans;
            }
            else
            {
                delete = ugExams;
            }
            if (delete != null)
            {
                // The active row is added to the selection, so DeleteSelectedRows always includes
                // it even when the user had selected nothing. The true argument asks the grid to
                // show its delete prompt.
                delete.Selected.Rows.Add(delete.ActiveRow);
                delete.DeleteSelectedRows(true);
                PatientFolderDetail.LOANRow rowLoan = mdsFolders.LOAN.NewLOANRow();
                
                //Loop through the data set, and find 
                for (int i = mdsFolders.LOAN.Rows.Count - 1; i >= 0; i--)
                {
                    rowLoan = mdsFolders.LOAN.Rows[i] as PatientFolderDetail.LOANRow;

                    bool found = false;
                    foreach (UltraGridRow gridRow in delete.Rows)
                    {
                        if (Convert.ToDecimal(gridRow.Cells[msLoanKeyColumnName].Value) == rowLoan.LOAN_KEY)
                        {
                            found = true;
                            break;
                        }
                    }
                    // A loan is removed only when no grid row carries its key. Rows still listed
                    // keep their loans.
                    if (!found) mdsFolders.LOAN.RemoveLOANRow(rowLoan);
                }
                ubAdd_Click(null, null);
            }
        }
        /// <summary>
        /// Clears the message, rebinds an empty table to the visible grid, and recomputes the
        /// Return button from what remains.
        /// </summary>
        private void ubClear_Click(object sender, EventArgs e)
        {
            SetErrorMessage("");
            ClearVisibleGrid();
            btnReturn.Enabled = (ugLoans.Rows.Count > 0 && ugLoans.Rows[0].Cells[0].Value.ToString().Length > 0)
                    || (ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);
            // PopulateLoans binds fresh empty tables to both grids, so items listed in the hidden
            // grid are cleared as well.
            PopulateLoans();
            ubAdd_Click(null, null);
        }
        /// <summary>
        /// The context menu items run the same code as the Add, Remove and Clear All buttons,
        /// passing null sender and args, which those handlers ignore.
        /// </summary>
        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ubAdd_Click(null, null);
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ubDelete_Click(null, null);
        }

        private void clearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ubClear_Click(null, null);
        }
        #endregion

        /// <summary>
        /// Folders mode shows ugLoans and enables the location combo, because only folder returns
        /// are moved to LocationRow in Save.
        /// </summary>
        private void rbFolders_Click(object sender, EventArgs e)
        {
            ugExams.Enabled = false;
            ugExams.Visible = false;
            ugLoans.Enabled = true;
            ugLoans.Visible = true;
            comboBox1.Enabled = true;

            if (ugLoans.Rows.Count < 1) ubAdd_Click(null, null);
        }

        /// <summary>
        /// Exams mode disables the location combo, since exam returns are not moved. Focus goes to
        /// the exam grid so typing can start at once.
        /// </summary>
        private void rbExams_Click(object sender, EventArgs e)
        {
            ugExams.Enabled = true;
            ugExams.Visible = true;
            ugLoans.Enabled = false;
            ugLoans.Visible = false;
            comboBox1.Enabled = false;

            if (ugExams.Rows.Count < 1) ubAdd_Click(null, null);
            ugExams.Select();
        }

        #region Loan grid events
        /// <summary>
        /// Initializes the grid's layout.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugLoans_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (mdsLoanStatus.LOANED_FILM_STATUS.Rows.Count < 1)
            {
                RISDataStore.getInstance().loadLookupTable(mdsLoanStatus);
            }

            Infragistics.Win.BindableValueList ddlLoanStatus = new Infragistics.Win.BindableValueList();
            //The View
            DataView viewLoanStatus = new DataView(mdsLoanStatus.LOANED_FILM_STATUS, "",
                mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            ddlLoanStatus.DataSource = viewLoanStatus;
            ddlLoanStatus.DisplayMember = mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName;
            ddlLoanStatus.BindingContext = this.BindingContext;
            e.Layout.Bands[0].Columns[msLoanStatusKeyColumnName].ValueList = ddlLoanStatus;
            e.Layout.Bands[0].Columns[msLoanStatusKeyColumnName].Style = ColumnStyle.DropDownList;

            //set the format on the person id column
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskInput = SystemConfiguration.getInstance().IDMaskFormat;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].PromptChar = SystemConfiguration.getInstance().MaskPromptChar;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskClipMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;            
        }

        /// <summary>
        /// this is used to make sure that each row is initialized in
        /// focus mode, so that we can instantly have the pan number field
        /// available to fill in.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugLoans_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            e.Row.Activate();
            UltraGridCell cell = e.Row.Cells[msPatientIDColumnName];
            grid.ActiveCell = cell; //Must set the active cell before setting it into edit mode.
            grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
            grid.ActiveCell.SelStart = 0;
            grid.ActiveCell.SelLength = 0;

            //we can't return before returning.
            this.HasChanges = (grid.Rows.Count > 1);
        }

        /// <summary>
        /// This is used to limit the entrance of certian characters within a numeric field.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugLoans_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            UltraGridCell cell = ((UltraGrid)sender).ActiveCell;

            if (cell != null)
            {
                if (cell.Column.DataType == typeof(Decimal) && !isKeyPressValidInDecimalCell(e))
                {
                    e.SuppressKeyPress = true;
                }

                if ((e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Tab) &&
                    !e.Alt && !e.Control && !e.Shift)
                    e.Handled = true;
            }
        }

        /// <summary>
        /// This is used to limit the entrance of certian characters within a numeric field.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool isKeyPressValidInDecimalCell(System.Windows.Forms.KeyEventArgs e)
        {
            if ((e.KeyValue >= 48 && e.KeyValue <= 57) || (e.KeyValue >= 96 && e.KeyValue <= 105))
            {
                if (e.Shift)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
                if ((e.KeyValue == 45) || (e.KeyValue == 8) || (e.KeyValue == 9) || (e.KeyValue == 20) || (e.KeyValue == 13) || (e.KeyValue == 46) || (e.KeyValue == 36) || (e.KeyValue == 35) || (e.KeyValue >= 37 && e.KeyValue <= 40) || (e.KeyValue == 27))
                {
                    return true;
                }
                else
                {
                    return false;
                }
        }

        /// <summary>
        /// This is used to capture authorization events upon enter and tab.
        /// We actually want to authorize, and add a new row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugLoans_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Tab) &&
                !e.Alt && !e.Control && !e.Shift)
            {
                UltraGrid grid = sender as UltraGrid;
                UltraGridRow cRow = grid.ActiveRow;
                if (grid.ActiveCell == null)
                {
                    // With no active cell, the first cell of the active row is used, so the column
                    // checks below always have a cell to test.
                    grid.ActiveCell = cRow.Cells[0];
                }

                UltraGridCell cCell = grid.ActiveCell;
                if (cRow != null)
                {
                    #region KeyDown Logic
                    bool bCreateNewRow = false;

                    // The displayed text is trimmed, upper-cased and stripped of the ID mask, so
                    // the lookup uses the raw ID.
                    string cltID = MaskTextHelper.RemoveMask(SystemConfiguration.getInstance().IDMaskFormat, cRow.Cells[msPatientIDColumnName].Text.Trim().ToUpper());

                    #region Filling in ID from C#'s Pan
                    if (!cltID.IsNullEmptyOrSpaces())
                    {
                        // IDs shorter than FilmBatchActionsPadPID are left-padded with zeros. For
                        // example, with a pad length of 8, "1234" becomes "00001234". The padded
                        // ID is written back with the mask applied so the user sees the full ID.
                        if (cltID.Length < SystemConfiguration.getInstance().FilmBatchActionsPadPID)
                        {
                            cltID = cltID.PadLeft(SystemConfiguration.getInstance().FilmBatchActionsPadPID, '0');
                            cRow.Cells[msPatientIDColumnName].Value = MaskTextHelper.ApplyMask(SystemConfiguration.getInstance().IDMaskFormat, cltID);
                        }
                    }
                    #endregion

                    //make sure we don't look at an empty PID
                    if (cltID.Length < 1)
                    {
                        SetErrorMessage("");
                        return;
                    }

                    // -1 is the issuer key sent to the lookup when issuers are not in use or the
                    // typed name matches no assigning authority.
                    decimal decPatientIssuerKey = -1;
                    string strPatientIssuer = string.Empty;
                    if (SystemConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch)
                    {                        
                        // The cell's display text is tried first, then its underlying value, so
                        // the issuer is found whether it was typed or set in code.
                        if (!string.IsNullOrEmpty(cRow.Cells[msPatientIssuerColumnName].Text))
                        {
                            strPatientIssuer = cRow.Cells[msPatientIssuerColumnName].Text;
                        }
                        else if (!string.IsNullOrEmpty(cRow.Cells[msPatientIssuerColumnName].Value.ToString()))
                        {
                            strPatientIssuer = cRow.Cells[msPatientIssuerColumnName].Value.ToString();
                        }
                        
                        //Auto populate issuer column, plugin user's default issuer value.                        
                        if (string.IsNullOrEmpty(strPatientIssuer) && cCell.Column.Key == msPatientIDColumnName)
                        {
                            if (grid.Rows.Count == 1)
                            {
                                //look up via user account.
                                PersonResource.RESOURCE_IDRow row = mPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(ActiveUser);
                                if (row != null)
                                {
                                    if (!row.IsASSIGNING_AUTHORITYNull())
                                    {
                                        decimal defaultAssigningAuthorityKey = 0;
                                        // The default is kept as text on the resource row, so it
                                        // is parsed first. A value that does not parse leaves the
                                        // issuer empty.
                                        if (decimal.TryParse(row.ASSIGNING_AUTHORITY, out defaultAssigningAuthorityKey))
                                        {
                                            cRow.Cells[msPatientIssuerColumnName].Value = mAssigningAuthority.ASSIGNING_AUTHORITY.FindByASSIGNING_AUTHORITY_KEY(defaultAssigningAuthorityKey).DISPLAY_NAME;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                cRow.Cells[msPatientIssuerColumnName].Value = grid.Rows[0].Cells[msPatientIssuerColumnName].Value;
                            }

                            e.Handled = true;
                            cRow.Cells[msPatientIssuerColumnName].Activate();
                            grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
                            return;
                        }
                        else if (string.IsNullOrEmpty(strPatientIssuer) && cCell.Column.Key == msPatientIssuerColumnName)
                        {
                            e.Handled = true;
                            return;
                        }

                        // Maps the issuer display name to its key. Single quotes are doubled for
                        // the filter literal, so "O'Hara" is matched as 'O''Hara'. No match leaves
                        // the key at -1.
                        var assigningAuthFilteredRows = mAssigningAuthority.ASSIGNING_AUTHORITY.Select(mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn + " = '" + strPatientIssuer.Replace("'", "''") + "'") as AssigningAuthority.ASSIGNING_AUTHORITYRow[];
                        if (assigningAuthFilteredRows.Length > 0)
                        {
                            decPatientIssuerKey = assigningAuthFilteredRows[0].ASSIGNING_AUTHORITY_KEY;
                        }
                    }

                    decimal decPersonKey = GetPatientPersonKey(cltID, decPatientIssuerKey);
                    
                    // A person key below 1 means the ID, or the ID and issuer pair, matched no
                    // patient. The message shows the masked ID, plus the issuer when issuers are
                    // in use.
                    if (decPersonKey < 1) //ID is bad, tell user.
                    {
                        if (SystemConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch)
                        {
                            string message = GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} Issuer: {1} found.");
                            SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Velneto.LandeTor.Configuration.SystemConfiguration.getInstance().IDMaskFormat, cltID), strPatientIssuer));
                        }
                        else
                        {
                            string message = GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} found.");
                            SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Velneto.LandeTor.Configuration.SystemConfiguration.getInstance().IDMaskFormat, cltID)));
                        }
                        
                        return;
                    }
                    else                        
                    {
                        PatientFolderDetail dsLoansBuffer = null;
                        // Writes the unmasked, padded ID back into the cell. The column mask
                        // formats it for display.
                        cRow.Cells[msPatientIDColumnName].Value = cltID;

                        // GetPatientLoans returns the patient's folders with LOAN cut down to the
                        // loans still out.
                        dsLoansBuffer = GetPatientLoans(decPersonKey);
                        
                        //If we're at the patient id cell level, then we're looking at loans
                        if (cCell.Column.Key == msPatientIDColumnName || cCell.Column.Key == msPatientIssuerColumnName)
                        {
                            //If the Data set has no records return
                            if ((dsLoansBuffer != null && dsLoansBuffer.LOAN.Rows.Count < 1))
                            {
                                string message = GUIIntercept.ApplyTranslation("There are no loan records for Patient ID: {0}");
                                SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, cltID)));
                                return;
                            }                            
                            else if ((dsLoansBuffer != null && dsLoansBuffer.LOAN.Count == 1 &&
                                dsLoansBuffer.LOAN[0].IsPPS_KEYNull()))
                            {
                                SetErrorMessage("");
                                decimal loanKey = dsLoansBuffer.LOAN[0].LOAN_KEY;
                                decimal fKey = dsLoansBuffer.LOAN[0].PATIENT_FOLDER_KEY;
                                
                                //Scope check
                                var checkRow = dsLoansBuffer.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(fKey);
                                // The folder number is read only for the duplicate message below.
                                decimal fNum = checkRow.FOLDER_NUMBER;

                                //verify folder is not on loan
                                foreach (UltraGridRow gRow in grid.Rows)
                                {
                                    if (gRow.Cells[msLoanKeyColumnName].Value.ToString() == loanKey.ToString())
                                    {
                                        string message = GUIIntercept.ApplyTranslation("Folder Number: {0} for Patient ID: {1} is already on the list to Return.");
                                        SetErrorMessage(string.Format(message, fNum.ToString(), MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, cltID)));
                                        return;
                                    }
                                }
                                // #93262
                                // check if the folder has been requested as a future loan
                                if (checkRow.FUTURE_LOAN.Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                                {                                    
                                    MessageBoxCS.Show("This folder has been requested for future loan", "Film and Folder Management", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Warning);
                                }
                                bCreateNewRow = InsertLoanRows(cRow, dsLoansBuffer);
                            }
                            else
                            {                                
                                if (rbFolders.Checked)
                                {
                                    e.Handled = true;
                                    SetErrorMessage("");
                                    // CreatePatientFolderTypesList gives the folder cell a list of
                                    // this patient's folder types when types are in use, and makes
                                    // the folder column editable again. AfterRowActivate had
                                    // disabled it.
                                    CreatePatientFolderTypesList(grid, cRow.Cells[mFolderId], dsLoansBuffer);
                                    cRow.Cells[mFolderId].Activate();
                                    grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
                                    // Dropdown-list cells have no caret, so caret placement is
                                    // done only for text cells.
                                    if (grid.ActiveCell.Column.Style != ColumnStyle.DropDownList)
                                    {
                                        grid.ActiveCell.SelStart = 0;
                                        grid.ActiveCell.SelLength = 0;
                                    }
                                }
                            }
                        }
                        else if (cCell.Column.Key == mFolderId) //Folder Number / Patient Folder Type
                        {
                            string filterValue;
                            string filterColumn;
                            string filterValueInfo;
                            
                            if (mFolderId == msFolderTypeColumnName)
                            {
                                // With folder types, an empty type stops quietly. Otherwise the
                                // description is resolved to a type key, with quotes doubled, and
                                // must match exactly one of the patient's folders.
                                if(cRow.Cells[mFolderId].Text.IsNullEmptyOrSpaces())
                                {
                                    SetErrorMessage("");
                                    return;
                                }                            

                                DataRow[] search = mLocations.PATIENT_FOLDER_TYPE.Select(
                                    mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName + "='" 
                                    + cRow.Cells[mFolderId].Text.Trim().Replace("'", "''") + "'");
                                if (search.Length < 1)
                                {
                                    string message = GUIIntercept.ApplyTranslation("Folder Type: {0} is not a valid folder type.");
                                    SetErrorMessage(string.Format(message, cCell.Text.Trim()));
                                    return;
                                }
                                filterValue = search[0][mLocations.PATIENT_FOLDER_TYPE.PATIENT_FOLDER_TYPE_KEYColumn].ToString();
                                filterColumn = Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName;
                                filterValueInfo = cCell.Text.Trim();

                                // More than one of the patient's folders has this type, so the
                                // type cannot identify a folder and the lookup stops.
                                DataRow[] test = dsLoansBuffer.PATIENT_FOLDER.Select(dsLoansBuffer.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn + "=" + filterValue);
                                if (test.Length > 1)
                                {
                                    string message = GUIIntercept.ApplyTranslation("Folder Type: {0} is not unique for this patient.");
                                    SetErrorMessage(string.Format(message, cCell.Text.Trim()));
                                    return;
                                }
                            }
                            else
                            {
                                //make sure we don't look at an empty Folder Number
                                string cltInt = cRow.Cells[msFolderNumberColumnName].Text.ToString();
                                if (cltInt.Length < 1)
                                {
                                    SetErrorMessage("");
                                    return;
                                }

                                decimal decOut;
                                if (decimal.TryParse(cltInt, out decOut))
                                {
                                    if (decOut < 1)
                                    {
                                        string message = GUIIntercept.ApplyTranslation("Folder Number: {0} is not a valid folder number.");
                                        SetErrorMessage(string.Format(message, decOut.ToString()));
                                        return;
                                    }
                                }
                                else
                                {
                                    string message = GUIIntercept.ApplyTranslation("Folder Number: {0} is not a valid folder number.");
                                    SetErrorMessage(string.Format(message, cltInt));
                                    return;
                                }

                                filterValue = decOut.ToString();
                                filterColumn = msFolderNumberColumnName;
                                filterValueInfo = decOut.ToString();
                            }

                            // FilterToFolder reduces dsLoansBuffer in place to the named folder
                            // and its folder-level loans. It returns true only when at least one
                            // such loan remains.
                            SetErrorMessage("");
                            bCreateNewRow = FilterToFolder(dsLoansBuffer, filterValue, filterColumn, filterValueInfo);

                            if (bCreateNewRow)
                            {
                                // After filtering, PATIENT_FOLDER holds only the matched folder.
                                // Its number is stored on the row, so a folder picked by type also
                                // shows its number.
                                cRow.Cells[msFolderNumberColumnName].Value = dsLoansBuffer.PATIENT_FOLDER[0].FOLDER_NUMBER;
                                // #93262
                                // check if the folder has been requested as a future loan
                                if (dsLoansBuffer.PATIENT_FOLDER[0].FUTURE_LOAN.Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                                {                                    
                                    MessageBoxCS.Show("This folder has been requested for future loan", "Film and Folder Management", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Warning);
                                }
                                bCreateNewRow = InsertLoanRows(cRow, dsLoansBuffer);
                            }
                        }
                    }

                    // AddNew triggers ugLoans_InitializeRow, which moves the cursor into the new
                    // blank row for the next entry.
                    if (bCreateNewRow) grid.DisplayLayout.Bands[0].AddNew();
                    #endregion
                }
            }
        }

        /// <summary>
        /// When folders are named by type, builds a dropdown of the type descriptions of every
        /// folder that has a loan in pfd. The list is set on the given cell only, so other rows
        /// keep their own lists. In either mode, the folder column is then made editable.
        /// </summary>
        private void CreatePatientFolderTypesList(UltraGrid ug, UltraGridCell cell, PatientFolderDetail pfd)
        {
            #region Populate Folder Type Column.
            if (mFolderId == msFolderTypeColumnName)
            {
                DataTable dtPFType = new DataTable();
                dtPFType.Columns.Add("DESCRIPTION");

                // One entry is added per loan, so a folder with two loans out lists its type
                // twice.
                foreach (PatientFolderDetail.LOANRow row in pfd.LOAN)
                {
                    var foundRows = pfd.PATIENT_FOLDER.Select(pfd.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn + " = " + row.PATIENT_FOLDER_KEY)
                        as PatientFolderDetail.PATIENT_FOLDERRow[];
                    if (foundRows.Length > 0)
                    {
                        var locationRow = mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(foundRows[0].FOLDER_TYPE_KEY);
                        if (locationRow != null)
                        {
                            DataRow dRow = dtPFType.NewRow();
                            dRow["DESCRIPTION"] = locationRow.DESCRIPTION;
                            dtPFType.Rows.Add(dRow);
                        }
                    }                    
                }

                Infragistics.Win.BindableValueList ddlFolderType = new Infragistics.Win.BindableValueList();
                //The View
                DataView viewFolderTypes = new DataView(dtPFType, "",
                    mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
                ddlFolderType.DataSource = viewFolderTypes;
                ddlFolderType.DisplayMember = mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName;
                ddlFolderType.BindingContext = this.BindingContext;
                cell.ValueList = ddlFolderType;
                // DropDownValidate allows typing but checks the text against the list, so only
                // this patient's types are accepted.
                cell.Style = ColumnStyle.DropDownValidate;
            }
            #endregion

            foreach (UltraGridColumn gridColumn in ug.DisplayLayout.Bands[0].Columns)
            {
                if (gridColumn.Key == mFolderId)
                {
                    gridColumn.CellActivation = Activation.AllowEdit;
                }
            }
        }

        /// <summary>
        /// Leaving the grid ends edit mode, so the text being typed is committed to the cell.
        /// </summary>
        private void ugLoans_Leave(object sender, EventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            grid.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        /// <summary>
        /// A row whose patient-name cell is filled came from a lookup and is made fully read-only.
        /// For an unfilled row, only the entry columns named below stay editable, and the cursor
        /// goes to the patient ID cell. These are column settings, so they apply to every row until
        /// the next activation.
        /// </summary>
        private void ugLoans_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;
            if (ug.ActiveRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
            {
                foreach (UltraGridColumn gridColumn in ug.DisplayLayout.Bands[0].Columns)
                {
                    gridColumn.CellActivation = Activation.Disabled;
                }
            }
            
            else
            {
                foreach (UltraGridColumn gridColumn in ug.DisplayLayout.Bands[0].Columns)
                {
                    if (gridColumn.Key == msPatientIDColumnName || gridColumn.Key == msPacsSpsIDColumnName || gridColumn.Key == msPatientIssuerColumnName)
                    {
                        gridColumn.CellActivation = Activation.AllowEdit;
                    }
                    else
                    {
                        gridColumn.CellActivation = Activation.Disabled;
                    }
                }
                ug.ActiveRow.Cells[msPatientIDColumnName].Activate();
            }
        }

        /// <summary>
        /// Handles data errors raised when a cell value cannot be committed. For the patient ID
        /// cell, the mask is cleared so the rejected text can be stored as it was typed, and then
        /// the mask is restored. For other cells, a generic message is shown only if no message is
        /// showing, so a more specific one is not overwritten. Cancelling stops the grid's own
        /// error handling.
        /// </summary>
        private void ugLoans_Error(object sender, ErrorEventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;
            if (e.DataErrorInfo != null)
            {
                if (e.DataErrorInfo.Cell.Column.Key == msPatientIDColumnName)
                {
                    e.DataErrorInfo.Cell.Column.MaskInput = "";
                    e.DataErrorInfo.Cell.Value = e.DataErrorInfo.InvalidValue;
                    e.DataErrorInfo.Cell.Column.MaskInput = Velneto.LandeTor.Configuration.SystemConfiguration.getInstance().IDMaskFormat;
                    e.Cancel = true;
                }
                else
                {
                    if (lblMessages.Text.Length < 1)
                    {
                        string message = GUIIntercept.ApplyTranslation("{0} is not a valid value.");
                        SetErrorMessage(string.Format(message, e.DataErrorInfo.Cell.Column.Header.Caption));
                    }
                    ug.ActiveCell.SelectAll();
                    e.Cancel = true;
                }
            }
        }

        #endregion
        #region Exam grid events
        /// <summary>
        /// The exam grid counterpart of ugLoans_AfterRowActivate: filled rows are read-only, and an
        /// unfilled row allows only the PACS SPS ID.
        /// </summary>
        private void ugExams_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;
            if (ug.ActiveRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
            {
                foreach (UltraGridColumn gridColumn in ug.DisplayLayout.Bands[0].Columns)
                {                    
                    gridColumn.CellActivation = Activation.Disabled;                    
                }
            }
            
            else
            {
                foreach (UltraGridColumn gridColumn in ug.DisplayLayout.Bands[0].Columns)
                {
                    if (gridColumn.Key == msPacsSpsIDColumnName)
                    {
                        gridColumn.CellActivation = Activation.AllowEdit;
                    }
                    else
                    {
                        gridColumn.CellActivation = Activation.Disabled;
                    }
                }
                ug.ActiveRow.Cells[msPacsSpsIDColumnName].Activate();
            }
        }

        /// <summary>
        /// Initializes the grid's layout.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugExams_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (mdsLoanStatus.LOANED_FILM_STATUS.Rows.Count < 1)
            {
                RISDataStore.getInstance().loadLookupTable(mdsLoanStatus);
            }

            Infragistics.Win.BindableValueList ddlLoanStatus = new Infragistics.Win.BindableValueList();
            //The View
            DataView viewLoanStatus = new DataView(mdsLoanStatus.LOANED_FILM_STATUS, "",
                mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            ddlLoanStatus.DataSource = viewLoanStatus;
            ddlLoanStatus.DisplayMember = mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName;
            ddlLoanStatus.BindingContext = this.BindingContext;
            e.Layout.Bands[0].Columns[msLoanStatusKeyColumnName].ValueList = ddlLoanStatus;
            e.Layout.Bands[0].Columns[msLoanStatusKeyColumnName].Style = ColumnStyle.DropDownList;
        }

        /// <summary>
        /// this is used to make sure that each row is initialized in
        /// focus mode, so that we can instantly have the pan number field
        /// available to fill in.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugExams_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            e.Row.Activate();
            UltraGridCell cell = e.Row.Cells[msPacsSpsIDColumnName];
            grid.ActiveCell = cell; //Must set the active cell before setting it into edit mode.
            grid.PerformAction(UltraGridAction.EnterEditMode, false, false);
            grid.ActiveCell.SelStart = 0;
            grid.ActiveCell.SelLength = 0;

            //we can't return before returning.
            this.HasChanges = (grid.Rows.Count > 1);
        }

        /// <summary>
        /// This is used to make sure that we don't pan from the id.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugExams_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ((e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Tab) &&
                !e.Alt && !e.Control && !e.Shift)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// This is used to capture authorization events upon enter and tab.
        /// We actually want to authorize, and add a new row.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ugExams_KeyUp(object sender, KeyEventArgs e)
        {
            if ((e.KeyCode == System.Windows.Forms.Keys.Enter || e.KeyCode == System.Windows.Forms.Keys.Tab) &&
                !e.Alt && !e.Control && !e.Shift)
            {
                // The message is cleared up front, so each key press reports only its own problem.
                SetErrorMessage("");
                UltraGrid grid = sender as UltraGrid;
                UltraGridRow cRow = grid.ActiveRow;
                if (grid.ActiveCell == null)
                {
                    grid.ActiveCell = cRow.Cells[0];
                }

                UltraGridCell cCell = grid.ActiveCell;
                if (cRow != null)
                {
                    #region KeyDown Logic
                    bool bInsert = false;

                    #region Filling in PACS/SPS ID
                    if (cCell.Column.Key == msPacsSpsIDColumnName)
                    {
                        // An empty PACS SPS ID stops quietly. Otherwise the trimmed, upper-cased
                        // text is used for the lookup.
                        string cltInt = cCell.Text.Trim().ToUpper();                        
                        if (cltInt.Length < 1)
                        {
                            return;
                        }

                        cCell.Value = cltInt;
                        PatientFolderDetail dsExamsBuffer = new PatientFolderDetail();
                        try
                        {                            
                            // The data store signals an exam that belongs to no folder by an
                            // exception whose message contains
                            // PACSSPSDoesNotBelongToAPatientFolder. Any other exception leaves the
                            // empty buffer created above, so the PERSON check below reports the
                            // exam as not found.
                            dsExamsBuffer = RISDataStore.getInstance().getPatientFolderByPACSSPSID(cltInt).patientFolderDetail;
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message.Contains("PACSSPSDoesNotBelongToAPatientFolder"))
                            {
                                string message = GUIIntercept.ApplyTranslation("{0} {1} was not found.");
                                SetErrorMessage(string.Format(message, GUIIntercept.ApplyTranslation("PACS_SPS_ID"), cltInt));
                                return;
                            }
                        }
                        if (dsExamsBuffer.PERSON.Rows.Count < 1)
                        {
                            string message = GUIIntercept.ApplyTranslation("{0} {1} was not found.");
                            SetErrorMessage(string.Format(message, GUIIntercept.ApplyTranslation("PACS_SPS_ID"), cltInt));
                            return;
                        }
                        if (dsExamsBuffer.PATIENT_FOLDER.Rows.Count < 1)
                        {
                            string message = GUIIntercept.ApplyTranslation("{0}: {1} does not belong to a folder.");
                            SetErrorMessage(string.Format(message, GUIIntercept.ApplyTranslation("PACS_SPS_ID"), cltInt));
                            return;
                        }
                        // Folder number 0 marks a digital study, and such a study cannot be on
                        // loan.
                        if (dsExamsBuffer.PATIENT_FOLDER[0].FOLDER_NUMBER == 0)
                        {
                            string message = GUIIntercept.ApplyTranslation("{0}: {1} is a Digital study, and is not available to loan out.");
                            SetErrorMessage(string.Format(message, GUIIntercept.ApplyTranslation("PACS_SPS_ID"), cltInt));
                            return;
                        }

                        #region Removed ability to return a folder in Exam Mode
                        // Folder-level loans (no PPS key) are removed from the buffer, so only
                        // exam-level loans can be listed here. The flag is raised when any of them
                        // carries the configured returned status, and it only adds an extra
                        // sentence to the not-loaned message.
                        PatientFolderDetail.LOANRow[] check = (PatientFolderDetail.LOANRow[])dsExamsBuffer.LOAN.Select(msPPSKeyColumnName + " is null");
                        bool bIsFolderActive = false;                        
                        foreach (var row in check)
                        {                            
                            if (((DataRow)row)[msLoanStatusKeyColumnName].ToString() == SystemConfiguration.getInstance().FilmLoanReturned.ToString())
                            {
                                bIsFolderActive = true;
                            }
                            dsExamsBuffer.LOAN.RemoveLOANRow(row);
                        }
                        #endregion

                        // Combines the still-out filter with a PPS key check, so only exam-level
                        // loans that have not been returned count.
                        PatientFolderDetail.LOANRow[] filteredloans = (PatientFolderDetail.LOANRow[])dsExamsBuffer.LOAN.Select(msLoanedFilter + " and " + msPPSKeyColumnName + " is not null");
                        if (filteredloans.Length < 1)
                        {
                            string message = string.Empty;
                            if (!bIsFolderActive)
                            {
                                message = GUIIntercept.ApplyTranslation("{0}: {1} is not currently loaned out.");
                            }
                            else
                            {
                                message = GUIIntercept.ApplyTranslation("{0}: {1} is not currently loaned out.") + "  " + GUIIntercept.ApplyTranslation("The parent folder is loaned.");
                            }
                            SetErrorMessage(string.Format(message, GUIIntercept.ApplyTranslation("PACS_SPS_ID"), cltInt));
                            return;
                        }

                        //Scope check
                        bInsert = true;
                        // The typed ID is compared as text with every other row. A match reverts
                        // the cell with CancelUpdate and stops the insert.
                        string cltSPSID = grid.Rows[grid.ActiveRow.Index].Cells[msPacsSpsIDColumnName].Text;
                        foreach (UltraGridRow gridRow in grid.Rows)
                        {
                            if (gridRow.Index != grid.ActiveRow.Index && !String.IsNullOrEmpty(cltSPSID) && gridRow.Cells[msPacsSpsIDColumnName].Text.Equals(cltSPSID))
                            {
                                string message = GUIIntercept.ApplyTranslation("Accession number {0} already exists in the list.");
                                SetErrorMessage(string.Format(message, cltSPSID));
                                grid.Rows[grid.ActiveRow.Index].Cells[msPacsSpsIDColumnName].CancelUpdate();

                                bInsert = false;
                                break;
                            }                            
                        }
                        if (bInsert)
                        {
                            // InsertExamRows can still refuse the row, for example when the same
                            // person and PPS key are already listed. A blank row is appended only
                            // when both checks pass.
                            bInsert = InsertExamRows(cRow, dsExamsBuffer);
                        }

                        if (bInsert)
                        {
                            grid.DisplayLayout.Bands[0].AddNew();
                        }
                    }
                    #endregion

                    #endregion
                }
            }
        }

        /// <summary>
        /// A click on an exam row clears row selection when a cell is active. If the PACS SPS ID
        /// cell is being edited with nothing selected, its text is selected so the next keystrokes
        /// replace it. A NotSupportedException from these editor calls is ignored.
        /// </summary>
        private void ugExams_Click(object sender, EventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            try
            {
                if (grid.ActiveRow != null)
                {
                    if (grid.ActiveCell != null)
                        grid.Selected.Rows.Clear();

                    if (grid.ActiveRow.Cells[Datastore.DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].IsInEditMode)
                    {
                        if (grid.ActiveRow.Cells[Datastore.DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].IsActiveCell)
                        {
                            if (grid.ActiveRow.Cells[Datastore.DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].SelText.Trim().Length == 0)
                            {
                                grid.ActiveRow.Cells[Datastore.DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].SelectAll();
                            }
                        }
                    }
                }
            }
            catch (NotSupportedException) { }
        }
        /// <summary>
        /// Same click behaviour as ugExams_Click, applied to the patient ID cell of the folder
        /// grid.
        /// </summary>
        private void ugLoans_Click(object sender, EventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            try
            {
                if (grid.ActiveRow != null)
                {
                    if (ugLoans.ActiveCell != null)
                        ugLoans.Selected.Rows.Clear();

                    if (grid.ActiveRow.Cells[msPatientIDColumnName].IsInEditMode)
                    {
                        if (grid.ActiveRow.Cells[msPatientIDColumnName].IsActiveCell)
                        {
                            if (grid.ActiveRow.Cells[msPatientIDColumnName].SelText.Trim().Length == 0)
                            {
                                grid.ActiveRow.Cells[msPatientIDColumnName].SelectAll();
                            }
                        }
                    }
                }
            }
            catch (NotSupportedException) { }
        }
        
        /// <summary>
        /// Commits the exam cell being edited when focus leaves the grid.
        /// </summary>
        private void ugExams_Leave(object sender, EventArgs e)
        {
            UltraGrid grid = sender as UltraGrid;
            grid.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        /// <summary>
        /// Shows a generic invalid-value message only when no message is already showing, selects
        /// the cell text for retyping, and cancels the grid's own error handling.
        /// </summary>
        private void ugExams_Error(object sender, ErrorEventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;
            if (e.DataErrorInfo != null)
            {
                if (lblMessages.Text.Length < 1)
                {
                    string message = GUIIntercept.ApplyTranslation("{0} is not a valid value.");
                    SetErrorMessage(string.Format(message, e.DataErrorInfo.Cell.Column.Header.Caption));
                }                
                ug.ActiveCell.SelectAll();
                e.Cancel = true;
            }
        }
        #endregion

        #region DATA HANDLING

        #region FilterToFolder
        /// <summary>
        /// Cuts adsLoans down, in place, to one folder matched on aFilterColumn and its
        /// folder-level loans, along with that folder's exams, archived films and site protocol
        /// rows. PERSON is left as it was, so InsertLoanRows can still read the patient's name. It
        /// returns false, with a message, when no folder matches or the folder has no folder-level
        /// loan out.
        /// </summary>
        private bool FilterToFolder(PatientFolderDetail adsLoans, string aFilterValue, string aFilterColumn, string aFilterValueInfo)
        {
            decimal decPFKey = 0;
            PatientFolderDetail.PATIENT_FOLDERDataTable dtFolders = new PatientFolderDetail.PATIENT_FOLDERDataTable();
            PatientFolderDetail.PPSDataTable dtExams = new PatientFolderDetail.PPSDataTable();
            PatientFolderDetail.LOANDataTable dtLoans = new PatientFolderDetail.LOANDataTable();
            PatientFolderDetail.ARCHIVED_FILMDataTable dtArchive = new PatientFolderDetail.ARCHIVED_FILMDataTable();

            // The value is always quoted as a literal. For a folder number of 12, the filter reads
            // "<folder number column> = '12'".
            PatientFolderDetail.PATIENT_FOLDERRow[] rowFoundFolders = (PatientFolderDetail.PATIENT_FOLDERRow[])adsLoans.PATIENT_FOLDER.Select(aFilterColumn + " = '" + aFilterValue + "'");
            if (rowFoundFolders.Length < 1)
            {
                string message = GUIIntercept.ApplyTranslation("Folder Number: {0} for Patient ID: {1} does not exist.");
                SetErrorMessage(string.Format(message, aFilterValueInfo, ugLoans.ActiveRow.Cells[msPatientIDColumnName].Value));
                return false;
            }

            // Only the first matching folder's key is used for the loan and exam filters below.
            decPFKey = rowFoundFolders[0].PATIENT_FOLDER_KEY;
            foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in rowFoundFolders)
                dtFolders.ImportRow(dr);

            //check to make sure that the folder doesn't have exams
            int totalLoans = adsLoans.LOAN.Select(msPatientFolderKeyColumnName + " = " + decPFKey.ToString()).Length;
            PatientFolderDetail.LOANRow[] rowFoundLoans = (PatientFolderDetail.LOANRow[])adsLoans.LOAN.Select(
                msPatientFolderKeyColumnName + " = " + decPFKey + " and " + msPPSKeyColumnName + " is null");

            bool hasIndivLoans = !(totalLoans == rowFoundLoans.Length);

            if (rowFoundLoans.Length < 1)
            {
                string message = GUIIntercept.ApplyTranslation("There are no loans for Patient ID: {0} and Folder Number: {1}");
                if (hasIndivLoans)
                {
                    message += "  " + GUIIntercept.ApplyTranslation("Individual returnable exams exist.");
                }
                SetErrorMessage(string.Format(message, ugLoans.ActiveRow.Cells[msPatientIDColumnName].Value, aFilterValueInfo));
                return false;
            }

            #region stage objects into our data set for return to the web service call.
            // Matches are copied into standalone tables first, because clearing the data set's
            // tables would otherwise lose them.
            foreach (PatientFolderDetail.LOANRow dr in rowFoundLoans)
                dtLoans.ImportRow(dr);
            PatientFolderDetail.PPSRow[] rowFoundPPS = (PatientFolderDetail.PPSRow[])adsLoans.PPS.Select(msPatientFolderKeyColumnName + " = " + decPFKey.ToString());
            foreach (PatientFolderDetail.PPSRow dr in rowFoundPPS)
                dtExams.ImportRow(dr);
            PatientFolderDetail.ARCHIVED_FILMRow[] rowFoundArchive = (PatientFolderDetail.ARCHIVED_FILMRow[])adsLoans.ARCHIVED_FILM.Select(msPatientFolderKeyColumnName + " = " + decPFKey.ToString());
            foreach (PatientFolderDetail.ARCHIVED_FILMRow dr in rowFoundArchive)
                dtArchive.ImportRow(dr);

            // Constraints are switched off while the related tables are cleared and refilled one
            // by one, so relations are not checked while a table is half-filled. Switching them
            // back on re-checks the final set.
            adsLoans.EnforceConstraints = false;            
            adsLoans.PATIENT_FOLDER.Clear();
            adsLoans.PPS.Clear();
            adsLoans.LOAN.Clear();
            adsLoans.ARCHIVED_FILM.Clear();            
            adsLoans.PATIENT_FOLDER.Merge(dtFolders);
            adsLoans.PPS.Merge(dtExams);
            adsLoans.LOAN.Merge(dtLoans);
            adsLoans.ARCHIVED_FILM.Merge(dtArchive);
            // Any table whose name starts with SITE_PROT and that has a folder-key column is
            // trimmed to this folder's rows in the same way.
            foreach (DataTable dt in adsLoans.Tables)
            {
                if (dt.TableName.StartsWith("SITE_PROT") && dt.Columns.Contains(Datastore.DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName))
                {
                    DataRow[] rowFound = dt.Select(Datastore.DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + decPFKey.ToString());
                    dt.Clear();
                    foreach (DataRow rowNew in rowFound)
                        dt.ImportRow(rowNew);
                }
            }
            adsLoans.EnforceConstraints = true;
            #endregion

            #region post merge sanity check
            // Checks that the merge kept at least one loan before the caller lists the folder.
            if (!(adsLoans.LOAN.Rows.Count > 0))
            {
                string message = GUIIntercept.ApplyTranslation("There are no loans for Patient ID: {0} and Folder Number: {1}");
                SetErrorMessage(string.Format(message, ugLoans.ActiveRow.Cells[msPatientIDColumnName].Value, aFilterValueInfo));
                return false;
            }
            return true;
            #endregion
        }
        #endregion

        #region FilterToExam
        private bool FilterToExam(PatientFolderDetail adsLoans, string asStudyID)
        {
            decimal decPFKey = 0;
            decimal decPPSKey = 0;
            PatientFolderDetail.PPSRow[] rowFoundPPS = (PatientFolderDetail.PPSRow[])adsLoans.PPS.Select(msPacsSpsIDColumnName + " = " + asStudyID);
            if (rowFoundPPS.Length != 0) decPPSKey = rowFoundPPS[0].PPS_KEY;

            PatientFolderDetail.PATIENT_FOLDERDataTable dtFolders = new PatientFolderDetail.PATIENT_FOLDERDataTable();
            PatientFolderDetail.PPSDataTable dtExams = new PatientFolderDetail.PPSDataTable();
            PatientFolderDetail.LOANDataTable dtLoans = new PatientFolderDetail.LOANDataTable();

            PatientFolderDetail.PPSRow[] rowFoundPPS2 = (PatientFolderDetail.PPSRow[])adsLoans.PPS.Select(msPPSKeyColumnName + " = " + decPPSKey.ToString());
            if (rowFoundPPS2.Length < 1)
            {
                string message = GUIIntercept.ApplyTranslation("Exam ID: {0} for Patient ID: {1} does not exist.");
                SetErrorMessage(string.Format(message, decPPSKey.ToString(), MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, ugLoans.ActiveRow.Cells[msPatientIDColumnName].Value.ToString())));
                return false;
            }

            //check to make sure that the folder has a loan status for the pps.
            PatientFolderDetail.LOANRow[] rowFoundLoans = (PatientFolderDetail.LOANRow[])adsLoans.LOAN.Select(msPPSKeyColumnName + " = " + decPPSKey.ToString());
            if (rowFoundLoans.Length < 1)
            {
                string message = GUIIntercept.ApplyTranslation("There is no current Exam loan for Patient ID: {0} and Exam Number: {1}");
                SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, ugLoans.ActiveRow.Cells[msPatientIDColumnName].Value.ToString()), decPPSKey.ToString()));
                return false;
            }

            decPFKey = rowFoundPPS2[0].PATIENT_FOLDER_KEY;
            foreach (PatientFolderDetail.PPSRow dr in rowFoundPPS2)
                dtExams.ImportRow(dr);
            PatientFolderDetail.PATIENT_FOLDERRow[] rowFoundFolders = (PatientFolderDetail.PATIENT_FOLDERRow[])adsLoans.PATIENT_FOLDER.Select(msPatientFolderKeyColumnName + " = " + decPFKey.ToString());
            foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in rowFoundFolders)
                dtFolders.ImportRow(dr);
            PatientFolderDetail.LOANRow[] rowFoundLoansPatientFolder = (PatientFolderDetail.LOANRow[])adsLoans.LOAN.Select(msPatientFolderKeyColumnName + " = " + decPFKey + " AND " + msPPSKeyColumnName + " = " + decPPSKey);
            foreach (PatientFolderDetail.LOANRow dr in rowFoundLoansPatientFolder)
                dtLoans.ImportRow(dr);

            adsLoans.EnforceConstraints = false;
            adsLoans.PATIENT_FOLDER.Clear();
            adsLoans.PPS.Clear();
            adsLoans.LOAN.Clear();
            adsLoans.PATIENT_FOLDER.Merge(dtFolders);
            adsLoans.PPS.Merge(dtExams);
            adsLoans.LOAN.Merge(dtLoans);
            adsLoans.EnforceConstraints = true;

            if (!(adsLoans.LOAN.Rows.Count > 0))
            {
                string message = GUIIntercept.ApplyTranslation("There are no loans for Patient ID: {0} and {1}: {2}");
                SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, ugLoans.ActiveRow.Cells[msPatientIDColumnName].Value.ToString()), GUIIntercept.ApplyTranslation("PERFORMED_PROCEDURE_STEP_ID"), asStudyID));
                return false;
            }
            return true;
        }
        #endregion

        #region GetPatientLoans
        /// <summary>
        /// Goes against the patient id service to retrieve the loans associated with the patient.
        /// </summary>
        /// <param name="adPersonKey"></param>
        /// <returns></returns>
        private PatientFolderDetail GetPatientLoans(decimal adPersonKey)
        {
            PatientFolderDetail loansBuffer = new PatientFolderDetail();
            loansBuffer = RISDataStore.getInstance().getPatientFolderByPatientKey(adPersonKey).patientFolderDetail;

            PatientFolderDetail.LOANDataTable dtLoans = new PatientFolderDetail.LOANDataTable();
            PatientFolderDetail.LOANRow[] rowFoundLoans = (PatientFolderDetail.LOANRow[])loansBuffer.LOAN.Select(msLoanedFilter);
            foreach (PatientFolderDetail.LOANRow dr in rowFoundLoans)
                dtLoans.ImportRow(dr);
            // Constraints are off only while LOAN is cleared and refilled, so related rows in
            // other tables do not block the clear.
            loansBuffer.EnforceConstraints = false;
            loansBuffer.LOAN.Clear();
            loansBuffer.LOAN.Merge(dtLoans);
            loansBuffer.EnforceConstraints = true;

            return loansBuffer;
        }


        #endregion
        #region Create Loan Grid Rows
        /// <summary>
        /// Fills augrRow from the first loan in wdsLoans, and a new grid row from each further
        /// loan. For example, with 3 loans the given row is filled and AddNew runs twice. Before
        /// each row is filled, the whole folder grid is checked for another row with the same
        /// person key and folder number. It returns false on a duplicate or when the person key is
        /// below 1.
        /// </summary>
        private bool InsertLoanRows(UltraGridRow augrRow, PatientFolderDetail wdsLoans)
        {
            // dsLoans is populated, This is where we need to create all of the new rows within the grid.
            int liRow = 1;
            // The name is shown as "LAST, FIRST", or just the last name when the first name is
            // null.
            string lsName = wdsLoans.PERSON[0].LAST_NAME;
            if (!wdsLoans.PERSON[0].IsFIRST_NAMENull()) lsName += ", " + wdsLoans.PERSON[0].FIRST_NAME;

            foreach (PatientFolderDetail.LOANRow dr in wdsLoans.LOAN.Rows)
            {
                string lsID = augrRow.Cells[msPatientIDColumnName].Value.ToString();
                //Find the folder number for the given folder :/
                decimal liFolderNumber = 0;
                decimal liPersonKey = 0;
                // Finds the loan's folder to get its number. The folder grid shows the number even
                // when the user chose the folder by type.
                PatientFolderDetail.PATIENT_FOLDERRow[] rowFoundPF = (PatientFolderDetail.PATIENT_FOLDERRow[])wdsLoans.PATIENT_FOLDER.Select(msPatientFolderKeyColumnName + " = " + dr.PATIENT_FOLDER_KEY);
                liFolderNumber = rowFoundPF[0].FOLDER_NUMBER;
                liPersonKey = wdsLoans.PERSON[0].PERSON_KEY;
                if (liPersonKey < 1)
                {
                    return false;
                }

                string lsFolderNumber = "";
                // The key used in the duplicate check is the row's folder number, from its value
                // or else its text, in folders mode, and its PPS key otherwise.
                if (rbFolders.Checked)
                {
                    lsFolderNumber = augrRow.Cells[msFolderNumberColumnName].Value.ToString();
                    if (lsFolderNumber.Length < 1) lsFolderNumber = augrRow.Cells[msFolderNumberColumnName].Text.ToString();
                }
                else
                {
                    lsFolderNumber = augrRow.Cells[msPPSKeyColumnName].Value.ToString();
                    if (lsFolderNumber.Length < 1) lsFolderNumber = augrRow.Cells[msPPSKeyColumnName].Text.ToString();
                }

                //Scope
                foreach (UltraGridRow gRow in ugLoans.Rows)
                {
                    if (rbFolders.Checked)
                    {
                        if (gRow != augrRow
                            && gRow.Cells[msPatientPersonKeyColumnName].Value.ToString() == liPersonKey.ToString()
                            && gRow.Cells[msFolderNumberColumnName].Value.ToString() == lsFolderNumber)
                        {
                            string message = GUIIntercept.ApplyTranslation("Patient ID: {0} and Folder Number: {1} are already on the list to return.");
                            SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, lsID), lsFolderNumber));
                            return false;
                        }
                    }
                    else
                    {
                        if (gRow != augrRow
                            && gRow.Cells[msPatientPersonKeyColumnName].Value.ToString() == liPersonKey.ToString()
                            && gRow.Cells[msPPSKeyColumnName].Value.ToString() == lsFolderNumber)
                        {
                            string message = GUIIntercept.ApplyTranslation("Patient ID: {0} and Exam ID: {1} are already on the list to return.");
                            SetErrorMessage(string.Format(message, MaskTextHelper.ApplyMask(Configuration.SystemConfiguration.getInstance().IDMaskFormat, lsID), lsFolderNumber));
                            return false;
                        }
                    }
                }

                // Every cell is set from the loan, its folder and the patient. Setting the
                // patient-name cell makes later row activations treat the row as filled and
                // read-only.
                augrRow.Cells[msPatientPersonKeyColumnName].Value = wdsLoans.PATIENT_FOLDER[0].PATIENT_PERSON_KEY;
                augrRow.Cells[msPatientNameColumnName].Value = lsName;
                augrRow.Cells[msFolderNumberColumnName].Value = liFolderNumber;
                // A null folder type shows as empty. Otherwise the type key is mapped to its
                // description in the location lookup.
                augrRow.Cells[msFolderTypeColumnName].Value = rowFoundPF[0].IsFOLDER_TYPE_KEYNull() ? string.Empty : mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(rowFoundPF[0].FOLDER_TYPE_KEY).DESCRIPTION;
                if (!dr.IsPPS_KEYNull()) augrRow.Cells[msPPSKeyColumnName].Value = dr.PPS_KEY;
                if (!dr.IsPPS_KEYNull())
                {
                    augrRow.Cells[msPPSKeyColumnName].Value = dr.PPS_KEY;
                    PatientFolderDetail.PPSRow[] criteria = (PatientFolderDetail.PPSRow[])wdsLoans.PPS.Select(msPPSKeyColumnName + " = " + dr.PPS_KEY.ToString());
                    if (criteria.Length != 0)
                    {
                        augrRow.Cells[msPacsSpsIDColumnName].Value = criteria[0].PACS_SPS_ID;
                    }
                }
                augrRow.Cells[msLoanKeyColumnName].Value = dr.LOAN_KEY;
                augrRow.Cells[msPatientFolderKeyColumnName].Value = dr.PATIENT_FOLDER_KEY;
                if (!dr.IsLOAN_STATUS_KEYNull()) augrRow.Cells[msLoanStatusKeyColumnName].Value = dr.LOAN_STATUS_KEY;                
                if (!dr.IsCOMMENTSNull()) augrRow.Cells[msCommentsColumnName].Value = dr.COMMENTS;

                //Test to see if we need to insert a new row.
                if (liRow < wdsLoans.LOAN.Rows.Count) augrRow = ugLoans.DisplayLayout.Bands[0].AddNew();
                liRow++;
            }

            // Same enable rule as in Shown, recomputed now that the grid has filled rows.
            btnReturn.Enabled = (ugLoans.Rows.Count > 0 && ugLoans.Rows[0].Cells[0].Value.ToString().Length > 0)
                    || (ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);
            return true;
        }

        /// <summary>
        /// Fills augrRow, plus a new row for each further loan, from the exam-level loans in
        /// wdsLoans. Values are written to the bound DataRow rather than to grid cells, which keeps
        /// them out of the cell-update path that ugExams_BeforeCellUpdate cancels. Before each row
        /// is filled, the exam grid is checked for another row with the same person key and PPS
        /// key.
        /// </summary>
        private bool InsertExamRows(UltraGridRow augrRow, PatientFolderDetail wdsLoans)
        {
            // dsLoans is populated, This is where we need to create all of the new rows within the grid.
            int liRow = 1;
            string lsPacsSpsID = augrRow.Cells[msPacsSpsIDColumnName].Value.ToString();
            string lsPerformedProcedureStepId = augrRow.Cells[msPerfomedProcedureStepIdColumnName].Value.ToString();
            // The cell's value can be empty even after the KeyUp handler assigned it, because
            // ugExams_BeforeCellUpdate cancels cell updates. In that case the typed text and the
            // first PPS row's step ID are used instead.
            if (string.IsNullOrEmpty(lsPacsSpsID))
            {
                lsPacsSpsID = augrRow.Cells[msPacsSpsIDColumnName].Text;
                lsPerformedProcedureStepId = wdsLoans.PPS[0].PERFORMED_PROCEDURE_STEP_ID;
            }
            DataRow drGridRow = ((DataRowView)augrRow.ListObject).Row;

            // Both IDs are parsed as decimals and stored in the bound row, so the values reach the
            // data table even though cell updates are cancelled.
            drGridRow[msPacsSpsIDColumnName] = Decimal.Parse(lsPacsSpsID);
            drGridRow[msPerfomedProcedureStepIdColumnName] = Decimal.Parse(lsPerformedProcedureStepId);
            string lsName = wdsLoans.PERSON[0].LAST_NAME;
            if (!wdsLoans.PERSON[0].IsFIRST_NAMENull())
            {
                lsName += ", " + wdsLoans.PERSON[0].FIRST_NAME;
            }

            #region Sanitize loan list.
            // Drops loans that already have the returned status and a return date. The loop runs
            // backwards so removals do not skip rows.
            for (int i = wdsLoans.LOAN.Rows.Count - 1; i >= 0; i--)
            {
                if (!wdsLoans.LOAN[i].IsLOAN_STATUS_KEYNull()
                    && !wdsLoans.LOAN[i].IsRETURN_DATENull()
                    && wdsLoans.LOAN[i].LOAN_STATUS_KEY == SystemConfiguration.getInstance().FilmLoanReturned)
                {
                    wdsLoans.LOAN.RemoveLOANRow(wdsLoans.LOAN[i]);
                }
            }
            #endregion

            foreach (PatientFolderDetail.LOANRow dr in wdsLoans.LOAN.Rows)
            {
                //Find the folder number for the given folder :/
                decimal liFolderNumber = 0;
                decimal liPersonKey = 0;

                // Each loan's folder supplies the folder number and the person key used in the
                // duplicate check.
                var pfRows = wdsLoans.PATIENT_FOLDER.Select(msPatientFolderKeyColumnName + " = " + dr.PATIENT_FOLDER_KEY)
                    as PatientFolderDetail.PATIENT_FOLDERRow[];

                liFolderNumber = pfRows[0].FOLDER_NUMBER;
                liPersonKey = pfRows[0].PATIENT_PERSON_KEY;

                if (liPersonKey < 1)
                {
                    return false;
                }

                string lsPPSKEY = dr.PPS_KEY.ToString();

                //Scope
                foreach (UltraGridRow gRow in ugExams.Rows)
                {
                    if (gRow != augrRow
                        && gRow.Cells[msPatientPersonKeyColumnName].Value.ToString() == liPersonKey.ToString()
                        && gRow.Cells[msPPSKeyColumnName].Value.ToString() == lsPPSKEY)
                    {
                        string message = GUIIntercept.ApplyTranslation("{0}: {1} is already on the list to return.");
                        SetErrorMessage(string.Format(message, GUIIntercept.ApplyTranslation("PACS_SPS_ID"), lsPacsSpsID));
                        return false;
                    }
                }

                // The person key shown is that of the first folder in the buffer, which the KeyUp
                // checks have already required to exist.
                drGridRow[msPatientPersonKeyColumnName] = wdsLoans.PATIENT_FOLDER[0].PATIENT_PERSON_KEY;
                drGridRow[msPatientNameColumnName] = lsName;

                drGridRow[msFolderNumberColumnName] = liFolderNumber;
                if (!dr.IsPPS_KEYNull())
                {
                    drGridRow[msPPSKeyColumnName] = dr.PPS_KEY;
                    PatientFolderDetail.PPSRow[] criteria = (PatientFolderDetail.PPSRow[])wdsLoans.PPS.Select(msPPSKeyColumnName + " = " + dr.PPS_KEY.ToString());
                    if (criteria.Length != 0)
                    {
                        // The PPS row found for the loan's PPS key replaces the IDs parsed above
                        // with the stored PACS SPS ID and step ID. Save reads that step ID.
                        drGridRow[msPacsSpsIDColumnName] = criteria[0].PACS_SPS_ID;
                        //Add performed_procedure_step_id
                        drGridRow[msPerfomedProcedureStepIdColumnName] = criteria[0].PERFORMED_PROCEDURE_STEP_ID;
                    }
                }
                drGridRow[msLoanKeyColumnName] = dr.LOAN_KEY;
                drGridRow[msPatientFolderKeyColumnName] = dr.PATIENT_FOLDER_KEY;
                if (!dr.IsLOAN_STATUS_KEYNull())
                {
                    drGridRow[msLoanStatusKeyColumnName] = dr.LOAN_STATUS_KEY;
                }
                if (!dr.IsCOMMENTSNull())
                {
                    drGridRow[msCommentsColumnName] = dr.COMMENTS;
                }

                //Test to see if we need to insert a new row.
                if (liRow < wdsLoans.LOAN.Rows.Count)
                {
                    augrRow = ugExams.DisplayLayout.Bands[0].AddNew();
                    drGridRow = ((DataRowView)augrRow.ListObject).Row;
                }
                liRow++;
            }

            btnReturn.Enabled = (ugLoans.Rows.Count > 0 && ugLoans.Rows[0].Cells[0].Value.ToString().Length > 0)
                    || (ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);
            return true;
        }
        #endregion

        private void InsertLoanGridRow()
        {
            UltraGridRow grRow = null;
            if (ugLoans.Rows.Count > 0)
            {
                grRow = ugLoans.Rows[ugLoans.Rows.Count - 1];

                if (grRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                {
                    grRow = ugLoans.DisplayLayout.Bands[0].AddNew();
                }
            }
            else
            {
                grRow = ugLoans.DisplayLayout.Bands[0].AddNew();
            }

            ugLoans.Selected.Rows.Clear();
            ugLoans.Selected.Rows.Add(grRow);
            grRow.Activate();
            grRow.Cells[msPatientNameColumnName].Activate();
            ugLoans.Select();
            ugLoans.PerformAction(UltraGridAction.EnterEditMode, false, false);
            ugLoans.ActiveCell.SelStart = 0;
            ugLoans.ActiveCell.SelLength = 0;
        }

        #region getData
        /// <summary>
        /// This functionw will populate the screen
        /// </summary>
        public override void getData()
        {
            this.Text = GUIIntercept.ApplyTranslation("Film Return");

            #region Populate Grid
            PopulateLoans();
            #endregion            
        }

        /// <summary>
        /// Binds new empty tables to both grids and configures their columns. The data source is
        /// set to null first, so the grid fully rebinds and runs InitializeLayout again. Every
        /// column starts at width 150 before the per-key changes below.
        /// </summary>
        private void PopulateLoans()
        {
            //must have something to populate
            if (mdsFolders == null)
            {
                mdsFolders = new PatientFolderDetail();
            }

            DataTable dtSource = CreateFolderGridTable();
            this.ugLoans.DataSource = null;
            this.ugLoans.DataSource = dtSource;
            VelnetoUIUtils.UtilsLib.ModifyGridHeaders(ref this.ugLoans, true);
            for (int i = 0; i < this.ugLoans.DisplayLayout.Bands.Count; i++)
            {
                for (int j = 0; j < this.ugLoans.DisplayLayout.Bands[i].Columns.Count; j++)
                {
                    this.ugLoans.DisplayLayout.Bands[i].Columns[j].Width = 150;
                    // For the listed key columns, the header is made from the key up to "_KEY" and
                    // passed through ChangeCase. For example, "LOAN_STATUS_KEY" is cut to
                    // "LOAN_STATUS" before the case change.
                    if (this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == "LOAN_BY_PERSON_KEY"
                        || this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == "LOAN_STATUS_KEY"
                        || this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == "LOAN_TO_PERSON_KEY"
                        || this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == "LOAN_TO_ORGANIZATION_KEY"
                        || this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == "RECEIVED_BY_PERSON_KEY")
                    {
                        string newHeader = this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key;
                        newHeader = newHeader.Substring(0, newHeader.IndexOf("_KEY"));
                        newHeader = VelnetoUIUtils.UtilsLib.ChangeCase(newHeader, false);
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].Header.Caption = newHeader;
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].Hidden = false;
                    }
                    else if (this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == msCommentsColumnName)
                    {
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].Width = 300;
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].Header.Caption = "Loan Comments";
                    }
                    else if (this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == mDisabledFolderId)
                    {
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].Hidden = true;
                    }
                    else if (SystemConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch
                        && this.ugLoans.DisplayLayout.Bands[i].Columns[j].Key == msPatientIssuerColumnName)
                    {
                        BindableValueList ddlLoanStatus = new BindableValueList();
                        //The View
                        DataView viewLoanStatus = new DataView(mAssigningAuthority.ASSIGNING_AUTHORITY, "",
                            mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
                        ddlLoanStatus.DataSource = viewLoanStatus;
                        ddlLoanStatus.DisplayMember = mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn.ColumnName;
                        ddlLoanStatus.BindingContext = this.BindingContext;
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].ValueList = ddlLoanStatus;
                        this.ugLoans.DisplayLayout.Bands[i].Columns[j].Style = ColumnStyle.DropDownList;
                    }
                }
            }

            DataTable dtSource2 = CreateExamGridTable();
            // Attached here, before binding, so the exam grid cancels cell updates from its first
            // row onward.
            this.ugExams.BeforeCellUpdate += this.ugExams_BeforeCellUpdate;
            this.ugExams.DataSource = null;
            this.ugExams.DataSource = dtSource2;
            VelnetoUIUtils.UtilsLib.ModifyGridHeaders(ref this.ugExams, true);
            for (int i = 0; i < this.ugExams.DisplayLayout.Bands.Count; i++)
            {
                for (int j = 0; j < this.ugExams.DisplayLayout.Bands[i].Columns.Count; j++)
                {
                    this.ugExams.DisplayLayout.Bands[i].Columns[j].Width = 150;
                    if (this.ugExams.DisplayLayout.Bands[i].Columns[j].Key == "LOAN_STATUS_KEY")
                    {
                        string newHeader = this.ugExams.DisplayLayout.Bands[i].Columns[j].Key;
                        newHeader = newHeader.Substring(0, newHeader.IndexOf("_KEY"));
                        newHeader = VelnetoUIUtils.UtilsLib.ChangeCase(newHeader, false);
                        this.ugExams.DisplayLayout.Bands[i].Columns[j].Header.Caption = newHeader;
                        this.ugExams.DisplayLayout.Bands[i].Columns[j].Hidden = false;
                    }
                    if (this.ugExams.DisplayLayout.Bands[0].Columns[j].Key == msPacsSpsIDColumnName)
                    {
                        this.ugExams.DisplayLayout.Bands[0].Columns[j].Width = 160;
                    }
                    if (this.ugExams.DisplayLayout.Bands[i].Columns[j].Key == msCommentsColumnName)
                    {
                        this.ugExams.DisplayLayout.Bands[i].Columns[j].Width = 300;
                    }
                    // The step ID is kept in the table for Save but hidden from the user.
                    if(this.ugExams.DisplayLayout.Bands[i].Columns[j].Key == msPerfomedProcedureStepIdColumnName)
                    {
                        this.ugExams.DisplayLayout.Bands[i].Columns[j].Hidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels every cell update in the exam grid, so exam values can only be changed through
        /// the bound DataRow, as InsertExamRows does.
        /// </summary>
        void ugExams_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            e.Cancel = true;
        }
        #region Setup Table columns for the folder grids.
        /// <summary>
        /// Column order matters: PATIENT_ID comes first, so the Cells[0] checks that enable Return
        /// read the patient ID. The issuer column exists only when issuers are in use, and the
        /// handlers that read it run only under the same setting.
        /// </summary>
        private DataTable CreateFolderGridTable()
        {
            DataTable dtSource = new DataTable(Datastore.DSDetails.PatientFolderDetail.LOAN.TableName);
            dtSource.Columns.Add(msPatientIDColumnName, typeof(string));
            dtSource.Columns.Add(msPatientPersonKeyColumnName, Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.DataType);
            if (SystemConfiguration.getInstance().UseAllPatientIDsOnBatchPatientFolderSearch) 
                dtSource.Columns.Add(msPatientIssuerColumnName, typeof(string));
            dtSource.Columns.Add(msFolderNumberColumnName, Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.DataType);
            dtSource.Columns.Add(msFolderTypeColumnName, typeof(string));
            dtSource.Columns.Add(msPPSKeyColumnName, Datastore.DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.DataType);
            dtSource.Columns.Add(msPatientNameColumnName, typeof(string));
            dtSource.Columns.Add(msLoanKeyColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_KEYColumn.DataType);
            dtSource.Columns.Add(msPatientFolderKeyColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.DataType);
            dtSource.Columns.Add(msLoanStatusKeyColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.DataType);
            dtSource.Columns.Add(msCommentsColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.COMMENTSColumn.DataType);
            return dtSource;
        }

        /// <summary>
        /// PACS SPS ID is the first column, so the Cells[0] enable checks read it for exam rows.
        /// </summary>
        private DataTable CreateExamGridTable()
        {
            DataTable dtSource2 = new DataTable(Datastore.DSDetails.PatientFolderDetail.LOAN.TableName);
            dtSource2.Columns.Add(msPacsSpsIDColumnName, Datastore.DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.DataType);
            dtSource2.Columns.Add(msPerfomedProcedureStepIdColumnName, Datastore.DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.DataType);
            dtSource2.Columns.Add(msPatientPersonKeyColumnName, Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.DataType);
            dtSource2.Columns.Add(msPatientNameColumnName, typeof(string));
            dtSource2.Columns.Add(msFolderNumberColumnName, Datastore.DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.DataType);
            dtSource2.Columns.Add(msPPSKeyColumnName, Datastore.DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.DataType);
            dtSource2.Columns.Add(msLoanKeyColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_KEYColumn.DataType);
            dtSource2.Columns.Add(msPatientFolderKeyColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.DataType);
            dtSource2.Columns.Add(msLoanStatusKeyColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.DataType);
            dtSource2.Columns.Add(msCommentsColumnName, Datastore.DSDetails.PatientFolderDetail.LOAN.COMMENTSColumn.DataType);

            return dtSource2;
        }
        #endregion Setup Table columns for the folder grids.
        #endregion

        /// <summary>
        /// removes all of the rows from the visible grid.
        /// </summary>
        private void ClearVisibleGrid()
        {
            UltraGrid ug = new UltraGrid();
            DataTable dtSource = new DataTable();
            if (rbFolders.Checked)
            {
                ug = ugLoans;
                dtSource = CreateFolderGridTable();
            }
            if (rbExams.Checked)
            {
                ug = ugExams;
                dtSource = CreateExamGridTable();
            }
            ug.DataSource = null;
            ug.DataSource = dtSource;
        }

        #region SAVE METHODS
        /// <summary>
        /// This function will perform the save for this window (note the lack of sql)
        /// </summary>
        /// <param name="aDSC"></param>
        /// 
        public override bool Save(DataSetContainer aDSC)
        {
            return this.Save(aDSC, null, false, false, null);
        }

        /// <summary>
        /// Returns the listed folders, then moves them, then returns the listed exams, all through
        /// RISDataStore. It then calls the base save with a cleared folder data set and resets the
        /// form for a new batch. It stops with a message, and returns false, when the return date
        /// is missing or does not parse.
        /// </summary>
        public override bool Save(DataSetContainer aDSC, System.Reflection.MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, params object[] aAdditionalArgs)
        {            
            bool saved = false;
            
            if (aDSC == null)
            {
                aDSC = new DataSetContainer();
            }
            if (aDSC.patientFolderDetail == null)
            {
                PatientFolderDetail pfd = new PatientFolderDetail();
                aDSC.patientFolderDetail = pfd;
            }

            // The container's folder data set is emptied, so the base save receives no folder
            // rows.
            aDSC.patientFolderDetail.Clear();

            if (dtsReturnDate.Text.Length < 1)
            {
                MessageBoxCS.Show("The Return Date has not been specified.", "Vue RIS");
                return false;
            }

            // The picker's date text is joined with the current time of day, so the returned items
            // carry today's clock time on the chosen date. For example, the date text followed by
            // " 14:05:09.1234567".
            DateTime ldServer = System.DateTime.Now;
            if (!DateTime.TryParse(dtsReturnDate.Text + " " + ldServer.TimeOfDay.ToString(), out ldServer))
            {
                MessageBoxCS.Show("The Return Date is not a valid date.", "Vue RIS");                
                return false;
            }
            List<decimal> folderKeyList = new List<decimal>();
            List<string> folderNumberList = new List<string>();

            #region Loan Details
            // Only rows with a folder key above 0 are returned. The blank entry row has no key,
            // fails the parse, and is skipped.
            if (ugLoans.Rows.Count > 0)
            {
                foreach (UltraGridRow gRow in ugLoans.Rows)
                {   
                    string filterValue = "";
                    decimal decOut;
                    decOut = 0;
                    filterValue = gRow.Cells[msPatientFolderKeyColumnName].Value.ToString();
                    decimal.TryParse(filterValue, out decOut);
                    if (decOut > 0)
                    {
                        folderKeyList.Add(decOut);
                    }
                }

            }
            #endregion

            #region Exam Details
            // folderNumberList collects the performed-procedure-step IDs of exam rows. Blank rows
            // give an empty string and are skipped.
            if (ugExams.Rows.Count > 0)
            {
                foreach (UltraGridRow gRow in ugExams.Rows)
                {
                    string filterValue = "";
                    filterValue = gRow.Cells[msPerfomedProcedureStepIdColumnName].Value.ToString();
                    if (filterValue.Length > 0) folderNumberList.Add(filterValue);                    
                }
            }
            #endregion

            #region Process folder key list; Move to the selected location
            if (folderKeyList.Count > 0)
            {
                // #56473 - Batch Folder Return Does Not Verify the Folders Were On a Loan First
                try
                {
                    // Folders are returned before they are moved. If the return throws, the move
                    // is skipped.
                    RISDataStore.getInstance().returnFolder(ldServer, folderKeyList.ToArray());
                    RISDataStore.getInstance().moveFolder(LocationRow.PATIENT_FOLDER_LOCATION_KEY, folderKeyList.ToArray());
                }
                catch (Exception ex)
                {
                    // Matched by the exception's text, which covers an exception carried across
                    // the service call. Items already returned elsewhere give a message, and any
                    // other error is rethrown.
                    if (ex.ToString().Contains("Velneto.LandeTor.DB.Film.FolderNotLoanedException"))
                    {
                        MessageBoxCS.Show("The exams/folders selected have been returned in another screen");
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            #endregion
            #region Process folder number list
            if (folderNumberList.Count > 0)
            {
                // #56473 - Batch Folder Return Does Not Verify the Folders Were On a Loan First
                try
                {
                    // Exams are returned by step ID with the same return time, and they are not
                    // moved to a location.
                    RISDataStore.getInstance().returnExam(ldServer, folderNumberList.ToArray());
                }
                catch (Exception ex)
                {
                    if (ex.ToString().Contains("Velneto.LandeTor.DB.Film.FolderNotLoanedException"))
                    {
                        MessageBoxCS.Show("The exams/folders selected have been returned in another screen");
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            #endregion

            //ok.. now do our save.
            saved = base.Save(aDSC);

            //clean up the data table and get new records.
            mdsFolders.EnforceConstraints = false;
            // Constraints are switched off while mdsFolders is cleared, so its related tables are
            // emptied without relation checks.
            mdsFolders.Clear();
            mdsFolders.EnforceConstraints = true;

            //populate grid
            PopulateLoans();
            getData();

            this.HasChanges = false;
            SetErrorMessage("");
            ubAdd_Click(null, null);

            this.Cursor = Cursors.Default;
            return saved;
        }

        /// <summary>
        /// Goes through the list of grid rows, and compiles a list of rows to save as returned.
        /// </summary>
        /// <param name="aDSC"></param>
        private void SetLoanReturnRows(DataSetContainer aDSC)
        {
            //merge all the datarows in.
            aDSC.patientFolderDetail.PERSON.Merge(mdsFolders.PERSON);
            aDSC.patientFolderDetail.PATIENT.Merge(mdsFolders.PATIENT);
            aDSC.patientFolderDetail.PATIENT_FOLDER.Merge(mdsFolders.PATIENT_FOLDER);
            aDSC.patientFolderDetail.PPS.Merge(mdsFolders.PPS);
            aDSC.patientFolderDetail.ARCHIVED_FILM.Merge(mdsFolders.ARCHIVED_FILM);
            aDSC.patientFolderDetail.LOAN.Merge(mdsFolders.LOAN);



            aDSC.patientFolderDetail.PERSON.AcceptChanges();
            aDSC.patientFolderDetail.PATIENT.AcceptChanges();
            aDSC.patientFolderDetail.PATIENT_FOLDER.AcceptChanges();
            aDSC.patientFolderDetail.PPS.AcceptChanges();
            aDSC.patientFolderDetail.ARCHIVED_FILM.AcceptChanges();
            aDSC.patientFolderDetail.LOAN.AcceptChanges();

            //and now, for EACH person in this folder.
            foreach (UltraGridRow gRow in ugLoans.Rows)
            {
                decimal personKey = 0;

                if (!decimal.TryParse(gRow.Cells[msPatientPersonKeyColumnName].Value.ToString(), out personKey)
                    || personKey < 1)
                {
                    continue;
                }


                PatientFolderDetail aPFD = new PatientFolderDetail();
                aPFD = RISDataStore.getInstance().getPatientFolderByPatientKey(personKey).patientFolderDetail;
                //merge into our return container on a row by row basis.
                aDSC.patientFolderDetail.Merge(aPFD);
            }

            //update all the data rows in our merged data set, so that our server updates activities correctly.
            foreach (PatientFolderDetail.LOANRow dr in aDSC.patientFolderDetail.LOAN.Rows)
            {
                foreach (UltraGridRow ugRow in ugLoans.Rows)
                {
                    if (ugRow.Cells[msLoanKeyColumnName].Value.ToString() == dr.LOAN_KEY.ToString())
                    {
                        dr.LOAN_STATUS_KEY = SystemConfiguration.getInstance().FilmLoanReturned;
                        dr.RETURN_DATE = Convert.ToDateTime(dtsReturnDate.Text);
                        break;
                    }
                }
            }
        }
        #endregion

        #region HELPERS
        /// <summary>
        /// Returns the person key of the first patient ID record matching the trimmed, upper-cased
        /// ID and the issuer key, or 0 when there is no match or the ID is empty. The caller passes
        /// -1 as the issuer when issuers are not used.
        /// </summary>
        private decimal GetPatientPersonKey(string asPatientID, decimal aPatientIssuer)
        {
            decimal decOut;
            decOut = 0;
            if (asPatientID.Length < 1) return 0;

            PatientDetail wdsCLT = new PatientDetail();
            wdsCLT = RISDataStore.getInstance().getPatientDetailByPatientID(asPatientID.ToUpper().Trim(), aPatientIssuer).patientDetail;
            if (wdsCLT.PATIENT_ID_LIST.Rows.Count > 0)
            {
                decOut = wdsCLT.PATIENT_ID_LIST[0].PATIENT_PERSON_KEY;
            }
            return decOut;
        }

        /// <summary>
        /// Non-blank messages beep unless mClosing is set. Passing an empty string clears the
        /// label, and the error handlers test that empty label before writing their own message.
        /// </summary>
        private void SetErrorMessage(string asMessage)
        {
            if (asMessage.Trim().Length > 0 && !mClosing) Console.Beep();
            lblMessages.Text = asMessage;
        }
        #endregion
        #endregion

        /// <summary>
        /// The selected value is the location key as text, parsed back to a decimal to find the
        /// location row.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.LocationRow = mLocations.PATIENT_FOLDER_LOCATION.FindByPATIENT_FOLDER_LOCATION_KEY(Decimal.Parse(this.comboBox1.SelectedValue.ToString()));
        }
    }
}
