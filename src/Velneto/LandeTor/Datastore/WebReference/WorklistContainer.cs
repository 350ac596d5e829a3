using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>One page of a worklist, with the paging and refresh state that travels with it.</summary>
    [Serializable]
    public partial class WorklistContainer
    {
        public WorklistContainer()
        {
            PageNum = 1;
            RowsPerPage = 100;
        }

        public DataSet Worklist { get; set; }
        public WorklistFilter Filter { get; set; }
        public int PageNum { get; set; }
        public int RowsPerPage { get; set; }
        public int TotalCount { get; set; }
        public int EntireWorklistRowsCount { get; set; }
        public DateTime WorklistDataLastUpdated { get; set; }
        public double LastExecutionTime { get; set; }
    }
}
