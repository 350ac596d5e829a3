using System;
using System.Collections.Generic;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// Named values attached to an action button by the screen that hosts it (for example the
    /// addendum settings of the diagnose screen's Addendum button). Names are case-insensitive.
    /// </summary>
    public class ExtendedPropertyProvider
    {
        private readonly Dictionary<string, object> mProperties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Sets the value, adding the property when it is new.</summary>
        public void AddOrUpdateProperty(string name, object value)
        {
            mProperties[name] = value;
        }

        /// <summary>The value of the property, or null when it was never set.</summary>
        public object GetPropertyValue(string name)
        {
            object value;
            return name != null && mProperties.TryGetValue(name, out value) ? value : null;
        }
    }
}
