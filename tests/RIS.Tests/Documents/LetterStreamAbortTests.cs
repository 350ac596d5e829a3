/*
 * Checks that the Abort Letter Stream nav item aborts the order of the selected worklist row. A
 * new study is created and selected on the Ordered worklist. A handler on ServiceWse.BeforeWSCall
 * records the first argument of every abortLetterStream call, and finally removes it so later
 * tests are not watched. The test expects the confirmation message and exactly one abort call that
 * carries the selected order's ID.
 */
using System.Collections.Generic;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;

namespace RIS.Tests.Documents
{
    public class LetterStreamAbortTests
    {
        [Fact]
        public void Abort_letter_stream_aborts_the_selected_order_and_says_so()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Ordered WL", Session.Scheduler);
            decimal sps = WorklistTab.NewStudy(201, "XR Wrist 8041");
            WorklistTab.Select(worklist, sps);
            // The order ID is read from the worklist context after selection, because that is the
            // order the action must abort.
            decimal order = worklist.CurrentContext.OrderID;
            List<object> aborted = new List<object>();
            ServiceWse.WSCall watch = (name, args) => { if (name == "abortLetterStream") aborted.Add(args[0]); };
            ServiceWse.BeforeWSCall += watch;
            try
            {
                using (Dialogs dialogs = new Dialogs())
                {
                    NavItemLauncher.Instance.Launch("Abort Letter Stream");
                    WorklistTab.Pump(500);
                    Assert.Contains(dialogs.Seen, s => s.Contains("Letter stream aborted."));
                }
            }
            finally
            {
                ServiceWse.BeforeWSCall -= watch;
            }
            // Comparing with a one-element array also fails if the service was called twice or
            // with another order.
            Assert.Equal(new object[] { order }, aborted);
        }
    }
}
