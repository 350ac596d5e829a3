/*
 * Opens a new worklist tab through the controller named WorklistViewControllerForEmptyWorklist.
 * Initialize stores the optional NavBar and TabName arguments. DoAction gets the controller from
 * the factory, gives it the nav bar tag and tab name, and asks the shell to show the tab.
 */
using System.Collections.Generic;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// open an empty worklist tab.
    /// </summary>
    class OpenEmptyWorklist : IShellAction
    {
        #region Fields
        string mControllerName = string.Empty;
        private string mNavBar = string.Empty;
        private string mTabName = string.Empty;
        #endregion
        #region IShellAction Members
        /// <summary>
        /// Deserializes the parameters
        /// </summary>
        /// <param name="aArgs"></param>
        public void Initialize(Dictionary<string, string> aArgs)
        {
            // A missing NavBar key keeps the current value, which is empty on a new instance;
            // TabName falls back to empty.
            mNavBar = aArgs.ContainsKey("NavBar") ? aArgs["NavBar"] : this.mNavBar;
            mTabName = aArgs.ContainsKey("TabName") ? aArgs["TabName"] : "";
            // Fixed for this action, whatever the arguments are.
            mControllerName = "WorklistViewControllerForEmptyWorklist";
        }

        /// <summary>
        /// These overloads ignore their argument.
        /// </summary>
        public void DoAction(List<RISContext> contexts)
        {
            DoAction();
        }

        public void DoAction(RISContext context)
        {
            DoAction();
        }

        public void DoAction(bool bDoGetData)
        {
            DoAction();
        }

        public void DoAction()
        {
            IWorkListViewController aController = WorkListViewControllerFactory.getWorkListViewController
                             (mControllerName);
            // Nothing is opened when the factory returns null.
            if (aController != null)
            {
                aController.NavBarTag = mNavBar;
                // An empty tab name leaves the controller's own TabName in place.
                if (!string.IsNullOrEmpty(mTabName))
                    aController.TabName = mTabName;
                RISShellView.getInstance().showWorklistTab(aController, "");
            }

        }

        #endregion

    }
}
