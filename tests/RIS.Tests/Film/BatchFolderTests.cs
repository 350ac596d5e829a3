/*
 * Exercises the film library's batch screens, where a barcode scanner types a patient ID into the
 * active grid row and presses Return. Scan recreates that input. It sets the cell value, copies
 * the text into the visible edit box when the cell is being edited, raises the grid's key-up
 * handler, then pumps so the lookup finishes before the tests assert. Each test then saves the
 * form and reads the patient's folder detail back from the store.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Film
{
    public class BatchFolderTests
    {
        /// <summary>Types the ID into the active row's cell and presses Return, as a scanner does.</summary>
        private static void Scan(UltraGrid aGrid, string aColumn, string aValue)
        {
            aGrid.ActiveRow.Cells[aColumn].Value = aValue;
            // Only a cell in edit mode has a visible editor; copying the text into it makes the
            // editor hold the same text as the cell value.
            TextBox typing = aGrid.ActiveCell != null && aGrid.ActiveCell.IsInEditMode ? Typing(aGrid) : null;
            if (typing != null)
            {
                typing.Text = aValue;
            }
            // OnKeyUp is protected, so it is called through reflection; the Return key-up is what
            // makes the grid look up the scanned ID.
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(aGrid, new object[] { new KeyEventArgs(Keys.Return) });
            FilmShell.Pump();
        }

        /// <summary>The box of the cell being edited.</summary>
        private static TextBox Typing(Control aParent)
        {
            // Depth-first search: a child is returned if it is itself a visible TextBox, otherwise
            // its own children are searched. The first visible box found wins, and null means no
            // editor is shown.
            foreach (Control child in aParent.Controls)
            {
                TextBox box = child as TextBox ?? Typing(child);
                if (box != null && box.Visible)
                {
                    return box;
                }
            }
            return null;
        }

        [Fact]
        public void Folders_of_a_scanned_patient_id_move_to_the_chosen_location()
        {
            using (new Dialogs())
            {
                ContextAwareBatchFilmMove form = FilmShell.OpenTab<ContextAwareBatchFilmMove>("Folder Move");
                UltraGrid folders = Member<UltraGrid>(form, "ugFolders");

                Scan(folders, "PATIENT_ID", "P0207");
                Assert.Contains(folders.Rows.Cast<UltraGridRow>(), r => 7002m.Equals(r.Cells["PATIENT_FOLDER_KEY"].Value));
                // SelectedValue picks the location by its key; the store must afterwards report
                // that same key as the folder's current location.
                Member<ComboBox>(form, "cbxPatientFolderLocation").SelectedValue = 2m;
                form.Save(null);

                Assert.Equal(2m, RISDataStore.getInstance().getPatientFolderByPatientKey(207).patientFolderDetail.PATIENT_FOLDER.Single().CURRENT_LOCATION_KEY);
                form.Close();
            }
        }
    
        [Fact]
        public void A_lent_folder_of_a_scanned_patient_id_is_returned_to_the_film_library()
        {
            using (new Dialogs())
            {
                ContextUnAwareFolderReturn form = FilmShell.OpenTab<ContextUnAwareFolderReturn>("Folder Return");
                UltraGrid loans = Member<UltraGrid>(form, "ugLoans");
                Scan(loans, "PATIENT_ID", "P0010");
                Assert.Contains(loans.Rows.Cast<UltraGridRow>(), r => 7005m.Equals(r.Cells["PATIENT_FOLDER_KEY"].Value));
                form.Save(null);

                Velneto.LandeTor.Datastore.WebReference.PatientFolderDetail folders = RISDataStore.getInstance().getPatientFolderByPatientKey(210).patientFolderDetail;
                Assert.Equal(1005m, folders.LOAN.Single(l => l.LOAN_KEY == 7001m).LOAN_STATUS_KEY);
                // Both checks read patient 210's detail from the server, so they prove the save
                // reached the store and not only the grid.
                Assert.Equal(1m, folders.PATIENT_FOLDER.Single().CURRENT_LOCATION_KEY);
                form.Close();
            }
        }

        [Fact]
        public void Folders_of_a_scanned_patient_id_are_lent_to_the_chosen_location_and_an_unknown_id_is_reported()
        {
            using (Dialogs answers = new Dialogs())
            {
                ContextUnAwareFolderLoan form = FilmShell.OpenTab<ContextUnAwareFolderLoan>("Folder Loan");
                UltraGrid folders = Member<UltraGrid>(form, "ugFolders");

                // An unknown ID is scanned first: it must be reported in the message label, and
                // the form must still accept the next scan.
                Scan(folders, "PATIENT_ID", "P9999");
                Assert.Equal("No patient information for Patient ID: P9999 found.", Member<Label>(form, "lblMessages").Text);

                Scan(folders, "PATIENT_ID", "P0011");
                Assert.Contains(folders.Rows.Cast<UltraGridRow>(), r => 7006m.Equals(r.Cells["PATIENT_FOLDER_KEY"].Value));
                Member<ComboBox>(form, "cmbLocations").SelectedValue = 3m;
                form.Save(null);
                // No dialog was shown: the unknown ID was reported only in the label, and the save
                // raised no error.
                Assert.Empty(answers.Seen);

                Velneto.LandeTor.Datastore.WebReference.PatientFolderDetail lent = RISDataStore.getInstance().getPatientFolderByPatientKey(211).patientFolderDetail;
                Assert.Equal(1004m, lent.LOAN.Single(l => l.PATIENT_FOLDER_KEY == 7006m).LOAN_STATUS_KEY);
                Assert.Equal(3m, lent.PATIENT_FOLDER.Single().CURRENT_LOCATION_KEY);
                form.Close();
            }
        }
    }
}
