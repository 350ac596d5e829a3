/*
 * Deletes a scanned document through its viewer, then checks that both the server's list for
 * patient 201 and the explorer's grid no longer have it. The same explorer is used for the view,
 * delete and close steps, so the grid reference taken first stays valid to the end.
 */
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Scanning;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class ScanDeleteTests
    {
        [Fact]
        public void A_scanned_document_deleted_in_its_viewer_is_gone_from_the_server_and_the_list()
        {
            // Patient 201's scanned insurance card (8031) is an image.
            ScanDocExplorer explorer = ScanExplorerTests.OpenForPatient201();
            UltraGrid scans = Member<UltraGrid>(explorer, "ugrdScanDocs");
            UltraGridRow card = scans.Rows.Cast<UltraGridRow>().Single(r => "Insurance card 8031".Equals(r.Cells["DESCRIPTION"].Value));
            // Clearing first leaves the card as the only selected row, so View opens that document
            // and not a row left selected before.
            scans.Selected.Rows.Clear();
            scans.Selected.Rows.Add(card);
            Member<Button>(explorer, "btnViewDoc").PerformClick();
            ScanDocViewer viewer = null;
            // The lambda assigns viewer while it polls, so a true result leaves the visible viewer
            // in that variable.
            Assert.True(Session.PumpUntil(() => (viewer = Application.OpenForms.OfType<ScanDocViewer>().FirstOrDefault(f => f.Visible)) != null, 5000));

            using (new Dialogs(DialogResult.Yes))
            {
                Member<Button>(viewer, "mDelete").PerformClick();
                // The condition never holds, so this pumps for the whole 500 limit and lets the
                // confirmed delete finish before the scope closes.
                Session.PumpUntil(() => false, 500);
            }
            Assert.DoesNotContain(RISDataStore.getInstance().getScanDocumentListByPersonKey(201).SCAN_DOCUMENT, r => r.SCAN_DOCUMENT_KEY == 8031m);
            Assert.DoesNotContain(scans.Rows.Cast<UltraGridRow>(), r => "Insurance card 8031".Equals(r.Cells["DESCRIPTION"].Value));
            Member<Button>(explorer, "btnClose").PerformClick();
        }
    }
}
