// Stand-in for CAB's State: the named values a work item shares with its items.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI
{
    public class State
    {
        private readonly Dictionary<string, object> mValues = new Dictionary<string, object>();

        public State(string id)
        {
            ID = id;
        }

        public string ID { get; private set; }

        public bool HasChanges { get; set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        public object this[string key]
        {
            get
            {
                object value;
                return mValues.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                object old = this[key];
                mValues[key] = value;
                HasChanges = true;
                StateChanged?.Invoke(this, new StateChangedEventArgs(key, value, old));
            }
        }

        public int Count
        {
            get { return mValues.Count; }
        }

        public ICollection<string> Keys
        {
            get { return mValues.Keys; }
        }

        public bool Contains(string key)
        {
            return mValues.ContainsKey(key);
        }

        public void Remove(string key)
        {
            object old = this[key];
            if (mValues.Remove(key))
            {
                HasChanges = true;
                StateChanged?.Invoke(this, new StateChangedEventArgs(key, null, old));
            }
        }
    }
}
