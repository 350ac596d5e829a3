/*
 * Moves the one order selected on a worklist tab to another visit of the same patient. It rejects
 * a multi-row selection or no selection. It blocks orders in an approved status unless the user's
 * authorization level for moving approved orders is 0. It then fills a visit dialog for the
 * patient and asks the datastore to change the order's visit. Only after a successful change does
 * it add the selection to the file menu history and fire a worklist refresh event.
 */
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class MoveOrdertoVisit : WorklistRelatedShellActionBase
    {
        public override void Initialize(Dictionary<string, string> aArgs)
        {
        }

        public override void DoAction()
        {
            // The wait cursor is set first and reset to the default at the end of the method.
            RISShellView.getInstance().Cursor = System.Windows.Forms.Cursors.WaitCursor;
            RISForm riform = RISShellView.getInstance().getActiveTabPage();

            RISContext ctx = new RISContext();
            decimal orderKey = 0; decimal patientKey = 0;

            // On any other kind of active tab the method only resets the cursor.
            if (riform is BaseWorkListForm)
            {
                BaseWorkListForm lForm = (BaseWorkListForm)riform;

                List<RISContext> CurrentContexts = RISShellView.getInstance().CurrentContexts;
                // A selection of more than one row is refused, while a null or single-entry list
                // passes on to the form's own current context.
                if (CurrentContexts != null && CurrentContexts.Count > 1)
                {
                    MessageBoxCS.Show("Please select a single valid row.", "Vue RIS", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                    return;
                }
                ctx = lForm.CurrentContext;
                List<string> listOrder = new List<string>();

                if (ctx == null)
                {
                    MessageBoxCS.Show("Please select an item in the worklist");
                    return;
                }
                else
                {
                    //check if user has permission to move orders of approved exams. String value UI.Orders.MoveApprovedToVisit specifies the auth level
                    Status dsStatus = new Velneto.LandeTor.Datastore.WebReference.Status();
                    dsStatus = (Status)LandeTor.Datastore.RISDataStore.getInstance().getLookupTable(dsStatus.DataSetName);
                    // A status counts as approved if its key is the configured approved key, or if
                    // its non-null CORE_STATUS equals that key. For example, with an approved key
                    // of 5, a status with key 12 and core status 5 is approved.
                    IEnumerable<decimal> approvedStatuses = dsStatus.STATUS.Cast<Status.STATUSRow>().Where(status => (status.STATUS_KEY == GUIConfiguration.getInstance().ApprovedStatusKey) || (!status.IsCORE_STATUSNull() && status.CORE_STATUS == GUIConfiguration.getInstance().ApprovedStatusKey)).Select(status => status.STATUS_KEY);
                    // Only a level of 0 lets an approved order through the check below, and any
                    // other level blocks it.
                    List<decimal> approvedStatusesList = approvedStatuses.ToList(); int authLevel = (int)AuthorizationManager.GetAuthLevelCurrentUser("UI.Orders.MoveApprovedToVisit");
                    // Orders in any other status skip the permission check entirely.
                    if ((approvedStatusesList.Contains(ctx.StatusKey)) && (authLevel != 0))
                    {
                        MessageBoxCS.Show(RISShellView.getInstance(), "You do not have sufficient permissions to move orders of Approved exams", "Insufficient permissions", true);
                        return;
                    }

                    orderKey = ctx.OrderID;
                    patientKey = ctx.PatientPK;
                }
                //get visit data for patientPK
                OrdertoVisitDialog orderToVisitDlg = new OrdertoVisitDialog();
                // The dialog takes the order key as a string.
                orderToVisitDlg.mOrderKey = orderKey.ToString();
                orderToVisitDlg.PopulatePatientVisitData(patientKey);
                // The dialog is shown only when the grid has more than one visit row, and zero or
                // one row gives the no-visits message.
                if (orderToVisitDlg.ugAvaibleVisits.Rows.Count > 1)
                {
                    if (orderToVisitDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            // A false result and any exception both give the same failure message,
                            // with no refresh.
                            bool changedVisit = RISDataStore.getInstance().changeOrderVisit(orderKey, orderToVisitDlg.SelectedVisit);
                            if (changedVisit)
                            {
                                // History and the worklist refresh happen only after the datastore
                                // reports the change succeeded.
                                RISShellView.AddToFileMenuHistory(CurrentContexts);
                                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                            }
                            else
                            {
                                LandeTor.r2Common.Controls.MessageBoxCS.Show("Unable to move order to visit.");
                            }
                        }
                        catch
                        {
                            LandeTor.r2Common.Controls.MessageBoxCS.Show("Unable to move order to visit.");
                        }
                    }

                }
                else
                {
                    MessageBoxCS.Show("There are no visits to move this order to.");
                }
                // The dialog is disposed whether or not it was shown.
                orderToVisitDlg.Dispose();
            }

            RISShellView.getInstance().Cursor = System.Windows.Forms.Cursors.Default;
            return;
        }
    }
}
