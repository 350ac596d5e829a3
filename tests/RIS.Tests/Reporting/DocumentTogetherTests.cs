/*
 * Exercises the technologist's Documentation and Document Together screens: starting and
 * completing several studies of one order together, adding an unscheduled study, changing a
 * study's procedure and moving on to the patient's next study. OpenTogether turns worklist keys
 * into the shell's current contexts and launches the navigation item. Answer gives the default
 * dialog replies, and tests that meet extra forms use handlers that fill those forms first.
 * Results are read back from the server through RISDataStore and from the worklist rows:
 * STATUS_KEY, the PPS technologist and the number of SPS rows per order.
 */
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Reporting
{
    public class DocumentTogetherTests
    {
        /// <summary>Selects the worklist rows and launches Document Together on them; the screen it opened.</summary>
        private static ContextAwareDocumentationTogether OpenTogether(params decimal[] aSiteWorklistKeys)
        {
            RISShellView shell = RISShellView.getInstance();
            // Earlier Document Together windows are closed first, so the window found afterwards
            // is the one this launch opened.
            foreach (ContextAwareDocumentationTogether earlier in shell.MdiChildren.OfType<ContextAwareDocumentationTogether>().ToList())
            {
                earlier.Close();
                Reporting.Pump();
            }
            // Each key becomes a context through Reporting.Context, and the list becomes the
            // shell's selection, which the launch acts on.
            shell.CurrentContexts = aSiteWorklistKeys.Select(Reporting.Context).ToList();
            NavItemLauncher.Instance.Launch("Document Together");
            // The window may appear only after further message processing, so messages are pumped
            // for up to 10000 ms; LastOrDefault returns null if no window appeared, which callers
            // assert along with the dialog texts.
            Session.PumpUntil(() => shell.MdiChildren.OfType<ContextAwareDocumentationTogether>().Any(), 10000);
            Reporting.Pump();
            return shell.MdiChildren.OfType<ContextAwareDocumentationTogether>().LastOrDefault();
        }

        /// <summary>The first study is kept as the primary one; questions are answered Yes.</summary>
        private static DialogResult Answer(Form aDialog)
        {
            // Only the primary-study selection form needs OK; every other dialog is answered Yes.
            return aDialog is Velneto.LandeTor.r2Common.Forms.DocumentTogether.DocumentTogetherPrimaryStudySelectionForm ? DialogResult.OK : DialogResult.Yes;
        }

        [Fact]
        public void Two_studies_of_one_order_are_started_then_completed_together_with_the_primary_documentation_copied()
        {
            using (Dialogs d = new Dialogs(Answer))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentationTogether together = OpenTogether(5801, 5802);
                Assert.True(together != null, string.Join("\n", d.Seen));
                Assert.Equal(2, together.CurrentContexts.Count);
                // Start must not report a save failure, and it moves both rows to status 4.
                Reporting.Click(together, "btnStart");
                Assert.DoesNotContain(d.Seen, t => t.Contains("could not be saved"));
                Assert.Equal(4m, Reporting.Row(5801)["STATUS_KEY"]);
                Assert.Equal(4m, Reporting.Row(5802)["STATUS_KEY"]);

                // The primary study's documentation is copied to the other one on Complete.
                together = OpenTogether(5801, 5802);
                Assert.True(together != null, string.Join("\n", d.Seen));
                // Technologist key 11 is set in the loaded data, on the PPS that the first
                // Multi_SPS_PPS entry points to.
                var pps = together.CurrentContext.DSC.ppsDetail;
                pps.PPS.FindByPPS_KEY(pps.Multi_SPS_PPS[0].PPS_KEY).PRIMARY_TECH_PERSON_KEY = 11;
                // The technologist field shows the new value, as if picked there.
                Member<ContextAwareDWContainer>(together, "mDWC").LoadData(together.CurrentContext.DSC);
                Reporting.Click(together, "btnComplete");
            }
            // Both studies end at status 5, and the server's PPS for each, found through the row's
            // PPS_KEY, carries technologist 11.
            foreach (decimal key in new decimal[] { 5801, 5802 })
            {
                Assert.Equal(5m, Reporting.Row(key)["STATUS_KEY"]);
                decimal ppsKey = (decimal)Reporting.Row(key)["PPS_KEY"];
                Assert.Equal(11m, RISDataStore.getInstance().getPPSDetailsAsDSC(ppsKey).ppsDetail.PPS.FindByPPS_KEY(ppsKey).PRIMARY_TECH_PERSON_KEY);
            }
        }
    
        /// <summary>The studies (SPS rows) the server holds for the order.</summary>
        private static int StudiesOfOrder(decimal aOrderKey)
        {
            return RISDataStore.getInstance().getOrderDetail(aOrderKey).spsDetail.SPS.Count;
        }

        [Fact]
        public void A_new_study_of_the_same_procedure_is_added_to_the_worklist_from_documentation()
        {
            // This handler fills in the AddUnscheduled form itself: its OK is clicked inside a
            // nested Dialogs scope that answers the follow-up question Yes, and every dialog is
            // then answered Yes.
            using (Dialogs d = new Dialogs(f =>
            {
                AddUnscheduled add = f as AddUnscheduled;
                if (add != null)
                {
                    // The study's own procedure is picked already; OK adds it, and "document it now" is answered.
                    using (new Dialogs(DialogResult.Yes))
                    {
                        Member<Button>(add, "btnOK").PerformClick();
                    }
                }
                return DialogResult.Yes;
            }))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentation documentation = Reporting.Open<ContextAwareDocumentation>("Documentation", 5803);
                Assert.True(documentation != null, string.Join("\n", d.Seen));
                Reporting.Click(documentation, "btnAddUnscheduled");
            }
            // Order 5803 then holds two studies on the server, counting the added one.
            Assert.Equal(2, StudiesOfOrder(5803));
        }
    
        [Fact]
        public void Change_study_gives_the_started_study_another_procedure_which_is_saved()
        {
            using (Dialogs d = new Dialogs(f =>
            {
                ChangeStudy change = f as ChangeStudy;
                if (change != null)
                {
                    // CT Head is picked in place of the study's CT Chest.
                    ProcedureCodePickerCtr picker = Member<ProcedureCodePickerCtr>(change, "procedureCodePickerCtr1");
                    // The picker's items carry their procedure code key in Tag; the item tagged 1
                    // is checked, and the saved PPS later shows code 1 described as "CT Head".
                    picker.lstStudies.Items.Cast<ListViewItem>().First(i => (decimal)i.Tag == 1m).Checked = true;
                    Member<Button>(change, "btnOK").PerformClick();
                    return DialogResult.OK;
                }
                return DialogResult.Yes;
            }))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentation documentation = Reporting.Open<ContextAwareDocumentation>("Documentation", 5804);
                Assert.True(documentation != null, string.Join("\n", d.Seen));
                Reporting.Click(documentation, "btnChangeStudy");
                // ok1 saves the documentation, which the server read below relies on.
                Reporting.Click(documentation, "ok1");
            }
            // The PPS is read back from the server with key 5804, the same number as the worklist
            // key opened above.
            Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow pps = RISDataStore.getInstance().getPPSDetailsAsDSC(5804).ppsDetail.PPS.FindByPPS_KEY(5804);
            Assert.Equal(1m, pps.PPS_CODE_KEY);
            Assert.Equal("CT Head", pps.DESCRIPTION);
        }
    
        [Fact]
        public void A_study_added_while_documenting_together_joins_the_current_window_and_starts_with_the_others()
        {
            // This handler chooses "document it now in the current window" on the new-study prompt
            // and accepts the AddUnscheduled form; every other dialog is left to Answer.
            using (Dialogs d = new Dialogs(f =>
            {
                NewStudyMessageBox choice = f as NewStudyMessageBox;
                if (choice != null)
                {
                    // "Document it now", in the current window.
                    Member<RadioButton>(choice, "rbYesWithCurrent").Checked = true;
                    // After its OK click, the new-study prompt falls through to Answer and is
                    // returned Yes.
                    Member<Button>(choice, "btnOK").PerformClick();
                }
                // The Add Study dialog keeps the study's own procedure, picked already.
                if (f is AddUnscheduled)
                {
                    Member<Button>(f, "btnOK").PerformClick();
                    return DialogResult.OK;
                }
                return Answer(f);
            }))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentationTogether together = OpenTogether(5805, 5806);
                Assert.True(together != null, string.Join("\n", d.Seen));
                Reporting.Click(together, "btnAddUnscheduled");
                // The added study joins the open window, raising its contexts from 2 to 3, so
                // Start covers all three.
                Assert.Equal(3, together.CurrentContexts.Count);
                Reporting.Click(together, "btnStart");
            }
            Assert.Equal(3, StudiesOfOrder(5805));
            // All three SPS rows of order 5805 are at status 4 after Start.
            Assert.All(RISDataStore.getInstance().getOrderDetail(5805).spsDetail.SPS, sps => Assert.Equal(4m, sps.STATUS_KEY));
        }
    
        [Fact]
        public void Completing_two_studies_together_moves_on_to_the_patients_third_study_with_paste_offered()
        {
            using (Dialogs d = new Dialogs(Answer))
            {
                Reporting.Shell(Session.Technologist);
                ContextAwareDocumentationTogether together = OpenTogether(5807, 5808);
                Assert.True(together != null, string.Join("\n", d.Seen));
                // Complete looks for the next study in the patient history beside the form; the
                // button is clicked as the user does (its post-action opens the next study).
                Reporting.Pump(1500);
                var pps = together.CurrentContext.DSC.ppsDetail;
                pps.PPS.FindByPPS_KEY(pps.Multi_SPS_PPS[0].PPS_KEY).PRIMARY_TECH_PERSON_KEY = 11;
                Member<ContextAwareDWContainer>(together, "mDWC").LoadData(together.CurrentContext.DSC);
                // The button's handler is called directly, with a null sender and empty event
                // arguments.
                Member<ActionButton>(together, "btnComplete").DoClick(null, System.EventArgs.Empty);
                // Waits up to 10000 ms for a live Document Together window on worklist key 5809,
                // the patient's third study.
                Session.PumpUntil(() => RISShellView.getInstance().MdiChildren.OfType<ContextAwareDocumentationTogether>().Any(f => !f.IsDisposed && f.CurrentContext.SiteWorklistKey == 5809m), 10000);
                ContextAwareDocumentationTogether next = RISShellView.getInstance().MdiChildren.OfType<ContextAwareDocumentationTogether>().LastOrDefault(f => !f.IsDisposed);
                Assert.True(next != null, string.Join("\n", d.Seen));
                Assert.Equal(5809m, next.CurrentContext.SiteWorklistKey);
                // Paste is already enabled on the new window, which offers the completed study's
                // documentation.
                Assert.True(Member<Control>(next, "btnPaste").Enabled);
                // Paste brings the completed study's technologist into the third study.
                Reporting.Click(next, "btnPaste");
                Assert.Equal(11m, next.CurrentContext.DSC.ppsDetail.PPS[0].PRIMARY_TECH_PERSON_KEY);
            }
            // The two studies completed together end at status 5.
            Assert.Equal(5m, Reporting.Row(5807)["STATUS_KEY"]);
            Assert.Equal(5m, Reporting.Row(5808)["STATUS_KEY"]);
        }
    }
}
