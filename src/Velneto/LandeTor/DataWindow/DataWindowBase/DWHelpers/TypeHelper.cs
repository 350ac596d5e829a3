using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers
{
    /// <summary>
    /// Conversions between the values of field controls and the types of DataSet columns.
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// True when any of the strings is null or empty.
        /// </summary>
        public static bool IsNullOrEmpty(params string[] aValues)
        {
            return aValues.Any(v => string.IsNullOrEmpty(v));
        }

        /// <summary>
        /// The row filter for a field: "FIELD = value" (quoted for text and dates) and, when the
        /// table holds PPS_KEY and a PPS key is given, "PPS_KEY = key", joined with AND.
        /// </summary>
        public static string GetFilterString(string aFilterField, string aFilterValue, DataTable aTable, decimal aPPSKey)
        {
            List<string> parts = new List<string>();
            if (!string.IsNullOrEmpty(aFilterField) && aTable.Columns.Contains(aFilterField))
            {
                parts.Add(aFilterField + " = " + Literal(aFilterValue ?? "", aTable.Columns[aFilterField].DataType));
            }
            if (aPPSKey > 0 && aTable.Columns.Contains("PPS_KEY"))
            {
                parts.Add("PPS_KEY = " + aPPSKey.ToString(CultureInfo.InvariantCulture));
            }
            return string.Join(" AND ", parts.ToArray());
        }

        private static string Literal(string aValue, Type aType)
        {
            decimal number;
            if (aType != typeof(string) && aType != typeof(DateTime) && decimal.TryParse(aValue, NumberStyles.Any, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "'" + aValue.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Converts a control value to a column type. Null and empty text give DBNull; a check
        /// state goes to text columns as "Y"/"N" and to number columns as 1/0. False when the value
        /// does not fit the type.
        /// </summary>
        public static bool TryConvert(object aValue, Type aType, out object aResult)
        {
            aResult = DBNull.Value;
            if (aValue == null || aValue == DBNull.Value || (aValue is string && ((string)aValue).Trim() == "" && aType != typeof(string)))
            {
                return true;
            }
            if (aValue is string && (string)aValue == "")
            {
                return true;
            }
            try
            {
                if (aType.IsInstanceOfType(aValue))
                {
                    aResult = aValue;
                }
                else if (aValue is bool)
                {
                    bool b = (bool)aValue;
                    aResult = aType == typeof(string) ? (object)(b ? "Y" : "N") : Convert.ChangeType(b ? 1 : 0, aType);
                }
                else if (aType == typeof(bool))
                {
                    aResult = IsTrue(aValue);
                }
                else if (aType == typeof(DateTime))
                {
                    aResult = aValue is DateTime ? aValue : DateTime.Parse(aValue.ToString(), CultureInfo.CurrentCulture);
                }
                else if (aType == typeof(Guid))
                {
                    aResult = new Guid(aValue.ToString());
                }
                else if (aType == typeof(byte[]))
                {
                    return false;
                }
                else
                {
                    aResult = Convert.ChangeType(aValue is string ? ((string)aValue).Trim() : aValue, aType, CultureInfo.CurrentCulture);
                }
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        /// <summary>
        /// True for true, "Y", "YES", "TRUE", "1" and non-zero numbers.
        /// </summary>
        public static bool IsTrue(object aValue)
        {
            if (aValue == null || aValue == DBNull.Value)
            {
                return false;
            }
            if (aValue is bool)
            {
                return (bool)aValue;
            }
            string s = aValue.ToString().Trim().ToUpperInvariant();
            decimal d;
            if (decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
            {
                return d != 0;
            }
            return s == "Y" || s == "YES" || s == "TRUE" || s == "T";
        }

        /// <summary>
        /// The text a value is shown with: dates without a time part show the date alone.
        /// </summary>
        public static string Format(object aValue)
        {
            if (aValue is DateTime)
            {
                DateTime d = (DateTime)aValue;
                return d.TimeOfDay == TimeSpan.Zero ? d.ToShortDateString() : d.ToString("g");
            }
            if (aValue is decimal)
            {
                return ((decimal)aValue).ToString("0.############", CultureInfo.CurrentCulture);
            }
            return Convert.ToString(aValue, CultureInfo.CurrentCulture);
        }
    }
}
