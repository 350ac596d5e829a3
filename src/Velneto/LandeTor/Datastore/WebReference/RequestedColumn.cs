using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A worklist column the client shows, sent with a worklist request.</summary>
    [Serializable]
    public partial class RequestedColumn
    {
        public string ColumnName { get; set; }
        /// <summary>Asked for whether or not the column is shown.</summary>
        public bool IsAlwaysRetrieveColumn { get; set; }
    }
}
