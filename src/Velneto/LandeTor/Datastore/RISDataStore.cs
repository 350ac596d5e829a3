using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AuthServer.Proxy;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.Datastore
{
    /// <summary>
    /// The program's gateway to the RIS application server: the web-service proxy with the
    /// client-side cache of lookup tables, the signed-in user, and the study locks.
    /// </summary>
    public partial class RISDataStore : DataStore
    {
        public delegate void LookupTableChangedHandler(List<string> lookups);

        /// <summary>How a lock call treats the row's state.</summary>
        public enum LockStatusType
        {
            /// <summary>Lock for editing.</summary>
            Locked,
            /// <summary>Lock only while the row is still in the status the caller saw.</summary>
            INWorklist,
            /// <summary>Lock for editing, whatever the status.</summary>
            LockForReadWrite,
            /// <summary>Lock unless the row is pending.</summary>
            NOT_PENDING,
            /// <summary>Lock for a read-only open (an outside signing session), whatever the status.</summary>
            OPEN_RO,
        }

        private static RISDataStore mInstance;
        private static readonly object mInstanceLock = new object();
        private static Dictionary<string, Type> mMetaDataHash;

        /// <summary>Raised (on the GUI thread when there is one) with the names of lookup tables that changed.</summary>
        public event LookupTableChangedHandler LookupTableChanged;

        /// <summary>Raised when a web call finds the server unreachable, and when it is back.</summary>
        public static event WSCall WSOffLine;
        public static event WSCall WSBackOnline;

        protected override void OnWSConnectionChanged(bool down, string name, object[] args)
        {
            WSCall handler = down ? WSOffLine : WSBackOnline;
            if (handler != null)
                handler(name, args);
        }

        private readonly Dictionary<string, DataSet> mLookupCache = new Dictionary<string, DataSet>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DateTime> mLookupControl = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);

        /// <summary>True on the separate instance that checks a signature (not the session's user).</summary>
        public bool mIsSignatureUser;

        /// <summary>The signature user's token, on that separate instance.</summary>
        public AccessToken mSignatureUserToken;

        /// <summary>Language tags that had no translation, with where they were asked for.</summary>
        public Dictionary<string, string> ItemsNeedingTranslation = new Dictionary<string, string>();

        protected RISDataStore()
        {
        }

        public static RISDataStore getInstance()
        {
            lock (mInstanceLock)
            {
                if (mInstance == null)
                    mInstance = new RISDataStore();
                return mInstance;
            }
        }

        /// <summary>A separate instance, with its own user and cache (for signature checks).</summary>
        public static RISDataStore getNewInstance()
        {
            return new RISDataStore();
        }

        #region signed-in user

        /// <summary>The signed-in user's ID, as "user" or "DOMAIN\user" / "user@domain".</summary>
        public string UserName { get; set; }

        /// <summary>The domain the user signed in with (empty for a RIS account).</summary>
        public string Domain { get; set; }

        public string UserNameWithoutDomain
        {
            get
            {
                string name = UserName ?? string.Empty;
                int slash = name.LastIndexOf('\\');
                if (slash >= 0)
                    name = name.Substring(slash + 1);
                int at = name.IndexOf('@');
                return at >= 0 ? name.Substring(0, at) : name;
            }
        }

        /// <summary>The person key of the signed-in user (-1 before logon).</summary>
        public decimal PersonKey
        {
            get { return mSessionPersonKey; }
        }

        /// <summary>Opens the server session of the user the sign-in server signed in (the token's user).</summary>
        public void logon()
        {
            ApplicationUser user = logonVerification();
            mLookupCache.Clear();
            mLookupControl.Clear();
        }

        /// <summary>Checks with the server that the token's user may work; returns the user's details.</summary>
        public ApplicationUser logonVerification()
        {
            AccessToken token = mIsSignatureUser ? mSignatureUserToken : AuthServerProxy.Instance.Token;
            if (token == null || string.IsNullOrEmpty(token.UserName))
                throw new UnauthorizedAccessException("Nobody is signed in.");
            ApplicationUser user = getUserDetailByUserID(token.UserName);
            DataTable users = user.Tables["APPLICATION_USER"];
            if (users == null || users.Rows.Count == 0)
                throw new UnauthorizedAccessException("Unknown user " + token.UserName);
            DataRow row = users.Rows[0];
            if (users.Columns.Contains("ENABLED") && Convert.ToString(row["ENABLED"]) == "N")
                throw new UnauthorizedAccessException("Your account has been disabled.");
            if (users.Columns.Contains("PERSON_KEY") && row["PERSON_KEY"] != DBNull.Value)
                mSessionPersonKey = Convert.ToDecimal(row["PERSON_KEY"]);
            if (users.Columns.Contains("LANGUAGE_KEY") && row["LANGUAGE_KEY"] != DBNull.Value)
                mLanguageKey = Convert.ToDecimal(row["LANGUAGE_KEY"]);
            mTranslations = null;
            UserName = token.UserName;
            if (Domain == null)
                Domain = string.Empty;
            return user;
        }

        #endregion

        #region translations

        private Dictionary<string, string> mTranslations;
        private decimal mLanguageKey = -1m;

        /// <summary>
        /// The translation of a language tag into the signed-in user's language, or null when there
        /// is none; a tag without a translation in a language that has translations is noted in
        /// ItemsNeedingTranslation, with where it was asked for.
        /// </summary>
        public string GetTranslation(string aTag)
        {
            Dictionary<string, string> translations = mTranslations;
            if (translations == null)
            {
                translations = mTranslations = new Dictionary<string, string>();
                foreach (var pair in LanguageTags(mLanguageKey))
                    translations[pair.Key] = pair.Value;
            }
            string translated;
            if (translations.TryGetValue(aTag, out translated))
                return translated;
            if (translations.Count > 0)
            {
                lock (ItemsNeedingTranslation)
                {
                    if (!ItemsNeedingTranslation.ContainsKey(aTag))
                        ItemsNeedingTranslation[aTag] = Environment.StackTrace;
                }
            }
            return null;
        }

        #endregion

        #region lookup tables (client-side cache)

        /// <summary>Maps every typed DataSet name of the program to its class, for lookups by name.</summary>
        public static void BuildMetaDataHash()
        {
            var hash = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
            foreach (Type t in typeof(RISDataStore).Assembly.GetTypes().Where(t => typeof(DataSet).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace == typeof(ServiceWse).Namespace))
                hash[t.Name] = t;
            mMetaDataHash = hash;
        }

        private static DataSet NewLookup(string aDataSetName)
        {
            if (mMetaDataHash == null)
                BuildMetaDataHash();
            Type t;
            return mMetaDataHash.TryGetValue(aDataSetName, out t) ? (DataSet)Activator.CreateInstance(t) : new DataSet(aDataSetName);
        }

        /// <summary>The lookup table with this DataSet name, from the cache or else from the server.</summary>
        public DataSet getLookupTable(string aDataSetName)
        {
            lock (mLookupCache)
            {
                DataSet cached;
                if (mLookupCache.TryGetValue(aDataSetName, out cached))
                    return cached;
            }
            DataSet fromServer = GetLookupTable(aDataSetName);
            DataSet typed = NewLookup(aDataSetName);
            if (typed.GetType() != fromServer.GetType())
            {
                typed.EnforceConstraints = false;
                typed.Merge(fromServer);
                typed.AcceptChanges();
                fromServer = typed;
            }
            lock (mLookupCache)
            {
                mLookupCache[aDataSetName] = fromServer;
                mLookupControl[aDataSetName] = DateTime.Now;
            }
            return fromServer;
        }

        /// <summary>
        /// Fills one table of the DataSet with the rows of the lookup table whose column holds the
        /// value (the table's earlier rows are replaced); its other tables get all their rows.
        /// </summary>
        public void getLookupTable(DataSet aDataSet, DataTable aTable, DataColumn aColumn, object aValue)
        {
            DataSet full = getLookupTable(aDataSet.DataSetName);
            bool enforce = aDataSet.EnforceConstraints;
            aDataSet.EnforceConstraints = false;
            aTable.Clear();
            DataTable source = full.Tables[aTable.TableName];
            if (source != null)
            {
                foreach (DataRow r in source.Rows)
                {
                    if (RISServer.ServerDatabase.SameValue(r[aColumn.ColumnName], aValue))
                        aTable.ImportRow(r);
                }
            }
            foreach (DataTable t in aDataSet.Tables)
            {
                if (t != aTable && t.Rows.Count == 0 && full.Tables[t.TableName] != null)
                    t.Merge(full.Tables[t.TableName]);
            }
            aDataSet.AcceptChanges();
            try { aDataSet.EnforceConstraints = enforce; }
            catch (ConstraintException) { }
        }

        /// <summary>Fills the given (typed) DataSet with its lookup table's rows as cached, their unsaved changes kept.</summary>
        public void loadLookupTable(DataSet aDataSet)
        {
            DataSet cached = getLookupTable(aDataSet.DataSetName);
            if (ReferenceEquals(cached, aDataSet))
                return;
            bool enforce = aDataSet.EnforceConstraints;
            aDataSet.EnforceConstraints = false;
            aDataSet.Clear();
            aDataSet.Merge(cached);
            try { aDataSet.EnforceConstraints = enforce; }
            catch (ConstraintException) { }
        }

        /// <summary>Stores the changes of a lookup table on the server, refreshes the cache and tells the listeners.</summary>
        public void updateLookupTable(DataSet aDataSet)
        {
            UpdateLookupTable(aDataSet);
            lock (mLookupCache)
            {
                mLookupCache.Remove(aDataSet.DataSetName);
                // Other lookups read from the same tables (WorklistSpec and DynamicWLSpec) hold old rows now.
                foreach (string name in mLookupCache.Where(c => c.Value.Tables.Cast<DataTable>().Any(t => aDataSet.Tables.Contains(t.TableName))).Select(c => c.Key).ToList())
                {
                    mLookupCache.Remove(name);
                    mLookupControl.Remove(name);
                }
            }
            FireLookupTableChangedOnMainGUIThread(LookupNames(aDataSet, aDataSet.DataSetName).ToList());
        }

        /// <summary>
        /// The names a lookup change is told under: the DataSet's name, as asked for and upper-cased
        /// (the listeners compare either), and its tables' names.
        /// </summary>
        private static IEnumerable<string> LookupNames(DataSet aDataSet, string aName)
        {
            var names = new List<string> { aName, aName.ToUpper() };
            if (aDataSet != null)
                names.AddRange(new[] { aDataSet.DataSetName, aDataSet.DataSetName.ToUpper() }.Concat(aDataSet.Tables.Cast<DataTable>().Select(t => t.TableName)));
            return names.Distinct();
        }

        /// <summary>Loads several lookup tables into the cache at once.</summary>
        public void GetLookupTables(string[] aDataSetNames)
        {
            foreach (string name in aDataSetNames)
                getLookupTable(name);
        }

        /// <summary>
        /// Asks the server when each cached lookup table last changed; the ones changed since they
        /// were cached are dropped (reloaded on next use) and the listeners are told.
        /// </summary>
        public void getLookupTableControl()
        {
            List<KeyValuePair<string, DateTime>> control;
            lock (mLookupCache)
            {
                control = mLookupControl.ToList();
            }
            DateTime[] updated;
            try
            {
                updated = getLookupTablesLastUpdated(control.Select(c => c.Key).ToArray());
            }
            catch (System.Net.WebException)
            {
                // The server cannot be reached: the proxy has noted it (IsWSConnectionDown, WSOffLine).
                return;
            }
            var changed = new List<string>();
            lock (mLookupCache)
            {
                for (int i = 0; i < control.Count; i++)
                {
                    if (updated[i] <= control[i].Value)
                        continue;
                    DataSet cached;
                    mLookupCache.TryGetValue(control[i].Key, out cached);
                    changed.AddRange(LookupNames(cached, control[i].Key));
                    mLookupCache.Remove(control[i].Key);
                    mLookupControl.Remove(control[i].Key);
                }
            }
            if (changed.Count > 0)
                FireLookupTableChangedOnMainGUIThread(changed.Distinct().ToList());
        }

        /// <summary>Forgets the cached lookup tables, so that each is read again from the server.</summary>
        public void clearLookupTableControl()
        {
            lock (mLookupCache)
            {
                mLookupCache.Clear();
                mLookupControl.Clear();
            }
        }

        /// <summary>Raises LookupTableChanged on the GUI thread (the first open form's), or here when there is none.</summary>
        public void FireLookupTableChangedOnMainGUIThread(List<string> aLookups)
        {
            LookupTableChangedHandler handler = LookupTableChanged;
            if (handler == null)
                return;
            Form gui = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (gui != null && gui.IsHandleCreated && gui.InvokeRequired)
                gui.BeginInvoke(handler, aLookups);
            else
                handler(aLookups);
        }

        #endregion

        #region caches of scheduling data

        private readonly Dictionary<string, SPSList> mSPSListCache = new Dictionary<string, SPSList>();
        private readonly Dictionary<decimal, DataTable> mSignatureSummaryCache = new Dictionary<decimal, DataTable>();

        /// <summary>Forgets the SPS lists read for the scheduling views.</summary>
        public void clearSPSListCache()
        {
            lock (mSPSListCache)
            {
                mSPSListCache.Clear();
            }
        }

        /// <summary>Forgets the booking summaries (modality signatures) read for the scheduling views.</summary>
        public void clearSignatureSummaryCache()
        {
            lock (mSignatureSummaryCache)
            {
                mSignatureSummaryCache.Clear();
            }
        }

        /// <summary>
        /// Reads the booking summary of the modalities of the studies (their scheduled studies per
        /// modality) into the cache; with aRefresh the cached summaries of those modalities are read again.
        /// </summary>
        public void LoadSPSBookingSummaryAndUpdateModalitySignature(IEnumerable<DataRow> aStudies, List<decimal> aPersonKeys, bool aRefresh)
        {
            var modalities = new HashSet<decimal>();
            foreach (DataRow r in aStudies ?? Enumerable.Empty<DataRow>())
            {
                decimal m;
                if (r.Table.Columns.Contains("MODALITY_KEY") && RISServer.ServerDatabase.TryDecimal(r["MODALITY_KEY"], out m))
                    modalities.Add(m);
            }
            lock (mSignatureSummaryCache)
            {
                foreach (decimal m in modalities)
                {
                    if (!aRefresh && mSignatureSummaryCache.ContainsKey(m))
                        continue;
                    SPSList list = getModalitySPSListByDateRange(DateTime.Today, DateTime.Today.AddYears(1), m);
                    mSignatureSummaryCache[m] = list.Tables.Count > 0 ? list.Tables[0] : new DataTable();
                }
            }
        }

        #endregion

        #region locks

        /// <summary>
        /// Locks a worklist row (and the rows that go with it) for the signed-in user. A status key
        /// above zero must still be the row's status.
        /// </summary>
        public LockResult LockWLData(decimal aSiteWorklistKey, decimal aStatusKey, LockRowsType aRowsType = LockRowsType.SiteWorklist, LockStatusType aLockStatus = LockStatusType.Locked, object aAdditionalKeys = null)
        {
            return Call("LockWLData", new object[] { aSiteWorklistKey, aStatusKey, aRowsType, aLockStatus }, () =>
                TakeLock(aSiteWorklistKey, aLockStatus == LockStatusType.OPEN_RO ? -1m : aStatusKey, aRowsType, false));
        }

        /// <summary>Releases the signed-in user's lock on a worklist row.</summary>
        public void UnlockWLData(decimal aSiteWorklistKey, object aLockType = null)
        {
            Call("UnlockWLData", new object[] { aSiteWorklistKey }, () => { ReleaseLock(aSiteWorklistKey); });
        }

        #endregion
    }
}
