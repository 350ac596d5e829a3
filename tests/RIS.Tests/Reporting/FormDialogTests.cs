using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class FormDialogTests
    {
        [Fact]
        public void A_screen_named_by_the_action_opens_as_a_dialog_over_the_shell()
        {
            Reporting.Shell(Session.Administrator);
            Form shown = null;
            using (Dialogs d = new Dialogs(f => { shown = shown ?? f; return DialogResult.Cancel; }))
            {
                NavItemLauncher.Instance.Launch("Add Patient Dialog");
                Reporting.Pump();
                Assert.True(shown is ContextAwareAddPatient, string.Join("\n", d.Seen));
            }
        }
    }
}
