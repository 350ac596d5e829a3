using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.UI.Main_Components.TextSearch.Filters
{
    /// <summary>
    /// Reads the values of one criteria panel of the report text search from its controls, and puts
    /// saved values back into them. The filter type chosen in the panel decides the class:
    /// FreeText (and None) a single control, Equals several controls of which any may be filled (Or),
    /// Range exactly two controls (Between), List the rows of a grid.
    /// </summary>
    abstract class BaseTextSearchFilter
    {
        /// <summary>True when the user filled the panel in, so that it becomes a criteria.</summary>
        protected abstract bool IsFilterUsed(List<Control> controls);

        /// <summary>Throws DataWindowConfigurationException when the panel's controls do not fit the filter.</summary>
        protected abstract void CheckValidity(List<Control> controls);

        protected abstract List<object> GetMyFilter(List<Control> controls);

        /// <summary>Puts the values into the controls; returns an error text, or null when all were set.</summary>
        protected abstract string SetMyFilter(List<Control> controls, List<object> values);

        public static BaseTextSearchFilter GetTextSearchFilter(ReportSearchFilterTypes filterType)
        {
            switch (filterType)
            {
                case ReportSearchFilterTypes.Equals:
                    return new OrTextSearchFilter();
                case ReportSearchFilterTypes.Range:
                    return new BetweenTextSearchFilter();
                case ReportSearchFilterTypes.List:
                    return new GridTextSearchFilter();
                default:
                    return new RegularTextSearchFilter();
            }
        }

        /// <summary>
        /// The values of the panel, or null when the panel is not filled in.
        /// Throws DataWindowConfigurationException when the panel is configured wrongly.
        /// </summary>
        public List<object> GetFilterCriteria(List<Control> controls)
        {
            CheckValidity(controls);
            if (!IsFilterUsed(controls))
            {
                return null;
            }
            return GetMyFilter(controls);
        }

        /// <summary>
        /// Puts saved values back into the panel's controls. Returns null on success, otherwise a text
        /// that says what could not be restored.
        /// </summary>
        public string SetFilterCriteria(List<Control> controls, List<object> values)
        {
            try
            {
                CheckValidity(controls);
            }
            catch (DataWindowConfigurationException ex)
            {
                return ex.Message;
            }
            return SetMyFilter(controls, values ?? new List<object>());
        }
    }
}
