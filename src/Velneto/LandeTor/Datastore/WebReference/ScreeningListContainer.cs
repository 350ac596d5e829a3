/*
 * Carries the screening rows as one DataSet, with the page number, the number of rows per page and
 * the total row count.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>One page of a mammography screening search.</summary>
    [Serializable]
    public partial class ScreeningListContainer
    {
        public DataSet ScreeningList { get; set; }
        public int PageNum { get; set; }
        public int RowsPerPage { get; set; }
        public int TotalCount { get; set; }
    }
}
