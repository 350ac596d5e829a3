using System;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>Several DataSetContainers sent or received in one call.</summary>
    [Serializable]
    public partial class DataSetContainerList
    {
        public DataSetContainer[] List { get; set; }
    }
}
