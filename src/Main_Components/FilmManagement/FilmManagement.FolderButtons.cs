/*
 * Folder toolbar and menu handlers of the film management form: they create patient folders and
 * archived film entries, switch ultraGrid1 in and out of edit mode, and save edits. The menu item
 * handlers forward to the matching toolbar button handlers, so each action has a single
 * implementation. Create and save paths write PatientFolderDS through
 * RISDataStore.updatePatientFolder and then call LoadFilmManager to rebuild the grid, whose
 * group-by rows stand for folders. The fields editModeRow, ultraGridIsInEditMode,
 * ArchiveMode_EditOrNew and IsReadyToCommit link an edit started in ubtnNewArchive_Click or
 * ubtnEdit_Click to the later ubtnEditSave_Click.
 */
namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    using Infragistics.Shared;
    using Infragistics.Win;
    using Infragistics.Win.Misc;
    using Infragistics.Win.UltraWinGrid;
    using Infragistics.Win.UltraWinTabControl;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.DataWindow.DataWindowBase;
    using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.r2Common;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class FilmManagement : RISForm
    {
        #region Menu Routing

        // To get around the menu item/toolbar button naming issue a bit of redirect logic is used
        private void tsmiNewFolder_Click(object sender, EventArgs e)
        {
            // Sender and event args pass through unchanged, so the button handler cannot tell a
            // menu click from a toolbar click.
            ubtnNewFolder_Click(sender, e);
        }

        private void tsmiEdit_Click(object sender, EventArgs e)
        {
            ubtnEdit_Click(sender, e);
        }

        private void tsmiEditSave_Click(object sender, EventArgs e)
        {
            ubtnEditSave_Click(sender, e);
        }

        private void tsmiDelete_Click(object sender, EventArgs e)
        {
            ubtnDelete_Click(sender, e);
        }

        private void tsmiMoveExam_Click(object sender, EventArgs e)
        {
            // ubtnEdit_Click also calls ubtnMoveExam_Click directly when the user agrees to move
            // exams from a numbered folder.
            ubtnMoveExam_Click(sender, e);
        }

        private void tsmiRelocate_Click(object sender, EventArgs e)
        {
            // ubtnEdit_Click also reaches ubtnRelocate_Click when the user agrees to relocate a
            // folder group row.
            ubtnRelocate_Click(sender, e);
        }

        private void tsmiReturn_Click(object sender, EventArgs e)
        {
            ubtnReturn_Click(sender, e);
        }

        private void tsmiLoan_Click(object sender, EventArgs e)
        {
            ubtnLoan_Click(sender, e);
        }

        private void tsmiFolderNotes_Click(object sender, EventArgs e)
        {
            ubtnFolderNotes_Click(sender, e);
        }

        private void tsmiFutureLoan_Click(object sender, EventArgs e)
        {
            ubtnFutureLoan_Click(sender, e);
        }

        #endregion Menu Routing

        /// <summary>
        /// Closes the hosting form rather than this control; the cast throws if Parent is not a
        /// ContextAwareForm.
        /// </summary>
        private void ubtnClose_Click(object sender, EventArgs e)
        {
            ((ContextAwareForm)this.Parent).Close();
        }

        /// <summary>
        /// Adds a folder row for the current person, saves the whole dataset, reloads the grid and
        /// then returns the key of the group-by row whose folder number matches the new one.
        /// </summary>
        private decimal CreateNewPatientFolder(decimal decFolderTypeKey)
        {
            Logger.Log(102568);

            PatientFolderDetail.PATIENT_FOLDERRow oFolderRow = PatientFolderDS.PATIENT_FOLDER.NewPATIENT_FOLDERRow();
            oFolderRow.HOME_LOCATION_KEY = folderNewLocationKey_Default;
            oFolderRow.CURRENT_LOCATION_KEY = folderNewLocationKey_Default;
            oFolderRow.PATIENT_PERSON_KEY = PersonKey;
            oFolderRow.FOLDER_CREATE_DATE = DateTime.Now;
            // The new folder number is one more than the highest existing FOLDER_NUMBER, starting
            // from 0. For example, folders 0, 1 and 3 give 4, and an empty table gives 1.
            decimal dFolderNumber = 0;
            foreach (PatientFolderDetail.PATIENT_FOLDERRow row in PatientFolderDS.PATIENT_FOLDER.Rows)
            {
                if (dFolderNumber < row.FOLDER_NUMBER)
                {
                    dFolderNumber = row.FOLDER_NUMBER;
                }
            }
            dFolderNumber++;
            oFolderRow.FOLDER_NUMBER = dFolderNumber;
            oFolderRow.FOLDER_TYPE_KEY = decFolderTypeKey;
            PatientFolderDS.PATIENT_FOLDER.AddPATIENT_FOLDERRow(oFolderRow);
            DataTableHelper.SetDefaultValueFlag(oFolderRow, null, true);

            // The reload sits in finally so the grid is rebuilt even when the update throws. In
            // that case the exception still propagates and the key search below does not run.
            try
            {
                RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);
            }
            finally
            {
                //now need to set the current lic plate to be the one we just added
                LoadFilmManager(this.PatientID, true, DefaultableBoolean.False);
            }

            // Stays 0 when no group-by row with the new folder number is found after the reload.
            decimal dLicPlateKey = 0;

            //Now to find the License Plate Key that we want to set as the current lic plate
            foreach (UltraGridRow row in ultraGrid1.Rows.All)
            {
                if (row.IsGroupByRow)
                {
                    UltraGridGroupByRow gridRow = (UltraGridGroupByRow)row;
                    // The first element is compared with the folder number and the second is
                    // returned as the folder key, which is how the other handlers here use this
                    // pair too.
                    decimal[] returnValue = GetFolderNumberAndKeyFromGroupByRow(gridRow);

                    if (returnValue[0] == dFolderNumber)
                    {
                        dLicPlateKey = returnValue[1];
                        break;
                    }
                }
            }
            return dLicPlateKey;
        }

        /// <summary>
        /// Requires an active grid row even though the new folder does not use it. Cancelling the
        /// type dialog creates nothing.
        /// </summary>
        private void ubtnNewFolder_Click(object sender, EventArgs e)
        {
            //create folder in database
            if (ultraGrid1.ActiveRow == null) return;

            FolderTypeForm ftf = new FolderTypeForm(this.PersonKey);
            ftf.ShowDialog();
            if (ftf.DialogResult == DialogResult.OK)
            {
                decimal dLicPlateKey = CreateNewPatientFolder(ftf.SelectedType);
            }
        }

        /// <summary>
        /// Adds a blank ARCHIVED_FILM row to the folder of the selected row, reloads the grid, then
        /// finds that row and puts it into edit mode with the modality cell active.
        /// ArchiveMode_EditOrNew stays true so that ubtnEditSave_Click sends the edited row as an
        /// insert.
        /// </summary>
        private void ubtnNewArchive_Click(object sender, EventArgs e)
        {
            if (ultraGrid1.ActiveRow == null) return;
            ArchiveMode_EditOrNew = true;

            Logger.Log(102569);
            // Without a selection the active row is selected, so Selected.Rows[0] below always
            // exists.
            if (!(ultraGrid1.Selected.Rows.Count > 0))
            {
                ultraGrid1.Selected.Rows.Clear();
                ultraGrid1.Selected.Rows.Add(ultraGrid1.ActiveRow);
            }
            UltraGridRow activeRow = ultraGrid1.Selected.Rows[0];
            UltraGridGroupByRow nextGroupByRow;
            editModeRow = activeRow;
            // An exam row's parent is its folder group-by row, so both kinds of selection resolve
            // to the same folder.
            if (activeRow.IsGroupByRow)
            {
                nextGroupByRow = (UltraGridGroupByRow)activeRow;
            }
            else
            {
                nextGroupByRow = (UltraGridGroupByRow)activeRow.ParentRow;
            }

            decimal[] ReturnValue = GetFolderNumberAndKeyFromGroupByRow(nextGroupByRow);
            // Folder number 0 marks the PACS folder. The archive flag is cleared again so a later
            // save does not run in archive mode.
            if (ReturnValue[0] == 0)
            {
                //PACS
                ArchiveMode_EditOrNew = false;
                MessageBoxCS.Show("The PACS folder cannot be edited.");
                return;
            }

            PatientFolderDetail.ARCHIVED_FILMRow orow = PatientFolderDS.ARCHIVED_FILM.NewARCHIVED_FILMRow();
            // Exam number, RP code and modality start at 0 as placeholders for the user to fill in
            // during the edit.
            orow[PatientFolderDS.ARCHIVED_FILM.PATIENT_FOLDER_KEYColumn.ColumnName] = ReturnValue[1];
            orow[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName] = 0;
            orow[PatientFolderDS.ARCHIVED_FILM.EXAM_DATEColumn.ColumnName] = DateTime.Now;
            orow[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName] = 0;
            orow[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName] = 0;
            PatientFolderDS.ARCHIVED_FILM.AddARCHIVED_FILMRow(orow);
            DataTableHelper.SetDefaultValueFlag(orow, null, true);

            // The reload rebuilds the rows, so any row reference held before this call cannot be
            // used to locate the new entry.
            LoadFilmManager(this.PatientID, false, DefaultableBoolean.True);
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].MaxLength = PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.MaxLength;
            foreach (UltraGridRow row in ultraGrid1.Rows.All)
            {
                if (row.IsGroupByRow)
                {
                    UltraGridGroupByRow gridRow = (UltraGridGroupByRow)row;
                    foreach (UltraGridRow removalHistoryRow in gridRow.Rows.All)
                    {
                        decimal exam_number = 0;
                        try
                        {
                            // A missing or non-numeric key parses to 0 through the catch, so only
                            // a value that parses to -1 is picked.
                            exam_number = decimal.Parse(removalHistoryRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString());
                        }
                        catch (Exception)
                        {
                            exam_number = 0;
                        }
                        // The row whose ARCHIVED_FILM_KEY is -1 is taken as the one to edit. Its
                        // code, modality and class cells are set to 0 before editing begins. The
                        // break leaves only the inner loop.
                        if (exam_number == -1)
                        {
                            ultraGrid1.ActiveRow = editModeRow = removalHistoryRow;
                            ultraGrid1.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
                            ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;


                            removalHistoryRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Value = 0;
                            removalHistoryRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName].Value = 0;
                            removalHistoryRow.Cells[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName].Value = 0;

                            this.ultraGrid1.PerformAction(UltraGridAction.EnterEditMode, false, false);
                            ultraGridIsInEditMode = true;
                            ultraGrid1_AfterEnterEditMode(sender, e);
                            break;
                        }
                    }
                }
            }

            // Uses whatever row is active after the scan, which is the -1 row when one was found.
            SetColumnsAndRowsReadOnly(ultraGrid1.ActiveRow);
            ultraGrid1.ActiveCell = ultraGrid1.ActiveRow.Cells[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName];
            IsNewRow = true;
        }

        /// <summary>
        /// Works as a toggle. If the grid is already editing, the edit is cancelled. Otherwise the
        /// action depends on the active row: folder rows offer relocation, exam rows offer a move,
        /// and any other row enters in-place editing.
        /// </summary>
        private void ubtnEdit_Click(object sender, EventArgs e)
        {
            if (ultraGrid1.ActiveRow == null) return;

            Logger.Log(102570);

            if (this.ultraGridIsInEditMode)
            {
                // Tip icons from the edit in progress are hidden before it is cancelled.
                HideAllTipIcons();
            }
            if (ultraGrid1.ActiveRow == null)
            {
                mbCancelEdit = true;
                ultraGrid1.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
                ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.CellSelect;
                this.ultraGrid1.PerformAction(UltraGridAction.ExitEditMode, false, false);
                ultraGridIsInEditMode = false;
                ultraGrid1_AfterExitEditMode(sender, e);
            }
            // editModeRow is recorded before branching so a later save can return to this row if a
            // group-by row becomes active.
            UltraGridRow activeRow = editModeRow = ultraGrid1.ActiveRow;
            if (ultraGridIsInEditMode)
            {
                // mbCancelEdit is set before leaving edit mode, so the exit handler can tell a
                // cancel apart from the save in ubtnEditSave_Click.
                mbCancelEdit = true;
                ultraGrid1.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
                ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.CellSelect;
                this.ultraGrid1.PerformAction(UltraGridAction.ExitEditMode, false, false);
                ultraGridIsInEditMode = false;
                ultraGrid1_AfterExitEditMode(sender, e);
            }
            else if (activeRow is UltraGridGroupByRow)
            {
                // The PACS folder, number 0, can be neither edited nor relocated. Other folders
                // can only be relocated, never edited in place.
                decimal[] ReturnValue = GetFolderNumberAndKeyFromGroupByRow((activeRow as UltraGridGroupByRow));
                if (ReturnValue[0] == 0)
                {
                    //PACS
                    String OurMessage = GUIIntercept.ApplyTranslation("Folder Number: {0} is a PACS Archieve Folder and can not be moved.");
                    OurMessage = string.Format(OurMessage, "0");
                    MessageBoxCS.Show(OurMessage, false);
                    return;
                }
                else
                {
                    if (MessageBoxCS.Show("Patient Folders cannot be edited directly, would you like to relocate the folder?", "Vue RIS", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        ubtnRelocate_Click(sender, e);
                    }
                }
            }
            else if (!String.IsNullOrEmpty(activeRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()))
            {
                // A non-empty PPS key marks an exam row. Its exams can be moved only when it lies
                // in a numbered folder, because folder 0 is PACS.
                if (Convert.ToDecimal(activeRow.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value) > 0)
                {
                    if (MessageBoxCS.Show("The selected exam(s) cannot be edited directly, would you like to move the selected exam(s)?", "Vue RIS", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        ubtnMoveExam_Click(sender, e);
                    }
                }
                else
                {
                    MessageBoxCS.Show("The selected exam(s) cannot be edited.");
                }
            }
            else
            {
                // Rows without a PPS key, such as archived film entries, are edited in place.
                // SetColumnsAndRowsReadOnly limits which cells can change, and the modality cell
                // is activated first.
                ultraGrid1.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.True;
                ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.Edit;
                this.ultraGrid1.PerformAction(UltraGridAction.EnterEditMode, false, false);
                ultraGridIsInEditMode = true;
                ultraGrid1_AfterEnterEditMode(sender, e);
                SetColumnsAndRowsReadOnly(activeRow);
                ultraGrid1.Focus();
                ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName].MaxLength = PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.MaxLength;
                ultraGrid1.ActiveCell = ultraGrid1.ActiveRow.Cells[PatientFolderDS.PPS.MODALITY_KEYColumn.ColumnName];
            }
        }

        /// <summary>
        /// Commits an edit started by ubtnEdit_Click or ubtnNewArchive_Click. Nothing is saved
        /// unless the grid is in edit mode.
        /// </summary>
        private void ubtnEditSave_Click(object sender, EventArgs e)
        {
            Logger.Log(103945);
            if (ultraGrid1.ActiveRow == null)
            {
                // With no active row, only the tip icons are cleared.
                HideAllTipIcons();
                return;
            }
            if (ultraGrid1.ActiveRow.IsGroupByRow)
            {
                // If a folder row is active at save time, editModeRow is reselected so validation
                // and the save act on the row being edited.
                ultraGrid1.ActiveRow = editModeRow;
                ultraGrid1.Selected.Rows.Clear();
                ultraGrid1.Selected.Rows.Add(editModeRow);
            }
            if (ultraGridIsInEditMode)
            {
                // Leaving edit mode first pushes the pending cell value into the row before the
                // checks below.
                ultraGrid1.PerformAction(UltraGridAction.ExitEditMode, false, false);
                // The uniqueness warning alone does not stop the save. Only a positive failure
                // count from DoCellValidation returns early.
                if (this.ExamNumberUnique() == false)
                {
                    MessageBoxCS.Show("Exam Number must be unique to the system, Please modify and try again");
                }
                if (DoCellValidation(true) > 0)
                {
                    return;
                }
                IsReadyToCommit = true;
                ultraGrid1.DisplayLayout.Override.CellClickAction = CellClickAction.CellSelect;
                this.ultraGrid1_AfterExitEditMode(sender, null);

                Boolean exceptionRL = false;
                try
                {
                    // In archive mode every Modified archived film row is turned into an Added
                    // row, so the data store receives it as a new entry.
                    if (ArchiveMode_EditOrNew)
                    {
                        foreach (PatientFolderDetail.ARCHIVED_FILMRow row in PatientFolderDS.ARCHIVED_FILM.Rows)
                        {
                            if (row.RowState == DataRowState.Modified)
                            {
                                // AcceptChanges must come first because DataRow.SetAdded only
                                // accepts rows whose state is Unchanged.
                                row.AcceptChanges();
                                row.SetAdded();
                            }
                        }
                    }

                    RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);
                    // The flag is cleared only after a successful update, so a retry after a key
                    // clash still converts the rows.
                    ArchiveMode_EditOrNew = false;
                }
                catch (System.Web.Services.Protocols.SoapException soap)
                {
                    // The constraint name in the SOAP fault text marks a duplicate exam number. It
                    // is reported and the grid goes back into edit mode.
                    if (soap.Message.Contains("ARCHIVED_FILM_UK1"))
                    {
                        MessageBoxCS.Show("Exam Number must be unique to the system, Please modify and try again");
                    }
                    else
                    {
                        // Other faults are rethrown. The finally block then takes the reload
                        // branch, because exceptionRL is still false.
                        throw soap;
                    }
                    exceptionRL = true;
                }
                finally
                {
                    if (exceptionRL)
                    {
                        // Re-entering edit mode puts the user back on ARCHIVED_EXAMINATION_NUMBER
                        // with IsReadyToCommit false, so the number can be corrected and saved
                        // again.
                        this.ultraGrid1.PerformAction(UltraGridAction.EnterEditMode, false, false);

                        ultraGrid1_AfterEnterEditMode(sender, null);
                        ubtnEdit_Click(sender, null);

                        ultraGridIsInEditMode = true;
                        IsReadyToCommit = false;
                        UltraGridCell nextActiveCell = ultraGrid1.ActiveRow.Cells["ARCHIVED_EXAMINATION_NUMBER"];
                        ultraGrid1.ActiveCell = nextActiveCell;
                        ultraGrid1.ActiveCell.Activate();
                        ultraGrid1.Focus();
                    }
                    else
                    {
                        // re-apply the selection
                        UltraGridRow[] selectedRows = new UltraGridRow[ultraGrid1.Selected.Rows.Count];
                        // The selected rows are copied before the reload so they can be added back
                        // after the grid is rebuilt.
                        ultraGrid1.Selected.Rows.CopyTo(selectedRows, 0);

                        LoadFilmManager(this.PatientID, true, DefaultableBoolean.True);


                        foreach (UltraGridRow row in ultraGrid1.Rows.All)
                        {
                            if (row.IsGroupByRow)
                            {
                                // After the reload the PACS folder is collapsed and every other
                                // folder is expanded.
                                if (GetFolderNumberAndKeyFromGroupByRow((row as UltraGridGroupByRow))[0] == 0)
                                {
                                    //PACs
                                    ultraGrid1.AfterRowCollapsed -= new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowCollapsed);

                                    // The collapse and expand handlers are detached around these
                                    // calls so the programmatic changes do not trigger their
                                    // logic, then reattached.
                                    row.CollapseAll();

                                    ultraGrid1.AfterRowCollapsed += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowCollapsed);
                                }
                                else
                                {
                                    UltraGridGroupByRow groupByRow = (UltraGridGroupByRow)row;
                                    ultraGrid1.AfterRowExpanded -= new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowExpanded);
                                    groupByRow.ExpandAll();
                                    ultraGrid1.AfterRowExpanded += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ultraGrid1_AfterRowExpanded);
                                }
                            }
                        }

                        // reselect the rows
                        ultraGrid1.Selected.Rows.AddRange(selectedRows, true, false);
                    }
                }
            }
        }
    }
}
