/*
 * Hands out a list of study contexts in consecutive chunks and turns each context into a data set
 * container through the subclass's Load. One lock guards the list and the cursor mNext, so Init,
 * GetNextChunk and the three counters can be called from different threads. Only the slicing runs
 * under the lock; the slow loading runs outside it. Until Init is called the list is empty, so
 * every chunk is empty.
 */
using System;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// A loader that goes through its studies in order, loading each with Load.
    /// </summary>
    public abstract class StudyLoader : ILoader
    {
        private readonly object mLock = new object();
        private List<RISContext> mContexts = new List<RISContext>();
        private int mNext;

        public void Init(List<RISContext> aContexts)
        {
            lock (mLock)
            {
                // The list is copied, so later changes to the caller's list cannot shift the items
                // under the cursor. A null list gives no studies.
                mContexts = new List<RISContext>(aContexts ?? new List<RISContext>());
                mNext = 0;
            }
        }

        public DataSetContainerList GetNextChunk(int aChunkSize)
        {
            List<RISContext> wChunk;
            lock (mLock)
            {
                // Example with 10 contexts and mNext at 8: a chunk size of 5 gives min(5, 2) = 2.
                // A chunk size of 0 or less counts as 1. At the end the count is 0 and an empty
                // container list comes back.
                int wCount = Math.Max(0, Math.Min(Math.Max(aChunkSize, 1), mContexts.Count - mNext));
                wChunk = mContexts.GetRange(mNext, wCount);
                // The cursor moves before loading, so concurrent callers get disjoint slices. A
                // study counts as extracted even when its load fails.
                mNext += wCount;
            }
            List<DataSetContainer> wLoaded = new List<DataSetContainer>();
            foreach (RISContext wContext in wChunk)
            {
                try
                {
                    wLoaded.Add(Load(wContext));
                }
                catch (Exception ex)
                {
                    Logger.Log(125263m, "Loading the study for distribution failed: " + ex.Message);
                    // A null entry keeps the result the same length and order as the slice.
                    wLoaded.Add(null);
                }
            }
            return new DataSetContainerList { List = wLoaded.ToArray() };
        }

        public int GetNumberOfRemainingRecords()
        {
            lock (mLock)
            {
                return mContexts.Count - mNext;
            }
        }

        public int GetNumberOfExtractedRecords()
        {
            lock (mLock)
            {
                return mNext;
            }
        }

        public int GetTotalDataSourceRecordsNumber()
        {
            lock (mLock)
            {
                return mContexts.Count;
            }
        }

        protected abstract DataSetContainer Load(RISContext aContext);
    }
}
