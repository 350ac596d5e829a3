using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet
{
    /// <summary>
    /// The custom views DataWindows know, by DataSet.
    /// </summary>
    public static class CustomViewFactory
    {
        internal const string CustomViewKey = "DataWindowCustomView";

        private static readonly List<DSCustomView> mViews = new List<DSCustomView> { new TableMultiResourceAssignments(), new TableSPSSummary() };

        public static IEnumerable<DSCustomView> GetViews(string aDataSetName)
        {
            return mViews.Where(v => v.DataSetName == aDataSetName);
        }

        /// <summary>
        /// True for a row of a custom view table (built on the client, never sent to the server).
        /// </summary>
        public static bool IsCustomView(DataRow aRow)
        {
            return aRow != null && aRow.Table != null && aRow.Table.ExtendedProperties.ContainsKey(CustomViewKey);
        }
    }
}
