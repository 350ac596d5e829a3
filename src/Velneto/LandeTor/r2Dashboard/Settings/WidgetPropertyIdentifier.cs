namespace Velneto.LandeTor.r2Dashboard.Settings
{
    /// <summary>
    /// The appearance settings a widget keeps with the saved dashboard.
    /// </summary>
    public enum WidgetPropertyIdentifier
    {
        ShowValues,
        ShowGridLines,
        LineThickness
    }
}
