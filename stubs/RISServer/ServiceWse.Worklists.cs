// In-process stand-in for the RIS application server: the worklists. A named worklist is a row of
// the WORKLIST_SPEC table; its FILTER_EXPRESSION (a DataTable filter over SITE_WORKLIST columns,
// kept in the server's seed data) chooses the rows, which are then sorted and paged as the call asks.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>The worklist rows that match the named worklist's filter, and the column filter if any.</summary>
        protected static DataRow[] WorklistRows(string worklistName, string filterColumn, object filterValue)
        {
            DataTable wl = Db.Table("SITE_WORKLIST");
            if (wl == null)
                return new DataRow[0];
            // A row's STATUS is the name of its status, as the worklists show, filter and sort it.
            if (!wl.Columns.Contains("STATUS"))
                wl.Columns.Add("STATUS", typeof(string));
            foreach (DataRow r in wl.Rows)
                r["STATUS"] = ServerDatabase.Value(Db.Find("STATUS", "STATUS_KEY", r["STATUS_KEY"]).FirstOrDefault(), "NAME") ?? DBNull.Value;
            wl.AcceptChanges();
            string expression = WorklistFilterExpression(Db.Find("WORKLIST_SPEC", "WORKLIST_NAME", worklistName).FirstOrDefault());
            IEnumerable<DataRow> rows = string.IsNullOrEmpty(expression) ? wl.Rows.Cast<DataRow>() : wl.Select(expression);
            // A date without a time chooses the rows of that day.
            if (!string.IsNullOrEmpty(filterColumn) && wl.Columns.Contains(filterColumn) && filterValue is DateTime && ((DateTime)filterValue).TimeOfDay == TimeSpan.Zero)
                rows = rows.Where(r => { DateTime d; return DateTime.TryParse(Convert.ToString(r[filterColumn], System.Globalization.CultureInfo.CurrentCulture), out d) && d.Date == ((DateTime)filterValue).Date; });
            else if (!string.IsNullOrEmpty(filterColumn) && wl.Columns.Contains(filterColumn))
                rows = rows.Where(r => ServerDatabase.SameValue(r[filterColumn], filterValue));
            return rows.ToArray();
        }

        /// <summary>
        /// The rows in the order the filter's SORT table asks (COLUMN_NAME, DESCENDING; the first
        /// entry sorts first), as a paged worklist sorts on the server.
        /// </summary>
        protected static DataRow[] Sorted(DataRow[] rows, WorklistFilter filter)
        {
            rows = Filtered(rows, filter);
            DataTable sort = filter == null ? null : filter.Tables["SORT"];
            if (rows.Length == 0)
                return rows;
            // Unsorted, the rows come in their original order: by SITE_WORKLIST_KEY, the order the client's grid keeps by default.
            if (sort == null || sort.Rows.Count == 0)
                return rows[0].Table.Columns.Contains("SITE_WORKLIST_KEY") ? rows.OrderBy(r => r["SITE_WORKLIST_KEY"] as decimal?).ToArray() : rows;
            IOrderedEnumerable<DataRow> ordered = null;
            foreach (DataRow entry in sort.Rows)
            {
                string column = Convert.ToString(entry["COLUMN_NAME"]);
                if (!rows[0].Table.Columns.Contains(column))
                    continue;
                bool descending = entry["DESCENDING"] is bool && (bool)entry["DESCENDING"];
                Func<DataRow, object> key = r => r[column] == DBNull.Value ? null : r[column];
                if (ordered == null)
                    ordered = descending ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default);
                else
                    ordered = descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default);
            }
            return ordered == null ? rows : ordered.ToArray();
        }

        /// <summary>
        /// The rows that meet every condition of the filter's FILTER table (COLUMN_NAME, OPERATOR, VALUE:
        /// the filter row of a paged worklist). Text is compared without case; a date without a time
        /// stands for its day.
        /// </summary>
        private static DataRow[] Filtered(DataRow[] rows, WorklistFilter filter)
        {
            DataTable conditions = filter == null ? null : filter.Tables["FILTER"];
            if (conditions == null || rows.Length == 0)
                return rows;
            DataTable table = rows[0].Table;
            foreach (DataRow c in conditions.Rows)
            {
                string column = Convert.ToString(c["COLUMN_NAME"]), op = Convert.ToString(c["OPERATOR"]), value = Convert.ToString(c["VALUE"]);
                if (!table.Columns.Contains(column) || value.Length == 0)
                    continue;
                rows = rows.Where(r => Meets(r[column], op, value)).ToArray();
            }
            return rows;
        }

        private static bool Meets(object cell, string op, string value)
        {
            DateTime day;
            int order;
            if (cell is DateTime && DateTime.TryParse(value, out day))
                order = day.TimeOfDay == TimeSpan.Zero ? ((DateTime)cell).Date.CompareTo(day) : ((DateTime)cell).CompareTo(day);
            else if (cell is decimal || cell is int || cell is long || cell is double)
            {
                decimal number;
                order = decimal.TryParse(value, out number) ? Convert.ToDecimal(cell).CompareTo(number) : 1;
            }
            else
                order = string.Compare(Convert.ToString(cell), value, StringComparison.CurrentCultureIgnoreCase);
            string text = Convert.ToString(cell, System.Globalization.CultureInfo.CurrentCulture).ToLower();
            string operand = value.ToLower();
            switch (op)
            {
                case "NotEquals": return order != 0;
                case "LessThan": return order < 0;
                case "LessThanOrEqualTo": return order <= 0;
                case "GreaterThan": return order > 0;
                case "GreaterThanOrEqualTo": return order >= 0;
                case "StartsWith": return text.StartsWith(operand);
                case "DoesNotStartWith": return !text.StartsWith(operand);
                case "EndsWith": return text.EndsWith(operand);
                case "DoesNotEndWith": return !text.EndsWith(operand);
                case "Contains": return text.Contains(operand);
                case "DoesNotContain": return !text.Contains(operand);
                case "Like": return System.Text.RegularExpressions.Regex.IsMatch(text, "^" + System.Text.RegularExpressions.Regex.Escape(operand).Replace("\\*", ".*").Replace("\\?", ".") + "$");
                default: return order == 0;
            }
        }

        /// <summary>A page of rows, as the SITE_WORKLIST table of the container's DataSet.</summary>
        protected static T Page<T>(DataRow[] rows, int page, int rowsPerPage) where T : WorklistContainer, new()
        {
            T wc = new T();
            if (rowsPerPage <= 0)
                rowsPerPage = 100;
            if (page <= 0)
                page = 1;
            wc.PageNum = page;
            wc.RowsPerPage = rowsPerPage;
            wc.TotalCount = rows.Length;
            wc.EntireWorklistRowsCount = rows.Length;
            wc.WorklistDataLastUpdated = mWorklistsChanged;
            wc.Worklist = RowsAsDataSet("Worklist", "SITE_WORKLIST", rows.Skip((page - 1) * rowsPerPage).Take(rowsPerPage));
            // The program reads a row's last change as LAST_UPDATE_DATE (a screen's peek at its next study).
            DataTable t = wc.Worklist.Tables[0];
            if (t.Columns.Contains("LAST_UPDATED") && !t.Columns.Contains("LAST_UPDATE_DATE"))
            {
                t.Columns.Add("LAST_UPDATE_DATE", typeof(DateTime));
                foreach (DataRow r in t.Rows)
                    r["LAST_UPDATE_DATE"] = ServerDatabase.ConvertTo(r["LAST_UPDATED"], typeof(DateTime));
                t.AcceptChanges();
            }
            return wc;
        }

        private static int RowsPerPage(string worklistName)
        {
            object rpp = ServerDatabase.Value(Db.Find("WORKLIST_SPEC", "WORKLIST_NAME", worklistName).FirstOrDefault(), "ROWS_PER_PAGE");
            return rpp == null ? 100 : Convert.ToInt32(rpp);
        }

        public WorklistContainer getSiteWorklist(string aWorklistName, decimal aSection, WorklistFilter aFilter, int aPage)
        {
            return Call("getSiteWorklist", new object[] { aWorklistName, aSection, aFilter, aPage }, () => (WorklistContainer)Page<WorklistContainer>(Sorted(WorklistRows(aWorklistName, null, null), aFilter), aPage, RowsPerPage(aWorklistName)));
        }

        public SITE_WORKLIST getSiteWorklistByFilter(string aWorklistName, decimal aSection, string aColumnName, object aValue, WorklistFilter aFilter, int aPage)
        {
            return Call("getSiteWorklistByFilter", new object[] { aWorklistName, aSection, aColumnName, aValue, aFilter, aPage }, () => Page<SITE_WORKLIST>(Sorted(WorklistRows(aWorklistName, aColumnName, aValue), aFilter), aPage, RowsPerPage(aWorklistName)));
        }

        /// <summary>Several worklists in one call; each answers with the requested columns only.</summary>
        public WorklistContainer[] getSiteWorklists(WorklistRequest[] aRequests)
        {
            return Call("getSiteWorklists", new object[] { aRequests }, () => aRequests.Select(req =>
            {
                WorklistContainer wc = Page<WorklistContainer>(Sorted(WorklistRows(req.WorkListName, req.FilterColumnName, req.FilterColumnValue), req.dsFilter), req.page, RowsPerPage(req.WorkListName));
                wc.Filter = req.dsFilter;
                if (req.ColumnsToRetrieve != null && req.ColumnsToRetrieve.Length > 0)
                {
                    DataTable t = wc.Worklist.Tables[0];
                    var keep = new HashSet<string>(req.ColumnsToRetrieve.Select(c => c.ColumnName));
                    foreach (DataColumn c in t.Columns.Cast<DataColumn>().ToList())
                        if (!keep.Contains(c.ColumnName) && !IsKeyName(c.ColumnName) && c.ColumnName != "LAST_NAME" && c.ColumnName != "FIRST_NAME")
                            t.Columns.Remove(c);
                }
                return wc;
            }).ToArray());
        }

        private static DataRow[] ConferenceRows(decimal conferenceKey, DateTime? date)
        {
            var keys = Db.Find("CONFERENCE_STUDY", "CONFERENCE_KEY", conferenceKey)
                .Where(r => date == null || !(ServerDatabase.Value(r, "CONFERENCE_DATE") is DateTime) || ((DateTime)r["CONFERENCE_DATE"]).Date == date.Value.Date)
                .Select(r => r["SITE_WORKLIST_KEY"]).ToArray();
            return Db.Find("SITE_WORKLIST", "SITE_WORKLIST_KEY", keys);
        }

        public WorklistContainer getConferenceWorklist(decimal aConferenceKey, WorklistFilter aFilter, int aPage)
        {
            return Call("getConferenceWorklist", new object[] { aConferenceKey, aFilter, aPage }, () => ConferenceWorklist(aConferenceKey, null, aPage));
        }

        public WorklistContainer getConferenceWorklistByDate(decimal aConferenceKey, DateTime aDate, WorklistFilter aFilter, int aPage)
        {
            return Call("getConferenceWorklistByDate", new object[] { aConferenceKey, aDate, aFilter, aPage }, () => ConferenceWorklist(aConferenceKey, aDate, aPage));
        }

        public WorklistContainer getQAeWorklist(decimal aQAWorklistKey, WorklistFilter aFilter, int aPage)
        {
            return Call("getQAeWorklist", new object[] { aQAWorklistKey, aFilter, aPage }, () =>
            {
                var keys = Db.Find("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", aQAWorklistKey).Select(r => r["PPS_KEY"]).ToArray();
                WorklistContainer wc = Page<WorklistContainer>(Db.Find("SITE_WORKLIST", "PPS_KEY", keys), aPage, 100);
                // A QA worklist's row shows the supervisor set on its study's audit.
                DataTable t = wc.Worklist.Tables[0];
                t.Columns.Add("SUPERVISOR", typeof(string));
                foreach (DataRow r in t.Rows)
                {
                    object supervisor = ServerDatabase.Value(QAGeneralAudit(Convert.ToDecimal(r["PPS_KEY"])), "SUPERVISOR_PERSON_KEY");
                    r["SUPERVISOR"] = supervisor == null ? (object)DBNull.Value : PersonName(supervisor);
                }
                t.AcceptChanges();
                return wc;
            });
        }

        public DataSet getMessageRecipientWorklist(string aWorklistName, decimal aPersonKey)
        {
            return Call("getMessageRecipientWorklist", new object[] { aWorklistName, aPersonKey }, () =>
            {
                var messages = Db.Find("MESSAGE_RECIPIENTS", "RECIPIENT_PERSON_KEY", aPersonKey).Select(r => ServerDatabase.Value(r, "MESSAGE_KEY")).ToArray();
                var pps = Db.Find("MESSAGE", "MESSAGE_KEY", messages).Select(r => ServerDatabase.Value(r, "PPS_KEY")).Where(v => v != null).ToArray();
                return RowsAsDataSet("Worklist", "SITE_WORKLIST", Db.Find("SITE_WORKLIST", "PPS_KEY", pps));
            });
        }

        public DataSet getSiteWorklistByOrder(decimal aOrderKey) { return Call("getSiteWorklistByOrder", new object[] { aOrderKey }, () => RowsAsDataSet("Worklist", "SITE_WORKLIST", Db.Find("SITE_WORKLIST", "ORDER_KEY", aOrderKey))); }
        public DataSet getSiteWorklistBySiteWLKey(decimal aSiteWorklistKey) { return Call("getSiteWorklistBySiteWLKey", new object[] { aSiteWorklistKey }, () => RowsAsDataSet("Worklist", "SITE_WORKLIST", Db.Find("SITE_WORKLIST", "SITE_WORKLIST_KEY", aSiteWorklistKey))); }
        public DataSet getLinkedStudiesByLinkedID(decimal aLinkedID) { return Call("getLinkedStudiesByLinkedID", new object[] { aLinkedID }, () => RowsAsDataSet("Worklist", "SITE_WORKLIST", aLinkedID <= 0 ? new DataRow[0] : Db.Find("SITE_WORKLIST", "LINKED_ID", aLinkedID))); }

        public WorklistTable getWLRowByPACSSPSID(string aPACSSPSID)
        {
            return Call("getWLRowByPACSSPSID", new object[] { aPACSSPSID }, () =>
            {
                WorklistTable wt = new WorklistTable();
                foreach (DataTable t in wt.Tables)
                {
                    Db.EnsureTable(t);
                    foreach (DataRow sps in Db.Find("SPS", "PACS_SPS_ID", aPACSSPSID))
                        foreach (DataRow r in Db.Find(t.TableName, "SPS_ID", sps["SPS_ID"]))
                            ServerDatabase.CopyRow(r, t);
                }
                wt.AcceptChanges();
                return wt;
            });
        }

        public decimal getSiteWorklistKeyFromSPSID(decimal aSPSID)
        {
            return Call("getSiteWorklistKeyFromSPSID", new object[] { aSPSID }, () =>
            {
                DataRow r = Db.Find("SITE_WORKLIST", "SPS_ID", aSPSID).FirstOrDefault();
                if (r == null)
                    throw new ArgumentException("No worklist row for SPS " + aSPSID);
                return Convert.ToDecimal(r["SITE_WORKLIST_KEY"]);
            });
        }

        public DateTime GetSiteWorkListLastUpdatedDate(decimal aSiteWorklistKey)
        {
            return Call("GetSiteWorkListLastUpdatedDate", new object[] { aSiteWorklistKey }, () =>
            {
                object v = ServerDatabase.Value(Db.FindByKey("SITE_WORKLIST", aSiteWorklistKey), "LAST_UPDATED");
                return v is DateTime ? (DateTime)v : DateTime.MinValue;
            });
        }

        /// <summary>The filter that the server runs for a worklist name, as text.</summary>
        public string GetWorklistSQL(string aWorklistName)
        {
            return Call("GetWorklistSQL", new object[] { aWorklistName }, () =>
            {
                DataRow spec = Db.Find("WORKLIST_SPEC", "WORKLIST_NAME", aWorklistName).FirstOrDefault();
                if (spec == null)
                    throw new ArgumentException("No worklist " + aWorklistName);
                string expr = WorklistFilterExpression(spec);
                return WorklistQueryStart + "SITE_WORKLIST" + (string.IsNullOrEmpty(expr) ? "" : " WHERE " + expr);
            });
        }

        /// <summary>How the server reads a worklist query: the table, the filter and the number of rows it takes.</summary>
        public DataSet GetSQLExplainPlan(string aSQL)
        {
            return Call("GetSQLExplainPlan", new object[] { aSQL }, () =>
            {
                DataRow[] rows = QueryRows(aSQL);
                if (rows == null)
                    throw new ArgumentException("Not a worklist query: " + aSQL);
                int where = aSQL.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase);
                DataSet ds = new DataSet("ExplainPlan");
                DataTable t = ds.Tables.Add("PLAN");
                t.Columns.Add("OPERATION");
                t.Columns.Add("OBJECT_NAME");
                t.Columns.Add("ROWS", typeof(int));
                t.Rows.Add(where < 0 ? "FULL SCAN" : "FILTER " + aSQL.Substring(where + " WHERE ".Length), aSQL.Substring(WorklistQueryStart.Length, (where < 0 ? aSQL.Length : where) - WorklistQueryStart.Length).Trim(), rows.Length);
                return ds;
            });
        }

        /// <summary>The patient's studies that can be linked: one page of their worklist rows.</summary>
        public DataSet getPatientHistoryFromWorklist(decimal aPatientPK, string aWorklistName, bool aIncludeCurrent)
        {
            return Call("getPatientHistoryFromWorklist", new object[] { aPatientPK, aWorklistName, aIncludeCurrent }, () => RowsAsDataSet("Worklist", "SITE_WORKLIST", Db.Find("SITE_WORKLIST", "PATIENT_PERSON_KEY", aPatientPK)));
        }

        /// <summary>
        /// Searches patients by the criteria rows (column = value, * as wildcard) of the DataSet: one
        /// row a patient with the patient's (primary) ID, name, birth date and keys.
        /// </summary>
        public PatientListContainer getPatientList(DataSet aCriteria, int aPage)
        {
            return Call("getPatientList", new object[] { aCriteria, aPage }, () =>
            {
                DataTable list = new DataTable("SITE_PATIENT_LIST");
                list.Columns.Add("PATIENT_ID", typeof(string));
                list.Columns.Add("LAST_NAME", typeof(string));
                list.Columns.Add("FIRST_NAME", typeof(string));
                list.Columns.Add("BIRTH_DATE", typeof(DateTime));
                list.Columns.Add("PATIENT_PERSON_KEY", typeof(decimal));
                list.Columns.Add("PERSON_KEY", typeof(decimal));
                foreach (DataRow patient in Db.Rows("PATIENT"))
                {
                    object key = patient["PATIENT_PERSON_KEY"];
                    DataRow id = Db.Find("PATIENT_ID_LIST", "PATIENT_PERSON_KEY", key).OrderByDescending(r => Convert.ToString(ServerDatabase.Value(r, "PRIMARY")) == "Y").FirstOrDefault();
                    DataRow person = Db.FindByKey("PERSON", key);
                    list.Rows.Add(ServerDatabase.Value(id, "PATIENT_ID") ?? DBNull.Value, ServerDatabase.Value(person, "LAST_NAME") ?? DBNull.Value,
                        ServerDatabase.Value(person, "FIRST_NAME") ?? DBNull.Value, ServerDatabase.Value(person, "BIRTH_DATE") ?? DBNull.Value, key, ServerDatabase.Value(person, "PERSON_KEY") ?? key);
                }
                IEnumerable<DataRow> rows = list.Rows.Cast<DataRow>();
                foreach (DataTable t in aCriteria.Tables)
                    foreach (DataRow c in t.Rows)
                        foreach (DataColumn col in t.Columns)
                        {
                            string text = Convert.ToString(c[col]);
                            if (string.IsNullOrEmpty(text) || !list.Columns.Contains(col.ColumnName))
                                continue;
                            string name = col.ColumnName;
                            object value = c[col];
                            rows = rows.Where(r => MatchPatient(r[name], value)).ToList();
                        }
                DataRow[] found = rows.ToArray();
                const int perPage = 50;
                if (aPage <= 0)
                    aPage = 1;
                DataTable page = list.Clone();
                foreach (DataRow r in found.Skip((aPage - 1) * perPage).Take(perPage))
                    page.ImportRow(r);
                DataSet ds = new DataSet("PatientList");
                ds.Tables.Add(page);
                ds.AcceptChanges();
                return new PatientListContainer { PatientList = ds, PageNum = aPage, RowsPerPage = perPage, TotalCount = found.Length };
            });
        }

        private static bool MatchPatient(object v, object criterion)
        {
            string text = Convert.ToString(criterion);
            if (text.EndsWith("*") || text.EndsWith("%"))
                return (Convert.ToString(v) ?? "").StartsWith(text.TrimEnd('*', '%'), StringComparison.OrdinalIgnoreCase);
            return ServerDatabase.SameValue(v, criterion);
        }

    }
}
