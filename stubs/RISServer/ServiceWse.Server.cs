// In-process stand-in for the RIS application server: the few patterns that its web methods are
// made of. A detail load gathers the keys around one root row and fills each typed DataSet that
// the call returns from its own root table; a save stores every DataSet of the container by key
// and moves the statuses that the call stands for; the worklist rows follow the studies.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>The root table of each DataSetContainer member, where its first table is not.</summary>
        private static readonly Dictionary<string, string> mMemberRoots = new Dictionary<string, string>
        {
            { "patientDetail", "PATIENT" }, { "mergedPatientDetail", "PATIENT" }, { "visitDetail", "VISIT" }, { "mergedVisitDetail", "VISIT" },
            { "orderDetail", "ORDERS" }, { "spsDetail", "SPS" }, { "ppsDetail", "PPS" }, { "reportDetail", "REPORT" },
            { "dictationDetail", "DICTATION" }, { "protocolDetail", "PROTOCOL" }, { "patientFolderDetail", "PATIENT_FOLDER" },
            { "messageDetail", "MESSAGE" }, { "scanDocumentList", "SCAN_DOCUMENT" }, { "scanDocumentDetail", "SCAN_DOCUMENT" },
            { "findingDetail", "FINDING" }, { "mammoGroup", "MAMMO_SCREENING_GROUP" },
        };

        /// <summary>The members that a study-centred load returns.</summary>
        protected static readonly string[] StudyMembers = { "patientDetail", "visitDetail", "orderDetail", "spsDetail", "ppsDetail", "reportDetail", "dictationDetail", "protocolDetail", "findingDetail", "messageDetail" };

        #region keys around a row

        private static bool IsKeyName(string column)
        {
            return column.EndsWith("_KEY") || column.EndsWith("_ID") || column == "LINKED_ID";
        }

        /// <summary>
        /// The key values around the root rows: their own key columns, those of the rows below them
        /// (that hold the root key), and those of the rows they point at, two levels up.
        /// </summary>
        protected static Dictionary<string, HashSet<decimal>> KeysAround(string rootTable, string keyColumn, object key)
        {
            var keys = new Dictionary<string, HashSet<decimal>>();
            Action<DataRow> take = r =>
            {
                foreach (DataColumn c in r.Table.Columns)
                {
                    decimal d;
                    if (IsKeyName(c.ColumnName) && ServerDatabase.TryDecimal(r[c], out d))
                    {
                        if (!keys.ContainsKey(c.ColumnName))
                            keys[c.ColumnName] = new HashSet<decimal>();
                        keys[c.ColumnName].Add(d);
                    }
                }
            };
            DataRow[] roots = Db.Find(rootTable, keyColumn, key);
            foreach (DataRow r in roots)
                take(r);
            DataTable root = Db.Table(rootTable);
            string rootKey = root != null && root.PrimaryKey.Length == 1 ? root.PrimaryKey[0].ColumnName : keyColumn;
            decimal[] rootValues = roots.Select(r => ServerDatabase.Value(r, rootKey)).Where(v => v != null).Select(v => Convert.ToDecimal(v)).ToArray();
            foreach (string table in new[] { "SITE_WORKLIST", "SPS_X_PPS", "SPS", "PPS", "REPORT", "DICTATION", "REQUESTED_PROCEDURE", "PROTOCOL", "MESSAGE" })
            {
                if (table == rootTable || rootValues.Length == 0)
                    continue;
                foreach (DataRow r in Db.Find(table, rootKey, rootValues.Cast<object>().ToArray()))
                    take(r);
            }
            for (int level = 0; level < 2; level++)
            {
                foreach (var pair in keys.ToList())
                {
                    foreach (string table in TablesKeyedBy(pair.Key))
                    {
                        if (table == rootTable)
                            continue;
                        foreach (DataRow r in Db.Find(table, pair.Key, pair.Value.Cast<object>().ToArray()))
                            take(r);
                    }
                }
            }
            return keys;
        }

        private static IEnumerable<string> TablesKeyedBy(string column)
        {
            foreach (string name in new[] { "PATIENT", "PERSON", "VISIT", "ORDERS", "REQUESTED_PROCEDURE", "SPS", "SPS_X_PPS", "PPS", "REPORT", "DICTATION" })
            {
                DataTable t = Db.Table(name);
                if (t != null && t.PrimaryKey.Length == 1 && t.PrimaryKey[0].ColumnName == column)
                    yield return name;
            }
        }

        #endregion

        #region loads

        /// <summary>A typed DataSet of type T with every row of its tables (a lookup table).</summary>
        protected static T LoadAll<T>() where T : DataSet, new()
        {
            T ds = new T();
            Db.FillAll(ds);
            return ds;
        }

        /// <summary>A typed DataSet filled from its root table rows whose column holds the key.</summary>
        protected static T LoadDetail<T>(string rootTable, string keyColumn, params object[] keys) where T : DataSet, new()
        {
            T ds = new T();
            Db.FillDetail(ds, rootTable, keyColumn, keys);
            return ds;
        }

        /// <summary>
        /// A container for the context of the root rows: each requested member is filled from its own
        /// root table with the key values found around the root rows.
        /// </summary>
        protected static DataSetContainer LoadContainer(string rootTable, string keyColumn, object key, params string[] members)
        {
            var keys = KeysAround(rootTable, keyColumn, key);
            DataSetContainer dsc = new DataSetContainer();
            foreach (string member in members)
            {
                PropertyInfo p = typeof(DataSetContainer).GetProperty(member);
                if (p == null || p.PropertyType == typeof(DataSet))
                    continue;
                DataSet ds = (DataSet)Activator.CreateInstance(p.PropertyType);
                string memberRoot;
                if (!mMemberRoots.TryGetValue(member, out memberRoot) || ds.Tables[memberRoot] == null)
                    memberRoot = ds.Tables.Count > 0 ? ds.Tables[0].TableName : null;
                if (memberRoot != null)
                {
                    string memberKey = Db.KeyColumn(ds.Tables[memberRoot]);
                    if (memberRoot == rootTable)
                        Db.FillDetail(ds, memberRoot, keyColumn, key);
                    else if (memberKey != null && keys.ContainsKey(memberKey))
                        Db.FillDetail(ds, memberRoot, memberKey, keys[memberKey].Cast<object>().ToArray());
                    else if (memberKey == null && ds.Tables[memberRoot].Columns.Contains("SPS_ID") && keys.ContainsKey("SPS_ID"))
                        Db.FillDetail(ds, memberRoot, "SPS_ID", keys["SPS_ID"].Cast<object>().ToArray());
                }
                if (ds is PPSDetail)
                    WithLinkedReports((PPSDetail)ds);
                if (ds is ReportDetail)
                    LatestReportOnly((ReportDetail)ds);
                p.SetValue(dsc, ds, null);
            }
            dsc.IsOnHold = keys.ContainsKey("SITE_WORKLIST_KEY") && keys["SITE_WORKLIST_KEY"].Any(k => mLocks.IsHeld(k));
            return dsc;
        }

        /// <summary>An empty container with a new, empty DataSet in each requested member (a form for new data).</summary>
        protected static DataSetContainer NewContainer(params string[] members)
        {
            DataSetContainer dsc = new DataSetContainer();
            foreach (string member in members)
            {
                PropertyInfo p = typeof(DataSetContainer).GetProperty(member);
                if (p != null && p.PropertyType != typeof(DataSet))
                    p.SetValue(dsc, Activator.CreateInstance(p.PropertyType), null);
            }
            return dsc;
        }

        /// <summary>A plain DataSet holding copies of server rows, as one table of the given name.</summary>
        protected static DataSet RowsAsDataSet(string dataSetName, string tableName, IEnumerable<DataRow> rows)
        {
            DataSet ds = new DataSet(dataSetName);
            DataTable source = Db.Table(tableName);
            DataTable t = source != null ? source.Clone() : new DataTable();
            t.TableName = tableName;
            t.PrimaryKey = new DataColumn[0];
            t.Constraints.Clear();
            ds.Tables.Add(t);
            foreach (DataRow r in rows)
                t.ImportRow(r);
            ds.AcceptChanges();
            return ds;
        }

        #endregion

        #region saves and statuses

        /// <summary>Stores the container's DataSets; returns the new keys by table.</summary>
        protected static Dictionary<string, List<decimal>> SaveContainer(DataSetContainer dsc)
        {
            if (dsc == null)
                return new Dictionary<string, List<decimal>>();
            DataSet[] sets = dsc.toDataSetArrayList().Cast<DataSet>().ToArray();
            Action linkGroup = LinkGroupChanges(dsc);
            KeepProtocolDataOfStudies(dsc);
            var newKeys = Db.Save(sets);
            // A new study saved without a description takes its study code's.
            foreach (decimal id in newKeys.ContainsKey("SPS") ? newKeys["SPS"] : new List<decimal>())
            {
                DataRow sps = Db.FindByKey("SPS", id);
                if (sps != null && ServerDatabase.Value(sps, "DESCRIPTION") == null)
                    Db.Update("SPS", "SPS_ID", id, "DESCRIPTION", ServerDatabase.Value(Db.FindByKey("SPS_CODE", ServerDatabase.Value(sps, "SPS_CODE_KEY")), "DESCRIPTION"));
            }
            linkGroup();
            LinkCriticalResult(dsc);
            // The requested procedures saved with one order belong to it.
            DataTable orders = dsc.orderDetail != null ? dsc.orderDetail.Tables["ORDERS"] : null;
            if (orders != null && orders.Rows.Count == 1)
            {
                object order = orders.Rows[0]["ORDER_KEY"];
                foreach (DataSet ds in sets)
                {
                    DataTable rps = ds.Tables["REQUESTED_PROCEDURE"];
                    if (rps == null)
                        continue;
                    foreach (DataRow rp in rps.Rows)
                        foreach (DataRow server in Db.Find("REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID", rp["REQUESTED_PROCEDURE_ID"]))
                            if (ServerDatabase.Value(server, "ORDER_KEY") == null)
                                Db.Update("REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID", rp["REQUESTED_PROCEDURE_ID"], "ORDER_KEY", order);
                }
            }
            foreach (decimal sps in SpsIdsOf(dsc))
                RefreshWorklistRow(sps);
            return newKeys;
        }

        /// <summary>The SPS ids that the container's DataSets hold (not the earlier studies an order reviews).</summary>
        protected static List<decimal> SpsIdsOf(DataSetContainer dsc)
        {
            var ids = new List<decimal>();
            foreach (DataSet ds in dsc.toDataSetArrayList())
            {
                foreach (DataTable t in ds.Tables)
                {
                    if (!t.Columns.Contains("SPS_ID") || t.TableName == "REVIEWED_STUDY")
                        continue;
                    foreach (DataRow r in t.Rows)
                    {
                        decimal d;
                        if (r.RowState != DataRowState.Deleted && ServerDatabase.TryDecimal(r["SPS_ID"], out d) && !ids.Contains(d))
                            ids.Add(d);
                    }
                }
            }
            if (ids.Count == 0)
            {
                foreach (DataSet ds in dsc.toDataSetArrayList())
                    foreach (DataTable t in ds.Tables)
                        foreach (DataRow r in t.Rows)
                        {
                            if (r.RowState == DataRowState.Deleted)
                                continue;
                            if (t.Columns.Contains("PPS_KEY") && r["PPS_KEY"] != DBNull.Value)
                                ids.AddRange(SpsIdsOfPps(r["PPS_KEY"]).Where(s => !ids.Contains(s)));
                            if (t.TableName == "ORDERS" && r["ORDER_KEY"] != DBNull.Value)
                                ids.AddRange(SpsIdsOfOrder(r["ORDER_KEY"]).Where(s => !ids.Contains(s)));
                        }
            }
            return ids;
        }

        /// <summary>The key of the status with this name, or -1.</summary>
        protected static decimal StatusKey(string name)
        {
            DataRow r = Db.Find("STATUS", "NAME", name).FirstOrDefault();
            return r == null ? -1m : Convert.ToDecimal(r["STATUS_KEY"]);
        }

        /// <summary>Moves the studies to the named status: their SPS, PPS and worklist rows.</summary>
        protected static void SetStudyStatus(IEnumerable<decimal> spsIds, string statusName)
        {
            decimal status = StatusKey(statusName);
            if (status < 0)
                return;
            foreach (decimal sps in spsIds.ToList())
            {
                Db.Update("SPS", "SPS_ID", sps, "STATUS_KEY", status);
                foreach (object pps in PpsKeysOf(sps))
                    Db.Update("PPS", "PPS_KEY", pps, "STATUS_KEY", status);
                RefreshWorklistRow(sps);
            }
        }

        /// <summary>The performed steps of a scheduled step (SPS_X_PPS).</summary>
        protected static object[] PpsKeysOf(decimal spsId)
        {
            return Db.Find("SPS_X_PPS", "SPS_ID", spsId).Select(r => ServerDatabase.Value(r, "PPS_KEY")).Where(v => v != null).ToArray();
        }

        /// <summary>The scheduled steps of performed steps (SPS_X_PPS).</summary>
        protected static decimal[] SpsIdsOfPps(params object[] ppsKeys)
        {
            return Db.Find("SPS_X_PPS", "PPS_KEY", ppsKeys).Select(r => Convert.ToDecimal(r["SPS_ID"])).Distinct().ToArray();
        }

        /// <summary>The scheduled steps of an order (through its requested procedures).</summary>
        protected static decimal[] SpsIdsOfOrder(object orderKey)
        {
            object[] rps = Db.Find("REQUESTED_PROCEDURE", "ORDER_KEY", orderKey).Select(r => r["REQUESTED_PROCEDURE_ID"]).ToArray();
            return Db.Find("SPS", "REQUESTED_PROCEDURE_ID", rps).Select(r => Convert.ToDecimal(r["SPS_ID"])).Distinct().ToArray();
        }

        /// <summary>Saves the container and moves its studies to the named status.</summary>
        protected static Dictionary<string, List<decimal>> SaveWithStatus(DataSetContainer dsc, string statusName)
        {
            var keys = SaveContainer(dsc);
            if (statusName != null && dsc != null)
                SetStudyStatus(SpsIdsOf(dsc), statusName);
            return keys;
        }

        /// <summary>
        /// The worklist row of a study, made or refreshed from its SPS row and the rows around it
        /// (requested procedure, order, visit, patient, person, PPS, report, dictation): every
        /// SITE_WORKLIST column takes the value of the same-named column found there.
        /// </summary>
        protected static void RefreshWorklistRow(decimal spsId)
        {
            DataRow sps = Db.FindByKey("SPS", spsId);
            DataTable wl = Db.Table("SITE_WORKLIST");
            if (sps == null || wl == null)
                return;
            var sources = new List<DataRow> { sps };
            Action<string, string> follow = (table, column) =>
            {
                foreach (DataRow from in sources.ToList())
                {
                    object v = ServerDatabase.Value(from, column);
                    if (v != null)
                        sources.AddRange(Db.Find(table, column, v).Where(r => !sources.Contains(r)).Take(1));
                }
            };
            follow("REQUESTED_PROCEDURE", "REQUESTED_PROCEDURE_ID");
            follow("ORDERS", "ORDER_KEY");
            follow("VISIT", "VISIT_KEY");
            follow("PATIENT", "PATIENT_PERSON_KEY");
            follow("PERSON", "PERSON_KEY");
            if (!sources.Any(r => r.Table.TableName == "PERSON"))
            {
                object p = sources.Select(r => ServerDatabase.Value(r, "PATIENT_PERSON_KEY")).FirstOrDefault(v => v != null);
                if (p != null)
                    sources.AddRange(Db.Find("PERSON", "PERSON_KEY", p).Take(1));
            }
            follow("PATIENT_ID_LIST", "PATIENT_PERSON_KEY");
            follow("SPS_X_PPS", "SPS_ID");
            follow("PPS", "PPS_KEY");
            follow("REPORT", "REPORT_KEY");
            follow("DICTATION", "DICTATION_KEY");

            DataRow row = Db.Find("SITE_WORKLIST", "SPS_ID", spsId).FirstOrDefault();
            bool isNew = row == null;
            if (isNew)
            {
                row = wl.NewRow();
                if (wl.Columns.Contains("SITE_WORKLIST_KEY"))
                    row["SITE_WORKLIST_KEY"] = ServerDatabase.ConvertTo(Db.NextKey("SITE_WORKLIST", "SITE_WORKLIST_KEY"), wl.Columns["SITE_WORKLIST_KEY"].DataType);
            }
            foreach (DataColumn c in wl.Columns)
            {
                if (c.ColumnName == "SITE_WORKLIST_KEY")
                    continue;
                foreach (DataRow source in sources)
                {
                    if (source.Table.Columns.Contains(c.ColumnName) && source[c.ColumnName] != DBNull.Value)
                    {
                        row[c] = ServerDatabase.ConvertTo(source[c.ColumnName], c.DataType);
                        break;
                    }
                }
            }
            if (wl.Columns.Contains("LAST_UPDATED"))
                row["LAST_UPDATED"] = DateTime.Now;
            if (isNew)
                wl.Rows.Add(row);
            wl.AcceptChanges();
            mWorklistsChanged = DateTime.Now;
        }

        private static DateTime mWorklistsChanged = DateTime.Now;

        #endregion
    }
}
