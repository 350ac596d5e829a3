/*
 * Covers other worklist jobs. These are the right-click choice of a double-click action, patient
 * history and its reuse of one tab, moving a study to pending, opening a patient from the shell's
 * search, moving the daily schedule to the next day, searching by SPS id, and listing a study's
 * procedure codes. Tests create studies through WorklistTab.NewStudy and act through nav items,
 * menus, global events or reflected handlers. They then read either the server's row through
 * WorklistTab.Study or the tab's DataSet through WorklistTab.Rows. Dialogs scopes answer the
 * prompts these jobs raise, and a WinForms timer fills in the SPS id input form while the
 * reflected menu handler runs.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>The worklist's other jobs: double-click mapping, patient history, move to pending.</summary>
    public class WorklistJobTests
    {
        [Fact]
        public void A_double_click_runs_the_action_the_user_chose_in_the_right_click_menu()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(204, "XR Wrist 3004");
            WorklistTab.Select(form, sps);

            // The grid's own right-click menu is shown at a fixed point inside the grid so its
            // items exist and can be clicked.
            ContextMenuStrip menu = form.WorkListControl.ultraGrid1.ContextMenuStrip;
            menu.Show(form.WorkListControl.ultraGrid1, new Point(20, 40));
            ToolStripMenuItem extender = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Set Double Click Action");
            // Picking Arrive under Set Double Click Action makes it the action run by a double
            // click.
            extender.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "Arrive").PerformClick();
            menu.Close();

            // The row selected by Select is the one the double click acts on.
            UltraGridRow row = form.WorkListControl.ultraGrid1.Selected.Rows[0];
            // PickFirst chooses the first reason in any list dialog the action shows and confirms
            // it.
            using (new Dialogs(WorklistTab.PickFirst))
            {
                // The handler is called directly with RowArea.Cell, as a double click on a cell of
                // that row.
                form.WorkListControl.DoubleClickGridRow(new DoubleClickRowEventArgs(row, RowArea.Cell));
                WorklistTab.Pump(500);
            }
            // Status is read back from the server, not the grid, so the check does not depend on a
            // refresh.
            Assert.Equal(3m, WorklistTab.Study(sps)["STATUS_KEY"]);
        }

        [Fact]
        public void Patient_history_lists_the_studies_of_the_selected_rows_patient()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            // Both studies belong to patient 205; only the first is selected, so finding the
            // second proves the history is per patient, not per row.
            decimal first = WorklistTab.NewStudy(205, "CT Chest 3005");
            decimal second = WorklistTab.NewStudy(205, "CT Abdomen 3006");
            WorklistTab.Select(form, first);

            // The nav item is Patient History but the tab's worklist name is Patient WL, so Open
            // matches on the third argument.
            BaseWorkListForm history = WorklistTab.Open("Patient History", Session.Scheduler, "Patient WL");
            WorklistTab.Until(() => WorklistTab.Rows(history).Any(r => (decimal)r["SPS_ID"] == second));

            Assert.All(WorklistTab.Rows(history), r => Assert.Equal(205m, r["PATIENT_PERSON_KEY"]));
            Assert.Contains(WorklistTab.Rows(history), r => (decimal)r["SPS_ID"] == second);

            // A second patient's history reuses the tab and shows that patient's studies.
            decimal other = WorklistTab.NewStudy(206, "CT Head 3011");
            RISShellView shell = WorklistTab.Shell(Session.Scheduler);
            // The original worklist tab is made active again so that the nav item acts on its
            // selection.
            shell.ultraMdiManager.TabFromForm(form).Activate();
            WorklistTab.Select(form, other);
            // Assert.Same requires the second launch to reuse the same form instance.
            Assert.Same(history, WorklistTab.Open("Patient History", Session.Scheduler, "Patient WL"));
            // The wait ends once patient 206's study appears; the check after it makes sure none
            // of patient 205's rows remain.
            WorklistTab.Until(() => WorklistTab.Rows(history).Any(r => (decimal)r["SPS_ID"] == other));
            Assert.All(WorklistTab.Rows(history), r => Assert.Equal(206m, r["PATIENT_PERSON_KEY"]));
        }

        [Fact]
        public void Move_to_pending_puts_a_scheduled_order_back_to_ordered()
        {
            BaseWorkListForm form = WorklistTab.Open("Scheduled WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(201, "US Liver 3007");
            // The status key is set to 2 on the server before selection; Select refreshes the tab
            // if the row is not shown yet.
            RISDataStore.getInstance().spsStatusUpdatedByID(sps, 2m, Velneto.LandeTor.Datastore.WebReference.RulesValidationOverride.DoNotAllowOverride);
            WorklistTab.Select(form, sps);

            // Any confirmation Move to Pending raises is answered No, and the test still expects
            // status key 1 afterwards.
            using (new Dialogs(DialogResult.No))
            {
                NavItemLauncher.Instance.Launch("Move to Pending");
                WorklistTab.Pump(500);
            }
            Assert.Equal(1m, WorklistTab.Study(sps)["STATUS_KEY"]);
        }
    

        [Fact]
        public void A_patient_found_from_the_shells_search_opens_with_their_studies()
        {
            RISShellView shell = WorklistTab.Shell(Session.Scheduler);
            // The study is created first so it is already on the patient's history when the search
            // result is picked.
            decimal sps = WorklistTab.NewStudy(11002, "MR Spine 3008");

            // The search is started through the shell's global event with a preset search string,
            // as the shell's search box would.
            GlobalEventHandler.getInstance().FireEvent("DoShowPatientSearch", new PatientSearchArgs { earlySearchString = "Gray" });
            Form search = shell.MdiChildren.Single(f => f.Text == "Patient Search");
            DataGridView results = AllControls(search).OfType<DataGridView>().Single();
            WorklistTab.Until(() => results.Rows.Count > 0);
            // Picks the first result row; the test expects that to be patient 11002.
            results.CurrentCell = results.Rows[0].Cells[0];
            AllControls(search).OfType<Button>().Single(b => b.Name == "btnSelect").PerformClick();

            // No nav item is passed, so Open only waits for the Patient WL tab that the search's
            // Select button opens.
            BaseWorkListForm history = WorklistTab.Open(null, Session.Scheduler, "Patient WL");
            WorklistTab.Until(() => WorklistTab.Rows(history).Any(r => (decimal)r["SPS_ID"] == sps));
            Assert.All(WorklistTab.Rows(history), r => Assert.Equal(11002m, r["PATIENT_PERSON_KEY"]));
            Assert.Contains(WorklistTab.Rows(history), r => (decimal)r["SPS_ID"] == sps);
        }
    

        [Fact]
        public void Next_day_moves_the_daily_schedule_to_the_studies_of_tomorrow()
        {
            // One study today at 10:00 and one tomorrow at 10:00, for different patients.
            decimal today = WorklistTab.NewStudy(202, "XR Chest 3009", DateTime.Today.AddHours(10));
            decimal tomorrow = WorklistTab.NewStudy(203, "XR Chest 3010", DateTime.Today.AddDays(1).AddHours(10));
            BaseWorkListForm form = WorklistTab.Open("Daily Schedule", Session.Scheduler);
            Assert.Contains(WorklistTab.Rows(form), r => (decimal)r["SPS_ID"] == today);
            Assert.DoesNotContain(WorklistTab.Rows(form), r => (decimal)r["SPS_ID"] == tomorrow);

            NavItemLauncher.Instance.Launch("Next Day");
            WorklistTab.Until(() => WorklistTab.Rows(form).Any(r => (decimal)r["SPS_ID"] == tomorrow));

            // Every row must start tomorrow, so no study from today is kept on the schedule.
            Assert.All(WorklistTab.Rows(form), r => Assert.Equal(DateTime.Today.AddDays(1), Convert.ToDateTime(r["START_DATETIME"]).Date));
            // The title must show tomorrow's date in the current culture's short date format.
            Assert.Contains(DateTime.Today.AddDays(1).ToString("d"), form.Text);
        }
    

        [Fact]
        public void Procedure_search_by_an_unknown_sps_id_says_it_was_not_found()
        {
            RISShellView shell = WorklistTab.Shell(Session.Scheduler);
            List<string> messages = new List<string>();
            Dialogs answers = null;
            // A WinForms timer ticks on the UI thread through the message loop, so it can fill in
            // the SPS id input form while the reflected menu handler below is still running.
            Timer typist = new Timer { Interval = 100 };
            typist.Tick += (s, e) =>
            {
                SPSIDInput input = Application.OpenForms.OfType<SPSIDInput>().FirstOrDefault();
                if (input != null)
                {
                    // Stopped first so the form is handled once even if later ticks arrive while
                    // the click runs.
                    typist.Stop();
                    // The Dialogs scope starts only now, so it records just the messages that
                    // follow the OK click.
                    answers = new Dialogs(f => { messages.Add(MessageText(f)); return DialogResult.OK; });
                    // The test expects no study to have this SPS id.
                    input.txtInput.Text = "987654";
                    AllControls(input).OfType<Button>().Single(b => b.Name == "btnOK").PerformClick();
                    input.Close();
                }
            };
            typist.Start();
            // The shell's private menu handler is called by reflection with a null sender.
            typeof(RISShellView).GetMethod("ProcedureSearchMenuItem_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(shell, new object[] { null, EventArgs.Empty });
            // If the timer never found the input form, this wait fails first, so answers is never
            // null when disposed below.
            WorklistTab.Until(() => messages.Count > 0, 10000);
            answers.Dispose();
            typist.Dispose();
            // Only the first message recorded is checked.
            Assert.StartsWith("Could not find", messages.First());
        }
    

        [Fact]
        public void Procedure_search_by_an_sps_id_opens_the_history_of_its_patient()
        {
            RISShellView shell = WorklistTab.Shell(Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(204, "XR Finger 3024");
            Timer typist = new Timer { Interval = 100 };
            typist.Tick += (s, e) =>
            {
                SPSIDInput input = Application.OpenForms.OfType<SPSIDInput>().FirstOrDefault();
                if (input != null)
                {
                    typist.Stop();
                    // The id is typed in the culture's default decimal format.
                    input.txtInput.Text = sps.ToString();
                    AllControls(input).OfType<Button>().Single(b => b.Name == "btnOK").PerformClick();
                }
            };
            typist.Start();
            typeof(RISShellView).GetMethod("ProcedureSearchMenuItem_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(shell, new object[] { null, EventArgs.Empty });

            // Open with no nav item waits for the Patient WL tab that the procedure search opens.
            BaseWorkListForm history = WorklistTab.Open(null, Session.Scheduler, "Patient WL");
            WorklistTab.Until(() => WorklistTab.Rows(history).Any(r => (decimal)r["SPS_ID"] == sps));
            // The timer is disposed only after the history tab shows the study.
            typist.Dispose();
            Assert.All(WorklistTab.Rows(history), r => Assert.Equal(204m, r["PATIENT_PERSON_KEY"]));
        }

        [Fact]
        public void Show_procedures_lists_the_procedure_codes_of_the_selected_study()
        {
            BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(202, "CT Chest 3017");
            WorklistTab.Select(form, sps);

            using (Dialogs dialogs = new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Show Procedures");
                WorklistTab.Pump(300);
                // The check runs inside the scope, on the text of the dialog that Show Procedures
                // raised.
                Assert.Contains(dialogs.Seen, s => s.StartsWith("Procedure Codes") && s.Contains("CTCHEST"));
            }
        }
    }
}
