/*
 * Handles the Loan and Return buttons of a film management grid, where group-by rows stand for
 * patient folders and their child rows for exams. The loan handler gathers folder keys and exam
 * step IDs from the selection in two passes. Along the way it can return items that are already on
 * loan. It then shows LoanForm and sends the lists to the datastore. The return handler builds the
 * same two lists from either one selected folder group or a set of selected exam rows, using the
 * in-memory LOAN table, then shows ReturnForm and calls returnFolder, moveFolder and returnExam.
 * Both handlers then reload the grid, re-expand or collapse the groups and reapply the earlier
 * selection; three small helpers classify rows for the return path.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Shared;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    public partial class FilmManagement : RISForm
    {
        /// <summary>
        /// Works in two passes over the grid. The first pass over all group rows finds folders to
        /// loan whole, and the second pass over the selected rows drops empty folders and turns
        /// exam rows into step IDs. The outer finally reloads the grid with
        /// DefaultableBoolean.False on every exit, including the early returns below.
        /// </summary>
        private void ubtnLoan_Click(object sender, System.EventArgs e)
        {
            Logger.Log(102571m);

            // ppses collects PERFORMED_PROCEDURE_STEP_ID strings of exams to loan one by one;
            // folderKeys collects element [1] of each whole folder's key pair, kept free of
            // duplicates by Contains checks before each Add.
            List<String> ppses = new List<string>();
            List<decimal> folderKeys= new List<decimal>();
            try
            {
                // An empty selection shows the message and returns, but the outer finally still
                // runs and reloads the grid.
                if (ultraGrid1.Selected.Rows.Count < 1)
                {
                    MessageBoxCS.Show("There are no patient folders or exams selected to be loaned.");
                    return;
                }
                //The below loop will get all of the folders that need to be auto returned and loaned as a whole
                foreach (UltraGridRow gridRow in ultraGrid1.Rows)
                {
                    // Only group rows are looked at in this pass; their children are reached
                    // through group.Rows.
                    if (gridRow is UltraGridGroupByRow)
                    {
                        UltraGridGroupByRow group = (UltraGridGroupByRow)gridRow;

                        // Groups whose pair has zero as its first element are skipped here and in
                        // the second pass; IsPacsFolder applies the same test.
                        if (GetFolderNumberAndKeyFromGroupByRow(group)[0].Equals(0))
                        {
                            continue;
                        }

                        // A selected group row counts as a whole folder. Otherwise every child
                        // must be selected and none may carry the "Empty Folder" tag. For example,
                        // with three children and only two selected, the flag ends false and the
                        // folder is not loaned whole.
                        bool shouldReturnFolder = ultraGrid1.Selected.Rows.Contains(gridRow);

                        if (shouldReturnFolder == false)
                        {

                            shouldReturnFolder = true;
                            foreach (UltraGridRow subRow in group.Rows)
                            {
                                if (!(ultraGrid1.Selected.Rows.Contains(subRow) || subRow == gridRow) ||
                                    subRow.Cells["TAG"].Value == (object)"Empty Folder")
                                {
                                    shouldReturnFolder = false;
                                    break;
                                }
                            }

                        }

                        if (shouldReturnFolder)//only return folder if all are selected;
                        {
                            Decimal[] deletedComb = GetFolderNumberAndKeyFromGroupByRow(group);
                            // Same tag test as IsGroupOnLoan: a folder already on loan is returned
                            // at once when AutomaticFolderLoanReturn is set, so it can be loaned
                            // again. Otherwise the continue leaves it out of folderKeys
                            // altogether.
                            if (group.Tag.ToString().ToUpper().Contains("ON LOAN") && !group.Tag.ToString().ToUpper().Contains(" NOT "))
                            {
                                if (GUIConfiguration.getInstance().AutomaticFolderLoanReturn == true)
                                {
                                    RISDataStore.getInstance().returnFolder(DateTime.Now, new Decimal[] { deletedComb[1] });

                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // The zero check repeats the one made at the top of the loop; the key
                            // is added only once, because folderKeys later goes to loanFolder as
                            // an array.
                            if (!deletedComb[0].Equals(0))
                            {
                                if (!folderKeys.Contains(deletedComb[1]))
                                {
                                    folderKeys.Add(deletedComb[1]);
                                }
                            }
                        }
                    }
                }

                // Second pass over the selected rows only. Group rows may be removed from or added
                // to folderKeys, and exam rows may be added to ppses.
                foreach (UltraGridRow gridRow in ultraGrid1.Selected.Rows)
                {
                    if (gridRow is UltraGridGroupByRow)
                    {
                        UltraGridGroupByRow group = (UltraGridGroupByRow)gridRow;
                        Decimal[] deletedComb = GetFolderNumberAndKeyFromGroupByRow(group);

                        if (deletedComb[0].Equals(0))
                        {
                            continue;
                        }

                        // A folder holds an exam if any child row has a non-empty PPS key or
                        // archived-film key; rows lacking either column are not counted.
                        bool containsExam = false;
                        foreach (UltraGridRow examRow in group.Rows)
                        {
                            if (examRow.Cells.Exists(PatientFolderDS.PPS.PPS_KEYColumn.ColumnName) &&
                                examRow.Cells.Exists(PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName))
                            {
                                if (!String.IsNullOrEmpty(examRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()) ||
                                    !String.IsNullOrEmpty(examRow.Cells[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Value.ToString()))
                                {
                                    containsExam = true;
                                    break;
                                }
                            }
                        }

                        // A folder without exams that the first pass added is taken back out and
                        // skipped, so it is not loaned. One not in the list falls through to the
                        // loan check below.
                        if (!containsExam)
                        {
                            if (folderKeys.Contains(deletedComb[1]))
                            {
                                folderKeys.Remove(deletedComb[1]);
                                continue;
                            }
                        }

                        // DataTable.Select filter: LOAN rows for this folder whose status equals
                        // the configured on-loan key and whose PPS_KEY is set, meaning exams of
                        // this folder that are out on loan one by one.
                        String selectStatement = PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + " = " + deletedComb[1] + " AND " +
                            PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan +
                            " AND " + PatientFolderDS.LOAN.PPS_KEYColumn + " is not null";
                        if (PatientFolderDS.LOAN.Select(selectStatement).Length > 0)
                        {
                            // Cancel aborts the whole click before anything is loaned; OK keeps
                            // going, and the loaned exams are left out of the folder loan.
                            if (MessageBoxCS.Show("There are PPS Exams out on loan inside this patient folder.  These exams will not be included with the loaning of this whole Patient Folder.",
                                "PPS Exams on Loan", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) == DialogResult.Cancel)
                            {
                                return;
                            }
                            // Adds the folder here if it has exams but the first pass did not
                            // include it, for example when the group row was selected but a child
                            // was tagged "Empty Folder".
                            if (containsExam && !folderKeys.Contains(deletedComb[1]))
                            {
                                folderKeys.Add(deletedComb[1]);
                            }
                        }
                    }
                    else
                    {
                        // Exam rows with no cells are skipped.
                        if (gridRow.Cells.Count < 1)
                        {
                            continue;
                        }

                        decimal key;
                        // If this exam's folder is already in folderKeys, the whole-folder loan
                        // covers it, so the exam is not added on its own.
                        if (decimal.TryParse(gridRow.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString(), out key))
                        {
                            if (folderKeys.Contains(key))
                            {
                                continue;
                            }
                        }

                        if (gridRow.Cells["TAG"].Value == (object)"Empty Folder")
                            continue;

                        // Convert.ToInt16 throws OverflowException for a value outside the Int16
                        // range. A folder number of zero skips the whole block, so such exams are
                        // never added to ppses.
                        int folderNum = Convert.ToInt16(gridRow.Cells[PatientFolderDetail.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value);
                        if (folderNum != 0)
                        {
                            // An exam row with an empty PPS key ends the whole click with this
                            // message, even when other rows have already been collected.
                            if (string.IsNullOrEmpty(gridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString()))
                            {
                                MessageBoxCS.Show("There are no patient folders or exams selected to be loaned.");
                                return;
                            }

                            // Filter for this exam's own PPS key being on loan.
                            string selectExamOnLoanWithinFilm =
                                PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + " = " + gridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value +
                                " AND " + PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan;

                            // Filter for the exam's folder being on loan as a whole, which is a
                            // LOAN row with a null PPS_KEY.
                            string selectFolderOnLoan = PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + " = " +
                                gridRow.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value +
                                " AND " + PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan
                                + " AND " + PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + " IS NULL ";

                            // If the exam is on loan and automatic return is set, it is returned
                            // first; otherwise it is skipped. An exam already on loan is never
                            // loaned twice in one click.
                            if (PatientFolderDS.LOAN.Select(selectExamOnLoanWithinFilm).Length > 0)//first check if an exam is loaned out and if auto loan return is true
                            {
                                if (GUIConfiguration.getInstance().AutomaticFolderLoanReturn == true)
                                {
                                    try
                                    {
                                        String[] ppsKey = new String[] { gridRow.Cells[PatientFolderDS.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString() };
                                        RISDataStore.getInstance().returnExam(DateTime.Now, ppsKey);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Exception.ToString includes the type names and inner
                                        // exceptions, so a FolderNotLoanedException anywhere in
                                        // the chain is ignored and any other error is rethrown.
                                        if (!ex.ToString().Contains("FolderNotLoanedException"))
                                        {
                                            throw;
                                        }

                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else if (PatientFolderDS.LOAN.Select(selectFolderOnLoan).Length > 0)//check if a parent folder is loaned out and if auto loan return is true
                            {
                                // When the parent folder is on loan, the user is asked. Yes
                                // returns the folder, No aborts the whole click, and with
                                // automatic return off the exam is just skipped.
                                if (GUIConfiguration.getInstance().AutomaticFolderLoanReturn == true)
                                {
                                    string folderLoanedOut = "The Parent Folder {0} is Loaned out, would you like to return the folder and all of the child exams before loaning the selected exams?";

                                    folderLoanedOut = String.Format(folderLoanedOut, gridRow.Cells[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName].Value);
                                    if (MessageBoxCS.Show(folderLoanedOut, "Vue RIS", MessageBoxButtons.YesNo, false) == DialogResult.Yes)
                                    {
                                        Decimal folderKey = 0;
                                        // If the folder key cell does not parse as a decimal, the
                                        // exam is skipped without a message.
                                        if (decimal.TryParse(gridRow.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString(), out folderKey))
                                        {
                                            try
                                            {
                                                RISDataStore.getInstance().returnFolder(DateTime.Now, new decimal[] { folderKey });
                                            }
                                            catch (Exception ex)
                                            {
                                                if (!ex.ToString().Contains("FolderNotLoanedException"))
                                                {
                                                    throw;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            //if Exam has an archive key than it was archived and therefore is not available to be loaned out
                            if (String.IsNullOrEmpty(gridRow.Cells[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName].Value.ToString()))
                            {
                                ppses.Add(gridRow.Cells[PatientFolderDS.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString());
                            }
                        }
                    }
                }

                // Loaning goes ahead only if at least one folder or exam was collected; otherwise
                // the same "nothing selected" message is shown.
                if (folderKeys.Count > 0 || ppses.Count > 0)
                {
                    decimal patientKey = 0;//We know all these folder nums are from the same patient therefore just grab the first one
                    // Only the first selected row is used. A group row gives element [0] of its
                    // own pair, and an exam row gives element [0] of its parent group's pair.
                    if (ultraGrid1.Selected.Rows[0] is UltraGridGroupByRow)
                    {
                        patientKey = GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)ultraGrid1.Selected.Rows[0])[0];
                    }
                    else
                    {
                        patientKey = GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)ultraGrid1.Selected.Rows[0].ParentRow)[0];
                    }

                    // The last argument tells the form whether any whole folders are part of this
                    // loan.
                    LoanForm loanForm1 = new LoanForm(PatientFolderDS, PatientID, patientKey, folderKeys.Count > 0);
                    // Only OK performs the loan; any other result just disposes the form and
                    // leaves the reload to the outer finally.
                    if (loanForm1.ShowDialog(ParentForm) == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            if (folderKeys.Count > 0)
                            {
                                // After the folders are loaned, the form's LOAN table is cleared
                                // and accepted, so it has no rows and no pending changes. Each
                                // PATIENT_FOLDER row in the form's data then gets FUTURE_LOAN "N",
                                // and those rows are saved through updatePatientFolder.
                                RISDataStore.getInstance().loanFolder(loanForm1.LoanData, folderKeys.ToArray());

                                loanForm1.DSC.patientFolderDetail.LOAN.Clear();
                                loanForm1.DSC.patientFolderDetail.LOAN.AcceptChanges();

                                foreach (Datastore.WebReference.PatientFolderDetail.PATIENT_FOLDERRow folderListed in loanForm1.DSC.patientFolderDetail.PATIENT_FOLDER)
                                {
                                    folderListed.FUTURE_LOAN = "N";
                                }

                                RISDataStore.getInstance().updatePatientFolder(loanForm1.DSC.patientFolderDetail);
                            }

                            if (ppses.Count > 0)
                            {
                                // Exams are loaned after the folders, so if loanFolder or
                                // updatePatientFolder throws, the exams are not loaned, but the
                                // finally below still refreshes the grid.
                                RISDataStore.getInstance().loanExam(loanForm1.LoanData, ppses.ToArray());
                            }
                        }
                        finally
                        {
                            // The selection is copied before LoadFilmManager rebuilds the grid, so
                            // it can be reapplied after the reload.
                            UltraGridRow[] arrayOfCurrentlySelectedRows = new UltraGridRow[((UltraGridBase)ultraGrid1).Selected.Rows.Count];
                            ultraGrid1.Selected.Rows.CopyTo(arrayOfCurrentlySelectedRows, 0);
                            LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                            foreach (UltraGridRow uRow in ultraGrid1.Rows.All)
                            {
                                if (uRow.IsGroupByRow)
                                {

                                    // Groups whose pair starts with zero are collapsed and all
                                    // others expanded. Each handler is detached around the call so
                                    // the form's own collapse or expand handlers don't run for
                                    // these changes, then reattached.
                                    if (GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)uRow)[0] == 0)
                                    {
                                        ultraGrid1.AfterRowCollapsed -=
                                            new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                        uRow.CollapseAll();
                                        ultraGrid1.AfterRowCollapsed +=
                                            new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                    }
                                    else
                                    {
                                        UltraGridGroupByRow newRow = (UltraGridGroupByRow)uRow;
                                        ultraGrid1.AfterRowExpanded -=
                                            new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                        newRow.ExpandAll();

                                        ultraGrid1.AfterRowExpanded +=
                                            new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                    }
                                }
                            }
                            // Reapplies the rows that were selected before the reload.
                            ultraGrid1.Selected.Rows.AddRange(arrayOfCurrentlySelectedRows, true, false);


                        }
                    }
                    // Disposed whether the dialog returned OK or not.
                    loanForm1.Dispose();
                }
                else
                {
                    MessageBoxCS.Show("There are no patient folders or exams selected to be loaned.");
                }
            }
            finally
            {
                // Runs on every exit, after the refresh inside the try, including the early
                // returns.
                LoadFilmManager(PatientID, true, DefaultableBoolean.False);

            }
        }


        /// <summary>
        /// Returns false for a null group; otherwise true when the first element of the group's key
        /// pair is zero.
        /// </summary>
        private Boolean IsPacsFolder(UltraGridGroupByRow groupByRowToCheck)
        {
            Boolean isPacsFolder = false;
            if (groupByRowToCheck != null)
                isPacsFolder = GetFolderNumberAndKeyFromGroupByRow(groupByRowToCheck)[0] == 0;

            return isPacsFolder;
        }

        /// <summary>
        /// Returns false for a null row; otherwise true when the row has no cells or an empty PPS
        /// key. The return handler uses this to skip rows that cannot be returned as exams.
        /// </summary>
        private Boolean IsArchiveRow(UltraGridRow examRow)
        {
            Boolean isArchiveRow = false;
            if (examRow != null)
            {
                isArchiveRow = examRow.Cells.Count < 1 || String.IsNullOrEmpty(examRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString());
            }
            return isArchiveRow;
        }

        /// <summary>
        /// Reads the group's Tag text in upper case. For example, "Folder 3 - On Loan" gives true
        /// and "Folder 3 - Not On Loan" gives false, because it contains " NOT ". A null group
        /// gives false.
        /// </summary>
        private Boolean IsGroupOnLoan(UltraGridGroupByRow groupRow)
        {
            Boolean isGroupOnLoan = false;
            if (groupRow != null)
            {
                isGroupOnLoan = groupRow.Tag.ToString().ToUpper().Contains("ON LOAN") && !groupRow.Tag.ToString().ToUpper().Contains(" NOT ");
            }
            return isGroupOnLoan;

        }

        /// <summary>
        /// With a group as the first selected row, that single folder is handled. Otherwise every
        /// selected exam row is handled. The folder keys and step IDs collected are passed to
        /// ReturnForm and the datastore, and the grid is refreshed afterwards.
        /// </summary>
        private void ubtnReturn_Click(object sender, System.EventArgs e)
        {
            // Without an active row the click does nothing, and nothing is logged.
            if (ultraGrid1.ActiveRow == null)
            {
                return;
            }

            List<decimal> folderKeys = new List<decimal>();
            List<string> ppses = new List<string>();
            // The "return all loaned exams" question is asked at most once per click; the answer
            // is held in bIncludeAllExams.
            Boolean bIncludeAllExams = false;
            Boolean bHasPromptedForExams = false;

            // Format templates for DataTable.Select, where {0} is filled with a PPS key or folder
            // key. This one matches on-loan rows for one exam.
            String selectPPSLoanCountWithinFolderAsString = PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan +
                " AND " + PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + " = {0}";

            //The folder is loaned not the ppsexam
            string selectFolderLoanCountWithinFolderAsString = PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan +
                " AND " + PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName + " = {0}  AND " + PatientFolderDS.LOAN.PPS_KEYColumn + " IS NULL";

            // Same filter as the first template, used for the exam rows branch.
            String selectExamForLoanedCountAsString = PatientFolderDS.LOAN.LOAN_STATUS_KEYColumn.ColumnName + " = " + GUIConfiguration.getInstance().FilmLoanOnLoan +
                " AND " + PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName + " = {0}";
            Logger.Log(102572m);


            if (ultraGrid1.Selected.Rows.Count > 0)
            {
                // Only the first selected row decides the mode. If it is a group, other selected
                // rows are ignored.
                if (ultraGrid1.Selected.Rows[0] is UltraGridGroupByRow)
                {//is a group
                    // A group whose pair starts with zero adds nothing, so the "not on loan"
                    // message at the end is shown.
                    if (IsPacsFolder(ultraGrid1.Selected.Rows[0] as UltraGridGroupByRow) == false)
                    {
                        UltraGridGroupByRow group = (UltraGridGroupByRow)ultraGrid1.Selected.Rows[0];

                        // For a folder not on loan as a whole, its exams that are on loan one by
                        // one are gathered, but only if the user answers Yes to the single prompt.
                        if (IsGroupOnLoan(group) == false)
                        {//this is a group folder that conatins exams
                            foreach (UltraGridRow gridRow in group.Rows)
                            {
                                if (IsArchiveRow(gridRow) == false) //only add the ppses not in the archive
                                {
                                    if (PatientFolderDS.LOAN.Select(
                                        String.Format(selectPPSLoanCountWithinFolderAsString,
                                                          gridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString())).
                                        Length > 0)
                                    {
                                        // The prompt appears when the first loaned exam is found;
                                        // a group with no loaned exams never asks.
                                        if (bHasPromptedForExams == false)
                                        {
                                            bHasPromptedForExams = true;
                                            if (MessageBoxCS.Show("Would you like to return all of the currently loaned out exams in the folder?", "Vue RIS",
                                                MessageBoxButtons.YesNo) == DialogResult.Yes)
                                            {
                                                bIncludeAllExams = true;
                                            }
                                        }
                                    }

                                    // The loan lookup is repeated so that only exams actually on
                                    // loan are added. For example, with exam A on loan and B not,
                                    // a Yes adds only A's step ID.
                                    if (bIncludeAllExams && ppses.Contains(gridRow.Cells[PatientFolderDS.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString()) == false &&
                                        PatientFolderDS.LOAN.Select(String.Format(selectPPSLoanCountWithinFolderAsString, gridRow.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString())).Length > 0)
                                    {
                                        ppses.Add(gridRow.Cells[PatientFolderDS.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString());
                                    }

                                }
                            }
                        }
                        else
                        {//this is a group folder that is loaned out
                            // A folder loaned as a whole adds only its key (element [1] of its
                            // pair); its exams are not collected.
                            folderKeys.Add(GetFolderNumberAndKeyFromGroupByRow(group)[1]);
                        }
                    }

                }
                else//an archive row  (exam)
                {
                    // Exam mode: each selected row with a PPS key is checked both for a
                    // whole-folder loan on its folder and for its own loan.
                    foreach (UltraGridRow foldersSelected in ultraGrid1.Selected.Rows)
                    {
                        if (IsArchiveRow(foldersSelected) == false)//only add the ppses not in the archive
                        {
                            // Finds this exam's folder loans that have no PPS_KEY, meaning loans
                            // of the folder as a whole.
                            Datastore.WebReference.PatientFolderDetail.LOANRow[] loanedFolders = (Datastore.WebReference.PatientFolderDetail.LOANRow[])PatientFolderDS.LOAN.Select(
                                                            String.Format(selectFolderLoanCountWithinFolderAsString,
                                                                          foldersSelected.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString()));

                            if (loanedFolders.Length == 1)//there will only be one folder that matches the statement, but we need to know if its part of a whole folder loan or not. Therefore check if there are any non-ppsexam loans for this folder
                            {
                                // Same kind of query, written with literal column names and a
                                // literal status value in place of the configured on-loan key.
                                Datastore.WebReference.PatientFolderDetail.LOANRow[] nonPPSExamLoanedFolders = (Datastore.WebReference.PatientFolderDetail.LOANRow[])PatientFolderDS.LOAN.Select(
                                                                    String.Format("LOAN_STATUS_KEY = 1004 AND PATIENT_FOLDER_KEY = {0} AND PPS_KEY IS NULL", loanedFolders[0].PATIENT_FOLDER_KEY.ToString()));

                                if (nonPPSExamLoanedFolders.Length < 2)//if 2 are returned there are 2 examGUID's attached to this folder therefore the folder is not checked out as a whole
                                {
                                    // The prompt is skipped once the folder is in folderKeys.
                                    // After a No, it comes back for each further selected exam of
                                    // the same folder, and the exam itself is still checked below.
                                    if (folderKeys.Contains(Convert.ToDecimal(foldersSelected.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString())) == false)
                                    {
                                        if (MessageBoxCS.Show("The Parent Folder is Loaned out, this Folder along with all child Exams inside will be returned", "Vue RIS",
                                                             MessageBoxButtons.YesNo) == DialogResult.Yes)
                                        {
                                            folderKeys.Add(Convert.ToDecimal(foldersSelected.Cells[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Value.ToString()));
                                        }
                                    }
                                }
                            }

                            // The exam's own on-loan check; a match adds its step ID no matter how
                            // the folder prompt was answered.
                            if (PatientFolderDS.LOAN.Select(
                                           String.Format(selectExamForLoanedCountAsString, foldersSelected.Cells[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Value.ToString())).Length > 0)
                            {
                                ppses.Add(foldersSelected.Cells[PatientFolderDS.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Value.ToString());
                            }

                        }
                    }

                }
                if (folderKeys.Count > 0 || ppses.Count > 0)
                {
                    try
                    {
                        ReturnForm returnForm;
                        if (folderKeys.Count > 0)
                        {
                            // The location lookup table is loaded on first use and kept in the
                            // field for later clicks.
                            if (locationsTable == null)
                            {
                                locationsTable = new Datastore.WebReference.PatientFolderLocation();
                                RISDataStore.getInstance().loadLookupTable(locationsTable);
                            }

                            // The location list is preset from the home location of the first
                            // folder in folderKeys; the other folders' home locations are not
                            // used.
                            Datastore.WebReference.PatientFolderDetail.PATIENT_FOLDERRow row = PatientFolderDS.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(folderKeys[0]);
                            Datastore.WebReference.PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow locationRow = locationsTable.PATIENT_FOLDER_LOCATION.FindByPATIENT_FOLDER_LOCATION_KEY(row.HOME_LOCATION_KEY);
                            returnForm = new ReturnForm("Return all selected items");
                            returnForm.SetLocationDropDown(locationRow);
                        }
                        else
                        {
                            // With exams only, the form gets an empty caption and no preset
                            // location.
                            returnForm = new ReturnForm("");
                        }


                        if (returnForm.ShowDialog(Parent) == System.Windows.Forms.DialogResult.OK)
                        {
                            DateTime returnDate = returnForm.ReturnDate;

                            try
                            {
                                if (folderKeys.Count > 0)
                                {
                                    // The folders are returned first and then moved to the
                                    // location chosen in the form, using the same key array.
                                    RISDataStore.getInstance().returnFolder(returnDate, folderKeys.ToArray());
                                    // Change the Folder location
                                    RISDataStore.getInstance().moveFolder(returnForm.LocationRow.PATIENT_FOLDER_LOCATION_KEY, folderKeys.ToArray());

                                    // Only the first folder's FUTURE_LOAN flag is checked for the
                                    // notice.
                                    Datastore.WebReference.PatientFolderDetail.PATIENT_FOLDERRow folderRow = PatientFolderDS.PATIENT_FOLDER.FindByPATIENT_FOLDER_KEY(folderKeys[0]);
                                    if (folderRow.FUTURE_LOAN.Equals("Y", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        MessageBoxCS.Show("This folder has been requested for future loan", "Film and Folder Management", MessageBoxButtons.OK, global::Utils.MessageBoxExLib.MessageBoxExIcon.Information);
                                    }
                                }

                                if (ppses.Count > 0)
                                {
                                    // Exams are returned after the folders, so a failure while
                                    // returning a folder also stops the exam return.
                                    RISDataStore.getInstance().returnExam(returnDate, ppses.ToArray());
                                }
                            }
                            catch (Exception ex)
                            {//this is handled as a exception because the look up of the folders involves a database lookup
                                // Any exception whose text mentions FolderNotLoanedException gets
                                // the refresh hint; any other exception is rethrown after the
                                // finally below has refreshed the grid.
                                if (ex.ToString().Contains("FolderNotLoanedException"))
                                {
                                    MessageBoxCS.Show(
                                        "One or more of the selected folders/exams are not loaned." +
                                       Environment.NewLine + "Try getting up to date data by clicking on the Refresh button.", "Film and Folder Management", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }

                    }
                    finally
                    {
                        // Same refresh as in the loan handler: save the selection, reload,
                        // collapse or expand the groups with their handlers detached, and
                        // reselect. Unlike the loan handler, no later reload with
                        // DefaultableBoolean.False follows.
                        UltraGridRow[] arrayOfCurrentlySelectedRows = new UltraGridRow[((UltraGridBase)ultraGrid1).Selected.Rows.Count];
                        ultraGrid1.Selected.Rows.CopyTo(arrayOfCurrentlySelectedRows, 0);
                        LoadFilmManager(PatientID, true, DefaultableBoolean.True);
                        foreach (UltraGridRow uRow in ultraGrid1.Rows.All)
                        {
                            if (uRow.IsGroupByRow)
                            {

                                if (GetFolderNumberAndKeyFromGroupByRow((UltraGridGroupByRow)uRow)[0] == 0)
                                {
                                    ultraGrid1.AfterRowCollapsed -=
                                        new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                    uRow.CollapseAll();
                                    ultraGrid1.AfterRowCollapsed +=
                                        new RowEventHandler(ultraGrid1_AfterRowCollapsed);
                                }
                                else
                                {
                                    UltraGridGroupByRow newRow = (UltraGridGroupByRow)uRow;
                                    ultraGrid1.AfterRowExpanded -=
                                        new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                    newRow.ExpandAll();

                                    ultraGrid1.AfterRowExpanded +=
                                        new RowEventHandler(ultraGrid1_AfterRowExpanded);
                                }
                            }
                        }
                        ultraGrid1.Selected.Rows.AddRange(arrayOfCurrentlySelectedRows, true, false);

                    }
                }
                else
                {
                    // Reached when nothing collected is on loan, including after No answers or a
                    // group whose pair starts with zero.
                    MessageBoxCS.Show("The selected folders/exams are not currently on loan and therefore cannot be returned.");

                }
            }
            else
            {
                // Reached when rows are not selected even though an active row exists.
                MessageBoxCS.Show("The selected folders/exams are not currently on loan and therefore cannot be returned.");
            }
        }

    }

}
