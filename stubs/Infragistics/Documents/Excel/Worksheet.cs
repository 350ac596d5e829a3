// Part of the Infragistics stand-in: a worksheet of a workbook: rows of cells with values and formats, and column widths.
using System.Collections.Generic;

namespace Infragistics.Documents.Excel
{
    public class Worksheet
    {
        private readonly WorksheetRowCollection mRows;
        private readonly WorksheetColumnCollection mColumns;

        internal Worksheet(Workbook workbook, string name)
        {
            Workbook = workbook;
            Name = name;
            mRows = new WorksheetRowCollection(this);
            mColumns = new WorksheetColumnCollection(this);
        }

        public string Name { get; set; }
        public Workbook Workbook { get; private set; }
        public WorksheetRowCollection Rows { get { return mRows; } }
        public WorksheetColumnCollection Columns { get { return mColumns; } }
        public int Index { get { return Workbook.Worksheets.IndexOf(this); } }
    }

    public class WorksheetRowCollection
    {
        private readonly Worksheet mSheet;
        internal readonly SortedDictionary<int, WorksheetRow> Items = new SortedDictionary<int, WorksheetRow>();

        internal WorksheetRowCollection(Worksheet sheet)
        {
            mSheet = sheet;
        }

        /// <summary>The row at this index (made on first use).</summary>
        public WorksheetRow this[int index]
        {
            get
            {
                WorksheetRow row;
                if (!Items.TryGetValue(index, out row)) Items[index] = row = new WorksheetRow(mSheet, index);
                return row;
            }
        }
    }

    public class WorksheetRow
    {
        internal readonly SortedDictionary<int, WorksheetCell> Items = new SortedDictionary<int, WorksheetCell>();
        private readonly CellFormat mFormat = new CellFormat();

        internal WorksheetRow(Worksheet sheet, int index)
        {
            Worksheet = sheet;
            Index = index;
            Cells = new WorksheetCellCollection(this);
        }

        public Worksheet Worksheet { get; private set; }
        public int Index { get; private set; }
        public WorksheetCellCollection Cells { get; private set; }
        public IWorksheetCellFormat CellFormat { get { return mFormat; } }
        public bool Hidden { get; set; }
        public int Height { get; set; }

        public object GetCellValue(int columnIndex)
        {
            WorksheetCell cell;
            return Items.TryGetValue(columnIndex, out cell) ? cell.Value : null;
        }
    }

    public class WorksheetCellCollection
    {
        private readonly WorksheetRow mRow;

        internal WorksheetCellCollection(WorksheetRow row)
        {
            mRow = row;
        }

        public WorksheetCell this[int index]
        {
            get
            {
                WorksheetCell cell;
                if (!mRow.Items.TryGetValue(index, out cell)) mRow.Items[index] = cell = new WorksheetCell(mRow, index);
                return cell;
            }
        }
    }

    public class WorksheetCell
    {
        private readonly CellFormat mFormat = new CellFormat();

        internal WorksheetCell(WorksheetRow row, int columnIndex)
        {
            Row = row;
            ColumnIndex = columnIndex;
        }

        public WorksheetRow Row { get; private set; }
        public int RowIndex { get { return Row.Index; } }
        public int ColumnIndex { get; private set; }
        public object Value { get; set; }
        /// <summary>
        /// A plain string in this stub, unlike Infragistics, where a cell comment is a
        /// WorksheetCellComment object that holds formatted text.
        /// </summary>
        public string Comment { get; set; }
        public IWorksheetCellFormat CellFormat { get { return mFormat; } }
    }

    public class WorksheetColumnCollection
    {
        private readonly Worksheet mSheet;
        internal readonly SortedDictionary<int, WorksheetColumn> Items = new SortedDictionary<int, WorksheetColumn>();

        internal WorksheetColumnCollection(Worksheet sheet)
        {
            mSheet = sheet;
        }

        public WorksheetColumn this[int index]
        {
            get
            {
                WorksheetColumn column;
                if (!Items.TryGetValue(index, out column)) Items[index] = column = new WorksheetColumn(mSheet, index);
                return column;
            }
        }
    }

    public class WorksheetColumn
    {
        private readonly CellFormat mFormat = new CellFormat();

        internal WorksheetColumn(Worksheet sheet, int index)
        {
            Worksheet = sheet;
            Index = index;
        }

        public Worksheet Worksheet { get; private set; }
        public int Index { get; private set; }
        public bool Hidden { get; set; }

        /// <summary>Width in 1/256ths of a character (0 = default).</summary>
        public int Width { get; set; }
        public IWorksheetCellFormat CellFormat { get { return mFormat; } }
    }
}
