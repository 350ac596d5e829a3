using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;
using Xunit;

namespace RIS.Tests.QA
{
    public class LinkStudiesTests : QATest
    {
        [Fact]
        public void The_link_manager_opens_with_the_patients_other_studies_as_candidates()
        {
            QAShell.Start();
            QAShell.Select(9101);
            QAShell.Run("Action=OpenLinkForm;LoadPatientHistory=N");
            QAShell.Pump(1000);
            LinkForm form = Application.OpenForms.OfType<LinkForm>().LastOrDefault();
            Assert.True(form != null, string.Join("\n", QAShell.Answers.Seen));
            dynamic grid = typeof(LinkForm).GetField("ugLinkCandidates", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
            var rows = ((System.Collections.IEnumerable)grid.Rows).Cast<UltraGridRow>();
            Assert.Contains(rows, r => r.Cells["SITE_WORKLIST_KEY"].Value.ToString() == "9102");
        }
    }
}
