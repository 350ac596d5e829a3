// Part of the Infragistics stand-in: the cells of a row, made on first use, by column index, key or column.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class CellsCollection : IEnumerable<UltraGridCell>
    {
        private readonly UltraGridRow mRow;
        private readonly Dictionary<UltraGridColumn, UltraGridCell> mCells = new Dictionary<UltraGridColumn, UltraGridCell>();

        internal CellsCollection(UltraGridRow row)
        {
            mRow = row;
        }

        public int Count { get { return mRow.Band.Columns.Count; } }
        public object[] All { get { return new List<UltraGridCell>(this).ToArray(); } }

        public UltraGridCell this[int index] { get { return GetCell(mRow.Band.Columns[index]); } }

        public UltraGridCell this[string key]
        {
            get
            {
                UltraGridColumn column = mRow.Band.Columns.Find(key);
                if (column == null) throw new ArgumentException("Key not found: " + key, "key");
                return GetCell(column);
            }
        }

        public UltraGridCell this[UltraGridColumn column] { get { return GetCell(column); } }

        public bool Exists(string key)
        {
            return mRow.Band.Columns.Exists(key);
        }

        public int IndexOf(string key)
        {
            return mRow.Band.Columns.IndexOf(key);
        }

        public UltraGridCell GetCellIfAllocated(UltraGridColumn column)
        {
            UltraGridCell cell;
            return mCells.TryGetValue(column, out cell) ? cell : null;
        }

        public UltraGridCell GetCell(UltraGridColumn column)
        {
            if (column == null) throw new ArgumentNullException("column");
            if (column.Band != mRow.Band && column.Band != null)
            {
                UltraGridColumn own = mRow.Band.Columns.Find(column.Key);
                if (own != null) column = own;
            }
            UltraGridCell cell;
            if (!mCells.TryGetValue(column, out cell))
            {
                cell = mRow.IsFilterRow ? new UltraGridFilterCell(mRow, column) : new UltraGridCell(mRow, column);
                mCells[column] = cell;
            }
            return cell;
        }

        public IEnumerator<UltraGridCell> GetEnumerator()
        {
            List<UltraGridCell> cells = new List<UltraGridCell>();
            foreach (UltraGridColumn c in mRow.Band.Columns) cells.Add(GetCell(c));
            return cells.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
