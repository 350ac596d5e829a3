/*
 * Drives the add patient dialog launched from the navigation. A SimpleInput prompt gets the
 * patient ID, and then the add patient form is filled and added inside the Dialogs answer, which
 * runs while the form is shown. The first test clicks Add before filling anything, so a message
 * about required fields must appear; it then fills and adds, and reads the patient back by ID. The
 * second test launches the dialog twice with different IDs and checks that each opening shows its
 * own ID, not the one added before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    public class FormDialogTests
    {
        [Fact]
        public void The_add_patient_dialog_loads_its_fields_checks_the_required_ones_and_adds_the_patient()
        {
            Reporting.Shell(Session.Administrator);
            List<string> said = new List<string>();
            bool shown = false;
            using (new Dialogs(f =>
            {
                if (f is SimpleInput)
                {
                    ((SimpleInput)f).Value = "Z4902";
                }
                else if (f is ContextAwareAddPatient)
                {
                    shown = true;
                    // A nested scope answers the form's own message boxes with OK and records
                    // their text, so the warning from the first Add lands in said.
                    using (new Dialogs(d => { said.Add(MessageText(d)); return DialogResult.OK; }))
                    {
                        // Add is clicked with nothing filled, to bring up the required-field
                        // message before FillAndAdd completes the form.
                        Patients.Screens.Click(f, "Add");
                        FillAndAdd(f, "Dialogue", "Dana");
                    }
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Add Patient Dialog");
                Reporting.Pump();
            }
            // Set only inside the answer, so it proves the add patient form was really shown.
            Assert.True(shown, "no add patient dialog");
            Assert.Contains(said, s => s.Contains("required"));
            Assert.Equal("Dialogue", RISDataStore.getInstance().getPatientDetailByPatientID("Z4902", 1m).patientDetail.PERSON.Single().LAST_NAME);
        }

        [Fact]
        public void The_add_patient_dialog_opened_again_shows_the_id_typed_not_the_one_added_before()
        {
            Reporting.Shell(Session.Administrator);
            List<string> shown = new List<string>();
            foreach (string id in new[] { "Z4911", "Z4912" })
            {
                using (new Dialogs(f =>
                {
                    if (f is SimpleInput)
                    {
                        ((SimpleInput)f).Value = id;
                    }
                    else if (f is ContextAwareAddPatient)
                    {
                        Reporting.Pump();
                        // The form holds exactly one DataGrid, and its cell at row 0, column 0
                        // holds the patient ID.
                        DataGrid grid = AllControls(f).OfType<DataGrid>().Single();
                        // The cell's text where its editor is shown over it, else the cell's value.
                        shown.Add(AllControls(grid).Where(c => c.Visible).Select(c => c.Text).FirstOrDefault() ?? Convert.ToString(grid[0, 0]));
                        // The ID's cell clicked (its editor shown), then the Visit tab, the fields, Add.
                        CriticalResultTests.Click(grid, 0, 0);
                        // Pump lets the tab switch settle before the fields are filled.
                        AllControls(f).OfType<TabControl>().First().SelectedIndex = 1;
                        Reporting.Pump();
                        FillAndAdd(f, "Again", "Ada");
                    }
                    return DialogResult.OK;
                }))
                {
                    NavItemLauncher.Instance.Launch("Add Patient Dialog");
                    Reporting.Pump();
                }
            }
            // Each opening must have shown the ID typed for it, in launch order.
            Assert.Equal(new[] { "Z4911", "Z4912" }, shown);
        }

        /// <summary>The dialog's required fields filled, then its Add.</summary>
        private static void FillAndAdd(Form aDialog, string aLastName, string aFirstName)
        {
            // Fields are addressed by table and column, so PERSON and VISIT fields are filled the
            // same way; the birth date and patient class key 1 are fixed values shared by both
            // tests.
            Patients.Screens.Fill(aDialog, "PERSON", "LAST_NAME", aLastName);
            Patients.Screens.Fill(aDialog, "PERSON", "FIRST_NAME", aFirstName);
            Patients.Screens.Fill(aDialog, "PERSON", "BIRTH_DATE", new DateTime(1975, 3, 4));
            Patients.Screens.Fill(aDialog, "VISIT", "PATIENT_CLASS_KEY", 1m);
            Patients.Screens.Click(aDialog, "Add");
        }
    }
}
