// Part of the Infragistics stand-in: the items of a value list.
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Win
{
    public class ValueListItemsCollection : IEnumerable<ValueListItem>
    {
        private readonly List<ValueListItem> mItems = new List<ValueListItem>();

        public int Count { get { return mItems.Count; } }
        public ValueListItem this[int index] { get { return mItems[index]; } }
        public object[] All { get { return mItems.ToArray(); } }

        public ValueListItem Add(ValueListItem item)
        {
            item.Index = mItems.Count;
            mItems.Add(item);
            return item;
        }

        public ValueListItem Add(object dataValue)
        {
            return Add(new ValueListItem(dataValue));
        }

        public ValueListItem Add(object dataValue, string displayText)
        {
            return Add(new ValueListItem(dataValue, displayText));
        }

        public void AddRange(ValueListItem[] items)
        {
            foreach (ValueListItem item in items) Add(item);
        }

        public void Insert(int index, ValueListItem item)
        {
            mItems.Insert(index, item);
            Renumber();
        }

        public void Remove(ValueListItem item)
        {
            mItems.Remove(item);
            Renumber();
        }

        public void RemoveAt(int index)
        {
            mItems.RemoveAt(index);
            Renumber();
        }

        public void Clear()
        {
            mItems.Clear();
        }

        public bool Contains(ValueListItem item)
        {
            return mItems.Contains(item);
        }

        public int IndexOf(ValueListItem item)
        {
            return mItems.IndexOf(item);
        }

        public void CopyTo(ValueListItem[] array, int index)
        {
            mItems.CopyTo(array, index);
        }

        private void Renumber()
        {
            for (int i = 0; i < mItems.Count; i++) mItems[i].Index = i;
        }

        public IEnumerator<ValueListItem> GetEnumerator()
        {
            return new List<ValueListItem>(mItems).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
