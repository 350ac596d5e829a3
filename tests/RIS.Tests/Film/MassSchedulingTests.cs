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
        /// <summary>Builds and saves a filter "last name starts with aPrefix" in the filter editor.</summary>
        private static void SaveNameFilter(string aName, string aPrefix)
        {
            MammoCreateFilterForm editor = new MammoCreateFilterForm();
            editor.Show();
            Member<TextBox>(editor, "nameTextBox").Text = aName;
            Member<TextBox>(editor, "descriptionTextBox").Text = "Last names starting with " + aPrefix;
            Member<Button>(editor, "addNewFieldButton").PerformClick();
            FilmShell.Pump();
            StringCondition condition = Member<StringCondition>(editor, "StringCondition");
            Member<ComboBox>(condition, "relationCombobox").SelectedIndex = 0;
            Member<TextBox>(condition, "Value").Text = aPrefix;
            Member<Button>(editor, "btnSave").PerformClick();
            editor.Close();
        }

        private static DialogResult PickLastName(Form aDialog)
        {
            NewFieldForm fields = aDialog as NewFieldForm;
            if (fields != null)
            {
                ListBox list = Member<ListBox>(fields, "lstFields");
                list.SelectedItem = list.Items.Cast<MammoFilterField>().First(x => x.DataField == "LAST_NAME");
                Member<Button>(fields, "btnOK").PerformClick();
            }
            return DialogResult.OK;
        }

        [Fact]
        public void A_saved_filter_lists_its_patients_for_mass_scheduling_and_their_proposals_are_booked()
        {
            FilmShell.Start();
            using (Dialogs answers = new Dialogs(PickLastName))
            {
                SaveNameFilter("Names with And", "and");
                MassSchedulingFilteredList form = FilmShell.OpenTab<MassSchedulingFilteredList>("MassSchedulingFilteredList");
                ComboBox filters = Member<ComboBox>(form, "cboFilters");
                filters.SelectedItem = filters.Items.Cast<MammoSavedFilters.MAMMO_SAVED_FILTERSRow>().Single(r => r.MAMMO_FILTER_NAME == "Names with And");
                Member<Button>(form, "btnApply").PerformClick();
                DataTable patients = (DataTable)Member<UltraGrid>(form, "ugPatientList").DataSource;
                Assert.Equal(new object[] { "Andersen" }, patients.Rows.Cast<DataRow>().Select(r => r["LAST_NAME"]).ToArray());

                Member<DateTimePicker>(form, "dtSchedStartDate").Value = DateTime.Today.AddDays(30);
                Member<DateTimePicker>(form, "dtSchedStartTime").Value = DateTime.Today.AddHours(7);
                Member<DateTimePicker>(form, "dtSchedEndDate").Value = DateTime.Today.AddDays(31);
                Member<DateTimePicker>(form, "dtSchedEndTime").Value = DateTime.Today.AddHours(18);
                Member<Button>(form, "btnNext").PerformClick();
                Assert.Equal(DateTime.Today.AddDays(30).AddHours(8).ToString(), patients.Rows[0]["START_DATETIME"]);

                Member<Button>(form, "btnNext").PerformClick();
                FilmShell.Pump();
                Assert.Contains(answers.Seen, s => s.Contains("Mass Scheduling result saved successfully"));
                Assert.True(form.IsDisposed);
            }
        }
    
        [Fact]
        public void The_mass_scheduling_application_opens_for_its_screening_type_and_its_command_opens_the_patient()
        {
            using (new Dialogs())
            {
                FilmShell.Start();
                FilmShell.Run("Action=MassSchedulingApplication;ScreeningGroupTypeKey=1");
                MassSchedulingShell shell = RISShellView.getInstance().MdiChildren.OfType<MassSchedulingShell>().Single();
                Assert.Equal(1m, shell.ScreeningGroupTypeKey);

                WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell> application =
                    new WindowsFormsMassSchedulingApplication<MassSchedulingWorkItem, MassSchedulingShell>("MassSchedulingCatalog.xml", 1);
                application.Run();
                application.RootWorkItem.Commands["OpenEditPatientFormCommand"].Execute(new FindPatientEventArgs { PatientKey = 210 });
                FilmShell.Pump();
                Assert.Equal(210m, RISShellView.getInstance().MdiChildren.OfType<ContextAwareEditPatient>().Last().CurrentContext.PatientPK);
                foreach (Form form in RISShellView.getInstance().MdiChildren.Where(f => f is MassSchedulingShell || f is ContextAwareEditPatient))
                {
                    form.Close();
                }
            }
        }
    }
}
