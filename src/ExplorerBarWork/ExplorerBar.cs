/*
 * Builds the navigation groups from a GuiScreenDetail dataset. LoadFromDS finds the bars for a
 * name through NavBars and collects each bar's rows through Items. ToNavItem turns each row into a
 * NavItem or drops it. The result goes into mGroups, and the control's Groups are then rebuilt
 * from that list. The dataset comes from setDataSet or, when none was set, from the lookup cache.
 * A repeated load of the same name is skipped while groups exist, and clicks map back to a NavItem
 * through each item's Tag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using Infragistics.Win.UltraWinExplorerBar;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Login;

namespace ExplorerBarWork
{
    /// <summary>
    /// The navigation bar: for a screen (GUI_SCREEN.SCREEN_NAME, or a single GUI_NAV_BAR by its
    /// NAV_BAR_NAME) it shows a group per navigation bar of the screen, holding the GUI_ITEMs of
    /// that bar (GUI_ITEM.GUI_NAV_BAR_KEY; an item that names no bar goes to the first group of
    /// a bar that has no items of its own), each running its GUI_ACTION. Items the user may not
    /// see are left out; inactive or read-only ones are disabled. Selecting an item raises
    /// ItemSelected.
    /// </summary>
    public class ExplorerBar : UltraExplorerBar
    {
        public delegate void ItemSelectedEventHandler(object sender, NavItemEventArgs e);

        private GuiScreenDetail mDataSet;
        /// <summary>
        /// Mirrors the control's groups; GetItem and NavGroups read it, and LoadFromDS's skip check
        /// depends on its count.
        /// </summary>
        private readonly List<KeyValuePair<string, List<NavItem>>> mGroups = new List<KeyValuePair<string, List<NavItem>>>();

        public event ItemSelectedEventHandler ItemSelected;

        /// <summary>
        /// Raised after the bar was filled for another screen.
        /// </summary>
        public event EventHandler Loaded;

        public ExplorerBar()
        {
            ItemClick += (s, e) =>
            {
                // The Tag holds the NavItem set in LoadFromDS. Disabled items are filtered here as
                // well as being shown with Enabled off.
                NavItem wItem = e.Item.Tag as NavItem;
                if (wItem != null && !wItem.Disabled && ItemSelected != null)
                {
                    ItemSelected(this, new NavItemEventArgs(wItem));
                }
            };
        }

        public bool AllowContextMenu { get; set; }

        public bool AllowInDynamicSearch { get; set; }

        public bool CalledFromShellView { get; set; }

        public bool IsDragDropSource { get; set; }

        public bool IsInEditorMode { get; set; }

        /// <summary>
        /// The screen the bar shows.
        /// </summary>
        public string NavBarName { get; set; }

        public GroupStyle DefaultGroupStyle
        {
            get { return GroupSettings.Style; }
            set { GroupSettings.Style = value; }
        }

        /// <summary>
        /// Where, on screen, a calendar opened from the bar goes: beside its top right corner.
        /// </summary>
        public Point CalendarControlPoint
        {
            get { return PointToScreen(new Point(Width, 0)); }
        }

        /// <summary>
        /// The groups shown (caption and items), in order.
        /// </summary>
        public IList<KeyValuePair<string, List<NavItem>>> NavGroups
        {
            get { return mGroups; }
        }

        public void setDataSet(GuiScreenDetail aDataSet)
        {
            mDataSet = aDataSet;
            // Clearing the name makes the next LoadFromDS rebuild, even for the same name.
            NavBarName = null;
        }

        /// <summary>
        /// The item of the RIS action on the bar, or null.
        /// </summary>
        public NavItem GetItem(decimal aRisActionKey)
        {
            // Searches in group order, so an action placed on several bars returns its first item.
            return mGroups.SelectMany(g => g.Value).FirstOrDefault(i => i.RisActionKey == aRisActionKey);
        }

        public void LoadFromDS(string aNavBarName)
        {
            if (mDataSet == null)
            {
                mDataSet = (GuiScreenDetail)RISDataStore.getInstance().getLookupTable(new GuiScreenDetail().DataSetName);
            }
            // The name check ignores case. A load that produced no groups is attempted again on
            // every call.
            if (string.Equals(aNavBarName, NavBarName, StringComparison.OrdinalIgnoreCase) && mGroups.Count > 0)
            {
                return;
            }
            NavBarName = aNavBarName;
            mGroups.Clear();
            foreach (GuiScreenDetail.GUI_NAV_BARRow wBar in NavBars(aNavBarName))
            {
                // mGroups.Count is 0 only while the first bar is processed, so only the first
                // group can receive items that name no bar.
                mGroups.Add(new KeyValuePair<string, List<NavItem>>(wBar.NAV_BAR_NAME, Items(wBar, mGroups.Count == 0)));
            }
            // BeginInit and EndInit batch the group and item changes into a single refresh.
            BeginInit();
            Groups.Clear();
            foreach (KeyValuePair<string, List<NavItem>> wGroup in mGroups)
            {
                // Appending the group count keeps keys unique when two bars share a name, e.g.
                // "Orders0" and "Orders1".
                UltraExplorerBarGroup wBarGroup = Groups.Add(wGroup.Key + Groups.Count, wGroup.Key);
                wBarGroup.Expanded = true;
                foreach (NavItem wItem in wGroup.Value)
                {
                    // The key is made from the action key and the item's position, so an action
                    // listed twice gets distinct keys, e.g. "42_0" and "42_3".
                    UltraExplorerBarItem wBarItem = wBarGroup.Items.Add(wItem.RisActionKey + "_" + wBarGroup.Items.Count, wItem.Text);
                    wBarItem.Tag = wItem;
                    wBarItem.Enabled = !wItem.Disabled;
                }
            }
            EndInit();
            if (Loaded != null)
            {
                Loaded(this, EventArgs.Empty);
            }
        }

        private IEnumerable<GuiScreenDetail.GUI_NAV_BARRow> NavBars(string aName)
        {
            // If a screen has this name, its bars are used; otherwise the bars whose own
            // NAV_BAR_NAME matches are used. Deleted rows are skipped on both tables.
            GuiScreenDetail.GUI_SCREENRow wScreen = mDataSet.GUI_SCREEN.Rows.Cast<GuiScreenDetail.GUI_SCREENRow>()
                .FirstOrDefault(s => s.RowState != DataRowState.Deleted && !s.IsSCREEN_NAMENull() && string.Equals(s.SCREEN_NAME, aName, StringComparison.OrdinalIgnoreCase));
            return mDataSet.GUI_NAV_BAR.Rows.Cast<GuiScreenDetail.GUI_NAV_BARRow>()
                .Where(b => b.RowState != DataRowState.Deleted && (wScreen != null
                    ? !b.IsGUI_SCREEN_KEYNull() && b.GUI_SCREEN_KEY == wScreen.GUI_SCREEN_KEY
                    : !b.IsNAV_BAR_NAMENull() && string.Equals(b.NAV_BAR_NAME, aName, StringComparison.OrdinalIgnoreCase)));
        }

        private List<NavItem> Items(GuiScreenDetail.GUI_NAV_BARRow aBar, bool aFirstGroup)
        {
            DataTable wTable = mDataSet.GUI_ITEM;
            // Without a GUI_NAV_BAR_KEY column no row belongs to a bar, so every live item falls
            // to the first group.
            bool wLinked = wTable.Columns.Contains("GUI_NAV_BAR_KEY");
            Func<DataRow, bool> wOwn = r => wLinked && r["GUI_NAV_BAR_KEY"] != DBNull.Value && Convert.ToDecimal(r["GUI_NAV_BAR_KEY"]) == aBar.GUI_NAV_BAR_KEY;
            IEnumerable<DataRow> wLive = wTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted);
            // A bar that owns items gets exactly those. Otherwise only the first bar takes the
            // items with no bar key. Example: with bars A (first) and B, items keyed to B plus
            // unkeyed items, A gets the unkeyed ones and B its own.
            IEnumerable<DataRow> wRows = wLive.Any(wOwn) ? wLive.Where(wOwn)
                : wLive.Where(r => aFirstGroup && (!wLinked || r["GUI_NAV_BAR_KEY"] == DBNull.Value));
            if (wTable.Columns.Contains("SEQUENCE_ID"))
            {
                // A null SEQUENCE_ID sorts last as decimal.MaxValue; OrderBy is stable, so ties
                // keep table order.
                wRows = wRows.OrderBy(r => r["SEQUENCE_ID"] == DBNull.Value ? decimal.MaxValue : Convert.ToDecimal(r["SEQUENCE_ID"]));
            }
            List<NavItem> wItems = new List<NavItem>();
            foreach (GuiScreenDetail.GUI_ITEMRow wRow in wRows)
            {
                NavItem wItem = ToNavItem(wRow);
                if (wItem != null)
                {
                    wItems.Add(wItem);
                }
            }
            return wItems;
        }

        private NavItem ToNavItem(GuiScreenDetail.GUI_ITEMRow aRow)
        {
            GuiScreenDetail.GUI_ACTIONRow wAction = aRow.IsGUI_ACTION_KEYNull() ? null : mDataSet.GUI_ACTION.FindByGUI_ACTION_KEY(aRow.GUI_ACTION_KEY);
            // Rows with no action, or with ACTIVE "N", are dropped; a null ACTIVE counts as
            // active.
            if (wAction == null || (!wAction.IsACTIVENull() && wAction.ACTIVE == "N"))
            {
                return null;
            }
            // AUTHORIZATION_OVERRIDE takes precedence over AUTHORIZATION. With neither set, the
            // item gets full read-write access.
            string wAuthorization = !wAction.IsAUTHORIZATION_OVERRIDENull() ? wAction.AUTHORIZATION_OVERRIDE : wAction.IsAUTHORIZATIONNull() ? null : wAction.AUTHORIZATION;
            AuthLevelEnum wLevel = string.IsNullOrEmpty(wAuthorization) ? AuthLevelEnum.AuthLevel_RW : AuthorizationManager.GetAuthLevelCurrentUser(wAuthorization);
            // NotAvailable drops the item. Any other level below AuthLevel_RW keeps it, but
            // Disabled marks it off.
            if (wLevel == AuthLevelEnum.NotAvailable)
            {
                return null;
            }
            return new NavItem
            {
                Text = aRow.IsITEM_NAMENull() ? wAction.DESCRIPTION : aRow.ITEM_NAME,
                RisActionKey = wAction.GUI_ACTION_KEY,
                RISAction = wAction.IsCODENull() ? null : wAction.CODE,
                ShellAction = wAction.IsSHELL_ACTIONNull() ? null : wAction.SHELL_ACTION,
                Action_Params = UtilMethods.mergeGUIActionsParams(wAction.IsACTION_PARAMSNull() ? null : wAction.ACTION_PARAMS,
                    wAction.IsACTION_PARAMS_OVERRIDENull() ? null : wAction.ACTION_PARAMS_OVERRIDE, wAction.IsSYSTEMNull() ? null : wAction.SYSTEM),
                Authorization = wAuthorization,
                Disabled = wLevel != AuthLevelEnum.AuthLevel_RW
            };
        }
    }
}
