/*
 * ActionButton wraps one docked UltraButton and turns a click into three stages, PreAction,
 * OnAction and PostAction, run behind a loading screen on the parent context form and timed into
 * two loggers. A click can come from the inner button, an Alt mnemonic or PerformClick, and
 * PerformClick runs only the first two stages with no loading screen or timing. A PreAction
 * handler can call AbortAction to cancel the OnAction stage of the same click. Handlers report
 * failure through ActionSucceeded, which DoClick copies for the perf log and then resets to true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;

using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Logging;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class ActionButton : ContextAwareUserControl, IButtonControl, IComponents
    {
        public static readonly log4net.ILog wiLogger = LogManager.GetCachedLogger("r2ui.WorkItems");
        public static readonly log4net.ILog perfLogger = LogManager.GetCachedLogger("RISActions");

        public event EventHandler OnAction;
        public event EventHandler PreAction;
        public event EventHandler PostAction;

        public ExtendedPropertyProvider ExtendedProperties
        {
            get { return pExtendedProperties; }
        }

        public bool IsDefault { get { return mAmDefault; } }

        /// <summary>
        /// The tooltip is attached to the inner button rather than this control, because the button
        /// fills the whole control and takes the mouse hover.
        /// </summary>
        public void SetToolTip(UltraToolTipR2 tooltipContainer, string tooltipTitle, string tooltipText = "")
        {
            tooltipContainer.AddToolTip(ubtnAction, tooltipTitle, tooltipText);
        }

        /// <summary>
        /// Text the current width was fitted to; the resize handler measures against it to keep the
        /// control's margin around the text.
        /// </summary>
        private string mPreviousBtnText = string.Empty;

        public Boolean Enabled
        {
            get
            {
                return ubtnAction.Enabled;
            }
            set
            {
                ubtnAction.Enabled = value;
            }
        }

        public Image BackgroundImage
        {
            get { return (Image)ubtnAction.Appearance.Image; }
            set { ubtnAction.Appearance.Image = value; }
        }
        public Infragistics.Win.HAlign BackgroundImageHAlign
        {
            get { return ubtnAction.Appearance.ImageHAlign; }
            set { ubtnAction.Appearance.ImageHAlign = value; }
        }

        /// <summary>
        /// Handlers may set this to false during a click; DoClick copies it to
        /// ActionSucceededForPerfLog and then resets it to true, so reading it after DoClick
        /// returns always gives true.
        /// </summary>
        public bool ActionSucceeded
        {
            get { return mBlnActionSucceeded; }
            set { mBlnActionSucceeded = value; }
        }

        public bool ActionSucceededForPerfLog
        {
            get { return mBlnActionSucceededForPerfLog; }
        }

        protected Boolean mBlnActionSucceeded = true;
        protected Boolean mBlnActionSucceededForPerfLog = true;

        DialogResult mDialogResult = DialogResult.None;
        Boolean mAmDefault = false;

        ExtendedPropertyProvider pExtendedProperties = new ExtendedPropertyProvider();

        [Browsable(true)]
        public String DisplayText
        {
            get { return ubtnAction.Text; }
            // Order matters: setting the button text first fires the resize handler while
            // mPreviousBtnText still holds the old text, and only then is the new text stored.
            set { ubtnAction.Text = value;
            mPreviousBtnText = value; }
        }

        [Browsable(true)]
        private Boolean mAsyncSave = false;
        public Boolean AsyncSave
        {
            get { return mAsyncSave; }
            set { mAsyncSave = value; }
        }

        [Browsable(true)]
        private Boolean mFitWidthToText = false;
        public Boolean FitWidthToText
        {
            get { return mFitWidthToText; }
            set { mFitWidthToText = value; }
        }

        public ActionButton()
        {
            Logger.Log(100868m, "Loading Started:" + System.DateTime.Now.TimeOfDay);
            InitializeComponent();
            mPreviousBtnText = this.ubtnAction.Text;

            EventHelper.RegisterEvent(this, "Disposed", new EventHandler(ActionButton_Disposed));

            Logger.Log(100868m, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
            this.EnabledChanged += new EventHandler(ActionButton_EnabledChanged);
            this.ubtnAction.TextChanged += new EventHandler(UbtnAction_TextChanged_ResizeControl);
        }
        
        /// <summary>
        /// Keeps the margin between the control width and the text width. Example: control 75 wide,
        /// old text measures 40, so the margin is 35; new text measuring 60 gives a width of 95.
        /// </summary>
        private void UbtnAction_TextChanged_ResizeControl(object sender, EventArgs e)
        {
            if (FitWidthToText)
            {
                using (Graphics graphics = this.CreateGraphics())
                {
                    SizeF newSize = graphics.MeasureString(this.ubtnAction.Text, this.ubtnAction.Font);
                    int widthDiff = this.Size.Width - (int)graphics.MeasureString(mPreviousBtnText, this.ubtnAction.Font).Width;
                    this.Width = (int)newSize.Width + widthDiff;
                }
            }

        }

        private void ActionButton_EnabledChanged(object sender, EventArgs e)
        {
            // The timestamp is static, so an enabled change on any ActionButton updates it for
            // every instance.
            msLastClickTimeStamp = System.Environment.TickCount;
        }

        void ActionButton_Disposed(object sender, EventArgs e)
        {
            Logger.Log(100870m);

            // Each of the three events is handed to ControlHelper.DisposeEvent when the control is
            // disposed.
            ControlHelper.DisposeEvent(OnAction);
            ControlHelper.DisposeEvent(PreAction);
            ControlHelper.DisposeEvent(PostAction);
        }

        /// <summary>
        /// Set by AbortAction, checked and then cleared by DoAction, so one abort cancels only the
        /// next OnAction stage.
        /// </summary>
        public Boolean mAbortAction = false;
        public void AbortAction()
        {
            Logger.Log(100869m);
            this.mAbortAction = true;
            // The loading screen is removed at once, because the action that would have run behind
            // it is being skipped.
            GuiHelper.RemoveLoadingScreen(ParentContextForm);
        }

        public virtual void DoPreAction(object sender, EventArgs e)
        {
            Logger.Log(100874m);

            if (PreAction != null)
            {
                PreAction(this, e);
            }
        }

        public virtual void DoAction(object sender, EventArgs e)
        {
            Logger.Log(100871m);

            if (!this.mAbortAction)
            {
                if (OnAction != null)
                {
                    OnAction(this, e);
                }
            }

            // Cleared whether or not the action ran, so an abort never carries over to a later
            // click.
            this.mAbortAction = false;
        }

        public virtual void DoPostAction(object sender, EventArgs e)
        {
            Logger.Log(100873m);

            if (PostAction != null)
            {
                PostAction(this, e);
            }
        }

        protected static Int64 msLastClickTimeStamp = 0;

        /// <summary>
        /// Each click is timed twice: a Stopwatch for PerformanceLogger and a TickCount difference
        /// for perfLogger. Example: start 1000 and end 1250 log 250 ms. The nested finally blocks
        /// make sure both logs are written and the loading screen is removed even if a handler
        /// throws.
        /// </summary>
        public virtual void DoClick(object sender, EventArgs e)
        {
            int startTickCount = 0;
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ActionButton DoClick started");
            Stopwatch elapsedTimeMsecObj = new Stopwatch();
            elapsedTimeMsecObj.Start();
            try
            {
                startTickCount = Environment.TickCount; //== Used to calculate elapsed time of this click (milliseconds)
                try
                {
                    if (perfLogger.IsInfoEnabled)
                    {
                        perfLogger.Info(string.Format("ActionButton DoClick started for {0},0", this.Name));
                    }
                    Logger.Log(100872m);
                    // && binds tighter than ||, so this runs when the button is enabled or when
                    // speech recording is on; a disabled button still acts while recording.
                    if (this.Enabled || Velneto.LandeTor.r2SmControl.speechMagicInterface.IsRecordingOn && !this.Enabled)
                    {
                        GuiHelper.HideWithLoadingScreen(ParentContextForm);
                        try
                        {
                            // The stages run in order on the UI thread. If a stage throws, the
                            // later stages are skipped, but the finally block below still runs.
                            DoPreAction(sender, e);

                            DoAction(sender, e);

                            DoPostAction(sender, e);
                        }
                        finally
                        {
                            // Keeps the handlers' result for ActionSucceededForPerfLog, then
                            // resets the flag so the next click starts as a success.
                            mBlnActionSucceededForPerfLog = ActionSucceeded;
                            ActionSucceeded = true;
                            GuiHelper.RemoveLoadingScreen(ParentContextForm);
                        }
                    }
                    else
                    {
                        MessageBoxCS.Show("This button/action is disabled currently.");
                    }
                }
                finally
                {
                    int endTickcount = Environment.TickCount;
                    if (perfLogger.IsInfoEnabled)
                    {
                        perfLogger.Info(string.Format("ActionButton DoClick ended for {0}, {1}, " +
                                                                              "ActionButton DoClick ended for {2} " +
                                                                              "Total elapsed time (ms) = {3} ",
                                                                              Name, (endTickcount - startTickCount), Name, (endTickcount - startTickCount)));
                    }
                }
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ActionButton DoClick finished and took: " + elapsedTimeMsecObj.ElapsedMilliseconds);
                elapsedTimeMsecObj.Stop();
                elapsedTimeMsecObj = null;
            }
        }

        protected override bool ProcessMnemonic(char inputChar)
        {
            // Needs exactly Alt with no other modifier, a selectable control, and inputChar
            // matching the & marker in DisplayText.
            if (Control.ModifierKeys == Keys.Alt && CanSelect && Control.IsMnemonic(inputChar, DisplayText))
            {
                if (wiLogger.IsDebugEnabled)
                    wiLogger.Debug("Click event was raised using mnemonics. InputChar is: " + inputChar);
                // DoClick gets null EventArgs here, so the handlers must accept a null e.
                // Returning true consumes the keystroke.
                DoClick(this, null);
                return true;
            }
            return false;
        }

        public DialogResult DialogResult
        {
            get
            {
                return this.mDialogResult;
            }
            set
            {
                this.mDialogResult = value;
            }
        }

        public void NotifyDefault(bool value)
        {
            Logger.Log(100875m);
            // OR-assignment: once notified as default it stays default, and a later false does not
            // clear it.
            mAmDefault |= value;
        }

        /// <summary>
        /// Unlike DoClick, this skips PostAction, the loading screen, timing and the
        /// ActionSucceeded reset, and passes null EventArgs.
        /// </summary>
        public virtual void PerformClick()
        {
            Logger.Log(100876m);
            if (this.Enabled == true)
            {
                this.DoPreAction(this, null);
                this.DoAction(this, null);
            }
        }

        private System.ComponentModel.IContainer components = null;

        public System.ComponentModel.IContainer Components
        {
            get
            {
                return this.components;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Log(100867m);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ubtnAction = new Infragistics.Win.Misc.UltraButton();
            this.SuspendLayout();
            // 
            // ubtnAction
            // 
            this.ubtnAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ubtnAction.ImageTransparentColor = System.Drawing.Color.Black;
            this.ubtnAction.Location = new System.Drawing.Point(0, 0);
            this.ubtnAction.Name = "ubtnAction";
            this.ubtnAction.Size = new System.Drawing.Size(75, 25);
            this.ubtnAction.TabIndex = 0;
            this.ubtnAction.Text = "Action";
            this.ubtnAction.Click += new System.EventHandler(this.DoClick);
            // 
            // ActionButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ubtnAction);
            this.Name = "ActionButton";
            this.Size = new System.Drawing.Size(75, 25);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Protected so subclasses can reach the inner button, whose Click is wired to DoClick.
        /// </summary>
        protected Infragistics.Win.Misc.UltraButton ubtnAction;
    }
}
