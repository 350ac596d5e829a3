using System;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.Lib.Worklist
{
    /// <summary>
    /// Edits the filter and sort that a paged worklist sends to the server: table FILTER
    /// (COLUMN_NAME, OPERATOR, VALUE) and table SORT (COLUMN_NAME, DATA_TYPE, DESCENDING), in
    /// the order the sort is applied.
    /// </summary>
    public class WorklistContainerHelper
    {
        public const string FilterTable = "FILTER";
        public const string SortTable = "SORT";

        /// <summary>
        /// Removes every condition on the column.
        /// </summary>
        public void deleteFilterValue(WorklistFilter aFilter, string aColumnName)
        {
            DataTable wTable = aFilter == null ? null : aFilter.Tables[FilterTable];
            if (wTable == null)
            {
                return;
            }
            foreach (DataRow wRow in wTable.Select())
            {
                if (string.Equals(wRow["COLUMN_NAME"] as string, aColumnName, StringComparison.OrdinalIgnoreCase))
                {
                    wTable.Rows.Remove(wRow);
                }
            }
        }

        public void clearSort(WorklistFilter aFilter)
        {
            DataTable wTable = aFilter == null ? null : aFilter.Tables[SortTable];
            if (wTable != null)
            {
                wTable.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds the column after the sort columns already set; a column sorted already moves to
        /// the end with the new direction. The data type, when given, tells the server how to
        /// compare.
        /// </summary>
        public void addSort(WorklistFilter aFilter, string aColumnName, Type aDataType, bool aDescending)
        {
            if (aFilter == null || string.IsNullOrEmpty(aColumnName))
            {
                return;
            }
            DataTable wTable = aFilter.Tables[SortTable];
            if (wTable == null)
            {
                wTable = aFilter.Tables.Add(SortTable);
                wTable.Columns.Add("COLUMN_NAME", typeof(string));
                wTable.Columns.Add("DATA_TYPE", typeof(string));
                wTable.Columns.Add("DESCENDING", typeof(bool));
            }
            foreach (DataRow wRow in wTable.Select())
            {
                if (string.Equals(wRow["COLUMN_NAME"] as string, aColumnName, StringComparison.OrdinalIgnoreCase))
                {
                    wTable.Rows.Remove(wRow);
                }
            }
            wTable.Rows.Add(aColumnName, aDataType == null ? null : aDataType.FullName, aDescending);
        }
    }
}
