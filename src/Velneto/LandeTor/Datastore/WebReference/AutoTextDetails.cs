using System;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>An auto text's document and its field map.</summary>
    [Serializable]
    public partial class AutoTextDetails
    {
        public decimal AutoTextKey { get; set; }
        public byte[] Doc { get; set; }
        public string Map { get; set; }
    }
}
