using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;

namespace RIS.Tests.Worklists
{
    public class OpenWorklistTests
    {
        [Fact]
        public void A_nav_bar_worklist_shows_the_rows_of_its_status()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                BaseWorkListForm form = WorklistTab.Open("Dictated WL");

                Assert.Empty(dialogs.Seen);
                Assert.All(WorklistTab.Rows(form), r => Assert.Equal(6m, r["STATUS_KEY"]));
                Assert.Contains(WorklistTab.Rows(form), r => (string)r["LAST_NAME"] != "");
                Assert.Equal(WorklistTab.Rows(form).Length, form.WorkListControl.ultraGrid1.Rows.Count);
                Assert.True(form.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns.Cast<Infragistics.Win.UltraWinGrid.UltraGridColumn>().Count(c => !c.Hidden) > 1);
            }
        }
    }
}
