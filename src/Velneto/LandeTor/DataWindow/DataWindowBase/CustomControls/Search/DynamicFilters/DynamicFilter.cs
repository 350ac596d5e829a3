using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters
{
    /// <summary>
    /// Narrows the rows a drop-down field offers from its lookup table to those whose relation
    /// columns hold one of the values the filter computes for the current context.
    /// </summary>
    public abstract class DynamicFilter
    {
        /// <summary>
        /// The lookup columns the values are matched against.
        /// </summary>
        public abstract List<string> Relations { get; }

        protected abstract IEnumerable<string> GetValues();

        /// <summary>
        /// A row filter for the lookup table: each relation column present in the table must hold
        /// one of the values. With no values nothing is offered.
        /// </summary>
        public string GetFilterExpression(DataTable aLookupTable)
        {
            List<string> values = GetValues().Distinct().ToList();
            List<string> parts = new List<string>();
            foreach (string column in Relations)
            {
                if (!aLookupTable.Columns.Contains(column))
                {
                    continue;
                }
                if (values.Count == 0)
                {
                    return "1 = 0";
                }
                parts.Add("Convert(" + column + ", 'System.String') IN (" + string.Join(", ", values.Select(v => "'" + v.Replace("'", "''") + "'").ToArray()) + ")");
            }
            return string.Join(" AND ", parts.ToArray());
        }
    }
}
