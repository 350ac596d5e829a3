using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Date and time display helpers.
    /// </summary>
    public static class DateTimeUtil
    {
        /// <summary>
        /// A time pattern with fixed-width hours ("h:mm tt" becomes "hh:mm tt"), so that times
        /// line up and fit a mask.
        /// </summary>
        public static string TimeMaskFormat(string aShortTimePattern)
        {
            string pattern = Regex.Replace(aShortTimePattern ?? "HH:mm", @"(?<![hH])([hH])(?![hH])", "$1$1");
            return Regex.Replace(pattern, @"(?<!m)m(?!m)", "mm");
        }

        /// <summary>
        /// The date in the short date format of the culture, preceded by the abbreviated day
        /// ("Mon 12/15/2025").
        /// </summary>
        public static string AddDayOfWeekToDateFormat(DateTime aDate)
        {
            return aDate.ToString("ddd", CultureInfo.CurrentCulture) + " " + aDate.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, CultureInfo.CurrentCulture);
        }
    }
}
