/*
 * Covers the jobs of the Tools and Print menus end to end through their dialogs, plus barcode
 * scanning through the shell's key hook. Where a job needs a study, the test sets the shell's
 * current context to the seeded worklist row 901. It then clicks a ribbon path or designer menu
 * item and uses Dialogs callbacks, sometimes nested, to fill the resulting forms and collect
 * message texts. The checks look at written files (label text, quality measure CSV), open forms,
 * global events and private shell state. Site settings changed for a test are put back in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Documents;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.FormDesigner.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.CQM;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Shell
{
    /// <summary>
    /// The shell's Tools and Print menu jobs (labels, quality measures, the customization studio, the
    /// speech items, the test document framework) and the barcode scan into a worklist.
    /// </summary>
    public class ToolsMenuTests
    {
        /// <summary>The seeded study of Anna Andersen (P0001, accession 5001), as a worklist row gives it.</summary>
        private static RISContext Study901()
        {
            // Builds the context from the first row of site worklist 901, the same way a worklist
            // selection makes one, so the jobs work on a seeded study.
            return RISContext.CreateContextFromWLRow(RISDataStore.getInstance().getSiteWorklistBySiteWLKey(901).Tables[0].Rows[0]);
        }

        private static Button ButtonOf(Control aParent, string aText)
        {
            // First throws if no button has that text, so the test fails at the missing button.
            return AllControls(aParent).OfType<Button>().First(b => b.Text == aText);
        }

        /// <summary>What a keyboard-wedge scanner sends: each character's key, released.</summary>
        private static void Scan(string aCode)
        {
            // RaiseKey is the private static method the key hook feeds. Each character is cast to
            // Keys, so digits and upper-case letters map to their own key codes, for example '5'
            // to D5 and 'X' to X.
            MethodInfo raise = typeof(InterceptKeys).GetMethod("RaiseKey", BindingFlags.Static | BindingFlags.NonPublic);
            foreach (char c in aCode)
            {
                raise.Invoke(null, new object[] { true, (Keys)c });
            }
        }

        [Fact]
        public void A_scanned_accession_number_selects_its_row_in_the_worklist_in_front_and_an_unknown_one_is_reported()
        {
            // The seed's user preferences name the column a scan is looked up in.
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            RISShellView shell = RISShellView.getInstance();
            UltraGrid grid = worklist.WorkListControl.ultraGrid1;
            // Clearing the selection first means the later count of exactly one selected row can
            // only come from the scan.
            grid.Selected.Rows.Clear();
            // The test waits for the shell to be the active window before sending keys.
            // WindowManager.Activate(null) in finally undoes this.
            WindowManager.Activate(shell);
            try
            {
                Assert.True(Session.PumpUntil(() => Form.ActiveForm == shell, 3000), "the shell is not the active window");
                using (Dialogs dialogs = new Dialogs())
                {
                    Scan("5001");
                    // On failure, the message lists the texts of any dialogs shown, to explain why
                    // no row was selected.
                    Assert.True(Session.PumpUntil(() => grid.Selected.Rows.Count == 1, 3000), "no row selected: " + string.Join("; ", dialogs.Seen));
                    Assert.Equal(901m, Convert.ToDecimal(grid.Selected.Rows[0].Cells["SITE_WORKLIST_KEY"].Value));

                    // An accession number that is not in the grid must bring a not-found message
                    // naming the value and the column.
                    Scan("59X");
                    Assert.True(Session.PumpUntil(() => dialogs.Seen.Any(s => s.Contains("ACCESSION_NUMBER '59X' not found in")), 3000));
                }
            }
            finally
            {
                WindowManager.Activate(null);
                worklist.Close();
            }
        }

        [Fact]
        public void Labels_of_the_selected_study_are_exported_one_page_a_copy_and_nothing_ticked_is_refused()
        {
            RISShellView shell = ShellMenuTests.Shell();
            shell.CurrentContexts = new List<RISContext> { Study901() };
            string file = Path.Combine(Path.GetTempPath(), "labels1902.txt");
            File.Delete(file);
            List<string> said = new List<string>();
            // The outer callback ignores every form except LabelAndFormDialog. For that form it
            // runs the whole exchange and returns Cancel to close it.
            using (new Dialogs(f =>
            {
                LabelAndFormDialog labels = f as LabelAndFormDialog;
                if (labels == null)
                {
                    return DialogResult.OK;
                }
                // The inner callback picks the output file when PickFile recognises a file dialog,
                // and otherwise records the message text.
                using (new Dialogs(d => { if (!ScanningTests.PickFile(d, file)) said.Add(MessageText(d)); return DialogResult.OK; }))
                {
                    // The first Export, with nothing ticked, must bring the refusal message. Only
                    // then is the patient label ticked with 2 copies and exported again.
                    ButtonOf(labels, "Export").PerformClick();
                    DataGridViewRow label = ((DataGridView)labels.Controls.Find("grdForms", false)[0]).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[1].Value == "Patient label");
                    label.Cells[0].Value = true;
                    label.Cells[2].Value = 2;
                    ButtonOf(labels, "Export").PerformClick();
                }
                return DialogResult.Cancel;
            }))
            {
                Ribbon.Click(shell, "Labels and Forms");
            }
            Assert.Contains("Please tick the labels and forms to output.", said);
            // Pages are split on form feed, so two copies give two pages, and each page carries
            // the patient's name and ID.
            string[] pages = File.ReadAllText(file).Split('\f');
            Assert.Equal(2, pages.Length);
            Assert.All(pages, p => Assert.Contains("Andersen, Anna", p));
            Assert.All(pages, p => Assert.Contains("P0001", p));
        }

        [Fact]
        public void Quality_measures_are_saved_in_the_seeded_file_share_as_a_csv_file_and_need_the_share()
        {
            RISShellView shell = ShellMenuTests.Shell();
            List<string> said = new List<string>();
            // The share path is read from the site configuration first, because the CSV is
            // searched for in its CQM folder.
            string share = ((Velneto.LandeTor.Configuration.SystemConfiguration)GUIConfiguration.getInstance()).FilesShareServer;
            Ribbon.Click(shell, "Clinical Quality Measures");
            CQMForm cqm = Application.OpenForms.OfType<CQMForm>().Single();
            (Member<DateTimePicker>(cqm, "dtpFrom")).Value = new DateTime(2024, 1, 1);
            ButtonOf(cqm, "Calculate").PerformClick();
            // Calculate must fill the grid with at least one row before Export has anything to
            // write.
            Assert.NotEmpty(((DataTable)(Member<DataGridView>(cqm, "grdMeasures")).DataSource).Rows);
            using (new Dialogs(f => { said.Add(MessageText(f)); return DialogResult.OK; }))
            {
                ButtonOf(cqm, "Export").PerformClick();
            }
            cqm.Close();
            // The file name starts with CQM_ and the from date in yyyyMMdd form. Single fails if
            // the export wrote no file or several.
            string csv = Directory.GetFiles(Path.Combine(share, "CQM"), "CQM_20240101_*.csv").Single();
            Assert.StartsWith("\"MODALITY\",\"DENOMINATOR\",\"NUMERATOR\",\"RATE\"", File.ReadAllText(csv));
            Assert.Contains(said, s => s.Contains("The measures were saved in " + csv));
            File.Delete(csv);

            // With the share setting cleared, the menu item must show the configuration message
            // and open no form. The finally block restores the seeded value.
            SiteSetting("FilesShareServer", null);
            try
            {
                using (new Dialogs(f => { said.Add(MessageText(f)); return DialogResult.OK; }))
                {
                    Ribbon.Click(shell, "Clinical Quality Measures");
                }
                Assert.Contains(said, s => s.StartsWith("FilesShareServer configuration key should be pre-configured"));
                Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is CQMForm);
            }
            finally
            {
                SiteSetting("FilesShareServer", "FileShare");
            }
        }

        [Fact]
        public void The_customization_studio_opens_only_on_a_test_system_once_and_shows_a_layout()
        {
            RISShellView shell = ShellMenuTests.Shell();
            // Answering No to the test-system question must leave the studio closed.
            using (new Dialogs(DialogResult.No))
            {
                Ribbon.Click(shell, "Customization Studio");
            }
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is MainShell);

            using (Dialogs asked = new Dialogs(DialogResult.Yes))
            {
                Ribbon.Click(shell, "Customization Studio");
                // Two clicks with Yes must ask the question only once, and the Single over the
                // open MainShell forms below shows that no second studio was opened.
                Ribbon.Click(shell, "Customization Studio");
                Assert.Single(asked.Seen, s => s.Contains("Are you connected to a test system?"));
            }
            MainShell studio = Application.OpenForms.OfType<MainShell>().Single();
            ListBox layouts = AllControls(studio).OfType<ListBox>().Single();
            layouts.SelectedIndex = 0;
            // Selecting the first layout must put its name in the studio's status bar.
            Assert.Equal(layouts.SelectedItem, studio.StatusBar.Text);
            studio.Close();
        }

        [Fact]
        public void The_speech_items_say_the_engine_is_missing_and_a_session_reset_leaves_reporting_ready()
        {
            RISShellView shell = ShellMenuTests.Shell();
            using (Dialogs dialogs = new Dialogs())
            {
                Ribbon.Click(shell, "Initial Training");
                Ribbon.Click(shell, "Audio Wizard");
                // The sync items are in the designer's hidden speech tools menu only.
                foreach (string item in new[] { "syncAdaptationDataToolStripMenuItem", "syncAdaptationDataToolStripMenuItem1" })
                {
                    ShellMenuTests.Click(shell, item);
                }
                Assert.Contains(dialogs.Seen, s => s.Contains("No Speech User defined. Initial Training can't be performed."));
                // The count must be exact, so a message shown twice or left out fails the test.
                Assert.Equal(4, dialogs.Seen.Count(s => s.Contains("Speech recognition is not installed on this workstation.")));
            }

            int ready = 0;
            EventHandler count = (s, e) => ready++;
            // Counting ReportingReady shows the reset raises it exactly once. Unsubscribing in
            // finally keeps the handler off the global singleton for later tests.
            GlobalEventHandler.getInstance().Subscribe("ReportingReady", count);
            try
            {
                ShellMenuTests.Click(shell, "resetSpeechSessionToolStripMenuItem");
            }
            finally
            {
                GlobalEventHandler.getInstance().UnSubscribe("ReportingReady", count);
            }
            Assert.Equal(1, ready);
            // After the reset, the shell's private reporting mode must be DictationBox.
            Assert.Equal(Velneto.LandeTor.ReportingController.ReportingDirector.ReportingMode.DictationBox, Member<object>(shell, "mReportingMode"));
        }

        [Fact]
        public void The_test_document_framework_opens_the_letters_of_the_current_procedure_and_without_one_says_so()
        {
            RISShellView shell = ShellMenuTests.Shell();
            // An empty context has no requested procedure, so the framework must report that there
            // are no documents.
            shell.CurrentContext = new RISContext();
            using (Dialogs dialogs = new Dialogs())
            {
                ShellMenuTests.Click(shell, "testDocumentFrameworkToolStripMenuItem");
                Assert.Contains(dialogs.Seen, s => s.Contains("No documents associated with the current requested procedure"));
            }

            shell.CurrentContext = Study901();
            using (Dialogs dialogs = new Dialogs())
            {
                ShellMenuTests.Click(shell, "testDocumentFrameworkToolStripMenuItem");
                // Letters need the Aspose licence, which the stand-in refuses (it stays in force).
                Assert.True(Session.PumpUntil(() => dialogs.Seen.Any(s => s.Contains("Aspose license")), 3000));
            }
            // The picker still opens after the licence message and is owned by the shell. Single
            // fails if none or several are open.
            Form picker = Application.OpenForms.OfType<Velneto.LandeTor.r2Common.Reporting.DocumentPickerDialog>().Single();
            Assert.Same(shell, picker.Owner);
            picker.Close();
        }
    }
}
