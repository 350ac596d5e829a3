using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Views;

namespace ExplorerBarWork
{
    /// <summary>
    /// Fills a worklist's right-click menu with the RIS actions of the navigation bar's items,
    /// a separator between the bar's groups, each time the menu opens; the menu's own entries
    /// stay in front. An action that status rules tie to statuses is offered only where the
    /// selected row's status allows it. Clicks on the menu are passed on as ItemClicked. A menu
    /// taller than the screen shows as much as fits between scroll arrows.
    /// </summary>
    public class ContextMenuNavigator : IDisposable, IMessageFilter
    {
        private const string ExtenderAction = "ShowContextMenuExtender";

        public delegate void ItemClickedEventHandler(object sender, ToolStripItemClickedEventArgs e);

        private readonly ExplorerBar mNavBar;
        private readonly GuiScreenDetail mDataSet;
        private readonly List<ToolStripItem> mAdded = new List<ToolStripItem>();
        private readonly ToolStripControlHost mScrollUp = Arrow("\u25B2");
        private readonly ToolStripControlHost mScrollDown = Arrow("\u25BC");
        private readonly Timer mScrollTimer = new Timer { Interval = 60 };
        private int mFirstShown;
        private int[] mHeights;
        private int mScrollStep;
        private bool mFilled;
        private bool mFilling;

        public event ItemClickedEventHandler ItemClicked;

        public ContextMenuNavigator(ExplorerBar aNavBar, GuiScreenDetail aDataSet, ContextMenuStrip aMenu)
        {
            mNavBar = aNavBar;
            mDataSet = aDataSet;
            mMenu = aMenu ?? new ContextMenuStrip();
            mMenu.Opening += (s, e) => Fill();
            mMenu.ItemClicked += (s, e) =>
            {
                // The menu closes before the action runs: a dialog the action shows would otherwise leave it open.
                if (e.ClickedItem is ToolStripMenuItem && !((ToolStripMenuItem)e.ClickedItem).HasDropDownItems)
                {
                    mMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                }
                if (ItemClicked != null)
                {
                    ItemClicked(this, e);
                }
            };
            // The arrows scroll on a click and while the mouse rests on them, the wheel scrolls; the menu stays open.
            mScrollUp.Control.Click += (s, e) => Scroll(-1);
            mScrollDown.Control.Click += (s, e) => Scroll(1);
            mScrollUp.Control.MouseEnter += (s, e) => StartScrolling(-1);
            mScrollDown.Control.MouseEnter += (s, e) => StartScrolling(1);
            mScrollTimer.Tick += (s, e) => ScrollWhileOnArrow();
            mMenu.Closed += (s, e) =>
            {
                mScrollTimer.Stop();
                Application.RemoveMessageFilter(this);
            };
            mMenu.Opened += (s, e) =>
            {
                Application.AddMessageFilter(this);
                Rectangle wScreen = Screen.FromControl(mMenu).WorkingArea;
                if (mMenu.Bottom > wScreen.Bottom)
                {
                    mMenu.Top = Math.Max(wScreen.Top, wScreen.Bottom - mMenu.Height);
                }
            };
        }

        /// <summary>
        /// The menu the navigator fills.
        /// </summary>
        public ContextMenuStrip mMenu;

        /// <summary>
        /// The window the menu's actions run for.
        /// </summary>
        public Form parentForm { get; set; }

        private void Fill()
        {
            if (mFilling)
            {
                return;
            }
            mFilling = true;
            try
            {
                FillItems();
            }
            finally
            {
                mFilling = false;
            }
        }

