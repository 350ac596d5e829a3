/*
 * Checks that the external reporting panel opens only when the UseExternalReporting site setting
 * is P. On such a site a radiologist opens the panel for study 5605, sees the study and its report
 * text, and records a critical result whose only recipient is person 11. The setting goes back to
 * N in a finally block, so later tests again see RIS reporting. With the setting at N, opening the
 * panel returns null and shows the refusal text.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>
    /// External reporting: the RIS side panel of a study that an external (PACS) reporting system
    /// reports. Only a site that reports externally (UseExternalReporting P) opens it.
    /// </summary>
    public class ExternalReportingTests
    {
        /// <summary>Makes the site report in the RIS (N) or externally (P), as its administrator sets it.</summary>
        internal static void SiteReporting(string aValue)
        {
            SiteSetting("UseExternalReporting", aValue);
        }

        [Fact]
        public void On_an_external_reporting_site_the_study_panel_shows_and_takes_a_critical_result()
        {
            Reporting.Shell(Session.Radiologist);
            // The setting is changed after the shell is up and before the panel is opened; the
            // finally below restores N even when an assertion fails.
            SiteReporting("P");
            try
            {
                ContextAwareExternalReportingForm panel;
                using (new Dialogs(DialogResult.OK))
                {
                    panel = Reporting.Open<ContextAwareExternalReportingForm>("External Reporting", 5605);
                }
                Assert.NotNull(panel);
                Assert.Contains("C5605", panel.Text);
                Assert.Contains("clear lungs", panel.CurrentContext.DSC.reportDetail.REPORT[0].DOCUMENT_TEXT);

                // The answer built by CriticalResultTests.Notify(11, "Y") handles the critical
                // result dialog, and the message detail must then hold exactly one recipient,
                // person 11.
                using (new Dialogs(CriticalResultTests.Notify(11, "Y")))
                {
                    Member<ButtonTool>(panel, "ribbonToolCriticalResult").PerformClick();
                    Reporting.Pump();
                }
                Assert.True(panel.HasChanges);
                Assert.Equal(11m, panel.CurrentContext.DSC.messageDetail.MESSAGE_RECIPIENTS.Single().RECIPIENT_PERSON_KEY);
                // HasChanges is cleared before Close, so the close runs with no pending changes
                // and outside any Dialogs scope.
                panel.HasChanges = false;
                panel.Close();
            }
            finally
            {
                SiteReporting("N");
            }
        }

        [Fact]
        public void A_site_that_reports_in_the_RIS_refuses_the_external_reporting_panel()
        {
            using (Dialogs d = new Dialogs(DialogResult.OK))
            {
                Reporting.Shell(Session.Radiologist);
                // The setting is N here because the other test restores it, so Open returns null
                // and the refusal text is among the dialogs seen.
                Assert.Null(Reporting.Open<ContextAwareExternalReportingForm>("External Reporting", 5605));
                Assert.Contains(d.Seen, t => t.Contains("Can't perform this action when using RIS reporting"));
            }
        }
    }
}
