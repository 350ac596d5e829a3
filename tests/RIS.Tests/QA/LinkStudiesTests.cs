using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;
using Xunit;

namespace RIS.Tests.QA
{
    public class LinkStudiesTests
    {
        [Fact]
        public void The_link_manager_links_a_candidate_study_to_the_selected_one()
        {
            QAShell.Start();
            QAShell.Select(9101);
            QAShell.Run("Action=OpenLinkForm;LoadPatientHistory=N");
            QAShell.Pump(1000);
            LinkForm form = Application.OpenForms.OfType<LinkForm>().LastOrDefault();
            Assert.True(form != null, string.Join("\n", QAShell.Answers.Seen));
            form.CheckUncheckLink(true, "9102");
            QAShell.Find<Button>(form, "btnSave").PerformClick();
            QAShell.Pump(1000);
            Assert.True(QAShell.ServerRows("LINKED_REPORT", "PPS_KEY", 9102m).Length > 0, string.Join("\n", QAShell.Answers.Seen));
        }
    }
}
