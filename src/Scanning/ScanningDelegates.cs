/*
 * Declares scanning delegates for a context change and a workstation lock change.
 */
namespace Velneto.LandeTor.UI.Scanning
{
    public delegate void ContextChangedEventHandler();

    public delegate void WorkstationLockedUnlockedEventHandler(bool locked);
}
