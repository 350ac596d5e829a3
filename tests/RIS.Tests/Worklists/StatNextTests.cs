/*
 * Checks the Next and Previous buttons of study screens opened from a worklist: Next first offers
 * the reading worklist's STAT study through a prompt, and when the user declines, or when no
 * prompt appears, it moves to the row shown below the current one. Each test opens a worklist as
 * the radiologist and selects a row. OpenFromWorklist then launches a nav item on that selection
 * and waits for the new MDI child to carry that study and an enabled Next button. The tests click
 * with DoClick and wait for CurrentContext.SPSID to change. ExamDone sets a new study's status key
 * to 5 on the server so that Select can find it on the reading worklist.
 */
using System;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>A study screen's Next button: the worklist's STAT study is offered first, then the next row of the worklist as shown.</summary>
    public class StatNextTests
    {
        /// <summary>The seeded STAT study of the reading worklist (PRIORITY "STAT").</summary>
        private const decimal StatStudy = 3001m;

        [Fact]
        public void Next_offers_the_reading_worklists_stat_study_and_opens_it_when_the_user_agrees()
        {
            // Both studies are for patient 202 and are marked done before the worklist opens, so
            // its first fetch already holds them.
            decimal current = ExamDone(WorklistTab.NewStudy(202, "XR Hip 3030"));
            ExamDone(WorklistTab.NewStudy(202, "XR Hip 3031"));
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            WorklistTab.Select(worklist, current);

            ContextAwareForm details = OpenFromWorklist("Study Details", current);
            // Next is pressed only after the screen's STAT helper holds its dataset; the
            // assertions below expect the STAT prompt.
            WorklistTab.Until(() => details.StatNextWorklistHelper._dataSet != null);

            // The Dialogs scope here takes its default answers, and the test expects that answer
            // on the STAT prompt to move the screen to the STAT study.
            using (Dialogs dialogs = new Dialogs())
            {
                Next(details);
                WorklistTab.Until(() => details.CurrentContext.SPSID != current);
                // Seen holds the text of each dialog shown while the scope was open.
                Assert.Contains(dialogs.Seen, s => s.Contains("There is a STAT case available in Reading"));
            }
            Assert.Equal(StatStudy, details.CurrentContext.SPSID);
            // The opened STAT case is recorded as viewed by the helper.
            Assert.Contains(3001m, details.StatNextWorklistHelper.ViewedSTATCases);
        }

        [Fact]
        public void Not_now_on_the_stat_prompt_opens_the_next_row_of_the_worklist()
        {
            decimal current = ExamDone(WorklistTab.NewStudy(202, "XR Hip 3032"));
            ExamDone(WorklistTab.NewStudy(202, "XR Hip 3033"));
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            WorklistTab.Select(worklist, current);
            // The expected next study is taken from the grid's visible order before the screen
            // opens.
            decimal following = RowAfter(worklist, current);

            ContextAwareForm details = OpenFromWorklist("Study Details", current);
            // Cancel only for the StatCaseWarning form declines the STAT offer; every other dialog
            // gets OK.
            using (Dialogs dialogs = new Dialogs(f => f is StatCaseWarning ? System.Windows.Forms.DialogResult.Cancel : System.Windows.Forms.DialogResult.OK))
            {
                Next(details);
                WorklistTab.Until(() => details.CurrentContext.SPSID != current);
                Assert.Contains(dialogs.Seen, s => s.Contains("There is a STAT case available in Reading"));
                // Next must find a following row instead of reporting that there are no further
                // items.
                Assert.DoesNotContain(dialogs.Seen, s => s.Contains("no further items"));
            }
            Assert.Equal(following, details.CurrentContext.SPSID);
        }

        [Fact]
        public void Next_in_diagnose_opens_the_next_row_of_the_paged_worklist_on_the_same_page()
        {
            // Study 5001 carries a seeded report.
            const decimal current = 5001m;
            // The dictated worklist is paged; the title check below expects Next to stay on page
            // 1.
            BaseWorkListForm worklist = WorklistTab.Open("Dictated WL", Session.Radiologist);
            WorklistTab.Select(worklist, current);
            decimal following = RowAfter(worklist, current);

            ContextAwareForm diagnose = OpenFromWorklist("Diagnose", current);
            using (Dialogs dialogs = new Dialogs())
            {
                Next(diagnose);
                WorklistTab.Until(() => diagnose.CurrentContext.SPSID != current);
                // No dialog at all is expected here: no STAT prompt and no message.
                Assert.Empty(dialogs.Seen);
            }
            Assert.Equal(following, diagnose.CurrentContext.SPSID);
            Assert.EndsWith("Page: 1", worklist.Text);
            // Closing the diagnose screen may ask a question; it is answered No.
            using (new Dialogs(System.Windows.Forms.DialogResult.No))
            {
                diagnose.Close();
            }
        }

        [Fact]
        public void Previous_from_the_second_row_opens_the_first_row_of_the_worklist()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            // The first visible row, whatever its study, is the target Previous should reach.
            decimal first = Convert.ToDecimal(worklist.WorkListControl.ultraGrid1.Rows.GetRowAtVisibleIndex(0).Cells["SPS_ID"].Value);
            decimal second = RowAfter(worklist, first);
            WorklistTab.Select(worklist, second);

            ContextAwareForm details = OpenFromWorklist("Study Details", second);
            WebServiceActionButton previous = AllControls(details).OfType<WebServiceActionButton>().Single(b => b.Name == "btnPrevious");
            // Previous is clicked only once it is enabled, as Next is in OpenFromWorklist.
            WorklistTab.Until(() => previous.Enabled);
            using (new Dialogs())
            {
                previous.DoClick(previous, EventArgs.Empty);
                WorklistTab.Until(() => details.CurrentContext.SPSID != second);
            }
            Assert.Equal(first, details.CurrentContext.SPSID);
        }

        [Fact]
        public void Review_stat_from_diagnose_opens_the_stat_study_in_diagnose()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            // Seeded study 2003 must be on the reading worklist for Select's count check to pass.
            WorklistTab.Select(worklist, 2003m);
            ContextAwareForm diagnose = OpenFromWorklist("Diagnose", 2003m);
            using (Dialogs dialogs = new Dialogs())
            {
                Next(diagnose);
                // The wait also ends if the screen is disposed, so a screen that closes instead of
                // moving fails on the assertions below rather than timing out.
                WorklistTab.Until(() => diagnose.IsDisposed || diagnose.CurrentContext.SPSID != 2003m);
                Assert.Contains(dialogs.Seen, s => s.Contains("There is a STAT case available in Reading"));
                // No data-loading error may show while the STAT study opens in diagnose.
                Assert.DoesNotContain(dialogs.Seen, s => s.Contains("error loading the data"));
            }
            Assert.Equal(StatStudy, diagnose.CurrentContext.SPSID);
            using (new Dialogs(System.Windows.Forms.DialogResult.No))
            {
                diagnose.Close();
            }
        }

        /// <summary>The study of the row shown below the study's row.</summary>
        private static decimal RowAfter(BaseWorkListForm aWorklist, decimal aSPSID)
        {
            // Searches only the grid's top-level rows, so the grid is expected to be ungrouped.
            Infragistics.Win.UltraWinGrid.UltraGridRow row = aWorklist.WorkListControl.ultraGrid1.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().First(r => Equals(r.Cells["SPS_ID"].Value, aSPSID));
            // Takes the row at the next visible index, so there must be a row below the study.
            return Convert.ToDecimal(aWorklist.WorkListControl.ultraGrid1.Rows.GetRowAtVisibleIndex(row.VisibleIndex + 1).Cells["SPS_ID"].Value);
        }

        /// <summary>Launches the screen's navigation item on the selected worklist row and waits for its Next button.</summary>
        private static ContextAwareForm OpenFromWorklist(string aNavItem, decimal aSPSID)
        {
            // The nav item acts on the worklist's current selection, so callers select the row
            // first.
            NavItemLauncher.Instance.Launch(aNavItem);
            ContextAwareForm form = null;
            // Always reads the radiologist's shell; Shell signs in as that user if someone else is
            // signed in, and each poll also pumps for 500 ms inside Shell.
            WorklistTab.Until(() => (form = WorklistTab.Shell(Session.Radiologist).ActiveMdiChild as ContextAwareForm) != null && form.CurrentContext != null && form.CurrentContext.SPSID == aSPSID);
            WebServiceActionButton next = AllControls(form).OfType<WebServiceActionButton>().Single(b => b.Name == "btnNext");
            // Waiting for Next to be enabled means the screen has finished loading enough for the
            // tests to navigate.
            WorklistTab.Until(() => next.Enabled);
            return form;
        }

        private static void Next(ContextAwareForm aForm)
        {
            // The button is looked up anew on each call and clicked through DoClick rather than a
            // simulated mouse.
            WebServiceActionButton next = AllControls(aForm).OfType<WebServiceActionButton>().Single(b => b.Name == "btnNext");
            next.DoClick(next, EventArgs.Empty);
        }

        private static decimal ExamDone(decimal aSPSID)
        {
            // Status key 5 is set with no rules override; the SPS id is returned so the call can
            // wrap NewStudy.
            RISDataStore.getInstance().spsStatusUpdatedByID(aSPSID, 5m, Velneto.LandeTor.Datastore.WebReference.RulesValidationOverride.DoNotAllowOverride);
            return aSPSID;
        }
    }
}
