// Part of the Infragistics stand-in: replacement texts for the controls' own strings (context menu items and the like).
using System.Collections.Generic;

namespace Infragistics.Shared
{
    public class ResourceCustomizer
    {
        private readonly Dictionary<string, string> mStrings = new Dictionary<string, string>();

        public void SetCustomizedString(string name, string value)
        {
            mStrings[name] = value;
        }

        public string GetCustomizedString(string name)
        {
            string value;
            return mStrings.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The customized text of a string, or the given default.</summary>
        public string GetString(string name, string defaultValue)
        {
            return GetCustomizedString(name) ?? defaultValue;
        }
    }
}
