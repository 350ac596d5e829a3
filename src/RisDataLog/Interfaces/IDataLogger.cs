using System.Collections.Generic;
using System.Threading.Tasks;

namespace RisDataLog.Interfaces
{
    /// <summary>
    /// Where a data log's entries end up.
    /// </summary>
    public interface IDataLogger<T>
    {
        /// <summary>
        /// Writes the entries; true when all were written.
        /// </summary>
        Task<bool> Write(IList<T> aEntries);
    }
}
