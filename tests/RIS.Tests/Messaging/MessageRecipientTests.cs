using System;
using System.Linq;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Xunit;

namespace RIS.Tests.Messaging
{
    /// <summary>The message-recipient worklist: the studies of the notifications sent to the signed-in user.</summary>
    public class MessageRecipientTests
    {
        [Fact]
        public void My_messages_list_the_studies_of_the_notifications_sent_to_me_and_not_those_sent_to_others()
        {
            Session.OpenShell(Session.Radiologist);
            NavItemLauncher.Instance.Launch("My Messages WL");
            BaseWorkListForm worklist = WorklistTab.Open(null, Session.Radiologist, "Message Recipient WL");
            Assert.IsType<WorklistViewControllerForMessageRecipient>(worklist.WorkListControl.Controller);
            decimal[] studies = WorklistTab.Rows(worklist).Select(r => Convert.ToDecimal(r["SITE_WORKLIST_KEY"])).ToArray();
            Assert.Contains(6041m, studies);
            Assert.DoesNotContain(6042m, studies);
            worklist.Close();
        }
    }
}
