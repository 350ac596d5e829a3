/*
 * Opens peer review as a radiologist on two studies. On 5007, the user's own study, Open returns
 * null and a refusal message appears. On 5103 the form opens with peer review status key 5001, and
 * its tabs show the patient's last name and the verifying radiologist. OK with no result picked is
 * refused and the form stays open; after result 5002 is picked, OK saves, and the server's peer
 * review details for 5103 hold 5002.
 */
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class PeerReviewTests
    {
        [Fact]
        public void A_report_signed_by_another_radiologist_is_peer_reviewed_once_its_result_is_picked_and_an_own_report_is_refused()
        {
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                Assert.Null(Reporting.Open<ContextAwarePeerReview>("Peer Review", 5007));
                Assert.Contains(d.Seen, t => t.Contains("peer-review your own study"));

                ContextAwarePeerReview review = Reporting.Open<ContextAwarePeerReview>("Peer Review", 5103);
                // The dialog texts seen become the failure message if the form does not open.
                Assert.True(review != null, string.Join("\n", d.Seen));
                Assert.Equal(5001m, review.CurrentContext.DSC.reportDetail.PEER_REVIEW[0].STATUS_KEY);
                // Its tabs show the study and its signed report.
                Assert.Equal("Prem", ControlHelper.GetControls(review).Cast<Control>().First(c => c.Name == "PERSON_LAST_NAME").Text);
                Assert.Equal("Admin, Adam", ControlHelper.GetControls(review).Cast<Control>().First(c => c.Name == "REPORT_VERIFIED1_BY_RESOURCE_ID_KEY").Text);

                // The review is not saved before the reviewer has picked its result.
                ComboBox status = ControlHelper.GetControls(review).OfType<ComboBox>().First(c => c.Name == "PEER_REVIEW_STATUS_KEY");
                Assert.Equal("", status.Text);
                Reporting.Click(review, "btnOk");
                Assert.Contains(d.Seen, t => t.Contains("Please fill in all required fields"));
                Assert.False(review.IsDisposed);
                // SelectedValue is set rather than the text, so the combo's bound key becomes
                // 5002, the value later read back from the server.
                status.SelectedValue = 5002m;
                Reporting.Click(review, "btnOk");
            }
            Assert.Equal(5002m, RISDataStore.getInstance().getPeerReviewDetails(5103).reportDetail.PEER_REVIEW[0].STATUS_KEY);
        }
    }
}
