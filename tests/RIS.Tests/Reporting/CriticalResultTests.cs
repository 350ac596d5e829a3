/*
 * Drives the critical-result notification actions (create, edit, distribute, accept, retry, and
 * the reporting screen's ribbon tool) on seeded studies, then checks the server's MESSAGE and
 * MESSAGE_RECIPIENTS rows. Run points the shell's current context at a study's worklist row and
 * launches a named action, with a Dialogs object answering each modal dialog through a given
 * function. Run returns that object so a test can read the texts it saw. Notify builds an answer
 * function that fills the notification dialog's recipient grid the way a user would, through Type,
 * Click and Key, which call protected WinForms handlers by reflection. Later steps in a test rely
 * on server state that its earlier steps created.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.CRN;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    /// <summary>Critical-result notifications: created on a study from the worklist, distributed and accepted.</summary>
    public class CriticalResultTests
    {
        /// <summary>Runs the named worklist action on the study's row; what its dialogs said.</summary>
        private static Dialogs Run(string aAction, decimal aSiteWorklistKey, Func<Form, DialogResult> aAnswer)
        {
            // The launched action takes its study from the shell's current context, so the context
            // is set before the launch.
            RISShellView.getInstance().CurrentContext = Reporting.Context(aSiteWorklistKey);
            Dialogs d = new Dialogs(aAnswer);
            // Answering stops when the using block ends. The object is still returned so that the
            // caller can read the texts it recorded during the action.
            using (d)
            {
                NavItemLauncher.Instance.Launch(aAction);
                Reporting.Pump();
            }
            return d;
        }

        /// <summary>Fills the notification dialog: one recipient, by e-mail, who may accept (left empty when null), typed into the grid's new row; then OK.</summary>
        internal static Func<Form, DialogResult> Notify(decimal aRecipient, string aAllowedToAccept)
        {
            // The function is called for each modal dialog. Any dialog that is not the
            // notification dialog, such as a message box, is answered OK and left alone.
            return f =>
            {
                DataWindowDialogCRN dialog = f as DataWindowDialogCRN;
                if (dialog == null)
                {
                    return DialogResult.OK;
                }
                // The dialog's recipient grid shows the notification it was given last.
                MessagingDetail md = dialog.mData.OfType<MessagingDetail>().Last();
                // Pending messages are handled before the grid is searched, so the search sees the
                // dialog after they have run.
                Reporting.Pump();
                // Single requires exactly one grid bound to a view of this notification's
                // recipient table; none or several would throw.
                DataGrid grid = AllControls(dialog).OfType<DataGrid>().Single(g => g.DataSource is DataView && ((DataView)g.DataSource).Table == md.MESSAGE_RECIPIENTS);
                // The view's count is the index of the grid's new row. For example, with one saved
                // recipient, row 0 holds it and the new recipient is typed into row 1.
                int row = ((DataView)grid.DataSource).Count;
                // The user's click on the grid gives it the focus first, which starts the edit of its new row.
                grid.Focus();
                Reporting.Pump();
                // Each column is typed separately: a click on its cell, then a key press, then its
                // text.
                Type(grid, row, "RECIPIENT_PERSON_KEY", aRecipient.ToString());
                Type(grid, row, "DELIVERY_METHOD_KEY", "11002");
                Type(grid, row, "DELIVERY_METHOD_DETAIL", "rad1@hospital");
                if (aAllowedToAccept != null)
                {
                    Type(grid, row, "ALLOWED_TO_ACCEPT", aAllowedToAccept);
                }
                // The last value is taken as the focus leaves its cell, and the row as it leaves the grid for OK.
                grid.CurrentCell = new DataGridCell(row, 0);
                // Ends the edit of the row, so the new recipient is committed to the recipient
                // table before OK is pressed.
                grid.BindingContext[grid.DataSource].EndCurrentEdit();
                // Checks that the typed row reached the table, since the last recipient row is the
                // one just added.
                Assert.Equal(aRecipient, md.MESSAGE_RECIPIENTS.Last().RECIPIENT_PERSON_KEY);
                dialog.BtnOK.PerformClick();
                // Returns the result that OK gave the dialog, so the dialog is closed with its own
                // result.
                return dialog.DialogResult;
            };
        }

        /// <summary>Types the value into the row's cell of the grid, as the user does: a click enters the cell, a key starts its edit.</summary>
        private static void Type(DataGrid aGrid, int aRow, string aColumn, string aValue)
        {
            // The column style is found by its mapping name in the first table style. The cast
            // assumes the column is a text box column.
            DataGridTextBoxColumn column = (DataGridTextBoxColumn)aGrid.TableStyles[0].GridColumnStyles[aColumn];
            Click(aGrid, aRow, aGrid.TableStyles[0].GridColumnStyles.IndexOf(column));
            // Only the first character is sent, to start the cell's edit as a keystroke does. The
            // value must therefore be non-empty, or indexing its first character throws.
            typeof(Control).GetMethod("OnKeyPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(column.TextBox, new object[] { new KeyPressEventArgs(aValue[0]) });
            // The full text then replaces whatever the single key press put into the editor.
            column.TextBox.Text = aValue;
        }

        [Fact]
        public void A_critical_result_created_from_the_worklist_is_distributed_edited_and_accepted_by_its_recipient()
        {
            Reporting.Shell(Session.Radiologist);
            Run("Create External Critical Result", 5606, Notify(11, "Y"));

            // The worklist row on the server holds its notification's key in MESSAGE_CR_KEY. That
            // key finds the MESSAGE row and its recipients.
            decimal message = Convert.ToDecimal(Reporting.Row(5606)["MESSAGE_CR_KEY"]);
            DataRow created = ServerRows("MESSAGE", "MESSAGE_KEY", message).Single();
            Assert.Equal(5601m, Convert.ToDecimal(created["MESSAGE_PRIORITY_KEY"]));
            Assert.NotEqual(DBNull.Value, created["DISTRIBUTION_DATE"]);
            // The first distribution time is kept so that the later distribution can be proved by
            // a strictly later time.
            DateTime distributed = (DateTime)created["DISTRIBUTION_DATE"];
            Assert.Equal(5601m, Convert.ToDecimal(ServerRows("MESSAGE_RECIPIENTS", "MESSAGE_KEY", message).Single()["MESSAGE_STATUS_KEY"]));

            // Edited: a second recipient is added to the notification, which is distributed again.
            Run("Edit Critical Result", 5606, Notify(14, "N"));
            // The keys are sorted before comparing, so the check does not depend on the order in
            // which the server returns the rows.
            Assert.Equal(new[] { 11m, 14m }, ServerRows("MESSAGE_RECIPIENTS", "MESSAGE_KEY", message).Select(r => Convert.ToDecimal(r["RECIPIENT_PERSON_KEY"])).OrderBy(k => k));
            // Distribute may show the notification dialog; if it does, its OK is pressed. Every
            // dialog is answered OK.
            Dialogs again = Run("Distribute Critical Result", 5606, f => { (f as DataWindowDialogCRN)?.BtnOK.PerformClick(); return DialogResult.OK; });
            Assert.DoesNotContain(again.Seen, t => t.Contains("failed"));
            Assert.True((DateTime)ServerRows("MESSAGE", "MESSAGE_KEY", message).Single()["DISTRIBUTION_DATE"] > distributed);

            // Recipient 11 was the one allowed to accept in the create step, and it ends up as the
            // message's ACCEPTED_BY_PERSON_KEY.
            Run("Accept Critical Result", 5606, f => DialogResult.OK);
            Assert.Equal(11m, Convert.ToDecimal(ServerRows("MESSAGE", "MESSAGE_KEY", message).Single()["ACCEPTED_BY_PERSON_KEY"]));
        }

        [Fact]
        public void A_recipient_not_allowed_to_accept_cannot_accept_the_notification_which_is_sent_again_and_a_study_without_one_has_none_to_distribute()
        {
            Reporting.Shell(Session.Radiologist);
            // Study 5607 has no notification yet, so Distribute only reports that none exists.
            Dialogs none = Run("Distribute Critical Result", 5607, f => DialogResult.OK);
            Assert.Contains(none.Seen, t => t.Contains("Critical result notification does not exist."));

            // The flag left empty: the recipient is saved with the column's default.
            Run("Create External Critical Result", 5607, Notify(11, null));
            // With the flag left empty at creation, Accept is refused, and the message stays
            // unaccepted (ACCEPTED_BY_PERSON_KEY is null).
            Dialogs refused = Run("Accept Critical Result", 5607, f => DialogResult.OK);
            Assert.Contains(refused.Seen, t => t.Contains("Current user is not allowed to accept this CRN."));
            decimal message = Convert.ToDecimal(Reporting.Row(5607)["MESSAGE_CR_KEY"]);
            Assert.Equal(DBNull.Value, ServerRows("MESSAGE", "MESSAGE_KEY", message).Single()["ACCEPTED_BY_PERSON_KEY"]);

            // Not accepted: the notification is sent again.
            Run("Retry Critical Result", 5607, f => DialogResult.OK);
            // One Retry leaves the message's RETRY column at 1.
            Assert.Equal(1m, Convert.ToDecimal(ServerRows("MESSAGE", "MESSAGE_KEY", message).Single()["RETRY"]));
        }

        [Fact]
        public void An_edit_in_the_second_recipient_row_stays_there_when_the_first_row_is_clicked()
        {
            Reporting.Shell(Session.Radiologist);
            // After create (recipient 14) and a first edit (recipient 11), the dialog's grid holds
            // two rows; the third run edits the second of them.
            Run("Create External Critical Result", 5009, Notify(14, "N"));
            Run("Edit Critical Result", 5009, Notify(11, "N"));
            Run("Edit Critical Result", 5009, f =>
            {
                DataWindowDialogCRN dialog = f as DataWindowDialogCRN;
                if (dialog == null)
                {
                    return DialogResult.OK;
                }
                // Pending messages are handled before the grid is looked up, as in Notify.
                Reporting.Pump();
                MessagingDetail md = dialog.mData.OfType<MessagingDetail>().Last();
                DataGrid grid = AllControls(dialog).OfType<DataGrid>().Single(g => g.DataSource is DataView && ((DataView)g.DataSource).Table == md.MESSAGE_RECIPIENTS);
                GridColumnStylesCollection columns = grid.TableStyles[0].GridColumnStyles;
                // The second row's first cell, Tab (its key, then its character) to "allowed to accept", Y, then a click on the first row.
                Click(grid, 1, 0);
                // Each pass sends a Tab as the window system does, first its key-down message
                // (0x100) and then its character message (0x102). The editor is read again on
                // every pass because each Tab moves the current cell.
                for (int tab = 0; tab < 4; tab++)
                {
                    TextBox editor = ((DataGridTextBoxColumn)columns[grid.CurrentCell.ColumnNumber]).TextBox;
                    Key(editor, 0x100, (int)Keys.Tab);
                    Key(editor, 0x102, '\t');
                }
                TextBox allowed = ((DataGridTextBoxColumn)columns[grid.CurrentCell.ColumnNumber]).TextBox;
                // Checks that four Tabs from column 0 land on ALLOWED_TO_ACCEPT. A change in
                // column order fails here instead of writing Y into another column.
                Assert.Equal("ALLOWED_TO_ACCEPT", columns[grid.CurrentCell.ColumnNumber].MappingName);
                Key(allowed, 0x102, 'Y');
                allowed.Text = "Y";
                // The click on row 0 is the case under test: the Y typed in row 1 must stay in row
                // 1 rather than move to the clicked row.
                Click(grid, 0, 0);
                grid.BindingContext[grid.DataSource].EndCurrentEdit();
                dialog.BtnOK.PerformClick();
                return dialog.DialogResult;
            });
            decimal message = Convert.ToDecimal(Reporting.Row(5009)["MESSAGE_CR_KEY"]);
            DataRow[] recipients = ServerRows("MESSAGE_RECIPIENTS", "MESSAGE_KEY", message);
            Assert.Equal(new[] { 11m, 14m }, recipients.Select(r => Convert.ToDecimal(r["RECIPIENT_PERSON_KEY"])).OrderBy(k => k));
            // Recipient 11 was added by the first edit, so the Y must be found on that row only.
            Assert.Equal("Y", recipients.Single(r => Convert.ToDecimal(r["RECIPIENT_PERSON_KEY"]) == 11m)["ALLOWED_TO_ACCEPT"]);
        }

        /// <summary>A click on the grid's cell.</summary>
        internal static void Click(DataGrid aGrid, int aRow, int aColumn)
        {
            // The click point is 5 pixels inside the top-left corner of the cell's bounds, in the
            // grid's client coordinates.
            System.Drawing.Rectangle cell = aGrid.GetCellBounds(aRow, aColumn);
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
            System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // The protected mouse handlers are called directly, down then up, so no real mouse
            // input or screen position is involved.
            typeof(DataGrid).GetMethod("OnMouseDown", hidden).Invoke(aGrid, new object[] { click });
            typeof(DataGrid).GetMethod("OnMouseUp", hidden).Invoke(aGrid, new object[] { click });
        }

        /// <summary>A key message (the key going down, or its character) to the control, as the window system sends it.</summary>
        private static void Key(Control aControl, int aMessage, int aKey)
        {
            // Reading Handle creates the control's window if it has none yet, so the message
            // always has a window to go to.
            Message m = Message.Create(aControl.Handle, aMessage, (IntPtr)aKey, IntPtr.Zero);
            // ProcessKeyMessage sends the message through the control's own key handling, as a
            // message from the message loop would be.
            typeof(Control).GetMethod("ProcessKeyMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(aControl, new object[] { m });
        }

        [Fact]
        public void A_critical_result_made_with_the_reporting_screens_ribbon_tool_is_distributed_when_the_report_is_saved()
        {
            RISShellView shell = Reporting.Shell(Session.Radiologist);
            // The answer function fills the notification dialog that the ribbon tool opens. It
            // stays active until the report has been saved.
            using (Dialogs d = new Dialogs(Notify(11, "Y")))
            {
                ContextAwareDiagnose diagnose = Reporting.Open<ContextAwareDiagnose>("Diagnose", 5902);
                Assert.NotNull(diagnose);
                Ribbon.Click(shell, "Critical Result");
                Reporting.Pump();
                // Saving the report is the step expected to distribute the notification; no dialog
                // text may report a failure.
                Reporting.Click(diagnose, "btnOk");
                Assert.DoesNotContain(d.Seen, t => t.Contains("failed"));
            }
            decimal message = Convert.ToDecimal(Reporting.Row(5902)["MESSAGE_CR_KEY"]);
            // A distribution date and exactly one recipient (11) show the notification was
            // distributed on the report's save.
            Assert.NotEqual(DBNull.Value, ServerRows("MESSAGE", "MESSAGE_KEY", message).Single()["DISTRIBUTION_DATE"]);
            Assert.Equal(11m, Convert.ToDecimal(ServerRows("MESSAGE_RECIPIENTS", "MESSAGE_KEY", message).Single()["RECIPIENT_PERSON_KEY"]));
        }
    }
}
