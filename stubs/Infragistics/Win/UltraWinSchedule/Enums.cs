// Part of the Infragistics stand-in: schedule control settings.
namespace Infragistics.Win.UltraWinSchedule
{
    public enum SelectType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag }

    /// <summary>Time slot length; the value is the number of minutes.</summary>
    public enum TimeSlotInterval { OneMinute = 1, TwoMinutes = 2, FiveMinutes = 5, SixMinutes = 6, TenMinutes = 10, FifteenMinutes = 15, TwentyMinutes = 20, ThirtyMinutes = 30, SixtyMinutes = 60 }

    public enum DayViewGroupingStyle { DateWithinOwner, OwnerWithinDate }

    public enum ActivityDisplayStyleEnum { None = 0, Appointments = 1, Holidays = 2, Notes = 4, All = 7 }

    public enum TimeSlotDescriptorLabelStyle { Default, Normal, FirstSlotOnly, None }

    public enum ViewStyle { Standard, Office2003, Office2007, Office2010 }

    public enum WeekHeaderDisplayStyle { Default, None, WeekNumber, DateRange }
}
