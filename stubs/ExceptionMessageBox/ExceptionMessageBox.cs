// Stand-in for SQL Server's ExceptionMessageBox: a modal dialog that shows an exception's message and, under
// "Additional information", the messages of its inner exceptions, with a button that copies them all.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.SqlServer.MessageBox
{
    public class ExceptionMessageBox
    {
        public ExceptionMessageBox(Exception exception)
        {
            Message = exception;
            Caption = Application.ProductName;
        }

        public Exception Message { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// The text shown: the top message, then each inner exception's message.
        /// </summary>
        public string Text
        {
            get
            {
                StringBuilder text = new StringBuilder();
                if (Message == null)
                {
                    return string.Empty;
                }
                text.AppendLine(Message.Message);
                if (Message.InnerException != null)
                {
                    text.AppendLine();
                    text.AppendLine("Additional information:");
                    for (Exception inner = Message.InnerException; inner != null; inner = inner.InnerException)
                    {
                        text.AppendLine();
                        text.AppendLine(inner.Message + " (" + inner.GetType().FullName + ")");
                    }
                }
                return text.ToString();
            }
        }

        public DialogResult Show(IWin32Window owner)
        {
            using (Form dialog = new Form())
            {
                dialog.Text = Caption;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = owner == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;
                dialog.ClientSize = new Size(460, 220);

                PictureBox icon = new PictureBox { Image = SystemIcons.Error.ToBitmap(), Location = new Point(12, 12), Size = new Size(32, 32) };
                TextBox text = new TextBox
                {
                    Multiline = true,
                    ReadOnly = true,
                    ScrollBars = ScrollBars.Vertical,
                    BorderStyle = BorderStyle.None,
                    BackColor = dialog.BackColor,
                    Text = Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine),
                    Location = new Point(56, 12),
                    Size = new Size(392, 160),
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom
                };
                Button copy = new Button { Text = "Copy", Location = new Point(12, 184), Size = new Size(75, 25) };
                copy.Click += (sender, e) => Clipboard.SetText(Caption + Environment.NewLine + text.Text + Environment.NewLine + Message);
                // Only an OK button is offered here; the library's ExceptionMessageBox can show
                // other button sets, chosen through its Buttons property.
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(373, 184), Size = new Size(75, 25) };
                dialog.Controls.AddRange(new Control[] { icon, text, copy, ok });
                dialog.AcceptButton = ok;
                dialog.CancelButton = ok;
                return owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
            }
        }
    }
}
