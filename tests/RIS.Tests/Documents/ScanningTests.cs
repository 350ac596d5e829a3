using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Scanning;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Scanning;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class ScanningTests
    {
        /// <summary>Answers an open-file dialog as a user does: types the file's name and presses Open.</summary>
        internal static bool PickFile(Form aDialog, string aFile)
        {
            FileDialog dialog = Member<FileDialog>(aDialog, "owner");
            if (dialog == null)
            {
                return false;
            }
            // A dialog remembers the folder it was closed in; Mono's desktop folder is missing in a new home, and
            // while the dialog is on a folder that is gone it takes no file.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            Member<ComboBox>(dialog, "fileNameComboBox").Text = aFile;
            // Whatever the dialog says over itself (a remembered folder that is gone) is answered too.
            using (new Dialogs())
            {
                Member<Button>(dialog, "openSaveButton").PerformClick();
            }
            return true;
        }

        /// <summary>Acquire Scan on the selected worklist row (or the capture button given): Source "File System", the document type (the first when null), the level (as it comes when null), Browse the file.</summary>
        internal static void Import(string aFile, string aDescription, string aType, string aLevel = null, Button aCapture = null)
        {
            using (new Dialogs(f =>
            {
                ScanningForm scan = f as ScanningForm;
                if (scan != null)
                {
                    Member<TextBox>(scan, "txtDescription").Text = aDescription;
                    ComboBox source = Member<ComboBox>(scan, "cmbSource");
                    source.SelectedItem = source.Items.Cast<object>().First(i => i.ToString() == "File System");
                    ComboBox type = Member<ComboBox>(scan, "cmbScanDocType");
                    type.SelectedItem = type.Items.Cast<object>().First(i => aType == null || i.ToString().Trim() == aType);
                    if (aLevel != null)
                    {
                        ComboBox level = Member<ComboBox>(scan, "cmbLevel");
                        level.SelectedItem = level.Items.Cast<object>().First(i => i.ToString() == aLevel);
                    }
                    // The file dialog that Browse opens is answered by a timer of its own.
                    using (new Dialogs(d => PickFile(d, aFile) ? DialogResult.OK : DialogResult.OK))
                    {
                        Member<Button>(scan, "btnBrowse").PerformClick();
                    }
                }
                return DialogResult.OK;
            }))
            {
                if (aCapture == null)
                {
                    NavItemLauncher.Instance.Launch("Acquire Scan");
                }
                else
                {
                    aCapture.PerformClick();
                }
                Session.PumpUntil(() => Application.OpenForms.OfType<ScanningForm>().Any(), 5000);
                Session.PumpUntil(() => !Application.OpenForms.OfType<ScanningForm>().Any(), 10000);
            }
        }

        [Fact]
        public void An_image_file_is_imported_as_a_scanned_document_of_the_selected_patient()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            // Not patient 201, whose seeded scans the explorer tests list.
            decimal sps = WorklistTab.Rows(worklist).Where(r => Convert.ToDecimal(r["PATIENT_PERSON_KEY"]) != 201m).Select(r => (decimal)r["SPS_ID"]).First();
            WorklistTab.Select(worklist, sps);
            decimal patient = worklist.CurrentContext.PatientPK;
            string file = Path.Combine(Path.GetTempPath(), "referral8011.png");
            // The file dialog opens in the folder it last showed (the desktop when none was).
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory));
            using (Bitmap page = new Bitmap(40, 30))
            {
                page.Save(file, ImageFormat.Png);
            }
            int before = RISDataStore.getInstance().getScanDocumentListByPersonKey(patient).Tables["SCAN_DOCUMENT"].Rows.Count;

            Import(file, "Referral 8011", null);
            ScanDocumentList list = RISDataStore.getInstance().getScanDocumentListByPersonKey(patient);
            Assert.Equal(before + 1, list.Tables["SCAN_DOCUMENT"].Rows.Count);
            Assert.Contains(list.Tables["SCAN_DOCUMENT"].Rows.Cast<System.Data.DataRow>(), r => r["DESCRIPTION"].ToString() == "Referral 8011");
        }

        [Fact]
        public void A_PDF_file_imported_as_a_scanned_document_opens_in_the_viewer_with_the_note_to_open_it()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(worklist, WorklistTab.Rows(worklist).Where(r => Convert.ToDecimal(r["PATIENT_PERSON_KEY"]) != 201m).Select(r => (decimal)r["SPS_ID"]).First());
            string file = Path.Combine(Path.GetTempPath(), "card8013.pdf");
            File.WriteAllText(file, "%PDF-1.4\n%%EOF\n");
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory));
            Import(file, "Card 8013", "Insurance card");

            ScanDocExplorer explorer = ScanExplorerTests.OpenExplorer();
            ScanDocViewer viewer = ScanExplorerTests.View(explorer, "Card 8013");
            Assert.True(Member<Label>(viewer, "mPdfNote").Visible);
            Assert.False(Member<PictureBox>(viewer, "mPicture").Visible);
            viewer.Close();
            Member<Button>(explorer, "btnClose").PerformClick();
        }

        [Fact]
        public void A_PDF_file_open_in_another_program_is_imported_as_a_scanned_document()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            WorklistTab.Select(worklist, WorklistTab.Rows(worklist).Where(r => Convert.ToDecimal(r["PATIENT_PERSON_KEY"]) != 201m).Select(r => (decimal)r["SPS_ID"]).First());
            decimal patient = worklist.CurrentContext.PatientPK;
            string file = Path.Combine(Path.GetTempPath(), "card8014.pdf");
            File.WriteAllText(file, "%PDF-1.4\n%%EOF\n");
            Directory.CreateDirectory(System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory));
            int before = RISDataStore.getInstance().getScanDocumentListByPersonKey(patient).Tables["SCAN_DOCUMENT"].Rows.Count;

            // A PDF reader holds the file open for reading while the user imports it.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Import(file, "Card 8014", "Insurance card");
            }
            ScanDocumentList list = RISDataStore.getInstance().getScanDocumentListByPersonKey(patient);
            Assert.Equal(before + 1, list.Tables["SCAN_DOCUMENT"].Rows.Count);
            Assert.Contains(list.Tables["SCAN_DOCUMENT"].Rows.Cast<System.Data.DataRow>(), r => r["DESCRIPTION"].ToString() == "Card 8014");
        }
    }
}
