namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer
{
    /// <summary>
    /// The day calendar of the modalities.
    /// </summary>
    public class DayViewControl : CalendarViewBase
    {
        protected override int VisibleDayCount
        {
            get { return 1; }
        }
    }
}
