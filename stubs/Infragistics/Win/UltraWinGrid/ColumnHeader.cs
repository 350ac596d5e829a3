// Part of the Infragistics stand-in: the header of a grid column (caption, position, tool tip).
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class ColumnHeader : HeaderBase
    {
        private readonly UltraGridColumn mColumn;
        private int mVisiblePosition = -1;

        internal ColumnHeader(UltraGridColumn column)
        {
            mColumn = column;
        }

        public UltraGridColumn Column { get { return mColumn; } }
        public override UltraGridBand Band { get { return mColumn.Band; } }

        public override string Caption
        {
            get { return base.Caption ?? mColumn.Key; }
            set { base.Caption = value; mColumn.Changed(false); }
        }

        internal string CaptionOrNull { get { return base.Caption; } }

        /// <summary>Place of the column among the shown columns (ties keep the column order).</summary>
        public int VisiblePosition
        {
            get { return mVisiblePosition < 0 ? mColumn.Index : mVisiblePosition; }
            set
            {
                mVisiblePosition = value;
                if (mColumn.Band != null) mColumn.Band.Columns.OnPositionChanged(mColumn);
                mColumn.Changed(true);
            }
        }

        public override UIElement GetUIElement()
        {
            UltraGridBase grid = mColumn.Layout == null ? null : mColumn.Layout.Grid;
            return grid == null ? null : grid.CreateHeaderElement(this);
        }
    }

    public abstract class HeaderBase
    {
        private Appearance mAppearance;

        public virtual string Caption { get; set; }
        public string ToolTipText { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Fixed { get; set; }
        public bool Selected { get; set; }
        public HeaderCheckBoxVisibility CheckBoxVisibility { get; set; }
        public virtual UltraGridBand Band { get { return null; } }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        internal Appearance AppearanceOrNull { get { return mAppearance; } }

        public virtual UIElement GetUIElement()
        {
            return null;
        }
    }

    public class BandHeader : HeaderBase
    {
        private readonly UltraGridBand mBand;

        internal BandHeader(UltraGridBand band)
        {
            mBand = band;
        }

        public override UltraGridBand Band { get { return mBand; } }
    }

    public enum HeaderCheckBoxVisibility { Default, Never, Always, WhenUsingCheckEditor }
}
