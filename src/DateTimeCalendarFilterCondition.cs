using System;
using System.Globalization;
using System.Runtime.Serialization;
using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI
{
    /// <summary>
    /// A row filter condition on a date column whose compare value may be a date, a date text, or a
    /// formula relative to today in braces: a base date (Today, MonthStart, YearStart,
    /// WeekStartMonday, WeekStartSunday) followed by offsets such as "+5w" or "-2m" (d = days,
    /// w = weeks, m = months, y = years), e.g. "{Today-3d}" or "{MonthStart}". A formula is
    /// worked out again each time it is evaluated, so a saved view keeps meaning "three days ago".
    /// Version 0 marks conditions built by the date filter dialog; other versions come from the grid.
    /// </summary>
    [Serializable]
    public class DateTimeCalendarFilterCondition : FilterCondition
    {
        private int mVersion = 1;

        public DateTimeCalendarFilterCondition(UltraGridColumn column, FilterComparisionOperator comparisionOperator, object compareValue)
            : base(column, comparisionOperator, compareValue)
        {
        }

        protected DateTimeCalendarFilterCondition(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            foreach (SerializationEntry entry in info)
            {
                if (entry.Name == "Version")
                {
                    mVersion = Convert.ToInt32(entry.Value, CultureInfo.InvariantCulture);
                }
            }
        }

        public int Version
        {
            get { return mVersion; }
            set { mVersion = value; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Version", mVersion);
        }

        /// <summary>True when the text is a formula in braces.</summary>
        public static bool IsCustomFormula(string value)
        {
            return value != null && value.Trim().StartsWith("{") && value.Trim().EndsWith("}");
        }

        /// <summary>
        /// The date a compare value stands for: a formula in braces is worked out from today, any
        /// other text is read as a date of the current culture. Throws FormatException when neither works.
        /// </summary>
        public static DateTime GetDateTimeFromCustomFormula(string formula)
        {
            if (formula == null)
            {
                throw new FormatException("No date given.");
            }
            string text = formula.Trim();
            if (!IsCustomFormula(text))
            {
                return DateTime.Parse(text, CultureInfo.CurrentCulture);
            }
            text = text.Substring(1, text.Length - 2).Replace(" ", string.Empty);

            int offsetStart = text.IndexOfAny(new char[] { '+', '-' });
            string baseName = offsetStart < 0 ? text : text.Substring(0, offsetStart);
            DateTime result = GetBaseDate(baseName);

            int pos = offsetStart;
            while (pos >= 0 && pos < text.Length)
            {
                int sign = text[pos] == '-' ? -1 : 1;
                int next = text.IndexOfAny(new char[] { '+', '-' }, pos + 1);
                string part = next < 0 ? text.Substring(pos + 1) : text.Substring(pos + 1, next - pos - 1);
                if (part.Length < 2)
                {
                    throw new FormatException("Invalid date offset in " + formula);
                }
                int amount;
                if (!int.TryParse(part.Substring(0, part.Length - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out amount))
                {
                    throw new FormatException("Invalid date offset in " + formula);
                }
                amount *= sign;
                switch (char.ToLowerInvariant(part[part.Length - 1]))
                {
                    case 'd':
                        result = result.AddDays(amount);
                        break;
                    case 'w':
                        result = result.AddDays(7 * amount);
                        break;
                    case 'm':
                        result = result.AddMonths(amount);
                        break;
                    case 'y':
                        result = result.AddYears(amount);
                        break;
                    default:
                        throw new FormatException("Invalid date unit in " + formula);
                }
                pos = next;
            }
            return result;
        }

        private static DateTime GetBaseDate(string baseName)
        {
            DateTime today = DateTime.Today;
            switch (baseName.ToLowerInvariant())
            {
                case "today":
                    return today;
                case "monthstart":
                    return new DateTime(today.Year, today.Month, 1);
                case "yearstart":
                    return new DateTime(today.Year, 1, 1);
                case "weekstartmonday":
                    return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
                case "weekstartsunday":
                    return today.AddDays(-(int)today.DayOfWeek);
                default:
                    throw new FormatException("Unknown date: " + baseName);
            }
        }

        /// <summary>
        /// Compares the row's date with the date of the compare value. A compare date without a
        /// time of day compares whole days, so "= 01/03/2026" matches every time on that day.
        /// The text operators (Contains, StartsWith ...) test the cell's text.
        /// </summary>
        public override bool MeetsCriteria(UltraGridRow row)
        {
            if (Column == null || row == null || row.IsGroupByRow)
            {
                return true;
            }
            object cellValue = row.GetCellValue(Column);
            string compareText = CompareValue == null || CompareValue is DBNull ? string.Empty : CompareValue.ToString();
            bool isBlank = cellValue == null || cellValue is DBNull;

            switch (ComparisionOperator)
            {
                case FilterComparisionOperator.Contains:
                case FilterComparisionOperator.DoesNotContain:
                case FilterComparisionOperator.StartsWith:
                case FilterComparisionOperator.DoesNotStartWith:
                case FilterComparisionOperator.EndsWith:
                case FilterComparisionOperator.DoesNotEndWith:
                case FilterComparisionOperator.Like:
                case FilterComparisionOperator.NotLike:
                case FilterComparisionOperator.Match:
                case FilterComparisionOperator.DoesNotMatch:
                    return base.MeetsCriteria(row);
            }

            if (compareText == (string)BlankCellValue || compareText.Length == 0)
            {
                return ComparisionOperator == FilterComparisionOperator.NotEquals ? !isBlank : isBlank;
            }

            DateTime compareDate;
            if (CompareValue is DateTime)
            {
                compareDate = (DateTime)CompareValue;
            }
            else
            {
                try
                {
                    compareDate = GetDateTimeFromCustomFormula(compareText);
                }
                catch (FormatException)
                {
                    return base.MeetsCriteria(row);
                }
            }

            if (isBlank)
            {
                return ComparisionOperator == FilterComparisionOperator.NotEquals;
            }
            DateTime cellDate;
            if (cellValue is DateTime)
            {
                cellDate = (DateTime)cellValue;
            }
            else if (!DateTime.TryParse(cellValue.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out cellDate))
            {
                return false;
            }

            int comparison = compareDate.TimeOfDay == TimeSpan.Zero ? cellDate.Date.CompareTo(compareDate) : cellDate.CompareTo(compareDate);
            switch (ComparisionOperator)
            {
                case FilterComparisionOperator.Equals:
                    return comparison == 0;
                case FilterComparisionOperator.NotEquals:
                    return comparison != 0;
                case FilterComparisionOperator.LessThan:
                    return comparison < 0;
                case FilterComparisionOperator.LessThanOrEqualTo:
                    return comparison <= 0;
                case FilterComparisionOperator.GreaterThan:
                    return comparison > 0;
                case FilterComparisionOperator.GreaterThanOrEqualTo:
                    return comparison >= 0;
                default:
                    return base.MeetsCriteria(row);
            }
        }
    }
}
