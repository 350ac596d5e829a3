/*
 * Tests that drive screening-group, worklist and film-management screens in a running shell,
 * clicking rows the way a mouse would and checking which rows end up selected and what the screen
 * then does with them. Click raises the view's protected mouse handlers through reflection and
 * then pumps messages. View and ViewRow turn an UltraGrid and a predicate on its rows into the
 * DataGridView row index that Click needs. NewGroup stores screening groups for a test, and the
 * group tests delete them again at the end.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.FilmManagement;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>Rows picked with the mouse: a click in a cell of a grid whose cells can't be selected, and a click on a row selector.</summary>
    public class RowSelectionTests
    {
        /// <summary>A click (left unless told) on a cell of the grid's view (column -1: the row selector), as the user's mouse gives it.</summary>
        public static void Click(DataGridView aView, int aColumn, int aRow, MouseButtons aButton = MouseButtons.Left)
        {
            // Column -1 targets the row header, so the whole row rectangle is used; false asks for
            // the full rectangle rather than only its visible part.
            Rectangle cell = aColumn < 0 ? aView.GetRowDisplayRectangle(aRow, false) : aView.GetCellDisplayRectangle(aColumn, aRow, false);
            // The header point sits 4 pixels inside the header's right edge, so with a header 41
            // wide x is cell.X + 37. A cell point sits 5 pixels in from its left, and both sit 5
            // pixels below the top.
            MouseEventArgs mouse = new MouseEventArgs(aButton, 1, cell.X + (aColumn < 0 ? aView.RowHeadersWidth - 4 : 5), cell.Y + 5, 0);
            // Down, up, then click is the order a real click delivers, and selection handlers may
            // listen to any of the three.
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
            {
                // Invoking the virtual MethodInfo dispatches to any override on the view's runtime
                // type, so subclass handling runs as well.
                typeof(DataGridView).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null).Invoke(aView, new object[] { mouse });
            }
            // The pump lets work queued by the click handlers finish before callers read the
            // selection.
            WorklistTab.Pump(300);
        }

        private static DataGridView View(UltraGrid aGrid)
        {
            // First throws when the grid holds no DataGridView, so a test fails here rather than
            // clicking nothing.
            return AllControls(aGrid).OfType<DataGridView>().First();
        }

        private static int ViewRow(DataGridView aView, Func<UltraGridRow, bool> aRow)
        {
            // Rows without an UltraGridRow in Tag are skipped. The result is the view's own row
            // index, and First throws when no row matches.
            return aView.Rows.Cast<DataGridViewRow>().First(r => r.Tag is UltraGridRow && aRow((UltraGridRow)r.Tag)).Index;
        }

        internal static decimal NewGroup(string aDescription, params decimal[] aImportKeys)
        {
            RISDataStore store = RISDataStore.getInstance();
            // The -1 fetch yields a dataset to which the new group row is added before it is
            // saved.
            MammoScreeningGroup group = store.getMammoScreeningGroup(-1);
            MammoScreeningGroup.MAMMO_GROUPRow row = group.MAMMO_GROUP.NewMAMMO_GROUPRow();
            row.DESCRIPTION = aDescription;
            row.CREATED_DATE = DateTime.Now;
            group.MAMMO_GROUP.AddMAMMO_GROUPRow(row);
            // The key returned by the save identifies the group for import assignment, assertions
            // and cleanup.
            decimal key = store.updateMammoGroup(group);
            // With no import keys, the group is saved empty.
            if (aImportKeys.Length > 0)
            {
                store.assignImportToGroup(aImportKeys, key);
            }
            return key;
        }

        [Fact]
        public void A_click_in_a_screening_groups_row_opens_the_group_with_its_patients()
        {
            WorklistTab.Shell(Session.Administrator);
            // Import 902 goes into the group, which is why exactly one available patient is
            // expected below.
            decimal groupKey = NewGroup("Clicked group", 902m);
            NavItemLauncher.Instance.Launch("Screening Groups");
            ContextAwareEditBatchMammoSched form = null;
            WorklistTab.Until(() => (form = WorklistTab.Shell(Session.Administrator).ActiveMdiChild as ContextAwareEditBatchMammoSched) != null);
            UltraGrid groups = Member<UltraGrid>(form, "ugGroups");
            DataGridView view = View(groups);

            // Column 1 is a data cell, not the row selector.
            Click(view, 1, ViewRow(view, r => groupKey.Equals(r.Cells["MAMMO_GROUP_KEY"].Value)));

            // Single fails unless the click left exactly one row selected.
            Assert.Equal(groupKey, groups.Selected.Rows.Cast<UltraGridRow>().Single().Cells["MAMMO_GROUP_KEY"].Value);
            Assert.Equal(1, Member<UltraGrid>(form, "ugPatientsAvailable").Rows.Count);
            form.Close();
            RISDataStore.getInstance().DeleteMammoGroup(groupKey);
        }

        [Fact]
        public void The_group_whose_row_header_is_clicked_in_add_to_existing_group_gets_the_patient()
        {
            WorklistTab.Shell(Session.Administrator);
            decimal picked = NewGroup("Picked by its header");
            decimal other = NewGroup("Not picked");
            NavItemLauncher.Instance.Launch("New Screening Group");
            ContextAwareNewBatchMammoSched form = null;
            WorklistTab.Until(() => (form = WorklistTab.Shell(Session.Administrator).ActiveMdiChild as ContextAwareNewBatchMammoSched) != null);
            UltraGrid patients = Member<UltraGrid>(form, "ugPatients");
            Member<Button>(form, "btnSearch").PerformClick();
            WorklistTab.Until(() => patients.Rows.Count > 0);
            DataGridView view = View(patients);
            Click(view, 1, ViewRow(view, r => 905m.Equals(r.Cells["MAMMO_IMPORT_KEY"].Value)));
            Assert.Equal(905m, patients.Selected.Rows.Cast<UltraGridRow>().Single().Cells["MAMMO_IMPORT_KEY"].Value);

            // Every dialog is answered OK. Only the existing-group dialog also gets its picked
            // row's header clicked and its OK pressed.
            using (new Dialogs(f =>
            {
                if (f is ExistingGroupModal)
                {
                    DataGridView groups = Member<DataGridView>(f, "dgvGroups");
                    // Single throws unless exactly one bound row carries the picked group's key.
                    Click(groups, -1, groups.Rows.Cast<DataGridViewRow>().Single(r => picked.Equals(((DataRowView)r.DataBoundItem)["MAMMO_GROUP_KEY"])).Index);
                    Member<Button>(f, "btnOK").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                Member<Button>(form, "btnAddToGroup").PerformClick();
                WorklistTab.Pump(500);
            }
            // One patient in the picked group and none in the other shows that the header click
            // chose the target.
            Assert.Single(RISDataStore.getInstance().getMammoGroupPatientListSchema(picked, -1).Tables[0].Rows);
            Assert.Empty(RISDataStore.getInstance().getMammoGroupPatientListSchema(other, -1).Tables[0].Rows);
            // Closing the form raises a prompt, which is answered Yes.
            using (new Dialogs(DialogResult.Yes))
            {
                form.Close();
            }
            RISDataStore.getInstance().DeleteMammoGroup(picked);
            RISDataStore.getInstance().DeleteMammoGroup(other);
        }

        [Fact]
        public void After_a_status_change_of_two_rows_only_the_changed_one_leaves_the_selection()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal held = WorklistTab.NewStudy(206, "XR Ankle 3040");
            decimal changed = WorklistTab.NewStudy(206, "XR Ankle 3041");
            decimal heldKey = Convert.ToDecimal(WorklistTab.Study(held)["SITE_WORKLIST_KEY"]);
            // A second session signed in as a technologist holds the lock, so the scheduler's
            // session sees the study as locked.
            RISDataStore technologist = RIS.Tests.Server.OtherUser.SignIn(Session.Technologist);
            try
            {
                // The test is meaningless without the lock, so it asserts that the lock was
                // obtained.
                Assert.True(technologist.LockWLData(heldKey, -1).WasLockObtained);
                WorklistTab.Select(form, held, changed);
                using (Dialogs dialogs = new Dialogs())
                {
                    NavItemLauncher.Instance.Launch("Arrive");
                    // Arrive must report the locked study before selection is checked.
                    Assert.Contains(dialogs.Seen, s => s.Contains("The following studies are locked"));
                }
                // The locked study stays as the only selected row, so the changed one has left the
                // selection.
                Assert.Equal(held, form.WorkListControl.ultraGrid1.Selected.Rows.Cast<UltraGridRow>().Single().Cells["SPS_ID"].Value);
            }
            finally
            {
                // Unlocking in finally frees the study even when an assertion above fails.
                technologist.UnlockWLData(heldKey);
            }
        }

        [Fact]
        public void A_folder_picked_by_its_row_selector_shows_its_notes()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Exam Done WL", Session.Administrator);
            WorklistTab.Select(worklist, 603);
            NavItemLauncher.Instance.Launch("Film Management");
            ContextAwareFilmManagement form = null;
            WorklistTab.Until(() => (form = WorklistTab.Shell(Session.Administrator).ActiveMdiChild as ContextAwareFilmManagement) != null);
            UltraGrid grid = Member<UltraGrid>(form.Controls.OfType<FilmManagement>().Single(), "ultraGrid1");
            WorklistTab.Until(() => grid.Rows.Count > 0);
            // No active row before the click proves that the row-selector click is what activates
            // the folder.
            Assert.Null(grid.ActiveRow);
            DataGridView view = View(grid);

            // The first group-by row stands for the folder, and it is clicked on its selector.
            Click(view, -1, ViewRow(view, r => r.IsGroupByRow));

            using (Dialogs answers = new Dialogs())
            {
                Member<Button>(form.Controls.OfType<FilmManagement>().Single(), "ubtnFolderNotes").PerformClick();
                WorklistTab.Pump(500);
                // The notes dialog must name folder 1, the folder that the click picked.
                Assert.Contains(answers.Seen, s => s.StartsWith("Folder Notes") && s.Contains("Folder: 1"));
            }
            form.Close();
        }
    }
}
