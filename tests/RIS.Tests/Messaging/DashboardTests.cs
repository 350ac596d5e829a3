using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.Misc;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Dashboard;
using Velneto.LandeTor.r2Dashboard.Factory;
using Velneto.LandeTor.r2Common.Controls.SearchTreeView;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Dashboard;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;

namespace RIS.Tests.Messaging
{
    /// <summary>
    /// The dashboard: its licence (RIS_BI) is refused by the stand-in, so the menu shows the licence message;
    /// its tabs and tiles are tried behind that check.
    /// </summary>
    [Collection("IMServer")]
    public class DashboardTests
    {
        private static RISShellView ShowShell()
        {
            OpenChat(Session.Radiologist);
            return RISShellView.getInstance();
        }

        [Fact]
        public void The_dashboard_menu_says_the_licence_is_missing_and_opens_no_dashboard()
        {
            RISShellView shell = ShowShell();
            List<string> said = new List<string>();
            using (new Dialogs(f => { said.Add(Said(f)); return DialogResult.OK; }))
            {
                ShellActionFactory.getAction("Action=TabFocusOrCreate;Tab=DashboardContainerForm").DoAction();
                IMServerProcess.Until(() => said.Count > 0, 5);
            }
            Assert.Contains("You must have a license to use RIS Dashboard.", said);
            Assert.DoesNotContain(shell.MdiChildren, f => f is DashboardContainerForm && f.Visible && !f.IsDisposed);
        }

        [Fact]
        public void Behind_the_licence_a_KPI_picked_for_a_tile_loads_drills_down_to_a_worklist_and_keeps_its_layout()
        {
            RISShellView shell = ShowShell();
            Dictionary<string, string> widgets = WidgetFactory.getWidgets().ToDictionary(w => WidgetFactory.getWidget(w).LocationInTree, w => w);
            using (Form host = new Form())
            {
                DashboardControl dashboard = new DashboardControl(widgets) { Dock = DockStyle.Fill };
                host.Controls.Add(dashboard);
                host.Show();
                // The period of the seed studies, as picked in the dashboard's date filter.
                dashboard.SelectedMasterFilterData.Date = new List<object> { new System.DateTime(2024, 1, 1), System.DateTime.Today };
                UltraButton emptyTile = AllControls(dashboard).OfType<UltraButton>().First(b => b.Parent is Infragistics.Win.Misc.UltraTile);
                string location = WidgetFactory.getWidget("StudiesByModalityWidget").LocationInTree;
                bool okWithoutKpi = true;
                using (new Dialogs(f =>
                {
                    WidgetSelectionTreeForm picker = f as WidgetSelectionTreeForm;
                    if (picker != null)
                    {
                        Button ok = (Button)Member(picker, "btnOK");
                        // Nothing picked yet: the picker cannot be accepted.
                        okWithoutKpi = ok.Enabled;
                        UltraSearchTree tree = (UltraSearchTree)Member(picker, "utWidgetTree");
                        tree.Tree.ActiveNode = tree.Tree.GetNodeByKey(location);
                        ok.PerformClick();
                    }
                    return DialogResult.OK;
                }))
                {
                    emptyTile.PerformClick();
                }
                Assert.False(okWithoutKpi);
                TileWidget tile = AllControls(dashboard).OfType<TileWidget>().Single();
                Assert.True(IMServerProcess.Until(() => tile.Widget.WidgetCompoundSQL.DrillDownKeysHolder.Rows.Count > 0), "no data");

                int tabs = shell.MdiChildren.Length;
                tile.OpenDrilledDownWorklist();
                Assert.True(IMServerProcess.Until(() => shell.MdiChildren.Length > tabs, 10), "no worklist opened");

                // The layout as the container saves it in the preferences, and restored into a new tab.
                XElement layout = dashboard.BuildXML();
                DashboardControl restored = new DashboardControl(widgets) { Dock = DockStyle.Fill };
                host.Controls.Add(restored);
                restored.LoadXML(layout);
                Assert.Contains(AllControls(restored).OfType<TileWidget>(), t => t.Widget.GetType().Name == "StudiesByModalityWidget");
            }
        }
    }
}
