using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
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
            using (new Dialogs(f =>
            {
                if (f is PatientDistributionHistoryForm)
                {
                    rows = history.getDiagnosticReportsDistributionHistory(new List<PagedFilter>(), new List<PagedSort>()).DataSet.Tables[0].Rows.Cast<DataRow>().ToList();
                }
                return DialogResult.OK;
            }))
            {
                history.Init(aContext, "DR", true);
            }
            return rows;
        }

        [Fact]
        public void A_report_is_e_mailed_from_the_distribution_dialog_after_a_try_without_a_recipient()
        {
            RISShellView shell = FaxTests.ShellOnSignedStudy();
            // The dialog starts on the user's default printer (Tools, Default Printers): a server printer here.
            UserPreferenceContainer.getInstance().ServerPrinterName = "Reception printer";
            List<string> seen = new List<string>();
            using (new Dialogs(f =>
            {
                SingleDiagnosticReportDistributionForm form = f as SingleDiagnosticReportDistributionForm;
                if (form != null)
                {
                    Member<RadioButton>(form, "rdbEmail").Checked = true;
                    EmailControl email = Member<EmailControl>(form, "ctrlEmail");
                    Member<RadioButton>(email, "rdbSearch").Checked = true;
                    // The message boxes the dialog shows over itself are answered by a timer of their own.
                    using (Dialogs inner = new Dialogs())
                    {
                        Member<Button>(form, "btnDistribute").PerformClick();
                        Session.PumpUntil(() => inner.Seen.Count > 0, 5000);
                        Member<TextBox>(email, "tbsEmail").Text = "dr.cc8002@example.org";
                        Member<Button>(form, "btnDistribute").PerformClick();
                        seen.AddRange(inner.Seen);
                    }
                }
                return DialogResult.OK;
            }))
            {
                ShellActionFactory.getAction("Action=DiagnosticReports;DefaultDeliveryMethodCode=P;ShowCarbonCopy=True").DoAction();
            }
            Assert.Contains(seen, s => s.Contains("No Email address selected"));
            Assert.Contains(History(shell.CurrentContext), r => (string)r["SEND_TO"] == "dr.cc8002@example.org" && (string)r["DELIVERY_METHOD_NAME"] == "Email");
        }

        [Fact]
        public void Two_reports_are_faxed_through_the_bulk_queue_which_pauses_starts_and_closes()
        {
            RISShellView shell = FaxTests.ShellOnSignedStudy();
            RISContext other = new RISContext { PPSKEY = 704, StatusKey = 6, SiteWorklistKey = 904, PatientPK = 204, OrderID = 404, SPSID = 604, ReportKey = 804 };
            shell.CurrentContexts = new List<RISContext> { shell.CurrentContext, other };
            using (new Dialogs(f =>
            {
                AddBulkDiagnosticReportsForm options = f as AddBulkDiagnosticReportsForm;
                if (options != null)
                {
                    Member<RadioButton>(options, "rdbFax").Checked = true;
                    Member<MaskedTextBox>(Member<object>(options, "ctrlFax"), "txtPhone").Text = "555-8003";
                    Member<Button>(options, "btnOK").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                ShellActionFactory.getAction("Action=DiagnosticReports;DefaultDeliveryMethodCode=F").DoAction();
                Assert.True(Session.PumpUntil(() => Application.OpenForms.OfType<BulkDiagnosticReportDistributionForm>().Any(f => Member<Label>(f, "lblProgress").Text.StartsWith("Processed 2 of 2"))));
            }
            BulkDiagnosticReportDistributionForm queue = Application.OpenForms.OfType<BulkDiagnosticReportDistributionForm>().Single();
            Member<Button>(queue, "btnPause").PerformClick();
            Member<Button>(queue, "btnStart").PerformClick();
            Member<Button>(queue, "btnClose").PerformClick();
            Assert.True(Session.PumpUntil(() => queue.IsDisposed));
            Assert.Contains(History(shell.CurrentContext), r => (string)r["SEND_TO"] == "5558003");
            Assert.Contains(History(other), r => (string)r["SEND_TO"] == "5558003");
        }
    }
}
