namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// A screen or control that keeps scheduling settings, so another one can start from them.
    /// </summary>
    public interface ISchedulingSettingsStateContainer
    {
        SchedulingSettingsState SchedulingSettingsState { get; set; }
    }
}
