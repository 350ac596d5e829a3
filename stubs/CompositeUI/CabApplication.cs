// Stand-in for CAB's CabApplication: makes the root work item, lets the application add services, runs the
// work item and then starts the application.
using System;

namespace Microsoft.Practices.CompositeUI
{
    public abstract class CabApplication<TWorkItem> where TWorkItem : WorkItem, new()
    {
        public TWorkItem RootWorkItem { get; private set; }

        public void Run()
        {
            RootWorkItem = new TWorkItem();
            AddServices();
            OnRootWorkItemInitialized();
            RootWorkItem.Run();
            Start();
        }

        /// <summary>
        /// Registers the application's services in the root work item.
        /// </summary>
        protected virtual void AddServices()
        {
        }

        protected virtual void OnRootWorkItemInitialized()
        {
        }

        protected abstract void Start();
    }
}
