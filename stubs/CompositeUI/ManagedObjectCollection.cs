// Stand-in for CAB's ManagedObjectCollection: the named objects of a work item (Items, Commands,
// WorkItems, Workspaces, EventTopics). Adding builds the object up into the work item, removing tears it down.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI
{
    public class ManagedObjectCollection<TItem> : IEnumerable<KeyValuePair<string, TItem>>
    {
        private readonly WorkItem mOwner;
        private readonly Action<TItem> mAdded;
        private readonly Action<TItem> mRemoved;
        private readonly Func<string, TItem> mFactory;
        private readonly Func<WorkItem, ManagedObjectCollection<TItem>> mParentLookup;
        private readonly Dictionary<string, TItem> mItems = new Dictionary<string, TItem>();
        private readonly List<string> mOrder = new List<string>();

        public ManagedObjectCollection(WorkItem owner, Action<TItem> added, Action<TItem> removed,
            Func<string, TItem> factory = null, Func<WorkItem, ManagedObjectCollection<TItem>> parentLookup = null)
        {
            mOwner = owner;
            mAdded = added;
            mRemoved = removed;
            mFactory = factory;
            mParentLookup = parentLookup;
        }

        public event EventHandler<DataEventArgs<TItem>> Added;
        public event EventHandler<DataEventArgs<TItem>> Removed;

        public int Count
        {
            get { return mItems.Count; }
        }

        public ICollection<TItem> Values
        {
            get
            {
                List<TItem> values = new List<TItem>();
                foreach (string id in mOrder)
                {
                    values.Add(mItems[id]);
                }
                return values;
            }
        }

        /// <summary>
        /// Gets the object with this id; collections that make their objects (Commands, EventTopics) create a
        /// missing one, after looking in the parent work items.
        /// </summary>
        public TItem this[string id]
        {
            get
            {
                TItem item = Get(id);
                if (item == null && mFactory != null)
                {
                    item = mFactory(id);
                    Add(item, id);
                }
                return item;
            }
        }

        public TItem Get(string id)
        {
            TItem item;
            if (id != null && mItems.TryGetValue(id, out item))
            {
                return item;
            }
            if (mParentLookup != null && mOwner.Parent != null)
            {
                return mParentLookup(mOwner.Parent).Get(id);
            }
            return default(TItem);
        }

        public T Get<T>(string id) where T : TItem
        {
            return (T)Get(id);
        }

        public bool Contains(string id)
        {
            return id != null && mItems.ContainsKey(id);
        }

        public T AddNew<T>() where T : TItem, new()
        {
            return AddNew<T>(null);
        }

        public T AddNew<T>(string id) where T : TItem, new()
        {
            T item = new T();
            Add(item, id);
            return item;
        }

        public TItem Add(TItem item)
        {
            return Add(item, null);
        }

        public TItem Add(TItem item, string id)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            string existing = IdOf(item);
            if (existing != null)
            {
                return item;
            }
            if (id == null)
            {
                id = Guid.NewGuid().ToString();
            }
            if (mItems.ContainsKey(id))
            {
                throw new ArgumentException("An object with this ID already exists: " + id);
            }
            mItems[id] = item;
            mOrder.Add(id);
            mAdded?.Invoke(item);
            Added?.Invoke(this, new DataEventArgs<TItem>(item));
            return item;
        }

        public void Remove(TItem item)
        {
            string id = IdOf(item);
            if (id == null)
            {
                return;
            }
            mItems.Remove(id);
            mOrder.Remove(id);
            mRemoved?.Invoke(item);
            Removed?.Invoke(this, new DataEventArgs<TItem>(item));
        }

        public ICollection<T> FindByType<T>()
        {
            List<T> found = new List<T>();
            foreach (TItem item in Values)
            {
                if (item is T)
                {
                    found.Add((T)(object)item);
                }
            }
            return found;
        }

        private string IdOf(TItem item)
        {
            foreach (KeyValuePair<string, TItem> pair in mItems)
            {
                if (ReferenceEquals(pair.Value, item))
                {
                    return pair.Key;
                }
            }
            return null;
        }

        public IEnumerator<KeyValuePair<string, TItem>> GetEnumerator()
        {
            List<KeyValuePair<string, TItem>> snapshot = new List<KeyValuePair<string, TItem>>();
            foreach (string id in mOrder)
            {
                snapshot.Add(new KeyValuePair<string, TItem>(id, mItems[id]));
            }
            return snapshot.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
