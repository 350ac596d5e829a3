using System;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase;

namespace Velneto.LandeTor.DataWindow.FormDesigner.Forms
{
    /// <summary>
    /// The customisation studio: lists the DataWindow layouts the program ships and shows the
    /// selected one as the screens show it, with a status bar the studio's editors write to.
    /// </summary>
    public class MainShell : Form
    {
        private static MainShell mInstance;

        public event EventHandler LogoutClicked;

        private readonly ListBox mLayouts = new ListBox();
        private readonly Panel mPreview = new Panel();
        private readonly StatusBar mStatusBar = new StatusBar();
        private readonly MenuStrip mMenu = new MenuStrip();
        private readonly ToolStripMenuItem mLogout;

        public MainShell()
        {
            Text = "Customization Studio";
            Width = 900;
            Height = 640;
            mInstance = this;
            ToolStripMenuItem file = new ToolStripMenuItem("File");
            mLogout = new ToolStripMenuItem("Logout", null, delegate
            {
                if (LogoutClicked != null)
                {
                    LogoutClicked(this, EventArgs.Empty);
                }
            });
            file.DropDownItems.Add(mLogout);
            file.DropDownItems.Add(new ToolStripMenuItem("Close", null, delegate { Close(); }));
            mMenu.Items.Add(file);
            mLayouts.Dock = DockStyle.Left;
            mLayouts.Width = 260;
            mLayouts.SelectedIndexChanged += delegate { ShowLayout(mLayouts.SelectedItem as string); };
            mPreview.Dock = DockStyle.Fill;
            mPreview.AutoScroll = true;
            Controls.Add(mPreview);
            Controls.Add(mLayouts);
            Controls.Add(mMenu);
            Controls.Add(mStatusBar);
            MainMenuStrip = mMenu;
            foreach (string name in DataWindowLayout.GetNames())
            {
                mLayouts.Items.Add(name);
            }
            FormClosed += delegate { if (mInstance == this) mInstance = null; };
        }

        /// <summary>
        /// The open studio (the one holding aControl when it is inside one).
        /// </summary>
        public static MainShell FindInstance(Control aControl)
        {
            Form form = aControl == null ? null : aControl.FindForm();
            return form as MainShell ?? mInstance;
        }

        public StatusBar StatusBar
        {
            get { return mStatusBar; }
        }

        private void ShowLayout(string aName)
        {
            foreach (Control c in mPreview.Controls.Cast<Control>().ToArray())
            {
                mPreview.Controls.Remove(c);
                c.Dispose();
            }
            if (aName == null)
            {
                return;
            }
            try
            {
                Control preview;
                if (aName.StartsWith("DataWindow.dwc."))
                {
                    preview = CachableDWContainer.GetNewInstance("DataWindow.dll", aName);
                }
                else
                {
                    preview = CachableDWContainer.CreateSingleDWInstance("DataWindow.dll", aName);
                }
                preview.Dock = DockStyle.Fill;
                mPreview.Controls.Add(preview);
                mStatusBar.Text = aName;
            }
            catch (Exception e)
            {
                mStatusBar.Text = aName + ": " + e.Message;
            }
        }

        /// <summary>
        /// Asks the user to confirm that this workstation works on a test system, since layout
        /// changes made in the studio reach every user of the system.
        /// </summary>
        public bool AskIfConnectedToTestYesNo()
        {
            return MessageBox.Show("Changes made in the customization studio affect all users.\nAre you connected to a test system?",
                Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>
        /// While the workstation is controlled from outside, the studio offers no logout.
        /// </summary>
        public void SetExternallyControlled(bool aExternallyControlled)
        {
            mLogout.Enabled = !aExternallyControlled;
        }

        /// <summary>
        /// Closes the windows the studio opened.
        /// </summary>
        public void CloseAll()
        {
            foreach (Form owned in OwnedForms)
            {
                owned.Close();
            }
            ShowLayout(null);
            mLayouts.ClearSelected();
        }
    }
}
