// Stand-in for CAB's IWorkspace: a place in the shell that shows smart parts (views).
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    public interface IWorkspace
    {
        ReadOnlyCollection<object> SmartParts { get; }

        object ActiveSmartPart { get; }

        event EventHandler<WorkspaceEventArgs> SmartPartActivated;

        event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        void Show(object smartPart);

        void Show(object smartPart, ISmartPartInfo smartPartInfo);

        void Activate(object smartPart);

        void Hide(object smartPart);

        void Close(object smartPart);
    }
}
