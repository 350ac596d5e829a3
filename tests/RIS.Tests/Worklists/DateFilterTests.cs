using System;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;

namespace RIS.Tests.Worklists
{
    /// <summary>The worklist's date filters: relative dates such as {Today-1d} against the rows' start times.</summary>
    public class DateFilterTests
    {
        [Fact]
        public void A_relative_date_filter_matches_the_rows_of_that_day()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal yesterday = WorklistTab.NewStudy(205, "XR Hip 3007", DateTime.Today.AddDays(-1).AddHours(10));
            decimal today = WorklistTab.NewStudy(205, "XR Hip 3008", DateTime.Today.AddHours(10));
            WorklistTab.Select(form, yesterday);
            UltraGridColumn start = form.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns["START_DATETIME"];

            DateTimeCalendarFilterCondition onYesterday = new DateTimeCalendarFilterCondition(start, FilterComparisionOperator.Equals, "{Today-1d}");
            Assert.True(onYesterday.MeetsCriteria(Row(form, yesterday)));
            Assert.False(onYesterday.MeetsCriteria(Row(form, today)));
            DateTimeCalendarFilterCondition fromToday = new DateTimeCalendarFilterCondition(start, FilterComparisionOperator.GreaterThanOrEqualTo, "{Today}");
            Assert.True(fromToday.MeetsCriteria(Row(form, today)));
            Assert.False(fromToday.MeetsCriteria(Row(form, yesterday)));
            Assert.Throws<FormatException>(() => DateTimeCalendarFilterCondition.GetDateTimeFromCustomFormula("{Today+1x}"));
        }

        private static UltraGridRow Row(BaseWorkListForm aForm, decimal aSPSID)
        {
            return aForm.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().First(r => Convert.ToDecimal(r.Cells["SPS_ID"].Value) == aSPSID);
        }
    }
}
