// Part of the Infragistics stand-in: the columns of a band, by index, key or column.
using System;
using System.Collections.Generic;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Walks the columns of a band.</summary>
    public class ColumnEnumerator : IEnumerator<UltraGridColumn>
    {
        private readonly List<UltraGridColumn> mColumns;
        private int mIndex = -1;

        internal ColumnEnumerator(List<UltraGridColumn> columns)
        {
            mColumns = columns;
        }

        public UltraGridColumn Current { get { return mColumns[mIndex]; } }
        object System.Collections.IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { return ++mIndex < mColumns.Count; }
        public void Reset() { mIndex = -1; }
        public void Dispose() { }
    }

    public class ColumnsCollection : KeyedCollectionBase<UltraGridColumn>
    {
        private readonly UltraGridBand mBand;

        internal ColumnsCollection(UltraGridBand band)
        {
            mBand = band;
        }

        public UltraGridBand Band { get { return mBand; } }

        public UltraGridColumn this[UltraGridColumn column] { get { return column; } }

        /// <summary>Adds an unbound column with a key of its own ("Column" and a number), to be renamed.</summary>
        public UltraGridColumn Add()
        {
            int number = Count;
            while (Find("Column" + number) != null) number++;
            return Add("Column" + number);
        }

        /// <summary>Adds an unbound column.</summary>
        public UltraGridColumn Add(string key)
        {
            return Add(key, key);
        }

        public UltraGridColumn Add(string key, string caption)
        {
            UltraGridColumn column = Find(key);
            if (column != null) return column;
            column = new UltraGridColumn(key);
            if (caption != key) column.Header.Caption = caption;
            Attach(column);
            return column;
        }

        public UltraGridColumn Add(UltraGridColumn column)
        {
            Attach(column);
            return column;
        }

        public UltraGridColumn Insert(int index, string key)
        {
            UltraGridColumn column = new UltraGridColumn(key);
            column.mBand = mBand;
            InternalInsert(index, column);
            mBand.OnColumnsChanged();
            return column;
        }

        /// <summary>Designer form: adds prepared columns (UltraGridColumn objects).</summary>
        public void AddRange(object[] columns)
        {
            foreach (object o in columns)
            {
                UltraGridColumn column = o as UltraGridColumn;
                if (column != null && !Contains(column)) Attach(column);
            }
        }

        public void Remove(UltraGridColumn column)
        {
            if (column != null && !column.IsBound && InternalRemove(column)) mBand.OnColumnsChanged();
        }

        public void Remove(string key)
        {
            Remove(Find(key));
        }

        public void Remove(int index)
        {
            Remove(this[index]);
        }

        public bool Exists(UltraGridColumn column)
        {
            return Contains(column);
        }

        /// <summary>The columns in their visible order.</summary>
        internal List<UltraGridColumn> InVisibleOrder()
        {
            List<UltraGridColumn> list = new List<UltraGridColumn>(mItems);
            List<UltraGridColumn> original = new List<UltraGridColumn>(mItems);
            list.Sort((a, b) =>
            {
                int c = a.Header.VisiblePosition.CompareTo(b.Header.VisiblePosition);
                return c != 0 ? c : original.IndexOf(a).CompareTo(original.IndexOf(b));
            });
            return list;
        }

        public new ColumnEnumerator GetEnumerator()
        {
            return new ColumnEnumerator(new List<UltraGridColumn>(mItems));
        }

        internal void OnPositionChanged(UltraGridColumn column)
        {
        }

        internal void Attach(UltraGridColumn column)
        {
            column.mBand = mBand;
            InternalAdd(column);
            mBand.OnColumnsChanged();
        }
    }
}
