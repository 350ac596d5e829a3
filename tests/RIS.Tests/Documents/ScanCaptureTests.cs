/*
 * Imports files through the scan document explorer and checks that the data store lists them under
 * the patient. The first test switches the explorer to its orders view, waits for order 4031 to
 * appear in its grid, and makes that row active. It then imports a minimal PDF as an order
 * document and expects the saved row to carry that order key and the explorer's document grid to
 * list it. The second test opens the explorer on one patient, selects a different row on the
 * worklist, returns to the explorer and imports a small PNG, and expects it saved under the
 * patient the explorer was opened for.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class ScanCaptureTests
    {
        [Fact]
        public void A_document_captured_in_the_explorer_on_an_order_is_saved_and_listed_on_that_order()
        {
            // Patient P4013 has the orders 4013, 4031 and 4032.
            BaseWorkListForm worklist = WorklistTab.Open("Scheduled WL", Session.Technologist);
            WorklistTab.Select(worklist, 4013m);
            decimal patient = worklist.CurrentContext.PatientPK;
            ScanDocExplorer explorer = ScanExplorerTests.OpenExplorer();
            Member<RadioButton>(explorer, "radOrders").Checked = true;
            UltraGrid history = AllControls(explorer).OfType<BaseWorkListControl>().Single().ultraGrid1;
            UltraGridRow order = null;
            // The grid may fill after the view switch, so Until retries the lookup; the assignment
            // inside the lambda leaves the found row in order.
            WorklistTab.Until(() => (order = history.Rows.Cast<UltraGridRow>().FirstOrDefault(r => r.Cells["ORDER_KEY"].Value.ToString() == "4031")) != null);
            history.ActiveRow = order;
            string file = Path.Combine(Path.GetTempPath(), "referral4031.pdf");
            // Only a PDF header and an end marker are written, since the import is what is under
            // test and not the content.
            File.WriteAllText(file, "%PDF-1.4\n%%EOF\n");

            ScanningTests.Import(file, "Referral 4031", "Referral letter", "Order", Member<Button>(explorer, "btnScan"));
            // IsORDER_KEYNull is checked first because reading a null column through a typed row's
            // property throws.
            Assert.Contains(RISDataStore.getInstance().getScanDocumentListByPersonKey(patient).SCAN_DOCUMENT, r => r.DESCRIPTION == "Referral 4031" && !r.IsORDER_KEYNull() && r.ORDER_KEY == 4031m);
            Assert.Contains(Member<UltraGrid>(explorer, "ugrdScanDocs").Rows.Cast<UltraGridRow>(), r => "Referral 4031".Equals(r.Cells["DESCRIPTION"].Value));
            Member<Button>(explorer, "btnClose").PerformClick();
        }

        [Fact]
        public void A_document_captured_in_the_explorer_after_another_worklist_row_is_picked_is_saved()
        {
            // The explorer shows patient P4013 (row 4013); then row 4014 (patient P4014) is picked on the worklist tab.
            BaseWorkListForm worklist = WorklistTab.Open("Scheduled WL", Session.Technologist);
            WorklistTab.Select(worklist, 4013m);
            // patient is read before row 4014 is picked, so it is the explorer's patient, P4013,
            // that the document must be saved under.
            decimal patient = worklist.CurrentContext.PatientPK;
            ScanDocExplorer explorer = ScanExplorerTests.OpenExplorer();
            worklist.Activate();
            WorklistTab.Select(worklist, 4014m);
            explorer.Activate();
            string file = Path.Combine(Path.GetTempPath(), "card4013.png");
            // A blank 8×8 bitmap saved as PNG gives a real image file to import.
            new System.Drawing.Bitmap(8, 8).Save(file, System.Drawing.Imaging.ImageFormat.Png);

            ScanningTests.Import(file, "Card after 4014", "Insurance card", "Patient", Member<Button>(explorer, "btnScan"));
            Assert.Contains(RISDataStore.getInstance().getScanDocumentListByPersonKey(patient).SCAN_DOCUMENT, r => r.DESCRIPTION == "Card after 4014");
            Member<Button>(explorer, "btnClose").PerformClick();
        }
    }
}
