using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class DiagnoseTests
    {
        [Fact]
        public void Explore()
        {
            log4net.Config.BasicConfigurator.Configure();
            using (Dialogs d = new Dialogs())
            {
                Reporting.Shell(Session.Radiologist);
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("TabFocusOrCreate", "Tab=Diagnose", Reporting.Context(5001));
                Reporting.Pump(2000);
                System.Console.WriteLine("SEEN: " + string.Join("\n", d.Seen));
            }
            foreach (Form f in Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren) System.Console.WriteLine("MDI: " + f.GetType().Name + " " + f.Text);
        }
    }
}
