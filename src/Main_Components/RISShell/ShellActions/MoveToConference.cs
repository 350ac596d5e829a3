/*
 * Moves the selected worklist rows from their current conference to another one chosen in the
 * conference dialog. It copies the selected rows into a fresh WorklistTable that has an extra
 * EFFECTIVE_DATE column. It reads the source conference key and name from the active worklist's
 * controller, plus the date when that controller is the scheduled-conference type. After the
 * dialog closes in Move mode, it runs RemoveFromConference on the same table, but only when a
 * different key, or a different date for scheduled conferences, was picked and the user asked to
 * remove the rows from the original.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.Conferences;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Base;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI.WinForms;
using System.Collections.Generic;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// This class is used to move a scheduled order to a new conference.
    /// </summary>
    class MoveToConference : WorklistRelatedShellActionBase
    {
        /// <summary>
        /// These hold the source conference of the last DoAction call, with MinValue as the
        /// not-yet-read value. The date is set only for scheduled conferences and is compared only
        /// in that case.
        /// </summary>
        private decimal mConferenceKey = decimal.MinValue;
        private DateTime mConferenceDate = DateTime.MinValue;
        private string mConferenceName;

        /// <summary>
        /// Initializes this shell action.
        /// </summary>
        /// <param name="aArgs">An arguments dictionary.</param>
        public override void Initialize(Dictionary<string, string> aArgs)
        {
        }

        /// <summary>
        /// Performs this Shell Action.
        /// </summary>
        public override void DoAction()
        {
            try
            {

                WorklistTable worklistTable = new WorklistTable();
                // The column is added before any rows are imported, so the imported rows carry it.
                worklistTable.Tables[0].Columns.Add("EFFECTIVE_DATE", typeof(DateTime));

                RISForm riform = RISShellView.getInstance().getActiveTabPage();
                int worklistRowCount;

                // A context-aware form supplies only its own current row. Otherwise every shell
                // context with a non-null worklist row is imported.
                if (riform is ContextAwareForm)
                {
                    worklistTable.SITE_WORKLIST.ImportRow((riform as ContextAwareForm).CurrentContext.WorklistRow);
                }
                else
                {
                    foreach (RISContext ctx in RISShellView.getInstance().CurrentContexts)
                    {
                        if (ctx != null && ctx.WorklistRow != null)
                        {
                            worklistTable.SITE_WORKLIST.ImportRow(ctx.WorklistRow);
                        }
                    }
                }

                worklistRowCount = worklistTable.SITE_WORKLIST.Rows.Count;

                // With no rows imported, nothing is shown, and the finally block only resets the
                // cursor.
                if (worklistRowCount > 0)
                {
                  
                    RISForm form = RISShellView.getInstance().getActiveTabPage();
                    BaseWorkListForm workListForm = (BaseWorkListForm)form;

                    // The controller's type name decides which controller class the source
                    // conference is read from.
                    if (workListForm.WorkListControl.Controller.myType() == "ScheduledConference")
                    {
                        mConferenceKey =
                            ((WorklistViewControllerForConferenceScheduled)workListForm.WorkListControl.Controller).
                                ConferenceKey;
                        mConferenceName =
                            ((WorklistViewControllerForConferenceScheduled)workListForm.WorkListControl.Controller).getConferenceName();
                        mConferenceDate = ((WorklistViewControllerForConferenceScheduled)workListForm.WorkListControl.Controller).ConferenceDate;
                    }
                    else
                    {
                        // In this branch the conference date is not read, so it keeps its earlier
                        // value, which the checks below don't use.
                        mConferenceKey =
                            ((WorklistViewControllerForConference)workListForm.WorkListControl.Controller).
                                ConferenceKey;
                        mConferenceName =
                            ((WorklistViewControllerForConference)workListForm.WorkListControl.Controller).getConferenceName();
                    }

                    ConferencesViewAddForm dlg = new ConferencesViewAddForm();
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    // The dialog is told which conference the rows come from, so the move is made
                    // relative to that source.
                    dlg.LoadingMode = "Move";
                    dlg.MoveFromConferenceKey = mConferenceKey;
                    dlg.WorklistSelectedItems = worklistTable;
                    // IsAssigned and the selected key and date are read only after the modal
                    // dialog closes.
                    dlg.ShowDialog();

                    if (dlg.IsAssigned)
                    {
                        // A different destination key counts as a real move, but the rows are
                        // taken off the source only when the dialog's remove option is set.
                        if (dlg.SelectedConferenceKey != mConferenceKey)
                        {
                            if (dlg.RemoveFromOriginalConf)
                            {
                                RISShellView.getInstance().Cursor = Cursors.WaitCursor;
                                RemoveFromConference spa = new RemoveFromConference();
                                spa.DoAction(worklistTable);
                            }
                        }
                        else if (workListForm.WorkListControl.Controller.myType() == "ScheduledConference"
                              && dlg.SelectedConferenceDate != mConferenceDate)
                        {
                            // Same key with a new date applies only to scheduled conferences. For
                            // example, key 7 moved from one date to another still takes this
                            // branch.
                            if (dlg.RemoveFromOriginalConf)
                            {
                                RISShellView.getInstance().Cursor = Cursors.WaitCursor;
                                RemoveFromConference spa = new RemoveFromConference();
                                spa.DoAction(worklistTable);
                            }
                        }
                        else
                        {
                            // This is reached when the key matches and either the list isn't a
                            // scheduled one or the date is unchanged.
                            MessageBoxCS.Show("The destination and source conferences are identical.\nNo Changes made."
                                              , "Vue RIS"
                                              , MessageBoxButtons.OK
                                              , MessageBoxIcon.Information, true);
                        }
                    }

                    dlg.Dispose();
                }
            }
            finally
            {
                // The cursor reset sits in finally, so it runs even if an exception is thrown
                // above.
                RISShellView.getInstance().Cursor = Cursors.Default;
            }
        }
    }
}
