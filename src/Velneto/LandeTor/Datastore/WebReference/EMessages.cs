/*
 * A set of messages together with the total message count and the total page count.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    [Serializable]
    public partial class EMessages
    {
        public EMessage[] Messages { get; set; }
        public int TotalMessages { get; set; }
        public int TotalPages { get; set; }
    }
}
