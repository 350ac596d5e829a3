// Stand-in for CAB's EventTopic: a named event of the event broker. Publishers' events and Fire calls reach
// the subscribers within the publication scope, on the thread each subscriber asked for.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    public class EventTopic
    {
        private readonly List<Subscription> mSubscriptions = new List<Subscription>();
        private readonly List<Publication> mPublications = new List<Publication>();

        public EventTopic(string name)
        {
            Name = name;
            Enabled = true;
        }

        public string Name { get; private set; }

        public bool Enabled { get; set; }

        public void AddSubscription(object subscriber, MethodInfo method, WorkItem workItem, ThreadOption thread)
        {
            lock (mSubscriptions)
            {
                // The subscriber is held by a strong reference, so it stays reachable and keeps
                // receiving events until RemoveSubscription. CAB's EventTopic holds subscribers
                // through weak references.
                mSubscriptions.Add(new Subscription
                {
                    Subscriber = subscriber,
                    Method = method,
                    WorkItem = workItem,
                    Thread = thread,
                    Context = SynchronizationContext.Current
                });
            }
        }

        public void RemoveSubscription(object subscriber, MethodInfo method)
        {
            lock (mSubscriptions)
            {
                mSubscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber) && s.Method == method);
            }
        }

        public void AddPublication(object publisher, EventInfo eventInfo, WorkItem workItem, PublicationScope scope)
        {
            Publication publication = new Publication { Topic = this, Publisher = publisher, Event = eventInfo, WorkItem = workItem, Scope = scope };
            MethodInfo relay = typeof(Publication).GetMethod("Relay");
            publication.Handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, publication, relay);
            eventInfo.AddEventHandler(publisher, publication.Handler);
            mPublications.Add(publication);
        }

        public void RemovePublication(object publisher, EventInfo eventInfo)
        {
            foreach (Publication publication in mPublications.FindAll(p => ReferenceEquals(p.Publisher, publisher) && p.Event == eventInfo))
            {
                eventInfo.RemoveEventHandler(publisher, publication.Handler);
                mPublications.Remove(publication);
            }
        }

        /// <summary>
        /// Sends the event to every subscriber in scope: all of them (Global), those of the work item
        /// (WorkItem), or those of the work item and its children (Descendants).
        /// </summary>
        public void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            if (!Enabled)
            {
                return;
            }
            List<Subscription> targets;
            lock (mSubscriptions)
            {
                targets = mSubscriptions.FindAll(s => InScope(s.WorkItem, workItem, scope));
            }
            // A subscriber that throws ends this loop, and the TargetInvocationException reaches
            // the caller, so later subscribers are skipped. CAB's EventTopic instead calls the
            // remaining subscribers and then throws one EventTopicException holding all the
            // errors.
            foreach (Subscription subscription in targets)
            {
                object[] args = { sender, e };
                Subscription s = subscription;
                switch (s.Thread)
                {
                    case ThreadOption.Background:
                        ThreadPool.QueueUserWorkItem(state => s.Method.Invoke(s.Subscriber, args));
                        break;
                    case ThreadOption.UserInterface:
                        if (s.Context != null && s.Context != SynchronizationContext.Current)
                        {
                            s.Context.Send(state => s.Method.Invoke(s.Subscriber, args), null);
                        }
                        else
                        {
                            s.Method.Invoke(s.Subscriber, args);
                        }
                        break;
                    default:
                        s.Method.Invoke(s.Subscriber, args);
                        break;
                }
            }
        }

        private static bool InScope(WorkItem subscriberWorkItem, WorkItem publisherWorkItem, PublicationScope scope)
        {
            switch (scope)
            {
                case PublicationScope.WorkItem:
                    return subscriberWorkItem == publisherWorkItem;
                case PublicationScope.Descendants:
                    for (WorkItem w = subscriberWorkItem; w != null; w = w.Parent)
                    {
                        if (w == publisherWorkItem)
                        {
                            return true;
                        }
                    }
                    return false;
                default:
                    return true;
            }
        }

        private class Subscription
        {
            public object Subscriber;
            public MethodInfo Method;
            public WorkItem WorkItem;
            public ThreadOption Thread;
            public SynchronizationContext Context;
        }

        private class Publication
        {
            public EventTopic Topic;
            public object Publisher;
            public EventInfo Event;
            public WorkItem WorkItem;
            public PublicationScope Scope;
            public Delegate Handler;

            public void Relay(object sender, EventArgs e)
            {
                Topic.Fire(sender, e, WorkItem, Scope);
            }
        }
    }
}
