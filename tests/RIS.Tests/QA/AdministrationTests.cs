using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.LandeTor.UI.Main_Components.PatientConditions;
using Velneto.LandeTor.UI.Main_Components.PeerReview;
using Velneto.LandeTor.UI.Main_Components.RISShortcuts;
using Xunit;

namespace RIS.Tests.QA
{
    public class AdministrationTests
    {
        [Fact]
        public void Management_reports_open_with_their_schedules()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<ManagementReportsForm>("ManagementReports");
            QAShell.Pump(1000);
            Assert.True(QAShell.Answers.Seen.Count == 0, string.Join("\n", QAShell.Answers.Seen));
            form.Close();
        }

        [Fact]
        public void Shortcuts_are_listed()
        {
            QAShell.Start();
            using (var form = new ViewShortcuts())
            {
                form.Show();
                QAShell.Pump();
                Assert.True(QAShell.Answers.Seen.Count == 0, string.Join("\n", QAShell.Answers.Seen));
            }
        }

        [Fact]
        public void The_digital_clock_opens_as_a_toolbox_form()
        {
            QAShell.Start();
            QAShell.Run("Action=OpenBaseToolboxForm;FormName=DigitalClockForm");
            QAShell.Pump();
            Assert.Single(QAShell.Answers.Seen);
        }

        [Fact]
        public void The_patient_condition_search_opens()
        {
            QAShell.Start();
            var form = QAShell.OpenTab<PatientConditionSearch>("PatientConditionSearch");
            QAShell.Pump();
            Assert.True(QAShell.Answers.Seen.Count == 0, string.Join("\n", QAShell.Answers.Seen));
            form.Close();
        }

        [Fact]
        public void Peer_review_settings_are_kept_in_the_user_preferences()
        {
            QAShell.Start();
            var preferences = UserPreferenceContainer.getInstance(UserContext.getInstance().userID);
            using (var form = new SettingForm())
            {
                form.Show();
                form.LoadFromUserPreferenceContainer(preferences);
                QAShell.Find<CheckBox>(form, "checkBoxAnonymize").Checked = !preferences.PeerReviewAnonymizeReport;
                bool wanted = QAShell.Find<CheckBox>(form, "checkBoxAnonymize").Checked;
                QAShell.Find<Button>(form, "btnSetAsDefaultForNewSearches").PerformClick();
                Assert.Equal(wanted, UserPreferenceContainer.getInstance(UserContext.getInstance().userID).PeerReviewAnonymizeReport);
            }
        }
    }
}
