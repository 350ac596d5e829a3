// Part of the Infragistics stand-in: a group-by row heading the rows that share one value of a group-by column.
namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridGroupByRow : UltraGridRow
    {
        private readonly UltraGridColumn mColumn;
        private readonly RowsCollection mRows;

        internal UltraGridGroupByRow(UltraGridBand band, RowsCollection parentCollection, UltraGridColumn column, object value)
            : base(band, parentCollection, null)
        {
            mColumn = column;
            Value = value;
            mRows = new RowsCollection(band, this, parentCollection.List);
        }

        public override bool IsGroupByRow { get { return true; } }
        public UltraGridColumn Column { get { return mColumn; } }
        public object Value { get; set; }

        /// <summary>The rows (or nested group-by rows) of this group.</summary>
        public RowsCollection Rows { get { return mRows; } }

        public string ValueAsDisplayText { get { return mColumn.FormatValue(Value); } }

        /// <summary>The default description: "Caption : value (n items)".</summary>
        internal string DefaultDescription
        {
            get
            {
                int n = mRows.GetAllNonGroupByRows().Length;
                return string.Format("{0} : {1} ({2} item{3})", mColumn.Header.Caption, ValueAsDisplayText, n, n == 1 ? "" : "s");
            }
        }
    }
}
