// Part of the Infragistics stand-in: how the month view shows weekends and the day-of-week header.
namespace Infragistics.Win.UltraWinSchedule.MonthViewSingle
{
    public enum WeekendDisplayStyleEnum { Full, Compressed }

    public enum DayDisplayStyleEnum { FullName, AbbreviatedName, None }
}
