using System.Collections.Generic;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Documentation together (several studies documented in one go): the data each open form
    /// loaded, kept under the form's id, and the document-together group of procedure codes.
    /// </summary>
    public static class DocumentTogetherHelper
    {
        private static readonly Dictionary<string, DataSetContainer> mDSCs = new Dictionary<string, DataSetContainer>();

        public static void AddDSC(string aFormId, DataSetContainer aDSC)
        {
            lock (mDSCs)
            {
                mDSCs[aFormId] = aDSC;
            }
        }

        public static DataSetContainer GetDSC(string aFormId)
        {
            lock (mDSCs)
            {
                DataSetContainer dsc;
                return mDSCs.TryGetValue(aFormId, out dsc) ? dsc : null;
            }
        }

        public static void RemoveDSC(string aFormId)
        {
            lock (mDSCs)
            {
                mDSCs.Remove(aFormId);
            }
        }

        /// <summary>
        /// The DOCUMENT_TOGETHER_GROUP_KEY the procedure codes share; -1 when they do not share
        /// one group (or some have none while others have one); null when none has a group.
        /// </summary>
        public static decimal? HaveTheSameDocumentTogetherGroup(List<decimal> aSpsCodeKeys)
        {
            if (aSpsCodeKeys == null || aSpsCodeKeys.Count == 0)
            {
                return null;
            }
            SPSCodes codes = (SPSCodes)RISDataStore.getInstance().getLookupTable("SPSCodes");
            List<decimal?> groups = new List<decimal?>();
            foreach (decimal key in aSpsCodeKeys)
            {
                SPSCodes.SPS_CODERow row = codes.SPS_CODE.FindBySPS_CODE_KEY(key);
                groups.Add(row == null || row.IsDOCUMENT_TOGETHER_GROUP_KEYNull() ? (decimal?)null : row.DOCUMENT_TOGETHER_GROUP_KEY);
            }
            List<decimal?> distinct = groups.Distinct().ToList();
            if (distinct.Count == 1)
            {
                return distinct[0];
            }
            return -1;
        }
    }
}
