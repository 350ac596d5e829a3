/*
 * Turns an enum value into display text taken from its Description attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Velneto.LandeTor.Lib.util
{
    public static class EnumExtension
    {
        /// <summary>
        /// The value's [Description] text, else its name.
        /// </summary>
        public static string DisplayName(this Enum aValue)
        {
            // ToString yields a field name only for a single defined value. A flags combination
            // such as "A, B", or an undefined number, finds no field and that text is returned as
            // it is.
            FieldInfo wField = aValue.GetType().GetField(aValue.ToString());
            DescriptionAttribute wDescription = wField == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(wField, typeof(DescriptionAttribute));
            return wDescription != null ? wDescription.Description : aValue.ToString();
        }
    }
}
