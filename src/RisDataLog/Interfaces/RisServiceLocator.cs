using Microsoft.Practices.Unity;

namespace RisDataLog.Interfaces
{
    /// <summary>
    /// The program's service container: services are registered at start and resolved by name.
    /// </summary>
    public static class RisServiceLocator
    {
        private static readonly IUnityContainer mContainer = new UnityContainer();

        public static IUnityContainer Container
        {
            get { return mContainer; }
        }

        public static T Resolve<T>(string aName)
        {
            return mContainer.Resolve<T>(aName);
        }
    }
}
