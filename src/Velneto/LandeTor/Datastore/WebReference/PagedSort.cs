using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A sort column of a paged grid request.</summary>
    [Serializable]
    public partial class PagedSort
    {
        public string ColumnName { get; set; }
        /// <summary>"ASC" or "DESC".</summary>
        public string OrderType { get; set; }
        public string DataType { get; set; }
    }
}
