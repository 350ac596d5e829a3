/*
 * Drives the shell's help, admin and file menu items the way a user would, clicking them by
 * designer field name or by ribbon path. Each test checks the visible outcome: dialog texts
 * captured by Dialogs, the window title, files on disk, or user preferences. Shell and Click are
 * shared helpers that the other shell test classes use too. Dialogs either records the text of
 * each modal form shown, or hands each form to a callback that fills it in and returns its result.
 * The encryption test swaps in fresh file dialogs before each menu click so the shell reads the
 * chosen paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using OfficeOpenXml;
using RIS.Tests.Support;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>
    /// The shell's own menu jobs, each started from its menu item as the user starts it.
    /// </summary>
    public class ShellMenuTests
    {
        public const string ShellUser = "shell1";
        public const string ShellPassword = "Shell1Pass!";

        /// <summary>
        /// Every shell test signs in as the same dedicated user, so the title and preference checks
        /// can rely on that user's seeded values.
        /// </summary>
        internal static RISShellView Shell()
        {
            return Session.OpenShell(ShellUser, ShellPassword);
        }

        /// <summary>Clicks the shell's menu item of that (designer) field name.</summary>
        internal static void Click(RISShellView aShell, string aMenuItem)
        {
            // Member fetches the private field by name. PerformClick then runs the item's Click
            // handlers synchronously, before returning.
            Member<ToolStripMenuItem>(aShell, aMenuItem).PerformClick();
        }

        [Fact]
        public void About_shows_the_version_and_the_signed_in_user()
        {
            RISShellView shell = Shell();
            using (Dialogs dialogs = new Dialogs())
            {
                Ribbon.Click(shell, "About");
                // Recorded texts begin with the dialog caption, so the About box is recognised by
                // its caption together with the version label and the signed-in user's name.
                Assert.Contains(dialogs.Seen, s => s.StartsWith("About") && s.Contains("Version") && s.Contains("Shellman"));
            }
        }

        [Fact]
        public void Help_topics_say_that_no_help_is_installed()
        {
            RISShellView shell = Shell();
            using (Dialogs dialogs = new Dialogs())
            {
                Ribbon.Click(shell, "Help Topics");
                Assert.Contains(dialogs.Seen, s => s.StartsWith("Help |"));
            }
        }

        [Fact]
        public void Console_output_shows_what_the_program_writes()
        {
            RISShellView shell = Shell();
            Click(shell, "consoleOutputToolStripMenuItem");
            // Single fails if the menu opened no StandardOutput window or more than one.
            Form window = Application.OpenForms.Cast<Form>().Single(f => f is StandardOutput);
            Console.WriteLine("console line from the shell test");
            // The window shows console output asynchronously, so the test pumps messages for up to
            // 3 seconds instead of checking at once.
            Assert.True(Session.PumpUntil(() => window.Controls[0].Text.Contains("console line from the shell test"), 3000));
            window.Close();
        }

        [Fact]
        public void Emergency_privileges_are_shown_in_the_title_until_deactivated()
        {
            RISShellView shell = Shell();
            Ribbon.Click(shell, "Emergency Privileges/Activate");
            Assert.Contains("Emergency Mode", shell.Text);
            Ribbon.Click(shell, "Emergency Privileges/Deactivate");
            Assert.DoesNotContain("Emergency Mode", shell.Text);
        }

        /// <summary>The files the user picks in the shell's next open and save dialogs (fresh dialogs, as Mono reuses a shown one).</summary>
        private static void ChooseFiles(RISShellView aShell, string aOpen, string aSave)
        {
            // The shell keeps its open and save dialogs in private fields. Replacing them sets the
            // file name each dialog will report when shown.
            typeof(RISShellView).GetField("mOpenFileForEncryption", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aShell, new OpenFileDialog { FileName = aOpen });
            typeof(RISShellView).GetField("mSaveFileAfterDecryption", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(aShell, new SaveFileDialog { FileName = aSave });
        }

        private static DialogResult PressOpenOrSave(Form aDialog)
        {
            // Used as the Dialogs callback. It presses an Open or Save button if the shown form
            // has one and returns OK in every case, so file dialogs and message boxes are both
            // answered.
            Button button = AllControls(aDialog).OfType<Button>().FirstOrDefault(b => b.Text == "Open" || b.Text == "Save");
            if (button != null)
            {
                button.PerformClick();
            }
            return DialogResult.OK;
        }

        [Fact]
        public void A_file_encrypted_with_the_users_password_decrypts_to_the_same_bytes()
        {
            RISShellView shell = Shell();
            string folder = Path.Combine(Path.GetTempPath(), "ris-shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string plain = Path.Combine(folder, "plain.bin"), secret = Path.Combine(folder, "secret.txt"), back = Path.Combine(folder, "back.bin");
            // The content includes 0, 250 and a CR LF pair, so a round trip that treated the file
            // as text would fail the final byte comparison.
            byte[] content = { 0, 1, 2, 250, 13, 10, 65, 66 };
            File.WriteAllBytes(plain, content);

            using (new Dialogs(PressOpenOrSave))
            {
                // The encrypt click reads plain and writes secret. The decrypt click then reads
                // secret and writes back, so each click needs its own pair of paths.
                ChooseFiles(shell, plain, secret);
                Click(shell, "encryptToolStripMenuItem");
                ChooseFiles(shell, secret, back);
                Click(shell, "decryptToolStripMenuItem");
            }

            // Only the first eight bytes of the encrypted file are compared, which is enough to
            // show the content was not written through unchanged.
            Assert.NotEqual(content, File.ReadAllBytes(secret).Take(content.Length).ToArray());
            Assert.Equal(content, File.ReadAllBytes(back));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void The_chosen_default_printer_is_kept_in_the_users_preferences()
        {
            RISShellView shell = Shell();
            using (new Dialogs(f =>
            {
                // Any dialog without a cboServerPrinter control is not the printer form, so it is
                // just answered OK.
                Control[] printers = f.Controls.Find("cboServerPrinter", true);
                if (printers.Length == 0)
                {
                    return DialogResult.OK;
                }
                ((ComboBox)printers[0]).SelectedValue = "Reception printer";
                ((IButtonControl)f.AcceptButton).PerformClick();
                return DialogResult.OK;
            }))
            {
                Ribbon.Click(shell, "Default Printers");
            }
            Assert.Equal("Reception printer", UserPreferenceContainer.getInstance().ServerPrinterName);
        }

        [Fact]
        public void A_text_with_no_translation_is_exported_as_a_missing_language_tag_and_a_translated_one_is_not()
        {
            RISShellView shell = Shell();
            // A text with no translation comes back unchanged. The text is passed through
            // ApplyTranslation before the export, and the check below expects it among the
            // exported tags.
            Assert.Equal("Shell text nobody translated", GUIIntercept.ApplyTranslation("Shell text nobody translated"));
            string folder = FolderHelper.getRISDirectoryPath(FolderHelper.RISFolders.UI);
            // Workbooks already in the folder are noted first, so Except and Single find the one
            // new export even if earlier runs left files behind.
            string[] before = Directory.GetFiles(folder, "MissingLanguageTags*.xlsx");

            using (new Dialogs())
            {
                Ribbon.Click(shell, "Export Missing Language Tags");
            }

            string file = Directory.GetFiles(folder, "MissingLanguageTags*.xlsx").Except(before).Single();
            using (ExcelPackage package = new ExcelPackage(new FileInfo(file)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets["MissingLanguageTags"];
                // Row 1 is the header, so tags run from row 2 to Dimension.End.Row, and Range's
                // count is End.Row - 1. With End.Row 5 that gives rows 2, 3, 4 and 5.
                var tags = Enumerable.Range(2, sheet.Dimension.End.Row - 1).Select(r => (string)sheet.Cells[r, 1].Value).ToList();
                Assert.Contains("Shell text nobody translated", tags);
                Assert.DoesNotContain("Always Sync", tags);
            }
            File.Delete(file);
        }
    }
}
