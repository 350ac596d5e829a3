// Part of the Infragistics stand-in: one data value and its display text in a value list.
namespace Infragistics.Win
{
    public class ValueListItem
    {
        private Appearance mAppearance;

        public ValueListItem()
        {
        }

        public ValueListItem(object dataValue) : this(dataValue, dataValue == null ? string.Empty : dataValue.ToString())
        {
        }

        public ValueListItem(object dataValue, string displayText)
        {
            DataValue = dataValue;
            DisplayText = displayText;
        }

        public object DataValue { get; set; }
        public string DisplayText { get; set; }
        public object Tag { get; set; }
        public bool Enabled { get; set; } = true;
        public int Index { get; internal set; }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }

        public override string ToString()
        {
            return DisplayText ?? string.Empty;
        }
    }
}
