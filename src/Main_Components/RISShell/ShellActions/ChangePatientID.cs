/*
 * Changes a patient's primary ID for the one row selected in the active worklist tab, and does
 * nothing unless that tab is a BaseWorkListForm. It picks the context, loads patient details when
 * the ID is missing, and fills ChangePatientIDDialog from it. When the dialog returns OK, the IDs
 * and assigning-authority keys go to changePatientPrimaryID, the worklist refresh event fires, and
 * either the menu or the ribbon recent-context history is told about the change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Scheduling;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.LetterStream;
using Velneto.LandeTor.r2Common.Controls;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinTree;
using Velneto.LandeTor.UI.Utils;


namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    class ChangePatientID : WorklistRelatedShellActionBase
    {
        public override void Initialize(Dictionary<string, string> aArgs)
        {
        }

        public override void DoAction()
        {
            RISShellView.getInstance().Cursor = Cursors.WaitCursor;
            RISForm lActiveForm = RISShellView.getInstance().getActiveTabPage();
        
            RISContext lMainContext = new RISContext();

            if (lActiveForm is BaseWorkListForm)
            {
                BaseWorkListForm worklist = (BaseWorkListForm)lActiveForm;
                List<RISContext> rows = RISShellView.getInstance().CurrentContexts;
                // Two or more selected rows stop the action with a warning, so one patient ID is
                // changed per run.
                if( rows != null && rows.Count > 1 )
                {
                    MessageBoxCS.Show("Please select a single valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }

                RISContext context = worklist.CurrentContext;

                List<string> aspFailures = new List<string>();

                // The worklist's own current context wins; the first selected row is only used
                // when the worklist has none.
                if (context == null && rows != null && rows.Count > 0)
                {
                    context = rows[0];
                }
                if (context == null)
                {
                    MessageBoxCS.Show("Please select an item in the worklist");
                    return;
                }
                if (!IsValidRowSelected()) return;

                // A context with no PatientID but a non-zero PatientPK gets its details loaded
                // into DSC before the dialog fields are read from it; a zero PatientPK loads
                // nothing.
                if (context.PatientID == null)
                    if (context.PatientPK != 0)
                        context.DSC = RISDataStore.getInstance().getPatientDetails(context.PatientPK);

                ChangePatientIDDialog lDialog = new ChangePatientIDDialog();
                lDialog.mPatientPK = context.PatientPK;
                lDialog.mSourcePatientID = context.PatientID;
                lDialog.mPatientName = context.PatientFullName;

                // warn the user if patient is deceased
                PatientWarning.warnDeceased(RISShellView.getInstance(), context);

                try
                {
                    if (lDialog.ShowDialog(RISShellView.getInstance()) == DialogResult.OK)
                    {
                        try
                        {
                            // The history managers receive the patient key returned here, not the
                            // context's PatientPK, together with the old and new IDs.
                            decimal patientPK = RISDataStore.getInstance().changePatientPrimaryID(
                                lDialog.mSourcePatientID, lDialog.mSourceAssigningAuthorityKey,
                                lDialog.mDestinationPatientID, lDialog.mDestinationAssigningAuthorityKey);
                            string destId = lDialog.mDestinationPatientID;

                            GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");

                            // Only one manager is updated: the menu item manager when the ribbon
                            // preference is off, the button tool manager when it is on.
                            if (!UserPreferenceContainer.getInstance().UseRibbon)
                            {
                                RISShellView.getInstance().mRecentContextMenuItemMgr.PatientIdChange(patientPK, lDialog.mSourcePatientID, lDialog.mDestinationPatientID);
                            }
                            else
                            {
                                RISShellView.getInstance().mRecentContextButtonToolMgr.PatientIdChange(patientPK, lDialog.mSourcePatientID, lDialog.mDestinationPatientID);
                            }
                        }
                        catch
                        {
                            // Any exception from the ID change, the refresh event or the history
                            // update ends here with one generic message and never reaches the
                            // outer handler.
                            MessageBoxCS.Show("Unable to change patient ID");
                        }

                    }

                    if (lDialog != null)
                        lDialog.Dispose();
                }
                catch (Exception err)
                {
                    // The message text is compared word for word with the WinForms text for
                    // showing a disabled form modally; that case is reported as missing
                    // permission, and any other error shows its raw message.
                    if (err.Message == "Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
                    {
                        MessageBoxCS.Show("You do not have permissions to view this screen.");
                    }
                    else
                    {
                        MessageBox.Show(err.Message);
                    }
                }
            }

            // Also reached when the active tab is not a worklist, in which case nothing else
            // happened.
            RISShellView.getInstance().Cursor = Cursors.Default;
        }
    }
}
