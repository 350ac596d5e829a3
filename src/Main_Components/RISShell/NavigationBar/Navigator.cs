/*
 * Connects the shell's navigation explorer bar to shell actions and keeps the bar in step with the
 * active form. A single instance, built on first use of Instance, subscribes to the bar's
 * ItemSelected event and loads the GuiScreenDetail lookup table. A selected item's RisActionKey is
 * looked up in that table's GUI_ACTION rows to get a shell action name and its parameters, which
 * are handed to NavItemLauncher. Forms passed to registerForm have their Activated event routed
 * here: the form's NavBarTag picks which bar to load, and its mShowNavBar flag shows or closes the
 * docked pane. The pane's pinned state is remembered when it is hidden and restored on the next
 * show.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using ExplorerBarWork;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Infragistics.Win.UltraWinExplorerBar;
using Velneto.LandeTor.r2Lib.util;
using Velneto.LandeTor.Logging;


namespace Velneto.LandeTor.UI.Main_Components.RISShell.NavigationBar
{
    public class Navigator
    {
        #region Member Variables

        /// <summary>
        /// Shared "RISActions" logger. Its info lines time each item selection from start to
        /// finish.
        /// </summary>
        public static readonly log4net.ILog navPerfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger
                                      ("RISActions");
        /// <summary>
        /// Loaded in the constructor and reloaded by showNavBar when its GUI_SCREEN table is empty.
        /// Item selection reads GUI_ACTION rows from it.
        /// </summary>
        GuiScreenDetail mGUIScreenDetail;
        /// <summary>
        /// Records whether the nav pane was pinned when a form without the nav bar closed it. It
        /// starts true and is set back to true once an unpinned state has been restored.
        /// </summary>
        private bool navBarPinnedState = true;
        #endregion
        #region ContextMenu Registration

        /// <summary>
        /// Only one menu is held. Each registerContextMenu call replaces the previous one, and
        /// getContextMenu returns null until the first call.
        /// </summary>
        private ContextMenuStrip mGridsContextMenu;
        /// <summary>
        /// Registers ContextMenu for Grids or other Controls
        /// </summary>
        /// <param name="aMenu"></param>
        public void registerContextMenu(ContextMenuStrip aMenu)
        {
            mGridsContextMenu = aMenu;
        }

        /// <summary>
        /// Returns the ContextMenu registered
        /// </summary>
        /// <returns></returns>
        public ContextMenuStrip getContextMenu()
        {
            return mGridsContextMenu;
        }



        #endregion

        #region Form Registration Reltated Methods
        /// <summary>
        /// Register the Form for Form Activated callbacks 
        /// </summary>
        /// <param name="aForm"></param>
        public void registerForm(Form aForm, String s)
        {
            // Activated drives the nav bar reload in aForm_Activated. FormClosed removes both
            // handlers again when the form closes.
            EventHelper.RegisterEvent(aForm, "Activated", new EventHandler(aForm_Activated));
            EventHelper.RegisterEvent(aForm, "FormClosed", new FormClosedEventHandler(aForm_FormClosed));
            // Pairs with the "Loading Started" entry written by the constructor; both are stamped
            // with the time of day.
            Logger.Log(100718m, "Loading finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Only writes a log entry; detaching the form's handlers happens in aForm_FormClosed.
        /// </summary>
        public void deRegisterForm(Object sender)
        {
            Logger.Log(100717m);
        }

        void aForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Removes both handlers from the closing form. A new delegate built on the same
            // instance and method compares equal to the one that was added, so the removal matches
            // it.
            Logger.Log(100716m);
            ((Form)sender).Activated -= new EventHandler(aForm_Activated);
            ((Form)sender).FormClosed -= new FormClosedEventHandler(aForm_FormClosed);
        }

        #endregion

        #region Singleton Code
        /// <summary>
        /// An explicit static constructor, even an empty one, stops C# from marking the type
        /// beforefieldinit. As a result, mInstance is created when the type is first used, not at
        /// an earlier point the runtime chooses.
        /// </summary>
        static Navigator()
        {
        }

        //
        // Property: public
        // Gets the one Instance.
        //
        public static Navigator Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// Created during type initialization, so the private constructor runs then.
        /// RISShellView.getInstance() and RISDataStore must therefore be ready by the first access
        /// to Instance.
        /// </summary>
        private static readonly Navigator mInstance = new Navigator();
        #endregion
        /// <summary>
        /// Ticks of the last accepted click. A value of 0 becomes year 1 in new DateTime(0), so the
        /// first click always passes the 400 ms check.
        /// </summary>
        private long mLastClick = 0;
        /// <summary>
        /// Set while one ItemSelected is being handled, so a nested ItemSelected raised during
        /// Launch returns at once.
        /// </summary>
        bool mBlnInItemSelected = false;

        #region Constructor
        private Navigator()
        {
            Logger.Log(100718m, "Loading Started:" + DateTime.Now.TimeOfDay);
            EventHelper.RegisterEvent(RISShellView.getInstance().NavigationExplorerBar,
                                        "ItemSelected",
                                        new ExplorerBar.ItemSelectedEventHandler(testExplorerBar_ItemSelected));
            
            // This first object only supplies DataSetName for the lookup; it is replaced by the
            // table that RISDataStore returns.
            mGUIScreenDetail = new GuiScreenDetail();
            mGUIScreenDetail = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(mGUIScreenDetail.DataSetName);
        }

        #endregion

        #region Event handlind
        private void testExplorerBar_ItemSelected(object sender, NavItemEventArgs e)
        {
            var startTick = Environment.TickCount;
            try
            {
                if (navPerfLogger.IsInfoEnabled)
                {
                    navPerfLogger.InfoFormat("Nav Bar item selected started with RIS Action = {0}; ActionKey = {1},0", e.Item.RISAction, e.Item.RisActionKey);
                }
                Logger.Log(100719m);
                // The early return sits inside the outer try, so the finished-timing line is still
                // written for a skipped nested call.
                if (mBlnInItemSelected)
                    return;
                mBlnInItemSelected = true;
                try
                {
                    // Time since the last accepted click; Math.Abs stops a clock set backwards
                    // from blocking clicks. Example: with a click accepted at 0 ms, one at 250 ms
                    // is dropped and one at 450 ms passes, because mLastClick only moves when a
                    // click is accepted.
                    TimeSpan t = DateTime.Now.Subtract(new DateTime(mLastClick));
                    if (Math.Abs(t.TotalMilliseconds) > 400d)
                    {
                        // An item with no RISAction still resets the click timer below but
                        // launches nothing.
                        if (e.Item.RISAction != null)
                        {
                            String action = mGUIScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(e.Item.RisActionKey).SHELL_ACTION;
                            // Builds "RisActionKey=<key>;" followed by the merge of the row's
                            // ACTION_PARAMS and ACTION_PARAMS_OVERRIDE (each passed as null when
                            // the column is DB null) and its SYSTEM value. For key 42 the string
                            // starts "RisActionKey=42;".
                            String parms = "RisActionKey=" + e.Item.RisActionKey + ";" + Velneto.LandeTor.Lib.util.UtilMethods.mergeGUIActionsParams((!mGUIScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(e.Item.RisActionKey).IsACTION_PARAMSNull()) ? mGUIScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(e.Item.RisActionKey).ACTION_PARAMS : null, (!mGUIScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(e.Item.RisActionKey).IsACTION_PARAMS_OVERRIDENull()) ? mGUIScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(e.Item.RisActionKey).ACTION_PARAMS_OVERRIDE : null, mGUIScreenDetail.GUI_ACTION.FindByGUI_ACTION_KEY(e.Item.RisActionKey).SYSTEM);
                            // Set before Launch, so it already holds this key while the action
                            // runs.
                            NavItemLauncher.Instance.LastRISActionCalled = e.Item.RisActionKey;

                            NavItemLauncher.Instance.Launch(action, parms);
                        }
                        mLastClick = DateTime.Now.Ticks;
                    }
                    else
                    {
                        //skip false events when clicked too close in time
                    }
                }
                finally
                {
                    // Cleared in finally so that an exception from Launch does not leave later
                    // selections blocked.
                    mBlnInItemSelected = false;
                }
            }
            finally
            {
                if (navPerfLogger.IsInfoEnabled)
                {
                    var endTick = Environment.TickCount;
                    // Elapsed milliseconds come from Environment.TickCount. Placeholder {1} is the
                    // elapsed time and {2} is the action key.
                    navPerfLogger.InfoFormat("Nav Bar item selected finished with RIS Action = {0}; ActionKey = {2}, {1}, Nav Bar item selected finished with RIS Action = {0};ActionKey = {2} and Total elapsed time (ms) = {1}", e.Item.RISAction, endTick - startTick, e.Item.RisActionKey);
                }
            }
        }

        void aForm_Activated(object sender, EventArgs e)
        {
            Logger.Log(100715m);
            // An empty tag and a visible bar are the defaults, and any form that is not a RISForm
            // keeps them.
            String NavTag = "";            
            bool NavBarVisible = true;
            
            if (sender is RISForm)
            {
                RISForm aForm = (RISForm)sender;
                if (!aForm.mShowNavBar)
                    NavBarVisible = false;

                if (!String.IsNullOrEmpty(((RISForm)sender).NavBarTag))
                    NavTag = ((RISForm)sender).NavBarTag;
            }

            // With no tag, the bar's content is left as it was and only the developer message is
            // shown; visibility is still handled below.
            if (string.IsNullOrEmpty(NavTag))
            {
                // Reached for a non-RISForm too, so the name is read from the Form itself.
                VSDebug.DisplayErrorToVSDeveloper("NavBarTag property not set for screen: " + ((Form)sender).Name, null);
            }else
                RISShellView.getInstance().NavigationExplorerBar.LoadFromDS(NavTag);

            if (NavBarVisible)
            {
                RISShellView.getInstance().ultraDockManager1.PaneFromControl(
                                                RISShellView.getInstance().NavigationExplorerBar).Show();
                RISShellView.getInstance().ultraDockManager1.Visible = true;
                // The pane was unpinned when it was last hidden, so it is unpinned again and flown
                // back in with FlyIn(false). The flag then returns to true, so this happens only
                // once per hide.
                if (!navBarPinnedState)
                {
                    RISShellView.getInstance().ultraDockManager1.ControlPanes[
                                RISShellView.getInstance().NavigationExplorerBar].Unpin();
                    RISShellView.getInstance().ultraDockManager1.FlyIn(false);
                    navBarPinnedState = true;
                }

            }
            else
            {
                // The pinned state is read before Close so that the next form that shows the bar
                // can restore it.
                navBarPinnedState = RISShellView.getInstance().ultraDockManager1.ControlPanes[
                            RISShellView.getInstance().NavigationExplorerBar].Pinned;
                RISShellView.getInstance().ultraDockManager1.ControlPanes[
                            RISShellView.getInstance().NavigationExplorerBar].Close();


            }

        }

        /// <summary>
        /// Load the NavigationBar the specified Screen Type
        /// </summary>
        /// <param name="NavBarName"></param>
        public void showNavBar(String NavBarName)
        {

            Logger.Log(100720m);
            // Refetches the lookup table only when GUI_SCREEN has no rows. The table is handed to
            // the bar before loading the named bar, so LoadFromDS reads the current data.
            if (mGUIScreenDetail.GUI_SCREEN.Rows.Count < 1) mGUIScreenDetail = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(mGUIScreenDetail.DataSetName);
            RISShellView.getInstance().NavigationExplorerBar.setDataSet(mGUIScreenDetail);
            RISShellView.getInstance().NavigationExplorerBar.LoadFromDS(NavBarName);
        }
        #endregion
    }
}
