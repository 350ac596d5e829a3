/*
 * Handles in-grid editing of patient film rows in the film management form and keeps each row's
 * icon and TAG cell in step with loan data. Leaving edit mode either puts a cancelled row back to
 * its dataset values (or removes it if it has none) or copies the edited cells into the matching
 * ARCHIVED_FILM row, adding a row when no match exists. The key handler routes Delete, Enter and
 * Escape: Enter validates, commits through the data store and reloads. Escape leaves edit mode and
 * reloads. The flags ultraGridIsInEditMode, IsReadyToCommit, mbCancelEdit, ArchiveMode_EditOrNew
 * and IsNewRow are shared by these handlers, and SetButtonStatesForRowEdit turns them and the
 * selection into toolbar and menu states. The two initialize handlers set images and tags;
 * InitializeRow reads the "Folder On Loan" tag that InitializeRowsCollection writes on group-by
 * rows.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;


using ARCHIVED_FILMRow = Velneto.LandeTor.Datastore.WebReference.PatientFolderDetail.ARCHIVED_FILMRow;
using CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    public partial class FilmManagement : RISForm
    {
        /// <summary>
        /// Runs when a cell leaves edit mode and is also called directly from the Enter key path
        /// after validation; which branch runs is decided by mbCancelEdit, and the save branch only
        /// writes to the dataset when IsReadyToCommit is set.
        /// </summary>
        private void ultraGrid1_AfterExitEditMode(object sender, EventArgs e)
        {
            if (mbCancelEdit) // The datarow is deleted and need to restore with db value.
            {
                // The flag is cleared before anything else so a later exit from edit mode takes
                // the save branch unless a cancel is requested again.
                mbCancelEdit = false;
                if (ultraGrid1.ActiveRow == null)
                {
                    return;
                }
                UltraGridRow selRow = ultraGrid1.ActiveRow;

                bool result = false;
                decimal key = default(decimal);

                // The key cell is only trusted when it is non-null, non-empty and parses as a
                // decimal; a row added in the grid but never saved has no key, so result stays
                // false and the row is removed below.
                if (selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value != null && !String.IsNullOrEmpty(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString()))
                {
                    if (decimal.TryParse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString(), out key))
                    {
                        result = true;
                    }
                }

                // FindByARCHIVED_FILM_KEY can still return null, for example when the key belongs
                // to a row no longer in the table, so both result and af must hold before values
                // are restored.
                ARCHIVED_FILMRow af = null;
                if (result)
                    af = PatientFolderDS.ARCHIVED_FILM.FindByARCHIVED_FILM_KEY(key);

                if (result && af != null)
                {
                    selRow.Cells[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName].Value = af.EXAM_DATE;
                    selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Value = af.ARCHIVED_EXAMINATION_NUMBER;
                    selRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Value = af.RP_CODE_KEY;
                    // Nullable columns are written as an empty string when null, which matches the
                    // empty-string checks the save branch uses to skip parsing these cells.
                    if (!af.IsCINE_NUMBERNull())
                    {
                        selRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value = af.CINE_NUMBER;
                    }
                    else
                    {
                        selRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value = "";
                    }
                    if (!af.IsPATIENT_CLASS_KEYNull())
                    {
                        selRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value = af.PATIENT_CLASS_KEY;
                    }
                    else
                    {
                        selRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value = "";
                    }
                    selRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName].Value = af.MODALITY_KEY;
                    if (!af.IsORDER_ORGANIZATION_KEYNull())
                    {
                        selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Value = af.ORDER_ORGANIZATION_KEY;
                    }
                    else
                    {
                        selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Value = "";
                    }
                }
                else // the datarow added should be removed from the grid
                {
                    // Passing false deletes the grid row without showing the grid's confirmation
                    // prompt.
                    selRow.Delete(false);
                }

                // Buttons are refreshed before the reload so the edit buttons leave their Cancel
                // state at once.
                SetButtonStatesForRowEdit();

                // The selection is copied into an array because LoadFilmManager rebuilds the grid
                // rows, and the copy is what gets added back as the selection afterwards.
                UltraGridRow[] SelectedRowArray = new UltraGridRow[ultraGrid1.Selected.Rows.Count];
                ultraGrid1.Selected.Rows.CopyTo(SelectedRowArray, 0);

                LoadFilmManager(PatientID, true, DefaultableBoolean.True);

                // After the reload every group-by row is expanded so the folder contents stay
                // visible.
                foreach (UltraGridRow row in ultraGrid1.Rows.All)
                {
                    if (row.IsGroupByRow)
                    {
                        UltraGridGroupByRow tempRow = (UltraGridGroupByRow)row;
                        // AfterRowExpanded is detached around ExpandAll so its handler does not
                        // run for each folder expanded here, then attached again.
                        ultraGrid1.AfterRowExpanded -= ultraGrid1_AfterRowExpanded;
                        tempRow.ExpandAll();
                        ultraGrid1.AfterRowExpanded += ultraGrid1_AfterRowExpanded;

                    }
                }

                // Adds back the rows that were selected before the reload; the second argument
                // asks the grid to ensure the rows are selected as part of the add.
                ultraGrid1.Selected.Rows.AddRange(SelectedRowArray, true, false);

            }
            else // The datarow is modified and need to save to db.
            {

                // When still in edit mode, a positive count from DoCellValidation stops the save
                // so invalid values never reach the dataset.
                if (ultraGridIsInEditMode)
                {
                    if (DoCellValidation(false) > 0)
                        return;
                }

                // The dataset is only touched while the grid layout allows updates; otherwise
                // leaving edit mode changes nothing here.
                if (ultraGrid1.DisplayLayout.Override.AllowUpdate == DefaultableBoolean.True)
                {

                    UltraGridRow selRow = ultraGrid1.ActiveRow;

                    decimal dTest = default(decimal);

                    // IsReadyToCommit is set by the Enter key path, so simply tabbing out of a
                    // cell does not write to the dataset.
                    if (IsReadyToCommit)
                    {
                        // Edit mode is switched off before the copy so SetButtonStatesForRowEdit
                        // below shows the non-editing buttons.
                        ultraGridIsInEditMode = false;
                        bool bHit = false;

                        // Deleted rows are skipped because reading their fields would throw; the
                        // loop looks for the dataset row whose key equals the grid row's key.
                        foreach (ARCHIVED_FILMRow dr in PatientFolderDS.ARCHIVED_FILM.Rows)
                        {
                            if (dr.RowState == DataRowState.Deleted)
                                continue;
                            //check that the archive film key is numeric, if so cast it is required for some functions just below
                            if (decimal.TryParse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString(), out dTest))
                            {
                                // A match copies each edited cell into the dataset row;
                                // DateTime.Parse and decimal.Parse require the date, RP code and
                                // modality cells to hold valid text here.
                                if (dTest == dr.ARCHIVED_FILM_KEY)
                                {
                                    dr.EXAM_DATE = DateTime.Parse(selRow.Cells[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName].Value.ToString());
                                    dr.ARCHIVED_EXAMINATION_NUMBER = selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Value.ToString();
                                    dr.RP_CODE_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Value.ToString());
                                    // An empty cine cell leaves the existing CINE_NUMBER untouched
                                    // rather than clearing it.
                                    if (selRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value.ToString() != string.Empty)
                                    {
                                        dr.CINE_NUMBER = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value.ToString());
                                    }
                                    // Patient class is skipped both when empty and when it is "0",
                                    // so a "0" in the grid keeps the previous value in the
                                    // dataset.
                                    if ((selRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value.ToString() != string.Empty)
                                        &&
                                        (selRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value.ToString() != "0"))
                                    {
                                        dr.PATIENT_CLASS_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value.ToString());
                                    }
                                    dr.MODALITY_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName].Value.ToString());
                                    if (selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Value.ToString() != string.Empty)
                                    {
                                        dr.ORDER_ORGANIZATION_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Value.ToString());
                                    }
                                    bHit = true;
                                    break;
                                }
                            }
                        }
                        // bHit stays false when the grid row has no key or no non-deleted dataset
                        // row carries it, which is how a newly entered film is detected.
                        if (!bHit) // this is a brand new ARCHIVED FILM, so adding a new row in the datarow
                        {
                            ARCHIVED_FILMRow newRow = PatientFolderDS.ARCHIVED_FILM.NewARCHIVED_FILMRow();

                            // The new film's folder comes from the group-by row that holds it;
                            // element 1 of the returned array is used as PATIENT_FOLDER_KEY.
                            decimal[] folderDetails = GetFolderNumberAndKeyFromGroupByRow(selRow.ParentRow as UltraGridGroupByRow);
                            newRow.PATIENT_FOLDER_KEY = folderDetails[1];
                            newRow.EXAM_DATE = DateTime.Parse(selRow.Cells[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName].Value.ToString());
                            newRow.ARCHIVED_EXAMINATION_NUMBER = selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].Value.ToString();
                            newRow.RP_CODE_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Value.ToString());
                            if (selRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value.ToString() != "")
                            {
                                newRow.CINE_NUMBER = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName].Value.ToString());
                            }
                            // Unlike the update path, patient class and ordering organization are
                            // parsed without an empty check, so both cells must hold numbers when
                            // a new film is saved.
                            newRow.PATIENT_CLASS_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value.ToString());
                            newRow.MODALITY_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName].Value.ToString());
                            newRow.ORDER_ORGANIZATION_KEY = decimal.Parse(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName].Value.ToString());
                            // The row is added to the table with the Added state; it is written to
                            // the server only when updatePatientFolder is called from the Enter
                            // key path.
                            PatientFolderDS.ARCHIVED_FILM.AddARCHIVED_FILMRow(newRow);
                        }
                        // Refresh runs only when a commit happened, since that is when the
                        // edit-mode flag changed.
                        SetButtonStatesForRowEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Enable or disable buttons based on whether something in grid has been selected
        /// </summary>
        private void SetButtonStatesForRowEdit()
        {
            // Four flags describe the selection; note that isOneRowSelectedAndItIsntGroupByRow is
            // also set true when the first selected row is a group-by row.
            bool isGroupByRow = false;
            bool isOneRowSelectedAndItIsntGroupByRow = false; //only one grid item is selected and it isn't the group by
            bool isOneRowSelectedAndItIsPPS = false; //only one grid item is selected and it is a PPS
            bool isOneRowSelectedAndItIsArchivedFilm = false; //only one grid item is selected and it is an Archived film
            if (ultraGrid1.Selected.Rows.Count > 0)
            {
                // Only the first selected row is checked, so a mixed selection that starts with a
                // folder row is treated as a folder selection.
                if (ultraGrid1.Selected.Rows[0].IsGroupByRow)
                {
                    isGroupByRow = true;
                    isOneRowSelectedAndItIsntGroupByRow = true;
                }
                else
                {
                    // Most actions below use !isOneRowSelectedAndItIsntGroupByRow | isGroupByRow |
                    // isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm: nothing
                    // selected or several film rows gives true, while one row that is neither PPS
                    // nor archived film, such as an empty folder entry, gives false and disables
                    // them. A PPS row is recognised by a non-blank PPS key cell and an archived
                    // film by a non-blank archived film key cell.
                    isOneRowSelectedAndItIsntGroupByRow = (ultraGrid1.Selected.Rows.Count == 1);
                    isOneRowSelectedAndItIsPPS = isOneRowSelectedAndItIsntGroupByRow &&
                                        (!ultraGrid1.Selected.Rows[0].Cells[mPatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Text.IsNullEmptyOrSpaces());
                    isOneRowSelectedAndItIsArchivedFilm = isOneRowSelectedAndItIsntGroupByRow && (!ultraGrid1.Selected.Rows[0].Cells[mPatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Text.IsNullEmptyOrSpaces());
                }
            }

            ////SAVE-------------------------------------------------
            //button is on the icon ribbon
            ubtnEditSave.Enabled = ultraGridIsInEditMode;
            //menu item is the context menu
            tsmiEditSave.Enabled = ultraGridIsInEditMode;

            ////DELETE-----------------------------------------------
            //button is on the icon ribbon
            ubtnDelete.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow |
                                                           isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            //menu item is the context menu
            tsmiDelete.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow |
                                                           isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);

            ////FOLDER NOTES-----------------------------------------
            //button is on the icon ribbon
            ubtnFolderNotes.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            //menu item is the context menu
            tsmiFolderNotes.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);

            ////FUTURE LOAN------------------------------------------
            //button is on the icon ribbon
            ubtnFutureLoan.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            //menu item is the context menu
            tsmiFutureLoan.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);

            ////LOAN-------------------------------------------------
            //button is on the icon ribbon
            ubtnLoan.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            //menu item is the context menu
            tsmiLoan.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);

            ////MOVE EXAM--------------------------------------------------
            //button is on the icon ribbon
            ubtnMoveExam.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            //menu item is the context menu
            tsmiMoveExam.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);

            //R2.1

            ubtnNewArchive.Enabled = !ultraGridIsInEditMode;
            // New archive and new folder depend only on edit mode, not on the selection.
            tsmiNewArchive.Enabled = !ultraGridIsInEditMode;
            ubtnNewFolder.Enabled = !ultraGridIsInEditMode;
            tsmiNewFolder.Enabled = !ultraGridIsInEditMode;
            // Relocate needs a folder (group-by) row as the first selected row.
            ubtnRelocate.Enabled = !ultraGridIsInEditMode & isGroupByRow;
            tsmiRelocate.Enabled = !ultraGridIsInEditMode & isGroupByRow;
            // Return follows the same selection rule as Delete, Loan and Move Exam, and is
            // likewise off while editing.
            ubtnReturn.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            tsmiReturn.Enabled = !ultraGridIsInEditMode & (!isOneRowSelectedAndItIsntGroupByRow | isGroupByRow | isOneRowSelectedAndItIsPPS | isOneRowSelectedAndItIsArchivedFilm);
            // The edit button stays enabled during editing because it then acts as Cancel, and
            // otherwise needs exactly one archived film selected.
            ubtnEdit.Enabled = ultraGridIsInEditMode | isOneRowSelectedAndItIsArchivedFilm;
            tsmiEdit.Enabled = ultraGridIsInEditMode | isOneRowSelectedAndItIsArchivedFilm;

            // The caption is swapped between the translated Cancel and Edit texts so the same
            // button both starts and cancels an edit.
            if (ultraGridIsInEditMode)
            {
                ubtnEdit.Text = GUIIntercept.ApplyTranslation("Cancel");
                tsmiEdit.Text = GUIIntercept.ApplyTranslation("Cancel");
            }
            else
            {
                ubtnEdit.Text = GUIIntercept.ApplyTranslation("Edit");
                tsmiEdit.Text = GUIIntercept.ApplyTranslation("Edit");
            }
        }



        /// <summary>
        /// Keyboard handling for the grid; Enter is the commit path, Escape the discard path, and
        /// other keys revalidate while editing.
        /// </summary>
        private void ultraGrid1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {

                case Keys.Delete:
                    {

                        // Delete is only routed to the delete button's handler outside edit mode,
                        // so inside a cell the key still edits text.
                        if (!ultraGridIsInEditMode)
                        {
                            e.SuppressKeyPress = true;
                            ubtnDelete_Click(sender, null);
                        }
                        break;
                    }
                // Pressing Shift alone yields ShiftKey with the Shift modifier; the first press
                // stores the active row as the anchor of a range selection.
                case (Keys.Shift | Keys.ShiftKey):
                    {
                        if (!ShiftKeyPress)
                        {

                            // The anchor is only set when empty, so holding or repeating Shift
                            // keeps the first anchor.
                            if (FirstMultiSelectRow == null)
                            {
                                FirstMultiSelectRow = ultraGrid1.ActiveRow;
                            }
                            ShiftKeyPress = true;
                        }
                        break;
                    }
                default:
                    {
                        // Any key combined with Control only records the modifier in
                        // ControlKeyPressed; Control+Enter therefore does not commit.
                        if (e.Control == true)
                        {
                            ControlKeyPressed = true;
                        }
                        else if (e.KeyData == Keys.Enter)
                        {
                            // Suppressing Enter stops the grid from acting on the key itself, such
                            // as moving to the next row.
                            e.SuppressKeyPress = true;
                            //If the current row is a group by row, reset the active row; fixes bug with pressing enter twice after deleting the grid
                            if ((ultraGrid1.ActiveRow == null || ultraGrid1.ActiveRow.IsGroupByRow) && editModeRow != null)
                            {
                                // When the active row is lost or is a folder row, the row being
                                // edited is made active and the only selected row so the commit
                                // below works on it.
                                ultraGrid1.ActiveRow = editModeRow;
                                ultraGrid1.Selected.Rows.Clear();
                                ultraGrid1.Selected.Rows.Add(editModeRow);
                            }

                            if (ultraGridIsInEditMode)
                            {
                                // Leaving edit mode first pushes the pending cell text into the
                                // cell value before validation reads it.
                                ultraGrid1.PerformAction(UltraGridAction.ExitEditMode, false, false);
                                if (DoCellValidation(true) > 0)
                                    return;

                                // Setting IsReadyToCommit lets ultraGrid1_AfterExitEditMode copy
                                // the cells into the dataset.
                                IsReadyToCommit = true;

                                ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;

                                // Called directly so the copy to the dataset happens before the
                                // server update below.
                                ultraGrid1_AfterExitEditMode(sender, null);

                                bool bPerfom = false;

                                try
                                {

                                    if (ArchiveMode_EditOrNew == true) // this is new ARCHIVED_FILM case, because the Exam_Number should be unique to the system, checking this using server message.
                                    {
                                        // Rows already in the dataset but edited are reset and
                                        // marked Added so the update sends them as new rows;
                                        // AcceptChanges is needed first because DataRow.SetAdded
                                        // only works on an Unchanged row.
                                        foreach (ARCHIVED_FILMRow dr in PatientFolderDS.ARCHIVED_FILM.Rows)
                                        {
                                            if (dr.RowState == DataRowState.Modified)
                                            {
                                                dr.AcceptChanges();
                                                dr.SetAdded();
                                            }
                                        }
                                    }
                                                                                           
                                    // Sends the whole patient folder dataset to the data store.
                                    RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);

                                    // Only reached when the update succeeds, so after a uniqueness
                                    // error the new-archive mode stays on and the next Enter marks
                                    // the rows as Added again.
                                    ArchiveMode_EditOrNew = false;

                                }
                                catch (System.Web.Services.Protocols.SoapException ex) // Catching ARCHIVED_FILM Uk1 Constraint violation
                                {
                                    // Only a SOAP fault naming the ARCHIVED_FILM_UK1 constraint is
                                    // handled here with a message; any other fault is thrown
                                    // again.
                                    if (ex.Message.Contains("ARCHIVED_FILM_UK1"))
                                    {
                                        MessageBoxCS.Show("Exam Number must be unique to the system, Please modify and try again");
                                    }
                                    else
                                    {
                                        throw ex;
                                    }
                                    bPerfom = true;
                                }
                                finally
                                {
                                    // The finally block also runs when a fault is thrown again;
                                    // bPerfom is false then, so the grid is reloaded before the
                                    // exception leaves this handler.
                                    if (bPerfom == true) // if the archive film includes UK1 constraint, then the buttonEditClick() should be just performed.
                                    {
                                        // After a uniqueness error the grid goes back into edit
                                        // mode with the flags restored, keeping the user's entries
                                        // for correction.
                                        ultraGrid1.PerformAction(UltraGridAction.EnterEditMode, false, false);
                                        ultraGrid1_AfterEnterEditMode(sender, null);
                                        ubtnEdit_Click(sender, null);
                                        ultraGridIsInEditMode = true;
                                        IsReadyToCommit = false;

                                        // Focus is put on the exam number cell, the value the
                                        // uniqueness constraint is reported for.
                                        UltraGridCell currentCell = ultraGrid1.ActiveRow.Cells["ARCHIVED_EXAMINATION_NUMBER"];
                                        ultraGrid1.ActiveCell = currentCell;
                                        ultraGrid1.ActiveCell.Activate();
                                        ultraGrid1.Focus();
                                    }
                                    else
                                    {
                                        // On success the grid is rebuilt from the saved data.
                                        LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                                    }

                                }
                            }

                        }
                        else if (e.KeyData == Keys.Escape)
                        {
                            // Escape does nothing unless the grid is in edit mode.
                            if (ultraGridIsInEditMode)
                            {
                                // Any visible tooltip picture boxes are hidden before edit mode
                                // ends.
                                foreach(PictureBox toolTip in TipList) //if they hit escape while the tooltip is visible then be sure to close it without exiting FM
                                {
                                    if (toolTip.Visible)
                                        toolTip.Hide();
                                }

                                // For a new row the commit and edit flags are cleared as well, so
                                // the unsaved row is not written later.
                                if (IsNewRow)
                                {
                                    IsReadyToCommit = false;
                                    ultraGridIsInEditMode = false;
                                    IsNewRow = false;
                                }

                                // Leaves edit mode and switches clicks back to selecting rows; the
                                // reload then rebuilds the grid from the dataset.
                                ultraGrid1.PerformAction(UltraGridAction.ExitEditMode, false, false);
                                ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
                                LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                                break;
                            }
                        }
                        else
                        {
                            // Any other key while editing reruns validation without acting on its
                            // result, keeping validation feedback current as the user types.
                            if (ultraGridIsInEditMode)
                            {
                                DoCellValidation(false);
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Sets the type image and TAG text for one row from its contents: a non-empty study
        /// instance UID marks a PPS, otherwise a non-empty archived film key marks an archived
        /// film, otherwise the row is an empty folder entry.
        /// </summary>
        private void ultraGrid1_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            //Handle Type display

            if (e.Row.Cells[PatientFolderDS.PPS.STUDY_INSTANCE_UIDColumn.ColumnName].Value.ToString() != "") //Normal PPS
            {
                // The PPS key cell must parse as a decimal whenever the study instance UID is
                // filled in.
                decimal ppsKey = decimal.Parse(e.Row.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString());

                bool isOnLoan = false;
                // A PPS is on loan when a LOAN row with its PPS key has the on-loan status key;
                // the loop has no break, but once found the flag stays true.
                foreach (PatientFolderDetail.LOANRow loanRow in PatientFolderDS.LOAN.Rows)
                {
                    if (!loanRow.IsPPS_KEYNull() && loanRow.PPS_KEY == ppsKey && loanRow.LOAN_STATUS_KEY == OnLoanStatusKey)
                    {
                        isOnLoan = true;
                    }
                }

                // The parent is only used when it is a group-by row, whose Tag
                // InitializeRowsCollection sets to "Folder On Loan" or "Folder Not On Loan".
                UltraGridGroupByRow parentRow = null;
                if (e.Row.ParentRow != null && e.Row.ParentRow.IsGroupByRow)
                {
                    parentRow = (UltraGridGroupByRow)e.Row.ParentRow;
                }

                // A row counts as on loan either through its own loan or through its folder being
                // on loan.
                if ((isOnLoan) || (parentRow != null && parentRow.Tag.ToString() == "Folder On Loan"))
                {
                    // An existing "PPS On Loan Single" tag, as set by InitializeRowsCollection, is
                    // kept with image 11; any other on-loan PPS gets image 9 and "PPS On Loan".
                    if (e.Row.Cells["TAG"].Value.ToString() == "PPS On Loan Single") //If the folder for this row only contains this PPS
                    {
                        e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[11];
                        e.Row.Cells["TAG"].Value = "PPS On Loan Single";

                    }
                    else
                    {
                        e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[9];
                        e.Row.Cells["TAG"].Value = "PPS On Loan";
                    }
                }
                else
                {
                    e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[4];
                    e.Row.Cells["TAG"].Value = "PPS Not On Loan";
                }
            }
            else if (e.Row.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString() != "") //Archived Film
            {
                // Archived films follow the same rule as PPS rows, but with a single on-loan state
                // and the loop stops at the first match.
                decimal archiveFilmKey = decimal.Parse(e.Row.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString());
                bool isOnLoan = false;
                foreach (PatientFolderDetail.LOANRow loanRow in PatientFolderDS.LOAN.Rows)
                {
                    if (!loanRow.IsARCHIVED_FILM_KEYNull() && loanRow.ARCHIVED_FILM_KEY == archiveFilmKey && loanRow.LOAN_STATUS_KEY == OnLoanStatusKey)
                    {
                        isOnLoan = true;
                        break;
                    }
                }

                UltraGridGroupByRow parentRow = null;
                if (e.Row.ParentRow != null && e.Row.ParentRow.IsGroupByRow)
                {
                    parentRow = (UltraGridGroupByRow)e.Row.ParentRow;
                }
          
                // Image 7 and "Archive On Loan" when the film or its folder is on loan, otherwise
                // image 0 and "Archive Not On Loan".
                if ((isOnLoan) || (parentRow != null && parentRow.Tag.ToString() == "Folder On Loan"))
                {
                    e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[7];
                    e.Row.Cells["TAG"].Value = "Archive On Loan";
                }
                else
                {
                    e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[0];
                    e.Row.Cells["TAG"].Value = "Archive Not On Loan";
                }
            }
            else
            {
                // Neither key filled means the row only represents a folder without films.
                e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[2];
                e.Row.Cells["TAG"].Value = "Empty Folder";
            }

            // For a data row in folder number 0 the type image is replaced by image 6, while the
            // TAG set above is kept; the folder number cell must parse as a decimal.
            if (!e.Row.IsGroupByRow)
            {
                if (decimal.Parse(e.Row.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value.ToString()) == 0) //If this is in the 0 folder
                {
                    e.Row.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[6];
                }
            }
        }

        /// <summary>
        /// Runs for a rows collection and, for each group-by row, decides whether the whole folder
        /// is on loan and tags the folder and its rows.
        /// </summary>
        private void ultraGrid1_InitializeRowsCollection(object sender, InitializeRowsCollectionEventArgs e)
        {

            foreach (UltraGridRow row in e.Rows)
            {
                if (row.IsGroupByRow)
                {

                    UltraGridGroupByRow groupByRow = (UltraGridGroupByRow)row;

                    // Element 1 of the returned array is the folder key, matching how the save
                    // path uses it.
                    decimal[] groupByRowData = GetFolderNumberAndKeyFromGroupByRow(groupByRow);
                    // A folder is on loan only through a loan on the folder itself: a LOAN row
                    // with this folder key, the on-loan status and neither an archived film key
                    // nor a PPS key; loans of single films do not count.
                    bool isOnLoan = false;
                    foreach (PatientFolderDetail.LOANRow loanRow in PatientFolderDS.LOAN.Rows)
                    {
                        if (loanRow.PATIENT_FOLDER_KEY == groupByRowData[1] && loanRow.LOAN_STATUS_KEY == OnLoanStatusKey &&
                            loanRow.IsARCHIVED_FILM_KEYNull() && loanRow.IsPPS_KEYNull())
                        {
                            isOnLoan = true;
                            break;
                        }
                    }
                    if (isOnLoan)
                    {
                        groupByRow.Tag = "Folder On Loan";
                        // In an on-loaned folder, each PPS row becomes "PPS On Loan Single" when
                        // the PPS also has its own active loan and "PPS On Loan" otherwise, and
                        // each archived film row becomes "Archive On Loan".
                        foreach (UltraGridRow row2 in groupByRow.Rows.All)
                        {
                            if (row2.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString() != "")
                            {
                                bool ppsOnLoan = false;
                                foreach (PatientFolderDetail.LOANRow loanRow in PatientFolderDS.LOAN.Rows)
                                {
                                    if (!loanRow.IsPPS_KEYNull() && decimal.Parse(row2.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()) == loanRow.PPS_KEY && loanRow.LOAN_STATUS_KEY == OnLoanStatusKey)
                                    {
                                        ppsOnLoan = true;
                                        break;
                                    }
                                }
                                // For example, a PPS with key 5 and a LOAN row with PPS key 5 and
                                // the on-loan status gets image 11 and "PPS On Loan Single".
                                if (ppsOnLoan == true)
                                {
                                    row2.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[11];
                                    row2.Cells["TAG"].Value = "PPS On Loan Single";
                                }
                                else
                                {
                                    row2.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[9];
                                    row2.Cells["TAG"].Value = "PPS On Loan";
                                }
                            }
                            else if (row2.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString() != "")
                            {
                                row2.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[7];
                                row2.Cells["TAG"].Value = "Archive On Loan";
                            }
                        }
                    }
                    else
                    {
                        // The "Folder Not On Loan" tag tells InitializeRow that folder status does
                        // not make its rows on loan.
                        groupByRow.Tag = "Folder Not On Loan";
                        foreach (UltraGridRow row2 in groupByRow.Rows.All)
                        {
                            // Here only PPS rows with their own active loan are changed, to "PPS
                            // On Loan Single"; other rows keep what InitializeRow gave them.
                            if (row2.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString() != "")
                            {
                                bool ppsOnLoan = false;
                                foreach (PatientFolderDetail.LOANRow loanRow in PatientFolderDS.LOAN.Rows)
                                {
                                    if (!loanRow.IsPPS_KEYNull() && decimal.Parse(row2.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()) == loanRow.PPS_KEY && loanRow.LOAN_STATUS_KEY == OnLoanStatusKey)
                                    {
                                        ppsOnLoan = true;
                                        break;
                                    }
                                }
                                // A PPS with no loan of its own is left untouched in this branch.
                                if (ppsOnLoan == true)
                                {
                                    row2.Cells[FILM_TYPE].Appearance.Image = imageList1.Images[11];
                                    row2.Cells["TAG"].Value = "PPS On Loan Single";
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
