/*
 * Reopens the QA coordinator screen several times in one started shell and checks that it looks
 * the same each time: the width of its parameters pane and the visible columns of its active list.
 * Each round launches it from the navigation launcher, pumps messages until it is an MDI child,
 * reads a private control through Member, closes it and pumps again.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.QualityAssurance;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Utils;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.QA
{
    public class CoordinatorLayoutTests : QATest
    {
        [Fact]
        public void The_coordinator_opened_again_keeps_the_width_of_its_parameters_pane()
        {
            var shell = QAShell.Start();
            // The first opening shows the designer's layout (no layout of an earlier run).
            File.Delete(UtilsLib.UserFile("Layouts", "QACoordinatorManagementScreen"));
            var widths = new System.Collections.Generic.List<int>();
            for (int i = 0; i < 3; i++)
            {
                NavItemLauncher.Instance.Launch("QA Coordinator");
                QAShell.Pump(500);
                // Single fails if the last round's form had not closed yet, which is why each
                // round pumps after Close.
                var form = shell.MdiChildren.OfType<QACoordinatorManagementScreen>().Single();
                widths.Add(Member<SplitContainer>(form, "sptListCriteria").Panel2.Width);
                form.Close();
                QAShell.Pump();
            }
            // The message lists every width, so a drift such as 300, 300, 280 shows which round
            // changed.
            Assert.True(widths.All(w => w == widths[0]), string.Join(", ", widths));
        }

        [Fact]
        public void The_coordinator_opened_again_shows_the_active_lists_with_the_columns_it_sets()
        {
            var shell = QAShell.Start();
            var shown = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 5; i++)
            {
                NavItemLauncher.Instance.Launch("QA Coordinator");
                QAShell.Pump(500);
                var form = shell.MdiChildren.OfType<QACoordinatorManagementScreen>().Single();
                var view = Member<DataGridView>(Member<Infragistics.Win.UltraWinGrid.UltraGrid>(form, "ugActiveQAList"), "View");
                // Only visible columns are taken, in display order, joined into one string such as
                // "Name, Date Run, # Studies, ..." for a plain comparison.
                shown.Add(string.Join(", ", view.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).Select(c => c.HeaderText)));
                form.Close();
                QAShell.Pump();
            }
            Assert.True(shown.All(s => s == shown[0]) && shown[0].StartsWith("Name, Date Run, # Studies"), string.Join("\n", shown));
        }
    }
}
