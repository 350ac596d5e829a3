/*
 * Opens diagnostic report distribution for the worklist rows selected in the shell, using options
 * read earlier by Initialize. Initialize has to run before DoAction, or the field defaults apply.
 * DoAction branches on how many contexts are selected. With none it shows a warning. With one it
 * hands that context to a single-report distribution controller. With several it passes only the
 * contexts that have a report to the shared bulk distribution controller, which receives neither
 * the history-mode nor the preview option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// This class presents the Diagnostic Report dialog
    /// when the Generate Diagnostic Reports toolbar action is activated
    /// </summary>
    class DiagnosticReports : WorklistRelatedShellActionBase
    {
        /// <summary>
        /// Each flag starts false and changes only when Initialize finds its key in the arguments.
        /// </summary>
        private bool mHistoryMode = false;
        private bool mCloseAfterDistribution = false;
        private bool mShowCarbonCopy = false;
        private bool mMarkCarbonCopy = false;
        private bool mAutoDistribute = false;
        private bool mSetStatusToApproved = false;
        private bool mPreviewChecked = false;
        /// <summary>
        /// Used as the default delivery method when the arguments don't supply one.
        /// </summary>
        private String mDefaultDeliveryMethodCode = "P";
        /// <summary>
        /// Stays null unless the arguments supply a list, and is passed as-is to both the single
        /// and the bulk controller.
        /// </summary>
        private String[] mAvailableDeliveryMethodsCodes = null;

        public override void Initialize(Dictionary<string, string> aArgs)
        {
            if (aArgs.ContainsKey("HistoryMode"))
            {
                // The comparison is exact and case-sensitive, so only the value "True" sets the
                // flag; "true" or "yes" set it false.
                mHistoryMode = aArgs["HistoryMode"] == "True";
            }

            if (aArgs.ContainsKey("CloseAfterDistribution"))
            {
                mCloseAfterDistribution = aArgs["CloseAfterDistribution"] == "True";
            }

            if (aArgs.ContainsKey("ShowCarbonCopy"))
            {
                mShowCarbonCopy = aArgs["ShowCarbonCopy"] == "True";
            }

            if (aArgs.ContainsKey("MarkCarbonCopy"))
            {
                mMarkCarbonCopy = aArgs["MarkCarbonCopy"] == "True";
            }

            if (aArgs.ContainsKey("AutoDistribute"))
            {
                mAutoDistribute = aArgs["AutoDistribute"] == "True";
            }

            if (aArgs.ContainsKey("SetStatusToApproved"))
            {
                mSetStatusToApproved = aArgs["SetStatusToApproved"] == "True";
            }

            // fetch option for dialog; initial state of preview checkbox
            if (aArgs.ContainsKey("PreviewChecked"))
            {
                mPreviewChecked = aArgs["PreviewChecked"] == "True";
            }

            if (aArgs.ContainsKey("DefaultDeliveryMethodCode"))
            {
                // The value is taken verbatim, so an empty string replaces the "P" default.
                mDefaultDeliveryMethodCode = aArgs["DefaultDeliveryMethodCode"];
            }

            if (aArgs.ContainsKey("AvailableDeliveryMethodsCodes"))
            {
                // Only the outer whitespace is trimmed and empty entries are dropped, so " P, F,,E
                // " becomes ["P", " F", "E"]; the leading space of " F" is kept.
                mAvailableDeliveryMethodsCodes = aArgs["AvailableDeliveryMethodsCodes"].Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            }
        }

        public override void DoAction()
        {
            Logging.Logger.Log(125260, "Entering DoAction of Diagnostic reports shell Action");
            // Both the single current context and the context list must be present before anything
            // is distributed.
            if (RISShellView.getInstance().CurrentContext == null ||
                RISShellView.getInstance().CurrentContexts.Count == 0)
            {
                MessageBoxCS.Show("Please select a valid row"
                                  , "Vue RIS"
                                  , MessageBoxButtons.OK
                                  , MessageBoxIcon.Warning);
            }
            else if (RISShellView.getInstance().CurrentContexts.Count == 1)
            {
                // A ReportKey of 0 means the row has no report, so no controller is created.
                if (RISShellView.getInstance().CurrentContext.ReportKey == 0)
                {
                    // this shouldn't happen since it's checked for when the distr manager is initialized
                    MessageBoxCS.Show("No report available."
                                      , "Vue RIS"
                                      , MessageBoxButtons.OK
                                      , MessageBoxIcon.Stop);
                }
                else
                {
                    var singleReport = new SingleDiagnosticReportDistributionController(RISShellView.getInstance().CurrentContext,
                                                                                        mDefaultDeliveryMethodCode,
                                                                                        mHistoryMode,
                                                                                        mSetStatusToApproved,
                                                                                        mCloseAfterDistribution,
                                                                                        mAutoDistribute,
                                                                                        mPreviewChecked,
                                                                                        mShowCarbonCopy,
                                                                                        mMarkCarbonCopy,
                                                                                        mAvailableDeliveryMethodsCodes);
                    // The controller is not kept after Init, so Init is what starts the
                    // distribution.
                    singleReport.Init();
                }
            }
            else
            {
                int selectedCount = RISShellView.getInstance().CurrentContexts.Count;
                // The multi-row path keeps only contexts with ReportKey above 0, which also leaves
                // out negative keys, not just 0.
                var contextsWithReports = RISShellView.getInstance().CurrentContexts.Where(ctx => ctx.ReportKey > 0).ToList();
                if (contextsWithReports.Count == 0)
                {
                    MessageBoxCS.Show("No report available."
                                      , "Vue RIS"
                                      , MessageBoxButtons.OK
                                      , MessageBoxIcon.Stop);
                }
                else
                {
                    // With 5 rows selected and 3 having reports, this notice is shown and the 3
                    // are still distributed.
                    if (selectedCount > contextsWithReports.Count)
                    {
                        MessageBoxCS.Show("Some of the selected rows don't have a report", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Unlike the single-row controller, the bulk controller gets no history-mode
                    // or preview flag.
                    BulkDiagnosticReportDistributionController.getInstance()
                        .AddBulk(contextsWithReports,
                                 mDefaultDeliveryMethodCode,
                                 mSetStatusToApproved,
                                 mCloseAfterDistribution,
                                 mAutoDistribute,
                                 mShowCarbonCopy,
                                 mMarkCarbonCopy,
                                 mAvailableDeliveryMethodsCodes);
                }
            }
        }

    }
}
