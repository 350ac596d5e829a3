using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Film
{
    public class ScreeningGroupTests
    {
        private static DialogResult NameTheGroup(Form aDialog)
        {
            if (aDialog is BatchNameModal)
            {
                Member<TextBox>(aDialog, "txtDescription").Text = "Film screening group";
                Member<Button>(aDialog, "btnOK").PerformClick();
            }
            return DialogResult.OK;
        }

        [Fact]
        public void A_patient_found_by_the_screening_search_is_saved_in_a_new_group()
        {
            using (Dialogs answers = new Dialogs(NameTheGroup))
            {
                ContextAwareNewBatchMammoSched form = FilmShell.OpenTab<ContextAwareNewBatchMammoSched>("BatchMammoScreening");
                UltraGrid patients = Member<UltraGrid>(form, "ugPatients");
                Member<Button>(form, "btnSearch").PerformClick();
                Assert.True(Session.PumpUntil(() => patients.Rows.Count > 0), string.Join(" // ", answers.Seen));

                UltraGridRow holm = patients.Rows.Cast<UltraGridRow>().Single(r => 904m.Equals(r.Cells["MAMMO_IMPORT_KEY"].Value));
                patients.Selected.Rows.Clear();
                patients.Selected.Rows.Add(holm);
                Member<Button>(form, "btnOK").PerformClick();
                FilmShell.Pump();

                MammoScreeningGroup.MAMMO_GROUPRow group = RISDataStore.getInstance().getDataByMammoGroup().MAMMO_GROUP.Single(g => g.DESCRIPTION == "Film screening group");
                DataTable members = RISDataStore.getInstance().getMammoGroupPatientListSchema(group.MAMMO_GROUP_KEY, -1).Tables[0];
                Assert.Equal(new[] { 208m }, members.Rows.Cast<DataRow>().Select(r => (decimal)r["PATIENT_PERSON_KEY"]).ToArray());
                form.Close();
            }
        }
    
        [Fact]
        public void A_batch_made_from_a_group_is_scheduled_on_the_chosen_modality()
        {
            RISDataStore store = RISDataStore.getInstance();
            using (Dialogs answers = new Dialogs())
            {
                FilmShell.Start();
                MammoScreeningGroup group = store.getMammoScreeningGroup(-1);
                MammoScreeningGroup.MAMMO_GROUPRow row = group.MAMMO_GROUP.NewMAMMO_GROUPRow();
                row.DESCRIPTION = "Film batch group";
                row.CREATED_DATE = System.DateTime.Now;
                group.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
                decimal groupKey = store.updateMammoGroup(group);
                store.assignImportToGroup(new[] { 907m }, groupKey);

                ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("EditBatchMammoScreening");
                UltraGrid groups = Member<UltraGrid>(form, "ugGroups");
                groups.Selected.Rows.Clear();
                groups.Selected.Rows.Add(groups.Rows.Cast<UltraGridRow>().Single(r => groupKey.Equals(r.Cells["MAMMO_GROUP_KEY"].Value)));
                UltraGrid available = Member<UltraGrid>(form, "ugPatientsAvailable");
                available.Selected.Rows.Add(available.Rows[0]);
                Member<NumericUpDown>(form, "nudNumOfPatients").Value = 1;
                Member<Button>(form, "btnSelectFirstX").PerformClick();
                Member<Button>(form, "btnSchedule").PerformClick();
                FilmShell.Pump();

                CreateMammoBatchModal schedule = Application.OpenForms.OfType<CreateMammoBatchModal>().Single();
                Member<ComboBox>(schedule, "cboRP").SelectedValue = 901m;
                Member<ComboBox>(schedule, "cboSPS").SelectedValue = 901m;
                UltraGrid modalities = Member<UltraGrid>(schedule, "ugModalities");
                modalities.Selected.Rows.AddRange(modalities.Rows.Cast<UltraGridRow>().ToArray());
                Member<TextBox>(schedule, "txtBatchDesc").Text = "Film batch";
                Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(schedule, "dtSchedFrom").DateTime = System.DateTime.Today.AddDays(40);
                Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(schedule, "dtSchedTo").DateTime = System.DateTime.Today.AddDays(42);
                Member<Button>(schedule, "btnOK").PerformClick();
                FilmShell.Pump();
                Assert.Empty(answers.Seen);

                MammoScreeningGroup saved = store.getMammoScreeningGroup(groupKey);
                Assert.Equal("Film batch", saved.MAMMO_BATCH.Single().DESCRIPTION);
                Assert.False(saved.MAMMO_PATIENT.Single(p => p.PATIENT_PERSON_KEY == 211m).IsSPS_IDNull());
                form.Close();
            }
        }
    }
}
