// Stand-in for MessageBoxExLib's MessageBoxEx: a message box with a caption, text, icon and any buttons;
// Show displays it modally and returns the Value of the button pressed.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Utils.MessageBoxExLib
{
    public class MessageBoxEx
    {
        private readonly List<MessageBoxExCustomButton> mButtons = new List<MessageBoxExCustomButton>();

        internal MessageBoxEx(string name)
        {
            Name = name;
            Icon = MessageBoxExIcon.None;
        }

        public string Name { get; private set; }

        public string Caption { get; set; }

        public string Text { get; set; }

        public MessageBoxExIcon Icon { get; set; }

        public IList<MessageBoxExCustomButton> Buttons
        {
            get { return mButtons.AsReadOnly(); }
        }

        public void AddButton(MessageBoxExCustomButton button)
        {
            mButtons.Add(button);
        }

        /// <summary>
        /// Adds the standard buttons of a MessageBoxButtons set; their values are their names ("OK", "Yes", ...).
        /// </summary>
        public void AddButtons(MessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    AddStandard("OK", true, true);
                    break;
                case MessageBoxButtons.OKCancel:
                    AddStandard("OK", true, false);
                    AddStandard("Cancel", false, true);
                    break;
                case MessageBoxButtons.YesNo:
                    AddStandard("Yes", true, false);
                    AddStandard("No", false, true);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    AddStandard("Yes", true, false);
                    AddStandard("No", false, false);
                    AddStandard("Cancel", false, true);
                    break;
                case MessageBoxButtons.RetryCancel:
                    AddStandard("Retry", true, false);
                    AddStandard("Cancel", false, true);
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    AddStandard("Abort", true, true);
                    AddStandard("Retry", false, false);
                    AddStandard("Ignore", false, false);
                    break;
            }
        }

        private void AddStandard(string value, bool isDefault, bool isCancel)
        {
            AddButton(new MessageBoxExCustomButton { Text = value, Value = value, IsDefault = isDefault, IsCancelButton = isCancel });
        }

        public string Show()
        {
            return Show(null);
        }

        public string Show(IWin32Window owner)
        {
            using (MessageBoxExForm form = new MessageBoxExForm(this))
            {
                if (owner == null)
                {
                    form.ShowDialog();
                }
                else
                {
                    form.ShowDialog(owner);
                }
                return form.Result;
            }
        }
    }
}
