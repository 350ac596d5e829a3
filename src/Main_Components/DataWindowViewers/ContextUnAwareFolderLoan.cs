/*
 * Batch film-loan form. The user types patient IDs in Folders mode, or PACS SPS IDs in Exams mode,
 * into one of two unbound grids. Each unmodified Return or Tab looks the entry up through
 * RISDataStore, and SetPatientFolderRows copies the matching folders or exams into grid rows,
 * offering to return items that are still on loan. Loan details come from the dwcPatFolder data
 * window, which getData seeds with a placeholder person, patient and folder. Save sends the grid
 * rows not flagged as loaned out, together with the data window's LOAN rows, to loanFolder and
 * loanExam, moves the folders to the location chosen in cmbLocations, and then resets both grids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Utils;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;
using ColumnStyle = Infragistics.Win.UltraWinGrid.ColumnStyle;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextUnAwareFolderLoan : ContextAwareForm
    {
        /// <summary>
        /// FactoryIdentifier for the CoRadObjectFactory methods.  Each work item with a factory must provide
        /// A unique identifier which belongs to the adapter interface IdentifiesItself.
        /// </summary>
        public static readonly string FactoryIdentifier = "FolderLoan";
        /// <summary>
        /// Read once from the system configuration when the form is constructed, so a later change
        /// to the setting does not reach a form that is already open.
        /// </summary>
        private bool mbAutoLoanReturn = ((SystemConfiguration)GUIConfiguration.getInstance()).AutomaticFolderLoanReturn;
        /// <summary>
        /// Working copy of the current patient's folder data. SetPatientFolderRows and the Filter
        /// helpers delete rows from it in place, so ugFolders_KeyUp rebuilds it from
        /// mdsRetrievedOriginal before each single-folder lookup.
        /// </summary>
        private PatientFolderDetail mdsRetrieved = new PatientFolderDetail();
        /// <summary>
        /// Unfiltered result of GetPatientLoans for the last patient found in the folder grid. It
        /// is kept so the working copy can be restored after filtering has removed rows from it.
        /// </summary>
        private PatientFolderDetail mdsRetrievedOriginal = new PatientFolderDetail();
        /// <summary>
        /// Loan status lookup. The InitializeLayout handlers load it the first time they find it
        /// empty, and both grids use it as the source for their LOAN_STATUS_KEY dropdown.
        /// </summary>
        private LoanedFilmStatus mdsLoanStatus = new LoanedFilmStatus();

        /// <summary>
        /// Static row filter that matches finished loans: either the status equals the configured
        /// returned status or a return date is set. FilterFolderDSToUnReturnedFolders deletes the
        /// rows it matches. It is built once per process from the configuration, because the field
        /// is static.
        /// </summary>
        private static string msUnloanedFilter = DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned.ToString() +
                                                 " OR " + DSDetails.PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName + " is not null";

        /// <summary>
        /// Exact complement of msUnloanedFilter: the status is not the returned status and no
        /// return date is set, so it matches loans still out. GetPatientLoans keeps only these
        /// rows, and SetPatientFolderRows adds a folder key to it to decide whether a grid row is
        /// already loaned out.
        /// </summary>
        private static string msLoanedFilter = DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " <> " + ((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned.ToString() +
                                                 " AND " + DSDetails.PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName + " is null";

        /// <summary>
        /// These column names exist only in the tables built by CreateFolderGridTable and
        /// CreateExamGridTable, not in the PatientFolderDetail schema. PATIENT_ID is the first
        /// column of the folder table, and ugFolders_KeyUp reads it as Cells[0].
        /// </summary>
        private static string msPatientIDColumnName = "PATIENT_ID";
        private static string msPatientNameColumnName = "PATIENT_NAME";
        private static string msEntryModeColumnName = "ENTRY_MODE_KEY";
        /// <summary>
        /// Grid column that SetPatientFolderRows sets to "Y" when the row's folder or exam has an
        /// open loan. Save skips every row flagged this way.
        /// </summary>
        private static string msLoanedOutColumnName = "LOANED_OUT_KEY";
        private static string msFolderTypeColumnName = "FOLDER_TYPE";
        /// <summary>
        /// Grid column that stays hidden until SetPatientFolderRows finds a folder on loan that
        /// also has a future loan request. It then shows the FutureLoan image in that row.
        /// </summary>
        private static string msFutureLoanColumnName = "FUTURE_LOAN";
        private static string msPatientIssuerColumnName = "PATIENT_ISSUER";

        /// <summary>
        /// Container handed to dwcPatFolder by getData. getData rebuilds the placeholder data only
        /// when this container has no folder data or its LOAN table is empty.
        /// </summary>
        private DataSetContainer mdscSource = new DataSetContainer();
        private DataSetContainer mdscSave = new DataSetContainer();
        /// <summary>
        /// The constructor replaces this instance with the cached lookup table. It supplies folder
        /// type descriptions and keys for the folder-type mode and for the messages.
        /// </summary>
        private PatientFolderLocation mLocations = new PatientFolderLocation();
        /// <summary>
        /// Modality lookup. ugExams_InitializeLayout loads it the first time it finds it empty and
        /// uses it as the modality dropdown source.
        /// </summary>
        private Modality mdsModalities = new Modality();
        /// <summary>
        /// Assigning authorities. Their display names feed the issuer dropdown, and ugFolders_KeyUp
        /// maps a display name back to its key before searching for the patient.
        /// </summary>
        private AssigningAuthority mAssigningAuthority = new AssigningAuthority();
        /// <summary>
        /// Person resources. ugFolders_KeyUp looks up the active user here to prefill a default
        /// issuer on the first folder row.
        /// </summary>
        private PersonResource mPersonResource = new PersonResource();
        /// <summary>
        /// While true, SetErrorMessage writes its text without beeping. FormClosing and Deactivate
        /// set it; Activated and the end of the Shown handler clear it.
        /// </summary>
        private bool mClosing = false;
        /// <summary>
        /// Folder grid column in which the user types a folder identifier in Single Folder mode. It
        /// is FOLDER_TYPE when both batch-by-folder-type and unique-folder-type are configured,
        /// otherwise FOLDER_NUMBER.
        /// </summary>
        private string mFolderId = ((SystemConfiguration)GUIConfiguration.getInstance()).FilmBatchActionsByFolderType && ((SystemConfiguration)GUIConfiguration.getInstance()).UseUniqueFolderType
            ? msFolderTypeColumnName
            : DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;
        /// <summary>
        /// The opposite choice of the two columns. PopulateFolders hides it, so only one folder
        /// identifier column is shown.
        /// </summary>
        private string mDisabledFolderId = !(((SystemConfiguration)GUIConfiguration.getInstance()).FilmBatchActionsByFolderType && ((SystemConfiguration)GUIConfiguration.getInstance()).UseUniqueFolderType)
            ? msFolderTypeColumnName
            : DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;
        /// <summary>
        /// -1 means no loan location has been chosen, and Save refuses to loan until
        /// cmbLocations_SelectedIndexChanged stores a real location key.
        /// </summary>
        private decimal decSelectedLoanLocation = -1;
        /// <summary>
        /// Incremented on every folder-grid row activation. ugFolders_KeyUp copies it into
        /// mRowChangedLast, together with the last patient ID, issuer key and mode it searched
        /// with.
        /// </summary>
        private int mRowChanged = 0;
        private int mRowChangedLast = 0;
        private int mLastMode = -1;
        /// <summary>
        /// Unmasked, upper-cased patient ID read from the active folder row. It is cleared on each
        /// row activation, and also when the patient has no folders.
        /// </summary>
        private string wsPatID = String.Empty;
        private int wsFolderNumber = -1;
        private string wsPatIDlast = String.Empty;
        private decimal wsPatIssuerLast = -1;
        /// <summary>
        /// Set after GetPatientLoans succeeds for the active row and reset by
        /// ugFolders_AfterRowActivate. It gates the folder identifier validation that follows the
        /// first fill in ugFolders_KeyUp.
        /// </summary>
        private bool validPatient = false;
        /// <summary>
        /// Location key of the closest film room for the user's organization, computed in the
        /// constructor. Zero stops construction; any other value becomes the home and current
        /// location of the placeholder folder built by getData.
        /// </summary>
        private decimal DefaultPatientFolderLocationKey = 0;

        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dwcPatFolder;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        private Infragistics.Win.Misc.UltraGroupBox ugbSelection;
        private Infragistics.Win.Misc.UltraGroupBox ugbLoanData;
        private Infragistics.Win.Misc.UltraButton ubAdd;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugFolders;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugExams;
        private Infragistics.Win.Misc.UltraGroupBox ugbMode;
        private RadioButton rbExams;
        private RadioButton rbFolders;
        private RadioButton rbPatient;
        private Infragistics.Win.Misc.UltraButton ubDelete;
        private Infragistics.Win.Misc.UltraGroupBox ugbFolderMode;
        private RadioButton rbNewestFolder;
        private RadioButton rbOneFolder;
        private RadioButton rbAllFolders;
        private Infragistics.Win.Misc.UltraButton ubClear;
        private Label lblMessages;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem addToolStripMenuItem;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem clearToolStripMenuItem;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnLoan;
        private FlowLayoutPanel flowLayoutPanel1;
        private SplitContainer splitContainer1;
        private Label lblLoanLocation;
        private ComboBox cmbLocations;
        private System.ComponentModel.IContainer components = null;

        public ContextUnAwareFolderLoan()
            : base(true)
        {
            // The organization structure is loaded into os only when the film-room helper has no
            // tables yet; otherwise os stays empty. Either way it is passed to
            // DetermineClosestFilmRoom with the current organization.
            OrganizationStructure os = new OrganizationStructure();
            if (DoDetermineClosestFilmRoom.Instance.OrganizationStructure.Tables.Count == 0) RISDataStore.getInstance().loadLookupTable(os);

            // The cached lookup tables are fetched by DataSet name and replace the empty instances
            // created by the field initializers.
            mLocations = (PatientFolderLocation)RISDataStore.getInstance().getLookupTable(mLocations.DataSetName);
            mAssigningAuthority = (AssigningAuthority)RISDataStore.getInstance().getLookupTable(mAssigningAuthority.DataSetName);
            mPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(mPersonResource.DataSetName);

            DefaultPatientFolderLocationKey = DoDetermineClosestFilmRoom.Instance.DetermineClosestFilmRoom(UserContext.getInstance().CurrentOrganization, os);
            // Without a default location the placeholder folder cannot be built, so the form warns
            // and disposes itself without creating its controls. getData checks IsDisposed and
            // returns at once for such a form.
            if (DefaultPatientFolderLocationKey == decimal.Zero)
            {
                MessageBoxCS.Show("Could not find a Default Folder Location for the currently selected Section.", "Invalid Configuration.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.Dispose(true);
            }
            else
            {
                ////  Required for Windows Form Designer support
                InitializeComponent();
                FormClosing += new FormClosingEventHandler(ContextAwareFolderLoan_FormClosing);
                // Just before Cancel acts, cancel1_PreAction recomputes HasChanges from the row
                // counts of the two grids.
                this.cancel1.PreAction += new EventHandler(cancel1_PreAction);
                this.NavBarTag = "Film Management";
                // The helper objects are created only for their effect on btnLoan; no reference to
                // them is kept.
                new ActionOnClose(this.btnLoan, GUIIntercept.ApplyTranslation("Do you wish to loan these items?"));
                new CloseOnAction(this.btnLoan);
                new Busy(this.btnLoan);
                dwcPatFolder.mDWCC.AutoFocus = false;

                allowPatientIdentification = false;
            }
        }

        private void cancel1_PreAction(object sender, EventArgs e)
        {
            // The threshold is more than one row, because each grid normally holds one trailing
            // blank entry row added by InsertNewFolderGridRow or InsertNewExamGridRow, and that
            // row alone is not treated as a change.
            if (ugFolders.Rows.Count > 1 || ugExams.Rows.Count > 1) 
            { 
                HasChanges = true; 
            } 
            else 
            { 
                HasChanges = false; 
            }
        }

        /// <summary>
        /// The MatchesRISShellRequest method is called by the Controller proccessDisplayRequest to match a
        /// RIS Work Item to a RIS Shell request
        /// </summary>
        /// <param name="aCompareCriteria">An object, most likely a string that can be compared to other WorkItems to determine
        ///                                if this "matches" the Async request being made</param>
        /// <returns>true if the RIS Work Item matches the request type</returns>
        public override bool MatchesRISShellRequest(object aCompareCriteria)
        {
            // Returns false for any criteria, so this work item never reports a match to a shell
            // request.
            return false;
        }

        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            // The context overload behaves the same way: no request matches.
            return false;
        }

        private void rbExams_Click(object sender, EventArgs e)
        {
            // Shows only the exam grid and hides the folder-mode options. An empty grid gets an
            // entry row at once; ubAdd_Click picks the exam grid because rbExams is already
            // checked when its Click fires.
            ugExams.Enabled = true;
            ugExams.Visible = true;
            ugFolders.Enabled = false;
            ugFolders.Visible = false;
            ugbFolderMode.Enabled = false;
            ugbFolderMode.Visible = false;
            if (ugExams.Rows.Count < 1) ubAdd_Click(null, null);
        }

        private void rbFolders_Click(object sender, EventArgs e)
        {
            // Shows only the folder grid and the folder-mode options. An empty grid gets an entry
            // row through ubAdd_Click, which now picks the folder grid.
            ugExams.Enabled = false;
            ugExams.Visible = false;
            ugFolders.Enabled = true;
            ugFolders.Visible = true;
            ugbFolderMode.Enabled = true;
            ugbFolderMode.Visible = true;
            if (ugFolders.Rows.Count < 1) ubAdd_Click(null, null);
        }

        private void rb_Mode_Folder_Click(object sender, EventArgs e)
        {
            // Shared by the three folder-mode buttons. The folder identifier column is editable
            // only in Single Folder mode. CellActivation is a column setting, so the change
            // applies to every row of the grid.
            foreach (UltraGridColumn column in ugFolders.DisplayLayout.Bands[0].Columns)
            {
                if (column.Key == this.mFolderId)
                {
                    if (rbOneFolder.Checked)
                        column.CellActivation = Activation.AllowEdit;
                    else
                        column.CellActivation = Activation.ActivateOnly;
                }
            }
            // When the grid has rows, the last row's patient ID cell is activated and put into
            // edit mode with the caret at the start, so the user can type straight away.
            if (ugFolders.Rows.Count > 0)
            {
                ugFolders.Rows[ugFolders.Rows.Count - 1].Activate();
                ugFolders.Rows[ugFolders.Rows.Count - 1].Cells[msPatientIDColumnName].Activate();
                ugFolders.Select();
                ugFolders.PerformAction(UltraGridAction.EnterEditMode, false, false);
                ugFolders.ActiveCell.SelStart = 0;
                ugFolders.ActiveCell.SelLength = 0;
            }
        }

        private void ubAdd_Click(object sender, EventArgs e)
        {
            // Adds or reuses an entry row in whichever grid's mode button is checked. Many
            // handlers call it with null arguments.
            if (rbFolders.Checked) InsertNewFolderGridRow();
            if (rbExams.Checked) InsertNewExamGridRow();
        }

        private void ubDelete_Click(object sender, EventArgs e)
        {
            List<UltraGridRow> lRows = new List<UltraGridRow>();
            // Works on the grid of the current mode; the exam grid is used whenever Folders is not
            // checked.
            UltraGrid lugrSource = rbFolders.Checked ? ugFolders : ugExams;

            // ActiveCell exists, add ActiveRow to Selected rows.
            if (lugrSource.ActiveCell != null && !string.IsNullOrEmpty(lugrSource.ActiveCell.Row.Cells[0].Value.ToString()))
            {
                lugrSource.Selected.Rows.Add(lugrSource.ActiveRow);
            }

            // Selected rows are collected in grid order. An active row that is not selected is
            // added and ends the scan.
            if (lugrSource.ActiveRow != null)
            {
                // Compile list of Selected OR Activated rows, in case both are used in a delete action.
                foreach (UltraGridRow lugr in lugrSource.Rows)
                    if (lugr.Selected)
                        lRows.Add((UltraGridRow)lugr);
                    else if (lugr.IsActiveRow)
                    {
                        lRows.Add((UltraGridRow)lugr);
                        break;
                    }
            }

            if (lRows.Count > 0)
            {
                // Rows are deleted only after the user answers Yes. Delete(false) suppresses the
                // grid's own prompt, so the user is asked only once.
                if (MessageBoxCS.Show("Remove the selected items?", "Remove from list", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    foreach (UltraGridRow lugr in lRows)
                        lugr.Delete(false);
                }
            }
        }

        // Clear all of the error messages, grid parameters, and fields in the form.
        private void ubClear_Click(object sender, EventArgs e)
        {
            // The message label is cleared first, and SetErrorMessage does not beep for an empty
            // message.
            SetErrorMessage("");
            // Only the grid of the current mode is emptied here; PopulateFolders below then
            // rebinds both grids to new empty tables, and ubAdd_Click adds a fresh entry row.
            ClearVisibleGrid();

            // Currently, ugFolders is being used for grid formatting for clearing out the grid's header widths entirely. Need to resize the widths.
            StandardUltraGridLayout.ApplyGridColumnResizeProperties(ugFolders);

            // This is evaluated between the two clears. The Loan button stays enabled only if a
            // grid's first row has text in its first cell, which at this point can only be true of
            // the grid that was not cleared.
            btnLoan.Enabled = (ugFolders.Rows.Count > 0 && ugFolders.Rows[0].Cells[0].Value.ToString().Length > 0)
                           || (ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);

            PopulateFolders();
            ubAdd_Click(null, null);
        }

        private void addToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu items reuse the button handlers, so the menu and the buttons behave
            // the same way.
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

        #region ultragrid methods

        private void ugFolders_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            // Runs whenever a new table is bound to the folder grid. It turns LOAN_STATUS_KEY into
            // a dropdown of status descriptions sorted by description, and LOANED_OUT_KEY into a
            // check box that converts values through CheckEditorDataFilter.
            UltraGrid ugTemp = sender as UltraGrid;
            StandardUltraGridLayout.ApplyGridColumnResizeProperties(ugTemp);

            // The status lookup is loaded only the first time it is found empty; later layouts
            // reuse the rows already loaded.
            if (mdsLoanStatus.LOANED_FILM_STATUS.Rows.Count < 1) RISDataStore.getInstance().loadLookupTable(mdsLoanStatus);
            Infragistics.Win.BindableValueList vList = new Infragistics.Win.BindableValueList();
            DataView dv = new DataView(mdsLoanStatus.LOANED_FILM_STATUS, "", mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            vList.DataSource = dv;
            vList.DisplayMember = mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName;
            // The value list shares the form's BindingContext, so the DataView is bound in the
            // same context as the grids.
            vList.BindingContext = this.BindingContext;

            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName].ValueList = vList;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            e.Layout.Bands[0].Columns[msLoanedOutColumnName].Style = ColumnStyle.CheckBox;
            e.Layout.Bands[0].Columns[msLoanedOutColumnName].Editor.DataFilter = new Velneto.LandeTor.r2Common.Controls.Grids.CheckEditorDataFilter();

            StandardUltraGridLayout.PerformColumnAutoResize(ugTemp);

            // PATIENT_ID uses the configured ID mask and prompt character. Display shows both
            // literals and prompt characters, while copied text keeps the literals only;
            // ugFolders_KeyUp strips the mask again with MaskTextHelper.RemoveMask.
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskInput = ((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].PromptChar = ((SystemConfiguration)GUIConfiguration.getInstance()).MaskPromptChar;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskDisplayMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeBoth;
            e.Layout.Bands[0].Columns[msPatientIDColumnName].MaskClipMode = Infragistics.Win.UltraWinMaskedEdit.MaskMode.IncludeLiterals;
        }

        private void ugFolders_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Runs for each row the grid initializes, including rows created by AddNew. It
            // activates the row, puts the patient ID cell into edit mode with the caret at the
            // start, and stamps the row with the current folder mode.
            UltraGrid ugTemp = (UltraGrid)sender;
            e.Row.Activate();
            UltraGridCell cellTemp = e.Row.Cells[msPatientIDColumnName];
            ugTemp.ActiveCell = cellTemp;
            ugTemp.PerformAction(UltraGridAction.EnterEditMode, false, false);
            ugTemp.ActiveCell.SelStart = 0;
            ugTemp.ActiveCell.SelLength = 0;
            // ENTRY_MODE_KEY keeps 0 if no folder-mode button is checked.
            // ugFolders_AfterRowActivate reads the value back to restore the buttons when the row
            // is revisited.
            int liMode = 0;
            if (rbAllFolders.Checked) liMode = (int)FOLDER_SELECTION_MODE.ALL_FOLDERS;
            else if (rbOneFolder.Checked) liMode = (int)FOLDER_SELECTION_MODE.ONE_FOLDERS;
            else if (rbNewestFolder.Checked) liMode = (int)FOLDER_SELECTION_MODE.NEWEST_FOLDER;
            e.Row.Cells[msEntryModeColumnName].Value = liMode;
        }

        private void ugFolders_KeyDown(object sender, KeyEventArgs e)
        {
            // An unmodified Return or Tab is marked handled on key down; the lookup for that key
            // runs in ugFolders_KeyUp.
            if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab) && !e.Alt && !e.Control && !e.Shift) e.Handled = true;
        }

        private void ugFolders_KeyUp(object sender, KeyEventArgs e)
        {
            // Main entry point for Folders mode. On an unmodified Return or Tab in edit mode it
            // pads the patient ID, resolves the optional issuer, finds the patient's person key,
            // loads that patient's folders and open loans, and fills the grid through
            // SetPatientFolderRows. A second pass checks any folder identifier on the row and
            // refills the row for that one folder. Each failure writes a message to lblMessages
            // and returns, leaving the row as typed.
            if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab) && !e.Alt && !e.Control && !e.Shift)
            {
                bool mbCausedChange = false;
                SetErrorMessage("");
                UltraGrid ugTemp = sender as UltraGrid;
                UltraGridRow urRow = ugTemp.ActiveRow;
                int liMode = 0;
                if (rbAllFolders.Checked) liMode = (int)FOLDER_SELECTION_MODE.ALL_FOLDERS;
                else if (rbOneFolder.Checked) liMode = (int)FOLDER_SELECTION_MODE.ONE_FOLDERS;
                else if (rbNewestFolder.Checked) liMode = (int)FOLDER_SELECTION_MODE.NEWEST_FOLDER;
                // The row is stamped again with the current mode, because the mode buttons may
                // have changed since InitializeRow.
                urRow.Cells[msEntryModeColumnName].Value = liMode;
                // When no cell is active, the first cell, which is PATIENT_ID, is used.
                if (ugTemp.ActiveCell == null) ugTemp.ActiveCell = urRow.Cells[0];
                UltraGridCell ugc = ugTemp.ActiveCell;

                // Keys pressed while the cell is not in edit mode are ignored.
                if (!ugc.IsInEditMode) return;

                // The text of the first cell is trimmed and upper-cased before the mask literals
                // are removed, so wsPatID holds the bare ID.
                wsPatID = MaskTextHelper.RemoveMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, ugc.Row.Cells[0].Text.Trim().ToUpper());

                if (!ExtensionMethods.IsNullEmptyOrSpaces(wsPatID))
                {
                    // A short ID is left-padded with zeros to the configured length and written
                    // back with the mask applied. For example, with a length of 8, 12345 becomes
                    // 00012345.
                    if (wsPatID.Length < ((SystemConfiguration)GUIConfiguration.getInstance()).FilmBatchActionsPadPID)
                    {
                        wsPatID = wsPatID.PadLeft(((SystemConfiguration)GUIConfiguration.getInstance()).FilmBatchActionsPadPID, '0');
                        ugc.Row.Cells[0].Value = MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, wsPatID);
                    }
                }

                // The issuer key stays -1 when issuers are not used or when no authority has the
                // entered display name; GetPatientPersonKey passes it on either way.
                decimal liPatientIssuerKey = -1;
                string lsPatientIssuer = string.Empty;
                if (((SystemConfiguration)GUIConfiguration.getInstance()).UseAllPatientIDsOnBatchPatientFolderSearch)
                {
                    // The displayed Text of the issuer cell is used before its Value, so the name
                    // picked in the dropdown wins.
                    if (!string.IsNullOrEmpty(urRow.Cells[msPatientIssuerColumnName].Text))
                        lsPatientIssuer = urRow.Cells[msPatientIssuerColumnName].Text;
                    else if (!string.IsNullOrEmpty(urRow.Cells[msPatientIssuerColumnName].Value.ToString()))
                        lsPatientIssuer = urRow.Cells[msPatientIssuerColumnName].Value.ToString();

                    // A Return in the patient ID cell with no issuer does not search yet. It
                    // prefills an issuer, moves focus to the issuer cell and stops; the search
                    // runs on the next Return.
                    if (string.IsNullOrEmpty(lsPatientIssuer) && ugc.Column.Key == msPatientIDColumnName)
                    {
                        // The Assigning Authority should only be applied on the first Patient Folder row entered onto the grid.
                        if (ugTemp.Rows.Count == 1)
                        {
                            // On the first row, the active user's resource record supplies a
                            // default authority key stored as text, and it is used only when it
                            // parses as a decimal.
                            PersonResource.RESOURCE_IDRow prRow = mPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(ActiveUser);
                            if (prRow != null && !prRow.IsASSIGNING_AUTHORITYNull())
                            {
                                decimal lDefaultAuthority = 0;
                                if (decimal.TryParse(prRow.ASSIGNING_AUTHORITY, out lDefaultAuthority))
                                {
                                    urRow.Cells[msPatientIssuerColumnName].Value = mAssigningAuthority.ASSIGNING_AUTHORITY.FindByASSIGNING_AUTHORITY_KEY(lDefaultAuthority).DISPLAY_NAME;
                                }
                            }
                        }
                        else
                        {
                            // Later rows copy the issuer value of the first grid row.
                            urRow.Cells[msPatientIssuerColumnName].Value = ugTemp.Rows[0].Cells[msPatientIssuerColumnName].Value;
                        }

                        e.Handled = true;
                        urRow.Cells[msPatientIssuerColumnName].Activate();
                        ugTemp.PerformAction(UltraGridAction.EnterEditMode, false, false);
                        return;
                    }
                    else if (string.IsNullOrEmpty(lsPatientIssuer) && ugc.Column.Key == msPatientIssuerColumnName)
                    {
                        e.Handled = true;
                        return;
                    }

                    // The display name is matched to its key. Single quotes are doubled so the
                    // Select expression stays valid; for example A'B becomes A''B inside the
                    // filter.
                    AssigningAuthority.ASSIGNING_AUTHORITYRow[] arAssigningAuthority = mAssigningAuthority.ASSIGNING_AUTHORITY.Select(mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn + " = '" + lsPatientIssuer.Replace("'", "''") + "'") as AssigningAuthority.ASSIGNING_AUTHORITYRow[];

                    if (arAssigningAuthority.Length > 0)
                        liPatientIssuerKey = arAssigningAuthority[0].ASSIGNING_AUTHORITY_KEY;
                }

                // Set once the patient's data is loaded. In Single Folder mode it lets the method
                // stop early while the folder cell is still blank.
                bool lbMatchingPacs = false;

                // Only leave if the PID is valid.
                if (!ExtensionMethods.IsNullEmptyOrSpaces(this.wsPatID))
                {
                    // The last-search values are recorded before the lookup, so they also reflect
                    // searches that fail.
                    this.wsPatIDlast = wsPatID;
                    this.wsPatIssuerLast = liPatientIssuerKey;
                    this.mRowChangedLast = this.mRowChanged;
                    this.mLastMode = liMode;

                    decimal ldPersonKey = GetPatientPersonKey(wsPatID, liPatientIssuerKey);

                    // Values below 1 cover the 0 that GetPatientPersonKey returns for an empty ID
                    // or when no patient matches.
                    if (ldPersonKey < 1)
                    {
                        if (((SystemConfiguration)GUIConfiguration.getInstance()).UseAllPatientIDsOnBatchPatientFolderSearch)
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} Issuer: {1} found.");
                            SetErrorMessage(string.Format(lsMsg, MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, wsPatID), lsPatientIssuer));
                        }
                        else
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("No patient information for Patient ID: {0} found.");
                            SetErrorMessage(string.Format(lsMsg, MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, wsPatID)));
                        }

                        return;
                    }

                    // The fetched data is kept unchanged in mdsRetrievedOriginal and merged into a
                    // new working DataSet, because the later filtering deletes rows from the
                    // working copy only.
                    mdsRetrievedOriginal = GetPatientLoans(ldPersonKey);
                    mdsRetrieved = new PatientFolderDetail();
                    mdsRetrieved.Merge(mdsRetrievedOriginal);
                    validPatient = true;
                    lbMatchingPacs = true;

                    if (mdsRetrieved.PATIENT_FOLDER.Rows.Count < 1)
                    {
                        string lsMsg = GUIIntercept.ApplyTranslation("No folders for Patient ID: {0} found.");
                        SetErrorMessage(string.Format(lsMsg, MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, wsPatID)));
                        wsPatID = "";        // Patient Folder can't be found, so clear it out to avoid accidental saving.  
                        return;
                    }

                    // Constraints are off while the folder table is emptied and refilled, so
                    // removing the parent folder rows for a moment does not conflict with the
                    // DataSet's relations.
                    mdsRetrieved.EnforceConstraints = false;

                    // Order the patient folder DataSet based on the folder number, allowing for selection of the latest folder in one click.
                    PatientFolderDetail.PATIENT_FOLDERDataTable dtPatientFolderWorking = new PatientFolderDetail.PATIENT_FOLDERDataTable();
                    // Select with an empty filter and a sort returns every folder ordered by
                    // ascending folder number. Importing them into a new table and merging it back
                    // leaves the folder table in that order.
                    PatientFolderDetail.PATIENT_FOLDERRow[] arPatientFolderOrdered = (PatientFolderDetail.PATIENT_FOLDERRow[])this.mdsRetrieved.PATIENT_FOLDER.Select("", DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName);
                    foreach (PatientFolderDetail.PATIENT_FOLDERRow drFolder in arPatientFolderOrdered)
                        dtPatientFolderWorking.ImportRow(drFolder);
                    mdsRetrieved.PATIENT_FOLDER.Clear();
                    mdsRetrieved.PATIENT_FOLDER.Merge(dtPatientFolderWorking);
                    
                    mdsRetrieved.EnforceConstraints = true;

                    // The person key is written to the row before the mode-specific handling
                    // below.
                    urRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value = mdsRetrieved.PERSON[0].PERSON_KEY;

                    
                    // Single Folder mode pauses here. The folder identifier cell becomes editable,
                    // gets a dropdown of this patient's folder types when folders are identified
                    // by type, and receives focus. While that cell is blank the method returns,
                    // and the next Return comes back through this path with a value to check.
                    if (this.rbOneFolder.Checked)
                    {
                        e.Handled = true;
                        SetErrorMessage("");
                        CreatePatientFolderTypesList(ugTemp, urRow.Cells[mFolderId], mdsRetrieved);
                        urRow.Cells[mFolderId].Activate();
                        bool lbTemp = ugTemp.ActiveCell.IsInEditMode;
                        ugTemp.PerformAction(UltraGridAction.EnterEditMode, false, false);

                        // The caret is reset only for text-style cells; a DropDownList cell has no
                        // text selection to move.
                        if (ugTemp.ActiveCell.Column.Style != ColumnStyle.DropDownList)
                        {
                            ugTemp.ActiveCell.SelStart = 0;
                            ugTemp.ActiveCell.SelLength = 0;
                        }
                        if (lbMatchingPacs && string.IsNullOrEmpty(urRow.Cells[mFolderId].Text.Trim())) return;
                    }

                    // All Folders and Latest Folder modes, and Single Folder mode with an
                    // identifier already entered, fill the grid now.
                    mbCausedChange = SetPatientFolderRows(mdsRetrieved, urRow, lsPatientIssuer);

                    // When nothing was filled, the row's person key is set back to zero.
                    if (!mbCausedChange)
                        urRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].SetValue(decimal.Zero, false);
                }

                // Second pass, reached after a successful patient lookup on this row: whatever is
                // in the folder identifier column is validated and used to select one folder.
                if (validPatient)
                {
                    string lsFolderValue = urRow.Cells[mFolderId].Text.Trim();
                    if (!ExtensionMethods.IsNullEmptyOrSpaces(lsFolderValue))
                    {
                        string lsFolderColumn;
                        decimal ldValue = -1;
                        // When folders are identified by type, the description is mapped to its
                        // type key through the lookup table, and it must match at most one of this
                        // patient's folders. For example, two folders of the same type produce the
                        // "not unique" message.
                        if (((SystemConfiguration)GUIConfiguration.getInstance()).FilmBatchActionsByFolderType)
                        {
                            DataRow[] drLocation = mLocations.PATIENT_FOLDER_TYPE.Select(mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName + " = '" + lsFolderValue.Replace("'", "''") + "'");
                            if (drLocation.Length < 1)
                            {
                                string lsMsg = GUIIntercept.ApplyTranslation("Folder type: {0} is not a valid folder type.");
                                SetErrorMessage(String.Format(lsMsg, ugc.Text.Trim()));
                                return;
                            }

                            lsFolderValue = drLocation[0][mLocations.PATIENT_FOLDER_TYPE.PATIENT_FOLDER_TYPE_KEYColumn].ToString();
                            lsFolderColumn = DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName;

                            PatientFolderDetail.PATIENT_FOLDERRow[] patientFolderArray = (PatientFolderDetail.PATIENT_FOLDERRow[])mdsRetrieved.PATIENT_FOLDER.Select(mdsRetrieved.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn + "=" + lsFolderValue);
                            if (patientFolderArray.Length > 1)
                            {
                                string lsMsg = GUIIntercept.ApplyTranslation("Folder Type: {0} is not unique for this patient.");
                                SetErrorMessage(String.Format(lsMsg, ugc.Text.Trim()));
                                return;
                            }
                        }
                        else
                        {
                            // When folders are identified by number, the text must parse as a
                            // decimal before it is used in the filter.
                            if (decimal.TryParse(lsFolderValue.Trim(), out ldValue))
                            {
                                lsFolderColumn = DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName;
                            }
                            else
                            {
                                string lsMsg = GUIIntercept.ApplyTranslation("Folder Number: {0} is not a valid folder number.");
                                SetErrorMessage(String.Format(lsMsg, ugc.Text.Trim()));
                                return;
                            }
                        }

                        // Always reset the mdsRetrieved.
                        mdsRetrieved = new PatientFolderDetail();
                        mdsRetrieved.Merge(mdsRetrievedOriginal);
                        // Finds the chosen folder among all of the patient's folders, by
                        // FOLDER_TYPE_KEY or by FOLDER_NUMBER depending on the branch taken above.
                        DataRow[] drPatFolder = mdsRetrieved.PATIENT_FOLDER.Select(lsFolderColumn + " = '" + lsFolderValue + "'");
                        if (drPatFolder.Length < 1)
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("Folder Number: {0} could not be found for Patient: {1}.");
                            SetErrorMessage(String.Format(lsMsg, ugc.Text.Trim(), MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, urRow.Cells[msPatientIDColumnName].Value.ToString())));
                            return;
                        }

                        // ldValue now holds the real folder number of the match, even when the
                        // user entered a folder type.
                        ldValue = (decimal)drPatFolder[0][DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName];
                        // Folder Keys also need to be checked, especially if the system is configured for non-digital folders only
                        if (ldValue == decimal.Zero)
                        {
                            // Folder number 0 is refused as the digital-study folder, and no row
                            // is filled for it.
                            SetErrorMessage(GUIIntercept.ApplyTranslation("Folder Number 0 is the folder defined for Digital studies, and cannot be loaned out."));
                            return;
                        }

                        if (ldValue > -1 && validPatient)
                        {   // User typed in a folder number in the folder column, and the patient has valid folders
                            urRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value = ldValue;
                            mbCausedChange = SetPatientFolderRows(mdsRetrieved, urRow, lsPatientIssuer);
                            if (!mbCausedChange)
                            {
                                // In folder-type mode a failed fill clears the folder number
                                // written just above, so the row does not keep a number for a
                                // folder that was not added.
                                if (mFolderId == msFolderTypeColumnName)
                                {
                                    urRow.Cells[mdsRetrieved.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value = System.DBNull.Value;
                                }
                            }
                        }

                    }   // end if

                }   // end if

                // HasChanges is only ever turned on here; Save and cancel1_PreAction are the
                // places that turn it off.
                if (!this.HasChanges) this.HasChanges = mbCausedChange;
            }
        }

        private void CreatePatientFolderTypesList(UltraGrid ug, UltraGridCell cell, PatientFolderDetail pfd)
        {
            // In folder-type mode, the given cell gets a validating dropdown of this patient's
            // folder type descriptions, sorted by description. Folders with no type, or with a
            // type key missing from the lookup, are left out. In every mode the folder identifier
            // column is then made editable for all rows.
            if (mFolderId == msFolderTypeColumnName)
            {
                // build valuelist from patient folder types for patient folders
                DataTable types = new DataTable();
                types.Columns.Add("DESCRIPTION");
                foreach (PatientFolderDetail.PATIENT_FOLDERRow folder in pfd.PATIENT_FOLDER)
                {
                    if (!folder.IsFOLDER_TYPE_KEYNull())
                    {
                        PatientFolderLocation.PATIENT_FOLDER_TYPERow row = mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(folder.FOLDER_TYPE_KEY);
                        if (row != null)
                        {
                            DataRow newRow = types.NewRow();
                            newRow["DESCRIPTION"] = row.DESCRIPTION;
                            types.Rows.Add(newRow);
                        }
                    }
                }

                Infragistics.Win.BindableValueList vList = new Infragistics.Win.BindableValueList();
                // The sort and display member use the lookup's DESCRIPTION column name, which
                // matches the single column added to the temporary table.
                DataView dv = new DataView(types, "", mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
                vList.DataSource = dv;
                vList.DisplayMember = mLocations.PATIENT_FOLDER_TYPE.DESCRIPTIONColumn.ColumnName;
                vList.BindingContext = this.BindingContext;

                cell.ValueList = vList;
                cell.Style = ColumnStyle.DropDownValidate;
            }
            foreach (UltraGridColumn column in ug.DisplayLayout.Bands[0].Columns)
            {
                if (column.Key == this.mFolderId)
                {
                    column.CellActivation = Activation.AllowEdit;
                }
            }
        }

        private decimal GetPatientPersonKey(string asPatientID, decimal aPatientIssuer)
        {
            // Verify that the PID exists in the RIS before going forward.
            decimal ldPatPersonKey = 0;
            // An empty ID returns 0 without calling the data store.
            if (asPatientID.Length < 1) return 0;
            
            PatientDetail lDSPatientDetail = new PatientDetail();

            // The ID is upper-cased and trimmed again here, and the first PATIENT_ID_LIST row
            // returned supplies the person key; an empty list leaves the result at 0.
            lDSPatientDetail = RISDataStore.getInstance().getPatientDetailByPatientID(asPatientID.ToUpper().Trim(), aPatientIssuer).patientDetail;

            if (lDSPatientDetail.PATIENT_ID_LIST.Rows.Count > 0)
            {
                ldPatPersonKey = lDSPatientDetail.PATIENT_ID_LIST[0].PATIENT_PERSON_KEY;
            }

            return ldPatPersonKey;
        }

        private PatientFolderDetail GetPatientLoans(decimal adPersonKey)
        {
            // Fetches all folder data for the person, then replaces its LOAN table with only the
            // loans still out according to msLoanedFilter. Returned loans therefore never reach
            // the grid logic.
            PatientFolderDetail pfdTemp = new PatientFolderDetail();
            pfdTemp = RISDataStore.getInstance().getPatientFolderByPatientKey(adPersonKey).patientFolderDetail;
            PatientFolderDetail.LOANDataTable dtLoanWorking = new PatientFolderDetail.LOANDataTable();
            PatientFolderDetail.LOANRow[] laoRow = (PatientFolderDetail.LOANRow[])pfdTemp.LOAN.Select(msLoanedFilter);
            foreach (PatientFolderDetail.LOANRow loanrow in laoRow) dtLoanWorking.ImportRow(loanrow);

            // Constraints are suspended while the LOAN table is cleared and refilled, and turned
            // back on once the open loans are merged in.
            pfdTemp.EnforceConstraints = false;
            pfdTemp.LOAN.Clear();
            pfdTemp.LOAN.Merge(dtLoanWorking);
            pfdTemp.EnforceConstraints = true;

            return pfdTemp;
        }
        private void ugExams_Click(object sender, EventArgs e)
        {
            // On a click in the exam grid, row selection is cleared when a cell is active. If the
            // PACS SPS ID cell is in edit mode with no text selected, its whole text is selected
            // so that typing replaces it.
            UltraGrid ugTemp = sender as UltraGrid;
            try
            {
                if (ugTemp.ActiveRow != null)
                { 
                    if (ugTemp.ActiveCell != null)
                        ugTemp.Selected.Rows.Clear();
                    
                    if (ugTemp.ActiveRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].IsInEditMode)
                    {
                        if (ugTemp.ActiveRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].IsActiveCell && ugTemp.ActiveRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].SelText.Trim().Length == 0)
                        { ugTemp.ActiveRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].SelectAll(); }
                    }
                }
            }
            catch (NotSupportedException) { }
        }

        private void ugFolders_Click(object sender, EventArgs e)
        {
            // Folder-grid counterpart of ugExams_Click, working on the PATIENT_ID cell.
            UltraGrid ugTemp = sender as UltraGrid;
            try
            {
                if (ugTemp.ActiveRow != null)
                {
                    // A click action would not cause a ActiveCell to be generated. Therefore, check if sender is null.
                    if (ugFolders.ActiveCell != null || e == null)
                    {
                        ugFolders.Selected.Rows.Clear();
                        VSDebug.WriteLine("clearing");

                    }

                    if (ugTemp.ActiveRow.Cells[msPatientIDColumnName].IsInEditMode)
                    {
                        if (ugTemp.ActiveRow.Cells[msPatientIDColumnName].IsActiveCell && ugTemp.ActiveRow.Cells[msPatientIDColumnName].SelText.Trim().Length == 0)
                        { ugTemp.ActiveRow.Cells[msPatientIDColumnName].SelectAll(); }
                    }
                }
            }
            catch (NotSupportedException) { }
        }

        private void ugFolders_AfterRowActivate(object sender, EventArgs e)
        {
            // Each activation resets the per-row lookup state, restores the folder-mode buttons
            // from the row's ENTRY_MODE_KEY, and sets which cells can be edited.
            UltraGrid ug = sender as UltraGrid;
            int liTempMode = 0;
            mRowChangedLast = mRowChanged;
            wsPatID = String.Empty;
            validPatient = false;
            wsFolderNumber = -1;
            mRowChanged++;

            // A stored mode that is not one of the three folder modes, or that does not parse,
            // leaves the buttons as they are.
            if (int.TryParse(ug.ActiveRow.Cells[msEntryModeColumnName].Value.ToString(), out liTempMode))
            {
                switch (liTempMode)
                {
                    case (int)FOLDER_SELECTION_MODE.ALL_FOLDERS:
                        rbAllFolders.Checked = true;
                        break;
                    case (int)FOLDER_SELECTION_MODE.ONE_FOLDERS:
                        rbOneFolder.Checked = true;
                        break;
                    case (int)FOLDER_SELECTION_MODE.NEWEST_FOLDER:
                        rbNewestFolder.Checked = true;
                        break;
                }
            }

            // A row that already shows a patient name becomes fully read-only, while an unfilled
            // row allows only the patient ID and issuer. These are column settings, so they apply
            // to the whole grid until the next activation changes them.
            if (ug.ActiveRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                foreach (UltraGridColumn column in ug.DisplayLayout.Bands[0].Columns)
                {
                    column.CellActivation = Activation.Disabled;
                }
            else
            {
                foreach (UltraGridColumn column in ug.DisplayLayout.Bands[0].Columns)
                {
                    if (column.Key == msPatientIDColumnName || column.Key == msPatientIssuerColumnName)
                    {
                        column.CellActivation = Activation.AllowEdit;
                        continue;
                    }

                    column.CellActivation = Activation.Disabled;
                }

                // On an unfilled row, focus moves to the patient ID cell.
                ug.ActiveRow.Cells[msPatientIDColumnName].Activate();
            }
        }

        private void ugFolders_Error(object sender, Infragistics.Win.UltraWinGrid.ErrorEventArgs e)
        {
            // Handles data errors raised by the folder grid.
            UltraGrid ugTemp = sender as UltraGrid;

            if (e.DataErrorInfo != null)
            {
                // A value rejected in the patient ID cell is kept. The mask is dropped, the raw
                // value is stored and the mask is restored, and the grid's own error handling is
                // cancelled.
                if (e.DataErrorInfo.Cell.Column.Key == msPatientIDColumnName)
                {
                    e.DataErrorInfo.Cell.Column.MaskInput = "";
                    e.DataErrorInfo.Cell.Value = e.DataErrorInfo.InvalidValue;
                    e.DataErrorInfo.Cell.Column.MaskInput = ((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat;
                    e.Cancel = true;
                }
                else
                {
                    // In any other column, the message "<column caption> is not a valid value." is
                    // shown unless another message is already on the label. The cell text is then
                    // selected and the grid's own error handling is cancelled.
                    if (lblMessages.Text.Length < 1)
                    {
                        string lsMsg = GUIIntercept.ApplyTranslation("{0} is not a valid value.");
                        SetErrorMessage(
                            String.Format(
                            lsMsg,
                            e.DataErrorInfo.Cell.Column.Header.Caption
                            )
                            );
                    }
                    ugTemp.ActiveCell.SelectAll();
                    e.Cancel = true;
                }
            }
        }

        private void ugFolders_Leave(object sender, EventArgs e)
        {
            // Commits an edit that is still in progress when focus leaves the grid, so the typed
            // value reaches the bound table.
            UltraGrid ugTemp = sender as UltraGrid;
            if (ugTemp.ActiveCell != null)
                if (ugTemp.ActiveCell.IsInEditMode)
                    ugTemp.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        private void ugExams_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            // Exam-grid counterpart of ugFolders_InitializeLayout. It adds a modality dropdown,
            // and loads the modality lookup the first time it is found empty.
            UltraGrid ugTemp = sender as UltraGrid;
            StandardUltraGridLayout.ApplyGridColumnResizeProperties(ugTemp);

            if (mdsModalities.MODALITY.Rows.Count < 1) RISDataStore.getInstance().loadLookupTable(mdsModalities);
            Infragistics.Win.BindableValueList vListModalities = new Infragistics.Win.BindableValueList();
            DataView dvModalities = new DataView(mdsModalities.MODALITY, "", mdsModalities.MODALITY.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            vListModalities.DataSource = dvModalities;
            vListModalities.DisplayMember = mLocations.PATIENT_FOLDER_LOCATION.DESCRIPTIONColumn.ColumnName;
            vListModalities.BindingContext = this.BindingContext;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.PPS.MODALITY_KEYColumn.ColumnName].ValueList = vListModalities;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.PPS.MODALITY_KEYColumn.ColumnName].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;

            if (mdsLoanStatus.LOANED_FILM_STATUS.Rows.Count < 1) RISDataStore.getInstance().loadLookupTable(mdsLoanStatus);
            Infragistics.Win.BindableValueList vListStatus = new Infragistics.Win.BindableValueList();
            DataView dvStatus = new DataView(mdsLoanStatus.LOANED_FILM_STATUS, "", mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName, DataViewRowState.CurrentRows);
            vListStatus.DataSource = dvStatus;
            vListStatus.DisplayMember = mdsLoanStatus.LOANED_FILM_STATUS.DESCRIPTIONColumn.ColumnName;
            vListStatus.BindingContext = this.BindingContext;

            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName].ValueList = vListStatus;
            e.Layout.Bands[0].Columns[DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName].Style = Infragistics.Win.UltraWinGrid.ColumnStyle.DropDownList;
            e.Layout.Bands[0].Columns[msLoanedOutColumnName].Style = ColumnStyle.CheckBox;
            e.Layout.Bands[0].Columns[msLoanedOutColumnName].Editor.DataFilter = new Velneto.LandeTor.r2Common.Controls.Grids.CheckEditorDataFilter();

            StandardUltraGridLayout.PerformColumnAutoResize(ugTemp);
        }

        private void ugExams_InitializeRow(object sender, Infragistics.Win.UltraWinGrid.InitializeRowEventArgs e)
        {
            // Focuses the PACS SPS ID cell of each initialized row in edit mode. The caret is
            // reset only when edit mode was actually entered.
            UltraGrid ugTemp = (UltraGrid)sender;
            e.Row.Activate();
            UltraGridCell cellTemp = e.Row.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName];
            ugTemp.ActiveCell = cellTemp;
            ugTemp.PerformAction(UltraGridAction.EnterEditMode, false, false);
            if (ugTemp.ActiveCell != null)
            {
                if (ugTemp.ActiveCell.IsInEditMode)
                {
                    ugTemp.ActiveCell.SelStart = 0;
                    ugTemp.ActiveCell.SelLength = 0;
                }
            }
        }

        private void ugExams_KeyDown(object sender, KeyEventArgs e)
        {
            // An unmodified Return or Tab is marked handled on key down; the lookup runs in
            // ugExams_KeyUp.
            if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab) && !e.Alt && !e.Control && !e.Shift) e.Handled = true;
        }

        private void ugExams_KeyUp(object sender, KeyEventArgs e)
        {
            // Main entry point for Exams mode. An unmodified Return or Tab in the PACS SPS ID cell
            // upper-cases the ID and fetches the folder data of that procedure step. Unknown IDs,
            // steps without a folder and folder number 0 are rejected with a message. Otherwise
            // the folders are ordered by number and the data goes to SetPatientFolderRows with no
            // issuer.
            if ((e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab) && !e.Alt && !e.Control && !e.Shift)
            {
                bool mbCausedChange = false;
                SetErrorMessage("");
                UltraGrid ugTemp = sender as UltraGrid;
                UltraGridRow urRow = ugTemp.ActiveRow;
                if (ugTemp.ActiveCell == null && urRow != null)
                {
                    ugTemp.ActiveCell = urRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName];
                }
                UltraGridCell ugc = ugTemp.ActiveCell;

                if (urRow != null)
                {
                    if (ugc.Column.Key == DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName)
                    {
                        string lsPACSID = ugc.Text.Trim().ToUpper();
                        // An empty ID does nothing; the upper-cased ID is written back to the cell
                        // before the lookup.
                        if (lsPACSID.Length < 1) return;
                        ugc.Value = lsPACSID;

                        try
                        {
                            mdsRetrieved = RISDataStore.getInstance().getPatientFolderByPACSSPSID(lsPACSID).patientFolderDetail;
                        }
                        catch (Exception eTemp)
                        {
                            // A service error whose message contains
                            // PACSSPSDoesNotBelongToAPatientFolder gets the translated "not found"
                            // text; the message of any other error is shown as it is.
                            if (eTemp.Message.Contains("PACSSPSDoesNotBelongToAPatientFolder"))
                            {
                                string lsMsg = GUIIntercept.ApplyTranslation("{0} {1} was not found.");
                                SetErrorMessage((String.Format(
                                    lsMsg,
                                    GUIIntercept.ApplyTranslation("PACS_SPS_ID"),
                                    lsPACSID)
                                    ));
                                return;
                            }
                            SetErrorMessage(eTemp.Message);
                            return;
                        }
                        if (mdsRetrieved.PERSON.Rows.Count < 1)
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("{0} {1} was not found.");
                            SetErrorMessage((String.Format(
                                lsMsg,
                                GUIIntercept.ApplyTranslation("PACS_SPS_ID"),
                                lsPACSID)
                                ));
                            return;
                        }

                        if (mdsRetrieved.PATIENT_FOLDER.Rows.Count < 1)
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("{0}: {1} does not belong to a folder.");
                            SetErrorMessage((String.Format(
                                lsMsg,
                                GUIIntercept.ApplyTranslation("PACS_SPS_ID"),
                                lsPACSID)
                                ));
                            return;
                        }

                        // Only the first folder row is checked for the digital-study folder number
                        // 0.
                        if (mdsRetrieved.PATIENT_FOLDER[0].FOLDER_NUMBER == decimal.Zero)
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("{0}: {1} is a Digital study, and is not available to loan out.");
                            SetErrorMessage((String.Format(
                                lsMsg,
                                GUIIntercept.ApplyTranslation("PACS_SPS_ID"),
                                lsPACSID)
                                ));
                            return;
                        }

                        // The folders are reordered by folder number with constraints off, in the
                        // same way as in ugFolders_KeyUp.
                        mdsRetrieved.EnforceConstraints = false;

                        // Order the patient folder DataSet based on the folder number, allowing for selection of the latest folder in one click.
                        PatientFolderDetail.PATIENT_FOLDERDataTable dtPatientFolderWorking = new PatientFolderDetail.PATIENT_FOLDERDataTable();
                        PatientFolderDetail.PATIENT_FOLDERRow[] arPatientFolderOrdered = (PatientFolderDetail.PATIENT_FOLDERRow[])this.mdsRetrieved.PATIENT_FOLDER.Select("", DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName);
                        foreach (PatientFolderDetail.PATIENT_FOLDERRow drFolder in arPatientFolderOrdered)
                            dtPatientFolderWorking.ImportRow(drFolder);
                        mdsRetrieved.PATIENT_FOLDER.Clear();
                        mdsRetrieved.PATIENT_FOLDER.Merge(dtPatientFolderWorking);

                        mdsRetrieved.EnforceConstraints = true;

                        urRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value = mdsRetrieved.PERSON[0].PERSON_KEY;
                        // The ID of the first procedure step goes into the hidden
                        // PERFORMED_PROCEDURE_STEP_ID column, which Save collects and sends to
                        // loanExam.
                        urRow.Cells[DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value = mdsRetrieved.PPS[0].PERFORMED_PROCEDURE_STEP_ID;
                        mbCausedChange = SetPatientFolderRows(mdsRetrieved, urRow, "");
                    }

                    // As in the folder grid, only a successful fill can turn HasChanges on.
                    if (!this.HasChanges) this.HasChanges = mbCausedChange;
                }
            }
        }

        private void ugExams_Error(object sender, Infragistics.Win.UltraWinGrid.ErrorEventArgs e)
        {
            UltraGrid ugTemp = sender as UltraGrid;
            // Every data error in the exam grid gets the same message, with the column caption
            // joined to the text before translation. The cell text is then selected and the grid's
            // error handling is cancelled.
            if (lblMessages.Text.Length < 1)
            {
                SetErrorMessage(GUIIntercept.ApplyTranslation(e.DataErrorInfo.Cell.Column.Header.Caption + " is not a valid value."));
            }
            ugTemp.ActiveCell.SelectAll();
            e.Cancel = true;
        }

        private void ugExams_Leave(object sender, EventArgs e)
        {
            // Commits an edit that is still in progress when focus leaves the exam grid.
            UltraGrid ugTemp = sender as UltraGrid;
            if (ugTemp.ActiveCell != null)
                if (ugTemp.ActiveCell.IsInEditMode)
                    ugTemp.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        private void ugExams_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGrid ug = sender as UltraGrid;

            // Same locking rule as the folder grid: a filled row is read-only, and an unfilled row
            // allows only the PACS SPS ID column.
            if (ug.ActiveRow.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                foreach (UltraGridColumn column in ug.DisplayLayout.Bands[0].Columns)
                {
                    column.CellActivation = Activation.Disabled;
                }
            else
            {
                foreach (UltraGridColumn column in ug.DisplayLayout.Bands[0].Columns)
                {
                    if (column.Key == DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName)
                    {
                        column.CellActivation = Activation.AllowEdit;
                        continue;
                    }

                    column.CellActivation = Activation.Disabled;
                }

                ug.ActiveRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].Activate();
            }
        }


        #endregion


        private void ContextAwareFolderLoan_FormClosing(object sender, FormClosingEventArgs e)
        {
            // mClosing is set first, so messages raised while the open edits are committed do not
            // beep.
            mClosing = true;
            ugFolders.PerformAction(UltraGridAction.ExitEditMode, false, false);
            ugExams.PerformAction(UltraGridAction.ExitEditMode, false, false);
        }

        private void ContextAwareFolderLoan_SELECTEDPrint(object sender, EventArgs e)
        {
            // Shows a notice and records an EXPORT_PATIENTFOLDER PHI export event for the current
            // context's patient, order and requested procedure; nothing is printed.
            SetErrorMessage(GUIIntercept.ApplyTranslation("Not really printing - just logging an export event."));
            RISDataStore.getInstance().recordPHIExportEvent(TransactionType.EXPORT_PATIENTFOLDER, CurrentContext.PatientPK, 0, CurrentContext.OrderID,
                                                        CurrentContext.RequestedProcID, 0, 0, 0, "Test Print Export PHI");
        }

        private void ContextAwareFolderLoan_KeyUp(object sender, KeyEventArgs e)
        {
            // Reacts to top-row digit keys with codes 49 to 56 (Keys.D1 to Keys.D8), or to
            // numeric-pad codes 97 to 104 (NumPad1 to NumPad8) pressed without modifiers. Such a
            // key makes sure the grid of the current mode has an entry row.
            if (!((int)e.KeyCode <= 48 || (int)e.KeyCode >= 57) || ((int)e.KeyCode > 96 && (int)e.KeyCode < 105 && !e.Shift && !e.Control && !e.Alt))
            {
                if (rbFolders.Checked)
                {
                    if (ugFolders.Rows.Count < 1)
                    {
                        ubAdd_Click(null, null);
                    }
                }
                else if (rbExams.Checked)
                {
                    if (ugExams.Rows.Count < 1) ubAdd_Click(null, null);
                    // In Exams mode the key is also passed to ugExams_KeyUp, which acts only on
                    // Return or Tab.
                    ugExams_KeyUp(ugExams, e);
                }
            }
        }

        private void ContextAwareFolderLoan_Shown(object sender, EventArgs e)
        {
            this.SuspendLayout();
            SetErrorMessage("");    // Pin Query sets message before it displays.
            // First data load of the form, since it is configured not to get data on load.
            getData();
            // dwcPatFolder is taken out of mSaveables after loading; Save adds it back only for
            // the validation step.
            mSaveables.Remove(dwcPatFolder);
            PatientFolderLocation Locations = new PatientFolderLocation();
            Locations = (PatientFolderLocation)RISDataStore.getInstance().getLookupTable(Locations.DataSetName);
            // The cached location table is copied, so the blank row added below does not end up in
            // the shared lookup.
            PatientFolderLocation.PATIENT_FOLDER_LOCATIONDataTable LocationCopy = (PatientFolderLocation.PATIENT_FOLDER_LOCATIONDataTable)Locations.PATIENT_FOLDER_LOCATION.Copy();
            // A blank entry with key -1 is added when none exists. It gives the combo an empty
            // choice, which Save treats as no location chosen.
            if (LocationCopy.FindByPATIENT_FOLDER_LOCATION_KEY(-1) == null)
            {
                PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow tempRow = (PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow)LocationCopy.NewRow();
                tempRow.PATIENT_FOLDER_LOCATION_KEY = -1;
                tempRow.DESCRIPTION = " ";
                tempRow.NAME = " ";
                tempRow.FROM_DATE = DateTime.Now;
                tempRow.TO_DATE = DateTime.Now;
                tempRow.ORG_STRUCTURE_KEY = (decimal)((SystemConfiguration)GUIConfiguration.getInstance()).DefaultOrgStructureKey;
                tempRow.FOLDER_LOCATION_TYPE = "N";
                tempRow.ACTIVE = "Y";
                tempRow.LAST_UPDATED = System.DateTime.Now;
                LocationCopy.AddPATIENT_FOLDER_LOCATIONRow(tempRow);
            }

            LocationCopy.DefaultView.RowFilter = "ACTIVE = 'Y'";
            LocationCopy.DefaultView.Sort = LocationCopy.DESCRIPTIONColumn.ColumnName + " ASC";
            // When location filtering is configured, this assignment replaces the ACTIVE filter
            // instead of adding to it, so only the PERMANENT condition applies.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).FilterPatientFolderLocations) LocationCopy.DefaultView.RowFilter = "PERMANENT = 'N' or PERMANENT is null";
            cmbLocations.DataSource = LocationCopy.DefaultView;
            cmbLocations.DisplayMember = LocationCopy.DESCRIPTIONColumn.ColumnName;
            cmbLocations.ValueMember = LocationCopy.PATIENT_FOLDER_LOCATION_KEYColumn.ColumnName;

            //  Override the mode for this, "Exams" mode is acceptable as the default for batch loan, but not for manual loan.
            if (UserPreferenceContainer.getInstance().FilmManagementDefaultToExamMode)
            {
                // The exam-mode user preference decides the start mode. It uses the same control
                // settings as rbExams_Click and adds an entry row to an empty grid.
                rbExams.Checked = true;
                ugExams.Enabled = true;
                ugExams.Visible = true;
                ugFolders.Enabled = false;
                ugFolders.Visible = false;
                ugbFolderMode.Enabled = false;
                ugbFolderMode.Visible = false;
                if (ugExams.Rows.Count < 1) ubAdd_Click(null, null);
            }
            else
            {
                rbFolders.Checked = true;
                ugbFolderMode.Enabled = true;
                // Set the folder/exam loan entry mode to the user's last selection
                string lsInitMode = UserPreferenceContainer.getInstance(RISDataStore.getInstance().UserName).FolderSelectionMode;

                string lsOne = FOLDER_SELECTION_MODE.ONE_FOLDERS.ToString();
                string lsNewest = FOLDER_SELECTION_MODE.NEWEST_FOLDER.ToString();
                string lsAll = FOLDER_SELECTION_MODE.ALL_FOLDERS.ToString();
                if (lsInitMode == lsAll)
                    this.rbAllFolders.Checked = true;
                else if (lsInitMode == lsNewest)
                    this.rbNewestFolder.Checked = true;
                else if (lsInitMode == lsOne)
                    this.rbOneFolder.Checked = true;
                else
                    this.rbAllFolders.Checked = true;

                ugExams.Enabled = false;
                ugExams.Visible = false;
                ugFolders.Enabled = true;
                ugFolders.Visible = true;
                ugbFolderMode.Visible = true;
                ugbFolderMode.Visible = true;
                if (ugFolders.Rows.Count < 1) ubAdd_Click(null, null);
                // The Loan button is enabled only if a grid's first row has text in its first
                // cell.
                btnLoan.Enabled = (ugFolders.Rows.Count > 0 && ugFolders.Rows[0].Cells[0].Value.ToString().Length > 0)
                               || (ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);
            }

            this.ResumeLayout();
            // mClosing is cleared so later messages beep again.
            mClosing = false;
        }

        private void ContextAwareFolderLoan_Layout(object sender, LayoutEventArgs e)
        {
        }

        ///// <summary>
        ///// The getData method is called by the Controller showView to get the data for the
        ///// display.
        ///// </summary>
        public override void getData()
        {
            // A form disposed in the constructor has no controls, so it skips loading.
            if (this.IsDisposed) return;

            this.Text = GUIIntercept.ApplyTranslation("Film Loan");

            // Placeholder data is built only when there is no source yet or its LOAN table is
            // empty. It gives dwcPatFolder one person, one patient and one folder, and Save later
            // reads the data window's LOAN rows.
            if (mdscSource.patientFolderDetail == null || mdscSource.patientFolderDetail.LOAN.Rows.Count < 1)
            {
                // The grids are bound only while neither has a data source, so later calls keep
                // the rows already entered.
                if (ugFolders.DataSource == null && ugExams.DataSource == null)
                {
                    PopulateFolders();
                }

                // Requesting person key -1 returns folder data to which the placeholder rows are
                // added.
                PatientFolderDetail lDSFolder = RISDataStore.getInstance().getPatientFolderByPatientKey(-1).patientFolderDetail;

                // Create a -1 PERSON key in the dataset
                PatientFolderDetail.PERSONRow tempPersonRow = lDSFolder.PERSON.NewPERSONRow();
                tempPersonRow.LAST_NAME = "";
                tempPersonRow.GENDER_KEY = 1;
                tempPersonRow.LAST_UPDATED = System.DateTime.Now;
                lDSFolder.PERSON.AddPERSONRow(tempPersonRow);
                DataTableHelper.SetDefaultValueFlag(tempPersonRow, null, true);

                // Create a -1 PATIENT
                PatientFolderDetail.PATIENTRow tempPatientRow = lDSFolder.PATIENT.NewPATIENTRow();
                DataTableHelper.SetDefaultValueFlag(tempPatientRow, null, true);
                lDSFolder.PATIENT.AddPATIENTRow(tempPatientRow);

                // Create a -1 PATIENT_FOLDER
                PatientFolderDetail.PATIENT_FOLDERRow tempFolderRow = lDSFolder.PATIENT_FOLDER.NewPATIENT_FOLDERRow();
                // The placeholder uses folder number 1 because this form treats folder number 0 as
                // the digital-study folder. Its home and current location are the default location
                // found in the constructor.
                tempFolderRow.FOLDER_NUMBER = 1;
                tempFolderRow.PATIENT_PERSON_KEY = tempPersonRow.PERSON_KEY;
                tempFolderRow.HOME_LOCATION_KEY = tempFolderRow.CURRENT_LOCATION_KEY = DefaultPatientFolderLocationKey;
                lDSFolder.PATIENT_FOLDER.AddPATIENT_FOLDERRow(tempFolderRow);
                DataTableHelper.SetDefaultValueFlag(tempFolderRow, null, true);

                // set source
                mdscSource.patientFolderDetail = lDSFolder;
                dwcPatFolder.LoadData(mdscSource);
            }
        }

        // Clears the contents of the loan grids and repopulates with new headers attached.
        private void PopulateFolders()
        {
            // Setting DataSource to null first forces both grids to rebind completely to the new
            // empty tables.
            DataTable dtWorking = CreateFolderGridTable();
            ugFolders.DataSource = null;
            ugFolders.DataSource = dtWorking;

            UtilsLib.ModifyGridHeaders(ref this.ugFolders);

            // Every column is set to 150 wide. LOAN_STATUS_KEY gets a translated caption made from
            // its key: the part before _KEY, passed through UtilsLib.ChangeCase.
            for (int i = 0; i < ugFolders.DisplayLayout.Bands[0].Columns.Count; i++)
            {
                ugFolders.DisplayLayout.Bands[0].Columns[i].Width = 150;
                if (ugFolders.DisplayLayout.Bands[0].Columns[i].Key == DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName)
                {
                    string lsFormatted = ugFolders.DisplayLayout.Bands[0].Columns[i].Key;
                    // Only column keys containing _KEY reach this line, so IndexOf finds a
                    // position for Substring.
                    lsFormatted = lsFormatted.Substring(0, lsFormatted.IndexOf("_KEY"));
                    lsFormatted = UtilsLib.ChangeCase(lsFormatted, false);

                    ugFolders.DisplayLayout.Bands[0].Columns[i].Header.Caption = GUIIntercept.ApplyTranslation(lsFormatted);
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Hidden = false;
                }
                else if (ugFolders.DisplayLayout.Bands[0].Columns[i].Key == this.mDisabledFolderId ||
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Key == msFutureLoanColumnName)
                {
                    // The folder identifier column not used in this configuration and FUTURE_LOAN
                    // start hidden.
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Hidden = true;
                }
                else if (((SystemConfiguration)GUIConfiguration.getInstance()).UseAllPatientIDsOnBatchPatientFolderSearch &&
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Key == msPatientIssuerColumnName)
                {
                    // When issuers are used, the issuer column becomes a dropdown of assigning
                    // authority display names, sorted by name.
                    Infragistics.Win.BindableValueList vList = new Infragistics.Win.BindableValueList();
                    DataView dv = new DataView(mAssigningAuthority.ASSIGNING_AUTHORITY, "", mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn.ColumnName, DataViewRowState.CurrentRows);
                    vList.DataSource = dv;
                    vList.DisplayMember = mAssigningAuthority.ASSIGNING_AUTHORITY.DISPLAY_NAMEColumn.ColumnName;
                    vList.BindingContext = this.BindingContext;

                    ugFolders.DisplayLayout.Bands[0].Columns[i].ValueList = vList;
                    ugFolders.DisplayLayout.Bands[0].Columns[i].Style = ColumnStyle.DropDownList;
                }
            }

            DataTable dt = CreateExamGridTable();
            ugExams.DataSource = null;
            ugExams.DataSource = dt;
            UtilsLib.ModifyGridHeaders(ref this.ugExams);

            for (int i = 0; i < ugExams.DisplayLayout.Bands[0].Columns.Count; i++)
            {
                ugExams.DisplayLayout.Bands[0].Columns[i].Width = 150;
                // In the exam grid, the captions of MODALITY_KEY and LOAN_STATUS_KEY are built the
                // same way but are not translated.
                if (ugExams.DisplayLayout.Bands[0].Columns[i].Key == "MODALITY_KEY"
                    || ugExams.DisplayLayout.Bands[0].Columns[i].Key == DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName)
                {
                    string lsFormatted = ugExams.DisplayLayout.Bands[0].Columns[i].Key;
                    lsFormatted = lsFormatted.Substring(0, lsFormatted.IndexOf("_KEY"));
                    lsFormatted = UtilsLib.ChangeCase(lsFormatted, false);
                    ugExams.DisplayLayout.Bands[0].Columns[i].Header.Caption = lsFormatted;
                    ugExams.DisplayLayout.Bands[0].Columns[i].Hidden = false;
                }

                if (ugExams.DisplayLayout.Bands[0].Columns[i].Key == DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName)
                {
                    // The procedure step ID is stored in the row for Save but not shown.
                    ugExams.DisplayLayout.Bands[0].Columns[i].Hidden = true;
                }
            }
        }

        // Builds the common folder table, which supports the batch folder loan.
        private DataTable CreateFolderGridTable()
        {
            // Table behind the folder grid. PATIENT_ID must stay first because Cells[0] is read as
            // the patient ID. The issuer column exists only when issuers are used, and every read
            // or write of it sits behind the same setting. LOAN_STATUS_KEY takes the data type of
            // HOME_LOCATION_KEY, and FUTURE_LOAN gets the default string type.
            DataTable dtResult = new DataTable(DSDetails.PatientFolderDetail.PATIENT_FOLDER.TableName);
            dtResult.Columns.Add(msPatientIDColumnName, typeof(string));
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.DataType);
            if (((SystemConfiguration)GUIConfiguration.getInstance()).UseAllPatientIDsOnBatchPatientFolderSearch)
            {
                dtResult.Columns.Add(msPatientIssuerColumnName, typeof(string));
            }
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.DataType);
            dtResult.Columns.Add(msFolderTypeColumnName, typeof(string));
            dtResult.Columns.Add(msPatientNameColumnName, typeof(string));
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.DataType);
            dtResult.Columns.Add(msEntryModeColumnName, typeof(int));
            dtResult.Columns.Add(msLoanedOutColumnName, typeof(string));
            dtResult.Columns.Add(msFutureLoanColumnName);

            return dtResult;
        }

        // Builds the exam table, which supports the batch exam loan.
        private DataTable CreateExamGridTable()
        {
            // Table behind the exam grid. PACS_SPS_ID comes first, so the Loan-button check on
            // Cells[0] looks at the SPS ID.
            DataTable dtResult = new DataTable(DSDetails.PatientFolderDetail.PATIENT_FOLDER.TableName);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.PATIENT_PERSON_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.PATIENT_PERSON_KEYColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.DataType);
            dtResult.Columns.Add(msPatientNameColumnName, typeof(string));
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.MODALITY_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.MODALITY_KEYColumn.DataType);
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.PPS.DESCRIPTIONColumn.ColumnName, DSDetails.PatientFolderDetail.PPS.DESCRIPTIONColumn.DataType);
            dtResult.Columns.Add("Procedure Description", typeof(string));
            dtResult.Columns.Add(DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName, DSDetails.PatientFolderDetail.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.DataType);
            dtResult.Columns.Add(msLoanedOutColumnName, typeof(string));

            return dtResult;
        }
        // Rebinds both loan grids to new empty tables.
        private void ClearAllGrids()
        {
            // Rebinds both grids to fresh tables and hides FUTURE_LOAN again, since
            // SetPatientFolderRows may have shown it.
            UltraGrid ug = new UltraGrid();
            DataTable dt = new DataTable();

            ug = ugFolders;

            dt = CreateFolderGridTable();
            ugFolders.DataSource = dt;

            ug = ugExams;
            dt = CreateExamGridTable();
            ugExams.DataSource = dt;

            ugFolders.DisplayLayout.Bands[0].Columns[msFutureLoanColumnName].Hidden = true;
        }

        private void ClearVisibleGrid()
        {
            // When neither mode button is checked, ug stays a new grid attached to nothing, and
            // both visible grids are left untouched.
            UltraGrid ug = new UltraGrid();
            DataTable dt = new DataTable();
            if (rbFolders.Checked)
            {
                ug = ugFolders;
                dt = CreateFolderGridTable();
            }
            if (rbExams.Checked)
            {
                ug = ugExams;
                dt = CreateExamGridTable();
            }

            ug.DataSource = null;
            ug.DataSource = dt;
        }

        public override bool Save(DataSetContainer aDSC)
        {
            // Saves with no method info, no forced refresh and no asynchronous handling.
            return Save(aDSC, null, false, false, null);
        }

        /// <summary>
        /// Allows the child form to handle the logic of saving.
        /// WARNING - the child form is responsible for setting the HasChanges flag to false after a save is
        /// done - the form get grumpy otherwise.
        /// </summary>
        /// <param name="aDSC">The dataset container to save.  The method returns true and does nothing if null is
        ///                    passed or contains no dataset</param>
        /// <param name="aMethodInfo">The method info of the setData method to be called</param>
        /// <param name="blnForceSave">After the save it calls the getData method to refresh the data - if true, the getData
        ///                     method of the form is called even if the save yields no data changes - if false
        ///                     the datasets are checked for changes and the getData method is only called if changes
        ///                     were made in the setData call</param>
        /// <param name="blnAyncSave">This is a flag for whether the save app is handling the save asynchonously or for the form
        ///                           to ignore any save logic</param>
        /// <param name="aAdditionalArgs">An object array containing arguments to be passed to the setData method</param>
        /// <returns>True if the save got data changes back from the web service</returns>
        public override bool Save(DataSetContainer aDSC, System.Reflection.MethodInfo aMethodInfo, bool blnForceSave, bool blnAyncSave, params object[] aAdditionalArgs)
        {

            // Loans the folders and exams listed in the grids. It validates the form, requires a
            // location, sends folder and exam loans through separate data-store calls, and then
            // resets the form.
            bool lbReturn = false;

            if (aDSC == null)
            {
                aDSC = new DataSetContainer();
            }
            // Makes sure the container has folder data, which is then emptied; the loans
            // themselves are sent by the dedicated calls below.
            if (aDSC.patientFolderDetail == null)
            {
                PatientFolderDetail lDSPatFolder = new PatientFolderDetail();
                aDSC.patientFolderDetail = lDSPatFolder;
            }

            aDSC.patientFolderDetail.Clear();      // We don't save any info on the form.  Just clear fields

            // The data window joins mSaveables only for FormCanValidate, so its loan fields are
            // validated with the form, and it is removed again once validation passes.
            mSaveables.Add(dwcPatFolder);

            lbReturn = FormCanValidate();
            if (!lbReturn)
            {
                return lbReturn;
            }

            // Set in case no data is entered in either grid.
            mSaveables.Remove(dwcPatFolder);

            // -1 comes from the blank combo entry or from no selection at all; blank combo text
            // also blocks the save.
            if (decSelectedLoanLocation == -1 || cmbLocations.Text.IsNullEmptyOrSpaces())
            {
                MessageBoxCS.Show("Please select a loan location", "Error saving", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, true);
                return false;
            }
            

            // Retrieve exam loans and folder loans
            LoanDetail lFolderLoan = new LoanDetail();
            LoanDetail lExamLoan = new LoanDetail();
            ArrayList lslBundle;

            // Only the first PatientFolderDetail returned by the data window is used. Its LOAN
            // rows are merged into lFolderLoan, and lExamLoan receives a copy of lFolderLoan, so
            // both calls send the same loan details.
            lslBundle = this.dwcPatFolder.mDWCC.DataWindowGetDataSets() as ArrayList;
            foreach (DataSet ds in lslBundle)
            {
                if (ds is PatientFolderDetail)
                {
                    PatientFolderDetail pfd = ds as PatientFolderDetail;

                    if (pfd.LOAN.Rows.Count > 0)
                    {
                        lFolderLoan.Merge(pfd.LOAN);
                        lExamLoan.Merge(lFolderLoan);
                    }
                    break;
                }
            }

            // Perform the save of the folders...
            // We're trusting RISWS to do its job to verify the PatientFolder data being sent in belongs
            // in the correct loan status.
            if (ugFolders.Rows.Count > 0)
            {
                List<decimal> lui = new List<decimal>();
                // A folder row is loaned only when its folder key parses and LOANED_OUT_KEY is not
                // "Y", so the blank entry row is skipped. For example, rows with keys 10 and 11,
                // where 11 is flagged "Y", send only 10.
                foreach (UltraGridRow gridRow in ugFolders.Rows)
                {
                    decimal ld = 0;
                    if (decimal.TryParse(gridRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString(), out ld) &&
                        gridRow.Cells[msLoanedOutColumnName].Value.ToString() != "Y")
                    {
                        lui.Add(ld);
                    }
                }

                PatientFolderDetail pfTwoWay = RISDataStore.getInstance().getFoldersByKeys(lui.ToArray());  // Done to get row version
                // Loans are removed and accepted, so updatePatientFolder sends only the folder
                // changes: each folder's current location becomes the chosen loan location and
                // FUTURE_LOAN is reset to N.
                pfTwoWay.LOAN.Clear();
                pfTwoWay.LOAN.AcceptChanges();
                foreach (PatientFolderDetail.PATIENT_FOLDERRow pfr in pfTwoWay.PATIENT_FOLDER.Rows)
                {
                    pfr.CURRENT_LOCATION_KEY = decSelectedLoanLocation;
                    pfr.FUTURE_LOAN = "N";
                }
                // loanFolder runs before updatePatientFolder, with the same folder keys.
                RISDataStore.getInstance().loanFolder(lFolderLoan, lui.ToArray());
                RISDataStore.getInstance().updatePatientFolder(pfTwoWay);
            }

            if (ugExams.Rows.Count > 0)
            {
                List<string> ls = new List<string>();
                // Exam rows are loaned by procedure step ID; rows with no ID, or flagged as loaned
                // out, are skipped.
                foreach (UltraGridRow gridRow in ugExams.Rows)
                {
                    string ls2 = "";
                    ls2 = gridRow.Cells[DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString();
                    if (ls2.Length > 0 && gridRow.Cells[msLoanedOutColumnName].Value.ToString() != "Y") ls.Add(ls2);
                }

                RISDataStore.getInstance().loanExam(lExamLoan, ls.ToArray());
            }

            // Emptying the source makes getData build a new placeholder. The grids are then reset,
            // the location combo goes back to its first entry and a new entry row is added.
            mdscSource.patientFolderDetail.Clear();
            getData();
            ClearAllGrids();
            SetErrorMessage("");
            cmbLocations.SelectedIndex = 0;
            this.Cursor = System.Windows.Forms.Cursors.Default;

            PopulateFolders();
            ubAdd_Click(null, null);

            mSaveables.Remove(dwcPatFolder);
            // The form reports no changes before the container is passed to the base save.
            HasChanges = false;
            return base.Save(aDSC);
        }

        /// <summary>
        /// Sets the numbered status message.
        /// </summary>
        /// <param name="asMessage"></param>
        private void SetErrorMessage(string asMessage)
        {
            // A non-blank message beeps unless mClosing is set; an empty string clears the label
            // without a sound.
            if (asMessage.Trim().Length > 0)
            {
                if (!mClosing)
                {
                    System.Console.Beep();
                }
            }

            lblMessages.Text = asMessage;
        }

        /// <summary>
        /// SetPatientFolderRows
        /// </summary>
        /// <param name="adsSourceRows"></param>
        /// <param name="augrInputRow"></param>
        /// <param name="aIssuer"></param>
        /// <returns></returns>
        private bool SetPatientFolderRows(PatientFolderDetail adsSourceRows, UltraGridRow augrInputRow, string aIssuer)
        {
            // Fills grid rows from the patient's folder data and modifies the DataSet passed in.
            // In Folders mode it keeps the folders wanted by the current mode, drops empty folders
            // and finished loans, offers to return folders still on loan, and writes one row per
            // folder not yet listed. In Exams mode it does the same per procedure step. It returns
            // false, usually after setting a message, when nothing was filled.
            bool lbResult = true;

            // Folders numbered 0, together with every row tied to them, are removed first, so a
            // digital-study folder is never listed.
            FilterOutFolderDSFolderNumber(adsSourceRows, 0);

            if (rbFolders.Checked)
            {
                int liFolderNumber = 0;
                // The patient ID is masked again from the cell Value, or from the Text when that
                // gives a blank result.
                string gsID = MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, augrInputRow.Cells[msPatientIDColumnName].Value.ToString());

                if (gsID.Trim().Length < 1) gsID = MaskTextHelper.ApplyMask(((SystemConfiguration)GUIConfiguration.getInstance()).IDMaskFormat, augrInputRow.Cells[msPatientIDColumnName].Text);

                decimal ldFolderKey = 0;
                int ilEntryMode = (int)FOLDER_SELECTION_MODE.ALL_FOLDERS;

                if (rbAllFolders.Checked)
                {
                    ilEntryMode = (int)FOLDER_SELECTION_MODE.ALL_FOLDERS;
                }
                else if (rbOneFolder.Checked)
                {
                    //Folder Number parsing
                    ilEntryMode = (int)FOLDER_SELECTION_MODE.ONE_FOLDERS;

                    // Single Folder mode: the folder number is taken from the cell Text, or from
                    // its Value when the Text is empty. A value that is not an integer ends the
                    // fill without a message.
                    string fn = augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Text;
                    if (fn.Length < 1) fn = augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value.ToString();
                    
                    if (!Int32.TryParse(fn, out liFolderNumber)) return false;

                    // The folder number must match one of the patient's folders; its key is then
                    // used to narrow the data to that folder.
                    PatientFolderDetail.PATIENT_FOLDERRow[] drPMatchingFolder = (PatientFolderDetail.PATIENT_FOLDERRow[])adsSourceRows.PATIENT_FOLDER.Select(
                        DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName + " = " + liFolderNumber);

                    if (drPMatchingFolder.Length < 1)
                    {
                        string lsMsg = GUIIntercept.ApplyTranslation("Folder Number: {0} for Patient ID: {1} could not be found.");
                        SetErrorMessage(String.Format(lsMsg, augrInputRow.Cells[this.mFolderId].Text, gsID));
                        return false;
                    }
                    
                    ldFolderKey = drPMatchingFolder[0].PATIENT_FOLDER_KEY;
                }
                else if (rbNewestFolder.Checked)
                {
                    ilEntryMode = (int)FOLDER_SELECTION_MODE.NEWEST_FOLDER;
                    // Latest Folder keeps the folder with the highest number above 0. For example,
                    // folders 1, 3 and 2 give folder 3 and its key.
                    foreach (PatientFolderDetail.PATIENT_FOLDERRow drPFolder in adsSourceRows.PATIENT_FOLDER.Rows)
                        if (drPFolder.FOLDER_NUMBER > liFolderNumber)
                        {
                            liFolderNumber = System.Convert.ToInt32(drPFolder.FOLDER_NUMBER);
                            ldFolderKey = drPFolder.PATIENT_FOLDER_KEY;
                        }
                }

                // All Folders leaves ldFolderKey at 0, so the data is not narrowed to one folder.
                if (ldFolderKey > 0)
                {
                    if (!FilterFolderDSToFolderKey(adsSourceRows, ldFolderKey))
                    {
                        return false;
                    }
                }

                // Folders with no procedure steps and no archived film are removed before any row
                // is written.
                if (!FilterFolderDSToPopulatedFolders(adsSourceRows)) return false;

                // A chosen folder that was removed for being empty gets its own message; any other
                // empty result gets the general "no folders" message.
                if (ldFolderKey > 0 && adsSourceRows.PATIENT_FOLDER.Rows.Count < 1)
                {
                    string lsMsg = GUIIntercept.ApplyTranslation("Folder Number: {0} for Patient ID: {1} has no Exams in it.");
                    SetErrorMessage(String.Format(lsMsg, augrInputRow.Cells[this.mFolderId].Text, gsID));
                    return false;
                }
                if (adsSourceRows.PATIENT_FOLDER.Rows.Count < 1)
                {
                    string lsMsg = GUIIntercept.ApplyTranslation("There are no folders available for Patient ID: {0}.");
                    SetErrorMessage(String.Format(lsMsg, gsID));
                    return false;
                }
                else if (rbNewestFolder.Checked && adsSourceRows.PATIENT_FOLDER.Rows.Count < 1)
                {
                    string lsMsg2 = GUIIntercept.ApplyTranslation("Latest folder for Patient ID: {0} is unavailable.");
                    SetErrorMessage(String.Format(lsMsg2, gsID));
                    return false;
                }

                // Filter out rows that have already been loaned out.
                FilterFolderDSToUnReturnedFolders(adsSourceRows);

                bool lbGoLoan = false;

                // lbGoLoan is set when any remaining folder has an open folder-level loan, meaning
                // one with no PPS key.
                foreach (PatientFolderDetail.PATIENT_FOLDERRow row in adsSourceRows.PATIENT_FOLDER.Rows)
                {
                    string filter = DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + row.PATIENT_FOLDER_KEY + " and " +
                        DSDetails.PatientFolderDetail.LOAN.PPS_KEYColumn.ColumnName + " is null and " +
                        DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " <> " + ((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned.ToString() + " and " +
                        DSDetails.PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName + " is null";
                    PatientFolderDetail.LOANRow[] rows = (PatientFolderDetail.LOANRow[])adsSourceRows.LOAN.Select(filter);
                    if (rows.Length != 0)
                    {
                        lbGoLoan = true;
                        break;
                    }
                }

                // Return loaned out folders before executing another loan & populating the batchloan dataset.
                bool isReturned = false;
                bool isFutureLoan = false;
                List<decimal> PatientFolderKeyList = new List<decimal>();
                if (lbGoLoan)
                {
                    // PatientFolderKeyList collects the folder keys of folder-level loans, which
                    // after the earlier filter are the loans still out. It stays empty when no
                    // folder is on loan, so every folder is eligible below.
                    foreach (PatientFolderDetail.LOANRow loanRow in adsSourceRows.LOAN.Rows)
                    {
                        if (loanRow.PATIENT_FOLDER_KEY > 0)
                        {
                            if (loanRow.IsPPS_KEYNull())
                            {
                                PatientFolderKeyList.Add(loanRow.PATIENT_FOLDER_KEY);
                            }
                        }
                    }

                    // A folder that is on loan and also flagged for a future loan switches the
                    // prompt to the longer future-loan text and shows the FUTURE_LOAN column.
                    foreach (PatientFolderDetail.PATIENT_FOLDERRow patientFolderRow in adsSourceRows.PATIENT_FOLDER.Rows)
                    {
                        if (patientFolderRow.FUTURE_LOAN.Equals("Y", StringComparison.InvariantCultureIgnoreCase)  &&
                            PatientFolderKeyList.Contains(patientFolderRow.PATIENT_FOLDER_KEY))
                        {
                            isFutureLoan = true;
                            break;
                        }
                    }

                    if (isFutureLoan)
                    {
                        this.ugFolders.DisplayLayout.Bands[0].Columns[msFutureLoanColumnName].Hidden = false;

                        string lsLoanMsg = string.Join(Environment.NewLine,
                            GUIIntercept.ApplyTranslation("This patient has folders that are currently loaned out."),
                            GUIIntercept.ApplyTranslation("Some of them are also requested for Future loan."),
                            GUIIntercept.ApplyTranslation("Would you like to return and re-loan? (Note that the return is immediate)"),
                            "",
                            GUIIntercept.ApplyTranslation("* Please note that the future loan might be requested by other location and requestor."));

                        string lsLoanTitle = GUIIntercept.ApplyTranslation("Folder Already Loaned Out");
                        DialogResult lDRTemp = MessageBoxCS.Show(lsLoanMsg, lsLoanTitle, MessageBoxButtons.YesNo, false);
                        // Yes returns the listed folders immediately through the data store and
                        // marks their loan rows as returned locally. No leaves isReturned false,
                        // so the loop below skips those folders.
                        if (lDRTemp.Equals(DialogResult.Yes))
                        {
                            isReturned = true;
                            RISDataStore.getInstance().returnFolder(DateTime.Now, PatientFolderKeyList.ToArray());

                            foreach (PatientFolderDetail.LOANRow foundRow in adsSourceRows.LOAN.Rows)
                            {
                                if (PatientFolderKeyList.Contains(foundRow.PATIENT_FOLDER_KEY)) foundRow.LOAN_STATUS_KEY = (decimal)((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned;
                            }
                        }
                    }
                    else
                    {
                        string lsLoanMsg = string.Join(Environment.NewLine,
                            GUIIntercept.ApplyTranslation("This patient has folders that are currently loaned out."),
                            GUIIntercept.ApplyTranslation("Would you like to return and re-loan? (Note that the return is immediate)"));

                        string lsLoanTitle = GUIIntercept.ApplyTranslation("Folder Already Loaned Out");
                        DialogResult lDRTemp = MessageBoxCS.Show(lsLoanMsg, lsLoanTitle, MessageBoxButtons.YesNo, false);
                        if (lDRTemp.Equals(DialogResult.Yes))
                        {
                            isReturned = true;
                            RISDataStore.getInstance().returnFolder(DateTime.Now, PatientFolderKeyList.ToArray());

                            foreach (PatientFolderDetail.LOANRow foundRow in adsSourceRows.LOAN.Rows)
                            {
                                if (PatientFolderKeyList.Contains(foundRow.PATIENT_FOLDER_KEY)) foundRow.LOAN_STATUS_KEY = (decimal)((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned;
                            }
                        }
                    }
                }

                // Get the name to display (patient's name, will be the same for all entries)
                string gsName = adsSourceRows.PERSON[0].LAST_NAME;
                if (!adsSourceRows.PERSON[0].IsFIRST_NAMENull())
                    gsName = gsName + ", " + adsSourceRows.PERSON[0].FIRST_NAME;

                int liCount = adsSourceRows.PATIENT_FOLDER.Rows.Count;
                int liAssigned = 0;
                bool lMatchingRowFound = false;
                // For each folder: a folder still on loan is skipped unless it was just returned,
                // a folder already in another grid row is skipped or rejected, and otherwise the
                // current input row is filled and a new blank row is added for the next folder.
                foreach (PatientFolderDetail.PATIENT_FOLDERRow drPFolder in adsSourceRows.PATIENT_FOLDER.Rows)
                {
                    liAssigned++;

                    // Folder loan decisions due to a RETURN AND LOAN process
                    if (!isReturned && PatientFolderKeyList.Contains(drPFolder.PATIENT_FOLDER_KEY))
                        continue;

                    // Check for patient folders that are already in the grid, and ultimately prevents the generic loan user from loaning
                    // the same folder twice by accident.
                    bool lMatchingFolderFound = false;
                    foreach (UltraGridRow ugrTempRow in ugFolders.Rows)
                    {
                        // Duplicates are found by comparing the person key and folder number of
                        // other rows as strings.
                        if (ugrTempRow != augrInputRow && ugrTempRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value.ToString() == drPFolder.PATIENT_PERSON_KEY.ToString()
                            && ugrTempRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value.ToString() == drPFolder.FOLDER_NUMBER.ToString())
                        {
                            // Outside All Folders mode a duplicate is an error and stops the fill.
                            // In All Folders mode it is skipped quietly, so the patient's
                            // remaining folders can still be added.
                            if (!rbAllFolders.Checked)
                            {
                                string lsMsg = GUIIntercept.ApplyTranslation("Folder Number: {0} for Patient ID: {1} has already been added to the loan list.");
                                // When folders are identified by type, the message shows the type
                                // description instead of the number.
                                string lsValueToShow = (((SystemConfiguration)GUIConfiguration.getInstance()).FilmBatchActionsByFolderType && !drPFolder.IsFOLDER_TYPE_KEYNull())
                                                        ? mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(drPFolder.FOLDER_TYPE_KEY).DESCRIPTION
                                                        : drPFolder.FOLDER_NUMBER.ToString();
                                SetErrorMessage(
                                    String.Format(
                                    lsMsg,
                                    lsValueToShow,
                                    augrInputRow.Cells[msPatientIDColumnName].Value.ToString()
                                    ));
                                return false;
                            }

                            lMatchingFolderFound = true;
                            break;
                        }
                    }

                    if (lMatchingFolderFound) continue;

                    augrInputRow.Cells[msPatientIDColumnName].Value = gsID;
                    augrInputRow.Cells[msPatientNameColumnName].Value = gsName;
                    augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value = drPFolder.PATIENT_FOLDER_KEY;
                    augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value = drPFolder.PATIENT_PERSON_KEY;
                    augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value = drPFolder.FOLDER_NUMBER;
                    augrInputRow.Cells[msFolderTypeColumnName].Value = drPFolder.IsFOLDER_TYPE_KEYNull() ? string.Empty : mLocations.PATIENT_FOLDER_TYPE.FindByPATIENT_FOLDER_TYPE_KEY(drPFolder.FOLDER_TYPE_KEY).DESCRIPTION;
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).UseAllPatientIDsOnBatchPatientFolderSearch)
                    {
                        augrInputRow.Cells[msPatientIssuerColumnName].Value = aIssuer;
                    }

                    // A folder that was on loan and is also requested for a future loan gets the
                    // FutureLoan image.
                    if (drPFolder.FUTURE_LOAN.Equals("Y", StringComparison.InvariantCultureIgnoreCase) && 
                        PatientFolderKeyList.Contains(drPFolder.PATIENT_FOLDER_KEY))
                    {
                        augrInputRow.Cells[msFutureLoanColumnName].Appearance.Image = Resources.FutureLoan;
                    }

                    // Checks for an open folder-level loan on this folder. A folder returned above
                    // already has its status set to returned locally, so it no longer matches and
                    // is not flagged.
                    string lsFilter = msLoanedFilter + " and " + DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + drPFolder.PATIENT_FOLDER_KEY +
                        " and " + DSDetails.PatientFolderDetail.LOAN.PPS_KEYColumn.ColumnName + " is null";
                    PatientFolderDetail.LOANRow[] ralRows = (PatientFolderDetail.LOANRow[])adsSourceRows.LOAN.Select(lsFilter);
                    if (ralRows.Length > 0)
                    {
                        augrInputRow.Cells[DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName].Value = ralRows[0].LOAN_STATUS_KEY;
                        augrInputRow.Cells[msLoanedOutColumnName].Value = "Y";
                    }
                    augrInputRow.Cells[msEntryModeColumnName].Value = ilEntryMode;

                    // liAssigned never exceeds liCount inside the loop, so a new row is added
                    // after every filled folder and augrInputRow moves to it. For example, three
                    // folders fill the typed row plus two added rows and leave a fourth blank row
                    // for the next entry.
                    if (liAssigned <= liCount) augrInputRow = ugFolders.DisplayLayout.Bands[0].AddNew();
                    lMatchingRowFound = true;
                }   // foreach

                // When no row was filled, All Folders mode reports that everything is already
                // listed; other modes return false with whatever message was set earlier.
                if (!lMatchingRowFound)
                {
                    if (rbAllFolders.Checked)
                    {
                        string lsMsg = GUIIntercept.ApplyTranslation("All folders for Patient ID: {0} have already been added to the Loan list.");
                        SetErrorMessage(String.Format(lsMsg, gsID));
                    }
                    return false;
                }
            }
            else if (rbExams.Checked)
            {
                // The SPS ID and the procedure step ID are read from the cell Values, or from the
                // Text when the SPS ID Value is empty.
                string gsID = augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].Value.ToString();
                string lsSPSID = augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString();
                if (gsID.Length < 1) 
                {
                    gsID = augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].Text;
                    lsSPSID = augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Text;
                }
                string gsName = adsSourceRows.PERSON[0].LAST_NAME;
                if (!adsSourceRows.PERSON[0].IsFIRST_NAMENull())
                    gsName = gsName + ", " + adsSourceRows.PERSON[0].FIRST_NAME;

                // Filter out exams already loaned out.
                FilterFolderDSToUnReturnedFolders(adsSourceRows);

                // Return loaned out exams before executing another loan & populating the batchloan dataset.
                bool lbGoLoan = false;
                // Any procedure step whose folder has an open loan triggers the return prompt;
                // this filter does not exclude exam-level loans.
                foreach (PatientFolderDetail.PPSRow row in adsSourceRows.PPS.Rows)
                {
                    string filter = DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + row.PATIENT_FOLDER_KEY + " and " +
                        DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " <> " + ((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned.ToString() + " and " +
                        DSDetails.PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName + " is null";
                    PatientFolderDetail.LOANRow[] rows = (PatientFolderDetail.LOANRow[])adsSourceRows.LOAN.Select(filter);
                    if (rows.Length != 0)
                    {
                        lbGoLoan = true;
                        break;
                    }
                }
                if (lbGoLoan)
                {
                    System.Windows.Forms.DialogResult lDRTemp = DialogResult.None;
                    string lsLoanTitle = "Exam Already Loaned Out";
                    string lsLoanMsg = "This patient has exams that are currently loaned out.  Click OK to return these rows and loan out again, or Cancel to exit.";
                    // OK returns the procedure steps of every exam-level loan in the data and
                    // marks those loans returned locally. Cancel returns nothing, but the rows are
                    // still filled below.
                    lDRTemp = MessageBoxCS.Show(lsLoanMsg, lsLoanTitle, MessageBoxButtons.OKCancel);
                    if (lDRTemp.Equals(DialogResult.OK))
                    {
                        List<string> PPSIDList = new List<string>();

                        foreach (PatientFolderDetail.LOANRow loanRow in adsSourceRows.LOAN.Rows)
                        {
                            if (!loanRow.IsPPS_KEYNull() && loanRow.PPS_KEY > 0)
                            {
                                PatientFolderDetail.PPSRow[] foundRows = (PatientFolderDetail.PPSRow[])adsSourceRows.PPS.Select(DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.ColumnName + " = " + loanRow.PPS_KEY);
                                string sPPSID = "";
                                if (foundRows.Length != 0)
                                {
                                    sPPSID = foundRows[0].PERFORMED_PROCEDURE_STEP_ID;
                                    PPSIDList.Add(sPPSID);
                                }
                            }
                        }
                        RISDataStore.getInstance().returnExam(DateTime.Now, PPSIDList.ToArray());

                        foreach (PatientFolderDetail.LOANRow foundRow in adsSourceRows.LOAN.Rows)
                        {
                            if (!foundRow.IsPPS_KEYNull() && foundRow.PPS_KEY > 0)
                            {
                                PatientFolderDetail.PPSRow[] foundRows = (PatientFolderDetail.PPSRow[])adsSourceRows.PPS.Select(DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.ColumnName + " = " + foundRow.PPS_KEY);
                                string sPPSID = "";
                                if (foundRows.Length != 0)
                                {
                                    if (PPSIDList.Contains(foundRows[0].PERFORMED_PROCEDURE_STEP_ID)) foundRow.LOAN_STATUS_KEY = (decimal)((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned;
                                }
                            }
                        }
                    }
                }

                int liCount = adsSourceRows.PPS.Rows.Count;
                int liAssigned = 0;
                // Every procedure step in the data gets a row. A step already listed in another
                // row for the same person and PACS SPS ID stops the fill with a message.
                foreach (PatientFolderDetail.PPSRow drPFolder in adsSourceRows.PPS.Rows)
                {
                    liAssigned++;

                    // Check for patient folders that are already in the grid, and ultimately prevents the generic loan user from loaning
                    // the same folder twice by accident.
                    bool lMatchingRowFound = false;
                    foreach (UltraGridRow ugrTempRow in ugExams.Rows)
                    {
                        if (ugrTempRow != augrInputRow && ugrTempRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value.ToString() == drPFolder.PATIENT_PERSON_KEY.ToString()
                            && ugrTempRow.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].Value.ToString() == drPFolder.PACS_SPS_ID.ToString())
                        {
                            string lsMsg = GUIIntercept.ApplyTranslation("{0}: {1} for Patient: {2} has already been added to the loan list.");
                            SetErrorMessage(
                                String.Format(
                                lsMsg,
                                GUIIntercept.ApplyTranslation("PACS_SPS_ID"),
                                drPFolder.PACS_SPS_ID.ToString(),
                                gsName));

                            return false;
                        }
                    }

                    augrInputRow.Cells[msPatientNameColumnName].Value = gsName;
                    augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Value = drPFolder.PATIENT_PERSON_KEY;
                    if (!drPFolder.IsPATIENT_FOLDER_KEYNull())
                        augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value = drPFolder.PATIENT_FOLDER_KEY;
                    augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.ColumnName].Value = drPFolder.PPS_KEY;
                    PatientFolderDetail.PATIENT_FOLDERRow[] rowsPF = (PatientFolderDetail.PATIENT_FOLDERRow[])
                        adsSourceRows.PATIENT_FOLDER.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + drPFolder.PATIENT_FOLDER_KEY);
                    if (rowsPF.Length > 0)
                        augrInputRow.Cells[DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value = rowsPF[0].FOLDER_NUMBER;
                    augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.MODALITY_KEYColumn.ColumnName].Value = drPFolder.MODALITY_KEY;
                    if (!drPFolder.IsDESCRIPTIONNull())
                        augrInputRow.Cells[DSDetails.PatientFolderDetail.PPS.DESCRIPTIONColumn.ColumnName].Value = drPFolder.DESCRIPTION;

                    // The row is flagged as loaned out when either the step itself or its whole
                    // folder has an open loan.
                    string lsFilter = "(" + DSDetails.PatientFolderDetail.LOAN.PPS_KEYColumn.ColumnName + " = " + drPFolder.PPS_KEY + " or " + DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + drPFolder.PATIENT_FOLDER_KEY + ") and " +
                        DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " <> " + ((SystemConfiguration)GUIConfiguration.getInstance()).FilmLoanReturned.ToString() + " and " +
                        DSDetails.PatientFolderDetail.LOAN.RETURN_DATEColumn.ColumnName + " is null";

                    PatientFolderDetail.LOANRow[] ralRows = (PatientFolderDetail.LOANRow[])adsSourceRows.LOAN.Select(lsFilter);
                    if (ralRows.Length > 0)
                    {
                        augrInputRow.Cells[DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName].Value = ralRows[0].LOAN_STATUS_KEY;
                        augrInputRow.Cells[msLoanedOutColumnName].Value = "Y";
                    }

                    // As in folder mode, a blank row is added after every filled procedure step.
                    if (liAssigned <= liCount) augrInputRow = ugExams.DisplayLayout.Bands[0].AddNew();
                }
            }

            // The Loan button is enabled when either grid's first row has text in its first cell.
            btnLoan.Enabled = (ugFolders.Rows.Count > 0 && ugFolders.Rows[0].Cells[0].Value.ToString().Length > 0)
                           || (ugExams.Rows.Count > 0 && ugExams.Rows[0].Cells[0].Value.ToString().Length > 0);

            return lbResult;
        }

        /// <summary>
        /// InsertNewFolderGridRow
        /// </summary>
        private void InsertNewFolderGridRow()
        {
            // The last row is reused while it has no patient name, meaning it is still an unfilled
            // entry row; otherwise a row is added. The row becomes the only selected row, and its
            // patient ID cell enters edit mode with the caret at the start.
            UltraGridRow ugr = null;
            if (ugFolders.Rows.Count > 0)
            {
                ugr = ugFolders.Rows[ugFolders.Rows.Count - 1];
                if (ugr.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                {
                    ugr = ugFolders.DisplayLayout.Bands[0].AddNew();
                }
            }
            else
            {
                ugr = ugFolders.DisplayLayout.Bands[0].AddNew();
            }

            ugFolders.Selected.Rows.Clear();
            ugFolders.Selected.Rows.Add(ugr);

            ugr.Activate();
            ugr.Cells[msPatientIDColumnName].Activate();
            ugFolders.Select();
            ugFolders.PerformAction(UltraGridAction.EnterEditMode, false, false);
            ugFolders.ActiveCell.SelStart = 0;
            ugFolders.ActiveCell.SelLength = 0;
        }

        /// <summary>
        /// InsertNewExamGridRow
        /// </summary>
        private void InsertNewExamGridRow()
        {
            // Exam-grid counterpart of InsertNewFolderGridRow, focusing the PACS SPS ID cell.
            UltraGridRow ugr = null;
            if (ugExams.Rows.Count > 0)
            {
                ugr = ugExams.Rows[ugExams.Rows.Count - 1];
                if (ugr.Cells[msPatientNameColumnName].Value.ToString().Length > 0)
                {
                    ugr = ugExams.DisplayLayout.Bands[0].AddNew();
                }
            }
            else
            {
                ugr = ugExams.DisplayLayout.Bands[0].AddNew();
            }

            ugExams.Selected.Rows.Clear();
            ugExams.Selected.Rows.Add(ugr);

            ugr.Activate();
            ugr.Cells[DSDetails.PatientFolderDetail.PPS.PACS_SPS_IDColumn.ColumnName].Activate();
            ugExams.Select();
            ugExams.PerformAction(UltraGridAction.EnterEditMode, false, false);
            ugExams.ActiveCell.SelStart = 0;
            ugExams.ActiveCell.SelLength = 0;
        }

        /// <summary>
        /// FilterFolderDSToFolderKey
        /// </summary>
        /// <param name="adsSourceRows"></param>
        /// <param name="wdFolderKey"></param>
        /// <returns></returns>
        private bool FilterFolderDSToFolderKey(PatientFolderDetail adsSourceRows, decimal wdFolderKey)
        {
            // In every table that has a PATIENT_FOLDER_KEY column, keeps only the rows for the
            // given folder; tables with no such rows are emptied. Constraints are off during the
            // rewrite, and the method always returns true.
            PatientFolderDetail lds = new PatientFolderDetail();
            adsSourceRows.EnforceConstraints = false;
            foreach (DataTable dt in adsSourceRows.Tables)
            {
                if (dt.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName))
                {
                    DataRow[] drs = dt.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + wdFolderKey.ToString());
                    if (drs.Length != 0)
                    {
                        DataTable dtTemp = dt.Clone();
                        foreach (DataRow dr in drs) dtTemp.ImportRow(dr);
                        dt.Clear();
                        dt.Merge(dtTemp);
                    }
                    else
                    {
                        dt.Clear();
                    }
                }
            }
            adsSourceRows.EnforceConstraints = true;

            return true;
        }

        /// <summary>
        /// FilterFolderDSFilterOutFolderKey
        /// </summary>
        /// <param name="adsSourceRows"></param>
        /// <param name="wdFolderKey"></param>
        /// <returns></returns>
        private bool FilterFolderDSFilterOutFolderKey(PatientFolderDetail adsSourceRows, decimal wdFolderKey)
        {
            // Opposite of FilterFolderDSToFolderKey: removes the rows for the given folder key
            // from every table that has the column, and always returns true.
            PatientFolderDetail lds = new PatientFolderDetail();
            adsSourceRows.EnforceConstraints = false;
            foreach (DataTable dt in adsSourceRows.Tables)
            {
                if (dt.Columns.Contains(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName))
                {
                    DataRow[] drs = dt.Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + wdFolderKey.ToString());
                    if (drs.Length != 0)
                    {
                        foreach (DataRow dr in drs) dt.Rows.Remove(dr);
                    }
                }
            }
            adsSourceRows.EnforceConstraints = true;

            return true;
        }

        /// <summary>
        /// FilterFolderDSToPPSKey
        /// </summary>
        /// <param name="adsSourceRows"></param>
        /// <param name="adPPSKey"></param>
        /// <returns></returns>
        private bool FilterFolderDSToPPSKey(PatientFolderDetail adsSourceRows, decimal adPPSKey)
        {
            // Narrows PPS to the one step with the given key and then every table to that step's
            // folder. It returns false, with constraints turned back on, when the step is not
            // present.
            adsSourceRows.EnforceConstraints = false;
            decimal ldFolderKey = 0;
            PatientFolderDetail.PPSRow[] rows = (PatientFolderDetail.PPSRow[])adsSourceRows.PPS.Select(DSDetails.PatientFolderDetail.PPS.PPS_KEYColumn.ColumnName + " = " + adPPSKey.ToString());
            if (rows.Length < 1)
            {
                adsSourceRows.EnforceConstraints = true;
                return false;
            }
            else
            {
                ldFolderKey = rows[0].PATIENT_FOLDER_KEY;
                PatientFolderDetail.PPSDataTable lps = new PatientFolderDetail.PPSDataTable();
                foreach (PatientFolderDetail.PPSRow dr in rows) lps.ImportRow(dr);
                adsSourceRows.PPS.Clear();
                adsSourceRows.PPS.Merge(lps);
                FilterFolderDSToFolderKey(adsSourceRows, ldFolderKey);
                adsSourceRows.EnforceConstraints = true;

                return true;
            }
        }

        /// <summary>
        /// FilterFolderDSToPopulatedFolders - for those folders contained in adsSourceRows that have no diagnostic
        /// exams in them, they are removed from the dataset.
        /// </summary>
        /// <param name="adsSourceRows"></param>
        /// <returns></returns>
        private bool FilterFolderDSToPopulatedFolders(PatientFolderDetail adsSourceRows)
        {
            // A folder counts as empty when no PPS row and no ARCHIVED_FILM row reference it. The
            // keys are collected first and removed afterwards, because removing rows while
            // enumerating PATIENT_FOLDER.Rows would break the loop.
            bool lbResult = true;
            List<decimal> ldEmptyFolders = new List<decimal>();

            foreach (PatientFolderDetail.PATIENT_FOLDERRow dr in adsSourceRows.PATIENT_FOLDER.Rows)
            {
                if (adsSourceRows.PPS.Select(DSDetails.PatientFolderDetail.PPS.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + dr.PATIENT_FOLDER_KEY.ToString()).Length < 1
                    && adsSourceRows.ARCHIVED_FILM.Select(DSDetails.PatientFolderDetail.ARCHIVED_FILM.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + dr.PATIENT_FOLDER_KEY.ToString()).Length < 1)
                {
                    ldEmptyFolders.Add(dr.PATIENT_FOLDER_KEY);
                }
            }
            
            foreach (decimal ldFolder in ldEmptyFolders)
                if (!FilterFolderDSFilterOutFolderKey(adsSourceRows, ldFolder))
                {
                    lbResult = false;
                    break;
                }
            return lbResult;
        }

        private bool FilterFolderDSToUnReturnedFolders(PatientFolderDetail adsSourceRows)
        {
            bool lbResult = true;
            List<decimal> ldEmptyFolders = new List<decimal>();

            // Deletes the finished loans matched by msUnloanedFilter. Select returns a separate
            // array, so rows can be removed while looping over it.
            PatientFolderDetail.LOANRow[] foundRows = (PatientFolderDetail.LOANRow[])adsSourceRows.LOAN.Select(msUnloanedFilter);
            foreach (PatientFolderDetail.LOANRow foundRow in foundRows)
            {
                adsSourceRows.LOAN.Rows.Remove(foundRow);
            }

            return lbResult;
        }

        /// <summary>
        /// FilterFolderDSFolderNumber
        /// </summary>
        /// <param name="adsSourceRows"></param>
        /// <param name="aiFolderNumber"></param>
        /// <returns></returns>
        private bool FilterOutFolderDSFolderNumber(PatientFolderDetail adsSourceRows, int aiFolderNumber)
        {
            bool lbResult = true;
            // Removes the folders with the given number and a positive key, together with every
            // row tied to them; SetPatientFolderRows calls it with 0 to drop the digital-study
            // folder.
            PatientFolderDetail.PATIENT_FOLDERRow[] rows = (PatientFolderDetail.PATIENT_FOLDERRow[])adsSourceRows.PATIENT_FOLDER
                .Select(DSDetails.PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName + " = " + aiFolderNumber.ToString());
            foreach (PatientFolderDetail.PATIENT_FOLDERRow drPFolder in rows)
                if (drPFolder.PATIENT_FOLDER_KEY > 0) FilterFolderDSFilterOutFolderKey(adsSourceRows, drPFolder.PATIENT_FOLDER_KEY);

            return lbResult;
        }

        private void ContextUnAwareFolderLoan_Activated(object sender, EventArgs e)
        {
            // With the form active, messages beep again.
            mClosing = false;
        }

        private void ContextUnAwareFolderLoan_Deactivate(object sender, EventArgs e)
        {
            // While the form is inactive, messages are set without beeping.
            mClosing = true;
        }

        private void cmbLocations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedValue is normally the location key; when it is a DataRowView instead, the
            // key is parsed from its PATIENT_FOLDER_LOCATION_KEY column. Any other value leaves
            // the previous choice in place.
            if (cmbLocations.SelectedValue is decimal)
            {
                decSelectedLoanLocation = (decimal)cmbLocations.SelectedValue;
            }
            else if (cmbLocations.SelectedValue is DataRowView)
            {
                decSelectedLoanLocation = decimal.Parse(((DataRowView)cmbLocations.SelectedValue)["PATIENT_FOLDER_LOCATION_KEY"].ToString());
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {	// Dispose of stuff now as finalizer can run outside of COM interop's context.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextUnAwareFolderLoan));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            this.ugFolders = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ugExams = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.dwcPatFolder = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnLoan = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ugbSelection = new Infragistics.Win.Misc.UltraGroupBox();
            this.ugbFolderMode = new Infragistics.Win.Misc.UltraGroupBox();
            this.rbNewestFolder = new System.Windows.Forms.RadioButton();
            this.rbOneFolder = new System.Windows.Forms.RadioButton();
            this.rbAllFolders = new System.Windows.Forms.RadioButton();
            this.lblMessages = new System.Windows.Forms.Label();
            this.ubAdd = new Infragistics.Win.Misc.UltraButton();
            this.ubDelete = new Infragistics.Win.Misc.UltraButton();
            this.ubClear = new Infragistics.Win.Misc.UltraButton();
            this.ugbMode = new Infragistics.Win.Misc.UltraGroupBox();
            this.rbExams = new System.Windows.Forms.RadioButton();
            this.rbFolders = new System.Windows.Forms.RadioButton();
            this.ugbLoanData = new Infragistics.Win.Misc.UltraGroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lblLoanLocation = new System.Windows.Forms.Label();
            this.cmbLocations = new System.Windows.Forms.ComboBox();
            this.rbPatient = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugFolders)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugExams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbSelection)).BeginInit();
            this.ugbSelection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbFolderMode)).BeginInit();
            this.ugbFolderMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbMode)).BeginInit();
            this.ugbMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbLoanData)).BeginInit();
            this.ugbLoanData.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 596);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(831, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(831, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(831, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 596);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 596);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(831, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(831, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(831, 95);
            this.dockableWindow1.TabIndex = 22;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.TabIndex = 24;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.TabIndex = 23;
            // 
            // ugFolders
            // 
            this.ugFolders.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.ugFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugFolders.DisplayLayout.Appearance = appearance1;
            this.ugFolders.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugFolders.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance3.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance3.BorderColor = System.Drawing.SystemColors.Window;
            this.ugFolders.DisplayLayout.GroupByBox.Appearance = appearance3;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugFolders.DisplayLayout.GroupByBox.BandLabelAppearance = appearance4;
            this.ugFolders.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance5.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance5.BackColor2 = System.Drawing.SystemColors.Control;
            appearance5.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugFolders.DisplayLayout.GroupByBox.PromptAppearance = appearance5;
            this.ugFolders.DisplayLayout.MaxColScrollRegions = 1;
            this.ugFolders.DisplayLayout.MaxRowScrollRegions = 1;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugFolders.DisplayLayout.Override.ActiveCellAppearance = appearance6;
            appearance7.BackColor = System.Drawing.SystemColors.Highlight;
            appearance7.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugFolders.DisplayLayout.Override.ActiveRowAppearance = appearance7;
            this.ugFolders.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.ugFolders.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugFolders.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance8.BackColor = System.Drawing.SystemColors.Window;
            this.ugFolders.DisplayLayout.Override.CardAreaAppearance = appearance8;
            appearance9.BorderColor = System.Drawing.Color.Silver;
            appearance9.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugFolders.DisplayLayout.Override.CellAppearance = appearance9;
            this.ugFolders.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugFolders.DisplayLayout.Override.CellPadding = 0;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.ugFolders.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance11.TextHAlignAsString = "Left";
            this.ugFolders.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.ugFolders.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.ugFolders.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.Color.Silver;
            this.ugFolders.DisplayLayout.Override.RowAppearance = appearance13;
            this.ugFolders.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.ugFolders.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugFolders.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugFolders.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugFolders.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance15.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugFolders.DisplayLayout.Override.TemplateAddRowAppearance = appearance15;
            this.ugFolders.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugFolders.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugFolders.Location = new System.Drawing.Point(2, 34);
            this.ugFolders.Name = "ugFolders";
            this.ugFolders.Size = new System.Drawing.Size(823, 149);
            this.ugFolders.TabIndex = 1;
            this.ugFolders.Text = "ultraGrid1";
            this.ugFolders.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugFolders_InitializeLayout);
            this.ugFolders.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ugFolders_InitializeRow);
            this.ugFolders.AfterRowActivate += new System.EventHandler(this.ugFolders_AfterRowActivate);
            this.ugFolders.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.ugFolders_Error);
            this.ugFolders.Click += new System.EventHandler(this.ugFolders_Click);
            this.ugFolders.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ugFolders_KeyDown);
            this.ugFolders.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugFolders_KeyUp);
            this.ugFolders.Leave += new System.EventHandler(this.ugFolders_Leave);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.clearToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(119, 70);
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Add";
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            this.addToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.addToolStripMenuItem.Text = "Add";
            this.addToolStripMenuItem.Click += new System.EventHandler(this.addToolStripMenuItem_Click);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Remove";
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.removeToolStripMenuItem.Text = "Remove";
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // clearToolStripMenuItem
            // 
            this.clearToolStripMenuItem.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Clear";
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Size = new System.Drawing.Size(118, 22);
            this.clearToolStripMenuItem.Text = "Clear All";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
            // 
            // ugExams
            // 
            this.ugExams.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.ugExams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            appearance17.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugExams.DisplayLayout.Appearance = appearance17;
            this.ugExams.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugExams.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance18.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance18.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance18.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance18.BorderColor = System.Drawing.SystemColors.Window;
            this.ugExams.DisplayLayout.GroupByBox.Appearance = appearance18;
            appearance20.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugExams.DisplayLayout.GroupByBox.BandLabelAppearance = appearance20;
            this.ugExams.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance21.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance21.BackColor2 = System.Drawing.SystemColors.Control;
            appearance21.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance21.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugExams.DisplayLayout.GroupByBox.PromptAppearance = appearance21;
            this.ugExams.DisplayLayout.MaxColScrollRegions = 1;
            this.ugExams.DisplayLayout.MaxRowScrollRegions = 1;
            appearance22.BackColor = System.Drawing.SystemColors.Window;
            appearance22.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugExams.DisplayLayout.Override.ActiveCellAppearance = appearance22;
            appearance23.BackColor = System.Drawing.SystemColors.Highlight;
            appearance23.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugExams.DisplayLayout.Override.ActiveRowAppearance = appearance23;
            this.ugExams.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.ugExams.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugExams.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance24.BackColor = System.Drawing.SystemColors.Window;
            this.ugExams.DisplayLayout.Override.CardAreaAppearance = appearance24;
            appearance25.BorderColor = System.Drawing.Color.Silver;
            appearance25.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugExams.DisplayLayout.Override.CellAppearance = appearance25;
            this.ugExams.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugExams.DisplayLayout.Override.CellPadding = 0;
            appearance26.BackColor = System.Drawing.SystemColors.Control;
            appearance26.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance26.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance26.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance26.BorderColor = System.Drawing.SystemColors.Window;
            this.ugExams.DisplayLayout.Override.GroupByRowAppearance = appearance26;
            appearance27.TextHAlignAsString = "Left";
            this.ugExams.DisplayLayout.Override.HeaderAppearance = appearance27;
            this.ugExams.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this.ugExams.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance29.BackColor = System.Drawing.SystemColors.Window;
            appearance29.BorderColor = System.Drawing.Color.Silver;
            this.ugExams.DisplayLayout.Override.RowAppearance = appearance29;
            this.ugExams.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.ColumnChooserButton;
            this.ugExams.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.ugExams.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugExams.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugExams.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            appearance31.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugExams.DisplayLayout.Override.TemplateAddRowAppearance = appearance31;
            this.ugExams.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugExams.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugExams.Location = new System.Drawing.Point(2, 34);
            this.ugExams.Name = "ugExams";
            this.ugExams.Size = new System.Drawing.Size(823, 149);
            this.ugExams.TabIndex = 1;
            this.ugExams.Text = "ultraGrid1";
            this.ugExams.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ugExams_InitializeLayout);
            this.ugExams.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ugExams_InitializeRow);
            this.ugExams.AfterRowActivate += new System.EventHandler(this.ugExams_AfterRowActivate);
            this.ugExams.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.ugExams_Error);
            this.ugExams.Click += new System.EventHandler(this.ugExams_Click);
            this.ugExams.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ugExams_KeyDown);
            this.ugExams.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ugExams_KeyUp);
            this.ugExams.Leave += new System.EventHandler(this.ugExams_Leave);
            // 
            // dwcPatFolder
            // 
            this.dwcPatFolder.DataWindowName = "PatientFolder";
            this.dwcPatFolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dwcPatFolder.HasChanges = false;
            this.dwcPatFolder.Location = new System.Drawing.Point(0, 0);
            this.dwcPatFolder.Name = "dwcPatFolder";
            this.dwcPatFolder.Size = new System.Drawing.Size(825, 246);
            this.dwcPatFolder.TabIndex = 0;
            // 
            // btnLoan
            // 
            this.btnLoan.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Loan";
            this.btnLoan.ActionSucceeded = true;
            this.btnLoan.AsyncSave = false;
            this.btnLoan.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnLoan.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnLoan.DisplayText = "&Loan";
            this.btnLoan.FitWidthToText = false;
            this.btnLoan.ForceSave = false;
            this.btnLoan.Location = new System.Drawing.Point(672, 3);
            this.btnLoan.Name = "btnLoan";
            this.btnLoan.ParentContextForm = null;
            this.btnLoan.ParentControl = null;
            this.btnLoan.Size = new System.Drawing.Size(75, 25);
            this.btnLoan.TabIndex = 13;
            this.btnLoan.WebServiceMethod = "updatePatientFolder";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(753, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 12;
            // 
            // ugbSelection
            // 
            this.ugbSelection.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.ugbSelection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugbSelection.ContextMenuStrip = this.contextMenuStrip1;
            this.ugbSelection.Controls.Add(this.ugbFolderMode);
            this.ugbSelection.Controls.Add(this.lblMessages);
            this.ugbSelection.Controls.Add(this.ubAdd);
            this.ugbSelection.Controls.Add(this.ubDelete);
            this.ugbSelection.Controls.Add(this.ubClear);
            this.ugbSelection.Controls.Add(this.ugbMode);
            this.ugbSelection.Controls.Add(this.ugFolders);
            this.ugbSelection.Controls.Add(this.ugExams);
            this.ugbSelection.Location = new System.Drawing.Point(0, 1);
            this.ugbSelection.Name = "ugbSelection";
            this.ugbSelection.Size = new System.Drawing.Size(831, 242);
            this.ugbSelection.TabIndex = 19;
            this.ugbSelection.Text = "Folders / Exams to Loan";
            // 
            // ugbFolderMode
            // 
            this.ugbFolderMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ugbFolderMode.Controls.Add(this.rbNewestFolder);
            this.ugbFolderMode.Controls.Add(this.rbOneFolder);
            this.ugbFolderMode.Controls.Add(this.rbAllFolders);
            this.ugbFolderMode.Location = new System.Drawing.Point(160, 209);
            this.ugbFolderMode.Name = "ugbFolderMode";
            this.ugbFolderMode.Size = new System.Drawing.Size(278, 28);
            this.ugbFolderMode.TabIndex = 23;
            this.ugbFolderMode.Visible = false;
            // 
            // rbNewestFolder
            // 
            this.rbNewestFolder.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.rbNewestFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbNewestFolder.AutoSize = true;
            this.rbNewestFolder.Location = new System.Drawing.Point(177, 5);
            this.rbNewestFolder.Name = "rbNewestFolder";
            this.rbNewestFolder.Size = new System.Drawing.Size(86, 17);
            this.rbNewestFolder.TabIndex = 6;
            this.rbNewestFolder.Text = "Latest Folder";
            this.rbNewestFolder.UseVisualStyleBackColor = true;
            this.rbNewestFolder.Click += new System.EventHandler(this.rb_Mode_Folder_Click);
            // 
            // rbOneFolder
            // 
            this.rbOneFolder.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.rbOneFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbOneFolder.AutoSize = true;
            this.rbOneFolder.Location = new System.Drawing.Point(85, 5);
            this.rbOneFolder.Name = "rbOneFolder";
            this.rbOneFolder.Size = new System.Drawing.Size(86, 17);
            this.rbOneFolder.TabIndex = 5;
            this.rbOneFolder.Text = "Single Folder";
            this.rbOneFolder.UseVisualStyleBackColor = true;
            this.rbOneFolder.Click += new System.EventHandler(this.rb_Mode_Folder_Click);
            // 
            // rbAllFolders
            // 
            this.rbAllFolders.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.rbAllFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbAllFolders.AutoSize = true;
            this.rbAllFolders.Checked = true;
            this.rbAllFolders.Location = new System.Drawing.Point(6, 5);
            this.rbAllFolders.Name = "rbAllFolders";
            this.rbAllFolders.Size = new System.Drawing.Size(73, 17);
            this.rbAllFolders.TabIndex = 4;
            this.rbAllFolders.TabStop = true;
            this.rbAllFolders.Text = "All Folders";
            this.rbAllFolders.UseVisualStyleBackColor = true;
            this.rbAllFolders.Click += new System.EventHandler(this.rb_Mode_Folder_Click);
            // 
            // lblMessages
            // 
            this.lblMessages.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.lblMessages.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMessages.AutoSize = true;
            this.lblMessages.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblMessages.ForeColor = System.Drawing.Color.Red;
            this.lblMessages.Location = new System.Drawing.Point(2, 186);
            this.lblMessages.Name = "lblMessages";
            this.lblMessages.Size = new System.Drawing.Size(55, 13);
            this.lblMessages.TabIndex = 23;
            this.lblMessages.Text = "Messages";
            // 
            // ubAdd
            // 
            this.ubAdd.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Add";
            this.ubAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ubAdd.Location = new System.Drawing.Point(588, 211);
            this.ubAdd.Name = "ubAdd";
            this.ubAdd.Size = new System.Drawing.Size(75, 25);
            this.ubAdd.TabIndex = 1;
            this.ubAdd.Text = "&Add";
            this.ubAdd.Click += new System.EventHandler(this.ubAdd_Click);
            // 
            // ubDelete
            // 
            this.ubDelete.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Remove";
            this.ubDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ubDelete.Location = new System.Drawing.Point(669, 211);
            this.ubDelete.Name = "ubDelete";
            this.ubDelete.Size = new System.Drawing.Size(75, 25);
            this.ubDelete.TabIndex = 22;
            this.ubDelete.Text = "&Remove";
            this.ubDelete.Click += new System.EventHandler(this.ubDelete_Click);
            // 
            // ubClear
            // 
            this.ubClear.AccessibleName = "UI.FilmManagement.FolderLoan.Buttons.Clear";
            this.ubClear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ubClear.Location = new System.Drawing.Point(750, 211);
            this.ubClear.Name = "ubClear";
            this.ubClear.Size = new System.Drawing.Size(75, 25);
            this.ubClear.TabIndex = 24;
            this.ubClear.Text = "&Clear All";
            this.ubClear.Click += new System.EventHandler(this.ubClear_Click);
            // 
            // ugbMode
            // 
            this.ugbMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ugbMode.Controls.Add(this.rbExams);
            this.ugbMode.Controls.Add(this.rbFolders);
            this.ugbMode.Location = new System.Drawing.Point(2, 209);
            this.ugbMode.Name = "ugbMode";
            this.ugbMode.Size = new System.Drawing.Size(146, 28);
            this.ugbMode.TabIndex = 21;
            // 
            // rbExams
            // 
            this.rbExams.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.rbExams.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbExams.AutoSize = true;
            this.rbExams.Location = new System.Drawing.Point(79, 5);
            this.rbExams.Name = "rbExams";
            this.rbExams.Size = new System.Drawing.Size(56, 17);
            this.rbExams.TabIndex = 5;
            this.rbExams.TabStop = true;
            this.rbExams.Text = "Exams";
            this.rbExams.UseVisualStyleBackColor = true;
            this.rbExams.Click += new System.EventHandler(this.rbExams_Click);
            // 
            // rbFolders
            // 
            this.rbFolders.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.rbFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.rbFolders.AutoSize = true;
            this.rbFolders.Location = new System.Drawing.Point(6, 5);
            this.rbFolders.Name = "rbFolders";
            this.rbFolders.Size = new System.Drawing.Size(59, 17);
            this.rbFolders.TabIndex = 4;
            this.rbFolders.TabStop = true;
            this.rbFolders.Text = "Folders";
            this.rbFolders.UseVisualStyleBackColor = true;
            this.rbFolders.Click += new System.EventHandler(this.rbFolders_Click);
            // 
            // ugbLoanData
            // 
            this.ugbLoanData.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.ugbLoanData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ugbLoanData.Controls.Add(this.splitContainer1);
            this.ugbLoanData.Location = new System.Drawing.Point(0, 249);
            this.ugbLoanData.Name = "ugbLoanData";
            this.ugbLoanData.Size = new System.Drawing.Size(831, 306);
            this.ugbLoanData.TabIndex = 20;
            this.ugbLoanData.Text = "Loan Information";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(3, 16);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.lblLoanLocation);
            this.splitContainer1.Panel1.Controls.Add(this.cmbLocations);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dwcPatFolder);
            this.splitContainer1.Size = new System.Drawing.Size(825, 287);
            this.splitContainer1.SplitterDistance = 37;
            this.splitContainer1.TabIndex = 0;
            // 
            // lblLoanLocation
            // 
            this.lblLoanLocation.AutoSize = true;
            this.lblLoanLocation.Location = new System.Drawing.Point(22, 11);
            this.lblLoanLocation.Name = "lblLoanLocation";
            this.lblLoanLocation.Size = new System.Drawing.Size(90, 13);
            this.lblLoanLocation.TabIndex = 1;
            this.lblLoanLocation.Text = "Loan to Location:";
            // 
            // cmbLocations
            // 
            this.cmbLocations.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cmbLocations.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cmbLocations.FormattingEnabled = true;
            this.cmbLocations.Location = new System.Drawing.Point(131, 8);
            this.cmbLocations.Name = "cmbLocations";
            this.cmbLocations.Size = new System.Drawing.Size(164, 21);
            this.cmbLocations.TabIndex = 0;
            this.cmbLocations.SelectedIndexChanged += new System.EventHandler(this.cmbLocations_SelectedIndexChanged);
            // 
            // rbPatient
            // 
            this.rbPatient.AutoSize = true;
            this.rbPatient.Location = new System.Drawing.Point(10, 5);
            this.rbPatient.Name = "rbPatient";
            this.rbPatient.Size = new System.Drawing.Size(59, 17);
            this.rbPatient.TabIndex = 4;
            this.rbPatient.TabStop = true;
            this.rbPatient.Text = "Folders";
            this.rbPatient.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.btnLoan);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 561);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(831, 35);
            this.flowLayoutPanel1.TabIndex = 21;
            // 
            // ContextUnAwareFolderLoan
            // 
            this.AccessibleName = "UI.FilmManagement.FolderLoan.OpenForm";
            this.ClientSize = new System.Drawing.Size(831, 596);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.ugbLoanData);
            this.Controls.Add(this.ugbSelection);
            this.GetDataOnLoad = false;
            this.Name = "ContextUnAwareFolderLoan";
            this.Text = "Batch Folder Loan";
            this.WebServiceMethod = "getPatientFolderByPatientKey";
            this.Activated += new System.EventHandler(this.ContextUnAwareFolderLoan_Activated);
            this.Deactivate += new System.EventHandler(this.ContextUnAwareFolderLoan_Deactivate);
            this.Shown += new System.EventHandler(this.ContextAwareFolderLoan_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ContextAwareFolderLoan_KeyUp);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ContextAwareFolderLoan_Layout);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.ugbSelection, 0);
            this.Controls.SetChildIndex(this.ugbLoanData, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugFolders)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugExams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ugbSelection)).EndInit();
            this.ugbSelection.ResumeLayout(false);
            this.ugbSelection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbFolderMode)).EndInit();
            this.ugbFolderMode.ResumeLayout(false);
            this.ugbFolderMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbMode)).EndInit();
            this.ugbMode.ResumeLayout(false);
            this.ugbMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbLoanData)).EndInit();
            this.ugbLoanData.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
