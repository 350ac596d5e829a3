// Part of the Infragistics stand-in: a grid column (bound to a field of the data source, or unbound), with its header and display settings.
using System;
using System.Collections;
using System.ComponentModel;
using Infragistics.Shared;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridColumn : IKeyedSubObject
    {
        private string mKey;
        private readonly ColumnHeader mHeader;
        private Appearance mCellAppearance;
        private bool mHidden;
        private int mWidth = 100;
        private Type mDataType;
        private IValueList mValueList;
        private ColumnStyle mStyle;
        private Activation mCellActivation = Activation.AllowEdit;
        private string mFormat;
        internal PropertyDescriptor mDescriptor;
        internal UltraGridBand mBand;

        public UltraGridColumn(string key)
        {
            mKey = key;
            mHeader = new ColumnHeader(this);
        }

        public UltraGridColumn(string key, int visiblePosition) : this(key)
        {
            mHeader.VisiblePosition = visiblePosition;
        }

        public UltraGridColumn(string key, int visiblePosition, bool hidden) : this(key, visiblePosition)
        {
            mHidden = hidden;
        }

        public string Key { get { return mKey; } set { mKey = value; } }
        public UltraGridBand Band { get { return mBand; } }
        public int Index { get { return mBand == null ? -1 : mBand.Columns.IndexOf(this); } }
        public ColumnHeader Header { get { return mHeader; } }
        public bool IsBound { get { return mDescriptor != null; } }
        public object Tag { get; set; }

        /// <summary>The field type of a bound column, or the set type (string by default) of an unbound one.</summary>
        public Type DataType
        {
            get { return mDataType ?? (mDescriptor != null ? mDescriptor.PropertyType : typeof(string)); }
            set { mDataType = value; }
        }

        public bool Hidden { get { return mHidden; } set { if (mHidden != value) { mHidden = value; Changed(true); } } }
        public int Width { get { return mWidth; } set { if (mWidth != value) { mWidth = value; Changed(true); } } }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public string Format { get { return mFormat; } set { mFormat = value; Changed(false); } }
        public IFormatProvider FormatInfo { get; set; }
        public string NullText { get; set; }
        public int MaxLength { get; set; }
        public bool Nullable { get; set; } = true;
        public object DefaultCellValue { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public DefaultableBoolean FilterClearButtonVisible { get; set; }
        public ExcludeFromColumnChooser ExcludeFromColumnChooser { get; set; }
        public bool TabStop { get; set; } = true;
        public int TabIndex { get; set; } = -1;

        /// <summary>The size a cell of this column takes (its width and the grid's row height).</summary>
        public System.Drawing.Size CellSizeResolved
        {
            get
            {
                UltraGridBase grid = Layout == null ? null : Layout.Grid;
                return new System.Drawing.Size(mWidth, grid == null ? 20 : grid.RowHeight);
            }
        }

        /// <summary>True when the column shows in the grid.</summary>
        public bool IsVisibleInLayout { get { return !mHidden && (mBand == null || !mBand.Hidden); } }
        public ColumnAutoSizeMode AutoSizeMode { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public FilterEvaluationTrigger FilterEvaluationTrigger { get; set; }
        public FilterOperandStyle FilterOperandStyle { get; set; }
        public FilterOperatorDefaultValue FilterOperatorDefaultValue { get; set; }
        public FilterOperatorDropDownItems FilterOperatorDropDownItems { get; set; }
        public FilterOperatorLocation FilterOperatorLocation { get; set; }
        public ButtonDisplayStyle ButtonDisplayStyle { get; set; }
        public string MaskInput { get; set; }
        public char PromptChar { get; set; } = '_';
        public Infragistics.Win.UltraWinMaskedEdit.MaskMode MaskDisplayMode { get; set; }
        public Infragistics.Win.UltraWinMaskedEdit.MaskMode MaskClipMode { get; set; }
        public IComparer SortComparer { get; set; }
        public IComparer GroupByComparer { get; set; }
        public IGroupByEvaluator GroupByEvaluator { get; set; }
        public SortIndicator SortIndicator
        {
            get
            {
                if (mBand == null) return SortIndicator.None;
                SortedColumnsCollection.Entry entry = mBand.SortedColumns.GetEntry(this);
                return entry == null ? SortIndicator.None : entry.Descending ? SortIndicator.Descending : SortIndicator.Ascending;
            }
            set
            {
                if (mBand == null) return;
                if (value == SortIndicator.Ascending || value == SortIndicator.Descending) mBand.SortedColumns.Add(this, value == SortIndicator.Descending);
                else if (value == SortIndicator.None) mBand.SortedColumns.Remove(this);
            }
        }

        /// <summary>True while the band groups its rows by this column.</summary>
        public bool IsGroupByColumn
        {
            get
            {
                SortedColumnsCollection.Entry entry = mBand == null ? null : mBand.SortedColumns.GetEntry(this);
                return entry != null && entry.GroupBy;
            }
        }

        public Activation CellActivation { get { return mCellActivation; } set { mCellActivation = value; Changed(false); } }
        public ColumnStyle Style { get { return mStyle; } set { mStyle = value; Changed(true); } }
        public IValueList ValueList { get { return mValueList; } set { mValueList = value; Changed(true); } }
        private EmbeddableEditorBase mEditor;

        /// <summary>The column's editor (made on first use, so that a data filter can be set on it).</summary>
        public EmbeddableEditorBase Editor { get { return mEditor ?? (mEditor = new EditorWithText()); } set { mEditor = value; } }
        internal EmbeddableEditorBase EditorOrNull { get { return mEditor; } }

        public Appearance CellAppearance { get { return mCellAppearance ?? (mCellAppearance = new Appearance()); } set { mCellAppearance = value; } }
        internal Appearance CellAppearanceOrNull { get { return mCellAppearance; } }

        public UltraGridLayout Layout { get { return mBand == null ? null : mBand.Layout; } }

        /// <summary>Sets the width to fit the header and the cell texts of the rows shown.</summary>
        public void PerformAutoResize()
        {
            PerformAutoResize(PerformAutoSizeType.VisibleRows);
        }

        public void PerformAutoResize(PerformAutoSizeType type)
        {
            PerformAutoResize(type, true);
        }

        public void PerformAutoResize(PerformAutoSizeType type, bool includeHeader)
        {
            UltraGridBase grid = Layout == null ? null : Layout.Grid;
            if (grid != null) Width = grid.MeasureColumn(this, type, includeHeader);
        }

        public void PerformAutoResize(int rowCount)
        {
            // rowCount is ignored in this stub, which always measures the visible rows, whereas
            // Infragistics limits the measuring to that many rows.
            PerformAutoResize(PerformAutoSizeType.VisibleRows);
        }

        public void SetHeaderCheckedState(RowsCollection rows, bool isChecked)
        {
            if (rows == null) return;
            foreach (UltraGridRow row in rows.GetAllNonGroupByRows())
            {
                row.Cells[this].Value = isChecked;
            }
        }

        /// <summary>Formats a cell value as the column shows it: through the value list, then the format.</summary>
        internal string FormatValue(object value)
        {
            if (value == null || value is DBNull) return NullText ?? string.Empty;
            if (mValueList != null)
            {
                string text = mValueList.GetText(value);
                if (text != null) return text;
            }
            if (!string.IsNullOrEmpty(mFormat) && value is IFormattable)
            {
                return ((IFormattable)value).ToString(mFormat, FormatInfo);
            }
            return Convert.ToString(value, FormatInfo ?? System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>Turns edited text back into a value of the column's type (through the value list when there is one).</summary>
        internal object ParseText(string text)
        {
            if (mValueList != null)
            {
                object v = mValueList.GetValue(text);
                if (v != null) return v;
            }
            if (string.IsNullOrEmpty(text)) return DBNull.Value;
            Type type = System.Nullable.GetUnderlyingType(DataType) ?? DataType;
            if (type == typeof(string) || type == typeof(object)) return text;
            TypeConverter converter = TypeDescriptor.GetConverter(type);
            return converter.ConvertFromString(null, System.Globalization.CultureInfo.CurrentCulture, text);
        }

        internal void Changed(bool structure)
        {
            UltraGridBase grid = Layout == null ? null : Layout.Grid;
            if (grid != null) grid.OnLayoutChanged(structure);
        }

        internal void CopySettingsFrom(UltraGridColumn source)
        {
            mHidden = source.mHidden;
            mWidth = source.mWidth;
            mFormat = source.mFormat;
            mCellActivation = source.mCellActivation;
            mStyle = source.mStyle;
            if (source.mValueList != null) mValueList = source.mValueList;
            mHeader.Caption = source.mHeader.CaptionOrNull;
            mHeader.VisiblePosition = source.mHeader.VisiblePosition;
            mHeader.ToolTipText = source.mHeader.ToolTipText;
            if (source.SortComparer != null) SortComparer = source.SortComparer;
            if (source.GroupByComparer != null) GroupByComparer = source.GroupByComparer;
            if (source.GroupByEvaluator != null) GroupByEvaluator = source.GroupByEvaluator;
            if (source.mCellAppearance != null) CellAppearance = (Appearance)source.mCellAppearance.Clone();
        }

        public override string ToString()
        {
            return mKey;
        }
    }

    public interface IGroupByEvaluator
    {
        bool DoesGroupContainRow(UltraGridGroupByRow groupByRow, UltraGridRow row);
        object GetGroupByValue(UltraGridGroupByRow groupByRow, UltraGridRow row);
    }
}
