using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Xunit;

namespace RIS.Tests.Film
{
    public class ScreeningGroupTests
    {
        private static DialogResult NameTheGroup(Form aDialog)
        {
            if (aDialog is BatchNameModal)
            {
                FilmShell.Find<TextBox>(aDialog, "txtDescription").Text = "Film screening group";
                FilmShell.Find<Button>(aDialog, "btnOK").PerformClick();
            }
            return DialogResult.OK;
        }

        [Fact]
        public void A_patient_found_by_the_screening_search_is_saved_in_a_new_group()
        {
            using (Dialogs answers = new Dialogs(NameTheGroup))
            {
                ContextAwareNewBatchMammoSched form = FilmShell.OpenTab<ContextAwareNewBatchMammoSched>("BatchMammoScreening");
                UltraGrid patients = FilmShell.Find<UltraGrid>(form, "ugPatients");
                FilmShell.Find<Button>(form, "btnSearch").PerformClick();
                Assert.True(Session.PumpUntil(() => patients.Rows.Count > 0), string.Join(" // ", answers.Seen));

                UltraGridRow holm = patients.Rows.Cast<UltraGridRow>().Single(r => 904m.Equals(r.Cells["MAMMO_IMPORT_KEY"].Value));
                patients.Selected.Rows.Clear();
                patients.Selected.Rows.Add(holm);
                FilmShell.Find<Button>(form, "btnOK").PerformClick();
                FilmShell.Pump();

                MammoScreeningGroup.MAMMO_GROUPRow group = RISDataStore.getInstance().getDataByMammoGroup().MAMMO_GROUP.Single(g => g.DESCRIPTION == "Film screening group");
                DataTable members = RISDataStore.getInstance().getMammoGroupPatientListSchema(group.MAMMO_GROUP_KEY, -1).Tables[0];
                Assert.Equal(new[] { 208m }, members.Rows.Cast<DataRow>().Select(r => (decimal)r["PATIENT_PERSON_KEY"]).ToArray());
                form.Close();
            }
        }
    }
}
