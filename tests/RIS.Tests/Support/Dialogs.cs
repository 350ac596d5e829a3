using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RIS.Tests.Support
{
    /// <summary>
    /// Answers the modal dialogs (message boxes and the like) that the code under test opens:
    /// while in scope, a timer closes every new modal form with the given result and keeps its text.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        private readonly Timer mTimer = new Timer { Interval = 100 };
        private readonly HashSet<Form> mKnown;
        private readonly Func<Form, DialogResult> mAnswer;

        /// <summary>The texts (caption and labels) of the dialogs answered so far.</summary>
        public List<string> Seen { get; } = new List<string>();

        /// <summary>Answers a dialog again that is shown again at once, before a tick sees it hidden.</summary>
        public bool AnswerEachShowing { get; set; }

        public Dialogs(DialogResult aAnswer = DialogResult.OK) : this(f => aAnswer)
        {
        }

        public Dialogs(Func<Form, DialogResult> aAnswer)
        {
            mAnswer = aAnswer;
            mKnown = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            mTimer.Tick += Tick;
            mTimer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Visible || !f.Modal)
                {
                    // A dialog object shown again (a file dialog is) is answered again.
                    mKnown.Remove(f);
                    continue;
                }
                if (mKnown.Contains(f))
                {
                    continue;
                }
                mKnown.Add(f);
                if (AnswerEachShowing)
                {
                    f.VisibleChanged += (s, e) => { if (!((Form)s).Visible) mKnown.Remove((Form)s); };
                }
                Seen.Add(f.Text + " | " + string.Join(" | ", AllTexts(f)));
                f.DialogResult = mAnswer(f);
                f.Close();
            }
        }

        private static IEnumerable<string> AllTexts(Form f)
        {
            // Mono's message box draws its text itself; it keeps it in a private field.
            return new[] { Members.Member<string>(f, "msgbox_text") }.Concat(Members.AllControls(f).Select(c => c.Text)).Where(t => !string.IsNullOrEmpty(t));
        }

        public void Dispose()
        {
            mTimer.Stop();
            mTimer.Dispose();
        }
    }
}
