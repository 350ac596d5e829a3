using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Forms
{
    /// <summary>
    /// Recovery of a ContextAwareRecoverableForm (the report screen) over the draft report of study
    /// 2005 of the forms seed: unsaved work is written to the local recovery files and offered on
    /// the next opening.
    /// </summary>
    public class RecoveryTests
    {
        /// <summary>Types the text into the study's report, goes to another tab (which writes the recovery files) and closes the screen unsaved.</summary>
        private static void LeaveUnsaved(decimal aStudy, string aText)
        {
            using (new Dialogs(DialogResult.No))
            {
                Reporting.Reporting.Shell(Session.Radiologist);
                ContextAwareDiagnose diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", aStudy);
                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = aText;
                diagnose.MdiParent.MdiChildren.First(f => f != diagnose).Activate();
                Reporting.Reporting.Pump();
                diagnose.Close();
            }
        }

        [Fact]
        public void A_report_left_unsaved_is_offered_from_the_recovery_files_when_the_study_is_opened_again()
        {
            ContextAwareDiagnose diagnose;
            // (Recovery files that an earlier run left are declined.)
            using (new Dialogs(DialogResult.No))
            {
                Reporting.Reporting.Shell(Session.Radiologist);
                diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2005);
                Control editor = ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl();
                Assert.Contains("Findings: draft.", editor.Text);
                editor.Text = "Findings: written before the program stopped.";
                // Going to another tab writes the recovery files.
                diagnose.MdiParent.MdiChildren.First(f => f != diagnose).Activate();
                Reporting.Reporting.Pump();
            }
            using (new Dialogs(DialogResult.No))
            {
                diagnose.Close();
            }

            using (Dialogs answers = new Dialogs(DialogResult.Yes))
            {
                diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2005);
                Assert.Contains(answers.Seen, s => s.Contains("found a recovery file"));
                Assert.Contains("written before the program stopped", ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text);
                Reporting.Reporting.Click(diagnose, "btnOk");
            }
            Assert.Contains("written before the program stopped", Reporting.Reporting.Report(2005).DOCUMENT_TEXT);

            // Saved: the recovery files are gone, and the study opens without the offer.
            using (Dialogs answers = new Dialogs(DialogResult.Yes))
            {
                diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2005);
                Assert.DoesNotContain(answers.Seen, s => s.Contains("recovery"));
            }
            using (new Dialogs(DialogResult.No))
            {
                diagnose.Close();
            }
        }

        [Fact]
        public void A_new_report_left_unsaved_is_offered_from_the_recovery_files_too()
        {
            // Study 2006 has no report yet: the screen starts a new one.
            LeaveUnsaved(2006, "Findings: a new report.");

            ContextAwareDiagnose diagnose;
            using (Dialogs answers = new Dialogs(DialogResult.Yes))
            {
                diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2006);
                Assert.Contains(answers.Seen, s => s.Contains("found a recovery file"));
                Assert.Contains("a new report", ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text);
                Reporting.Reporting.Click(diagnose, "btnOk");
            }
            Assert.Contains("a new report", Reporting.Reporting.Report(2006).DOCUMENT_TEXT);
        }

        [Fact]
        public void A_recovery_copy_older_than_a_later_save_of_the_report_is_called_outdated_and_the_saved_report_loads()
        {
            LeaveUnsaved(2005, "Findings: overtaken by a later save.");
            // The report is saved elsewhere ten minutes after the copy's report was read: past the five
            // minutes that recovery allows for clocks that differ.
            foreach (System.Data.DataRow report in Support.Members.ServerRows("REPORT", "REPORT_KEY", 2005m))
            {
                report["LAST_MODIFIED_DATE"] = System.DateTime.Now.AddMinutes(10);
            }

            using (Dialogs answers = new Dialogs(DialogResult.Yes))
            {
                ContextAwareDiagnose diagnose = Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 2005);
                Assert.Contains(answers.Seen, s => s.Contains("the recovery file for this study is outdated"));
                Control editor = ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl();
                Assert.DoesNotContain("overtaken", editor.Text);
                // Saved again, the study has no copy left.
                editor.Text += " Read again.";
                Reporting.Reporting.Click(diagnose, "btnOk");
            }
            Assert.Contains("Read again", Reporting.Reporting.Report(2005).DOCUMENT_TEXT);
        }
    }
}