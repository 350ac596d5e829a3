/*
 * Writes string rows into a one-sheet Excel workbook with EPPlus. The constructor deletes any file
 * at the target path, creates the named worksheet and fills row 1 with gray header cells. AddRow
 * fills rows from row 2 downward, one row per call. AutoFitColumns sizes the header-count columns.
 * Nothing is written to disk until FlushToDisk saves the package, again replacing any file that
 * exists by then.
 */
namespace Velneto.LandeTor.Datastore.DataExporter
{
    using OfficeOpenXml;
    using System.Drawing;
    using OfficeOpenXml.Style;

    internal class ExcelWriter
    {
        ExcelPackage ExcelPackage;

        /// <summary>
        /// 1-based row for the next AddRow call; row 1 holds the headers.
        /// </summary>
        int CurrentRow = 2;
        string _OutputPath;
        /// <summary>
        /// Header count, used only by AutoFitColumns.
        /// </summary>
        int ColumnsCount;


        public ExcelWriter(string OutPutPath, string WorksheetName,string[] Columns)
        {
            ColumnsCount = Columns.Length;
             _OutputPath = OutPutPath;
            System.IO.FileInfo ExcelWorkBook = new System.IO.FileInfo(OutPutPath);
            if (ExcelWorkBook.Exists)
            {
                ExcelWorkBook.Delete();
                // A new FileInfo is built after the delete so the package gets one that reflects
                // the file's absence.
                ExcelWorkBook = new System.IO.FileInfo(OutPutPath);
            }

            ExcelPackage = new ExcelPackage(ExcelWorkBook);
            var Worksheet = ExcelPackage.Workbook.Worksheets.Add(WorksheetName);

            for (int i = 0; i < Columns.Length;i++ )
            {
                Worksheet.Cells[1, i+1].Value = Columns[i];
                Worksheet.Cells[1, i+1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                Worksheet.Cells[1, i+1].Style.Fill.BackgroundColor.SetColor(Color.Gray);
            }
        }

        public void AddRow(string[] RowData)
        {
            // Values are written by position regardless of header count; with 3 headers, a 4-value
            // row fills column D, which AutoFitColumns does not size.
            for (int i = 0; i < RowData.Length;i++)
            {
                ExcelPackage.Workbook.Worksheets[1].Cells[CurrentRow, i + 1].Value = RowData[i];
            }
            CurrentRow++;
        }

        public void AutoFitColumns()
        {
            // Only columns 1..ColumnsCount are fitted, matching the headers.
            for (int i = 0; i < ColumnsCount; i++)
            {
                ExcelPackage.Workbook.Worksheets[1].Column(i+1).AutoFit();
            }
        }

        public void FlushToDisk()
        {
            System.IO.FileInfo ExcelFile = new System.IO.FileInfo(_OutputPath);
            if (ExcelFile.Exists)
            {
                ExcelFile.Delete();
                ExcelFile = new System.IO.FileInfo(_OutputPath);
            }
            // SaveAs writes the whole package in one go; calling it again rewrites the file with
            // any rows added since.
            ExcelPackage.SaveAs(ExcelFile);
        }
    }
}
