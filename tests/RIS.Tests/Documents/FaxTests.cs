/*
 * Sends a report by fax from the shell and checks the send in the patient's distribution history.
 * ShellOnSignedStudy, also used by other test classes, logs in a radiologist, shows the shell and
 * then overwrites its context with fixed keys of the signed seed study, so later shell actions act
 * on that study. The fax test types a number with stray letters into the SendFax dialog. It then
 * opens the modal history form and, while that form is up, pages its diagnostic report rows so
 * they can be searched for the faxed number.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution;
using Velneto.LandeTor.UI.Main_Components.Fax;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class FaxTests
    {
        /// <summary>Logs in and shows the shell with the signed seed study (PPS 705) as its context.</summary>
        internal static RISShellView ShellOnSignedStudy()
        {
            Velneto.LandeTor.r2Common.Utils.FirstTimeLoginInfo.ConfigurationURL = "http://localhost/RIS/Service.asmx";
            Session.LoginAs(Session.Radiologist);
            RISShellView shell = RISShellView.getInstance();
            // The role's first worklist opens with the shell; whatever it has to say is answered.
            using (new Dialogs())
            {
                if (!shell.Visible)
                {
                    shell.Show();
                }
                // Waiting on a condition that is never true runs until the timeout, which lets the
                // worklist load and raise its messages while the Dialogs scope still answers them.
                RIS.Tests.Messaging.IMServerProcess.Until(() => false, 3);
            }
            // The context is set only after the worklist has loaded, so the actions that follow
            // use these keys rather than any row the worklist picked.
            shell.CurrentContext = new RISContext { PPSKEY = 705, StatusKey = 8, SiteWorklistKey = 905, PatientPK = 205, OrderID = 405, SPSID = 605, ReportKey = 805 };
            return shell;
        }

        [Fact]
        public void A_report_is_faxed_by_number_without_the_letters_typed_and_shows_in_the_distribution_history()
        {
            RISShellView shell = ShellOnSignedStudy();
            using (new Dialogs(f =>
            {
                SendFax fax = f as SendFax;
                if (fax != null)
                {
                    // The history is expected to record this input as 555124,7: the letter and the
                    // dash are gone, and the comma is kept.
                    Member<MaskedTextBox>(fax, "txtPhone").Text = "555-12a4,7";
                    Member<Button>(fax, "btnSend").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                ShellActionFactory.getAction("Action=ReportAction;FormName=SendFax").DoAction();
            }

            // The patient's distribution history window (modal): the diagnostic reports it pages through.
            PatientDistributionHistoryController history = PatientDistributionHistoryController.getInstance();
            PagedDataContainer page = null;
            using (new Dialogs(f =>
            {
                if (f is PatientDistributionHistoryForm)
                {
                    // The history form is modal, so its rows must be fetched from inside the
                    // callback while it is open; empty filter and sort lists apply no filter and
                    // no ordering.
                    page = history.getDiagnosticReportsDistributionHistory(new List<PagedFilter>(), new List<PagedSort>());
                }
                return DialogResult.OK;
            }))
            {
                history.Init(shell.CurrentContext, "DR", true);
            }
            // page stays null if the history form never showed, and this line then throws instead
            // of asserting.
            Assert.Contains(page.DataSet.Tables[0].Rows.Cast<DataRow>(), r => (string)r["SEND_TO"] == "555124,7" && (string)r["DELIVERY_METHOD_NAME"] == "Fax");
        }
    }
}
