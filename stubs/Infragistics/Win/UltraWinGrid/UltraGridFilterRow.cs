// Part of the Infragistics stand-in: the filter row shown above the rows (FilterUIType.FilterRow); typing in a filter cell filters its column.
namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridFilterRow : UltraGridRow
    {
        internal UltraGridFilterRow(UltraGridBand band, RowsCollection rows) : base(band, rows, null)
        {
        }

        public override bool IsFilterRow { get { return true; } }

        /// <summary>Puts every filter cell's operand into its column filter.</summary>
        public void ApplyFilters()
        {
            foreach (UltraGridColumn c in Band.Columns)
            {
                UltraGridFilterCell cell = Cells[c] as UltraGridFilterCell;
                if (cell != null && cell.Value != null) cell.ApplyFilters();
            }
        }
    }

    public class UltraGridFilterCell : UltraGridCell
    {
        private object mValue;
        private FilterComparisionOperator? mOperator;

        internal UltraGridFilterCell(UltraGridRow row, UltraGridColumn column) : base(row, column)
        {
        }

        public override bool IsFilterRowCell { get { return true; } }

        /// <summary>The operator used for the typed operand: the column's default unless set.</summary>
        public FilterComparisionOperator FilterOperator
        {
            get { return mOperator ?? DefaultOperator; }
            set { mOperator = value; }
        }

        private FilterComparisionOperator DefaultOperator
        {
            get
            {
                FilterOperatorDefaultValue d = Column.FilterOperatorDefaultValue;
                if (d == FilterOperatorDefaultValue.Default && Column.Band != null) d = Column.Band.Resolve(o => o.FilterOperatorDefaultValue, FilterOperatorDefaultValue.Default);
                switch (d)
                {
                    case FilterOperatorDefaultValue.Equals: return FilterComparisionOperator.Equals;
                    case FilterOperatorDefaultValue.NotEquals: return FilterComparisionOperator.NotEquals;
                    case FilterOperatorDefaultValue.LessThan: return FilterComparisionOperator.LessThan;
                    case FilterOperatorDefaultValue.LessThanOrEqualTo: return FilterComparisionOperator.LessThanOrEqualTo;
                    case FilterOperatorDefaultValue.GreaterThan: return FilterComparisionOperator.GreaterThan;
                    case FilterOperatorDefaultValue.GreaterThanOrEqualTo: return FilterComparisionOperator.GreaterThanOrEqualTo;
                    case FilterOperatorDefaultValue.Like: return FilterComparisionOperator.Like;
                    case FilterOperatorDefaultValue.Match: return FilterComparisionOperator.Match;
                    case FilterOperatorDefaultValue.EndsWith: return FilterComparisionOperator.EndsWith;
                    case FilterOperatorDefaultValue.Contains: return FilterComparisionOperator.Contains;
                    case FilterOperatorDefaultValue.DoesNotContain: return FilterComparisionOperator.DoesNotContain;
                    case FilterOperatorDefaultValue.StartsWith: return FilterComparisionOperator.StartsWith;
                    default: return Column.DataType == typeof(string) ? FilterComparisionOperator.StartsWith : FilterComparisionOperator.Equals;
                }
            }
        }

        public override object Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        public override string Text
        {
            get
            {
                UltraGridBase grid = Row.Grid;
                if (grid != null && grid.IsEditing(this)) return grid.EditText;
                if (mValue != null) return mValue.ToString();
                // A filter row made afresh (rows bound again) shows the operand its column is filtered by.
                ColumnFilter filter = Column.Band.ColumnFilters[Column];
                return filter.FilterConditions.Count == 1 ? System.Convert.ToString(filter.FilterConditions[0].CompareValue) : string.Empty;
            }
        }

        /// <summary>Puts the typed operand into the column filter (replacing what the filter row set before).</summary>
        public void ApplyFilters()
        {
            ColumnFilter filter = Column.Band.ColumnFilters[Column];
            string text = Text;
            filter.FilterConditions.Clear();
            if (!string.IsNullOrEmpty(text)) filter.FilterConditions.Add(new FilterCondition(Column, FilterOperator, text));
        }
    }
}
