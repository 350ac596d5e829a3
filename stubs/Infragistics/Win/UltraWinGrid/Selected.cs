// Part of the Infragistics stand-in: the grid's selected rows, cells and columns; changes show in the grid and raise AfterSelectChange.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class Selected
    {
        private readonly SelectedRowsCollection mRows;
        private readonly SelectedCellsCollection mCells;
        private readonly SelectedColsCollection mColumns;

        internal Selected(UltraGridBase grid)
        {
            mRows = new SelectedRowsCollection(grid);
            mCells = new SelectedCellsCollection(grid);
            mColumns = new SelectedColsCollection(grid);
        }

        /// <summary>The selection as it will be once one of its collections holds the given items (for BeforeSelectChange).</summary>
        internal Selected(Selected aCurrent, Type aType, IList aItems)
        {
            mRows = new SelectedRowsCollection(null);
            mCells = new SelectedCellsCollection(null);
            mColumns = new SelectedColsCollection(null);
            mRows.Set(aType == typeof(UltraGridRow) ? (IEnumerable<UltraGridRow>)aItems : aCurrent.Rows);
            mCells.Set(aType == typeof(UltraGridCell) ? (IEnumerable<UltraGridCell>)aItems : aCurrent.Cells);
            mColumns.Set(aType == typeof(ColumnHeader) ? (IEnumerable<ColumnHeader>)aItems : aCurrent.Columns);
        }

        public SelectedRowsCollection Rows { get { return mRows; } }
        public SelectedCellsCollection Cells { get { return mCells; } }
        public SelectedColsCollection Columns { get { return mColumns; } }
    }

    public abstract class SelectedCollectionBase<T> : IEnumerable<T>, ICollection where T : class
    {
        protected readonly UltraGridBase mGrid;
        protected readonly List<T> mItems = new List<T>();

        internal SelectedCollectionBase(UltraGridBase grid)
        {
            mGrid = grid;
        }

        internal abstract Type ItemType { get; }

        public int Count { get { return mItems.Count; } }
        public T this[int index] { get { return mItems[index]; } }
        public object[] All { get { return mItems.ToArray(); } }

        public bool Contains(T item)
        {
            return mItems.Contains(item);
        }

        public int IndexOf(T item)
        {
            return mItems.IndexOf(item);
        }

        public void CopyTo(T[] array, int index)
        {
            mItems.CopyTo(array, index);
        }

        public void Add(T item)
        {
            if (item == null || mItems.Contains(item)) return;
            Change(() => mItems.Add(item));
        }

        public void AddRange(T[] items)
        {
            Change(() =>
            {
                foreach (T item in items)
                {
                    if (item != null && !mItems.Contains(item)) mItems.Add(item);
                }
            });
        }

        /// <summary>Adds the items; the two flags (keep the selection in view, fire events) do not change what is selected.</summary>
        public void AddRange(T[] items, bool ensureVisible, bool fireEvents)
        {
            // Both flags are ignored in this stub, so the rows are never scrolled into view and
            // the change always raises BeforeSelectChange and AfterSelectChange. In Infragistics,
            // a false fireEvents adds the items without raising the selection events.
            AddRange(items);
        }

        public void Remove(T item)
        {
            if (!mItems.Contains(item)) return;
            Change(() => mItems.Remove(item));
        }

        public void Clear()
        {
            if (mItems.Count == 0) return;
            Change(() => mItems.Clear());
        }

        /// <summary>Replaces the selection from the grid's own view (no Before event, since the user already did it).</summary>
        internal void Set(IEnumerable<T> items)
        {
            mItems.Clear();
            foreach (T item in items)
            {
                if (!mItems.Contains(item)) mItems.Add(item);
            }
        }

        internal void RemoveWhere(Predicate<T> match)
        {
            mItems.RemoveAll(match);
        }

        private void Change(Action action)
        {
            // BeforeSelectChange is shown the selection that the change makes.
            List<T> before = new List<T>(mItems);
            action();
            List<T> after = new List<T>(mItems);
            mItems.Clear();
            mItems.AddRange(before);
            if (mGrid != null && !mGrid.OnBeforeSelectChange(ItemType, after)) return;
            mItems.Clear();
            mItems.AddRange(after);
            if (mGrid != null) mGrid.OnSelectionChangedByCode(ItemType);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new List<T>(mItems).GetEnumerator();
        }

        object ICollection.SyncRoot { get { return this; } }
        bool ICollection.IsSynchronized { get { return false; } }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)mItems).CopyTo(array, index); }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class SelectedRowsCollection : SelectedCollectionBase<UltraGridRow>
    {
        internal SelectedRowsCollection(UltraGridBase grid) : base(grid) { }
        internal override Type ItemType { get { return typeof(UltraGridRow); } }

        public new RowEnumerator GetEnumerator()
        {
            return new RowEnumerator(mItems);
        }

        public void Sort()
        {
            mItems.Sort((a, b) => a.VisibleIndex.CompareTo(b.VisibleIndex));
        }
    }

    public class SelectedCellsCollection : SelectedCollectionBase<UltraGridCell>
    {
        internal SelectedCellsCollection(UltraGridBase grid) : base(grid) { }
        internal override Type ItemType { get { return typeof(UltraGridCell); } }
    }

    public class SelectedColsCollection : SelectedCollectionBase<ColumnHeader>
    {
        internal SelectedColsCollection(UltraGridBase grid) : base(grid) { }
        internal override Type ItemType { get { return typeof(ColumnHeader); } }
    }
}
