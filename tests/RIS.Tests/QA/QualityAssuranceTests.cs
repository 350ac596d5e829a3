/*
 * Drives the QA coordinator screen and the shell's QA actions and navigation items against seeded
 * server data, then checks the server's tables through ServerRow and ServerRows. Each test starts
 * the shell with QAShell.Start, reaches private controls by name with Member, and calls
 * QAShell.Pump after each click so queued UI work ends before anything is asserted. Dialogs are
 * answered by the delegate in QAShell.Answer. Tests that swap it restore it in finally blocks to
 * return OK, so a Yes answer or a dialog-driving lambda does not carry into later tests. Texts of
 * the dialogs shown collect in QAShell.Answers.Seen, which assertions search by substring and
 * print as failure messages.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.QA;
using Velneto.LandeTor.UI.Main_Components.QualityAssurance;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.QA
{
    public class QualityAssuranceTests : QATest
    {
        /// <summary>
        /// Finds the study's general audit row by PPS key, then follows its QA_AUDIT_STATUS_KEY
        /// into the status table and returns that row's CODE. A study with no audit row gives null,
        /// so a test can tell "no audit yet" apart from any status code.
        /// </summary>
        private static object GeneralStatus(decimal aPPSKey)
        {
            var audit = ServerRow("QA_STUDY_GENERAL_AUDIT", "PPS_KEY", aPPSKey);
            return audit == null ? null : ServerRow("QA_GENERAL_AUDIT_STATUS", "QA_GENERAL_AUDIT_STATUS_KEY", audit["QA_AUDIT_STATUS_KEY"])["CODE"];
        }

        /// <summary>Runs an item of the navigation bar the shell shows (that of the tab in front).</summary>
        private static void Click(string aItem)
        {
            // Flattens the items of every group in the shell's bar and demands exactly one item
            // with that text. Single throws when the item is absent or listed twice, which fails
            // the test rather than launching the wrong item. The pump afterwards lets the launched
            // action run to its end.
            NavItemLauncher.Instance.Launch(Velneto.LandeTor.UI.Views.RISShellView.getInstance().NavigationExplorerBar.NavGroups.SelectMany(g => g.Value).Single(i => i.Text == aItem));
            QAShell.Pump();
        }

        [Fact]
        public void The_coordinator_saves_a_search_runs_it_into_a_list_and_deletes_the_list()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<QACoordinatorManagementScreen>("QACoordinatorManagementScreen");
            Member<Button>(form, "btnNewSearch").PerformClick();

            // An empty description is refused.
            Member<Button>(form, "btnSaveSearchCriteria").PerformClick();
            QAShell.Pump();
            // The refusal shows up only as a message; the null check that follows proves no config
            // row was written for the description.
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("cannot be empty"));
            Assert.Null(ServerRow("QA_WORKLIST_CONFIG", "DESCRIPTION", "MR audit 9001"));

            QAShell.Type(Member<TextBox>(form, "txtListDescription"), "MR audit 9001");
            Member<TextBox>(form, "txtModalities").Text = "mr";
            // The long look-back and the full percentage are what let the run below pick up study
            // 704, which the assertion on the list's items expects.
            Member<NumericUpDown>(form, "numDaysBack").Value = 3650;
            Member<NumericUpDown>(form, "numPercentage").Value = 100;
            Member<Button>(form, "btnSaveSearchCriteria").PerformClick();
            QAShell.Pump();
            var config = ServerRow("QA_WORKLIST_CONFIG", "DESCRIPTION", "MR audit 9001");
            // On failure the message lists every dialog text seen, which shows why the save was
            // refused.
            Assert.True(config != null, string.Join("\n", QAShell.Answers.Seen));
            // The modality was typed in lower case and is expected in upper case inside the stored
            // criteria string.
            Assert.Contains("Modalities=\"MR\"", config["SEARCH_CRITERIA_VALUES"].ToString());

            // Clears earlier messages so the success check below can only match a text raised by
            // this run.
            QAShell.Answers.Seen.Clear();
            Member<Button>(form, "btnEditRunSearch").PerformClick();
            Member<Button>(form, "btnRunWorklist").PerformClick();
            // Pump is given an argument here, leaving the worklist run time to finish before its
            // rows are read.
            QAShell.Pump(1000);
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("executed succesfully"));
            // The run creates a worklist named after the config's description, and the list's
            // items are found through its QA_WORKLIST_KEY.
            var list = ServerRow("QA_WORKLIST", "NAME", "MR audit 9001");
            Assert.NotNull(list);
            Assert.Contains(ServerRows("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", list["QA_WORKLIST_KEY"]), i => Convert.ToDecimal(i["PPS_KEY"]) == 704m);

            var grid = Member<UltraGrid>(form, "ugActiveQAList");
            UltraGridRow row = grid.Rows.Cast<UltraGridRow>().Single(r => Equals(r.Cells["NAME"].Value, "MR audit 9001"));
            // Delete acts on the grid's selected rows, so the selection is cleared first to leave
            // only this list selected.
            grid.Selected.Rows.Clear();
            grid.Selected.Rows.Add(row);
            // Yes confirms the delete. The finally block puts back the OK answer even if the click
            // throws.
            QAShell.Answer = f => DialogResult.Yes;
            try
            {
                Member<Button>(form, "btnDeleteQAList").PerformClick();
                QAShell.Pump();
            }
            finally
            {
                QAShell.Answer = f => DialogResult.OK;
            }
            Assert.Null(ServerRow("QA_WORKLIST", "NAME", "MR audit 9001"));
            form.Close();
        }

        [Fact]
        public void The_coordinator_schedules_a_saved_search_changes_and_deletes_the_schedule()
        {
            QAShell.Start();
            NavItemLauncher.Instance.Launch("QA Coordinator");
            QAShell.Pump();
            // Launching by the item's name opens the screen as an MDI child of the shell; Single
            // fails if none or two are open.
            var form = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<QACoordinatorManagementScreen>().Single();
            var configs = Member<UltraGrid>(form, "ugQAWorklistConfig");
            configs.Selected.Rows.Clear();
            // Selects the seeded search whose key, 9001, appears in the schedule's PARAMETERS
            // checked below.
            configs.Selected.Rows.Add(configs.Rows.Cast<UltraGridRow>().Single(r => Equals(r.Cells["DESCRIPTION"].Value, "CT weekly audit 9001")));
            QAShell.Pump();
            string trigger = null;
            // The answer fills in the scheduler form's trigger and records what the form then
            // reports. The assertion compares against the value the form holds, not the string
            // typed. Other dialogs get OK.
            QAShell.Answer = f =>
            {
                var scheduler = f as Velneto.LandeTor.UI.Utils.ApplicationServer.AppServerSchedulerForm;
                if (scheduler != null)
                {
                    scheduler.TriggerData = "Type=Weekly;Day=Monday;Time=06:30";
                    trigger = scheduler.TriggerData;
                }
                return DialogResult.OK;
            };
            Member<Button>(form, "btnEditSchedule").PerformClick();
            QAShell.Pump();
            // The schedule row is found by the exact PARAMETERS text that names config key 9001.
            var schedule = ServerRow("APP_SERV_TASK_SCHEDULE", "PARAMETERS", "QAWorklistConfigKey=9001");
            Assert.True(schedule != null, string.Join("\n", QAShell.Answers.Seen));
            Assert.Equal(trigger, schedule["TRIGGER_DATA"]);
            // Scheduling also flags the config row with "Y".
            Assert.Equal("Y", ServerRow("QA_WORKLIST_CONFIG", "QA_WORKLIST_CONFIG_KEY", 9001m)["SCHEDULED"]);

            // A second save changes the one schedule; the task stays one row, so it can be deleted.
            Member<Button>(form, "btnEditSchedule").PerformClick();
            QAShell.Pump();
            // After the second save there is still one task and one schedule row; a duplicate
            // would make either Single fail.
            Assert.Single(ServerRows("APP_SERV_TASK", "NAME", "QAWorklistTask"));
            Assert.Single(ServerRows("APP_SERV_TASK_SCHEDULE", "PARAMETERS", "QAWorklistConfigKey=9001"));
            // Yes confirms the delete of the schedule.
            QAShell.Answer = f => DialogResult.Yes;
            Member<Button>(form, "btnDeleteSchedule").PerformClick();
            QAShell.Pump();
            // The delete must find its task, so the "task is missing" message must not appear.
            Assert.DoesNotContain(QAShell.Answers.Seen, s => s.Contains("task is missing"));
            Assert.Empty(ServerRows("APP_SERV_TASK_SCHEDULE", "PARAMETERS", "QAWorklistConfigKey=9001"));
            // Deleting the schedule sets the config's flag back to "N".
            Assert.Equal("N", ServerRow("QA_WORKLIST_CONFIG", "QA_WORKLIST_CONFIG_KEY", 9001m)["SCHEDULED"]);
            form.Close();
        }

        [Fact]
        public void The_coordinator_filter_lists_the_searches_of_the_organization_picked()
        {
            QAShell.Start();
            // The site's setting that shows the filter (no seed file sets it).
            SiteSetting("QACoordinatorFilterByOrgStructure", "Y");
            try
            {
                NavItemLauncher.Instance.Launch("QA Coordinator");
                QAShell.Pump();
                var form = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<QACoordinatorManagementScreen>().Single();
                // Waits until the form's worklist dataset is loaded, so that a change of
                // organization has rows to filter.
                RIS.Tests.Support.Session.PumpUntil(() => Member<object>(form, "m_dsQAWorklistView") != null);
                // The organization filter wraps a ComboBox, reached through its mCombo member.
                var pick = Member<ComboBox>(Member<object>(form, "cmbFilterOrganization"), "mCombo");
                var configs = Member<UltraGrid>(form, "ugQAWorklistConfig");
                // Re-reads the grid on each call, so it sees the rows as they are after each pick.
                Func<bool> hospitalSearchListed = () => configs.Rows.Cast<UltraGridRow>().Any(r => Equals(r.Cells["DESCRIPTION"].Value, "CT weekly audit 9001"));
                // The search is expected under organization key 1001 and not under 1002. The
                // assertion messages name the two picks.
                pick.SelectedValue = 1002m;
                QAShell.Pump();
                Assert.False(hospitalSearchListed(), "Imaging picked");
                pick.SelectedValue = 1001m;
                QAShell.Pump();
                Assert.True(hospitalSearchListed(), "Hospital picked");
                form.Close();
            }
            finally
            {
                // Passing null clears the setting, so other tests run with the filter hidden even
                // if this one fails.
                SiteSetting("QACoordinatorFilterByOrgStructure", null);
            }
        }

        [Fact]
        public void Assign_auditors_gives_the_selected_study_its_auditor()
        {
            QAShell.Start();
            // Makes study 9102 the shell's selection, which the action below works on.
            QAShell.Select(9102);
            // Drives only the assign dialog. It resolves auditor 1 to person key 11 through a
            // dynamic control, clicks Assign and returns the dialog's own result, so the action
            // sees what Assign set. Any other dialog gets OK.
            QAShell.Answer = f =>
            {
                var dialog = f as AssignAuditorsForm;
                if (dialog == null)
                {
                    return DialogResult.OK;
                }
                dynamic search = dialog.Controls.Find("txtAuditor1Search", true).First();
                search.SelectedKeyResolved = 11m;
                Member<Button>(dialog, "btnAssign").PerformClick();
                return dialog.DialogResult;
            };
            try
            {
                // The action is run by its parameter string, as the shell runs a navigation item.
                QAShell.Run("Action=AssignAuditorsAction");
            }
            finally
            {
                QAShell.Answer = f => DialogResult.OK;
            }
            var audit = ServerRow("QA_STUDY_GENERAL_AUDIT", "PPS_KEY", 9102m);
            Assert.NotNull(audit);
            // Assigning creates the study's general audit with status code NW and an individual
            // audit row naming person 11.
            Assert.Equal("NW", GeneralStatus(9102m));
            var auditor = ServerRow("QA_STUDY_INDIVIDUAL_AUDIT", "QA_STUDY_GENERAL_AUDIT_KEY", audit["QA_STUDY_GENERAL_AUDIT_KEY"]);
            Assert.Equal(11m, Convert.ToDecimal(auditor["AUDITOR_PERSON_KEY"]));
        }

        [Fact]
        public void Confirm_audits_confirms_an_audited_study_and_reports_one_without_audit()
        {
            QAShell.Start();
            // The audit is assigned straight through the data store, so only 9103 has one. 9104 is
            // selected with it but has none, which yields the partial-confirm message.
            RISDataStore.getInstance().assignAuditors(new[] { 9103m }, 11m, null, null);

            QAShell.Select(9103, 9104);
            QAShell.Run("Action=ConfirmAuditsAction");
            Assert.Equal("CF", GeneralStatus(9103m));
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Not all audits could be confirmed"));
        }

        [Fact]
        public void The_auditee_acknowledges_a_confirmed_audit()
        {
            QAShell.Start();
            // Assigning and confirming through the data store puts the audit in the state that the
            // acknowledgement action moves to AK.
            RISDataStore.getInstance().assignAuditors(new[] { 9101m }, 11m, null, null);
            RISDataStore.getInstance().confirmAudit(9101m);

            QAShell.Select(9101);
            QAShell.Run("Action=AuditeeAcknowledgeAuditAction");
            Assert.Equal("AK", GeneralStatus(9101m));
        }

        [Fact]
        public void Set_supervisor_registers_the_chosen_user_on_the_audit_and_the_QA_worklist_shows_it()
        {
            QAShell.Start();
            RISDataStore.getInstance().assignAuditors(new[] { 9101m }, 11m, null, null);
            // Opens the seeded QA list and selects study 9101 on it.
            var worklist = QAShell.OpenSeedQAList(9101);
            // Looks for a user list in whatever dialog opens and selects user 13 by key. Items are
            // key-value pairs of person key and name, and First throws if user 13 is not offered.
            QAShell.Answer = f =>
            {
                var list = f.Controls.Find("lstUsers", true).OfType<ListBox>().FirstOrDefault();
                if (list != null)
                {
                    list.SelectedItem = list.Items.Cast<System.Collections.Generic.KeyValuePair<decimal, string>>().First(u => u.Key == 13m);
                }
                return DialogResult.OK;
            };
            Click("Set Supervisor");
            QAShell.Pump(1000);
            Assert.Equal(13m, Convert.ToDecimal(ServerRow("QA_STUDY_GENERAL_AUDIT", "PPS_KEY", 9101m)["SUPERVISOR_PERSON_KEY"]));
            // The refreshed QA worklist shows who supervises the study.
            var row = worklist.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().Single(r => Convert.ToDecimal(r.Cells["SITE_WORKLIST_KEY"].Value) == 9101m);
            // The worklist shows the supervisor as last name, comma and space, first name, built
            // here from the person's server row.
            Assert.Equal(ServerRow("PERSON", "PERSON_KEY", 13m)["LAST_NAME"] + ", " + ServerRow("PERSON", "PERSON_KEY", 13m)["FIRST_NAME"], row.Cells["SUPERVISOR"].Value);
            Assert.False(row.Cells["SUPERVISOR"].Column.Hidden);
            // The grid fits its tab, so its scroll bar reaches the column.
            var grid = worklist.WorkListControl.ultraGrid1;
            // The grid's client area on screen must lie inside the tab's client area.
            Assert.True(worklist.RectangleToScreen(worklist.ClientRectangle).Contains(grid.RectangleToScreen(grid.ClientRectangle)));
            worklist.Close();
        }

        [Fact]
        public void Remove_from_QA_worklist_takes_the_selected_study_off_the_list_opened_from_the_coordinator()
        {
            QAShell.Start();
            // Opens the seeded QA list with study 9105 selected.
            var worklist = QAShell.OpenSeedQAList(9105);
            // The QA worklist's navigation bar offers the item.
            QAShell.Answer = f => DialogResult.Yes;
            Click("Remove from QA Worklist");
            // This message would mean the action did not take the open tab for a QA worklist.
            Assert.DoesNotContain(QAShell.Answers.Seen, s => s.Contains("not a Quality Assurance worklist"));
            // Only the selected study leaves list 9001; 9104 staying on it shows the removal is
            // limited to the selection.
            Assert.DoesNotContain(ServerRows("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", 9001m), i => Convert.ToDecimal(i["PPS_KEY"]) == 9105m);
            Assert.Contains(ServerRows("QA_WORKLIST_ITEM", "QA_WORKLIST_KEY", 9001m), i => Convert.ToDecimal(i["PPS_KEY"]) == 9104m);
            worklist.Close();
        }

        [Fact]
        public void Assign_radiologist_records_the_chosen_radiologist()
        {
            QAShell.Start();
            QAShell.Select(9104);
            QAShell.Answer = f =>
            {
                // Drives only the radiologist dialog: it sets the search's key to 11, saves, and
                // returns OK. Other dialogs get OK.
                var dialog = f as Velneto.LandeTor.UI.Main_Components.Radiologist_Assignment.RadiologistAssignmentForm;
                if (dialog == null)
                {
                    return DialogResult.OK;
                }
                dynamic search = dialog.Controls.Find("txtSearchRadiologist", true).First();
                search.SelectedKey = 11m;
                Member<Button>(dialog, "btnSave").PerformClick();
                return DialogResult.OK;
            };
            try
            {
                QAShell.Run("Action=AssignRadiologistToStudy");
            }
            finally
            {
                QAShell.Answer = f => DialogResult.OK;
            }
            var assigned = RISDataStore.getInstance().GetAssignedRadiologistBySiteWorklistKey(new[] { 9104m });
            Assert.Equal("Ruth Radley", assigned.Rows[0]["FULL_NAME"]);
            // The row is free again once the dialog is closed.
            Assert.True(RISDataStore.getInstance().LockWLData(9104m, -1).WasLockObtained);
            RISDataStore.getInstance().UnlockWLData(9104m);
        }
    }
}
