using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using WorklistViewControllerForSiteWorklist = Velneto.LandeTor.UI.Main_Components.WorkList.Controller.WorklistViewControllerForSiteWorklist;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// This class opens a worklist for a specified day by name using a shell action to navigate the date back and forth referencing
    /// the current worklist if its date field.
    /// </summary>
   
    class OpenWorklistByDate : IShellAction
    {
        private string mControllerName = string.Empty;
        private string mNavigation = string.Empty;
        private string mWorklistName = string.Empty;
        private string mFilterColumnName = string.Empty;

        /// <summary>
        /// Creates a new instance of an OpenWorklistByDate shell action class that navigates the FilterColumnValue field back and forth.
        /// </summary>
        public OpenWorklistByDate()
        {
        }

        /// <summary>
        /// Initializes this shell action.
        /// </summary>
        /// <param name="aArgs">An arguments dictionary.</param>
        public void Initialize(Dictionary<string, string> aArgs)
        {
            // Missing arguments default to empty; an empty filter column name keeps the
            // controller's existing column.
            mFilterColumnName = aArgs.ContainsKey("FilterColumnName") ? aArgs["FilterColumnName"] : string.Empty;
            mWorklistName = aArgs.ContainsKey("WorklistName") ? aArgs["WorklistName"] : string.Empty;
            mNavigation = aArgs.ContainsKey("Navigate") ? aArgs["Navigate"] : string.Empty;

            WorklistSpec.WORKLIST_SPECRow dr = WorkListLib.GetWorklistSpecByName(mWorklistName);
            if (dr == null)
            {
                // Fails at setup rather than on click, so a misconfigured worklist name is found
                // as soon as the shell loads.
                throw new ArgumentException(string.Format("Could not find worklist specification for: {0}", mWorklistName));
            }

            mControllerName = dr.CONTROLLER_TYPE.ToString();
            // A paged worklist opens with the site worklist controller (OpenWorkList), so it is navigated as one.
            if (mControllerName.ToLower().Equals("worklistviewcontrollerforpagedworklist")) mControllerName = "WorklistViewControllerForSiteWorklist";
        }

        /// <summary>
        /// Performs this Shell Action.
        /// </summary>
        public void DoAction()
        {
            VSDebug.WriteLine(Environment.StackTrace);
            // new date worklist action
            if (mControllerName.ToLower().Equals("worklistviewcontrollerforsiteworklist"))
            {
                // get the current date display in the worklist,
                // verify that this is a site worklist
                if (!(RISShellView.getInstance().getActiveTabPage() is BaseWorkListForm))
                {
                    return;
                }

                WorklistViewControllerForSiteWorklist swController = null;
                DateTime date = DateTime.Today;
                if (((BaseWorkListForm)RISShellView.getInstance().getActiveTabPage()).WorkListControl.Controller is
                    WorklistViewControllerForSiteWorklist)
                {
                    swController =
                        (WorklistViewControllerForSiteWorklist)
                        ((BaseWorkListForm)RISShellView.getInstance().getActiveTabPage()).WorkListControl.
                            Controller;
                }
                else
                {
                    MessageBoxCS.Show(
                        GUIIntercept.ApplyTranslation(
                            string.Format("{0} is not a supported controller type for this action.", ((BaseWorkListForm)RISShellView.getInstance().getActiveTabPage()).WorkListControl.Controller.myType())),
                        "Vue RIS",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        false);
                    return;
                }

                // parse the currently worklist selected date
                if (swController != null)
                {
                    try
                    {
                        // The cast throws if the filter value is not a DateTime, for example null
                        // or a string; the user is told and today is used instead.
                        date = (DateTime)swController.FilterColumnValue;
                    }
                    catch
                    {
                        MessageBoxCS.Show(
                            string.Format(GUIIntercept.ApplyTranslation("Error parsing date from worklist: '{0}'."),
                                          swController.FilterColumnValue),
                            "Vue RIS",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            false);
                        date = DateTime.Today;
                    }

                    // parse the worklist action requested by the shell action
                    DateTime newDate = DateTime.MinValue;
                    switch (mNavigation)
                    {
                        case "Previous":
                            // For example, 2024-03-01 with Previous gives 2024-02-29, because
                            // AddDays crosses month boundaries and leap days.
                            newDate = date.AddDays(-1);
                            // i can't remember why this has to be cleared, happens during a refresh after AnyFindHandler fires
                            // ideally the open tab search checks for (DateNavigation = True)
                            swController.TabName = "";
                            break;
                        case "Next":
                            newDate = date.AddDays(1);
                            swController.TabName = "";
                            break;
                        case "Today":
                            newDate = DateTime.Today;
                            swController.TabName = "";
                            break;
                        default:
                            MessageBoxCS.Show(
                                string.Format(GUIIntercept.ApplyTranslation("Invalid worklist navigation option '{0}'."), mNavigation),
                                "Vue RIS",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error,
                                false);
                            // The date read above, or today when the filter value is not a
                            // DateTime.
                            newDate = date;
                            break;
                    }

                    // set the new FilterColumnName
                    swController.FilterColumnName = mFilterColumnName != string.Empty
                                                 ? mFilterColumnName
                                                 : swController.FilterColumnName;

                    // if the date has changed, force update the worklist display 
                    if (!newDate.Equals(swController.FilterColumnValue) && newDate != DateTime.MinValue)
                    {
                        swController.FilterColumnValue = newDate;
                        RISShellView.getInstance().showWorklistTab(swController, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Only the parameterless action is supported; the other overloads exist to satisfy
        /// IShellAction.
        /// </summary>
        public void DoAction(List<RISContext> contexts)
        {
            throw new NotSupportedException();
        }

        public void DoAction(RISContext context)
        {
            throw new NotSupportedException();
        }

        public void DoAction(bool bDoGetData)
        {
            throw new NotSupportedException();
        }
    }
}
