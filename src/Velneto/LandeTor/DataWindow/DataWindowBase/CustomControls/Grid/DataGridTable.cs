using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Grid
{
    /// <summary>
    /// A DataWindow field that shows the rows of a child table (filtered to the rows of the
    /// current record) as an editable grid. ColumnNames limits the columns shown.
    /// </summary>
    public class DataGridTable : DataGrid
    {
        public string[] ColumnNames = new string[0];

        public DataGridTable()
        {
            CaptionVisible = false;
            Height = 120;
        }

        /// <summary>
        /// Shows the rows of the view; edits go straight to its table.
        /// </summary>
        public void Bind(DataView aView)
        {
            // Unbound first, so the cell being edited shows the new rows' value, not the old one's.
            DataSource = null;
            TableStyles.Clear();
            if (ColumnNames.Length > 0)
            {
                DataGridTableStyle style = new DataGridTableStyle();
                style.MappingName = aView.Table.TableName;
                foreach (string column in ColumnNames.Where(c => aView.Table.Columns.Contains(c)))
                {
                    DataGridTextBoxColumn gridColumn = new DataGridTextBoxColumn();
                    gridColumn.MappingName = column;
                    gridColumn.HeaderText = column;
                    gridColumn.Width = 100;
                    style.GridColumnStyles.Add(gridColumn);
                }
                TableStyles.Add(style);
            }
            aView.AllowNew = !ReadOnly;
            DataSource = aView;
        }

        /// <summary>The number of rows shown.</summary>
        public int RowCount
        {
            get
            {
                DataView view = DataSource as DataView;
                return view == null ? 0 : view.Count;
            }
        }
    }
}
