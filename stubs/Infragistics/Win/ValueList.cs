// Part of the Infragistics stand-in: a list of values with display texts, used by grid columns, filters and editors.
using System;
using System.Collections.Generic;

namespace Infragistics.Win
{
    public enum ValueListSortStyle { None, Ascending, Descending, AscendingByValue, DescendingByValue }

    public class ValueList : IValueList, Infragistics.Shared.IKeyedSubObject
    {
        private readonly ValueListItemsCollection mItems = new ValueListItemsCollection();
        private Appearance mAppearance;

        public ValueList()
        {
        }

        public ValueList(string key)
        {
            Key = key;
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public virtual ValueListItemsCollection ValueListItems { get { return mItems; } }
        public ValueListDisplayStyle DisplayStyle { get; set; }
        public ScaleImage ScaleItemImage { get; set; }
        public ValueListSortStyle SortStyle { get; set; }
        public int MaxDropDownItems { get; set; }
        public int SelectedIndex { get; set; } = -1;
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }

        public ValueListItem SelectedItem
        {
            get { IList<ValueListItem> items = GetItems(); return SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null; }
        }

        public ValueListItem FindByDataValue(object dataValue)
        {
            foreach (ValueListItem item in GetItems())
            {
                if (ValuesEqual(item.DataValue, dataValue)) return item;
            }
            return null;
        }

        public virtual string GetText(object dataValue)
        {
            ValueListItem item = FindByDataValue(dataValue);
            return item == null ? null : item.DisplayText;
        }

        public string GetText(object dataValue, ref int index)
        {
            ValueListItem item = FindByDataValue(dataValue);
            index = item == null ? -1 : GetItems().IndexOf(item);
            return item == null ? null : item.DisplayText;
        }

        public virtual object GetValue(string text)
        {
            foreach (ValueListItem item in GetItems())
            {
                if (string.Equals(item.DisplayText, text, StringComparison.CurrentCultureIgnoreCase)) return item.DataValue;
            }
            return null;
        }

        public object GetValue(int index)
        {
            IList<ValueListItem> items = GetItems();
            return index >= 0 && index < items.Count ? items[index].DataValue : null;
        }

        public virtual IList<ValueListItem> GetItems()
        {
            List<ValueListItem> items = new List<ValueListItem>(mItems);
            // In this stub, AscendingByValue and DescendingByValue match no case and leave the
            // items in the order they were added, unlike Infragistics, which sorts them by their
            // data values.
            switch (SortStyle)
            {
                case ValueListSortStyle.Ascending: items.Sort((a, b) => string.Compare(a.DisplayText, b.DisplayText, StringComparison.CurrentCulture)); break;
                case ValueListSortStyle.Descending: items.Sort((a, b) => string.Compare(b.DisplayText, a.DisplayText, StringComparison.CurrentCulture)); break;
            }
            return items;
        }

        /// <summary>Compares data values loosely: numbers of different types and DBNull/null count as equal when they stand for the same value.</summary>
        internal static bool ValuesEqual(object a, object b)
        {
            if (a == null || a is DBNull) return b == null || b is DBNull;
            if (b == null || b is DBNull) return false;
            if (a.Equals(b)) return true;
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string))
            {
                try { return Convert.ToDecimal(a) == Convert.ToDecimal(b); } catch (Exception) { return false; }
            }
            return string.Equals(a.ToString(), b.ToString(), StringComparison.Ordinal);
        }
    }
}
