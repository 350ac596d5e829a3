// In-process stand-in for the RIS application server: quality assurance. A QA worklist
// configuration's criteria (QASearchCriteria XML: modalities, days back, percentage, maximum)
// pick performed studies into a new QA worklist (QA_WORKLIST + QA_WORKLIST_ITEM); each study's
// audit is a QA_STUDY_GENERAL_AUDIT row with up to three QA_STUDY_INDIVIDUAL_AUDIT rows, whose
// statuses are the codes of the QAAuditConfig lookup.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        private const string QAActiveListsView = "QA_ACTIVE_LISTS";

        /// <summary>
        /// The site's schedule rules (active ORDER_RULES rows, whose SQL_EXP is a filter on the study's worklist row as the
        /// change would leave it): unless the caller accepts them, a study that meets one is refused with the fault
        /// that names the rules broken.
        /// </summary>
        private static void CheckSiteRules(decimal aSPSID, decimal aStatusKey, RulesValidationOverride aRules)
        {
            DataRow study = Db.Find("SITE_WORKLIST", "SPS_ID", aSPSID).FirstOrDefault();
            if (study == null)
                return;
            DataTable changed = study.Table.Clone();
            changed.ImportRow(study);
            changed.Rows[0]["STATUS_KEY"] = aStatusKey;
            CheckSiteRules(changed.Rows.Cast<DataRow>().ToArray(), aRules);
        }

        /// <summary>
        /// The rules on studies of one table (worklist rows, or the scheduled steps a save books): a rule that one of them
        /// meets refuses the change, unless the caller accepts its severity: every rule when it overrides them all, warnings
        /// and info once the user has accepted them (RulesOverride, AcceptWarnings). A rule on a column the studies lack is
        /// not one of theirs.
        /// </summary>
        private static void CheckSiteRules(DataRow[] aStudies, RulesValidationOverride aRules)
        {
            int accepted = aRules == RulesValidationOverride.OverrideAll ? 2 : aRules == RulesValidationOverride.RulesOverride || aRules == RulesValidationOverride.AcceptWarnings ? 1 : -1;
            if (aStudies.Length == 0)
                return;
            OrderRules broken = new OrderRules { DataSetName = "DocumentElement" };
            foreach (DataRow rule in Db.Find("ORDER_RULES", "ACTIVE", "Y").Where(r => Convert.ToInt32(r["WARNING_SEVERITY"]) > accepted && Meets(aStudies, r["SQL_EXP"].ToString())))
                ServerDatabase.CopyRow(rule, broken.ORDER_RULES);
            if (broken.ORDER_RULES.Count == 0)
                return;
            var text = new System.Text.StringBuilder();
            using (var writer = System.Xml.XmlWriter.Create(text, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                broken.WriteXml(writer);
            throw new System.Web.Services.Protocols.SoapException("<ExceptionType>Velneto.LandeTor.DB.Messaging.ViolationOfSiteBasedScheduleRuleException</ExceptionType><ExceptionMessage>"
                + text + "</ExceptionMessage>", System.Web.Services.Protocols.SoapException.ServerFaultCode);
        }

        private static bool Meets(DataRow[] aStudies, string aFilter)
        {
            try
            {
                return aStudies[0].Table.Select(aFilter).Any(aStudies.Contains);
            }
            catch (EvaluateException)
            {
                return false;
            }
        }

        /// <summary>The key of the QAAuditConfig status of the given code (general or individual).</summary>
        private static object QAStatusKey(string aTable, string aCode)
        {
            DataRow row = Db.Find(aTable, "CODE", aCode).FirstOrDefault();
            return row == null ? (object)DBNull.Value : row[aTable + "_KEY"];
        }

        /// <summary>The row of a table by its TABLE_KEY column (tables made at run time have no primary key).</summary>
        private static DataRow QARow(string aTable, object aKey)
        {
            return aKey == null ? null : Db.Find(aTable, aTable + "_KEY", aKey).FirstOrDefault();
        }

        /// <summary>The server tables of QA, with the columns of the client's schemas.</summary>
        private static void QATables()
        {
            PPSDetail schema = new PPSDetail();
            Db.EnsureTable(schema.QA_STUDY_GENERAL_AUDIT);
            Db.EnsureTable(schema.QA_STUDY_INDIVIDUAL_AUDIT);
            Db.EnsureTable(new QAWorklistDetail().QA_WORKLIST);
        }

        private static DataRow QAGeneralAudit(decimal aPPSKey)
        {
            QATables();
            return Db.Find("QA_STUDY_GENERAL_AUDIT", "PPS_KEY", aPPSKey).FirstOrDefault();
        }

        public void confirmAudit(decimal aPPSKey)
        {
            Call("confirmAudit", new object[] { aPPSKey }, () =>
            {
                DataRow audit = QAGeneralAudit(aPPSKey);
                if (audit == null)
                    throw new System.Web.Services.Protocols.SoapException("The study has no audit to confirm.", System.Web.Services.Protocols.SoapException.ServerFaultCode);
                audit["QA_AUDIT_STATUS_KEY"] = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "CF");
            });
        }

        public void acknowledgeAudits(decimal[] aPPSKeys)
        {
            Call("acknowledgeAudits", new object[] { aPPSKeys }, () =>
            {
                foreach (decimal k in aPPSKeys)
                {
                    DataRow audit = QAGeneralAudit(k);
                    if (audit == null)
                        continue;
                    audit["QA_AUDIT_STATUS_KEY"] = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "AK");
                    audit["REVIEWED_DATE"] = DateTime.Now;
                }
            });
        }

        /// <summary>
        /// Gives the studies their auditors. A study whose performer (the auditee) is unknown, or is
        /// one of the auditors, is flagged and left as it was.
        /// </summary>
        public QABulkAssignmentWarnings assignAuditors(decimal[] aPPSKeys, decimal? aAuditor1, decimal? aAuditor2, decimal? aAuditor3)
        {
            return Call("assignAuditors", new object[] { aPPSKeys, aAuditor1, aAuditor2, aAuditor3 }, () =>
            {
                var warnings = new QABulkAssignmentWarnings();
                decimal?[] auditors = { aAuditor1, aAuditor2, aAuditor3 };
                foreach (decimal k in aPPSKeys)
                {
                    DataRow pps = QARow("PPS", k);
                    object auditee = ServerDatabase.Value(pps, "PRIMARY_TECH_PERSON_KEY");
                    if (pps == null || auditee == null)
                    {
                        warnings.AtLeastOneAuditeeMissing = true;
                        continue;
                    }
                    decimal person = Convert.ToDecimal(auditee);
                    if (auditors.Contains(person))
                    {
                        warnings.AtLeastOneAuditeeSameAsAuditor = true;
                        continue;
                    }
                    DataRow audit = QAGeneralAudit(k) ?? Db.Insert("QA_STUDY_GENERAL_AUDIT", new Dictionary<string, object>
                    {
                        { "QA_STUDY_GENERAL_AUDIT_KEY", Db.NextKey("QA_STUDY_GENERAL_AUDIT", "QA_STUDY_GENERAL_AUDIT_KEY") },
                        { "PPS_KEY", k }, { "AUDITEE_PERSON_KEY", person }, { "QA_FEEDBACK_TYPE_KEY", 9001m }
                    });
                    audit["QA_AUDIT_STATUS_KEY"] = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "NW");
                    object generalKey = audit["QA_STUDY_GENERAL_AUDIT_KEY"];
                    for (int seq = 1; seq <= 3; seq++)
                    {
                        DataRow individual = Db.Find("QA_STUDY_INDIVIDUAL_AUDIT", "QA_STUDY_GENERAL_AUDIT_KEY", generalKey)
                            .FirstOrDefault(r => Convert.ToInt32(r["SEQUENCE_ID"]) == seq);
                        decimal? auditor = auditors[seq - 1];
                        if (!auditor.HasValue)
                        {
                            if (individual != null)
                                individual.Table.Rows.Remove(individual);
                            continue;
                        }
                        if (individual == null)
                            individual = Db.Insert("QA_STUDY_INDIVIDUAL_AUDIT", new Dictionary<string, object>
                            {
                                { "QA_STUDY_INDIVIDUAL_AUDIT_KEY", Db.NextKey("QA_STUDY_INDIVIDUAL_AUDIT", "QA_STUDY_INDIVIDUAL_AUDIT_KEY") },
                                { "QA_STUDY_GENERAL_AUDIT_KEY", generalKey }, { "SEQUENCE_ID", (decimal)seq }, { "CREATED_DATE", DateTime.Now },
                                { "QA_AUDIT_STATUS_KEY", QAStatusKey("QA_INDIVIDUAL_AUDIT_STATUS", "AS") }
                            });
                        individual["AUDITOR_PERSON_KEY"] = auditor.Value;
                        individual["LAST_MODIFIED_DATE"] = DateTime.Now;
                    }
                }
                return warnings;
            });
        }

        /// <summary>
        /// Sets the supervisor of the studies' audits; false when one of them has no auditors, no
        /// auditee, the supervisor as its auditee, or a finished audit.
        /// </summary>
        public bool setTechnologistSupervisor(decimal[] aPPSKeys, decimal aSupervisorPersonKey)
        {
            return Call("setTechnologistSupervisor", new object[] { aPPSKeys, aSupervisorPersonKey }, () =>
            {
                bool all = true;
                object acknowledged = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "AK");
                foreach (decimal k in aPPSKeys)
                {
                    DataRow audit = QAGeneralAudit(k);
                    object auditee = ServerDatabase.Value(audit, "AUDITEE_PERSON_KEY");
                    if (audit == null || auditee == null || Convert.ToDecimal(auditee) == aSupervisorPersonKey
                        || ServerDatabase.SameValue(audit["QA_AUDIT_STATUS_KEY"], acknowledged))
                    {
                        all = false;
                        continue;
                    }
                    audit["SUPERVISOR_PERSON_KEY"] = aSupervisorPersonKey;
                }
                return all;
            });
        }

        /// <summary>
        /// Takes studies off a QA worklist; their audits, while not yet reviewed, are deleted. A study
        /// whose audit is further on stays. Returns the number removed.
        /// </summary>
        public int removeFromQAWorklist(decimal aQAWorklistKey, WorklistTable aStudies)
        {
            return Call("removeFromQAWorklist", new object[] { aQAWorklistKey }, () =>
            {
                var open = new[] { QAStatusKey("QA_GENERAL_AUDIT_STATUS", "NW"), QAStatusKey("QA_GENERAL_AUDIT_STATUS", "RP") };
                var pps = new HashSet<string>(aStudies.SITE_WORKLIST.Rows.Cast<DataRow>().Select(r => Convert.ToString(r["PPS_KEY"])));
                int removed = 0;
                foreach (DataRow item in Db.Find("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", aQAWorklistKey).Where(r => pps.Contains(Convert.ToString(r["PPS_KEY"]))).ToArray())
                {
                    DataRow audit = QAGeneralAudit(Convert.ToDecimal(item["PPS_KEY"]));
                    if (audit != null && !open.Any(s => ServerDatabase.SameValue(audit["QA_AUDIT_STATUS_KEY"], s)))
                        continue;
                    if (audit != null)
                    {
                        Db.Delete("QA_STUDY_INDIVIDUAL_AUDIT", "QA_STUDY_GENERAL_AUDIT_KEY", audit["QA_STUDY_GENERAL_AUDIT_KEY"]);
                        audit.Table.Rows.Remove(audit);
                    }
                    item.Table.Rows.Remove(item);
                    removed++;
                }
                return removed;
            });
        }

        /// <summary>Deletes a QA worklist, unless one of its studies' audits has gone past assignment.</summary>
        public bool deleteQAWorklist(decimal aQAWorklistKey)
        {
            return Call("deleteQAWorklist", new object[] { aQAWorklistKey }, () =>
            {
                object newStatus = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "NW");
                bool advanced = Db.Find("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", aQAWorklistKey)
                    .Select(i => QAGeneralAudit(Convert.ToDecimal(i["PPS_KEY"])))
                    .Any(a => a != null && !ServerDatabase.SameValue(ServerDatabase.Value(a, "QA_AUDIT_STATUS_KEY"), newStatus));
                if (advanced)
                    return false;
                Db.Delete("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", aQAWorklistKey);
                return Db.Delete("QA_WORKLIST", "QA_WORKLIST_KEY", aQAWorklistKey) > 0;
            });
        }

        /// <summary>
        /// Runs a QA worklist configuration: a new QA worklist with the given percentage (at most the
        /// maximum, 0 for no limit) of the performed studies of the last days on the given
        /// modalities. Returns the number of studies taken; a run that takes none makes no list.
        /// </summary>
        public decimal runQAWorklistConfig(string aConfiguration, string aDescription, decimal aOrgStructureKey)
        {
            return Call("runQAWorklistConfig", new object[] { aConfiguration, aDescription, aOrgStructureKey }, () =>
            {
                QATables();
                XElement criteria = XElement.Parse(aConfiguration);
                var modalities = new HashSet<string>(((string)criteria.Attribute("Modalities") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
                int daysBack = (int?)criteria.Attribute("DaysBack") ?? 7;
                int percentage = (int?)criteria.Attribute("Percentage") ?? 100;
                int max = (int?)criteria.Attribute("MaxStudies") ?? 0;
                DateTime since = DateTime.Now.Date.AddDays(-daysBack);
                DataRow[] studies = Db.Rows("PPS").Where(p =>
                {
                    object start = ServerDatabase.Value(p, "START_DATETIME");
                    if (start == null || Convert.ToDateTime(start) < since)
                        return false;
                    if (modalities.Count == 0)
                        return true;
                    DataRow modality = QARow("MODALITY", ServerDatabase.Value(p, "MODALITY_KEY"));
                    return modalities.Contains(Convert.ToString(ServerDatabase.Value(modality, "MODALITY_TYPE_CODE")))
                        || modalities.Contains(Convert.ToString(ServerDatabase.Value(modality, "CODE")));
                }).OrderBy(p => Convert.ToDecimal(p["PPS_KEY"])).ToArray();
                int take = (int)Math.Ceiling(studies.Length * percentage / 100.0);
                if (max > 0)
                    take = Math.Min(take, max);
                if (take == 0)
                    return 0m;
                DataRow wl = Db.Insert("QA_WORKLIST", new Dictionary<string, object>
                {
                    { "QA_WORKLIST_KEY", Db.NextKey("QA_WORKLIST", "QA_WORKLIST_KEY") }, { "NAME", aDescription }, { "DESCRIPTION", aDescription },
                    { "ORG_STRUCTURE_KEY", aOrgStructureKey }, { "DATE_RUN", DateTime.Now }, { "CREATE_DATE", DateTime.Now },
                    { "CREATED_BY", Convert.ToString(ServerDatabase.Value(Db.Find("APPLICATION_USER", "PERSON_KEY", mSessionPersonKey).FirstOrDefault(), "USERID")) }
                });
                foreach (DataRow p in studies.Take(take))
                    Db.Insert("QA_WORKLIST_ITEM", new Dictionary<string, object> { { "QA_WORKLIST_KEY", wl["QA_WORKLIST_KEY"] }, { "PPS_KEY", p["PPS_KEY"] } });
                return (decimal)take;
            });
        }

        public string getQAWorklistName(decimal aQAWorklistKey, bool aWithDate, string aDateFormat)
        {
            return Call("getQAWorklistName", new object[] { aQAWorklistKey }, () =>
            {
                DataRow r = QARow("QA_WORKLIST", aQAWorklistKey);
                string name = Convert.ToString(ServerDatabase.Value(r, "NAME") ?? ServerDatabase.Value(r, "DESCRIPTION"));
                object date = ServerDatabase.Value(r, "DATE_RUN") ?? ServerDatabase.Value(r, "CREATE_DATE");
                return aWithDate && date is DateTime ? name + " " + ((DateTime)date).ToString(aDateFormat) : name;
            });
        }

        /// <summary>The active QA worklists with their counts of studies, assigned, confirmed and completed audits.</summary>
        public DataSet getQAWorklistView()
        {
            return Call("getQAWorklistView", new object[0], () =>
            {
                QATables();
                DataSet ds = new DataSet("QAWorklistView");
                DataTable t = ds.Tables.Add(QAActiveListsView);
                t.Columns.Add("QA_WORKLIST_KEY", typeof(decimal));
                t.Columns.Add("NAME", typeof(string));
                t.Columns.Add("ORG_STRUCTURE_KEY", typeof(decimal));
                t.Columns.Add("ORG_STRUCTURE", typeof(string));
                t.Columns.Add("DATE_RUN", typeof(DateTime));
                foreach (string count in new[] { "# Studies", "# Assigned", "# Confirmed", "# Completed" })
                    t.Columns.Add(count, typeof(int));
                t.Columns.Add("Created By", typeof(string));
                object confirmed = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "CF");
                object acknowledged = QAStatusKey("QA_GENERAL_AUDIT_STATUS", "AK");
                foreach (DataRow wl in Db.Rows("QA_WORKLIST"))
                {
                    DataRow[] audits = Db.Find("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", wl["QA_WORKLIST_KEY"])
                        .Select(i => QAGeneralAudit(Convert.ToDecimal(i["PPS_KEY"]))).ToArray();
                    object org = ServerDatabase.Value(wl, "ORG_STRUCTURE_KEY");
                    t.Rows.Add(wl["QA_WORKLIST_KEY"], ServerDatabase.Value(wl, "NAME") ?? ServerDatabase.Value(wl, "DESCRIPTION"), org ?? DBNull.Value,
                        ServerDatabase.Value(QARow("ORG_STRUCTURE", org), "DESCRIPTION") ?? DBNull.Value,
                        ServerDatabase.Value(wl, "DATE_RUN") ?? ServerDatabase.Value(wl, "CREATE_DATE") ?? DBNull.Value,
                        audits.Length, audits.Count(a => a != null),
                        audits.Count(a => a != null && ServerDatabase.SameValue(a["QA_AUDIT_STATUS_KEY"], confirmed)),
                        audits.Count(a => a != null && ServerDatabase.SameValue(a["QA_AUDIT_STATUS_KEY"], acknowledged)),
                        ServerDatabase.Value(wl, "CREATED_BY") ?? DBNull.Value);
                }
                ds.AcceptChanges();
                return ds;
            });
        }

        /// <summary>
        /// The radiologist assigned last to each worklist row: ASSIGNED_PERSON_KEY and FULL_NAME,
        /// both empty for a row that has none.
        /// </summary>
        public DataTable GetAssignedRadiologistBySiteWorklistKey(decimal[] aSiteWorklistKeys)
        {
            return Call("GetAssignedRadiologistBySiteWorklistKey", new object[] { aSiteWorklistKeys }, () =>
            {
                DataTable t = new DataTable("AssignedRadiologists");
                t.Columns.Add("SITE_WORKLIST_KEY", typeof(decimal));
                t.Columns.Add("ASSIGNED_PERSON_KEY", typeof(decimal));
                t.Columns.Add("FULL_NAME", typeof(string));
                foreach (decimal key in aSiteWorklistKeys)
                {
                    DataRow last = Db.Find("ASSIGNED_RESOURCE_HISTORY", "SITE_WORKLIST_KEY", key)
                        .OrderBy(r => ServerDatabase.Value(r, "ASSIGNED_DATE") as DateTime? ?? DateTime.MinValue).LastOrDefault();
                    object person = ServerDatabase.Value(last, "ASSIGNED_RESOURCE_ID_KEY");
                    DataRow name = person == null ? null : Db.Find("PERSON", "PERSON_KEY", person).FirstOrDefault();
                    t.Rows.Add(key, person ?? DBNull.Value,
                        name == null ? (object)DBNull.Value : (ServerDatabase.Value(name, "FIRST_NAME") + " " + ServerDatabase.Value(name, "LAST_NAME")).Trim());
                }
                t.AcceptChanges();
                return t;
            });
        }

        public void SaveRadiologistAssignment(RadiologistAssignment aAssignment) { Call("SaveRadiologistAssignment", new object[] { aAssignment }, () => { Db.Save(aAssignment); }); }

        /// <summary>
        /// The link group that a study's saved linked reports make (read before the save, applied after it): the study and
        /// each study whose LINKED_REPORT row is added share one LINKED_ID (the study's own, or a new one) on their PPS and
        /// worklist rows; a study whose row is deleted leaves the group, and the study too once no other is linked to it.
        /// </summary>
        private static Action LinkGroupChanges(DataSetContainer aContainer)
        {
            PPSDetail detail = aContainer.ppsDetail;
            if (detail == null || detail.PPS.Count == 0 || detail.LINKED_REPORT.GetChanges() == null)
                return () => { };
            object owner = detail.PPS[0]["PPS_KEY", detail.PPS[0].RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current];
            var linked = detail.LINKED_REPORT.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => r["PPS_KEY"]).Where(k => !ServerDatabase.SameValue(k, owner)).ToList();
            var unlinked = detail.LINKED_REPORT.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Deleted).Select(r => r["PPS_KEY", DataRowVersion.Original]).ToList();
            return () =>
            {
                // A LINKED_ID of 0 is no group (an unlinked study).
                object current = ServerDatabase.Value(QARow("PPS", owner), "LINKED_ID");
                object group = linked.Count == 0 ? DBNull.Value : current != null && Convert.ToDecimal(current) != 0 ? current : Db.NextKey("SITE_WORKLIST", "LINKED_ID");
                foreach (object pps in unlinked.Concat(new[] { owner }).Concat(linked))
                {
                    object value = unlinked.Contains(pps) ? DBNull.Value : group;
                    Db.Update("PPS", "PPS_KEY", pps, "LINKED_ID", value);
                    Db.Update("SITE_WORKLIST", "PPS_KEY", pps, "LINKED_ID", value);
                }
            };
        }

        /// <summary>A study's detail lists the linked reports of its whole link group (the studies of its LINKED_ID).</summary>
        private static PPSDetail WithLinkedReports(PPSDetail aDetail)
        {
            bool enforce = aDetail.EnforceConstraints;
            aDetail.EnforceConstraints = false;
            foreach (PPSDetail.PPSRow pps in aDetail.PPS.Where(p => !p.IsLINKED_IDNull() && p.LINKED_ID != 0).ToList())
                foreach (DataRow member in Db.Find("PPS", "LINKED_ID", pps.LINKED_ID).Where(m => !ServerDatabase.SameValue(m["PPS_KEY"], pps.PPS_KEY)))
                    foreach (DataRow linked in Db.Find("LINKED_REPORT", "PPS_KEY", member["PPS_KEY"]))
                        if (aDetail.LINKED_REPORT.FindByPPS_KEY(Convert.ToDecimal(linked["PPS_KEY"])) == null)
                            ServerDatabase.CopyRow(linked, aDetail.LINKED_REPORT);
            aDetail.AcceptChanges();
            aDetail.EnforceConstraints = enforce;
            return aDetail;
        }

        /// <summary>
        /// The patient's studies that a study may be linked with: their worklist rows, with every
        /// column that link contexts need (empty where the server has no value).
        /// </summary>
        public GridDataContainer GetLinkCandidates(decimal aPatientPK)
        {
            return Call("GetLinkCandidates", new object[] { aPatientPK }, () =>
            {
                DataRow[] rows = Db.Find("SITE_WORKLIST", "PATIENT_PERSON_KEY", aPatientPK);
                DataSet ds = RowsAsDataSet("LinkCandidates", "SITE_WORKLIST", rows);
                DataTable t = ds.Tables["SITE_WORKLIST"];
                foreach (string column in new[] { "SITE_WORKLIST_KEY", "STATUS_KEY", "ORDER_KEY", "SPS_ID", "SPS_CODE_KEY", "PPS_KEY", "REPORT_KEY", "LINKED_ID", "DICTATION_KEY", "MESSAGE_CR_KEY",
                    "PATIENT_PERSON_KEY", "VERIFIED1_BY_RESOURCE_ID_KEY", "VERIFIED2_BY_RESOURCE_ID_KEY", "VERIFIED3_BY_RESOURCE_ID_KEY" })
                {
                    if (!t.Columns.Contains(column))
                        t.Columns.Add(column, typeof(decimal));
                }
                foreach (string column in new[] { "ADDENDUM", "PATIENT_ID", "LAST_NAME", "FIRST_NAME", "DECEASED", "VISIT_NUMBER",
                    "MODALITY_LOCATION", "STATUS", "PROCEDURE_DESCRIPTION", "MODALITY_TYPE", "PERFORMING_TECH", "PACS_ACCESSION_NUMBER" })
                {
                    if (!t.Columns.Contains(column))
                        t.Columns.Add(column, typeof(string));
                }
                if (!t.Columns.Contains("PERFORMED_DATE"))
                    t.Columns.Add("PERFORMED_DATE", typeof(DateTime));
                foreach (DataRow r in t.Rows)
                {
                    DataRow pps = ServerDatabase.Value(r, "PPS_KEY") == null ? null : QARow("PPS", r["PPS_KEY"]);
                    if (pps != null && ServerDatabase.Value(r, "REPORT_KEY") == null && ServerDatabase.Value(pps, "REPORT_KEY") != null)
                        r["REPORT_KEY"] = pps["REPORT_KEY"];
                    // The columns the link manager shows, so that the candidates can be told apart.
                    DataRow modality = QARow("MODALITY", ServerDatabase.Value(r, "MODALITY_KEY"));
                    r["PERFORMED_DATE"] = ServerDatabase.Value(pps, "START_DATETIME") ?? ServerDatabase.Value(r, "START_DATETIME") ?? DBNull.Value;
                    r["MODALITY_LOCATION"] = ServerDatabase.Value(modality, "DESCRIPTION") ?? DBNull.Value;
                    r["MODALITY_TYPE"] = ServerDatabase.Value(modality, "MODALITY_TYPE_CODE") ?? DBNull.Value;
                    r["STATUS"] = ServerDatabase.Value(QARow("STATUS", ServerDatabase.Value(r, "STATUS_KEY")), "NAME") ?? DBNull.Value;
                    r["PROCEDURE_DESCRIPTION"] = ServerDatabase.Value(r, "DESCRIPTION") ?? DBNull.Value;
                    r["PACS_ACCESSION_NUMBER"] = ServerDatabase.Value(r, "ACCESSION_NUMBER") ?? DBNull.Value;
                    object tech = ServerDatabase.Value(pps, "PRIMARY_TECH_PERSON_KEY");
                    r["PERFORMING_TECH"] = tech == null ? (object)DBNull.Value : PersonName(tech);
                    if (ServerDatabase.Value(r, "VISIT_NUMBER") == null)
                        r["VISIT_NUMBER"] = ServerDatabase.Value(QARow("VISIT", ServerDatabase.Value(r, "VISIT_KEY")), "VISIT_NUMBER") ?? DBNull.Value;
                }
                ds.AcceptChanges();
                return (GridDataContainer)new PagedDataContainer { DataSet = ds, EntireRowsCount = rows.Length, PageNumber = 1, RowsPerPage = Math.Max(rows.Length, 1) };
            });
        }

        /// <summary>
        /// The patients that a saved condition query (PATIENT_SEARCH_CRITERIA.CRITERIA, a filter over
        /// the patients' conditions) finds: one row per matching condition, with the patient's ID and name.
        /// </summary>
        public PatientListContainer getConditionList(decimal aConditionKey, int aPage)
        {
            return Call("getConditionList", new object[] { aConditionKey, aPage }, () =>
            {
                DataTable list = new DataTable("PATIENT_LIST");
                list.Columns.Add("PATIENT_PERSON_KEY", typeof(decimal));
                foreach (string column in new[] { "PATIENT_ID", "LAST_NAME", "FIRST_NAME", "BIRTH_DATE", "LAB_TYPE", "LAB_VALUE", "LAB_CODE", "MEDICATION_TYPE", "PROBLEM_TYPE", "PROBLEM_CODE" })
                    list.Columns.Add(column, typeof(string));
                DataRow query = Db.Find("PATIENT_SEARCH_CRITERIA", "PATIENT_SEARCH_CRITERIA_KEY", aConditionKey).FirstOrDefault();
                string criteria = ServerDatabase.Value(query, "CRITERIA") as string;
                DataTable conditions = Db.Table("PATIENT_CONDITION");
                if (!string.IsNullOrEmpty(criteria) && conditions != null)
                {
                    foreach (DataRow condition in conditions.Select(criteria))
                    {
                        object person = condition["PATIENT_PERSON_KEY"];
                        DataRow id = Db.Find("PATIENT_ID_LIST", "PATIENT_PERSON_KEY", person).OrderByDescending(r => Convert.ToString(ServerDatabase.Value(r, "PRIMARY")) == "Y").FirstOrDefault();
                        DataRow name = Db.Find("PERSON", "PERSON_KEY", person).FirstOrDefault();
                        DataRow row = list.NewRow();
                        row["PATIENT_PERSON_KEY"] = person;
                        row["PATIENT_ID"] = ServerDatabase.Value(id, "PATIENT_ID") ?? DBNull.Value;
                        foreach (string column in new[] { "LAST_NAME", "FIRST_NAME", "BIRTH_DATE" })
                            row[column] = ServerDatabase.Value(name, column) ?? DBNull.Value;
                        foreach (string column in new[] { "LAB_TYPE", "LAB_VALUE", "LAB_CODE", "MEDICATION_TYPE", "PROBLEM_TYPE", "PROBLEM_CODE" })
                            row[column] = conditions.Columns.Contains(column) ? condition[column] : DBNull.Value;
                        list.Rows.Add(row);
                    }
                }
                DataSet ds = new DataSet("PatientList");
                ds.Tables.Add(list);
                ds.AcceptChanges();
                return new PatientListContainer { PatientList = ds, PageNum = 1, RowsPerPage = list.Rows.Count, TotalCount = list.Rows.Count };
            });
        }

        /// <summary>Queues (added rows) or removes (deleted rows) application server task schedules.</summary>
        public void EnDeQueueScheduleTask(DataTable aSchedules)
        {
            Call("EnDeQueueScheduleTask", new object[] { aSchedules }, () =>
            {
                if (aSchedules == null)
                    return;
                DataSet holder = aSchedules.DataSet ?? new DataSet("Schedules");
                if (aSchedules.DataSet == null)
                    holder.Tables.Add(aSchedules);
                Db.Save(holder);
            });
        }
    }
}
