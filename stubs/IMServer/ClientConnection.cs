// Stand-in for the instant messaging server: one SignalR connection of a client (one session of a user), with the
// hub messages waiting for its next poll.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace IMServer
{
    public class ClientConnection
    {
        private readonly List<KeyValuePair<long, JToken>> mQueue = new List<KeyValuePair<long, JToken>>();
        private TaskCompletionSource<bool> mArrived = new TaskCompletionSource<bool>();
        private long mLastId;

        public ClientConnection(string connectionToken, long personKey)
        {
            ConnectionToken = connectionToken;
            ConnectionId = Guid.NewGuid().ToString();
            PersonKey = personKey;
            LastSeen = DateTime.Now;
        }

        public string ConnectionToken { get; private set; }

        public string ConnectionId { get; private set; }

        public long PersonKey { get; private set; }

        public DateTime LastSeen { get; set; }

        public int PollsRunning { get; set; }

        /// <summary>The id of the last message queued (the cursor "C").</summary>
        public long LastId
        {
            get { lock (mQueue) { return mLastId; } }
        }

        public void Enqueue(JToken message)
        {
            TaskCompletionSource<bool> arrived;
            lock (mQueue)
            {
                mQueue.Add(new KeyValuePair<long, JToken>(++mLastId, message));
                arrived = mArrived;
                mArrived = new TaskCompletionSource<bool>();
            }
            arrived.TrySetResult(true);
        }

        /// <summary>
        /// The messages after the cursor, and the cursor after them; waits up to the timeout for
        /// one when there are none. Messages up to the cursor were received, so they are dropped.
        /// </summary>
        public async Task<KeyValuePair<long, List<JToken>>> TakeAfter(long cursor, TimeSpan timeout)
        {
            Task arrived;
            lock (mQueue)
            {
                mQueue.RemoveAll(m => m.Key <= cursor);
                if (mQueue.Count > 0)
                {
                    return new KeyValuePair<long, List<JToken>>(mQueue.Last().Key, mQueue.Select(m => m.Value).ToList());
                }
                arrived = mArrived.Task;
            }
            await Task.WhenAny(arrived, Task.Delay(timeout)).ConfigureAwait(false);
            lock (mQueue)
            {
                List<KeyValuePair<long, JToken>> after = mQueue.Where(m => m.Key > cursor).ToList();
                return new KeyValuePair<long, List<JToken>>(after.Count > 0 ? after.Last().Key : Math.Max(cursor, 0), after.Select(m => m.Value).ToList());
            }
        }
    }
}
