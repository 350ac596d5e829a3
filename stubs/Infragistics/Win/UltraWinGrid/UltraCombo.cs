// Part of the Infragistics stand-in: a combo whose drop-down is a grid of its bound rows; single value, or a checked list of values.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public enum EditorWithComboValueSource { Default, SelectedItem, CheckedItems }

    public enum ItemCheckArea { Default, CheckBox, Item }

    public class CheckedListSettings
    {
        public EditorWithComboValueSource EditorValueSource { get; set; }
        public string ListSeparator { get; set; } = ", ";
        /// <summary>
        /// Nothing in this stub reads this setting, and a click on a row of a checked list never
        /// toggles its check (View_CellClick returns early for a checked list). In Infragistics,
        /// ItemCheckArea.Item lets a click anywhere on the item toggle it.
        /// </summary>
        public ItemCheckArea ItemCheckArea { get; set; }
        public string CheckStateMember { get; set; }
    }

    public class UltraCombo : UltraGridBase
    {
        /// <summary>
        /// The text box is read-only in this stub, so a value can only be picked from the
        /// drop-down. Infragistics' default DropDown style also accepts typed text.
        /// </summary>
        private readonly TextBox mText = new TextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = System.Windows.Forms.BorderStyle.None, BackColor = SystemColors.Window };
        private readonly Button mButton = new Button { Dock = DockStyle.Right, Width = 18, Text = "\u25BE", FlatStyle = FlatStyle.Flat, TabStop = false };
        private ToolStripDropDown mDropDown;
        private object mValue;
        private UltraGridRow mSelectedRow;

        public UltraCombo()
        {
            Controls.Remove(View);
            Controls.Add(mText);
            Controls.Add(mButton);
            mButton.FlatAppearance.BorderSize = 0;
            mButton.Click += delegate { ToggleDropDown(); };
            mText.Click += delegate { ToggleDropDown(); };
            View.CellClick += View_CellClick;
            View.CellValueChanged += delegate { if (IsCheckedList) UpdateFromChecks(); };
            Height = 21;
            Padding = new Padding(2);
            BackColor = SystemColors.Window;
        }

        public event EventHandler AfterCloseUp;
        public event EventHandler AfterDropDown;
        public event EventHandler ValueChanged;
        public event RowSelectedEventHandler RowSelected;

        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public CheckedListSettings CheckedListSettings { get; } = new CheckedListSettings();
        public int DropDownWidth { get; set; }
        public bool IsDroppedDown { get { return mDropDown != null && mDropDown.Visible; } }

        private bool IsCheckedList
        {
            get { return !string.IsNullOrEmpty(CheckedListSettings.CheckStateMember) && CheckedListSettings.EditorValueSource == EditorWithComboValueSource.CheckedItems; }
        }

        public override string Text
        {
            get { return mText.Text; }
            set { mText.Text = value; }
        }

        public UltraGridRow SelectedRow
        {
            get { return mSelectedRow; }
            set { SelectRow(value); }
        }

        /// <summary>The value member of the selected row, or (checked list) the list of the checked rows' values.</summary>
        public object Value
        {
            get { return mValue; }
            set
            {
                if (IsCheckedList)
                {
                    System.Collections.IEnumerable wanted = value as System.Collections.IEnumerable;
                    List<object> values = new List<object>();
                    if (wanted != null && !(value is string)) foreach (object o in wanted) values.Add(o);
                    foreach (UltraGridRow r in Rows.GetAllNonGroupByRows())
                    {
                        bool check = values.Exists(v => ValueList.ValuesEqual(v, CellValue(r, ValueMember)));
                        r.Cells[CheckedListSettings.CheckStateMember].Value = check;
                    }
                    UpdateFromChecks();
                    return;
                }
                foreach (UltraGridRow r in Rows.GetAllNonGroupByRows())
                {
                    if (ValueList.ValuesEqual(CellValue(r, ValueMember), value))
                    {
                        SelectRow(r);
                        return;
                    }
                }
                SelectRow(null);
                SetValue(value, value == null ? string.Empty : value.ToString());
            }
        }

        private static object CellValue(UltraGridRow row, string member)
        {
            if (row == null) return null;
            if (string.IsNullOrEmpty(member) || !row.Band.Columns.Exists(member)) return row.ListObject;
            return row.Cells[member].Value;
        }

        private void SelectRow(UltraGridRow row)
        {
            mSelectedRow = row;
            if (row != null)
            {
                object display = CellValue(row, DisplayMember);
                SetValue(CellValue(row, ValueMember), display == null ? string.Empty : display.ToString());
                if (RowSelected != null) RowSelected(this, new RowSelectedEventArgs(row));
            }
        }

        private void SetValue(object value, string text)
        {
            bool changed = !Equals(value, mValue);
            mValue = value;
            mText.Text = text;
            if (changed && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }

        private void UpdateFromChecks()
        {
            List<object> values = new List<object>();
            List<string> texts = new List<string>();
            foreach (UltraGridRow r in Rows.GetAllNonGroupByRows())
            {
                object check = r.Cells[CheckedListSettings.CheckStateMember].Value;
                if (check is bool && (bool)check)
                {
                    values.Add(CellValue(r, ValueMember));
                    object d = CellValue(r, DisplayMember);
                    texts.Add(d == null ? string.Empty : d.ToString());
                }
            }
            mValue = values;
            mText.Text = string.Join(CheckedListSettings.ListSeparator ?? ", ", texts.ToArray());
            if (ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }

        private void View_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || IsCheckedList) return;
            UltraGridRow row = View.Rows[e.RowIndex].Tag as UltraGridRow;
            if (row == null || row.IsGroupByRow || row.IsFilterRow) return;
            SelectRow(row);
            if (mDropDown != null) mDropDown.Close();
        }

        private void ToggleDropDown()
        {
            if (IsDroppedDown)
            {
                mDropDown.Close();
                return;
            }
            RefreshView();
            View.Dock = DockStyle.None;
            View.Size = new Size(Math.Max(Width, DropDownWidth), Math.Min(300, Math.Max(60, (View.Rows.Count + 1) * View.RowTemplate.Height + 4)));
            ToolStripControlHost host = new ToolStripControlHost(View) { AutoSize = false, Size = View.Size, Margin = Padding.Empty, Padding = Padding.Empty };
            mDropDown = new ToolStripDropDown { Padding = Padding.Empty };
            mDropDown.Items.Add(host);
            mDropDown.Closed += delegate
            {
                mDropDown.Items.Clear();
                if (AfterCloseUp != null) AfterCloseUp(this, EventArgs.Empty);
            };
            mDropDown.Show(this, new Point(0, Height));
            if (AfterDropDown != null) AfterDropDown(this, EventArgs.Empty);
        }
    }

    public class RowSelectedEventArgs : EventArgs
    {
        public RowSelectedEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; private set; }
    }

    public delegate void RowSelectedEventHandler(object sender, RowSelectedEventArgs e);
}
