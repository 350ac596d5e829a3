using Velneto.LandeTor.r2Common.EventArguments;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    ///this event is fired everytime that some values changed on filter.
    ///This event will NOT refresh worklist. The event will be fired even when the user select the same date in
    ///the calendar.
    public delegate void FilterPerformedDelegate(object sender, PerformedFilterEventArgs args);
}
