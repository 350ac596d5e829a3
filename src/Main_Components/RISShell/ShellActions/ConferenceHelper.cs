using System;
using System.Collections.Generic;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Date rules of scheduled conferences. A conference meets on the weekdays of its schedule,
    /// keyed by RIS day number (1 = Sunday ... 7 = Saturday) with the start time as value; what
    /// happens on a holiday depends on its HolidayAction.
    /// </summary>
    public static class ConferenceHelper
    {
        /// <summary>What a conference does on a holiday (the CONFERENCE.HOLIDAY_ACTION value).</summary>
        public enum HolidayAction
        {
            /// <summary>The conference also takes place on holidays.</summary>
            allow = 0,
            /// <summary>Holidays may be used after the user confirms.</summary>
            warn = 1,
            /// <summary>The conference never takes place on a holiday.</summary>
            disallow = 2
        }

        /// <summary>How far the date search goes before it gives up.</summary>
        private const int MaxDaysSearched = 366 * 5;

        /// <summary>The RIS day number of a weekday: 1 = Sunday ... 7 = Saturday.</summary>
        public static int getRISDayNum(DayOfWeek dayOfWeek)
        {
            return (int)dayOfWeek + 1;
        }

        /// <summary>
        /// The first conference day on or after aFrom (after it when aIncludeFromDay is false),
        /// skipping holidays when the conference disallows them. DateTime.MinValue when the
        /// conference has no days.
        /// </summary>
        public static DateTime GetNextConferenceDate(DateTime aFrom, Dictionary<decimal, DateTime> aConferenceDays,
            List<DateTime> aHolidays, HolidayAction aHolidayAction, bool aIncludeFromDay)
        {
            DateTime day = aIncludeFromDay ? aFrom.Date : aFrom.Date.AddDays(1);
            return FindConferenceDay(day, 1, aConferenceDays, aHolidays, aHolidayAction);
        }

        /// <summary>
        /// The last conference day on or before aFrom, skipping holidays when the conference
        /// disallows them. DateTime.MinValue when the conference has no days.
        /// </summary>
        public static DateTime GetPrevConferenceDate(DateTime aFrom, Dictionary<decimal, DateTime> aConferenceDays,
            List<DateTime> aHolidays, HolidayAction aHolidayAction)
        {
            return FindConferenceDay(aFrom.Date, -1, aConferenceDays, aHolidays, aHolidayAction);
        }

        /// <summary>True when the day is a holiday that the conference may not use.</summary>
        public static bool IsBlockedHoliday(DateTime aDay, List<DateTime> aHolidays, HolidayAction aHolidayAction)
        {
            if (aHolidayAction != HolidayAction.disallow || aHolidays == null)
            {
                return false;
            }
            foreach (DateTime holiday in aHolidays)
            {
                if (holiday.Date == aDay.Date)
                {
                    return true;
                }
            }
            return false;
        }

        private static DateTime FindConferenceDay(DateTime aStart, int aStep, Dictionary<decimal, DateTime> aConferenceDays,
            List<DateTime> aHolidays, HolidayAction aHolidayAction)
        {
            if (aConferenceDays == null || aConferenceDays.Count == 0)
            {
                return DateTime.MinValue;
            }
            DateTime day = aStart;
            for (int i = 0; i < MaxDaysSearched; i++)
            {
                if (aConferenceDays.ContainsKey(getRISDayNum(day.DayOfWeek)) && !IsBlockedHoliday(day, aHolidays, aHolidayAction))
                {
                    return day;
                }
                if ((aStep < 0 && day == DateTime.MinValue.Date) || (aStep > 0 && day == DateTime.MaxValue.Date))
                {
                    break;
                }
                day = day.AddDays(aStep);
            }
            return DateTime.MinValue;
        }
    }
}
