namespace Velneto.LandeTor.Lib.Dashboard
{
    /// <summary>
    /// How a dashboard filter compares its values with the data: a date range, or a list of keys
    /// the value must equal (or start with).
    /// </summary>
    public enum WidgetFilterType
    {
        Date,
        StringEqualTo,
        StringStartsWith,
        EQUALS,
        ONE_OF
    }
}
