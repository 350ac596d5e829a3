/*
 * Drives the add-patient screen end to end. A shared helper opens the screen and answers its
 * new-ID prompts with a queue of IDs. Each test then fills fields, clicks Add, and checks either
 * what the datastore holds or which messages were collected. Every dialog text goes into a list,
 * so tests can assert on the wording of refusals and errors. A refused ID leaves no usable form,
 * which the refusal tests check by accepting only null or a disposed result.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Returns what Launch gives once the ID prompts are answered, and aSeen collects every
        /// dialog text shown meanwhile. The answer scope ends when Launch returns, so callers open
        /// a new Answer scope before filling the form.
        /// </summary>
        internal static ContextAwareAddPatient AddPatient(List<string> aSeen, params string[] aIDs)
        {
            Screens.Shell(Session.Scheduler);
            // The lambda captures this counter. With IDs "P4001", "P12", "P4001", the first three
            // prompts get those IDs in turn and a fourth prompt is cancelled.
            int asked = 0;
            // Each prompt for the new ID gets the next ID; past the last one the prompt is cancelled.
            using (Screens.Answer(aSeen, f =>
            {
                // Only SimpleInput dialogs take an ID. Message boxes such as the "already exists"
                // notice get OK, so the ID prompt can come back for the next ID.
                if (!(f is SimpleInput))
                    return DialogResult.OK;
                if (asked >= aIDs.Length)
                    return DialogResult.Cancel;
                ((SimpleInput)f).Value = aIDs[asked++];
                return DialogResult.OK;
            }))
            {
                return Screens.Launch<ContextAwareAddPatient>("Add Patient");
            }
        }

        [Fact]
        public void Add_patient_saves_a_new_patient_that_can_be_found_by_its_id()
        {
            List<string> seen = new List<string>();
            ContextAwareAddPatient form = AddPatient(seen, "P4900");
            using (Screens.Answer(seen))
            {
                Screens.Fill(form, "PERSON", "LAST_NAME", "Newman");
                Screens.Fill(form, "PERSON", "FIRST_NAME", "Nora");
                Screens.Fill(form, "PERSON", "BIRTH_DATE", new DateTime(1970, 5, 6));
                Screens.Fill(form, "VISIT", "PATIENT_CLASS_KEY", 1m);
                Screens.Click(form, "Add");
            }

            // Reads the saved patient back through the datastore rather than the form, so the test
            // proves the Add click stored it.
            var found = RISDataStore.getInstance().getPatientDetailByPatientID("P4900", 1m).patientDetail;
            Assert.Equal("Newman", found.PERSON.Single().LAST_NAME);
            // The ID row must point at the same person key as the PERSON row. This shows the ID
            // was linked to the new person, not stored on its own.
            Assert.Equal(found.PERSON[0].PERSON_KEY, found.PATIENT_ID_LIST.Single().PATIENT_PERSON_KEY);
        }

        [Fact]
        public void Add_patient_refuses_an_id_in_use_and_one_of_the_wrong_format()
        {
            List<string> seen = new List<string>();
            ContextAwareAddPatient form = AddPatient(seen, "P4001");
            // A refused ID ends the add, so the helper returns either nothing or a form that is
            // already disposed.
            Assert.True(form == null || form.IsDisposed);
            Assert.Contains(seen, s => s.Contains("Patient ID already exists"));

            seen.Clear();
            form = AddPatient(seen, "P12");
            Assert.True(form == null || form.IsDisposed);
            Assert.Contains(seen, s => s.Contains("does not match the ID format"));
        }

        [Fact]
        public void Add_patient_refuses_an_id_in_use_typed_again_after_one_of_the_wrong_format()
        {
            List<string> seen = new List<string>();
            // Captures the add-patient forms open before this test. The check below accepts one of
            // them as the helper's result.
            ContextAwareAddPatient[] open = Screens.Shell(Session.Scheduler).MdiChildren.OfType<ContextAwareAddPatient>().ToArray();
            ContextAwareAddPatient form = AddPatient(seen, "P4001", "P12", "P4001");
            Assert.True(form == null || form.IsDisposed || open.Contains(form));
            // Both uses of P4001 must be refused. The wrong-format P12 in between must not reset
            // the duplicate check, so the message appears exactly twice.
            Assert.Equal(2, seen.Count(s => s.Contains("Patient ID already exists")));
        }

        [Fact]
        public void Add_patient_with_a_required_field_empty_saves_nothing()
        {
            List<string> seen = new List<string>();
            ContextAwareAddPatient form = AddPatient(seen, "P4901");
            using (Screens.Answer(seen))
            {
                // LAST_NAME and BIRTH_DATE stay empty on purpose. The save must report a
                // "required" message and leave no ID row for P4901.
                Screens.Fill(form, "PERSON", "FIRST_NAME", "Nils");
                Screens.Fill(form, "VISIT", "PATIENT_CLASS_KEY", 1m);
                Screens.Click(form, "Add");
            }

            Assert.Contains(seen, s => s.Contains("required"));
            Assert.Empty(RISDataStore.getInstance().getPatientDetailByPatientID("P4901", 1m).patientDetail.PATIENT_ID_LIST);
        }
    }
}
