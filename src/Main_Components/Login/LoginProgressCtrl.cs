/*
 * Displays a thin, endlessly repeating progress bar: Start creates a 20 ms System.Timers.Timer
 * whose Elapsed handler runs DoStep on the control's thread, and each step advances the bar by
 * one. When the bar reaches 100 it restarts at 1 and switches to the other of two bar colors.
 * Start and Stop share the timer field. Start returns early while a timer is enabled, and Stop
 * disables and disposes the timer without hiding or resetting the bar.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

namespace Velneto.LandeTor.UI.Main_Components.Login
{
    public class LoginProgressCtrl : UserControl
    {
        #region Private Members

        private bool currentlyWorking;
        private ColorProgressBar cpb;
        private Color[] CycleColors = new Color[2];
        private int CycleColorCount = 0;
        public bool PreFlash = false;
        System.Timers.Timer tmr = null;

        #endregion

        #region Public Methods

        public LoginProgressCtrl()
        {
            InitializeComponent();
            this.CycleColors[0] = Color.FromArgb(240, 120, 30);
            this.CycleColors[1] = Color.FromArgb(220, 170, 50);
            BackColor = Color.Transparent;

            // Step 1 here replaces the designer's Step 10, so one sweep from 1 to 100 takes 99
            // timer ticks.
            this.cpb.Maximum = 100;
            this.cpb.Minimum = 0;
            this.cpb.Step = 1;
            this.cpb.Value = 0;
            this.cpb.Size = new Size(640, 4);
            this.cpb.BarColor = this.CycleColors[0];
            this.cpb.FillStyle = ColorProgressBar.FillStyles.Solid;
        }

        public void Start()
        {
            // Keeps a second timer from driving the bar at the same time; after Stop the disposed
            // timer is disabled, so a new one is created.
            if (tmr != null && tmr.Enabled) return;

            
            // Elapsed is marshalled to the control's thread through SynchronizingObject.
            tmr = new System.Timers.Timer();
            tmr.SynchronizingObject = this;
            cpb.Value = 0;
            tmr.Enabled = true;
            tmr.Interval = 20d;
            tmr.Elapsed += new System.Timers.ElapsedEventHandler(tmr_Elapsed);
            cpb.Visible = true;

            tmr.Start();
            // Moves the bar at once instead of waiting for the first 20 ms tick.
            this.DoStep();
        }

        void tmr_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.DoStep();
        }

        public void Stop()
        {
            if (tmr != null)
            {
                tmr.Enabled = false;
                tmr.Dispose();
            }
        }

        private void tmr_Tick(object sender, EventArgs e)
        {
            this.DoStep();
        }

        private void DoStep()
        {
            // Any exception from the bar is caught here, so a failing step does not escape the
            // timer callback.
            try
            {
                this.cpb.PerformStep();
                if (this.cpb.Value == 100)
                {
                    this.cpb.Value = 1;
                    this.CycleColorCount++;
                    // Alternates the colors: from 0 the count becomes 1 and the second color is
                    // used; on the next wrap it becomes 2, the modulo returns it to 0 and the
                    // first color is used.
                    if (!(this.CycleColorCount > this.CycleColors.Length))
                    {
                        this.CycleColorCount %= this.CycleColors.Length;
                    }
                    this.cpb.BarColor = this.CycleColors[this.CycleColorCount];
                }
            }
            catch { }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cpb = new ColorProgressBar();
            this.SuspendLayout();
            // 
            // cpb
            // 
            this.cpb.BarColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.cpb.BorderColor = System.Drawing.Color.Transparent;
            this.cpb.FillStyle = ColorProgressBar.FillStyles.Solid;
            this.cpb.ForeColor = System.Drawing.Color.Transparent;
            this.cpb.Location = new System.Drawing.Point(1, 1);
            this.cpb.Maximum = 100;
            this.cpb.Minimum = 0;
            this.cpb.Name = "cpb";
            this.cpb.Size = new System.Drawing.Size(640, 4);
            this.cpb.Step = 10;
            this.cpb.TabIndex = 0;
            this.cpb.Value = 0;
            // 
            // LoginProgressCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cpb);
            this.Name = "LoginProgressCtrl";
            this.Size = new System.Drawing.Size(640, 4);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
