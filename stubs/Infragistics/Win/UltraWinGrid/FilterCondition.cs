// Part of the Infragistics stand-in: one row filter test (column, operator, compare value); subclasses override MeetsCriteria.
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

namespace Infragistics.Win.UltraWinGrid
{
    public enum FilterComparisionOperator
    {
        Equals, NotEquals, LessThan, LessThanOrEqualTo, GreaterThan, GreaterThanOrEqualTo, Like, NotLike, Match, DoesNotMatch,
        StartsWith, DoesNotStartWith, EndsWith, DoesNotEndWith, Contains, DoesNotContain, Custom
    }

    public enum FilterLogicalOperator { And, Or }

    [Serializable]
    public class FilterCondition : ISerializable
    {
        private UltraGridColumn mColumn;

        public FilterCondition(UltraGridColumn column, FilterComparisionOperator comparisionOperator, object compareValue)
        {
            mColumn = column;
            ComparisionOperator = comparisionOperator;
            CompareValue = compareValue;
        }

        public FilterCondition(FilterComparisionOperator comparisionOperator, object compareValue) : this(null, comparisionOperator, compareValue)
        {
        }

        /// <summary>Restores a saved condition; its column is set when it is added to a column filter.</summary>
        protected FilterCondition(SerializationInfo info, StreamingContext context)
        {
            foreach (SerializationEntry entry in info)
            {
                switch (entry.Name)
                {
                    case "ComparisionOperator":
                        ComparisionOperator = entry.Value is FilterComparisionOperator ? (FilterComparisionOperator)entry.Value
                            : (FilterComparisionOperator)Enum.Parse(typeof(FilterComparisionOperator), entry.Value.ToString());
                        break;
                    case "CompareValue":
                        CompareValue = entry.Value;
                        break;
                    case "Tag":
                        Tag = entry.Value;
                        break;
                }
            }
        }

        /// <summary>The compare value that stands for an empty cell.</summary>
        public static readonly object BlankCellValue = "(Blanks)";

        public UltraGridColumn Column { get { return mColumn; } internal set { mColumn = value; } }

        /// <summary>A copy with the same column, operator and compare value (same type when it keeps its fields).</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
        public FilterComparisionOperator ComparisionOperator { get; set; }
        public object CompareValue { get; set; }
        public object Tag { get; set; }

        protected void SerializeTag(SerializationInfo info)
        {
            if (Tag != null && Tag.GetType().IsSerializable) info.AddValue("Tag", Tag);
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            SerializeTag(info);
            info.AddValue("ComparisionOperator", ComparisionOperator);
            info.AddValue("CompareValue", CompareValue);
        }

        /// <summary>Tests the row's value in this condition's column against the compare value.</summary>
        public virtual bool MeetsCriteria(UltraGridRow row)
        {
            if (mColumn == null || row == null || row.IsGroupByRow) return true;
            object value = row.GetCellValue(mColumn);
            return MeetsCriteria(value, mColumn.FormatValue(value));
        }

        internal bool MeetsCriteria(object value, string text)
        {
            object compare = CompareValue;
            bool isBlank = value == null || value is DBNull || (value is string && ((string)value).Length == 0);
            string compareText = compare == null || compare is DBNull ? string.Empty : compare.ToString();
            if (compareText == "(Blanks)") return ComparisionOperator == FilterComparisionOperator.NotEquals ? !isBlank : isBlank;
            if (compareText == "(NonBlanks)" || compareText == "(Non Blanks)") return ComparisionOperator == FilterComparisionOperator.NotEquals ? isBlank : !isBlank;
            text = text ?? string.Empty;
            StringComparison ic = StringComparison.CurrentCultureIgnoreCase;
            switch (ComparisionOperator)
            {
                case FilterComparisionOperator.Equals: return Compare(value, text, compare) == 0;
                case FilterComparisionOperator.NotEquals: return Compare(value, text, compare) != 0;
                case FilterComparisionOperator.LessThan: return !isBlank && Compare(value, text, compare) < 0;
                case FilterComparisionOperator.LessThanOrEqualTo: return !isBlank && Compare(value, text, compare) <= 0;
                case FilterComparisionOperator.GreaterThan: return !isBlank && Compare(value, text, compare) > 0;
                case FilterComparisionOperator.GreaterThanOrEqualTo: return !isBlank && Compare(value, text, compare) >= 0;
                case FilterComparisionOperator.StartsWith: return text.StartsWith(compareText, ic);
                case FilterComparisionOperator.DoesNotStartWith: return !text.StartsWith(compareText, ic);
                case FilterComparisionOperator.EndsWith: return text.EndsWith(compareText, ic);
                case FilterComparisionOperator.DoesNotEndWith: return !text.EndsWith(compareText, ic);
                case FilterComparisionOperator.Contains: return text.IndexOf(compareText, ic) >= 0;
                case FilterComparisionOperator.DoesNotContain: return text.IndexOf(compareText, ic) < 0;
                case FilterComparisionOperator.Like: return Like(text, compareText);
                case FilterComparisionOperator.NotLike: return !Like(text, compareText);
                case FilterComparisionOperator.Match: return SafeMatch(text, compareText);
                case FilterComparisionOperator.DoesNotMatch: return !SafeMatch(text, compareText);
                default: return Compare(value, text, compare) == 0;
            }
        }

        /// <summary>Compares as numbers or dates when both sides allow it, else as text (case-insensitive).</summary>
        private static int Compare(object value, string text, object compare)
        {
            if (compare == null || compare is DBNull) return value == null || value is DBNull ? 0 : 1;
            if (value == null || value is DBNull) return -1;
            if (value is DateTime)
            {
                DateTime d;
                if (compare is DateTime) return ((DateTime)value).CompareTo((DateTime)compare);
                if (DateTime.TryParse(compare.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out d)) return ((DateTime)value).CompareTo(d);
            }
            if (IsNumber(value))
            {
                decimal c;
                if (IsNumber(compare)) return Convert.ToDecimal(value).CompareTo(Convert.ToDecimal(compare));
                if (decimal.TryParse(compare.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out c)) return Convert.ToDecimal(value).CompareTo(c);
            }
            if (value is bool && compare is bool) return ((bool)value).CompareTo((bool)compare);
            int byText = string.Compare(text, compare.ToString(), StringComparison.CurrentCultureIgnoreCase);
            if (byText != 0 && value is string == false) return string.Compare(value.ToString(), compare.ToString(), StringComparison.CurrentCultureIgnoreCase);
            return byText;
        }

        private static bool IsNumber(object o)
        {
            return o is decimal || o is int || o is long || o is double || o is float || o is short || o is byte || o is uint || o is ulong || o is ushort || o is sbyte;
        }

        private static bool Like(string text, string pattern)
        {
            string regex = "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".").Replace("\\#", "[0-9]") + "$";
            return Regex.IsMatch(text, regex, RegexOptions.IgnoreCase);
        }

        private static bool SafeMatch(string text, string pattern)
        {
            try { return Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase); }
            catch (ArgumentException) { return false; }
        }

        public override string ToString()
        {
            return ComparisionOperator + " " + CompareValue;
        }
    }
}
