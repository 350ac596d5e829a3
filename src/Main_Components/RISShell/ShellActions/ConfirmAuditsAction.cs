/*
 * Confirms the audit of every worklist row selected in the shell view. After checking that at
 * least one row is selected, it locks each row's site worklist key, calls the data store's
 * confirmAudit with that row's PPS key, and releases the lock in a finally block. A failed lock or
 * a SOAP error marks the batch as partly failed and moves on to the next row. One message then
 * reports any failures, and the worklist refresh event fires only if at least one confirmation
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Lib;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    internal class ConfirmAuditsAction : IShellAction
    {
        public static log4net.ILog mLoggerConfirmAudit = LogManager.GetCachedLogger("QualityAssurance.ConfirmAuditsAction");
        /// <summary>
        /// Read once when the type loads, so a later change to the logger's level does not affect
        /// the debug checks in this class.
        /// </summary>
        private static readonly bool mbIsDebugEnabled = mLoggerConfirmAudit.IsDebugEnabled;

        public ConfirmAuditsAction()
        {
        }

        public void Initialize(Dictionary<string, string> aArgs)
        {
        }

        public void DoAction(List<RISContext> contexts)
        {
            throw new NotImplementedException();
        }

        public void DoAction()
        {
            if (ValidateAction() == true)
            {
                // Declared outside the loop so the finally block can see it. It is reset at the
                // start of each row, so a lock from the previous row is never released a second
                // time when LockWLData throws.
                LockResult lockResult = null;
                bool bSomeAuditsFailed = false;
                bool bRefreshWL = false;             

                //for each context in the currentcontext, obtain a lock and call the web service to confirm that audit
                foreach (RISContext aContext in RISShellView.getInstance().CurrentContexts)
                { 
                    // Only SoapException is caught. Any other exception leaves the loop and the
                    // method, but the finally block still releases the current row's lock first.
                    try
                    {
                        lockResult = null;
                        if(mbIsDebugEnabled) mLoggerConfirmAudit.Debug(string.Format("Locking site worklist key {0}.", aContext.SiteWorklistKey));
                        lockResult = RISDataStore.getInstance().LockWLData(aContext.SiteWorklistKey, -1);
                        if (lockResult.WasLockObtained == false)
                        {
                            if(mLoggerConfirmAudit.IsErrorEnabled) mLoggerConfirmAudit.Error("Failed to obtain lock. Skipping worklist row.");
                            bSomeAuditsFailed = true;
                            // The finally block still runs on this continue, but it unlocks
                            // nothing because WasLockObtained is false.
                            continue;
                        }

                        if(mbIsDebugEnabled) mLoggerConfirmAudit.Debug(string.Format("Calling {0} web method with PPS key {1}.", "confirmAudit", aContext.PPSKEY));
                        RISDataStore.getInstance().confirmAudit(aContext.PPSKEY);
                        if (mbIsDebugEnabled) mLoggerConfirmAudit.Debug("Returned from web method call.");

                        // Set only after confirmAudit returns without throwing. A batch where
                        // every row failed therefore shows the message but skips the refresh.
                        bRefreshWL = true;
                    }
                    catch (System.Web.Services.Protocols.SoapException soapEx)
                    {
                        string soapFirstDetailMessageText = "";
                        // Reading the SOAP detail has its own empty catch, so a fault without a
                        // readable detail still logs the generic message instead of throwing out
                        // of the catch block.
                        try
                        {
                            soapFirstDetailMessageText = " Exception: " + Velneto.LandeTor.Lib.StringHelpers.getSoapExceptionFirstDetailMessage(soapEx);
                        }
                        catch { }

                        if(mLoggerConfirmAudit.IsErrorEnabled) mLoggerConfirmAudit.Error("Error occurred. Skipping worklist row." + soapFirstDetailMessageText);
                        bSomeAuditsFailed = true;
                        continue;
                    }
                    finally
                    {
                        // Unlocks only when this row's lock was actually obtained. This covers
                        // success, SOAP errors and uncaught exceptions alike.
                        if (lockResult != null && lockResult.WasLockObtained == true)
                        {                       
                            RISDataStore.getInstance().UnlockWLData(aContext.SiteWorklistKey);
                            if(mbIsDebugEnabled) mLoggerConfirmAudit.Debug("Lock released.");
                        }
                    }
                }

                // One message covers the whole batch, however many rows failed.
                if (bSomeAuditsFailed)
                {
                    Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Not all audits could be confirmed.");
                }

                //refresh the worklist, if successful operations measured
                if (bRefreshWL)
                {
                    Velneto.LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                    // The cursor is reset only on the refresh path, after the refresh event has
                    // been raised.
                    Velneto.LandeTor.UI.Views.RISShellView.getInstance().Cursor = System.Windows.Forms.Cursors.Default;
                }

                if (mbIsDebugEnabled) mLoggerConfirmAudit.Debug("Finished processing confirmation of audit grades.");
            }
        }

        public void DoAction(bool bDoGetData)
        {
            throw new NotImplementedException();
        }

        public void DoAction(RISContext context)
        {
            throw new NotImplementedException();
        }

        private bool ValidateAction()
        {
            // Rejects the action when there is no current context or the selected context list is
            // empty. It returns false before any lock is taken.
            if (RISShellView.getInstance().CurrentContext == null || RISShellView.getInstance().CurrentContexts.Count == 0)
            { 
                Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Please select at least one valid row.", "Vue RIS",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, true);
                return false;
            }

            return true;
        }
    }
}
