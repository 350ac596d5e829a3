using System.Linq;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Views;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>Link and unlink a study of the patient's history pane to the study a screen has open.</summary>
    public class PatientHistoryLinkTests
    {
        [Fact]
        public void A_history_study_linked_from_the_pane_joins_the_open_study_and_unlinking_takes_it_out_again()
        {
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            WorklistTab.Select(worklist, 3002m);
            NavItemLauncher.Instance.Launch("Study Details");
            ContextAwareForm details = null;
            WorklistTab.Until(() => (details = WorklistTab.Shell(Session.Radiologist).ActiveMdiChild as ContextAwareForm) != null && details.CurrentContext != null && details.CurrentContext.SPSID == 3002m && details.CurrentContext.DSC != null);
            BaseWorkListControl history = AllControls(details).OfType<BaseWorkListControl>().Single();
            WorklistTab.Until(() => HistoryRow(history, 3003m) != null);

            using (Dialogs dialogs = new Dialogs())
            {
                SelectInHistory(history, 3003m);
                NavItemLauncher.Instance.Launch("Link Study");
                WorklistTab.Pump(300);
                Assert.Empty(dialogs.Seen);
            }
            Assert.Contains(details.CurrentContext.DSC.ppsDetail.LINKED_REPORT, r => r.RowState != System.Data.DataRowState.Deleted && r.PPS_KEY == 3003m);
            Assert.True(details.HasChanges);

            using (Dialogs dialogs = new Dialogs())
            {
                SelectInHistory(history, 3003m);
                NavItemLauncher.Instance.Launch("Unlink Study");
                WorklistTab.Pump(300);
                Assert.Empty(dialogs.Seen);
            }
            Assert.DoesNotContain(details.CurrentContext.DSC.ppsDetail.LINKED_REPORT, r => r.RowState != System.Data.DataRowState.Deleted && r.PPS_KEY == 3003m);
        }

        private static UltraGridRow HistoryRow(BaseWorkListControl aHistory, decimal aSPSID)
        {
            return aHistory.ultraGrid1.Rows.Cast<UltraGridRow>().FirstOrDefault(r => r.Cells.Exists("SPS_ID") && r.Cells["SPS_ID"].Value is decimal && (decimal)r.Cells["SPS_ID"].Value == aSPSID);
        }

        /// <summary>Selects the study's row in the pane, as a click does (the shell takes its context).</summary>
        private static void SelectInHistory(BaseWorkListControl aHistory, decimal aSPSID)
        {
            aHistory.ultraGrid1.Selected.Rows.Clear();
            UltraGridRow row = HistoryRow(aHistory, aSPSID);
            row.Selected = true;
            aHistory.ultraGrid1.ActiveRow = row;
            WorklistTab.Until(() => RISShellView.getInstance().CurrentContext != null && RISShellView.getInstance().CurrentContext.SPSID == aSPSID);
        }
    }
}
