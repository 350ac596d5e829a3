/*
 * Tests the protocol screens: Protocol keeps its additional instructions across a save and a
 * reopen, and Protocol Together assigns one protocol to several studies but refuses a study
 * another user has locked. Screens open through Reporting.Open or the nav launcher, with a Dialogs
 * object answering Yes. Private fields are read through Member, and private handlers are called by
 * reflection where a click cannot reach them. Results are read back from the server through
 * RISDataStore.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using RIS.Tests.Support;
using RIS.Tests.Worklists;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    public class ProtocolTests
    {
        [Fact]
        public void The_additional_instructions_of_a_protocol_are_saved_and_shown_again()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                Reporting.Shell(Session.Radiologist);
                ContextAwareProtocol protocol = Reporting.Open<ContextAwareProtocol>("Protocol", 5006);
                // The text is set directly on the box before ok1 is pressed.
                Instructions(protocol).Text = "Use contrast.";
                Reporting.Click(protocol, "ok1");
                // Reporting.Open closes the Protocol screen left open before loading it again, so
                // the text read here comes from the reloaded screen.
                Assert.Equal("Use contrast.", Instructions(Reporting.Open<ContextAwareProtocol>("Protocol", 5006)).Text);
            }
        }

        private static TextBoxBase Instructions(Form aProtocol)
        {
            // Searches all controls of the form by name; First throws if the box is not found.
            return ControlHelper.GetControls(aProtocol).OfType<TextBoxBase>().First(c => c.Name == "CURRENT_PROTOCOL_DATA_ADDITIONAL_INSTRUCTIONS");
        }

        [Fact]
        public void Two_studies_ticked_on_protocol_together_get_one_protocol_and_are_completed()
        {
            using (Dialogs d = new Dialogs(DialogResult.Yes))
            {
                // The technologist selects both studies of the patient on the scheduled worklist.
                Reporting.Shell(Session.Technologist);
                BaseWorkListForm worklist = WorklistTab.Open("Scheduled WL", Session.Technologist);
                // Both of the patient's studies, 5201 and 5202, are selected before Protocol
                // Together runs on them.
                WorklistTab.Select(worklist, 5201, 5202);
                NavItemLauncher.Instance.Launch("Protocol Together");
                RISShellView shell = RISShellView.getInstance();
                UltraGrid protocols = null;
                // Waits up to 10 s for the screen, its protocol rows and its mbAllDSCsRetrieved
                // flag. The grid is kept in a captured variable for the steps below.
                Session.PumpUntil(() =>
                {
                    ContextAwareProtocolTogether opened = shell.MdiChildren.OfType<ContextAwareProtocolTogether>().FirstOrDefault();
                    protocols = opened == null ? null : Member<UltraGrid>(opened, "ugProtocols");
                    return protocols != null && protocols.Rows.Count > 0 && Member<bool>(opened, "mbAllDSCsRetrieved");
                }, 10000);
                // SingleOrDefault gives null when the screen never opened, and the assertion then
                // shows the dialog texts instead of throwing here.
                ContextAwareProtocolTogether form = shell.MdiChildren.OfType<ContextAwareProtocolTogether>().SingleOrDefault();
                Assert.True(protocols != null && protocols.Rows.Count > 0, string.Join("\n", d.Seen));
                UltraGrid studies = Member<UltraGrid>(form, "ugProtocolList");
                Assert.Equal(2, studies.Rows.Count);

                // The current study is ticked; the other is ticked too and "MR with contrast" is picked by a click.
                studies.Rows.Cast<UltraGridRow>().Single(r => (decimal)r.Cells["SPS_ID"].Value == 5202m).Cells["SELECTED"].Value = true;
                // The row for protocol key 5002 is the protocol whose name the server check
                // expects on both studies.
                UltraGridRow contrast = protocols.Rows.Cast<UltraGridRow>().Single(r => (decimal)r.Cells["PROTOCOL_KEY"].Value == 5002m);
                // The screen's private cell-click handler gets the cell event for the row's
                // LOCAL_DESCRIPTION cell, as a click on that cell would raise it.
                typeof(ContextAwareProtocolTogether).GetMethod("ugProtocols_ClickCell", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(form, new object[] { protocols, new ClickCellEventArgs(contrast.Cells["LOCAL_DESCRIPTION"]) });
                // Picking the protocol must have enabled assignment before the button is pressed.
                Assert.True(Member<Control>(form, "btnAssignSelected").Enabled);
                Reporting.Click(form, "btnAssignSelected");
                Reporting.Click(form, "btnComplete");
            }
            DataTable list = RISDataStore.getInstance().getProtocolList(new[] { 5201m, 5202m });
            Assert.Equal(new[] { "MR with contrast", "MR with contrast" }, list.Rows.Cast<DataRow>().Select(r => r["PROTOCOL"]));
            // The same PROTOCOL_ID on both rows shows that the two studies share one protocol
            // rather than getting two copies.
            Assert.Equal(list.Rows[0]["PROTOCOL_ID"], list.Rows[1]["PROTOCOL_ID"]);
        }

        [Fact]
        public void A_study_that_another_user_holds_is_refused_with_a_message_when_added_to_protocol_together()
        {
            // A second sign-in as the radiologist, separate from the shell's session, holds the
            // lock that the technologist then meets.
            RISDataStore radiologist = RIS.Tests.Server.OtherUser.SignIn(Session.Radiologist);
            try
            {
                // Every dialog, including the refusal message, is answered Yes; the message text
                // stays readable through Seen.
                using (Dialogs d = new Dialogs(DialogResult.Yes))
                {
                    Reporting.Shell(Session.Technologist);
                    BaseWorkListForm worklist = WorklistTab.Open("Scheduled WL", Session.Technologist);
                    WorklistTab.Select(worklist, 5201);
                    NavItemLauncher.Instance.Launch("Protocol Together");
                    RISShellView shell = RISShellView.getInstance();
                    ContextAwareProtocolTogether form = null;
                    Session.PumpUntil(() =>
                    {
                        form = shell.MdiChildren.OfType<ContextAwareProtocolTogether>().FirstOrDefault();
                        return form != null && Member<bool>(form, "mbAllDSCsRetrieved");
                    }, 10000);
                    Assert.True(form != null, string.Join("\n", d.Seen));
                    // At the start the list holds only the study the screen was launched on.
                    Assert.Equal(1, Member<UltraGrid>(form, "ugProtocolList").Rows.Count);

                    // On an external reporting site the radiologist's lock can't be overridden; the
                    // technologist picks the radiologist's study in the patient history and adds it.
                    ExternalReportingTests.SiteReporting("P");
                    // The radiologist's session locks study 5202, and the test goes on only if the
                    // lock was obtained.
                    Assert.True(radiologist.LockWLData(5202, -1).WasLockObtained);
                    Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory history = Member<Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory>(form, "mPatientHistoryControl");
                    UltraGrid grid = history.baseWorkListControl.ultraGrid1;
                    // Waits up to 10 s for the history grid's menu to get the item whose handler
                    // is called below.
                    Session.PumpUntil(() => grid.ContextMenuStrip.Items.ContainsKey("Add to Protocol List"), 10000);
                    // The study is made the selected and active row of the history grid, as a
                    // user's click would leave it.
                    UltraGridRow other = grid.Rows.Cast<UltraGridRow>().Single(r => Equals(r.Cells["SPS_ID"].Value, 5202m));
                    grid.Selected.Rows.Clear();
                    other.Selected = true;
                    grid.ActiveRow = other;
                    Reporting.Pump();
                    // The seed's status rules leave the menu item disabled: its click handler is called.
                    typeof(ContextAwareProtocolTogether).GetMethod("tsbAddToProtocol_Click", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(form, new object[] { grid.ContextMenuStrip.Items["Add to Protocol List"], System.EventArgs.Empty });
                    Reporting.Pump();

                    // The locked study is refused with a message, and the list still holds one
                    // study.
                    Assert.Contains(d.Seen, t => t.Contains("Cannot add study because study is locked by another user"));
                    Assert.Equal(1, Member<UltraGrid>(form, "ugProtocolList").Rows.Count);
                }
            }
            finally
            {
                // In finally, so the site setting and the radiologist's lock are reset even when
                // an assertion fails.
                ExternalReportingTests.SiteReporting("N");
                radiologist.UnlockWLData(5202);
            }
        }
    }
}
