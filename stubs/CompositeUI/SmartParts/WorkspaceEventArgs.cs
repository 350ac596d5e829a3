// Stand-in for CAB's WorkspaceEventArgs: names the smart part an event of a workspace is about.
using System;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(object smartPart)
        {
            SmartPart = smartPart;
        }

        public object SmartPart { get; private set; }
    }
}
