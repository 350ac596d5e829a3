using System;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Patients
{
    public class PatientTests
    {
        [Fact]
        public void Add_patient_saves_a_new_patient_that_can_be_found_by_its_id()
        {
            Screens.Shell(Session.Scheduler);
            ContextAwareAddPatient form;
            var seen = new System.Collections.Generic.List<string>();
            using (Screens.Answer(seen, f => { if (f is SimpleInput) ((SimpleInput)f).Value = "4001234"; return DialogResult.OK; }))
            {
                form = Screens.Open<ContextAwareAddPatient>("Action=TabFocusOrCreate;Tab=AddPatient");
                Screens.Fill(form, "PERSON", "LAST_NAME", "Newman");
                Screens.Fill(form, "PERSON", "FIRST_NAME", "Nora");
                Screens.Fill(form, "PERSON", "BIRTH_DATE", new DateTime(1970, 5, 6));
                Screens.Fill(form, "VISIT", "PATIENT_CLASS_KEY", 1m);
                Screens.Click(form, "Add");
                Console.WriteLine(string.Join("\n", seen));
            }
            var found = RISDataStore.getInstance().getPatientDetailByPatientID("4001234", GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey);
            Assert.Equal("Newman", found.patientDetail.PERSON.Single().LAST_NAME);
        }
    }
}
