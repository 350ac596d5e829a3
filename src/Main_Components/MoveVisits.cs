using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components
{
    /// <summary>
    /// Screen for moving visits of a patient. Like MergePatient, it works on the patient of
    /// mContext, which TabFocusOrCreate hands over from the shell when the screen is focused.
    /// </summary>
    public class MoveVisits : RISForm
    {
        /// <summary>The context (patient) the screen works on.</summary>
        public DataWindowViewers.RISContext mContext = null;

        public MoveVisits()
        {
            this.Name = "MoveVisits";
            this.Text = "Move Visits";
        }
    }
}
