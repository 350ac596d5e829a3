/*
 * Drives the letter features end to end through the running shell and checks their results in the
 * archive, the bulk letter queue and the messages the dialogs show. Dialogs answers each form or
 * message box that opens during a call, records the text it saw in Seen, and returns the answer
 * given to it. Some tests change site settings and undo them in finally blocks, so the other tests
 * still see the default settings. Waits go through Session.PumpUntil, because the saves and the
 * letter making finish in the background while the window messages keep being pumped.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class LetterTests
    {
        /// <summary>The preparation letters (document type 8001) archived for the order.</summary>
        private static List<DataRow> Letters(decimal aOrderKey)
        {
            // Each call reads the archive again, so a count polled in a wait loop picks up letters
            // as they are stored.
            return RISDataStore.getInstance().getDocumentList(aOrderKey, 8001).DOCUMENT_ARCHIVE.Rows.Cast<DataRow>().ToList();
        }

        [Fact]
        public void Preparation_letters_of_two_ordered_studies_are_made_and_sent_to_print_through_the_bulk_letter_queue()
        {
            // Selects rows 601 and 4004 in the technologist's Ordered worklist, so the shell holds
            // two contexts and the letters are made for both orders.
            RIS.Tests.Worklists.WorklistTab.Select(RIS.Tests.Worklists.WorklistTab.Open("Ordered WL", Session.Technologist), 601m, 4004m);
            decimal[] orders = RISShellView.getInstance().CurrentContexts.Select(c => c.OrderID).ToArray();
            int before = orders.Sum(o => Letters(o).Count);
            // The queue's table is bound to its window's grid, so its rows must be added on the window's thread.
            DataTable queued = Member<DataTable>(BulkDisributerControler.getInstance(), "mDistributionTable");
            // The test runs on the thread that owns the windows, so its id marks the window
            // thread.
            int windowThread = Thread.CurrentThread.ManagedThreadId;
            bool addedElsewhere = false;
            // The flag is set only by an added row on another thread. Later changes to a row on
            // any thread do not set it.
            DataRowChangeEventHandler added = (s, e) => addedElsewhere |= e.Action == DataRowAction.Add && Thread.CurrentThread.ManagedThreadId != windowThread;
            queued.RowChanged += added;
            // Clicks OK on the letter properties form when it opens; every other dialog or message
            // gets OK.
            using (new Dialogs(f =>
            {
                BulkDistributerProperties properties = f as BulkDistributerProperties;
                if (properties != null)
                {
                    Member<Button>(properties, "btnOK").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Letters");
                // One new letter for each of the two orders, so the total must rise by exactly two
                // within 20 seconds.
                Assert.True(Session.PumpUntil(() => orders.Sum(o => Letters(o).Count) == before + 2, 20000));
            }
            DataRow letter = Letters(orders[0]).Last();
            Assert.Equal("ORDER_KEY", letter["GENERIC_KEY_TYPE"]);
            // The archived DOCUMENT is bytes; it is read as UTF-8 text.
            Assert.StartsWith("Dear ", Encoding.UTF8.GetString((byte[])letter["DOCUMENT"]));
            BulkDistributerDialog queue = Application.OpenForms.OfType<BulkDistributerDialog>().Single();
            // Status item 0 reads "Finished." once the queue is done. The failure count is looked
            // for in the text of all the status items.
            Assert.True(Session.PumpUntil(() => Member<StatusStrip>(queue, "ssStatus").Items[0].Text == "Finished."));
            Assert.Contains("Failed: 0", string.Join(" ", Member<StatusStrip>(queue, "ssStatus").Items.Cast<ToolStripItem>().Select(i => i.Text)));
            // The handler comes off the table before the assert, so a failing assert does not
            // leave it attached for later tests.
            queued.RowChanged -= added;
            Assert.False(addedElsewhere);
            Member<Button>(queue, "btnClose").PerformClick();
            Assert.True(queue.IsDisposed);
        }

        [Fact]
        public void The_letter_picker_of_one_study_says_that_letters_need_the_Aspose_licence_and_offers_no_printing()
        {
            RISShellView shell = FaxTests.ShellOnSignedStudy();
            // Narrows the selection to the one current study, so the single-study letter picker
            // opens.
            shell.CurrentContexts = new List<RISContext> { shell.CurrentContext };
            // Stays null if the picker never opens, and Assert.False then fails on null as well as
            // on true.
            bool? printable = null;
            Dialogs answered;
            using (answered = new Dialogs(f =>
            {
                DocumentPickerDialog picker = f as DocumentPickerDialog;
                if (picker != null)
                {
                    printable = Member<Button>(picker, "btnPrint").Enabled;
                }
                return DialogResult.OK;
            }))
            {
                Member<ToolStripMenuItem>(shell, "prepLetterToolStripMenuItem").PerformClick();
            }
            Assert.Contains(answered.Seen, s => s.Contains("Aspose license"));
            Assert.False(printable);
        }

        /// <summary>Sets the visit classes whose new orders get preparation letters (none for null), as the site administrator does.</summary>
        private static void PrepLetterClasses(string aClasses)
        {
            SiteSetting("PrepLetterForPatientClass", aClasses);
        }

        [Fact]
        public void Signing_a_report_whose_BIRADS_category_asks_for_the_lay_letter_saves_and_the_letter_stops_at_the_Aspose_licence()
        {
            // The mammography flow prints lay letters on signing; study 6501's category prints at once.
            SiteSetting("MammographyFlowInUse", "US_MM");
            // Status 8 is the one the sign below waits for, so the letter is due at once.
            SiteSetting("PrintLayLetterAutoOnStatus", "8");
            try
            {
                ContextAwareDiagnose diagnose;
                // Opening the shell and the diagnose view may raise dialogs; these get the default
                // answer and are not checked.
                using (new Dialogs())
                {
                    RIS.Tests.Reporting.Reporting.Shell(Session.Radiologist);
                    diagnose = RIS.Tests.Reporting.Reporting.Open<ContextAwareDiagnose>("Diagnose", 6501);
                }
                using (Dialogs answered = new Dialogs(DialogResult.Yes))
                {
                    // Yes answers every prompt raised by signing; the sign itself must throw
                    // nothing.
                    Assert.Null(Record.Exception(() => RIS.Tests.Reporting.Reporting.Click(diagnose, "btnSign")));
                    Session.PumpUntil(() => 8m.Equals(RIS.Tests.Reporting.Reporting.Row(6501)["STATUS_KEY"]), 10000);
                    // The licence message, then the picker with no letters; no error follows.
                    Assert.True(answered.Seen.FirstOrDefault()?.Contains("Aspose license") == true, string.Join(" ## ", answered.Seen));
                    Assert.All(answered.Seen.Skip(1), s => Assert.StartsWith("Documents |", s));
                }
                Assert.Equal(8m, RIS.Tests.Reporting.Reporting.Row(6501)["STATUS_KEY"]);
            }
            finally
            {
                SiteSetting("MammographyFlowInUse", null);
                SiteSetting("PrintLayLetterAutoOnStatus", null);
            }
        }

        [Fact]
        public void Saving_a_new_order_of_a_preparation_letter_class_opens_its_letters_which_stop_at_the_Aspose_licence()
        {
            Session.LoginAs(Session.Scheduler);
            PrepLetterClasses("1");
            try
            {
                using (Dialogs answered = new Dialogs())
                {
                    // Books patient P7001 through the Order and Schedule view and saves. Messages
                    // shown during that call come back in seen; later ones are caught by answered.
                    List<string> seen = RIS.Tests.Patients.OrderScheduleTests.OrderAndBook<ContextAwareNewOrderSchedule>("Order and Schedule", "P7001", new System.DateTime(2026, 12, 29, 9, 0, 0), "Save");
                    // The save commits in the background; the letters follow it.
                    Session.PumpUntil(() => seen.Concat(answered.Seen).Any(s => s.Contains("Aspose license")), 10000);
                    // The wait's result is not checked, so a timeout shows up here as a failed
                    // Contains over all the text seen.
                    Assert.Contains(seen.Concat(answered.Seen), s => s.Contains("Aspose license"));
                }
            }
            finally
            {
                PrepLetterClasses(null);
            }
        }
    }
}