        private void FillItems()
        {
            foreach (ToolStripItem wItem in mAdded)
            {
                mMenu.Items.Remove(wItem);
                wItem.Dispose();
            }
            mAdded.Clear();
            mMenu.Items.Remove(mScrollUp);
            mMenu.Items.Remove(mScrollDown);
            mFirstShown = 0;
            mHeights = null;
            if (mNavBar == null)
            {
                ShowPage();
                return;
            }
            foreach (KeyValuePair<string, List<NavItem>> wGroup in mNavBar.NavGroups)
            {
                if (wGroup.Value.Count == 0)
                {
                    continue;
                }
                if (mMenu.Items.Count > 0)
                {
                    Add(new ToolStripSeparator());
                }
                foreach (NavItem wNavItem in wGroup.Value.Where(AllowedForRow))
                {
                    ContextMenuItem wItem = new ContextMenuItem
                    {
                        RisActionKey = wNavItem.RisActionKey,
                        ShellAction = wNavItem.ShellAction,
                        ActionParams = wNavItem.Action_Params,
                        Authorization = wNavItem.Authorization,
                        ShortCutKey = ShortCut(wNavItem.Action_Params),
                        FinalVisible = true
                    };
                    Add(new ToolStripMenuItem(wNavItem.Text) { Tag = wItem, Enabled = !wNavItem.Disabled, ShortcutKeyDisplayString = wItem.ShortCutKey });
                }
            }
            mFilled = true;
            // Extender entries (e.g. the double-click default chooser) build their sub menu
            // through their shell action, which looks the entry up by getContextMenuExtenderByAction.
            foreach (ContextMenuItem wExtender in mAdded.Select(i => i.Tag).OfType<ContextMenuItem>()
                .Where(c => string.Equals(c.ShellAction, ExtenderAction, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                try
                {
                    Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch(wExtender);
                }
                catch (Exception ex)
                {
                    // A failing extender leaves its entry without a sub menu; the menu still opens.
                    Velneto.LandeTor.Logging.Logger.Log(Velneto.LandeTor.Logging.Logger.Level.LEVEL1, "Context menu extender failed: " + ex.Message);
                }
            }
            ShowPage();
        }

        /// <summary>
        /// Whether the selected row's status (and procedure) allows the item's action; an action
        /// that no status rule names runs in any status.
        /// </summary>
        private static bool AllowedForRow(NavItem aItem)
        {
            GUIStatusTransitionManager wRules = GUIStatusTransitionManager.Instance;
            if (!wRules.IsStatusDependant(aItem.RisActionKey))
            {
                return true;
            }
            RISContext wContext = RISShellView.getInstance().CurrentContext;
            if (wContext == null || wContext.WorklistRow == null)
            {
                return false;
            }
            return wRules.GetAllowedActions(wContext.StatusKey, Code(wContext.WorklistRow, "RP_CODE_KEY"), Code(wContext.WorklistRow, "SPS_CODE_KEY")).Contains(aItem.RisActionKey);
        }

        private static decimal? Code(DataRow aRow, string aColumn)
        {
            return aRow.Table.Columns.Contains(aColumn) && !aRow.IsNull(aColumn) ? Convert.ToDecimal(aRow[aColumn]) : (decimal?)null;
        }

        /// <summary>
        /// Shows the entries from the first one shown on, as many as the screen holds, between
        /// the scroll arrows; a menu that fits shows them all. Every page is as tall as the room,
        /// so the arrows stay under the pointer while the pages change.
        /// </summary>
        private void ShowPage()
        {
            List<ToolStripItem> wEntries = mMenu.Items.Cast<ToolStripItem>().Where(i => i != mScrollUp && i != mScrollDown).ToList();
            if (mHeights == null)
            {
                // The heights the menu lays its entries out in (Mono's exceed the preferred ones), measured with all shown.
                if (mScrollUp.Owner == null)
                {
                    mMenu.Items.Insert(0, mScrollUp);
                    mMenu.Items.Add(mScrollDown);
                }
                wEntries.ForEach(i => i.Available = true);
                mMenu.PerformLayout();
                mHeights = wEntries.Concat(new[] { mScrollUp }).Select(i => Math.Max(i.Bounds.Height, i.GetPreferredSize(Size.Empty).Height) + i.Margin.Vertical).ToArray();
            }
            int[] wHeights = mHeights.Take(wEntries.Count).ToArray();
            int wRoom = Screen.FromPoint(Control.MousePosition).WorkingArea.Height - mMenu.Padding.Vertical - 8;
            if (wHeights.Sum() <= wRoom)
            {
                mMenu.Items.Remove(mScrollUp);
                mMenu.Items.Remove(mScrollDown);
                wEntries.ForEach(i => i.Available = true);
                return;
            }
            if (mScrollUp.Owner == null)
            {
                mMenu.Items.Insert(0, mScrollUp);
                mMenu.Items.Add(mScrollDown);
            }
            wRoom -= 2 * mHeights[wEntries.Count];
            // The last page ends with the last entry.
            int wLastFirst = wEntries.Count;
            for (int wUsed = 0; wLastFirst > 0 && wUsed + wHeights[wLastFirst - 1] <= wRoom; wLastFirst--)
            {
                wUsed += wHeights[wLastFirst - 1];
            }
            mFirstShown = Math.Max(0, Math.Min(mFirstShown, wLastFirst));
            int wShownUsed = 0;
            for (int i = 0; i < wEntries.Count; i++)
            {
                bool wShown = i >= mFirstShown && wShownUsed + wHeights[i] <= wRoom;
                if (wShown)
                {
                    wShownUsed += wHeights[i];
                }
                wEntries[i].Available = wShown;
            }
            mScrollUp.Control.Enabled = mFirstShown > 0;
            mScrollDown.Control.Enabled = mFirstShown < wLastFirst;
            mScrollDown.Margin = new Padding(mScrollUp.Margin.Left, mScrollUp.Margin.Top + wRoom - wShownUsed, mScrollUp.Margin.Right, mScrollUp.Margin.Bottom);
            // An open menu takes its new size only from a new layout.
            mMenu.PerformLayout();
        }

        private void Scroll(int aEntries)
        {
            if (mScrollUp.Owner == null)
            {
                return;
            }
            mFirstShown += aEntries;
            ShowPage();
            // The menu clicks the entry it last saw under the mouse: a mouse move where it rests shows it the new one.
            Cursor.Position = Cursor.Position;
        }

        /// <summary>
        /// Scrolls on while the mouse stays on the arrow's end of the menu.
        /// </summary>
        private void ScrollWhileOnArrow()
        {
            Point wMouse = Control.MousePosition;
            bool wOn = mScrollStep > 0
                ? wMouse.Y >= mMenu.PointToScreen(mScrollDown.Bounds.Location).Y
                : wMouse.Y <= mMenu.PointToScreen(new Point(0, mScrollUp.Bounds.Bottom)).Y;
            if (!mMenu.Visible || !wOn || wMouse.X < mMenu.Left || wMouse.X > mMenu.Right)
            {
                mScrollTimer.Stop();
                return;
            }
            Scroll(mScrollStep);
        }

        /// <summary>A scroll arrow: a label in the menu (a click on a menu item would close the menu).</summary>
        private static ToolStripControlHost Arrow(string aText)
        {
            return new ToolStripControlHost(new Label { Text = aText, TextAlign = ContentAlignment.MiddleCenter, Size = new Size(60, 18), BackColor = Color.Transparent });
        }

        /// <summary>
        /// The wheel over the open menu scrolls it (the message goes to the focused window, not to the menu).
        /// </summary>
        public bool PreFilterMessage(ref Message aMessage)
        {
            if (aMessage.Msg != 0x20A || !mMenu.Visible || !mMenu.Bounds.Contains(Control.MousePosition))
            {
                return false;
            }
            Scroll((short)((long)aMessage.WParam >> 16) > 0 ? -3 : 3);
            return true;
        }

        private void StartScrolling(int aStep)
        {
            mScrollStep = aStep;
            mScrollTimer.Start();
        }

        /// <summary>
        /// The menu entry whose action shows the context menu extender of the given name
        /// (ActionParams "ExtenderName=..."), or null.
        /// </summary>
        public ToolStripMenuItem getContextMenuExtenderByAction(string aExtenderName)
        {
            if (!mFilled)
            {
                Fill();
            }
            foreach (ToolStripMenuItem wMenuItem in mAdded.OfType<ToolStripMenuItem>())
            {
                ContextMenuItem wItem = wMenuItem.Tag as ContextMenuItem;
                if (wItem != null && string.Equals(wItem.ShellAction, ExtenderAction, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(Param(wItem.ActionParams, "ExtenderName"), aExtenderName, StringComparison.OrdinalIgnoreCase))
                {
                    return wMenuItem;
                }
            }
            return null;
        }

        public void Dispose()
        {
            foreach (ToolStripItem wItem in mAdded)
            {
                if (mMenu != null && !mMenu.IsDisposed)
                {
                    mMenu.Items.Remove(wItem);
                }
                wItem.Dispose();
            }
            mAdded.Clear();
            mScrollTimer.Dispose();
            Application.RemoveMessageFilter(this);
            ItemClicked = null;
        }

        private void Add(ToolStripItem aItem)
        {
            mMenu.Items.Add(aItem);
            mAdded.Add(aItem);
        }

        /// <summary>
        /// The action's ShortCutKey parameter; empty when it has none (the shell splits it on each key).
        /// </summary>
        private static string ShortCut(string aParams)
        {
            return Param(aParams, "ShortCutKey") ?? string.Empty;
        }

        private static string Param(string aParams, string aName)
        {
            string wEntry = (aParams ?? string.Empty).Split(';').Select(p => p.Trim())
                .FirstOrDefault(p => p.StartsWith(aName + "=", StringComparison.OrdinalIgnoreCase));
            return wEntry == null ? null : wEntry.Substring(aName.Length + 1);
        }
    }
}
