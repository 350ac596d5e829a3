namespace Velneto.LandeTor.r2Dashboard.Settings
{
    /// <summary>
    /// One appearance setting of a widget: a bool or a number.
    /// </summary>
    public class WidgetProperty
    {
        public WidgetProperty(WidgetPropertyIdentifier aIdentifier, string aDisplayName, object aValue)
        {
            Identifier = aIdentifier;
            DisplayName = aDisplayName;
            Value = aValue;
        }

        public WidgetPropertyIdentifier Identifier { get; private set; }

        public string DisplayName { get; private set; }

        public object Value { get; set; }
    }
}
