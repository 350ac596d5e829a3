// Part of the Infragistics stand-in: a band, the column set of one level of the bound data (band 0 the list, child bands its relations).
using System;
using System.Collections;
using System.ComponentModel;
using Infragistics.Shared;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridBand : IKeyedSubObject
    {
        private string mKey;
        private readonly ColumnsCollection mColumns;
        private readonly SortedColumnsCollection mSortedColumns;
        private readonly ColumnFiltersCollection mColumnFilters;
        private readonly BandHeader mHeader;
        private UltraGridOverride mOverride;
        internal UltraGridLayout mLayout;
        internal UltraGridBand mParentBand;
        internal PropertyDescriptor mChildDescriptor;
        internal PropertyDescriptorCollection mItemProperties;

        public UltraGridBand(string key, int parentIndex)
        {
            mKey = key;
            ParentIndex = parentIndex;
            mColumns = new ColumnsCollection(this);
            mSortedColumns = new SortedColumnsCollection(this);
            mColumnFilters = new ColumnFiltersCollection(this);
            mHeader = new BandHeader(this);
        }

        public string Key { get { return mKey; } set { mKey = value; } }
        public int Index { get { return mLayout == null ? -1 : mLayout.Bands.IndexOf(this); } }
        internal int ParentIndex { get; set; }
        public UltraGridLayout Layout { get { return mLayout; } }
        public UltraGridBand ParentBand { get { return mParentBand; } }
        public ColumnsCollection Columns { get { return mColumns; } }
        public SortedColumnsCollection SortedColumns { get { return mSortedColumns; } }
        public ColumnFiltersCollection ColumnFilters { get { return mColumnFilters; } }
        public BandHeader Header { get { return mHeader; } }
        public UltraGridOverride Override { get { return mOverride ?? (mOverride = new UltraGridOverride()); } }
        internal UltraGridOverride OverrideOrNull { get { return mOverride; } }
        public bool HasSortedColumns { get { return mSortedColumns.Count > 0; } }
        public bool Hidden { get; set; }
        public bool ColHeadersVisible { get; set; } = true;
        public bool HeaderVisible { get; set; }
        public bool UseRowLayout { get; set; }
        public RowLayoutStyle RowLayoutStyle { get; set; }
        public object Tag { get; set; }
        public UltraGridCardSettings CardSettings { get; } = new UltraGridCardSettings();

        /// <summary>Adds a new item to the bound list of band 0, raises the grid's events and returns its row.</summary>
        public UltraGridRow AddNew()
        {
            UltraGridBase grid = mLayout == null ? null : mLayout.Grid;
            if (grid == null) throw new InvalidOperationException("The band is not bound to a grid.");
            return grid.AddNewRow(this);
        }

        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType type)
        {
            foreach (UltraGridColumn column in mColumns)
            {
                if (sizeHiddenColumns || !column.Hidden) column.PerformAutoResize(type);
            }
        }

        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType type, bool includeHeader)
        {
            foreach (UltraGridColumn column in mColumns)
            {
                if (sizeHiddenColumns || !column.Hidden) column.PerformAutoResize(type, includeHeader);
            }
        }

        /// <summary>Resolves an override setting: the band's own unless Default, else the layout's.</summary>
        internal T Resolve<T>(Func<UltraGridOverride, T> get, T defaultValue)
        {
            T value;
            if (mOverride != null && !IsDefault(value = get(mOverride))) return value;
            if (mLayout != null && !IsDefault(value = get(mLayout.Override))) return value;
            return defaultValue;
        }

        private static bool IsDefault<T>(T value)
        {
            return Convert.ToInt32(value) == 0;
        }

        internal void OnColumnsChanged()
        {
            if (mLayout != null && mLayout.Grid != null) mLayout.Grid.OnLayoutChanged(true);
        }

        internal void CopySettingsFrom(UltraGridBand source)
        {
            foreach (UltraGridColumn sc in source.Columns)
            {
                UltraGridColumn column = mColumns.Find(sc.Key);
                if (column == null && sc.IsBound && mLayout != null && mLayout.Grid != null && mLayout.Grid.IsBound) continue;
                if (column == null)
                {
                    column = new UltraGridColumn(sc.Key);
                    if (sc.mDescriptor != null) column.mDescriptor = sc.mDescriptor;
                    mColumns.Attach(column);
                }
                column.CopySettingsFrom(sc);
            }
            if (source.mOverride != null) Override.CopyFrom(source.mOverride);
            ColHeadersVisible = source.ColHeadersVisible;
            Hidden = source.Hidden;
            mSortedColumns.CopyFrom(source.mSortedColumns);
            mColumnFilters.CopyFrom(source.mColumnFilters);
        }

        public override string ToString()
        {
            return mKey;
        }
    }

    public class UltraGridCardSettings
    {
        public bool AutoFit { get; set; }
        public int Width { get; set; }
    }
}
