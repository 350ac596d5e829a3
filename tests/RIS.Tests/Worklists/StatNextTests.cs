using System;
using System.Linq;
using RIS.Tests.Support;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Xunit;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Worklists
{
    /// <summary>STAT next: a screen's Next button offers the worklist's STAT study before the next row.</summary>
    public class StatNextTests
    {
        /// <summary>The seeded STAT study of the reading worklist (PRIORITY "STAT").</summary>
        private const decimal StatStudy = 3001m;

        [Fact]
        public void Next_offers_the_reading_worklists_stat_study_and_opens_it_when_the_user_agrees()
        {
            decimal current = ExamDone(WorklistTab.NewStudy(202, "XR Hip 3030"));
            ExamDone(WorklistTab.NewStudy(202, "XR Hip 3031"));
            BaseWorkListForm worklist = WorklistTab.Open("Reading WL", Session.Radiologist);
            WorklistTab.Select(worklist, current);

            NavItemLauncher.Instance.Launch("Study Details");
            ContextAwareForm details = null;
            WorklistTab.Until(() => (details = WorklistTab.Shell(Session.Radiologist).ActiveMdiChild as ContextAwareForm) != null && details.CurrentContext != null && details.CurrentContext.SPSID == current);
            WebServiceActionButton next = AllControls(details).OfType<WebServiceActionButton>().Single(b => b.Name == "btnNext");
            WorklistTab.Until(() => next.Enabled && details.StatNextWorklistHelper._dataSet != null);

            using (Dialogs dialogs = new Dialogs())
            {
                next.DoClick(next, EventArgs.Empty);
                WorklistTab.Until(() => details.CurrentContext.SPSID != current);
                Assert.Contains(dialogs.Seen, s => s.Contains("There is a STAT case available in Reading"));
            }
            Assert.Equal(StatStudy, details.CurrentContext.SPSID);
            Assert.Contains(3001m, details.StatNextWorklistHelper.ViewedSTATCases);
        }

        private static decimal ExamDone(decimal aSPSID)
        {
            RISDataStore.getInstance().spsStatusUpdatedByID(aSPSID, 5m, Velneto.LandeTor.Datastore.WebReference.RulesValidationOverride.DoNotAllowOverride);
            return aSPSID;
        }
    }
}
