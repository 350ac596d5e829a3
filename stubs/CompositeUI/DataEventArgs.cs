// Stand-in for CAB's DataEventArgs: event arguments that carry one value.
using System;

namespace Microsoft.Practices.CompositeUI
{
    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData data)
        {
            Data = data;
        }

        public TData Data { get; private set; }
    }
}
