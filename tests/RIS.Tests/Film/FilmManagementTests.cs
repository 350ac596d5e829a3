/*
 * Drives the film management screen for one patient at a time: folders are grouped rows of an
 * UltraGrid, and each action is a button pressed with the folder's row selected. Answer is the
 * shared dialog callback. It picks location 2, the first loan resource or Folder 2 as the target,
 * presses OK where the dialog has one, and returns Yes for message boxes and OK otherwise. Local
 * results are read from the screen's PatientFolderDS and saved ones from the store. Exam rows are
 * edited through the DataGridView inside the grid, found by matching each row's Tag to the active
 * UltraGridRow.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.FilmManagement;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Film
{
    public class FilmManagementTests
    {
        /// <summary>Answers the folder dialogs as a user does: a relocation goes to the radiology desk, OK is pressed, a question is answered Yes.</summary>
        private static DialogResult Answer(Form aDialog)
        {
            // The is checks do not exclude each other, so each dialog type gets only its own setup
            // and then falls through to the OK click.
            if (aDialog is RelocateForm)
            {
                Member<ComboBox>(aDialog, "cmbLocation").SelectedValue = 2m;
            }
            if (aDialog is LoanForm)
            {
                Member<ComboBox>(aDialog, "cmbResource").SelectedIndex = 0;
            }
            if (aDialog is TargetFolderForm)
            {
                ListBox folders = Member<ListBox>(aDialog, "lstFolders");
                // FindStringExact returns -1 when no item matches, and setting that index clears
                // the selection instead of throwing.
                folders.SelectedIndex = folders.FindStringExact("Folder 2");
            }
            // Find with true also searches nested controls; a dialog without btnOK is closed only
            // by the result returned below.
            Control ok = aDialog.Controls.Find("btnOK", true).FirstOrDefault();
            if (ok != null)
            {
                ((Button)ok).PerformClick();
            }
            // MessageBoxForm is matched by its type name; such questions are answered Yes and
            // every other dialog OK.
            return aDialog.GetType().Name == "MessageBoxForm" ? DialogResult.Yes : DialogResult.OK;
        }

        /// <summary>Selects the folder's row in the grid and presses the button.</summary>
        private static void Press(FilmManagement aManager, string aButton, decimal aFolderNumber)
        {
            UltraGrid grid = Member<UltraGrid>(aManager, "ultraGrid1");
            // The trailing space keeps folder 1 from matching Folder 12, since the prefix for 1m
            // is "Folder 1 ". Single fails when there is no match or more than one.
            UltraGridRow folder = grid.Rows.Cast<UltraGridRow>().Single(r => r.Description.StartsWith("Folder " + aFolderNumber + " "));
            grid.ActiveRow = folder;
            grid.Selected.Rows.Clear();
            grid.Selected.Rows.Add(folder);
            Member<Button>(aManager, aButton).PerformClick();
            FilmShell.Pump();
        }

        private static DataRow[] Folders(FilmManagement aManager, decimal aFolderNumber)
        {
            // The DataTable.Select filter is built from the number; it returns an empty array once
            // the folder is gone, which the delete test relies on.
            return aManager.PatientFolderDS.PATIENT_FOLDER.Select("FOLDER_NUMBER = " + aFolderNumber);
        }

        [Fact]
        public void A_new_folder_is_relocated_and_deleted_from_the_film_management_screen()
        {
            using (new Dialogs(Answer))
            {
                ContextAwareFilmManagement form = FilmShell.OpenTab<ContextAwareFilmManagement>("Film Management", 208, "P0008");
                FilmManagement manager = form.Controls.OfType<FilmManagement>().Single();

                // New Folder pressed on folder 1 creates folder 2, which starts at location 1
                // until the relocation to the location 2 chosen by Answer.
                Press(manager, "ubtnNewFolder", 1);
                Assert.Equal(1m, Folders(manager, 2).Single()["CURRENT_LOCATION_KEY"]);

                Press(manager, "ubtnRelocate", 2);
                Assert.Equal(2m, Folders(manager, 2).Single()["CURRENT_LOCATION_KEY"]);

                Press(manager, "ubtnDelete", 2);
                Assert.Empty(Folders(manager, 2));
                // Deleting folder 2 must leave folder 1 in place.
                Assert.Single(Folders(manager, 1));
                form.Close();
            }
        }
    
        [Fact]
        public void A_folder_lent_from_the_film_management_screen_is_on_loan_until_it_is_returned_can_be_marked_for_a_future_loan_and_shows_its_notes()
        {
            using (Dialogs answers = new Dialogs(Answer))
            {
                ContextAwareFilmManagement form = FilmShell.OpenTab<ContextAwareFilmManagement>("Film Management", 209, "P0009");
                FilmManagement manager = form.Controls.OfType<FilmManagement>().Single();

                Press(manager, "ubtnLoan", 1);
                // These checks read the screen's dataset: lending sets status 1004 with no return
                // date, and returning moves the status to 1005 and fills the return date.
                PatientFolderDetail.LOANRow loan = manager.PatientFolderDS.LOAN.Single(l => l.PATIENT_FOLDER_KEY == 7004m);
                Assert.Equal(1004m, loan.LOAN_STATUS_KEY);

                Press(manager, "ubtnReturn", 1);
                loan = manager.PatientFolderDS.LOAN.Single(l => l.PATIENT_FOLDER_KEY == 7004m);
                Assert.Equal(1005m, loan.LOAN_STATUS_KEY);
                Assert.False(loan.IsRETURN_DATENull());

                Press(manager, "ubtnFutureLoan", 1);
                Assert.Equal("Y", Folders(manager, 1).Single()["FUTURE_LOAN"]);

                Press(manager, "ubtnFolderNotes", 1);
                // Folder Notes shows a message whose text names the patient ID and the folder
                // number; Answer closes it, and Seen keeps its text.
                Assert.Contains(answers.Seen, s => s.StartsWith("Folder Notes") && s.Contains("P0009") && s.Contains("Folder: 1"));
                form.Close();
            }
        }

        [Fact]
        public void A_folder_right_clicked_on_its_heading_is_lent_from_the_row_menu()
        {
            using (Dialogs answers = new Dialogs(Answer))
            {
                ContextAwareFilmManagement form = FilmShell.OpenTab<ContextAwareFilmManagement>("Film Management", 203, "P0003");
                FilmManagement manager = form.Controls.OfType<FilmManagement>().Single();
                // The UltraGrid hosts a DataGridView, and the first one found carries the rows,
                // each tagged with its UltraGridRow.
                DataGridView view = AllControls(Member<UltraGrid>(manager, "ultraGrid1")).OfType<DataGridView>().First();
                DataGridViewRow heading = view.Rows.Cast<DataGridViewRow>().Single(r => r.Tag is UltraGridGroupByRow && ((UltraGridRow)r.Tag).Description.StartsWith("Folder 1 "));

                // Right-clicks the first visible column of the heading row, so the group-by menu
                // opens for folder 1.
                RIS.Tests.Worklists.RowSelectionTests.Click(view, view.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index, heading.Index, MouseButtons.Right);
                ContextMenuStrip menu = Member<ContextMenuStrip>(manager, "cmstripGB");
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Loan").PerformClick();
                menu.Close();
                FilmShell.Pump();
                // The joined dialog texts serve as the failure message, so a refused loan shows
                // why.
                Assert.True(manager.PatientFolderDS.LOAN.Any(l => l.PATIENT_FOLDER_KEY == 1004m && l.LOAN_STATUS_KEY == 1004m), string.Join(" // ", answers.Seen));
                form.Close();
            }
        }

        /// <summary>Selects the archived exam's row in the grid.</summary>
        private static void SelectExam(FilmManagement aManager, decimal aArchivedFilmKey)
        {
            UltraGrid grid = Member<UltraGrid>(aManager, "ultraGrid1");
            // GetAllNonGroupByRows reaches exams under every folder heading; decimal Equals needs
            // the cell to hold a boxed decimal, so an int key would never match.
            UltraGridRow exam = grid.Rows.GetAllNonGroupByRows().Single(r => aArchivedFilmKey.Equals(r.Cells["ARCHIVED_FILM_KEY"].Value));
            grid.ActiveRow = exam;
            grid.Selected.Rows.Clear();
            grid.Selected.Rows.Add(exam);
        }

        /// <summary>Types the text into the active row's cell of the column, as the user does in the grid.</summary>
        private static void Type(UltraGrid aGrid, string aColumn, string aText)
        {
            // Pumping first lets the grid lay out the rows for the newly active exam before its
            // row is looked up.
            FilmShell.Pump();
            DataGridView view = AllControls(aGrid).OfType<DataGridView>().First();
            // Rows are matched by reference: the one whose Tag is the active UltraGridRow.
            view.CurrentCell = view.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == aGrid.ActiveRow).Cells[aColumn];
            // BeginEdit(true) selects the cell's text, so setting the editor text replaces it, and
            // EndEdit commits it to the cell.
            Assert.True(view.BeginEdit(true));
            view.EditingControl.Text = aText;
            view.EndEdit();
        }

        [Fact]
        public void An_archived_film_added_to_a_folder_is_typed_in_and_saved_and_the_folder_keeps_its_type()
        {
            using (Dialogs answers = new Dialogs(Answer))
            {
                ContextAwareFilmManagement form = FilmShell.OpenTab<ContextAwareFilmManagement>("Film Management", 211, "P0011");
                FilmManagement manager = form.Controls.OfType<FilmManagement>().Single();
                UltraGrid grid = Member<UltraGrid>(manager, "ultraGrid1");
                UltraGridRow folder = grid.Rows.Cast<UltraGridRow>().Single(r => r.IsGroupByRow);
                // The patient's only folder heading must name its type before the new archive is
                // added.
                Assert.Contains("Type: Mammography", folder.Description);

                SelectExam(manager, 7003);
                Member<Button>(manager, "ubtnNewArchive").PerformClick();
                // New Archive must raise no dialog and open a new row under the selected exam's
                // folder, with that folder expanded.
                Assert.Empty(answers.Seen);
                Assert.True(grid.ActiveRow.ParentRow.IsExpanded);
                Type(grid, "ARCHIVED_EXAMINATION_NUMBER", "770099");
                // Lookup cells take keys, while Text gives the display value, so key 3 must show
                // as MG1 - Radiology.
                grid.ActiveRow.Cells["MODALITY_KEY"].Value = 3m;
                Assert.Equal("MG1 - Radiology", grid.ActiveRow.Cells["MODALITY_KEY"].Text);
                grid.ActiveRow.Cells["RP_CODE_KEY"].Value = 1m;
                grid.ActiveRow.Cells["PATIENT_CLASS_KEY"].Value = 1m;
                Member<Button>(manager, "ubtnEditSave").PerformClick();
                FilmShell.Pump();
                PatientFolderDetail saved = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getPatientFolderByPatientKey(211).patientFolderDetail;
                // The saved film is found by its typed number and must belong to folder 7006, the
                // patient's only folder.
                Assert.Equal(7006m, saved.ARCHIVED_FILM.Single(f => f.ARCHIVED_EXAMINATION_NUMBER.ToString() == "770099").PATIENT_FOLDER_KEY);

                // Another patient's films replace these in the details pane.
                MaskedTextBox patientID = Member<MaskedTextBox>(manager, "txtPatientID");
                patientID.Text = "P7001";
                // OnKeyDown is protected; a Return key-down in the patient ID box loads the
                // patient typed there, and the details pane must follow.
                typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(patientID, new object[] { new KeyEventArgs(Keys.Return) });
                FilmShell.Pump();
                Control films = AllControls(manager).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Grid.DataGridTable>().Single();
                // Neither exam number shown before the switch may still be visible once P7001 is
                // loaded.
                Assert.DoesNotContain(AllControls(films), c => c.Visible && (c.Text == "770003" || c.Text == "770099"));
                form.Close();
            }
        }

        [Fact]
        public void An_exam_is_edited_and_moved_to_another_folder_and_the_column_chooser_hides_a_column()
        {
            using (new Dialogs(Answer))
            {
                ContextAwareFilmManagement form = FilmShell.OpenTab<ContextAwareFilmManagement>("Film Management", 7001, "P7001");
                FilmManagement manager = form.Controls.OfType<FilmManagement>().Single();
                UltraGrid grid = Member<UltraGrid>(manager, "ultraGrid1");

                SelectExam(manager, 7002);
                Member<Button>(manager, "ubtnEdit").PerformClick();
                // Edit opens the selected exam's row for typing; the new number must reach the
                // store after Edit Save.
                Type(grid, "ARCHIVED_EXAMINATION_NUMBER", "770012");
                Member<Button>(manager, "ubtnEditSave").PerformClick();
                FilmShell.Pump();
                PatientFolderDetail saved = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getPatientFolderByPatientKey(7001).patientFolderDetail;
                Assert.Equal("770012", saved.ARCHIVED_FILM.Single(f => f.ARCHIVED_FILM_KEY == 7002m).ARCHIVED_EXAMINATION_NUMBER.ToString());

                SelectExam(manager, 7002);
                // Move Exam shows TargetFolderForm, where Answer picks Folder 2; the store must
                // then list folder 7008 for the exam.
                Member<Button>(manager, "ubtnMoveExam").PerformClick();
                FilmShell.Pump();
                saved = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getPatientFolderByPatientKey(7001).patientFolderDetail;
                Assert.Equal(7008m, saved.ARCHIVED_FILM.Single(f => f.ARCHIVED_FILM_KEY == 7002m).PATIENT_FOLDER_KEY);

                ContextMenuStrip chooser = Member<ContextMenuStrip>(manager, "cmsColumnChooser");
                chooser.Items["selectColumnsToolStripMenuItem"].PerformClick();
                Velneto.LandeTor.UI.Main_Components.Base.GridColumnChooser columns = Application.OpenForms.OfType<Velneto.LandeTor.UI.Main_Components.Base.GridColumnChooser>().Single();
                CheckedListBox list = Member<CheckedListBox>(columns, "clbColumns");
                // The chooser lists columns by header caption, so the index is found by caption;
                // FindIndex gives -1 when nothing matches, which SetItemChecked rejects.
                int exam = list.Items.Cast<object>().ToList().FindIndex(c => c.ToString() == grid.DisplayLayout.Bands[0].Columns["ARCHIVED_EXAMINATION_NUMBER"].Header.Caption);
                // Unchecking must hide the grid column at once, before the chooser is closed.
                list.SetItemChecked(exam, false);
                Assert.True(grid.DisplayLayout.Bands[0].Columns["ARCHIVED_EXAMINATION_NUMBER"].Hidden);
                columns.Close();
                form.Close();
            }
        }
    }
}
