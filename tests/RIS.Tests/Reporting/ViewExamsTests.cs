using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>View Exams: a performed study shown with its report as a PDF; one not performed is refused.</summary>
    public class ViewExamsTests
    {
        /// <summary>What the screen's PDF viewer says of the document it shows.</summary>
        public static string ShownReport(Form aScreen)
        {
            ContextAwarePDFViewer viewer = Member<ContextAwarePDFViewer>(aScreen, "contextAwarePDFViewer1");
            return string.Join(" | ", AllControls(viewer).OfType<Label>().Select(l => l.Text));
        }

        [Fact]
        public void A_signed_exam_is_viewed_with_its_report_as_a_PDF()
        {
            using (new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareViewExams view = Reporting.Open<ContextAwareViewExams>("View Exams", 5604);
                Assert.NotNull(view);
                Assert.Contains("C5604", view.Text);
                Assert.Contains("(1 pages)", ShownReport(view));
                // Its Study tab shows the study above the report.
                Assert.Equal("Dyb", ControlHelper.GetControls(view).Cast<Control>().First(c => c.Name == "PERSON_LAST_NAME").Text);
            }
        }

        [Fact]
        public void An_exam_not_yet_performed_is_refused()
        {
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                Reporting.Open<ContextAwareViewExams>("View Exams", 5608);
                Assert.Contains(d.Seen, t => t.Contains("View Exams can be used only for performed studies."));
            }
        }
    }
}
