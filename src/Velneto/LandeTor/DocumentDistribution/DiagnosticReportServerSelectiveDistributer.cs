using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Server distribution to the carbon copy recipients the user chose as well.
    /// </summary>
    public class DiagnosticReportServerSelectiveDistributer : DiagnosticReportServerDistributer
    {
        public DiagnosticReportServerSelectiveDistributer(DocumentDistributionDetails aDetails, DataSetContainerList aDSCList, KeyValuePair<decimal, decimal>[] aSelectedCarbonCopies)
            : base(aDetails, aDSCList, 1, aSelectedCarbonCopies)
        {
        }
    }
}
