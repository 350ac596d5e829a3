/*
 * Drives the documentation window of arrived studies through its Change Study and New Study
 * buttons and checks what ends up saved or shown. Each test wraps its clicks in a Dialogs scope
 * whose callback answers every modal form: the study dialogs get one procedure ticked by Pick and
 * are confirmed, and anything else is answered Yes. The first test then reads the saved procedure
 * back from the server through the SPS-to-PPS link. The second finds the newly opened
 * documentation window among the shell's MDI children and changes its study a second time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class DocumentationStudyTests
    {
        [Fact]
        public void Change_study_gives_the_arrived_study_another_procedure_which_is_saved()
        {
            using (new Dialogs(f =>
            {
                ChangeStudy change = f as ChangeStudy;
                // Only the ChangeStudy dialog is filled in; any other prompt raised while changing
                // the study gets Yes.
                if (change != null)
                {
                    // CT Head is picked in place of the arrived study's CT Chest, then saved.
                    Pick(change, 1m);
                    Member<Button>(change, "btnOK").PerformClick();
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            }))
            {
                Reporting.Reporting.Shell(Session.Technologist);
                ContextAwareDocumentation documentation = Reporting.Reporting.Open<ContextAwareDocumentation>("Documentation", 5807);
                // btnChangeStudy opens the change dialog modally, and the callback above handles
                // it; ok1 then saves the documentation so the new procedure reaches the server.
                Reporting.Reporting.Click(documentation, "btnChangeStudy");
                Reporting.Reporting.Click(documentation, "ok1");
            }
            // The PPS key comes from the SPS_X_PPS link row of study 5807, so the assertions read
            // the procedure the server now holds, not the form's copy.
            decimal ppsKey = (decimal)ServerRow("SPS_X_PPS", "SPS_ID", 5807m)["PPS_KEY"];
            Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow pps = RISDataStore.getInstance().getPPSDetailsAsDSC(ppsKey).ppsDetail.PPS.FindByPPS_KEY(ppsKey);
            Assert.Equal(1m, pps.PPS_CODE_KEY);
            Assert.Equal("CT Head", pps.DESCRIPTION);
        }

        /// <summary>Ticks only the study of this code in the procedure picker of the dialog.</summary>
        private static void Pick(Form aDialog, decimal aCode)
        {
            foreach (ListViewItem i in Member<ProcedureCodePickerCtr>(aDialog, "procedureCodePickerCtr1").lstStudies.Items)
            {
                // Every row's Checked is assigned, not just the matching one, so any study ticked
                // before is unticked and only rows whose tag equals aCode stay ticked.
                i.Checked = (decimal)i.Tag == aCode;
            }
        }

        [Fact]
        public void New_study_adds_a_study_to_the_arrived_patient_whose_documentation_opens_and_changes_its_study()
        {
            List<string> seen = new List<string>();
            using (new Dialogs(f =>
            {
                if (f is AddUnscheduled || f is ChangeStudy)
                {
                    // New Study adds CT Head, documented at once; Change Study makes it MR Knee.
                    Pick(f, f is AddUnscheduled ? 1m : 11001m);
                    // A nested scope answers Yes to whatever the OK click raises and records its
                    // text, so the outer test can inspect those prompts after the dialogs close.
                    using (Dialogs inner = new Dialogs(DialogResult.Yes))
                    {
                        Member<Button>(f, "btnOK").PerformClick();
                        seen.AddRange(inner.Seen);
                    }
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            }))
            {
                Reporting.Reporting.Shell(Session.Technologist);
                ContextAwareDocumentation documentation = Reporting.Reporting.Open<ContextAwareDocumentation>("Documentation", 5803);
                Reporting.Reporting.Click(documentation, "btnAddUnscheduled");
                Reporting.Reporting.Pump(1000);
                // The added window is told apart as the documentation child whose context is not
                // study 5803; Single fails if no such window or more than one is open.
                ContextAwareDocumentation added = RISShellView.getInstance().MdiChildren.OfType<ContextAwareDocumentation>().Single(f => f.CurrentContext.SPSID != 5803m);
                Assert.Equal("Documentation: Holm, Hanne - R5803", added.Text);
                Assert.Equal("CT Head", Member<TextBox>(added, "PPS_DESCRIPTION").Text);
                Reporting.Reporting.Click(added, "btnChangeStudy");
                Assert.Equal("MR Knee", Member<TextBox>(added, "PPS_DESCRIPTION").Text);
            }
            // None of the prompts raised by either OK click may mention an appointment id.
            Assert.DoesNotContain(seen, s => s.Contains("appointment id"));
        }
    }
}
