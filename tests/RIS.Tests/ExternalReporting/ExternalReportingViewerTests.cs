using System.Windows.Forms;
using RIS.Tests.Integrations;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Utils;
using Xunit;

namespace RIS.Tests.ExternalReporting
{
    /// <summary>
    /// External reporting driven by the PACS viewer stand-in. The link to the viewer stays for the
    /// whole test process, so this part runs in a process of its own (tests/run runs each folder so).
    /// </summary>
    public class ExternalReportingViewerTests
    {
        [Fact]
        public void A_study_reported_in_the_viewer_is_saved_signed_when_the_viewer_closes_it()
        {
            using (PacsViewerTests.Viewer viewer = new PacsViewerTests.Viewer())
            using (Dialogs dialogs = new Dialogs())
            {
                RisPacsCommunicationHelper.Instance.StartHelper(PacsViewerTests.Address);
                RIS.Tests.Reporting.Reporting.Shell(Session.Radiologist);
                LoginHelpers.RaiseLoginCompleted();
                RIS.Tests.Reporting.ExternalReportingTests.SiteReporting("P");
                try
                {
                    // The radiologist opens the study's RIS panel; the viewer shows the study, reports
                    // it and closes it as signed.
                    Assert.NotNull(RIS.Tests.Reporting.Reporting.Open<ContextAwareExternalReportingForm>("External Reporting", 5203));
                    Assert.True(viewer.Saw("shows study SPS5203"));
                    viewer.Request("callRISPreSessionClose SPS5203 R5201 HOSP reportSigned1 SIGNED Signed bool:false");
                    Assert.True(viewer.Saw("PreSessionCloseComplete(True"));
                    Assert.True(Session.PumpUntil(() => 8m.Equals(RIS.Tests.Reporting.Reporting.Row(5203)["STATUS_KEY"]), 10000));
                }
                finally
                {
                    RIS.Tests.Reporting.ExternalReportingTests.SiteReporting("N");
                }
            }
        }
    }
}
