/*
 * Hosts a worklist toolbar that lists saved grid layouts as text buttons and lets the user load,
 * save, rename, delete, default and pin them. Personal layouts and group layouts both live in
 * UserPreferenceContainer, and each button carries its layout key in Tag. A group's scope is the
 * modality schedule group when one is set, otherwise the role group. Loading a layout goes through
 * LoadGridLayout, which pushes data into the managed grid item and then rebuilds the whole toolbar
 * with RefreshMyViewsToolbar. Callers therefore re-apply the bold highlight with
 * ToggleMyViewButtonsVisualFeatures afterwards. Initialize must run before any other member,
 * because it supplies the worklist name and managed item that every handler uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Main_Components.MyViews;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.r2Common.Controls.MyViews
{
    /// <summary>
    /// User control that owns one ToolStrip (tsMyViewToolStrip) plus the context menus used on it.
    /// Group-view buttons sit before the caption label, fixed navigation and filter buttons sit
    /// after it, and personal-view buttons are appended at the end.
    /// </summary>
    public class MyViewToolStrip : UserControl
    {
        /// <summary>
        /// Worklist identifier passed to every preference lookup, so views of one worklist never
        /// show in another; set by Initialize.
        /// </summary>
        string _worklistName;
        /// <summary>
        /// Grid item that receives layouts (Deserialize, LoadSystemDefault) and filter clearing; it
        /// is also handed to MyViewMaintainer so saves capture its current state.
        /// </summary>
        IMyViewManagedItem _managedItem;
        /// <summary>
        /// Keys of group views the user opened from the right-click menu during this control's
        /// lifetime. RefreshMyViewsToolbar clears every button, so these keys are replayed in
        /// LoadGroupViewsToolBarItems to keep the opened group buttons visible.
        /// </summary>
        public readonly List<string> _groupBtnsViewed;
        /// <summary>
        /// Translated "System Default" text, used as a pseudo-key. Any key or button text equal to
        /// it means the built-in layout, which can't be updated, renamed or deleted.
        /// </summary>
        readonly string _systemDefaultMyViewDescription = GUIIntercept.ApplyTranslation("System Default");
        /// <summary>
        /// Shared logger; every debug call is guarded by IsDebugEnabled so the string.Format work
        /// is skipped when debug logging is off.
        /// </summary>
        public static readonly log4net.ILog myViewToolStripLogger = LogManager.GetCachedLogger("r2ui.MyViewToolStrip");

        /// <summary>
        /// Container that the context menus are created in; disposing it in Dispose releases those
        /// menus with the control.
        /// </summary>
        IContainer components = null;
        Panel panel1;
        ToolStrip tsMyViewToolStrip;
        ToolStripLabel tslCaption;
        ToolStripSeparator toolStripSeparator1;
        ToolStripButton tsbClearFilters;
        ToolStripButton tsbRevealFilters;
        ToolStripButton tsbNextPage;
        ToolStripButton tsbPreviousPage;
        ToolStripSeparator tsSeparator2;
        /// <summary>
        /// Refresh button, public and also exposed through RefreshButton; its click raises
        /// RefreshClicked.
        /// </summary>
        public ToolStripButton tsbLoadPatientHistory;
        ToolStripMenuItem myViewsNewContextMenuItemAddMyView;
        ContextMenuStrip contextStripMyViews;
        ToolStripMenuItem toolStripMenuUpdateMyView;
        ToolStripMenuItem toolStripMenuDeleteMyView;
        ToolStripMenuItem toolStripMenuItemSetDefaultMyView;
        ToolStripMenuItem itmColumnPicker;
        ToolStripMenuItem itmGroupBy;
        ToolStripMenuItem itmPrint;
        ToolStripMenuItem systemDefaultToolStripMenuItem;
        ContextMenuStrip contextMenuFilterRow;
        ContextMenuStrip contextMenuStripGroupViews;
        ToolStripMenuItem clearAllFiltersToolStripMenuItem;
        /// <summary>
        /// Grid-header menu, public so a host can attach it to its grid; its Opened handler keeps
        /// it inside the shell window.
        /// </summary>
        public ContextMenuStrip contextMenuStripGridHeader;
        ToolStripMenuItem customFilterToolStripMenuItem;
        ToolStripMenuItem remmoveCustomFilterToolStripMenuItem;
        ToolStripMenuItem renameToolStripMenuItem;
        ToolStripMenuItem exportToExcelToolStripMenuItem;
        ToolStripMenuItem toolStripMenuUpdateGroupView;
        ToolStripMenuItem deleteFromGroupToolStripMenuItem;
        ToolStripMenuItem setAsGroupDefaultToolStripMenuItem;
        ToolStripMenuItem removeFromMenuToolStripMenuItem;
        ToolStripMenuItem alwaysShowToolStripMenuItem;
        ToolStripMenuItem renameGroupViewToolStripMenuItem;
        ContextMenuStrip myViewsContextStripNewView;

        /// <summary>
        /// Optional modality schedule group key. When it is non-empty, group lookups use it through
        /// Convert.ToDecimal, so it must be a numeric string or those calls throw FormatException.
        /// Set it before Initialize so the first load uses the right scope.
        /// </summary>
        public string ModalityScheduleGroup { get; set; }
        /// <summary>
        /// The designer creates the paging, clear-filter and reveal-filter buttons hidden; these
        /// accessors let the host show them or set their tooltips.
        /// </summary>
        public ToolStripButton PreviousPageButton
        {
            get { return tsbPreviousPage; }
        }

        public ToolStripButton NextPageButton
        {
            get { return tsbNextPage; }
        }

        public ToolStripButton ClearFiltersButton
        {
            get { return tsbClearFilters; }
        }
        public ToolStripButton RevealFiltersButton
        {
            get { return tsbRevealFilters; }
        }
        public ToolStripButton RefreshButton
        {
            get { return tsbLoadPatientHistory; }
        }
        #region ev handling
        /// <summary>
        /// Raisers for the public events; each checks for subscribers first and passes this control
        /// as sender. Subclasses can override them to intercept the notification.
        /// </summary>
        protected virtual void PreviousButtonClick(EventArgs e)
        {
            if (PreviousClicked != null)
            {
                PreviousClicked(this, e);
            }
        }

        protected virtual void NextButtonClick(EventArgs e)
        {
            if (NextClicked != null)
            {
                NextClicked(this, e);
            }
        }

        protected virtual void RefreshButtonClick(EventArgs e)
        {
            if (RefreshClicked != null)
            {
                RefreshClicked(this, e);
            }
        }
        protected virtual void ClearFiltersButtonClick(EventArgs e)
        {
            if (ClearFiltersClicked != null)
            {
                ClearFiltersClicked(this, e);
            }
        }
        protected virtual void RevealFiltersButtonClick(EventArgs e)
        {
            if (RevealFiltersClicked != null)
            {
                RevealFiltersClicked(this, e);
            }
        }
        protected virtual void ViewLoaded(EventArgs e)
        {
            if (AfterViewLoaded != null)
            {
                AfterViewLoaded(this, e);
            }
        }
        /// <summary>
        /// Paging, refresh and filter events only relay button clicks to the host. AfterViewLoaded
        /// fires on every toolbar rebuild, so it can fire several times for one user action.
        /// </summary>
        public event EventHandler PreviousClicked;
        public event EventHandler NextClicked;
        public event EventHandler ClearFiltersClicked;
        public event EventHandler RevealFiltersClicked;
        public event EventHandler RefreshClicked;
        public event EventHandler AfterViewLoaded;
        
        #endregion
        /// <summary>
        /// InitializeComponent must run first because it creates every toolbar item the rest of the
        /// class re-adds; toolbar contents stay at designer defaults until Initialize.
        /// </summary>
        public MyViewToolStrip()
        {
            InitializeComponent();

            ForeColor = StyleManager.SE_ToolStrip_ForeColor;

            _groupBtnsViewed = new List<string>();
        }
        /// <summary>
        /// Convenience overload that always activates view handling, equal to passing true.
        /// </summary>
        public void Initialize(string worklistName, IMyViewManagedItem managedItem)
        {
            Initialize(worklistName, managedItem, true);
        }

        /// <summary>
        /// Stores the worklist and grid item. With bActivateMyViews false only the fields are set:
        /// no right-click menu, no view buttons and no default layout are loaded.
        /// </summary>
        public void Initialize(string worklistName,
                               IMyViewManagedItem managedItem,
                               bool bActivateMyViews)
        {
            _worklistName = worklistName;
            _managedItem = managedItem;

            if (bActivateMyViews)
            {
                // Right-clicking empty toolbar space selects the "add view / system default /
                // group views" menu; button-level MouseDown handlers switch the menu when a view
                // button is right-clicked instead.
                EventHelper.RegisterEvent(tsMyViewToolStrip, "MouseDown",
                                          new MouseEventHandler(ToolStrip1MouseDown));

                // The toolbar is built before the default is loaded. The load triggers another
                // rebuild, and the highlight needs the buttons in place.
                RefreshMyViewsToolbar();
                SetDefaultMyView();
            }
        }

        /// <summary>
        /// Loads the layout the user should start with. A personal default wins, then the scope's
        /// group default, then the built-in system default. Ends by highlighting its button and
        /// raising AfterViewLoaded.
        /// </summary>
        public void SetDefaultMyView()
        {
            // Personal default for this user and worklist, null when the user has none.
            string defaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, _worklistName, ModalityScheduleGroup);
            string defaultGroupDefaultMyViewKey = null;
            // Group scope: the modality schedule group when set, otherwise the current role group
            // key.
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Default group view by: Modality scheduling group key: {0}", ModalityScheduleGroup));
                defaultGroupDefaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Default group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                defaultGroupDefaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
            }

            // Example: with no personal default and group default "G7", the second branch loads G7
            // as a group layout (bIsMyView false). With both null, the system default text becomes
            // the key, so the highlight lands on a button whose Tag and Text are that text.
            if (defaultMyViewKey == null && defaultGroupDefaultMyViewKey == null)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("No default My view OR group views. System default should be loaded"));
                defaultMyViewKey = _systemDefaultMyViewDescription;
                LoadGridLayout(defaultMyViewKey, true);
            }
            else if (defaultMyViewKey == null)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("There is a default group view. Loading"));
                defaultMyViewKey = defaultGroupDefaultMyViewKey;
                LoadGridLayout(defaultMyViewKey, false);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("There is a default My view. Loading"));
                LoadGridLayout(defaultMyViewKey, true);
            }
            // LoadGridLayout has just rebuilt all buttons with regular fonts, so the chosen key is
            // bolded again here.
            ToggleMyViewButtonsVisualFeatures(defaultMyViewKey);
            // RefreshMyViewsToolbar (via LoadGridLayout) already raised AfterViewLoaded; this
            // raises it once more after the highlight.
            ViewLoaded(EventArgs.Empty);
        }

        /// <summary>
        /// Rebuilds the toolbar from scratch: fixed items in a set order, then group buttons,
        /// personal buttons, and the right-click menu's group items. Every dynamic button is
        /// recreated, so fonts and handlers from before are lost.
        /// </summary>
        public void RefreshMyViewsToolbar()
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug("Method: RefreshMyViewsToolbar.");

            // Dropping all items also drops every dynamic view button; they are recreated below
            // from preferences and _groupBtnsViewed.
            tsMyViewToolStrip.Items.Clear();
            // Cleared so no stale button menu lingers; the next right-click handler chooses which
            // menu to attach.
            tsMyViewToolStrip.ContextMenuStrip = null;
            tsMyViewToolStrip.Items.Add(tslCaption);

            // A fresh separator sits right after the caption. MakeGroupViewsToolbarItem looks for
            // the first separator to decide where group buttons go, so this keeps them before the
            // caption.
            ToolStripSeparator toolStripSeparator = new ToolStripSeparator();

            tsMyViewToolStrip.Items.Add(toolStripSeparator);

            tsMyViewToolStrip.Items.Add(toolStripSeparator1);

            // Text and tooltip are re-translated on each rebuild, replacing the designer's
            // untranslated strings.
            tsbNextPage.Text = GUIIntercept.ApplyTranslation("Next Page");
            tsbNextPage.ToolTipText = GUIIntercept.ApplyTranslation("Next Page");
            tsMyViewToolStrip.Items.Add(tsbNextPage);

            tsbPreviousPage.Text = GUIIntercept.ApplyTranslation("Previous Page");
            tsbPreviousPage.ToolTipText = GUIIntercept.ApplyTranslation("Previous Page");
            tsMyViewToolStrip.Items.Add(tsbPreviousPage);

            // These right-aligned items are added in order; their Visible state from the designer
            // or host is kept because the same instances are re-added.
            tsMyViewToolStrip.Items.Add(tsbLoadPatientHistory);
            tsMyViewToolStrip.Items.Add(tsSeparator2);
            tsMyViewToolStrip.Items.Add(tsbClearFilters);
            tsMyViewToolStrip.Items.Add(tsbRevealFilters);
            
            // Group buttons must be made before LoadMyViewsToolbar appends personal buttons. Group
            // buttons are inserted relative to the first separator, while personal buttons go to
            // the end.
            LoadGroupViewsToolBarItems();

            LoadMyViewsToolbar();

            LoadGroupViewsToolsStripMenuItems();

            // Fires on every rebuild, including those triggered inside LoadGridLayout.
            ViewLoaded(EventArgs.Empty);
        }
        /// <summary>
        /// Creates group-view buttons for the scope's "always show" views, then for the views
        /// opened this session. Both use MakeGroupViewsToolbarItem, which skips keys already on the
        /// toolbar, so a key in both lists yields one button.
        /// </summary>
        public void LoadGroupViewsToolBarItems()
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug("Method: LoadGroupViewsToolBarItems.");

            // Stays null when the scope is the role group and no role key exists, in which case no
            // always-show buttons are made.
            string[] alwaysShowGroupViews = null;
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Always Show Group View Keys based on Modality availability viewer:{0}", ModalityScheduleGroup));
                alwaysShowGroupViews = UserPreferenceContainer.getInstance().getAlwaysShowGroupViews(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Modality schedule group key is null. Always Show Group View Keys based on Role:{0}", RoleGroupManager.Instance.RoleGroupKey));
                if (RoleGroupManager.Instance.RoleGroupKey != null)
                {
                    alwaysShowGroupViews = UserPreferenceContainer.getInstance().getAlwaysShowWorklistGroupViews(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                }
            }

            // After adding the pinned buttons, the menu is rebuilt so items already turned into
            // buttons drop out of it.
            if (alwaysShowGroupViews != null && alwaysShowGroupViews.Length > 0)
            {
                foreach (var workListViewKey in alwaysShowGroupViews)
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format(string.Format("Method: LoadGroupViewsToolBarItems. Sending group view key: {0} to be created in method: MakeGroupViewsToolbarItem", workListViewKey)));
                    MakeGroupViewsToolbarItem(workListViewKey);
                }
                LoadGroupViewsToolsStripMenuItems();
            }

            // Session-opened group views are replayed so they survive the Clear in
            // RefreshMyViewsToolbar.
            if (_groupBtnsViewed != null && _groupBtnsViewed.Count > 0)
            {
                foreach (var workListViewKey in _groupBtnsViewed)
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format(string.Format("Method: LoadGroupViewsToolBarItems. Group buttons Viewed: Sending group view key: {0} to be created in method: MakeGroupViewsToolbarItem", workListViewKey)));
                    MakeGroupViewsToolbarItem(workListViewKey);
                }
                LoadGroupViewsToolsStripMenuItems();
            }

        }
        /// <summary>
        /// Adds one group-view button unless one with the same name and key is already present.
        /// Group buttons are inserted just before the item that precedes the first separator, which
        /// keeps them at the front of the strip in creation order.
        /// </summary>
        void MakeGroupViewsToolbarItem(string aWorklistViewKey)
        {
            Logger.Log(100974);
            string layoutName = UserPreferenceContainer.getInstance().getWorkListGroupViewName(aWorklistViewKey);
            bool viewAlreadyLoaded = false;

            // Defaults to the end of the strip, used only when no separator exists.
            var toolStripLocationIndex = tsMyViewToolStrip.Items.Count;
            foreach (ToolStripItem viewItem in tsMyViewToolStrip.Items)
            {
                // Only items before the first separator are checked, since the loop breaks there;
                // that is where group buttons live.
                if (viewItem.Text == layoutName && viewItem.Tag.ToString() == aWorklistViewKey)
                {
                    viewAlreadyLoaded = true;
                }
                if (viewItem is ToolStripSeparator)
                {
                    // Worked example: right after a refresh the items are [caption, separator,
                    // ...], so the first separator is at 1 and the index becomes 0, putting G1
                    // before the caption. Next time the items are [G1, caption, separator, ...],
                    // the separator is at 2, so G2 goes to 1: [G1, G2, caption, ...].
                    toolStripLocationIndex = tsMyViewToolStrip.Items.IndexOf(viewItem) - 1;
                    break;
                }
            }

            if (viewAlreadyLoaded == false)
            {
                var viewItem = new ToolStripButton
                {
                    Tag = aWorklistViewKey,
                    Text = layoutName,
                    DisplayStyle = ToolStripItemDisplayStyle.Text
                };

                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: MakeGroupViewsToolbarItem. New Tool Strip Button created: view key: {0}, name: {1}", aWorklistViewKey, layoutName));
                EventHelper.RegisterEvent(viewItem, "Click", new EventHandler(GroupViewsButtonClick));
                EventHelper.RegisterEvent(viewItem, "MouseDown", new MouseEventHandler(GroupViewsButtonMouseDown));
                // An index of -1 (separator at position 0) is clamped so Insert gets a valid
                // position.
                if (toolStripLocationIndex == -1) toolStripLocationIndex = 0;
                tsMyViewToolStrip.Items.Insert(toolStripLocationIndex, viewItem);
            }
        }
        /// <summary>
        /// Right-click on a group button: attaches the group menu, stores the button's key in the
        /// menu's Tag and its name in its Text for the menu handlers to read back, then shows only
        /// the menu items that make sense for this view.
        /// </summary>
        void GroupViewsButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Swapping the strip's ContextMenuStrip here makes WinForms show the group menu
                // for this click instead of the "new view" menu.
                tsMyViewToolStrip.ContextMenuStrip = contextMenuStripGroupViews;
                contextMenuStripGroupViews.Tag = ((ToolStripButton)sender).Tag.ToString();
                contextMenuStripGroupViews.Text = ((ToolStripButton)sender).Text;

                string[] alwaysShowGroupViews = null;
                if (!String.IsNullOrEmpty(ModalityScheduleGroup))
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Always Show group view by: Modality scheduling group key: {0}", ModalityScheduleGroup));
                    alwaysShowGroupViews = UserPreferenceContainer.getInstance().getAlwaysShowGroupViews(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
                }
                else
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Always show group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                    alwaysShowGroupViews = UserPreferenceContainer.getInstance().getAlwaysShowWorklistGroupViews(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                }

                // True when the clicked key is one of the scope's always-show keys, using an exact
                // string match.
                bool isAlreadyAlways = false;
                if (alwaysShowGroupViews != null && alwaysShowGroupViews.Length > 0)
                {
                    foreach (var workListViewKeyAlways in alwaysShowGroupViews)
                    {
                        if (contextMenuStripGroupViews.Tag.ToString().Equals(workListViewKeyAlways))
                        {
                            isAlreadyAlways = true;
                            break;
                        }
                    }
                }

                // Pinned views offer "Do not Always Show" instead of "Always Show". "Set as Group
                // Default" is hidden only when the view already is the group default.
                if (isAlreadyAlways)
                {
                    // Items are found by their Name strings set in InitializeComponent, so
                    // renaming those items breaks these lookups.
                    contextMenuStripGroupViews.Items["removeFromMenuToolStripMenuItem"].Visible = true;
                    contextMenuStripGroupViews.Items["alwaysShowToolStripMenuItem"].Visible = false;
                    string defaultMyViewKey = null;
                    if (!String.IsNullOrEmpty(ModalityScheduleGroup))
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Default group view by: Modality scheduling group key: {0}", ModalityScheduleGroup));
                        defaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
                    }
                    else
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Default group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                        defaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                    }

                    if (contextMenuStripGroupViews.Tag.ToString().Equals(defaultMyViewKey))
                    {
                        contextMenuStripGroupViews.Items["setAsGroupDefaultToolStripMenuItem"].Visible = false;
                    }
                    else
                    {
                        contextMenuStripGroupViews.Items["setAsGroupDefaultToolStripMenuItem"].Visible = true;
                    }
                }
                else
                {
                    // Views that are not pinned can be pinned or made the group default, but not
                    // unpinned.
                    contextMenuStripGroupViews.Items["removeFromMenuToolStripMenuItem"].Visible = false;
                    contextMenuStripGroupViews.Items["setAsGroupDefaultToolStripMenuItem"].Visible = true;
                    contextMenuStripGroupViews.Items["alwaysShowToolStripMenuItem"].Visible = true;
                }
            }
        }
        /// <summary>
        /// Keeps the opened group menu from spilling past the shell window's right edge.
        /// </summary>
        void ContextMenuStripGroupViewsOpened(object sender, EventArgs e)
        {
            SetMenuPosition(contextMenuStripGroupViews);
        }
        /// <summary>
        /// "Save to this View" for a group view: writes the grid's current layout over the
        /// right-clicked group view, unless it is the system default.
        /// </summary>
        void ToolStripMenuUpdateGroupViewClick(object sender, EventArgs e)
        {
            Logger.Log(102220);
            // Tag is only set by a prior right-click on a group button; without it there is
            // nothing to save.
            if (contextMenuStripGroupViews == null || contextMenuStripGroupViews.Tag == null) return;
            string currentView = contextMenuStripGroupViews.Tag.ToString();

            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: ToolStripMenuUpdateGroupViewClick. Update Group view clicked: {0}", currentView));
            // Shows a translated message instead of saving when the key is the system default
            // text.
            if (_systemDefaultMyViewDescription.Equals(currentView))
            {
                var msg = GUIIntercept.ApplyTranslation("The {0} GroupView cannot be altered.");
                MessageBoxCS.Show(string.Format(msg, _systemDefaultMyViewDescription), false);
            }
            else
            {
                UpdateGridLayoutForGroup(currentView);
                // Re-highlights the saved view; on Yes, UpdateGridLayoutForGroup rebuilt the
                // toolbar, which reset fonts.
                ToggleMyViewButtonsVisualFeatures(currentView);
            }
        }

        /// <summary>
        /// Asks for confirmation (No is the default button), then lets MyViewMaintainer save the
        /// grid's current layout under the given group key and rebuilds the toolbar to show any
        /// change.
        /// </summary>
        private void UpdateGridLayoutForGroup(string aViewToUpdate)
        {
            Logger.Log(102240);
            if (aViewToUpdate != null)
            {
                if (!_systemDefaultMyViewDescription.Equals(aViewToUpdate)) //can not update system default
                {
                    if (MessageBoxCS.Show(
                            "Are you sure you would like to update this group view?",
                            "Update Group View",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        var viewMaintainer = new MyViewMaintainer(_worklistName, _managedItem, ModalityScheduleGroup);
                        // The true argument is passed through to MyViewMaintainer for this save of
                        // an existing key.
                        viewMaintainer.SaveCurrentWorklistGroupView(aViewToUpdate, true);

                        RefreshMyViewsToolbar();
                    }
                }
            }
        }

        /// <summary>
        /// Renames the right-clicked group view through a MyViewMaintainer dialog opened at the
        /// mouse. The key stays the same, so the same key is re-highlighted afterwards whether or
        /// not the rename happened.
        /// </summary>
        void RenameGroupViewToolStripMenuItemClick(object sender, EventArgs e)
        {
            Logger.Log(100977);
            if (contextMenuStripGroupViews != null && contextMenuStripGroupViews.Tag != null)
            {
                string currentView = contextMenuStripGroupViews.Tag.ToString();
                string currentLayoutName = contextMenuStripGroupViews.Text;
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: RenameGroupViewToolStripMenuItemClick. Rename view key: {0}.", currentView));
                // Angle brackets are removed from the shown name before it is used as the dialog's
                // starting name.
                currentLayoutName = currentLayoutName.Replace("<", "").Replace(">", "");
                // The true flag makes this maintainer instance a group-view editor, unlike the
                // personal rename, which passes false.
                var viewMaintainer = new MyViewMaintainer(_worklistName, _managedItem, currentLayoutName, true, ModalityScheduleGroup);
                var form = new FormCS
                {
                    FormBorderStyle = FormBorderStyle.FixedToolWindow,
                    Text = GUIIntercept.ApplyTranslation("Rename View"),
                    AccessibleName = "UI.Misc.MyViews.GroupViews",
                    ClientSize = new Size(viewMaintainer.Size.Width, viewMaintainer.Size.Height),
                };
                form.Controls.Add(viewMaintainer);
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.Manual;
                // Manual start position plus the cursor location puts the dialog where the user
                // clicked.
                form.Location = new Point(MousePosition.X, MousePosition.Y);

                // The form is registered with AuthorizationManager before ShowDialog.
                AuthorizationManager.Register(form);

                DialogResult result = form.ShowDialog();
                if (result.Equals(DialogResult.OK))
                {
                    if (viewMaintainer.LayoutName != null)
                    {
                        // A new name equal to the system default text is silently ignored.
                        if (!_systemDefaultMyViewDescription.Equals(viewMaintainer.LayoutName))  //can not rename default My View
                        {
                            viewMaintainer.RenameCurrentWorklistGroupView(currentView, viewMaintainer.LayoutName);
                            RefreshMyViewsToolbar();
                        }
                    }
                }
                // Disposed explicitly because ShowDialog forms are not disposed on close.
                form.Dispose();
                ToggleMyViewButtonsVisualFeatures(currentView);
            }
        }

        /// <summary>
        /// Deletes the right-clicked group view after confirmation. Any exception from the delete
        /// path is logged with its stack trace and shown as a generic failure message rather than
        /// propagated.
        /// </summary>
        void DeleteFromGroupToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (contextMenuStripGroupViews != null && contextMenuStripGroupViews.Tag != null)
            {
                var viewToDelete = contextMenuStripGroupViews.Tag.ToString();
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: DeleteFromGroupToolStripMenuItemClick. View group key to delete: {0}.", viewToDelete));

                if (_systemDefaultMyViewDescription.Equals(viewToDelete)) //can not delete "System Default" 
                {
                    var msg = GUIIntercept.ApplyTranslation("The {0} GroupView cannot be deleted.");
                    MessageBoxCS.Show(string.Format(msg, _systemDefaultMyViewDescription), false);
                }
                else
                {
                    try
                    {
                        DeleteGridLayoutForGroup(viewToDelete);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(125407, ex.Message + Environment.NewLine + ex.StackTrace);
                        MessageBoxCS.Show("The Group View cannot be deleted.", true);
                    }
                }
            }
        }

        /// <summary>
        /// Confirms, deletes the group view from preferences, forgets it from the session list and
        /// rebuilds the toolbar. If the deleted key is the focus key, the default layout is
        /// resolved and loaded with the same precedence as SetDefaultMyView.
        /// </summary>
        private void DeleteGridLayoutForGroup(string aViewToDelete)
        {
            Logger.Log(100965);
            if (MessageBoxCS.Show(
                "Are you sure you would like to delete this group view?",
                "Delete Group View",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayoutForGroup. View key to delete: {0}.", aViewToDelete));
                UserPreferenceContainer.getInstance().deleteWorkListGroupView(aViewToDelete);
                // Removing the key keeps the next rebuild from recreating a button for a view that
                // no longer exists.
                if (_groupBtnsViewed.Contains(aViewToDelete)) _groupBtnsViewed.Remove(aViewToDelete);
                // The rebuild happens before any reload, so the deleted button is already gone
                // when the highlight runs.
                RefreshMyViewsToolbar();

                string viewedGroupLayout = _worklistName;

                if (viewedGroupLayout == aViewToDelete)
                {
                    string defaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, _worklistName, ModalityScheduleGroup);
                    string defaultGroupDefaultMyViewKey = null;
                    if (!String.IsNullOrEmpty(ModalityScheduleGroup))
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayoutForGroup. Default group view by: Modality scheduling group key: {0}", ModalityScheduleGroup));
                        defaultGroupDefaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
                    }
                    else
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayoutForGroup. Default group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                        defaultGroupDefaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                    }

                    // Same precedence as SetDefaultMyView: personal default, then group default,
                    // then the system default text.
                    if (defaultMyViewKey == null && defaultGroupDefaultMyViewKey == null)
                    {
                        defaultMyViewKey = _systemDefaultMyViewDescription;
                        LoadGridLayout(defaultMyViewKey, true);
                    }
                    else if (defaultMyViewKey == null)
                    {
                        defaultMyViewKey = defaultGroupDefaultMyViewKey;
                        LoadGridLayout(defaultMyViewKey, false);
                    }
                    else
                    {
                        LoadGridLayout(defaultMyViewKey, true);
                    }

                    viewedGroupLayout = defaultMyViewKey;

                    if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayoutForGroup. After Deleting View, View key to focus {0}.", viewedGroupLayout));
                }
                // Re-applies the bold highlight, since both the rebuild and any reload reset
                // button fonts.
                ToggleMyViewButtonsVisualFeatures(viewedGroupLayout);
            }
        }

        /// <summary>
        /// Unpins a group view for the scope. The current group default is refused, so the default
        /// view always stays pinned.
        /// </summary>
        void RemoveFromMenuToolStripMenuItemClick(object sender, EventArgs e)
        {
            string currentView = contextMenuStripGroupViews.Tag.ToString();
            string defaultGroupView = null;
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: RemoveFromMenuToolStripMenuItemClick. Default group view by: Modality schedule group key: {0}", ModalityScheduleGroup));
                defaultGroupView = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: RemoveFromMenuToolStripMenuItemClick. Default group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                defaultGroupView = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
            }
            // The comparison is exact; a null default (none set) never matches, so any view can
            // then be unpinned.
            if (!currentView.Equals(defaultGroupView))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: RemoveFromMenuToolStripMenuItemClick. Sending view key: {0} to removeWorkListGroupAsAlwaysShow", contextMenuStripGroupViews.Tag.ToString()));
                UserPreferenceContainer.getInstance().removeWorkListGroupAsAlwaysShow(contextMenuStripGroupViews.Tag.ToString());
                // Rebuild drops the button unless the key is also in _groupBtnsViewed.
                RefreshMyViewsToolbar();
            }
            else
            {
                MessageBoxCS.Show("The Default View for the group must be set to 'Always Show'.");
            }
        }
        /// <summary>
        /// Pins the right-clicked group view for the scope. No rebuild is done here; the button
        /// already exists and is recreated by the pinned list on later rebuilds.
        /// </summary>
        void AlwaysShowToolStripMenuItemClick(object sender, EventArgs e)
        {
            string currentView = contextMenuStripGroupViews.Tag.ToString();
            UserPreferenceContainer.getInstance().setWorkListGroupAsAlwaysShow(contextMenuStripGroupViews.Tag.ToString());
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: AlwaysShowToolStripMenuItemClick. Requested View key: {0}", currentView));
            // Once pinned, the key no longer needs replaying from the session list.
            if (_groupBtnsViewed.Contains(currentView))
            {
                _groupBtnsViewed.Remove(currentView);
            }
        }
        /// <summary>
        /// Makes the right-clicked group view the scope's default by removing the old default first
        /// and then setting the new one. Nothing happens if it already is the default, and the
        /// toolbar isn't rebuilt.
        /// </summary>
        void SetAsGroupDefaultToolStripMenuItemClick(object sender, EventArgs e)
        {
            Logger.Log(100991);
            var workListViewKey = contextMenuStripGroupViews.Tag.ToString();
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: SetAsGroupDefaultToolStripMenuItemClick. Requested group default: {0}", workListViewKey));
            string defaultWorklistGroupKey = null;
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: SetAsGroupDefaultToolStripMenuItemClick. Default group view by: Modality schedule group:{0}", ModalityScheduleGroup));
                defaultWorklistGroupKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: SetAsGroupDefaultToolStripMenuItemClick. Default group view by: Role key:{0}", RoleGroupManager.Instance.RoleGroupKey));
                defaultWorklistGroupKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
            }
            if (!workListViewKey.Equals(defaultWorklistGroupKey))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: SetAsGroupDefaultToolStripMenuItemClick. Current group default: {0}", defaultWorklistGroupKey));
                UserPreferenceContainer.getInstance().removeDefaultWorklistGroup(defaultWorklistGroupKey);
                UserPreferenceContainer.getInstance().setWorkListGroupAsDefault(contextMenuStripGroupViews.Tag.ToString());
                // A default group view is dropped from the session list like a pinned one.
                if (_groupBtnsViewed.Contains(contextMenuStripGroupViews.Tag.ToString()))
                {
                    _groupBtnsViewed.Remove(contextMenuStripGroupViews.Tag.ToString());
                }
            }
        }
        /// <summary>
        /// Rebuilds the right-click "new view" menu: the two fixed items (add view, system
        /// default), then one item per group view in the scope that isn't already a toolbar button,
        /// with a separator after the fixed items when any were added.
        /// </summary>
        public void LoadGroupViewsToolsStripMenuItems()
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug("Method: LoadGroupViewsToolsStripMenuItems.");
            string[] workListIdKeys = null;
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                workListIdKeys = UserPreferenceContainer.getInstance().getWorkListModalityScheduleGroup(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
            }
            else
            {
                 if (myViewToolStripLogger.IsDebugEnabled)
                     myViewToolStripLogger.Debug(string.Format("Modality schedule group key is null. Group Views by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                // Without a role key and with no modality group, no group items are listed.
                if (RoleGroupManager.Instance.RoleGroupKey != null)
                {
                    workListIdKeys = UserPreferenceContainer.getInstance().getWorkListGroupViews(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                }
            }

            // Clearing and re-adding the same designer items keeps their click handlers, because
            // the item instances are reused.
            myViewsContextStripNewView.Items.Clear();
            myViewsContextStripNewView.Items.Add(myViewsNewContextMenuItemAddMyView);
            myViewsContextStripNewView.Items.Add(systemDefaultToolStripMenuItem);

            if (workListIdKeys != null && workListIdKeys.Length > 0)
            {
                foreach (var workListViewKey in workListIdKeys)
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Method: LoadGroupViewsToolsStripMenuItems. Sending group view key: {0} to be created.", workListViewKey));
                    MakeGroupViewsToolStripMenuItem(workListViewKey);
                }

                // Example: three group keys with one already a button leave 2 + 2 = 4 items, so a
                // separator is inserted at index 2 after "System Default". If all three are
                // buttons the count stays 2 and no separator is added.
                if (myViewsContextStripNewView.Items.Count > 2)
                    myViewsContextStripNewView.Items.Insert(myViewsContextStripNewView.Items.IndexOf(systemDefaultToolStripMenuItem) + 1, new ToolStripSeparator());
            }
        }
        /// <summary>
        /// Adds one menu item for a group view that has no toolbar button yet; clicking it promotes
        /// the view to a button and loads it.
        /// </summary>
        void MakeGroupViewsToolStripMenuItem(string aWorklistViewKey)
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: MakeGroupViewsToolStripMenuItem. View key: {0}", aWorklistViewKey));
            string layoutName = UserPreferenceContainer.getInstance().getWorkListGroupViewName(aWorklistViewKey);

            bool viewAlreadyLoaded = false;
            // The duplicate check scans the toolbar, not this menu, so a group view already shown
            // as a button gets no menu entry.
            foreach (ToolStripItem viewItem in tsMyViewToolStrip.Items)
            {
                if (viewItem.Text == layoutName && viewItem.Tag.ToString() == aWorklistViewKey)
                {
                    viewAlreadyLoaded = true;
                }
            }

            if (viewAlreadyLoaded == false)
            {
                var viewItem = new ToolStripMenuItem();
                viewItem.Tag = aWorklistViewKey;
                // The name is fetched a second time and used as the item's text.
                string workListViewName = UserPreferenceContainer.getInstance().getWorkListGroupViewName(aWorklistViewKey);
                viewItem.Text = workListViewName;
                viewItem.DisplayStyle = ToolStripItemDisplayStyle.Text;

                EventHelper.RegisterEvent(viewItem, "Click", new EventHandler(GroupViewsMenuItemClick));
                myViewsContextStripNewView.Items.Add(viewItem);
            }
        }
        /// <summary>
        /// Loads the clicked group-view button's layout and highlights it. A null sender or one
        /// whose text is the translated system default text loads the built-in layout.
        /// </summary>
        void GroupViewsButtonClick(object sender, EventArgs e)
        {
            string myGroupViewkey;
            string myGroupView;

            // ToString on a ToolStripItem returns its Text, so this compares the clicked item's
            // caption with the translated default text.
            if (sender == null || sender.ToString() == GUIIntercept.ApplyTranslation("System Default"))
            {
                myGroupViewkey = GUIIntercept.ApplyTranslation("System Default");
                myGroupView = GUIIntercept.ApplyTranslation("System Default");
            }
            else
            {
                myGroupViewkey = ((ToolStripButton)sender).Tag.ToString();
                myGroupView = ((ToolStripButton)sender).Text;
            }

            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: GroupViewsButtonClick. Button clicked:{0} name:{1}", myGroupViewkey, myGroupView));

            // Both key and name must equal the default text before the built-in layout is used;
            // other keys load as group data (bIsMyView false).
            if (_systemDefaultMyViewDescription.Equals(myGroupViewkey) && _systemDefaultMyViewDescription.Equals(myGroupView))
            {
                LoadGridLayout(_systemDefaultMyViewDescription, true);
                ToggleMyViewButtonsVisualFeatures(myGroupViewkey);
            }
            else
            {
                LoadGridLayout(myGroupViewkey, false);
                ToggleMyViewButtonsVisualFeatures(myGroupViewkey);
            }
        }
        /// <summary>
        /// Handles a group-view item in the right-click menu: turns it into a toolbar button,
        /// refreshes the menu so the item disappears, records the key for later rebuilds, then
        /// loads the layout.
        /// </summary>
        void GroupViewsMenuItemClick(object sender, EventArgs e)
        {
            string myGroupViewkey;
            string myGroupView;

            if (sender == null || sender.ToString() == GUIIntercept.ApplyTranslation("System Default"))
            {
                myGroupViewkey = GUIIntercept.ApplyTranslation("System Default");
                myGroupView = GUIIntercept.ApplyTranslation("System Default");
            }
            else
            {
                myGroupViewkey = ((ToolStripMenuItem)sender).Tag.ToString();
                myGroupView = ((ToolStripMenuItem)sender).Text;
                // The button is created before loading. LoadGridLayout then rebuilds the toolbar,
                // and the key added to _groupBtnsViewed below is what recreates the button.
                MakeGroupViewsToolbarItem(myGroupViewkey);
                LoadGroupViewsToolsStripMenuItems();
                // Without this entry the button would vanish on the rebuild inside LoadGridLayout.
                _groupBtnsViewed.Add(myGroupViewkey);
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: GroupViewsMenuItemClick. Button: {0} was added to viewed Views list", myGroupViewkey));
            }

            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: GroupViewsMenuItemClick. Button clicked:{0} name:{1}", myGroupViewkey, myGroupView));

            // The system default branch loads without calling ToggleMyViewButtonsVisualFeatures.
            if (_systemDefaultMyViewDescription.Equals(myGroupViewkey) && _systemDefaultMyViewDescription.Equals(myGroupView))
            {
                LoadGridLayout(_systemDefaultMyViewDescription, true);
            }
            else
            {
                LoadGridLayout(myGroupViewkey, false);
                ToggleMyViewButtonsVisualFeatures(myGroupViewkey);
            }
        }
        /// <summary>
        /// Appends one button per personal view of the current user, filtered by modality schedule
        /// group when one is set. Returns early when the user has none.
        /// </summary>
        public void LoadMyViewsToolbar()
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug("Method: LoadMyViewsToolbar.");
            decimal personKey = UserContext.getInstance().userPersonKey;
            string[] workListIdKeys = null;
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: LoadMyViewsToolbar. My View by: Modality scheduling group: {0}. ", ModalityScheduleGroup));
                // The modality group is passed as a string here, unlike the group-view lookups
                // that convert it to decimal.
                workListIdKeys = UserPreferenceContainer.getInstance().getWorkListViewsBasedOnModSchedGroup(personKey, _worklistName, ModalityScheduleGroup);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: LoadMyViewsToolbar. My View Not by modality schedule group."));
                workListIdKeys = UserPreferenceContainer.getInstance().getWorkListViews(personKey, _worklistName);
            }

            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: LoadMyViewsToolbar. Person key: {0}", personKey));

            if (workListIdKeys == null || workListIdKeys.Length == 0)
                return;

            foreach (var workListViewKey in workListIdKeys)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Sending Worklist key: {0} - to method: MakeMyViewsToolbarItem", workListViewKey));
                MakeMyViewsToolbarItem(workListViewKey);
            }
        }

        /// <summary>
        /// Creates one personal-view button keyed by the view key and labelled with the stored view
        /// name. Unlike group buttons, it is always appended without a duplicate check;
        /// RefreshMyViewsToolbar clears the strip first, which avoids repeats.
        /// </summary>
        void MakeMyViewsToolbarItem(string aWorklistViewKey)
        {
            Logger.Log(100974);
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: MakeMyViewsToolbarItem. Worklist view key: {0}", aWorklistViewKey));

            var viewItem = new ToolStripButton
            {
                Tag = aWorklistViewKey,
                Text = UserPreferenceContainer.getInstance().getWorkListViewName(aWorklistViewKey),
                DisplayStyle = ToolStripItemDisplayStyle.Text
            };

            EventHelper.RegisterEvent(viewItem, "Click", new EventHandler(MyViewsButtonClick));
            EventHelper.RegisterEvent(viewItem, "MouseDown", new MouseEventHandler(MyViewsButtonMouseDown));

            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: MakeMyViewsToolbarItem. Adding key: {0} , Name: {1} to MyViewToolStrip", aWorklistViewKey, viewItem.Text));
            tsMyViewToolStrip.Items.Add(viewItem);
        }
        /// <summary>
        /// Right-click on a personal-view button: attaches the personal menu and stores the key and
        /// name on it. Update and delete are disabled when the name is the system default text.
        /// </summary>
        void MyViewsButtonMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                tsMyViewToolStrip.ContextMenuStrip = contextStripMyViews;
                contextStripMyViews.Tag = ((ToolStripButton)sender).Tag.ToString();  //we need the key to delete and update
                contextStripMyViews.Text = ((ToolStripButton)sender).Text;

                // The check uses the button text, not the key.
                if (_systemDefaultMyViewDescription.Equals(contextStripMyViews.Text))
                {
                    contextStripMyViews.Items["toolStripMenuUpdateMyView"].Enabled = false;
                    contextStripMyViews.Items["toolStripMenuDeleteMyView"].Enabled = false;
                }
                else
                {
                    contextStripMyViews.Items["toolStripMenuUpdateMyView"].Enabled = true;
                    contextStripMyViews.Items["toolStripMenuDeleteMyView"].Enabled = true;
                }
            }
        }
        /// <summary>
        /// Loads a personal view from its button, or the built-in layout when the sender is null or
        /// its text is the translated system default. SystemDefaultToolStripMenuItemClick also
        /// routes the menu's "System Default" item through here.
        /// </summary>
        void MyViewsButtonClick(object sender, EventArgs e)
        {
            string myViewkey;
            string myView;
            const string defaultClickText = "System Default";
            var defaultClickTranslated = GUIIntercept.ApplyTranslation(defaultClickText);
            // Menu and toolbar items both return their Text from ToString, so a "System Default"
            // item matches here before any cast to ToolStripButton.
            if (sender == null ||
                sender.ToString().Equals(defaultClickTranslated))
            {
                myViewkey = defaultClickTranslated;
                myView = defaultClickTranslated;
            }
            else
            {
                myViewkey = ((ToolStripButton)sender).Tag.ToString();
                myView = ((ToolStripButton)sender).Text;
            }

            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("MyView button click: button text: {0}, button tag: {1}", myView, myViewkey));

            // Both key and name must equal the default text for the built-in layout; otherwise the
            // key loads as personal data (bIsMyView true).
            if (_systemDefaultMyViewDescription.Equals(myViewkey) && _systemDefaultMyViewDescription.Equals(myView))
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: MyViewsButtonClick. Loading system default"));
                LoadGridLayout(_systemDefaultMyViewDescription, true);
                ToggleMyViewButtonsVisualFeatures(myViewkey);
            }
            else
            {
                LoadGridLayout(myViewkey, true);
                ToggleMyViewButtonsVisualFeatures(myViewkey);
            }
        }
        /// <summary>
        /// Applies a layout to the managed grid item: the system default text selects
        /// LoadSystemDefault, any other key fetches serialized data from the personal or group
        /// store. Any failure falls back to the system default. The toolbar is always rebuilt
        /// afterwards, which resets button fonts.
        /// </summary>
        void LoadGridLayout(string aWorklistViewKey, bool bIsMyView)
        {
            try
            {
                // A null key throws here and is caught below, leading to the system default.
                if (aWorklistViewKey.Equals(_systemDefaultMyViewDescription))
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug("Loading System default");
                    _managedItem.LoadSystemDefault();
                }
                else
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Loading view key: {0}", aWorklistViewKey));
                    // bIsMyView picks the store: true reads personal view data, false reads group
                    // view data for the same key.
                    var workListLayout = bIsMyView ? UserPreferenceContainer.getInstance().getWorkListViewData(aWorklistViewKey) : UserPreferenceContainer.getInstance().getWorkListGroupViewData(aWorklistViewKey);
                    _managedItem.Deserialize(workListLayout);
                }
            }
            catch (Exception e)
            {
                // Failures from the lookup or from Deserialize are logged as errors with the
                // modality group, then the grid is reset to the built-in layout so it is never
                // left half-loaded.
                if (myViewToolStripLogger.IsErrorEnabled)
                    myViewToolStripLogger.Error(string.Format(
                        "Method: LoadGridLayout. There was an ERROR! Hence, The System Default view layout will be uploaded. Modality schedule group is: {0}. Error notes: {1}",
                        ModalityScheduleGroup, e.Message));
                _managedItem.LoadSystemDefault();
            }

            // Runs on both success and fallback, so every load ends with a fresh toolbar and an
            // AfterViewLoaded event.
            RefreshMyViewsToolbar();
        }

        /// <summary>
        /// Marks the button whose Tag equals the given key in bold and returns all other tagged
        /// buttons to normal weight. An italic style is kept, and the system default button is
        /// underlined. A null key unbolds every button.
        /// </summary>
        internal void ToggleMyViewButtonsVisualFeatures(string thisMyViewKey)
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Method: ToggleMyViewButtonsVisualFeatures. View key to focus on: {0}", thisMyViewKey));
            foreach (ToolStripItem tsItem in tsMyViewToolStrip.Items)
            {
                // Errors on a single item are swallowed so one bad button doesn't stop the others
                // from being restyled.
                try
                {
                    // Labels, separators and menu items are skipped; only ToolStripButtons carry
                    // view keys here.
                    if (!(tsItem is ToolStripButton))
                    {
                        continue;
                    }
                    var button = (ToolStripButton)tsItem;

                    if (button.Tag != null)
                    {
                        string buttonMyViewKey = button.Tag.ToString();
                        bool bIsCurrent = (thisMyViewKey != null && thisMyViewKey.Equals(buttonMyViewKey));
                        // Italic counts only when the style is exactly Italic or Bold|Italic;
                        // Italic combined with Underline does not count.
                        bool bItalic = (button.Font.Style == FontStyle.Italic || button.Font.Style == (FontStyle.Bold | FontStyle.Italic));
                        // Only a button whose key and text both equal the system default text is
                        // underlined.
                        bool bToggleUnderLineIfSystemDefault = (_systemDefaultMyViewDescription.Equals(button.Tag.ToString()) && _systemDefaultMyViewDescription.Equals(button.Text));
                        // Example: the current button with style Italic becomes Bold|Italic. Once
                        // another view is current it becomes Italic again, because bItalic still
                        // holds. The current system default becomes Bold|Underline.
                        if (bIsCurrent)
                        {
                            if (bItalic)
                            {
                                button.Font = new Font(button.Font, FontStyle.Bold | FontStyle.Italic);
                            }
                            else if (bToggleUnderLineIfSystemDefault)
                            {
                                button.Font = new Font(button.Font, FontStyle.Bold | FontStyle.Underline);
                            }
                            else
                            {
                                button.Font = new Font(button.Font, FontStyle.Bold);
                            }
                        }
                        else
                        {
                            if (bItalic)
                            {
                                button.Font = new Font(button.Font, FontStyle.Italic);
                            }
                            else if (bToggleUnderLineIfSystemDefault)
                                button.Font = new Font(button.Font, FontStyle.Underline);
                            else
                            {
                                button.Font = new Font(button.Font, FontStyle.Regular);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Moves a context menu left when its right edge would pass the shell window's right edge.
        /// The left edge is not adjusted.
        /// </summary>
        static void SetMenuPosition(ContextMenuStrip aMenu)
        {
            int shellWidth = RISShellView.getInstance().Size.Width;
            int shellLeft = RISShellView.getInstance().Left;
            // Example: shell Left 100, width 1000, menu width 200. A menu at Left 950 exceeds
            // 100+1000-200 = 900, so it moves to 100 + (1000-200-4) = 896, 4 px inside the edge.
            if (aMenu.Left > (shellLeft + shellWidth) - aMenu.Width)
            {
                aMenu.Left = shellLeft + (shellWidth - aMenu.Width - 4);
            }
        }

        /// <summary>
        /// "Save to this View" for a personal view: overwrites the right-clicked view with the
        /// grid's current layout unless the key is the system default text, then re-highlights it.
        /// </summary>
        void ToolStripMenuUpdateMyViewClick(object sender, EventArgs e)
        {
            Logger.Log(102220);
            if(contextStripMyViews != null && contextStripMyViews.Tag != null)
            {
                var viewToUpdate = contextStripMyViews.Tag.ToString();
            
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: ToolStripMenuUpdateMyViewClick. Updating key: {0}", viewToUpdate));
                if (_systemDefaultMyViewDescription.Equals(viewToUpdate))
                {
                    var msg = GUIIntercept.ApplyTranslation("The {0} MyView cannot be altered.");
                    MessageBoxCS.Show(string.Format(msg, _systemDefaultMyViewDescription), false);
                }
                else
                {
                    UpdateGridLayout(viewToUpdate);
                    ToggleMyViewButtonsVisualFeatures(viewToUpdate);
                }
            }
        }
        /// <summary>
        /// Confirms with No as the default button, saves the grid's current state over the existing
        /// personal key through MyViewMaintainer, and rebuilds the toolbar.
        /// </summary>
        private void UpdateGridLayout(string aViewToUpdate)
        {
            Logger.Log(102240);
            if (aViewToUpdate != null)
            {
                if (!_systemDefaultMyViewDescription.Equals(aViewToUpdate))
                {
                    if(MessageBoxCS.Show(
                        "Are you sure you would like to update this view?",
                        "Update View",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                    {
                        var viewMaintainer = new MyViewMaintainer(_worklistName, _managedItem, ModalityScheduleGroup);
                        viewMaintainer.SaveCurrentWorklistView(aViewToUpdate, true);
                        RefreshMyViewsToolbar();
                    }
                }
            }
        }
        /// <summary>
        /// Renames the right-clicked personal view through a MyViewMaintainer dialog opened at the
        /// cursor and clamped to the shell's right edge. The key is unchanged, so it is
        /// re-highlighted in every case.
        /// </summary>
        void RenameMyViewToolStripMenuItemClick(object sender, EventArgs e)
        {
            Logger.Log(100977);
            if (contextStripMyViews != null && contextStripMyViews.Tag != null)
            {
                string viewToRename = contextStripMyViews.Tag.ToString();
                string currentLayoutName = contextStripMyViews.Text;

                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: RenameMyViewToolStripMenuItemClick. Renaming key: {0}", viewToRename));
                // Angle brackets are removed from the shown name before it seeds the dialog; the
                // false flag marks a personal-view edit.
                currentLayoutName = currentLayoutName.Replace("<", "").Replace(">", "");
                var viewMaintainer = new MyViewMaintainer(_worklistName, _managedItem,
                                                          currentLayoutName, false, ModalityScheduleGroup);
                var form = new FormCS
                {
                    FormBorderStyle = FormBorderStyle.FixedToolWindow,
                    Text = GUIIntercept.ApplyTranslation("Rename View"),
                    AccessibleName = "UI.Misc.MyViews.MyViews",
                    ClientSize = new Size(viewMaintainer.Size.Width, viewMaintainer.Size.Height),
                };
                form.Controls.Add(viewMaintainer);
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(MousePosition.X, MousePosition.Y);
                // Example: shell Left 0, width 1200, form width 300. A form at Left 1000 exceeds
                // 900, so it moves to 0 + (1200 - 308) = 892, 8 px inside the edge.
                int shellWidth = RISShellView.getInstance().Size.Width;
                int shellLeft = RISShellView.getInstance().Left;
                if (form.Left > (shellLeft + shellWidth) - form.Width)
                {
                    form.Left = shellLeft + (shellWidth - (form.Width + 8));
                }
                AuthorizationManager.Register(form);

                DialogResult result = form.ShowDialog();
                if (result.Equals(DialogResult.OK))
                {
                    if (viewMaintainer.LayoutName != null)
                    {
                        // A new name equal to the system default text is ignored rather than
                        // saved.
                        if (!_systemDefaultMyViewDescription.Equals(viewMaintainer.LayoutName)) //can not rename default My View
                        {
                            viewMaintainer.RenameCurrentWorklistView(viewToRename, viewMaintainer.LayoutName);
                            RefreshMyViewsToolbar();
                        }
                    }
                }
                form.Dispose();
                ToggleMyViewButtonsVisualFeatures(viewToRename);
            }
        }

        /// <summary>
        /// Sets the right-clicked personal view as the user's default for this worklist. When it
        /// differs from the current default, the current default is removed before the new one is
        /// set, so at most one stays marked.
        /// </summary>
        void ToolStripMenuItemSetDefaultMyViewClick(object sender, EventArgs e)
        {
            Logger.Log(100991);
            var viewToBecomeDefault = contextStripMyViews.Tag.ToString();

            string myDefaultView = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, _worklistName, ModalityScheduleGroup);

            if (viewToBecomeDefault.Equals (systemDefaultToolStripMenuItem))
            {
                if (myDefaultView != null)
                {
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Method: ToolStripMenuItemSetDefaultMyViewClick, Current default my view key: {0}. Removing default from this view.", myDefaultView));
                    UserPreferenceContainer.getInstance().removeDefaultWorklist(myDefaultView);
                }
            }
            else
            {
                if (!viewToBecomeDefault.Equals(myDefaultView))
                {
                    UserPreferenceContainer.getInstance().removeDefaultWorklist(myDefaultView);
                    UserPreferenceContainer.getInstance().setWorkListAsDefault(contextStripMyViews.Tag.ToString());
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Method: ToolStripMenuItemSetDefaultMyViewClick, New default my view key: {0}", contextStripMyViews.Tag.ToString()));
                }
            }
        }

        /// <summary>
        /// Deletes the right-clicked personal view; the work and the confirmation happen in
        /// DeleteGridLayout.
        /// </summary>
        void ToolStripMenuDeleteMyViewClick(object sender, EventArgs e)
        {
            Logger.Log(100990);

            if (contextStripMyViews != null && contextStripMyViews.Tag != null)
            {
                var viewToDelete = contextStripMyViews.Tag.ToString();
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: ToolStripMenuDeleteMyViewClick. User wants to delete view key: {0}", viewToDelete));

                if (systemDefaultToolStripMenuItem.Equals(viewToDelete))
                {
                    var msg = GUIIntercept.ApplyTranslation("The {0} MyView cannot be deleted.");
                    MessageBoxCS.Show(string.Format(msg, systemDefaultToolStripMenuItem), false);
                    if (myViewToolStripLogger.IsDebugEnabled)
                        myViewToolStripLogger.Debug(string.Format("Method: ToolStripMenuDeleteMyViewClick. My view key: {0} can not be deleted", viewToDelete));
                }
                else
                    DeleteGridLayout(viewToDelete);
            }
        }
        /// <summary>
        /// Confirms, deletes the personal view and rebuilds the toolbar. If the deleted key is the
        /// focus key, the default is reloaded with the same precedence as SetDefaultMyView; the
        /// resulting key is then highlighted.
        /// </summary>
        private void DeleteGridLayout(string aViewToDelete)
        {
            Logger.Log(100965);
            if (MessageBoxCS.Show(
                "Are you sure you would like to delete this view?",
                "Delete View",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayout. My view key to delete: {0}.", aViewToDelete));
                // Delete happens before the rebuild so the removed view's button is not recreated.
                UserPreferenceContainer.getInstance().deleteWorkListView(aViewToDelete);
                RefreshMyViewsToolbar();

                string viewedLayout = _worklistName;

                if (viewedLayout == aViewToDelete)
                {
                    string defaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, _worklistName, ModalityScheduleGroup);
                    string defaultGroupMyViewKey = null;
                    if(!String.IsNullOrEmpty(ModalityScheduleGroup))
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayout. WL group view by: Modality schedule group: {0}", ModalityScheduleGroup));
                        defaultGroupMyViewKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
                    }
                    else
                    {
                         if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayout. WL group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
                        defaultGroupMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                    }

                    if (defaultMyViewKey == null && defaultGroupMyViewKey == null)
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayout. No default My/Group Views. Loading system default"));
                        defaultMyViewKey = _systemDefaultMyViewDescription;
                        LoadGridLayout(defaultMyViewKey, true);
                    }
                    else if (defaultMyViewKey == null)
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayout. There is a default Group View. Loading."));
                        defaultMyViewKey = defaultGroupMyViewKey;
                        LoadGridLayout(defaultMyViewKey, false);
                    }
                    else
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("Method: DeleteGridLayout. There is a default My View. Loading."));
                        LoadGridLayout(defaultMyViewKey, true);
                    }
                    viewedLayout = defaultMyViewKey;
                }
                // Re-highlights after the rebuild, which reset all fonts.
                ToggleMyViewButtonsVisualFeatures(viewedLayout);
            }
        }
        /// <summary>
        /// Reloads and highlights the default layout with the same precedence as SetDefaultMyView:
        /// personal default, then the scope's group default, then the system default. Unlike
        /// SetDefaultMyView, it doesn't raise AfterViewLoaded itself; the rebuild inside
        /// LoadGridLayout does.
        /// </summary>
        public void focusOnDefaultView()
        {
            var viewedMyViewKey = "";
            //get default my view for this worklist
            //if it's not null focus on it, if it is focus on default group view.
            // if there's no group view and no default my view, load system default

            string defaultMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, _worklistName, ModalityScheduleGroup);
            string defaultGroupMyViewKey = null;
            if (!String.IsNullOrEmpty(ModalityScheduleGroup))
            {
                defaultGroupMyViewKey = UserPreferenceContainer.getInstance().getDefaultGroupView(Convert.ToDecimal(ModalityScheduleGroup), _worklistName);
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: focusOnDefaultView. WL default group view by: scheduling group: {0}", ModalityScheduleGroup));
            }
            else
            {
                defaultGroupMyViewKey = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), _worklistName);
                 if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: focusOnDefaultView. WL default group view by: Role key: {0}", RoleGroupManager.Instance.RoleGroupKey));
            }

            // Example: personal default "P3" with group default "G1" takes the last branch and
            // loads P3 as personal data; the group default is used only when no personal default
            // exists.
            if (defaultMyViewKey == null && defaultGroupMyViewKey == null)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: focusOnDefaultView. No default My/Group Views. Loading system default"));
                defaultMyViewKey = _systemDefaultMyViewDescription;
                LoadGridLayout(defaultMyViewKey, true);
            }
            else if (defaultMyViewKey == null)
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: focusOnDefaultView. There is a default Group View. Loading group view key: {0}.", defaultGroupMyViewKey));
                defaultMyViewKey = defaultGroupMyViewKey;
                LoadGridLayout(defaultMyViewKey, false);
            }
            else
            {
                if (myViewToolStripLogger.IsDebugEnabled)
                    myViewToolStripLogger.Debug(string.Format("Method: focusOnDefaultView. There is a default My View. Loading my view key: {0}.", defaultMyViewKey));
                LoadGridLayout(defaultMyViewKey, true);
            }

            viewedMyViewKey = defaultMyViewKey;
            ToggleMyViewButtonsVisualFeatures(viewedMyViewKey);
        }

        /// <summary>
        /// Background right-click handler registered in Initialize; attaches the "new view" menu,
        /// which button-level handlers override when a view button is right-clicked.
        /// </summary>
        private void ToolStrip1MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                tsMyViewToolStrip.ContextMenuStrip = myViewsContextStripNewView;
            }
        }

        /// <summary>
        /// Shows the add-view dialog at the cursor. If the user gave a name, it rebuilds the
        /// toolbar and, for a personal view, finds the new key by layout name and highlights it.
        /// The current grid layout is not reloaded.
        /// </summary>
        void MyViewsNewContextMenuItemAddMyViewClick(object sender, EventArgs e)
        {
            if (myViewToolStripLogger.IsDebugEnabled)
                myViewToolStripLogger.Debug(string.Format("Add My view click. WL name: {0}", _worklistName));
            Logger.Log(100977);
            // This overload carries no existing name, so the dialog starts empty.
            var viewMaintainer = new MyViewMaintainer(_worklistName, _managedItem, ModalityScheduleGroup);
            var form = new FormCS
            {
                FormBorderStyle = FormBorderStyle.FixedToolWindow,
                Text = "Add a New View",
                AccessibleName = "UI.Misc.MyViews.MyViews",
                AutoScaleMode = AutoScaleMode.None
            };
            form.Controls.Add(viewMaintainer);

            form.ClientSize = new Size(viewMaintainer.Size.Width, viewMaintainer.Size.Height);
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.Manual;
            form.Location = new Point(MousePosition.X, MousePosition.Y);

            AuthorizationManager.Register(form);

            try
            {
                // TopMost keeps the dialog above the shell while it is modal.
                form.TopMost = true;
                form.ShowDialog();
            }
            catch (Exception ex)
            {
                // ShowDialog throws InvalidOperationException with this text when the form is
                // disabled. The text is matched exactly and shown as a permissions message; any
                // other error shows its own message.
                if (ex.Message ==
                    "Forms that are not enabled cannot be displayed as a modal dialog box. Set the form's enabled property to true before calling showDialog.")
                {
                    MessageBoxCS.Show("You do not have permissions to view this screen.");
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
            }

            string layoutName = null;
            // LayoutName is read even after an exception; an empty or null name means nothing was
            // saved and nothing is refreshed.
            if (!string.IsNullOrEmpty(viewMaintainer.LayoutName))
            {
                RefreshMyViewsToolbar();
                if (viewMaintainer.IsGroupView)
                {
                }
                else
                {
                    decimal userPersonKey = UserContext.getInstance().userPersonKey;
                    string[] workListsMyViews = null;
                    if(!String.IsNullOrEmpty(ModalityScheduleGroup))
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("My View By: Modality schedule group key: {0}.", ModalityScheduleGroup));
                        // Looks the new view up by its name to get its key; when more than one
                        // view shares the name, the first returned key is highlighted.
                        workListsMyViews = UserPreferenceContainer.getInstance().getWorkListViewByLayoutName(userPersonKey,
                                                                                   _worklistName,
                                                                                   viewMaintainer.
                                                                                       LayoutName, ModalityScheduleGroup);
                    }
                    else
                    {
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("My View Not by modality schedule group."));
                        workListsMyViews = UserPreferenceContainer.getInstance().getWorkListViewByLayoutName(userPersonKey,
                                                                                   _worklistName,
                                                                                   viewMaintainer.
                                                                                       LayoutName);
                    }
                    if (workListsMyViews != null && workListsMyViews.Length > 0)
                    {
                        layoutName = workListsMyViews[0];
                        if (myViewToolStripLogger.IsDebugEnabled)
                            myViewToolStripLogger.Debug(string.Format("My view: Person key: {0}, layout name: {1}. View key to focus on: {2}", userPersonKey, viewMaintainer.LayoutName, layoutName));
                    }
                }
            }

            // Stays null for group views or when the lookup found nothing, so no button is
            // highlighted.
            if (layoutName != null)
            {
                ToggleMyViewButtonsVisualFeatures(layoutName);
            }
             
            // Disposed after LayoutName has been read, since the maintainer control belongs to the
            // form.
            form.Dispose();
        }
        /// <summary>
        /// The "System Default" menu item reuses the personal-button handler, which recognizes it
        /// by its text.
        /// </summary>
        void SystemDefaultToolStripMenuItemClick(object sender, EventArgs e)
        {
            MyViewsButtonClick(sender, e);
        }

        /// <summary>
        /// These Opened handlers all clamp their menu to the shell window through SetMenuPosition.
        /// </summary>
        void MyViewsContextStripNewViewOpened(object sender, EventArgs e)
        {
            SetMenuPosition(myViewsContextStripNewView);
        }

        void ContextStripMyViewsOpened(object sender, EventArgs e)
        {
            SetMenuPosition(contextStripMyViews);
        }

        void ContextMenuStripGridHeaderOpened(object sender, EventArgs e)
        {
            SetMenuPosition(contextMenuStripGridHeader);
        }

        void ContextMenuFilterRowOpened(object sender, EventArgs e)
        {
            SetMenuPosition(contextMenuFilterRow);
        }

        /// <summary>
        /// Shared by the toolbar clear button and the filter-row menu item: clears filters on the
        /// managed grid first, then raises ClearFiltersClicked so the host reacts to the cleared
        /// state.
        /// </summary>
        void ClearAllFilters(object sender, EventArgs e)
        {
            _managedItem.ClearFilters();
            ClearFiltersButtonClick(e);
        }

        /// <summary>
        /// Shows the reveal button's tooltip text in a message box with apostrophes removed, then
        /// raises RevealFiltersClicked. The host fills the tooltip through RevealFiltersButton.
        /// </summary>
        void TsbRevealFiltersClick(object sender, EventArgs e)
        {
            var html = tsbRevealFilters.ToolTipText;
            // Throws if the tooltip text is null, because Contains is called on it directly.
            if(html.Contains("'"))
            {
                html = html.Replace("'", "");
            }

            MessageBoxCS.Show(html, GUIIntercept.ApplyTranslation("Reveal Filters"), false);
            RevealFiltersButtonClick(e);
        }

        /// <summary>
        /// Paging and refresh buttons only relay to the host through their events; this control
        /// does no paging or loading itself.
        /// </summary>
        private void tsbPreviousPage_Click(object sender, EventArgs e)
        {
            PreviousButtonClick(e);
        }

        private void tsbNextPage_Click(object sender, EventArgs e)
        {
            NextButtonClick(e);
        }

        private void tsbLoadPatientHistory_Click(object sender, EventArgs e)
        {
            RefreshButtonClick(e);
        }

        /// <summary>
        /// Disposes the designer container, which owns the context menus; toolbar items go with the
        /// control's own disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the designer items. The paging, filter, caption and first-separator items start
        /// hidden, and the host or RefreshMyViewsToolbar decides what shows. Menu item Name values
        /// here are the keys used by the string lookups in the mouse-down handlers, so they must
        /// stay in step with that code.
        /// </summary>
        void InitializeComponent()
        {
            components = new Container();
            panel1 = new Panel();
            myViewsContextStripNewView = new ContextMenuStrip(components);
            myViewsNewContextMenuItemAddMyView = new ToolStripMenuItem();
            systemDefaultToolStripMenuItem = new ToolStripMenuItem();
            tsMyViewToolStrip = new ToolStrip();
            tslCaption = new ToolStripLabel();
            toolStripSeparator1 = new ToolStripSeparator();
            tsbNextPage = new ToolStripButton();
            tsbPreviousPage = new ToolStripButton();
            tsSeparator2 = new ToolStripSeparator();
            tsbLoadPatientHistory = new ToolStripButton();
            tsbClearFilters = new ToolStripButton();
            tsbRevealFilters = new ToolStripButton();
            contextStripMyViews = new ContextMenuStrip(components);
            toolStripMenuUpdateMyView = new ToolStripMenuItem();
            renameToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItemSetDefaultMyView = new ToolStripMenuItem();
            toolStripMenuDeleteMyView = new ToolStripMenuItem();
            contextMenuStripGroupViews = new ContextMenuStrip(components);
            toolStripMenuUpdateGroupView = new ToolStripMenuItem();
            renameGroupViewToolStripMenuItem = new ToolStripMenuItem();
            deleteFromGroupToolStripMenuItem = new ToolStripMenuItem();
            setAsGroupDefaultToolStripMenuItem = new ToolStripMenuItem();
            removeFromMenuToolStripMenuItem = new ToolStripMenuItem();
            alwaysShowToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStripGridHeader = new ContextMenuStrip(components);
            itmColumnPicker = new ToolStripMenuItem();
            itmGroupBy = new ToolStripMenuItem();
            itmPrint = new ToolStripMenuItem();
            exportToExcelToolStripMenuItem = new ToolStripMenuItem();
            contextMenuFilterRow = new ContextMenuStrip(components);
            clearAllFiltersToolStripMenuItem = new ToolStripMenuItem();
            customFilterToolStripMenuItem = new ToolStripMenuItem();
            remmoveCustomFilterToolStripMenuItem = new ToolStripMenuItem();
            myViewsContextStripNewView.SuspendLayout();
            tsMyViewToolStrip.SuspendLayout();
            contextStripMyViews.SuspendLayout();
            contextMenuStripGroupViews.SuspendLayout();
            contextMenuStripGridHeader.SuspendLayout();
            contextMenuFilterRow.SuspendLayout();
            SuspendLayout();
            //
            // panel1
            //
            panel1.Location = new Point(3, 4);
            panel1.Name = "panel1";
            panel1.Size = new Size(901, 29);
            panel1.TabIndex = 0;
            //
            // myViewsContextStripNewView
            //
            myViewsContextStripNewView.Items.AddRange(new ToolStripItem[] {
                myViewsNewContextMenuItemAddMyView,
                systemDefaultToolStripMenuItem});
            myViewsContextStripNewView.Name = "contextMenuStrip1";
            myViewsContextStripNewView.Size = new Size(154, 48);
            myViewsContextStripNewView.Text = "Reception";
            myViewsContextStripNewView.Opened += new EventHandler(MyViewsContextStripNewViewOpened);
            //
            // myViewsNewContextMenuItemAddMyView
            //
            myViewsNewContextMenuItemAddMyView.AccessibleName = "UI";
            myViewsNewContextMenuItemAddMyView.Name = "myViewsNewContextMenuItemAddMyView";
            myViewsNewContextMenuItemAddMyView.Size = new Size(153, 22);
            myViewsNewContextMenuItemAddMyView.Text = "Add MyView...";
            myViewsNewContextMenuItemAddMyView.Click += new EventHandler(MyViewsNewContextMenuItemAddMyViewClick);
            //
            // systemDefaultToolStripMenuItem
            //
            systemDefaultToolStripMenuItem.AccessibleName = "UI";
            systemDefaultToolStripMenuItem.Name = "systemDefaultToolStripMenuItem";
            systemDefaultToolStripMenuItem.Size = new Size(153, 22);
            systemDefaultToolStripMenuItem.Text = "System Default";
            systemDefaultToolStripMenuItem.Click += new EventHandler(SystemDefaultToolStripMenuItemClick);
            //
            // tsMyViewToolStrip
            //
            tsMyViewToolStrip.AllowDrop = true;
            tsMyViewToolStrip.BackColor = Color.Transparent;
            tsMyViewToolStrip.Dock = DockStyle.Fill;
            tsMyViewToolStrip.Items.AddRange(new ToolStripItem[] {
                tslCaption,
                toolStripSeparator1,
                tsbNextPage,
                tsbPreviousPage,
                tsSeparator2,
                tsbLoadPatientHistory,
                tsbClearFilters,
                tsbRevealFilters});
            tsMyViewToolStrip.Location = new Point(0, 0);
            tsMyViewToolStrip.Name = "tsMyViewToolStrip";
            tsMyViewToolStrip.Size = new Size(680, 25);
            tsMyViewToolStrip.TabIndex = 0;
            tsMyViewToolStrip.Text = "toolStrip1";
            //
            // tslCaption
            //
            tslCaption.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tslCaption.Name = "tslCaption";
            tslCaption.Size = new Size(0, 22);
            tslCaption.Visible = false;
            //
            // toolStripSeparator1
            //
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new Size(6, 25);
            toolStripSeparator1.Visible = false;
            //
            // tsbNextPage
            //
            tsbNextPage.Alignment = ToolStripItemAlignment.Right;
            tsbNextPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbNextPage.Image = Resources.down;
            tsbNextPage.ImageScaling = ToolStripItemImageScaling.None;
            tsbNextPage.Name = "tsbNextPage";
            tsbNextPage.Size = new Size(23, 22);
            tsbNextPage.Text = "Next Page";
            tsbNextPage.ToolTipText = "Next Page";
            tsbNextPage.Visible = false;
            tsbNextPage.Click += new EventHandler(tsbNextPage_Click);
            //
            // tsbPreviousPage
            //
            tsbPreviousPage.Alignment = ToolStripItemAlignment.Right;
            tsbPreviousPage.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbPreviousPage.Image = Resources.up;
            tsbPreviousPage.ImageScaling = ToolStripItemImageScaling.None;
            tsbPreviousPage.Name = "tsbPreviousPage";
            tsbPreviousPage.Size = new Size(23, 22);
            tsbPreviousPage.Text = "Previous Page";
            tsbPreviousPage.Visible = false;
            tsbPreviousPage.Click += new EventHandler(tsbPreviousPage_Click);
            //
            // tsSeparator2
            //
            tsSeparator2.Alignment = ToolStripItemAlignment.Right;
            tsSeparator2.Name = "tsSeparator2";
            tsSeparator2.Size = new Size(6, 25);
            tsSeparator2.Visible = false;
            //
            // tsbLoadPatientHistory
            //
            tsbLoadPatientHistory.AccessibleName = "UI.WorkList.Refresh";
            tsbLoadPatientHistory.Alignment = ToolStripItemAlignment.Right;
            tsbLoadPatientHistory.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbLoadPatientHistory.Image = Resources.invent_refresh;
            tsbLoadPatientHistory.ImageAlign = ContentAlignment.TopRight;
            tsbLoadPatientHistory.ImageTransparentColor = Color.Magenta;
            tsbLoadPatientHistory.Name = "tsbLoadPatientHistory";
            tsbLoadPatientHistory.Size = new Size(23, 22);
            tsbLoadPatientHistory.Text = "Refresh";
            tsbLoadPatientHistory.TextAlign = ContentAlignment.TopCenter;
            tsbLoadPatientHistory.TextImageRelation = TextImageRelation.TextBeforeImage;
            tsbLoadPatientHistory.Click += new EventHandler(tsbLoadPatientHistory_Click);
            //
            // tsbClearFilters
            //
            tsbClearFilters.Alignment = ToolStripItemAlignment.Right;
            tsbClearFilters.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbClearFilters.Image = Resources.NewClearFilter;
            tsbClearFilters.ImageTransparentColor = Color.Magenta;
            tsbClearFilters.Name = "tsbClearFilters";
            tsbClearFilters.Size = new Size(23, 22);
            tsbClearFilters.Text = "Clear Filters";
            tsbClearFilters.Visible = false;
            tsbClearFilters.Click += new EventHandler(ClearAllFilters);
            //
            // tsbRevealFilters
            //
            tsbRevealFilters.Alignment = ToolStripItemAlignment.Right;
            tsbRevealFilters.DisplayStyle = ToolStripItemDisplayStyle.Image;
            tsbRevealFilters.Image = Resources.NewRevealFilter;
            tsbRevealFilters.ImageTransparentColor = Color.Magenta;
            tsbRevealFilters.Name = "tsbRevealFilters";
            tsbRevealFilters.Size = new Size(23, 22);
            tsbRevealFilters.Visible = false;
            tsbRevealFilters.Click += new EventHandler(TsbRevealFiltersClick);
            //
            // contextStripMyViews
            //
            contextStripMyViews.AccessibleName = "UI.Misc.MyViews";
            contextStripMyViews.Items.AddRange(new ToolStripItem[] {
                toolStripMenuUpdateMyView,
                renameToolStripMenuItem,
                toolStripMenuItemSetDefaultMyView,
                toolStripMenuDeleteMyView});
            contextStripMyViews.Name = "contextMenuStrip1";
            contextStripMyViews.Size = new Size(163, 92);
            contextStripMyViews.Text = "Reception";
            contextStripMyViews.Opened += new EventHandler(ContextStripMyViewsOpened);
            //
            // toolStripMenuUpdateMyView
            //
            toolStripMenuUpdateMyView.AccessibleName = "UI.Misc.MyViews";
            toolStripMenuUpdateMyView.Name = "toolStripMenuUpdateMyView";
            toolStripMenuUpdateMyView.Size = new Size(162, 22);
            toolStripMenuUpdateMyView.Text = "Save to this View";
            toolStripMenuUpdateMyView.Click += new EventHandler(ToolStripMenuUpdateMyViewClick);
            //
            // renameToolStripMenuItem
            //
            renameToolStripMenuItem.AccessibleName = "UI.Misc.MyViews";
            renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            renameToolStripMenuItem.Size = new Size(162, 22);
            renameToolStripMenuItem.Text = "Rename";
            renameToolStripMenuItem.Click += new EventHandler(RenameMyViewToolStripMenuItemClick);
            //
            // toolStripMenuItemSetDefaultMyView
            //
            toolStripMenuItemSetDefaultMyView.AccessibleName = "UI.Misc.MyViews.SetAsDefault";
            toolStripMenuItemSetDefaultMyView.Name = "toolStripMenuItemSetDefaultMyView";
            toolStripMenuItemSetDefaultMyView.Size = new Size(162, 22);
            toolStripMenuItemSetDefaultMyView.Text = "Set as Default";
            toolStripMenuItemSetDefaultMyView.Click += new EventHandler(ToolStripMenuItemSetDefaultMyViewClick);
            //
            // toolStripMenuDeleteMyView
            //
            toolStripMenuDeleteMyView.AccessibleName = "UI.Misc.MyViews";
            toolStripMenuDeleteMyView.Name = "toolStripMenuDeleteMyView";
            toolStripMenuDeleteMyView.Size = new Size(162, 22);
            toolStripMenuDeleteMyView.Text = "Delete";
            toolStripMenuDeleteMyView.Click += new EventHandler(ToolStripMenuDeleteMyViewClick);
            //
            // contextMenuStripGroupViews
            //
            contextMenuStripGroupViews.AccessibleName = "UI.Misc.MyViews.GroupViews";
            contextMenuStripGroupViews.Items.AddRange(new ToolStripItem[] {
                toolStripMenuUpdateGroupView,
                renameGroupViewToolStripMenuItem,
                deleteFromGroupToolStripMenuItem,
                setAsGroupDefaultToolStripMenuItem,
                removeFromMenuToolStripMenuItem,
                alwaysShowToolStripMenuItem});
            contextMenuStripGroupViews.Name = "contextMenuStrip1";
            contextMenuStripGroupViews.Size = new Size(183, 136);
            contextMenuStripGroupViews.Text = "Reception";
            contextMenuStripGroupViews.Opened += new EventHandler(ContextMenuStripGroupViewsOpened);
            //
            // toolStripMenuUpdateGroupView
            //
            toolStripMenuUpdateGroupView.AccessibleName = "UI.Misc.MyViews.GroupViews";
            toolStripMenuUpdateGroupView.Name = "toolStripMenuUpdateGroupView";
            toolStripMenuUpdateGroupView.Size = new Size(182, 22);
            toolStripMenuUpdateGroupView.Text = "Save to this View";
            toolStripMenuUpdateGroupView.Click += new EventHandler(ToolStripMenuUpdateGroupViewClick);
            //
            // renameGroupViewToolStripMenuItem
            //
            renameGroupViewToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            renameGroupViewToolStripMenuItem.Name = "renameGroupViewToolStripMenuItem";
            renameGroupViewToolStripMenuItem.Size = new Size(182, 22);
            renameGroupViewToolStripMenuItem.Text = "Rename";
            renameGroupViewToolStripMenuItem.Click += new EventHandler(RenameGroupViewToolStripMenuItemClick);
            //
            // deleteFromGroupToolStripMenuItem
            //
            deleteFromGroupToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            deleteFromGroupToolStripMenuItem.Name = "deleteFromGroupToolStripMenuItem";
            deleteFromGroupToolStripMenuItem.Size = new Size(182, 22);
            deleteFromGroupToolStripMenuItem.Text = "Delete from Group";
            deleteFromGroupToolStripMenuItem.Click += new EventHandler(DeleteFromGroupToolStripMenuItemClick);
            //
            // setAsGroupDefaultToolStripMenuItem
            //
            setAsGroupDefaultToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            setAsGroupDefaultToolStripMenuItem.Name = "setAsGroupDefaultToolStripMenuItem";
            setAsGroupDefaultToolStripMenuItem.Size = new Size(182, 22);
            setAsGroupDefaultToolStripMenuItem.Text = "Set as Group Default";
            setAsGroupDefaultToolStripMenuItem.Click += new EventHandler(SetAsGroupDefaultToolStripMenuItemClick);
            //
            // removeFromMenuToolStripMenuItem
            //
            removeFromMenuToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            removeFromMenuToolStripMenuItem.Name = "removeFromMenuToolStripMenuItem";
            removeFromMenuToolStripMenuItem.Size = new Size(182, 22);
            removeFromMenuToolStripMenuItem.Text = "Do not Always Show";
            removeFromMenuToolStripMenuItem.Click += new EventHandler(RemoveFromMenuToolStripMenuItemClick);
            //
            // alwaysShowToolStripMenuItem
            //
            alwaysShowToolStripMenuItem.AccessibleName = "UI.Misc.MyViews.GroupViews";
            alwaysShowToolStripMenuItem.Name = "alwaysShowToolStripMenuItem";
            alwaysShowToolStripMenuItem.Size = new Size(182, 22);
            alwaysShowToolStripMenuItem.Text = "Always Show";
            alwaysShowToolStripMenuItem.Click += new EventHandler(AlwaysShowToolStripMenuItemClick);
            //
            // contextMenuStripGridHeader
            //
            contextMenuStripGridHeader.Items.AddRange(new ToolStripItem[] {
                itmColumnPicker,
                itmGroupBy,
                itmPrint,
                exportToExcelToolStripMenuItem});
            contextMenuStripGridHeader.Name = "contextMenuStrip2";
            contextMenuStripGridHeader.Size = new Size(163, 92);
            contextMenuStripGridHeader.Opened += new EventHandler(ContextMenuStripGridHeaderOpened);
            //
            // itmColumnPicker
            //
            itmColumnPicker.AccessibleName = "UI";
            itmColumnPicker.Name = "itmColumnPicker";
            itmColumnPicker.Size = new Size(162, 22);
            itmColumnPicker.Text = "Column Selector";
            //
            // itmGroupBy
            //
            itmGroupBy.AccessibleName = "UI";
            itmGroupBy.Name = "itmGroupBy";
            itmGroupBy.Size = new Size(162, 22);
            itmGroupBy.Text = "Group by";
            //
            // itmPrint
            //
            itmPrint.AccessibleName = "UI.Misc.WLPrint";
            itmPrint.Name = "itmPrint";
            itmPrint.Size = new Size(162, 22);
            itmPrint.Text = "Print WL";
            //
            // exportToExcelToolStripMenuItem
            //
            exportToExcelToolStripMenuItem.AccessibleName = "UI.Misc.WLExport";
            exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
            exportToExcelToolStripMenuItem.Size = new Size(162, 22);
            exportToExcelToolStripMenuItem.Text = "Export to Excel";
            //
            // contextMenuFilterRow
            //
            contextMenuFilterRow.AccessibleName = "UI.WorkList.Filters.CustomFilters";
            contextMenuFilterRow.Items.AddRange(new ToolStripItem[] {
                clearAllFiltersToolStripMenuItem,
                customFilterToolStripMenuItem,
                remmoveCustomFilterToolStripMenuItem});
            contextMenuFilterRow.Name = "contextMenuFilterRow";
            contextMenuFilterRow.Size = new Size(192, 70);
            contextMenuFilterRow.Opened += new EventHandler(ContextMenuFilterRowOpened);
            //
            // clearAllFiltersToolStripMenuItem
            //
            clearAllFiltersToolStripMenuItem.AccessibleName = "UI";
            clearAllFiltersToolStripMenuItem.Name = "clearAllFiltersToolStripMenuItem";
            clearAllFiltersToolStripMenuItem.Size = new Size(191, 22);
            clearAllFiltersToolStripMenuItem.Text = "Clear All Filters";
            clearAllFiltersToolStripMenuItem.Click += new EventHandler(ClearAllFilters);
            //
            // customFilterToolStripMenuItem
            //
            customFilterToolStripMenuItem.AccessibleName = "UI.WorkLists.Filters.CustomFilters";
            customFilterToolStripMenuItem.Name = "customFilterToolStripMenuItem";
            customFilterToolStripMenuItem.Size = new Size(191, 22);
            customFilterToolStripMenuItem.Text = "Edit Custom Filter";
            //
            // remmoveCustomFilterToolStripMenuItem
            //
            remmoveCustomFilterToolStripMenuItem.AccessibleName = "UI.WorkLists.Filters.CustomFilters";
            remmoveCustomFilterToolStripMenuItem.Name = "remmoveCustomFilterToolStripMenuItem";
            remmoveCustomFilterToolStripMenuItem.Size = new Size(191, 22);
            remmoveCustomFilterToolStripMenuItem.Text = "Remove Custom Filter";
            //
            // MyViewToolStrip
            //
            Controls.Add(tsMyViewToolStrip);
            Name = "MyViewToolStrip";
            Size = new Size(680, 25);
            myViewsContextStripNewView.ResumeLayout(false);
            tsMyViewToolStrip.ResumeLayout(false);
            tsMyViewToolStrip.PerformLayout();
            contextStripMyViews.ResumeLayout(false);
            contextMenuStripGroupViews.ResumeLayout(false);
            contextMenuStripGridHeader.ResumeLayout(false);
            contextMenuFilterRow.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
