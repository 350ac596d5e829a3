/*
 * Exercises the screening group screens through their controls and checks the results in the
 * server data. Groups are made directly through RISDataStore and deleted at the end of most tests.
 * Fixed import keys stand for known patients: 904 gives patient 208, 905 gives 209 and 907 gives
 * 211, while 902 and 903 are Fjeld and Gran. The UltraGrids here hold a DataGridView whose rows
 * carry their UltraGridRow in Tag. Click therefore goes through that view with
 * RowSelectionTests.Click, so selection follows the path of a real mouse click. CtrlClick does the
 * same with the control key marked down in the X11 keyboard state. Uncovered checks the layout,
 * NameTheGroup answers the group name modal and RecordsPerCall sets how many patients one server
 * call takes.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Film
{
    public class ScreeningGroupTests
    {
        private static DialogResult NameTheGroup(Form aDialog)
        {
            // Other dialogs are answered OK untouched; only the name modal is filled in and
            // confirmed.
            if (aDialog is BatchNameModal)
            {
                Member<TextBox>(aDialog, "txtDescription").Text = "Film screening group";
                Member<Button>(aDialog, "btnOK").PerformClick();
            }
            return DialogResult.OK;
        }

        /// <summary>Whether no dock area of the form lies over the control.</summary>
        private static bool Uncovered(Form aForm, Control aControl)
        {
            // The control's client area is taken to screen coordinates and back into the form's
            // client coordinates, so it can be compared with the Bounds of the form's own
            // children.
            Rectangle bounds = aForm.RectangleToClient(aControl.RectangleToScreen(aControl.ClientRectangle));
            // Only visible dock areas and unpinned tab areas that are direct children of the form
            // count; other child controls never make a control covered.
            return !aForm.Controls.Cast<Control>().Any(c => c.Visible && (c is WindowDockingArea || c is UnpinnedTabArea) && c.Bounds.IntersectsWith(bounds));
        }

        /// <summary>Clicks the grid's row that the condition picks, as the user does.</summary>
        private static void Click(UltraGrid aGrid, System.Func<UltraGridRow, bool> aRow)
        {
            // First throws if the grid holds no DataGridView.
            DataGridView view = AllControls(aGrid).OfType<DataGridView>().First();
            // Rows whose Tag is not an UltraGridRow are skipped, and the index of the first row
            // the condition accepts is the one clicked.
            RIS.Tests.Worklists.RowSelectionTests.Click(view, 1, view.Rows.Cast<DataGridViewRow>().First(r => r.Tag is UltraGridRow && aRow((UltraGridRow)r.Tag)).Index);
        }

        [Fact]
        public void A_patient_found_by_the_screening_search_is_saved_in_a_new_group()
        {
            // NameTheGroup names the new group when the modal opens from btnOK.
            using (Dialogs answers = new Dialogs(NameTheGroup))
            {
                ContextAwareNewBatchMammoSched form = FilmShell.OpenTab<ContextAwareNewBatchMammoSched>("New Screening Group");
                // The screen's buttons show above the patient history pane.
                Assert.All(new[] { "btnOK", "btnAddToGroup", "btnCancelSave", "btnClose" }, b => Assert.True(Uncovered(form, Member<Button>(form, b)), b));
                UltraGrid patients = Member<UltraGrid>(form, "ugPatients");
                Member<Button>(form, "btnSearch").PerformClick();
                // The search fills the grid later, so the test pumps until rows show. On timeout
                // the message carries every dialog text seen.
                Assert.True(Session.PumpUntil(() => patients.Rows.Count > 0), string.Join(" // ", answers.Seen));

                // Single requires exactly one row for import 904, which should become patient 208
                // in the group.
                UltraGridRow holm = patients.Rows.Cast<UltraGridRow>().Single(r => 904m.Equals(r.Cells["MAMMO_IMPORT_KEY"].Value));
                // Clearing first leaves that row as the only selection.
                patients.Selected.Rows.Clear();
                patients.Selected.Rows.Add(holm);
                Member<Button>(form, "btnOK").PerformClick();
                FilmShell.Pump();

                // The saved group is found by its description, and Single requires exactly one
                // group of that name.
                MammoScreeningGroup.MAMMO_GROUPRow group = RISDataStore.getInstance().getDataByMammoGroup().MAMMO_GROUP.Single(g => g.DESCRIPTION == "Film screening group");
                DataTable members = RISDataStore.getInstance().getMammoGroupPatientListSchema(group.MAMMO_GROUP_KEY, -1).Tables[0];
                Assert.Equal(new[] { 208m }, members.Rows.Cast<DataRow>().Select(r => (decimal)r["PATIENT_PERSON_KEY"]).ToArray());
                form.Close();
            }
        }
    
        [Fact]
        public void A_searched_patient_joins_an_existing_group_and_adding_none_is_refused()
        {
            // The group is built in an empty dataset and saved by updateMammoGroup, which returns
            // the new key that every later lookup uses.
            RISDataStore store = RISDataStore.getInstance();
            FilmShell.Start();
            MammoScreeningGroup group = store.getMammoScreeningGroup(-1);
            MammoScreeningGroup.MAMMO_GROUPRow row = group.MAMMO_GROUP.NewMAMMO_GROUPRow();
            row.DESCRIPTION = "Film existing group";
            row.CREATED_DATE = System.DateTime.Now;
            group.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
            decimal groupKey = store.updateMammoGroup(group);
            // shown is filled inside the dialog answer and checked only after the modal has
            // closed.
            string[] shown = null;
            using (Dialogs answers = new Dialogs(f =>
            {
                if (f is ExistingGroupModal)
                {
                    DataGridView groups = Member<DataGridView>(f, "dgvGroups");
                    // Visible column names are sorted so that the check does not depend on display
                    // order.
                    shown = groups.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).OrderBy(n => n).ToArray();
                    // Setting the current cell on the new group's row chooses that group before
                    // OK.
                    groups.CurrentCell = groups.Rows.Cast<DataGridViewRow>().Single(r => groupKey.Equals(((DataRowView)r.DataBoundItem)["MAMMO_GROUP_KEY"])).Cells["DESCRIPTION"];
                    Member<Button>(f, "btnOK").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                ContextAwareNewBatchMammoSched form = FilmShell.OpenTab<ContextAwareNewBatchMammoSched>("New Screening Group");
                UltraGrid patients = Member<UltraGrid>(form, "ugPatients");
                Member<Button>(form, "btnSearch").PerformClick();
                Assert.True(Session.PumpUntil(() => patients.Rows.Count > 0), string.Join(" // ", answers.Seen));
                // With no patient selected, Add to group must refuse and show the message below.
                patients.Selected.Rows.Clear();
                Member<Button>(form, "btnAddToGroup").PerformClick();
                FilmShell.Pump();
                Assert.Contains(answers.Seen, s => s.Contains("This group will not be saved until there are patients selected."));

                // Import 905 should join the group as patient 209.
                patients.Selected.Rows.Add(patients.Rows.Cast<UltraGridRow>().Single(r => 905m.Equals(r.Cells["MAMMO_IMPORT_KEY"].Value)));
                Member<Button>(form, "btnAddToGroup").PerformClick();
                FilmShell.Pump();
                DataTable members = store.getMammoGroupPatientListSchema(groupKey, -1).Tables[0];
                Assert.Equal(new[] { 209m }, members.Rows.Cast<DataRow>().Select(r => (decimal)r["PATIENT_PERSON_KEY"]).ToArray());
                Assert.Equal(new[] { "CREATED_DATE", "DESCRIPTION", "USERID" }, shown);
                form.Close();
            }
            store.DeleteMammoGroup(groupKey);
        }

        [Fact]
        public void A_batch_made_from_a_group_is_scheduled_on_the_chosen_modality_and_its_lay_letters_stop_at_the_licence()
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
                // Import 907, patient 211, is put in the group directly, without the create
                // screen.
                store.assignImportToGroup(new[] { 907m }, groupKey);

                ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups");
                Click(Member<UltraGrid>(form, "ugGroups"), r => groupKey.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));
                // Clicking a real row (not the filter row) and then Select First X with 1 puts one
                // patient in line for scheduling.
                Click(Member<UltraGrid>(form, "ugPatientsAvailable"), r => !r.IsFilterRow);
                Member<NumericUpDown>(form, "nudNumOfPatients").Value = 1;
                Member<Button>(form, "btnSelectFirstX").PerformClick();
                Member<Button>(form, "btnSchedule").PerformClick();
                FilmShell.Pump();

                // The batch form is found among the open forms after the click and the pump, and
                // it is filled directly rather than through a dialog answer.
                CreateMammoBatchModal schedule = Application.OpenForms.OfType<CreateMammoBatchModal>().Single();
                Member<ComboBox>(schedule, "cboRP").SelectedValue = 901m;
                Member<ComboBox>(schedule, "cboSPS").SelectedValue = 901m;
                UltraGrid modalities = Member<UltraGrid>(schedule, "ugModalities");
                // Every modality offered is selected.
                modalities.Selected.Rows.AddRange(modalities.Rows.Cast<UltraGridRow>().ToArray());
                Member<TextBox>(schedule, "txtBatchDesc").Text = "Film batch";
                // The schedule window runs from 40 to 42 days ahead.
                Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(schedule, "dtSchedFrom").DateTime = System.DateTime.Today.AddDays(40);
                Member<Infragistics.Win.UltraWinEditors.UltraDateTimeEditor>(schedule, "dtSchedTo").DateTime = System.DateTime.Today.AddDays(42);
                Member<Button>(schedule, "btnOK").PerformClick();
                FilmShell.Pump();
                // An empty list means scheduling raised no message at all.
                Assert.Empty(answers.Seen);

                MammoScreeningGroup saved = store.getMammoScreeningGroup(groupKey);
                Assert.Equal("Film batch", saved.MAMMO_BATCH.Single().DESCRIPTION);
                // Patient 211 now has an SPS_ID, which means the patient was scheduled in the
                // batch.
                Assert.False(saved.MAMMO_PATIENT.Single(p => p.PATIENT_PERSON_KEY == 211m).IsSPS_IDNull());

                // The batch's lay letters stop at the refused Aspose licence: past it the picker holds no letters to
                // print, and no error follows; the batch is marked printed.
                Click(Member<UltraGrid>(form, "ugBatches"), r => saved.MAMMO_BATCH[0].MAMMO_BATCH_KEY.Equals(r.Cells["MAMMO_BATCH_KEY"].Value));
                // Record.Exception returns null when the click throws nothing.
                Assert.Null(Record.Exception(() => Member<Button>(form, "btnPrintLetters").PerformClick()));
                FilmShell.Pump();
                // The licence message comes first; every later message must start with "Documents
                // |".
                Assert.Contains("Aspose license", answers.Seen[0]);
                Assert.All(answers.Seen.Skip(1), s => Assert.StartsWith("Documents |", s));
                // The flag is read again from the server after printing, not from the copy loaded
                // before it.
                Assert.Equal("Y", store.getMammoScreeningGroup(groupKey).MAMMO_BATCH.Single().PRINT_FLAG);
                form.Close();
            }
        }

        [Fact]
        public void The_patient_picked_in_the_sorted_batch_list_is_the_one_taken_out_of_the_batch()
        {
            RISDataStore store = RISDataStore.getInstance();
            FilmShell.Start();
            MammoScreeningGroup group = store.getMammoScreeningGroup(-1);
            MammoScreeningGroup.MAMMO_GROUPRow row = group.MAMMO_GROUP.NewMAMMO_GROUPRow();
            row.DESCRIPTION = "Film group to sort";
            row.CREATED_DATE = System.DateTime.Now;
            group.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
            decimal groupKey = store.updateMammoGroup(group);
            // Imports 902 and 903 bring Fjeld and Gran into the group.
            store.assignImportToGroup(new[] { 902m, 903m }, groupKey);
            ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups");
            Click(Member<UltraGrid>(form, "ugGroups"), r => groupKey.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));
            UltraGrid available = Member<UltraGrid>(form, "ugPatientsAvailable");
            Click(available, r => !r.IsFilterRow);
            Member<Button>(form, "addAllPatientsToBatch").PerformClick();
            UltraGrid inBatch = Member<UltraGrid>(form, "ugPatientsInBatch");
            // Two clicks on the last name header sort the batch list Z to A, so Gran comes before Fjeld.
            DataGridView view = AllControls(inBatch).OfType<DataGridView>().First();
            // The view column is found through the UltraGridColumn kept in its Tag, since display
            // indexes can differ from the grid's own order.
            int lastName = view.Columns.Cast<DataGridViewColumn>().Single(c => c.Tag is UltraGridColumn && ((UltraGridColumn)c.Tag).Key == "LAST_NAME").Index;
            for (int i = 0; i < 2; i++)
            {
                // Row index -1 marks a header click. OnColumnHeaderMouseClick is protected, so it
                // is invoked by reflection, and the view handles it as it would a user's click.
                DataGridViewCellMouseEventArgs header = new DataGridViewCellMouseEventArgs(lastName, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view, new object[] { header });
            }
            // Gran is chosen by value but clicked at its sorted position, so the check proves that
            // the sorted position maps back to the right UltraGridRow.
            Click(inBatch, r => !r.IsFilterRow && Equals(r.Cells["LAST_NAME"].Value, "Gran"));
            Member<Button>(form, "removeOnePatientFromBatch").PerformClick();
            // Filter rows are left out of both lists; Fjeld stays in the batch and Gran is back
            // among the available patients.
            Assert.Equal(new object[] { "Fjeld" }, inBatch.Rows.Cast<UltraGridRow>().Where(r => !r.IsFilterRow).Select(r => r.Cells["LAST_NAME"].Value));
            Assert.Equal(new object[] { "Gran" }, available.Rows.Cast<UltraGridRow>().Where(r => !r.IsFilterRow).Select(r => r.Cells["LAST_NAME"].Value));
            form.Close();
            // The group is deleted directly here, not in a finally block.
            store.DeleteMammoGroup(groupKey);
        }

        [Fact]
        public void Once_the_screen_is_in_front_again_one_click_on_another_group_shows_that_group_alone()
        {
            using (new Dialogs())
            {
                FilmShell.Start();
                // The first group holds import 902 and the second holds no one, so the available
                // list shows 1 row or 0 rows depending on which group is shown.
                decimal first = RIS.Tests.Worklists.RowSelectionTests.NewGroup("Film group seen first", 902m);
                decimal second = RIS.Tests.Worklists.RowSelectionTests.NewGroup("Film group clicked next");
                ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups");
                UltraGrid groups = Member<UltraGrid>(form, "ugGroups");
                Click(groups, r => first.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));
                Assert.Equal(1, Member<UltraGrid>(form, "ugPatientsAvailable").Rows.Count);

                // Another tab in front, then this one again: it reselects the first group in code.
                FilmShell.OpenTab<ContextAwareNewBatchMammoSched>("New Screening Group").Close();
                // Same proves that OpenTab brought back the existing tab rather than a new one.
                Assert.Same(form, FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups"));
                Click(groups, r => second.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));

                // Exactly one group may be selected after the click, and it must be the second.
                Assert.Equal(second, groups.Selected.Rows.Cast<UltraGridRow>().Single().Cells["MAMMO_GROUP_KEY"].Value);
                // Zero rows shows that the first group's patient list was replaced, not merged.
                Assert.Equal(0, Member<UltraGrid>(form, "ugPatientsAvailable").Rows.Count);
                form.Close();
                RISDataStore.getInstance().DeleteMammoGroup(first);
                RISDataStore.getInstance().DeleteMammoGroup(second);
            }
        }

        /// <summary>Clicks the row with the ctrl key held, as Mono's X11 keyboard records it.</summary>
        private static void CtrlClick(UltraGrid aGrid, System.Func<UltraGridRow, bool> aRow)
        {
            // Both static and instance flags are needed: Keyboard is read as a static field, and
            // key_state_table is an instance field of the object it holds.
            BindingFlags flags = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;
            object keyboard = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Keyboard", flags).GetValue(null);
            byte[] keys = (byte[])keyboard.GetType().GetField("key_state_table", flags).GetValue(keyboard);
            // A set high bit, 0x80, is the Windows key state convention for a key held down.
            keys[(int)Keys.ControlKey] = 0x80;
            try
            {
                Click(aGrid, aRow);
            }
            finally
            {
                // The key is released in finally, so a failing click cannot leave ctrl held for
                // later tests.
                keys[(int)Keys.ControlKey] = 0;
            }
        }

        [Fact]
        public void A_ctrl_click_on_the_selected_group_leaves_that_group_alone_selected_and_delete_takes_it()
        {
            using (new Dialogs())
            {
                FilmShell.Start();
                decimal first = RIS.Tests.Worklists.RowSelectionTests.NewGroup("Film group left before", 902m);
                decimal second = RIS.Tests.Worklists.RowSelectionTests.NewGroup("Film group ctrl-clicked");
                ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups");
                UltraGrid groups = Member<UltraGrid>(form, "ugGroups");
                Click(groups, r => first.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));
                // Another tab in front, then this one again: the screen remembers the first group.
                FilmShell.OpenTab<ContextAwareNewBatchMammoSched>("New Screening Group").Close();
                Assert.Same(form, FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups"));
                Click(groups, r => second.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));
                // A ctrl click on the row that is already selected must keep it as the only
                // selection rather than deselect it.
                CtrlClick(groups, r => second.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));

                Assert.Equal(second, groups.Selected.Rows.Cast<UltraGridRow>().Single().Cells["MAMMO_GROUP_KEY"].Value);
                Assert.Equal(0, Member<UltraGrid>(form, "ugPatientsAvailable").Rows.Count);
                // The delete applies to the single selected group, so the first group must survive
                // it.
                Member<Button>(form, "btnDeleteGroup").PerformClick();
                MammoScreeningGroup.MAMMO_GROUPDataTable left = RISDataStore.getInstance().getDataByMammoGroup().MAMMO_GROUP;
                Assert.DoesNotContain(left, g => g.MAMMO_GROUP_KEY == second);
                Assert.Contains(left, g => g.MAMMO_GROUP_KEY == first);
                form.Close();
                RISDataStore.getInstance().DeleteMammoGroup(first);
            }
        }

        [Fact]
        public void New_on_the_screening_groups_screen_opens_the_create_screen_as_its_navigation_item_does()
        {
            using (Dialogs answers = new Dialogs())
            {
                FilmShell.Start();
                // Create screens already open are closed first, so the active child after New can
                // only be a fresh one.
                foreach (ContextAwareNewBatchMammoSched open in RISShellView.getInstance().MdiChildren.OfType<ContextAwareNewBatchMammoSched>().ToArray())
                {
                    open.Close();
                }
                ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups");
                Member<Button>(form, "btnNewGroup").PerformClick();
                FilmShell.Pump();

                Assert.Empty(answers.Seen);
                // IsType both checks the active child and returns it cast for closing.
                ContextAwareNewBatchMammoSched created = Assert.IsType<ContextAwareNewBatchMammoSched>(RISShellView.getInstance().ActiveMdiChild);
                created.Close();
                form.Close();
            }
        }

        /// <summary>Sets how many screening patients one server call handles, as the site administrator does.</summary>
        private static void RecordsPerCall(int aCount)
        {
            // The count is stored as a site setting string. The removal test sets 1 and restores
            // 100 afterwards.
            SiteSetting("BatchMammoNumberOfRecordsToProcess", aCount.ToString());
        }

        [Fact]
        public void Patients_removed_in_the_edit_screen_leave_the_group_one_call_at_a_time_and_the_emptied_group_is_deleted()
        {
            RISDataStore store = RISDataStore.getInstance();
            FilmShell.Start();
            MammoScreeningGroup group = store.getMammoScreeningGroup(-1);
            MammoScreeningGroup.MAMMO_GROUPRow row = group.MAMMO_GROUP.NewMAMMO_GROUPRow();
            row.DESCRIPTION = "Film group to empty";
            row.CREATED_DATE = System.DateTime.Now;
            group.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
            decimal groupKey = store.updateMammoGroup(group);
            store.assignImportToGroup(new[] { 902m, 903m }, groupKey);
            ContextAwareEditBatchMammoSched form = FilmShell.OpenTab<ContextAwareEditBatchMammoSched>("Screening Groups");
            UltraGrid groups = Member<UltraGrid>(form, "ugGroups");
            // Clicking the group loads its two patients into the available list.
            Click(groups, r => groupKey.Equals(r.Cells["MAMMO_GROUP_KEY"].Value));
            UltraGrid available = Member<UltraGrid>(form, "ugPatientsAvailable");
            // The first click starts a new batch and rebinds the list; the second takes the rest.
            available.Selected.Rows.Add(available.Rows[0]);
            foreach (UltraGridRow patient in available.Rows)
            {
                available.Selected.Rows.Add(patient);
            }
            // Two patients, one a call: the removal runs in the background behind the progress window.
            int calls = 0;
            // Only the removal method is counted; the test expects one call per patient.
            ServiceWse.WSCall watch = (name, args) => { if (name == "removePersonKeysFromMammoScreeningGroup") calls++; };
            ServiceWse.BeforeWSCall += watch;
            // With one record per call, two patients make the two calls asserted below.
            RecordsPerCall(1);
            try
            {
                Member<Button>(form, "btnRemovePatient").PerformClick();
            }
            finally
            {
                // Restored in finally, so later tests run with 100 whatever happens here.
                RecordsPerCall(100);
                ServiceWse.BeforeWSCall -= watch;
            }
            Assert.Equal(2, calls);
            Assert.Empty(store.getMammoGroupPatientListSchema(groupKey, -1).Tables[0].Rows);
            // No progress window may remain open once the removal has finished.
            Assert.Empty(Application.OpenForms.OfType<ProgressBarWindow>());

            groups.Selected.Rows.Clear();
            // The group is selected again explicitly, so the delete applies to it alone.
            groups.Selected.Rows.Add(groups.Rows.Cast<UltraGridRow>().Single(r => groupKey.Equals(r.Cells["MAMMO_GROUP_KEY"].Value)));
            Member<Button>(form, "btnDeleteGroup").PerformClick();
            // The emptied group must be gone from the server's group list.
            Assert.DoesNotContain(store.getDataByMammoGroup().MAMMO_GROUP, g => g.MAMMO_GROUP_KEY == groupKey);
            form.Close();
        }
    }
}
