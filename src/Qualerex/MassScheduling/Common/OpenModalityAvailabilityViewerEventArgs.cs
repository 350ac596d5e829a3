using System;
using System.Collections.Generic;

namespace Qualerex.MassScheduling.Common
{
    /// <summary>
    /// Asks the program to show when the modalities are free for a procedure; the start and the
    /// resource the user picked come back in the Selected properties.
    /// </summary>
    public class OpenModalityAvailabilityViewerEventArgs : EventArgs
    {
        public List<string> lsModalities { get; set; }

        public decimal duration { get; set; }

        public decimal spsCodeKey { get; set; }

        public decimal screenGroupTypeKey { get; set; }

        public DateTime SelectedStartDate { get; set; }

        public string SelectedOwnerKey { get; set; }
    }
}
