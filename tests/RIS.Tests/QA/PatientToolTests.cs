/*
 * Drives the patient tools against the seeded test server: the patient log of an edited order, the
 * link manager, sending a report by EDI, transaction history and report text search. Each test
 * starts the shell, opens a screen from the navigation launcher or a worklist row, and clicks
 * private buttons found through Member. It then checks the messages recorded in
 * QAShell.Answers.Seen and the rows the server wrote, read back through ServerRows. Modal forms
 * are handled by QAShell.Answer, a callback that is given each shown form and returns its dialog
 * result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;
using Velneto.LandeTor.UI.Main_Components.PatientLog;
using Velneto.LandeTor.UI.Main_Components.TextSearch;
using Velneto.LandeTor.UI.Main_Components.TransactionHistory;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.QA
{
    public class PatientToolTests : QATest
    {
        [Fact]
        public void The_patient_log_of_an_edited_order_refuses_an_empty_comment_then_adds_one()
        {
            QAShell.Start();
            // The order of the exam done study 603 (Cruz, Carla), from its worklist row's Edit Order item.
            var order = RIS.Tests.Patients.Screens.RowAction<Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareEditOrder>("Exam Done WL", RIS.Tests.Support.Session.Administrator, 603m, "Edit Order");
            QAShell.Pump();
            // Set inside the callback, which runs while the log is shown, and read only after the
            // pump below.
            bool refused = false;
            QAShell.Answer = f =>
            {
                // Any other form shown in the meantime just gets OK.
                if (f is PatientLogForm)
                {
                    // The log's own message boxes are answered while it is open.
                    using (var inner = new RIS.Tests.Support.Dialogs())
                    {
                        // New, then Save with an empty comment box, must bring up the refusal,
                        // which inner records; then a comment is typed and saved again.
                        Member<Button>(f, "btnNew").PerformClick();
                        Member<Button>(f, "btnSave").PerformClick();
                        refused = inner.Seen.Any(m => m.Contains("Comments must be entered"));
                        Member<Control>(f, "rtbComments").Text = "Called the patient 9001";
                        Member<Button>(f, "btnSave").PerformClick();
                    }
                }
                return DialogResult.OK;
            };
            ((Infragistics.Win.Misc.UltraButton)typeof(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareEditOrder).GetField("btnPatientLog", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(order)).PerformClick();
            QAShell.Pump();
            Assert.True(refused, string.Join("\n", QAShell.Answers.Seen));
            // Any column of the rows with PATIENT_PERSON_KEY 203m may hold the text, so the check
            // does not depend on the comment column's name.
            Assert.Contains(ServerRows("PATIENT_LOG_COMMENT", "PATIENT_PERSON_KEY", 203m),
                r => r.Table.Columns.Cast<System.Data.DataColumn>().Any(c => Equals(r[c], "Called the patient 9001")));
            order.Close();
        }

        [Fact]
        public void The_link_manager_links_a_candidate_of_the_same_patient_and_closes_leaving_the_program_running()
        {
            QAShell.Start();
            // The study is selected in a worklist, as the user does: saving refreshes the worklists, and a refreshed
            // worklist's selection becomes the shell's context again (another one closes the manager as a context switch).
            QAShell.OpenSeedQAList(9101);
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Link Studies");
            QAShell.Pump(1000);
            // LastOrDefault rather than Single, so that a missing form becomes the assertion
            // failure below, which lists the recorded messages.
            LinkForm form = Application.OpenForms.OfType<LinkForm>().LastOrDefault();
            Assert.True(form != null, string.Join("\n", QAShell.Answers.Seen));
            Assert.DoesNotContain(QAShell.Answers.Seen, s => s.Contains("error while retrieving"));
            // Each candidate shows the columns the manager lists, so that the studies can be told apart.
            var candidates = Member<UltraGrid>(Member<Velneto.LandeTor.UI.Main_Components.Base.PagedUltraGrid>(form, "ugLinkCandidates"), "ugGrid");
            Assert.All(new[] { "PERFORMED_DATE", "STATUS", "PROCEDURE_DESCRIPTION", "PACS_ACCESSION_NUMBER" }, c => Assert.False(candidates.DisplayLayout.Bands[0].Columns[c].Hidden));
            // The row count must equal the number of distinct non-empty date and accession
            // strings: 3 rows with only 2 distinct strings, or a row with both cells empty, fail.
            Assert.Equal(candidates.Rows.Count, candidates.Rows.Cast<UltraGridRow>().Select(r => r.Cells["PERFORMED_DATE"].Text + r.Cells["PACS_ACCESSION_NUMBER"].Text).Where(t => t.Length > 0).Distinct().Count());

            // Checks candidate 9102 and saves; the link is then read back from LINKED_REPORT by
            // that PPS_KEY.
            form.CheckUncheckLink(true, "9102");
            Member<Button>(form, "btnSave").PerformClick();
            QAShell.Pump(1000);
            Assert.True(ServerRows("LINKED_REPORT", "PPS_KEY", 9102m).Length > 0, string.Join("\n", QAShell.Answers.Seen));
            // Saving must close the form and clear the controller's reference to it, without a
            // context-switch message, while the shell stays open.
            Assert.DoesNotContain(QAShell.Answers.Seen, s => s.Contains("context switch"));
            Assert.True(form.IsDisposed);
            Assert.Null(LinkController.getInstance().LinkForm);
            Assert.False(Velneto.LandeTor.UI.Views.RISShellView.getInstance().IsDisposed);
        }

        [Theory]
        [InlineData("Send Report by EDI")]
        [InlineData("Send Report by EDI to Organization")]
        public void A_report_is_sent_by_EDI_to_the_chosen_recipient_once_one_is_chosen(string aItem)
        {
            QAShell.Start();
            // The signed seed study with its report.
            QAShell.Select(905);
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch(aItem);
            QAShell.Pump();
            var form = Application.OpenForms.OfType<Velneto.LandeTor.UI.Main_Components.Edi.SendEdi>().Single();
            Button send = form.Controls.OfType<Button>().Single(b => b.Text == "Send");
            // Clicked first with no recipient chosen, which must be refused with a message and
            // leave the form open.
            send.PerformClick();
            Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Please choose the recipient"));

            var recipients = Member<ComboBox>(form, "cboRecipients");
            recipients.SelectedIndex = 0;
            // The recipient item's public Key field is read by reflection, and that value must
            // come back as SEND_TO in the audit.
            string key = recipients.SelectedItem.GetType().GetField("Key").GetValue(recipients.SelectedItem).ToString();
            send.PerformClick();
            QAShell.Pump();
            Assert.True(form.IsDisposed);
            Assert.Contains(ServerRows("REPORT_DISTRIBUTION_AUDIT", "PPS_KEY", 705m), r => Equals(r["DELIVERY_METHOD_NAME"], "EDI") && Equals(r["SEND_TO"], key));
        }

        [Fact]
        public void The_link_manager_unlinks_a_linked_study_once_it_is_unchecked()
        {
            QAShell.Start();
            // The first round links and the second unlinks, reopening the list and the manager
            // each time; the link made in one round is what the next round removes.
            foreach (bool link in new[] { true, false })
            {
                QAShell.OpenSeedQAList(9101);
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Link Studies");
                QAShell.Pump(1000);
                LinkForm form = Application.OpenForms.OfType<LinkForm>().Last();
                form.CheckUncheckLink(link, "9103");
                Member<Button>(form, "btnSave").PerformClick();
                QAShell.Pump(1000);
                // Comparison binds before equality, so this reads link == (count > 0): a link row
                // must exist exactly when the round linked.
                Assert.True(link == ServerRows("LINKED_REPORT", "PPS_KEY", 9103m).Length > 0, link + ": " + string.Join("\n", QAShell.Answers.Seen));
                // The worklist shows the study in the link group (its LINKED_ID) while it is linked.
                Assert.Equal(link, ServerRow("SITE_WORKLIST", "SITE_WORKLIST_KEY", 9103m)["LINKED_ID"] != DBNull.Value);
            }
        }

        [Fact]
        public void Transaction_history_lists_the_audit_trail_of_the_study_selected_in_the_worklist_and_copies_the_selected_rows()
        {
            QAShell.Start();
            QAShell.OpenSeedQAList(9101);
            // Both stay at -1 and null if the history form never shows, and the assertions then
            // report that.
            int rows = -1;
            string copied = null;
            QAShell.Answer = f =>
            {
                if (f is TransactionHistory)
                {
                    var grid = Member<UltraGrid>(f, "ugridTransHistory");
                    rows = grid.Rows.Count;
                    // Clears, then selects every row, so Copy puts the whole trail on the
                    // clipboard.
                    grid.Selected.Rows.Clear();
                    grid.Selected.Rows.AddRange(grid.Rows.Cast<UltraGridRow>().ToArray());
                    Member<ToolStripButton>(f, "btnCopy").PerformClick();
                    copied = Clipboard.GetText();
                    // The workbook is written and handed to Excel (none here: the export cleans up after itself).
                    Member<ToolStripButton>(f, "btnExportToExcel").PerformClick();
                }
                return DialogResult.OK;
            };
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Transaction History");
            QAShell.Pump();
            // At least two entries, and the copied text must hold both the dictated and the
            // performed event.
            Assert.True(rows >= 2, "rows: " + rows + "\n" + string.Join("\n", QAShell.Answers.Seen));
            Assert.Contains("Study dictated", copied);
            Assert.Contains("Study performed", copied);
        }

        [Fact]
        public void Transaction_history_lists_a_trail_whose_integrity_check_covers_only_some_of_its_rows()
        {
            QAShell.Start();
            // The server checked the first entry of study 9101's trail (9001), not the second.
            System.Type type = typeof(Velneto.LandeTor.UI.Views.RISShellView).Assembly.GetType("RISServer.ServerDatabase");
            object db = Member<object>(type, "Instance");
            // One passing check for audit entry 9001 of PPS 9101, so only part of the trail is
            // covered.
            type.GetMethod("Insert").Invoke(db, new object[] { "AUDIT_CHECK", new System.Collections.Generic.Dictionary<string, object> { { "AUDIT_LOG_KEY", 9001m }, { "PASSED_CHECK", "True" }, { "PPS_KEY", 9101m } } });
            try
            {
                QAShell.OpenSeedQAList(9101);
                int rows = -1;
                QAShell.Answer = f =>
                {
                    if (f is TransactionHistory)
                    {
                        rows = Member<UltraGrid>(f, "ugridTransHistory").Rows.Count;
                    }
                    return DialogResult.OK;
                };
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Transaction History");
                QAShell.Pump();
                // The trail must still list both entries, not only the checked one.
                Assert.True(rows >= 2, "rows: " + rows + "\n" + string.Join("\n", QAShell.Answers.Seen));
            }
            finally
            {
                // Removes the inserted check even when an assertion fails, so later tests see the
                // seeded trail unchanged.
                type.GetMethod("Delete").Invoke(db, new object[] { "AUDIT_CHECK", "AUDIT_LOG_KEY", new object[] { 9001m } });
            }
        }

        [Fact]
        public void Text_search_refuses_a_search_without_criteria_then_finds_a_report_by_its_text_and_opens_the_results()
        {
            var shell = QAShell.Start();
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Report Text Search");
            QAShell.Pump();
            var form = shell.MdiChildren.OfType<TextSearch>().Single();
            // A TextBoxInput is the name prompt for saved criteria and gets the filter's name;
            // every other prompt gets Yes.
            QAShell.Answer = f =>
            {
                var name = f as TextBoxInput;
                if (name != null)
                {
                    name.textBox1.Text = "Pneumothorax 9001";
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            };
            try
            {
                // A new search saved with no criteria must be refused.
                Member<Button>(form, "btnNewSearch").PerformClick();
                Member<Button>(form, "btnSaveCriteria").PerformClick();
                Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Please fill in at least one search criteria"));

                // Saved first, then run: the save's check of the fields leaves the panels as they were.
                Member<Control>(form, "txtReportText").Text = "pneumothorax";
                Member<Button>(form, "btnSaveCriteria").PerformClick();
                Member<Button>(form, "btnSearch").PerformClick();
                QAShell.Pump(1500);
            }
            finally
            {
                // Puts back a plain OK answer, so later dialogs are not given Yes or a filter
                // name.
                QAShell.Answer = f => DialogResult.OK;
            }
            // The results open as a worklist child whose title holds the saved filter's name;
            // LastOrDefault leaves a null for the assertion to report.
            var results = Velneto.LandeTor.UI.Views.RISShellView.getInstance().MdiChildren.OfType<BaseWorkListForm>().LastOrDefault(f => f.Text.Contains("Pneumothorax 9001"));
            Assert.True(results != null, string.Join("\n", QAShell.Answers.Seen));
            // The seed reports with the word (5009, and the conferences' 5606), none of the others.
            Assert.Equal(new[] { 5009m, 5606m }, results.WorkListControl.ultraGrid1.Rows.Cast<UltraGridRow>().Select(r => Convert.ToDecimal(r.Cells["REPORT_KEY"].Value)).OrderBy(k => k).ToArray());
            // The results' navigation bar (and so their right-click menu) offers the actions.
            Assert.Contains(shell.NavigationExplorerBar.NavGroups.SelectMany(g => g.Value), i => i.Text == "Preview Report");
            results.Close();
            form.Close();
        }

        [Fact]
        public void Text_search_saves_a_new_filter_with_its_typed_text_when_another_filter_is_selected_leaving_that_one_as_saved()
        {
            var shell = QAShell.Start();
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Report Text Search");
            QAShell.Pump();
            var form = shell.MdiChildren.OfType<TextSearch>().Single();
            // Captured by the callback, so setting it again below names the second filter.
            string name = "Lungs 9002";
            QAShell.Answer = f =>
            {
                var box = f as TextBoxInput;
                if (box != null)
                {
                    box.textBox1.Text = name;
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            };
            try
            {
                Member<Button>(form, "btnNewSearch").PerformClick();
                Member<Control>(form, "txtReportText").Text = "pneumothorax";
                Member<Button>(form, "btnSaveCriteria").PerformClick();
                // A second, new filter with its own text; then the first one is clicked.
                name = "Pleura 9002";
                Member<Button>(form, "btnNewSearch").PerformClick();
                Member<Control>(form, "txtReportText").Text = "effusion";
                var grid = Member<DataGridView>(form, "gridFiltersList");
                // Making a cell of the first filter's row current selects that filter, which must
                // save the second, unsaved filter with its text and leave the first as it was.
                grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => Equals(r.Cells[1].Value, "Lungs 9002")).Cells[1];
                QAShell.Pump();
            }
            finally
            {
                QAShell.Answer = f => DialogResult.OK;
            }
            // Read straight from the data store for the current user, not from the form.
            var saved = Velneto.LandeTor.Datastore.RISDataStore.getInstance().ReportSearchGetUserCriterias(Velneto.LandeTor.r2Common.Utils.UserContext.getInstance().userPersonKey);
            // Joins every criterion value of the named filter, treating a null value list as
            // empty; Single fails on a missing or duplicated name.
            Func<string, string> text = n => string.Join(",", saved.Single(s => s.Name == n).Criterias.SelectMany(c => c.Values ?? new object[0]));
            Assert.Contains("pneumothorax", text("Lungs 9002"));
            Assert.Contains("effusion", text("Pleura 9002"));
            form.Close();
        }
    }
}
