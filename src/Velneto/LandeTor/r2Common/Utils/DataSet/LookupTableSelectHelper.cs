/*
 * Caches the rows of DataTable.Select per table and per filter and sort pair, in a static
 * dictionary guarded by one lock. The first cached select on a table subscribes to its
 * row-changed, row-deleted and cleared events, and any of them empties that table's entries so the
 * next call selects again. Independently, each entry expires after the given number of minutes.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Velneto.LandeTor.r2Common.Utils.DataSet
{
    /// <summary>
    /// DataTable.Select for lookup tables, with the result kept for aCacheMinutes minutes (0: not
    /// kept) until the table changes.
    /// </summary>
    public static class LookupTableSelectHelper
    {
        private class Entry
        {
            public DataRow[] Rows;
            public DateTime Expires;
        }

        private static readonly Dictionary<DataTable, Dictionary<string, Entry>> mCache = new Dictionary<DataTable, Dictionary<string, Entry>>();

        public static DataRow[] Select(DataTable aTable, string aFilter, string aSort, int aCacheMinutes)
        {
            // With zero or negative minutes the cache is bypassed entirely, and no event is
            // subscribed.
            if (aCacheMinutes <= 0)
            {
                return aTable.Select(aFilter, aSort);
            }
            // The separator keeps filter 'A' with sort 'B' apart from filter 'AB' with no sort,
            // which would otherwise build the same key.
            string key = aFilter + "\u0001" + aSort;
            lock (mCache)
            {
                Dictionary<string, Entry> entries;
                if (!mCache.TryGetValue(aTable, out entries))
                {
                    entries = new Dictionary<string, Entry>();
                    mCache[aTable] = entries;
                    // Subscribed once per table, when its entry dictionary is created.
                    aTable.RowChanged += Table_Changed;
                    aTable.RowDeleted += Table_Changed;
                    aTable.TableCleared += (s, e) => Forget((DataTable)s);
                }
                Entry entry;
                // An entry cached for 5 minutes is reused for 5 minutes unless the table changes
                // first; after that it is replaced.
                if (entries.TryGetValue(key, out entry) && entry.Expires > DateTime.Now)
                {
                    return entry.Rows;
                }
                // Select runs inside the lock, so concurrent callers wait even when they select
                // from a different table.
                entry = new Entry { Rows = aTable.Select(aFilter, aSort), Expires = DateTime.Now.AddMinutes(aCacheMinutes) };
                entries[key] = entry;
                return entry.Rows;
            }
        }

        /// <summary>
        /// RowChanged also fires for added rows and on AcceptChanges, so these invalidate the cache
        /// too.
        /// </summary>
        private static void Table_Changed(object sender, DataRowChangeEventArgs e)
        {
            Forget((DataTable)sender);
        }

        private static void Forget(DataTable aTable)
        {
            lock (mCache)
            {
                Dictionary<string, Entry> entries;
                if (mCache.TryGetValue(aTable, out entries))
                {
                    // The entries are cleared but the table stays in the map, so it keeps its
                    // single event subscription.
                    entries.Clear();
                }
            }
        }
    }
}
