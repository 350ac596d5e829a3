using System;
using System.Collections.Generic;

namespace InstantMessageServices.Models
{
    /// <summary>
    /// A message of a conversation. ChatType is "O" (one to one or about a study) or "G"
    /// (group). ImType is "M" for a user's message, "I" for an information message (someone
    /// joined, left, renamed the chat ...) and "S" for the chat's status record, whose content
    /// is the comma-separated keys of its participants.
    /// </summary>
    public class InstantMessage
    {
        public long InstantMessageKey { get; set; }

        public string ChatInstanceId { get; set; }

        public long SenderPersonKey { get; set; }

        public string SentFromMachineName { get; set; }

        public string Content { get; set; }

        public string ChatType { get; set; }

        public string ImType { get; set; }

        public DateTime? SentDate { get; set; }

        public InstantMessageHeader InstantMessageHeader { get; set; }

        public List<InstantMessageRecipient> InstantMsgRecipients { get; set; }
    }
}
