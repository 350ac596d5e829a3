using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.HISPInbox;
using Velneto.LandeTor.UI.Main_Components.Inbox;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using static RIS.Tests.Messaging.ChatTests;

namespace RIS.Tests.Documents
{
    public class SecureMailTests
    {
        [Fact]
        public void A_secure_mail_composed_in_the_mail_client_is_sent_to_its_recipient()
        {
            FaxTests.ShellOnSignedStudy();
            using (SecureMail mail = new SecureMail())
            using (new Dialogs(f =>
            {
                Compose compose = f as Compose;
                if (compose != null)
                {
                    ((TextBox)Member(compose, "txtTo")).Text = "patient205@local";
                    ((TextBox)Member(compose, "txtSubject")).Text = "Your results 8001";
                    ((TextBox)Member(compose, "txtContent")).Text = "Your scan was normal.";
                }
                return DialogResult.OK;
            }))
            {
                mail.Show();
                ((ToolStripButton)Member(mail, "tsbCompose")).PerformClick();
            }
            EMessages outbox = RISDataStore.getInstance().GetMessages(8001, new[] { "11" }, MailboxType.Outbox, 1, 50, "TIME");
            Assert.Contains(outbox.Messages, m => m.Subject == "Your results 8001" && m.To == "patient205@local");
        }

        [Fact]
        public void A_secure_mail_in_the_inbox_is_read_and_answered_to_its_sender()
        {
            FaxTests.ShellOnSignedStudy();
            using (new Dialogs(f =>
            {
                Compose compose = f as Compose;
                if (compose != null)
                {
                    ((TextBox)Member(compose, "txtContent")).Text = "Sent today.";
                }
                return DialogResult.OK;
            }))
            using (SecureMail mail = new SecureMail())
            {
                mail.Show();
                UltraGrid grid = (UltraGrid)Member(mail, "inboxGrid");
                UltraGridRow message = grid.Rows.Cast<UltraGridRow>().First(r => 8001m.Equals(r.Cells["MESSAGE_KEY"].Value));
                grid.ActiveRow = message;
                grid.Selected.Rows.Clear();
                grid.Selected.Rows.Add(message);
                Assert.Contains("Could you send me the report of the knee study?", ((RichTextBox)Member(mail, "messageContentTextBox")).Text);
                ((ToolStripButton)Member(mail, "tsbReply")).PerformClick();
            }
            EMessages outbox = RISDataStore.getInstance().GetMessages(8001, new[] { "11" }, MailboxType.Outbox, 1, 50, "TIME");
            Assert.Contains(outbox.Messages, m => m.To == "dr.referrer8001@local" && m.TextBody.Contains("Sent today."));
        }
    }
}
