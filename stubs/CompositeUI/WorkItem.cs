// Stand-in for CAB's WorkItem: a container of items, services, state, commands, workspaces and child
// work items. Objects added to Items are built up: [CommandHandler] methods, [EventSubscription] methods,
// [EventPublication] events and [ServiceDependency] properties are wired, and the workspaces they hold are
// registered by name.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Microsoft.Practices.CompositeUI
{
    public class WorkItem : IDisposable
    {
        private readonly Dictionary<object, List<Action>> mTearDowns = new Dictionary<object, List<Action>>();
        private WorkItem mParent;
        private ManagedObjectCollection<EventTopic> mEventTopics;

        public WorkItem()
        {
            ID = Guid.NewGuid().ToString();
            State = new State(ID);
            Services = new ServiceCollection(this);
            Items = new ManagedObjectCollection<object>(this, BuildUp, TearDown);
            Commands = new ManagedObjectCollection<Command>(this, null, null, name => new Command(name), wi => wi.Commands);
            WorkItems = new ManagedObjectCollection<WorkItem>(this, wi => wi.Parent = this, wi => wi.Terminate());
            Workspaces = new ManagedObjectCollection<IWorkspace>(this, null, null);
            Status = WorkItemStatus.Inactive;
        }

        public string ID { get; set; }

        public WorkItemStatus Status { get; private set; }

        public WorkItem Parent
        {
            get { return mParent; }
            set { mParent = value; }
        }

        public WorkItem RootWorkItem
        {
            get { return mParent == null ? this : mParent.RootWorkItem; }
        }

        public ManagedObjectCollection<object> Items { get; private set; }

        public ServiceCollection Services { get; private set; }

        public State State { get; private set; }

        public ManagedObjectCollection<Command> Commands { get; private set; }

        public ManagedObjectCollection<WorkItem> WorkItems { get; private set; }

        public ManagedObjectCollection<IWorkspace> Workspaces { get; private set; }

        /// <summary>
        /// Event topics are global: they all live in the root work item.
        /// </summary>
        public ManagedObjectCollection<EventTopic> EventTopics
        {
            get
            {
                WorkItem root = RootWorkItem;
                if (root.mEventTopics == null)
                {
                    root.mEventTopics = new ManagedObjectCollection<EventTopic>(root, null, null, name => new EventTopic(name));
                }
                return root.mEventTopics;
            }
        }

        public event EventHandler RunStarted;
        public event EventHandler Terminating;

        public void Run()
        {
            Status = WorkItemStatus.Active;
            OnRunStarted();
            RunStarted?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnRunStarted()
        {
        }

        public void Activate()
        {
            // Only the status changes in this stub, unlike CAB, where activating a work item also
            // raises its Activating and Activated events.
            Status = WorkItemStatus.Active;
        }

        public void Deactivate()
        {
            // Only the status changes here as well, unlike CAB, where deactivating raises
            // Deactivating and Deactivated events.
            Status = WorkItemStatus.Inactive;
        }

        /// <summary>
        /// Ends the work item: its child work items are terminated and every item is torn down and removed.
        /// </summary>
        public void Terminate()
        {
            if (Status == WorkItemStatus.Terminated)
            {
                return;
            }
            Terminating?.Invoke(this, EventArgs.Empty);
            foreach (WorkItem child in new List<WorkItem>(WorkItems.Values))
            {
                WorkItems.Remove(child);
            }
            foreach (object item in new List<object>(Items.Values))
            {
                Items.Remove(item);
            }
            // Only Terminating is raised, at the start, unlike CAB, which also raises a Terminated
            // event once the work item has ended.
            Status = WorkItemStatus.Terminated;
        }

        public void Dispose()
        {
            Terminate();
        }

        /// <summary>
        /// Wires an object into this work item (what Items.Add does).
        /// </summary>
        public void BuildUp(object item)
        {
            if (item == null || mTearDowns.ContainsKey(item))
            {
                return;
            }
            List<Action> tearDown = new List<Action>();
            mTearDowns[item] = tearDown;

            Controller controller = item as Controller;
            if (controller != null)
            {
                controller.WorkItem = this;
            }

            Type type = item.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            foreach (PropertyInfo property in type.GetProperties(flags))
            {
                ServiceDependencyAttribute dependency = (ServiceDependencyAttribute)Attribute.GetCustomAttribute(property, typeof(ServiceDependencyAttribute));
                if (dependency != null && property.CanWrite)
                {
                    Type wanted = dependency.Type ?? property.PropertyType;
                    object value = typeof(WorkItem).IsAssignableFrom(wanted) ? this : Services.Get(wanted, dependency.EnsureExists);
                    property.SetValue(item, value, null);
                }
            }

            foreach (MethodInfo method in type.GetMethods(flags))
            {
                foreach (CommandHandlerAttribute handler in method.GetCustomAttributes(typeof(CommandHandlerAttribute), true))
                {
                    Command command = Commands[handler.CommandName];
                    EventHandler callback = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), item, method);
                    command.ExecuteAction += callback;
                    tearDown.Add(() => command.ExecuteAction -= callback);
                }
                foreach (EventSubscriptionAttribute subscription in method.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                {
                    EventTopic topic = EventTopics[subscription.Topic];
                    topic.AddSubscription(item, method, this, subscription.Thread);
                    tearDown.Add(() => topic.RemoveSubscription(item, method));
                }
            }

            foreach (EventInfo eventInfo in type.GetEvents(flags))
            {
                foreach (EventPublicationAttribute publication in eventInfo.GetCustomAttributes(typeof(EventPublicationAttribute), true))
                {
                    EventTopic topic = EventTopics[publication.Topic];
                    topic.AddPublication(item, eventInfo, this, publication.Scope);
                    tearDown.Add(() => topic.RemovePublication(item, eventInfo));
                }
            }

            Control control = item as Control;
            if (control != null)
            {
                RegisterWorkspaces(control, tearDown);
            }
        }

        private void RegisterWorkspaces(Control parent, List<Action> tearDown)
        {
            foreach (Control child in parent.Controls)
            {
                IWorkspace workspace = child as IWorkspace;
                if (workspace != null && !string.IsNullOrEmpty(child.Name) && !Workspaces.Contains(child.Name))
                {
                    string name = child.Name;
                    Workspaces.Add(workspace, name);
                    tearDown.Add(() => Workspaces.Remove(workspace));
                }
                RegisterWorkspaces(child, tearDown);
            }
        }

        /// <summary>
        /// Unwires an object that leaves this work item.
        /// </summary>
        public void TearDown(object item)
        {
            List<Action> tearDown;
            if (item != null && mTearDowns.TryGetValue(item, out tearDown))
            {
                mTearDowns.Remove(item);
                foreach (Action action in tearDown)
                {
                    action();
                }
            }
        }
    }
}
