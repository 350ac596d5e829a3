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
