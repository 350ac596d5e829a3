using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.r2Lib;
using Velneto.LandeTor.r2Lib.util;



namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// The main purpose for this class was to allow FocusMode to call a selected Action when one is defined in a Link, but not have to generate a RISContext
    /// Ideal for calling InitPatientDemographics Action or other Actions that will update the DSO after the context has been generated and focus mode has been set.
    /// </summary>
    internal class ContextAwareActions: IShellAction
    {
        #region Properties
        /// <summary>
        /// Stays empty when Initialize gets no "ButtonName" entry, and then DoAction does nothing.
        /// </summary>
        private String mButtonName = String.Empty;
        #endregion

        #region Methods
        /// <summary>
        /// Initializes the member variables
        /// </summary>
        /// <param name="aArgs"></param>
        public void Initialize(Dictionary<string, string> aArgs)
        {
            // Names are matched exactly, including case. A missing key leaves the previous value
            // in place.
            if (aArgs.ContainsKey("ButtonName"))
            {
                mButtonName = aArgs["ButtonName"];
            }
        }

        public void DoAction(List<RISContext> contexts)
        {
            throw new NotImplementedException();
        }

        public void DoAction(RISContext context)
        {
            throw new NotImplementedException();
        }

        public void DoAction(bool bDoGetData)
        {
            throw new NotImplementedException();
        }
         
        /// <summary>
        /// Searches in the Controls the button with the name passed as argument and triggers PerFormClick Method
        /// </summary>
        public void DoAction()
        {
            RISForm objRISForm = RISShellView.getInstance().getActiveTabPage();

            // Without a configured name there is nothing to search for, so no button is clicked
            // and no error is shown.
            if (mButtonName != string.Empty)
            {
                Control objButton = SearchButtons(objRISForm, mButtonName);

                if (objButton == null)
                {
                    // An unknown name is reported but the action does not throw, so a wrong action
                    // definition does not stop the shell.
                    VSDebug.DisplayErrorToVSDeveloper("Control " + mButtonName + " could not be found.", new Exception("IncorrectObjectNameInActionDefinition"));
                }
                else if (objButton is Button)
                {
                    (objButton as Button).PerformClick();
                }
                else if (objButton is ActionButton)
                {
                    (objButton as ActionButton).PerformClick();
                }
                else if (objButton is Infragistics.Win.Misc.UltraButton)
                {
                    (objButton as Infragistics.Win.Misc.UltraButton).PerformClick();
                }
            }
        }

        //recursive search method
        private Control SearchButtons(Control aControl, string asName)
        {
            // Depth-first search that returns the first control with a matching name. If names
            // repeat, the earlier sibling's subtree wins.
            foreach (Control objControl in aControl.Controls)
            {
                // A control whose name matches is returned at once and its own children are not
                // searched.
                if (objControl.Name == asName)
                {
                    return objControl;
                }
                else
                {
                    if (objControl.Controls.Count > 0)
                    {
                        Control objReturnedControl = SearchButtons(objControl, asName);
                        if (objReturnedControl != null)
                            return objReturnedControl;
                    }
                }
            }
            // Null means no control in this subtree has the name. The caller treats that as a
            // configuration error.
            return null;
        }
        #endregion
    }
}
