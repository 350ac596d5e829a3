using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogWriter;
using LogManager = Velneto.LandeTor.Lib.LogWriter.LogManager;
using Velneto.LandeTor.Lib.QA.Assignment;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.QA;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using log4net;
using SerializationTools;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    //-DisableCodeAnalysis Messages
    /// <summary>
    /// Action for the Assign Audit / Assign Auditors form. Allows the specification of Auditor 1, 2 and 3 for a collection of selected ROW_TYPE = "QAA" ZRIS_WK_PPS rows.
    /// </summary>
    internal partial class AssignAuditorsAction : IShellAction
    {
        #region Private exception class

        /// <summary>
        /// Carries a message meant for the user. DoAction both logs it and shows it in a message
        /// box, then stops without opening the form.
        /// </summary>
        private class AuditorAssignmentActionException : Exception
        {
            public AuditorAssignmentActionException(string sMessage) : base(sMessage)
            { }
        }

        #endregion

        #region Fields

        public static ILog mLoggerAssignAuditors = LogManager.GetCachedLogger("QualityAssurance.AssignAuditsAction");
        private static readonly bool mbIsDebugEnabled = mLoggerAssignAuditors.IsDebugEnabled;

        private decimal[] selectedPPSKeys = null;
        /// <summary>
        /// The lookup table is loaded when the action is constructed. The status-code helpers below
        /// depend on it to map status keys to codes.
        /// </summary>
        private QAAuditConfig mdsQAConfig = (QAAuditConfig)RISDataStore.getInstance().getLookupTable("QAAuditConfig");

        private decimal? mAuditor1PersonKey = null, mAuditor2PersonKey = null, mAuditor3PersonKey = null;
        private bool mAllowThirdAuditor = false;
        private string mAuditor1StatusCode = "", mAuditor2StatusCode = "", mAuditor3StatusCode = "";

        #endregion

        /// <summary>
        /// Creates an instance of the class without preset values.
        /// </summary>
        public AssignAuditorsAction()
        {
        }

        public void Initialize(Dictionary<string, string> aArgs)
        {

        }

        public void DoAction(List<RISContext> contexts)
        {
            DoAction();
        }

        public void DoAction(RISContext context)
        {
            DoAction();
        }

        public void DoAction(bool bDoGetData)
        {
            DoAction();
        }

        /// <summary>
        /// Lets the user pick auditors and assigns them to each selected worklist row.
        /// </summary>
        public void DoAction()
        {
            if (RISShellView.getInstance().CurrentContext == null || RISShellView.getInstance().CurrentContexts.Count == 0)
            {
                MessageBoxCS.Show("Please select at least one valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                // Extract data from context
                ExtractData();
            }
            catch (AuditorAssignmentActionException e)
            {
                if (mLoggerAssignAuditors.IsErrorEnabled)
                    mLoggerAssignAuditors.Error(string.Format("Exception thrown when attempting to gather information for audit assignment: {0}.", e.Message));
                MessageBoxCS.Show(e.Message, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // The flags passed to the form decide which auditor slots are locked. A slot is locked
            // once its audit is RV or AC. Slots 1 and 2 are also locked when a third auditor is
            // allowed. Slot 3 is locked unless a third auditor is allowed.
            var curAuditorAssignment = new AuditorAssignment(mAuditor1PersonKey, mAuditor2PersonKey, mAuditor3PersonKey);

            // Start the auditor/grade setter form handling
            var dlg = new AssignAuditorsForm(
                curAuditorAssignment,
                mAuditor1StatusCode, mAuditor2StatusCode, mAuditor3StatusCode,
                new List<string> { "DC" },
                new List<string> { "RP", "RV", "AC" },
                mAuditor1StatusCode == "RV" || mAuditor1StatusCode == "AC" || mAllowThirdAuditor,
                mAuditor2StatusCode == "RV" || mAuditor2StatusCode == "AC" || mAllowThirdAuditor,
                mAuditor3StatusCode == "RV" || mAuditor3StatusCode == "AC" || !mAllowThirdAuditor);

            dlg.ShowDialog();

            if (dlg.DialogResult == DialogResult.OK)
            {
                ValidateAssignment(dlg.AuditorAssignment);

                LockResult lockResult = null;
                bool atLeastOneAssignmentCompleted = false;
                var warnings = new QABulkAssignmentWarnings();

                // foreach worklist row in the selection, call assignAuditors
                // This is required as not all WL rows might be for the same PPS, and assignAuditors only takes one PPS key.
                foreach (var curContext in RISShellView.getInstance().CurrentContexts)
                {
                    try
                    {
                        lockResult = null;
                        // Lock the worklist row so it can be processed.
                        if (mbIsDebugEnabled)
                            mLoggerAssignAuditors.Debug(string.Format("Locking site worklist key {0}.", curContext.SiteWorklistKey));
                        // Each row is locked by its site worklist key before the web call. If the
                        // lock fails, the row is skipped and only the LockingIssue flag is raised;
                        // the other rows are still processed.
                        lockResult = RISDataStore.getInstance().LockWLData(curContext.SiteWorklistKey, -1);
                        if (!lockResult.WasLockObtained)
                        {
                            if (mLoggerAssignAuditors.IsErrorEnabled)
                                mLoggerAssignAuditors.Error(string.Format("Failed to obtain lock. Skipping worklist row."));
                            warnings.LockingIssue = true;
                            continue;
                        }

                        if (mbIsDebugEnabled)
                            mLoggerAssignAuditors.Debug(string.Format("Calling {0} web method with keys: PPS='{1}', auditor 1='{2}', auditor 2='{3}', auditor 3='{4}'.",
                                "assignAuditors", curContext.PPSKEY, dlg.AuditorAssignment.Auditor1PersonKey.ToString(), dlg.AuditorAssignment.Auditor2PersonKey.ToString(), dlg.AuditorAssignment.Auditor3PersonKey.ToString()));
                        // The call is made once per row with a one-element key array, so a failure
                        // on one row does not stop the rows after it.
                        var curWarnings = RISDataStore.getInstance().assignAuditors(new[] { curContext.PPSKEY }, dlg.AuditorAssignment.Auditor1PersonKey, dlg.AuditorAssignment.Auditor2PersonKey, dlg.AuditorAssignment.Auditor3PersonKey);
                        if (mbIsDebugEnabled)
                            mLoggerAssignAuditors.Debug(string.Format("Returned from web method call. Warnings raised during last assignment attempt: {0}", curWarnings.GetWarningsAsString()));

                        // Record all warnings
                        warnings.AggregateWarnings(curWarnings);

                        // A row counts as completed only when its own warnings are all false. The
                        // batch warnings are ORed together, so one failing row raises a flag for
                        // the whole batch.
                        if (curWarnings.FoundIssueTypeCount() == 0)
                        {
                            atLeastOneAssignmentCompleted = true;
                        }
                    }
                    catch (System.Web.Services.Protocols.SoapException ex)
                    {
                        string exceptionDetails = "";
                        // If reading the SOAP detail fails, that failure is ignored, so the row is
                        // still logged and skipped.
                        try { exceptionDetails = " Exception: " + StringHelpers.getSoapExceptionFirstDetailMessage(ex); } catch { }

                        if (mLoggerAssignAuditors.IsErrorEnabled)
                            mLoggerAssignAuditors.Error("Error occurred. Skipping worklist row." + exceptionDetails);

                        // SOAP failures are reported as UnknownIssue. Other exception types escape
                        // the loop. In both cases the finally block still releases any lock that
                        // was obtained.
                        warnings.UnknownIssue = true;
                        continue;
                    }
                    finally
                    {
                        // Unlock the worklist row.
                        if (lockResult != null && lockResult.WasLockObtained)
                        {
                            RISDataStore.getInstance().UnlockWLData(curContext.SiteWorklistKey);
                            if (mbIsDebugEnabled)
                                mLoggerAssignAuditors.Debug("Lock released.");
                        }
                    }
                }

                // Report result
                string messageBoxText;

                // Only one message is shown, chosen in this order of priority. If a row had both a
                // locking issue and a missing auditee, only the missing-auditee text appears.
                if (warnings.AtLeastOneAuditeeSameAsAuditor)
                    messageBoxText = "At least one assignment could not be completed because an assigned auditor is the primary radiographer. Retry assigning the unassigned audits with a different auditor.";
                else if (warnings.AtLeastOneAuditeeMissing)
                    messageBoxText = "At least one assignment could not be completed because a primary radiographer was not previously set for the study. Fix this issue and retry assigning the unassigned audits.";
                else if (warnings.LockingIssue)
                    messageBoxText = "At least one audit assignment could not be completed because the study was locked. Try assigning the unassigned audits later.";
                else if (warnings.UnknownIssue)
                    messageBoxText = "At least one assignment could not be completed due to an unidentified error. All other assignments were completed.";
                else
                    messageBoxText = null;

                if (!string.IsNullOrEmpty(messageBoxText))
                {
                    MessageBoxCS.Show(messageBoxText, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

                // Refresh the QA worklist to display the results of the assignment.
                if (atLeastOneAssignmentCompleted)
                {
                    LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                    RISShellView.getInstance().Cursor = Cursors.Default;
                }

                if (mbIsDebugEnabled)
                    mLoggerAssignAuditors.Debug("Finished processing confirmation of audit grades.");
            }
        }

        /// <summary>
        /// Extracts the required data for display and data entry on the Assign Auditors form.
        /// </summary>
        private void ExtractData()
        {
            selectedPPSKeys = RISShellView.getInstance().CurrentContexts.Select(curContext => curContext.PPSKEY).ToArray();

            // Call web method
            if (mbIsDebugEnabled)
                mLoggerAssignAuditors.Debug(string.Format("Calling {0} web method with QA Feedback Type = '{1}' and PPS keys: {2}.", "getQADetailByPPSKeysAndType", "T", string.Join(",", selectedPPSKeys)));
            var ppsRows = (PPSDetail)RISDataStore.getInstance().getQADetailByPPSKeysAndType(selectedPPSKeys, "T");
            if (mbIsDebugEnabled)
                mLoggerAssignAuditors.Debug("Returned from web method call.");

            // The path shouldn't be taken when bulk assigning, as we don't display the Grade Selection button in that case.
            var selectedContexts = RISShellView.getInstance().CurrentContexts;
            // With one selected row, the existing auditors and statuses are loaded so the form can
            // edit them. With several rows, bulk assignment is allowed only when none of them has
            // a general audit row yet. In that case the auditor keys stay null and the status
            // codes stay empty.
            if (selectedContexts.Count == 1)
            {
                // SingleOrDefault throws if the dataset holds more than one general audit row. It
                // yields null when there are none.
                var drGeneralAudit = (PPSDetail.QA_STUDY_GENERAL_AUDITRow)ppsRows.QA_STUDY_GENERAL_AUDIT.Select().SingleOrDefault();

                // Cancel if grade has been confirmed.
                var generalAuditStatusCode = GetGeneralAuditStatusCode(drGeneralAudit);
                // Reassignment is allowed only with no general audit at all (empty code) or with
                // status NW or RP. Any other status stops the action before the form opens.
                if (generalAuditStatusCode != "" && generalAuditStatusCode != "NW" && generalAuditStatusCode != "RP")
                {
                    if (mbIsDebugEnabled)
                        mLoggerAssignAuditors.Debug("An attempt was made to reassign auditors after the grade has been confirmed.");
                    throw new AuditorAssignmentActionException("Cannot reassign auditors after the grade has been confirmed.");
                }

                var drIndividualAudit1 = GetOnDemandIndividualAuditByAuditorSequenceID(1, ppsRows);
                var drIndividualAudit2 = GetOnDemandIndividualAuditByAuditorSequenceID(2, ppsRows);
                var drIndividualAudit3 = GetOnDemandIndividualAuditByAuditorSequenceID(3, ppsRows);

                mAuditor1PersonKey = drIndividualAudit1 == null ? (decimal?)null : drIndividualAudit1.AUDITOR_PERSON_KEY;
                mAuditor2PersonKey = drIndividualAudit2 == null ? (decimal?)null : drIndividualAudit2.AUDITOR_PERSON_KEY;
                mAuditor3PersonKey = drIndividualAudit3 == null ? (decimal?)null : drIndividualAudit3.AUDITOR_PERSON_KEY;
                mAuditor1StatusCode = GetIndividualAuditStatusCode(drIndividualAudit1);
                mAuditor2StatusCode = GetIndividualAuditStatusCode(drIndividualAudit2);
                mAuditor3StatusCode = GetIndividualAuditStatusCode(drIndividualAudit3);

                // A third auditor is allowed only when CONFLICTING is exactly "Y". A null value or
                // a missing general audit row counts as not conflicting.
                mAllowThirdAuditor = drGeneralAudit != null && !drGeneralAudit.IsCONFLICTINGNull() && drGeneralAudit.CONFLICTING == "Y";
            }
            else if (ppsRows.QA_STUDY_GENERAL_AUDIT.Rows.Count > 0)
            {
                if (mbIsDebugEnabled)
                    mLoggerAssignAuditors.Debug("An attempt to reassign as part of a bulk assignment was made. The action is not supported.");
                throw new AuditorAssignmentActionException("Bulk assignment allowed only for previously unassigned rows.");
            }
        }

        /// <summary>
        /// Maps a Individual Audit row to its corresponding State Code.
        /// </summary>
        /// <param name="drIndividualAudit">The Individual Audit datarow.</param>
        /// <returns>The State Code.</returns>
        private string GetIndividualAuditStatusCode(PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow drIndividualAudit)
        {
            // A null row maps to an empty code, which the dialog flags treat as neither RV nor AC.
            // A row's status key must exist in the config lookup table.
            return drIndividualAudit == null ? "" : mdsQAConfig.QA_INDIVIDUAL_AUDIT_STATUS.FindByQA_INDIVIDUAL_AUDIT_STATUS_KEY(drIndividualAudit.QA_AUDIT_STATUS_KEY).CODE;
        }

        /// <summary>
        /// Maps a General Audit row to its corresponding State Code.
        /// </summary>
        /// <param name="drGeneralAudit">The General Audit datarow.</param>
        /// <returns>The State Code.</returns>
        private string GetGeneralAuditStatusCode(PPSDetail.QA_STUDY_GENERAL_AUDITRow drGeneralAudit)
        {
            // A null row maps to an empty code, which ExtractData treats the same as an audit that
            // can still be reassigned.
            return drGeneralAudit == null ? "" : mdsQAConfig.QA_GENERAL_AUDIT_STATUS.FindByQA_GENERAL_AUDIT_STATUS_KEY(drGeneralAudit.QA_AUDIT_STATUS_KEY).CODE;
        }

        /// <summary>
        /// Retrieves the on-demand audit for the specified auditor position from a PPS details dataset.
        /// </summary>
        /// <param name="nAuditorSeqID">The auditor position number.</param>
        /// <param name="dsQADetails">The PPS details dataset.</param>
        /// <returns>The individual audit row or null if none is found.</returns>
        private PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow GetOnDemandIndividualAuditByAuditorSequenceID(int nAuditorSeqID, PPSDetail dsQADetails)
        {
            // Each auditor position is expected at most once. SingleOrDefault throws on a
            // duplicate sequence ID and returns null when the position is unassigned.
            return dsQADetails
                .QA_STUDY_INDIVIDUAL_AUDIT
                .Cast<PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow>()
                .Where(curIndivAudit => curIndivAudit.SEQUENCE_ID == nAuditorSeqID)
                .SingleOrDefault();
        }

        /// <summary>
        /// Hook for validating the auditor assignment; currently performs no checks.
        /// </summary>
        /// <param name="auditorAssignment"></param>
        private void ValidateAssignment(AuditorAssignment auditorAssignment)
        {
        }
    }

    /// <summary>
    /// Extensions for easier handling and logging of QABulkWarnings.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Sets all true flags from warnings in the source, on the aggregated warnings in the target.
        /// </summary>
        /// <param name="thisWarnings">The accumulating warnings.</param>
        /// <param name="otherWarnings">The source warnings.</param>
        public static void AggregateWarnings(this Velneto.LandeTor.Datastore.WebReference.QABulkAssignmentWarnings thisWarnings, Velneto.LandeTor.Datastore.WebReference.QABulkAssignmentWarnings otherWarnings)
        {
            // Flags are only ever set, never cleared, so the target ends up as the OR of every
            // warning set merged into it.
            thisWarnings.AtLeastOneAuditeeMissing |= otherWarnings.AtLeastOneAuditeeMissing;
            thisWarnings.AtLeastOneAuditeeSameAsAuditor |= otherWarnings.AtLeastOneAuditeeSameAsAuditor;
            thisWarnings.LockingIssue |= otherWarnings.LockingIssue;
            thisWarnings.UnknownIssue |= otherWarnings.UnknownIssue;
        }

        /// <summary>
        /// Calculates wether there is at least one issue in this instance of warnings.
        /// </summary>
        /// <param name="thisWarnings"></param>
        /// <returns>If there is at least one issue.</returns>
        public static int FoundIssueTypeCount(this Velneto.LandeTor.Datastore.WebReference.QABulkAssignmentWarnings thisWarnings)
        {
            // Counts how many kinds of issue are true, from 0 to 4. For example, LockingIssue and
            // UnknownIssue both true gives 2.
            return Convert.ToInt32(thisWarnings.AtLeastOneAuditeeMissing) + Convert.ToInt32(thisWarnings.AtLeastOneAuditeeSameAsAuditor) + Convert.ToInt32(thisWarnings.LockingIssue) + Convert.ToInt32(thisWarnings.UnknownIssue);
        }

        /// <summary>
        /// Prints out the values for a warning as a string.
        /// </summary>
        /// <param name="thisWarnings"></param>
        /// <returns>A warnings string.</returns>
        public static string GetWarningsAsString(this Velneto.LandeTor.Datastore.WebReference.QABulkAssignmentWarnings thisWarnings)
        {
            return String.Format("{0}='{1}', {2}='{3}', {4}='{5}', {6}='{7}'", "AtLeastOneAuditeeMissing", thisWarnings.AtLeastOneAuditeeMissing, "AtLeastOneAuditeeSameAsAuditor", thisWarnings.AtLeastOneAuditeeSameAsAuditor, "LockingIssue", thisWarnings.LockingIssue, "UnknownIssue", thisWarnings.UnknownIssue);
        }
    }
}
