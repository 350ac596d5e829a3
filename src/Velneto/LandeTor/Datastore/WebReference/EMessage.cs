/*
 * Holds one message, identified by the decimal MessageID, with sender, recipient, subject, plain
 * text body, creation and send times, and its attachments as an array.
 */
using System;
using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>A secure mail message of the HISP mailbox.</summary>
    [Serializable]
    public partial class EMessage
    {
        public decimal MessageID { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string TextBody { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime SentOn { get; set; }
        public EAttachment[] Attachments { get; set; }
    }
}
