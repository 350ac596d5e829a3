using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using WordProxyInf;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Makes the letters of a study: which letter type applies, which document of that type,
    /// and the letter itself, filled with the study's data.
    /// </summary>
    public interface ILetterDistributer
    {
        /// <summary>
        /// The document type to make (the one given, when it applies to the study).
        /// </summary>
        decimal Validate(decimal? aDocumentTypeKey, DataSetContainer aDSC, ref string aMessage, ref ResultType aResult);

        /// <summary>
        /// The documents of the type that fit the study.
        /// </summary>
        List<decimal> Resolve(decimal aDocumentTypeKey, DataSetContainer aDSC, ref string aMessage, ref ResultType aResult);

        byte[] LoadDocument(decimal aDocumentKey, DataSetContainer aDSC, DWContainer aReportItems, IReportingSystem aReportingSystem, bool aReadOnly, ref string aMessage, ref ResultType aResult);

        byte[] LoadDocument(decimal aDocumentKey, DataSetContainer aDSC, DWContainer aReportItems, r2ReportingController.AsposeHelper aAsposeHelper, bool aReadOnly, ref string aMessage, ref ResultType aResult);
    }
}
