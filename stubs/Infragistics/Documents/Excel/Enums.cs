// Part of the Infragistics stand-in: workbook cell format enums.
namespace Infragistics.Documents.Excel
{
    public enum ExcelDefaultableBoolean { Default, True, False }

    public enum CellBorderLineStyle { Default, None, Thin, Medium, Dashed, Dotted, Thick, Double, Hair }
}
