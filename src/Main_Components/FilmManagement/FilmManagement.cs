/*
 * Part of a patient film-folder form whose grid groups archived-film and procedure rows under
 * group rows keyed by folder number. The expand and collapse handlers record expanded group rows
 * in ExpandedRows, and ReExpandUltraGridGroupRows replays that record, or opens every folder
 * except folder zero on load. Row clicks feed validRowMultiSelectList, which keeps a
 * multi-selection inside a single folder group. Edit mode locks every child row except the active
 * one and sets a fixed tab order for the editable columns. Patient IDs and person keys are looked
 * up through the shared RIS datastore service, and exam numbers are checked for uniqueness against
 * the loaded ARCHIVED_FILM rows.
 */
namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinTabbedMdi;
    using Infragistics.Win.UltraWinTree;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.UI;
    using Velneto.LandeTor.UI.Main_Components;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Main_Components.Patient_Search;
    using Velneto.LandeTor.UI.Views;
    using Velneto.LandeTor.r2Common.Controls;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Drawing2D;
    using System.Linq;
    using System.Resources;
    using System.Reflection.Emit;
    using System.ServiceModel;
    using System.Threading;
    using System.Windows.Forms;


    public partial class FilmManagement : RISForm
    {
        private string mPatientID;
        /// <summary>
        /// Person key for the current patient; FindPatientPK returns 0 when no match is found, so 0
        /// here can mean an unresolved patient.
        /// </summary>
        private decimal mPersonKey;
        /// <summary>
        /// Loaded folder dataset; GetFolderNumberAndKeyFromGroupByRow and both ExamNumberUnique
        /// overloads read it, so it must be filled before the grid handlers run.
        /// </summary>
        private PatientFolderDetail mPatientFolderDS;
        private PatientDetail mPatientDS;
        private ToolStripMenuItem tsmiNew, tsmiNewFolder, tsmiNewArchive, tsmiEdit, tsmiEditSave, tsmiDelete, tsmiLoan, tsmiReturn, tsmiRelocate, tsmiMoveExam, tsmiFolderNotes, tsmiFutureLoan;
        private BasePatientSearchControl mSearchControl;
        private RISForm mSearchForm;
        private ErrorProviderFixed errorProvider;
        private DataTable GridDriverDS;
        private UltraGridRow editModeRow;

        /// <summary>
        /// Gets or Sets the Patient ID
        /// </summary>
        public string PatientID
        {
            get { return mPatientID; }
            set { mPatientID = value; }
        }

        /// <summary>
        /// Gets or Sets the Person key
        /// </summary>
        public decimal PersonKey
        {
            get { return mPersonKey; }
            set { mPersonKey = value; }
        }

        /// <summary>
        /// Gets or Sets the Patient folder detail dataset
        /// </summary>
        public PatientFolderDetail PatientFolderDS
        {
            get { return mPatientFolderDS; }
            set { mPatientFolderDS = value; }
        }

        #region GUI
        private Infragistics.Win.UltraWinGrid.UltraGrid ultraGrid1;
        private Infragistics.Win.Misc.UltraButton ubtnEdit;
        private Infragistics.Win.Misc.UltraButton ubtnDelete;
        private Infragistics.Win.Misc.UltraButton ubtnLoan;
        private Infragistics.Win.Misc.UltraButton ubtnReturn;
        private Infragistics.Win.Misc.UltraButton ubtnRelocate;
        private ContextMenuStrip cmstripGB;
        private ImageList imageList1;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupBox2;
        private System.Windows.Forms.Label label1;
        private MaskedTextBox txtPatientID;
        private Infragistics.Win.Misc.UltraButton ubtnClose;
        private Infragistics.Win.Misc.UltraButton btnSrcPatientSearch;
        private Infragistics.Win.Misc.UltraPopupControlContainer upccNew;
        private Infragistics.Win.Misc.UltraGroupBox ugbNew;
        private Infragistics.Win.Misc.UltraButton ubtnNewArchive;
        private Infragistics.Win.Misc.UltraButton ubtnNewFolder;
        private Infragistics.Win.Misc.UltraButton ubtnMoveExam;
        private FlowLayoutPanel flowLayoutPanel1;
        private Panel pnlMainArea;
        public SplitContainer splitContainer1;
        private Infragistics.Win.Misc.UltraButton ubtnEditSave;
        private ContextMenuStrip cmsColumnChooser;
        private ToolStripMenuItem selectColumnsToolStripMenuItem;
        private Button btnRefresh;
        private SplitContainer splitContainer2;
        private Infragistics.Win.Misc.UltraButton ubtnFolderNotes;
        private Infragistics.Win.Misc.UltraButton ubtnFutureLoan;

        private PictureBox ModalityTip;
        private PictureBox DateTip;
        private PictureBox ExamNumberTip;
        private PictureBox ReqProcTip;
        private PictureBox CineNumberTip;
        private PictureBox PatClassTip;
        private PictureBox OrderOrgTip;
        #endregion GUI

        #region UPDATE_PATIENTFOLDERS
        /// <summary>
        /// Hide all visible tip icons
        /// </summary>
        private void HideAllTipIcons()
        {
            // TipList may still be null when this runs, and in that case nothing is hidden.
            if (TipList != null)
            {
                foreach (PictureBox pic in TipList)
                {
                    if (pic.Visible)
                    {
                        pic.Hide();
                    }
                }
            }
        }

        /// <summary>
        /// Add at item to the validation list.  Makes sure there are no duplicates.
        /// </summary>
        /// <param name="items">ValidationList object being added to the list</param>
        private void addToValidationList(ValidationList items)
        {
            // Check to see if list already contains column
            foreach (var item in validationList)
            {
                // Entries are matched by column caption alone, so each caption has at most one
                // entry in validationList.
                if (item.ColumnCaption == items.ColumnCaption)
                {
                    // IsValid always takes the newest result, while Touched is copied only while
                    // it is still Default, so once a column is marked touched that mark sticks.
                    item.IsValid = items.IsValid;
                    if (item.Touched == DefaultableBoolean.Default)
                    {
                        item.Touched = items.Touched;
                    }
                    return;
                }
            }
            validationList.Add(items);
        }

        /// <summary>
        ///  Collapse all groupbys as default
        /// </summary>
        private void ReExpandUltraGridGroupRows(string Mode)
        {
            // Mode is compared as a literal string; any value other than "OnLoad" or
            // "ReExpandFromList" leaves the grid untouched.
            if (Mode == "OnLoad")
            {
                foreach (UltraGridRow row in ultraGrid1.Rows.All)
                {
                    if (row.IsGroupByRow)
                    {
                        // Folder number zero is always collapsed and every other folder is
                        // expanded, e.g. folders 0, 3 and 7 end up as 0 closed, 3 and 7 open.
                        if (GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)row)[0] == 0) // folder number of zero
                        {
                            // The tracking handler is detached around the programmatic collapse so
                            // this change is not recorded in ExpandedRows; the same pattern wraps
                            // each expand and collapse below.
                            ultraGrid1.AfterRowCollapsed -= new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                            row.CollapseAll();
                            ultraGrid1.AfterRowCollapsed += new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                        }
                        else
                        {
                            UltraGridGroupByRow myRow = (UltraGridGroupByRow)row;
                            ultraGrid1.AfterRowExpanded -= new RowEventHandler(ultraGrid1_AfterRowExpanded);
                            myRow.ExpandAll();
                            ultraGrid1.AfterRowExpanded += new RowEventHandler(ultraGrid1_AfterRowExpanded);
                        }
                    }
                }
            }
            else if (Mode == "ReExpandFromList")
            {
                // ExpandedRows holds group rows from an earlier binding of the grid, so they are
                // matched to current rows by the text of their group value rather than by
                // reference.
                foreach (UltraGridGroupByRow oldrow in ExpandedRows)
                {
                    foreach (UltraGridRow row in ultraGrid1.Rows.All)
                    {
                        UltraGridGroupByRow myRow = (UltraGridGroupByRow)row;

                        if (oldrow.Value.ToString() == myRow.Value.ToString())
                        {
                            if (GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)row)[0] == 0) // folder number of zero
                            {
                                // Without detaching, the collapse handler would remove entries
                                // from ExpandedRows while the outer loop is still enumerating it.
                                ultraGrid1.AfterRowCollapsed -= new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                row.CollapseAll();
                                ultraGrid1.AfterRowCollapsed += new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                            }
                            else
                            {
                                ultraGrid1.AfterRowExpanded -= new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                myRow.ExpandAll();
                                ultraGrid1.AfterRowExpanded += new RowEventHandler(ultraGrid1_AfterRowExpanded);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Resets the bools that determine if control or the shift key are pressed on multiselect
        /// </summary>
        private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Any context-menu choice ends a pending Control or Shift multi-select, so the next
            // row click starts a fresh selection.
            this.ControlKeyPressed = false;
            this.ShiftKeyPress = false;
        }

        /// <summary>
        /// Sets the valid multiselect list based on selected shift, control or left click
        /// </summary>
        /// <param name="row">Selected ultraGridRow</param>
        /// <returns>does not return a value (void)</returns>
        private void AddToValidRowSelectList(UltraGridRow row)
        {

            // The grid's own selection is cleared on every call; validRowMultiSelectList, not the
            // grid, holds the multi-select state.
            this.ultraGrid1.Selected.Rows.Clear();

            // A row chosen by right-click passes through once without changing the list; the flag
            // is consumed here so the next click is handled normally.
            if (this.selectedRowFromRightClick)
            {
                // selection type is reset here after a right click
                this.selectedRowFromRightClick = false;
            }
            else if (!this.ControlKeyPressed && !this.ShiftKeyPress && this.validRowMultiSelectList.Count > 1)
            {
                // New selection, clear previous selections
                this.validRowMultiSelectList.Clear();
            }
            else if ((row.IsGroupByRow || !this.ControlKeyPressed && !this.ShiftKeyPress) && this.validRowMultiSelectList.Count >= 1)
            {
                // Multiselect is for child rows only, do nothing if group row selected or shift/control not pressed and list is not empty
            }
            else
            {
                // Only reached for child rows, or for any row when the list is empty; the parent
                // group row identifies the folder the row belongs to.
                UltraGridGroupByRow myParentRow = (UltraGridGroupByRow)row.ParentRow;
                bool sameParent = false;
                UltraGridRow removeThisRow = null;

                // The scan stops as soon as the clicked row is found, and sameParent is set if any
                // earlier list row shares the clicked row's folder group.
                foreach (UltraGridRow listRow in this.validRowMultiSelectList)
                {
                    if (listRow == row)
                    {
                        removeThisRow = listRow;
                        break;
                    }
                    else if ((UltraGridGroupByRow)row.ParentRow == (UltraGridGroupByRow)listRow.ParentRow)
                    {
                        sameParent = true;
                    }
                }

                // A Control-click on a row already in the list toggles it off again.
                if (removeThisRow != null) // click on already selected row, remove
                {
                    this.validRowMultiSelectList.Remove(removeThisRow);
                }
                else
                {
                    // Example: the list holds one row from folder A; Control-clicking another row
                    // in A adds it, while Control-clicking a row in folder B clears the list and
                    // adds nothing, so the next Control-click in B starts the new group.
                    if (sameParent || this.validRowMultiSelectList.Count < 1) // rows in same group or new group with previously selected rows removed
                    {
                        this.validRowMultiSelectList.Add(row);
                    }
                    else // click in different group clears previously selected rows
                    {
                        this.validRowMultiSelectList.Clear();
                        this.ultraGrid1.Selected.Rows.Clear();
                    }
                    // reset this.control key pressed state after row selection
                    this.ControlKeyPressed = false;
                }

            }// end else block
        }


        /// <summary>
        ///  Remove duplicate PPS and archived film grid rows
        /// </summary>
        private void TrimGridRows()
        {
            List<UltraGridRow> removeRows = new List<UltraGridRow>();

            // The selection-change handler is detached while rows are deleted, so removing rows
            // does not fire it; it is reattached at the end.
            this.ultraGrid1.AfterSelectChange -= new AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);

            foreach (UltraGridRow aRow in ultraGrid1.Rows)
            {
                if (aRow.IsGroupByRow)
                {
                    UltraGridGroupByRow myRow = (UltraGridGroupByRow)aRow;
                    // A blank row has no STUDY_INSTANCE_UID and no RP_CODE_KEY text; in groups of
                    // more than two rows every blank child is queued.
                    if (myRow.Rows.Count > 2)
                    {
                        foreach (UltraGridRow innerRow in myRow.Rows.All)
                        {
                            // The grid cells are looked up by column names taken from both the PPS
                            // and ARCHIVED_FILM tables, so band 0 carries columns from both.
                            if (innerRow.Cells[PatientFolderDS.PPS.STUDY_INSTANCE_UIDColumn.ColumnName].Text == "" && innerRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Text == "")
                            {
                                removeRows.Add(innerRow);
                            }
                        }
                    }
                }
            }

            foreach (UltraGridRow aRemoveRow in removeRows)
            {
                // Rows are collected first and deleted afterwards so the row collections are not
                // changed while they are enumerated; Delete(false) removes each row without a
                // confirmation prompt.
                aRemoveRow.Delete(false);
            }

            // Blocks the calling thread for one second before the second, identical pass runs over
            // the rows that remain.
            Thread.Sleep(1000);

            List<UltraGridRow> removeRows2 = new List<UltraGridRow>();
            foreach (UltraGridRow aRow in ultraGrid1.Rows)
            {
                if (aRow.IsGroupByRow)
                {
                    UltraGridGroupByRow myRow = (UltraGridGroupByRow)aRow;
                    if (myRow.Rows.Count > 2)
                    {
                        foreach (UltraGridRow innerRow in myRow.Rows.All)
                        {
                            if (innerRow.Cells[PatientFolderDS.PPS.STUDY_INSTANCE_UIDColumn.ColumnName].Text == "" && innerRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Text == "")
                            {
                                removeRows2.Add(innerRow);
                            }
                        }
                    }
                }
            }

            foreach (UltraGridRow aRemoveRow in removeRows2)
            {
                aRemoveRow.Delete(false);
            }

            List<UltraGridRow> removeRows3 = new List<UltraGridRow>();

            foreach (UltraGridRow aRow in ultraGrid1.Rows)
            {
                if (aRow.IsGroupByRow)
                {
                    UltraGridGroupByRow myRow = (UltraGridGroupByRow)aRow;
                    // For groups of exactly two rows only the first blank child is removed, e.g. a
                    // folder holding one blank row and one exam row keeps just the exam row, and a
                    // folder with two blank rows keeps one.
                    if (myRow.Rows.Count == 2)
                    {
                        foreach (UltraGridRow innerRow in myRow.Rows.All)
                        {
                            if (innerRow.Cells[PatientFolderDS.PPS.STUDY_INSTANCE_UIDColumn.ColumnName].Text == "" && innerRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Text == "")
                            {
                                removeRows3.Add(innerRow);
                                break;
                            }
                        }
                    }
                }
            }

            foreach (UltraGridRow aRemoveRow in removeRows3)
            {
                aRemoveRow.Delete(false);
            }

            this.ultraGrid1.AfterSelectChange += new AfterSelectChangeEventHandler(this.ultraGrid1_AfterSelectChange);
        }

        /// <summary>
        /// Track if rows are expanded or collapsed
        /// </summary>
        private void ultraGrid1_AfterRowExpanded(object sender, RowEventArgs e)
        {
            // Expanded folders are recorded once per folder number, so expanding the same folder
            // twice leaves a single entry.
            if (e.Row.IsGroupByRow)
            {
                UltraGridGroupByRow row = (UltraGridGroupByRow)e.Row;
                foreach (UltraGridGroupByRow item in this.ExpandedRows)
                {
                    if (this.GetFolderNumberAndKeyFromGroupByRow(item)[0] == this.GetFolderNumberAndKeyFromGroupByRow(row)[0]) return;
                }

                this.ExpandedRows.Add(row);
            }

            // Take care of Infragistics bug
            if (this.ultraGridIsInEditMode)
            {
                // The validation result is discarded here; the call is made only for its side
                // effects while the grid is in edit mode.
                int bad = this.DoCellValidation(false);
            }
        }

        /// <summary>
        /// Track if rows are expanded or collapsed
        /// </summary>
        private void ultraGrid1_AfterRowCollapsed(object sender, RowEventArgs e)
        {
            if (e.Row.IsGroupByRow)
            {
                // Entries are removed by matching folder key, the second array element, whereas
                // AfterRowExpanded deduplicates by folder number, the first element.
                decimal[] row1 = this.GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)e.Row);
                foreach (UltraGridGroupByRow item in this.ExpandedRows)
                {
                    decimal[] row2 = this.GetFolderNumberAndKeyFromGroupByRow(item);
                    if (row1[1] == row2[1])
                    {
                        this.ExpandedRows.Remove(item);
                        // Only the first matching entry is removed, and the loop breaks
                        // immediately after the Remove so the enumeration does not continue over
                        // the changed collection.
                        break;
                    }
                }
            }

            // Take care of Infragistics bug
            if (this.ultraGridIsInEditMode)
            {
                int bad = this.DoCellValidation(false);
            }
        }
        #endregion UPDATE_PATIENTFOLDERS

        /// <summary>
        /// Loads UpperContextMenu Area
        /// </summary>
        private void LoadUpperContextArea()
        {
            // Copies the PatientID property into the patient ID text box.
            this.txtPatientID.Text = this.PatientID;
        }

        /// <summary>
        /// Finds the Person Key for the given Patient ID
        /// </summary>
        /// <param name="patientID">string Patient ID</param>
        /// <returns>decimal value representing the patient key or 0</returns>
        private decimal FindPatientPK(string patientID, decimal issuerOfPidKey)
        {
            PatientDetail myPatientDetail = new PatientDetail();
            try
            {
                // The ID is tried in lower case first; any exception from this call is swallowed
                // and leaves the empty PatientDetail created above in place.
                myPatientDetail = ((ServiceWse)Velneto.LandeTor.Datastore.RISDataStore.getInstance()).getPatientDetailByPatientID(patientID.ToLower(), issuerOfPidKey).patientDetail;
            }
            catch (Exception)
            {
                // Patient NOT found with given Patient ID and Issuer of PID, continue to search.
            }

            // Patient not found in database, try again in upper case.
            if (myPatientDetail.PATIENT_ID_LIST.Count == 0)
            {
                // Unlike the first lookup, this upper-case retry is not wrapped, so an exception
                // here reaches the caller.
                myPatientDetail = ((ServiceWse)Velneto.LandeTor.Datastore.RISDataStore.getInstance()).getPatientDetailByPatientID(patientID.ToUpper(), issuerOfPidKey).patientDetail;
            }

            foreach (PatientDetail.PATIENT_ID_LISTRow pKey in myPatientDetail.PATIENT_ID_LIST.Rows)
            {
                // The match ignores case, so a stored "ab12" matches a requested "AB12"; the first
                // matching row's person key is returned.
                if (pKey.PATIENT_ID.ToUpper() == patientID.ToUpper())
                {
                    return pKey.PATIENT_PERSON_KEY;
                }
            }
            return 0;
        }

        /// <summary>
        /// Find the patientID/phrn for the given patient
        /// </summary>
        /// <param name="patientKey">decimal value represening the Patient Key</param>
        /// <returns>string representing the Phrn or empty string</returns>
        private string FindPatientID(decimal patientKey)
        {
            PatientDetail myPatientDetail = new PatientDetail();
            // Details are fetched by person key, then the ID list is scanned for the row carrying
            // that same key; no match yields an empty string.
            myPatientDetail = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getPatientDetails(patientKey).patientDetail;

            foreach (PatientDetail.PATIENT_ID_LISTRow pKey in myPatientDetail.PATIENT_ID_LIST.Rows)
            {
                if (pKey.PATIENT_PERSON_KEY == patientKey)
                {
                    return pKey.PATIENT_ID;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the Patient folder number and paitent folder key for.
        /// </summary>
        /// <param name="ultraGridGroupByRow">The ultra grid group by row.</param>
        /// <returns>Array containing first patient folder number then patient folder key</returns>
        private decimal[] GetFolderNumberAndKeyFromGroupByRow(UltraGridGroupByRow ultraGridGroupByRow)
        {
            decimal[] folderInfo = new decimal[2];

            // A group row's Value is the folder number, so it is cast straight to decimal.
            folderInfo[0] = (decimal)ultraGridGroupByRow.Value;
            // The folder key is found by filtering current PATIENT_FOLDER rows, e.g. folder number
            // 5 builds the filter "FOLDER_NUMBER=5" and yields {5, that folder's key}; only the
            // first matching row is used.
            folderInfo[1] = (decimal)this.mPatientFolderDS.PATIENT_FOLDER.Select(this.mPatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName + "=" + folderInfo[0], "", DataViewRowState.CurrentRows)[0][this.mPatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName];

            return folderInfo;
        }

        /// <summary>
        ///  Sets the column and rows read-only.
        /// </summary>
        private void SetColumnsAndRowsReadOnly(UltraGridRow ReadWriteRow)
        {
            foreach (UltraGridRow aRow in ultraGrid1.Rows.All)
            {
                if (aRow.IsGroupByRow)
                {
                    UltraGridGroupByRow myRow = ((UltraGridGroupByRow)aRow);
                    foreach (UltraGridRow myRow2 in myRow.Rows.All)
                    {
                        // Every child row except the active one is locked, so in edit mode only
                        // the row being edited accepts input.
                        if (myRow2 != ultraGrid1.ActiveRow)
                        {
                            myRow2.Activation = Activation.NoEdit;
                        }
                    }
                }
            }

            // grid edit mode
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[FILM_TYPE].CellActivation = Activation.NoEdit;
            // Status, description, procedure code and SPS ID columns stay read-only even on the
            // active row.
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.STATUS_KEYColumn.ColumnName].CellActivation = Activation.NoEdit;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.DESCRIPTIONColumn.ColumnName].CellActivation = Activation.NoEdit;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PPS_CODE_KEYColumn.ColumnName].CellActivation = Activation.NoEdit;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PACS_SPS_IDColumn.ColumnName].CellActivation = Activation.NoEdit;

            // Tab order across the editable columns runs start date, modality, exam number, RP
            // code, patient class, ordering organization, then cine number.
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName].TabIndex = 0;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.MODALITY_KEYColumn.ColumnName].TabIndex = 1;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].TabIndex = 2;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].TabIndex = 3;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].TabIndex = 4;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].TabIndex = 5;
            this.ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].TabIndex = 6;
        }

        /// <summary>
        /// Find if the exam number is unique for the particular film
        /// </summary>
        /// <param name="NewARCHIVED_EXAMINATION_NUMBER">String new examination number</param>
        /// <param name="ArchiveFilmKey">Type decimal seletcted archive film key</param>
        /// <returns>Returns false if current exam number maps to more than one paitent folder, Returns true otherwise</returns>
        private bool ExamNumberUnique(string NewARCHIVED_EXAMINATION_NUMBER, decimal ArchiveFilmKey)
        {
            foreach (PatientFolderDetail.ARCHIVED_FILMRow row in this.PatientFolderDS.ARCHIVED_FILM.Rows)
            {
                // A number counts as a duplicate only when it sits on a different archived film,
                // so the film being edited never conflicts with itself.
                if ((row.ARCHIVED_EXAMINATION_NUMBER.ToString() == NewARCHIVED_EXAMINATION_NUMBER) && (ArchiveFilmKey != row.ARCHIVED_FILM_KEY))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Find if the exam number only films use 0 as a valid exam number
        /// </summary>
        /// <returns>False if current exam number maps to more than one patient folder, Returns true otherwise</returns>
        private bool ExamNumberUnique()
        {
            // Reads the exam number and film key from the grid's active row, so an active row must
            // exist before this overload is called.
            string newARCHIVED_EXAMINATION_NUMBER = this.ultraGrid1.ActiveRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Text.ToString();
            // If the key text is present but cannot be parsed, the key stays decimal.MinValue and
            // is compared as is.
            decimal ArchiveFilmKey = decimal.MinValue;

            if (!String.IsNullOrEmpty(this.ultraGrid1.ActiveRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Text.ToString()))
            {
                decimal ArchiveFilmKeyLocal;
                bool boolTest = decimal.TryParse(this.ultraGrid1.ActiveRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Text, out ArchiveFilmKeyLocal);
                if (boolTest)
                {
                    ArchiveFilmKey = ArchiveFilmKeyLocal;
                }
            }
            else
            {
                // A row with no film key text gets -1, so any loaded film with the same exam
                // number counts as a duplicate.
                ArchiveFilmKey = -1;
            }


            // An exam number of "0" or an empty one skips the check and is always accepted; e.g.
            // "1234" on a new row is rejected if any loaded film already has exam number 1234.
            if (this.ultraGrid1.ActiveRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Text.ToString() != "0")
            {
                if (this.ultraGrid1.ActiveRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Text.ToString() != "")
                {
                    if (!this.ExamNumberUnique(newARCHIVED_EXAMINATION_NUMBER, ArchiveFilmKey))
                    {
                        return false;
                    }
                    else { return true; }

                }
            }
            return true;
        }

    }//End Class
}//End Namespace
