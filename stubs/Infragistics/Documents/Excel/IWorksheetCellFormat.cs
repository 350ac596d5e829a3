// Part of the Infragistics stand-in: the format of a cell, row or column (number format, bold/italic font, borders).
namespace Infragistics.Documents.Excel
{
    public interface IWorksheetCellFormat
    {
        string FormatString { get; set; }
        IWorkbookFont Font { get; }
        CellBorderLineStyle BottomBorderStyle { get; set; }
        CellBorderLineStyle TopBorderStyle { get; set; }
        CellBorderLineStyle LeftBorderStyle { get; set; }
        CellBorderLineStyle RightBorderStyle { get; set; }
        ExcelDefaultableBoolean WrapText { get; set; }
    }

    public interface IWorkbookFont
    {
        ExcelDefaultableBoolean Bold { get; set; }
        ExcelDefaultableBoolean Italic { get; set; }
        int Height { get; set; }
        string Name { get; set; }
    }

    internal class CellFormat : IWorksheetCellFormat
    {
        private readonly WorkbookFont mFont = new WorkbookFont();

        public string FormatString { get; set; }
        public IWorkbookFont Font { get { return mFont; } }
        public CellBorderLineStyle BottomBorderStyle { get; set; }
        public CellBorderLineStyle TopBorderStyle { get; set; }
        public CellBorderLineStyle LeftBorderStyle { get; set; }
        public CellBorderLineStyle RightBorderStyle { get; set; }
        public ExcelDefaultableBoolean WrapText { get; set; }
    }

    internal class WorkbookFont : IWorkbookFont
    {
        public ExcelDefaultableBoolean Bold { get; set; }
        public ExcelDefaultableBoolean Italic { get; set; }
        public int Height { get; set; }
        public string Name { get; set; }
    }
}
