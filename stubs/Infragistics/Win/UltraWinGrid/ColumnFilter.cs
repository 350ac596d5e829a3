// Part of the Infragistics stand-in: the filter conditions of one column, joined with And/Or.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    [Serializable]
    public class ColumnFilter
    {
        private readonly FilterConditionsCollection mConditions;
        private FilterLogicalOperator mLogicalOperator;
        [NonSerialized] private UltraGridColumn mColumn;
        private string mKey;

        internal ColumnFilter(UltraGridColumn column, string key)
        {
            mColumn = column;
            mKey = key;
            mConditions = new FilterConditionsCollection(this);
        }

        public ColumnFilter(UltraGridColumn column) : this(column, column == null ? null : column.Key)
        {
        }

        public UltraGridColumn Column { get { return mColumn; } internal set { mColumn = value; } }
        internal string Key { get { return mColumn != null ? mColumn.Key : mKey; } }
        public FilterConditionsCollection FilterConditions { get { return mConditions; } }
        public FilterLogicalOperator LogicalOperator { get { return mLogicalOperator; } set { mLogicalOperator = value; Changed(); } }

        public void ClearFilterConditions()
        {
            mConditions.Clear();
        }

        /// <summary>True when the row passes this column's conditions (always, without conditions).</summary>
        public bool MeetsCriteria(UltraGridRow row)
        {
            if (mConditions.Count == 0) return true;
            bool any = false;
            foreach (FilterCondition c in mConditions.ToArray())
            {
                if (c.Column == null) c.Column = mColumn;
                bool ok = c.MeetsCriteria(row);
                if (mLogicalOperator == FilterLogicalOperator.And && !ok) return false;
                any |= ok;
            }
            return mLogicalOperator == FilterLogicalOperator.And || any;
        }

        /// <summary>A proposed filter handed to event handlers; its changes do not refilter the grid.</summary>
        internal bool Detached { get; set; }

        internal void Changed()
        {
            if (Detached) return;
            UltraGridBase grid = mColumn == null || mColumn.Layout == null ? null : mColumn.Layout.Grid;
            if (grid != null) grid.OnFilterChanged(mColumn.Band);
        }
    }

    public class FilterConditionsCollection : IList
    {
        private readonly List<FilterCondition> mItems = new List<FilterCondition>();
        private readonly ColumnFilter mOwner;

        internal FilterConditionsCollection(ColumnFilter owner)
        {
            mOwner = owner;
        }

        public int Count { get { return mItems.Count; } }
        public FilterCondition this[int index] { get { return mItems[index]; } }
        public object[] All { get { return mItems.ToArray(); } }

        internal FilterCondition[] ToArray()
        {
            return mItems.ToArray();
        }

        public int Add(FilterCondition condition)
        {
            if (condition.Column == null) condition.Column = mOwner.Column;
            mItems.Add(condition);
            mOwner.Changed();
            return mItems.Count - 1;
        }

        public FilterCondition Add(FilterComparisionOperator comparisionOperator, object compareValue)
        {
            FilterCondition condition = new FilterCondition(mOwner.Column, comparisionOperator, compareValue);
            Add(condition);
            return condition;
        }

        public void Remove(FilterCondition condition)
        {
            if (mItems.Remove(condition)) mOwner.Changed();
        }

        public void RemoveAt(int index)
        {
            mItems.RemoveAt(index);
            mOwner.Changed();
        }

        public void Clear()
        {
            if (mItems.Count == 0) return;
            mItems.Clear();
            mOwner.Changed();
        }

        public bool Contains(FilterCondition condition)
        {
            return mItems.Contains(condition);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<FilterCondition>(mItems).GetEnumerator();
        }

        object IList.this[int index] { get { return mItems[index]; } set { mItems[index] = (FilterCondition)value; mOwner.Changed(); } }
        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }
        int IList.Add(object value) { return Add((FilterCondition)value); }
        bool IList.Contains(object value) { return mItems.Contains(value as FilterCondition); }
        int IList.IndexOf(object value) { return mItems.IndexOf(value as FilterCondition); }
        void IList.Insert(int index, object value) { mItems.Insert(index, (FilterCondition)value); mOwner.Changed(); }
        void IList.Remove(object value) { Remove(value as FilterCondition); }
        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)mItems).CopyTo(array, index); }
    }

    public class ColumnFiltersCollection : IEnumerable
    {
        private readonly UltraGridBand mBand;
        private readonly List<ColumnFilter> mFilters = new List<ColumnFilter>();

        internal ColumnFiltersCollection(UltraGridBand band)
        {
            mBand = band;
        }

        /// <summary>One filter per column of the band.</summary>
        public int Count { get { Sync(); return mFilters.Count; } }

        public ColumnFilter this[int index] { get { Sync(); return mFilters[index]; } }

        public ColumnFilter this[string key]
        {
            get
            {
                Sync();
                ColumnFilter f = mFilters.Find(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
                if (f == null) throw new ArgumentException("Key not found: " + key);
                return f;
            }
        }

        public ColumnFilter this[UltraGridColumn column] { get { return this[column.Key]; } }

        public bool Exists(string key)
        {
            Sync();
            return mFilters.Exists(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
        }

        public void ClearAllFilters()
        {
            Sync();
            foreach (ColumnFilter f in mFilters) f.FilterConditions.Clear();
        }

        internal bool MeetsCriteria(UltraGridRow row)
        {
            foreach (ColumnFilter f in mFilters)
            {
                if (f.FilterConditions.Count > 0 && f.Column != null && !f.MeetsCriteria(row)) return false;
            }
            return true;
        }

        internal void CopyFrom(ColumnFiltersCollection source)
        {
            source.Sync();
            Sync();
            foreach (ColumnFilter sf in source.mFilters)
            {
                ColumnFilter f = mFilters.Find(x => string.Equals(x.Key, sf.Key, StringComparison.OrdinalIgnoreCase));
                if (f == null) continue;
                f.FilterConditions.Clear();
                f.LogicalOperator = sf.LogicalOperator;
                foreach (FilterCondition c in sf.FilterConditions.ToArray())
                {
                    c.Column = f.Column;
                    f.FilterConditions.Add(c);
                }
            }
        }

        /// <summary>Keeps a filter for each column of the band (made on first use, re-tied when columns are rebuilt).</summary>
        private void Sync()
        {
            foreach (UltraGridColumn c in mBand.Columns)
            {
                ColumnFilter f = mFilters.Find(x => string.Equals(x.Key, c.Key, StringComparison.OrdinalIgnoreCase));
                if (f == null) mFilters.Add(new ColumnFilter(c, c.Key));
                else if (f.Column != c)
                {
                    f.Column = c;
                    foreach (FilterCondition cond in f.FilterConditions.ToArray()) cond.Column = c;
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            Sync();
            return new List<ColumnFilter>(mFilters).GetEnumerator();
        }
    }
}
