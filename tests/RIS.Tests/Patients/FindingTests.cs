/*
 * Drives the radiologist's finding screens from the Exam Done worklist against study 4010 and
 * checks what each screen leaves on the server. Each test opens its screen through
 * Screens.RowAction and acts on it inside a Screens.Answer scope that gathers dialog messages into
 * seen. After the scope closes, the test reads the result back through RISDataStore. An empty seen
 * list is how each test shows that no message came up while the screen worked. All tests read the
 * one RISDataStore instance, so each reads only rows keyed to the study it used.
 */
using System.Collections.Generic;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class FindingTests
    {
        [Fact]
        public void Pathology_management_saves_the_final_assessment_of_the_patient()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                // RowAction opens the named action as the radiologist on the worklist row keyed
                // 4010; the same key is then passed to getPathologyDetails to read the saved
                // assessment back.
                ContextAwarePathologyManagement form = Screens.RowAction<ContextAwarePathologyManagement>("Exam Done WL", Session.Radiologist, 4010m, "Pathology Management");
                Screens.Fill(form, "FINAL_ASSESMENT", "BIRADS_KEY", 5m);
                Screens.Click(form, "Save");
            }
            Assert.Empty(seen);
            // Single fails if saving left more than one assessment row, so the check proves there
            // is exactly one row and that it carries the BIRADS key 5 that was filled.
            Assert.Equal(5m, RISDataStore.getInstance().getPathologyDetails(4010m).findingDetail.FINAL_ASSESMENT.Single().BIRADS_KEY);
        }

        [Fact]
        public void Manual_resolution_resolves_the_picked_finding_only()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareFindingManualResolution form = Screens.RowAction<ContextAwareFindingManualResolution>("Exam Done WL", Session.Radiologist, 4010m, "Finding Manual Resolution");
                // The user ticks the first finding in the findings grid.
                form.CurrentContext.DSC.findingDetail.FINDING.Single(f => f.FINDING_KEY == 4011m).SELECTED = "Y";
                // Only the flag set above marks a finding as picked, so Resolve acts on finding
                // 4011 alone.
                Screens.Click(form, "Resolve");
            }
            Assert.Empty(seen);
            var findings = RISDataStore.getInstance().getFindingsForManualResolution(4010m).findingDetail.FINDING;
            // The picked finding 4011 takes 4003, while finding 4010 keeps 4001, which shows that
            // Resolve left the unticked finding as it was.
            Assert.Equal(4003m, findings.Single(f => f.FINDING_KEY == 4011m).RESOLUTION_STATUS_KEY);
            Assert.Equal(4001m, findings.Single(f => f.FINDING_KEY == 4010m).RESOLUTION_STATUS_KEY);
        }

        [Fact]
        public void Radiologist_patient_history_shows_the_report_of_the_study()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareRadiologistPatientHistory form = Screens.RowAction<ContextAwareRadiologistPatientHistory>("Exam Done WL", Session.Radiologist, 4010m, "Radiologist Patient History");
                // The screen's context must have loaded the PPS whose key matches the worklist row
                // it was opened from.
                Assert.Equal(4010m, form.CurrentContext.DSC.ppsDetail.PPS.Single().PPS_KEY);
                // The report shows as a PDF in the viewer below the study.
                Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(form.CurrentContext.DSC.reportDetail.REPORT.Single().PDF_DOCUMENT, 0, 4));
                // The viewer's first child control being visible shows that the PDF is displayed
                // and not only loaded.
                Assert.True(AllControls(form).OfType<Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwarePDFViewer>().Single().Controls[0].Visible);
                // The study tab shows who signed the report, and when.
                Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw = AllControls(form).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow>().First(d => d.Visible);
                // The signer field is found by its data column name through fieldInfoProvider,
                // searching the cached controls that exclude labels, so only the value control can
                // match.
                System.Windows.Forms.Control signer = dw.mControlsCachedExcludingLables.Single(c => dw.fieldInfoProvider.GetField(c) == "VERIFIED1_BY_RESOURCE_ID_KEY");
                Assert.True(signer.Visible);
                Assert.Equal("Radley, Ruth", signer.Text);
                // The imported order's reviewed study opens with its performed step too.
                Assert.Equal(4016m, Screens.RowAction<ContextAwareRadiologistPatientHistory>("Exam Done WL", Session.Radiologist, 4016m, "Radiologist Patient History").CurrentContext.DSC.ppsDetail.PPS.Single().PPS_KEY);
            }
            Assert.Empty(seen);
        }

        [Fact]
        public void Create_letter_stream_keeps_a_new_letter_for_the_study()
        {
            List<string> seen = new List<string>();
            using (Screens.Answer(seen))
            {
                ContextAwareCreateLetterStream form = Screens.RowAction<ContextAwareCreateLetterStream>("Exam Done WL", Session.Radiologist, 4010m, "Create Letter Stream");
                Screens.Click(form, "Save");
            }
            Assert.Empty(seen);
            // The saved letter is among the study's letters (a new one is offered beside it).
            var letters = RISDataStore.getInstance().getNewLetterStreamByPPSKey(4010m).messageDetail.MESSAGE;
            // Contains is used because the list also holds the offered letter; a positive
            // MESSAGE_KEY together with the study's PPS key marks the row that was saved.
            Assert.Contains(letters, m => m.MESSAGE_KEY > 0 && m.PPS_KEY == 4010m);
        }
    }
}
