using System;
using System.Globalization;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DefaultValues
{
    /// <summary>
    /// Works out the default value a layout gives a field: "@NOW" is the current date and time,
    /// "@TODAY" today's date, "@TODAY+n" / "@TODAY-n" n days from today; any other text is the
    /// value itself.
    /// </summary>
    public static class Evaluator
    {
        /// <summary>
        /// Set at start: expressions are evaluated in the program's own AppDomain.
        /// </summary>
        public static bool NoAppDomains = false;

        public static object Evaluate(string aExpression)
        {
            if (string.IsNullOrEmpty(aExpression))
            {
                return null;
            }
            string e = aExpression.Trim().ToUpperInvariant();
            if (e == "@NOW")
            {
                return DateTime.Now;
            }
            if (e.StartsWith("@TODAY"))
            {
                int days = 0;
                string offset = e.Substring("@TODAY".Length).Replace(" ", "");
                if (offset.Length > 0 && !int.TryParse(offset, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out days))
                {
                    return aExpression;
                }
                return DateTime.Today.AddDays(days);
            }
            return aExpression;
        }
    }
}
