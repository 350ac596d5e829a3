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
            // Mono hides no editor while the grid is hidden (its tab not picked): the editors of the
            // columns dropped are hidden here, or one would show the old row's value over the new rows.
            foreach (Control editor in Controls)
            {
                editor.Visible = false;
            }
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

        /// <summary>
        /// Typing starts in a cell. Mono's grid shows an empty list's new row without adding it to the list,
        /// so the value typed there first had no row to go to: the row is added before the value is taken.
        /// </summary>
        protected override void ColumnStartedEditing(System.Drawing.Rectangle bounds)
        {
            CurrencyManager rows = (CurrencyManager)BindingContext[DataSource, DataMember];
            if (CurrentCell.RowNumber >= rows.Count)
            {
                rows.AddNew();
            }
            base.ColumnStartedEditing(bounds);
        }

        /// <summary>
        /// Tab moves the edit to the next cell as its key goes down; its character comes after, to the editor of the
        /// cell left, hidden by then. Taken as typing there, it left that editor's text (the row it showed) to be written
        /// into the row that its column shows next. The grid takes the character, as it took the key.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            const int WM_CHAR = 0x102;
            if (m.Msg == WM_CHAR && (int)m.WParam == '\t')
            {
                return true;
            }
            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Mono moves the columns by copying the shown pixels, which leaves stale pieces where the grid runs
        /// past its parent's edge: the grid is drawn again whole.
        /// </summary>
        protected override void GridHScrolled(object sender, ScrollEventArgs se)
        {
            base.GridHScrolled(sender, se);
            Invalidate();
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
