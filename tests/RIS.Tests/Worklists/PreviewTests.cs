/*
 * Turns on the shared worklist preview preference, selects a freshly ordered study on the Ordered
 * tab, and waits for a visible patient summary holding a control whose text is that study's SPS
 * ID. The preference is restored however the test ends.
 */
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>The worklist's preview pane: the patient summary of the selected row.</summary>
    public class PreviewTests
    {
        [Fact]
        public void The_preview_shows_the_selected_rows_study()
        {
            WorklistTab.Shell(Session.Scheduler);
            // The preference sits on one shared container instance, so its prior value is kept
            // here and written back in finally; without that, every later test would run with the
            // preview pane on.
            bool before = UserPreferenceContainer.getInstance().WorklistShowPreview;
            UserPreferenceContainer.getInstance().WorklistShowPreview = true;
            try
            {
                BaseWorkListForm form = WorklistTab.Open("Ordered WL", Session.Scheduler);
                decimal sps = WorklistTab.NewStudy(205, "XR Shoulder 3009");
                WorklistTab.Select(form, sps);

                // The summary is matched on exact text, so the ID is formatted with the same
                // current culture the form uses to show a decimal.
                string id = sps.ToString(CultureInfo.CurrentCulture);
                WorklistTab.Until(() => AllControls(form).OfType<PatientSummary>().Any(p => p.Visible && AllControls(p).Any(c => c.Text == id)));
            }
            finally
            {
                UserPreferenceContainer.getInstance().WorklistShowPreview = before;
            }
        }
    }
}
