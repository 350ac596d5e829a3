using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// A DataWindow field listing the procedures of a table (one row each, the code in the
    /// field's column) with a drop-down of the lookup's codes to add another; a new row copies
    /// the other columns of the first row and gets a new temporary key. A new study (SPS row)
    /// instead gets a requested procedure of its own and the picked code's values.
    /// </summary>
    public class ProcedureCodeEdit : UserControl
    {
        private readonly ComboBox mCodes = new ComboBox();
        private readonly Button mAdd = new Button();
        private readonly Button mRemove = new Button();
        private readonly ListBox mRows = new ListBox();
        private DataView mView;
        private string mColumn;

        public event EventHandler ProceduresChanged;

        public ProcedureCodeEdit()
        {
            Height = 130;
            mCodes.DropDownStyle = ComboBoxStyle.DropDownList;
            mCodes.Location = new Point(0, 0);
            mCodes.Width = 200;
            mAdd.Text = "Add";
            mAdd.Location = new Point(206, 0);
            mAdd.Width = 60;
            mRemove.Text = "Remove";
            mRemove.Location = new Point(270, 0);
            mRemove.Width = 70;
            mRows.Location = new Point(0, 26);
            mRows.Size = new Size(340, 100);
            mRows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mAdd.Click += delegate { AddCode(); };
            mRemove.Click += delegate { RemoveSelected(); };
            Controls.AddRange(new Control[] { mCodes, mAdd, mRemove, mRows });
        }

        /// <summary>
        /// Shows the procedures of the view; aColumn holds the procedure key, offered from the
        /// lookup view (its aDisplayMember shown).
        /// </summary>
        public void Bind(DataView aRows, string aColumn, DataView aLookup, string aDisplayMember)
        {
            mView = aRows;
            mColumn = aColumn;
            if (aLookup != null)
            {
                mCodes.DisplayMember = aLookup.Table.Columns.Contains(aDisplayMember) ? aDisplayMember : aColumn;
                mCodes.ValueMember = aLookup.Table.Columns.Contains(aColumn) ? aColumn : aLookup.Table.Columns[0].ColumnName;
                mCodes.DataSource = aLookup;
            }
            ShowRows();
        }

        private void ShowRows()
        {
            mRows.Items.Clear();
            if (mView == null || !mView.Table.Columns.Contains(mColumn))
            {
                return;
            }
            DataView lookup = mCodes.DataSource as DataView;
            foreach (DataRowView row in mView)
            {
                DataRowView code = lookup == null ? null : lookup.Cast<DataRowView>().FirstOrDefault(l => l[mCodes.ValueMember].Equals(row[mColumn]));
                mRows.Items.Add(new RowItem(row.Row, code == null ? Convert.ToString(row[mColumn]) : Convert.ToString(code[mCodes.DisplayMember])));
            }
        }

        private void AddCode()
        {
            if (mView == null || mCodes.SelectedValue == null)
            {
                return;
            }
            DataTable table = mView.Table;
            // A study (a step of a requested procedure) gets a requested procedure of its own.
            DataTable requested = table.DataSet != null && table.TableName != "REQUESTED_PROCEDURE" && table.Columns.Contains("REQUESTED_PROCEDURE_ID")
                ? table.DataSet.Tables["REQUESTED_PROCEDURE"] : null;
            DataRow template = mView.Count > 0 && requested == null ? mView[0].Row : null;
            DataRow row = table.NewRow();
            if (template != null)
            {
                foreach (DataColumn c in table.Columns.Cast<DataColumn>().Where(c => !c.ReadOnly && !c.AutoIncrement))
                {
                    row[c] = template[c];
                }
            }
            NewKey(row);
            row[mColumn] = mCodes.SelectedValue;
            // The picked code gives the values of the columns of the same name (a study's description and duration).
            DataRowView code = mCodes.SelectedItem as DataRowView;
            if (code != null)
            {
                foreach (DataColumn c in code.Row.Table.Columns.Cast<DataColumn>().Where(c => table.Columns.Contains(c.ColumnName) && row.IsNull(c.ColumnName) && !table.Columns[c.ColumnName].ReadOnly))
                {
                    row[c.ColumnName] = code.Row[c];
                }
            }
            try
            {
                if (requested != null)
                {
                    DataRow procedure = requested.NewRow();
                    NewKey(procedure);
                    requested.Rows.Add(procedure);
                    row["REQUESTED_PROCEDURE_ID"] = procedure["REQUESTED_PROCEDURE_ID"];
                }
                table.Rows.Add(row);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return;
            }
            ShowRows();
            if (ProceduresChanged != null) ProceduresChanged(this, EventArgs.Empty);
        }

        /// <summary>Gives the row's decimal key a new temporary (negative) value.</summary>
        private static void NewKey(DataRow aRow)
        {
            DataTable table = aRow.Table;
            foreach (DataColumn key in table.PrimaryKey.Where(k => k.DataType == typeof(decimal) && !k.AutoIncrement))
            {
                decimal min = table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull(key)).Select(r => (decimal)r[key]).DefaultIfEmpty(0).Min();
                aRow[key] = Math.Min(min, 0) - 1;
            }
        }

        private void RemoveSelected()
        {
            RowItem item = mRows.SelectedItem as RowItem;
            if (item == null)
            {
                return;
            }
            item.Row.Delete();
            ShowRows();
            if (ProceduresChanged != null) ProceduresChanged(this, EventArgs.Empty);
        }

        /// <summary>The number of procedures shown.</summary>
        public int Count
        {
            get { return mRows.Items.Count; }
        }

        private class RowItem
        {
            public readonly DataRow Row;
            private readonly string mText;

            public RowItem(DataRow aRow, string aText)
            {
                Row = aRow;
                mText = aText;
            }

            public override string ToString()
            {
                return mText;
            }
        }
    }
}
