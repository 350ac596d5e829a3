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
                    using (new Dialogs(d => { said.Add(MessageText(d)); return DialogResult.OK; }))
                    {
                        Patients.Screens.Click(f, "Add");
                        Patients.Screens.Fill(f, "PERSON", "LAST_NAME", "Dialogue");
                        Patients.Screens.Fill(f, "PERSON", "FIRST_NAME", "Dana");
                        Patients.Screens.Fill(f, "PERSON", "BIRTH_DATE", new DateTime(1975, 3, 4));
                        Patients.Screens.Fill(f, "VISIT", "PATIENT_CLASS_KEY", 1m);
                        Patients.Screens.Click(f, "Add");
                    }
                }
                return DialogResult.OK;
            }))
            {
                NavItemLauncher.Instance.Launch("Add Patient Dialog");
                Reporting.Pump();
            }
            Assert.True(shown, "no add patient dialog");
            Assert.Contains(said, s => s.Contains("required"));
            Assert.Equal("Dialogue", RISDataStore.getInstance().getPatientDetailByPatientID("Z4902", 1m).patientDetail.PERSON.Single().LAST_NAME);
        }
    }
}
