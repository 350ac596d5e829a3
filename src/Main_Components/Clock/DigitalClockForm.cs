/*
 * Shows the current time in a small fixed-border toolbox window. A timer created by the designer
 * updates a label on each tick, using the current culture's long time pattern. The Load handler
 * also fills the label and positions it, so the time is visible before the first tick.
 */
#region NameSpaces

using System;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.Base;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.Clock
{
    /// <summary>
    ///  A subclass of BaseToolboxForm
    /// </summary>
    public class DigitalClockForm : BaseToolboxForm
    {
        #region Private Variables

        private Label lblTime;

        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DigitalClockForm()
        {
            InitializeComponent();
            // The designer sets a plain title first, and this line then replaces it with the
            // translated caption, so the order of these two calls matters.
            this.Text = GUIIntercept.ApplyTranslation("DigitalRISClock");
        }

        #endregion

        #region UI Event Handlers

        private void timer1_Tick(object sender, EventArgs e)
        {
            lblTime.Text = System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
        }

        private void Clock_Load(object sender, EventArgs e)
        {
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            lblTime.Text = System.DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
            // Centres the label horizontally against the form's outer width: a 240-pixel form and
            // a 60-pixel label give Left = 120 - 30 = 90.
            lblTime.Left = (this.Size.Width / 2) - (lblTime.Width / 2);
            // Only the height is set here, and with AutoSize on, the label can resize itself to
            // fit its text.
            lblTime.Height = (this.Size.Height / 2);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        ///  Initializes the component. This is a designer-generated method.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTime = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.Location = new System.Drawing.Point(88, 69);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(35, 13);
            this.lblTime.TabIndex = 0;
            this.lblTime.Text = "label1";
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // DigitalClockForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(231, 157);
            this.Controls.Add(this.lblTime);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Name = "DigitalClockForm";
            this.Text = "Clock";
            this.Load += new System.EventHandler(this.Clock_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Created in InitializeComponent and given the timer, so disposing it in Dispose also
        /// disposes the timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
