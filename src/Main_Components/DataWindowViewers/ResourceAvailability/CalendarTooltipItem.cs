/*
 * Stores start time, end time and description as plain strings, turning null into empty, without
 * touching the labels. RefreshContent copies them onto the labels and then resizes the control to
 * the wrapped description and the end-time label, so it must be called after the setters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ResourceAvailability
{
    /// <summary>
    /// Content of the peek popup shown over an appointment of the resource availability viewer:
    /// its start and end time and its description. The values are shown after RefreshContent.
    /// </summary>
    public class CalendarTooltipItem : UserControl
    {
        private string mStartTime = string.Empty;
        private string mEndTime = string.Empty;
        private string mDescription = string.Empty;

        private Label lblStartCaption;
        private Label lblStart;
        private Label lblEndCaption;
        private Label lblEnd;
        private Label lblDescription;

        public CalendarTooltipItem()
        {
            InitializeComponent();
        }

        public string StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value ?? string.Empty; }
        }

        public string EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value ?? string.Empty; }
        }

        public string Description
        {
            get { return mDescription; }
            set { mDescription = value ?? string.Empty; }
        }

        /// <summary>Shows the current StartTime, EndTime and Description and fits the control to them.</summary>
        public void RefreshContent()
        {
            lblStart.Text = mStartTime;
            lblEnd.Text = mEndTime;
            lblDescription.Text = mDescription;

            // Wraps the description within 280 pixels, with a width of at least 200. For example,
            // a short text 50 pixels wide gets a 200-pixel label, while a long text grows in
            // height instead. The control then ends 6 pixels past the furthest label edge and the
            // description's bottom.
            Size descriptionSize = TextRenderer.MeasureText(mDescription, lblDescription.Font, new Size(280, 0), TextFormatFlags.WordBreak);
            lblDescription.Size = new Size(Math.Max(descriptionSize.Width, 200), descriptionSize.Height);
            this.Size = new Size(Math.Max(lblDescription.Right, lblEnd.Right) + 6, lblDescription.Bottom + 6);
        }

        private void InitializeComponent()
        {
            this.lblStartCaption = new Label();
            this.lblStart = new Label();
            this.lblEndCaption = new Label();
            this.lblEnd = new Label();
            this.lblDescription = new Label();
            this.SuspendLayout();

            this.lblStartCaption.AutoSize = true;
            this.lblStartCaption.Location = new Point(6, 6);
            this.lblStartCaption.Text = GUIIntercept.ApplyTranslation("Start:");
            this.lblStart.AutoSize = true;
            this.lblStart.Location = new Point(60, 6);
            this.lblStart.Name = "lblStart";

            this.lblEndCaption.AutoSize = true;
            this.lblEndCaption.Location = new Point(6, 24);
            this.lblEndCaption.Text = GUIIntercept.ApplyTranslation("End:");
            this.lblEnd.AutoSize = true;
            this.lblEnd.Location = new Point(60, 24);
            this.lblEnd.Name = "lblEnd";

            this.lblDescription.Location = new Point(6, 44);
            this.lblDescription.Size = new Size(200, 18);
            this.lblDescription.Name = "lblDescription";

            this.Controls.Add(this.lblStartCaption);
            this.Controls.Add(this.lblStart);
            this.Controls.Add(this.lblEndCaption);
            this.Controls.Add(this.lblEnd);
            this.Controls.Add(this.lblDescription);
            this.BackColor = SystemColors.Info;
            this.Name = "CalendarTooltipItem";
            this.Size = new Size(212, 68);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
