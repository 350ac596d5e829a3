using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class DocumentTogetherTests
    {
        /// <summary>Selects the worklist rows and launches Document Together on them; the screen it opened.</summary>
        private static ContextAwareDocumentationTogether OpenTogether(params decimal[] aSiteWorklistKeys)
        {
            RISShellView shell = RISShellView.getInstance();
            foreach (ContextAwareDocumentationTogether earlier in shell.MdiChildren.OfType<ContextAwareDocumentationTogether>().ToList())
            {
                earlier.Close();
                Reporting.Pump();
            }
            shell.CurrentContexts = aSiteWorklistKeys.Select(Reporting.Context).ToList();
            NavItemLauncher.Instance.Launch("Document Together");
            Session.PumpUntil(() => shell.MdiChildren.OfType<ContextAwareDocumentationTogether>().Any(), 10000);
            Reporting.Pump();
            return shell.MdiChildren.OfType<ContextAwareDocumentationTogether>().LastOrDefault();
        }

        /// <summary>The first study is kept as the primary one; questions are answered Yes.</summary>
        private static DialogResult Answer(Form aDialog)
        {
            return aDialog is Velneto.LandeTor.r2Common.Forms.DocumentTogether.DocumentTogetherPrimaryStudySelectionForm ? DialogResult.OK : DialogResult.Yes;
        }

        [Fact]
        public void Two_arrived_studies_of_one_order_are_started_together()
        {
            using (Dialogs d = new Dialogs(Answer))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentationTogether together = OpenTogether(5801, 5802);
                Assert.True(together != null, string.Join("\n", d.Seen));
                Assert.Equal(2, together.CurrentContexts.Count);
                Reporting.Click(together, "btnStart");
                Assert.DoesNotContain(d.Seen, t => t.Contains("could not be saved"));
            }
            Assert.Equal(4m, Reporting.Row(5801)["STATUS_KEY"]);
            Assert.Equal(4m, Reporting.Row(5802)["STATUS_KEY"]);
        }
    }
}
