// Part of the Infragistics stand-in: exports a grid's shown columns and rows (group-by rows as headings) to an Excel workbook file, with per-cell events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Infragistics.Documents.Excel;

namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    public class UltraGridExcelExporter : Component
    {
        public UltraGridExcelExporter()
        {
        }

        public UltraGridExcelExporter(IContainer container) : this()
        {
            if (container != null) container.Add(this);
        }

        public event BeginExportEventHandler BeginExport;
        public event EndExportEventHandler EndExport;
        public event HeaderRowExportingEventHandler HeaderRowExporting;
        public event HeaderCellExportingEventHandler HeaderCellExporting;
        public event RowExportingEventHandler RowExporting;
        public event CellExportingEventHandler CellExporting;

        public Workbook Export(UltraGrid grid, string fileName)
        {
            Workbook workbook = Export(grid);
            workbook.Save(fileName);
            return workbook;
        }

        public Workbook Export(UltraGrid grid)
        {
            Workbook workbook = new Workbook();
            Export(grid, workbook.Worksheets.Add("Sheet1"));
            return workbook;
        }

        public Workbook Export(UltraGrid grid, Workbook workbook)
        {
            Export(grid, workbook.Worksheets.Count > 0 ? workbook.Worksheets[0] : workbook.Worksheets.Add("Sheet1"));
            return workbook;
        }

        /// <summary>Writes the caption (when shown), the header row, then each shown row, raising the events on the way.</summary>
        public Worksheet Export(UltraGrid grid, Worksheet sheet)
        {
            UltraGridLayout layout = grid.DisplayLayout;
            UltraGridBand band = layout.Bands[0];
            List<UltraGridColumn> columns = band.Columns.InVisibleOrder().FindAll(c => !c.Hidden);
            BeginExportEventArgs be = new BeginExportEventArgs(sheet, layout, grid.Rows);
            if (BeginExport != null) BeginExport(this, be);
            if (be.Cancel) return sheet;
            int row = 0;
            if (layout.CaptionVisible != DefaultableBoolean.False && !string.IsNullOrEmpty(grid.Text))
            {
                sheet.Rows[row].Cells[0].Value = grid.Text;
                row++;
            }
            HeaderRowExportingEventArgs he = new HeaderRowExportingEventArgs(sheet, band, row);
            if (HeaderRowExporting != null) HeaderRowExporting(this, he);
            if (!he.Cancel && band.ColHeadersVisible)
            {
                for (int i = 0; i < columns.Count; i++)
                {
                    HeaderCellExportingEventArgs hc = new HeaderCellExportingEventArgs(sheet, columns[i], row, i);
                    if (HeaderCellExporting != null) HeaderCellExporting(this, hc);
                    if (!hc.Cancel) sheet.Rows[row].Cells[i].Value = columns[i].Header.Caption;
                }
                row++;
            }
            int visible = 0;
            for (UltraGridRow r = grid.Rows.GetRowAtVisibleIndex(0); r != null; r = grid.Rows.GetRowAtVisibleIndex(++visible))
            {
                RowExportingEventArgs re = new RowExportingEventArgs(sheet, r, row);
                if (RowExporting != null) RowExporting(this, re);
                if (re.Cancel) continue;
                UltraGridGroupByRow g = r as UltraGridGroupByRow;
                if (g != null)
                {
                    sheet.Rows[row].Cells[0].Value = g.Description;
                    sheet.Rows[row].CellFormat.Font.Bold = ExcelDefaultableBoolean.True;
                    row++;
                    continue;
                }
                // Only rows of the first band are written, and rows of child bands are skipped,
                // whereas the Infragistics exporter also writes the rows of child bands under
                // their parent rows.
                if (r.Band != band) continue;
                for (int i = 0; i < columns.Count; i++)
                {
                    UltraGridCell cell = r.Cells[columns[i]];
                    object value = cell.Value;
                    if (columns[i].ValueList != null && value != null && !(value is DBNull)) value = cell.Text;
                    CellExportingEventArgs ce = new CellExportingEventArgs(sheet, r, columns[i], row, i, value is DBNull ? null : value);
                    if (CellExporting != null) CellExporting(this, ce);
                    if (!ce.Cancel) sheet.Rows[row].Cells[i].Value = ce.Value;
                }
                row++;
            }
            if (EndExport != null) EndExport(this, new EndExportEventArgs(sheet, false));
            return sheet;
        }
    }

    public abstract class ExcelExportEventArgs : EventArgs
    {
        protected ExcelExportEventArgs(Worksheet sheet, int rowIndex, int columnIndex)
        {
            CurrentWorksheet = sheet;
            CurrentRowIndex = rowIndex;
            CurrentColumnIndex = columnIndex;
        }

        public Worksheet CurrentWorksheet { get; private set; }
        public Workbook Workbook { get { return CurrentWorksheet.Workbook; } }
        public int CurrentRowIndex { get; private set; }
        public int CurrentColumnIndex { get; private set; }
        public bool Cancel { get; set; }
    }

    public class BeginExportEventArgs : ExcelExportEventArgs
    {
        public BeginExportEventArgs(Worksheet sheet, UltraGridLayout layout, RowsCollection rows) : base(sheet, 0, 0) { Layout = layout; Rows = rows; }
        public UltraGridLayout Layout { get; private set; }
        public RowsCollection Rows { get; private set; }
    }

    public class EndExportEventArgs : ExcelExportEventArgs
    {
        public EndExportEventArgs(Worksheet sheet, bool canceled) : base(sheet, 0, 0) { Canceled = canceled; }
        public bool Canceled { get; private set; }
    }

    public class HeaderRowExportingEventArgs : ExcelExportEventArgs
    {
        public HeaderRowExportingEventArgs(Worksheet sheet, UltraGridBand band, int rowIndex) : base(sheet, rowIndex, 0) { Band = band; }
        public UltraGridBand Band { get; private set; }
    }

    public class HeaderCellExportingEventArgs : ExcelExportEventArgs
    {
        public HeaderCellExportingEventArgs(Worksheet sheet, UltraGridColumn column, int rowIndex, int columnIndex) : base(sheet, rowIndex, columnIndex) { GridColumn = column; }
        public UltraGridColumn GridColumn { get; private set; }
    }

    public class RowExportingEventArgs : ExcelExportEventArgs
    {
        public RowExportingEventArgs(Worksheet sheet, UltraGridRow row, int rowIndex) : base(sheet, rowIndex, 0) { GridRow = row; }
        public UltraGridRow GridRow { get; private set; }
    }

    public class CellExportingEventArgs : ExcelExportEventArgs
    {
        public CellExportingEventArgs(Worksheet sheet, UltraGridRow row, UltraGridColumn column, int rowIndex, int columnIndex, object value)
            : base(sheet, rowIndex, columnIndex)
        {
            GridRow = row;
            GridColumn = column;
            Value = value;
        }

        public UltraGridRow GridRow { get; private set; }
        public UltraGridColumn GridColumn { get; private set; }
        public object Value { get; set; }
    }

    public delegate void BeginExportEventHandler(object sender, BeginExportEventArgs e);
    public delegate void EndExportEventHandler(object sender, EndExportEventArgs e);
    public delegate void HeaderRowExportingEventHandler(object sender, HeaderRowExportingEventArgs e);
    public delegate void HeaderCellExportingEventHandler(object sender, HeaderCellExportingEventArgs e);
    public delegate void RowExportingEventHandler(object sender, RowExportingEventArgs e);
    public delegate void CellExportingEventHandler(object sender, CellExportingEventArgs e);
}
