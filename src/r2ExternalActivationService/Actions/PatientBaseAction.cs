using System;
using Velneto.LandeTor.Datastore.WebReference;
using SerializationTools;

namespace r2ExternalActivationService.Actions
{
    /// <summary>
    /// An action about the patient that the request carries: it runs only for a signed in user
    /// with the action's permission, and only with patient data.
    /// </summary>
    internal abstract class PatientBaseAction : IAction
    {
        /// <summary>
        /// The request's data, holding the patient.
        /// </summary>
        protected DataSetContainer PatientInfo { get; private set; }

        public void Execute(DataSetContainer data, SerializableDictionary<string, string> options)
        {
            if (data == null || data.patientDetail == null || data.patientDetail.PATIENT.Count == 0)
            {
                throw new ArgumentException("The request carries no patient");
            }
            if (!PermissionsAreValid())
            {
                throw new UnauthorizedAccessException("The signed in user may not run " + GetType().Name);
            }
            PatientInfo = data;
            ActionExecute(data, options ?? new SerializableDictionary<string, string>());
        }

        protected abstract bool PermissionsAreValid();

        protected abstract void ActionExecute(DataSetContainer data, SerializableDictionary<string, string> options);
    }
}
