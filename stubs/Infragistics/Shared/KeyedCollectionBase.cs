// Part of the Infragistics stand-in: the list base of the keyed collections (bands, columns, tools, tabs, panes ...), indexed by position or key.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Infragistics.Shared
{
    public interface IKeyedSubObject
    {
        string Key { get; }
    }

    public abstract class KeyedCollectionBase<T> : IEnumerable<T> where T : class, IKeyedSubObject
    {
        protected readonly List<T> mItems = new List<T>();

        /// <summary>Raised after the content changes.</summary>
        internal event EventHandler CollectionChanged;

        public int Count { get { return mItems.Count; } }

        public virtual T this[int index] { get { return mItems[index]; } }

        /// <summary>The item with this key (case-insensitive), or an exception when there is none.</summary>
        public virtual T this[string key]
        {
            get
            {
                T item = Find(key);
                if (item == null) throw new ArgumentException("Key not found: " + key, "key");
                return item;
            }
        }

        public T Find(string key)
        {
            if (key == null) return null;
            foreach (T item in mItems)
            {
                if (string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase)) return item;
            }
            return null;
        }

        public bool Exists(string key)
        {
            return Find(key) != null;
        }

        public bool Contains(T item)
        {
            return mItems.Contains(item);
        }

        public int IndexOf(T item)
        {
            return mItems.IndexOf(item);
        }

        public int IndexOf(string key)
        {
            T item = Find(key);
            return item == null ? -1 : mItems.IndexOf(item);
        }

        public T[] All
        {
            get { return mItems.ToArray(); }
        }

        public void CopyTo(T[] array, int index)
        {
            mItems.CopyTo(array, index);
        }

        protected internal virtual void InternalAdd(T item)
        {
            mItems.Add(item);
            OnChanged();
        }

        protected internal virtual void InternalInsert(int index, T item)
        {
            mItems.Insert(Math.Max(0, Math.Min(index, mItems.Count)), item);
            OnChanged();
        }

        protected internal virtual bool InternalRemove(T item)
        {
            bool removed = mItems.Remove(item);
            if (removed) OnChanged();
            return removed;
        }

        protected internal virtual void InternalClear()
        {
            mItems.Clear();
            OnChanged();
        }

        protected void OnChanged()
        {
            if (CollectionChanged != null) CollectionChanged(this, EventArgs.Empty);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return mItems.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal static class ListExtensions
    {
        public static List<T> ToList<T>(this List<T> list)
        {
            return new List<T>(list);
        }
    }
}
