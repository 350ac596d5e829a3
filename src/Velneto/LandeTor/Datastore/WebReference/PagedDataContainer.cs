using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>One page of a paged grid result.</summary>
    [Serializable]
    public partial class PagedDataContainer : GridDataContainer
    {
        public int PageNumber { get; set; }
        public int RowsPerPage { get; set; }
    }
}
