using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class ReportPreviewTests
    {
        [Fact]
        public void A_kept_report_is_previewed_read_only_with_a_print_button()
        {
            Reporting.Shell(Session.Radiologist);
            using (new Dialogs(DialogResult.Yes))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5010);
                ReportingDirector.getInstance().ReportingSystem.ProvideEditorControl().Text = "Findings: small effusion, shown in the preview.";
                Reporting.Click(diagnose, "btnOk");
            }

            bool readOnly = false;
            RISShellView.getInstance().CurrentContext = Reporting.Context(5010);
            using (Dialogs d = new Dialogs(f =>
            {
                if (f.Text.StartsWith("Preview Diagnostic Report"))
                {
                    readOnly = f.Controls.OfType<TextBoxBase>().Single().ReadOnly;
                }
                return DialogResult.Cancel;
            }))
            {
                NavItemLauncher.Instance.Launch("Preview Report");
                Reporting.Pump();
                Assert.True(d.Seen.Any(t => t.StartsWith("Preview Diagnostic Report: 5010") && t.Contains("| Print") && t.Contains("small effusion, shown in the preview")), string.Join("\n", d.Seen));
            }
            Assert.True(readOnly);
        }
    }
}
