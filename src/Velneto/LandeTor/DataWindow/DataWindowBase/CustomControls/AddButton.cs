using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A DataWindow button that adds a row to its table; new rows get keys of their own, counting
    /// down from -1 below the lowest key of the column, until the server numbers them on save.
    /// </summary>
    public class AddButton : Button
    {
        /// <summary>
        /// The next new key of the column; the assigner remembers the last key given per column.
        /// </summary>
        public static decimal GetNextKey(DataColumn aColumn, Dictionary<DataColumn, decimal> aAutoKeyAssigner)
        {
            decimal wLowest = 0m;
            if (aAutoKeyAssigner != null && aAutoKeyAssigner.ContainsKey(aColumn))
            {
                wLowest = aAutoKeyAssigner[aColumn];
            }
            if (aColumn.Table != null)
            {
                foreach (DataRow wRow in aColumn.Table.Rows)
                {
                    DataRowVersion wVersion = wRow.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                    object wValue = wRow[aColumn, wVersion];
                    if (wValue is decimal && (decimal)wValue < wLowest)
                    {
                        wLowest = (decimal)wValue;
                    }
                }
            }
            decimal wNext = wLowest - 1m;
            if (aAutoKeyAssigner != null)
            {
                aAutoKeyAssigner[aColumn] = wNext;
            }
            return wNext;
        }
    }
}
