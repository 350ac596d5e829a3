using System;
using Velneto.LandeTor.Datastore.WebReference;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// Asks the program to let the user pick a patient; AfterPatientSelected gets the patient's
    /// key and data.
    /// </summary>
    public class PatientSearchEventArgs : EventArgs
    {
        public bool ClosePatientSearchFormAfterSelection { get; set; }

        public Action<decimal, DataSetContainer> AfterPatientSelected { get; set; }
    }
}
