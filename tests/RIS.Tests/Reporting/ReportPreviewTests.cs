/*
 * Previews study 5003's seeded report as a radiologist by setting the shell's current context and
 * launching Preview Report, with every dialog answered Cancel. The preview dialog's text must name
 * the study, offer Print and hold the report words. Its only text box must be read-only.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class ReportPreviewTests
    {
        [Fact]
        public void A_seed_report_is_previewed_read_only_with_a_print_button()
        {
            Reporting.Shell(Session.Radiologist);
            bool readOnly = false;
            RISShellView.getInstance().CurrentContext = Reporting.Context(5003);
            using (Dialogs d = new Dialogs(f =>
            {
                if (f.Text.StartsWith("Preview Diagnostic Report"))
                {
                    // Single throws unless the preview holds exactly one text box among its direct
                    // controls.
                    readOnly = f.Controls.OfType<TextBoxBase>().Single().ReadOnly;
                }
                return DialogResult.Cancel;
            }))
            {
                NavItemLauncher.Instance.Launch("Preview Report");
                Reporting.Pump();
                Assert.True(d.Seen.Any(t => t.StartsWith("Preview Diagnostic Report: 5003") && t.Contains("| Print") && t.Contains("normal chest")), string.Join("\n", d.Seen));
            }
            Assert.True(readOnly);
        }
    }
}
