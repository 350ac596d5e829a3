/*
 * Wraps MessageBox for the program. The many static Show overloads only fill in defaults (no
 * owner, OK, no icon, first default button, translation on) and funnel into one method. That
 * method translates, picks the UI thread to show on and decides whether failures are thrown.
 * ShowException builds its text from an exception chain and goes through the same method. An
 * instance instead builds its own dialog from buttons added with AddButton and returns the pressed
 * button's text; the static string[] overload sets one up with Cancel last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Controls
{
    /// <summary>
    /// The program's message box: texts and captions are translated (unless the caller passes
    /// false for aTranslate), the box is shown over the given owner, or over the active form.
    /// An instance shows a question with buttons of its own (AddButton) and returns the text of
    /// the button pressed.
    /// </summary>
    public class MessageBoxCS
    {
        /// <summary>
        /// Used when a caption is null or empty; it is shown as is and never translated.
        /// </summary>
        public const string DefaultCaption = "Vue RIS";

        /// <summary>
        /// Holds the display text as key and the accessible name as value, in the order the buttons
        /// appear.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> mButtons = new List<KeyValuePair<string, string>>();

        public string Text { get; set; }

        public string Caption { get; set; }

        #region static Show

        /// <summary>
        /// Overloads without an owner pass null. The main Show then falls back to the active or
        /// first open form, but only to choose the thread.
        /// </summary>
        public static DialogResult Show(string aText)
        {
            return Show(null, aText, DefaultCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        /// <param name="useCsMessage">whether the text is translated before it is shown</param>
        public static DialogResult Show(string aText, bool useCsMessage)
        {
            return Show(null, aText, DefaultCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, useCsMessage);
        }

        public static DialogResult Show(string aText, string aCaption)
        {
            return Show(null, aText, aCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(string aText, string aCaption, bool aTranslate)
        {
            return Show(null, aText, aCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons)
        {
            return Show(null, aText, aCaption, aButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, bool aTranslate)
        {
            return Show(null, aText, aCaption, aButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon)
        {
            return Show(null, aText, aCaption, aButtons, aIcon, MessageBoxDefaultButton.Button1, true);
        }

        /// <param name="useCsMessage">whether the text is translated before it is shown</param>
        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon, bool useCsMessage)
        {
            return Show(null, aText, aCaption, aButtons, aIcon, MessageBoxDefaultButton.Button1, useCsMessage);
        }

        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon, MessageBoxDefaultButton aDefaultButton)
        {
            return Show(null, aText, aCaption, aButtons, aIcon, aDefaultButton, true);
        }

        /// <summary>
        /// Calls that name five arguments bind to the overload above, which has no optional
        /// parameters; both give the same result.
        /// </summary>
        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon, MessageBoxDefaultButton aDefaultButton, bool aTranslate = true, bool aThrowExceptionIfDialogNull = true)
        {
            return Show(null, aText, aCaption, aButtons, aIcon, aDefaultButton, aTranslate, aThrowExceptionIfDialogNull);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText)
        {
            return Show(aOwner, aText, DefaultCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, bool aTranslate)
        {
            return Show(aOwner, aText, DefaultCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption)
        {
            return Show(aOwner, aText, aCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, bool aTranslate)
        {
            return Show(aOwner, aText, aCaption, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons)
        {
            return Show(aOwner, aText, aCaption, aButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons, bool aTranslate)
        {
            return Show(aOwner, aText, aCaption, aButtons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon)
        {
            return Show(aOwner, aText, aCaption, aButtons, aIcon, MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon, bool aTranslate)
        {
            return Show(aOwner, aText, aCaption, aButtons, aIcon, MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon, MessageBoxDefaultButton aDefaultButton)
        {
            return Show(aOwner, aText, aCaption, aButtons, aIcon, aDefaultButton, true);
        }

        /// <summary>
        /// The one that shows. A box asked for off the UI thread is shown on the thread of the
        /// owner (or of the main form). When it cannot be shown at all, the error is thrown
        /// unless aThrowExceptionIfDialogNull is false; then DialogResult.None is returned.
        /// </summary>
        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons, MessageBoxIcon aIcon, MessageBoxDefaultButton aDefaultButton, bool aTranslate, bool aThrowExceptionIfDialogNull = true)
        {
            // Translation runs before the try block, so its errors are thrown whatever
            // aThrowExceptionIfDialogNull says.
            string text = aTranslate ? GUIIntercept.ApplyTranslation(aText) : aText;
            // An empty caption becomes DefaultCaption untranslated; any other caption follows
            // aTranslate.
            string caption = string.IsNullOrEmpty(aCaption) ? DefaultCaption : (aTranslate ? GUIIntercept.ApplyTranslation(aCaption) : aCaption);
            try
            {
                // The owner picks the thread only when it is a Control; otherwise the active form
                // is used, else the first open form.
                Control invoker = (aOwner as Control) ?? OwnerForm();
                if (invoker != null && invoker.InvokeRequired && !invoker.IsDisposed)
                {
                    // Invoke blocks the calling thread until the box is closed, so the pressed
                    // button's result can be returned to it.
                    return (DialogResult)invoker.Invoke(new Func<DialogResult>(() => MessageBox.Show(aOwner, text, caption, aButtons, aIcon, aDefaultButton)));
                }
                return MessageBox.Show(aOwner, text, caption, aButtons, aIcon, aDefaultButton);
            }
            catch (Exception)
            {
                if (aThrowExceptionIfDialogNull)
                {
                    throw;
                }
                return DialogResult.None;
            }
        }

        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, global::Utils.MessageBoxExLib.MessageBoxExIcon aIcon)
        {
            return Show(null, aText, aCaption, aButtons, IconOf(aIcon), MessageBoxDefaultButton.Button1, true);
        }

        public static DialogResult Show(string aText, string aCaption, MessageBoxButtons aButtons, global::Utils.MessageBoxExLib.MessageBoxExIcon aIcon, bool aTranslate)
        {
            return Show(null, aText, aCaption, aButtons, IconOf(aIcon), MessageBoxDefaultButton.Button1, aTranslate);
        }

        public static DialogResult Show(IWin32Window aOwner, string aText, string aCaption, MessageBoxButtons aButtons, global::Utils.MessageBoxExLib.MessageBoxExIcon aIcon)
        {
            return Show(aOwner, aText, aCaption, aButtons, IconOf(aIcon), MessageBoxDefaultButton.Button1, true);
        }

        /// <summary>The system icon for a MessageBoxEx icon.</summary>
        private static MessageBoxIcon IconOf(global::Utils.MessageBoxExLib.MessageBoxExIcon aIcon)
        {
            MessageBoxIcon icon;
            // ExclamationTriangle and InformationShield are not MessageBoxIcon names, so they are
            // mapped by hand. Every other icon is matched by name, case-sensitively, and falls
            // back to no icon.
            if (aIcon == global::Utils.MessageBoxExLib.MessageBoxExIcon.ExclamationTriangle)
            {
                return MessageBoxIcon.Warning;
            }
            if (aIcon == global::Utils.MessageBoxExLib.MessageBoxExIcon.InformationShield)
            {
                return MessageBoxIcon.Information;
            }
            return Enum.TryParse(aIcon.ToString(), out icon) ? icon : MessageBoxIcon.None;
        }

        /// <summary>
        /// Asks with a button for each of the answers and a Cancel button; returns the answer
        /// pressed, "Cancel" when cancelled or closed.
        /// </summary>
        public static string Show(string aText, string aCaption, bool aTranslate, string[] aAnswers)
        {
            // Text and caption are translated here; the button texts are translated later, when
            // the instance shows them.
            MessageBoxCS box = new MessageBoxCS
            {
                Text = aTranslate ? GUIIntercept.ApplyTranslation(aText) : aText,
                Caption = aTranslate ? GUIIntercept.ApplyTranslation(aCaption) : aCaption
            };
            foreach (string answer in aAnswers)
            {
                // Each answer is both its display text and its accessible name, so the
                // untranslated answer is what comes back.
                box.AddButton(answer, answer);
            }
            // Cancel goes last so that closing the box returns "Cancel", since the instance
            // returns the last button's text when none is pressed.
            box.AddButton("Cancel", "Cancel");
            return box.Show(OwnerForm());
        }

        #endregion

        #region ShowException

        public static DialogResult ShowException(Exception aException)
        {
            return ShowException(null, aException, DefaultCaption, null, true);
        }

        public static DialogResult ShowException(IWin32Window aOwner, Exception aException, string aCaption, string aText)
        {
            return ShowException(aOwner, aException, aCaption, aText, true);
        }

        /// <summary>
        /// Shows aText (or the exception's message when there is no text) with the exception's
        /// details below it.
        /// </summary>
        public static DialogResult ShowException(IWin32Window aOwner, Exception aException, string aCaption, string aText, bool aTranslate)
        {
            // A null or empty aText leaves text null, so the exception's own message is used
            // below.
            string text = string.IsNullOrEmpty(aText) ? null : (aTranslate ? GUIIntercept.ApplyTranslation(aText) : aText);
            if (aException != null)
            {
                Exception inner = aException;
                // Walks to the innermost exception, whose type name and message form the detail
                // line.
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                string details = inner.GetType().Name + ": " + inner.Message;
                // Example: with no aText, an outer message "Save failed" wrapping an IOException
                // "Disk full" gives "Save failed", a newline, then "IOException: Disk full". With
                // aText "Could not save" it gives that text, a blank line and the same detail,
                // dropping the outer message. With no inner exception and no aText, only the
                // message is shown.
                text = text == null ? aException.Message + (inner != aException ? Environment.NewLine + details : string.Empty)
                                    : text + Environment.NewLine + Environment.NewLine + details;
            }
            // Translation is off because aText was already translated, so the caption is not
            // translated. A failure to show returns DialogResult.None instead of throwing. A null
            // text with a null exception shows an empty box.
            return Show(aOwner, text ?? string.Empty, aCaption, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, false, false);
        }

        #endregion

        #region instance with buttons of its own

        /// <summary>
        /// Adds a button. aDisplayText is shown (translated) and returned by Show when pressed;
        /// aActionText is its accessible name.
        /// </summary>
        public void AddButton(string aDisplayText, string aActionText)
        {
            mButtons.Add(new KeyValuePair<string, string>(aDisplayText, aActionText));
        }

        /// <summary>
        /// Shows Text with the added buttons and returns the display text of the button pressed
        /// (the last button's when the box is closed).
        /// </summary>
        public string Show(IWin32Window aOwner)
        {
            // Defaults to the last button's display text, or null with no buttons, so closing the
            // box without pressing anything returns that.
            string result = mButtons.Count > 0 ? mButtons[mButtons.Count - 1].Key : null;
            using (Form form = new Form())
            {
                form.Text = string.IsNullOrEmpty(Caption) ? DefaultCaption : Caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = aOwner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                form.AutoSize = true;
                form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                form.Padding = new Padding(12);

                TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Dock = DockStyle.Fill };
                // A MaximumSize with zero height wraps the text at 480 pixels and lets it grow
                // downward; the AutoSize form then fits around it.
                Label label = new Label { Text = Text ?? string.Empty, AutoSize = true, MaximumSize = new Size(480, 0), Margin = new Padding(3, 3, 3, 12) };
                FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.LeftToRight, Anchor = AnchorStyles.Right };
                foreach (KeyValuePair<string, string> item in mButtons)
                {
                    string display = item.Key;
                    // Every button carries DialogResult.OK, so any click ends the modal loop after
                    // its Click handler has stored the result.
                    Button button = new Button { Text = GUIIntercept.ApplyTranslation(display), AccessibleName = item.Value, AutoSize = true, DialogResult = DialogResult.OK };
                    // display is a fresh local on each pass, so each handler keeps its own
                    // button's text.
                    button.Click += delegate { result = display; };
                    buttons.Controls.Add(button);
                }
                layout.Controls.Add(label);
                layout.Controls.Add(buttons);
                form.Controls.Add(layout);
                // Blocks until the box is closed; the using block then disposes the form and all
                // controls added to it.
                form.ShowDialog(aOwner);
            }
            return result;
        }

        #endregion

        private static Control OwnerForm()
        {
            // Form.ActiveForm is null when the application is not in the foreground, hence the
            // fallback to the first open form; with no forms open, null is returned.
            Form active = Form.ActiveForm;
            if (active != null)
            {
                return active;
            }
            return Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
        }
    }
}
