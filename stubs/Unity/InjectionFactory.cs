// Stand-in for Unity's InjectionFactory: the registration is built by calling a factory with the container.
using System;

namespace Microsoft.Practices.Unity
{
    public class InjectionFactory : InjectionMember
    {
        public InjectionFactory(Func<IUnityContainer, object> factoryFunc)
        {
            Factory = (container, type, name) => factoryFunc(container);
        }

        public InjectionFactory(Func<IUnityContainer, Type, string, object> factoryFunc)
        {
            Factory = factoryFunc;
        }

        public Func<IUnityContainer, Type, string, object> Factory { get; private set; }
    }
}
