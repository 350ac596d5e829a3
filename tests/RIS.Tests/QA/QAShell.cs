using System;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.QualityAssurance;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Views;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.QA
{
    /// <summary>
    /// Starts the program the way main does (login, then the shell) and runs shell actions
    /// from their action strings, as the navigation bar and the menus do.
    /// </summary>
    /// <summary>A test of this part: the dialogs it leaves are no longer answered once it ends.</summary>
    public abstract class QATest : IDisposable
    {
        public void Dispose()
        {
            QAShell.Stop();
        }
    }

    internal static class QAShell
    {
        /// <summary>Answers every modal dialog from the start on; tests read and clear its Seen texts.</summary>
        public static Dialogs Answers;

        /// <summary>How the next modal dialogs are answered (OK unless a test says otherwise).</summary>
        public static Func<Form, DialogResult> Answer = f => DialogResult.OK;

        public static RISShellView Start(string aUser = Session.Administrator)
        {
            if (Answers == null)
            {
                Answers = new Dialogs(f => Answer(f));
            }
            Session.LoginAs(aUser);
            if (RISShellView.HasInstance && RISShellView.getInstance().IsDisposed)
            {
                // Another test closed the program's shell: the next one starts afresh, as a new start does.
                typeof(RISShellView).GetField("mInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            }
            RISShellView shell = RISShellView.getInstance();
            if (!shell.Visible)
            {
                shell.Show();
            }
            // The role's first worklist opens at the start; what it says is not the test's.
            Pump(1500);
            Answers.Seen.Clear();
            return shell;
        }

        /// <summary>Stops answering dialogs, so that tests of other parts see their own.</summary>
        public static void Stop()
        {
            if (Answers != null)
            {
                Answers.Dispose();
                Answers = null;
            }
            Answer = f => DialogResult.OK;
        }

        public static void Pump(int aMilliseconds = 200)
        {
            Session.PumpUntil(() => false, aMilliseconds);
        }

        /// <summary>Runs "Action=...;..." and pumps messages.</summary>
        public static void Run(string aActionString)
        {
            ShellActionFactory.getAction(aActionString).DoAction();
            Pump();
        }

        /// <summary>Opens a tab through TabFocusOrCreate and returns its form.</summary>
        public static T OpenTab<T>(string aTab) where T : RISForm
        {
            Run("Action=TabFocusOrCreate;Tab=" + aTab);
            T form = RISShellView.getInstance().MdiChildren.OfType<T>().LastOrDefault();
            Xunit.Assert.True(form != null, aTab + " did not open: " + string.Join("\n", Answers.Seen));
            return form;
        }

        /// <summary>Makes the given worklist rows the shell's selection, as a worklist's selection does.</summary>
        public static void Select(params decimal[] aSiteWorklistKeys)
        {
            var rows = aSiteWorklistKeys.Select(k => ServerRows("SITE_WORKLIST", "SITE_WORKLIST_KEY", k).Single());
            var table = new Velneto.LandeTor.Datastore.WebReference.WorklistTable().SITE_WORKLIST;
            foreach (var row in rows)
            {
                table.ImportRow(row);
            }
            RISShellView.getInstance().CurrentContexts = table.Rows.Cast<System.Data.DataRow>()
                .Select(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext.CreateContextFromWLRow).ToList();
        }

        /// <summary>Opens the seeded QA list from the coordinator (its nav item, then Open) and selects the study's row in it.</summary>
        public static BaseWorkListForm OpenSeedQAList(decimal aSiteWorklistKey)
        {
            var shell = RISShellView.getInstance();
            NavItemLauncher.Instance.Launch("QA Coordinator");
            QAShell.Pump();
            var form = shell.MdiChildren.OfType<QACoordinatorManagementScreen>().Single();
            var lists = Member<UltraGrid>(form, "ugActiveQAList");
            lists.Selected.Rows.Clear();
            lists.Selected.Rows.Add(lists.Rows.Cast<UltraGridRow>().Single(r => Equals(r.Cells["NAME"].Value, "Seed QA list")));
            Member<Button>(form, "btnOpenQAList").PerformClick();
            QAShell.Pump(1500);
            form.Close();
            var worklist = shell.MdiChildren.OfType<BaseWorkListForm>().Last(f => f.Text.Contains("Seed QA list"));
            var grid = worklist.WorkListControl.ultraGrid1;
            grid.Selected.Rows.Clear();
            grid.Selected.Rows.Add(grid.Rows.Cast<UltraGridRow>().Single(r => Convert.ToDecimal(r.Cells["SITE_WORKLIST_KEY"].Value) == aSiteWorklistKey));
            QAShell.Pump();
            return worklist;
        }

        /// <summary>Types a text into a box and leaves it, as the user does before pressing a button.</summary>
        public static void Type(Control aBox, string aText)
        {
            aBox.Text = aText;
            typeof(Control).GetMethod("OnLeave", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(aBox, new object[] { EventArgs.Empty });
        }
    }
}
