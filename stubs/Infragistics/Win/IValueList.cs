// Part of the Infragistics stand-in: what a grid column or editor asks of its value list (data value <-> display text).
using System.Collections.Generic;

namespace Infragistics.Win
{
    public interface IValueList
    {
        /// <summary>The text shown for a data value, or null when the list has no such value.</summary>
        string GetText(object dataValue);

        /// <summary>The data value for a shown text, or null when no item shows it.</summary>
        object GetValue(string text);

        /// <summary>The items to offer in a drop-down.</summary>
        IList<ValueListItem> GetItems();
    }
}
