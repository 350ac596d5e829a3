/*
 * Aborts the letter stream of the order selected in the active worklist tab, while holding a
 * worklist lock. DoAction does its work only when the active tab is a BaseWorkListForm with a
 * current context. It locks the row by SiteWorklistKey, calls the abort web method with the order
 * key, and turns two known server errors into message boxes. It then unlocks in every case and
 * fires DoRefreshWorklist so the list shows the change. The wait cursor set at the start is reset
 * in the outer finally.
 */
using System;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.Datastore;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Cancel the Letter Print Job.. THis Action is
    /// implemented By:
    /// 1. Worklist
    /// </summary>
    class AbortLetterStream : WorklistRelatedShellActionBase
    {
        #region Overrides - BaseShellAction
        /// <summary>
        /// Takes no parameters; the action reads everything from the active worklist form.
        /// </summary>
        public override void Initialize(Dictionary<string, string> aArgs)
        {
        }

        /// <summary>
        /// Does the action.
        /// </summary>
        public override void DoAction()
        {
            try
            {
                // Returns before the cursor changes; the outer finally still sets it to Default.
                if (!IsValidRowSelected())
                    return;
                RISShellView.getInstance().Cursor = Cursors.WaitCursor;

                decimal orderKey = 0;

                RISForm activeForm = RISShellView.getInstance().getActiveTabPage();
                // Replaced by the form's context below, and the check after that handles a form
                // with nothing selected.
                RISContext context = new RISContext();
                if (activeForm is BaseWorkListForm)
                {
                    BaseWorkListForm aWorkListForm = (BaseWorkListForm)activeForm;
                    context = aWorkListForm.CurrentContext;
                    if (context == null)
                    {
                        MessageBoxCS.Show("Please select an item in the worklist");
                        return;
                    }
                    orderKey = context.OrderID;

                    try
                    {
                        try
                        {
                            // An exception from the lock call is handled by the same catch as one
                            // from the abort call.
                            RISDataStore.getInstance().LockWLData(aWorkListForm.CurrentContext.SiteWorklistKey, -1);
                            WebMethodHelpers.abortLetterStreamByOrderKey(RISShellView.getInstance(), orderKey);
                        }
                        catch (Exception ex)
                        {
                            // Known server errors are matched by text in the exception message.
                            // Any other exception is rethrown after the finally unlocks, and the
                            // refresh below is then skipped.
                            if (ex.Message.Contains("LandeTor.DB.Order.CannotCancelOrderAlreadyInProgress"))
                            {
                                MessageBoxCS.Show("This order cannot be cancelled because some procedures have already been started/completed",
                                    "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else if (ex.Message.Contains("Data must be locked"))
                            {
                                MessageBoxCS.Show("This order cannot be cancelled because a lock could not be obtained",
                                    "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            }
                            else
                                throw;
                        }
                    }
                    finally
                    {
                        // The unlock runs whether the abort succeeded, showed a message or
                        // rethrew.
                        RISDataStore.getInstance().UnlockWLData(aWorkListForm.CurrentContext.SiteWorklistKey);
                    }
                    Velneto.LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                }
            }
            finally
            {
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
        }
        #endregion
    }
}
