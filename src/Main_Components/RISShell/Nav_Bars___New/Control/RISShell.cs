using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.Navigation.Editor;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Configuration;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control
{
    public class NavItemLauncher
    {
        private static readonly NavItemLauncher mInstance = new NavItemLauncher();

        private decimal mLastSectionKey = -1;

        private long mLastTimeZoneChecked = 0;

        public static readonly log4net.ILog navItemLauncherLogger = LogManager.GetCachedLogger("r2ui.ItemLauncher");

        public static readonly log4net.ILog navItemLauncherPerfLogger = LogManager.GetCachedLogger("RISActions");

        /// <summary>
        /// Private constructor. Instance used via the static Instance property.
        /// </summary>
        private NavItemLauncher()
        {
        }

        /// <summary>
        /// Internal Singleton instance that will get returned when requested.
        /// </summary>
        public static NavItemLauncher Instance
        {
            get
            {
                return mInstance;
            }
        }

        /// <summary>
        /// Added for Bug# RAD00029028
        /// Store the last RIS Action key executed.
        /// </summary>
        public decimal LastRISActionCalled
        {
            get
            {
                return mLastSectionKey;
            }
            set
            {
                mLastSectionKey = value;
            }
        }

        /// <summary>
        /// Public method to launch a RIS Action by the section key inside of the Nav Bar items.xml file.
        /// </summary>
        /// <param name="NavItemText">Key inside of the Nav Bar items.xml of the RIS Action to launch.</param>
        public void Launch(string NavItemText)
        {
            RISContext context = null;
            Launch(NavItemText, context);
        }

        /// <summary>
        /// Public method to launch a RIS Action by the section key inside of the Nav Bar items.xml file.
        /// </summary>
        /// <param name="NavItemText">Key inside of the Nav Bar items.xml of the RIS Action to launch.</param>
        /// <param name="context">RISContext used when launching RIS Action as a contextual launch.</param>
        public void Launch(string NavItemText, RISContext context)
        {
            Logger.Log(100725m);

            // Empty, null and the "none" placeholder mean no action is configured. They return
            // before any lookup, so GetNavItemRow never throws for them.
            if (String.IsNullOrEmpty(NavItemText))
            {
                return;
            }
            else if (NavItemText.ToLower() == "none")
            {
                return;
            }

            GuiScreenDetail.GUI_ITEMRow dr = GetNavItemRow(NavItemText);

            // check security configurations
            string auth = null;
            // The override is honoured only for rows with SYSTEM "Y". Otherwise the plain
            // AUTHORIZATION applies. An empty result means no check at all.
            if (!dr.GUI_ACTIONRow.IsAUTHORIZATION_OVERRIDENull() && dr.GUI_ACTIONRow.SYSTEM == "Y")
            {
                auth = dr.GUI_ACTIONRow.AUTHORIZATION_OVERRIDE;
            }
            else if (!dr.GUI_ACTIONRow.IsAUTHORIZATIONNull())
            {
                auth = dr.GUI_ACTIONRow.AUTHORIZATION;
            }

            if (!String.IsNullOrEmpty(auth))
            {
                AuthLevelEnum ale = AuthorizationManager.GetAuthLevelCurrentUser(auth);
                // Anything below read-write, including read-only, silently cancels the launch with
                // no message.
                if (ale != AuthLevelEnum.AuthLevel_RW) return;
            }

            // The key is recorded only after the authorization check passes. A refused launch
            // therefore leaves LastRISActionCalled unchanged.
            mLastSectionKey = dr.GUI_ACTION_KEY;


            // execute item action
            executeAction

            (
                dr.GUI_ACTIONRow.SHELL_ACTION,
                UtilMethods.mergeGUIActionsParams(
                    (!dr.GUI_ACTIONRow.IsACTION_PARAMSNull() ? dr.GUI_ACTIONRow.ACTION_PARAMS : null),
                    (!dr.GUI_ACTIONRow.IsACTION_PARAMS_OVERRIDENull() ? dr.GUI_ACTIONRow.ACTION_PARAMS_OVERRIDE : null),
                    dr.GUI_ACTIONRow.SYSTEM),
                context
            );
        }

        public void Launch(ExplorerBarWork.NavItem item)
        {
            Launch(item, (RISContext)null);
        }

        public void Launch(ExplorerBarWork.NavItem item, RISContext context)
        {
            Logger.Log(100725m);

            if (!item.Disabled)
            {
                mLastSectionKey = item.RisActionKey;

                // execute item action
                executeAction(item.ShellAction, item.Action_Params, context);
            }
        }

        /// <summary>
        /// Executes a right-click menu item
        /// </summary>
        /// <param name="aContextMenuItem"></param>
        /// 
        public void Launch(ExplorerBarWork.ContextMenuItem aContextMenuItem)
        {
            Launch(aContextMenuItem, (RISContext)null);
        }

        public void Launch(ExplorerBarWork.ContextMenuItem aContextMenuItem, RISContext aContext)
        {
            Logger.Log(100725m);

            // A context menu item with "(none)" in parentheses is skipped. The name-based Launch
            // compares against "none" without them.
            if (string.IsNullOrEmpty(aContextMenuItem.ShellAction) || aContextMenuItem.ShellAction.ToLower() == "(none)")
            {
                return;
            }

            if (!string.IsNullOrEmpty(aContextMenuItem.Authorization))
            {
                AuthLevelEnum ale = AuthorizationManager.GetAuthLevelCurrentUser(aContextMenuItem.Authorization);
                if (ale != AuthLevelEnum.AuthLevel_RW)
                {
                    return;
                }
            }

            mLastSectionKey = aContextMenuItem.RisActionKey;

            // The key is prepended so that the shell action receives it as a RisActionKey
            // parameter. For example, key 42 with "X=1" gives "RisActionKey=42;X=1".
            string actionParams = "RisActionKey=" + mLastSectionKey + ";" + aContextMenuItem.ActionParams;

            executeAction(aContextMenuItem.ShellAction, actionParams, aContext);
        }

        /// <summary>
        /// Public method to launch a GUI_ACTION that has been brought in via a single table GUI_ACTION dataset.
        /// </summary>
        /// <param name="adsAction">GUI_ACTIONRow containing action to launch.</param>
        public void Launch(GuiScreenDetail.GUI_ACTIONRow adsAction)
        {
            Launch(adsAction, (RISContext)null);
        }

        /// <summary>
        /// Public method to launch a GUI_ACTION that has been brought in via a single table GUI_ACTION dataset.
        /// </summary>
        /// <param name="adsAction">GUI_ACTIONRow containing action to launch.</param>
        /// <param name="context">RISContext used when launching RIS Action as a contextual launch.</param>
        public void Launch(GuiScreenDetail.GUI_ACTIONRow adsAction, RISContext context)
        {
            Logger.Log(100725m);

            // check security configurations
            string auth = null;
            if (!adsAction.IsAUTHORIZATION_OVERRIDENull() && adsAction.SYSTEM == "Y")
            {
                auth = adsAction.AUTHORIZATION_OVERRIDE;
            }
            else if (!adsAction.IsAUTHORIZATIONNull())
            {
                auth = adsAction.AUTHORIZATION;
            }

            // Unlike the name-based Launch, an empty, non-null authorization string is still
            // passed to the authorization check here.
            if (auth != null)
            {
                AuthLevelEnum ale = AuthorizationManager.GetAuthLevelCurrentUser(auth);
                if (ale != AuthLevelEnum.AuthLevel_RW) return;
            }

            mLastSectionKey = adsAction.GUI_ACTION_KEY;
            executeAction(adsAction.SHELL_ACTION, UtilMethods.mergeGUIActionsParams(!adsAction.IsACTION_PARAMSNull() ? adsAction.ACTION_PARAMS : null, !adsAction.IsACTION_PARAMS_OVERRIDENull() ? adsAction.ACTION_PARAMS_OVERRIDE : null, adsAction.SYSTEM), context);
        }

        /// <summary>
        /// Added for Bug# RAD00014124
        /// Public method to launch a RIS Action by the section key inside of the GUI_ACTION dataset.
        /// </summary>
        /// <param name="GUIActionKey">GUI_ACTION_KEY key of RIS Action to launch.</param>
        public void Launch(decimal GUIActionKey)
        {
            Launch(GUIActionKey, (RISContext)null);
        }

        /// <summary>
        /// Added for Bug# RAD00014124
        /// Public method to launch a RIS Action by the section key inside of the GUI_ACTION dataset.
        /// </summary>
        /// <param name="GUIActionKey">GUI_ACTION_KEY key of RIS Action to launch.</param>
        /// <param name="context">RISContext used when launching RIS Action as a contextual launch.</param>
        public void Launch(decimal GUIActionKey, RISContext context)
        {
            Logger.Log(100725m);

            GuiScreenDetail ds = new GuiScreenDetail();
            RISDataStore.getInstance().loadLookupTable(ds);

            // FindByGUI_ACTION_KEY returns null for an unknown key. The Launch(GUI_ACTIONRow) that
            // follows then throws, which is what DoFailSafeLaunch catches to retry by name.
            GuiScreenDetail.GUI_ACTIONRow action = ds.GUI_ACTION.FindByGUI_ACTION_KEY(GUIActionKey);
            // This is set before the authorization check in the row overload. A refused launch by
            // key still updates LastRISActionCalled.
            mLastSectionKey = GUIActionKey;
            Launch(action, context);
        }

        // If launching by key fails, this method has a 2nd chance, TFS# 12125:
        // it falls back to launching by the action name.
        public void DoFailSafeLaunch(string origActionName, decimal origActionKey)
        {
            try
            {
                // Any exception from the launch itself, not only a missing key, triggers the retry
                // by name. So an action that fails partway may run twice.
                Launch(origActionKey);
            }
            catch
            {
                try
                {
                    Launch(origActionName);
                }
                catch (Exception BafEx)
                {
                    if (navItemLauncherLogger.IsErrorEnabled) navItemLauncherLogger.Error(string.Format("Launching a RIS Action named {0} with expected key of {1} failed", origActionName, origActionKey)
                                                 + Environment.NewLine + BafEx.ToString());
                    String mBafMsg = GUIIntercept.ApplyTranslation("Launching a RIS Action named {0} with expected key of {1} failed");
                    Exception BafException = new Exception(String.Format(mBafMsg, origActionName, origActionKey));
                    MessageBoxCS.ShowException(BafException);
                }
            }
        }

        /// <summary>
        /// Public method to launch RIS Action by the shell action inside of the GUI_ACTION dataset.
        /// </summary>
        /// <param name="aAction">Shell action as stored inside of GUI_ACTION.SHELL_ACTION.</param>
        /// <param name="aParams">Action_Params string to be used when RIS Action is launched.</param>
        public void Launch(string aAction, string aParams)
        {
            Launch(aAction, aParams, (RISContext)null);
        }

        /// <summary>
        /// Public method to launch RIS Action by the shell action inside of the GUI_ACTION dataset.
        /// </summary>
        /// <param name="aAction">Shell action as stored inside of GUI_ACTION.SHELL_ACTION.</param>
        /// <param name="aParams">Action_Params string to be used when RIS Action is launched.</param>
        /// <param name="context">RISContext used when launching RIS Action as a contextual launch.</param>
        public void Launch(string aAction, string aParams, RISContext context)
        {
            Logger.Log(100725m);

            if (String.IsNullOrEmpty(aAction))
            {
                return;
            }

            executeAction(aAction, aParams, context);
        }

        /// <summary>
        /// Internal method to retrieve a row based on the section key.
        /// </summary>
        /// <param name="asNavItemText"></param>
        /// <returns></returns>
        private static GuiScreenDetail.GUI_ITEMRow GetNavItemRow(string asNavItemText)
        {
            Logger.Log(100723m);
            GuiScreenDetail ds = new GuiScreenDetail();
            ds = RISDataStore.getInstance().getLookupTable(ds.DataSetName) as GuiScreenDetail;

            // check to see if the nav item is a common item
            GuiScreenDetail.GUI_ITEMRow[] r =
                (GuiScreenDetail.GUI_ITEMRow[])
                    ds.GUI_ITEM.Select
                        (ds.GUI_ITEM.ITEM_NAMEColumn.ColumnName + " = '" + UtilsLib.EscapeChars(asNavItemText) + "'");

            // A missing name throws ArgumentException. DoFailSafeLaunch relies on this exception
            // when falling back from the key.
            if (r.Length < 1)
            {
                string rErrMsg = GUIIntercept.ApplyTranslation("Could not find Nav Item with name: {0}");
                throw new ArgumentException(String.Format(rErrMsg, asNavItemText));
            }

            return r[0];
        }

        private void executeAction(String action, string action_params)
        {
            executeAction(action, action_params, (RISContext)null);
        }

        private void executeAction(String action, string action_params, RISContext context)
        {
            // TickCount wraps about every 24.9 days. Subtracting the start from the end as ints
            // still gives the right elapsed milliseconds for any action shorter than that.
            int flStartTime = Environment.TickCount;

            try
            {
                if (navItemLauncherPerfLogger.IsInfoEnabled)
                {
                    if (context != null)
                    {
                        navItemLauncherPerfLogger.Info(
                        string.Format("NavItemLauncher execute action started with action = " +
                            "{0}, 0" +
                            ", NavItemLauncher execute action started with action = " +
                            "{1}; action_params = " +
                            "{2}; PID = " +
                            "{3}; orderID = " +
                            "{4}; spsID = " +
                            "{5};ppsKey = " +
                            "{6}; reportKey = " +
                            "{7}",
                            action,
                            action,
                            action_params,
                            context.PatientID,
                            context.OrderID,
                            context.SPSID,
                            context.PPSKEY,
                            context.ReportKey));
                    }
                    else
                    {
                        // Null context, log partial info.
                        navItemLauncherPerfLogger.Info(
                            string.Format("NavItemLauncher execute action started with action = " +
                                "{0}, 0" +
                                ", NavItemLauncher execute action started with action = " +
                                "{1}; action_params = " +
                                "{2}; The context is null.",
                                action, action,
                                action_params));
                    }
                }

                Logger.Log(100722m);

                const string EXEC = "Action=";

                string actionString = string.Empty;

                if (!String.IsNullOrEmpty(action))
                {
                    // An action that already starts with "Action=" is used as is, and
                    // action_params is ignored.
                    if (action.StartsWith(EXEC))
                    {
                        actionString = action;
                    }
                    else
                    {
                        // action_params must not be null here, because StartsWith would throw.
                        // Callers pass merged or concatenated strings.
                        if (action_params.StartsWith("<Params>"))
                        {
                            // the NavBar.xml structure is to now save the params as a node
                            // DataWindow is one that does not use an Client/ActionString/Action construct
                            // inside the Record.xml definition, so the string building step is needed here
                            actionString = BuildActionStringFromXml(action, action_params);
                        }
                        else
                        {
                            actionString = EXEC + action;
                            // For example, action "Open" with params "A=1" gives
                            // "Action=Open;A=1". With empty params it gives "Action=Open".
                            if (action_params != String.Empty)
                            {
                                actionString = actionString + ";" + action_params;
                            }
                        }
                    }
                    IShellAction shellAction = GetShellAction(actionString);
                    try
                    {
                        // The time zone is refreshed once after the operating system reports a
                        // change, before the action runs. The flag is then cleared.
                        if (main.mBlnOSSystemChange)
                        {
                            RISDataStore.getInstance().getTimeZone();
                            main.mBlnOSSystemChange = false;
                        }
                        RISShellView.getInstance().Cursor = Cursors.WaitCursor;

                        if (context == null)
                        {
                            shellAction.DoAction();
                        }
                        else
                        {
                            shellAction.DoAction(context);
                        }
                    }
                    finally
                    {
                        // The cursor is reset even when the action throws. The exception then
                        // still propagates, and the outer finally logs the elapsed time.
                        RISShellView.getInstance().Cursor = Cursors.Default;
                    }
                }
            }
            finally
            {
                int flEndTime = Environment.TickCount;

                if (navItemLauncherPerfLogger.IsInfoEnabled)
                {
                    if (context != null)
                    {
                        navItemLauncherPerfLogger.Info(
                        string.Format("NavItemLauncher execute action ended with action = " +
                            "{0},{1}" +
                            ", NavItemLauncher execute action ended with action = " +
                            "{2}; Total elapsed time (ms) = " +
                            "{3}; action_params = " +
                            "{4}; PID = " +
                            "{5}; orderID = " +
                            "{6}; spsID = " +
                            "{7}; ppsKey = " +
                            "{8}; reportKey = " +
                            "{9}",
                            action,
                            (flEndTime - flStartTime),
                            action,
                            (flEndTime - flStartTime),
                            action_params,
                            context.PatientID,
                            context.OrderID,
                            context.SPSID,
                            context.PPSKEY,
                            context.ReportKey));
                    }
                    else
                    {
                        // Null context, log partial info.
                        navItemLauncherPerfLogger.Info(
                            string.Format("NavItemLauncher execute action ended with action = " +
                                "{0},{1}" +
                                ", NavItemLauncher execute action ended with action = " +
                                "{2}; Total elapsed time (ms) = " +
                                "{3}; action_params = " +
                                "{4}; The context is null.",
                                action,
                                (flEndTime - flStartTime),
                                action,
                                (flEndTime - flStartTime),
                                action_params));
                    }
                }
            }
        }

        /// <summary>
        /// Method to return the object that implements IShellAction
        /// </summary>
        /// <param name="actionString">string containing action params in form representation</param>
        private IShellAction GetShellAction(string actionString)
        {
            Logger.Log(100724m);
            IShellAction shellAction = null;

            try
            {
                shellAction = ShellActionFactory.getAction(actionString);
            }
            catch (Exception ex)
            {
                Logger.Log(100528m, "R2UI - NavItemLauncher: GetShellAction - Message:" + ex.Message);

                Logger.Log(101566m, "R2UI - NavItemLauncher: GetShellAction - Stack Trace:" + ex.StackTrace);
                // Factory failures are rethrown as ArgumentException that names the action string,
                // with the original exception kept as InnerException.
                throw new ArgumentException(string.Format("Could not find shell action matching: {0}", actionString), ex);
            }

            return shellAction;
        }

        private string BuildActionStringFromXml(string action, string action_params)
        {
            Logger.Log(100721m);
            const string EXEC = "Action=";

            string actionString = EXEC + action;

            // Each pair taken from the <Params> XML becomes a ";" separated segment. For example,
            // pairs "A=1" and "B=2" give "Action=X;A=1;B=2".
            string[] paramPairs = ExplorerBarWork.NavBarSaveLoad.getActionParams(action_params);

            for (int i = 0; i < paramPairs.Length; i++)
            {
                actionString += ";";
                actionString += paramPairs[i];
            }

            return actionString;
        }
    }

    /// <summary>
    /// class that sets the double click action for the current worklist
    /// </summary>
    public class SetDoubleClickActionMenuExtender : IContextMenuExtender
    {   // UI Items
        private String currentWL = String.Empty;
        private String conferenceWL = String.Empty;
        private static readonly XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<DblClickWLMapping>));
       
        private ToolStripMenuItem setDblClickItem = null;
        private List<DblClickWLMapping> wlDblClickSettings = null;

        public static readonly log4net.ILog Logger = LogManager.GetCachedLogger("Worklist");

        public SetDoubleClickActionMenuExtender()
        {
        }

        public void Initialize()
        {
            RISForm registrationForm = RISShellView.getInstance().getActiveTabPage();
            BaseWorkListControl worklistControl = getBaseWorkListControl(registrationForm);

            if (worklistControl == null)
            {
                return;
            }

            setDblClickItem = worklistControl.contextMenuNavigator.getContextMenuExtenderByAction("SetDoubleClickActionMenuExtender");
            if (setDblClickItem == null)
            {
                return;
            }

            // Sub items are only added when the dropdown is empty. Running Initialize again for
            // the same menu would otherwise duplicate every option.
            if (setDblClickItem.DropDown.Items.Count > 0)
            {
                return;//ALREADY INITIALIZED!
            }
            if (worklistControl.Controller == null) return; // no controller, so dont construct menu
            currentWL = worklistControl.Controller.ToString();

            // Conference worklists are stored under their WLName instead of the controller's
            // ToString. This way each conference worklist keeps its own double-click default.
            if (worklistControl.Controller is WorklistViewControllerForConference ||
                worklistControl.Controller is WorklistViewControllerForConferenceScheduled)
            {
                if (worklistControl.Controller is WorklistViewControllerForConference)
                    conferenceWL = ((WorklistViewControllerForConference)worklistControl.Controller).WLName;
                else
                    conferenceWL = ((WorklistViewControllerForConferenceScheduled)worklistControl.Controller).WLName;

                // We use the name of the conference worklist to set a conference worklist default action
                currentWL = conferenceWL;
            }

            string actionKeys = string.Empty;
            actionKeys = getDoubleClickOptions(); // returns a comma seperated list of action keys
            GuiScreenDetail actions = new GuiScreenDetail();
            actions = RISDataStore.getInstance().getLookupTable(actions.DataSetName) as GuiScreenDetail;

            // A null or missing DBL_CLICK_OPTIONS reaches this point as an empty string and
            // disables the menu entry. Whitespace only is not treated as empty and fails parsing
            // below.
            if (actionKeys == String.Empty)
            {
                setDblClickItem.Enabled = false;// Worklist has no actions provided, disable the dropdown
                return;
            }
            setDblClickItem.Enabled = true;
            
            string[] separators = {","};
            // StringSplitOptions.None keeps empty entries. So "1,,2" or a trailing comma fails
            // TryParse and stops the menu build at that point, with the items already added kept.
            string[] productArray = actionKeys.Split(separators, StringSplitOptions.None);

            foreach (string key in productArray)
            {
                Decimal result;
                bool convertable = Decimal.TryParse(key.Trim(), out result);

                // The first non-numeric entry shows an error and stops. Entries after it are not
                // added.
                if (!convertable)
                {
                    MessageBoxCS.Show("Invalid Configuration, DBL_CLICK_OPTIONS column must have decimal values separated by commas(,)", "Invalid Configuration!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                GuiScreenDetail.GUI_ACTIONRow gui_action = actions.GUI_ACTION.FindByGUI_ACTION_KEY(result);
                // Keys with no GUI_ACTION row are silently skipped.
                if (gui_action != null)
                {
                    ToolStripMenuItem subItem = CreateMenuItem(gui_action.DESCRIPTION, setDblClickItem, gui_action.GUI_ACTION_KEY);
                    string auth = null;
                    // Unlike Launch, this uses AUTHORIZATION_OVERRIDE whenever it is non-empty,
                    // regardless of SYSTEM. An empty string falls through to AUTHORIZATION.
                    if (!gui_action.IsAUTHORIZATION_OVERRIDENull() && !String.IsNullOrEmpty(gui_action.AUTHORIZATION_OVERRIDE))
                    {
                        auth = gui_action.AUTHORIZATION_OVERRIDE;
                    }
                    else if (!gui_action.IsAUTHORIZATIONNull() && !String.IsNullOrEmpty(gui_action.AUTHORIZATION))
                    {
                        auth = gui_action.AUTHORIZATION;
                    }

                    if (auth != null)
                    {
                        AuthLevelEnum ale = AuthorizationManager.GetAuthLevelCurrentUser(auth);
                        // Read-write leaves the item as created. Each lower level disables, masks
                        // or hides the item that has already been added to the dropdown.
                        if (ale == AuthLevelEnum.AuthLevel_RW) { continue; }
                        if (ale == AuthLevelEnum.AuthLevel_R) { subItem.Enabled = false; }
                        if (ale == AuthLevelEnum.AuthLevel_Mask) { subItem.Enabled = false; subItem.Text = "****"; };
                        if (ale == AuthLevelEnum.AuthLevel_Hidden) { subItem.Visible = false; };
                    }
                }
            }
        }

        private BaseWorkListControl getBaseWorkListControl(RISForm wForm)
        {
            BaseWorkListControl worklistControl = null;
            if (wForm == null)
                return worklistControl;

            if (wForm is BaseWorkListForm)
                worklistControl = ((BaseWorkListForm)wForm).WorkListControl;

            return worklistControl;
        }

        private string getDoubleClickOptions()
        {
            if(Logger.IsDebugEnabled)
                 Logger.Debug("SetDoubleClickActionMenuExtender.getDoubleClickOptions method started");

            //retrieve user preferences with action keys comma seperated
            WorklistSpec.WORKLIST_SPECRow wl_row = WorkListLib.GetWorklistSpecByName(currentWL);
            // If the spec is not found under currentWL, conferenceWL is tried next. For
            // non-conference worklists conferenceWL stays empty.
            if (wl_row == null) 
            {
                if (Logger.IsDebugEnabled)
                    Logger.Debug("SetDoubleClickActionMenuExtender.getDoubleClickOptions method, current WL not found, getting conference WL");
                wl_row = WorkListLib.GetWorklistSpecByName(conferenceWL); 
            }

            if (wl_row != null && !wl_row.IsDBL_CLICK_OPTIONSNull())
            {
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("SetDoubleClickActionMenuExtender.getDoubleClickOptions method ended returned: {0}", wl_row.DBL_CLICK_OPTIONS));
                return wl_row.DBL_CLICK_OPTIONS;
            }
            else
            {
                if (Logger.IsDebugEnabled)
                    Logger.Debug("SetDoubleClickActionMenuExtender.getDoubleClickOptions method ended returned an empty string");
                return string.Empty;
            }
        }
        /// <summary>
        /// CreateMenuItem - this method creates our subitem options for the Set Double Click Action menu.
        /// </summary>
        /// <param name="aText"></param>
        /// <param name="aParent"></param>
        /// <param name="aKey"></param>
        /// <returns></returns>
        public ToolStripMenuItem CreateMenuItem(string aText, ToolStripMenuItem aParent, decimal aKey)
        {
            ToolStripMenuItem result = new ToolStripMenuItem(GUIIntercept.ApplyTranslation(aText.Trim()));
            // The key is kept as text in Tag. item_Click, checkItemIfDefault and
            // SetNewDoubleClickAction all parse it back with Decimal.Parse.
            result.Tag = aKey.ToString();

            // register clicked event
            EventHelper.RegisterEvent(result, "Click", new EventHandler(item_Click));

            // determine if default item and if so check it
            checkItemIfDefault(result);

            // add new item as a child dropdown item
            aParent.DropDownItems.Add(result);

            return result;
        }

        /// <summary>
        /// Method to deserialize the current user preference for double click actions for worklists
        /// </summary>
        /// <returns>List of DblClickWLMapping settings for each worklist</returns>
        public List<DblClickWLMapping> getDblClickMappings()
        {
            string DoubleClickAction_XML = UserPreferenceContainer.getInstance().DoubleClickAction.Trim();
            List<DblClickWLMapping> mappings = null;
            // Preference text that does not start with '<' counts as having no mappings. That
            // includes an empty string, which gives an empty list rather than a parse error.
            bool xml = DoubleClickAction_XML.StartsWith("<");
            
            if (xml)
            {
                // Update the mapping XML in User Preferences
                string fix_result = FixDoubleClickPrefs(DoubleClickAction_XML);

                // Deserialize the current mappings
                using (StringReader sr = new StringReader(fix_result))
                {
                    mappings = (List<DblClickWLMapping>)xmlSerializer.Deserialize(sr);
                    sr.Close();
                }
            }
            else
            {
                // Setup a new (empty) list of mappings
                mappings = new List<DblClickWLMapping>();
            }
            return mappings;
        }
        
        private string FixDoubleClickPrefs(string DoubleClickAction_XML)
        {
            // Load the current user preference for Double Action settings into an XML document
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities and DTDs in the stored preference XML are not
            // fetched while loading.
            doc.XmlResolver = null;
                        doc.LoadXml(DoubleClickAction_XML);
            // Get all of the elements named DblClickWLMapping
            XmlNodeList mappings = doc.GetElementsByTagName("DblClickWLMapping");
            int num_changes = 0;
            
            foreach(XmlNode nodeMapping in mappings)
            {
                if (nodeMapping.Name == "DblClickWLMapping")
                {
                    // Check the mapping children to find the DblClickAction text (it may be text, instead of an int value)
                    foreach (XmlNode value in nodeMapping.ChildNodes)
                    {
                        if (value.Name == "DblClickAction")
                        {
                            Decimal keyResult; // need this for the pass-by-ref in the next line
                            // A value that parses as a decimal is already a key and is left as it
                            // is. Only text values are looked up by DESCRIPTION.
                            bool is_int_value = Decimal.TryParse(value.InnerText.ToString(), out keyResult);
                            if (is_int_value)
                                continue; // skip to the next mapping node if the value type is already an int value

                            // convert string to int
                            GuiScreenDetail guiActions = new GuiScreenDetail();
                            RISDataStore.getInstance().loadLookupTable(guiActions);
                            // Single quotes are doubled so that a description containing an
                            // apostrophe stays a valid DataTable filter literal. When several
                            // actions share a description, the first row wins.
                            GuiScreenDetail.GUI_ACTIONRow[] guiRowsWithText = (GuiScreenDetail.GUI_ACTIONRow[]) guiActions.GUI_ACTION.Select(string.Format("DESCRIPTION = '{0}'", value.InnerText.Replace("'", "''")));
                            // Check to see if there are any matching rows
                            if (guiRowsWithText.Length < 1)
                            {
                                // One unmatched description aborts the whole conversion. Nothing
                                // is saved, and the exception goes to the caller of
                                // getDblClickMappings.
                                throw new Exception("Invalid User Preferences Configuration, DblClickAction Mapping string (" + value.InnerText.ToString() + ") does not match an entry in the GUI_ACTION table.");
                            }

                            value.InnerText = guiRowsWithText[0].GUI_ACTION_KEY.ToString();
                            num_changes++;
                        }
                    }
                }
            }
            // The converted XML is saved only when something changed, so the restart prompt shows
            // once. After a successful save, later loads find numeric values only.
            if (num_changes > 0)
            {
                Console.WriteLine("Modified {0} User Preferences entries in the ArrayOfDblClickWLMappings", num_changes.ToString());
                UserPreferenceContainer.getInstance().DoubleClickAction = doc.InnerXml;
                if (UserPreferenceContainer.getInstance().saveUserPreferences())
                {
                    VSDebug.WriteLine("User Preferences update successful.");
                    MessageBoxCS.Show("Modified " + num_changes.ToString() + " User Preferences entries in the ArrayOfDblClickWLMappings has been updated with proper values.\r\nA restart of the application is recommended.\r\nYou will only see this message once.", 
                                        "Restart Recommended", 
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Hand);
                }
                else
                    throw new Exception("User Preferences update Failed");
            }
            // The converted XML is returned even when it was not saved, so the current session
            // still deserializes keys.
            return doc.InnerXml;
        }
        private void checkItemIfDefault(ToolStripMenuItem item)
        {
            // The preferences are read and converted once per extender instance. Later items reuse
            // the cached list, which is also the list that SetNewDoubleClickAction edits and
            // saves.
            if (wlDblClickSettings == null)
            {
                wlDblClickSettings = getDblClickMappings();                
            }

            foreach (DblClickWLMapping mapping in wlDblClickSettings)
            {
                // Items are matched by worklist name and by the key stored as text in Tag. The Tag
                // string is parsed back to a decimal so that "5" and "5.0" compare equal.
                if (mapping.WLName == currentWL &&
                    mapping.DblClickAction == Decimal.Parse(item.Tag.ToString()))
                {
                    item.Checked = true;
                    break;
                }
            }
        }
        private void item_Click(object sender, EventArgs e)
        {
            // Zero is used only if the sender is not a dropdown item. In that case a mapping to
            // key 0 is saved.
            decimal gui_action_key = 0.0M;
            if (sender is ToolStripDropDownItem)
            {
                gui_action_key = Decimal.Parse(((ToolStripDropDownItem)sender).Tag.ToString());
            }

            RISForm registrationForm = RISShellView.getInstance().getActiveTabPage();

            SetNewDoubleClickAction(gui_action_key, currentWL);
        }

        public void SetNewDoubleClickAction(decimal actionKey, string wlName)
        {
            // wlDblClickSettings is loaded lazily by checkItemIfDefault while Initialize builds
            // the menu. If no sub item was ever created, the list is still null when this runs.
            AddOrUpdateMapping(actionKey, wlName, wlDblClickSettings);
            
            // Every sub item's Tag holds a decimal key set by CreateMenuItem, so Decimal.Parse
            // succeeds here. This leaves only the chosen action checked, like a radio group.
            foreach (ToolStripMenuItem item in this.setDblClickItem.DropDown.Items)
            {
                if (Decimal.Parse(item.Tag.ToString()) != actionKey)
                    item.Checked = false;
                else
                    item.Checked = true;
            }

            SerializeMappingsAndSave(wlDblClickSettings);
        }

        private static void SerializeMappingsAndSave(List<DblClickWLMapping> wlDblClickSettings)
        {
            StringWriter writer;
            writer = new StringWriter();
            xmlSerializer.Serialize(writer, wlDblClickSettings);
            writer.Close();

            UserPreferenceContainer.getInstance().DoubleClickAction = writer.ToString();

            // We have to write out the user preferences manually since the WorklistController and BaseBaseController
            // do not have a handle on the BackgroundTasks manager.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).getBoolean("SaveUserPreferencesWhenChanged", true))
                UserPreferenceContainer.getInstance().saveUserPreferences(true);
        }

        private static void AddOrUpdateMapping(decimal actionKey, string wlName, List<DblClickWLMapping> wlDblClickSettings)
        {
            DblClickWLMapping newMapping = new DblClickWLMapping(wlName, actionKey);

            // Update or add the new mapping
            if (wlDblClickSettings.Contains(newMapping))
            {
                int index = wlDblClickSettings.IndexOf(newMapping);
                wlDblClickSettings[index] = newMapping;
            }
            else
                wlDblClickSettings.Add(newMapping);
        }
    }
}
