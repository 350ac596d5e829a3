using System;
using System.Collections.Generic;
using System.IO;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.ReportingController;
using Velneto.RIS;
using r2Common.Fields;
using WordProxyInf;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Finalizing a report: its document is turned into the final, field-free document that is
    /// distributed, and the report row records it (FINALIZATION_STATE, DOCUMENT, DOCUMENT_TEXT).
    /// Also the rules of final signing and approval around it, and the events that let other
    /// parts act before and after finalizing.
    /// </summary>
    public static class FinalizationHelper
    {
        public delegate List<FieldMapping> PreFinalizeActionHandler(object sender, DataSetContainer aDSC);

        public delegate void PostFinalizeActionHandler(object sender, DataSetContainer aDSC);

        /// <summary>
        /// Raised before a report is finalized; handlers return the data fields they need to be
        /// filled in the document first.
        /// </summary>
        public static event PreFinalizeActionHandler PreFinalizeAction;

        public static event PostFinalizeActionHandler PostFinalizeAction;

        /// <summary>
        /// Raised before reports are finalized in bulk.
        /// </summary>
        public static event EventHandler PreBulkAction;

        #region state of a report

        public static bool IsSpeechFormatingRemoved(ReportDetail aReportDetail)
        {
            return State(aReportDetail) >= ReportFinalizationState.SpeechFormattingRemoved;
        }

        public static bool IsDocumentTextFinalized(ReportDetail aReportDetail)
        {
            return State(aReportDetail) >= ReportFinalizationState.DocumentTextFinalized;
        }

        public static bool IsDocumentFinalized(ReportDetail aReportDetail)
        {
            return State(aReportDetail) == ReportFinalizationState.Finalized;
        }

        public static bool IsReportFinalized(ReportDetail aReportDetail)
        {
            return IsDocumentFinalized(aReportDetail);
        }

        /// <summary>
        /// Whether the report got its final signature (the approving one).
        /// </summary>
        public static bool IsStudyFinalSigned(ReportDetail aReportDetail)
        {
            ReportDetail.REPORTRow wRow = Report(aReportDetail);
            return wRow != null && !wRow.IsAPPROVED_BY_RESOURCE_ID_KEYNull();
        }

        public static bool IsStudyFinalSignedByCurrentUser(ReportDetail aReportDetail, decimal aUserResourceKey)
        {
            ReportDetail.REPORTRow wRow = Report(aReportDetail);
            return wRow != null && !wRow.IsAPPROVED_BY_RESOURCE_ID_KEYNull() && wRow.APPROVED_BY_RESOURCE_ID_KEY == aUserResourceKey;
        }

        /// <summary>
        /// OK (save) is open until the report is finalized; once final signed, only to the user
        /// who signed it.
        /// </summary>
        public static bool IsOKButtonEnabled(ReportDetail aReportDetail, decimal aUserResourceKey)
        {
            if (Report(aReportDetail) == null)
            {
                return true;
            }
            if (IsDocumentFinalized(aReportDetail))
            {
                return false;
            }
            return !IsStudyFinalSigned(aReportDetail) || IsStudyFinalSignedByCurrentUser(aReportDetail, aUserResourceKey);
        }

        /// <summary>
        /// A study may be set to approved unless its report was final signed and is not
        /// finalized yet.
        /// </summary>
        public static bool IsFinalSignedStudyCanBeApproved(decimal aPPSKey, decimal aStatusKey, decimal aTargetStatusKey)
        {
            if (aTargetStatusKey != GUIConfiguration.getInstance().ApprovedStatusKey)
            {
                return true;
            }
            DataSetContainer wDSC = RISDataStore.getInstance().getDictationAndReport(aPPSKey);
            ReportDetail wReport = wDSC == null ? null : wDSC.reportDetail;
            return !IsStudyFinalSigned(wReport) || IsDocumentFinalized(wReport);
        }

        public static bool FinalizeReportOnLastSignButton()
        {
            return string.Equals(GUIConfiguration.getInstance().FinalizeReportOnLastSignButton, "Y", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Whether the speech engine should learn from the report at this step; only when the
        /// report was made with speech recognition.
        /// </summary>
        public static bool ShouldRegisterForAdaptation(string aAction)
        {
            ReportingDirector.ReportingMode wMode = ReportingDirector.getInstance().reportingMode;
            return wMode == ReportingDirector.ReportingMode.SpeechMagic || wMode == ReportingDirector.ReportingMode.NuanceVR;
        }

        #endregion

        #region approval

        public static void SetReportApprovedData(ReportDetail aReportDetail, decimal aUserResourceKey)
        {
            ReportDetail.REPORTRow wRow = Report(aReportDetail);
            if (wRow == null)
            {
                return;
            }
            wRow.APPROVED_BY_RESOURCE_ID_KEY = aUserResourceKey;
            wRow.APPROVED_DATE = DateTime.Now;
        }

        /// <summary>
        /// Adds the approval fields to the fields a data window reloads.
        /// </summary>
        public static void AddReportApprovedDataMappings(List<FieldMapping> aMappings)
        {
            aMappings.Add(new FieldMapping("ReportDetail", "REPORT", "APPROVED_BY_RESOURCE_ID_KEY"));
            aMappings.Add(new FieldMapping("ReportDetail", "REPORT", "APPROVED_DATE"));
        }

        #endregion

        #region finalizing

        /// <summary>
        /// Finalizes the open report document and keeps the result in the report row.
        /// </summary>
        public static void FinalizeReport(DataSetContainer aDSC, IReportingSystem aReportingSystem)
        {
            ReportDetail.REPORTRow wRow = Report(aDSC == null ? null : aDSC.reportDetail);
            if (wRow == null || aReportingSystem == null)
            {
                throw new InvalidOperationException("There is no report to finalize.");
            }
            aReportingSystem.FinalizeReport();
            wRow.DOCUMENT_TEXT = Convert.ToString(aReportingSystem.Document);
            if (!string.IsNullOrEmpty(aReportingSystem.FileName))
            {
                aReportingSystem.Save();
                wRow.DOCUMENT = File.ReadAllBytes(aReportingSystem.FileName);
            }
            wRow.FINALIZATION_STATE = (int)ReportFinalizationState.Finalized;
        }

        /// <summary>
        /// Finalizes the report stored in the row, without a form showing it.
        /// </summary>
        public static void FinalizeReport(DataSetContainer aDSC)
        {
            FinalizeReport(aDSC, null, null);
        }

        /// <summary>
        /// Finalizes the stored report after filling its data fields from the data window
        /// (loaded with the study's data) when fields are asked for.
        /// </summary>
        public static void FinalizeReport(DataSetContainer aDSC, DWContainer aDWContainer, List<FieldMapping> aFields)
        {
            ReportDetail.REPORTRow wRow = Report(aDSC == null ? null : aDSC.reportDetail);
            if (wRow == null || wRow.IsDOCUMENTNull())
            {
                throw new InvalidOperationException("There is no report document to finalize.");
            }
            IReportingSystem wReportingSystem = WordProxyFactory.CreateInstance();
            if (wReportingSystem == null)
            {
                throw new CancelAllFinalizeException("No reporting system is available to finalize reports.");
            }
            string wFile = Path.Combine(ReportingSettings.ReportingPath, string.Format("F{0}_{1}.doc", wRow.REPORT_KEY, DateTime.Now.ToFileTimeUtc()));
            try
            {
                File.WriteAllBytes(wFile, wRow.DOCUMENT);
                wReportingSystem.Open(wFile);
                if (!wRow.IsMAPNull())
                {
                    wReportingSystem.DocumentMap = DocumentMap.Deserialize(wRow.MAP);
                }
                if (aDWContainer != null && aFields != null && aFields.Count > 0)
                {
                    aDWContainer.LoadData(aDSC.toDataSetArrayList(), wReportingSystem.GetFieldNamesInDocument());
                    ReportHelper.Refresh(wReportingSystem, aDWContainer, aDSC);
                }
                FinalizeReport(aDSC, wReportingSystem);
                wReportingSystem.Close(false);
            }
            finally
            {
                wReportingSystem.Dispose();
                if (File.Exists(wFile))
                {
                    File.Delete(wFile);
                }
            }
        }

        public static List<FieldMapping> FirePreFinalizeActionEvent(object aSender, DataSetContainer aDSC)
        {
            List<FieldMapping> wFields = new List<FieldMapping>();
            PreFinalizeActionHandler wHandlers = PreFinalizeAction;
            if (wHandlers != null)
            {
                foreach (PreFinalizeActionHandler wHandler in wHandlers.GetInvocationList())
                {
                    List<FieldMapping> wAsked = wHandler(aSender, aDSC);
                    if (wAsked != null)
                    {
                        wFields.AddRange(wAsked);
                    }
                }
            }
            return wFields;
        }

        public static void FirePostFinalizeActionEvent(object aSender, DataSetContainer aDSC)
        {
            if (PostFinalizeAction != null)
            {
                PostFinalizeAction(aSender, aDSC);
            }
        }

        public static void FirePreBulkActionEvent(object aSender, EventArgs e)
        {
            if (PreBulkAction != null)
            {
                PreBulkAction(aSender, e ?? EventArgs.Empty);
            }
        }

        #endregion

        private static ReportDetail.REPORTRow Report(ReportDetail aReportDetail)
        {
            return aReportDetail == null || aReportDetail.REPORT.Count == 0 ? null : aReportDetail.REPORT[0];
        }

        private static ReportFinalizationState State(ReportDetail aReportDetail)
        {
            ReportDetail.REPORTRow wRow = Report(aReportDetail);
            return wRow == null || wRow.IsFINALIZATION_STATENull() ? ReportFinalizationState.None : (ReportFinalizationState)(int)wRow.FINALIZATION_STATE;
        }
    }
}
