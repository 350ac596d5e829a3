/*
 * External activation action that opens a patient worklist. It requires full access to the patient
 * search form. It builds a RISContext from the base PatientInfo and runs an OpenWorkList action
 * filtered on PATIENT_PERSON_KEY, using Invoke to run it on the RISShellView thread when it is
 * called from another thread.
 */
using System.Collections.Generic;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using SerializationTools;

namespace r2ExternalActivationService.Actions
{
    internal class PatientSearchAction : PatientBaseAction
    {
        protected override bool PermissionsAreValid()
        {
            return AuthorizationManager.GetAuthLevelCurrentUser("UI.Patient.Search.OpenForm") == AuthLevelEnum.Full;
        }

        protected override void ActionExecute(DataSetContainer data, SerializableDictionary<string, string> options)
        {
            // The context is taken from the base PatientInfo, not from the data argument, and its
            // key comes from the first PATIENT row.
            var tempContext = new RISContext { DSC = PatientInfo, PatientPK = PatientInfo.patientDetail.PATIENT[0].PATIENT_PERSON_KEY };
            var openWorklistAction = new OpenWorkList(tempContext);
            var args = FillArguments(options);

            openWorklistAction.Initialize(args);

            // force action to run on maincontext thread, if we are running on another thread
            if (RISShellView.getInstance().InvokeRequired)
            {
                // Invoke is synchronous, so ActionExecute returns only after the worklist action
                // has finished on the UI thread.
                RISShellView.getInstance().Invoke(new System.Action(() => openWorklistAction.DoAction()));
            }
            else
            {
                openWorklistAction.DoAction();
            }
        }
        
        private Dictionary<string, string> FillArguments(SerializableDictionary<string, string> options)
        {
            var args = new Dictionary<string, string> {  { "Action", "OpenWorkList" } };
            // The configured worklist is the default. The PatientSearchWL option, when present,
            // replaces it.
            var worklistName = GUIConfiguration.getInstance().ExternalActivationPatientSearchToLoad;

            if (options.ContainsKey("PatientSearchWL"))
                worklistName = options["PatientSearchWL"];
            
            args.Add("WorklistName", worklistName);
            args.Add("NavBar", "PatientMode");
            args.Add("FilterColumnName", "PATIENT_PERSON_KEY");
            // PullContextFromShell is false, and the context is passed to the OpenWorkList
            // constructor.
            args.Add("PullContextFromShell", "false");
            return args;
        }
    }
}
