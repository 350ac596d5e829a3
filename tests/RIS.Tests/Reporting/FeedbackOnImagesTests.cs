/*
 * Has a radiologist grade the images of study 5008 through the feedback form. The first confirm,
 * sent without a final grade, must be refused with a message while the form stays open. Once the
 * grade field is set to 3 the confirm saves, and a reopened form shows 3. The saved data read back
 * must hold one individual audit row with grade key 3 and a positive key given on save, under one
 * general audit for study 5008.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class FeedbackOnImagesTests
    {
        [Fact]
        public void The_radiologist_grades_the_images_of_a_study_and_a_missing_grade_is_refused()
        {
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareCreateEditAudit audit = Reporting.Open<ContextAwareCreateEditAudit>("Feedback on Images", 5008);
                Assert.True(audit != null, string.Join("\n", d.Seen));

                Reporting.Click(audit, "btnOKConfirm");
                Assert.Contains(d.Seen, t => t.Contains("Cannot submit audit because final grade"));
                Assert.False(audit.IsDisposed);

                // The grade control is found by name among all the form's controls, and setting
                // its Text is enough for the confirm to take grade 3.
                ControlHelper.GetControls(audit).Cast<Control>().First(c => c.Name == "QA_STUDY_INDIVIDUAL_AUDIT_GRADE_KEY").Text = "3";
                Reporting.Click(audit, "btnOKConfirm");

                // Opened again, the feedback shows the submitted grade.
                audit = Reporting.Open<ContextAwareCreateEditAudit>("Feedback on Images", 5008);
                Assert.Equal("3", ControlHelper.GetControls(audit).Cast<Control>().First(c => c.Name == "QA_STUDY_INDIVIDUAL_AUDIT_GRADE_KEY").Text);
            }
            Velneto.LandeTor.Datastore.WebReference.PPSDetail saved = RISDataStore.getInstance().getStudyDetailsForAudit(5008).ppsDetail;
            Velneto.LandeTor.Datastore.WebReference.PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow feedback = saved.QA_STUDY_INDIVIDUAL_AUDIT.Cast<Velneto.LandeTor.Datastore.WebReference.PPSDetail.QA_STUDY_INDIVIDUAL_AUDITRow>().Single();
            Assert.Equal(3m, feedback.GRADE_KEY);
            // A positive key shows the row was saved rather than left with a temporary key.
            Assert.True(feedback.QA_STUDY_INDIVIDUAL_AUDIT_KEY > 0);
            Assert.Equal(5008m, saved.QA_STUDY_GENERAL_AUDIT.Cast<Velneto.LandeTor.Datastore.WebReference.PPSDetail.QA_STUDY_GENERAL_AUDITRow>().Single().PPS_KEY);
        }
    }
}
