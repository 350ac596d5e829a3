using System.Collections.Generic;

namespace Velneto.LandeTor.Lib.Dashboard
{
    /// <summary>
    /// One filter of a dashboard widget: its identifier, the selected values (keys as strings, or
    /// for a date filter the range), whether it restricts at all (IncludeFilter) and the names of
    /// the selected keys. Extended filters also name the custom column they test.
    /// </summary>
    public class WidgetFilterData
    {
        public WidgetFilterData()
        {
            Values = new List<object>();
            ValuesAndNames = new Dictionary<object, string>();
        }

        public WidgetFilterData(string aIdentifier, WidgetFilterType aFilterType, List<object> aValues, bool aIncludeFilter, Dictionary<object, string> aValuesAndNames)
        {
            Identifier = aIdentifier;
            FilterType = aFilterType;
            Values = aValues ?? new List<object>();
            IncludeFilter = aIncludeFilter;
            ValuesAndNames = aValuesAndNames ?? new Dictionary<object, string>();
        }

        public string Identifier { get; set; }

        public WidgetFilterType FilterType { get; set; }

        public List<object> Values { get; set; }

        /// <summary>
        /// False when every value is selected, so the filter does not restrict the data.
        /// </summary>
        public bool IncludeFilter { get; set; }

        public Dictionary<object, string> ValuesAndNames { get; set; }

        public string CustomColumnParentTable { get; set; }

        public string PrimaryKeyColumnName { get; set; }

        public string CustomColumnName { get; set; }
    }
}
