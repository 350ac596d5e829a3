using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.MammoScreening;
using Velneto.LandeTor.UI.Main_Components.NordicMammo;
using Xunit;

namespace RIS.Tests.Film
{
    public class MassSchedulingTests
    {
        /// <summary>Builds and saves a filter "last name starts with aPrefix" in the filter editor.</summary>
        private static void SaveNameFilter(string aName, string aPrefix)
        {
            MammoCreateFilterForm editor = new MammoCreateFilterForm();
            editor.Show();
            FilmShell.Find<TextBox>(editor, "nameTextBox").Text = aName;
            FilmShell.Find<TextBox>(editor, "descriptionTextBox").Text = "Last names starting with " + aPrefix;
            FilmShell.Find<Button>(editor, "addNewFieldButton").PerformClick();
            FilmShell.Pump();
            StringCondition condition = FilmShell.Find<StringCondition>(editor, "StringCondition");
            FilmShell.Find<ComboBox>(condition, "relationCombobox").SelectedIndex = 0;
            FilmShell.Find<TextBox>(condition, "Value").Text = aPrefix;
            FilmShell.Find<Button>(editor, "btnSave").PerformClick();
            editor.Close();
        }

        private static DialogResult PickLastName(Form aDialog)
        {
            NewFieldForm fields = aDialog as NewFieldForm;
            if (fields != null)
            {
                ListBox list = FilmShell.Find<ListBox>(fields, "lstFields");
                list.SelectedItem = list.Items.Cast<MammoFilterField>().First(x => x.DataField == "LAST_NAME");
                FilmShell.Find<Button>(fields, "btnOK").PerformClick();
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
                ComboBox filters = FilmShell.Find<ComboBox>(form, "cboFilters");
                filters.SelectedItem = filters.Items.Cast<MammoSavedFilters.MAMMO_SAVED_FILTERSRow>().Single(r => r.MAMMO_FILTER_NAME == "Names with And");
                FilmShell.Find<Button>(form, "btnApply").PerformClick();
                DataTable patients = (DataTable)FilmShell.Find<UltraGrid>(form, "ugPatientList").DataSource;
                Assert.Equal(new object[] { "Andersen" }, patients.Rows.Cast<DataRow>().Select(r => r["LAST_NAME"]).ToArray());

                FilmShell.Find<DateTimePicker>(form, "dtSchedStartDate").Value = DateTime.Today.AddDays(30);
                FilmShell.Find<DateTimePicker>(form, "dtSchedStartTime").Value = DateTime.Today.AddHours(7);
                FilmShell.Find<DateTimePicker>(form, "dtSchedEndDate").Value = DateTime.Today.AddDays(31);
                FilmShell.Find<DateTimePicker>(form, "dtSchedEndTime").Value = DateTime.Today.AddHours(18);
                FilmShell.Find<Button>(form, "btnNext").PerformClick();
                Assert.Equal(DateTime.Today.AddDays(30).AddHours(8).ToString(), patients.Rows[0]["START_DATETIME"]);

                FilmShell.Find<Button>(form, "btnNext").PerformClick();
                FilmShell.Pump();
                Assert.Contains(answers.Seen, s => s.Contains("Mass Scheduling result saved successfully"));
                Assert.True(form.IsDisposed);
            }
        }
    }
}
