// Stand-in for the instant messaging server: a call the server refuses (unknown chat, not a participant ...); the
// caller gets its message as the call's error.
using System;

namespace IMServer
{
    public class HubException : Exception
    {
        public HubException(string message)
            : base(message)
        {
        }
    }
}
