using System;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views;
using Xunit;

namespace RIS.Tests.Worklists
{
    /// <summary>The message-recipient worklist: the studies of the notifications sent to the signed-in user.</summary>
    public class MessageRecipientTests
    {
        [Fact]
        public void My_messages_list_the_studies_of_the_notifications_sent_to_me_and_not_those_sent_to_others()
        {
            RISShellView shell = Session.OpenShell(Session.Radiologist);
            // The role's first screen (a worklist) opens first, so that it does not come in front of this tab.
            Assert.True(Session.PumpUntil(() => shell.MdiChildren.OfType<BaseWorkListForm>().Any()));
            NavItemLauncher.Instance.Launch("My Messages WL");
            BaseWorkListForm worklist = null;
            Assert.True(Session.PumpUntil(() => (worklist = shell.MdiChildren.OfType<BaseWorkListForm>().FirstOrDefault(f => f.WorkListControl.Controller is WorklistViewControllerForMessageRecipient)) != null));
            // The rows the tab's retrieval thread puts in its grid.
            Infragistics.Win.UltraWinGrid.UltraGrid grid = worklist.WorkListControl.ultraGrid1;
            Assert.True(Session.PumpUntil(() => grid.DataSource is System.Data.DataSet && grid.Rows.Count > 0));
            decimal[] studies = grid.Rows.Cast<Infragistics.Win.UltraWinGrid.UltraGridRow>().Select(r => Convert.ToDecimal(r.Cells["SITE_WORKLIST_KEY"].Value)).ToArray();
            Assert.Contains(6041m, studies);
            Assert.DoesNotContain(6042m, studies);
            worklist.Close();
        }
    }
}
