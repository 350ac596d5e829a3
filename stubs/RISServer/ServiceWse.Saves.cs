// In-process stand-in for the RIS application server: the web methods that save what a form
// changed. Each stores the DataSetContainer by key (new rows get new keys) and moves the studies
// to the status that the step stands for (the names are those of the seed Status table).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        private void Save(string method, DataSetContainer dsc, string status)
        {
            Call(method, new object[] { dsc }, () => { SaveWithStatus(dsc, status); });
        }

        /// <summary>Saves and returns the key of the first order that the container holds (new or old).</summary>
        private decimal SaveOrder(string method, DataSetContainer dsc, string status)
        {
            return Call(method, new object[] { dsc }, () =>
            {
                var keys = SaveWithStatus(dsc, status);
                if (keys.ContainsKey("ORDERS") && keys["ORDERS"].Count > 0)
                    return keys["ORDERS"][0];
                if (dsc != null && dsc.orderDetail != null && dsc.orderDetail.Tables.Contains("ORDERS") && dsc.orderDetail.Tables["ORDERS"].Rows.Count > 0)
                    return Convert.ToDecimal(dsc.orderDetail.Tables["ORDERS"].Rows[0]["ORDER_KEY"]);
                return -1m;
            });
        }

        #region patients, orders, scheduling

        public void updatePatient(DataSetContainer dsc) { Save("updatePatient", dsc, null); }
        public decimal labOrderCreated(DataSetContainer dsc) { return SaveOrder("labOrderCreated", dsc, "Ordered"); }
        public void orderCancelled(DataSetContainer dsc) { Save("orderCancelled", dsc, "Cancelled"); }
        public void orderJustificationCompleted(DataSetContainer dsc) { Save("orderJustificationCompleted", dsc, "Justified"); }
        public void orderJustificationOnHold(DataSetContainer dsc) { Save("orderJustificationOnHold", dsc, "Justification On Hold"); }
        public void orderJustificationRejected(DataSetContainer dsc) { Save("orderJustificationRejected", dsc, "Rejected"); }
        public void studyUpdatedArrived(DataSetContainer dsc) { Save("studyUpdatedArrived", dsc, "Arrived"); }
        public void externalReportingStudyUpdated(DataSetContainer dsc) { Save("externalReportingStudyUpdated", dsc, PerformedStatusName(dsc)); }

        /// <summary>
        /// An imported-study order is saved with its associations (REVIEWED_STUDY); only its imported
        /// studies are created, as arrived: the exams associated to them keep their status.
        /// </summary>
        public void CreateImportedStudy(DataSetContainer dsc)
        {
            Call("CreateImportedStudy", new object[] { dsc }, () =>
            {
                DataTable imported = dsc.orderDetail != null ? dsc.orderDetail.Tables["IMPORTED_STUDY"] : null;
                List<decimal> ids = imported == null ? new List<decimal>() : imported.Rows.Cast<DataRow>().Where(r => r["SPS_ID"] != DBNull.Value).Select(r => Convert.ToDecimal(r["SPS_ID"])).ToList();
                SaveContainer(dsc);
                SetStudyStatus(ids, "Arrived");
            });
        }

        /// <summary>The patient has arrived for the study: it is stored as arrived; returns its requested procedure.</summary>
        public decimal studyArrived(DataSetContainer dsc)
        {
            return Call("studyArrived", new object[] { dsc }, () =>
            {
                var keys = SaveWithStatus(dsc, "Arrived");
                if (keys.ContainsKey("REQUESTED_PROCEDURE") && keys["REQUESTED_PROCEDURE"].Count > 0)
                    return keys["REQUESTED_PROCEDURE"][0];
                DataTable sps = dsc != null && dsc.spsDetail != null ? dsc.spsDetail.Tables["SPS"] : null;
                return sps != null && sps.Rows.Count > 0 && sps.Columns.Contains("REQUESTED_PROCEDURE_ID") ? Convert.ToDecimal(sps.Rows[sps.Rows.Count - 1]["REQUESTED_PROCEDURE_ID"]) : -1m;
            });
        }

        /// <summary>Several new studies arrive together; returns their context as saved.</summary>
        public DataSetContainer studyArrivedForMultipleStudies(DataSetContainer dsc)
        {
            return Call("studyArrivedForMultipleStudies", new object[] { dsc }, () =>
            {
                SaveWithStatus(dsc, "Arrived");
                // The studies as the server now holds them (their new keys and status).
                List<decimal> ids = SpsIdsOf(dsc);
                return ids.Count == 0 ? dsc : getMultipleSPSDetails(ids.ToArray());
            });
        }

        #endregion

        #region documentation, reporting

        public void PPSStarted(DataSetContainer dsc) { Save("PPSStarted", dsc, "In Progress"); }
        public void PPSCompleted(DataSetContainer dsc) { Save("PPSCompleted", dsc, "Exam Done"); }
        public void PPSDiscontinued(DataSetContainer dsc) { Save("PPSDiscontinued", dsc, "Discontinued"); }
        public void PPSUpdated(DataSetContainer dsc) { Save("PPSUpdated", dsc, null); }
        public void updatePathology(DataSetContainer dsc) { Save("updatePathology", dsc, null); }
        public void submitAudit(DataSetContainer dsc) { Save("submitAudit", dsc, null); }
        public void saveNewLetterStream(DataSetContainer dsc) { Save("saveNewLetterStream", dsc, null); }
        public void UpdateCRNMessage(DataSetContainer dsc) { Save("UpdateCRNMessage", dsc, null); }
        public void studyInterpreted(DataSetContainer dsc) { Save("studyInterpreted", dsc, null); }
        public void reportDictated(DataSetContainer dsc) { Save("reportDictated", dsc, "Dictated"); }
        public void reportSigned1(DataSetContainer dsc) { Save("reportSigned1", dsc, "Signed"); }
        public void reportSigned2(DataSetContainer dsc) { Save("reportSigned2", dsc, "Signed"); }
        public void reportSigned3(DataSetContainer dsc) { Save("reportSigned3", dsc, "Signed"); }
        public void reportApproved(DataSetContainer dsc) { Save("reportApproved", dsc, "Signed"); }
        public void reportFinalized(DataSetContainer dsc) { Save("reportFinalized", dsc, "Signed"); }
        public void reportPeerReviewed(DataSetContainer dsc) { Save("reportPeerReviewed", dsc, null); }

        /// <summary>The study was shown in a conference: saved, and its conference row marked presented.</summary>
        public void studyDemonstrated(DataSetContainer dsc, decimal aConferenceKey, decimal aSiteWorklistKey, bool aPresented, bool aHold)
        {
            Call("studyDemonstrated", new object[] { dsc, aConferenceKey, aSiteWorklistKey, aPresented, aHold }, () =>
            {
                SaveContainer(dsc);
                foreach (DataRow r in Db.Find("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", aSiteWorklistKey).Where(r => ServerDatabase.SameValue(ServerDatabase.Value(r, "CONFERENCE_KEY"), aConferenceKey)))
                {
                    if (r.Table.Columns.Contains("PRESENTED"))
                        r["PRESENTED"] = aPresented ? "Y" : "N";
                    if (r.Table.Columns.Contains("HOLD"))
                        r["HOLD"] = aHold ? "Y" : "N";
                }
            });
        }

        #endregion

        #region status by key

        public void spsStatusUpdatedByID(decimal aSPSID, decimal aStatusKey, RulesValidationOverride aOverride) { SetStatusByKey("spsStatusUpdatedByID", aSPSID, aStatusKey, -1m, aOverride); }
        public void spsStatusUpdatedByIDResubmit(decimal aSPSID, decimal aStatusKey, RulesValidationOverride aOverride) { SetStatusByKey("spsStatusUpdatedByIDResubmit", aSPSID, aStatusKey, -1m, aOverride); }
        public void spsStatusUpdatedWithReason(decimal aSPSID, decimal aStatusKey, decimal aReasonKey, RulesValidationOverride aOverride) { SetStatusByKey("spsStatusUpdatedWithReason", aSPSID, aStatusKey, aReasonKey, aOverride); }
        public void spsStatusUpdatedWithReasonResubmit(decimal aSPSID, decimal aStatusKey, decimal aReasonKey, RulesValidationOverride aOverride) { SetStatusByKey("spsStatusUpdatedWithReasonResubmit", aSPSID, aStatusKey, aReasonKey, aOverride); }

        /// <summary>Moves one study to a status given by key, keeping the reason when there is one.</summary>
        private void SetStatusByKey(string method, decimal spsId, decimal statusKey, decimal reasonKey, RulesValidationOverride rules)
        {
            Call(method, new object[] { spsId, statusKey, reasonKey, rules }, () =>
            {
                if (Db.FindByKey("STATUS", statusKey) == null)
                    throw new ArgumentException("Unknown status " + statusKey);
                CheckSiteRules(spsId, statusKey, rules);
                Db.Update("SPS", "SPS_ID", spsId, "STATUS_KEY", statusKey);
                if (reasonKey > 0)
                    Db.Update("SPS", "SPS_ID", spsId, "STATUS_REASON_KEY", reasonKey);
                foreach (object pps in PpsKeysOf(spsId))
                    Db.Update("PPS", "PPS_KEY", pps, "STATUS_KEY", statusKey);
                RefreshWorklistRow(spsId);
            });
        }

        private void SetOrderStatus(string method, decimal orderKey, string status, decimal reasonKey)
        {
            Call(method, new object[] { orderKey, reasonKey }, () =>
            {
                decimal[] sps = SpsIdsOfOrder(orderKey);
                SetStudyStatus(sps, status);
                if (reasonKey > 0)
                    foreach (decimal s in sps)
                        Db.Update("SPS", "SPS_ID", s, "STATUS_REASON_KEY", reasonKey);
                Db.Update("ORDERS", "ORDER_KEY", orderKey, "STATUS_KEY", StatusKey(status));
            });
        }

        public void orderCancelledByKey(decimal aOrderKey) { SetOrderStatus("orderCancelledByKey", aOrderKey, "Cancelled", -1m); }
        public void orderCancelledWithReason(decimal aOrderKey, decimal aReasonKey) { SetOrderStatus("orderCancelledWithReason", aOrderKey, "Cancelled", aReasonKey); }

        /// <summary>The order's studies go back to the pending (ordered) list, unscheduled if asked.</summary>
        public void orderSPSRequeued(decimal aOrderKey, bool aUnschedule)
        {
            Call("orderSPSRequeued", new object[] { aOrderKey, aUnschedule }, () =>
            {
                decimal[] sps = SpsIdsOfOrder(aOrderKey);
                if (aUnschedule)
                    foreach (decimal s in sps)
                        Db.Update("SPS", "SPS_ID", s, "START_DATETIME", DBNull.Value);
                SetStudyStatus(sps, "Ordered");
            });
        }

        public void abortLetterStream(decimal aOrderKey) { AbortLetters("abortLetterStream", aOrderKey, -1m); }
        public void abortLetterStreamWithReason(decimal aOrderKey, decimal aReasonKey) { AbortLetters("abortLetterStreamWithReason", aOrderKey, aReasonKey); }

        /// <summary>The letter stream of an order (the letters of its studies) is aborted.</summary>
        private void AbortLetters(string method, decimal orderKey, decimal reasonKey)
        {
            Call(method, new object[] { orderKey, reasonKey }, () =>
            {
                foreach (decimal sps in SpsIdsOfOrder(orderKey))
                    foreach (DataRow letter in Db.Find("MESSAGE", "PPS_KEY", PpsKeysOf(sps)))
                    {
                        Db.Update("MESSAGE", "MESSAGE_KEY", letter["MESSAGE_KEY"], "STATUS_KEY", StatusKey("Letter Stream Aborted"));
                        if (reasonKey > 0)
                            Db.Update("MESSAGE", "MESSAGE_KEY", letter["MESSAGE_KEY"], "STATUS_REASON_KEY", reasonKey);
                    }
            });
        }

        /// <summary>The message goes out again: its retry count grows.</summary>
        public void setMessageRetry(decimal aMessageKey)
        {
            Call("setMessageRetry", new object[] { aMessageKey }, () =>
            {
                object retry = ServerDatabase.Value(Db.FindByKey("MESSAGE", aMessageKey), "RETRY");
                Db.Update("MESSAGE", "MESSAGE_KEY", aMessageKey, "RETRY", (retry == null ? 0 : Convert.ToDecimal(retry)) + 1);
            });
        }

        /// <summary>The report was sent to its recipients.</summary>
        public void setReportDistributed(decimal aReportKey)
        {
            Call("setReportDistributed", new object[] { aReportKey }, () => { Db.Update("REPORT", "REPORT_KEY", aReportKey, "DISTRIBUTED", "Y"); Db.Update("REPORT", "REPORT_KEY", aReportKey, "DISTRIBUTION_DATE", DateTime.Now); });
        }

        public void SetPendingExternalReportingByPPS(decimal aPPSKey)
        {
            Call("SetPendingExternalReportingByPPS", new object[] { aPPSKey }, () => { SetStudyStatus(SpsIdsOfPps(aPPSKey), "Pending External Reporting"); });
        }

        /// <summary>The last report version is dropped: the report takes the text of the version before.</summary>
        public void RevertLastReportVersion(decimal aPPSKey)
        {
            Call("RevertLastReportVersion", new object[] { aPPSKey }, () =>
            {
                foreach (DataRow report in Db.Find("REPORT", "REPORT_KEY", Db.Find("PPS", "PPS_KEY", aPPSKey).Select(p => ServerDatabase.Value(p, "REPORT_KEY")).Where(v => v != null).ToArray()))
                {
                    DataRow last = Db.Find("REPORT_VERSION", "REPORT_KEY", report["REPORT_KEY"]).OrderByDescending(r => Convert.ToDecimal(ServerDatabase.Value(r, "VERSION") ?? 0m)).FirstOrDefault();
                    if (last == null)
                        continue;
                    foreach (DataColumn c in last.Table.Columns)
                        if (report.Table.Columns.Contains(c.ColumnName) && !report.Table.PrimaryKey.Any(k => k.ColumnName == c.ColumnName))
                            report[c.ColumnName] = ServerDatabase.ConvertTo(last[c], report.Table.Columns[c.ColumnName].DataType);
                    last.Table.Rows.Remove(last);
                }
            });
        }

        /// <summary>The performed step goes back to exam done: its report and dictation are removed.</summary>
        public void ResetPPS(decimal aPPSKey)
        {
            Call("ResetPPS", new object[] { aPPSKey }, () =>
            {
                DataRow pps = Db.FindByKey("PPS", aPPSKey);
                foreach (string column in new[] { "REPORT_KEY", "DICTATION_KEY" })
                {
                    object key = ServerDatabase.Value(pps, column);
                    if (key != null)
                    {
                        Db.Delete(column == "REPORT_KEY" ? "REPORT" : "DICTATION", column, key);
                        pps[column] = DBNull.Value;
                    }
                }
                SetStudyStatus(SpsIdsOfPps(aPPSKey), "Exam Done");
            });
        }

        /// <summary>Takes an SPS out of a performed step and gives it the status asked for.</summary>
        public void unlinkSPSFromPPS(decimal aSPSID, decimal aPPSKey, decimal aStatusKey)
        {
            Call("unlinkSPSFromPPS", new object[] { aSPSID, aPPSKey, aStatusKey }, () =>
            {
                foreach (DataRow link in Db.Find("SPS_X_PPS", "SPS_ID", aSPSID).Where(r => ServerDatabase.SameValue(r["PPS_KEY"], aPPSKey)))
                    link.Table.Rows.Remove(link);
                if (aStatusKey > 0)
                    Db.Update("SPS", "SPS_ID", aSPSID, "STATUS_KEY", aStatusKey);
                DataRow wl = Db.Find("SITE_WORKLIST", "SPS_ID", aSPSID).FirstOrDefault();
                if (wl != null && wl.Table.Columns.Contains("PPS_KEY"))
                    wl["PPS_KEY"] = DBNull.Value;
                RefreshWorklistRow(aSPSID);
            });
        }

        #endregion

        #region patient identity

        /// <summary>Moves everything of the source patient to the target patient and removes the source.</summary>
        public void mergePatient(string aSourcePatientID, decimal aSourceIssuerKey, string aTargetPatientID, decimal aTargetIssuerKey)
        {
            mergePatient2(aSourcePatientID, aSourceIssuerKey, aTargetPatientID, aTargetIssuerKey, false);
        }

        public void mergePatient2(string aSourcePatientID, decimal aSourceIssuerKey, string aTargetPatientID, decimal aTargetIssuerKey, bool aKeepSource)
        {
            Call("mergePatient2", new object[] { aSourcePatientID, aSourceIssuerKey, aTargetPatientID, aTargetIssuerKey, aKeepSource }, () =>
            {
                DataRow source = PatientById(aSourcePatientID, aSourceIssuerKey), target = PatientById(aTargetPatientID, aTargetIssuerKey);
                if (source == null || target == null)
                    throw new ArgumentException("Unknown patient ID");
                object from = source["PATIENT_PERSON_KEY"], to = target["PATIENT_PERSON_KEY"];
                foreach (string table in new[] { "PATIENT_ID_LIST", "VISIT", "ORDERS", "REQUESTED_PROCEDURE", "SITE_WORKLIST", "PATIENT_FOLDER", "SCAN_DOCUMENT", "PATIENT_LOG_COMMENT" })
                    foreach (DataRow r in Db.Find(table, "PATIENT_PERSON_KEY", from))
                        r["PATIENT_PERSON_KEY"] = to;
                if (!aKeepSource)
                {
                    foreach (DataRow id in Db.Find("PATIENT_ID_LIST", "PATIENT_PERSON_KEY", to).Where(r => ServerDatabase.SameValue(r["PATIENT_ID"], aSourcePatientID)))
                        id.Table.Rows.Remove(id);
                    source.Table.Rows.Remove(source);
                }
                foreach (decimal sps in SpsIdsOfPatient(to))
                    RefreshWorklistRow(sps);
            });
        }

        /// <summary>The patient (PATIENT row) with this ID from this issuer (any issuer when not above zero).</summary>
        protected static DataRow PatientById(string id, decimal issuer)
        {
            DataRow listed = Db.Find("PATIENT_ID_LIST", "PATIENT_ID", id).FirstOrDefault(r => issuer <= 0 || ServerDatabase.Value(r, "ISSUER_OF_PID_KEY") == null || ServerDatabase.SameValue(r["ISSUER_OF_PID_KEY"], issuer));
            if (listed != null)
                return Db.Find("PATIENT", "PATIENT_PERSON_KEY", listed["PATIENT_PERSON_KEY"]).FirstOrDefault();
            return Db.Find("PATIENT", "PATIENT_ID", id).FirstOrDefault();
        }

        /// <summary>The scheduled steps of a patient (through the requested procedures and the worklist).</summary>
        protected static decimal[] SpsIdsOfPatient(object patientPK)
        {
            object[] rps = Db.Find("REQUESTED_PROCEDURE", "PATIENT_PERSON_KEY", patientPK).Select(r => r["REQUESTED_PROCEDURE_ID"]).ToArray();
            return Db.Find("SPS", "REQUESTED_PROCEDURE_ID", rps).Select(r => Convert.ToDecimal(r["SPS_ID"]))
                .Concat(Db.Find("SITE_WORKLIST", "PATIENT_PERSON_KEY", patientPK).Select(r => ServerDatabase.Value(r, "SPS_ID")).Where(v => v != null).Select(Convert.ToDecimal)).Distinct().ToArray();
        }

        /// <summary>Gives the patient a new primary ID; refused when another patient has it. Returns the patient key.</summary>
        public decimal changePatientPrimaryID(string aSourcePatientID, decimal aSourceIssuerKey, string aTargetPatientID, decimal aTargetIssuerKey)
        {
            return Call("changePatientPrimaryID", new object[] { aSourcePatientID, aSourceIssuerKey, aTargetPatientID, aTargetIssuerKey }, () =>
            {
                DataRow source = PatientById(aSourcePatientID, aSourceIssuerKey);
                if (source == null)
                    throw new ArgumentException("Unknown patient ID " + aSourcePatientID);
                if (PatientById(aTargetPatientID, aTargetIssuerKey) != null)
                    throw new ArgumentException("The patient ID " + aTargetPatientID + " is already in use");
                DataRow listed = Db.Find("PATIENT_ID_LIST", "PATIENT_PERSON_KEY", source["PATIENT_PERSON_KEY"]).FirstOrDefault(r => ServerDatabase.SameValue(r["PATIENT_ID"], aSourcePatientID));
                DataRow target = listed ?? source;
                target["PATIENT_ID"] = aTargetPatientID;
                string issuerColumn = listed != null ? "ISSUER_OF_PID_KEY" : "ISSUER_OF_PATIENT_ID_KEY";
                if (aTargetIssuerKey > 0 && target.Table.Columns.Contains(issuerColumn))
                    target[issuerColumn] = ServerDatabase.ConvertTo(aTargetIssuerKey, target.Table.Columns[issuerColumn].DataType);
                foreach (decimal sps in SpsIdsOfPatient(source["PATIENT_PERSON_KEY"]))
                    RefreshWorklistRow(sps);
                return Convert.ToDecimal(source["PATIENT_PERSON_KEY"]);
            });
        }

        /// <summary>Moves an order (and its studies) to another visit of the patient.</summary>
        public bool changeOrderVisit(decimal aOrderKey, decimal aVisitKey)
        {
            return Call("changeOrderVisit", new object[] { aOrderKey, aVisitKey }, () =>
            {
                if (Db.FindByKey("VISIT", aVisitKey) == null || Db.Update("ORDERS", "ORDER_KEY", aOrderKey, "VISIT_KEY", aVisitKey) == 0)
                    return false;
                foreach (decimal sps in SpsIdsOfOrder(aOrderKey))
                    RefreshWorklistRow(sps);
                return true;
            });
        }

        /// <summary>A new visit number: the site prefix V and the next number of the VISIT table.</summary>
        public string generateVisitNumber()
        {
            return Call("generateVisitNumber", new object[0], () => "V" + Db.NextKey("VISIT", "VISIT_NUMBER_SEQUENCE").ToString("000000"));
        }

        #endregion

        #region flags

        public void setOrderFlags(decimal aOrderKey, ulong aFlags) { SetFlags("setOrderFlags", "ORDERS", "ORDER_KEY", aOrderKey, "ORDER_FLAGSET", aFlags); }
        public void setPatientFlags(decimal aPatientPK, ulong aFlags) { SetFlags("setPatientFlags", "PATIENT", "PATIENT_PERSON_KEY", aPatientPK, "PATIENT_FLAGSET", aFlags); }
        public void setRPFlags(decimal aRequestedProcedureID, ulong aFlags) { SetFlags("setRPFlags", "REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID", aRequestedProcedureID, "RP_FLAGSET", aFlags); }
        public void setSPSFlags(decimal aSPSID, ulong aFlags, decimal aSiteWorklistKey) { SetFlags("setSPSFlags", "SPS", "SPS_ID", aSPSID, "SPS_FLAGSET", aFlags); }
        public void setPPSFlags(decimal aPPSKey, ulong aFlags, decimal aSiteWorklistKey) { SetFlags("setPPSFlags", "PPS", "PPS_KEY", aPPSKey, "PPS_FLAGSET", aFlags); }

        /// <summary>Stores a flag set on its row and on the worklist rows that show it.</summary>
        private void SetFlags(string method, string table, string keyColumn, decimal key, string flagColumn, ulong flags)
        {
            Call(method, new object[] { key, flags }, () =>
            {
                DataTable t = Db.Table(table);
                if (t != null && !t.Columns.Contains(flagColumn))
                    t.Columns.Add(flagColumn, typeof(decimal));
                Db.Update(table, keyColumn, key, flagColumn, (decimal)flags);
                DataTable wl = Db.Table("SITE_WORKLIST");
                if (wl != null && wl.Columns.Contains(keyColumn) && !wl.Columns.Contains(flagColumn))
                    wl.Columns.Add(flagColumn, typeof(decimal));
                if (wl != null && wl.Columns.Contains(flagColumn))
                    Db.Update("SITE_WORKLIST", keyColumn, key, flagColumn, (decimal)flags);
            });
        }

        #endregion
    }
}
