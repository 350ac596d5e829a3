// Part of the Infragistics stand-in: the tabs of a tab control.
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinTabControl
{
    public class UltraTabsCollection : KeyedCollectionBase<UltraTab>
    {
        private readonly UltraTabControl mControl;

        internal UltraTabsCollection(UltraTabControl control)
        {
            mControl = control;
        }

        public UltraTab Add()
        {
            return Add(null, null);
        }

        public UltraTab Add(string key)
        {
            return Add(key, key);
        }

        public UltraTab Add(string key, string text)
        {
            UltraTab tab = new UltraTab(key, text);
            Add(tab);
            return tab;
        }

        public int Add(UltraTab tab)
        {
            tab.mControl = mControl;
            InternalAdd(tab);
            mControl.AttachPage(tab);
            mControl.OnTabsChanged();
            return Count - 1;
        }

        public void AddRange(UltraTab[] tabs)
        {
            foreach (UltraTab t in tabs) Add(t);
        }

        public UltraTab Insert(int index, string key, string text)
        {
            UltraTab tab = new UltraTab(key, text) { mControl = mControl };
            InternalInsert(index, tab);
            mControl.AttachPage(tab);
            mControl.OnTabsChanged();
            return tab;
        }

        public void Remove(UltraTab tab)
        {
            if (!InternalRemove(tab)) return;
            mControl.DetachPage(tab);
            tab.mControl = null;
            mControl.OnTabsChanged();
        }

        public void Remove(string key)
        {
            Remove(Find(key));
        }

        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public void Clear()
        {
            foreach (UltraTab t in this) Remove(t);
        }
    }
}
