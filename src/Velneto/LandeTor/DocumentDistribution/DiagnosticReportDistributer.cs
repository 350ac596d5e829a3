using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Distributes the diagnostic reports of a chunk of studies, in steps: Init checks each study
    /// has a report, Populate writes each report's document to a file, PreDistributionAction
    /// finalizes and approves when asked, Distribute sends the documents, and Audit records the
    /// distribution. A failed study keeps its message in Errors (by position in the chunk) and is
    /// skipped by the later steps.
    /// </summary>
    public abstract class DiagnosticReportDistributer
    {
        private readonly int mMaxThreads;

        protected DiagnosticReportDistributer(DocumentDistributionDetails aDetails, DataSetContainerList aDSCList, int aMaxThreads)
        {
            Details = aDetails;
            DSCList = aDSCList;
            mMaxThreads = Math.Max(1, aMaxThreads);
            int wCount = aDSCList == null || aDSCList.List == null ? 0 : aDSCList.List.Length;
            Errors = new string[wCount];
            DocumentFiles = new string[wCount];
        }

        public DocumentDistributionDetails Details { get; private set; }

        public DataSetContainerList DSCList { get; private set; }

        /// <summary>
        /// The error of each study of the chunk, null where all went well.
        /// </summary>
        public string[] Errors { get; private set; }

        /// <summary>
        /// The document file written for each study by Populate.
        /// </summary>
        protected string[] DocumentFiles { get; private set; }

        public bool HasErrors
        {
            get { return Errors.Any(e => !string.IsNullOrEmpty(e)); }
        }

        public string GetErrorSummary()
        {
            StringBuilder wSummary = new StringBuilder();
            for (int i = 0; i < Errors.Length; i++)
            {
                if (!string.IsNullOrEmpty(Errors[i]))
                {
                    wSummary.AppendLine(string.Format("{0}: {1}", ReportKey(i), Errors[i]));
                }
            }
            return wSummary.ToString();
        }

        public virtual void Init()
        {
            ForEach(i =>
            {
                DataSetContainer wDSC = DSCList.List[i];
                if (wDSC == null || wDSC.reportDetail == null || wDSC.reportDetail.REPORT.Count == 0)
                {
                    throw new InvalidOperationException("The study has no report.");
                }
                if (wDSC.reportDetail.REPORT[0].IsDOCUMENTNull() && wDSC.reportDetail.REPORT[0].IsDOCUMENT_TEXTNull())
                {
                    throw new InvalidOperationException("The report has no document.");
                }
            });
        }

        public virtual void Populate()
        {
            ForEach(i =>
            {
                ReportDetail.REPORTRow wReport = DSCList.List[i].reportDetail.REPORT[0];
                string wFile = Path.Combine(ReportingSettings.ReportingPath, string.Format("D{0}_{1}_{2}.doc", wReport.REPORT_KEY, wReport.VERSION, Guid.NewGuid().ToString("N").Substring(0, 6)));
                if (!wReport.IsDOCUMENTNull())
                {
                    File.WriteAllBytes(wFile, wReport.DOCUMENT);
                }
                else
                {
                    File.WriteAllText(wFile, wReport.DOCUMENT_TEXT);
                }
                DocumentFiles[i] = wFile;
            });
        }

        /// <summary>
        /// When the studies are to be approved, finalizes each report that is not yet and saves
        /// it as approved.
        /// </summary>
        public virtual void PreDistributionAction()
        {
            if (!Details.ChangeStatusToApproved)
            {
                return;
            }
            ForEach(i =>
            {
                DataSetContainer wDSC = DSCList.List[i];
                if (!FinalizationHelper.IsDocumentFinalized(wDSC.reportDetail))
                {
                    FinalizationHelper.FinalizeReport(wDSC);
                    File.WriteAllBytes(DocumentFiles[i], wDSC.reportDetail.REPORT[0].DOCUMENT);
                }
                if (!FinalizationHelper.IsStudyFinalSigned(wDSC.reportDetail))
                {
                    FinalizationHelper.SetReportApprovedData(wDSC.reportDetail, UserContext.getInstance().resourceID_key);
                }
                RISDataStore.getInstance().reportApproved(wDSC);
            });
        }

        public abstract void Distribute();

        /// <summary>
        /// Marks each distributed report as distributed and removes the written files.
        /// </summary>
        public virtual void Audit()
        {
            ForEach(i =>
            {
                RISDataStore.getInstance().setReportDistributed(DSCList.List[i].reportDetail.REPORT[0].REPORT_KEY);
                if (DocumentFiles[i] != null && File.Exists(DocumentFiles[i]))
                {
                    File.Delete(DocumentFiles[i]);
                }
            });
        }

        /// <summary>
        /// Runs the step for every study that has not failed, on up to the allowed number of
        /// threads; an exception fails that study only.
        /// </summary>
        protected void ForEach(Action<int> aStep)
        {
            Parallel.For(0, Errors.Length, new ParallelOptions { MaxDegreeOfParallelism = mMaxThreads }, i =>
            {
                if (!string.IsNullOrEmpty(Errors[i]))
                {
                    return;
                }
                try
                {
                    aStep(i);
                }
                catch (Exception ex)
                {
                    Errors[i] = ex.Message;
                }
            });
        }

        /// <summary>
        /// The carbon copy recipients chosen, when copies go to them.
        /// </summary>
        protected int CopiesFor(KeyValuePair<decimal, decimal>[] aCarbonCopies)
        {
            int wCopies = Math.Max(1, (int)Details.Copies);
            if (Details.PrintCarbonCopy && aCarbonCopies != null)
            {
                wCopies += aCarbonCopies.Length;
            }
            return wCopies;
        }

        private string ReportKey(int aIndex)
        {
            DataSetContainer wDSC = DSCList.List[aIndex];
            return wDSC != null && wDSC.reportDetail != null && wDSC.reportDetail.REPORT.Count > 0 ? wDSC.reportDetail.REPORT[0].REPORT_KEY.ToString() : "#" + aIndex;
        }
    }
}
