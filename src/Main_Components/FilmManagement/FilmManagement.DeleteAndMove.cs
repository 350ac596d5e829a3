/*
 * Deletes patient folders or archived film rows, and moves archived films or exams (PPS rows) into
 * another folder, for the rows selected in ultraGrid1. Each handler first walks the selected rows
 * to gather keys and to reject disallowed cases, such as exams created in Vue RIS or items out on
 * loan, and only then changes rows in the shared PatientFolderDS dataset. The changes are saved
 * with a single RISDataStore updatePatientFolder call. A finally block then reloads the grid
 * through LoadFilmManager, expands or collapses folder group rows with the grid's expand and
 * collapse handlers detached, and re-selects the rows that were selected before.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Microsoft.Practices.CompositeUI.SmartParts;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using PatientFolderDetail = Velneto.LandeTor.Datastore.WebReference.PatientFolderDetail;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    public partial class FilmManagement : RISForm
    {
        #region Deleting Methods

        /// <summary>
        /// Deletion runs in two phases: the loop below only collects keys into three lists, and
        /// rows are deleted only after the user confirms. Because of this, every early return taken
        /// during collection leaves PatientFolderDS unchanged.
        /// </summary>
        private void ubtnDelete_Click(object sender, EventArgs e)
        {
            Logger.Log(102566);

            //check if anything is selected first.
            if (ultraGrid1.Selected.Rows.Count > 0)
            {
                // Each list is kept free of duplicates by Contains checks, because several
                // selected rows can lead to the same key, for example a selected folder group row
                // together with one of its own archived film rows.
                List<decimal> listPatientFolderKeyDeleted;
                listPatientFolderKeyDeleted = new List<decimal>();
                List<decimal> listArchivedFilmKeyDeleted;
                listArchivedFilmKeyDeleted = new List<decimal>();
                List<decimal> listLoanKeyDeleted;
                listLoanKeyDeleted = new List<decimal>();

                //get list of all rows selected
                foreach (UltraGridRow lUltraGridRow in ultraGrid1.Selected.Rows)
                {
                    // A group-by row stands for a whole folder, so selecting it deletes the folder
                    // together with its archived films and loans.
                    if (lUltraGridRow is UltraGridGroupByRow)
                    {
                        UltraGridGroupByRow lUltraGridGroupByRow = lUltraGridRow as UltraGridGroupByRow;

                        //Check if group by row has children, if so check that they are not exams from vue.
                        if (lUltraGridGroupByRow.Rows.Count > 0)
                        {
                            bool okToContinue = true;
                            foreach (UltraGridRow childRow in lUltraGridGroupByRow.Rows)
                            {
                                // Any child with a non-empty PPS key blocks the folder. The
                                // continue below skips only this folder, so other selected folders
                                // and rows are still collected.
                                if (!string.IsNullOrEmpty(childRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()))
                                {
                                    okToContinue = false;
                                    break;
                                }
                            }

                            if (!okToContinue)
                            {
                                MessageBoxCS.Show("Cannot delete this folder as there are non-digital exams inside (created in Vue RIS).");
                                continue;
                            }
                        }

                        // The first value is compared with zero and the second is used as the
                        // folder key. A zero first value marks the folder that cannot be removed,
                        // and the return abandons the whole deletion, including anything already
                        // collected.
                        decimal[] lDecimals = GetFolderNumberAndKeyFromGroupByRow(lUltraGridGroupByRow);
                        if (lDecimals[0] == 0)
                        {
                            MessageBoxCS.Show("This folder contains all of the digital exams, it cannot be removed.");
                            return;
                        }

                        // Builds a DataTable.Select filter; for folder key 42 it reads
                        // "PATIENT_FOLDER_KEY = 42 AND LOAN_STATUS_KEY = " followed by the
                        // configured on-loan status. A match blocks only this folder.
                        string lExpression = Velneto.LandeTor.Datastore.DSDetails.PatientFolderDetail.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + lDecimals[1]
                                        + " AND " + Velneto.LandeTor.Datastore.DSDetails.PatientFolderDetail.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan;
                        if (PatientFolderDS.LOAN.Select(lExpression).Length != 0)
                        {
                            MessageBoxCS.Show("Cannot remove this Patient Folder as either this folder is out on loan, \r\nor there are child Exam(s) currently out on loan.");
                        }
                        else
                        {
                            if (!listPatientFolderKeyDeleted.Contains(lDecimals[1]))
                            {
                                listPatientFolderKeyDeleted.Add(lDecimals[1]);
                            }

                            // The RowState check comes first so that the && short-circuits,
                            // because reading a column of a row already marked Deleted throws in
                            // ADO.NET.
                            foreach (PatientFolderDetail.ARCHIVED_FILMRow lARCHIVED_FILMRow in PatientFolderDS.ARCHIVED_FILM.Rows)
                            {
                                if (lARCHIVED_FILMRow.RowState != DataRowState.Deleted
                                    && lARCHIVED_FILMRow.PATIENT_FOLDER_KEY == lDecimals[1])
                                {
                                    if (!listArchivedFilmKeyDeleted.Contains(lARCHIVED_FILMRow.ARCHIVED_FILM_KEY))
                                    {
                                        listArchivedFilmKeyDeleted.Add(lARCHIVED_FILMRow.ARCHIVED_FILM_KEY);
                                    }
                                }
                            }

                            // Every loan row of the folder is collected, whatever its status; the
                            // check above has already ruled out any loan with the on-loan status.
                            PatientFolderDetail.LOANRow[] lLOANRows = (PatientFolderDetail.LOANRow[]) PatientFolderDS.LOAN.Select(PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + lDecimals[1]);
                            foreach(PatientFolderDetail.LOANRow lLOANRow in lLOANRows)
                            {
                                if (!listLoanKeyDeleted.Contains(lLOANRow.LOAN_KEY))
                                {
                                    listLoanKeyDeleted.Add(lLOANRow.LOAN_KEY);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A row with neither a PPS key nor an archived film key carries nothing
                        // that can be deleted, so it is skipped.
                        if (string.IsNullOrEmpty(lUltraGridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString())
                            && string.IsNullOrEmpty(lUltraGridRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString()))
                        {
                            //nothing in the row
                            continue;
                        }

                        if (!string.IsNullOrEmpty(lUltraGridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()))
                        {
                            // A positive PPS key cancels the whole deletion, so one Vue RIS exam
                            // in the selection stops everything else from being deleted. A key of
                            // zero or less falls through to the archived film check.
                            decimal ppsKey = Convert.ToDecimal(lUltraGridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString());
                            if (ppsKey > decimal.Zero)
                            {
                                MessageBoxCS.Show("Cannot delete an exam created in Vue RIS");
                                return; //cannot delete exam in vue
                            }
                        }

                        if (!string.IsNullOrEmpty(lUltraGridRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString()))
                        {
                            decimal temp;
                            // A value that does not parse as a decimal is skipped silently rather
                            // than throwing.
                            if (Decimal.TryParse(lUltraGridRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString(), out temp))
                            {
                                if (!listArchivedFilmKeyDeleted.Contains(temp))
                                {
                                    listArchivedFilmKeyDeleted.Add(temp);
                                }
                            }
                        }
                    }
                }

                // The folder branch takes precedence. Archived film keys collected from
                // individually selected rows are deleted in the same pass. If both lists are
                // empty, no prompt is shown and nothing changes.
                if (listPatientFolderKeyDeleted.Count > 0)
                {
                    if (MessageBoxCS.Show("Are you sure you want to delete this Patient Folder?", "Vue RIS", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            // Archived films and loans are deleted before the folder rows that
                            // they reference. FindBy returns null for a key that is not in the
                            // table, and such keys are skipped.
                            foreach (decimal iArchivedFilmKey in listArchivedFilmKeyDeleted)
                            {
                                PatientFolderDetail.ARCHIVED_FILMRow lARCHIVED_FILMRow = PatientFolderDS.ARCHIVED_FILM.FindByARCHIVED_FILM_KEY(iArchivedFilmKey);

                                if (lARCHIVED_FILMRow != null)
                                {
                                    lARCHIVED_FILMRow.Delete();
                                }
                            }

                            foreach(decimal iLoanKey in listLoanKeyDeleted)
                            {
                                PatientFolderDetail.LOANRow lLOANRow = PatientFolderDS.LOAN.FindByLOAN_KEY(iLoanKey);
                                if (lLOANRow != null)
                                {
                                    lLOANRow.Delete();
                                }
                            }

                            foreach (decimal iPatientFolderKey in listPatientFolderKeyDeleted)
                            {
                                PatientFolderDetail.PATIENT_FOLDERRow lPATIENT_FOLDERRow = PatientFolderDS.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(iPatientFolderKey);
                                if (lPATIENT_FOLDERRow != null)
                                {
                                    lPATIENT_FOLDERRow.Delete();
                                }
                            }

                            // One call sends all of the pending row deletions in the dataset
                            // together.
                            RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);
                        }
                        finally
                        {
                            //tell the display of archived film to update
                            UltraGridRow[] originalSelectedRows = new UltraGridRow[ultraGrid1.Selected.Rows.Count];
                            // The current selection is copied into an array before LoadFilmManager
                            // so that it can be re-applied afterwards. Because this runs in
                            // finally, the grid is reloaded even if the update throws.
                            ultraGrid1.Selected.Rows.CopyTo(originalSelectedRows, 0);
                            LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                          
                            // Rows.All also reaches nested rows. Group rows whose first value is
                            // zero are collapsed, and every other group row is expanded.
                            foreach (UltraGridRow lUltraGridRow in ultraGrid1.Rows.All)
                            {
                                if (lUltraGridRow.IsGroupByRow)
                                {
                                    if (GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow) lUltraGridRow)[0] == decimal.Zero)
                                    {
                                        // The handler is detached so that this programmatic
                                        // collapse does not run ultraGrid1_AfterRowCollapsed, and
                                        // it is reattached straight after.
                                        ultraGrid1.AfterRowCollapsed -= new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                        lUltraGridRow.CollapseAll();
                                        ultraGrid1.AfterRowCollapsed += new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                    }
                                    else
                                    {
                                        UltraGridGroupByRow lUltraGridGroupByRow = (UltraGridGroupByRow) lUltraGridRow;
                                        // The same detach and reattach pattern keeps
                                        // ultraGrid1_AfterRowExpanded from running for this
                                        // programmatic expand.
                                        ultraGrid1.AfterRowExpanded -= new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                        lUltraGridGroupByRow.ExpandAll();
                                        ultraGrid1.AfterRowExpanded += new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                    }
                                }
                            }

                          
                            // Re-selects the rows that were captured before the reload.
                            ultraGrid1.Selected.Rows.AddRange(originalSelectedRows, true, false);
                        }
                    }
                }
                else if (listArchivedFilmKeyDeleted.Count > 0)
                {
                    // Only archived films are deleted here, with no loans or folders. Afterwards
                    // every group row is expanded, and unlike the folder branch no folder is
                    // collapsed.
                    if (MessageBoxCS.Show("Would you like to delete the selected row(s)?" , "Vue RIS", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        try
                        {
                            foreach (decimal iArchivedFilmKey in listArchivedFilmKeyDeleted)
                            {
                                PatientFolderDetail.ARCHIVED_FILMRow lARCHIVED_FILMRow = PatientFolderDS.ARCHIVED_FILM.FindByARCHIVED_FILM_KEY(iArchivedFilmKey);

                                if (lARCHIVED_FILMRow != null)
                                {
                                    lARCHIVED_FILMRow.Delete();
                                }
                            }

                            RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);
                        }
                        finally
                        {
                            //tell the display of archived film to update
                            UltraGridRow[] originalSelectedRows = new UltraGridRow[ultraGrid1.Selected.Rows.Count];
                            ultraGrid1.Selected.Rows.CopyTo(originalSelectedRows, 0);
                            LoadFilmManager(PatientID, true, DefaultableBoolean.True);

                            foreach (UltraGridRow lUltraGridRow in ultraGrid1.Rows.All)
                            {
                                if (lUltraGridRow.IsGroupByRow)
                                {
                                    UltraGridGroupByRow lUltraGridGroupByRow = (UltraGridGroupByRow)lUltraGridRow;
                                    ultraGrid1.AfterRowExpanded -= new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                    lUltraGridGroupByRow.ExpandAll();
                                    ultraGrid1.AfterRowExpanded += new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                }
                            }

                            ultraGrid1.Selected.Rows.AddRange(originalSelectedRows, true, false);
                        }
                    }
                }
            }
            else
            {
                MessageBoxCS.Show("Are you sure you want to delete the selected item?");
            }
        }

        #endregion

        #region Work Flow Methods

        //getting rid of 'new on top' functionality
        private void ubtnNewOnTop_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Moves selected archived films or PPS exams into one target folder. It counts candidate
        /// folders, gathers the keys to move while rejecting anything on loan, gets a target folder
        /// key either by creating a new folder or by asking the user to pick one, then reassigns
        /// the folder key on the rows and on their loans before saving.
        /// </summary>
        private void ubtnMoveExam_Click(object sender, EventArgs e)
        {
            Logger.Log(102567);
            // Counts only top-level grid rows (ultraGrid1.Rows, not Rows.All) that are group rows
            // whose description does not contain "PACS".
            int lPatientFolderWillBeMoved = 0;

            //first check if there are any valid folders
            foreach (UltraGridRow lUltraGridRow in ultraGrid1.Rows)
            {
                if (lUltraGridRow is UltraGridGroupByRow && !lUltraGridRow.Description.Contains("PACS"))
                {
                    lPatientFolderWillBeMoved++;
                }
            }

            bool someLoaned = false;
            List<decimal> archivedFilmKeysToBeMoved = new List<decimal>();
            List<decimal> ppsKeysToBeMoved = new List<decimal>();
            //See if any of the selcted exams are loaned out
            foreach (UltraGridRow selRow in ultraGrid1.Selected.Rows)
            {
                // Group rows are skipped, and so are rows whose folder number is zero; items in
                // those rows are never moved.
                if (selRow is UltraGridGroupByRow || Convert.ToDecimal(selRow.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value) == 0)
                {
                    continue;
                }

                // A loan row with no archived film key, no PPS key and no return date is a loan of
                // the whole folder. For folder 42 the filter reads "PATIENT_FOLDER_KEY=42 and
                // ARCHIVED_FILM_KEY is null and PPS_KEY is null and RETURN_DATE is null".
                if (mPatientFolderDS.LOAN.Select(PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + "=" + selRow.Cells[PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName].Value
                    + " and " + PatientFolderDS.LOAN.ARCHIVED_FILM_KEYColumn.ColumnName + " is null"
                    + " and " + PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + " is null"
                    + " and " + PatientFolderDS.LOAN.RETURN_DATEColumn.ColumnName + " is null").Length != 0)
                {
                    someLoaned = true;
                    break;
                }

                // The archived film key is checked before the PPS key, so a row with both is moved
                // as a film. A row with neither is ignored. The first loaned item breaks out of
                // the loop, and the whole move is then cancelled below.
                if (selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString() != "")
                {
                    if (mPatientFolderDS.LOAN.Select(PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + "=" + selRow.Cells[PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName].Value
                        + " and " + PatientFolderDS.LOAN.ARCHIVED_FILM_KEYColumn.ColumnName + "=" + selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value
                        + " and " + PatientFolderDS.LOAN.RETURN_DATEColumn.ColumnName + " is null").Length != 0)
                    {
                        someLoaned = true;
                        break;
                    }
                    archivedFilmKeysToBeMoved.Add(Convert.ToDecimal(selRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value));
                }
                else if (selRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString() != "")
                {
                    // An unreturned loan of this PPS exam within its folder blocks the move.
                    // Otherwise the key is queued for the reassignment below.
                    if (mPatientFolderDS.LOAN.Select(PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + "=" + selRow.Cells[PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName].Value
                        + " and " + PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + "=" + selRow.Cells[PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName].Value
                        + " and " + PatientFolderDS.LOAN.RETURN_DATEColumn.ColumnName + " is null").Length != 0)
                    {
                        someLoaned = true;
                        break;
                    }
                    ppsKeysToBeMoved.Add(Convert.ToDecimal(selRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value));
                }
            }



            // The loan check comes before the empty check. A selection that contains a loaned item
            // therefore reports the loan even if it has no other movable rows.
            if (someLoaned)
            {
                MessageBoxCS.Show("The selected exams cannot be moved because they are loaned.");
                return;
            }
            else if (archivedFilmKeysToBeMoved.Count == 0 && ppsKeysToBeMoved.Count == 0)
            {
                MessageBoxCS.Show("There are no patient exams selected to be moved.");
                return;
            }

            // Zero means that no target folder has been chosen yet. With one non-PACS folder the
            // count is 1, so the user is offered a new folder; with two or more the user picks an
            // existing one.
            decimal newPatientFolderKey = 0.0M;

            //if not, give a warning and create a new one. if there are other valid folders for selection, show the user what is available
            if (lPatientFolderWillBeMoved < 2)
            {
                //ask user if we should create a new one. if not then forget about it and return
                if (PersonKey == 0M)
                {
                    // With no person key, the method returns without any message.
                    return;
                }

                if (MessageBoxCS.Show("Valid Folder to move Exam(s) not found, would you like to create a new folder?", "Valid Folder not Found.", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                {
                    // If the folder type dialog is not confirmed, the key stays zero and the guard
                    // below skips both saving and reloading.
                    FolderTypeForm folderType = new FolderTypeForm(PersonKey);
                    folderType.ShowDialog();
                    if (folderType.DialogResult == DialogResult.OK)
                    {
                        newPatientFolderKey = CreateNewPatientFolder(folderType.SelectedType);
                    }
                }
                else
                {
                    return;
                }
            }
            else
            {
                // The dialog receives the dataset and decimal.Zero, and retFolderKey is read from
                // it only after OK.
                TargetFolderForm targetFolderForm = new TargetFolderForm(PatientFolderDS, decimal.Zero);
                DialogResult result = targetFolderForm.ShowDialog(this.Parent);

                if (result == DialogResult.OK)
                {
                    newPatientFolderKey = targetFolderForm.retFolderKey;
                    // The same whole-folder loan filter is applied to the chosen target, so exams
                    // are never moved into a folder that is out on loan.
                    if (mPatientFolderDS.LOAN.Select(PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + "=" + newPatientFolderKey
                                   + " and " + PatientFolderDS.LOAN.ARCHIVED_FILM_KEYColumn.ColumnName + " is null"
                                   + " and " + PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + " is null"
                                   + " and " + PatientFolderDS.LOAN.RETURN_DATEColumn.ColumnName + " is null").Length != 0)
                    {
                        MessageBoxCS.Show("cannot move exams to a loaned folder.");
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // Both the cancelled-creation path and any other zero key end here with no change made
            // to PatientFolderDS.
            if (newPatientFolderKey != decimal.Zero)
            {
                if (archivedFilmKeysToBeMoved.Count > 0)
                {
                    // Scans the whole film table for each queued key. A matching film gets the new
                    // folder key, and so does every loan row for that film, so the loans follow
                    // the film into the new folder.
                    foreach (PatientFolderDetail.ARCHIVED_FILMRow row in PatientFolderDS.ARCHIVED_FILM.Rows)
                    {
                        foreach (decimal archivedFilmKey in archivedFilmKeysToBeMoved)
                        {
                            if (row.ARCHIVED_FILM_KEY == archivedFilmKey)
                            {
                                row.PATIENT_FOLDER_KEY = newPatientFolderKey;

                                //update any loans on this row as well
                                foreach (PatientFolderDetail.LOANRow lLOANRow in PatientFolderDS.LOAN.Rows)
                                {
                                    if (!lLOANRow.IsARCHIVED_FILM_KEYNull() && lLOANRow.ARCHIVED_FILM_KEY == archivedFilmKey)
                                    {
                                        lLOANRow.PATIENT_FOLDER_KEY = newPatientFolderKey;
                                    }
                                }
                            }
                        }
                    }
                }

                if (ppsKeysToBeMoved.Count > 0)
                {
                    // The same reassignment is applied to PPS rows and to the loan rows that
                    // reference each moved PPS key.
                    foreach (PatientFolderDetail.PPSRow row in PatientFolderDS.PPS.Rows)
                    {
                        foreach (decimal ppsKey in ppsKeysToBeMoved)
                        {
                            if (row.PPS_KEY == ppsKey)
                            {
                                row.PATIENT_FOLDER_KEY = newPatientFolderKey;

                                //update any loans on this row as well
                                foreach (PatientFolderDetail.LOANRow lLOANRow in PatientFolderDS.LOAN.Rows)
                                {
                                    if (!lLOANRow.IsPPS_KEYNull() && lLOANRow.PPS_KEY == ppsKey)
                                    {
                                        lLOANRow.PATIENT_FOLDER_KEY = newPatientFolderKey;
                                    }
                                }
                            }
                        }
                    }
                }

                try
                {
                    // The reassigned folder keys on films, PPS rows and loans are saved in one
                    // call.
                    RISDataStore.getInstance().updatePatientFolder(PatientFolderDS);
                }
                finally
                {
                    //tell the display of archived film to update
                    UltraGridRow[] originalSelectedRows = new UltraGridRow[ultraGrid1.Selected.Rows.Count];
                    ultraGrid1.Selected.Rows.CopyTo(originalSelectedRows, 0);
                    // Because this runs in finally, the grid reloads and the earlier selection is
                    // restored whether or not the save succeeds.
                    LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                   
                        foreach (UltraGridRow lUltraGridRow in ultraGrid1.Rows.All)
                        {
                            if (lUltraGridRow.IsGroupByRow)
                            {
                                // The folder whose first value is zero is collapsed, and every
                                // other folder is expanded, with the grid handlers detached during
                                // each call.
                                if (GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)lUltraGridRow)[0] == decimal.Zero)
                                {
                                    ultraGrid1.AfterRowCollapsed -= new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                    lUltraGridRow.CollapseAll();
                                    ultraGrid1.AfterRowCollapsed += new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                }
                                else
                                {
                                    UltraGridGroupByRow lUltraGridGroupByRow = (UltraGridGroupByRow)lUltraGridRow;
                                    ultraGrid1.AfterRowExpanded -= new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                    lUltraGridGroupByRow.ExpandAll();
                                    ultraGrid1.AfterRowExpanded += new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                }
                            }
                        }

                        // Re-selects the rows that were selected before the reload.
                        ultraGrid1.Selected.Rows.AddRange(originalSelectedRows, true, false);
                }
            }
        }
        #endregion
    }
}
