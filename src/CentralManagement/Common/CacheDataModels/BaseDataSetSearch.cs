using System;
using System.Data;
using Velneto.LandeTor.Datastore;

namespace CentralManagement.Common.CacheDataModels
{
    /// <summary>
    /// Searches over cached lookup DataSets. The person/resource search uses one flat table (a
    /// row per resource id with its person's names), built once after login.
    /// </summary>
    public static class BaseDataSetSearch
    {
        private static readonly object mLock = new object();

        /// <summary>
        /// True when building the flat table at login failed; the table is then built on first use.
        /// </summary>
        public static bool FailedOnLoginInit { get; set; }

        private static DataTable mPersonResourceFlatTable;

        /// <summary>
        /// PERSON_KEY, RESOURCE_ID_KEY, RESOURCE_ID, LAST_NAME, FIRST_NAME, FULL_NAME from the
        /// "PersonResource" lookup (persons without a resource id get one row with no resource).
        /// </summary>
        public static DataTable PersonResourceFlatTable
        {
            get
            {
                if (mPersonResourceFlatTable == null)
                {
                    InitPersonResourceFlatTable();
                }
                return mPersonResourceFlatTable;
            }
        }

        public static void InitPersonResourceFlatTable()
        {
            lock (mLock)
            {
                DataSet wPeople = RISDataStore.getInstance().getLookupTable("PersonResource");
                DataTable wFlat = new DataTable("PERSON_RESOURCE_FLAT");
                wFlat.Columns.Add("PERSON_KEY", typeof(decimal));
                wFlat.Columns.Add("RESOURCE_ID_KEY", typeof(decimal));
                wFlat.Columns.Add("RESOURCE_ID", typeof(string));
                wFlat.Columns.Add("LAST_NAME", typeof(string));
                wFlat.Columns.Add("FIRST_NAME", typeof(string));
                wFlat.Columns.Add("FULL_NAME", typeof(string));
                if (wPeople != null && wPeople.Tables.Contains("PERSON"))
                {
                    DataTable wResources = wPeople.Tables.Contains("RESOURCE_ID") ? wPeople.Tables["RESOURCE_ID"] : null;
                    foreach (DataRow wPerson in wPeople.Tables["PERSON"].Rows)
                    {
                        object wKey = wPerson["PERSON_KEY"];
                        string wLast = Convert.ToString(wPerson["LAST_NAME"]);
                        string wFirst = Convert.ToString(wPerson["FIRST_NAME"]);
                        string wFull = wFirst.Length == 0 ? wLast : wLast + ", " + wFirst;
                        DataRow[] wIds = wResources == null ? new DataRow[0] : wResources.Select("PERSON_KEY = " + Convert.ToDecimal(wKey));
                        if (wIds.Length == 0)
                        {
                            wFlat.Rows.Add(wKey, DBNull.Value, DBNull.Value, wLast, wFirst, wFull);
                        }
                        foreach (DataRow wId in wIds)
                        {
                            wFlat.Rows.Add(wKey, wId["RESOURCE_ID_KEY"], wId["RESOURCE_ID"], wLast, wFirst, wFull);
                        }
                    }
                }
                wFlat.AcceptChanges();
                mPersonResourceFlatTable = wFlat;
                FailedOnLoginInit = false;
            }
        }
    }
}
