using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A column filter of a paged grid request.</summary>
    [Serializable]
    public partial class PagedFilter
    {
        public string ColumnName { get; set; }
        public string Comparison { get; set; }
        public string Value { get; set; }
        public string DataType { get; set; }
    }
}
