using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Support
{
    /// <summary>The shell's ribbon as its user sees it: its File menu, its tabs and the tools of the shown tab, found by their text.</summary>
    public static class Ribbon
    {
        /// <summary>The ribbon's tab row: the File menu, the tabs and the tab row's tools.</summary>
        public static ToolStrip Header(Form aShell)
        {
            ToolStrip header = null;
            Session.PumpUntil(() => (header = AllControls(aShell).OfType<UltraToolbarsDockArea>().SelectMany(a => a.Controls.OfType<ToolStrip>())
                .FirstOrDefault(s => !s.IsDisposed && s.Items.OfType<ToolStripDropDownButton>().Any(i => i.Text == "File"))) != null);
            return header;
        }

        /// <summary>The tools that the shown tab's groups show.</summary>
        public static IEnumerable<ToolStripItem> Tools(Form aShell)
        {
            return AllControls(aShell).OfType<UltraToolbarsDockArea>().SelectMany(a => a.Controls.OfType<FlowLayoutPanel>())
                .SelectMany(AllControls).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Where(i => i.Available);
        }

        /// <summary>Clicks the tab of that caption and waits for its groups.</summary>
        public static void SelectTab(Form aShell, string aTab)
        {
            Header(aShell).Items.OfType<ToolStripButton>().First(b => b.Text == aTab).PerformClick();
            Xunit.Assert.True(Session.PumpUntil(() => Header(aShell).Items.OfType<ToolStripButton>().Any(b => b.Text == aTab && b.Checked)), "tab " + aTab + " not shown");
        }

        /// <summary>The tool of that text, on the first tab that shows it.</summary>
        public static ToolStripItem Find(Form aShell, string aText)
        {
            ToolStripItem tool = Tools(aShell).FirstOrDefault(i => i.Text == aText);
            foreach (string tab in Header(aShell).Items.OfType<ToolStripButton>().Select(b => b.Text).ToList())
            {
                if (tool != null)
                {
                    break;
                }
                SelectTab(aShell, tab);
                tool = Tools(aShell).FirstOrDefault(i => i.Text == aText);
            }
            Xunit.Assert.True(tool != null, "no ribbon tool " + aText);
            return tool;
        }

        /// <summary>Clicks the tool of that text; "Tool/Item" clicks an item of the tool's menu.</summary>
        public static void Click(Form aShell, string aTool)
        {
            string[] path = aTool.Split('/');
            ToolStripItem tool = Find(aShell, path[0]);
            if (path.Length == 1)
            {
                tool.PerformClick();
            }
            else
            {
                ClickItem((ToolStripDropDownItem)tool, path[1]);
            }
        }

        /// <summary>Opens the File menu and clicks its item of that text.</summary>
        public static void FileMenu(Form aShell, string aItem)
        {
            ClickItem(Header(aShell).Items.OfType<ToolStripDropDownButton>().First(i => i.Text == "File"), aItem);
        }

        private static void ClickItem(ToolStripDropDownItem aMenu, string aItem)
        {
            aMenu.ShowDropDown();
            Session.PumpUntil(() => false, 200);
            ToolStripItem item = aMenu.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == aItem);
            aMenu.HideDropDown();
            item.PerformClick();
        }
    }
}
