/*
 * Builds a fixed-size message dialog whose optional details text stays hidden until the user asks
 * for it. The dialog grows to show the details and shrinks back when they are hidden again.
 */
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Dashboard.Forms
{
    /// <summary>
    /// A dashboard message with an OK button; the details (when there are any) open under a
    /// "Details" button.
    /// </summary>
    public class DashboardMessageBox : Form
    {
        public DashboardMessageBox(string aMessage, string aTitle, string aDetails)
        {
            Text = aTitle;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 120);
            Label wMessage = new Label { Text = aMessage, Dock = DockStyle.Top, Height = 70, Padding = new Padding(10) };
            TextBox wDetails = new TextBox { Text = aDetails, Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Visible = false, ScrollBars = ScrollBars.Vertical };
            Button wOk = new Button { Text = GUIIntercept.ApplyTranslation("OK"), DialogResult = DialogResult.OK };
            // With null or empty details this button is hidden, so the details box can never be
            // shown.
            Button wShowDetails = new Button { Text = GUIIntercept.ApplyTranslation("Details"), Visible = !string.IsNullOrEmpty(aDetails) };
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // The flow runs right to left, so OK is added first to sit at the right edge with
            // Details to its left.
            wButtons.Controls.Add(wOk);
            wButtons.Controls.Add(wShowDetails);
            // Docking lays out the last-added control first, so the buttons take the bottom, the
            // message the top, and the details box, added first, fills what remains.
            Controls.Add(wDetails);
            Controls.Add(wMessage);
            Controls.Add(wButtons);
            AcceptButton = wOk;
            // Each click flips the details box and sets the client height to 220 when it is shown
            // or 120 when it is hidden; the width is unchanged.
            wShowDetails.Click += (s, e) =>
            {
                wDetails.Visible = !wDetails.Visible;
                ClientSize = new Size(ClientSize.Width, wDetails.Visible ? 220 : 120);
            };
        }
    }
}
