/*
 * Covers the Diagnose screen's main buttons end to end: signing a dictated report, refusing a
 * blank one, keeping a draft, adding an addendum, and reopening a data pane that the Report tab
 * folded. Each test opens the shell as the radiologist and a study by its worklist key. It edits
 * the control that ReportingDirector supplies as the editor and clicks a named button. It then
 * checks the worklist row's STATUS_KEY and the REPORT row read back through Reporting.Report. The
 * surrounding Dialogs scope answers prompts, and its collected texts show which warnings appeared.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    public class DiagnoseTests
    {
        [Fact]
        public void A_dictated_report_is_written_and_signed_and_the_worklist_shows_it_signed()
        {
            // Every prompt raised while opening and signing is answered Yes.
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5001);
                Assert.NotNull(diagnose);

                Control editor = ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl();
                // The study opens with text already in the editor; that text is replaced so the
                // signed report can be recognised by "no effusion".
                Assert.Contains("no fracture", editor.Text);
                editor.Text = "Findings: no fracture. Impression: normal knee, no effusion.";
                Reporting.Click(diagnose, "btnSign");
            }
            // Checked once the dialog scope has closed: the row is at status 8, and the report
            // names 11 as both first verifier and approver, with FINALIZATION_STATE 3.
            System.Data.DataRow row = Reporting.Row(5001);
            Assert.Equal(8m, row["STATUS_KEY"]);
            Velneto.LandeTor.Datastore.WebReference.ReportDetail.REPORTRow report = Reporting.Report(5001);
            Assert.Contains("no effusion", report.DOCUMENT_TEXT);
            Assert.Equal(11m, report.VERIFIED1_BY_RESOURCE_ID_KEY);
            Assert.Equal(11m, report.APPROVED_BY_RESOURCE_ID_KEY);
            Assert.Equal(3m, report.FINALIZATION_STATE);
        }

        [Fact]
        public void An_empty_report_is_not_signed_and_a_written_one_is_kept_as_a_draft()
        {
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5002);
                // Signing an empty editor is refused with a warning and leaves the row at status
                // 5.
                Reporting.Click(diagnose, "btnSign");
                Assert.Contains(d.Seen, t => t.Contains("You cannot sign a blank report"));
                Assert.Equal(5m, Reporting.Row(5002)["STATUS_KEY"]);

                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = "Findings: meniscal tear.";
                // btnOk keeps the text without signing, so the status stays 5 while the stored
                // report text gains the new finding.
                Reporting.Click(diagnose, "btnOk");
            }
            Assert.Equal(5m, Reporting.Row(5002)["STATUS_KEY"]);
            Assert.Contains("meniscal tear", Reporting.Report(5002).DOCUMENT_TEXT);
        }

        [Fact]
        public void A_data_pane_folded_by_the_report_tab_opens_again_with_its_fields_on_the_study_tab()
        {
            // No answers every prompt; no handle on the scope is kept because no dialog text is
            // checked.
            using (new Dialogs(DialogResult.No))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5001);
                // The Report tab is found by its caption among all the controls and selected
                // through its parent TabControl, as a click on the tab would select it.
                TabPage report = AllControls(diagnose).OfType<TabPage>().First(p => p.Text == "Report");
                ((TabControl)report.Parent).SelectedTab = report;
                Reporting.Pump();
                SplitContainer pane = Member<SplitContainer>(diagnose, "splitContainer2");
                // With the Report tab selected, splitContainer2 is folded down to its
                // Panel1MinSize.
                Assert.Equal(pane.Panel1MinSize, pane.SplitterDistance);
                diagnose.Close();

                // The next Diagnose and Peer Review open on their first tab with their data pane open (at the user's
                // height, or the layout an earlier screen left), not folded.
                diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5001);
                pane = Member<SplitContainer>(diagnose, "splitContainer2");
                // When the screen is reopened, the splitter sits at least 100 pixels past the
                // minimum and within the pane's height, so the fold did not carry over; Peer
                // Review is checked the same way.
                Assert.InRange(pane.SplitterDistance, pane.Panel1MinSize + 100, pane.Height);
                pane = Member<SplitContainer>(Reporting.Open<ContextAwarePeerReview>("Peer Review", 5103), "splitContainer2");
                Assert.InRange(pane.SplitterDistance, pane.Panel1MinSize + 100, pane.Height);
            }
        }

        [Fact]
        public void An_addendum_is_refused_when_the_report_template_has_no_addendum_field()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5003);
                // Study 5003's template has no addendum field, so after the confirmation the
                // addendum is refused.
                Reporting.Click(diagnose, "btnAddendum");
                Assert.Contains(d.Seen, t => t.Contains("You are about to add an addendum"));
                Assert.Contains(d.Seen, t => t.Contains("Addendum fields are missing"));
            }
            // The report keeps ADDENDUM "N" and the row stays at status 8.
            Velneto.LandeTor.Datastore.WebReference.ReportDetail.REPORTRow report = Reporting.Report(5003);
            Assert.Equal("N", report.ADDENDUM);
            Assert.Equal(8m, Reporting.Row(5003)["STATUS_KEY"]);
        }

        [Fact]
        public void An_addendum_to_a_signed_report_is_typed_saved_reopened_and_signed_as_a_new_version()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5101);
                // Study 5101 holds a signed report; once the addendum is confirmed, the report row
                // is flagged "Y" while Sign stays disabled until something is typed.
                Reporting.Click(diagnose, "btnAddendum");
                Assert.DoesNotContain(d.Seen, t => t.Contains("Addendum fields are missing"));
                Assert.Equal("Y", diagnose.CurrentContext.DSC.reportDetail.REPORT[0].ADDENDUM);
                Assert.False(Member<ActionButton>(diagnose, "btnSign").Enabled);

                // The addendum field holds the title autotext; the radiologist types after it, which opens signing.
                TextBoxBase editor = (TextBoxBase)ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl();
                Assert.Contains("Addendum electronically signed", editor.Text);
                // The caret is placed just after the "{{A1}}ADDENDUM: " marker, so the inserted
                // text lands inside the addendum field.
                editor.SelectionStart = editor.Text.IndexOf("{{A1}}ADDENDUM: ") + "{{A1}}ADDENDUM: ".Length;
                editor.SelectedText = "small rib fracture seen on review";
                Assert.True(Member<ActionButton>(diagnose, "btnSign").Enabled);

                // Saved unsigned, the addendum is there when the study is opened again, still to be signed.
                Reporting.Click(diagnose, "btnOk");
                // After reopening, the saved addendum is shown and Sign is enabled at once,
                // without typing again.
                diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5101);
                Assert.Contains("ADDENDUM: small rib fracture", ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text);
                Assert.True(Member<ActionButton>(diagnose, "btnSign").Enabled);
                Reporting.Click(diagnose, "btnSign");
            }
            // The signed addendum is version 2 of the report, verified by 11, and the row is back
            // at status 8.
            Velneto.LandeTor.Datastore.WebReference.ReportDetail.REPORTRow addendum = Reporting.Report(5101);
            Assert.Equal("Y", addendum.ADDENDUM);
            Assert.Equal(2m, addendum.VERSION);
            Assert.Equal(11m, addendum.VERIFIED1_BY_RESOURCE_ID_KEY);
            Assert.Contains("small rib fracture", addendum.DOCUMENT_TEXT);
            Assert.Equal(8m, Reporting.Row(5101)["STATUS_KEY"]);
        }
    }
}
