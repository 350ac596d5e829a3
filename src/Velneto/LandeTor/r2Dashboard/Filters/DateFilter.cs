using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Lib.Dashboard;

namespace Velneto.LandeTor.r2Dashboard.Filters
{
    /// <summary>
    /// Picks the date range of a dashboard filter. The range is either fixed (the filter values are
    /// the two dates) or relative to today (one value: the two conditions "on or after today+N
    /// days" and "on or before today+M days"), so a saved dashboard keeps showing e.g. the last
    /// week.
    /// </summary>
    public class DateFilter : UserControl
    {
        private readonly DateTimePicker mFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly DateTimePicker mTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly CheckBox mRelative = new CheckBox { Text = "Relative to today", AutoSize = true };
        private bool mSetting;

        /// <summary>
        /// Raised when the user changes the range (not by SetFilterData).
        /// </summary>
        public event EventHandler OnDataChanged;

        public DateFilter()
        {
            TableLayoutPanel wLayout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 2 };
            wLayout.Controls.Add(new Label { Text = "From", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            wLayout.Controls.Add(mFrom, 1, 0);
            wLayout.Controls.Add(new Label { Text = "To", AutoSize = true, Anchor = AnchorStyles.Left }, 2, 0);
            wLayout.Controls.Add(mTo, 3, 0);
            wLayout.Controls.Add(mRelative, 1, 1);
            wLayout.SetColumnSpan(mRelative, 3);
            Controls.Add(wLayout);
            Size = new Size(357, 54);
            mFrom.Value = DateTime.Today;
            mTo.Value = DateTime.Today;
            mFrom.ValueChanged += Changed;
            mTo.ValueChanged += Changed;
            mRelative.CheckedChanged += Changed;
        }

        /// <summary>
        /// True when the start is not after the end.
        /// </summary>
        public bool IsValid
        {
            get { return mFrom.Value.Date <= mTo.Value.Date; }
        }

        public WidgetFilterData GetFilterData()
        {
            List<object> wValues = new List<object>();
            if (mRelative.Checked)
            {
                wValues.Add(new List<FilterCondition>
                {
                    new FilterCondition(FilterComparisionOperator.GreaterThanOrEqualTo, (int)(mFrom.Value.Date - DateTime.Today).TotalDays),
                    new FilterCondition(FilterComparisionOperator.LessThanOrEqualTo, (int)(mTo.Value.Date - DateTime.Today).TotalDays)
                });
            }
            else
            {
                wValues.Add(mFrom.Value.Date);
                wValues.Add(mTo.Value.Date);
            }
            return new WidgetFilterData(DashboardFilterSource.DateFilterIdentifier, WidgetFilterType.Date, wValues, true, new Dictionary<object, string>());
        }

        /// <summary>
        /// Shows the range of the filter values (either form); other values leave the control as
        /// it is.
        /// </summary>
        public void SetFilterData(WidgetFilterData aFilterData)
        {
            if (aFilterData == null || aFilterData.Values == null)
            {
                return;
            }
            DateTime wFrom, wTo;
            if (!DashboardHelper.TryGetDateRange(aFilterData.Values, out wFrom, out wTo))
            {
                return;
            }
            mSetting = true;
            try
            {
                mRelative.Checked = aFilterData.Values.Count == 1;
                mFrom.Value = wFrom;
                mTo.Value = wTo;
            }
            finally
            {
                mSetting = false;
            }
        }

        private void Changed(object sender, EventArgs e)
        {
            if (!mSetting && OnDataChanged != null)
            {
                OnDataChanged(this, EventArgs.Empty);
            }
        }
    }
}
