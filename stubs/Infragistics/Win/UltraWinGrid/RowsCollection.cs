// Part of the Infragistics stand-in: the rows of one list level (or of a group), kept filtered, sorted and grouped as the band says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public enum GridRowType { DataRow, GroupByRow }

    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGridBand mBand;
        private readonly UltraGridRow mParentRow;
        private IList mList;
        private List<UltraGridRow> mDataRows = new List<UltraGridRow>();
        private List<UltraGridRow> mRows = new List<UltraGridRow>();
        private UltraGridFilterRow mFilterRow;

        internal RowsCollection(UltraGridBand band, UltraGridRow parentRow, IList list)
        {
            mBand = band;
            mParentRow = parentRow;
            mList = list;
        }

        public UltraGridBand Band { get { return mBand; } }
        public UltraGridRow ParentRow { get { return mParentRow; } }
        internal IList List { get { return mList; } set { mList = value; } }
        public int Count { get { return mRows.Count; } }
        public UltraGridRow this[int index] { get { return mRows[index]; } }
        public bool IsGroupByRows { get { return mRows.Count > 0 && mRows[0].IsGroupByRow; } }
        public object[] All { get { return mRows.ToArray(); } }
        public FixedRowsCollection FixedRows { get { return new FixedRowsCollection(this); } }

        public object GetItem(int index)
        {
            return index >= 0 && index < mRows.Count ? mRows[index] : null;
        }

        /// <summary>The filter row, for the top-level rows of a band whose filter UI is a filter row.</summary>
        public UltraGridFilterRow FilterRow
        {
            get
            {
                if (mParentRow != null && !mParentRow.IsGroupByRow) return null;
                if (mBand.Resolve(o => o.FilterUIType, FilterUIType.HeaderIcons) != FilterUIType.FilterRow) return null;
                if (mParentRow != null) return ((UltraGridGroupByRow)mParentRow).ParentCollection.FilterRow;
                return mFilterRow ?? (mFilterRow = new UltraGridFilterRow(mBand, this));
            }
        }

        public int IndexOf(UltraGridRow row)
        {
            return mRows.IndexOf(row);
        }

        public bool Contains(UltraGridRow row)
        {
            return mRows.Contains(row);
        }

        public void CopyTo(UltraGridRow[] array, int index)
        {
            mRows.CopyTo(array, index);
        }

        /// <summary>The rows shown of this collection, with the shown rows of its expanded group and child rows (as counted by visible index).</summary>
        public int VisibleRowCount
        {
            get
            {
                UltraGridBase grid = mBand.Layout == null ? null : mBand.Layout.Grid;
                return grid == null ? mRows.FindAll(r => !r.HiddenResolved).Count : grid.VisibleRowCountOf(this);
            }
        }

        public int FilteredInRowCount
        {
            get { return mRows.FindAll(r => !r.IsFilteredOut).Count; }
        }

        public int FilteredInNonGroupByRowCount
        {
            get { return GetFilteredInNonGroupByRows().Length; }
        }

        public UltraGridRow[] GetFilteredInNonGroupByRows()
        {
            List<UltraGridRow> result = new List<UltraGridRow>();
            Collect(result, true);
            return result.ToArray();
        }

        public UltraGridRow[] GetAllNonGroupByRows()
        {
            List<UltraGridRow> result = new List<UltraGridRow>();
            Collect(result, false);
            return result.ToArray();
        }

        private void Collect(List<UltraGridRow> result, bool filteredInOnly)
        {
            foreach (UltraGridRow r in mRows)
            {
                UltraGridGroupByRow g = r as UltraGridGroupByRow;
                if (g != null) g.Rows.Collect(result, filteredInOnly);
                else if (!filteredInOnly || !r.IsFilteredOut) result.Add(r);
            }
        }

        public UltraGridRow GetRowAtVisibleIndex(int visibleIndex)
        {
            UltraGridBase grid = mBand.Layout == null ? null : mBand.Layout.Grid;
            return grid == null ? null : grid.RowAtVisibleIndex(visibleIndex);
        }

        public UltraGridRow GetRowWithListIndex(int listIndex)
        {
            if (mList == null || listIndex < 0 || listIndex >= mList.Count) return null;
            object item = mList[listIndex];
            return mDataRows.Find(r => Equals(r.ListObject, item));
        }

        /// <summary>Finds the data row whose primary-key values (of a DataTable source) are these.</summary>
        public UltraGridRow Find(object[] keys)
        {
            foreach (UltraGridRow r in GetAllNonGroupByRows())
            {
                DataRowView view = r.ListObject as DataRowView;
                if (view == null) continue;
                DataColumn[] pk = view.Row.Table.PrimaryKey;
                if (pk.Length != keys.Length) continue;
                bool match = true;
                for (int i = 0; i < pk.Length && match; i++) match = ValueList.ValuesEqual(view.Row[pk[i]], keys[i]);
                if (match) return r;
            }
            return null;
        }

        /// <summary>
        /// This stub walks only the group rows and data rows of this collection and passes
        /// lowestLevelBand down unused, while UltraWinGrid also descends into the rows of child
        /// bands, down to lowestLevelBand.
        /// </summary>
        public IEnumerable GetRowEnumerator(GridRowType rowType, UltraGridBand band, UltraGridBand lowestLevelBand)
        {
            List<UltraGridRow> result = new List<UltraGridRow>();
            foreach (UltraGridRow r in mRows)
            {
                UltraGridGroupByRow g = r as UltraGridGroupByRow;
                if (g != null)
                {
                    if (rowType == GridRowType.GroupByRow) result.Add(g);
                    foreach (UltraGridRow child in g.Rows.GetRowEnumerator(rowType, band, lowestLevelBand)) result.Add(child);
                }
                else if (rowType == GridRowType.DataRow && (band == null || r.Band == band))
                {
                    result.Add(r);
                }
            }
            return result;
        }

        public void ExpandAll(bool recursive)
        {
            foreach (UltraGridRow r in mRows)
            {
                if (recursive) r.ExpandAll();
                else r.Expanded = true;
            }
        }

        public void CollapseAll(bool recursive)
        {
            foreach (UltraGridRow r in mRows)
            {
                if (recursive) r.CollapseAll();
                else r.Expanded = false;
            }
        }

        /// <summary>Repaints the rows; ReloadData first re-reads the bound list (for lists that do not report their changes).</summary>
        public void Refresh(RefreshRow action)
        {
            UltraGridBase grid = mBand.Layout == null ? null : mBand.Layout.Grid;
            if (action == RefreshRow.ReloadData && grid != null)
            {
                grid.ReloadData();
                return;
            }
            foreach (UltraGridRow r in GetAllNonGroupByRows()) r.Refresh(action);
        }

        /// <summary>
        /// recursive is ignored in this stub, whereas in UltraWinGrid a true value also refreshes
        /// the descendant rows.
        /// </summary>
        public void Refresh(RefreshRow action, bool recursive)
        {
            Refresh(action);
        }

        /// <summary>Makes a row for each item of the list, keeping the rows of items seen before, then arranges them.</summary>
        internal void Load(UltraGridBase grid)
        {
            Dictionary<object, UltraGridRow> old = new Dictionary<object, UltraGridRow>();
            foreach (UltraGridRow r in mDataRows)
            {
                object key = KeyOf(r.ListObject);
                if (key != null && !old.ContainsKey(key)) old[key] = r;
            }
            List<UltraGridRow> rows = new List<UltraGridRow>();
            List<UltraGridRow> fresh = new List<UltraGridRow>();
            if (mList != null)
            {
                foreach (object item in mList)
                {
                    DataRowView view = item as DataRowView;
                    if (view != null && (view.Row.RowState == DataRowState.Deleted || view.Row.RowState == DataRowState.Detached) && !view.IsNew) continue;
                    UltraGridRow row;
                    object key = KeyOf(item);
                    if (key != null && old.TryGetValue(key, out row))
                    {
                        old.Remove(key);
                        row.mListObject = item;
                        row.mParentCollection = this;
                        row.mBand = mBand;
                    }
                    else
                    {
                        row = new UltraGridRow(mBand, this, item);
                        fresh.Add(row);
                    }
                    rows.Add(row);
                }
            }
            foreach (UltraGridRow gone in old.Values) gone.mDeleted = true;
            mDataRows = rows;
            Arrange();
            if (grid != null)
            {
                // A rows collection is initialized (its group rows exist) before its rows are.
                grid.FireInitializeRowsCollection(this);
                foreach (UltraGridRow r in fresh) grid.FireInitializeRow(r, false);
            }
        }

        /// <summary>Recomputes filtered-out flags, sort order and groups.</summary>
        internal void Arrange()
        {
            List<UltraGridRow> source = mParentRow is UltraGridGroupByRow ? GetAllNonGroupByRows().ToList() : mDataRows;
            Arrange(source, 0);
        }

        internal void Arrange(List<UltraGridRow> source, int groupLevel)
        {
            foreach (UltraGridRow r in source) r.mFilteredOut = !mBand.ColumnFilters.MeetsCriteria(r);
            List<SortedColumnsCollection.Entry> entries = mBand.SortedColumns.Entries;
            List<UltraGridRow> sorted = new List<UltraGridRow>(source);
            if (entries.Count > 0) StableSort(sorted, entries);
            List<SortedColumnsCollection.Entry> groups = entries.FindAll(e => e.GroupBy);
            if (groupLevel >= groups.Count)
            {
                foreach (UltraGridRow r in sorted) r.mParentCollection = this;
                mRows = sorted;
                return;
            }
            UltraGridColumn column = groups[groupLevel].Column;
            Dictionary<string, UltraGridGroupByRow> previous = new Dictionary<string, UltraGridGroupByRow>();
            foreach (UltraGridRow r in mRows)
            {
                UltraGridGroupByRow g = r as UltraGridGroupByRow;
                if (g != null && g.Column == column) previous[Convert.ToString(g.Value)] = g;
            }
            List<UltraGridGroupByRow> result = new List<UltraGridGroupByRow>();
            Dictionary<string, List<UltraGridRow>> members = new Dictionary<string, List<UltraGridRow>>();
            foreach (UltraGridRow r in sorted)
            {
                object value = r.Cells[column].Value;
                // With an evaluator, the row's group here rests only on the text of
                // GetGroupByValue's result, and DoesGroupContainRow is not consulted, whereas
                // UltraWinGrid asks the evaluator's DoesGroupContainRow whether each following
                // sorted row belongs to the current group row.
                if (column.GroupByEvaluator != null)
                {
                    UltraGridGroupByRow probe = new UltraGridGroupByRow(mBand, this, column, value);
                    value = column.GroupByEvaluator.GetGroupByValue(probe, r);
                }
                string key = value is DBNull ? string.Empty : Convert.ToString(value);
                List<UltraGridRow> list;
                if (!members.TryGetValue(key, out list))
                {
                    UltraGridGroupByRow g;
                    if (!previous.TryGetValue(key, out g)) g = new UltraGridGroupByRow(mBand, this, column, value);
                    g.Value = value;
                    result.Add(g);
                    members[key] = list = new List<UltraGridRow>();
                }
                list.Add(r);
            }
            foreach (UltraGridGroupByRow g in result)
            {
                g.Rows.List = mList;
                g.Rows.Arrange(members[g.Value is DBNull ? string.Empty : Convert.ToString(g.Value)], groupLevel + 1);
                g.Description = g.DefaultDescription;
            }
            bool descending = groups[groupLevel].Descending;
            result.Sort((a, b) =>
            {
                int c = column.GroupByComparer != null ? column.GroupByComparer.Compare(a, b) : CompareValues(a.Value, b.Value);
                return descending ? -c : c;
            });
            mRows = result.ConvertAll(g => (UltraGridRow)g);
            UltraGridBase grid = mBand.Layout == null ? null : mBand.Layout.Grid;
            if (grid != null)
            {
                foreach (UltraGridGroupByRow g in result) grid.FireInitializeGroupByRow(g);
            }
        }

        private static void StableSort(List<UltraGridRow> rows, List<SortedColumnsCollection.Entry> entries)
        {
            List<KeyValuePair<int, UltraGridRow>> indexed = new List<KeyValuePair<int, UltraGridRow>>();
            for (int i = 0; i < rows.Count; i++) indexed.Add(new KeyValuePair<int, UltraGridRow>(i, rows[i]));
            indexed.Sort((a, b) =>
            {
                foreach (SortedColumnsCollection.Entry e in entries)
                {
                    UltraGridColumn column = e.Column;
                    int c = column.SortComparer != null
                        ? column.SortComparer.Compare(a.Value.Cells[column], b.Value.Cells[column])
                        : CompareValues(a.Value.Cells[column].Value, b.Value.Cells[column].Value);
                    if (c != 0) return e.Descending ? -c : c;
                }
                return a.Key.CompareTo(b.Key);
            });
            for (int i = 0; i < rows.Count; i++) rows[i] = indexed[i].Value;
        }

        internal static int CompareValues(object a, object b)
        {
            bool an = a == null || a is DBNull, bn = b == null || b is DBNull;
            if (an || bn) return an && bn ? 0 : an ? -1 : 1;
            if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b)); } catch (Exception) { }
            }
            return string.Compare(a.ToString(), b.ToString(), StringComparison.CurrentCultureIgnoreCase);
        }

        private static object KeyOf(object item)
        {
            DataRowView view = item as DataRowView;
            return view != null ? (object)view.Row : item;
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            return new List<UltraGridRow>(mRows).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The rows of a collection pinned to its top.</summary>
    public class FixedRowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly RowsCollection mRows;

        internal FixedRowsCollection(RowsCollection rows)
        {
            mRows = rows;
        }

        public int Count { get { return Items.Count; } }
        private List<UltraGridRow> Items { get { List<UltraGridRow> l = new List<UltraGridRow>(); foreach (UltraGridRow r in mRows) if (r.Fixed) l.Add(r); return l; } }

        public void Add(UltraGridRow row)
        {
            row.Fixed = true;
            row.Changed(true);
        }

        public void Remove(UltraGridRow row)
        {
            row.Fixed = false;
            row.Changed(true);
        }

        public void Clear()
        {
            foreach (UltraGridRow r in Items) Remove(r);
        }

        public IEnumerator<UltraGridRow> GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    internal static class RowListExtensions
    {
        public static List<UltraGridRow> ToList(this UltraGridRow[] rows)
        {
            return new List<UltraGridRow>(rows);
        }
    }
}
