/*
 * One attachment of a message: its file name and its content held as a string.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    [Serializable]
    public partial class EAttachment
    {
        public string FileName { get; set; }
        public string Content { get; set; }
    }
}
