using CacheImplementation.Implementations.UtilLogic;

namespace CentralManagement.Common.CacheDataModels
{
    /// <summary>
    /// The lookup DataSets the session put into the local cache.
    /// </summary>
    public static class RecentDataSetLookupCache
    {
        /// <summary>
        /// Waits until every cache entry queued during the session is on disk, so the next start
        /// finds them; called when the program exits.
        /// </summary>
        public static void WriteChanges()
        {
            EncryptedDataStore.WaitUntilAllCacheWritingIsFinished();
        }
    }
}
