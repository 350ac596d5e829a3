/*
 * Drives the Diagnose screen's menu commands. Each test opens a shell as the radiologist, opens a
 * study by its worklist key and clicks a named menu item through the Menu helper. It then checks
 * the screen, the editor text, the user preferences, or the worklist and report rows. Prompts are
 * answered by the surrounding Dialogs scope, whose collected texts show which questions appeared
 * and serve as the failure message.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.Base.Signature;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>The commands of the Diagnose screen's menu (merged into the shell's menu bar).</summary>
    public class DiagnoseMenuTests
    {
        /// <summary>
        /// Clicks the menu item held in the screen's member of that name, then pumps messages so
        /// that work the click leaves for the message loop, and any dialogs it raises, finish
        /// before the caller asserts.
        /// </summary>
        private static void Menu(ContextAwareDiagnose aDiagnose, string aItem)
        {
            Member<ToolStripMenuItem>(aDiagnose, aItem).PerformClick();
            Reporting.Pump();
        }

        [Fact]
        public void Reset_to_exam_done_asks_first_then_removes_the_report_and_closes_the_screen()
        {
            Reporting.Shell(Session.Radiologist);
            // Declared outside the using block so that the same screen can be checked and clicked
            // again after the first dialog scope ends.
            ContextAwareDiagnose diagnose;
            // First pass: the confirmation is cancelled, so the screen stays open and the row
            // stays at status 6.
            using (Dialogs d = new Dialogs(DialogResult.Cancel))
            {
                diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5900);
                Menu(diagnose, "toolStripMenuItemResetExamDone");
                // The warning text shows that a confirmation was asked before anything was
                // removed.
                Assert.Contains(d.Seen, t => t.Contains("This action will delete the dictation, report"));
            }
            Assert.False(diagnose.IsDisposed);
            Assert.Equal(6m, Reporting.Row(5900)["STATUS_KEY"]);

            // Second pass answers OK, so the reset goes through: the screen is disposed, the
            // status drops from 6 to 5 and no REPORT row with key 5900 is left on the server.
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Menu(diagnose, "toolStripMenuItemResetExamDone");
            }
            Assert.True(diagnose.IsDisposed);
            Assert.Equal(5m, Reporting.Row(5900)["STATUS_KEY"]);
            Assert.Empty(ServerRows("REPORT", "REPORT_KEY", 5900m));
        }

        /// <summary>Signs in the signature dialog as the user, under his first resource ID.</summary>
        private static DialogResult SignAs(SignatureVerification aDialog, string aUser)
        {
            // Fills in the signature dialog with the user's credentials through the patient
            // screens' helper, then presses its OK button; the returned OK is the answer handed
            // back for that dialog.
            RIS.Tests.Patients.Screens.Sign(aDialog, aUser);
            aDialog.btnOK2.PerformClick();
            return DialogResult.OK;
        }

        [Fact]
        public void Change_credentials_lets_another_radiologist_sign_the_report_under_his_name()
        {
            Reporting.Shell(Session.Radiologist);
            // Only the signature dialog is filled in, as the administrator; every other prompt is
            // answered Yes.
            using (Dialogs d = new Dialogs(f => f is SignatureVerification ? SignAs((SignatureVerification)f, Session.Administrator) : DialogResult.Yes))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5901);
                Menu(diagnose, "changeCredentialsToolStripMenuItem");
                // No revert message means the credential change held rather than falling back to
                // the signed-in radiologist.
                Assert.DoesNotContain(d.Seen, t => t.Contains("Reverting back to signed in user"));
                // New text is written straight into the editor control so that the signed report
                // can be recognised afterwards by its phrase.
                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = "Findings: no fracture. Impression: normal chest, read for a colleague.";
                Reporting.Click(diagnose, "btnSign");
                // Signing closes or hides the screen; if it does neither, the collected dialog
                // texts form the failure message.
                Assert.True(diagnose.IsDisposed || !diagnose.Visible, string.Join("\n", d.Seen));
            }
            Velneto.LandeTor.Datastore.WebReference.ReportDetail.REPORTRow report = Reporting.Report(5901);
            Assert.Contains("read for a colleague", report.DOCUMENT_TEXT);
            // The first verifier is 14, not the 11 recorded when the radiologist signs alone in
            // DiagnoseTests, so the report carries the other user's ID; the row reaches status 8.
            Assert.Equal(14m, report.VERIFIED1_BY_RESOURCE_ID_KEY);
            Assert.Equal(8m, Reporting.Row(5901)["STATUS_KEY"]);
        }

        [Fact]
        public void Print_report_asks_for_the_printer_first_and_a_cancelled_choice_prints_nothing()
        {
            Reporting.Shell(Session.Radiologist);
            // Cancel answers the printer dialog, which is the only prompt expected here.
            using (Dialogs d = new Dialogs(DialogResult.Cancel))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5902);
                Menu(diagnose, "toolStripMenuItemDiagnosticReport");
                // The workstation's printer dialog (this machine has no printer, so the choice is cancelled).
                Assert.Contains(d.Seen, t => t.StartsWith("Print |") && t.Contains("Number of &copies:"));
                // PrintEngine.toBeDistributed stays false after the cancelled choice, and the
                // screen stays open.
                Assert.False(Velneto.LandeTor.r2Common.Peripherals.Printing.PrintEngine.toBeDistributed);
                Assert.False(diagnose.IsDisposed);
            }
        }

        [Fact]
        public void The_device_commands_speech_trainer_lexicon_and_image_capture_do_not_break_the_screen()
        {
            Reporting.Shell(Session.Radiologist);
            // Every prompt these device commands raise is answered OK.
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5902);
                Menu(diagnose, "speechAccuracyTrainerMenuItem");
                Menu(diagnose, "speechPersonalLexiconManagerMenuItem");
                Menu(diagnose, "imageCaptureToolStripMenuItem");
                // Image capture is clicked twice in a row, so the screen must survive the repeated
                // command as well.
                Menu(diagnose, "imageCaptureToolStripMenuItem");
                Assert.False(diagnose.IsDisposed);
                // The editor still holds its loaded text, so none of the commands cleared the
                // report.
                Assert.Contains("no fracture", ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text);
            }
        }
    
        [Fact]
        public void Reporting_helper_switches_the_helper_pane_and_conferences_opens_the_add_conference_form()
        {
            Reporting.Shell(Session.Radiologist);
            bool conferenceForm = false;
            // Every dialog is cancelled; the handler only records whether the add-conference form
            // ever appeared.
            using (Dialogs d = new Dialogs(f => { conferenceForm |= f is Velneto.LandeTor.UI.Main_Components.Conferences.ConferencesViewAddForm; return DialogResult.Cancel; }))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5902);
                // The preference is read before the clicks, so the test holds for either starting
                // value: one click flips it and a second click restores it.
                bool shown = Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().ShowReportHelper;
                Menu(diagnose, "toolStripMenuItemReporintHelper");
                Assert.Equal(!shown, Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().ShowReportHelper);
                Menu(diagnose, "toolStripMenuItemReporintHelper");
                Assert.Equal(shown, Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().ShowReportHelper);

                Menu(diagnose, "conferenceToolStripMenuItem");
                // The form may open only after the click returns, so messages are pumped for up to
                // 5000 ms until the handler has seen it.
                Session.PumpUntil(() => conferenceForm, 5000);
                Assert.True(conferenceForm, string.Join("\n", d.Seen));
            }
        }

        [Fact]
        public void Reset_report_text_clears_what_was_written_to_the_blank_report_with_nothing_left_to_save()
        {
            Reporting.Shell(Session.Radiologist);
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                // A first draft is kept, so the report has text that can be reset.
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5010);
                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = "Findings: first draft.";
                // btnOk stores the first draft and closes the screen, so reopening the study loads
                // it as saved text.
                Reporting.Click(diagnose, "btnOk");

                diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5010);
                TextBoxBase editor = (TextBoxBase)ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl();
                editor.Text = "Findings: first draft, then more written and thrown away.";
                // Typing over the saved draft marks the screen as changed, which the reset must
                // then undo.
                Assert.True(diagnose.HasChanges);
                // After toolStripMenuItemReport, the editor holds no "Findings", the screen
                // reports no unsaved changes and the editor remains writable.
                Menu(diagnose, "toolStripMenuItemReport");
                Assert.DoesNotContain("Findings", editor.Text);
                Assert.False(diagnose.HasChanges);
                Assert.False(editor.ReadOnly);
            }
        }
    }
}
