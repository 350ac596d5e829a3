/*
 * Justifies order 5011 as a radiologist and checks the status reason dialog. The dialog must list
 * exactly one reason, "Clinically indicated", and the study's status key must be 11 afterwards.
 * The Dialogs answer handles that dialog by selecting the first list entry and calling its OK
 * handler directly.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Xunit;

namespace RIS.Tests.Reporting
{
    public class JustificationTests
    {
        [Fact]
        public void An_order_justified_with_a_reason_from_the_list_is_justified()
        {
            // Kept outside the answer so the list's items can still be checked after the dialog
            // has closed.
            ListBox reasons = null;
            // The reason dialog lists the reasons of the justified status; the radiologist picks the first.
            using (Dialogs d = new Dialogs(f =>
            {
                StatusReasonDialogBase dialog = f as StatusReasonDialogBase;
                if (dialog != null)
                {
                    reasons = ControlHelper.GetControls(f).OfType<ListBox>().First();
                    reasons.SelectedIndex = 0;
                    // The OK handler is called directly with null sender and arguments, once the
                    // first reason is selected.
                    dialog.btnOK_Click(null, null);
                }
                return DialogResult.OK;
            }))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareJustification justification = Reporting.Open<ContextAwareJustification>("Justification", 5011);
                Reporting.Click(justification, "btnJustify");
                Assert.Contains(d.Seen, t => t.Contains("Enter Reason"));
            }
            Assert.Equal(1, reasons.Items.Count);
            Assert.Contains("Clinically indicated", reasons.Items[0].ToString());
            Assert.Equal(11m, Reporting.Row(5011)["STATUS_KEY"]);
        }
    }
}
