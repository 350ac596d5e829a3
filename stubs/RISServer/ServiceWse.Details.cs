// In-process stand-in for the RIS application server: the web methods that load a context (one
// study, order, patient, visit, report ...) into a DataSetContainer or a typed DataSet. A key of
// zero or below gives the empty DataSets (the schema) that a form fills for new data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        private static readonly string[] OrderMembers = { "patientDetail", "visitDetail", "orderDetail", "spsDetail", "protocolDetail" };

        private DataSetContainer Study(string method, string rootTable, string keyColumn, decimal key, params string[] members)
        {
            if (members.Length == 0)
                members = StudyMembers;
            return Call(method, new object[] { key }, () => key <= 0 ? NewContainer(members) : LoadContainer(rootTable, keyColumn, key, members));
        }

        private DataSetContainer Studies(string method, string rootTable, string keyColumn, decimal[] keys)
        {
            return Call(method, new object[] { keys }, () =>
            {
                if (keys == null || keys.Length == 0)
                    return NewContainer(StudyMembers);
                DataSetContainer dsc = LoadContainer(rootTable, keyColumn, keys[0], StudyMembers);
                foreach (decimal key in keys.Skip(1))
                {
                    DataSetContainer more = LoadContainer(rootTable, keyColumn, key, StudyMembers);
                    foreach (var p in DataSetContainer.DataSetProperties)
                    {
                        DataSet mine = (DataSet)p.GetValue(dsc, null), theirs = (DataSet)p.GetValue(more, null);
                        if (mine != null && theirs != null)
                        {
                            mine.EnforceConstraints = false;
                            mine.Merge(theirs);
                            mine.AcceptChanges();
                        }
                    }
                }
                return dsc;
            });
        }

        #region study and order contexts

        public DataSetContainer getSPSDetails(decimal aSPSID) { return Study("getSPSDetails", "SPS", "SPS_ID", aSPSID); }
        public DataSetContainer getMultipleSPSDetails(decimal[] aSPSIDs) { return Studies("getMultipleSPSDetails", "SPS", "SPS_ID", aSPSIDs); }
        public DataSetContainer getAppointmentDetails(decimal aSPSID) { return Study("getAppointmentDetails", "SPS", "SPS_ID", aSPSID); }
        public DataSetContainer getPPSDetailsAsDSC(decimal aPPSKey) { return Study("getPPSDetailsAsDSC", "PPS", "PPS_KEY", aPPSKey); }
        public DataSetContainer getDictationAndReportExtended(decimal aPPSKey) { return Study("getDictationAndReportExtended", "PPS", "PPS_KEY", aPPSKey); }
        public DataSetContainer getDictationAndReportAsPDF(decimal aPPSKey) { return WithReportPDF(Study("getDictationAndReportAsPDF", "PPS", "PPS_KEY", aPPSKey)); }
        public DataSetContainer getReportAsPDF(decimal aPPSKey) { return WithReportPDF(Study("getReportAsPDF", "PPS", "PPS_KEY", aPPSKey)); }
        public DataSetContainer getDetailsWithPDF(decimal aSiteWorklistKey) { return WithReportPDF(Study("getDetailsWithPDF", "SITE_WORKLIST", "SITE_WORKLIST_KEY", aSiteWorklistKey)); }
        public DataSetContainer getReport(decimal aPPSKey) { return Study("getReport", "PPS", "PPS_KEY", aPPSKey); }
        public DataSetContainer getReportExtendedWithoutPriors(decimal aPPSKey) { return Study("getReportExtendedWithoutPriors", "PPS", "PPS_KEY", aPPSKey); }
        public DataSetContainer getPeerReviewDetails(decimal aPPSKey) { return WithReportPDF(Study("getPeerReviewDetails", "PPS", "PPS_KEY", aPPSKey)); }
        public DataSetContainer getStudyDetailsForAudit(decimal aPPSKey) { return Study("getStudyDetailsForAudit", "PPS", "PPS_KEY", aPPSKey); }
        public DataSetContainer getFindingsForManualResolution(decimal aPPSKey) { return WithFindings(Study("getFindingsForManualResolution", "PPS", "PPS_KEY", aPPSKey), "PPS_KEY", aPPSKey); }
        public DataSetContainer getPathologyDetails(decimal aPatientPK) { return WithFindings(Study("getPathologyDetails", "PATIENT", "PATIENT_PERSON_KEY", aPatientPK), "PATIENT_PERSON_KEY", aPatientPK); }
        public DataSetContainer getRequestedProcedureDetails(decimal aRequestedProcedureID) { return Study("getRequestedProcedureDetails", "REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID", aRequestedProcedureID); }
        public DataSetContainer getDSCWithoutLOBs(decimal aSiteWorklistKey) { return Study("getDSCWithoutLOBs", "SITE_WORKLIST", "SITE_WORKLIST_KEY", aSiteWorklistKey); }
        public DataSetContainer getOrderDetail(decimal aOrderKey) { return WithOrderedItems(Study("getOrderDetail", "ORDERS", "ORDER_KEY", aOrderKey, OrderMembers)); }
        public DataSetContainer getImportStudyOrderDetail(decimal aOrderKey) { return Study("getImportStudyOrderDetail", "ORDERS", "ORDER_KEY", aOrderKey, OrderMembers); }
        public DataSetContainer getVisitDetail(decimal aVisitKey) { return Study("getVisitDetail", "VISIT", "VISIT_KEY", aVisitKey, "patientDetail", "visitDetail"); }
        public DataSetContainer getPatientDetails(decimal aPatientPK) { return Study("getPatientDetails", "PATIENT", "PATIENT_PERSON_KEY", aPatientPK, "patientDetail"); }

        /// <summary>The letters of a study: its context with the messages (letters) kept for the PPS and a new one.</summary>
        public DataSetContainer getNewLetterStreamByPPSKey(decimal aPPSKey)
        {
            return Call("getNewLetterStreamByPPSKey", new object[] { aPPSKey }, () =>
            {
                DataSetContainer dsc = aPPSKey <= 0 ? NewContainer(StudyMembers) : LoadContainer("PPS", "PPS_KEY", aPPSKey, StudyMembers);
                MessagingDetail md = new MessagingDetail();
                if (md.Tables.Contains("MESSAGE"))
                    Db.FillDetail(md, "MESSAGE", "PPS_KEY", aPPSKey);
                // The new letter of the stream, saved by saveNewLetterStream.
                MessagingDetail.MESSAGERow letter = md.MESSAGE.NewMESSAGERow();
                letter.PPS_KEY = aPPSKey;
                letter.CREATED_DATE = DateTime.Now;
                letter.VERSION = 1;
                md.MESSAGE.AddMESSAGERow(letter);
                dsc.messageDetail = md;
                return dsc;
            });
        }

        public DataSetContainer getPatientDetailByPatientID(string aPatientID, decimal aIssuerOfPatientIDKey)
        {
            return Call("getPatientDetailByPatientID", new object[] { aPatientID, aIssuerOfPatientIDKey }, () =>
            {
                DataRow patient = PatientById(aPatientID, aIssuerOfPatientIDKey);
                return patient == null ? NewContainer("patientDetail") : LoadContainer("PATIENT", "PATIENT_PERSON_KEY", patient["PATIENT_PERSON_KEY"], "patientDetail");
            });
        }

        public DataSetContainer getPatientDetailByPrimaryPatientID(string aPatientID)
        {
            return getPatientDetailByPatientID(aPatientID, -1m);
        }

        public DataSetContainer getPatientFolderByPACSSPSID(string aPACSSPSID)
        {
            object patient = Call("getPatientFolderByPACSSPSID", new object[] { aPACSSPSID }, () =>
            {
                DataRow sps = Db.Find("SPS", "PACS_SPS_ID", aPACSSPSID).FirstOrDefault();
                return sps == null ? null : ServerDatabase.Value(Db.FindByKey("REQUESTED_PROCEDURE", sps["REQUESTED_PROCEDURE_ID"]), "PATIENT_PERSON_KEY");
            });
            return getPatientFolderByPatientKey(patient == null ? -1m : Convert.ToDecimal(patient));
        }

        public DataSetContainer getSiteMammoScreeningGroupSchema()
        {
            return Call("getSiteMammoScreeningGroupSchema", new object[0], () =>
            {
                // The site's group template: one unsaved group row that carries the search criteria.
                DataSetContainer dsc = NewContainer("mammoGroup");
                MammoScreeningGroup.MAMMO_GROUPRow row = dsc.mammoGroup.MAMMO_GROUP.NewMAMMO_GROUPRow();
                row.CREATED_DATE = DateTime.Now;
                dsc.mammoGroup.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
                return dsc;
            });
        }

        #endregion

        #region typed DataSets by key

        public PPSDetail getPPSDetails(decimal aPPSKey) { return Call("getPPSDetails", new object[] { aPPSKey }, () => LoadDetail<PPSDetail>("PPS", "PPS_KEY", aPPSKey)); }
        public PersonDetail getPersonDetails(decimal aPersonKey) { return Call("getPersonDetails", new object[] { aPersonKey }, () => LoadDetail<PersonDetail>("PERSON", "PERSON_KEY", aPersonKey)); }
        public PatientFolderDetail getFoldersByKeys(decimal[] aFolderKeys) { return Call("getFoldersByKeys", new object[] { aFolderKeys }, () => LoadDetail<PatientFolderDetail>("PATIENT_FOLDER", "PATIENT_FOLDER_KEY", aFolderKeys.Cast<object>().ToArray())); }
        public ScanDocumentList getScanDocumentListByPersonKey(decimal aPersonKey) { return Call("getScanDocumentListByPersonKey", new object[] { aPersonKey }, () => LoadDetail<ScanDocumentList>("SCAN_DOCUMENT", "PERSON_KEY", aPersonKey)); }
        public ScanDocumentDetail getScanDocumentDetail(decimal aScanDocumentKey) { return Call("getScanDocumentDetail", new object[] { aScanDocumentKey }, () => LoadDetail<ScanDocumentDetail>("SCAN_DOCUMENT", "SCAN_DOCUMENT_KEY", aScanDocumentKey)); }
        public MessagingDetail getPriorsByMessageKey(decimal aMessageKey) { return Call("getPriorsByMessageKey", new object[] { aMessageKey }, () => LoadDetail<MessagingDetail>("MESSAGE", "MESSAGE_KEY", aMessageKey)); }
        /// <summary>The patient's studies; each row's STATUS is the name of its status and MODALITY_TYPE its modality's type, as the history grids show them.</summary>
        public PatientHistory getPatientHistory(decimal aPatientPK)
        {
            return Call("getPatientHistory", new object[] { aPatientPK }, () =>
            {
                PatientHistory ph = new PatientHistory();
                foreach (DataTable t in ph.Tables)
                    Db.FillWhere(ph, t.TableName, "PATIENT_PERSON_KEY", aPatientPK);
                foreach (DataRow r in ph.SITE_WORKLIST.Rows)
                {
                    r["STATUS"] = ServerDatabase.Value(Db.Find("STATUS", "STATUS_KEY", r["STATUS_KEY"]).FirstOrDefault(), "NAME") ?? DBNull.Value;
                    object modality = ServerDatabase.Value(Db.Find("SITE_WORKLIST", "SITE_WORKLIST_KEY", r["SITE_WORKLIST_KEY"]).FirstOrDefault(), "MODALITY_KEY");
                    r["MODALITY_TYPE"] = ServerDatabase.Value(Db.Find("MODALITY", "MODALITY_KEY", modality).FirstOrDefault(), "MODALITY_TYPE_CODE") ?? DBNull.Value;
                }
                ph.AcceptChanges();
                return ph;
            });
        }
        public OrderDetail getOrderDetailsByReportKey(decimal aReportKey)
        {
            return Call("getOrderDetailsByReportKey", new object[] { aReportKey }, () =>
            {
                var keys = KeysAround("REPORT", "REPORT_KEY", aReportKey);
                return keys.ContainsKey("ORDER_KEY") ? LoadDetail<OrderDetail>("ORDERS", "ORDER_KEY", keys["ORDER_KEY"].Cast<object>().ToArray()) : new OrderDetail();
            });
        }

        /// <summary>A report as it was at a version (REPORT_VERSION rows keep the older texts); -1 gives the schema.</summary>
        public ReportDetail getReportByVersion(decimal aReportKey, decimal aVersion)
        {
            return Call("getReportByVersion", new object[] { aReportKey, aVersion }, () =>
            {
                ReportDetail rd = LoadDetail<ReportDetail>("REPORT", "REPORT_KEY", aReportKey);
                DataRow old = Db.Find("REPORT_VERSION", "REPORT_KEY", aReportKey).FirstOrDefault(r => ServerDatabase.SameValue(ServerDatabase.Value(r, "VERSION"), aVersion));
                if (old != null && rd.Tables.Contains("REPORT") && rd.Tables["REPORT"].Rows.Count > 0)
                {
                    DataRow target = rd.Tables["REPORT"].Rows[0];
                    foreach (DataColumn c in old.Table.Columns)
                        if (target.Table.Columns.Contains(c.ColumnName) && !target.Table.PrimaryKey.Any(k => k.ColumnName == c.ColumnName))
                            target[c.ColumnName] = ServerDatabase.ConvertTo(old[c], target.Table.Columns[c.ColumnName].DataType);
                    rd.AcceptChanges();
                }
                return rd;
            });
        }

        public PPSDetail getQADetailByPPSKeysAndType(decimal[] aPPSKeys, string aType)
        {
            return Call("getQADetailByPPSKeysAndType", new object[] { aPPSKeys, aType }, () => LoadDetail<PPSDetail>("PPS", "PPS_KEY", aPPSKeys.Cast<object>().ToArray()));
        }

        public AuditHistory getAuditHistoryByPatientKey(decimal aKey) { return AuditHistoryBy("PATIENT_PERSON_KEY", aKey); }
        public AuditHistory getAuditHistoryByOrderKey(decimal aKey) { return AuditHistoryBy("ORDER_KEY", aKey); }
        public AuditHistory getAuditHistoryByPPSKey(decimal aKey) { return AuditHistoryBy("PPS_KEY", aKey); }
        public AuditHistory getAuditHistoryBySPSID(decimal aKey) { return AuditHistoryBy("SPS_ID", aKey); }

        private AuditHistory AuditHistoryBy(string column, decimal key)
        {
            return Call("getAuditHistoryBy" + column, new object[] { key }, () =>
            {
                AuditHistory ah = new AuditHistory();
                foreach (DataTable t in ah.Tables)
                    Db.FillWhere(ah, t.TableName, column, key);
                return ah;
            });
        }

        public OrderDetail.PATIENT_LOG_COMMENTDataTable getPatientLogByPatientPersonKey(decimal aPatientPK)
        {
            return Call("getPatientLogByPatientPersonKey", new object[] { aPatientPK }, () =>
            {
                OrderDetail od = new OrderDetail();
                Db.FillWhere(od, "PATIENT_LOG_COMMENT", "PATIENT_PERSON_KEY", aPatientPK);
                return od.PATIENT_LOG_COMMENT;
            });
        }

        public AutoTextDetails[] getAutoTextByAutoTextKeys(decimal[] aAutoTextKeys)
        {
            return Call("getAutoTextByAutoTextKeys", new object[] { aAutoTextKeys }, () => aAutoTextKeys.Select(k =>
            {
                DataRow r = Db.FindByKey("AUTO_TEXT", k);
                object doc = ServerDatabase.Value(r, "DOC") ?? ServerDatabase.Value(r, "CONTENTS");
                return new AutoTextDetails
                {
                    AutoTextKey = k,
                    Doc = doc as byte[] ?? (doc == null ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(doc.ToString())),
                    Map = Convert.ToString(ServerDatabase.Value(r, "MAP")),
                };
            }).ToArray());
        }

        #endregion

        #region lists of rows

        /// <summary>
        /// The patient's visits that hold orders (table 0, one row a visit, DESCRIPTION its number
        /// and date) and their orders (table ORDERS, ORDER_DESC the accession number and request
        /// time), related by VISIT_KEY: the two bands of the visit pickers.
        /// </summary>
        public DataSet getPatientVisitOrderList(decimal aPatientPK)
        {
            return Call("getPatientVisitOrderList", new object[] { aPatientPK }, () =>
            {
                DataSet ds = new DataSet("PatientVisitOrderList");
                DataTable visits = ds.Tables.Add("VISIT"), orders = ds.Tables.Add("ORDERS");
                foreach (DataTable t in new[] { visits, orders })
                {
                    t.Columns.Add("VISIT_KEY", typeof(decimal));
                    t.Columns.Add("ORDER_KEY", typeof(decimal));
                    t.Columns.Add("PATIENT_PERSON_KEY", typeof(decimal));
                    t.Columns.Add("STATUS_KEY", typeof(decimal));
                    t.Columns.Add("REQUEST_DATETIME", typeof(DateTime));
                    t.Columns.Add("CREATED_ON_DATE", typeof(DateTime));
                    t.Columns.Add("DESCRIPTION", typeof(string));
                    t.Columns.Add("ORDER_DESC", typeof(string));
                }
                foreach (DataRow v in Db.Find("VISIT", "PATIENT_PERSON_KEY", aPatientPK))
                {
                    DataRow[] vo = Db.Find("ORDERS", "VISIT_KEY", v["VISIT_KEY"]);
                    if (vo.Length == 0)
                        continue;
                    object created = ServerDatabase.Value(v, "CREATED_ON_DATE");
                    visits.Rows.Add(v["VISIT_KEY"], vo[0]["ORDER_KEY"], aPatientPK, vo[0]["STATUS_KEY"], vo[0]["REQUEST_DATETIME"], created ?? DBNull.Value,
                        ServerDatabase.Value(v, "VISIT_NUMBER") + (created == null ? "" : " " + Convert.ToDateTime(created).ToShortDateString()), DBNull.Value);
                    foreach (DataRow o in vo)
                        orders.Rows.Add(v["VISIT_KEY"], o["ORDER_KEY"], aPatientPK, o["STATUS_KEY"], o["REQUEST_DATETIME"], created ?? DBNull.Value, DBNull.Value,
                            ServerDatabase.Value(o, "ACCESSION_NUMBER") + " " + ServerDatabase.Value(o, "REQUEST_DATETIME"));
                }
                ds.Relations.Add("VISIT_ORDERS", visits.Columns["VISIT_KEY"], orders.Columns["VISIT_KEY"], false);
                ds.AcceptChanges();
                return ds;
            });
        }

        public DataSet getVisitListByPatientKey(decimal aPatientPK)
        {
            return Call("getVisitListByPatientKey", new object[] { aPatientPK }, () =>
            {
                DataSet ds = RowsAsDataSet("VisitList", "VISIT", Db.Find("VISIT", "PATIENT_PERSON_KEY", aPatientPK));
                ds.Tables[0].TableName = "SITE_VISITLIST";
                // The screens add a keyless "New" visit row to the list.
                foreach (DataColumn c in ds.Tables[0].Columns)
                    c.AllowDBNull = true;
                return ds;
            });
        }

        /// <summary>The (empty) patient tables as the site keeps them, for a new patient form.</summary>
        public DataSet getSitePatientSchema()
        {
            return Call("getSitePatientSchema", new object[0], () => (DataSet)new PatientDetail());
        }

        public SiteTableDetails getTableDetailsObj(string aTableName) { return TableDetails("getTableDetailsObj", aTableName); }
        public SiteTableDetails getSiteTableDetailsObj(string aTableName) { return TableDetails("getSiteTableDetailsObj", aTableName); }

        private SiteTableDetails TableDetails(string method, string table)
        {
            return Call(method, new object[] { table }, () =>
            {
                SiteTableDetails st = new SiteTableDetails();
                foreach (DataTable t in st.Tables)
                    Db.FillWhere(st, t.TableName, "TABLE_NAME", table);
                return st;
            });
        }

        #endregion
    }
}
