/*
 * Runs the report distribution paths (print, fax, e-mail, preview and the bulk queue) from the
 * Signed worklist as a radiologist, and checks the messages shown and the distribution history
 * written. Each test first sets the user's default printer with DefaultPrinter, then selects
 * studies with Signed, then calls Distribute with a handler for the form it expects. History reads
 * the audit rows of a study through the history form, and the tests look in them for the recipient
 * and delivery method. Dialogs answers the forms and messages that open and records their text in
 * Seen.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.DefaultPrintersManagement;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class ReportDistributionTests
    {
        /// <summary>The distribution audit rows of the signed seed study.</summary>
        internal static List<DataRow> History(RISContext aContext)
        {
            PatientDistributionHistoryController history = PatientDistributionHistoryController.getInstance();
            List<DataRow> rows = null;
            // The rows are read while the history form is up; if it never opens, History returns
            // null.
            using (new Dialogs(f =>
            {
                if (f is PatientDistributionHistoryForm)
                {
                    // Empty filter and sort lists ask for the rows unfiltered and in their default
                    // order.
                    rows = history.getDiagnosticReportsDistributionHistory(new List<PagedFilter>(), new List<PagedSort>()).DataSet.Tables[0].Rows.Cast<DataRow>().ToList();
                }
                return DialogResult.OK;
            }))
            {
                history.Init(aContext, "DR", true);
            }
            return rows;
        }

        /// <summary>Picks the user's default printer under Tools, Default Printers (by the name shown there).</summary>
        private static void DefaultPrinter(string aName)
        {
            RISShellView shell = WorklistTab.Shell(Session.Radiologist);
            using (new Dialogs(f =>
            {
                if (f is DefaultPrintersSettings)
                {
                    ComboBox printers = Member<ComboBox>(f, "cboServerPrinter");
                    // Finds the row whose NAME_IN_RIS equals the shown name. With no match
                    // FindIndex gives -1, which leaves the combo box with nothing selected.
                    printers.SelectedIndex = printers.Items.Cast<DataRowView>().ToList().FindIndex(r => (string)r["NAME_IN_RIS"] == aName);
                    Member<Button>(f, "btnOK").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                Member<UltraToolbarsManager>(shell, "ultraToolbarsManager1").Tools["Default Printers"].PerformClick();
            }
        }

        /// <summary>The Signed WL with the studies' rows selected.</summary>
        private static BaseWorkListForm Signed(params decimal[] aSPSIDs)
        {
            BaseWorkListForm worklist = WorklistTab.Open("Signed WL", Session.Radiologist);
            WorklistTab.Select(worklist, aSPSIDs);
            return worklist;
        }

        /// <summary>Launches Distribute Report on the selected rows; the dialog it opens is handled, whatever it says over itself kept.</summary>
        private static List<string> Distribute<T>(System.Action<T> aHandle) where T : Form
        {
            List<string> seen = new List<string>();
            // Only a form of type T is handed to aHandle; every other form just gets OK.
            using (Dialogs outer = new Dialogs(f =>
            {
                T form = f as T;
                if (form != null)
                {
                    // A fresh Dialogs around the handler catches the messages raised by its
                    // clicks, so they come first in the list and are not lost to the outer
                    // handler.
                    using (Dialogs inner = new Dialogs())
                    {
                        aHandle(form);
                        seen.AddRange(inner.Seen);
                    }
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Distribute Report");
                // The outer messages are added after Launch returns, so they follow those from the
                // handler.
                seen.AddRange(outer.Seen);
            }
            return seen;
        }

        [Fact]
        public void Without_a_default_printer_distribute_report_says_that_no_printer_is_found()
        {
            // The workstation entry leaves the user without a server printer, so automatic
            // printing has no target.
            DefaultPrinter("(Workstation default printer)");
            Signed(605m);
            List<string> seen = Distribute<SingleDiagnosticReportDistributionForm>(f => { });
            Assert.Contains(seen, s => s.Contains("no printer found for auto printing"));
            Assert.DoesNotContain(seen, s => s.Contains("NullReferenceException"));
        }

        [Fact]
        public void The_fax_option_offers_the_referring_physicians_fax_number_and_faxes_the_report_to_it()
        {
            DefaultPrinter("Reception");
            BaseWorkListForm worklist = Signed(605m);
            string offered = null;
            List<string> seen = Distribute<SingleDiagnosticReportDistributionForm>(form =>
            {
                Member<RadioButton>(form, "rdbFax").Checked = true;
                offered = Member<TextBox>(Member<FaxControl>(form, "ctrlFax"), "txtReferringPhysician").Text;
                Member<Button>(form, "btnDistribute").PerformClick();
            });
            // Entries starting with the dialog's own title are the dialog itself; any other entry
            // is a message that should not have appeared.
            Assert.Empty(seen.Where(s => !s.StartsWith("Single Diagnostic Report Distribution")));
            Assert.Equal("555-0102030", offered);
            // The number is offered as "555-0102030" and stored as "5550102030", with the dash
            // removed.
            Assert.Contains(History(worklist.CurrentContext), r => (string)r["SEND_TO"] == "5550102030" && (string)r["DELIVERY_METHOD_NAME"] == "Fax");
        }

        [Fact]
        public void Ticking_preview_shows_the_report_in_the_distribution_dialog()
        {
            DefaultPrinter("Reception");
            Signed(5009m);
            string shown = null;
            List<string> seen = Distribute<SingleDiagnosticReportDistributionForm>(form =>
            {
                Member<CheckBox>(form, "cbxPreview").Checked = true;
                // The preview document is read as text; with no preview system, shown stays null
                // and the Contains below fails.
                shown = form.PreviewReportingSystem == null ? null : form.PreviewReportingSystem.Document as string;
            });
            Assert.Empty(seen.Where(s => !s.StartsWith("Single Diagnostic Report Distribution")));
            Assert.Contains("Findings:", shown);
        }

        [Fact]
        public void A_report_is_e_mailed_from_the_distribution_dialog_after_a_try_without_a_recipient()
        {
            DefaultPrinter("Reception");
            BaseWorkListForm worklist = Signed(605m);
            List<string> seen = Distribute<SingleDiagnosticReportDistributionForm>(form =>
            {
                Member<RadioButton>(form, "rdbEmail").Checked = true;
                EmailControl email = Member<EmailControl>(form, "ctrlEmail");
                Member<RadioButton>(email, "rdbSearch").Checked = true;
                Member<Button>(form, "btnDistribute").PerformClick();
                // The condition is never true, so this only pumps messages for 300 ms and lets the
                // warning from the empty send be handled before the address is typed.
                Session.PumpUntil(() => false, 300);
                Member<TextBox>(email, "tbsEmail").Text = "dr.cc8002@example.org";
                Member<Button>(form, "btnDistribute").PerformClick();
            });
            Assert.Contains(seen, s => s.Contains("No Email address selected"));
            Assert.Contains(History(worklist.CurrentContext), r => (string)r["SEND_TO"] == "dr.cc8002@example.org" && (string)r["DELIVERY_METHOD_NAME"] == "Email");
        }

        [Fact]
        public void E_mail_for_a_report_whose_order_names_no_requesting_physician_opens_with_no_address()
        {
            DefaultPrinter("Reception");
            BaseWorkListForm worklist = Signed(605m);
            Velneto.LandeTor.Datastore.RISDataStore store = Velneto.LandeTor.Datastore.RISDataStore.getInstance();
            OrderDetail order = store.getOrderDetailsByReportKey(worklist.CurrentContext.ReportKey);
            decimal requester = order.ORDERS[0].REQUESTED_BY_RESOURCE_ID_KEY;
            // The order loses its requester, and orderUpdated stores that change, so the
            // distribution dialog reads an order without one.
            order.ORDERS[0].SetREQUESTED_BY_RESOURCE_ID_KEYNull();
            store.orderUpdated(new DataSetContainer { orderDetail = order });
            try
            {
                string offered = null;
                List<string> seen = Distribute<SingleDiagnosticReportDistributionForm>(form =>
                {
                    Member<RadioButton>(form, "rdbEmail").Checked = true;
                    offered = Member<EmailControl>(form, "ctrlEmail").ReferringPhysician;
                });
                Assert.Empty(seen.Where(s => !s.StartsWith("Single Diagnostic Report Distribution")));
                // No requester must give an empty string, not null.
                Assert.Equal(string.Empty, offered);
            }
            finally
            {
                // The order is read again before the saved key is put back, so later tests find
                // the seed requester.
                order = store.getOrderDetailsByReportKey(worklist.CurrentContext.ReportKey);
                order.ORDERS[0].REQUESTED_BY_RESOURCE_ID_KEY = requester;
                store.orderUpdated(new DataSetContainer { orderDetail = order });
            }
        }

        [Fact]
        public void Three_reports_are_printed_through_the_bulk_queue_which_pauses_starts_and_closes()
        {
            DefaultPrinter("Reception");
            Signed(5003m, 5007m, 5009m);
            List<RISContext> studies = RISShellView.getInstance().CurrentContexts.ToList();
            // OK on the options form queues the three selected reports.
            Distribute<AddBulkDiagnosticReportsForm>(options => Member<Button>(options, "btnOK").PerformClick());
            // The progress label must reach "Processed 3 of 3, failed 0" before the queue's
            // buttons are tried.
            Assert.True(Session.PumpUntil(() => Application.OpenForms.OfType<BulkDiagnosticReportDistributionForm>().Any(f => Member<Label>(f, "lblProgress").Text.StartsWith("Processed 3 of 3, failed 0"))));
            BulkDiagnosticReportDistributionForm queue = Application.OpenForms.OfType<BulkDiagnosticReportDistributionForm>().Single();
            Member<Button>(queue, "btnPause").PerformClick();
            Member<Button>(queue, "btnStart").PerformClick();
            Member<Button>(queue, "btnClose").PerformClick();
            Assert.True(Session.PumpUntil(() => queue.IsDisposed));
            // Every study that was queued must have a history row sent to the Reception printer.
            Assert.All(studies, c => Assert.Contains(History(c), r => (string)r["SEND_TO"] == "Reception printer"));
        }
    }
}
