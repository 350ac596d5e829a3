using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class ProtocolTests
    {
        [Fact]
        public void A_protocol_change_on_a_scheduled_study_is_saved()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareProtocol protocol = Reporting.Open<ContextAwareProtocol>("Protocol", 5006);
                Assert.NotNull(protocol);
                protocol.CurrentContext.DSC.spsDetail.SPS[0].DESCRIPTION = "MR Knee, with contrast";
                Reporting.Click(protocol, "ok1");
            }
            Assert.Equal("MR Knee, with contrast", Reporting.Row(5006)["DESCRIPTION"]);
        }
    }
}
