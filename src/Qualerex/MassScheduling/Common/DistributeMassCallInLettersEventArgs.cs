using System;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// Asks the program to distribute the call-in letters of scheduled screening steps; it says
    /// back whether it did.
    /// </summary>
    public class DistributeMassCallInLettersEventArgs : EventArgs
    {
        public decimal SGTypeKey { get; set; }

        public decimal[] SPSIDs { get; set; }

        /// <summary>
        /// Let the user choose delivery method, recipient and copies.
        /// </summary>
        public bool showForm { get; set; }

        public bool isBatch { get; set; }

        public bool reGenerate { get; set; }

        public decimal DeliveryMethod { get; set; }

        public string SendTo { get; set; }

        public int Copies { get; set; }

        public bool Distributed { get; set; }
    }
}
