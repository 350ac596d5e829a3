using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Loads the data of the studies to distribute from the server, a chunk at a time.
    /// </summary>
    public interface ILoader
    {
        void Init(List<RISContext> aContexts);

        /// <summary>
        /// The data of up to aChunkSize further studies, one container each (null where a
        /// study's data could not be loaded).
        /// </summary>
        DataSetContainerList GetNextChunk(int aChunkSize);

        int GetNumberOfRemainingRecords();

        int GetNumberOfExtractedRecords();

        int GetTotalDataSourceRecordsNumber();
    }
}
