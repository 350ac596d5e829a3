// In-process stand-in for the RIS application server: the web methods of film and folder management
// (a patient's folders with their exams, archived films and loans; moving, lending and returning them).
// Loan statuses are the configuration values FilmLoanOnLoan and FilmLoanReturned.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.Services.Protocols;
using System.Xml;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        #region folders (film management)

        /// <summary>
        /// The patient's folders: PERSON and PATIENT, every PATIENT_FOLDER, the patient's exams (PPS,
        /// each in its folder; exams in none go to the digital folder, number 0, made when missing),
        /// the archived films and loans of the folders and the procedure items of the exams.
        /// </summary>
        public DataSetContainer getPatientFolderByPatientKey(decimal aPatientPK)
        {
            return Call("getPatientFolderByPatientKey", new object[] { aPatientPK }, () =>
            {
                DataSetContainer dsc = aPatientPK <= 0 ? NewContainer("patientDetail") : LoadContainer("PATIENT", "PATIENT_PERSON_KEY", aPatientPK, "patientDetail");
                dsc.patientFolderDetail = PatientFolders(aPatientPK);
                return dsc;
            });
        }

        private static PatientFolderDetail PatientFolders(decimal aPatientPK)
        {
            PatientFolderDetail pf = new PatientFolderDetail();
            pf.EnforceConstraints = false;
            if (aPatientPK <= 0)
                return pf;
            foreach (DataRow r in Db.Find("PERSON", "PERSON_KEY", aPatientPK))
                ServerDatabase.CopyRow(r, pf.PERSON);
            foreach (DataRow r in Db.Find("PATIENT", "PATIENT_PERSON_KEY", aPatientPK))
                ServerDatabase.CopyRow(r, pf.PATIENT);

            DataRow[] exams = PatientExams(aPatientPK);
            DataRow[] folders = Db.Find("PATIENT_FOLDER", "PATIENT_PERSON_KEY", aPatientPK);
            if (exams.Length > 0 && !folders.Any(f => ServerDatabase.SameValue(ServerDatabase.Value(f, "FOLDER_NUMBER"), 0m)))
            {
                Db.Insert("PATIENT_FOLDER", new Dictionary<string, object>
                {
                    { "PATIENT_FOLDER_KEY", Db.NextKey("PATIENT_FOLDER", "PATIENT_FOLDER_KEY") }, { "PATIENT_PERSON_KEY", aPatientPK },
                    { "FOLDER_NUMBER", 0m }, { "FOLDER_CREATE_DATE", DateTime.Now }, { "FUTURE_LOAN", "N" }
                });
                folders = Db.Find("PATIENT_FOLDER", "PATIENT_PERSON_KEY", aPatientPK);
            }
            DataRow digital = folders.FirstOrDefault(f => ServerDatabase.SameValue(ServerDatabase.Value(f, "FOLDER_NUMBER"), 0m));
            foreach (DataRow r in folders)
            {
                DataRow row = ServerDatabase.CopyRow(r, pf.PATIENT_FOLDER);
                if (row["FUTURE_LOAN"] == DBNull.Value)
                    row["FUTURE_LOAN"] = "N";
            }
            object[] folderKeys = folders.Select(f => f["PATIENT_FOLDER_KEY"]).ToArray();
            if (exams.Length > 0 && !exams[0].Table.Columns.Contains("PATIENT_FOLDER_KEY"))
                exams[0].Table.Columns.Add("PATIENT_FOLDER_KEY", typeof(decimal));
            foreach (DataRow r in exams)
            {
                if (ServerDatabase.Value(r, "PATIENT_FOLDER_KEY") == null && digital != null)
                    r["PATIENT_FOLDER_KEY"] = digital["PATIENT_FOLDER_KEY"];
                DataRow row = ServerDatabase.CopyRow(r, pf.PPS);
                row["PATIENT_PERSON_KEY"] = aPatientPK;
                if (row["PERFORMED_PROCEDURE_STEP_ID"] == DBNull.Value)
                    row["PERFORMED_PROCEDURE_STEP_ID"] = Convert.ToDecimal(r["PPS_KEY"]).ToString(CultureInfo.InvariantCulture);
                if (row["PACS_SPS_ID"] == DBNull.Value)
                {
                    DataRow sps = Db.Find("SPS_X_PPS", "PPS_KEY", r["PPS_KEY"]).Select(x => Db.Find("SPS", "SPS_ID", x["SPS_ID"]).FirstOrDefault()).FirstOrDefault(s => s != null);
                    if (ServerDatabase.Value(sps, "PACS_SPS_ID") != null)
                        row["PACS_SPS_ID"] = sps["PACS_SPS_ID"];
                }
                foreach (DataRow item in Db.Find("PPS_ITEM", "PPS_KEY", r["PPS_KEY"]))
                    ServerDatabase.CopyRow(item, pf.PPS_ITEM);
            }
            if (folderKeys.Length > 0)
            {
                foreach (DataRow r in Db.Find("ARCHIVED_FILM", "PATIENT_FOLDER_KEY", folderKeys))
                    ServerDatabase.CopyRow(r, pf.ARCHIVED_FILM);
                foreach (DataRow r in Db.Find("LOAN", "PATIENT_FOLDER_KEY", folderKeys))
                    ServerDatabase.CopyRow(r, pf.LOAN);
            }
            pf.AcceptChanges();
            return pf;
        }

        /// <summary>The patient's performed exams (PPS rows): by patient key or through their SPS.</summary>
        private static DataRow[] PatientExams(decimal aPatientPK)
        {
            var exams = new List<DataRow>(Db.Find("PPS", "PATIENT_PERSON_KEY", aPatientPK));
            object[] procedures = Db.Find("REQUESTED_PROCEDURE", "PATIENT_PERSON_KEY", aPatientPK).Select(r => r["REQUESTED_PROCEDURE_ID"]).ToArray();
            if (procedures.Length > 0)
            {
                object[] sps = Db.Find("SPS", "REQUESTED_PROCEDURE_ID", procedures).Select(r => r["SPS_ID"]).ToArray();
                object[] pps = sps.Length == 0 ? new object[0] : Db.Find("SPS_X_PPS", "SPS_ID", sps).Select(r => r["PPS_KEY"]).ToArray();
                foreach (DataRow r in pps.Length == 0 ? new DataRow[0] : Db.Find("PPS", "PPS_KEY", pps))
                    if (!exams.Contains(r))
                        exams.Add(r);
            }
            return exams.ToArray();
        }

        /// <summary>
        /// Stores the changes of a patient's folders, exams (their folder), archived films and loans.
        /// An archived exam number is unique over the system (ARCHIVED_FILM_UK1).
        /// </summary>
        public void updatePatientFolder(PatientFolderDetail aFolders)
        {
            Call("updatePatientFolder", new object[] { aFolders }, () =>
            {
                DataTable films = aFolders.Tables["ARCHIVED_FILM"];
                if (films != null)
                {
                    foreach (DataRow r in films.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Added || r.RowState == DataRowState.Modified))
                    {
                        object number = r["ARCHIVED_EXAMINATION_NUMBER"];
                        if (number == DBNull.Value)
                            continue;
                        if (Db.Find("ARCHIVED_FILM", "ARCHIVED_EXAMINATION_NUMBER", number).Any(s => !ServerDatabase.SameValue(s["ARCHIVED_FILM_KEY"], r["ARCHIVED_FILM_KEY"])))
                            throw Fault("ORA-00001: unique constraint (RIS.ARCHIVED_FILM_UK1) violated: archived exam number " + number + " is in use.");
                    }
                }
                Db.Save(aFolders);
            });
        }

        /// <summary>Puts the folders at the location (their current location), now.</summary>
        public void moveFolder(decimal aLocationKey, decimal[] aFolderKeys)
        {
            Call("moveFolder", new object[] { aLocationKey, aFolderKeys }, () =>
            {
                if (Db.Find("PATIENT_FOLDER_LOCATION", "PATIENT_FOLDER_LOCATION_KEY", aLocationKey).Length == 0)
                    throw Fault("InvalidFolderLocationException: there is no folder location " + aLocationKey + ".");
                foreach (decimal f in aFolderKeys)
                {
                    Db.Update("PATIENT_FOLDER", "PATIENT_FOLDER_KEY", f, "CURRENT_LOCATION_KEY", aLocationKey);
                    Db.Update("PATIENT_FOLDER", "PATIENT_FOLDER_KEY", f, "FOLDER_MOVE_DATETIME", DateTime.Now);
                }
            });
        }

        /// <summary>Lends whole folders: one open loan (no exam) for each, from the loan's first row.</summary>
        public void loanFolder(LoanDetail aLoan, decimal[] aFolderKeys)
        {
            Call("loanFolder", new object[] { aLoan, aFolderKeys }, () =>
            {
                foreach (decimal folder in aFolderKeys)
                {
                    if (Db.Find("PATIENT_FOLDER", "PATIENT_FOLDER_KEY", folder).Length == 0)
                        throw Fault("FolderNotFoundException: there is no patient folder " + folder + ".");
                    if (OpenLoans(folder, null).Length > 0)
                        throw Fault("FolderLoanedException: patient folder " + folder + " is already on loan.");
                    AddLoan(aLoan, folder, null);
                }
                aLoan.AcceptChanges();
            });
        }

        /// <summary>Lends single exams, named by their PPS id: one open loan for each, in the exam's folder.</summary>
        public void loanExam(LoanDetail aLoan, string[] aExamIDs)
        {
            Call("loanExam", new object[] { aLoan, aExamIDs }, () =>
            {
                foreach (string id in aExamIDs.Where(i => !string.IsNullOrEmpty(i)))
                {
                    DataRow exam = ExamById(id);
                    if (exam == null)
                        throw Fault("ExamNotFoundException: there is no exam " + id + ".");
                    object folder = ServerDatabase.Value(exam, "PATIENT_FOLDER_KEY");
                    if (OpenLoans(folder, exam["PPS_KEY"]).Length > 0)
                        throw Fault("ExamLoanedException: exam " + id + " is already on loan.");
                    AddLoan(aLoan, folder, exam["PPS_KEY"]);
                }
                aLoan.AcceptChanges();
            });
        }

        public void returnFolder(DateTime aReturnDate, decimal[] aFolderKeys)
        {
            Call("returnFolder", new object[] { aReturnDate, aFolderKeys }, () =>
            {
                foreach (decimal folder in aFolderKeys)
                    CloseLoans(OpenLoans(folder, null), aReturnDate, "FolderNotLoanedException: patient folder " + folder + " is not on loan.");
            });
        }

        public void returnExam(DateTime aReturnDate, string[] aExamIDs)
        {
            Call("returnExam", new object[] { aReturnDate, aExamIDs }, () =>
            {
                foreach (string id in aExamIDs.Where(i => !string.IsNullOrEmpty(i)))
                {
                    DataRow exam = ExamById(id);
                    DataRow[] loans = exam == null ? new DataRow[0] : OpenLoans(ServerDatabase.Value(exam, "PATIENT_FOLDER_KEY"), exam["PPS_KEY"]);
                    CloseLoans(loans, aReturnDate, "FolderNotLoanedException: exam " + id + " is not on loan.");
                }
            });
        }

        /// <summary>The exam (PPS row) with this PPS id (or PPS key).</summary>
        private static DataRow ExamById(string aExamID)
        {
            DataRow exam = Db.Find("PPS", "PERFORMED_PROCEDURE_STEP_ID", aExamID).FirstOrDefault();
            decimal key;
            if (exam == null && decimal.TryParse(aExamID, NumberStyles.Number, CultureInfo.InvariantCulture, out key))
                exam = Db.Find("PPS", "PPS_KEY", key).FirstOrDefault();
            return exam;
        }

        /// <summary>The unreturned loans of a folder: of the whole folder (aPPSKey null) or of one exam.</summary>
        private static DataRow[] OpenLoans(object aFolderKey, object aPPSKey)
        {
            decimal onLoan = ConfigDecimal("FilmLoanOnLoan", 1004m);
            return Db.Where("LOAN", r =>
                ServerDatabase.Value(r, "RETURN_DATE") == null
                && ServerDatabase.SameValue(ServerDatabase.Value(r, "LOAN_STATUS_KEY"), onLoan)
                && (aPPSKey == null ? ServerDatabase.Value(r, "PPS_KEY") == null && ServerDatabase.Value(r, "ARCHIVED_FILM_KEY") == null && ServerDatabase.SameValue(ServerDatabase.Value(r, "PATIENT_FOLDER_KEY"), aFolderKey)
                                    : ServerDatabase.SameValue(ServerDatabase.Value(r, "PPS_KEY"), aPPSKey)));
        }

        private void AddLoan(LoanDetail aLoan, object aFolderKey, object aPPSKey)
        {
            DataTable template = aLoan.Tables["LOAN"];
            DataRow first = template == null ? null : template.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
            var values = new Dictionary<string, object>();
            if (first != null)
                foreach (DataColumn c in template.Columns)
                    if (first[c] != DBNull.Value)
                        values[c.ColumnName] = first[c];
            values["LOAN_KEY"] = Db.NextKey("LOAN", "LOAN_KEY");
            values["PATIENT_FOLDER_KEY"] = aFolderKey ?? DBNull.Value;
            values["PPS_KEY"] = aPPSKey ?? DBNull.Value;
            values["ARCHIVED_FILM_KEY"] = DBNull.Value;
            values["RETURN_DATE"] = DBNull.Value;
            values["LOAN_STATUS_KEY"] = ConfigDecimal("FilmLoanOnLoan", 1004m);
            if (!values.ContainsKey("LOAN_DATE"))
                values["LOAN_DATE"] = DateTime.Now;
            if (!values.ContainsKey("LOAN_BY_PERSON_KEY"))
                values["LOAN_BY_PERSON_KEY"] = mSessionPersonKey;
            DataTable server = Db.Table("LOAN") ?? Db.EnsureTable(new PatientFolderDetail().LOAN);
            foreach (DataColumn c in template == null ? new DataColumn[0] : template.Columns.Cast<DataColumn>().ToArray())
                if (!server.Columns.Contains(c.ColumnName))
                    server.Columns.Add(c.ColumnName, c.DataType);
            Db.Insert("LOAN", values);
        }

        private static void CloseLoans(DataRow[] aLoans, DateTime aReturnDate, string aNotLoaned)
        {
            if (aLoans.Length == 0)
                throw Fault(aNotLoaned);
            decimal returned = ConfigDecimal("FilmLoanReturned", 1005m);
            foreach (DataRow r in aLoans)
            {
                r["RETURN_DATE"] = aReturnDate;
                r["LOAN_STATUS_KEY"] = returned;
            }
        }

        /// <summary>A setting of the CONFIGURATION table as a number.</summary>
        private static decimal ConfigDecimal(string aCode, decimal aDefault)
        {
            DataRow row = Db.Find("CONFIGURATION", "CODE", aCode).FirstOrDefault();
            decimal d;
            return row != null && ServerDatabase.TryDecimal(ServerDatabase.Value(row, "VALUE"), out d) ? d : aDefault;
        }

        /// <summary>A server fault as the web service reports it (its text names the exception).</summary>
        private static SoapException Fault(string aMessage)
        {
            return new SoapException(aMessage, SoapException.ServerFaultCode);
        }

        #endregion
    }
}
