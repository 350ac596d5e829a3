/*
 * Checks where the shell's screen-acting items appear and that they work. Worklist bars and row
 * menus must not list them. The Diagnose screen's bar runs Create Critical Result and Save Active
 * Screen, and the conference worklist's bar runs Remove from Conference. Another test changes the
 * signer's credentials from the ribbon, answering the signature dialog through a Dialogs callback.
 * It then checks that the report is verified under the picked resource. Outcomes are read back
 * from server rows and reports, not from the screens.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Reporting;
using RIS.Tests.Support;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.Base.Signature;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>The shell's items that act on a screen, on that screen's bar; a study screen's Reporting tab.</summary>
    public class ScreenItemsTests
    {
        /// <summary>
        /// Compared by text with what bars and menus offer; none of these may appear on a plain
        /// worklist.
        /// </summary>
        private static readonly string[] ScreenItems = { "Move to Conference", "Remove from Conference", "Save Active Screen", "Create Critical Result" };

        /// <summary>The items of the navigation pane's bar, once the bar of that name is shown.</summary>
        private static List<ExplorerBarWork.NavItem> BarItems(string aBar)
        {
            var bar = RISShellView.getInstance().NavigationExplorerBar;
            // Waits up to five seconds for the pane to switch to the named bar, reporting the bar
            // actually shown if it never does.
            Assert.True(Session.PumpUntil(() => bar.NavBarName == aBar, 5000), "bar " + bar.NavBarName);
            // The bar's groups are flattened into one list of items.
            return bar.NavGroups.SelectMany(g => g.Value).ToList();
        }

        private static decimal RowOf(decimal aSPSID)
        {
            // Maps a seeded study's step to its site worklist key, which the reporting screens are
            // opened with.
            return Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(aSPSID)["SITE_WORKLIST_KEY"]);
        }

        [Fact]
        public void Change_credentials_names_the_signers_resources_and_the_report_is_signed_under_the_one_picked()
        {
            RISShellView shell = Reporting.Reporting.Shell(Session.Administrator);
            List<string> shown = null;
            // Every dialog other than the signature dialog gets Yes. The signature dialog is given
            // the signer's login and confirmed, and its resource list is recorded. Resource 1901
            // is then chosen and confirmed with the second OK.
            Func<Form, DialogResult> answer = f =>
            {
                SignatureVerification dialog = f as SignatureVerification;
                if (dialog == null)
                {
                    return DialogResult.Yes;
                }
                Member<TextBox>(dialog, "txtUser").Text = "shell1";
                Member<TextBox>(dialog, "txtPassword").Text = "Shell1Pass!";
                dialog.btnOK.PerformClick();
                UltraGrid grid = Member<UltraGrid>(dialog, "ugResourceID");
                // Recorded before a row is chosen, so the test can check which resources were
                // offered.
                shown = grid.Rows.Cast<UltraGridRow>().Select(r => Convert.ToString(r.Cells["ConcatedValue"].Value)).ToList();
                grid.ActiveRow = grid.Rows.Cast<UltraGridRow>().Single(r => Convert.ToDecimal(r.Cells["RESOURCE_ID_KEY"].Value) == 1901m);
                dialog.btnOK2.PerformClick();
                return DialogResult.OK;
            };
            using (Dialogs d = new Dialogs(answer))
            {
                ContextAwareDiagnose diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", RowOf(603));
                Ribbon.Click(shell, "Change Credentials");
                Reporting.Reporting.Pump();
                // If the dialog never came, the texts of the dialogs seen make up the failure
                // message.
                Assert.True(shown != null, string.Join("\n", d.Seen));
                // The signer must be offered two resources, one of them the imaging one.
                Assert.Equal(2, shown.Count);
                Assert.Contains(shown, t => t.StartsWith("SHELL1IMG"));
                // Text is put in the editor so that there is a report to sign.
                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = "Findings: none. Signed under the imaging resource.";
                Reporting.Reporting.Click(diagnose, "btnSign");
            }
            decimal pps = Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(603)["PPS_KEY"]);
            // The report of study 603's performed step must be verified by the picked resource,
            // 1901.
            Assert.Equal(1901m, Reporting.Reporting.Report(pps).VERIFIED1_BY_RESOURCE_ID_KEY);
        }

        [Fact]
        public void Worklists_do_not_offer_the_screen_items_which_the_study_screen_and_the_conference_worklist_offer_and_run()
        {
            RISShellView shell = Reporting.Reporting.Shell(Session.Administrator);
            BaseWorkListForm worklist = RIS.Tests.Worklists.WorklistTab.Open("Exam Done WL", Session.Administrator);
            // Neither the worklist's bar nor its row menu may share any text with the screen
            // items.
            Assert.Empty(BarItems("Navigation").Select(i => i.Text).Intersect(ScreenItems));
            ContextMenuStrip menu = worklist.WorkListControl.ultraGrid1.ContextMenuStrip;
            menu.Show(worklist.WorkListControl.ultraGrid1, new Point(10, 10));
            Reporting.Reporting.Pump(200);
            Assert.Empty(menu.Items.Cast<ToolStripItem>().Select(i => i.Text).Intersect(ScreenItems));
            menu.Close();

            // On Diagnose: a critical result is created on its study, and its Save saves the report.
            using (Dialogs d = new Dialogs(DialogResult.Cancel))
            {
                ContextAwareDiagnose diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", RowOf(604));
                List<ExplorerBarWork.NavItem> items = BarItems("Diagnose Mini Patient History");
                NavItemLauncher.Instance.Launch(items.Single(i => i.Text == "Create Critical Result"));
                // The wait looks for a seen dialog whose text starts with Critical Result.
                Assert.True(Session.PumpUntil(() => d.Seen.Any(t => t.StartsWith("Critical Result")), 5000), string.Join("\n", d.Seen));
                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = "Findings: saved from the navigation pane.";
                NavItemLauncher.Instance.Launch(items.Single(i => i.Text == "Save Active Screen"));
                // The wait ends once Save has closed Diagnose, or after five seconds; the server's
                // report text is checked next.
                Session.PumpUntil(() => diagnose.IsDisposed, 5000);
            }
            decimal pps = Convert.ToDecimal(RIS.Tests.Worklists.WorklistTab.Study(604)["PPS_KEY"]);
            Assert.Contains("saved from the navigation pane", Reporting.Reporting.Report(pps).DOCUMENT_TEXT);

            // On a conference's worklist: its study is removed from the conference.
            BaseWorkListForm conference = ConferenceTests.ViewConference("Tumour Board");
            ConferenceTests.Select(conference, 5604);
            NavItemLauncher.Instance.Launch(BarItems("Conference_WL").Single(i => i.Text == "Remove from Conference"));
            // The study counts as removed when no CONFERENCE_STUDY row on the server still carries
            // worklist key 5604.
            Assert.Empty(ServerRows("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", 5604m));
            conference.Close();
        }
    }
}
