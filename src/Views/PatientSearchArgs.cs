using System;

namespace Velneto.LandeTor.UI.Views
{
    /// <summary>
    /// Arguments of the shell's "DoShowPatientSearch" event: the text typed in the toolbar
    /// search box, searched at once when the search window opens.
    /// </summary>
    public class PatientSearchArgs : EventArgs
    {
        public string earlySearchString = string.Empty;
    }
}
