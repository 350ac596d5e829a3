// Part of the Infragistics stand-in: the grid's vertical scroll region (position of the first shown row) and its column region (shown headers).
using System.Collections.Generic;

namespace Infragistics.Win.UltraWinGrid
{
    public class RowScrollRegion
    {
        private readonly UltraGridBase mGrid;

        internal RowScrollRegion(UltraGridBase grid)
        {
            mGrid = grid;
        }

        /// <summary>Index of the first shown row among the grid's rows.</summary>
        public int ScrollPosition
        {
            get { return mGrid.FirstDisplayedIndex; }
            set { mGrid.FirstDisplayedIndex = value; }
        }

        public UltraGridRow FirstRow
        {
            get { return mGrid.RowAtVisibleIndex(mGrid.FirstDisplayedIndex); }
            set { if (value != null) mGrid.FirstDisplayedIndex = value.VisibleIndex; }
        }

        public void ScrollRowIntoView(UltraGridRow row)
        {
            mGrid.EnsureVisible(row);
        }
    }

    public class ColScrollRegion
    {
        private readonly UltraGridBase mGrid;

        internal ColScrollRegion(UltraGridBase grid)
        {
            mGrid = grid;
        }

        public int Position
        {
            get { return mGrid.HorizontalOffset; }
            set { mGrid.HorizontalOffset = value; }
        }

        /// <summary>The headers of band 0 in their shown order, each with its left offset.</summary>
        public List<VisibleHeader> VisibleHeaders
        {
            get { return mGrid.GetVisibleHeaders(); }
        }
    }

    public class VisibleHeader
    {
        internal VisibleHeader(HeaderBase header, int origin)
        {
            Header = header;
            Origin = origin;
        }

        public HeaderBase Header { get; private set; }
        public int Origin { get; private set; }
    }
}
