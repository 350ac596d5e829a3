/*
 * Lists the columns of band 0 in a CheckedListBox, each wrapped in a ColumnItem so the box shows a
 * label yet still holds the column. ItemCheck writes the new state straight to column.Hidden.
 * mLoading keeps the initial checks set during LoadColumns from reaching the grid.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.Base
{
    /// <summary>
    /// Window that lists the columns of a grid's first band with a check box each: checking shows
    /// the column, unchecking hides it, at once. Columns excluded from the column chooser are not listed.
    /// </summary>
    public class GridColumnChooser : Form
    {
        private UltraGrid mGrid;
        private bool mLoading;

        private CheckedListBox clbColumns;
        private Button btnClose;

        public GridColumnChooser(UltraGrid grid)
        {
            mGrid = grid;
            InitializeComponent();
            LoadColumns();
        }

        /// <summary>
        /// The list box shows ToString, which is the header caption or, when that is empty, the
        /// column key.
        /// </summary>
        private class ColumnItem
        {
            public UltraGridColumn Column;

            public override string ToString()
            {
                string caption = Column.Header != null ? Column.Header.Caption : null;
                return string.IsNullOrEmpty(caption) ? Column.Key : caption;
            }
        }

        private void LoadColumns()
        {
            // Adding an item with a check state raises ItemCheck, and this flag stops those events
            // from writing Hidden back.
            mLoading = true;
            try
            {
                clbColumns.Items.Clear();
                // A null grid or a grid with no bands gives an empty list.
                if (mGrid == null || mGrid.DisplayLayout.Bands.Count == 0)
                {
                    return;
                }
                foreach (UltraGridColumn column in mGrid.DisplayLayout.Bands[0].Columns)
                {
                    if (column.ExcludeFromColumnChooser == ExcludeFromColumnChooser.True)
                    {
                        continue;
                    }
                    ColumnItem item = new ColumnItem();
                    item.Column = column;
                    clbColumns.Items.Add(item, !column.Hidden);
                }
            }
            finally
            {
                mLoading = false;
            }
        }

        private void clbColumns_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (mLoading)
            {
                return;
            }
            ColumnItem item = clbColumns.Items[e.Index] as ColumnItem;
            if (item != null)
            {
                // ItemCheck fires before the state changes, so the new state comes from
                // e.NewValue; Indeterminate counts as hidden.
                item.Column.Hidden = e.NewValue != CheckState.Checked;
            }
        }

        private void InitializeComponent()
        {
            this.clbColumns = new CheckedListBox();
            this.btnClose = new Button();
            this.SuspendLayout();

            this.clbColumns.Name = "clbColumns";
            this.clbColumns.CheckOnClick = true;
            this.clbColumns.Location = new Point(8, 8);
            this.clbColumns.Size = new Size(224, 280);
            this.clbColumns.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.clbColumns.ItemCheck += new ItemCheckEventHandler(clbColumns_ItemCheck);

            this.btnClose.Name = "btnClose";
            this.btnClose.Text = GUIIntercept.ApplyTranslation("Close");
            this.btnClose.Location = new Point(152, 296);
            this.btnClose.Size = new Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.DialogResult = DialogResult.OK;
            this.btnClose.Click += delegate { this.Close(); };

            this.Controls.Add(this.clbColumns);
            this.Controls.Add(this.btnClose);
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(240, 330);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.ShowInTaskbar = false;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "GridColumnChooser";
            this.Text = GUIIntercept.ApplyTranslation("Select Columns");
            this.ResumeLayout(false);
        }
    }
}
