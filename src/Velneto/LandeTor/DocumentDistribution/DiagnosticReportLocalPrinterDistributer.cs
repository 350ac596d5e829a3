using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using WordProxyInf;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Prints the reports on a printer of this workstation (Details.SendTo), the number of copies
    /// asked for, plus one for each chosen carbon copy recipient.
    /// </summary>
    public class DiagnosticReportLocalPrinterDistributer : DiagnosticReportDistributer
    {
        private readonly KeyValuePair<decimal, decimal>[] mCarbonCopies;

        public DiagnosticReportLocalPrinterDistributer(DocumentDistributionDetails aDetails, DataSetContainerList aDSCList, int aMaxThreads)
            : this(aDetails, aDSCList, aMaxThreads, null)
        {
        }

        protected DiagnosticReportLocalPrinterDistributer(DocumentDistributionDetails aDetails, DataSetContainerList aDSCList, int aMaxThreads, KeyValuePair<decimal, decimal>[] aCarbonCopies)
            : base(aDetails, aDSCList, aMaxThreads)
        {
            mCarbonCopies = aCarbonCopies;
        }

        public override void Distribute()
        {
            ForEach(i =>
            {
                using (IReportingSystem wReport = WordProxyFactory.CreateInstance())
                {
                    if (wReport == null)
                    {
                        PrintEngine.Print(new PrintableFile(DocumentFiles[i]), Details.SendTo, CopiesFor(mCarbonCopies));
                        return;
                    }
                    wReport.Open(DocumentFiles[i]);
                    PrintEngine.Print(wReport, Details.SendTo, CopiesFor(mCarbonCopies));
                    wReport.Close(false);
                }
            });
        }

        /// <summary>
        /// A document file handed to the print engine as it is.
        /// </summary>
        private class PrintableFile
        {
            public PrintableFile(string aFileName)
            {
                FileName = aFileName;
            }

            public string FileName { get; private set; }
        }
    }
}
