using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;

namespace ExplorerBarWork
{
    /// <summary>
    /// Fills a worklist's right-click menu with the RIS actions of the navigation bar's items,
    /// a separator between the bar's groups, each time the menu opens; the menu's own entries
    /// stay in front. Clicks on the menu are passed on as ItemClicked.
    /// </summary>
    public class ContextMenuNavigator : IDisposable
    {
        private const string ExtenderAction = "ShowContextMenuExtender";

        public delegate void ItemClickedEventHandler(object sender, ToolStripItemClickedEventArgs e);

        private readonly ExplorerBar mNavBar;
        private readonly GuiScreenDetail mDataSet;
        private readonly List<ToolStripItem> mAdded = new List<ToolStripItem>();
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
                if (ItemClicked != null)
                {
                    ItemClicked(this, e);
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
            if (mNavBar == null)
            {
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
                foreach (NavItem wNavItem in wGroup.Value)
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
            ItemClicked = null;
        }

        private void Add(ToolStripItem aItem)
        {
            mMenu.Items.Add(aItem);
            mAdded.Add(aItem);
        }

        private static string ShortCut(string aParams)
        {
            return Param(aParams, "ShortCutKey");
        }

        private static string Param(string aParams, string aName)
        {
            string wEntry = (aParams ?? string.Empty).Split(';').Select(p => p.Trim())
                .FirstOrDefault(p => p.StartsWith(aName + "=", StringComparison.OrdinalIgnoreCase));
            return wEntry == null ? null : wEntry.Substring(aName.Length + 1);
        }
    }
}
