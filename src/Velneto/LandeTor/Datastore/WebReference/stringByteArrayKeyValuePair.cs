/*
 * A string key paired with a byte array value.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    [Serializable]
    public partial class stringByteArrayKeyValuePair
    {
        public string key { get; set; }
        public byte[] value { get; set; }
    }
}
