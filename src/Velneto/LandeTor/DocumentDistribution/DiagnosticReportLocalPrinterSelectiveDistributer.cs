using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Prints on a local printer, with copies for the carbon copy recipients the user chose.
    /// </summary>
    public class DiagnosticReportLocalPrinterSelectiveDistributer : DiagnosticReportLocalPrinterDistributer
    {
        public DiagnosticReportLocalPrinterSelectiveDistributer(DocumentDistributionDetails aDetails, DataSetContainerList aDSCList, KeyValuePair<decimal, decimal>[] aSelectedCarbonCopies)
            : base(aDetails, aDSCList, 1, aSelectedCarbonCopies)
        {
        }
    }
}
