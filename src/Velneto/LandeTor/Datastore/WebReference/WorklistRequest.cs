/*
 * Names a worklist and its section. It carries an optional column filter and value, the page, a
 * filter set, the row count and update time the client already holds, the last execution time, and
 * the columns to return.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>One worklist asked for in a getSiteWorklists call.</summary>
    [Serializable]
    public partial class WorklistRequest
    {
        public string WorkListName { get; set; }
        public decimal section { get; set; }
        public string FilterColumnName { get; set; }
        public object FilterColumnValue { get; set; }
        public int page { get; set; }
        public WorklistFilter dsFilter { get; set; }
        public int CurrentEntireWorklistRowsCount { get; set; }
        public DateTime CurrentWorklistDataLastUpdated { get; set; }
        public double LastExecutionTime { get; set; }
        public RequestedColumn[] ColumnsToRetrieve { get; set; }
    }
}
