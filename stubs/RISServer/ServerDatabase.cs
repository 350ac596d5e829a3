// In-process stand-in for the RIS application server: its database. Every table that any typed
// DataSet of the program names is kept here once, by table name, with the union of the columns
// that the DataSets give it. The rows come from the DataSet XML files in stubs/RISServer/Data/
// (copied next to the program as RISServerData/) and from what the program saves; nothing is
// written back to disk, so the data lives as long as the process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace RISServer
{
    internal class ServerDatabase
    {
        private static ServerDatabase mInstance;
        private static readonly object mInstanceLock = new object();
        private static Dictionary<string, Type> mDataSetTypes;

        private readonly DataSet mDb = new DataSet("RISServer");
        private readonly Dictionary<string, decimal> mSequences = new Dictionary<string, decimal>();
        /// <summary>The tables that each seed DataSet file brought, by DataSet name.</summary>
        private readonly Dictionary<string, List<string>> mDataSetTables = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>The columns' defaults, as the database gives them: a row added without a value there gets the default.</summary>
        private static readonly Dictionary<string, object> mDefaults = new Dictionary<string, object> { { "MESSAGE_RECIPIENTS.ALLOWED_TO_ACCEPT", "N" } };

        public static ServerDatabase Instance
        {
            get
            {
                lock (mInstanceLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new ServerDatabase();
                        mInstance.LoadFolder(DataFolder);
                    }
                    return mInstance;
                }
            }
        }

        /// <summary>Seed data folder: RISServerData next to the program, or RISSERVER_DATA.</summary>
        public static string DataFolder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("RISSERVER_DATA");
                if (!string.IsNullOrEmpty(env))
                    return env;
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RISServerData");
            }
        }

        public object SyncRoot
        {
            get { return mDb; }
        }

        #region typed DataSets by name

        /// <summary>The typed DataSet class of the program with this name (web reference first).</summary>
        public static Type FindDataSetType(string name)
        {
            lock (mInstanceLock)
            {
                if (mDataSetTypes == null)
                {
                    mDataSetTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    Type[] types;
                    try { types = typeof(ServerDatabase).Assembly.GetTypes(); }
                    catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in types.Where(t => typeof(DataSet).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                                            .OrderBy(t => t.Namespace == "Velneto.LandeTor.Datastore.WebReference" ? 0 : 1))
                    {
                        if (!mDataSetTypes.ContainsKey(t.Name))
                            mDataSetTypes[t.Name] = t;
                    }
                }
                Type found;
                return name != null && mDataSetTypes.TryGetValue(name, out found) ? found : null;
            }
        }

        /// <summary>A new, empty instance of the typed DataSet with this name, or an untyped one.</summary>
        public static DataSet NewDataSet(string name)
        {
            Type t = FindDataSetType(name);
            return t != null ? (DataSet)Activator.CreateInstance(t) : new DataSet(name);
        }

        #endregion

        #region loading

        public void LoadFolder(string folder)
        {
            if (!Directory.Exists(folder))
                return;
            foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                LoadFile(file);
        }

        public void LoadFile(string path)
        {
            string root;
            using (XmlReader reader = XmlReader.Create(path))
            {
                reader.MoveToContent();
                root = reader.LocalName;
            }
            DataSet ds = NewDataSet(root);
            ds.EnforceConstraints = false;
            try
            {
                // InferSchema keeps the typed columns and adds any column the file has beyond them.
                ds.ReadXml(path, XmlReadMode.InferSchema);
            }
            catch (Exception)
            {
                // A file that the typed DataSet cannot read as it stands (a table holding a column
                // of its own name, a value of another type) is read element by element: each
                // element below the root is a row of the table of its name, each of its elements a
                // value, converted to the column's type (a column the DataSet lacks is added).
                ds = NewDataSet(root);
                ds.EnforceConstraints = false;
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                foreach (XmlElement element in doc.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    DataTable target = ds.Tables[element.LocalName] ?? ds.Tables.Add(element.LocalName);
                    DataRow row = target.NewRow();
                    foreach (XmlElement field in element.ChildNodes.OfType<XmlElement>())
                    {
                        DataColumn col = target.Columns[field.LocalName] ?? target.Columns.Add(field.LocalName, typeof(string));
                        if (string.IsNullOrEmpty(col.Expression))
                            row[col] = ConvertTo(field.InnerText, col.DataType);
                    }
                    target.Rows.Add(row);
                }
            }
            Import(ds, false);
            lock (mDb)
            {
                if (!mDataSetTables.ContainsKey(root))
                    mDataSetTables[root] = new List<string>();
                mDataSetTables[root].AddRange(ds.Tables.Cast<DataTable>().Select(t => t.TableName).Where(t => !mDataSetTables[root].Contains(t)));
            }
        }

        /// <summary>
        /// Takes every row of the DataSet into the server tables; a row with the same key as one
        /// there already gives it the values it holds (so seed files of several parts merge).
        /// </summary>
        public void Import(DataSet ds, bool onlyNew)
        {
            lock (mDb)
            {
                foreach (DataTable t in ds.Tables)
                {
                    DataTable server = EnsureTable(t);
                    foreach (DataRow r in t.Rows)
                    {
                        if (r.RowState == DataRowState.Deleted)
                            continue;
                        DataRow existing = FindServerRow(server, r);
                        if (existing != null && onlyNew)
                            continue;
                        if (existing == null)
                            Upsert(server, r, null);
                        else
                            foreach (DataColumn c in t.Columns)
                                if (r[c] != DBNull.Value && string.IsNullOrEmpty(c.Expression) && server.Columns.Contains(c.ColumnName))
                                    existing[c.ColumnName] = ConvertTo(r[c], server.Columns[c.ColumnName].DataType);
                    }
                }
                mDb.AcceptChanges();
            }
        }

        #endregion

        #region schema

        /// <summary>The server table for this DataTable, created or widened to hold its columns.</summary>
        public DataTable EnsureTable(DataTable template)
        {
            lock (mDb)
            {
                DataTable table = mDb.Tables[template.TableName];
                if (table == null)
                {
                    table = mDb.Tables.Add(template.TableName);
                }
                foreach (DataColumn col in template.Columns)
                {
                    if (!string.IsNullOrEmpty(col.Expression) || table.Columns.Contains(col.ColumnName))
                        continue;
                    object value;
                    table.Columns.Add(col.ColumnName, col.DataType).DefaultValue = mDefaults.TryGetValue(table.TableName + "." + col.ColumnName, out value) ? value : DBNull.Value;
                }
                if (table.PrimaryKey.Length == 0)
                {
                    string[] keys = template.PrimaryKey.Length > 0 ? template.PrimaryKey.Select(c => c.ColumnName).ToArray() : GuessKey(template);
                    if (keys != null && keys.All(k => table.Columns.Contains(k)))
                    {
                        try { table.PrimaryKey = keys.Select(k => table.Columns[k]).ToArray(); }
                        catch (Exception) { }
                    }
                }
                return table;
            }
        }

        public DataTable Table(string name)
        {
            lock (mDb)
            {
                return mDb.Tables[name];
            }
        }

        private static string[] GuessKey(DataTable t)
        {
            foreach (string name in new[] { t.TableName + "_KEY", t.TableName.TrimEnd('S') + "_KEY" })
            {
                if (t.Columns.Contains(name))
                    return new[] { name };
            }
            // A first column named after the table (PATIENT.PATIENT_PERSON_KEY), not one that points elsewhere.
            if (t.Columns.Count > 0 && t.Columns[0].ColumnName.StartsWith(t.TableName + "_") && (t.Columns[0].ColumnName.EndsWith("_KEY") || t.Columns[0].ColumnName.EndsWith("_ID")))
                return new[] { t.Columns[0].ColumnName };
            return t.Columns.Contains(t.TableName + "_ID") ? new[] { t.TableName + "_ID" } : null;
        }

        /// <summary>The key column of a table (server schema first; the first one of a composite key), or null.</summary>
        public string KeyColumn(DataTable t)
        {
            DataTable server = Table(t.TableName) ?? EnsureTable(t);
            if (server.PrimaryKey.Length > 0)
                return server.PrimaryKey[0].ColumnName;
            if (t.PrimaryKey.Length > 0)
                return t.PrimaryKey[0].ColumnName;
            return null;
        }

        #endregion

        #region values

        public static object ConvertTo(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
                return DBNull.Value;
            if (type.IsInstanceOfType(value))
                return value;
            try
            {
                if (type == typeof(Guid))
                    return new Guid(value.ToString());
                if (type == typeof(byte[]))
                    return value is string ? Convert.FromBase64String((string)value) : DBNull.Value;
                if (type == typeof(TimeSpan))
                    return TimeSpan.Parse(value.ToString(), CultureInfo.InvariantCulture);
                if (value is string && type != typeof(string) && ((string)value).Length == 0)
                    return DBNull.Value;
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>Compares two cell values the way keys compare: numbers by value, the rest as text.</summary>
        public static bool SameValue(object a, object b)
        {
            if (a == null || a == DBNull.Value || b == null || b == DBNull.Value)
                return (a == null || a == DBNull.Value) && (b == null || b == DBNull.Value);
            if (a is byte[] && b is byte[])
                return ((byte[])a).SequenceEqual((byte[])b);
            decimal da, db;
            if (TryDecimal(a, out da) && TryDecimal(b, out db))
                return da == db;
            return string.Equals(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        public static bool TryDecimal(object v, out decimal d)
        {
            d = 0;
            if (v == null || v == DBNull.Value || v is bool || v is DateTime)
                return false;
            if (v is IConvertible && !(v is string))
            {
                try { d = Convert.ToDecimal(v, CultureInfo.InvariantCulture); return true; }
                catch (Exception) { return false; }
            }
            return decimal.TryParse(v.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out d);
        }

        private static string KeyText(object v)
        {
            decimal d;
            if (TryDecimal(v, out d))
                return d.ToString(CultureInfo.InvariantCulture);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        #endregion

        #region queries

        /// <summary>Copies of the server rows of a table (empty when the table is unknown).</summary>
        public DataRow[] Rows(string table)
        {
            lock (mDb)
            {
                DataTable t = mDb.Tables[table];
                return t == null ? new DataRow[0] : t.Rows.Cast<DataRow>().ToArray();
            }
        }

        /// <summary>Server rows whose column holds one of the values.</summary>
        public DataRow[] Find(string table, string column, params object[] values)
        {
            lock (mDb)
            {
                DataTable t = mDb.Tables[table];
                if (t == null || !t.Columns.Contains(column))
                    return new DataRow[0];
                var wanted = new HashSet<string>(values.Where(v => v != null && v != DBNull.Value).Select(KeyText));
                return t.Rows.Cast<DataRow>().Where(r => r[column] != DBNull.Value && wanted.Contains(KeyText(r[column]))).ToArray();
            }
        }

        public DataRow FindByKey(string table, object key)
        {
            lock (mDb)
            {
                DataTable t = mDb.Tables[table];
                if (t == null || t.PrimaryKey.Length != 1)
                    return null;
                return Find(table, t.PrimaryKey[0].ColumnName, key).FirstOrDefault();
            }
        }

        /// <summary>Server rows for which the predicate holds.</summary>
        public DataRow[] Where(string table, Func<DataRow, bool> predicate)
        {
            lock (mDb)
            {
                DataTable t = mDb.Tables[table];
                return t == null ? new DataRow[0] : t.Rows.Cast<DataRow>().Where(predicate).ToArray();
            }
        }

        /// <summary>The value of a column of a server row, or null when the row or column is missing.</summary>
        public static object Value(DataRow row, string column)
        {
            if (row == null || !row.Table.Columns.Contains(column) || row[column] == DBNull.Value)
                return null;
            return row[column];
        }

        #endregion

        #region filling DataSets

        /// <summary>Copies a server row into a table of a client DataSet (matching columns only).</summary>
        public static DataRow CopyRow(DataRow source, DataTable target)
        {
            if (target.PrimaryKey.Length > 0)
            {
                bool allThere = target.PrimaryKey.All(c => source.Table.Columns.Contains(c.ColumnName));
                if (allThere)
                {
                    DataRow existing = target.Rows.Find(target.PrimaryKey.Select(c => ConvertTo(source[c.ColumnName], c.DataType)).ToArray());
                    if (existing != null)
                        return existing;
                }
            }
            // Built from its values, as a row read from the server's answer is, the row takes no number
            // from an auto-increment column it holds a value for: the client's next new row gets the seed.
            object[] values = new object[target.Columns.Count];
            foreach (DataColumn col in target.Columns)
            {
                if (!string.IsNullOrEmpty(col.Expression) || !source.Table.Columns.Contains(col.ColumnName))
                    continue;
                object v = ConvertTo(source[col.ColumnName], col.DataType);
                if (v != DBNull.Value || col.AllowDBNull)
                    values[col.Ordinal] = v;
            }
            return target.Rows.Add(values);
        }

        /// <summary>Fills every table of the DataSet with all server rows of the same name.</summary>
        public void FillAll(DataSet target)
        {
            lock (mDb)
            {
                List<string> seeded;
                if (target.Tables.Count == 0 && mDataSetTables.TryGetValue(target.DataSetName, out seeded))
                {
                    // A DataSet the program has no class for: the tables its seed file brought.
                    foreach (string name in seeded)
                    {
                        DataTable copy = mDb.Tables[name].Clone();
                        copy.Constraints.Clear();
                        target.Tables.Add(copy);
                    }
                }
                bool enforce = target.EnforceConstraints;
                target.EnforceConstraints = false;
                foreach (DataTable t in target.Tables)
                {
                    EnsureTable(t);
                    t.BeginLoadData();
                    foreach (DataRow r in Rows(t.TableName))
                        CopyRow(r, t);
                    t.EndLoadData();
                }
                target.AcceptChanges();
                TryEnforce(target, enforce);
            }
        }

        /// <summary>Fills one table of the DataSet with the server rows whose column holds the value.</summary>
        public void FillWhere(DataSet target, string table, string column, object value)
        {
            lock (mDb)
            {
                DataTable t = target.Tables[table];
                if (t == null)
                    return;
                bool enforce = target.EnforceConstraints;
                target.EnforceConstraints = false;
                EnsureTable(t);
                foreach (DataRow r in Find(table, column, value))
                    CopyRow(r, t);
                target.AcceptChanges();
                TryEnforce(target, enforce);
            }
        }

        private static void TryEnforce(DataSet ds, bool enforce)
        {
            if (!enforce)
                return;
            try
            {
                ds.EnforceConstraints = true;
            }
            catch (ConstraintException)
            {
                // Rows whose parent is not part of this answer stay, without the constraint.
                foreach (DataTable t in ds.Tables)
                    foreach (DataRow r in t.GetErrors())
                        r.ClearErrors();
            }
        }

        /// <summary>
        /// Fills a detail DataSet from one root table: the root rows with the given key values, then
        /// the rows of the other tables that hang below them (they hold the root's key, or a key of a
        /// row already taken below), then the rows that those rows point at (by key name or by the
        /// DataSet's relations). Returns the number of root rows found.
        /// </summary>
        public int FillDetail(DataSet target, string rootTable, string keyColumn, params object[] keys)
        {
            lock (mDb)
            {
                DataTable root = target.Tables[rootTable];
                if (root == null)
                    return 0;
                bool enforce = target.EnforceConstraints;
                target.EnforceConstraints = false;
                foreach (DataTable t in target.Tables)
                    EnsureTable(t);

                var taken = new Dictionary<string, List<DataRow>>();
                foreach (DataTable t in target.Tables)
                    taken[t.TableName] = new List<DataRow>();
                taken[rootTable].AddRange(Find(rootTable, keyColumn ?? KeyColumn(root), keys));

                // Downwards: tables that hold the key of a table already reached downwards.
                var down = new List<string> { rootTable };
                bool grew = true;
                while (grew)
                {
                    grew = false;
                    foreach (DataTable child in target.Tables)
                    {
                        if (down.Contains(child.TableName))
                            continue;
                        string childKey = KeyColumn(child);
                        foreach (string parentName in down.ToArray())
                        {
                            DataTable parent = target.Tables[parentName];
                            string parentKey = KeyColumn(parent);
                            foreach (var link in Links(target, parent, child, parentKey))
                            {
                                if (link.Item2 == childKey)
                                    continue;
                                object[] vals = taken[parentName].Select(r => Value(r, link.Item1)).Where(v => v != null).ToArray();
                                if (vals.Length == 0)
                                    continue;
                                foreach (DataRow r in Find(child.TableName, link.Item2, vals))
                                    if (!taken[child.TableName].Contains(r))
                                        taken[child.TableName].Add(r);
                                if (!down.Contains(child.TableName))
                                {
                                    down.Add(child.TableName);
                                    grew = true;
                                }
                            }
                        }
                    }
                }

                // Upwards: rows pointed at by the rows taken so far.
                grew = true;
                int guard = 0;
                while (grew && guard++ < 8)
                {
                    grew = false;
                    foreach (DataTable parent in target.Tables)
                    {
                        if (down.Contains(parent.TableName))
                            continue;
                        string parentKey = KeyColumn(parent);
                        foreach (DataTable child in target.Tables)
                        {
                            if (child == parent)
                                continue;
                            foreach (var link in Links(target, parent, child, parentKey))
                            {
                                object[] vals = taken[child.TableName].Select(r => Value(r, link.Item2)).Where(v => v != null).ToArray();
                                if (vals.Length == 0)
                                    continue;
                                foreach (DataRow r in Find(parent.TableName, link.Item1, vals))
                                {
                                    if (!taken[parent.TableName].Contains(r))
                                    {
                                        taken[parent.TableName].Add(r);
                                        grew = true;
                                    }
                                }
                            }
                        }
                    }
                }

                foreach (DataTable t in target.Tables)
                {
                    t.BeginLoadData();
                    foreach (DataRow r in taken[t.TableName])
                        CopyRow(r, t);
                    t.EndLoadData();
                }
                target.AcceptChanges();
                TryEnforce(target, enforce);
                return taken[rootTable].Count;
            }
        }

        /// <summary>Column pairs (parent column, child column) that join parent to child.</summary>
        private IEnumerable<Tuple<string, string>> Links(DataSet ds, DataTable parent, DataTable child, string parentKey)
        {
            var result = new List<Tuple<string, string>>();
            foreach (DataRelation rel in ds.Relations)
            {
                if (rel.ParentTable == parent && rel.ChildTable == child && rel.ParentColumns.Length == 1)
                    result.Add(Tuple.Create(rel.ParentColumns[0].ColumnName, rel.ChildColumns[0].ColumnName));
            }
            DataTable serverChild = Table(child.TableName), serverParent = Table(parent.TableName);
            if (parentKey != null && serverChild != null && serverChild.Columns.Contains(parentKey) && serverParent != null && serverParent.Columns.Contains(parentKey)
                && !result.Any(l => l.Item2 == parentKey))
                result.Add(Tuple.Create(parentKey, parentKey));
            // A reference under a longer name: PATIENT.PATIENT_PERSON_KEY points at PERSON.PERSON_KEY.
            if (parentKey != null && serverChild != null && serverParent != null && serverParent.Columns.Contains(parentKey))
            {
                foreach (DataColumn c in serverChild.Columns)
                {
                    if (c.ColumnName.EndsWith("_" + parentKey) && !result.Any(l => l.Item2 == c.ColumnName))
                        result.Add(Tuple.Create(parentKey, c.ColumnName));
                }
            }
            return result;
        }

        #endregion

        #region saving

        /// <summary>A new key for a table's key column, above every key it has held.</summary>
        public decimal NextKey(string table, string column)
        {
            lock (mDb)
            {
                string seq = table + "." + column;
                decimal max;
                mSequences.TryGetValue(seq, out max);
                DataTable t = mDb.Tables[table];
                if (t != null && t.Columns.Contains(column))
                {
                    foreach (DataRow r in t.Rows)
                    {
                        decimal d;
                        if (TryDecimal(r[column], out d) && d > max)
                            max = d;
                    }
                }
                if (max < 1000)
                    max = 1000;
                mSequences[seq] = max + 1;
                return max + 1;
            }
        }

        /// <summary>
        /// Stores the changes of the DataSets as one unit: added rows whose key is empty or negative
        /// get new keys (and every reference to the old key in these DataSets follows), added and
        /// modified rows are written by key, deleted rows are removed. The DataSets are accepted.
        /// Returns the new keys by table name.
        /// </summary>
        public Dictionary<string, List<decimal>> Save(params DataSet[] sets)
        {
            var newKeys = new Dictionary<string, List<decimal>>();
            lock (mDb)
            {
                sets = sets.Where(s => s != null).Distinct().ToArray();
                var renamed = new Dictionary<string, Dictionary<string, decimal>>();
                var renamedInTable = new Dictionary<string, decimal>();
                var enforced = sets.ToDictionary(s => s, s => s.EnforceConstraints);
                foreach (DataSet ds in sets)
                {
                    ds.EnforceConstraints = false;
                    foreach (DataTable t in ds.Tables)
                    {
                        DataTable server = EnsureTable(t);
                        string key = KeyColumn(t);
                        if (key == null || !t.Columns.Contains(key))
                            continue;
                        foreach (DataRow r in t.Rows)
                        {
                            if (r.RowState != DataRowState.Added)
                                continue;
                            decimal old;
                            bool numeric = TryDecimal(r[key], out old);
                            if (r[key] != DBNull.Value && (!numeric || old > 0))
                                continue;
                            if (!IsNumeric(t.Columns[key].DataType))
                                continue;
                            // A row of the same table saved in another of these DataSets under the
                            // same new key (a scan document's list and detail row) is the same row.
                            string oldId = t.TableName + "." + key + "." + (numeric ? KeyText(old) : "");
                            decimal next;
                            bool again = renamedInTable.TryGetValue(oldId, out next) && numeric;
                            if (!again)
                                next = NextKey(t.TableName, key);
                            if (numeric)
                                renamedInTable[oldId] = next;
                            bool ro = t.Columns[key].ReadOnly;
                            t.Columns[key].ReadOnly = false;
                            r[key] = ConvertTo(next, t.Columns[key].DataType);
                            t.Columns[key].ReadOnly = ro;
                            if (!renamed.ContainsKey(key))
                                renamed[key] = new Dictionary<string, decimal>();
                            if (numeric)
                                renamed[key][KeyText(old)] = next;
                            if (again)
                                continue;
                            if (!newKeys.ContainsKey(t.TableName))
                                newKeys[t.TableName] = new List<decimal>();
                            newKeys[t.TableName].Add(next);
                        }
                    }
                }

                // References to renamed keys: the same column name, or a name ending in it.
                foreach (DataSet ds in sets)
                {
                    foreach (DataTable t in ds.Tables)
                    {
                        foreach (DataColumn col in t.Columns)
                        {
                            if (!string.IsNullOrEmpty(col.Expression))
                                continue;
                            var map = renamed.Where(k => col.ColumnName == k.Key || col.ColumnName.EndsWith("_" + k.Key)).Select(k => k.Value).FirstOrDefault();
                            if (map == null || map.Count == 0)
                                continue;
                            foreach (DataRow r in t.Rows)
                            {
                                if (r.RowState == DataRowState.Deleted || r[col] == DBNull.Value)
                                    continue;
                                decimal nk;
                                if (map.TryGetValue(KeyText(r[col]), out nk))
                                {
                                    bool ro = col.ReadOnly;
                                    col.ReadOnly = false;
                                    r[col] = ConvertTo(nk, col.DataType);
                                    col.ReadOnly = ro;
                                }
                            }
                        }
                    }
                }

                foreach (DataSet ds in sets)
                {
                    foreach (DataTable t in ds.Tables)
                    {
                        DataTable server = EnsureTable(t);
                        foreach (DataRow r in t.Rows)
                        {
                            if (r.RowState == DataRowState.Deleted)
                            {
                                DataRow old = FindServerRow(server, r);
                                if (old != null)
                                    server.Rows.Remove(old);
                                continue;
                            }
                            DataRow existing = FindServerRow(server, r);
                            if (r.RowState == DataRowState.Unchanged && existing != null)
                                continue;
                            Upsert(server, r, existing);
                        }
                    }
                    ds.AcceptChanges();
                    TryEnforce(ds, enforced[ds]);
                }
                mDb.AcceptChanges();
            }
            return newKeys;
        }

        private static bool IsNumeric(Type t)
        {
            return t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(double) || t == typeof(short) || t == typeof(float);
        }

        /// <summary>
        /// The server row a client row stands for: by key, or in a table without one by all the
        /// values the client read (an added row is new there).
        /// </summary>
        private static DataRow FindServerRow(DataTable server, DataRow r)
        {
            DataRowVersion version = r.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Default;
            if (server.PrimaryKey.Length == 0 && r.HasVersion(DataRowVersion.Original))
            {
                DataColumn[] cols = r.Table.Columns.Cast<DataColumn>().Where(c => string.IsNullOrEmpty(c.Expression) && server.Columns.Contains(c.ColumnName)).ToArray();
                return server.Rows.Cast<DataRow>().FirstOrDefault(s => cols.All(c => SameValue(s[c.ColumnName], r[c, DataRowVersion.Original])));
            }
            if (server.PrimaryKey.Length == 0 || !server.PrimaryKey.All(c => r.Table.Columns.Contains(c.ColumnName)))
                return null;
            object[] key = server.PrimaryKey.Select(c => ConvertTo(r[c.ColumnName, version], c.DataType)).ToArray();
            if (key.Any(k => k == DBNull.Value))
                return null;
            return server.Rows.Find(key);
        }

        /// <summary>Writes a client row into the server table (matching columns), adding it if new.</summary>
        public static DataRow Upsert(DataTable server, DataRow r, DataRow existing)
        {
            DataRow target = existing ?? server.NewRow();
            foreach (DataColumn col in r.Table.Columns)
            {
                if (!string.IsNullOrEmpty(col.Expression) || !server.Columns.Contains(col.ColumnName))
                    continue;
                object value = ConvertTo(r[col], server.Columns[col.ColumnName].DataType);
                if (existing != null || value != DBNull.Value)
                    target[col.ColumnName] = value;
            }
            if (existing == null)
                server.Rows.Add(target);
            return target;
        }

        /// <summary>Sets one column of the server rows that match (the column is added when the table lacks it).</summary>
        public int Update(string table, string keyColumn, object key, string column, object value)
        {
            lock (mDb)
            {
                DataTable t = mDb.Tables[table];
                if (t == null)
                    return 0;
                DataRow[] rows = Find(table, keyColumn, key);
                if (rows.Length > 0 && !t.Columns.Contains(column))
                    t.Columns.Add(column, value == null || value == DBNull.Value ? typeof(string) : value.GetType());
                foreach (DataRow r in rows)
                    r[column] = ConvertTo(value, t.Columns[column].DataType);
                mDb.AcceptChanges();
                return rows.Length;
            }
        }

        /// <summary>Adds a row to a server table from column/value pairs; the key is numbered if absent.</summary>
        public DataRow Insert(string table, IDictionary<string, object> values)
        {
            lock (mDb)
            {
                DataTable t = mDb.Tables[table] ?? mDb.Tables.Add(table);
                foreach (var kv in values)
                {
                    if (!t.Columns.Contains(kv.Key))
                        t.Columns.Add(kv.Key, kv.Value == null || kv.Value == DBNull.Value ? typeof(string) : kv.Value.GetType());
                }
                DataRow r = t.NewRow();
                foreach (var kv in values)
                    r[kv.Key] = ConvertTo(kv.Value, t.Columns[kv.Key].DataType);
                if (t.PrimaryKey.Length == 1 && r[t.PrimaryKey[0]] == DBNull.Value)
                    r[t.PrimaryKey[0]] = ConvertTo(NextKey(table, t.PrimaryKey[0].ColumnName), t.PrimaryKey[0].DataType);
                t.Rows.Add(r);
                mDb.AcceptChanges();
                return r;
            }
        }

        public int Delete(string table, string column, params object[] values)
        {
            lock (mDb)
            {
                DataRow[] rows = Find(table, column, values);
                foreach (DataRow r in rows)
                    r.Table.Rows.Remove(r);
                return rows.Length;
            }
        }

        #endregion
    }
}
