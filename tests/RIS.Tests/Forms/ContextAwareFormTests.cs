/*
 * Opens context-aware screens from action strings on studies of the forms seed and checks what
 * reaches the server. Covered are saving with OK, closing with or without saving, refusing empty
 * required fields, refusing a study locked by another user, the generic screen and the nav bar
 * launch. Screens.Open returns the form, or null when the opening is refused. SavedComment rereads
 * the study from the server, so each check sees what was stored and not what the form holds. Each
 * test uses its own study, 2001 to 2004, each starting with the comment "CT Head", so edits in one
 * test do not show in another.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Server;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Xunit;

namespace RIS.Tests.Forms
{
    /// <summary>
    /// The post-exam screen (Tab=PostExam) over a study of the forms seed: loaded through its
    /// WebServiceMethod, shown in its DataWindow, saved by its OK button, closed by Close.
    /// </summary>
    public class ContextAwareFormTests
    {
        // The patient history pane is the worklists part's; these tests leave it out.
        private const string PostExam = "Action=TabFocusOrCreate;Tab=PostExam;LoadPatientHistory=false";
        /// <summary>
        /// The on-screen field name; SavedComment reads the same value from the SPS DESCRIPTION
        /// column.
        /// </summary>
        private const string CommentField = "SPS_DESCRIPTION";

        private static string SavedComment(decimal aStudy)
        {
            // Single requires the study detail to hold exactly one SPS row.
            return RISDataStore.getInstance().getSPSDetails(aStudy).spsDetail.SPS.Single().DESCRIPTION;
        }

        [Fact]
        public void An_edit_saved_with_OK_is_kept_and_shown_when_the_study_is_opened_again()
        {
            Session.LoginAs(Session.Scheduler);
            ContextAwareForm form = Screens.Open(PostExam, Screens.Study(2001));
            Assert.NotNull(form);
            Assert.Equal(2001m, form.CurrentContext.DSC.spsDetail.SPS.Single().SPS_ID);
            Control comment = Screens.Field(form, CommentField);
            Assert.Equal("CT Head", comment.Text);
            // Status key 5 is the value the seed gives study 2001.
            Assert.Equal(5m, ((ComboBox)Screens.Field(form, "SPS_STATUS_KEY")).SelectedValue);
            Assert.False(form.HasChanges);

            comment.Text = "CT Head, contrast given";
            Assert.True(form.HasChanges);
            // Any question would be answered Cancel, and the empty list shows that OK saved
            // without asking anything.
            using (Dialogs answers = new Dialogs(DialogResult.Cancel))
            {
                // DoClick is called with null sender and arguments, as the test does for every
                // button here.
                Screens.Button<OK>(form).DoClick(null, null);
                Assert.Empty(answers.Seen);
            }

            Assert.True(form.IsDisposed);
            Assert.Equal("CT Head, contrast given", SavedComment(2001));
            // Opening the study again loads it from the server, so the edit must have been stored.
            ContextAwareForm again = Screens.Open(PostExam, Screens.Study(2001));
            Assert.Equal("CT Head, contrast given", Screens.Field(again, CommentField).Text);
            again.Close();
        }

        [Fact]
        public void Close_with_unsaved_changes_asks_and_No_discards_them()
        {
            Session.LoginAs(Session.Scheduler);
            // Signing in after another test's user makes the login dirty (no close prompt) until the
            // shell is rebuilt for the new user, which the program does next.
            Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().dirtyLogin = false;
            ContextAwareForm form = Screens.Open(PostExam, Screens.Study(2002));
            Screens.Field(form, CommentField).Text = "not to be kept";

            // Running is switched on only around the close and is always switched back off in
            // finally.
            Screens.Running(true);
            try
            {
                using (Dialogs answers = new Dialogs(DialogResult.No))
                {
                    Screens.Button<Cancel>(form).DoClick(null, null);
                    // DoEvents lets the save prompt and the close run before the check.
                    Application.DoEvents();
                    Assert.Contains(answers.Seen, s => s.Contains("Do you want to save your changes?"));
                }
            }
            finally
            {
                Screens.Running(false);
            }

            Assert.True(form.IsDisposed);
            // No discarded the edit, so the server still holds the seed comment.
            Assert.Equal("CT Head", SavedComment(2002));
            // Closing gave the study's lock back.
            RISDataStore other = OtherUser.SignIn(Session.Technologist);
            // The other user can lock study 2002 only if the closed form released its lock; the
            // lock is released again right after.
            Assert.True(other.LockWLData(2002, -1).WasLockObtained);
            other.UnlockWLData(2002);
        }

        [Fact]
        public void A_required_field_left_empty_is_refused_and_nothing_is_saved()
        {
            Session.LoginAs(Session.Scheduler);
            ContextAwareForm form = Screens.Open(PostExam, Screens.Study(2003));
            Screens.Field(form, CommentField).Text = "";

            // OK dismisses the refusal message.
            using (Dialogs answers = new Dialogs(DialogResult.OK))
            {
                Screens.Button<OK>(form).DoClick(null, null);
                Application.DoEvents();
                Assert.Contains(answers.Seen, s => s.Contains("Please fill in all required fields"));
            }

            // The refused form stays open. Cancel, with No to the save prompt, then closes it
            // without saving.
            Assert.False(form.IsDisposed);
            Assert.Equal("CT Head", SavedComment(2003));
            using (new Dialogs(DialogResult.No))
            {
                Screens.Button<Cancel>(form).DoClick(null, null);
            }
        }

        [Fact]
        public void A_study_that_another_user_has_open_is_refused()
        {
            Session.LoginAs(Session.Scheduler);
            RISDataStore other = OtherUser.SignIn(Session.Technologist);
            try
            {
                // The other user takes the lock first, so the opening below must be refused.
                Assert.True(other.LockWLData(2004, -1).WasLockObtained);
                List<string> seen = new List<string>();
                // seen collects the messages of the refused opening, and at least one must appear.
                Assert.Null(Screens.Open(PostExam, Screens.Study(2004), seen));
                Assert.NotEmpty(seen);

                other.UnlockWLData(2004);
                ContextAwareForm form = Screens.Open(PostExam, Screens.Study(2004));
                Assert.NotNull(form);
                form.Close();
                // After the close, this session can take the lock itself, which proves the form
                // had released it.
                Assert.True(RISDataStore.getInstance().LockWLData(2004, -1).WasLockObtained);
            }
            finally
            {
                // Both sessions unlock in finally, so study 2004 is left free whatever failed.
                other.UnlockWLData(2004);
                RISDataStore.getInstance().UnlockWLData(2004);
            }
        }

        [Fact]
        public void The_generic_screen_loads_the_study_by_its_PPS_and_shows_it_under_the_actions_title()
        {
            Session.LoginAs(Session.Scheduler);
            ContextAwareForm form = Screens.Open("Action=TabFocusOrCreate;Tab=ContextAwareGeneric;Title=Study Details;LoadPatientHistory=false", Screens.Study(2001));

            Assert.IsType<ContextAwareGeneric>(form);
            // The generic screen loads by PPS, and PPS key 2001 is the study opened here.
            Assert.Equal("getPPSDetailsAsDSC", form.WebServiceMethod);
            Assert.StartsWith("Study Details: ", form.Text);
            Assert.Equal(2001m, form.CurrentContext.DSC.ppsDetail.PPS.Single().PPS_KEY);
            Assert.False(string.IsNullOrEmpty(Screens.Field(form, CommentField).Text));
            using (new Dialogs(DialogResult.No))
            {
                Screens.Button<Cancel>(form).DoClick(null, null);
            }
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void The_nav_bar_item_opens_the_post_exam_tab_on_the_selected_worklist_row()
        {
            var worklist = RIS.Tests.Worklists.WorklistTab.Open("Exam Done WL");
            Infragistics.Win.UltraWinGrid.UltraGrid grid = worklist.WorkListControl.ultraGrid1;
            // The row is selected, made active and given time to settle, because the nav item
            // opens on the selected worklist row.
            Infragistics.Win.UltraWinGrid.UltraGridRow row = grid.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Single(r => Equals(r.Cells["SPS_ID"].Value, 2002m));
            grid.Selected.Rows.Clear();
            row.Selected = true;
            grid.ActiveRow = row;
            RIS.Tests.Worklists.WorklistTab.Pump(300);

            List<string> seen;
            using (Dialogs answers = new Dialogs(DialogResult.OK))
            {
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Post Exam");
                RIS.Tests.Worklists.WorklistTab.Pump(500);
                seen = answers.Seen;
            }

            // On failure the message lists every dialog seen during the launch.
            Assert.True(Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild is ContextAwarePostExamFollowUp, string.Join("\n", seen));
            ContextAwareForm form = Assert.IsType<ContextAwarePostExamFollowUp>(Velneto.LandeTor.UI.Views.RISShellView.getInstance().ActiveMdiChild);
            Assert.Equal(2002m, form.CurrentContext.DSC.spsDetail.SPS.Single().SPS_ID);
            // Its buttons show in the bottom pane, under the patient history.
            Assert.True(Screens.Button<OK>(form).Visible);
            // No answers the save prompt if closing asks one.
            using (new Dialogs(DialogResult.No))
            {
                form.Close();
            }
        }
    }
}
