/*
 * Builds a modal dialog around a WidgetSettingsControl that is loaded from the widget passed in.
 * The dialog closes with OK only if the control accepts and saves its values. Its four public
 * properties read and write straight through to the control and keep no state of their own.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Dashboard.Controls;

namespace Velneto.LandeTor.r2Dashboard.Forms
{
    /// <summary>
    /// Edits a dashboard tile: its caption, filter lock, auto refresh, drill-down worklist and
    /// the widget's filters (written into the widget on OK).
    /// </summary>
    public class EditWidgetTileForm : Form
    {
        private readonly WidgetSettingsControl mSettings = new WidgetSettingsControl { Dock = DockStyle.Fill };

        public EditWidgetTileForm(IWidget aWidget)
        {
            Text = GUIIntercept.ApplyTranslation("KPI Settings");
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 560);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            // OK is given no DialogResult, so clicking it does not close the form by itself; only
            // the Click handler below decides.
            Button wOk = new Button { Text = GUIIntercept.ApplyTranslation("OK"), Anchor = AnchorStyles.Right };
            Button wCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right };
            FlowLayoutPanel wButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            // In a right-to-left flow Cancel is added first so it ends up rightmost, with OK to
            // its left.
            wButtons.Controls.Add(wCancel);
            wButtons.Controls.Add(wOk);
            // The settings control is added before the button bar, so the bar docks at the bottom
            // first and the settings fill the rest.
            Controls.Add(mSettings);
            Controls.Add(wButtons);
            AcceptButton = wOk;
            CancelButton = wCancel;
            wOk.Click += (s, e) =>
            {
                // When SaveValues returns false the form stays open, which keeps the user's edits.
                if (mSettings.SaveValues())
                {
                    DialogResult = DialogResult.OK;
                }
            };
            // This runs after the layout is built, so the control is filled from the widget once
            // its place on the form exists.
            mSettings.InitWithWidgetData(aWidget);
        }

        public string WidgetName
        {
            get { return mSettings.WidgetName; }
            set { mSettings.WidgetName = value; }
        }

        public bool IsFilterLocked
        {
            get { return mSettings.IsFilterLocked; }
            set { mSettings.IsFilterLocked = value; }
        }

        public bool IsAutoRefresh
        {
            get { return mSettings.IsAutoRefresh; }
            set { mSettings.IsAutoRefresh = value; }
        }

        public string DrillDownWorklistName
        {
            get { return mSettings.DrillDownWorklistName; }
            set { mSettings.DrillDownWorklistName = value; }
        }
    }
}
