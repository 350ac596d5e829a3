using System;
using System.Collections.Generic;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Application-wide events by name ("DoRefreshWorklist", "StatusBarUpdate", ...): parts of the
    /// program subscribe to a name and others fire it without knowing each other.
    /// </summary>
    public class GlobalEventHandler
    {
        private static GlobalEventHandler mInstance;
        private static readonly object mLock = new object();

        private readonly Dictionary<string, List<EventHandler>> mHandlers = new Dictionary<string, List<EventHandler>>();

        private GlobalEventHandler()
        {
        }

        public static GlobalEventHandler getInstance()
        {
            if (mInstance == null)
            {
                lock (mLock)
                {
                    if (mInstance == null)
                    {
                        mInstance = new GlobalEventHandler();
                    }
                }
            }
            return mInstance;
        }

        /// <summary>
        /// Declares the names of events a part raises.
        /// </summary>
        public void Publish(object[] aEventNames)
        {
            lock (mHandlers)
            {
                foreach (object name in aEventNames)
                {
                    if (name != null && !mHandlers.ContainsKey(name.ToString()))
                    {
                        mHandlers[name.ToString()] = new List<EventHandler>();
                    }
                }
            }
        }

        public void Subscribe(string aEventName, EventHandler aHandler)
        {
            lock (mHandlers)
            {
                List<EventHandler> handlers;
                if (!mHandlers.TryGetValue(aEventName, out handlers))
                {
                    handlers = new List<EventHandler>();
                    mHandlers[aEventName] = handlers;
                }
                if (!handlers.Contains(aHandler))
                {
                    handlers.Add(aHandler);
                }
            }
        }

        /// <summary>
        /// Removes every handler of the subscriber (the object whose methods handle the event).
        /// </summary>
        public void UnSubscribe(string aEventName, object aSubscriber)
        {
            lock (mHandlers)
            {
                List<EventHandler> handlers;
                if (mHandlers.TryGetValue(aEventName, out handlers))
                {
                    handlers.RemoveAll(h => ReferenceEquals(h.Target, aSubscriber) || h.Equals(aSubscriber));
                }
            }
        }

        public object FireEvent(string aEventName)
        {
            return FireEvent(aEventName, EventArgs.Empty);
        }

        /// <summary>
        /// Calls the subscribers of the event, in the order they subscribed, with the arguments;
        /// returns the arguments.
        /// </summary>
        public object FireEvent(string aEventName, EventArgs aArgs)
        {
            EventHandler[] handlers;
            lock (mHandlers)
            {
                List<EventHandler> list;
                if (!mHandlers.TryGetValue(aEventName, out list) || list.Count == 0)
                {
                    return aArgs;
                }
                handlers = list.ToArray();
            }
            foreach (EventHandler handler in handlers)
            {
                handler(this, aArgs ?? EventArgs.Empty);
            }
            return aArgs;
        }
    }
}
