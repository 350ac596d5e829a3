// Stand-in for CAB's Controller: a class whose command handlers and subscriptions live in a work item.
namespace Microsoft.Practices.CompositeUI
{
    public class Controller
    {
        /// <summary>
        /// Set by the work item when the controller is added to its Items.
        /// </summary>
        public WorkItem WorkItem { get; set; }

        protected State State
        {
            get { return WorkItem == null ? null : WorkItem.State; }
        }
    }
}
