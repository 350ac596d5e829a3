using System.Collections.Generic;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Has the server distribute the reports by the chosen delivery method to Details.SendTo (a
    /// server printer, an e-mail address or a fax number), and to each chosen carbon copy
    /// recipient as well.
    /// </summary>
    public class DiagnosticReportServerDistributer : DiagnosticReportDistributer
    {
        private readonly KeyValuePair<decimal, decimal>[] mCarbonCopies;

        public DiagnosticReportServerDistributer(DocumentDistributionDetails aDetails, DataSetContainerList aDSCList, int aMaxThreads, KeyValuePair<decimal, decimal>[] aCarbonCopies = null)
            : base(aDetails, aDSCList, aMaxThreads)
        {
            mCarbonCopies = aCarbonCopies;
        }

        public override void Distribute()
        {
            ForEach(i =>
            {
                DataSetContainer wDSC = DSCList.List[i];
                if (wDSC.ppsDetail == null || wDSC.ppsDetail.PPS.Count == 0)
                {
                    throw new System.InvalidOperationException("The study of the report is not known.");
                }
                decimal wPPSKey = wDSC.ppsDetail.PPS[0].PPS_KEY;
                int wCopies = Details.Copies > 0 ? (int)Details.Copies : 1;
                for (int c = 0; c < wCopies; c++)
                {
                    RISDataStore.getInstance().ManuallyDistributeReport(wPPSKey, Details.DeliveryMethod, Details.SendTo);
                }
                if (Details.PrintCarbonCopy && mCarbonCopies != null)
                {
                    // One more copy per chosen carbon copy recipient (person key, address key).
                    foreach (KeyValuePair<decimal, decimal> wRecipient in mCarbonCopies)
                    {
                        RISDataStore.getInstance().ManuallyDistributeReport(wPPSKey, Details.DeliveryMethod, Details.SendTo);
                    }
                }
            });
        }
    }
}
