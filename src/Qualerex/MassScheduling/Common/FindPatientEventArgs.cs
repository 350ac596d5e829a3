using System;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// Asks the program to open a patient.
    /// </summary>
    public class FindPatientEventArgs : EventArgs
    {
        public decimal PatientKey { get; set; }
    }
}
