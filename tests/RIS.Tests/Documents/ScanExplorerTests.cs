using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Scanning;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class ScanExplorerTests
    {
        [Fact]
        public void The_scanned_documents_of_the_selected_patient_are_listed_in_the_document_explorer()
        {
            // Patient 201's scanned referral (8021) belongs to no order.
            ScanDocExplorer explorer = OpenForPatient201();
            // The patient / order switch sits above the patient history's rows.
            Control header = Member<RadioButton>(explorer, "radPatient").Parent;
            Assert.True(header.Height > 0 && header.Bottom <= Member<UltraGrid>(header.Parent, "ultraGrid1").Top);
            UltraGrid scans = Member<UltraGrid>(explorer, "ugrdScanDocs");
            UltraGridRow referral = scans.Rows.Cast<UltraGridRow>().Single(r => "Referral 8021".Equals(r.Cells["DESCRIPTION"].Value));
            Assert.Equal("Referral letter", referral.Cells["SCAN_DOC_TYPE_KEY"].Text);
            // The worklist shows no birth date: the header takes it from the patient's data.
            Assert.Equal(new DateTime(1960, 3, 14).ToShortDateString(), Member<Label>(explorer, "lblPatientDateOfBirth").Text);
            Member<Button>(explorer, "btnClose").PerformClick();
        }

        [Fact]
        public void The_seeded_referral_opens_in_the_document_viewer()
        {
            ScanDocExplorer explorer = OpenForPatient201();
            ScanDocViewer viewer = View(explorer, "Referral 8021");
            Assert.NotNull(Member<PictureBox>(viewer, "mPicture").Image);
            viewer.Close();
            Member<Button>(explorer, "btnClose").PerformClick();
        }

        /// <summary>Selects the scan of that description and opens it with View Document; no message comes up.</summary>
        internal static ScanDocViewer View(ScanDocExplorer aExplorer, string aDescription)
        {
            UltraGrid scans = Member<UltraGrid>(aExplorer, "ugrdScanDocs");
            scans.Selected.Rows.Clear();
            scans.Selected.Rows.Add(scans.Rows.Cast<UltraGridRow>().Single(r => aDescription.Equals(r.Cells["DESCRIPTION"].Value)));
            ScanDocViewer viewer = null;
            using (Dialogs messages = new Dialogs())
            {
                Member<Button>(aExplorer, "btnViewDoc").PerformClick();
                Assert.True(Session.PumpUntil(() => (viewer = Application.OpenForms.OfType<ScanDocViewer>().FirstOrDefault(f => f.Visible)) != null, 5000));
                Assert.Empty(messages.Seen);
            }
            return viewer;
        }

        /// <summary>Opens the scanned-document explorer from the study of patient 201, showing the patient's scans.</summary>
        internal static ScanDocExplorer OpenForPatient201()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(worklist, 601m);
            return OpenExplorer();
        }

        /// <summary>"Scanned Documents" on the selected worklist row, showing the patient's scans.</summary>
        internal static ScanDocExplorer OpenExplorer()
        {
            // The shell fills the screen, as the program's users have it.
            RISShellView.getInstance().Size = new System.Drawing.Size(1595, 995);
            using (new Dialogs())
            {
                NavItemLauncher.Instance.Launch("Scanned Documents");
                Session.PumpUntil(() => Application.OpenForms.OfType<ScanDocExplorer>().Any(f => f.Visible), 5000);
            }
            ScanDocExplorer explorer = Application.OpenForms.OfType<ScanDocExplorer>().Single();
            Member<RadioButton>(explorer, "radPatient").Checked = true;
            return explorer;
        }
    }
}
