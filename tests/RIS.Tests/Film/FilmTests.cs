/*
 * Checks film folders and mammography batches, partly through the screens and partly by calling
 * the RIS data store directly as the administrator. The store tests reread the patient's folder
 * detail after each call, and they expect a second loan or a second return of the same folder to
 * throw. The batch test creates its own group and deletes it at the end.
 */
using System;
using System.Data;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.FilmManagement;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Xunit;

namespace RIS.Tests.Film
{
    public class FilmTests
    {
        [Fact]
        public void Film_management_shows_the_folders_of_the_patient_in_context()
        {
            using (new Dialogs())
            {
                ContextAwareFilmManagement form = FilmShell.OpenTab<ContextAwareFilmManagement>("Film Management", 201, "P0001");

                FilmManagement manager = form.Controls.OfType<FilmManagement>().Single();
                // The folder numbers are sorted, so the check does not depend on the order in
                // which the store returns folders.
                decimal[] folders = manager.PatientFolderDS.PATIENT_FOLDER.Select(f => f.FOLDER_NUMBER).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { 1m, 2m }, folders);
                form.Close();
            }
        }

        [Fact]
        public void A_folder_loan_without_a_loan_location_is_refused()
        {
            using (Dialogs answers = new Dialogs())
            {
                ContextUnAwareFolderLoan form = FilmShell.OpenTab<ContextUnAwareFolderLoan>("Folder Loan");

                // The form opens with no loan location chosen, so Save must return false and show
                // an error dialog.
                bool saved = form.Save(null);
                FilmShell.Pump();

                Assert.False(saved);
                Assert.Contains(answers.Seen, s => s.StartsWith("Error saving"));
                form.Close();
            }
        }

        [Fact]
        public void A_loaned_folder_is_on_loan_until_it_is_returned_and_cannot_be_lent_twice()
        {
            Session.LoginAs(Session.Administrator);
            RISDataStore store = RISDataStore.getInstance();

            // Lending folder 7001 of patient 206 must give status 1004 with a null return date,
            // and the same folder cannot be lent again while on loan.
            store.loanFolder(new LoanDetail(), new[] { 7001m });
            PatientFolderDetail.LOANRow loan = store.getPatientFolderByPatientKey(206).patientFolderDetail.LOAN.Single(l => l.PATIENT_FOLDER_KEY == 7001m);
            Assert.Equal(1004m, loan.LOAN_STATUS_KEY);
            Assert.True(loan.IsRETURN_DATENull());
            Assert.ThrowsAny<Exception>(() => store.loanFolder(new LoanDetail(), new[] { 7001m }));

            // Returning moves the status to 1005 and fills the return date, and a second return of
            // the same folder throws.
            store.returnFolder(DateTime.Now, new[] { 7001m });
            loan = store.getPatientFolderByPatientKey(206).patientFolderDetail.LOAN.Single(l => l.PATIENT_FOLDER_KEY == 7001m);
            Assert.Equal(1005m, loan.LOAN_STATUS_KEY);
            Assert.False(loan.IsRETURN_DATENull());
            Assert.ThrowsAny<Exception>(() => store.returnFolder(DateTime.Now, new[] { 7001m }));
        }

        [Fact]
        public void Group_patients_go_into_a_new_batch_and_an_empty_batch_is_refused()
        {
            Session.LoginAs(Session.Administrator);
            RISDataStore store = RISDataStore.getInstance();
            // Key -1 gives a group dataset to which a new group row is added; updateMammoGroup
            // returns the new group's key.
            MammoScreeningGroup group = store.getMammoScreeningGroup(-1);
            MammoScreeningGroup.MAMMO_GROUPRow row = group.MAMMO_GROUP.NewMAMMO_GROUPRow();
            row.DESCRIPTION = "Film test group";
            row.CREATED_DATE = DateTime.Now;
            group.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
            decimal groupKey = store.updateMammoGroup(group);
            // Import 906 brings in patient 210; batch key -1 lists the group's patients that are
            // in no batch, so the single row found is that patient.
            store.assignImportToGroup(new[] { 906m }, groupKey);
            DataTable unbatched = store.getMammoGroupPatientListSchema(groupKey, -1).Tables[0];
            Assert.Equal(210m, (decimal)unbatched.Rows.Cast<DataRow>().Single()["PATIENT_PERSON_KEY"]);

            MammoScreeningGroup withBatch = store.getMammoScreeningGroup(groupKey);
            MammoScreeningGroup.MAMMO_BATCHRow batch = withBatch.MAMMO_BATCH.NewMAMMO_BATCHRow();
            batch.MAMMO_GROUP_KEY = groupKey;
            batch.DESCRIPTION = "Batch 1";
            withBatch.MAMMO_BATCH.AddMAMMO_BATCHRow(batch);
            // An empty key list must throw; the call gets a copy, so the batch row added to
            // withBatch is kept for the real call below.
            Assert.ThrowsAny<Exception>(() => store.assignPatientToBatch(withBatch.Copy() as MammoScreeningGroup, -1, new decimal[0]));
            decimal batchKey = store.assignPatientToBatch(withBatch, -1, new[] { (decimal)unbatched.Rows[0]["MAMMO_PATIENT_KEY"] });

            // After the assignment no patient is left without a batch, and the new batch holds
            // exactly one.
            Assert.Empty(store.getMammoGroupPatientListSchema(groupKey, -1).Tables[0].Rows);
            Assert.Single(store.getMammoGroupPatientListSchema(groupKey, batchKey).Tables[0].Rows);
            // Removes the group created by this test.
            store.DeleteMammoGroup(groupKey);
        }
    }
}
