/*
 * Drives the mass scheduling screens end to end through their own controls and checks the results
 * on the form, on the server or in the web service calls. The five tests cover: creating, applying
 * and booking a saved last-name filter; editing and deleting a filter; keeping the filter panel's
 * splitter width across openings; opening the application's shell and patient command; and
 * watching the batch distribution command. SaveNameFilter and PickLastName are nested dialog
 * answers. The editor's Add button opens the field picker, so PickLastName is installed in its own
 * Dialogs scope just before that click. Each test starts the shell first, and its forms live on in
 * the shared MDI shell until they are closed.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Qualerex.MassScheduling;
using Qualerex.MassScheduling.Common;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Velneto.LandeTor.UI.Main_Components.NordicMammo;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Film
{
    public class MassSchedulingTests
    {
        /// <summary>Answers the filter editor that New opens: a filter "last name starts with aPrefix", saved.</summary>
        private static DialogResult SaveNameFilter(Form aDialog, string aName, string aPrefix)
        {
            // Any other dialog met in the scope is answered OK without being touched; only the
            // filter editor is filled in.
            MammoCreateFilterForm editor = aDialog as MammoCreateFilterForm;
            if (editor != null)
            {
                // Controls are reached by their designer field names, so renaming a field on the
                // editor breaks these lookups at run time rather than at compile time.
                Member<TextBox>(editor, "nameTextBox").Text = aName;
                Member<TextBox>(editor, "descriptionTextBox").Text = "Last names starting with " + aPrefix;
                // The field picker opens from the next click, so its answer must already be in
                // place; the inner scope ends once the field is added.
                using (new Dialogs(PickLastName))
                {
                    Member<Button>(editor, "addNewFieldButton").PerformClick();
                }
                // Adding the last-name field is what places a StringCondition editor on the form,
                // so this lookup only works after the picker has answered.
                StringCondition condition = Member<StringCondition>(editor, "StringCondition");
                // Index 0 is the relation this filter relies on: the first test expects prefix
                // "and" to list exactly one patient, Andersen.
                Member<ComboBox>(condition, "relationCombobox").SelectedIndex = 0;
                Member<TextBox>(condition, "Value").Text = aPrefix;
                Member<Button>(editor, "btnSave").PerformClick();
            }
            return DialogResult.OK;
        }

        private static DialogResult PickLastName(Form aDialog)
        {
            NewFieldForm fields = aDialog as NewFieldForm;
            if (fields != null)
            {
                ListBox list = Member<ListBox>(fields, "lstFields");
                // First throws if the picker offers no LAST_NAME field, which fails the test at
                // this point.
                list.SelectedItem = list.Items.Cast<MammoFilterField>().First(x => x.DataField == "LAST_NAME");
                Member<Button>(fields, "btnOK").PerformClick();
            }
            return DialogResult.OK;
        }

        [Fact]
        public void A_saved_filter_lists_its_patients_for_mass_scheduling_and_their_proposals_are_booked()
        {
            FilmShell.Start();
            MassSchedulingFilteredList form;
            // The scope covers both opening the tab and the New click, because the filter editor
            // opens from btnNew.
            using (new Dialogs(f => SaveNameFilter(f, "Names with And", "and")))
            {
                form = FilmShell.OpenTab<MassSchedulingFilteredList>("Mass Scheduling List");
                Member<Button>(form, "btnNew").PerformClick();
            }
            // The new filter is the one chosen.
            Assert.Equal("Names with And", ((MammoSavedFilters.MAMMO_SAVED_FILTERSRow)Member<ComboBox>(form, "cboFilters").SelectedItem).MAMMO_FILTER_NAME);
            // answers collects the texts of the dialogs met in this scope, and the success message
            // is checked before the scope ends.
            using (Dialogs answers = new Dialogs())
            {
                Member<Button>(form, "btnApply").PerformClick();
                // The test keeps this table and reads START_DATETIME from it after Next, so the
                // form is expected to write the proposals into the same bound table.
                DataTable patients = (DataTable)Member<UltraGrid>(form, "ugPatientList").DataSource;
                Assert.Equal(new object[] { "Andersen" }, patients.Rows.Cast<DataRow>().Select(r => r["LAST_NAME"]).ToArray());

                // The window runs from 07:00 on day 30 to 18:00 on day 31 from today. Dates and
                // times are set on separate pickers, and each value carries today's date or
                // midnight as filler.
                Member<DateTimePicker>(form, "dtSchedStartDate").Value = DateTime.Today.AddDays(30);
                Member<DateTimePicker>(form, "dtSchedStartTime").Value = DateTime.Today.AddHours(7);
                Member<DateTimePicker>(form, "dtSchedEndDate").Value = DateTime.Today.AddDays(31);
                Member<DateTimePicker>(form, "dtSchedEndTime").Value = DateTime.Today.AddHours(18);
                Member<Button>(form, "btnNext").PerformClick();
                // The expected first proposal is 08:00 on day 30. It is compared as text, so the
                // cell must hold the string that DateTime.ToString gives in the current culture.
                Assert.Equal(DateTime.Today.AddDays(30).AddHours(8).ToString(), patients.Rows[0]["START_DATETIME"]);

                // The second Next books the proposals, and the pump lets the form finish closing
                // before IsDisposed is checked.
                Member<Button>(form, "btnNext").PerformClick();
                FilmShell.Pump();
                Assert.Contains(answers.Seen, s => s.Contains("Mass Scheduling result saved successfully"));
                Assert.True(form.IsDisposed);
            }
        }
    
        [Fact]
        public void A_saved_filter_edited_and_then_deleted_leaves_no_filter_of_its_name()
        {
            FilmShell.Start();
            MassSchedulingFilteredList form;
            // The prefix here is "Ho", and the name "Film edited filter" is the key used to find
            // the row on the server below.
            using (new Dialogs(f => SaveNameFilter(f, "Film edited filter", "Ho")))
            {
                form = FilmShell.OpenTab<MassSchedulingFilteredList>("Mass Scheduling List");
                Member<Button>(form, "btnNew").PerformClick();
            }
            // Edit opens the same editor type; only the description changes, so the row can still
            // be found by its name.
            using (new Dialogs(f =>
            {
                if (f is MammoCreateFilterForm)
                {
                    Member<TextBox>(f, "descriptionTextBox").Text = "Holm family";
                    Member<Button>(f, "btnSave").PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                Member<Button>(form, "btnEdit").PerformClick();
            }
            // Exactly one server row must carry the name, and its description must be the edited
            // one.
            Assert.Equal(new object[] { "Holm family" }, ServerRows("MAMMO_SAVED_FILTERS", "MAMMO_FILTER_NAME", "Film edited filter").Select(r => r["DESCRIPTION"]).ToArray());
            // Yes answers the delete confirmation.
            using (new Dialogs(DialogResult.Yes))
            {
                Member<Button>(form, "btnDelete").PerformClick();
            }
            Assert.Empty(ServerRows("MAMMO_SAVED_FILTERS", "MAMMO_FILTER_NAME", "Film edited filter"));
            form.Close();
        }

        [Fact]
        public void The_mass_scheduling_list_opened_again_keeps_the_width_of_its_filter_panel()
        {
            FilmShell.Start();
            // The first opening shows the designer's layout (no layout of an earlier run).
            System.IO.File.Delete(Velneto.LandeTor.UI.Utils.UtilsLib.UserFile("Layouts", "MassSchedulingFilteredList"));
            System.Collections.Generic.List<int> widths = new System.Collections.Generic.List<int>();
            // Four openings: the first records the designer width and then sets 420, and the other
            // three must each read 420.
            for (int i = 0; i < 4; i++)
            {
                MassSchedulingFilteredList form = FilmShell.OpenTab<MassSchedulingFilteredList>("Mass Scheduling List");
                // The pause lets the saved layout apply before the panel width is read.
                FilmShell.Pump(500);
                widths.Add(Member<SplitContainer>(form, "splitContainer1").Panel1.Width);
                if (i == 0)
                {
                    // The user drags the splitter: the later openings show the Filter panel as it was left.
                    Member<SplitContainer>(form, "splitContainer1").SplitterDistance = widths[0] = 420;
                }
                form.Close();
                // Pumping after Close lets the closing, and the layout it leaves, finish before
                // the next opening.
                FilmShell.Pump();
            }
            // On failure the message lists every width that was read.
            Assert.True(widths.All(w => w == widths[0]), string.Join(", ", widths));
        }

        [Fact]
        public void The_mass_scheduling_application_opens_for_its_screening_type_and_its_command_opens_the_patient()
        {
            // The empty Dialogs scope wraps the whole test, so any message raised by the launch or
            // the command is handled inside it.
            using (new Dialogs())
            {
                FilmShell.Start();
                Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch("Mass Scheduling");
                FilmShell.Pump();
                // Single requires that the launch left exactly one mass scheduling shell among the
                // MDI children.
                MassSchedulingShell shell = RISShellView.getInstance().MdiChildren.OfType<MassSchedulingShell>().Single();
                Assert.Equal(1m, shell.ScreeningGroupTypeKey);

                // A second application is built directly from the catalog file so that its root
                // work item's named commands can be run.
                WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell> application =
                    new WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell>("MassSchedulingCatalog.xml", 1);
                application.Run();
                // The command is looked up by name and given patient key 210. Last picks the
                // newest edit-patient tab in case earlier ones are still open.
                application.RootWorkItem.Commands["OpenEditPatientFormCommand"].Execute(new FindPatientEventArgs { PatientKey = 210 });
                FilmShell.Pump();
                Assert.Equal(210m, RISShellView.getInstance().MdiChildren.OfType<ContextAwareEditPatient>().Last().CurrentContext.PatientPK);
                // Only the shells and edit-patient forms this test can have opened are closed.
                foreach (Form form in RISShellView.getInstance().MdiChildren.Where(f => f is MassSchedulingShell || f is ContextAwareEditPatient))
                {
                    form.Close();
                }
            }
        }

        [Fact]
        public void The_distribution_command_of_a_batch_marks_its_studies_printed_and_sends_the_letters_one_study_a_call()
        {
            FilmShell.Start();
            System.Collections.Generic.List<decimal[]> printed = new System.Collections.Generic.List<decimal[]>();
            System.Collections.Concurrent.ConcurrentQueue<decimal[]> sent = new System.Collections.Concurrent.ConcurrentQueue<decimal[]>();
            // The hook sees each web service call's name and arguments before it goes out. printed
            // takes argument 0 of the flag call, and sent takes argument 1 of each distribution
            // call.
            Velneto.LandeTor.Datastore.WebReference.ServiceWse.WSCall watch = (name, args) =>
            {
                if (name == "SetBatchPrintedFlagPerSPSs") printed.Add((decimal[])args[0]);
                // sent is a concurrent queue and is awaited below, because the distribution calls
                // can still arrive after Execute has returned.
                if (name == "DistributeMassReports") sent.Enqueue((decimal[])args[1]);
            };
            // BeforeWSCall is static, so the handler is removed in finally, or it would keep
            // recording during later tests.
            Velneto.LandeTor.Datastore.WebReference.ServiceWse.BeforeWSCall += watch;
            try
            {
                WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell> application =
                    new WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell>("MassSchedulingCatalog.xml", 1);
                application.Run();
                // Two studies, 604 and 605, are sent as one batch.
                DistributeMassCallInLettersEventArgs letters = new DistributeMassCallInLettersEventArgs { SGTypeKey = 1, SPSIDs = new[] { 604m, 605m }, isBatch = true, DeliveryMethod = 1, SendTo = "Front desk", Copies = 1 };
                application.RootWorkItem.Commands["DistributeMassReportsCommand"].Execute(letters);
                Assert.True(letters.Distributed);
                // PumpUntil gives false if two distribution calls have not been seen within 5000
                // ms.
                Assert.True(Session.PumpUntil(() => sent.Count == 2, 5000));
            }
            finally
            {
                Velneto.LandeTor.Datastore.WebReference.ServiceWse.BeforeWSCall -= watch;
                foreach (Form form in RISShellView.getInstance().MdiChildren.OfType<MassSchedulingShell>())
                {
                    form.Close();
                }
            }
            // The printed flag is set once for both studies together.
            Assert.Equal(new[] { 604m, 605m }, printed.Single());
            // The letters go out as one study per call, in enqueue order: 604 first, then 605.
            Assert.Equal(new[] { new[] { 604m }, new[] { 605m } }, sent.ToArray());
        }
    }
}
