/*
 * Drives study 5005's documentation form as a technologist, with every dialog answered Yes. Start
 * must save without a "could not be saved" message and leave the study's status key at 4.
 * Complete, on a newly opened form, must then leave it at 5.
 */
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class DocumentationTests
    {
        [Fact]
        public void The_technologist_starts_documenting_an_arrived_study_and_completes_it_to_exam_done()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentation documentation = Reporting.Open<ContextAwareDocumentation>("Documentation", 5005);
                // The dialog texts seen so far become the failure message, so a form that will not
                // open shows why.
                Assert.True(documentation != null, string.Join("\n", d.Seen));
                Reporting.Click(documentation, "btnStart");
                Assert.DoesNotContain(d.Seen, t => t.Contains("could not be saved"));
                Assert.Equal(4m, Reporting.Row(5005)["STATUS_KEY"]);

                // Complete looks for the current study in the patient history beside the form.
                documentation = Reporting.Open<ContextAwareDocumentation>("Documentation", 5005);
                Reporting.Click(documentation, "btnComplete");
            }
            Assert.Equal(5m, Reporting.Row(5005)["STATUS_KEY"]);
        }
    }
}
