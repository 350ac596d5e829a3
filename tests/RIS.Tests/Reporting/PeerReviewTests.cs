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
        public void A_report_signed_by_another_radiologist_is_peer_reviewed_and_an_own_report_is_refused()
        {
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                Assert.Null(Reporting.Open<ContextAwarePeerReview>("Peer Review", 5007));
                Assert.Contains(d.Seen, t => t.Contains("peer-review your own study"));

                ContextAwarePeerReview review = Reporting.Open<ContextAwarePeerReview>("Peer Review", 5103);
                Assert.True(review != null, string.Join("\n", d.Seen));
                Assert.Equal(5001m, review.CurrentContext.DSC.reportDetail.PEER_REVIEW[0].STATUS_KEY);
                // The reviewer picks the review status in the screen's DataWindow.
                ComboBox status = ControlHelper.GetControls(review).OfType<ComboBox>().First(c => c.Name == "PEER_REVIEW_STATUS_KEY");
                status.SelectedValue = 5002m;
                Reporting.Click(review, "btnOk");
            }
            Assert.Equal(5002m, RISDataStore.getInstance().getPeerReviewDetails(5103).reportDetail.PEER_REVIEW[0].STATUS_KEY);
        }
    }
}
