// In-process stand-in for the RIS application server: the web methods of the patient, order and
// scheduling screens that do more than store what the form changed (a new patient's rows tied
// together, an ID that another patient holds refused).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>
        /// Registers a new patient: the person, patient, patient IDs and first visit of the
        /// container become one patient under a new person key. Refused when another patient
        /// already holds one of its IDs from the same issuer.
        /// </summary>
        public void registerPatient(DataSetContainer dsc)
        {
            Call("registerPatient", new object[] { dsc }, () =>
            {
                PatientDetail pd = dsc.patientDetail;
                foreach (PatientDetail.PATIENT_ID_LISTRow id in pd.PATIENT_ID_LIST.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                {
                    if (!id.IsPATIENT_IDNull() && PatientById(id.PATIENT_ID, id.IsISSUER_OF_PID_KEYNull() ? -1m : id.ISSUER_OF_PID_KEY) != null)
                        throw new ArgumentException("Patient ID " + id.PATIENT_ID + " already exists.");
                }
                if (pd.PERSON.Count == 0)
                    pd.PERSON.AddPERSONRow(pd.PERSON.NewPERSONRow());
                PatientDetail.PERSONRow person = pd.PERSON[0];
                if (person.IsPERSON_KEYNull() || person.PERSON_KEY <= 0)
                    person.PERSON_KEY = Db.NextKey("PERSON", "PERSON_KEY");
                if (pd.PATIENT.Count == 0)
                    pd.PATIENT.AddPATIENTRow(pd.PATIENT.NewPATIENTRow());
                foreach (PatientDetail.PATIENTRow patient in pd.PATIENT)
                    patient.PATIENT_PERSON_KEY = person.PERSON_KEY;
                foreach (PatientDetail.PATIENT_ID_LISTRow id in pd.PATIENT_ID_LIST)
                    id.PATIENT_PERSON_KEY = person.PERSON_KEY;
                if (dsc.visitDetail != null)
                {
                    foreach (VisitDetail.VISITRow visit in dsc.visitDetail.VISIT)
                    {
                        visit.PATIENT_PERSON_KEY = person.PERSON_KEY;
                        if (visit.IsCREATED_ON_DATENull())
                            visit.CREATED_ON_DATE = DateTime.Now;
                    }
                }
                SaveWithStatus(dsc, null);
            });
        }

        /// <summary>
        /// The order's ordered procedure items as its studies stand (an order's procedures are kept as its
        /// studies): one a study, with the codes of its requested procedure and its own, and the procedure of its
        /// first item, else the procedure whose default study code it has.
        /// </summary>
        private static DataSetContainer WithOrderedItems(DataSetContainer dsc)
        {
            if (dsc.orderDetail == null || dsc.spsDetail == null || dsc.orderDetail.ORDERED_PROCEDURE_ITEM.Count > 0)
                return dsc;
            foreach (DataRow sps in dsc.spsDetail.SPS.Rows)
            {
                DataRow rp = dsc.spsDetail.REQUESTED_PROCEDURE.Rows.Cast<DataRow>().FirstOrDefault(r => ServerDatabase.SameValue(r["REQUESTED_PROCEDURE_ID"], sps["REQUESTED_PROCEDURE_ID"]));
                DataRow item = dsc.spsDetail.SPS_ITEM.Rows.Cast<DataRow>().FirstOrDefault(r => ServerDatabase.SameValue(r["SPS_ID"], sps["SPS_ID"]));
                OrderDetail.ORDERED_PROCEDURE_ITEMRow ordered = dsc.orderDetail.ORDERED_PROCEDURE_ITEM.NewORDERED_PROCEDURE_ITEMRow();
                ordered["RP_CODE_KEY"] = ServerDatabase.Value(rp, "RP_CODE_KEY") ?? DBNull.Value;
                ordered["SPS_CODE_KEY"] = sps["SPS_CODE_KEY"];
                ordered["PROCEDURE_CODE_KEY"] = ServerDatabase.Value(item, "PROCEDURE_CODE_KEY") ?? Db.Find("PROCEDURE_CODE", "DEFAULT_SPS_CODE_KEY", sps["SPS_CODE_KEY"]).Select(c => c["PROCEDURE_CODE_KEY"]).FirstOrDefault() ?? DBNull.Value;
                dsc.orderDetail.ORDERED_PROCEDURE_ITEM.AddORDERED_PROCEDURE_ITEMRow(ordered);
            }
            dsc.orderDetail.ORDERED_PROCEDURE_ITEM.AcceptChanges();
            return dsc;
        }

        /// <summary>The findings and final assessments of a study or a patient (the column holds the key), in the container's findingDetail.</summary>
        private static DataSetContainer WithFindings(DataSetContainer dsc, string aColumn, decimal aKey)
        {
            FindingDetail fd = new FindingDetail();
            Db.FillWhere(fd, "FINAL_ASSESMENT", aColumn, aKey);
            Db.FillWhere(fd, "FINDING", aColumn, aKey);
            fd.AcceptChanges();
            dsc.findingDetail = fd;
            return dsc;
        }

        /// <summary>
        /// The findings the radiologist picked (SELECTED "Y") are resolved manually: they take the
        /// FindingResolution status coded 'ResolvedManually'; the others keep theirs.
        /// </summary>
        public void findingsManuallyResolved(DataSetContainer dsc)
        {
            Call("findingsManuallyResolved", new object[] { dsc }, () =>
            {
                DataRow manual = Db.Find("FINDING_RESOLUTION_STATUS", "CODE", "ResolvedManually").FirstOrDefault();
                if (manual == null)
                    throw new InvalidOperationException("No finding resolution status 'ResolvedManually'.");
                if (dsc.findingDetail != null)
                {
                    foreach (FindingDetail.FINDINGRow finding in dsc.findingDetail.FINDING)
                    {
                        if (finding.RowState != DataRowState.Deleted && !finding.IsSELECTEDNull() && finding.SELECTED == "Y")
                            finding.RESOLUTION_STATUS_KEY = Convert.ToDecimal(manual["FINDING_RESOLUTION_STATUS_KEY"]);
                    }
                }
                SaveWithStatus(dsc, null);
            });
        }

        /// <summary>
        /// A study made for an unscheduled performed step: the order (new, or the one picked), a new
        /// visit for a new order, the requested procedure and the scheduled step are stored and tied
        /// together, the step is reconciled with the performed step (SPS_X_PPS) and is examined.
        /// </summary>
        public void studyCreatedFromPPS(DataSetContainer dsc)
        {
            Call("studyCreatedFromPPS", new object[] { dsc }, () =>
            {
                decimal pps = dsc.ppsDetail.PPS[0].PPS_KEY;
                decimal patient = dsc.ppsDetail.PPS[0].IsPATIENT_PERSON_KEYNull() ? -1m : dsc.ppsDetail.PPS[0].PATIENT_PERSON_KEY;
                if (dsc.patientDetail != null && dsc.patientDetail.PATIENT.Count > 0)
                    patient = dsc.patientDetail.PATIENT[0].PATIENT_PERSON_KEY;
                if (dsc.visitDetail != null)
                    foreach (VisitDetail.VISITRow visit in dsc.visitDetail.VISIT)
                        visit.PATIENT_PERSON_KEY = patient;
                dsc.ppsDetail = null;
                var keys = SaveContainer(dsc);
                decimal order = keys.ContainsKey("ORDERS") ? keys["ORDERS"][0] : dsc.orderDetail.ORDERS[0].ORDER_KEY;
                if (keys.ContainsKey("VISIT"))
                    Db.Update("ORDERS", "ORDER_KEY", order, "VISIT_KEY", keys["VISIT"][0]);
                Db.Update("ORDERS", "ORDER_KEY", order, "PATIENT_PERSON_KEY", patient);
                decimal rp = keys["REQUESTED_PROCEDURE"][0], sps = keys["SPS"][0];
                Db.Update("REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID", rp, "ORDER_KEY", order);
                Db.Update("SPS", "SPS_ID", sps, "REQUESTED_PROCEDURE_ID", rp);
                Db.Insert("SPS_X_PPS", new Dictionary<string, object> { { "SPS_ID", sps }, { "PPS_KEY", pps } });
                SetStudyStatus(new[] { sps }, "Exam Done");
            });
        }
    
        /// <summary>
        /// The studies booked on a modality from one time up to another (the SPS list view: each
        /// scheduled step with the patient of its requested procedure); cancelled studies hold no
        /// time.
        /// </summary>
        public SPSList getModalitySPSListByDateRange(DateTime aFrom, DateTime aTo, decimal aModalityKey)
        {
            return Call("getModalitySPSListByDateRange", new object[] { aFrom, aTo, aModalityKey }, () => SpsListWhere(r => ServerDatabase.SameValue(ServerDatabase.Value(r, "MODALITY_KEY"), aModalityKey), aFrom, aTo));
        }

        /// <summary>The studies a person attends (SPS_X_RESOURCE) from one time up to another, as getModalitySPSListByDateRange gives them.</summary>
        public SPSList getSPSListByPersonAndDateRange(DateTime aFrom, DateTime aTo, decimal aPersonKey)
        {
            return Call("getSPSListByPersonAndDateRange", new object[] { aFrom, aTo, aPersonKey }, () =>
            {
                DataRow[] attended = Db.Find("SPS_X_RESOURCE", "PERSON_KEY", aPersonKey);
                return SpsListWhere(r => attended.Any(a => ServerDatabase.SameValue(a["SPS_ID"], r["SPS_ID"])), aFrom, aTo);
            });
        }

        private static SPSList SpsListWhere(Func<DataRow, bool> aStudy, DateTime aFrom, DateTime aTo)
        {
            SPSList list = new SPSList();
            object cancelled = StatusKey("Cancelled");
            foreach (DataRow sps in Db.Where("SPS", r => aStudy(r) && !ServerDatabase.SameValue(ServerDatabase.Value(r, "STATUS_KEY"), cancelled)
                && ServerDatabase.Value(r, "START_DATETIME") is DateTime && (DateTime)r["START_DATETIME"] >= aFrom && (DateTime)r["START_DATETIME"] < aTo))
            {
                DataRow row = ServerDatabase.CopyRow(sps, list.VWSPSLIST);
                object patient = ServerDatabase.Value(Db.FindByKey("REQUESTED_PROCEDURE", sps["REQUESTED_PROCEDURE_ID"]), "PATIENT_PERSON_KEY");
                row["PATIENT_PERSON_KEY"] = ServerDatabase.ConvertTo(patient, typeof(decimal));
            }
            list.AcceptChanges();
            return list;
        }
    
        public decimal orderCreated(DataSetContainer dsc) { return Call("orderCreated", new object[] { dsc }, () => StoreOrder(dsc)); }
        public decimal orderSigned(DataSetContainer dsc) { return Call("orderSigned", new object[] { dsc }, () => StoreOrder(dsc)); }

        /// <summary>
        /// Stores the order (a new one as orderCreated does) and books its studies at once: they
        /// are scheduled, or arrived when aArrive. A booking while the modality is closed is
        /// refused unless aForceScheduled (a walk-in). Returns the order's key.
        /// </summary>
        public decimal studyScheduledNow2(DataSetContainer dsc, bool aForceScheduled, bool aArrive)
        {
            return Call("studyScheduledNow2", new object[] { dsc, aForceScheduled, aArrive }, () =>
            {
                if (!aForceScheduled)
                    RefuseClosedTimes(dsc);
                RefuseBrokenRules(dsc);
                decimal order = StoreOrder(dsc);
                SetStudyStatus(SpsIdsOf(dsc), aArrive ? "Arrived" : "Scheduled");
                return order;
            });
        }

        /// <summary>
        /// Stores an order. A new order belongs to its patient and visit (both new ones are made
        /// first), gets an accession number, and each of its ordered procedures that no study of
        /// the container stands for becomes a requested procedure with one scheduled step, ordered
        /// and on the worklist; a procedure added to a stored order becomes a new study of it.
        /// Returns the order's key.
        /// </summary>
        private decimal StoreOrder(DataSetContainer dsc)
        {
            OrderDetail.ORDERSRow order = dsc.orderDetail.ORDERS.Count > 0 ? dsc.orderDetail.ORDERS[0] : null;
            bool isNew = order != null && order.RowState == DataRowState.Added;
            object visitKey = null;
            if (isNew)
            {
                PatientDetail.PERSONRow person = dsc.patientDetail != null && dsc.patientDetail.PERSON.Count > 0 ? dsc.patientDetail.PERSON[0] : null;
                if (dsc.patientDetail != null && (person == null || person.IsPERSON_KEYNull() || person.PERSON_KEY <= 0))
                    registerPatient(dsc);
                if (dsc.patientDetail != null)
                    order.PATIENT_PERSON_KEY = dsc.patientDetail.PERSON[0].PERSON_KEY;
                decimal patient = order.IsPATIENT_PERSON_KEYNull() ? -1m : order.PATIENT_PERSON_KEY;
                if (dsc.visitDetail != null && dsc.visitDetail.VISIT.Count > 0)
                {
                    VisitDetail.VISITRow visit = dsc.visitDetail.VISIT[0];
                    visit.PATIENT_PERSON_KEY = patient;
                    if (visit.IsCREATED_ON_DATENull())
                        visit.CREATED_ON_DATE = DateTime.Now;
                    if (visit.IsVISIT_KEYNull() || visit.VISIT_KEY <= 0)
                        visit.VISIT_KEY = Db.NextKey("VISIT", "VISIT_KEY");
                    visitKey = visit.VISIT_KEY;
                }
            }
            DataRow[] addedItems = dsc.orderDetail.ORDERED_PROCEDURE_ITEM.Select("", "", DataViewRowState.Added);
            var keys = SaveWithStatus(dsc, null);
            decimal[] containerStudies = SpsIdsOf(dsc).ToArray();
            decimal orderKey = keys.ContainsKey("ORDERS") && keys["ORDERS"].Count > 0 ? keys["ORDERS"][0] : (order == null ? -1m : order.ORDER_KEY);
            if (!isNew)
            {
                List<decimal> added = order == null ? new List<decimal>() : NewStudies(addedItems, orderKey, order["PATIENT_PERSON_KEY"]);
                SetStudyStatus(added, "Ordered");
                foreach (decimal sps in added)
                    RefreshWorklistRow(sps);
                return orderKey;
            }
            Db.Update("ORDERS", "ORDER_KEY", orderKey, "STATUS_KEY", StatusKey("Ordered"));
            if (visitKey != null)
                Db.Update("ORDERS", "ORDER_KEY", orderKey, "VISIT_KEY", visitKey);
            if (order.IsACCESSION_NUMBERNull())
                Db.Update("ORDERS", "ORDER_KEY", orderKey, "ACCESSION_NUMBER", "A" + orderKey);
            bool hasStudies = dsc.spsDetail != null && dsc.spsDetail.SPS.Count > 0;
            var spsIds = new List<decimal>();
            if (!hasStudies)
                spsIds.AddRange(NewStudies(dsc.orderDetail.ORDERED_PROCEDURE_ITEM.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted), orderKey, order.PATIENT_PERSON_KEY));
            spsIds.AddRange(SpsIdsOfOrder(orderKey));
            spsIds.AddRange(containerStudies);
            SetStudyStatus(spsIds.Distinct(), "Ordered");
            foreach (decimal sps in spsIds.Distinct())
                RefreshWorklistRow(sps);
            return orderKey;
        }

        /// <summary>Makes each ordered procedure item a requested procedure of the order with one scheduled step; returns the steps' ids.</summary>
        private static List<decimal> NewStudies(IEnumerable<DataRow> items, decimal orderKey, object patient)
        {
            var spsIds = new List<decimal>();
            foreach (DataRow item in items)
            {
                // The picked procedure's codes first (an item added beside others copies their codes), else the item's own.
                DataRow code = Db.FindByKey("PROCEDURE_CODE", item["PROCEDURE_CODE_KEY"]);
                DataRow rp = Db.Insert("REQUESTED_PROCEDURE", new Dictionary<string, object> { { "ORDER_KEY", orderKey }, { "PATIENT_PERSON_KEY", patient },
                    { "RP_CODE_KEY", ServerDatabase.Value(code, "DEFAULT_RP_CODE_KEY") ?? item["RP_CODE_KEY"] } });
                object spsCode = ServerDatabase.Value(code, "DEFAULT_SPS_CODE_KEY") ?? item["SPS_CODE_KEY"];
                DataRow spsCodeRow = Db.FindByKey("SPS_CODE", spsCode);
                DataRow sps = Db.Insert("SPS", new Dictionary<string, object> { { "REQUESTED_PROCEDURE_ID", rp["REQUESTED_PROCEDURE_ID"] }, { "SPS_CODE_KEY", spsCode },
                    { "DESCRIPTION", ServerDatabase.Value(code, "DESCRIPTION") }, { "DURATION", ServerDatabase.Value(spsCodeRow, "DURATION") }, { "MODALITY_KEY", ServerDatabase.Value(spsCodeRow, "MODALITY_KEY") } });
                spsIds.Add(Convert.ToDecimal(sps["SPS_ID"]));
            }
            return spsIds;
        }

        public void orderUpdated(DataSetContainer dsc)
        {
            Call("orderUpdated", new object[] { dsc }, () =>
            {
                if (dsc != null && dsc.orderDetail != null)
                    StoreOrder(dsc);
                else
                    SaveWithStatus(dsc, null);
            });
        }

        public void studyScheduled2(DataSetContainer dsc) { Call("studyScheduled2", new object[] { dsc }, () => { RefuseClosedTimes(dsc); RefuseBrokenRules(dsc); SaveWithStatus(dsc, "Scheduled"); }); }
        public void studyUpdated(DataSetContainer dsc) { Call("studyUpdated", new object[] { dsc }, () => { RefuseClosedTimes(dsc); RefuseBrokenRules(dsc); SaveWithStatus(dsc, null); }); }

        /// <summary>The studies of the container that are booked anew or given a new time.</summary>
        private static IEnumerable<SPSDetail.SPSRow> RebookedStudies(DataSetContainer dsc)
        {
            return dsc.spsDetail.SPS.Rows.Cast<SPSDetail.SPSRow>().Where(r => (r.RowState == DataRowState.Added || r.RowState == DataRowState.Modified) && !r.IsSTART_DATETIMENull()
                && !(r.RowState == DataRowState.Modified && r["START_DATETIME", DataRowVersion.Original].Equals(r.START_DATETIME)));
        }

        /// <summary>The site's schedule rules (CheckSiteRules) on the studies the container books anew.</summary>
        private static void RefuseBrokenRules(DataSetContainer dsc)
        {
            if (dsc != null && dsc.spsDetail != null)
                CheckSiteRules(RebookedStudies(dsc).ToArray<DataRow>(), dsc.ValidationRulesOverrideType);
        }

        /// <summary>
        /// A study given a new time may not be booked while its modality is closed: an
        /// availability exception of the site's "unavailable" indicator (DefUnAvailIndKey) that
        /// overlaps the study's time refuses the save.
        /// </summary>
        private static void RefuseClosedTimes(DataSetContainer dsc)
        {
            if (dsc == null || dsc.spsDetail == null)
                return;
            object closed = ServerDatabase.Value(Db.Find("CONFIGURATION", "CODE", "DefUnAvailIndKey").FirstOrDefault(), "VALUE");
            foreach (SPSDetail.SPSRow sps in RebookedStudies(dsc))
            {
                if (sps.IsMODALITY_KEYNull() || closed == null)
                    continue;
                DateTime start = sps.START_DATETIME, end = start.AddMinutes(sps.IsDURATIONNull() ? 0 : (double)sps.DURATION);
                foreach (DataRow exception in Db.Find("MODALITY_AVAILABLE_EXCEPTION", "MODALITY_KEY", sps.MODALITY_KEY))
                {
                    if (ServerDatabase.SameValue(ServerDatabase.Value(exception, "AVAILABILITY_INDICATOR_KEY"), closed)
                        && ServerDatabase.Value(exception, "FROM_DATE") is DateTime && ServerDatabase.Value(exception, "TO_DATE") is DateTime
                        && start < (DateTime)exception["TO_DATE"] && (DateTime)exception["FROM_DATE"] < (end > start ? end : start.AddTicks(1)))
                        throw new ArgumentException(string.Format("The modality is closed from {0:g} to {1:g}; the study cannot be booked at {2:g}.", exception["FROM_DATE"], exception["TO_DATE"], start));
                }
            }
        }
    }
}
