/*
 * Drives the secure-mail screens as a user would, then checks the server's record: a composed mail
 * and a reply must appear in the outbox, and a mailed clinical document must be uploaded to a
 * patient. Every test first puts the shell on a signed study. Each dialog is answered from a
 * callback that fills the Compose or sign-in form before returning OK. The Dialogs scope must be
 * open before the click that shows a dialog, which is why the reply test opens it before the mail
 * client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.HISPInbox;
using Velneto.LandeTor.UI.Main_Components.Inbox;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinGrid;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Documents
{
    public class SecureMailTests
    {
        /// <summary>The local exchange's mail client, from its navigation item.</summary>
        private static SecureMail OpenLocal()
        {
            NavItemLauncher.Instance.Launch("Local Secure Mail");
            // Waits up to the 5000 limit for a visible client; Single then fails if the launch
            // left two clients open.
            Assert.True(Session.PumpUntil(() => Application.OpenForms.OfType<SecureMail>().Any(f => f.Visible), 5000));
            return Application.OpenForms.OfType<SecureMail>().Single();
        }

        [Fact]
        public void A_secure_mail_composed_in_the_mail_client_is_sent_to_its_recipient()
        {
            FaxTests.ShellOnSignedStudy();
            using (SecureMail mail = OpenLocal())
            using (new Dialogs(f =>
            {
                Compose compose = f as Compose;
                if (compose != null)
                {
                    // The callback runs for every dialog, so the cast leaves other forms, such as
                    // message boxes, with only the OK answer.
                    Member<TextBox>(compose, "txtTo").Text = "patient205@local";
                    Member<TextBox>(compose, "txtSubject").Text = "Your results 8001";
                    Member<TextBox>(compose, "txtContent").Text = "Your scan was normal.";
                }
                return DialogResult.OK;
            }))
            {
                Member<ToolStripButton>(mail, "tsbCompose").PerformClick();
            }
            // The outbox is read back from the server rather than from the client, so the check
            // proves the send reached the store.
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
                    Member<TextBox>(compose, "txtContent").Text = "Sent today.";
                }
                return DialogResult.OK;
            }))
            using (SecureMail mail = OpenLocal())
            {
                UltraGrid grid = Member<UltraGrid>(mail, "inboxGrid");
                // First is used because one matching row is enough; decimal Equals is false for a
                // key boxed as another type.
                UltraGridRow message = grid.Rows.Cast<UltraGridRow>().First(r => 8001m.Equals(r.Cells["MESSAGE_KEY"].Value));
                grid.ActiveRow = message;
                grid.Selected.Rows.Clear();
                grid.Selected.Rows.Add(message);
                // The message body shown here belongs to the row selected just above.
                Assert.Contains("Could you send me the report of the knee study?", Member<RichTextBox>(mail, "messageContentTextBox").Text);
                // Reply opens a Compose form, which the callback fills with the body before
                // answering OK.
                Member<ToolStripButton>(mail, "tsbReply").PerformClick();
            }
            EMessages outbox = RISDataStore.getInstance().GetMessages(8001, new[] { "11" }, MailboxType.Outbox, 1, 50, "TIME");
            Assert.Contains(outbox.Messages, m => m.To == "dr.referrer8001@local" && m.TextBody.Contains("Sent today."));
        }

        [Fact]
        public void A_clinical_document_mailed_to_the_providers_inbox_is_uploaded_to_its_patient_after_a_sign_in_without_password()
        {
            FaxTests.ShellOnSignedStudy();
            // Counts sign-in showings: the first is left empty so the missing-credentials message
            // is raised, and only later showings get the user name and password.
            int signIns = 0;
            Dialogs answered;
            using (answered = new Dialogs(f =>
            {
                DataMotionLogInForm signIn = f as DataMotionLogInForm;
                if (signIn != null && ++signIns > 1)
                {
                    Member<TextBox>(signIn, "txtUserName").Text = "dm.rad1";
                    Member<TextBox>(signIn, "txtPassword").Text = "Secret8002";
                }
                return DialogResult.OK;
            }) { AnswerEachShowing = true })
            {
                NavItemLauncher.Instance.Launch("Secure Mail");
            }
            // Seen holds the texts of the answered dialogs, so this proves the empty first sign-in
            // was refused.
            Assert.Contains(answered.Seen, s => s.Contains("You must supply username and password!"));
            Inbox inbox = Application.OpenForms.OfType<Inbox>().Single();
            UltraGrid grid = Member<UltraGrid>(inbox, "inboxGrid");
            UltraGridRow message = grid.Rows.Cast<UltraGridRow>().First(r => 8002m.Equals(r.Cells["MESSAGE_KEY"].Value));
            grid.ActiveRow = message;
            grid.Selected.Rows.Clear();
            grid.Selected.Rows.Add(message);
            Label attachment = AllControls(inbox).OfType<Label>().Single(l => l.Text == "summary8002.xml");
            // A right click on the label opens its menu with the label as the menu's source, as Mono's right-click handling does.
            ContextMenuStrip menu = Member<ContextMenuStrip>(inbox, "AttachmentMenu");
            typeof(ContextMenuStrip).GetMethod("SetSourceControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { attachment });
            // Showing the menu at the label's origin makes the upload item act on this attachment.
            menu.Show(attachment, Point.Empty);
            using (Dialogs uploaded = new Dialogs())
            {
                Member<ToolStripMenuItem>(inbox, "uploadMenuItem").PerformClick();
                // The upload item opens a patient search inside the inbox; Single fails if more
                // than one is present.
                BasePatientSearchControl search = AllControls(inbox).OfType<BasePatientSearchControl>().Single();
                Member<TextBox>(search, "txtLastName").Text = "Andersen";
                search.btnSearch.PerformClick();
                DataGridView results = Member<DataGridView>(search, "grdResults");
                Assert.True(Session.PumpUntil(() => results.Rows.Count > 0));
                // Each result row is bound to a DataRowView, so the key is read from its row;
                // setting CurrentCell to that row's first cell selects patient 201.
                results.CurrentCell = results.Rows.Cast<DataGridViewRow>().First(r => 201m.Equals(((DataRowView)r.DataBoundItem).Row["PATIENT_PERSON_KEY"])).Cells[0];
                Member<Button>(search, "btnSelect").PerformClick();
                // Waits for the confirmation box, whose text is the first seen once the upload
                // finishes.
                Assert.True(Session.PumpUntil(() => uploaded.Seen.Count > 0));
                Assert.Contains("Document successfully uploaded", uploaded.Seen[0]);
            }
            // Checks the server table rather than the inbox: the stored document must carry the
            // patient's description and the code found in the mailed summary.
            Assert.Contains(ServerRows("MU_CLINICAL_DOCUMENT", "PATIENT_PERSON_KEY", 201m), d => (string)d["DESCRIPTION"] == "Summary of care of Anna Andersen" && ((string)d["CLINICAL_DOCUMENT"]).Contains("34133-9"));
            inbox.Close();
        }
    }
}
