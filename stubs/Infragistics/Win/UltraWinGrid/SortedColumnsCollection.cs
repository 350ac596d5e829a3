// Part of the Infragistics stand-in: the sort (and group-by) columns of a band, in priority order; changing it re-sorts the grid.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class SortedColumnsCollection : IEnumerable
    {
        internal class Entry
        {
            public UltraGridColumn Column;
            public string Key;
            public bool Descending;
            public bool GroupBy;
        }

        private readonly UltraGridBand mBand;
        private readonly List<Entry> mEntries = new List<Entry>();

        internal SortedColumnsCollection(UltraGridBand band)
        {
            mBand = band;
        }

        public int Count { get { return mEntries.Count; } }

        public UltraGridColumn this[int index] { get { return Resolve(mEntries[index]); } }

        public UltraGridColumn this[string key]
        {
            get
            {
                Entry e = Find(key);
                if (e == null) throw new ArgumentException("Key not found: " + key);
                return Resolve(e);
            }
        }

        public bool Exists(string key)
        {
            return Find(key) != null;
        }

        public int Add(string key, bool descending)
        {
            return Add(key, descending, false);
        }

        public int Add(string key, bool descending, bool groupBy)
        {
            UltraGridColumn column = mBand.Columns.Find(key);
            if (column != null) return Add(column, descending, groupBy);
            Entry e = Find(key) ?? new Entry { Key = key };
            e.Descending = descending;
            e.GroupBy = groupBy;
            if (!mEntries.Contains(e)) mEntries.Add(e);
            Changed();
            return mEntries.IndexOf(e);
        }

        public int Add(UltraGridColumn column, bool descending)
        {
            return Add(column, descending, false);
        }

        /// <summary>Adds or updates a sort column; group-by columns stay ahead of plain sort columns.</summary>
        public int Add(UltraGridColumn column, bool descending, bool groupBy)
        {
            Entry e = GetEntry(column);
            if (e == null)
            {
                e = new Entry { Column = column, Key = column.Key };
                if (groupBy)
                {
                    int at = mEntries.FindIndex(x => !x.GroupBy);
                    mEntries.Insert(at < 0 ? mEntries.Count : at, e);
                }
                else
                {
                    mEntries.Add(e);
                }
            }
            e.Descending = descending;
            e.GroupBy = groupBy;
            Changed();
            return mEntries.IndexOf(e);
        }

        public void Remove(string key)
        {
            Entry e = Find(key);
            if (e != null && mEntries.Remove(e)) Changed();
        }

        public void Remove(UltraGridColumn column)
        {
            Entry e = GetEntry(column);
            if (e != null && mEntries.Remove(e)) Changed();
        }

        public void Remove(int index)
        {
            mEntries.RemoveAt(index);
            Changed();
        }

        public void Clear()
        {
            if (mEntries.Count == 0) return;
            mEntries.Clear();
            Changed();
        }

        public bool Contains(UltraGridColumn column)
        {
            return GetEntry(column) != null;
        }

        public int IndexOf(UltraGridColumn column)
        {
            return mEntries.IndexOf(GetEntry(column));
        }

        public UltraGridColumn[] All
        {
            get { return mEntries.ConvertAll(Resolve).ToArray(); }
        }

        internal Entry GetEntry(UltraGridColumn column)
        {
            foreach (Entry e in mEntries)
            {
                if (Resolve(e) == column) return e;
            }
            return null;
        }

        internal List<Entry> Entries
        {
            get { return mEntries.FindAll(e => Resolve(e) != null); }
        }

        internal int GroupByCount
        {
            get { return mEntries.FindAll(e => e.GroupBy && Resolve(e) != null).Count; }
        }

        internal void CopyFrom(SortedColumnsCollection source)
        {
            mEntries.Clear();
            foreach (Entry e in source.mEntries)
            {
                mEntries.Add(new Entry { Key = e.Key, Descending = e.Descending, GroupBy = e.GroupBy });
            }
            Changed();
        }

        private Entry Find(string key)
        {
            return mEntries.Find(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Entries added by key before the column existed are tied to it once it does.</summary>
        private UltraGridColumn Resolve(Entry e)
        {
            if (e.Column == null || e.Column.Band != mBand) e.Column = mBand.Columns.Find(e.Key);
            return e.Column;
        }

        private void Changed()
        {
            UltraGridBase grid = mBand.Layout == null ? null : mBand.Layout.Grid;
            if (grid != null) grid.OnSortChanged(mBand);
        }

        public IEnumerator GetEnumerator()
        {
            List<UltraGridColumn> columns = new List<UltraGridColumn>();
            foreach (Entry e in mEntries)
            {
                UltraGridColumn c = Resolve(e);
                if (c != null) columns.Add(c);
            }
            return columns.GetEnumerator();
        }
    }
}
