namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor
{
    /// <summary>
    /// A worklist context-menu item that builds its own sub-items; a shell action names the
    /// extender and calls Initialize when the menu is about to show.
    /// </summary>
    public interface IContextMenuExtender
    {
        void Initialize();
    }
}
