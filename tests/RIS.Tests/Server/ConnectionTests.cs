/*
 * Points the data store at a server off this machine and runs the ServerTestRefresh shell action.
 * Exactly one dialog must appear and the connection must be marked down. Pointing back to this
 * machine and refreshing again must mark it up, and the off-line and back-on-line events must each
 * fire once, in that order. The finally block restores the address and unhooks both handlers, so
 * other tests are unaffected.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Xunit;

namespace RIS.Tests.Server
{
    public class ConnectionTests
    {
        [Fact]
        public void A_server_address_off_this_machine_is_off_line_until_it_points_back()
        {
            RISDataStore store = RISDataStore.getInstance();
            string address = store.Url;
            var told = new List<string>();
            ServiceWse.WSCall offLine = (name, args) => told.Add("off line");
            ServiceWse.WSCall backOnline = (name, args) => told.Add("back on line");
            RISDataStore.WSOffLine += offLine;
            RISDataStore.WSBackOnline += backOnline;
            // The action is built once and run twice, so both refreshes go through the same
            // object.
            IShellAction refresh = ShellActionFactory.getAction("Action=FireEvent;EventName=ServerTestRefresh");
            try
            {
                store.Url = "http://ris.elsewhere.example/RIS/Service.asmx";
                using (Dialogs dialogs = new Dialogs(DialogResult.Cancel))
                {
                    refresh.DoAction();
                    Assert.Single(dialogs.Seen);
                }
                Assert.True(ServiceWse.IsWSConnectionDown());

                store.Url = "http://localhost/RIS/Service.asmx";
                refresh.DoAction();

                Assert.False(ServiceWse.IsWSConnectionDown());
                Assert.Equal(new[] { "off line", "back on line" }, told);
            }
            finally
            {
                store.Url = address;
                RISDataStore.WSOffLine -= offLine;
                RISDataStore.WSBackOnline -= backOnline;
            }
        }
    }
}
