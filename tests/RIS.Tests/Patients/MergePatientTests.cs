/*
 * Merges patient P4011 into P4012 through the Merge Patients screen as the scheduler and checks
 * that the source patient no longer exists. Every dialog is answered Yes, so any confirmation goes
 * through, and the message list must then hold the success notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    public class MergePatientTests
    {
        [Fact]
        public void Merge_patients_moves_the_source_patient_into_the_destination()
        {
            Screens.Shell(Session.Scheduler);
            List<string> seen = new List<string>();
            using (Screens.Answer(seen, f => DialogResult.Yes))
            {
                MergePatient form = Screens.Launch<MergePatient>("Merge Patients");
                // The leave handler is not public, so it is found by reflection with these flags
                // and called as focus leaving the box would call it.
                System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                foreach (var pid in new[] { Tuple.Create("txtSrcPID", "P4011"), Tuple.Create("txtDestPID", "P4012") })
                {
                    MaskedTextBox box = Member<MaskedTextBox>(form, pid.Item1);
                    box.Text = pid.Item2;
                    // The screen's own leave step runs for each box in turn, source then
                    // destination, before Merge is pressed.
                    typeof(MergePatient).GetMethod("txtPID_Leave", any).Invoke(form, new object[] { box, EventArgs.Empty });
                }
                AllControls(form).OfType<Button>().First(b => b.Name == "btnMergePatient").PerformClick();
                // DoEvents lets messages posted by the click run before the answering scope
                // closes.
                Application.DoEvents();
            }
            Assert.Contains(seen, s => s.Contains("successfully merged"));
            // An empty PATIENT table for P4011 shows that the source patient is gone after the
            // merge.
            Assert.Empty(RISDataStore.getInstance().getPatientDetailByPatientID("P4011", 1m).patientDetail.PATIENT);
        }
    }
}
