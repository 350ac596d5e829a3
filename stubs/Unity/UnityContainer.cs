// Stand-in for Unity's UnityContainer: keeps registrations by (type, name) and builds objects from them,
// through a factory, a chosen constructor, or the constructor with the most parameters, whose parameters
// are resolved in turn. Unregistered concrete classes are built the same way.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Unity
{
    public class UnityContainer : IUnityContainer
    {
        private readonly object mLock = new object();
        private readonly Dictionary<Tuple<Type, string>, Registration> mRegistrations = new Dictionary<Tuple<Type, string>, Registration>();

        public IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers)
        {
            Registration registration = new Registration
            {
                MappedTo = to ?? from,
                Lifetime = lifetimeManager ?? new TransientLifetimeManager()
            };
            // Only factories and constructors are applied here; Unity also applies
            // InjectionProperty and InjectionMethod members, which this stub ignores.
            foreach (InjectionMember member in injectionMembers ?? new InjectionMember[0])
            {
                InjectionFactory factory = member as InjectionFactory;
                InjectionConstructor constructor = member as InjectionConstructor;
                if (factory != null)
                {
                    registration.Factory = factory.Factory;
                }
                else if (constructor != null)
                {
                    registration.ConstructorArguments = constructor.ParameterValues;
                }
            }
            Store(from, name, registration);
            return this;
        }

        public IUnityContainer RegisterInstance(Type type, string name, object instance)
        {
            ContainerControlledLifetimeManager lifetime = new ContainerControlledLifetimeManager();
            lifetime.SetValue(instance);
            Store(type, name, new Registration { MappedTo = instance.GetType(), Lifetime = lifetime });
            return this;
        }

        public bool IsRegistered(Type type, string name)
        {
            lock (mLock)
            {
                return mRegistrations.ContainsKey(Tuple.Create(type, name));
            }
        }

        public object Resolve(Type type, string name)
        {
            Registration registration;
            lock (mLock)
            {
                mRegistrations.TryGetValue(Tuple.Create(type, name), out registration);
            }
            if (registration == null)
            {
                // Unity builds an unregistered concrete class under any name and answers
                // IUnityContainer with the container itself; this stub throws for any name and for
                // every unregistered interface, IUnityContainer included.
                if (name != null || type.IsInterface || type.IsAbstract)
                {
                    throw new ResolutionFailedException(type, name, "the type is not registered under this name");
                }
                return Build(type, null, type, name);
            }
            lock (registration)
            {
                object existing = registration.Lifetime.GetValue();
                if (existing != null)
                {
                    return existing;
                }
                // An exception from a factory reaches the caller unwrapped in this stub, whereas
                // Unity wraps failures during a build in ResolutionFailedException.
                object built = registration.Factory != null
                    ? registration.Factory(this, type, name)
                    : Build(registration.MappedTo, registration.ConstructorArguments, type, name);
                registration.Lifetime.SetValue(built);
                return built;
            }
        }

        private object Build(Type type, object[] constructorArguments, Type requested, string name)
        {
            try
            {
                ConstructorInfo constructor;
                object[] values;
                if (constructorArguments != null)
                {
                    Type[] parameterTypes = constructorArguments.Select(a => a is Type ? (Type)a : a.GetType()).ToArray();
                    constructor = type.GetConstructor(parameterTypes);
                    if (constructor == null)
                    {
                        throw new ResolutionFailedException(requested, name, "no constructor of " + type + " takes the given parameters");
                    }
                    values = constructorArguments.Select(a => a is Type ? Resolve((Type)a, null) : a).ToArray();
                }
                else
                {
                    // Unity first takes a constructor marked with InjectionConstructorAttribute
                    // and throws when two longest constructors tie; this stub ignores the
                    // attribute and takes the first one of the greatest length.
                    constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
                    if (constructor == null)
                    {
                        throw new ResolutionFailedException(requested, name, type + " has no public constructor");
                    }
                    values = constructor.GetParameters().Select(p => Resolve(p.ParameterType, null)).ToArray();
                }
                return constructor.Invoke(values);
            }
            catch (TargetInvocationException ex)
            {
                throw new ResolutionFailedException(requested, name, "the constructor threw", ex.InnerException);
            }
        }

        private void Store(Type type, string name, Registration registration)
        {
            Registration old;
            lock (mLock)
            {
                Tuple<Type, string> key = Tuple.Create(type, name);
                mRegistrations.TryGetValue(key, out old);
                mRegistrations[key] = registration;
            }
            old?.Lifetime.RemoveValue();
        }

        public void Dispose()
        {
            List<Registration> registrations;
            lock (mLock)
            {
                registrations = mRegistrations.Values.ToList();
                mRegistrations.Clear();
            }
            foreach (Registration registration in registrations)
            {
                registration.Lifetime.RemoveValue();
            }
        }

        private class Registration
        {
            public Type MappedTo;
            public LifetimeManager Lifetime;
            public Func<IUnityContainer, Type, string, object> Factory;
            public object[] ConstructorArguments;
        }
    }
}
