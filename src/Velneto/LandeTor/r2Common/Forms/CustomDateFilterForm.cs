using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI;

namespace Velneto.LandeTor.r2Common.Forms
{
    /// <summary>
    /// Asks for a date range filter on a worklist date column: a "from" and a "to" date, each
    /// switched on by its check box, picked on a calendar. FilterConditions holds the conditions
    /// made on OK (from: greater than or equal, to: less than or equal, both whole days); none
    /// when both boxes are off. The column's current conditions fill the dialog.
    /// </summary>
    public class CustomDateFilterForm : Form
    {
        private readonly UltraGridColumn mColumn;
        private readonly bool mCalendarValues;
        private readonly CheckBox mUseFrom = new CheckBox { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly CheckBox mUseTo = new CheckBox { AutoSize = true, Anchor = AnchorStyles.Left };
        private readonly DateTimePicker mFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 140 };
        private readonly DateTimePicker mTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 140 };

        /// <summary>
        /// aCalendarValues true keeps the picked dates as DateTime compare values, as chosen on the
        /// calendar; false stores them as date text of the current culture.
        /// </summary>
        public CustomDateFilterForm(UltraGridColumn aColumn, List<FilterCondition> aConditions, bool aCalendarValues)
        {
            mColumn = aColumn;
            mCalendarValues = aCalendarValues;
            FilterConditions = new List<FilterCondition>();

            Text = GUIIntercept.ApplyTranslation("Custom Filter") + " - " + (aColumn == null ? string.Empty : aColumn.Header.Caption);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(8);

            mUseFrom.Text = GUIIntercept.ApplyTranslation("From");
            mUseTo.Text = GUIIntercept.ApplyTranslation("To");
            mUseFrom.CheckedChanged += (s, e) => mFrom.Enabled = mUseFrom.Checked;
            mUseTo.CheckedChanged += (s, e) => mTo.Enabled = mUseTo.Checked;
            mFrom.Enabled = mTo.Enabled = false;
            // Mono draws the drop-down calendar's days only where a line of its font fits a day's cell, as 8 pt does.
            mFrom.CalendarFont = mTo.CalendarFont = new System.Drawing.Font(Font.FontFamily, 8f);
            Fill(aConditions);

            Button ok = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK, AutoSize = true };
            Button cancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, AutoSize = true };
            ok.Click += (s, e) => BuildConditions();

            TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Dock = DockStyle.Fill };
            layout.Controls.Add(mUseFrom, 0, 0);
            layout.Controls.Add(mFrom, 1, 0);
            layout.Controls.Add(mUseTo, 0, 1);
            layout.Controls.Add(mTo, 1, 1);
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            layout.Controls.Add(buttons, 0, 2);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// The conditions made when OK was pressed.
        /// </summary>
        public List<FilterCondition> FilterConditions { get; private set; }

        /// <summary>
        /// A lower bound (greater than, or equal) fills "from", an upper bound fills "to", and an
        /// Equals condition fills both with its date. Values that are no date are skipped.
        /// </summary>
        private void Fill(List<FilterCondition> aConditions)
        {
            if (aConditions == null)
            {
                return;
            }
            foreach (FilterCondition condition in aConditions)
            {
                DateTime date;
                try
                {
                    date = condition.CompareValue is DateTime ? (DateTime)condition.CompareValue
                        : DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula(Convert.ToString(condition.CompareValue));
                }
                catch (FormatException)
                {
                    continue;
                }
                switch (condition.ComparisionOperator)
                {
                    case FilterComparisionOperator.GreaterThan:
                    case FilterComparisionOperator.GreaterThanOrEqualTo:
                        SetDate(mUseFrom, mFrom, date);
                        break;
                    case FilterComparisionOperator.LessThan:
                    case FilterComparisionOperator.LessThanOrEqualTo:
                        SetDate(mUseTo, mTo, date);
                        break;
                    case FilterComparisionOperator.Equals:
                        SetDate(mUseFrom, mFrom, date);
                        SetDate(mUseTo, mTo, date);
                        break;
                }
            }
        }

        private static void SetDate(CheckBox aUse, DateTimePicker aPicker, DateTime aDate)
        {
            if (aDate >= aPicker.MinDate && aDate <= aPicker.MaxDate)
            {
                aPicker.Value = aDate.Date;
                aUse.Checked = true;
            }
        }

        private void BuildConditions()
        {
            FilterConditions = new List<FilterCondition>();
            if (mUseFrom.Checked)
            {
                FilterConditions.Add(new DateTimeCalendarFilterCondition(mColumn, FilterComparisionOperator.GreaterThanOrEqualTo, Value(mFrom.Value.Date)));
            }
            if (mUseTo.Checked)
            {
                FilterConditions.Add(new DateTimeCalendarFilterCondition(mColumn, FilterComparisionOperator.LessThanOrEqualTo, Value(mTo.Value.Date)));
            }
        }

        private object Value(DateTime aDate)
        {
            return mCalendarValues ? (object)aDate : aDate.ToShortDateString();
        }
    }
}
