/*
 * Registers one chosen supervisor for every audit row selected in the shell. DoAction checks that
 * a selection exists, copies the PPS keys of all selected contexts, then shows the supervisor
 * picker. Only an OK result leads to a single setTechnologistSupervisor call carrying all keys. A
 * false result shows a message listing the conditions each audit must meet and logs an error, and
 * the worklist is refreshed whether or not the call succeeded. Unlike the per-row loop used for
 * auditor assignment, no worklist locks are taken here.
 */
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

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    //-DisableCodeAnalysis Messages
    /// <summary>
    /// Action for the Set Supervisor Worklist. Allows the specification of the Supervisor for a collection of selected ROW_TYPE = "QAA" ZRIS_WK_PPS rows.
    /// </summary>
    internal partial class SetSupervisorAction : IShellAction
    {
        #region Private variables

        /// <summary>
        /// Shared logger for this action; the debug calls below are guarded by the cached flag.
        /// </summary>
        public static ILog mLoggerDecAudit = LogManager.GetCachedLogger("QualityAssurance.SetSupervisorAction");
        /// <summary>
        /// Read once when the class is first initialized, so a later change to the logger's debug
        /// level is not seen by this action.
        /// </summary>
        private static readonly bool mbIsDebugEnabled = mLoggerDecAudit.IsDebugEnabled;

        /// <summary>
        /// Filled by ExtractData from the current selection and null until then, so ExtractData
        /// must run before the web call.
        /// </summary>
        private decimal[] selectedPPSKeys = null;
        #endregion

        /// <summary>
        /// Creates an instance of the class without preset values.
        /// </summary>
        public SetSupervisorAction()
        {
        }

        public void Initialize(Dictionary<string, string> aArgs)
        {

        }

        /// <summary>
        /// All overloads ignore their arguments and act on the shell's current selection instead.
        /// </summary>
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
        /// Lets the user pick a supervisor and registers it for the selected audits.
        /// </summary>
        public void DoAction()
        {
            if (!ValidateAction())
            {
                return;
            }

            // Extract data from context
            ExtractData();

            // Start the Supervisor selecton form handling
            var dlg = new Velneto.LandeTor.UI.Main_Components.QA.QASetSupervisor();
            dlg.ShowDialog();

            if (dlg.DialogResult == DialogResult.OK)
            {
                if (mbIsDebugEnabled)
                    mLoggerDecAudit.Debug(string.Format("Calling {0} web method with PPS keys: {1} and person key {2}.", "setTechnologistSupervisor", string.Join(",", selectedPPSKeys), dlg.SupervisorPersonKey));
                // One call covers all keys, and its single boolean result cannot say which audits
                // failed, hence the generic message below.
                var resultOk = RISDataStore.getInstance().setTechnologistSupervisor(selectedPPSKeys, dlg.SupervisorPersonKey);
                if (mbIsDebugEnabled)
                    mLoggerDecAudit.Debug("Returned from web method call.");

                if (!resultOk)
                {
                    MessageBoxCS.Show("Supervisor not set for at least one audit. Make sure for all selected:" + "\n1) Auditors were assigned.\n2) Auditee was set.\n3) Auditee is not requested supervisor.\n4) Audit process is not complete.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    if (mLoggerDecAudit.IsErrorEnabled)
                        mLoggerDecAudit.Error("Not all audits could have the requested supervisor registered.");
                }

                // Refresh the QA worklist to see the results of the assignment.
                LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                RISShellView.getInstance().Cursor = Cursors.Default;

                if (mbIsDebugEnabled)
                    mLoggerDecAudit.Debug("Finished registering requested supervisor.");
            }
        }

        /// <summary>
        /// Validates the assignment attempt.
        /// </summary>
        /// <returns>True if assignment is allowed.</returns>
        private bool ValidateAction()
        {
            // Both a current context and a non-empty context list are required; if either is
            // missing, the action is rejected.
            if (RISShellView.getInstance().CurrentContext == null || RISShellView.getInstance().CurrentContexts.Count == 0)
            {
                MessageBoxCS.Show("Please select at least one valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            return true;
        }

        private void ExtractData()
        {
            selectedPPSKeys = RISShellView.getInstance().CurrentContexts.Select(curContext => curContext.PPSKEY).ToArray();
        }
    }
}
