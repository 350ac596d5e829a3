using System.Threading.Tasks;

namespace RisDataLog.Interfaces
{
    /// <summary>
    /// A log of data entries that are collected and written in batches.
    /// </summary>
    public interface IRisDataLog<T>
    {
        void Log(T aEntry);

        /// <summary>
        /// Writes what has been collected; true when all was written.
        /// </summary>
        Task<bool> Flush();
    }
}
