// Part of the Infragistics stand-in: an Excel workbook built in memory and written as an Office Open XML file (through EPPlus).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace Infragistics.Documents.Excel
{
    public enum WorkbookFormat { Excel97To2003, Excel2007 }

    public class Workbook
    {
        private readonly WorksheetCollection mWorksheets;

        public Workbook()
        {
            mWorksheets = new WorksheetCollection(this);
        }

        public Workbook(WorkbookFormat format) : this()
        {
            CurrentFormat = format;
        }

        public WorksheetCollection Worksheets { get { return mWorksheets; } }
        public WorkbookFormat CurrentFormat { get; set; }

        public void Save(string fileName)
        {
            using (FileStream s = File.Create(fileName)) Save(s);
        }

        /// <summary>Writes the sheets: values, number formats, bold/italic, borders, hidden and sized columns.</summary>
        public void Save(Stream stream)
        {
            // Always writes an Office Open XML package, whatever CurrentFormat holds, unlike
            // Infragistics, which writes the older binary format for Excel97To2003.
            using (ExcelPackage package = new ExcelPackage())
            {
                if (mWorksheets.Count == 0) mWorksheets.Add("Sheet1");
                foreach (Worksheet sheet in mWorksheets)
                {
                    ExcelWorksheet ws = package.Workbook.Worksheets.Add(string.IsNullOrEmpty(sheet.Name) ? "Sheet" + (sheet.Index + 1) : sheet.Name);
                    // Row heights are not written in this stub, unlike Infragistics, which saves
                    // them with the sheet.
                    foreach (WorksheetRow row in sheet.Rows.Items.Values)
                    {
                        if (row.Hidden) ws.Row(row.Index + 1).Hidden = true;
                        foreach (WorksheetCell cell in row.Items.Values)
                        {
                            ExcelRange r = ws.Cells[row.Index + 1, cell.ColumnIndex + 1];
                            object v = cell.Value;
                            r.Value = v is DBNull ? null : v is System.Drawing.Image ? null : v;
                            WorksheetColumn column;
                            sheet.Columns.Items.TryGetValue(cell.ColumnIndex, out column);
                            ApplyFormat(r, column == null ? null : column.CellFormat);
                            ApplyFormat(r, row.CellFormat);
                            ApplyFormat(r, cell.CellFormat);
                            if (v is DateTime && (string.IsNullOrEmpty(r.Style.Numberformat.Format) || r.Style.Numberformat.Format == "General")) r.Style.Numberformat.Format = "yyyy-mm-dd hh:mm";
                            if (!string.IsNullOrEmpty(cell.Comment)) r.AddComment(cell.Comment, "RIS");
                        }
                    }
                    foreach (WorksheetColumn column in sheet.Columns.Items.Values)
                    {
                        ExcelColumn c = ws.Column(column.Index + 1);
                        if (column.Hidden) c.Hidden = true;
                        if (column.Width > 0) c.Width = column.Width / 256.0;
                    }
                }
                package.SaveAs(stream);
            }
        }

        /// <summary>
        /// Font height and name are not carried over in this stub, unlike Infragistics, which saves
        /// them with the cell format.
        /// </summary>
        private static void ApplyFormat(ExcelRange r, IWorksheetCellFormat f)
        {
            if (f == null) return;
            if (!string.IsNullOrEmpty(f.FormatString)) r.Style.Numberformat.Format = f.FormatString;
            if (f.Font.Bold != ExcelDefaultableBoolean.Default) r.Style.Font.Bold = f.Font.Bold == ExcelDefaultableBoolean.True;
            if (f.Font.Italic != ExcelDefaultableBoolean.Default) r.Style.Font.Italic = f.Font.Italic == ExcelDefaultableBoolean.True;
            if (f.WrapText != ExcelDefaultableBoolean.Default) r.Style.WrapText = f.WrapText == ExcelDefaultableBoolean.True;
            Border(r.Style.Border.Bottom, f.BottomBorderStyle);
            Border(r.Style.Border.Top, f.TopBorderStyle);
            Border(r.Style.Border.Left, f.LeftBorderStyle);
            Border(r.Style.Border.Right, f.RightBorderStyle);
        }

        private static void Border(ExcelBorderItem item, CellBorderLineStyle style)
        {
            switch (style)
            {
                case CellBorderLineStyle.Thin: item.Style = ExcelBorderStyle.Thin; break;
                case CellBorderLineStyle.Medium: item.Style = ExcelBorderStyle.Medium; break;
                case CellBorderLineStyle.Thick: item.Style = ExcelBorderStyle.Thick; break;
                case CellBorderLineStyle.Dashed: item.Style = ExcelBorderStyle.Dashed; break;
                case CellBorderLineStyle.Dotted: item.Style = ExcelBorderStyle.Dotted; break;
                case CellBorderLineStyle.Double: item.Style = ExcelBorderStyle.Double; break;
                case CellBorderLineStyle.Hair: item.Style = ExcelBorderStyle.Hair; break;
                case CellBorderLineStyle.None: item.Style = ExcelBorderStyle.None; break;
            }
        }
    }

    public class WorksheetCollection : IEnumerable<Worksheet>
    {
        private readonly Workbook mWorkbook;
        private readonly List<Worksheet> mSheets = new List<Worksheet>();

        internal WorksheetCollection(Workbook workbook)
        {
            mWorkbook = workbook;
        }

        public int Count { get { return mSheets.Count; } }
        public Worksheet this[int index] { get { return mSheets[index]; } }
        public Worksheet this[string name] { get { return mSheets.Find(s => s.Name == name); } }

        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(mWorkbook, name);
            mSheets.Add(sheet);
            return sheet;
        }

        public int IndexOf(Worksheet sheet)
        {
            return mSheets.IndexOf(sheet);
        }

        public void Remove(Worksheet sheet)
        {
            mSheets.Remove(sheet);
        }

        public IEnumerator<Worksheet> GetEnumerator()
        {
            return mSheets.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
