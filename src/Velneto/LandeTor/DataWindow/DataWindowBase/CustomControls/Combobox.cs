using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls
{
    /// <summary>
    /// The drop-down of DataWindows and forms: a list of lookup rows, keyed by ValueMember.
    /// </summary>
    public class Combobox : ComboBox
    {
        /// <summary>
        /// Set while a container takes its DataWindow's controls away: the drop-down then shows
        /// no messages about the value it loses.
        /// </summary>
        public static bool SupressMessagesOnDWCRemoval = false;

        /// <summary>
        /// When true, a value loaded from the data stays shown even if its lookup row is
        /// inactive.
        /// </summary>
        public bool AllowDefaultsToAddInactiveItems { get; set; }
    }
}
