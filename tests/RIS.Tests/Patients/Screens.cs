using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RIS.Tests.Support;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using static RIS.Tests.Support.Members;

namespace RIS.Tests.Patients
{
    /// <summary>
    /// Reaches the patient, order and scheduling screens the way the program does: signed in,
    /// the shell shown, a GUI action's shell-action string run.
    /// </summary>
    internal static class Screens
    {
        public static RISShellView Shell(string aUser)
        {
            Session.LoginAs(aUser);
            RISShellView shell = RISShellView.getInstance();
            if (!shell.Visible)
            {
                // The role's first worklist opens with the shell; its messages are answered.
                using (new Dialogs())
                {
                    LoginHelpers.RaiseLoginCompleted();
                    shell.Show();
                    for (int i = 0; i < 20; i++)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(50);
                    }
                }
            }
            return shell;
        }

        /// <summary>Runs the shell action and returns the screen it opened (the shell's active tab).</summary>
        public static T Open<T>(string aAction) where T : RISForm
        {
            ShellActionFactory.getAction(aAction).DoAction();
            Application.DoEvents();
            return RISShellView.getInstance().MdiChildren.OfType<T>().LastOrDefault(f => !f.IsDisposed);
        }
    
        /// <summary>Clicks the navigation-bar item and returns the screen of the type it opened.</summary>
        public static T Launch<T>(string aItem) where T : RISForm
        {
            Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control.NavItemLauncher.Instance.Launch(aItem);
            Application.DoEvents();
            return RISShellView.getInstance().MdiChildren.OfType<T>().LastOrDefault(f => !f.IsDisposed && f.GetType() == typeof(T));
        }

        /// <summary>
        /// Opens the worklist from its navigation item as the user, selects the study's row and clicks
        /// the row action's item; returns the screen of the type it opened.
        /// </summary>
        public static T RowAction<T>(string aWorklist, string aUser, decimal aSPSID, string aItem) where T : RISForm
        {
            var worklist = RIS.Tests.Worklists.WorklistTab.Open(aWorklist, aUser);
            RIS.Tests.Worklists.WorklistTab.Select(worklist, aSPSID);
            return Launch<T>(aItem);
        }

        /// <summary>Types a value into the DataWindow field bound to the table's column, as a user does (the field then loses the focus).</summary>
        public static void Fill(Control aForm, string aTable, string aColumn, object aValue)
        {
            foreach (Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw in AllControls(aForm).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow>())
            {
                Control field = dw.mControlsCachedExcludingLables.FirstOrDefault(c => dw.fieldInfoProvider.GetDataTable(c) == aTable && dw.fieldInfoProvider.GetField(c) == aColumn);
                if (field != null)
                {
                    Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow.SetValue(field, aValue);
                    dw.CommitChanges(field);
                    return;
                }
            }
            throw new InvalidOperationException("No field shows " + aTable + "." + aColumn);
        }

        /// <summary>Clicks the form's action button that shows this text.</summary>
        public static void Click(Control aForm, string aText)
        {
            ActionButton button = AllControls(aForm).OfType<ActionButton>().First(b => b.DisplayText.Replace("&", "") == aText);
            button.DoClick(button, EventArgs.Empty);
            Application.DoEvents();
        }
    
        /// <summary>
        /// Answers the modal dialogs shown while in scope, as Dialogs does, but each time one is
        /// shown (a prompt shown again is answered again), keeping the text of each: a message
        /// box's message (Mono draws it rather than showing it in a control) and its caption.
        /// </summary>
        public static IDisposable Answer(List<string> aSeen, Func<Form, DialogResult> aAnswer = null)
        {
            HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            Dictionary<Form, DateTime> answered = new Dictionary<Form, DateTime>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    DateTime last;
                    if (known.Contains(f) || !f.Visible || !f.Modal || (answered.TryGetValue(f, out last) && (DateTime.Now - last).TotalMilliseconds < 500))
                    {
                        continue;
                    }
                    answered[f] = DateTime.Now;
                    aSeen.Add(f.Text + ": " + (Member<string>(f, "msgbox_text") ?? string.Join(" | ", AllControls(f).Select(c => c.Text).Where(t => !string.IsNullOrEmpty(t)))));
                    // None: the answer worked the dialog itself (filled it and pressed its button).
                    DialogResult result = aAnswer != null ? aAnswer(f) : DialogResult.OK;
                    if (result != DialogResult.None)
                    {
                        f.DialogResult = result;
                        f.Close();
                    }
                }
            };
            timer.Start();
            return timer;
        }
    
        /// <summary>The context of an order's study as its worklist row gives it (what a worklist action hands on).</summary>
        public static Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext Study(decimal aOrderKey)
        {
            System.Data.DataTable rows = Velneto.LandeTor.Datastore.RISDataStore.getInstance().getSiteWorklistByOrder(aOrderKey).Tables[0];
            return Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext.CreateContextFromWLRow(rows.Rows[0]);
        }

        /// <summary>Runs the shell action on a context (as a worklist's context menu does) and returns the screen it opened.</summary>
        public static T Open<T>(string aAction, Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext aContext) where T : RISForm
        {
            ShellActionFactory.getAction(aAction).DoAction(aContext);
            Application.DoEvents();
            return RISShellView.getInstance().MdiChildren.OfType<T>().LastOrDefault(f => !f.IsDisposed);
        }
    
        /// <summary>Signs in the signature dialog as the user, pressing its OK button.</summary>
        public static DialogResult Sign(Form aDialog, string aUser)
        {
            Member<TextBox>(aDialog, "txtUser").Text = aUser;
            Member<TextBox>(aDialog, "txtPassword").Text = Session.PasswordOf(aUser);
            Member<Button>(aDialog, "btnOK").PerformClick();
            return DialogResult.None;
        }
    
        /// <summary>
        /// Types a start time for the calendar's first study, as a user does in its grid, and
        /// waits for the calendar's check of the booking; returns what the check found.
        /// </summary>
        public static string Book(Control aForm, DateTime aStart)
        {
            var calendar = AllControls(aForm).OfType<Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.AppointmentCalendarCtr>().First();
            DataGridView grid = AllControls(calendar).OfType<DataGridView>().First();
            DataGridViewCell cell = grid.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.OwningColumn.DataPropertyName == "START_DATETIME");
            grid.CurrentCell = cell;
            cell.Value = aStart;
            grid.EndEdit();
            for (int i = 0; i < 100 && !calendar.ValidationIsNotRunning() || i < 3; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            return calendar.ValidationMessage;
        }
    }
}
