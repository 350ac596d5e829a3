/*
 * Static lookups fetch an object by identifier from one shared factory instance and cast it to
 * IWorkListViewController.
 */
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Main_Components.WorkList.Controller
{
    public class WorkListViewControllerFactory : BaseFactory
    {
        /// <summary>
        /// Protected, so the static field holds the only instance made here.
        /// </summary>
        protected WorkListViewControllerFactory()
            : base(typeof(IWorkListViewController))
        {

        }



        public static IWorkListViewController getWorkListViewController(string wIdentifier)
        {
            return (IWorkListViewController)mInstance.getObject(wIdentifier);
        }

        public static IWorkListViewController getWorkListViewController(string wIdentifier, params object[] args)
        {
            // The cast throws InvalidCastException if the object found isn't an
            // IWorkListViewController.
            return (IWorkListViewController)mInstance.getObject(wIdentifier, args);
        }

        static readonly WorkListViewControllerFactory mInstance = new WorkListViewControllerFactory();
    }
}
