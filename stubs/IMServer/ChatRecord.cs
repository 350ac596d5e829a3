// Stand-in for the instant messaging server: one conversation as the server keeps it.
using System.Collections.Generic;
using InstantMessageServices.Models;

namespace IMServer
{
    public class ChatRecord
    {
        public string ChatInstanceId { get; set; }

        /// <summary>"O" (one to one, or about a study) or "G" (group).</summary>
        public string ChatType { get; set; }

        /// <summary>Title, study and admin (CreatedByPersonKey).</summary>
        public InstantMessageHeader Header { get; set; }

        /// <summary>The people in the conversation now.</summary>
        public List<long> Participants { get; } = new List<long>();

        /// <summary>Everyone who ever was in it (they may still read its history).</summary>
        public HashSet<long> EverParticipants { get; } = new HashSet<long>();

        /// <summary>The people who removed it from their list of chats.</summary>
        public HashSet<long> HiddenFor { get; } = new HashSet<long>();

        /// <summary>The last message each person read.</summary>
        public Dictionary<long, long> LastRead { get; } = new Dictionary<long, long>();

        /// <summary>The chat's status record (ImType "S"): its content is the participants' keys.</summary>
        public InstantMessage StatusMessage { get; set; }

        /// <summary>A private chat: one to one and not about a study.</summary>
        public bool IsPrivate
        {
            get { return ChatType == "O" && (Header == null || !Header.SiteWorklistKey.HasValue); }
        }
    }
}
