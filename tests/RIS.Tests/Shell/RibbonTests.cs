/*
 * Checks the shell's seeded ribbon through the Ribbon test helper. Every tool of the Print, Tools
 * and Help tabs must fit in its strip and in the window, and must be the item hit at its own
 * middle. The File menu must keep its strip while it refreshes and must open a recent patient. The
 * role and search strip in the tab row must get its full width and run a patient search.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>The shell's ribbon as seeded: its groups of tools, its File menu and the tool strip in its tab row.</summary>
    public class RibbonTests
    {
        [Fact]
        public void Each_tool_of_each_tab_shows_whole_in_the_window_and_a_click_on_it_lands_on_it()
        {
            RISShellView shell = ShellMenuTests.Shell();
            // A fixed window size keeps the ribbon's layout the same on every run.
            shell.Size = new Size(1600, 1000);
            foreach (string tab in new[] { "Print", "Tools", "Help" })
            {
                Ribbon.SelectTab(shell, tab);
                Session.PumpUntil(() => false, 300);
                List<ToolStripItem> tools = Ribbon.Tools(shell).ToList();
                Assert.True(tools.Count >= 3, tab);
                foreach (ToolStripItem tool in tools)
                {
                    // The tool's middle, in its owner's coordinates; GetItemAt must return the
                    // tool itself there, so no other item covers it.
                    Point middle = new Point(tool.Bounds.X + tool.Bounds.Width / 2, tool.Bounds.Y + tool.Bounds.Height / 2);
                    Assert.Same(tool, tool.Owner.GetItemAt(middle));
                    Assert.True(tool.Owner.ClientRectangle.Contains(tool.Bounds), tool.Text + " is cut off");
                    // Bounds are mapped from the strip to the screen and then to the shell, so a
                    // strip lying partly outside the window fails even if the tool fits within its
                    // strip.
                    Assert.True(shell.ClientRectangle.Contains(shell.RectangleToClient(tool.Owner.RectangleToScreen(tool.Bounds))), tool.Text + " is outside the window");
                }
            }
        }

        [Fact]
        public void The_file_menu_stays_open_while_it_is_brought_up_to_date_and_opens_a_recent_patient()
        {
            RISShellView shell = ShellMenuTests.Shell();
            // A history entry built from the first row of site worklist 901 gives the File menu a
            // recent patient to list.
            RISShellView.AddToFileMenuHistory(new List<RISContext> { RISContext.CreateContextFromWLRow(RISDataStore.getInstance().getSiteWorklistBySiteWLKey(901).Tables[0].Rows[0]) });
            ToolStripDropDownButton file = Ribbon.Header(shell).Items.OfType<ToolStripDropDownButton>().First(i => i.Text == "File");
            file.ShowDropDown();
            Session.PumpUntil(() => false, 500);
            // A null or disposed owner would mean the menu's strip was replaced while the menu was
            // still open.
            Assert.False(file.Owner == null || file.Owner.IsDisposed, "the menu's strip went while the menu was open");
            List<ToolStripItem> items = file.DropDownItems.Cast<ToolStripItem>().ToList();
            Assert.Contains(items, i => i.Text == "Logout");
            Assert.Contains(items, i => i.Text == "Exit");
            file.HideDropDown();

            // The recent entry is found by the seeded patient's surname in its text and then
            // picked through the helper.
            Ribbon.FileMenu(shell, items.First(i => i.Text != null && i.Text.Contains("Andersen")).Text);
            Assert.True(Session.PumpUntil(() => shell.ActiveMdiChild != null && shell.ActiveMdiChild.Text.Contains("Andersen")));
            shell.ActiveMdiChild.Close();
        }

        [Fact]
        public void The_role_section_and_patient_search_strip_shows_whole_in_the_tab_row_and_searches()
        {
            RISShellView shell = ShellMenuTests.Shell();
            ToolStrip strip = Member<ToolStrip>(shell, "toolStrip1");
            Assert.True(Session.PumpUntil(() => strip.Visible && Ribbon.Header(shell).Items.OfType<ToolStripControlHost>().Any(h => h.Control == strip)));
            // The strip's width must reach its preferred width, so none of its last items is
            // pushed past the end.
            Assert.True(strip.Width >= strip.GetPreferredSize(Size.Empty).Width, "the strip's last items are cut off");

            ToolStripTextBox search = Member<ToolStripTextBox>(shell, "ToolBarSearchBox");
            search.Text = "Andersen";
            using (new Dialogs())
            {
                // The key handler is private, so it is invoked by reflection with Enter, as a key
                // press in the search box would do.
                typeof(RISShellView).GetMethod("ToolBarSearchBox_KeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(shell, new object[] { search.Control, new KeyEventArgs(Keys.Enter) });
                Assert.True(Session.PumpUntil(() => shell.ActiveMdiChild != null && AllControls(shell.ActiveMdiChild).Any(c => c.Text != null && c.Text.StartsWith("1 patients found"))));
                Form found = shell.ActiveMdiChild;
                // Button text may carry an ampersand mnemonic, which is stripped before matching
                // Select.
                AllControls(found).OfType<Button>().First(b => b.Text.Replace("&", "") == "Select").PerformClick();
                Assert.True(Session.PumpUntil(() => shell.ActiveMdiChild != found && shell.ActiveMdiChild.Text.Contains("Andersen")));
                found.Close();
            }
            shell.ActiveMdiChild.Close();
        }
    }
}
