using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Display names of enum values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's description (its Description attribute, else its name with spaces before
        /// capitals), translated.
        /// </summary>
        public static string GetTranslatedName(this Enum aValue)
        {
            string name = aValue.ToString();
            FieldInfo field = aValue.GetType().GetField(name);
            DescriptionAttribute description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            string text = description != null ? description.Description : System.Text.RegularExpressions.Regex.Replace(name, "(?<=[a-z])(?=[A-Z])", " ");
            return GUIIntercept.ApplyTranslation(text);
        }

        /// <summary>
        /// The translated names of all the values of the value's enum type, in declaration order.
        /// </summary>
        public static List<string> GetTranslatedNames(this Enum aValue)
        {
            List<string> names = new List<string>();
            foreach (Enum value in Enum.GetValues(aValue.GetType()))
            {
                string name = value.GetTranslatedName();
                if (!names.Contains(name))
                {
                    names.Add(name);
                }
            }
            return names;
        }
    }
}
