// Stand-in for MessageBoxExLib's MessageBoxExForm: the dialog window of a MessageBoxEx (icon, text and one
// button per custom button, each with its help text as tooltip). Result holds the Value of the button
// pressed, or of the cancel button when the window is closed another way.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Utils.MessageBoxExLib
{
    public class MessageBoxExForm : Form
    {
        private readonly MessageBoxEx mBox;
        private readonly ToolTip mToolTip = new ToolTip();

        public MessageBoxExForm(MessageBoxEx box)
        {
            mBox = box;
            Text = box.Caption ?? string.Empty;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(12);

            TableLayoutPanel layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, RowCount = 2, Dock = DockStyle.Fill };
            Icon icon = IconFor(box.Icon);
            if (icon != null)
            {
                layout.Controls.Add(new PictureBox { Image = icon.ToBitmap(), Size = new Size(32, 32), Margin = new Padding(0, 0, 12, 0) }, 0, 0);
            }
            layout.Controls.Add(new Label { Text = box.Text ?? string.Empty, AutoSize = true, MaximumSize = new Size(480, 0), Margin = new Padding(0, 6, 0, 12) }, 1, 0);

            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            layout.Controls.Add(buttons, 0, 1);
            layout.SetColumnSpan(buttons, 2);
            for (int i = box.Buttons.Count - 1; i >= 0; i--)
            {
                MessageBoxExCustomButton custom = box.Buttons[i];
                Button button = new Button { Text = custom.Text ?? custom.Value, AutoSize = true, MinimumSize = new Size(75, 25), Tag = custom };
                button.Click += Button_Click;
                if (!string.IsNullOrEmpty(custom.HelpText))
                {
                    mToolTip.SetToolTip(button, custom.HelpText);
                }
                if (custom.IsDefault)
                {
                    AcceptButton = button;
                }
                if (custom.IsCancelButton)
                {
                    CancelButton = button;
                }
                buttons.Controls.Add(button);
            }
            Controls.Add(layout);
            if (AcceptButton is Control)
            {
                ActiveControl = (Control)AcceptButton;
            }
        }

        /// <summary>
        /// The Value of the button that closed the window.
        /// </summary>
        public string Result { get; private set; }

        private void Button_Click(object sender, EventArgs e)
        {
            Result = ((MessageBoxExCustomButton)((Button)sender).Tag).Value;
            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (Result == null)
            {
                foreach (MessageBoxExCustomButton custom in mBox.Buttons)
                {
                    if (custom.IsCancelButton)
                    {
                        Result = custom.Value;
                    }
                }
            }
            base.OnFormClosed(e);
        }

        private static Icon IconFor(MessageBoxExIcon icon)
        {
            switch (icon)
            {
                case MessageBoxExIcon.Error:
                case MessageBoxExIcon.Hand:
                case MessageBoxExIcon.Stop:
                    return SystemIcons.Error;
                case MessageBoxExIcon.Warning:
                case MessageBoxExIcon.Exclamation:
                case MessageBoxExIcon.ExclamationTriangle:
                    return SystemIcons.Warning;
                case MessageBoxExIcon.Information:
                case MessageBoxExIcon.Asterisk:
                    return SystemIcons.Information;
                case MessageBoxExIcon.InformationShield:
                    return SystemIcons.Shield;
                case MessageBoxExIcon.Question:
                    return SystemIcons.Question;
                default:
                    return null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mToolTip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
