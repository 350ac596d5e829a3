using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;

namespace RIS.Tests.Documents
{
    public class LetterTests
    {
        /// <summary>The preparation letters (document type 8001) archived for the order.</summary>
        private static List<DataRow> Letters(decimal aOrderKey)
        {
            return RISDataStore.getInstance().getDocumentList(aOrderKey, 8001).DOCUMENT_ARCHIVE.Rows.Cast<DataRow>().ToList();
        }

        [Fact]
        public void Preparation_letters_of_two_studies_are_made_and_sent_to_print_through_the_bulk_letter_queue()
        {
            RISShellView shell = FaxTests.ShellOnSignedStudy();
            RISContext other = new RISContext { PPSKEY = 704, StatusKey = 6, SiteWorklistKey = 904, PatientPK = 204, OrderID = 404, SPSID = 604, ReportKey = 804 };
            shell.CurrentContexts = new List<RISContext> { shell.CurrentContext, other };
            int before = Letters(405).Count + Letters(404).Count;
            using (new Dialogs(f =>
            {
                BulkDistributerProperties properties = f as BulkDistributerProperties;
                if (properties != null)
                {
                    ((Button)Member(properties, "btnOK")).PerformClick();
                }
                return DialogResult.OK;
            }))
            {
                ((ToolStripMenuItem)Member(shell, "prepLetterToolStripMenuItem")).PerformClick();
                Assert.True(Session.PumpUntil(() => Letters(405).Count + Letters(404).Count == before + 2, 20000));
            }
            DataRow letter = Letters(405).Last();
            Assert.StartsWith("Dear ", Encoding.UTF8.GetString((byte[])letter["DOCUMENT"]));
            BulkDistributerDialog queue = Application.OpenForms.OfType<BulkDistributerDialog>().Single();
            using (new Dialogs(DialogResult.Yes))
            {
                ((Button)Member(queue, "btnClose")).PerformClick();
                Assert.True(Session.PumpUntil(() => queue.IsDisposed));
            }
        }
    }
}
