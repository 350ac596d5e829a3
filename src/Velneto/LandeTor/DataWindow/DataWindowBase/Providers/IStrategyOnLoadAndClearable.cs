namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers
{
    /// <summary>
    /// A strategy that sets itself up each time its window is loaded (OnLoad, instead of a
    /// PerformStrategy call) and lets go of its state when the window is cleared.
    /// </summary>
    public interface IStrategyOnLoadAndClearable : IStrategy
    {
        void OnLoad();

        void ClearState();
    }
}
