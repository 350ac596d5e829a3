using System;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// A DataSet, table and column a field is bound to. An empty column stands for every column
    /// of the table.
    /// </summary>
    public class FieldMapping
    {
        public FieldMapping(string aDataSet, string aDataTable, string aField)
        {
            DataSet = aDataSet ?? "";
            DataTable = aDataTable ?? "";
            Field = aField ?? "";
        }

        public string DataSet { get; set; }

        public string DataTable { get; set; }

        public string Field { get; set; }

        public bool Matches(DataWindowLayout.FieldLayout aField)
        {
            return string.Equals(DataSet, aField.DataSet, StringComparison.OrdinalIgnoreCase)
                && string.Equals(DataTable, aField.Table, StringComparison.OrdinalIgnoreCase)
                && (Field == "" || string.Equals(Field, aField.Column, StringComparison.OrdinalIgnoreCase));
        }

        public override string ToString()
        {
            return DataSet + "." + DataTable + "." + Field;
        }
    }
}
