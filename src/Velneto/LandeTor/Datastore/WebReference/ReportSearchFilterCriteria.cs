/*
 * One condition of a report search: the panel it came from, the data set, table and field it
 * tests, the kind of test, and the values.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    [Serializable]
    public partial class ReportSearchFilterCriteria
    {
        public string GUIPanelName { get; set; }
        public string DataSet { get; set; }
        public string DataTable { get; set; }
        public string DataField { get; set; }
        public ReportSearchFilterTypes FilterType { get; set; }
        public object[] Values { get; set; }
    }
}
