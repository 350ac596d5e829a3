/*
 * Queues entries from any thread and hands them to the data logger as one batch on Flush.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using RisDataLog.Interfaces;

namespace Velneto.LandeTor.Lib.Metrics
{
    /// <summary>
    /// Collects entries in memory and hands them to its data logger on Flush.
    /// </summary>
    public class RisDataLog<T> : IRisDataLog<T>
    {
        private readonly IDataLogger<T> mLogger;
        private readonly ConcurrentQueue<T> mEntries = new ConcurrentQueue<T>();

        public RisDataLog(IDataLogger<T> aLogger)
        {
            mLogger = aLogger;
        }

        public void Log(T aEntry)
        {
            mEntries.Enqueue(aEntry);
        }

        public async Task<bool> Flush()
        {
            List<T> wBatch = new List<T>();
            T wEntry;
            // The queue is drained into a batch before writing. Entries logged during the write
            // wait for the next Flush. If Write returns false or throws, the drained entries are
            // not queued again.
            while (mEntries.TryDequeue(out wEntry))
            {
                wBatch.Add(wEntry);
            }
            if (wBatch.Count == 0)
            {
                // An empty queue counts as success without calling the data logger.
                return true;
            }
            return await mLogger.Write(wBatch).ConfigureAwait(false);
        }
    }
}
