/*
 * Handles the mass scheduling commands. Each CommandHandler method casts the command's EventArgs
 * to the type it expects, then either opens a modal form, calls RISDataStore, or puts a RISContext
 * on the main shell and runs a shell action built from a semicolon-separated parameter string.
 * Results go back to the caller by writing into that same args object, such as Distributed,
 * SelectedStartDate and SelectedOwnerKey. Report distribution runs in the background through a
 * delegate started with BeginInvoke.
 */
using Qualerex.MassScheduling.Common;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability;
using Qualerex.MassScheduling.Common.UI;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;

namespace Qualerex.MassScheduling
{
    public class MassSchedulingActionController : Controller
    {
        #region actions

        [CommandHandler("OpenWorkListCommand")]
        public void Action_OpenWorkList(object sender, EventArgs e)
        {
            // The direct cast throws InvalidCastException if the command was raised with other
            // EventArgs. ShellActionFactory builds the action from the ActionParameters string.
            var args = (ShellActionEventArgs)e;
            IShellAction action = ShellActionFactory.getAction(args.ActionParameters);
            action.DoAction();
        }

        [CommandHandler("OpenPatientSearchFormCommand")]
        public void Action_OpenPatientSearchForm(object sender, EventArgs e)
        {

            PatientSearchEventArgs args = e as PatientSearchEventArgs;
            // This overwrites whatever the caller set, so the form is always asked to close after
            // a selection that has a callback.
            args.ClosePatientSearchFormAfterSelection = true;

            PatientSearchForm psf = new PatientSearchForm();

            // The patient key comes from the first PERSON row of the selected container.
            // CloseAfterSelect is set only when AfterPatientSelected is present, so without a
            // callback the form stays open.
            psf.PatientSelectedAction += delegate(DataSetContainer aDSC)
            {
                decimal patientKey = aDSC.patientDetail.PERSON[0].PERSON_KEY;

                if (args.AfterPatientSelected != null)
                {
                    args.AfterPatientSelected(patientKey, aDSC);
                    psf.CloseAfterSelect = args.ClosePatientSearchFormAfterSelection;
                }
            };
            psf.WindowState = System.Windows.Forms.FormWindowState.Maximized;

            // ShowDialog blocks until the search form is closed.
            psf.ShowDialog();

        }
        
        [CommandHandler("DistributeMassReportsCommand")]
        public void Action_DistributeMassReports(object sender, EventArgs e)
        {
            // The method is wrapped in a delegate so that BeginInvoke can run it on a thread-pool
            // thread instead of the UI thread.
            DistributeMassReportsAction action = DistributeMassReportsFunc;

            DistributeMassCallInLettersEventArgs args = e as DistributeMassCallInLettersEventArgs;
            // When showForm is false, the delivery method, recipient and copies come straight from
            // args. Otherwise they come from the dialog.
            if (!args.showForm)
            {
                if (args.isBatch)
                {
                    // The batch printed flag is set synchronously, before the background
                    // distribution starts.
                    RISDataStore.getInstance().SetBatchPrintedFlagPerSPSs(args.SPSIDs);
                }
                // BeginInvoke is passed no callback and no state, so this handler returns at once
                // and nothing waits for the result. The transaction comment is passed as an empty
                // string.
                action.BeginInvoke(UserContext.getInstance().userPersonKey, args.SGTypeKey, args.SPSIDs, args.DeliveryMethod,
                    args.SendTo, "", args.Copies, args.reGenerate, null, null);
                // Distributed means the distribution was started, not that it finished.
                args.Distributed = true;
            }
            else
            {
                string formTitle = GUIIntercept.ApplyTranslation("Distribute Mass Scheduling Letters");
                var form = new DistributeMassSchedulingCallInLettersForm(formTitle);
                form.Init(args.SPSIDs.ToList());
                if (form.ShowDialog() == DialogResult.OK)
                {
                    if (args.isBatch)
                    {
                        RISDataStore.getInstance().SetBatchPrintedFlagPerSPSs(args.SPSIDs);
                    }
                    action.BeginInvoke(UserContext.getInstance().userPersonKey, args.SGTypeKey, args.SPSIDs, form.DeliveryMethod,
                       form.SendTo, "", form.Copies, args.reGenerate, null, null);
                    args.Distributed = true;
                }
                else
                {
                    // On cancel, no flag is set and nothing is distributed.
                    args.Distributed = false;
                }
            }
        }

        protected delegate void DistributeMassReportsAction(decimal dDocumentCreatedBy, decimal sgTypeKey, decimal[] dSPSIDs,
            decimal dDeliveryMethodKey, string sSendTo, string transactionComment, int copies, bool reGenerate);

