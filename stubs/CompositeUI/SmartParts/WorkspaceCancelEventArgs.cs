// Stand-in for CAB's WorkspaceCancelEventArgs: lets a handler stop a smart part from closing.
using System.ComponentModel;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public class WorkspaceCancelEventArgs : CancelEventArgs
    {
        public WorkspaceCancelEventArgs(object smartPart)
        {
            SmartPart = smartPart;
        }

        public object SmartPart { get; private set; }
    }
}
