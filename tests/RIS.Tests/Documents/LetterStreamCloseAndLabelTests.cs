/*
 * Covers two more letter stream actions, each on a freshly created and selected study of the
 * Ordered worklist. Close Letter Streams opens a dialog listing orders; the callback ticks this
 * study's order and closes, and a BeforeWSCall watcher checks that exactly that order is aborted.
 * Labels and Forms opens a dialog whose Export must first be refused with nothing ticked. With the
 * patient label ticked, Export must then write a file whose text starts with the label name and
 * carries the patient ID.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.LetterStream;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class LetterStreamCloseAndLabelTests
    {
        [Fact]
        public void Close_letter_streams_aborts_the_orders_ticked_in_the_patients_stream_list()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(202, "XR Hand 8042");
            WorklistTab.Select(worklist, sps);
            decimal order = worklist.CurrentContext.OrderID;
            List<object> aborted = new List<object>();
            ServiceWse.WSCall watch = (name, args) => { if (name == "abortLetterStream") aborted.Add(args[0]); };
            ServiceWse.BeforeWSCall += watch;
            try
            {
                using (new Dialogs(f =>
                {
                    LetterStreamDialog streams = f as LetterStreamDialog;
                    if (streams != null)
                    {
                        CheckedListBox orders = Member<CheckedListBox>(streams, "lstOrders");
                        string text = "Order " + order;
                        // Items match as "Order <id>" alone or followed by a space, so for order
                        // 42 an item "Order 421" is not taken; if nothing matches, FindIndex gives
                        // -1 and SetItemChecked throws.
                        orders.SetItemChecked(orders.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == text || i.ToString().StartsWith(text + " ")), true);
                        (Member<Button>(streams, "btnClose")).PerformClick();
                    }
                    return DialogResult.OK;
                }))
                {
                    NavItemLauncher.Instance.Launch("Close Letter Streams");
                    WorklistTab.Pump(500);
                }
            }
            finally
            {
                // The watcher is detached even when the launch throws, so no later test records
                // abort calls through it.
                ServiceWse.BeforeWSCall -= watch;
            }
            Assert.Equal(new object[] { order }, aborted);
        }

        [Fact]
        public void A_ticked_label_of_the_selected_study_is_exported_and_an_export_with_none_ticked_is_refused()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(203, "XR Knee 8043");
            WorklistTab.Select(worklist, sps);
            string patientID = worklist.CurrentContext.PatientID;
            string file = Path.Combine(Path.GetTempPath(), "label8043.txt");
            // File.Delete does nothing when the file is absent; clearing it first means the read
            // below can only see this run's export.
            File.Delete(file);
            List<string> refused = new List<string>();
            using (new Dialogs(f =>
            {
                LabelAndFormDialog labels = f as LabelAndFormDialog;
                if (labels != null)
                {
                    // The first Export runs with nothing ticked, and the inner scope keeps the
                    // refusal message it shows.
                    using (Dialogs inner = new Dialogs())
                    {
                        (Member<Button>(labels, "btnExport")).PerformClick();
                        refused.AddRange(inner.Seen);
                    }
                    DataGridView forms = Member<DataGridView>(labels, "grdForms");
                    // Column 1 holds the form name and column 0 the tick box; Single needs exactly
                    // one "Patient label" row.
                    forms.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "Patient label").Cells[0].Value = true;
                    // PickFile is called for its effect of filling the save dialog with the target
                    // path; both branches answer OK.
                    using (new Dialogs(d => ScanningTests.PickFile(d, file) ? DialogResult.OK : DialogResult.OK))
                    {
                        (Member<Button>(labels, "btnExport")).PerformClick();
                    }
                }
                // Cancel answers the labels dialog after both exports, and it also answers any
                // other dialog the launch shows.
                return DialogResult.Cancel;
            }))
            {
                NavItemLauncher.Instance.Launch("Labels and Forms");
                WorklistTab.Pump(500);
            }
            Assert.Contains(refused, s => s.Contains("Please tick the labels and forms to output."));
            string page = File.ReadAllText(file);
            Assert.StartsWith("Patient label", page);
            Assert.Contains("Patient ID: " + patientID, page);
        }
    }
}
