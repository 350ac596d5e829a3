// Part of the Infragistics stand-in: the grid's layout (bands, columns, overrides, appearances); can be cloned, saved to a stream and loaded back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridLayout : IDisposable
    {
        private readonly BandsCollection mBands;
        private readonly UltraGridOverride mOverride = new UltraGridOverride();
        private readonly GroupByBox mGroupByBox = new GroupByBox();
        private readonly RowSelectorImages mRowSelectorImages = new RowSelectorImages();
        private readonly ValueListsCollection mValueLists = new ValueListsCollection();
        private Appearance mAppearance, mCaptionAppearance;
        internal UltraGridBase mGrid;
        // A layout read from a stream holds its bands only (what Save writes): loading it leaves the rest.
        private bool mBandsOnly;

        public UltraGridLayout()
        {
            mBands = new BandsCollection(this);
            BandsSerializer = new BandsSerializer(this);
        }

        internal UltraGridLayout(UltraGridBase grid) : this()
        {
            mGrid = grid;
        }

        public UltraGridBase Grid { get { return mGrid; } }
        public BandsCollection Bands { get { return mBands; } }
        public BandsSerializer BandsSerializer { get; private set; }
        public UltraGridOverride Override { get { return mOverride; } }
        public GroupByBox GroupByBox { get { return mGroupByBox; } }
        public RowSelectorImages RowSelectorImages { get { return mRowSelectorImages; } }
        public ValueListsCollection ValueLists { get { return mValueLists; } }
        public RowsCollection Rows { get { return mGrid == null ? null : mGrid.Rows; } }
        public UltraGridUIElement UIElement { get { return mGrid == null ? null : (UltraGridUIElement)mGrid.RootElement; } }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }
        public Appearance CaptionAppearance { get { return mCaptionAppearance ?? (mCaptionAppearance = new Appearance()); } set { mCaptionAppearance = value; } }
        internal Appearance AppearanceOrNull { get { return mAppearance; } }
        internal Appearance CaptionAppearanceOrNull { get { return mCaptionAppearance; } }

        public DefaultableBoolean CaptionVisible { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public int MaxBandDepth { get; set; } = 100;
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public Scrollbars Scrollbars { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public UIElementBorderStyle BorderStyleCaption { get; set; }
        public AutoFitStyle AutoFitStyle { get { return mAutoFitStyle; } set { mAutoFitStyle = value; if (mGrid != null) mGrid.OnLayoutChanged(true); } }
        private AutoFitStyle mAutoFitStyle;
        public bool AutoFitColumns { get { return mAutoFitStyle == AutoFitStyle.ResizeAllColumns; } set { AutoFitStyle = value ? AutoFitStyle.ResizeAllColumns : AutoFitStyle.None; } }
        public ViewStyle ViewStyle { get; set; } = ViewStyle.MultiBand;
        public ViewStyleBand ViewStyleBand { get; set; }
        public TabNavigation TabNavigation { get; set; }
        public RowConnectorStyle RowConnectorStyle { get; set; }
        public DefaultableBoolean ColumnChooserEnabled { get; set; }
        public DefaultableBoolean NoDataSourceMessageEnabled { get; set; }
        public string NoDataSourceMessageText { get; set; }
        public object Key { get; set; }
        public bool IsPrintLayout { get; internal set; }

        public UltraGridLayout Clone()
        {
            return Clone(PropertyCategories.All);
        }

        /// <summary>A detached copy of the layout settings (no grid behind it).</summary>
        public UltraGridLayout Clone(PropertyCategories categories)
        {
            UltraGridLayout copy = new UltraGridLayout();
            copy.CopyFrom(this, categories);
            copy.mBandsOnly = mBandsOnly;
            return copy;
        }

        public void Load(UltraGridLayout layout)
        {
            Load(layout, PropertyCategories.All);
        }

        public void Load(UltraGridLayout layout, PropertyCategories categories)
        {
            CopyFrom(layout, categories);
        }

        public void Load(Stream stream)
        {
            Load(stream, PropertyCategories.All);
        }

        /// <summary>Reads a layout written by Save and applies it.</summary>
        public void Load(Stream stream, PropertyCategories categories)
        {
            // Only a stream written by this stub's Save can be read here, since it must
            // deserialize to the private LayoutData type; a layout file saved by Infragistics
            // fails this cast.
            LayoutData data = (LayoutData)new BinaryFormatter().Deserialize(stream);
            UltraGridLayout read = data.ToLayout();
            read.mBandsOnly = true;
            CopyFrom(read, categories);
            mBandsOnly = mGrid == null;
        }

        public void Save(Stream stream)
        {
            Save(stream, PropertyCategories.All);
        }

        public void Save(Stream stream, PropertyCategories categories)
        {
            // categories is ignored, and only bands, columns, sorting and filters are written,
            // whereas Infragistics saves the settings picked by categories, overrides and
            // appearances included.
            new BinaryFormatter().Serialize(stream, LayoutData.From(this));
        }

        public void CopyFrom(UltraGridLayout source, PropertyCategories categories)
        {
            // categories is never read in this stub, so Load and Clone copy the same settings
            // whatever categories they pass, whereas Infragistics copies only the chosen
            // categories.
            if (source == null || source == this) return;
            if (mGrid != null) mGrid.BeginUpdate();
            try
            {
                if (!source.mBandsOnly)
                {
                    mOverride.CopyFrom(source.mOverride);
                    mAutoFitStyle = source.mAutoFitStyle;
                    ViewStyle = source.ViewStyle;
                    ViewStyleBand = source.ViewStyleBand;
                    Scrollbars = source.Scrollbars;
                    if (source.mAppearance != null) Appearance = (Appearance)source.mAppearance.Clone();
                }
                for (int i = 0; i < source.Bands.Count; i++)
                {
                    UltraGridBand sb = source.Bands[i];
                    UltraGridBand band = mBands.Find(sb.Key);
                    if (band == null && i == 0 && mBands.Count > 0) band = mBands[0];
                    if (band == null)
                    {
                        if (mGrid != null && mGrid.IsBound) continue;
                        band = mBands.Add(new UltraGridBand(sb.Key, sb.ParentIndex));
                        if (sb.ParentBand != null) band.mParentBand = mBands.Find(sb.ParentBand.Key);
                    }
                    band.CopySettingsFrom(sb);
                }
            }
            finally
            {
                if (mGrid != null) mGrid.EndUpdate();
            }
        }

        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType type)
        {
            foreach (UltraGridBand band in mBands) band.PerformAutoResizeColumns(sizeHiddenColumns, type);
        }

        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType type, AutoResizeColumnWidthOptions options)
        {
            foreach (UltraGridBand band in mBands) band.PerformAutoResizeColumns(sizeHiddenColumns, type, (options & AutoResizeColumnWidthOptions.IncludeHeader) != 0);
        }

        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType type, bool includeHeader)
        {
            foreach (UltraGridBand band in mBands) band.PerformAutoResizeColumns(sizeHiddenColumns, type, includeHeader);
        }

        public void Dispose()
        {
        }

        [Serializable]
        private class LayoutData
        {
            public List<BandData> Bands = new List<BandData>();

            public static LayoutData From(UltraGridLayout layout)
            {
                LayoutData data = new LayoutData();
                foreach (UltraGridBand b in layout.Bands)
                {
                    BandData bd = new BandData { Key = b.Key, ParentKey = b.ParentBand == null ? null : b.ParentBand.Key, ColHeadersVisible = b.ColHeadersVisible, Hidden = b.Hidden };
                    foreach (UltraGridColumn c in b.Columns)
                    {
                        bd.Columns.Add(new ColumnData
                        {
                            Key = c.Key, Caption = c.Header.CaptionOrNull, Hidden = c.Hidden, Width = c.Width, VisiblePosition = c.Header.VisiblePosition,
                            Format = c.Format, Activation = c.CellActivation, Bound = c.IsBound, ToolTip = c.Header.ToolTipText
                        });
                    }
                    foreach (SortedColumnsCollection.Entry e in b.SortedColumns.Entries)
                    {
                        bd.Sorted.Add(new SortData { Key = e.Column.Key, Descending = e.Descending, GroupBy = e.GroupBy });
                    }
                    foreach (ColumnFilter f in b.ColumnFilters)
                    {
                        if (f.FilterConditions.Count == 0) continue;
                        FilterData fd = new FilterData { Key = f.Column.Key, LogicalOperator = f.LogicalOperator };
                        foreach (FilterCondition fc in f.FilterConditions) fd.Conditions.Add(fc);
                        bd.Filters.Add(fd);
                    }
                    data.Bands.Add(bd);
                }
                return data;
            }

            public UltraGridLayout ToLayout()
            {
                UltraGridLayout layout = new UltraGridLayout();
                foreach (BandData bd in Bands)
                {
                    UltraGridBand band = layout.Bands.Add(new UltraGridBand(bd.Key, bd.ParentKey == null ? -1 : 0));
                    band.mParentBand = bd.ParentKey == null ? null : layout.Bands.Find(bd.ParentKey);
                    band.ColHeadersVisible = bd.ColHeadersVisible;
                    band.Hidden = bd.Hidden;
                    foreach (ColumnData cd in bd.Columns)
                    {
                        UltraGridColumn c = new UltraGridColumn(cd.Key);
                        band.Columns.Attach(c);
                        if (cd.Bound) c.mDescriptor = new NamePropertyDescriptor(cd.Key);
                        if (cd.Caption != null) c.Header.Caption = cd.Caption;
                        c.Hidden = cd.Hidden;
                        c.Width = cd.Width;
                        c.Header.VisiblePosition = cd.VisiblePosition;
                        c.Format = cd.Format;
                        c.CellActivation = cd.Activation;
                        c.Header.ToolTipText = cd.ToolTip;
                    }
                    foreach (SortData sd in bd.Sorted) band.SortedColumns.Add(sd.Key, sd.Descending, sd.GroupBy);
                    foreach (FilterData fd in bd.Filters)
                    {
                        if (!band.ColumnFilters.Exists(fd.Key)) continue;
                        ColumnFilter f = band.ColumnFilters[fd.Key];
                        f.LogicalOperator = fd.LogicalOperator;
                        foreach (FilterCondition fc in fd.Conditions) f.FilterConditions.Add(fc);
                    }
                }
                return layout;
            }
        }

        [Serializable]
        private class BandData
        {
            public string Key, ParentKey;
            public bool ColHeadersVisible, Hidden;
            public List<ColumnData> Columns = new List<ColumnData>();
            public List<SortData> Sorted = new List<SortData>();
            public List<FilterData> Filters = new List<FilterData>();
        }

        [Serializable]
        private class ColumnData
        {
            public string Key, Caption, Format, ToolTip;
            public bool Hidden, Bound;
            public int Width, VisiblePosition;
            public Activation Activation;
        }

        [Serializable]
        private class SortData
        {
            public string Key;
            public bool Descending, GroupBy;
        }

        [Serializable]
        private class FilterData
        {
            public string Key;
            public FilterLogicalOperator LogicalOperator;
            public List<FilterCondition> Conditions = new List<FilterCondition>();
        }

        /// <summary>Marks a column read from a saved layout as bound to a field of that name.</summary>
        private class NamePropertyDescriptor : System.ComponentModel.PropertyDescriptor
        {
            public NamePropertyDescriptor(string name) : base(name, null) { }
            public override Type ComponentType { get { return typeof(object); } }
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType { get { return typeof(object); } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return null; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }

    public class ValueListsCollection : Infragistics.Shared.KeyedCollectionBase<ValueList>
    {
        public ValueList Add(string key)
        {
            ValueList list = Find(key) ?? new ValueList(key);
            if (!Contains(list)) InternalAdd(list);
            return list;
        }

        public void Add(ValueList list)
        {
            InternalAdd(list);
        }

        public void Remove(ValueList list)
        {
            InternalRemove(list);
        }

        public void Clear()
        {
            InternalClear();
        }
    }
}
