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
                if (change != null)
                {
                    // CT Head is picked in place of the arrived study's CT Chest, then saved.
                    ProcedureCodePickerCtr picker = Member<ProcedureCodePickerCtr>(change, "procedureCodePickerCtr1");
                    picker.lstStudies.Items.Cast<ListViewItem>().First(i => (decimal)i.Tag == 1m).Checked = true;
                    Member<Button>(change, "btnOK").PerformClick();
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            }))
            {
                Reporting.Reporting.Shell(Session.Technologist);
                ContextAwareDocumentation documentation = Reporting.Reporting.Open<ContextAwareDocumentation>("Documentation", 5807);
                Reporting.Reporting.Click(documentation, "btnChangeStudy");
                Reporting.Reporting.Click(documentation, "ok1");
            }
            decimal ppsKey = (decimal)ServerRow("SPS_X_PPS", "SPS_ID", 5807m)["PPS_KEY"];
            Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow pps = RISDataStore.getInstance().getPPSDetailsAsDSC(ppsKey).ppsDetail.PPS.FindByPPS_KEY(ppsKey);
            Assert.Equal(1m, pps.PPS_CODE_KEY);
            Assert.Equal("CT Head", pps.DESCRIPTION);
        }

        [Fact]
        public void New_study_adds_a_study_to_the_arrived_patient_and_opens_its_documentation()
        {
            List<string> seen = new List<string>();
            using (new Dialogs(f =>
            {
                AddUnscheduled add = f as AddUnscheduled;
                if (add != null)
                {
                    // CT Head in place of the study's CT Chest; "document it now" is answered Yes.
                    foreach (ListViewItem i in Member<ProcedureCodePickerCtr>(add, "procedureCodePickerCtr1").lstStudies.Items)
                    {
                        i.Checked = (decimal)i.Tag == 1m;
                    }
                    using (Dialogs inner = new Dialogs(DialogResult.Yes))
                    {
                        Member<Button>(add, "btnOK").PerformClick();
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
            }
            Assert.DoesNotContain(seen, s => s.Contains("appointment id"));
            ContextAwareDocumentation added = RISShellView.getInstance().MdiChildren.OfType<ContextAwareDocumentation>().Single(f => f.CurrentContext.SPSID != 5803m);
            Assert.Equal("Documentation: Holm, Hanne - R5803", added.Text);
            Assert.Equal("CT Head", Member<TextBox>(added, "PPS_DESCRIPTION").Text);
        }
    }
}
