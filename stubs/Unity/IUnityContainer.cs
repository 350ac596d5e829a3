// Stand-in for Unity's IUnityContainer: type registrations (optionally named) and resolution.
using System;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, string name, LifetimeManager lifetimeManager, params InjectionMember[] injectionMembers);

        IUnityContainer RegisterInstance(Type type, string name, object instance);

        object Resolve(Type type, string name);

        bool IsRegistered(Type type, string name);
    }
}
