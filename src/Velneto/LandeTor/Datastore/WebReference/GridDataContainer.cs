using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>Rows for a grid, with the row count of the whole result.</summary>
    [Serializable]
    public partial class GridDataContainer
    {
        public DataSet DataSet { get; set; }
        public int EntireRowsCount { get; set; }
    }
}
