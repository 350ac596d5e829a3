/*
 * Exports the missing language tags from the shell menu and opens the written workbook with
 * OfficeOpenXml to check that it is a readable Excel file with the expected header row.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OfficeOpenXml;
using RIS.Tests.Support;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class ExcelExportTests
    {
        [Fact]
        public void The_missing_language_tags_are_exported_to_a_real_Excel_file()
        {
            RISShellView shell = FaxTests.ShellOnSignedStudy();
            string folder = FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.UI);
            // Earlier exports are deleted first, so the Single lookup after the click can only
            // find the file this run wrote.
            foreach (string old in Directory.GetFiles(folder, "MissingLanguageTags*.xlsx"))
            {
                File.Delete(old);
            }
            // The click runs inside a Dialogs scope with no callback, so whatever the export shows
            // is answered without a handler.
            using (new Dialogs())
            {
                Member<ToolStripMenuItem>(shell, "exportMissingLanguageTagsToolStripMenuItem").PerformClick();
            }
            string file = Directory.GetFiles(folder, "MissingLanguageTags*.xlsx").Single();
            using (ExcelPackage package = new ExcelPackage(new FileInfo(file)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["MissingLanguageTags"];
                // OfficeOpenXml cells are 1-based, so [1, 1] and [1, 2] are the first two header
                // cells of the named sheet.
                Assert.Equal("Missing Language Tag", sheet.Cells[1, 1].Value);
                Assert.Equal("Stack trace", sheet.Cells[1, 2].Value);
            }
        }
    }
}
