using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Infragistics.Win.Misc;
using RIS.Tests.Documents;
using RIS.Tests.Support;
using r2lib;
using Velneto.LandeTor.r2Dashboard;
using Velneto.LandeTor.r2Dashboard.Factory;
using Velneto.LandeTor.r2Common.Controls.SearchTreeView;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Dashboard;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;
using static RIS.Tests.Support.Members;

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

        /// <summary>Picks the KPI for the empty tile of the tab, as a user does; whether the picker took OK with nothing picked.</summary>
        private static bool PickKpi(DashboardControl aDashboard, string aWidget)
        {
            UltraButton emptyTile = AllControls(aDashboard).OfType<UltraButton>().First(b => b.Parent is Infragistics.Win.Misc.UltraTile);
            string location = WidgetFactory.getWidget(aWidget).LocationInTree;
            bool okWithoutKpi = true;
            using (new Dialogs(f =>
            {
                WidgetSelectionTreeForm picker = f as WidgetSelectionTreeForm;
                if (picker != null)
                {
                    Button ok = Member<Button>(picker, "btnOK");
                    // Nothing picked yet: the picker cannot be accepted.
                    okWithoutKpi = ok.Enabled;
                    UltraSearchTree tree = Member<UltraSearchTree>(picker, "utWidgetTree");
                    tree.Tree.ActiveNode = tree.Tree.GetNodeByKey(location);
                    ok.PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                emptyTile.PerformClick();
            }
            return okWithoutKpi;
        }

        [Fact]
        public void The_Dashboard_tool_says_the_licence_is_missing_and_opens_no_dashboard()
        {
            RISShellView shell = ShowShell();
            List<string> said = new List<string>();
            using (new Dialogs(f => { said.Add(MessageText(f)); return DialogResult.OK; }))
            {
                Ribbon.Click(shell, "Dashboard");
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
                Assert.False(PickKpi(dashboard, "StudiesByModalityWidget"));
                TileWidget tile = AllControls(dashboard).OfType<TileWidget>().Single();
                // The tile shows when it was refreshed once its data is in; only then does it drill down to the new keys.
                Assert.True(IMServerProcess.Until(() => tile.Widget.WidgetCompoundSQL.DrillDownKeysHolder.Rows.Count > 0
                    && !string.IsNullOrEmpty(Member<Control>(tile, "lblLastRefreshTimeDate").Text)), "no data");

                int tabs = shell.MdiChildren.Length;
                List<string> said = new List<string>();
                using (new Dialogs(f => { said.Add(MessageText(f)); return DialogResult.OK; }))
                {
                    tile.OpenDrilledDownWorklist();
                    Assert.True(IMServerProcess.Until(() => shell.MdiChildren.Length > tabs, 10), "no worklist opened");
                    // Its retrieval runs after the tab shows; an error there is said in a message box.
                    IMServerProcess.Until(() => said.Count > 0, 3);
                }
                Assert.Empty(said);

                // The layout as the container saves it in the preferences, and restored into a new tab.
                XElement layout = dashboard.BuildXML();
                DashboardControl restored = new DashboardControl(widgets) { Dock = DockStyle.Fill };
                host.Controls.Add(restored);
                restored.LoadXML(layout);
                Assert.Contains(AllControls(restored).OfType<TileWidget>(), t => t.Widget.GetType().Name == "StudiesByModalityWidget");
            }
        }

        [Fact]
        public void A_tab_exported_to_a_dTab_file_holds_its_KPI_and_a_file_of_another_kind_is_refused_on_import()
        {
            ShowShell();
            Dictionary<string, string> widgets = WidgetFactory.getWidgets().ToDictionary(w => WidgetFactory.getWidget(w).LocationInTree, w => w);
            string file = Path.Combine(Path.GetTempPath(), "tab6020.dTab");
            string other = Path.Combine(Path.GetTempPath(), "tab6020.txt");
            File.Delete(file);
            File.WriteAllText(other, "not a tab");
            using (Form host = new Form())
            {
                DashboardControl dashboard = new DashboardControl(widgets) { Dock = DockStyle.Fill };
                host.Controls.Add(dashboard);
                host.Show();
                PickKpi(dashboard, "StudiesByModalityWidget");
                using (new Dialogs(d => ScanningTests.PickFile(d, file) ? DialogResult.OK : DialogResult.OK))
                {
                    Member<UltraButton>(dashboard, "btnExport").PerformClick();
                }
                XElement tab = XElement.Parse(DataCompression.Decompress(File.ReadAllBytes(file)));
                // The container loads an imported tab this way (LoadNewTabFromXML); the container itself is behind the licence.
                DashboardControl imported = new DashboardControl(widgets) { Dock = DockStyle.Fill };
                host.Controls.Add(imported);
                imported.LoadXML(tab);
                Assert.Contains(AllControls(imported).OfType<TileWidget>(), t => t.Widget.GetType().Name == "StudiesByModalityWidget");

                List<string> said = new List<string>();
                using (new Dialogs(d =>
                {
                    if (!ScanningTests.PickFile(d, other))
                    {
                        said.Add(string.Join(" | ", AllControls(d).Select(c => c.Text)));
                    }
                    return DialogResult.OK;
                }))
                {
                    Member<UltraButton>(dashboard, "btnImport").PerformClick();
                }
                Assert.Contains(said, s => s.Contains("Incorrect file format selected"));
            }
        }
    }
}
