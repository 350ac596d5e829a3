using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Controls.MultiSelect
{
    /// <summary>
    /// Picks several rows of a table: a grid of the columns asked for (ManageColumns) with a check
    /// box per row, kept in the table's "Selected" column ('Y'/'N'), and a filter box that keeps
    /// the rows whose display column starts with (or, after FilterColumnByContainsByDefault,
    /// contains) the text typed.
    /// </summary>
    public class MultiSelectControlExtended : UserControl
    {
        public const string SelectedColumn = "Selected";

        private readonly TextBox mFilter = new TextBox { Dock = DockStyle.Top };
        private readonly Label mHelp = new Label { Dock = DockStyle.Bottom, AutoSize = true, Visible = false };
        private readonly DataGridView mGrid = new DataGridView
        {
            Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            RowHeadersVisible = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private DataTable mDataSource;
        private bool mFilterByContains;

        public MultiSelectControlExtended()
        {
            Controls.Add(mGrid);
            Controls.Add(mFilter);
            Controls.Add(mHelp);
            mFilter.TextChanged += (s, e) => ApplyFilter();
            // The check box shows the row's "Selected" value and a click flips that value: the
            // grid's own check box editing stores a Boolean, which the char column refuses.
            mGrid.DataBindingComplete += (s, e) => ShowTicks();
            mGrid.CellClick += (s, e) =>
            {
                if (e.ColumnIndex == 0)
                {
                    ToggleTick(e.RowIndex);
                }
            };
            mGrid.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Space && mGrid.CurrentCell != null)
                {
                    ToggleTick(mGrid.CurrentCell.RowIndex);
                    e.Handled = true;
                }
            };
        }

        public DataTable DataSource
        {
            get { return mDataSource; }
            set
            {
                if (mDataSource != null)
                {
                    mDataSource.RowChanged -= DataSource_RowChanged;
                }
                mDataSource = value;
                mGrid.DataSource = value == null ? null : value.DefaultView;
                if (value != null)
                {
                    value.RowChanged += DataSource_RowChanged;
                }
            }
        }

        public string DisplayMember { get; set; }

        public string ValueMember { get; set; }

        public void AddHelpText(string aText)
        {
            mHelp.Text = GUIIntercept.ApplyTranslation(aText);
            mHelp.Visible = !string.IsNullOrEmpty(aText);
        }

        public void FilterColumnByContainsByDefault()
        {
            mFilterByContains = true;
            ApplyFilter();
        }

        /// <summary>Shows these columns (name, caption), after the check box column.</summary>
        public void ManageColumns(List<KeyValuePair<string, string>> aColumns)
        {
            mGrid.Columns.Clear();
            mGrid.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = string.Empty, ReadOnly = true, Width = 30, AutoSizeMode = DataGridViewAutoSizeColumnMode.None });
            foreach (KeyValuePair<string, string> column in aColumns)
            {
                mGrid.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = column.Key, HeaderText = column.Value, ReadOnly = true });
            }
        }

        /// <summary>The values (ValueMember) of the rows checked.</summary>
        public List<object> SelectedValues
        {
            get { return SelectedRows.Select(r => r[ValueMember]).ToList(); }
        }

        public List<DataRow> SelectedRows
        {
            get
            {
                return mDataSource == null ? new List<DataRow>() : mDataSource.Rows.Cast<DataRow>()
                    .Where(r => r.RowState != DataRowState.Deleted && Convert.ToString(r[SelectedColumn]) == "Y").ToList();
            }
        }

        public void ClearSelection()
        {
            if (mDataSource == null)
            {
                return;
            }
            foreach (DataRow row in mDataSource.Rows)
            {
                if (row.RowState != DataRowState.Deleted)
                {
                    row[SelectedColumn] = 'N';
                }
            }
            mFilter.Text = string.Empty;
        }

        private void ApplyFilter()
        {
            if (mDataSource == null || string.IsNullOrEmpty(DisplayMember))
            {
                return;
            }
            string text = mFilter.Text.Trim().Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
            mDataSource.DefaultView.RowFilter = text.Length == 0 ? string.Empty
                : string.Format("[{0}] LIKE '{1}{2}*'", DisplayMember, mFilterByContains ? "*" : string.Empty, text);
            ShowTicks();
        }

        private void DataSource_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            ShowTicks();
        }

        /// <summary>Ticks the check box of each row shown whose "Selected" value is 'Y'.</summary>
        private void ShowTicks()
        {
            if (mDataSource == null || mGrid.Columns.Count == 0)
            {
                return;
            }
            DataView view = mDataSource.DefaultView;
            for (int i = 0; i < mGrid.Rows.Count && i < view.Count; i++)
            {
                mGrid.Rows[i].Cells[0].Value = Convert.ToString(view[i][SelectedColumn]) == "Y";
            }
        }

        /// <summary>Flips the "Selected" value of the row shown at that index.</summary>
        private void ToggleTick(int aRowIndex)
        {
            if (mDataSource == null || aRowIndex < 0 || aRowIndex >= mDataSource.DefaultView.Count)
            {
                return;
            }
            DataRowView row = mDataSource.DefaultView[aRowIndex];
            row.Row[SelectedColumn] = Convert.ToString(row[SelectedColumn]) == "Y" ? 'N' : 'Y';
        }
    }
}
