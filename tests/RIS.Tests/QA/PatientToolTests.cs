using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.UI.Main_Components.PatientLog;
using Velneto.LandeTor.UI.Main_Components.TransactionHistory;
using Xunit;

namespace RIS.Tests.QA
{
    public class PatientToolTests : QATest
    {
        [Fact]
        public void The_patient_log_adds_a_comment_for_the_current_order_and_refuses_an_empty_one()
        {
            QAShell.Start();
            QAShell.Select(9101);
            using (var form = new PatientLogForm())
            {
                form.Show();
                QAShell.Find<Button>(form, "btnNew").PerformClick();
                QAShell.Find<Button>(form, "btnSave").PerformClick();
                QAShell.Pump();
                Assert.Contains(QAShell.Answers.Seen, s => s.Contains("Comments must be entered"));

                QAShell.Find<Control>(form, "rtbComments").Text = "Called the patient 9001";
                QAShell.Find<Button>(form, "btnSave").PerformClick();
                QAShell.Pump();
            }
            var comment = QAShell.ServerRow("PATIENT_LOG_COMMENT", "PATIENT_PERSON_KEY", 203m);
            Assert.Contains(QAShell.ServerRows("PATIENT_LOG_COMMENT", "PATIENT_PERSON_KEY", 203m),
                r => r.Table.Columns.Cast<System.Data.DataColumn>().Any(c => Equals(r[c], "Called the patient 9001")));
        }

        [Fact]
        public void Transaction_history_lists_the_study_audit_trail()
        {
            QAShell.Start();
            using (var form = new TransactionHistory(203m, 403m, 0m, 9101m))
            {
                form.Show();
                QAShell.Pump();
                var grid = QAShell.Find<UltraGrid>(form, "ugridTransHistory");
                Assert.True(grid.Rows.Count >= 2, "rows: " + grid.Rows.Count);
            }
        }
    }
}
