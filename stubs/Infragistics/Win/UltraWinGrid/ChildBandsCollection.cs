// Part of the Infragistics stand-in: the child bands of a data row, each with the rows of one child list (a DataRelation or list property).
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class ChildBandsCollection : IEnumerable<UltraGridChildBand>
    {
        private readonly UltraGridRow mRow;
        private List<UltraGridChildBand> mItems;

        internal ChildBandsCollection(UltraGridRow row)
        {
            mRow = row;
        }

        private List<UltraGridChildBand> Items
        {
            get
            {
                if (mItems == null)
                {
                    mItems = new List<UltraGridChildBand>();
                    UltraGridLayout layout = mRow.Band.Layout;
                    if (layout != null && mRow.ListObject != null)
                    {
                        foreach (UltraGridBand band in layout.Bands)
                        {
                            if (band.ParentBand == mRow.Band && band.mChildDescriptor != null) mItems.Add(new UltraGridChildBand(mRow, band));
                        }
                    }
                }
                return mItems;
            }
        }

        public int Count { get { return Items.Count; } }
        public UltraGridChildBand this[int index] { get { return Items[index]; } }

        public UltraGridChildBand this[string key]
        {
            get { return Items.Find(c => string.Equals(c.Band.Key, key, System.StringComparison.OrdinalIgnoreCase)); }
        }

        public UltraGridChildBand this[UltraGridBand band] { get { return Items.Find(c => c.Band == band); } }

        public bool Exists(string key)
        {
            return this[key] != null;
        }

        public IEnumerator<UltraGridChildBand> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraGridChildBand
    {
        private readonly UltraGridRow mParentRow;
        private readonly UltraGridBand mBand;
        private RowsCollection mRows;

        internal UltraGridChildBand(UltraGridRow parentRow, UltraGridBand band)
        {
            mParentRow = parentRow;
            mBand = band;
        }

        public UltraGridBand Band { get { return mBand; } }
        public UltraGridRow ParentRow { get { return mParentRow; } }
        public string Key { get { return mBand.Key; } }

        /// <summary>The child list's rows, read from the parent item when first asked for.</summary>
        public RowsCollection Rows
        {
            get
            {
                if (mRows == null)
                {
                    IList list = mBand.mChildDescriptor.GetValue(mParentRow.ListObject) as IList;
                    mRows = new RowsCollection(mBand, mParentRow, list);
                    UltraGridBase grid = mBand.Layout == null ? null : mBand.Layout.Grid;
                    mRows.Load(grid);
                }
                return mRows;
            }
        }
    }
}
