using System.Drawing;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// The colours of the scheduling calendars: which colour column of the AvailabilityIndicator
    /// lookup the time slots take, and the colours of booked and closed slots.
    /// </summary>
    public class SchColors
    {
        private static readonly SchColors mInstance = new SchColors();

        public static SchColors GetInstance()
        {
            return mInstance;
        }

        public string IndicatorColorColumn
        {
            get { return "ONLINE_RGB_COLOR"; }
        }
    }
}
