// Stand-in for CAB's ServiceCollection: services registered by type in a work item; a lookup that finds
// nothing locally asks the parent work items.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.CompositeUI
{
    public class ServiceCollection
    {
        private readonly WorkItem mOwner;
        private readonly Dictionary<Type, object> mServices = new Dictionary<Type, object>();

        public ServiceCollection(WorkItem owner)
        {
            mOwner = owner;
        }

        public void Add<TService>(TService service)
        {
            Add(typeof(TService), service);
        }

        public void Add(Type serviceType, object service)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            if (mServices.ContainsKey(serviceType))
            {
                throw new ArgumentException("A service of this type is already registered: " + serviceType.FullName);
            }
            mServices[serviceType] = service;
            mOwner.BuildUp(service);
        }

        public TService AddNew<TService>() where TService : new()
        {
            return AddNew<TService, TService>();
        }

        public TService AddNew<TService, TRegisterAs>() where TService : TRegisterAs, new()
        {
            TService service = new TService();
            Add(typeof(TRegisterAs), service);
            return service;
        }

        public TService Get<TService>()
        {
            return (TService)Get(typeof(TService), false);
        }

        public TService Get<TService>(bool ensureExists)
        {
            return (TService)Get(typeof(TService), ensureExists);
        }

        public object Get(Type serviceType)
        {
            return Get(serviceType, false);
        }

        public object Get(Type serviceType, bool ensureExists)
        {
            for (WorkItem workItem = mOwner; workItem != null; workItem = workItem.Parent)
            {
                object service;
                if (workItem.Services.mServices.TryGetValue(serviceType, out service))
                {
                    return service;
                }
            }
            if (ensureExists)
            {
                // When ensureExists is set and no work item up the parent chain holds the service,
                // this stub throws InvalidOperationException, while CompositeUI throws its own
                // ServiceMissingException.
                throw new InvalidOperationException("Service not found: " + serviceType.FullName);
            }
            return null;
        }

        public bool Contains<TService>()
        {
            return Get(typeof(TService), false) != null;
        }

        public void Remove<TService>()
        {
            object service;
            if (mServices.TryGetValue(typeof(TService), out service))
            {
                mServices.Remove(typeof(TService));
                mOwner.TearDown(service);
            }
        }
    }
}
