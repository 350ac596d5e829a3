// Part of the Infragistics stand-in: the grid's hit-test elements (grid, row, cell, header, filter cell) with their contexts.
using System;
using System.Drawing;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The whole grid: finds the row, cell or header under a point.</summary>
    public class UltraGridUIElement : UIElement
    {
        private readonly UltraGridBase mGrid;

        internal UltraGridUIElement(UltraGridBase grid) : base(null, grid)
        {
            mGrid = grid;
            Control = grid;
        }

        /// <summary>The element last found under the mouse.</summary>
        public UIElement LastElementEntered { get; internal set; }

        public override UIElement ElementFromPoint(Point point)
        {
            Rect = mGrid.ClientRectangle;
            if (!Rect.Contains(point)) return null;
            return mGrid.HitTestElement(this, point) ?? this;
        }
    }

    public class DataAreaUIElement : UIElement
    {
        internal DataAreaUIElement(UIElement parent) : base(parent) { }
    }

    public class RowUIElement : UIElement
    {
        internal RowUIElement(UIElement parent, UltraGridRow row) : base(parent, row) { }

        public UltraGridRow Row { get { return (UltraGridRow)Context; } }
    }

    public class RowSelectorUIElement : UIElement
    {
        internal RowSelectorUIElement(UIElement parent, UltraGridRow row) : base(parent, row) { }
    }

    public class CellUIElement : UIElement
    {
        internal CellUIElement(UIElement parent, UltraGridCell cell) : base(parent, cell) { }

        public UltraGridCell Cell { get { return (UltraGridCell)Context; } }
        public UltraGridColumn Column { get { return Cell.Column; } }

        protected override object GetContextCore(Type type)
        {
            if (type == typeof(UltraGridColumn)) return Cell.Column;
            return base.GetContextCore(type);
        }
    }

    public class FilterCellUIElement : CellUIElement
    {
        internal FilterCellUIElement(UIElement parent, UltraGridCell cell) : base(parent, cell) { }
    }

    public class HeaderUIElement : UIElement
    {
        internal HeaderUIElement(UIElement parent, HeaderBase header) : base(parent, header) { }

        public HeaderBase Header { get { return (HeaderBase)Context; } }

        protected override object GetContextCore(Type type)
        {
            ColumnHeader h = Context as ColumnHeader;
            if (type == typeof(UltraGridColumn) && h != null) return h.Column;
            if (type == typeof(UltraGridBand)) return Header.Band;
            return base.GetContextCore(type);
        }
    }

    /// <summary>The caption text inside a header.</summary>
    public class TextUIElement : UIElement
    {
        internal TextUIElement(UIElement parent, string text) : base(parent)
        {
            Text = text;
        }
    }
}
