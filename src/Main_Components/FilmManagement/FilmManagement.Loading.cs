/*
 * Loads one patient's film folders, exams, archived films and open loans into the film management
 * screen. LoadFilmManager resets the form's edit state, resolves the patient key and, if asked,
 * fetches fresh folder and patient datasets; both are handed to the data window, and the header
 * labels are filled from them. It then builds one flat table from copies of the folder tables:
 * folders joined to PPS rows, archived films appended as extra rows, and unreturned loans joined
 * in. That table becomes GridDriverDS, shown in ultraGrid1 grouped by folder number. Last, it
 * restores which groups are expanded and pushes the patient's name, ID and key into the parent
 * form's context.
 */
using Infragistics.Documents.Excel;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Microsoft.Practices.CompositeUI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ErrorEventArgs = Infragistics.Win.UltraWinGrid.ErrorEventArgs;
using ErrorEventHandler = Infragistics.Win.UltraWinGrid.ErrorEventHandler;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// This form deals with Film Management
    /// </summary>
    public partial class FilmManagement : RISForm
    {
        /// <summary>
        /// Main Load function
        /// </summary>
        /// <param name="aPatientID"> 2000001 </param>
        /// <param name="retrieveFromDataBase"> true </param>
        /// <param name="KeepExpandedGroupsList"> False </param>
        public void LoadFilmManager(string aPatientID, decimal issuerOfPidKey, bool retrieveFromDataBase, DefaultableBoolean KeepExpandedGroupsList)
        {

            // Logs the start of a load with the patient ID; the matching end entry is written at
            // the bottom of the method.
            Logger.Log(102561m, aPatientID);

            //Get the user's current section
            OrganizationStructure addressBook = new OrganizationStructure();
            // The lookup is loaded into addressBook only when the shared instance has no
            // organization tables yet; otherwise the new, unloaded addressBook is passed as it
            // stands.
            if (DoDetermineClosestFilmRoom.Instance.OrganizationStructure.Tables.Count == 0)
            {
                RISDataStore.getInstance().loadLookupTable(addressBook);
            }
            folderNewLocationKey_Default = DoDetermineClosestFilmRoom.Instance.DetermineClosestFilmRoom(UserContext.getInstance().CurrentOrganization, addressBook);
            // A key of zero means no film room was found for the current section. New folders are
            // then switched off, and nothing in this method switches them back on.
            if (folderNewLocationKey_Default == 0m)
            {
                MessageBoxCS.Show("Could not find a Default Folder Location for the currently selected Section. The addition of new Patient Folders is disabled.",
                    "Invalid Configuration.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                NewFoldersAllowed = false;
            }

            // All edit, selection and validation state is cleared before the patient check, so
            // even a call that returns early leaves the form with no pending edit or selection.
            IsReadyToCommit = false;
            ultraGridIsInEditMode = false;
            validRowMultiSelectList.Clear();
            ControlKeyPressed = false;
            ShiftKeyPress = false;
            selectedRowFromRightClick = false;
            IsNewRow = false;
            editModeRow = null;
            validationList.Clear();
            this.PatientID = aPatientID;
            if (errorProvider != null)
            {
                errorProvider.Clear();
            }
            // A null patient ID ends the load here, after the reset; the grid and datasets keep
            // whatever they held before.
            if (PatientID == null)
            {
                return; ////<========================== Empty Out
            }

            // A key of zero means no primary patient matched the ID and issuer, so the user is
            // told and nothing is loaded.
            PersonKey = FindPatientPK(PatientID, issuerOfPidKey);
            if (PersonKey == 0)
            {
                MessageBoxCS.Show(this, $"No primary patient found for Patient ID {PatientID}", "Patient ID not found");
                return; ////<========================== Empty Out
            }
            // With retrieveFromDataBase false, the folder and patient datasets already held in
            // mPatientFolderDS and mPatientDS are shown again without a service call.
            if (retrieveFromDataBase)
            {
                //New Logic starts here
                validRowMultiSelectList.Clear();

                this.mPatientFolderDS = new PatientFolderDetail();
                this.mPatientDS = new PatientDetail();
                mPatientFolderDS = RISDataStore.getInstance().getPatientFolderByPatientKey(this.PersonKey).patientFolderDetail;

                mPatientDS = RISDataStore.getInstance().getPatientDetails(this.PersonKey).patientDetail;
                IsReadyToCommit = false;
            }

            //we do this so that we can send the agregate DS to the DW, but still have the local copy with just the 4 table deails
            ArrayList OurData = new ArrayList();
            // The folder dataset goes in first and the patient dataset second; the data window
            // receives this list, while the fields keep the separate datasets.
            OurData.Add(mPatientFolderDS);
            OurData.Add(mPatientDS);

            // The data window is given null first and then the list, in that order.
            FilManagementDW.LoadData(null);
            FilManagementDW.LoadData(OurData);

            // Hack for Person header label updates
            foreach (Control c in ControlHelper.GetControls(FilManagementDW))
            {
                // PERSON[0] is read below, so the folder dataset must hold at least one PERSON
                // row, or the indexer throws.
                if (c is DataMappedLabel)
                {
                    var lbl = (DataMappedLabel)c;
                    if (lbl.Name == "dlbl_BirthDate")
                    {
                        if (!PatientFolderDS.PERSON[0].IsBIRTH_DATENull())   // Not null
                        {
                            lbl.Text = (PatientFolderDS.PERSON[0].BIRTH_DATE).ToShortDateString();
                        }
                    }
                    else if (lbl.Name == "dlbl_LastExamDate")
                    {
                        // Sorting ascending and then reversing puts the latest start time first.
                        // For example, starts at 07:15, 09:30 and 08:00 become 09:30, 08:00,
                        // 07:15, and 09:30 is shown. With no PPS rows the label is blank.
                        List<DateTime> x = new List<DateTime>();
                        foreach (PatientFolderDetail.PPSRow row in PatientFolderDS.PPS)
                        {
                            x.Add(row.START_DATETIME);
                        }
                        x.Sort();
                        x.Reverse();
                        if (x.Count < 1)
                        {
                            lbl.Text = "";
                        }
                        else
                        {
                            lbl.Text = x[0].ToString();
                        }
                    }
                    else if (lbl.Name == "dlbl_TotalFolders")
                    {
                        lbl.Text = PatientFolderDS.PATIENT_FOLDER.Rows.Count.ToString();
                    }
                    else if (lbl.Name == "dlbl_TotalExams")
                    {
                        // Only PPS rows that carry a folder key are counted, and every archived
                        // film is added on top. For example, 5 PPS rows of which 3 have a folder
                        // key, plus 2 archived films, shows 5.
                        int examCt = 0;
                        foreach (PatientFolderDetail.PPSRow row in PatientFolderDS.PPS)
                        {
                            if (!row.IsPATIENT_FOLDER_KEYNull()) examCt++;
                        }
                        lbl.Text = (examCt + PatientFolderDS.ARCHIVED_FILM.Rows.Count).ToString();
                    }
                }
            }

            // The joins work on copies, so the typed dataset itself is never changed by the grid
            // table built below.
            DataTable folder = PatientFolderDS.PATIENT_FOLDER.Copy();
            DataTable pps = PatientFolderDS.PPS.Copy();

            DataColumn folder_folderPKColumn = folder.Columns[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName];
            DataColumn pps_folderPKColumn = pps.Columns[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName];

            // Folder rows and PPS rows are matched on the folder key column. The result is the
            // base of the grid table, and every later step adds to it.
            DataTable folder_pps_join = JoinTables.Join(folder, pps, folder_folderPKColumn, pps_folderPKColumn, "PatientFolder_PPS_Joined");

            DataTable archivedFilm = PatientFolderDS.ARCHIVED_FILM.Copy();
            DataTable folder_archivedFilm_join = null;
            // The archived-film join is built only when archived films exist. Otherwise it stays
            // null, and no archived rows are appended further down.
            if (PatientFolderDS.ARCHIVED_FILM.Rows.Count > 0)
            {
                archivedFilm = PatientFolderDS.ARCHIVED_FILM.Copy();
                DataColumn archivedFilm_folderPKColumn = archivedFilm.Columns[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName];
                folder_archivedFilm_join = JoinTables.Join(folder, archivedFilm, folder_folderPKColumn, archivedFilm_folderPKColumn, "PatientFolder_ArchivedFilm_Joined");
            }

            DataTable loan = PatientFolderDS.LOAN.Copy();
            DataColumn loanfolderPKColumn = loan.Columns[PatientFolderDS.LOAN.PATIENT_FOLDER_KEYColumn.ColumnName];
            DataTable folder_loan_join = null;
            if (loan.Rows.Count > 0)
            {
                // The loop walks backwards, so a deletion cannot shift the indices it has yet to
                // visit. Loans whose status equals the configured returned status are deleted.
                for (int i = loan.Rows.Count - 1; i >= 0; i--)
                {
                    if (int.Parse(loan.Rows[i]["LOAN_STATUS_KEY"].ToString()) == GUIConfiguration.getInstance().FilmLoanReturned)
                    {
                        loan.Rows[i].Delete();
                    }
                }
                // AcceptChanges removes the rows marked deleted, so the loan join sees only loans
                // that are still out.
                loan.AcceptChanges();
            }
            folder_loan_join = JoinTables.Join(folder, loan, folder_folderPKColumn, loanfolderPKColumn, "PatientFolder_Loan_Joined");

            // Every archived-film column is added to the PPS join so archived films can sit in the
            // same table. MODALITY_KEY and PATIENT_FOLDER_KEY get a _NEW suffix, because a
            // DataTable throws on a duplicate column name. Any other archived column name must
            // therefore not already be present.
            foreach (DataColumn c in archivedFilm.Columns)
            {
                if (c.ColumnName == PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName)
                {
                    folder_pps_join.Columns.Add(PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName + "_NEW", c.DataType);
                }
                else if (c.ColumnName == PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName)
                {
                    folder_pps_join.Columns.Add(PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName + "_NEW", c.DataType);
                }
                else
                {
                    folder_pps_join.Columns.Add(c.ColumnName, c.DataType);
                }
            }
            if (folder_archivedFilm_join != null)
            {
                foreach (DataRow row in folder_archivedFilm_join.Rows)
                {
                    // Each archived film becomes one grid row. Folder fields are copied as they
                    // are, and the archived folder key goes into the _NEW column.
                    DataRow newRow = folder_pps_join.NewRow();

                    newRow[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.FOLDER_LABEL_PRINTEDColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.FOLDER_LABEL_PRINTEDColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.FOLDER_MOVE_DATETIMEColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.FOLDER_MOVE_DATETIMEColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.FUTURE_LOANColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.FUTURE_LOANColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.PATIENT_FOLDER.FOLDER_CREATE_DATEColumn.ColumnName] = row[PatientFolderDS.PATIENT_FOLDER.FOLDER_CREATE_DATEColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.PATIENT_FOLDER_KEYColumn.ColumnName + "_NEW"] = row[PatientFolderDS.ARCHIVED_FILM.PATIENT_FOLDER_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_EXAMINATION_NUMBERColumn.ColumnName];
                    // The archived exam date is stored under the PPS start time column, so
                    // archived films show and sort alongside performed exams.
                    newRow[PatientFolderDS.PPS.START_DATETIMEColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.EXAM_DATEColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.RP_CODE_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.CINE_NUMBERColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.PATIENT_CLASS_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName];
                    newRow[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName] = row[PatientFolderDS.ARCHIVED_FILM.ORDER_ORGANIZATION_KEYColumn.ColumnName];

                    // Rows with no PPS_KEY, such as these archived rows, are skipped later by the
                    // procedure description step.
                    folder_pps_join.Rows.Add(newRow);
                }
            }

            // These two columns are added after the archived rows, so they start empty in every
            // row. TAG is hidden in the grid further down.
            folder_pps_join.Columns.Add(FILM_TYPE);
            folder_pps_join.Columns.Add("TAG");
            DataTable allJoined = null;
            if (folder_loan_join != null)
            {
                DataColumn loanPPSKeyColumn = folder_loan_join.Columns[PatientFolderDS.LOAN.PPS_KEYColumn.ColumnName];
                // The grid table is joined to the open-loan table on two columns, the folder key
                // and the PPS key, and the result replaces folder_pps_join.
                allJoined = JoinTables.Join(folder_pps_join, folder_loan_join,
                        new DataColumn[2] { folder_folderPKColumn, loanPPSKeyColumn },
                        new DataColumn[2] { loanfolderPKColumn, loanPPSKeyColumn }, "allJoined");

                folder_pps_join = allJoined.Copy();
            }

            // Columns whose names end in _Second or _Third are dropped. The loop walks backwards
            // so each removal leaves the remaining indices valid.
            for (int i = folder_pps_join.Columns.Count - 1; i >= 0; i--)
            {
                if (folder_pps_join.Columns[i].ColumnName.EndsWith("_Second") ||
                    folder_pps_join.Columns[i].ColumnName.EndsWith("_Third"))
                    folder_pps_join.Columns.RemoveAt(i);
            }

            // Columns.Remove throws when the column is absent, so the joined table must contain
            // the loan RETURN_DATE column at this point.
            folder_pps_join.Columns.Remove(PatientFolderDS.LOAN.RETURN_DATEColumn.ColumnName);

            GridDriverDS = folder_pps_join.Copy();

            // After AcceptChanges every row starts as Unchanged, so later row states reflect only
            // edits made through the grid.
            GridDriverDS.AcceptChanges();

            #region populate Procedure Codes

            Stopwatch elapsedTime = new Stopwatch();
            elapsedTime.Start();
            String cachedText = string.Empty;
            // The procedure code descriptions are fetched once and kept in _pcCodes, keyed by
            // PROCEDURE_CODE_KEY. Later loads reuse them, and cachedText marks the first fill in
            // the debug timing line.
            if (_pcCodes.Count == 0)
            {
                //Get the Procedure Code Descriptions once - so we don't through a Service call
                //for each PPS returned for Film Management
                ProcedureCodes newProceduresCodes = new ProcedureCodes();
                RISDataStore.getInstance().loadLookupTable(newProceduresCodes);
                foreach (DataRow oldrow in newProceduresCodes.PROCEDURE_CODE.Rows)
                {
                    _pcCodes.Add(Convert.ToInt32(oldrow["PROCEDURE_CODE_KEY"]),
                                   oldrow["description"].ToString());
                }
                cachedText = string.Format(" (first time cached)");
            }
            // When the preference is on, each row's description gets its procedure names added in
            // brackets. For example, a description of CHEST with two pps_item rows whose codes map
            // to PA and LAT becomes "CHEST [PA,LAT]".
            if (UserPreferenceContainer.getInstance().FilmManagementShowProcedures == true)
            {
                if (GridDriverDS.Rows.Count > 0)
                {
                    foreach (DataRow newrow in GridDriverDS.Rows)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(newrow[PatientFolderDS.PPS.DESCRIPTIONColumn.ColumnName].ToString() + " [");
                        // Rows without a PPS key, such as folders with no exam and archived films,
                        // keep their description unchanged.
                        if (!String.IsNullOrEmpty(newrow["PPS_KEY"].ToString()))
                        {
                            string select = $"PPS_KEY={newrow["PPS_KEY"].ToString()}";
                            // The pps_item rows are looked up in mPatientFolderDS with a DataTable
                            // filter expression on PPS_KEY.
                            DataRow[] foundRows = mPatientFolderDS.Tables["pps_item"].Select(select);

                            if (foundRows.Length > 0)
                            {
                                foreach (DataRow lastrow in foundRows)
                                {
                                    sb.Append(_pcCodes[Convert.ToInt32(lastrow["procedure_code_key"])] + ",");
                                }
                                newrow.BeginEdit();
                                // The last character of the builder is the trailing comma after
                                // the final name. It is cut off and the closing bracket is added.
                                newrow[PatientFolderDS.PPS.DESCRIPTIONColumn.ColumnName] = sb.ToString().Substring(0, sb.Length - 1) + "]";
                                newrow.EndEdit();
                                // AcceptChanges on each row keeps the rewritten description from
                                // counting as a user edit.
                                newrow.AcceptChanges();
                            }
                        }
                    }
                }
            }
            elapsedTime.Stop();
            VSDebug.WriteLine(String.Format("Film Management took {0} milliseconds populating Procedure Codes{1}", elapsedTime.ElapsedMilliseconds.ToString(), cachedText));
            #endregion

            // ultragrid start
            ultraGrid1.DataSource = null;
            // DataSource is set to null first and then to the new table, so the grid rebinds even
            // if it is handed the same kind of table again.
            ultraGrid1.DataSource = GridDriverDS;
            ultraGrid1.DisplayLayout.Override.RowSizing = RowSizing.Free;
            ultraGrid1.DisplayLayout.Override.RowSizingArea = RowSizingArea.EntireRow;
            ultraGrid1.DisplayLayout.Override.MinRowHeight = 1;
            ultraGrid1.DisplayLayout.Override.GroupByColumnsHidden = DefaultableBoolean.True;
            ultraGrid1.DisplayLayout.GroupByBox.Hidden = true;
            // Rows are grouped by folder number in ascending order. The grouped column is hidden,
            // and the group-by box is hidden so the user cannot change the grouping.
            ultraGrid1.DisplayLayout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            ultraGrid1.DisplayLayout.Bands[0].SortedColumns.Add(PatientFolderDS.PATIENT_FOLDER.FOLDER_NUMBERColumn.ColumnName, false, true);
            // If a cell is given an invalid value, the grid puts back the old value and keeps
            // focus in the cell.
            ultraGrid1.DisplayLayout.Override.InvalidValueBehavior = InvalidValueBehavior.RevertValueAndRetainFocus;

            // Keys, audit fields and other internal columns are hidden. They stay in GridDriverDS
            // for lookups and saves.
            ultraGrid1.DisplayLayout.Bands[0].Columns["TAG"].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.PATIENT_FOLDER_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.PATIENT_PERSON_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.FOLDER_LABEL_PRINTEDColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.FOLDER_MOVE_DATETIMEColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.HOME_LOCATION_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.CURRENT_LOCATION_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.FUTURE_LOANColumn.ColumnName].Hidden = true;

            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PERFORMED_PROCEDURE_STEP_IDColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PATIENT_PERSON_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PPS_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PPS_INSTANCE_UIDColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.STUDY_INSTANCE_UIDColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.DISCONTINUED_REASONColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.TECHNURSE_NOTESColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.END_DATETIMEColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.REPORT_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.DICTATION_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.PRIORITY_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.STATUS_REASON_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.CREATED_BY_PERSON_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.CREATED_DATEColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.WORKLIST_FLAGSETColumn.ColumnName].Hidden = true;
            // The procedure description column shows only when the user preference is on, the same
            // switch that decides whether procedure names were added above.
            ultraGrid1.DisplayLayout.Bands[0].Columns["Description"].Hidden = !(UserPreferenceContainer.getInstance().FilmManagementShowProcedures);

            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.ARCHIVED_FILM_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.PATIENT_FOLDER_KEYColumn.ColumnName + "_NEW"].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.EXAM_DATEColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.ARCHIVED_FILM.MODALITY_KEYColumn.ColumnName + "_NEW"].Hidden = true;

            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.LINKED_IDColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.BIRADS_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.CREATED_BY_MPPSColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.FOLLOWUP_OVERRIDEColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.DEMONSTRATION_NOTESColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PPS.CONSIDERED_FOR_REVIEWColumn.ColumnName].Hidden = true;

            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.FOLDER_TYPE_KEYColumn.ColumnName].Hidden = true;
            ultraGrid1.DisplayLayout.Bands[0].Columns[PatientFolderDS.PATIENT_FOLDER.FOLDER_CREATE_DATEColumn.ColumnName].Hidden = true;
            // Every loan column that made it into the band is hidden. Loan data still drives the
            // grid rows but is not shown.
            foreach (DataColumn dc in loan.Columns)
            {
                if (ultraGrid1.DisplayLayout.Bands[0].Columns.Exists(dc.ColumnName))
                {
                    ultraGrid1.DisplayLayout.Bands[0].Columns[dc.ColumnName].Hidden = true;
                }
            }

            TrimGridRows();
            LoadUpperContextArea();

            //Select the group among: OnLoad or OnFolderMoveDelete
            if (KeepExpandedGroupsList == DefaultableBoolean.True)
            {
                ReExpandUltraGridGroupRows("ReExpandFromList");
            }
            else if (KeepExpandedGroupsList == DefaultableBoolean.False)
            {
                ExpandedRows.Clear();
                ReExpandUltraGridGroupRows("OnLoad");
            }
            else if (KeepExpandedGroupsList == DefaultableBoolean.Default) //Do Nothing
            {
            }

            // update context
            if (((ContextAwareForm)ParentForm).CurrentContext.DSC == null)
            {
                ((ContextAwareForm)ParentForm).CurrentContext.DSC = new DataSetContainer();
            }

            // Despite its name, firstname holds the full display name: LAST_NAME alone when no
            // first name is stored, otherwise LAST_NAME, a comma and a space, then FIRST_NAME.
            string firstname = "";
            if (PatientFolderDS.PERSON[0].IsFIRST_NAMENull()) // First not present - only last name
                firstname = PatientFolderDS.PERSON[0].LAST_NAME;
            else
                firstname = PatientFolderDS.PERSON[0].LAST_NAME + ", " + PatientFolderDS.PERSON[0].FIRST_NAME;
            ((ContextAwareForm)ParentForm).CurrentContext.PatientFullName = firstname;

            ((ContextAwareForm)ParentForm).CurrentContext.PatientID = this.PatientID;
            ((ContextAwareForm)ParentForm).CurrentContext.PatientPK = PersonKey;
            ((ContextAwareFilmManagement)ParentForm).ContextAwareFilmManagement_OnContextChanged(((ContextAwareForm)ParentForm).CurrentContext);

            // This is for the highligting of top of arrow in toolbar of PatientFolder - 
            //       This needs an event to be highlighted - hence call Selectchanged event of ultragrid.
            ultraGrid1_AfterSelectChange(ultraGrid1, null);

            // Each load adds one more subscription. Because the handler only sets Cancel, extra
            // subscriptions have the same effect as one.
            ultraGrid1.Error += new ErrorEventHandler(ultraGrid1_Error);

            //Collpase the Unassigned films row
            if ((this.ultraGrid1.Rows.Count > 0) && (this.ultraGrid1.Rows[0].Cells != null) &&
                (this.ultraGrid1.Rows[0].IsGroupByRow) &&
                (this.ultraGrid1.Rows[0].Cells.Exists("FOLDER_NUMBER")) &&
                (this.ultraGrid1.Rows[0].Cells["FOLDER_NUMBER"].Value.ToString() == "0"))
            {
                // The collapse handler is detached around the programmatic collapse, so collapsing
                // this group does not run that handler. It is attached again straight after.
                this.ultraGrid1.AfterRowCollapsed -= new RowEventHandler(this.ultraGrid1_AfterRowCollapsed);
                this.ultraGrid1.Rows[0].CollapseAll();
                this.ultraGrid1.AfterRowCollapsed += new RowEventHandler(this.ultraGrid1_AfterRowCollapsed);
            }

            // Columns are resized only after the collapse, so the widths fit the rows that are
            // actually visible.
            ultraGrid1.DisplayLayout.PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows, true);

            // The selection is cleared, so the load ends with no rows selected.
            ultraGrid1.Selected.Rows.Clear();

            // Logs the end of the load with the current time.
            Logger.Log(102563m, DateTime.Now);



        }
        private void ultraGrid1_Error(object sender, ErrorEventArgs e)
        {
            // Cancelling the error suppresses the grid's own error message. Invalid values are
            // still reverted by the InvalidValueBehavior setting made during loading.
            e.Cancel = true;
        }

        private void tsmiNewArchive_Click(object sender, EventArgs e)
        {
            // The menu item passes its own sender and args to the button handler, so that handler
            // must not depend on the sender being the button.
            ubtnNewArchive_Click(sender, e);
        }
    }
}
