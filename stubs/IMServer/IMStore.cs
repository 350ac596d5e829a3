// Stand-in for the instant messaging server: its data, kept in memory for the life of the process: the chats and
// their messages, the users' presence and the broadcast messages. Every change is made under Lock.
using System.Collections.Generic;
using InstantMessageServices.Models;

namespace IMServer
{
    public class IMStore
    {
        private long mNextMessageKey = 1;
        private long mNextBroadcastKey = 1;
        private long mNextBroadcastStatusKey = 1;

        public IMStore(WorklistData data)
        {
            Data = data;
        }

        public readonly object Lock = new object();

        public WorklistData Data { get; private set; }

        public Dictionary<string, ChatRecord> Chats { get; } = new Dictionary<string, ChatRecord>();

        /// <summary>Every message of every chat, in key order.</summary>
        public List<InstantMessage> Messages { get; } = new List<InstantMessage>();

        public Dictionary<long, RisUserState> States { get; } = new Dictionary<long, RisUserState>();

        public List<BroadcastMessage> Broadcasts { get; } = new List<BroadcastMessage>();

        public long NextMessageKey()
        {
            return mNextMessageKey++;
        }

        public long NextBroadcastKey()
        {
            return mNextBroadcastKey++;
        }

        public long NextBroadcastStatusKey()
        {
            return mNextBroadcastStatusKey++;
        }
    }
}
