/*
 * Cancels the order behind the row selected in the active worklist tab, after taking a
 * change-status lock on that row. DoAction shows a wait cursor for the whole run and restores it
 * in an outer finally, so early returns and rethrown errors still reset it. Known server errors
 * for an order already in progress or for a missing lock become message boxes, and any other error
 * is rethrown. The row is unlocked and recorded in the file menu history whether or not the cancel
 * succeeded, and the worklist is refreshed unless an error escaped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    public class CancelOrder : WorklistRelatedShellActionBase
    {
        /// <summary>
        /// Takes no settings; the arguments are ignored.
        /// </summary>
        public override void Initialize(Dictionary<string, string> aArgs)
        {

        }

        /// <summary>
        /// changes the status of the selected order to 'Cancel'
        /// </summary>
        public override void DoAction()
        {
            try
            {
                // Returns when the base check rejects the selection; the outer finally still
                // resets the cursor.
                if (!IsValidRowSelected())
                {
                    return;
                }

                RISShellView.getInstance().Cursor = Cursors.WaitCursor;

                decimal orderKey;
                orderKey = 0;

                RISForm form = RISShellView.getInstance().getActiveTabPage();
                RISContext context = new RISContext();

                // Only a worklist tab supplies a context; for any other active tab page the method
                // does nothing beyond the cursor change.
                if (form is BaseWorkListForm)
                {
                    BaseWorkListForm wlForm = (BaseWorkListForm)form;
                    RISContext tempContext = wlForm.CurrentContext;

                    if (tempContext == null)
                    {
                        MessageBoxCS.Show("Please select an item in the worklist");
                        return;
                    }
                    orderKey = tempContext.OrderID;

                    try
                    {
                        // The cancel call is made only when the lock is granted; when it is
                        // refused, nothing is cancelled but the unlock, history and refresh steps
                        // below still run.
                        if (LockHelper.GetChangeStatusLock(wlForm.CurrentContext))
                        {
                            WebMethodHelpers.orderCancelledByKey(RISShellView.getInstance(), orderKey);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors are told apart by text in the message; for example, a server
                        // fault naming CannotCancelOrderAlreadyInProgress gets the in-progress
                        // message.
                        if (ex.Message.Contains("LandeTor.DB.Order.CannotCancelOrderAlreadyInProgress"))
                        {
                            MessageBoxCS.Show("This order cannot be cancelled because some procedures have already been started/completed", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        else if (ex.Message.Contains("Data must be locked"))
                        {
                            MessageBoxCS.Show("This order cannot be cancelled because a lock could not be obtained", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                        else
                        {
                            throw;
                        }
                    }
                    finally
                    {
                        RISDataStore.getInstance().UnlockWLData(wlForm.CurrentContext.SiteWorklistKey);
                        RISShellView.AddToFileMenuHistory(new List<RISContext>() { tempContext });
                    }
                    LandeTor.r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");

                }
            }
            finally
            {
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
        }
    }
}
