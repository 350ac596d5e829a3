using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettings
{
    /// <summary>
    /// The button that opens a screen's scheduling settings; the screen handles its Click.
    /// </summary>
    public class OpenSchedulingSettingsButton : Button
    {
        public OpenSchedulingSettingsButton()
        {
            Text = "Scheduling Settings";
        }
    }
}
