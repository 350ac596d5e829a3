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
            mGrid.CurrentCellDirtyStateChanged += (s, e) =>
            {
                if (mGrid.IsCurrentCellDirty)
                {
                    mGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
        }

        public DataTable DataSource
        {
            get { return mDataSource; }
            set
            {
                mDataSource = value;
                mGrid.DataSource = value == null ? null : value.DefaultView;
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
            mGrid.Columns.Add(new DataGridViewCheckBoxColumn { DataPropertyName = SelectedColumn, HeaderText = string.Empty, TrueValue = 'Y', FalseValue = 'N', Width = 30, AutoSizeMode = DataGridViewAutoSizeColumnMode.None });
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
        }
    }
}
