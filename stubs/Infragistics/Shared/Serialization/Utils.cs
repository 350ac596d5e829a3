// Part of the Infragistics stand-in: helpers that write object properties into serialization info.
using System.Runtime.Serialization;

namespace Infragistics.Shared.Serialization
{
    public static class Utils
    {
        /// <summary>Adds a property value under its name (null values are left out).</summary>
        public static void SerializeProperty(SerializationInfo info, string name, object value)
        {
            if (value != null) info.AddValue(name, value);
        }
    }
}
