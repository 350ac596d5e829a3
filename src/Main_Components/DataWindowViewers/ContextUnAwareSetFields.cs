/*
 * Shows one DataWindow in a scrolling panel above OK and Cancel buttons, which close the dialog
 * with the matching DialogResult. AddDataWindow loads the named layout, builds a DataWindow from
 * its first page, swaps out any DataWindow shown earlier, and exposes the new one through
 * ContainedDW. It also resizes the dialog to fit. For example, a 500 x 300 DataWindow in the
 * default 420-wide dialog gives a client size of 516 x 356; the height can also shrink, but never
 * below 120.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Dialog ("SetFieldsContainer") that shows one DataWindow whose fields the user fills in; the
    /// SetFields shell action then writes the values into the selected worklist rows.
    /// </summary>
    public class ContextUnAwareSetFields : RISForm
    {
        public static readonly string FactoryIdentifier = "SetFieldsContainer";

        private DataWindow.DataWindowBase.DataWindow mContainedDW;

        private Panel pnlDataWindow;
        private Button btnOK;
        private Button btnCancel;

        public ContextUnAwareSetFields()
        {
            InitializeComponent();
        }

        /// <summary>The DataWindow added by AddDataWindow (null before).</summary>
        public DataWindow.DataWindowBase.DataWindow ContainedDW
        {
            get { return mContainedDW; }
        }

        /// <summary>Shows the DataWindow of that name ("X" or "DataWindow.dw.X") in the dialog.</summary>
        public void AddDataWindow(string dwName)
        {
            DataWindowLayout layout = DataWindowLayout.Load(DataWindowLayout.FullName(dwName, false));
            // A layout with no pages counts as missing, because only Pages[0] is ever shown.
            if (layout == null || layout.Pages.Count == 0)
            {
                throw new DataWindowConfigurationException("DataWindow layout not found: " + dwName);
            }
            // A second call replaces the earlier DataWindow. The old one is taken out of the panel
            // and disposed before the new one is built, so the panel holds one DataWindow at a
            // time.
            if (mContainedDW != null)
            {
                pnlDataWindow.Controls.Remove(mContainedDW);
                mContainedDW.Dispose();
            }
            mContainedDW = new DataWindow.DataWindowBase.DataWindow(layout.Pages[0]);
            mContainedDW.Location = new Point(0, 0);
            pnlDataWindow.Controls.Add(mContainedDW);
            // An empty or null Title keeps the translated "Set Fields" caption set in
            // InitializeComponent.
            if (!string.IsNullOrEmpty(mContainedDW.Title))
            {
                this.Text = mContainedDW.Title;
            }
            // the dialog grows to show the whole DataWindow
            this.ClientSize = new Size(Math.Max(this.ClientSize.Width, mContainedDW.Width + 16),
                                       Math.Max(120, mContainedDW.Height + 56));
        }

        /// <summary>
        /// The panel is anchored on all four sides and auto-scrolls, so a DataWindow larger than
        /// the panel can be scrolled. The buttons are anchored bottom-right so they follow a
        /// resize. Their DialogResult values, together with AcceptButton and CancelButton, let
        /// Enter and Esc close the dialog.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlDataWindow = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.pnlDataWindow.Name = "pnlDataWindow";
            this.pnlDataWindow.AutoScroll = true;
            this.pnlDataWindow.Location = new Point(8, 8);
            this.pnlDataWindow.Size = new Size(404, 200);
            this.pnlDataWindow.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOK.Name = "btnOK";
            this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");
            this.btnOK.Location = new Point(246, 216);
            this.btnOK.Size = new Size(80, 25);
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            this.btnCancel.Location = new Point(332, 216);
            this.btnCancel.Size = new Size(80, 25);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;

            this.Controls.Add(this.pnlDataWindow);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(420, 250);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ContextUnAwareSetFields";
            this.Text = GUIIntercept.ApplyTranslation("Set Fields");
            this.ResumeLayout(false);
        }
    }
}
