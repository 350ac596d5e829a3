using System;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// Asks the program to distribute a screened patient's report.
    /// </summary>
    public class DistributeMassReportEventArgs : EventArgs
    {
        public decimal PersonKey { get; set; }

        public string PatientID { get; set; }

        public string PatientFullName { get; set; }

        public decimal ReportKey { get; set; }

        public decimal StatusKey { get; set; }
    }
}
