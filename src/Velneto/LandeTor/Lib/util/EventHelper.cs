/*
 * Each registration splits a handler into its single delegates and records, for each one, its
 * source, event name, delegate type, method and target. That lets the matching delegate be rebuilt
 * later to detach it. Every access to the registry list happens under a lock on the list. Dead
 * entries, whose source or target has been collected, are pruned on registration and during bulk
 * removal. Events are looked up on the source's type and then its parent types, so non-public
 * events declared on a parent class are reachable.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Velneto.LandeTor.Lib.util
{
    /// <summary>
    /// Attaches and detaches event handlers by event name, through reflection, and remembers each
    /// attachment so that all of an object's handlers can be detached at once when it goes away.
    /// The source may be an object, or a Type for a static event. The registry holds sources and
    /// handler targets weakly, so it keeps nothing alive.
    /// </summary>
    public static class EventHelper
    {
        private const BindingFlags EventFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        private class Registration
        {
            public WeakReference Source;
            /// <summary>
            /// A Type source is held strongly; for a static event it stands in as the event's
            /// owner, not as an instance.
            /// </summary>
            public Type StaticSource;
            public string EventName;
            public Type DelegateType;
            public MethodInfo Method;
            public WeakReference Target;

            public object SourceObject
            {
                get { return StaticSource != null ? StaticSource : Source.Target; }
            }

            /// <summary>
            /// A registration without a target holds a static handler method and stays alive as
            /// long as its source.
            /// </summary>
            public bool IsAlive
            {
                get { return SourceObject != null && (Target == null || Target.IsAlive); }
            }

            /// <summary>
            /// Rebuilding from method and target gives a delegate equal to the one attached, which
            /// the event's remove accessor needs in order to find it. A static method gets an
            /// unbound delegate; an instance method is bound to its live target.
            /// </summary>
            public Delegate CreateHandler()
            {
                object wTarget = Target == null ? null : Target.Target;
                return wTarget == null ? Delegate.CreateDelegate(DelegateType, Method) : Delegate.CreateDelegate(DelegateType, wTarget, Method);
            }
        }

        private static readonly List<Registration> mRegistrations = new List<Registration>();

        public static void RegisterEvent(this object aSource, string aEventName, Delegate aHandler)
        {
            if (aSource == null || aHandler == null)
            {
                return;
            }
            lock (mRegistrations)
            {
                // Dead registrations are dropped first, so the list does not keep growing with
                // collected sources.
                mRegistrations.RemoveAll(r => !r.IsAlive);
                // A multicast handler is handled one delegate at a time. A delegate already
                // registered on the same source and event is skipped, so registering it twice
                // attaches it once.
                foreach (Delegate wSingle in aHandler.GetInvocationList())
                {
                    if (Find(aSource, aEventName, wSingle) >= 0)
                    {
                        continue;
                    }
                    // Attaching before recording means a missing event throws ArgumentException
                    // and leaves no record. Delegates of the same multicast handled before it stay
                    // attached.
                    Invoke(aSource, aEventName, wSingle, true);
                    Type wStatic = aSource as Type;
                    mRegistrations.Add(new Registration
                    {
                        Source = wStatic == null ? new WeakReference(aSource) : null,
                        StaticSource = wStatic,
                        EventName = aEventName,
                        DelegateType = wSingle.GetType(),
                        Method = wSingle.Method,
                        Target = wSingle.Target == null ? null : new WeakReference(wSingle.Target)
                    });
                }
            }
        }

        public static void UnRegisterEvent(this object aSource, string aEventName, Delegate aHandler)
        {
            if (aSource == null || aHandler == null)
            {
                return;
            }
            lock (mRegistrations)
            {
                foreach (Delegate wSingle in aHandler.GetInvocationList())
                {
                    // The handler is detached even if it was never registered here; the matching
                    // record, if any, is then dropped.
                    Invoke(aSource, aEventName, wSingle, false);
                    int wIndex = Find(aSource, aEventName, wSingle);
                    if (wIndex >= 0)
                    {
                        mRegistrations.RemoveAt(wIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Detaches every registered handler of the named event that is the given delegate, or
        /// that belongs to the given object, either as the event's source or as the handler's
        /// owner.
        /// </summary>
        public static void UnRegisterEvent(string aEventName, object aSourceOrHandler)
        {
            Delegate wHandler = aSourceOrHandler as Delegate;
            // Matches on every source that has an event of that name. A delegate matches by method
            // and target; any other object matches by Owns.
            RemoveWhere(r => r.EventName == aEventName &&
                (wHandler != null
                    ? r.Method == wHandler.Method && (r.Target == null ? wHandler.Target == null : ReferenceEquals(r.Target.Target, wHandler.Target))
                    : Owns(r, aSourceOrHandler)));
        }

        /// <summary>
        /// Detaches every registered handler whose event source or handler owner is the object.
        /// </summary>
        public static void UnRegisterAllEvents(object aObject)
        {
            if (aObject == null)
            {
                return;
            }
            RemoveWhere(r => Owns(r, aObject));
        }

        private static bool Owns(Registration aRegistration, object aObject)
        {
            return ReferenceEquals(aRegistration.SourceObject, aObject) || (aRegistration.Target != null && ReferenceEquals(aRegistration.Target.Target, aObject));
        }

        private static void RemoveWhere(Predicate<Registration> aMatch)
        {
            lock (mRegistrations)
            {
                // Walking backward lets RemoveAt drop entries without skipping the next one. Dead
                // entries are removed without a detach, since their source or target is gone.
                for (int i = mRegistrations.Count - 1; i >= 0; i--)
                {
                    Registration wReg = mRegistrations[i];
                    if (!wReg.IsAlive)
                    {
                        mRegistrations.RemoveAt(i);
                    }
                    else if (aMatch(wReg))
                    {
                        // The rebuilt delegate is removed from the live source before its record
                        // is dropped.
                        Invoke(wReg.SourceObject, wReg.EventName, wReg.CreateHandler(), false);
                        mRegistrations.RemoveAt(i);
                    }
                }
            }
        }

        private static int Find(object aSource, string aEventName, Delegate aHandler)
        {
            for (int i = 0; i < mRegistrations.Count; i++)
            {
                Registration wReg = mRegistrations[i];
                // Sources and targets compare by reference, methods by MethodInfo equality. A
                // static handler, which has no target, matches only another static one.
                if (wReg.EventName == aEventName && ReferenceEquals(wReg.SourceObject, aSource) && wReg.Method == aHandler.Method &&
                    (wReg.Target == null ? aHandler.Target == null : ReferenceEquals(wReg.Target.Target, aHandler.Target)))
                {
                    return i;
                }
            }
            return -1;
        }

        private static void Invoke(object aSource, string aEventName, Delegate aHandler, bool aAdd)
        {
            Type wStatic = aSource as Type;
            Type wType = wStatic ?? aSource.GetType();
            EventInfo wEvent = null;
            // DeclaredOnly at each level finds private events of parent classes, which a single
            // GetEvent on the derived type would not return.
            for (Type t = wType; t != null && wEvent == null; t = t.BaseType)
            {
                wEvent = t.GetEvent(aEventName, EventFlags | BindingFlags.DeclaredOnly);
            }
            if (wEvent == null && !aAdd)
            {
                // A handler is never attached to an event the source lacks: there is nothing to detach.
                return;
            }
            if (wEvent == null)
            {
                throw new ArgumentException(string.Format("Event '{0}' not found on {1}", aEventName, wType.FullName));
            }
            // Passing true also returns non-public accessors. A static event is invoked with a
            // null instance.
            MethodInfo wAccessor = aAdd ? wEvent.GetAddMethod(true) : wEvent.GetRemoveMethod(true);
            wAccessor.Invoke(wStatic != null ? null : aSource, new object[] { aHandler });
        }
    }
}
