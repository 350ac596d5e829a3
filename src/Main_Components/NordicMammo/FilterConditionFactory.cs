/*
 * Builds the filter condition panel that matches a field, either from the field's exact CLR type
 * or by rebuilding a saved panel from XML. For XML, the "Type" element names the panel class to
 * create. Any unmatched type or unusable XML yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class FilterConditionFactory
    {
        /// <summary>
        /// Only exact matches of decimal, DateTime, string and char are recognised, so an int or a
        /// nullable decimal returns null.
        /// </summary>
        public static FilterConditionPanel GetFilterConditionPanel(Type fieldType, bool setupOptions, MammoFilterField relatedField)
        {
            if (fieldType == typeof(decimal))
                return new DecimalCondition(setupOptions, relatedField);
            if (fieldType == typeof(DateTime))
                return new DateCondition(setupOptions, relatedField);
            if (fieldType == typeof(String))
                return new StringCondition(setupOptions, relatedField);
            if (fieldType == typeof(Char))
                return new CharCondition(setupOptions, relatedField);
            return null;
        }

        public static FilterConditionPanel GetFilterConditionPanel(XElement serializationInfo, bool setupOptions)
        {
            // Every descendant is keyed by its element name, including nested ones, so a repeated
            // name makes ToDictionary throw.
            Dictionary<string,string> entryValues = serializationInfo.Descendants().ToDictionary(e => e.Name.ToString(), e => e.Value);
            if (entryValues.ContainsKey("Type"))
            {
                // The named class needs a constructor taking this dictionary and the bool, and
                // "as" turns a non-panel instance into null.
                FilterConditionPanel returnValue = Activator.CreateInstance(Type.GetType(entryValues["Type"]),entryValues,setupOptions) as FilterConditionPanel;
                if (returnValue != null) return returnValue;
            }
            return null;
        }
    }
}
