/*
 * Opens seven screens from the navigation bar on a shell of fixed size and checks that each new
 * tab's button lands on the visible part of the tab strip, not in its overflow list. Before each
 * launch the worklist tab is clicked, so a changed active MDI child shows that the launch opened a
 * tab. It then opens the overflow list, clicks a tab hidden there, and checks that its form
 * becomes active, the list closes and the button moves onto the strip. The shell is a shared
 * instance, so every tab but the worklist is closed at the end.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinTabbedMdi;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Shell
{
    /// <summary>The strip of the shell's tabs.</summary>
    public class TabStripTests
    {
        [Fact]
        public void A_new_tab_is_seen_on_a_full_strip_and_a_tab_picked_from_the_list_of_those_that_dont_fit_closes_it()
        {
            RISShellView shell = Session.OpenShell(Session.Administrator);
            // A fixed size keeps the strip's width the same on every machine, so the tabs of these
            // seven screens are enough to overflow it.
            shell.Size = new Size(1600, 1000);
            WorklistTab.Until(() => shell.ActiveMdiChild is BaseWorkListForm);
            Form worklist = shell.ActiveMdiChild;
            // The shell's tab strip is the one tool strip whose items carry an MdiTab tag; the
            // lambda below maps a form to its tab's button through that tag's Form.
            ToolStrip strip = shell.Controls.OfType<ToolStrip>().Single(s => s.Items.Cast<ToolStripItem>().Any(i => i.Tag is MdiTab));
            System.Func<Form, ToolStripItem> button = f => strip.Items.Cast<ToolStripItem>().First(i => i.Tag is MdiTab && ((MdiTab)i.Tag).Form == f);
            using (new Dialogs())
            {
                foreach (string item in new[] { "Film Management", "Mass Scheduling List", "Radiologist Patient History", "Pathology Management", "Finding Manual Resolution", "Resource Schedule", "Screening Groups" })
                {
                    button(worklist).PerformClick();
                    // The condition never holds, so this call only runs the message loop for the
                    // full 300 ms.
                    Session.PumpUntil(() => false, 300);
                    NavItemLauncher.Instance.Launch(shell.NavigationExplorerBar.NavGroups.SelectMany(g => g.Value).First(i => i.Text == item));
                    Session.PumpUntil(() => false, 1000);
                    // A screen that loads slowly on a busy machine is given longer to come forward.
                    Session.PumpUntil(() => shell.ActiveMdiChild != worklist);
                    Assert.True(shell.ActiveMdiChild != worklist, item + " opened no tab");
                    // The tab just opened must be shown on the strip even when older tabs have
                    // already filled it.
                    Assert.Equal(ToolStripItemPlacement.Main, button(shell.ActiveMdiChild).Placement);
                }
                Assert.True(strip.OverflowButton.Visible, "all tabs fit");

                strip.OverflowButton.ShowDropDown();
                Session.PumpUntil(() => false, 300);
                // The first tab whose button the strip has moved into the overflow list.
                ToolStripItem hidden = strip.Items.Cast<ToolStripItem>().First(i => i.Tag is MdiTab && i.Placement == ToolStripItemPlacement.Overflow);
                Form picked = ((MdiTab)hidden.Tag).Form;
                hidden.PerformClick();
                Session.PumpUntil(() => false, 500);
                Assert.Same(picked, shell.ActiveMdiChild);
                // Picking an item from the overflow list must close the list, not leave it open.
                Assert.False(strip.OverflowButton.DropDown.Visible, "the list stays shown");
                Assert.Equal(ToolStripItemPlacement.Main, button(picked).Placement);
                // Only the worklist tab is left, so a later test starts from the same shell.
                foreach (Form f in shell.MdiChildren.Where(f => f != worklist))
                {
                    f.Close();
                }
            }
        }
    }
}
