namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Shortcuts
{
    /// <summary>
    /// A control that answers to a keyboard shortcut of its own ("Ctrl+Shift+S"); the shell does
    /// not handle a key combination that such a control of the active screen uses.
    /// </summary>
    public interface IShortcutsProvider
    {
        string getShortCutKey();
    }
}
