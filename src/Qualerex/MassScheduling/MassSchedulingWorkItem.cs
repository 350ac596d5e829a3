/*
 * Root work item that adds a MassSchedulingActionController when the run starts, so its command
 * handlers are registered.
 */
using Qualerex.CompositeUI.Common;
using Microsoft.Practices.CompositeUI;

namespace Qualerex.MassScheduling
{
    public class MassSchedulingWorkItem : CustomRootWorkItem
    {
        protected override void OnRunStarted()
        {
            Items.AddNew<MassSchedulingActionController>();
        }
    }
}
