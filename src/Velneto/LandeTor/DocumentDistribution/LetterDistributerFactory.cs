using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.DocumentDistribution
{
    public static class LetterDistributerFactory
    {
        /// <summary>
        /// The letter maker for the type: critical result notification letters have their own.
        /// </summary>
        public static ILetterDistributer getDistributer(decimal? aDocumentTypeKey, DataSetContainer aDSC)
        {
            GUIConfiguration wConfig = GUIConfiguration.getInstance();
            if (aDocumentTypeKey.HasValue && (aDocumentTypeKey.Value == wConfig.DocumentTypeCRNLetter || aDocumentTypeKey.Value == wConfig.DocumentTypeCRNSmsLetter))
            {
                return new CRNLetterDistributer();
            }
            return new LetterDistributer();
        }
    }
}
