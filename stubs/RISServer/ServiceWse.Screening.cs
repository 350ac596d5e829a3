// In-process stand-in for the RIS application server: the web methods of mammography screening
// that select patients (the saved mammo filters and the screening population).
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        #region screening groups and batches

        /// <summary>A screening group with its batches, patients and imports (empty for a key of zero or below).</summary>
        public MammoScreeningGroup getMammoScreeningGroup(decimal aGroupKey)
        {
            return Call("getMammoScreeningGroup", new object[] { aGroupKey }, () => ScreeningGroups(aGroupKey <= 0 ? new object[0] : new object[] { aGroupKey }));
        }

        /// <summary>Every screening group (MAMMO_GROUP rows, with the patients found and booked).</summary>
        public MammoScreeningGroup getDataByMammoGroup()
        {
            return Call("getDataByMammoGroup", new object[0], () => ScreeningGroups(Db.Rows("MAMMO_GROUP").Select(r => r["MAMMO_GROUP_KEY"]).ToArray()));
        }

        /// <summary>One batch (MAMMO_BATCH row) with its patients.</summary>
        public MammoScreeningGroup getMammoBatchData(decimal aBatchKey)
        {
            return Call("getMammoBatchData", new object[] { aBatchKey }, () =>
            {
                MammoScreeningGroup g = new MammoScreeningGroup();
                g.EnforceConstraints = false;
                foreach (DataRow r in Db.Find("MAMMO_BATCH", "MAMMO_BATCH_KEY", aBatchKey))
                    ServerDatabase.CopyRow(r, g.MAMMO_BATCH);
                foreach (DataRow r in Db.Find("MAMMO_PATIENT", "MAMMO_BATCH_KEY", aBatchKey))
                    ServerDatabase.CopyRow(r, g.MAMMO_PATIENT);
                g.AcceptChanges();
                return g;
            });
        }

        private static MammoScreeningGroup ScreeningGroups(object[] aGroupKeys)
        {
            MammoScreeningGroup g = new MammoScreeningGroup();
            g.EnforceConstraints = false;
            if (aGroupKeys.Length == 0)
                return g;
            Db.EnsureTable(g.MAMMO_GROUP);
            foreach (DataRow r in Db.Find("MAMMO_GROUP", "MAMMO_GROUP_KEY", aGroupKeys))
            {
                DataRow row = ServerDatabase.CopyRow(r, g.MAMMO_GROUP);
                DataRow[] patients = Db.Find("MAMMO_PATIENT", "MAMMO_GROUP_KEY", r["MAMMO_GROUP_KEY"]);
                row["SUM_FOUND"] = patients.Length;
                row["SUM_BOOKED"] = patients.Count(p => ServerDatabase.Value(p, "SPS_ID") != null);
            }
            foreach (DataRow r in Db.Find("MAMMO_BATCH", "MAMMO_GROUP_KEY", aGroupKeys))
                ServerDatabase.CopyRow(r, g.MAMMO_BATCH);
            foreach (DataRow r in Db.Find("MAMMO_PATIENT", "MAMMO_GROUP_KEY", aGroupKeys))
                ServerDatabase.CopyRow(r, g.MAMMO_PATIENT);
            foreach (DataRow r in Db.Find("MAMMO_IMPORT", "MAMMO_GROUP_KEY", aGroupKeys))
                ServerDatabase.CopyRow(r, g.MAMMO_IMPORT);
            g.AcceptChanges();
            return g;
        }

        /// <summary>Stores a group (and its batches and patients); returns the group's key.</summary>
        public decimal updateMammoGroup(MammoScreeningGroup aGroup)
        {
            return Call("updateMammoGroup", new object[] { aGroup }, () =>
            {
                DataRow first = aGroup.MAMMO_GROUP.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
                if (first != null && first.RowState == DataRowState.Added && string.IsNullOrWhiteSpace(Convert.ToString(first["DESCRIPTION"])))
                    first["DESCRIPTION"] = "Screening group " + DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
                foreach (DataRow r in aGroup.MAMMO_PATIENT.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Deleted).ToArray())
                    ReleaseImport(Convert.ToDecimal(r["MAMMO_PATIENT_KEY", DataRowVersion.Original]));
                Db.Save(aGroup);
                return first == null ? -1m : Convert.ToDecimal(first["MAMMO_GROUP_KEY"]);
            });
        }

        public void DeleteMammoGroup(decimal aGroupKey)
        {
            Call("DeleteMammoGroup", new object[] { aGroupKey }, () =>
            {
                foreach (DataRow r in Db.Find("MAMMO_IMPORT", "MAMMO_GROUP_KEY", aGroupKey))
                    r["MAMMO_GROUP_KEY"] = DBNull.Value;
                Db.Delete("MAMMO_PATIENT", "MAMMO_GROUP_KEY", aGroupKey);
                Db.Delete("MAMMO_BATCH", "MAMMO_GROUP_KEY", aGroupKey);
                Db.Delete("MAMMO_GROUP", "MAMMO_GROUP_KEY", aGroupKey);
            });
        }

        /// <summary>Puts the imported screening candidates into the group: a MAMMO_PATIENT row each.</summary>
        public void assignImportToGroup(decimal[] aImportKeys, decimal aGroupKey)
        {
            Call("assignImportToGroup", new object[] { aImportKeys, aGroupKey }, () =>
            {
                if (Db.Find("MAMMO_GROUP", "MAMMO_GROUP_KEY", aGroupKey).Length == 0)
                    throw Fault("MammoGroupNotFoundException: there is no screening group " + aGroupKey + ".");
                Db.EnsureTable(new MammoScreeningGroup().MAMMO_PATIENT);
                foreach (decimal key in aImportKeys)
                {
                    DataRow import = Db.Find("MAMMO_IMPORT", "MAMMO_IMPORT_KEY", key).FirstOrDefault();
                    if (import == null)
                        continue;
                    object group = ServerDatabase.Value(import, "MAMMO_GROUP_KEY");
                    if (group != null && !ServerDatabase.SameValue(group, aGroupKey))
                        throw Fault("MammoImportInGroupException: screening candidate " + key + " is already in group " + group + ".");
                    import["MAMMO_GROUP_KEY"] = aGroupKey;
                    if (Db.Find("MAMMO_PATIENT", "MAMMO_IMPORT_KEY", key).Length == 0)
                        Db.Insert("MAMMO_PATIENT", new Dictionary<string, object>
                        {
                            { "MAMMO_PATIENT_KEY", Db.NextKey("MAMMO_PATIENT", "MAMMO_PATIENT_KEY") }, { "MAMMO_IMPORT_KEY", key },
                            { "PATIENT_PERSON_KEY", import["PATIENT_PERSON_KEY"] }, { "MAMMO_GROUP_KEY", aGroupKey }
                        });
                }
            });
        }

        /// <summary>Takes the imported screening candidates out of the group again (unless booked).</summary>
        public void RemoveImportFromGroup(decimal[] aImportKeys, decimal aGroupKey)
        {
            Call("RemoveImportFromGroup", new object[] { aImportKeys, aGroupKey }, () =>
            {
                foreach (decimal key in aImportKeys)
                    foreach (DataRow p in Db.Find("MAMMO_PATIENT", "MAMMO_IMPORT_KEY", key).Where(p => ServerDatabase.SameValue(ServerDatabase.Value(p, "MAMMO_GROUP_KEY"), aGroupKey)).ToArray())
                        RemoveGroupPatient(p);
            });
        }

        /// <summary>Takes the patients (person keys) out of the group (unless booked).</summary>
        public void removePersonKeysFromMammoScreeningGroup(decimal[] aPersonKeys, decimal aGroupKey)
        {
            Call("removePersonKeysFromMammoScreeningGroup", new object[] { aPersonKeys, aGroupKey }, () =>
            {
                foreach (DataRow p in Db.Find("MAMMO_PATIENT", "PATIENT_PERSON_KEY", aPersonKeys.Cast<object>().ToArray()).Where(p => ServerDatabase.SameValue(ServerDatabase.Value(p, "MAMMO_GROUP_KEY"), aGroupKey)).ToArray())
                    RemoveGroupPatient(p);
            });
        }

        private static void RemoveGroupPatient(DataRow aPatient)
        {
            if (ServerDatabase.Value(aPatient, "SPS_ID") != null)
                throw Fault("MammoPatientBookedException: patient " + aPatient["PATIENT_PERSON_KEY"] + " is already booked and stays in the group.");
            ReleaseImport(Convert.ToDecimal(aPatient["MAMMO_PATIENT_KEY"]));
            aPatient.Table.Rows.Remove(aPatient);
        }

        private static void ReleaseImport(decimal aMammoPatientKey)
        {
            DataRow p = Db.Find("MAMMO_PATIENT", "MAMMO_PATIENT_KEY", aMammoPatientKey).FirstOrDefault();
            object import = ServerDatabase.Value(p, "MAMMO_IMPORT_KEY");
            if (import != null)
                Db.Update("MAMMO_IMPORT", "MAMMO_IMPORT_KEY", import, "MAMMO_GROUP_KEY", DBNull.Value);
        }

        /// <summary>
        /// The patients of a group, one row each with their name and booking: those in no batch yet
        /// (aBatchKey zero or below) or those of one batch.
        /// </summary>
        public DataSet getMammoGroupPatientListSchema(decimal aGroupKey, decimal aBatchKey)
        {
            return Call("getMammoGroupPatientListSchema", new object[] { aGroupKey, aBatchKey }, () =>
            {
                DataSet ds = new DataSet("MammoGroupPatientList");
                DataTable t = ds.Tables.Add("MAMMO_PATIENT");
                t.Columns.Add("MAMMO_PATIENT_KEY", typeof(decimal));
                t.Columns.Add("PATIENT_PERSON_KEY", typeof(decimal));
                t.Columns.Add("MAMMO_IMPORT_KEY", typeof(decimal));
                t.Columns.Add("MAMMO_GROUP_KEY", typeof(decimal));
                t.Columns.Add("MAMMO_BATCH_KEY", typeof(decimal));
                t.Columns.Add("PATIENT_ID", typeof(string));
                t.Columns.Add("LAST_NAME", typeof(string));
                t.Columns.Add("FIRST_NAME", typeof(string));
                t.Columns.Add("BIRTH_DATE", typeof(DateTime));
                t.Columns.Add("SPS_ID", typeof(decimal));
                t.Columns.Add("START_DATETIME", typeof(DateTime));
                foreach (DataRow p in Db.Find("MAMMO_PATIENT", "MAMMO_GROUP_KEY", aGroupKey))
                {
                    object batch = ServerDatabase.Value(p, "MAMMO_BATCH_KEY");
                    if (aBatchKey > 0 ? !ServerDatabase.SameValue(batch, aBatchKey) : batch != null)
                        continue;
                    DataRow row = t.NewRow();
                    foreach (DataColumn c in t.Columns)
                        if (p.Table.Columns.Contains(c.ColumnName) && p[c.ColumnName] != DBNull.Value)
                            row[c] = ServerDatabase.ConvertTo(p[c.ColumnName], c.DataType);
                    FillPerson(row, p["PATIENT_PERSON_KEY"]);
                    DataRow sps = ServerDatabase.Value(p, "SPS_ID") == null ? null : Db.FindByKey("SPS", p["SPS_ID"]);
                    if (ServerDatabase.Value(sps, "START_DATETIME") != null)
                        row["START_DATETIME"] = sps["START_DATETIME"];
                    t.Rows.Add(row);
                }
                ds.AcceptChanges();
                return ds;
            });
        }

        /// <summary>Writes the person's names, birth date and primary patient ID into the row's same-named columns.</summary>
        private static void FillPerson(DataRow aRow, object aPersonKey)
        {
            DataRow person = Db.Find("PERSON", "PERSON_KEY", aPersonKey).FirstOrDefault();
            foreach (string c in new[] { "LAST_NAME", "FIRST_NAME", "BIRTH_DATE" })
                if (ServerDatabase.Value(person, c) != null && aRow.Table.Columns.Contains(c))
                    aRow[c] = ServerDatabase.ConvertTo(person[c], aRow.Table.Columns[c].DataType);
            DataRow id = Db.Find("PATIENT_ID_LIST", "PATIENT_PERSON_KEY", aPersonKey).OrderBy(r => Convert.ToString(ServerDatabase.Value(r, "PRIMARY")) == "Y" ? 0 : 1).FirstOrDefault();
            if (ServerDatabase.Value(id, "PATIENT_ID") != null && aRow.Table.Columns.Contains("PATIENT_ID"))
                aRow["PATIENT_ID"] = id["PATIENT_ID"];
        }

        /// <summary>Stores the group's new batch and puts the group patients (MAMMO_PATIENT keys) into it; returns the batch key.</summary>
        public decimal assignPatientToBatch(MammoScreeningGroup aGroup, decimal aBatchKey, decimal[] aMammoPatientKeys)
        {
            return Call("assignPatientToBatch", new object[] { aGroup, aBatchKey, aMammoPatientKeys }, () =>
            {
                if (aMammoPatientKeys == null || aMammoPatientKeys.Length == 0)
                    throw Fault("EmptyMammoBatchException: a batch needs at least one patient.");
                var keys = Db.Save(aGroup);
                decimal batch = aBatchKey > 0 ? aBatchKey : keys.ContainsKey("MAMMO_BATCH") && keys["MAMMO_BATCH"].Count > 0 ? keys["MAMMO_BATCH"][0] : aBatchKey;
                if (Db.Find("MAMMO_BATCH", "MAMMO_BATCH_KEY", batch).Length == 0)
                    throw Fault("MammoBatchNotFoundException: there is no batch " + aBatchKey + ".");
                foreach (DataRow p in Db.Find("MAMMO_PATIENT", "MAMMO_PATIENT_KEY", aMammoPatientKeys.Cast<object>().ToArray()))
                    p["MAMMO_BATCH_KEY"] = batch;
                return batch;
            });
        }

        /// <summary>
        /// Books the batch: every batch patient not booked yet gets the study of the template in the
        /// next free time slot (of the slot table) on one of the modalities between the two dates.
        /// </summary>
        public void scheduleMammoBatch(MammoScreeningGroup aGroup, int[] aSchedulerLabels, decimal aBatchKey, decimal[] aModalityKeys, SPSDetail aStudyTemplate, MammoDefaultTimeslot aSlots, DateTime aFrom, DateTime aTo)
        {
            Call("scheduleMammoBatch", new object[] { aGroup, aBatchKey, aModalityKeys, aFrom, aTo }, () =>
            {
                DataRow[] patients = Db.Find("MAMMO_PATIENT", "MAMMO_BATCH_KEY", aBatchKey).Where(p => ServerDatabase.Value(p, "SPS_ID") == null).ToArray();
                SPSDetail proposal = Proposals(patients.Select(p => Convert.ToDecimal(p["PATIENT_PERSON_KEY"])).ToArray(), aSlots, aModalityKeys, aStudyTemplate, aFrom, aTo);
                if (proposal.SPS.Rows.Count < patients.Length)
                    throw Fault("NoFreeTimeslotException: only " + proposal.SPS.Rows.Count + " of " + patients.Length + " patients fit into the free time slots between " + aFrom + " and " + aTo + ".");
                var persons = proposal.REQUESTED_PROCEDURE.Rows.Cast<DataRow>().ToDictionary(r => Convert.ToDecimal(r["REQUESTED_PROCEDURE_ID"]), r => Convert.ToDecimal(r["PATIENT_PERSON_KEY"]));
                List<decimal> bookedFor = proposal.SPS.Rows.Cast<DataRow>().Select(r => persons[Convert.ToDecimal(r["REQUESTED_PROCEDURE_ID"])]).ToList();
                SaveWithStatus(new DataSetContainer { spsDetail = proposal }, "Scheduled");
                for (int i = 0; i < proposal.SPS.Rows.Count; i++)
                {
                    DataRow p = patients.First(x => ServerDatabase.SameValue(x["PATIENT_PERSON_KEY"], bookedFor[i]));
                    p["SPS_ID"] = proposal.SPS.Rows[i]["SPS_ID"];
                    BookOrder(Convert.ToDecimal(proposal.SPS.Rows[i]["SPS_ID"]));
                }
            });
        }

        /// <summary>A booked invitation is an order of its patient: its requested procedure goes into a new order (with an accession number).</summary>
        private static void BookOrder(decimal aSpsId)
        {
            DataRow rp = Db.FindByKey("REQUESTED_PROCEDURE", Db.FindByKey("SPS", aSpsId)["REQUESTED_PROCEDURE_ID"]);
            decimal order = Convert.ToDecimal(Db.Insert("ORDERS", new Dictionary<string, object> { { "PATIENT_PERSON_KEY", rp["PATIENT_PERSON_KEY"] }, { "STATUS_KEY", StatusKey("Ordered") } })["ORDER_KEY"]);
            Db.Update("ORDERS", "ORDER_KEY", order, "ACCESSION_NUMBER", "A" + order);
            Db.Update("REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID", rp["REQUESTED_PROCEDURE_ID"], "ORDER_KEY", order);
            RefreshWorklistRow(aSpsId);
        }

        /// <summary>
        /// Booking proposals for the persons: the study of the template in the free time slots (active
        /// rows of the slot table, each day from aFrom to aTo) on the modalities, one a person in turn.
        /// </summary>
        public DataSetContainer GetMammoMassSearchResults(decimal[] aPersonKeys, int[] aReasons, MammoDefaultTimeslot aSlotData, decimal[] aModalityKeys, SPSDetail aStudyTemplate, DateTime aFrom, DateTime aTo, decimal aScreeningTypeKey, decimal aOrgStructureKey, decimal aMaxResults)
        {
            return Call("GetMammoMassSearchResults", new object[] { aPersonKeys, aModalityKeys, aFrom, aTo }, () =>
                new DataSetContainer { spsDetail = Proposals(aPersonKeys, aSlotData, aModalityKeys, aStudyTemplate, aFrom, aTo) });
        }

        /// <summary>Books the proposals; returns the new SPS ids.</summary>
        public decimal[] SaveMammoMassSearchResults(DataSetContainer dsc, decimal aGroupKey, decimal aBatchKey)
        {
            return Call("SaveMammoMassSearchResults", new object[] { dsc, aGroupKey, aBatchKey }, () =>
            {
                if (dsc == null || dsc.spsDetail == null || dsc.spsDetail.SPS.Rows.Count == 0)
                    throw Fault("EmptyMassSchedulingException: there are no bookings to save.");
                foreach (DataRow sps in dsc.spsDetail.SPS.Rows)
                    if (SlotTaken(Convert.ToDecimal(sps["MODALITY_KEY"]), Convert.ToDateTime(sps["START_DATETIME"]), null))
                        throw Fault("TimeslotTakenException: the slot " + sps["START_DATETIME"] + " was booked meanwhile; search again.");
                var keys = SaveWithStatus(dsc, "Scheduled");
                return keys.ContainsKey("SPS") ? keys["SPS"].ToArray() : new decimal[0];
            });
        }

        private static SPSDetail Proposals(decimal[] aPersonKeys, MammoDefaultTimeslot aSlots, decimal[] aModalityKeys, SPSDetail aTemplate, DateTime aFrom, DateTime aTo)
        {
            SPSDetail result = new SPSDetail();
            result.EnforceConstraints = false;
            if (aPersonKeys == null || aPersonKeys.Length == 0 || aModalityKeys == null || aModalityKeys.Length == 0)
                return result;
            DataRow templateSps = aTemplate == null ? null : aTemplate.SPS.Rows.Cast<DataRow>().FirstOrDefault();
            DataRow templateRp = aTemplate == null ? null : aTemplate.REQUESTED_PROCEDURE.Rows.Cast<DataRow>().FirstOrDefault();
            var slots = (aSlots == null ? new DataRow[0] : aSlots.MAMMO_DEFAULT_TIMESLOT.Rows.Cast<DataRow>())
                .Where(r => r.RowState != DataRowState.Deleted && r["FROM_TIME"] != DBNull.Value && r["TO_TIME"] != DBNull.Value
                            && !"N".Equals(Convert.ToString(r["ACTIVE"]), StringComparison.OrdinalIgnoreCase))
                .Select(r => Tuple.Create(Convert.ToDateTime(r["FROM_TIME"]).TimeOfDay, Convert.ToDateTime(r["TO_TIME"]).TimeOfDay))
                .Where(s => s.Item2 > s.Item1).OrderBy(s => s.Item1).ToList();
            var taken = new List<Tuple<decimal, DateTime>>();
            int next = 0;
            decimal tempKey = -1;
            for (DateTime day = aFrom.Date; day <= aTo.Date && next < aPersonKeys.Length; day = day.AddDays(1))
            {
                foreach (var slot in slots)
                {
                    DateTime start = day + slot.Item1;
                    if (start < aFrom || start + (slot.Item2 - slot.Item1) > aTo)
                        continue;
                    foreach (decimal modality in aModalityKeys)
                    {
                        if (next >= aPersonKeys.Length)
                            break;
                        if (SlotTaken(modality, start, taken))
                            continue;
                        taken.Add(Tuple.Create(modality, start));
                        DataRow rp = result.REQUESTED_PROCEDURE.NewRow();
                        if (templateRp != null)
                            foreach (DataColumn c in templateRp.Table.Columns)
                                if (templateRp[c] != DBNull.Value && rp.Table.Columns.Contains(c.ColumnName))
                                    rp[c.ColumnName] = templateRp[c];
                        rp["REQUESTED_PROCEDURE_ID"] = tempKey;
                        rp["PATIENT_PERSON_KEY"] = aPersonKeys[next];
                        result.REQUESTED_PROCEDURE.Rows.Add(rp);
                        DataRow sps = result.SPS.NewRow();
                        if (templateSps != null)
                            foreach (DataColumn c in templateSps.Table.Columns)
                                if (templateSps[c] != DBNull.Value && sps.Table.Columns.Contains(c.ColumnName))
                                    sps[c.ColumnName] = templateSps[c];
                        sps["SPS_ID"] = tempKey;
                        sps["REQUESTED_PROCEDURE_ID"] = tempKey;
                        sps["MODALITY_KEY"] = modality;
                        sps["START_DATETIME"] = start;
                        if (sps.Table.Columns.Contains("DURATION"))
                            sps["DURATION"] = (decimal)(slot.Item2 - slot.Item1).TotalMinutes;
                        DataRow code = templateSps == null ? null : Db.Find("SPS_CODE", "SPS_CODE_KEY", templateSps["SPS_CODE_KEY"]).FirstOrDefault();
                        if (ServerDatabase.Value(code, "DESCRIPTION") != null && sps.Table.Columns.Contains("DESCRIPTION"))
                            sps["DESCRIPTION"] = code["DESCRIPTION"];
                        result.SPS.Rows.Add(sps);
                        tempKey--;
                        next++;
                    }
                }
            }
            return result;
        }

        /// <summary>True when the modality has a study at that time (on the server or among the proposals).</summary>
        private static bool SlotTaken(decimal aModalityKey, DateTime aStart, List<Tuple<decimal, DateTime>> aProposed)
        {
            if (aProposed != null && aProposed.Any(t => t.Item1 == aModalityKey && t.Item2 == aStart))
                return true;
            return Db.Find("SPS", "MODALITY_KEY", aModalityKey).Any(r => ServerDatabase.Value(r, "START_DATETIME") != null && Convert.ToDateTime(r["START_DATETIME"]) == aStart);
        }

        #endregion

        #region screening population

        /// <summary>
        /// The imported screening candidates not in a group yet that meet the criteria row (the first
        /// row of the first table: AGE_FROM, AGE_TO, LAST_NAME as "value^^ ^^ ^^mode", NOT_SCREENED_SINCE).
        /// One row a candidate, in table "Table"; none is reported as "Zero or null results".
        /// </summary>
        public ScreeningListContainer getScreeningList(DataSet aCriteria)
        {
            return Call("getScreeningList", new object[] { aCriteria }, () =>
            {
                DataRow criteria = aCriteria != null && aCriteria.Tables.Count > 0 && aCriteria.Tables[0].Rows.Count > 0 ? aCriteria.Tables[0].Rows[0] : null;
                Func<string, object> value = c => criteria == null || !criteria.Table.Columns.Contains(c) || criteria[c] == DBNull.Value || Convert.ToString(criteria[c]) == "" ? null : criteria[c];
                DataSet ds = new DataSet("ScreeningList");
                DataTable t = ds.Tables.Add("Table");
                t.Columns.Add("MAMMO_IMPORT_KEY", typeof(decimal));
                t.Columns.Add("PATIENT_PERSON_KEY", typeof(decimal));
                t.Columns.Add("PATIENT_ID", typeof(string));
                t.Columns.Add("LAST_NAME", typeof(string));
                t.Columns.Add("FIRST_NAME", typeof(string));
                t.Columns.Add("BIRTH_DATE", typeof(DateTime));
                t.Columns.Add("LAST_SCREENING_DATE", typeof(DateTime));
                decimal ageFrom, ageTo;
                bool hasFrom = ServerDatabase.TryDecimal(value("AGE_FROM"), out ageFrom), hasTo = ServerDatabase.TryDecimal(value("AGE_TO"), out ageTo);
                string name = Convert.ToString(value("LAST_NAME"));
                string mode = "Starts with...";
                int sep = name.IndexOf("^^ ^^ ^^", StringComparison.Ordinal);
                if (sep >= 0)
                {
                    mode = name.Substring(sep + 8);
                    name = name.Substring(0, sep);
                }
                object since = value("NOT_SCREENED_SINCE");
                foreach (DataRow import in Db.Rows("MAMMO_IMPORT").Where(r => ServerDatabase.Value(r, "MAMMO_GROUP_KEY") == null))
                {
                    DataRow row = t.NewRow();
                    row["MAMMO_IMPORT_KEY"] = import["MAMMO_IMPORT_KEY"];
                    row["PATIENT_PERSON_KEY"] = import["PATIENT_PERSON_KEY"];
                    FillPerson(row, import["PATIENT_PERSON_KEY"]);
                    if (ServerDatabase.Value(import, "LAST_SCREENING_DATE") != null)
                        row["LAST_SCREENING_DATE"] = import["LAST_SCREENING_DATE"];
                    if (hasFrom || hasTo)
                    {
                        if (row["BIRTH_DATE"] == DBNull.Value)
                            continue;
                        DateTime born = (DateTime)row["BIRTH_DATE"];
                        int age = DateTime.Today.Year - born.Year - (born.Date > DateTime.Today.AddYears(born.Year - DateTime.Today.Year) ? 1 : 0);
                        if ((hasFrom && age < ageFrom) || (hasTo && age > ageTo))
                            continue;
                    }
                    if (name != "" && !NameMatches(Convert.ToString(row["LAST_NAME"]), name, mode))
                        continue;
                    if (since != null && row["LAST_SCREENING_DATE"] != DBNull.Value && (DateTime)row["LAST_SCREENING_DATE"] >= Convert.ToDateTime(since))
                        continue;
                    t.Rows.Add(row);
                }
                if (t.Rows.Count == 0)
                    throw Fault("Zero or null results for the screening search.");
                ds.AcceptChanges();
                return new ScreeningListContainer { ScreeningList = ds, PageNum = 1, RowsPerPage = t.Rows.Count, TotalCount = t.Rows.Count };
            });
        }

        private static bool NameMatches(string aName, string aPattern, string aMode)
        {
            string pattern = aPattern.Replace("''", "'");
            if (pattern.Contains("%") || pattern.Contains("_"))
            {
                string regex = "^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
                return Regex.IsMatch(aName, regex, RegexOptions.IgnoreCase);
            }
            if (aMode == "Whole")
                return string.Equals(aName, pattern, StringComparison.OrdinalIgnoreCase);
            return aName.StartsWith(pattern, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region mammo filters

        /// <summary>
        /// The patients that match a saved mammo filter: aWhereClause is the filter's conditions as
        /// the database's where clause over TABLE.COLUMN (PERSON and PATIENT); empty gives every
        /// patient. One row a patient: the PERSON columns, then PATIENT's.
        /// </summary>
        public DataSet getMammoFilterPatients(string aWhereClause)
        {
            return Call("getMammoFilterPatients", new object[] { aWhereClause }, () =>
            {
                DataTable joined = PatientView();
                DataSet result = new DataSet("MammoFilterPatients");
                DataTable t = new DataTable("PATIENT_LIST");
                foreach (DataColumn c in joined.Columns)
                {
                    string name = c.ColumnName.Substring(c.ColumnName.IndexOf('.') + 1);
                    if (!t.Columns.Contains(name))
                        t.Columns.Add(name, c.DataType);
                }
                result.Tables.Add(t);
                string filter = ToDataViewFilter(aWhereClause);
                foreach (DataRow r in joined.Select(filter))
                {
                    DataRow row = t.NewRow();
                    foreach (DataColumn c in joined.Columns)
                    {
                        string name = c.ColumnName.Substring(c.ColumnName.IndexOf('.') + 1);
                        if (row[name] == DBNull.Value)
                            row[name] = r[c];
                    }
                    t.Rows.Add(row);
                }
                result.AcceptChanges();
                return result;
            });
        }

        /// <summary>Every patient as one row whose columns are named TABLE.COLUMN (PERSON, PATIENT).</summary>
        private static DataTable PatientView()
        {
            DataTable view = new DataTable("PATIENT_VIEW");
            view.CaseSensitive = false;
            DataTable person = Db.Table("PERSON"), patient = Db.Table("PATIENT");
            foreach (DataTable source in new[] { person, patient })
                if (source != null)
                    foreach (DataColumn c in source.Columns)
                        view.Columns.Add(source.TableName + "." + c.ColumnName, c.DataType);
            if (person == null || patient == null)
                return view;
            foreach (DataRow p in patient.Rows)
            {
                DataRow who = Db.Find("PERSON", "PERSON_KEY", p["PATIENT_PERSON_KEY"]).FirstOrDefault();
                if (who == null)
                    continue;
                DataRow row = view.NewRow();
                foreach (DataColumn c in person.Columns)
                    row["PERSON." + c.ColumnName] = who[c];
                foreach (DataColumn c in patient.Columns)
                    row["PATIENT." + c.ColumnName] = p[c];
                view.Rows.Add(row);
            }
            return view;
        }

        /// <summary>
        /// The database's where clause of a mammo filter in the DataView filter language: TABLE.COLUMN
        /// becomes [TABLE.COLUMN], UPPER(x) x (the view compares case-blind), != &lt;&gt;, and
        /// TO_DATE('dd/MM/yyyy', ...) a date literal. Quoted values are left as they are.
        /// </summary>
        internal static string ToDataViewFilter(string aWhereClause)
        {
            if (string.IsNullOrWhiteSpace(aWhereClause))
                return string.Empty;
            string text = Regex.Replace(aWhereClause, @"TO_DATE\('([^']*)'\s*,\s*'[^']*'\)", m =>
            {
                DateTime d = DateTime.ParseExact(m.Groups[1].Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                return "#" + d.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "#";
            }, RegexOptions.IgnoreCase);
            StringBuilder sb = new StringBuilder();
            string[] parts = text.Split('\'');
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                    sb.Append('\'');
                string part = parts[i];
                if (i % 2 == 0)
                {
                    part = Regex.Replace(part, @"\bUPPER\s*\(", "(", RegexOptions.IgnoreCase);
                    part = part.Replace("!=", "<>");
                    part = Regex.Replace(part, @"\b([A-Za-z_][A-Za-z0-9_]*)\.([A-Za-z_][A-Za-z0-9_]*)\b", "[$1.$2]");
                }
                sb.Append(part);
            }
            return sb.ToString();
        }

        #endregion
    }
}
