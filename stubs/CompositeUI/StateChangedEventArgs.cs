// Stand-in for CAB's StateChangedEventArgs.
using System;

namespace Microsoft.Practices.CompositeUI
{
    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(string key, object newValue, object oldValue)
        {
            Key = key;
            NewValue = newValue;
            OldValue = oldValue;
        }

        public string Key { get; private set; }
        public object NewValue { get; private set; }
        public object OldValue { get; private set; }
    }
}
