/*
 * Runs a two-reader blind read of seeded study 5004 through the Reporting helpers. It checks the
 * saved interpretation rows after each reader, and then reopens the screen to check that both
 * reads are shown. Study 5003, which already has a diagnostic report, is refused. Each phase runs
 * inside a Dialogs scope that answers Yes, and d.Seen collects the dialog texts for assertions and
 * failure messages.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class BlindReadTests
    {
        [Fact]
        public void Two_radiologists_read_an_unreported_study_blind_each_on_his_own_read_kept_for_the_next_opening_and_a_reported_one_is_refused()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Radiologist);
                // Open returns null when the screen refuses the study.
                Assert.Null(Reporting.Open<ContextAwareBlindRead>("Blind Read", 5003));
                Assert.Contains(d.Seen, t => t.Contains("Diagnostic report was detected"));

                ContextAwareBlindRead read = Reporting.Open<ContextAwareBlindRead>("Blind Read", 5004);
                Assert.True(read != null, string.Join("\n", d.Seen));
                // The first reader gets a single interpretation row, sequence 1, with reading
                // enabled.
                PPSDetail.INTERPRETATIONRow first = read.CurrentContext.DSC.ppsDetail.INTERPRETATION.Single();
                Assert.Equal(1m, first.SEQUENCE_ID);
                Assert.Equal("Y", first.READ_ENABLED);
                // The new read starts empty; the reader picks a result among the seeded options.
                ComboBox result = ControlHelper.GetControls(read).OfType<ComboBox>().First(c => c.Name == "ITEM1_R");
                // An index of -1 means no result is picked yet.
                Assert.Equal(-1, result.SelectedIndex);
                result.SelectedIndex = result.FindStringExact("Benign");
                Reporting.Click(read, "btnRead");
            }
            // Read back from the server after the scope closes. The read is saved under person 11,
            // neither draft nor final, with its first item stored as value 2.
            PPSDetail.INTERPRETATIONRow saved = RISDataStore.getInstance().getDictationAndReport(5004).ppsDetail.INTERPRETATION.Single();
            Assert.Equal(11m, saved.INTERPRETED_BY_RES_ID_KEY);
            Assert.Equal("N", saved.DRAFT);
            Assert.Equal(2m, saved.INTERPRETATION_ITEM1);
            Assert.Equal("N", saved.FINAL_INTERPRETATION);

            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Administrator);
                ContextAwareBlindRead read = Reporting.Open<ContextAwareBlindRead>("Blind Read", 5004);
                Assert.True(read != null, string.Join("\n", d.Seen));
                // Logged in as another user, the screen adds a second row. Only that row is
                // enabled for reading, and it has sequence 2.
                PPSDetail.INTERPRETATIONRow second = read.CurrentContext.DSC.ppsDetail.INTERPRETATION.Single(r => r.READ_ENABLED == "Y");
                Assert.Equal(2m, second.SEQUENCE_ID);
                Reporting.Click(read, "btnNegativeRead");
            }
            // Ordered by sequence, the saved readers are persons 11 and 14.
            Assert.Equal(new[] { 11m, 14m }, RISDataStore.getInstance().getDictationAndReport(5004).ppsDetail.INTERPRETATION.OrderBy(r => r.SEQUENCE_ID).Select(r => r.INTERPRETED_BY_RES_ID_KEY));

            // Opened again, the screen shows both reads.
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                // No new login: the screen reopens under the second user's session.
                ContextAwareBlindRead read = Reporting.Open<ContextAwareBlindRead>("Blind Read", 5004);
                System.Collections.Generic.List<Control> fields = ControlHelper.GetControls(read).Cast<Control>().ToList();
                // The first control with that name is skipped; the next two carry the names of
                // both readers, in sequence order.
                Assert.Equal(new[] { "Radley, Ruth", "Admin, Adam" }, fields.Where(c => c.Name == "INTERPRETATION_INTERPRETED_BY_RES_ID_KEY").Skip(1).Take(2).Select(c => c.Text));
                Assert.Equal(new[] { "Benign", "Negative" }, new[] { "ITEM1_1", "ITEM1_2" }.Select(n => fields.First(c => c.Name == n).Text));
            }
        }
    }
}
