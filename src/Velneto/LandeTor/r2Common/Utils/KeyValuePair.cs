namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// A key with a value, for pick lists (bound by Key and Value) and for remembering removed
    /// rows.
    /// </summary>
    public class KeyValuePair
    {
        public KeyValuePair(object aKey, object aValue)
        {
            Key = aKey;
            Value = aValue;
        }

        public object Key { get; set; }

        public object Value { get; set; }

        /// <summary>The value as text.</summary>
        public string value
        {
            get { return Value == null ? null : Value.ToString(); }
        }

        public override string ToString()
        {
            return Value == null ? string.Empty : Value.ToString();
        }
    }
}
