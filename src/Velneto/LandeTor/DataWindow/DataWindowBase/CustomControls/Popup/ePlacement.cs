namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup
{
    /// <summary>
    /// Where a search box shows its list of matches.
    /// </summary>
    public enum ePlacement
    {
        BottomLeft,
        BottomRight,
        Bottom,
        alignBottomLeft,
        PanelDataWindow
    }
}