        /// <summary>
        /// Each SPS ID is sent in its own call as a one-element array, with a 100 ms pause after
        /// each. For example, 3 IDs make 3 DistributeMassReports calls and add at least 300 ms to
        /// the background run.
        /// </summary>
        protected void DistributeMassReportsFunc(decimal dDocumentCreatedBy, decimal sgTypeKey, decimal[] dSPSIDs, decimal dDeliveryMethodKey,
            string sSendTo, string transactionComment, int copies, bool reGenerate)
        {
            foreach (decimal SPSID in dSPSIDs)
            {
                decimal[] dSpsIdArray = new decimal[1] { SPSID };
                RISDataStore.getInstance().DistributeMassReports(dDocumentCreatedBy, sgTypeKey, dSpsIdArray, dDeliveryMethodKey,
                    sSendTo, transactionComment, copies, reGenerate);
                Thread.Sleep(100);
            }
        }

        [CommandHandler("LockMassSchedulingGroupCommand")]
        public void Action_LockMassSchedulingGroup(object sender, EventArgs e)
        {
            var args = (ScreeningGroupEventArgs)e;
            // The group is locked for the given user ID.
            var result = RISDataStore.getInstance().LockMassSchedulingGroup(args.ScreeningGroupId, args.UserID);
        }

        [CommandHandler("UnLockMassSchedulingGroupCommand")]
        public void Action_UnLockMassSchedulingGroup(object sender, EventArgs e)
        {
            var args = (ScreeningGroupEventArgs)e;
            var result = RISDataStore.getInstance().UnLockMassSchedulingGroup(args.ScreeningGroupId, args.UserID);
        }

        [CommandHandler("OpenModalityAvailabilityViewerCommand")]
        public void Action_OpenModalityAvailabilityViewer(object sender, EventArgs e)
        {
            var args = e as OpenModalityAvailabilityViewerEventArgs;
            // The viewer is modal. Once it closes, the chosen start date and owner key are copied
            // into args for the caller to read.
            ModalityAvailabilityViewer viewerForm = new ModalityAvailabilityViewer(args.lsModalities, args.duration, args.spsCodeKey, args.screenGroupTypeKey);
            viewerForm.WindowState = FormWindowState.Maximized;
            viewerForm.ShowDialog();
            args.SelectedStartDate = viewerForm.SelectedStartDate;
            args.SelectedOwnerKey = viewerForm.SelectedOwnerKey;
        }
        
        [CommandHandler("PrintReportCommand")]
        public void Action_PrintReport(object sender, EventArgs e)
        {
            var Args = e as DistributeMassReportEventArgs;

            // The string holds key=value pairs separated by semicolons and is parsed by
            // ShellActionFactory. It requests the diagnostic report action with automatic
            // distribution off and the delivery method code P as the default.
            string args = "Action=DiagnosticReports;" +
                "PreviewChecked=False;" +
                "SetStatusToApproved=False;" +
                "HistoryMode=False;" +
                "CloseAfterDistribution=True;" +
                "ShowCarbonCopy=True;" +
                "MarkCarbonCopy=True;" +
                "AutoDistribute=False;" +
                "DefaultDeliveryMethodCode=P";
            var tempContext = new RISContext
            {
                PatientPK = Args.PersonKey,
                PatientID = Args.PatientID,
                PatientFullName = Args.PatientFullName,
                ReportKey = Args.ReportKey,
                StatusKey = Args.StatusKey
            };

            // The context replaces whatever the shell held. It is set before the action is created
            // and run, so it is in place on the shell when DoAction executes.
            RISShellView.getInstance().CurrentContext = tempContext;

            IShellAction startAction = ShellActionFactory.getAction(args);
            startAction.DoAction();
        }

        [CommandHandler("OpenEditPatientFormCommand")]
        public void Action_EditPatient(object sender, EventArgs e)
        {
            var Args = e as FindPatientEventArgs;
            
            // PullContextFromShell=true is why the context must be placed on the shell before
            // DoAction is called.
            string args = "Action=TabFocusOrCreate;" + "Tab=EditPatient;" + 
                "PullContextFromShell=true;" +
                "ThisIsBeingCalledFromRISActionButtonInSideADataWindow=true";

            // Only the patient key is filled in. The other context fields keep their defaults.
            var tempContext = new RISContext { PatientPK = Args.PatientKey };
           
            RISShellView.getInstance().CurrentContext = tempContext;

            IShellAction startAction = ShellActionFactory.getAction(args);
            startAction.DoAction();
        }
        #endregion
    }
}
