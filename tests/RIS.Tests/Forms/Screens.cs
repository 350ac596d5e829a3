using System.Collections.Generic;
using System.Linq;
using RIS.Tests.Support;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;

namespace RIS.Tests.Forms
{
    /// <summary>
    /// Opens screens the way a nav-bar item or worklist row does (a TabFocusOrCreate action string
    /// with the row's context) and finds their DataWindow fields. The studies are the forms seed
    /// (stubs/RISServer/Data/*.Forms.xml): one exam-done study of patient P2001 per key 2001-2004.
    /// </summary>
    internal static class Screens
    {
        /// <summary>
        /// Exceptions of event handlers; without a handler Mono ends the application on the first
        /// one (the program's start installs its own).
        /// </summary>
        public static readonly List<System.Exception> Unhandled = new List<System.Exception>();

        static Screens()
        {
            Application.ThreadException += (s, e) => Unhandled.Add(e.Exception);
        }

        /// <summary>
        /// The program's start holds its single-instance mutex while it runs; without it the
        /// program counts as closing and its close prompts stay silent.
        /// </summary>
        public static void Running(bool aRunning)
        {
            typeof(Velneto.LandeTor.UI.main).GetField("owned", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, aRunning);
        }

        public static RISContext Study(decimal aKey)
        {
            return new RISContext { SiteWorklistKey = aKey, SPSID = aKey, PPSKEY = aKey, OrderID = aKey, StatusKey = 5, PatientID = "P2001" };
        }

        /// <summary>
        /// The tab the action opened or focused, or null when it opened none; the texts of the
        /// dialogs shown meanwhile (answered OK) go to aSeen.
        /// </summary>
        public static ContextAwareForm Open(string aActionString, RISContext aContext, List<string> aSeen = null)
        {
            RISShellView shell = RISShellView.getInstance();
            TabFocusOrCreate action = (TabFocusOrCreate)ShellActionFactory.getAction(aActionString);
            RISForm opened = null;
            action.InvokeDone += (s, e) => opened = e.RisFormLoaded;
            using (Dialogs answers = new Dialogs(DialogResult.OK))
            {
                if (!shell.Visible)
                {
                    // As the start does once signed in; the role's first worklist opens with the shell.
                    LoginHelpers.RaiseLoginCompleted();
                    shell.Show();
                }
                action.DoAction(aContext);
                Application.DoEvents();
                if (aSeen != null)
                {
                    aSeen.AddRange(answers.Seen);
                }
            }
            return opened == null || opened.IsDisposed ? null : (ContextAwareForm)opened;
        }

        /// <summary>The field control of a DataWindow layout field (named TABLE_COLUMN).</summary>
        public static Control Field(Control aForm, string aName)
        {
            return ControlHelper.GetControls(aForm).Cast<Control>().First(c => c.Name == aName);
        }

        public static T Button<T>(Control aForm) where T : Control
        {
            return ControlHelper.GetControls(aForm).OfType<T>().First();
        }
    }
}
