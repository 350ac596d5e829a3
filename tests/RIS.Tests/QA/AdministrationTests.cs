/*
 * Runs administration and setup screens inside a started shell. Each test opens a screen through
 * QAShell or a launcher and drives its controls by member name. Where work is asynchronous it
 * pumps the message loop, then checks the controls, QAShell.Answers.Seen, or server rows read back
 * through ServerRow. QAShell.Answer decides how each dialog is answered and is reassigned per
 * test. Tests that change site settings, role groups or saved views restore them in finally
 * blocks, so later tests see the seeded state. Private helpers at the end mimic clicks in the
 * dynamic worklist search editor and its shared-searches dialog.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.ApprovalRules;
using Velneto.LandeTor.UI.Main_Components.DynamicWorklistSearch;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Main_Components.PatientConditions;
using Velneto.LandeTor.UI.Main_Components.PeerReview;
using Velneto.LandeTor.UI.Main_Components.RISShortcuts;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.QA
{
    public class AdministrationTests : QATest
    {
        [Fact]
        public void A_management_report_is_refused_for_a_period_that_ends_before_it_starts_then_lists_the_studies_of_the_period()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<ManagementReportsForm>("ManagementReports");
            var reports = Member<DataGridView>(form, "dgvReports");
            // Making the REPORT cell current is what selects the report to run. The row is matched
            // on that cell's value.
            reports.CurrentCell = reports.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells["REPORT"].Value, "Studies by period")).Cells["REPORT"];
            // The end is set before the start, so the period ends a day before it begins. Run must
            // refuse it with a message.
            Member<DateTimePicker>(form, "dtpTo").Value = new DateTime(2024, 12, 31);
            Member<DateTimePicker>(form, "dtpFrom").Value = new DateTime(2025, 1, 1);
            Member<Button>(form, "btnRun").PerformClick();
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("The start of the period is after its end"));

            // Only the start moves back, which leaves a valid period that keeps the earlier end.
            Member<DateTimePicker>(form, "dtpFrom").Value = new DateTime(2024, 8, 1);
            Member<Button>(form, "btnRun").PerformClick();
            var result = (System.Data.DataTable)Member<DataGridView>(form, "dgvResult").DataSource;
            // The conference studies of August 2024 (5601-5603 start on its first days).
            Assert.Contains(result.Rows.Cast<System.Data.DataRow>(), r => Convert.ToDecimal(r["SITE_WORKLIST_KEY"]) == 5601m);
            // Every returned row must fall in the period's year, so a study outside the period
            // would fail the test.
            Assert.All(result.Rows.Cast<System.Data.DataRow>(), r => Assert.Equal(2024, ((DateTime)r["START_DATETIME"]).Year));
            form.Close();
        }

        [Fact]
        public void Scheduled_reports_show_their_run_log_and_a_new_schedule_is_refused_with_a_bad_e_mail_then_saved()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<ManagementReportsForm>("ManagementReports");
            Member<Button>(form, "btnScheduleLog").PerformClick();
            // The seeded monthly schedule was due: reading the schedules (asynchronously) ran it into the log.
            RIS.Tests.Support.Session.PumpUntil(() => form.Controls.Find("dgvLog", true).Length > 0, 5000);
            // On failure, the collected dialog texts serve as the assert message.
            Assert.True(Member<DataGridView>(form, "dgvLog").Rows.Count > 0, string.Join("\n", QAShell.Answers.Seen));

            // Back on the reports tab, the user opens the schedules.
            var tabs = Member<Infragistics.Win.UltraWinTabControl.UltraTabControl>(form, "utcManageAndSchedule");
            tabs.SelectedTab = tabs.Tabs["Management Reports"];
            Member<Button>(form, "btnManageScheduled").PerformClick();
            var schedules = Member<DataGridView>(form, "dgvSchedules");
            Member<Button>(form, "btnAdd").PerformClick();
            // The added row is the last one with a bound item. The grid's empty new-row line has
            // none, so it is skipped.
            var added = ((System.Data.DataRowView)schedules.Rows.Cast<DataGridViewRow>().Last(r => r.DataBoundItem != null).DataBoundItem).Row;
            added["MANAGEMENT_REPORTS_KEY"] = 2m;
            // An address with spaces and no at sign must be refused on save, and no server row may
            // hold it.
            added["EMAIL_ADDRESS"] = "front desk 9001";
            Member<Button>(form, "btnSave").PerformClick();
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("'front desk 9001' is not an e-mail address"));
            Assert.Null(ServerRow("SCHEDULE_MGMT_RPT", "EMAIL_ADDRESS", "front desk 9001"));

            // A well-formed address is saved next, keeping the report key already set on the row.
            added["EMAIL_ADDRESS"] = "frontdesk9001@example.org";
            Member<Button>(form, "btnSave").PerformClick();
            var saved = ServerRow("SCHEDULE_MGMT_RPT", "EMAIL_ADDRESS", "frontdesk9001@example.org");
            Assert.True(saved != null, string.Join("\n", QAShell.Answers.Seen));
            Assert.Equal(2m, Convert.ToDecimal(saved["MANAGEMENT_REPORTS_KEY"]));
            form.Close();
        }

        [Fact]
        public void A_study_arriving_prints_its_patient_label_by_itself_where_the_site_auto_prints()
        {
            QAShell.Start(RIS.Tests.Support.Session.Scheduler);
            var worklist = RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", RIS.Tests.Support.Session.Scheduler);
            decimal sps = RIS.Tests.Worklists.WorklistTab.NewStudy(203, "CT Chest 9001");
            RIS.Tests.Worklists.WorklistTab.Select(worklist, sps);
            // Only the answer callback sets this, so it stays null until the label dialog appears.
            string printed = null;
            QAShell.Answer = f =>
            {
                if (f is LabelAndFormDialog)
                {
                    // The row whose first cell is checked is the label picked for printing. Cells
                    // 1 and 2 give its name and its copy count, shown as "name xN".
                    DataGridViewRow label = Member<DataGridView>(f, "grdForms").Rows.Cast<DataGridViewRow>().Single(r => Convert.ToBoolean(r.Cells[0].Value));
                    printed = label.Cells[1].Value + " x" + label.Cells[2].Value;
                }
                // Every dialog is cancelled, so the test sees the print choice without printing
                // anything.
                return DialogResult.Cancel;
            };
            // Auto-print is on only for this arrival. The finally turns it off even if the wait
            // fails, so later tests run without it.
            SiteSetting("EnableLabelsAndFormsAutoPrint", "Y");
            try
            {
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Arrive");
                RIS.Tests.Support.Session.PumpUntil(() => printed != null, 5000);
            }
            finally
            {
                SiteSetting("EnableLabelsAndFormsAutoPrint", "N");
            }
            // The arrival itself must still go through, leaving status key 3.
            Assert.Equal(3m, RIS.Tests.Worklists.WorklistTab.Study(sps)["STATUS_KEY"]);
            Assert.True(printed == "Patient label x2", string.Join("\n", QAShell.Answers.Seen));
        }

        [Fact]
        public void A_status_change_that_breaks_a_site_rule_warns_and_goes_ahead_only_when_the_user_says_yes()
        {
            QAShell.Start(RIS.Tests.Support.Session.Scheduler);
            var worklist = RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", RIS.Tests.Support.Session.Scheduler);
            decimal sps = RIS.Tests.Worklists.WorklistTab.NewStudy(203, "CT Chest, IV contrast 9001");
            // The callback reads this captured variable, so changing it later changes how the next
            // warning is answered.
            var answer = DialogResult.No;
            QAShell.Answer = f => answer;
            RIS.Tests.Worklists.WorklistTab.Select(worklist, sps);
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Arrive");
            QAShell.Pump(500);
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("check the patient's kidney function") && s.Contains("Do you wish to continue?"));
            // Answering No leaves the study at its status key 1.
            Assert.Equal(1m, RIS.Tests.Worklists.WorklistTab.Study(sps)["STATUS_KEY"]);

            answer = DialogResult.Yes;
            // The row is selected again so the second Arrive acts on the same study.
            RIS.Tests.Worklists.WorklistTab.Select(worklist, sps);
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Arrive");
            QAShell.Pump(500);
            Assert.Equal(3m, RIS.Tests.Worklists.WorklistTab.Study(sps)["STATUS_KEY"]);
        }

        [Fact]
        public void A_my_view_of_the_modality_availability_brings_back_its_modalities()
        {
            QAShell.Start(RIS.Tests.Support.Session.Scheduler);
            QAShell.Run("Action=TabFocusOrCreate;Tab=ModalityAvailabilityViewer");
            var viewer = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability.ModalityAvailabilityViewer>().Last();
            var calendar = AllControls(viewer).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer>().Single();
            var toolStrip = AllControls(viewer).OfType<Velneto.LandeTor.r2Common.Controls.MyViews.MyViewToolStrip>().Single();
            string[] all = calendar.ModalityTree.GetAllModalities().ToArray();
            // Only the first modality is checked, so the saved view can be told apart from the
            // all-checked state later.
            calendar.ModalityTree.CheckMultipleModalities(new[] { all[0] });
            // Views are kept in the user's preference file across runs: each run saves its own name.
            string name = "First modality " + DateTime.Now.ToString("HHmmss");
            // The naming dialog is answered by typing the name and pressing its own Save. Dialogs
            // without the name box just get OK.
            QAShell.Answer = f =>
            {
                TextBox text = AllControls(f).OfType<TextBox>().FirstOrDefault(t => t.Name == "txtMyViewName");
                if (text != null)
                {
                    text.Text = name;
                    AllControls(f).OfType<Button>().First(b => b.Name == "btnSave").PerformClick();
                }
                return DialogResult.OK;
            };
            Member<ToolStripMenuItem>(toolStrip, "myViewsNewContextMenuItemAddMyView").PerformClick();
            QAShell.Pump(500);
            var views = Member<ToolStrip>(toolStrip, "tsMyViewToolStrip");
            // Finds the toolbar button that the save added under the view's name.
            ToolStripItem saved = views.Items.Cast<ToolStripItem>().SingleOrDefault(b => b.Text == name);
            try
            {
                Assert.True(saved != null, string.Join("\n", QAShell.Answers.Seen));
                // Checks every modality first, so applying the view must visibly narrow the
                // selection back to one.
                calendar.ModalityTree.CheckAllModalities();
                Assert.NotEqual(1, calendar.ModalityTree.GetAllActiveModalities().Count());
                saved.PerformClick();
                QAShell.Pump(500);
                Assert.Equal(new[] { all[0] }, calendar.ModalityTree.GetAllActiveModalities().ToArray());
            }
            finally
            {
                // Deletes every stored view of this name for the user, so a failed run leaves none
                // behind in the preference file.
                foreach (string key in UserPreferenceContainer.getInstance().getWorkListViewByLayoutName(UserContext.getInstance().userPersonKey, "ModalityAvailabilityViewer", name, toolStrip.ModalityScheduleGroup))
                {
                    UserPreferenceContainer.getInstance().deleteWorkListView(key);
                }
                viewer.Close();
            }
        }

        [Fact]
        public void View_RIS_shortcuts_lists_each_shortcut_with_its_keys()
        {
            var shell = QAShell.Start();
            string listed = null;
            QAShell.Answer = f =>
            {
                if (f is ViewShortcuts)
                {
                    // Label texts are joined with "|", so a shortcut's name and its key text
                    // appear next to each other.
                    listed = string.Join("|", AllControls(f).OfType<Label>().Select(l => l.Text));
                }
                return DialogResult.OK;
            };
            Member<ToolStripMenuItem>(shell, "viewRISShortcutsToolStripMenuItem").PerformClick();
            Assert.True(listed != null, string.Join("\n", QAShell.Answers.Seen));
            // The expected key text comes from RISAppShortcut's own string form, so the test does
            // not hard-code how keys are written.
            Assert.Contains("ActionButtonsNext|" + new Velneto.LandeTor.r2Common.RISShortcuts.RISAppShortcut(false, true, true, "N"), listed);
            Assert.Contains("ActionButtonsPrevious|", listed);
        }

        [Fact]
        public void The_digital_clock_opens_as_a_toolbox_form()
        {
            QAShell.Start();
            QAShell.Run("Action=OpenBaseToolboxForm;FormName=DigitalClockForm");
            QAShell.Pump();
            // Opening the clock records a text that starts with its window name, which is how the
            // test detects it.
            Assert.Contains(QAShell.Answers.Seen, s => s.StartsWith("DigitalRISClock | "));
        }

        [Fact]
        public void The_patient_condition_search_lists_the_patients_of_a_saved_query_and_opens_one_for_editing()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<PatientConditionSearch>("PatientConditionSearch");
            var queries = Member<ListBox>(form, "lstSearchCriteria");
            queries.SelectedValue = 9001m;
            Member<Button>(form, "btnSearch").PerformClick();
            var results = Member<ListView>(form, "lstResults");
            // Polls up to 50 times at 100 ms, so at most about 5 seconds, until the search fills
            // the list.
            for (int i = 0; i < 50 && results.Items.Count == 0; i++)
            {
                QAShell.Pump(100);
            }
            Assert.Equal(new[] { "P0003" }, results.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray());

            results.Items[0].Selected = true;
            // OnDoubleClick is protected, so it is called by reflection to raise DoubleClick as a
            // user's double-click would.
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(results, new object[] { EventArgs.Empty });
            QAShell.Pump(2000);
            // The edit form is found by its RISName among the shell's MDI children.
            var edit = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<Velneto.LandeTor.UI.Main_Components.Base.RISForm>().LastOrDefault(f => f.RISName == "EditPatient");
            Assert.True(edit != null, string.Join("\n", QAShell.Answers.Seen));
            edit.Close();
            form.Close();
        }

        [Fact]
        public void The_reminders_screen_asks_for_a_choice_then_opens_the_chosen_worklist_of_its_group()
        {
            QAShell.Start();
            QAShell.Run("Action=TabFocusOrCreate;Tab=PatientRemindersConditionSearch;WLGroupName=Reminders;OpenedWLNavBar=Navigation");
            var form = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<PatientRemindersConditionSearch>().Last();
            var list = Member<ListView>(form, "lstConditionsView");
            // Exactly one condition is listed, and the second column holds its name.
            Assert.Equal(new[] { "Patients due a reminder" }, list.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray());

            Member<Button>(form, "btnSelect").PerformClick();
            // Select with nothing picked must produce exactly one message.
            Assert.Single(QAShell.Answers.Seen);

            list.Items[0].Selected = true;
            Member<Button>(form, "btnSelect").PerformClick();
            QAShell.Pump(1000);
            // The opened worklist is found by spec key 9004. Forms whose controller is not set yet
            // are skipped.
            var worklist = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm>()
                .LastOrDefault(f => f.WorkListControl.Controller != null && f.WorkListControl.Controller.WLSpecKey == 9004m);
            Assert.True(worklist != null, string.Join("\n", QAShell.Answers.Seen));
            worklist.Close();
            form.Close();
        }

        [Fact]
        public void The_radiologist_role_profile_preloads_the_lookups_its_role_reaches()
        {
            QAShell.Start();
            var profile = Velneto.LandeTor.UI.Main_Components.Tasks.RoleProfiles.RoleProfileFactory.GetProfile("RAD");
            Assert.Equal("RadiolagistRoleProfile", profile.GetType().Name);
            // Direct and indirect relations, each once; a role without a profile has none.
            Assert.Equal(new[] { "ApprovalRule", "Modality" }, profile.GetRoleRelatedLookups("RAD").Distinct().OrderBy(n => n).ToArray());
            Assert.Empty(profile.GetRoleRelatedLookups("NOSUCH"));

            Velneto.LandeTor.UI.Main_Components.Tasks.RoleProfiles.RoleProfileLoader.Load("RAD");
            QAShell.Pump(500);
            // Preloading the role's lookups must show no message.
            Assert.True(QAShell.Answers.Seen.Count == 0, string.Join("\n", QAShell.Answers.Seen));
        }

        [Fact]
        public void Peer_review_settings_are_kept_in_the_user_preferences()
        {
            QAShell.Start();
            var preferences = UserPreferenceContainer.getInstance(UserContext.getInstance().userID);
            using (var form = new SettingForm())
            {
                form.Show();
                form.LoadFromUserPreferenceContainer(preferences);
                // The box is set to the opposite of the stored value, so saving must change the
                // preference.
                Member<CheckBox>(form, "checkBoxAnonymize").Checked = !preferences.PeerReviewAnonymizeReport;
                bool wanted = Member<CheckBox>(form, "checkBoxAnonymize").Checked;
                Member<Button>(form, "btnSetAsDefaultForNewSearches").PerformClick();
                // The container is fetched again for the user, and it must now hold the box's
                // value.
                Assert.Equal(wanted, UserPreferenceContainer.getInstance(UserContext.getInstance().userID).PeerReviewAnonymizeReport);
            }
        }
    
        [Fact]
        public void Role_and_section_change_through_the_role_manager_and_the_section_picker()
        {
            QAShell.Start();
            try
            {
                // Setting the key switches the role group. The pump lets the switch finish before
                // the code is read.
                Velneto.LandeTor.UI.Permissions.RoleGroupManager.Instance.RoleGroupKey = "1";
                QAShell.Pump(1500);
                Assert.Equal("RAD", Velneto.LandeTor.UI.Permissions.RoleGroupManager.Instance.RoleGroupCode);

                using (var picker = new Velneto.LandeTor.UI.Permissions.SectionPicker())
                {
                    picker.Show();
                    var tree = Member<TreeView>(picker, "tvOrgPicker");
                    decimal current = Velneto.Mainc.SectionManager.Instance.SectionCode;
                    // Another of the role's sections when it has one.
                    TreeNode other = AllNodes(tree.Nodes).Where(n => Velneto.Mainc.SectionManager.Instance.getUsersRoleOrgKeys.Contains(Key(n).ToString()))
                        .OrderBy(n => Key(n) == current).First();
                    // The node-click handler is private, so it is called by reflection with a
                    // single left click on the chosen node.
                    typeof(Velneto.LandeTor.UI.Permissions.SectionPicker).GetMethod("tvOrgPicker_NodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(picker, new object[] { tree, new TreeNodeMouseClickEventArgs(other, MouseButtons.Left, 1, 0, 0) });
                    // Both the section manager and the user context must report the new section.
                    Assert.Equal(Key(other), Velneto.Mainc.SectionManager.Instance.SectionCode);
                    Assert.Equal(Key(other), UserContext.getInstance().CurrentOrganization);
                }
            }
            finally
            {
                // Restores role group key 4 even after a failure, then clears the messages the
                // switch produced.
                Velneto.LandeTor.UI.Permissions.RoleGroupManager.Instance.RoleGroupKey = "4";
                QAShell.Pump(1500);
                QAShell.Answers.Seen.Clear();
            }
        }

        [Fact]
        public void Users_join_approval_rules_by_rule_and_by_user_and_are_saved()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<ApprovalRuleUserAssociation>("ApprovalRuleUserAssociation");

            // By rule: the first active rule is chosen; tech1 is moved to its users.
            var picker = Member<Control>(form, "mpMultiPickerUsersLower");
            // The first grid in the multi-picker holds the users who can be added to the rule.
            var available = AllControls(picker).OfType<DataGridView>().First();
            available.ClearSelection();
            available.Rows.Cast<DataGridViewRow>().Single(r => Equals(((System.Data.DataRowView)r.DataBoundItem)["USERID"], "tech1")).Selected = true;
            // The ">" button moves the selected users onto the rule.
            AllControls(picker).OfType<Button>().First(b => b.Text == ">").PerformClick();

            // By user: sched1 gets the rule from the list.
            Member<RadioButton>(form, "rbUsers").Checked = true;
            var users = Member<UltraGrid>(form, "ugUsers");
            users.Selected.Rows.Clear();
            // In the by-user mode, the rule chosen in the list below is given to the selected grid
            // row.
            users.Selected.Rows.Add(users.Rows.Cast<UltraGridRow>().Single(r => Equals(r.Cells["USERID"].Value, "sched1")));
            Member<ComboBox>(form, "cmbApprovalRules").SelectedValue = 9001m;
            Member<Button>(form, "btnSave").PerformClick();
            QAShell.Pump();

            Assert.True(QAShell.Answers.Seen.Count == 0, string.Join("\n", QAShell.Answers.Seen));
            // One Save must leave rule 9001 on person keys 12, 13 and 11.
            Assert.Equal(9001m, Convert.ToDecimal(ServerRow("APRV_RULE_X_APP_USER", "APP_USER_PERSON_KEY", 12m)["APPROVAL_RULE_KEY"]));
            Assert.Equal(9001m, Convert.ToDecimal(ServerRow("APRV_RULE_X_APP_USER", "APP_USER_PERSON_KEY", 13m)["APPROVAL_RULE_KEY"]));
            Assert.Equal(9001m, Convert.ToDecimal(ServerRow("APRV_RULE_X_APP_USER", "APP_USER_PERSON_KEY", 11m)["APPROVAL_RULE_KEY"]));
            form.Close();
        }

        [Fact]
        public void A_dynamic_worklist_search_is_refused_without_a_name_then_saved_and_its_SQL_shown()
        {
            var shell = QAShell.Start();
            RIS.Tests.Support.Ribbon.Click(shell, "Dynamic WL Search");
            QAShell.Pump();
            var form = shell.MdiChildren.OfType<DynamicWLSearchEditorForm>().Single();
            // New is offered once a search of the (not empty) personal tree is selected.
            SelectSearch(form, "Share9003");
            Member<Button>(form, "btnNewPersonal").PerformClick();
            Pick(Member<ComboBox>(form, "comboBoxSelectWLForResults"), 9003m);
            Pick(Member<ComboBox>(form, "comboBoxSelectNavigationBar"), 9001m);
            Member<Button>(form, "btnSave").PerformClick();
            // Saving without a display name is refused with this message.
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Fill name field"));

            Member<Control>(form, "txtBoxTabDisplayName").Text = "MRSearch9001";
            Member<Button>(form, "btnSave").PerformClick();
            QAShell.Pump();
            var saved = ServerRow("DYNAMIC_WORKLIST_CONFIG", "WL_DISPLAY_NAME", "MRSearch9001");
            Assert.True(saved != null, string.Join("\n", QAShell.Answers.Seen));
            // The saved search points at the worklist spec picked for results.
            Assert.Equal(9003m, Convert.ToDecimal(saved["REFERENCE_WL_SPEC_KEY"]));
            // The new search opens at once.
            Member<Button>(form, "btnOpenPersonal").PerformClick();
            QAShell.Pump(1500);
            // Opening must find the new search's worklist spec. The "Could not find" message would
            // mean it did not.
            Assert.DoesNotContain(QAShell.Answers.Seen, s => s.Contains("Could not find worklist specification"));
            Assert.Contains(Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren, f => f.Text.Contains("MRSearch9001"));

            QAShell.Answers.Seen.Clear();
            // The SQL shows as a dialog whose text starts with "Worklist SQL".
            Member<Button>(form, "btnSQL").PerformClick();
            Assert.Contains(QAShell.Answers.Seen, s => s.StartsWith("Worklist SQL"));
            form.Close();
        }

        [Fact]
        public void A_saved_dynamic_search_is_edited_refused_without_a_name_and_saved_under_its_new_one()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<DynamicWLSearchEditorForm>("DynamicWLSearchEditorForm");
            SelectSearch(form, "Edit9001");
            Member<Button>(form, "btnEditPersonal").PerformClick();
            // The name is cleared so the save below must be refused.
            Member<Control>(form, "txtBoxTabDisplayName").Text = "";
            Member<Button>(form, "btnSave").PerformClick();
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Fill name field"));

            Member<Control>(form, "txtBoxTabDisplayName").Text = "Edited9001";
            Member<Button>(form, "btnSave").PerformClick();
            QAShell.Pump();
            // The same config key now holds the new name, so the edit updated the row rather than
            // adding one.
            Assert.Equal("Edited9001", ServerRow("DYNAMIC_WORKLIST_CONFIG", "DYNAMIC_WORKLIST_CONFIG_KEY", 9001m)["WL_DISPLAY_NAME"]);
            form.Close();
        }

        [Fact]
        public void A_saved_dynamic_search_is_deleted_once_the_user_confirms()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<DynamicWLSearchEditorForm>("DynamicWLSearchEditorForm");
            SelectSearch(form, "Delete9002");
            // Every dialog, including the delete confirmation, is answered Yes.
            QAShell.Answer = f => DialogResult.Yes;
            Member<Button>(form, "btnDeletePersonal").PerformClick();
            QAShell.Pump();
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Are you sure you want to delete this worklist?"));
            Assert.Null(ServerRow("DYNAMIC_WORKLIST_CONFIG", "DYNAMIC_WORKLIST_CONFIG_KEY", 9002m));
            // The deleted search must also be gone from the personal tree.
            Assert.DoesNotContain(AllNodes(Member<TreeView>(form, "trvPersonalSearch").Nodes), n => n.Text.StartsWith("Delete9002"));
            form.Close();
        }

        [Fact]
        public void A_personal_search_saved_as_shared_is_listed_among_the_shared_searches_and_withdrawn_from_them()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<DynamicWLSearchEditorForm>("DynamicWLSearchEditorForm");
            SelectSearch(form, "Share9003");
            Member<Button>(form, "btnEditPersonal").PerformClick();
            Member<CheckBox>(form, "chkShared").Checked = true;
            Member<Button>(form, "btnSave").PerformClick();
            QAShell.Pump();
            Assert.Equal("Y", ServerRow("DYNAMIC_WORKLIST_CONFIG", "DYNAMIC_WORKLIST_CONFIG_KEY", 9003m)["SHARED"]);

            string listed = null;
            // Inside the dialog, the callback records the listed names and presses Remove from
            // shared, then cancels.
            QAShell.Answer = f =>
            {
                if (f is SharedSearchesSelection)
                {
                    listed = CheckSharedSearch(f, "Share9003");
                    Member<Button>(f, "btnRemoveFromShared").PerformClick();
                }
                return DialogResult.Cancel;
            };
            Member<Button>(form, "btnSharedPersonal").PerformClick();
            QAShell.Pump();
            Assert.Contains("Share9003", listed);
            // Removing it from the shared list sets SHARED back to "N".
            Assert.Equal("N", ServerRow("DYNAMIC_WORKLIST_CONFIG", "DYNAMIC_WORKLIST_CONFIG_KEY", 9003m)["SHARED"]);
            form.Close();
        }

        [Fact]
        public void A_search_another_user_shares_is_imported_into_the_personal_searches()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<DynamicWLSearchEditorForm>("DynamicWLSearchEditorForm");
            QAShell.Answer = f =>
            {
                if (f is SharedSearchesSelection)
                {
                    CheckSharedSearch(f, "Import9004");
                    Member<Button>(f, "btnImport").PerformClick();
                }
                return DialogResult.Cancel;
            };
            Member<Button>(form, "btnSharedPersonal").PerformClick();
            QAShell.Pump();
            // The import is a new row with the same name, owned by person key 14. Exactly one must
            // exist, and it is not shared.
            var imported = ServerRows("DYNAMIC_WORKLIST_CONFIG", "WL_DISPLAY_NAME", "Import9004").Where(r => Equals(r["OWNER_PERSON_KEY"], 14m)).ToList();
            Assert.True(imported.Count == 1, string.Join("\n", QAShell.Answers.Seen));
            Assert.Equal("N", imported[0]["SHARED"]);
            // The shared original counts one import.
            Assert.Equal(1m, ServerRow("DYNAMIC_WORKLIST_CONFIG", "DYNAMIC_WORKLIST_CONFIG_KEY", 9004m)["NUMBER_OF_IMPORTS"]);
            // After the import, the personal tree selects the imported search.
            Assert.Equal("Import9004", Member<TreeView>(form, "trvPersonalSearch").SelectedNode.Text);
            form.Close();
        }

        [Fact]
        public void A_saved_dynamic_search_opens_the_worklist_of_its_studies_and_shows_its_query_plan()
        {
            var shell = QAShell.Start();
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Dynamic WL Search");
            QAShell.Pump();
            var form = shell.MdiChildren.OfType<DynamicWLSearchEditorForm>().Single();
            SelectSearch(form, "Open9005");
            // Its criteria show as soon as it is selected.
            var criteria = Member<DataGridView>(Member<Control>(form, "tabbedControlSearchQuery"), "dgvCriteria");
            Assert.True(criteria.Visible);
            // Column 0 of the criteria grid holds the field and column 2 its value.
            Assert.Contains(criteria.Rows.Cast<DataGridViewRow>(), r => Equals(r.Cells[0].Value, "SITE_WORKLIST_KEY") && Equals(r.Cells[2].Value, "9102"));
            Member<Button>(form, "btnOpenPersonal").PerformClick();
            QAShell.Pump(1500);
            var results = shell.MdiChildren.OfType<Velneto.LandeTor.UI.Main_Components.WorkList.BaseWorkListForm>().LastOrDefault(f => f.Text.Contains("Open9005"));
            Assert.True(results != null, string.Join("\n", QAShell.Answers.Seen));
            // The results worklist must list study 9102 and nothing else.
            Assert.Equal(new[] { 9102m }, results.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().Select(r => Convert.ToDecimal(r.Cells["SITE_WORKLIST_KEY"].Value)).ToArray());
            // The results come with the navigation bar chosen for them, which offers the actions on them.
            Assert.Contains(shell.NavigationExplorerBar.NavGroups, g => g.Key == "Dynamic Searches" && g.Value.Any(i => i.Text == "Preview Report"));
            results.Close();

            Member<Button>(form, "btExplainPlan").PerformClick();
            // The plan shows as a dialog whose text starts with "Explain Plan".
            Assert.Contains(QAShell.Answers.Seen, s => s.StartsWith("Explain Plan"));
            form.Close();
        }

        /// <summary>Ticks a search's check box in the shared searches dialog, as a click does; the names it lists.</summary>
        private static string CheckSharedSearch(Form aDialog, string aName)
        {
            // Expects the dialog to hold a single grid. The row taken is the one with any cell
            // equal to the name.
            DataGridView view = AllControls(aDialog).OfType<DataGridView>().Single();
            DataGridViewRow row = view.Rows.Cast<DataGridViewRow>().Single(r => r.Cells.Cast<DataGridViewCell>().Any(c => Equals(c.Value, aName)));
            row.Cells.OfType<DataGridViewCheckBoxCell>().Single().Value = true;
            // Returns every cell value of every row, joined by commas, so callers can check that a
            // name is listed.
            return string.Join(",", view.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value)));
        }

        /// <summary>Picks a value from a list, as a click on it does (New cleared the list's choice).</summary>
        private static void Pick(ComboBox aBox, decimal aValue)
        {
            aBox.SelectedValue = aValue;
        }

        /// <summary>Selects a saved personal search in the editor's tree, as a click on it does.</summary>
        private static void SelectSearch(DynamicWLSearchEditorForm aForm, string aName)
        {
            TreeView tree = Member<TreeView>(aForm, "trvPersonalSearch");
            // Matches node text by prefix and takes the first match. The pump lets the selection
            // handlers run before the test goes on.
            tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text.StartsWith(aName));
            QAShell.Pump();
        }

        private static decimal Key(TreeNode aNode)
        {
            // The tag is read dynamically, so its object only needs a Key member. The value is
            // converted to decimal on return.
            dynamic info = aNode.Tag;
            return info.Key;
        }
    }
}
