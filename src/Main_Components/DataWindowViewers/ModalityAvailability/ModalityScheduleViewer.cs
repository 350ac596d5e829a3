/*
 * Hosts a modality availability calendar under a my-view toolstrip and reloads it on a timer and
 * when the toolstrip's refresh is clicked. The constructor registers the form for authorization,
 * gives the toolstrip the container's last cached schedule group key and a my-view item wrapping
 * the container, and in right-to-left mode docks the modality tree panel to the left. Loading
 * translates the title, applies the default my view and starts the timer; closing stops it. Each
 * reload clears the container's data and then loads the availability owners again.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer;
using Velneto.LandeTor.r2Common.Controls.MyViews;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.MyViews;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability
{
    public class ModalityScheduleViewer : RISForm
    {
        /// <summary>
        /// Also passed to tsMyViewToolStrip.Initialize as this viewer's identifier.
        /// </summary>
        public static readonly string FactoryIdentifier = "ModalityScheduleViewer";//registered in controlfactory.
        public static readonly ILog modalitySchedulerViewerLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.DataWindowViewers.ModalitySchedulerViewer");

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer _availabiltyViewerContainer;
        private MyViewToolStrip tsMyViewToolStrip;
        private System.Windows.Forms.Timer tmrTimer;

        public ModalityScheduleViewer()
        {
            //needed for navbar for backcolor to work right
            NavBarTag = "Modality Schedule Viewer";
            mShowNavBar = false;
            InitializeComponent();

            AuthorizationManager.Register(this);
            // Set before Initialize so the toolstrip already knows the group key when it is given
            // the my-view item.
            tsMyViewToolStrip.ModalityScheduleGroup = this._availabiltyViewerContainer.lastModSchedUsedForCaching.ToString();
            // The IsDebugEnabled check skips building the message when debug logging is off.
            if (modalitySchedulerViewerLogger.IsDebugEnabled) modalitySchedulerViewerLogger.Debug(
    $"Method: ModalityScheduleViewer() , Modality schedule group key: {tsMyViewToolStrip.ModalityScheduleGroup}");
            tsMyViewToolStrip.Initialize(FactoryIdentifier, new ModalityAvailabilityMyViewItem(_availabiltyViewerContainer));

            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                // Searches all nested controls; the container must hold a control named
                // "pnlModalityTree", or indexing the empty result throws.
                Control pnlTree = _availabiltyViewerContainer.Controls.Find("pnlModalityTree", true)[0];
                pnlTree.Dock = DockStyle.Left;
            }
        }

        private void tmrTimer_Tick(object sender, EventArgs e)
        {
            Refresh();
        }

        private void ModalityScheduleViewerLoad(object sender, EventArgs e)
        {
            this.Text = GUIIntercept.ApplyTranslation(this.Text);
            tsMyViewToolStrip.SetDefaultMyView();
            // Subscribed on Load rather than in the designer, so no reload runs before the form
            // has loaded.
            tsMyViewToolStrip.RefreshClicked += TsMyViewToolStrip_RefreshClicked;
            this.tmrTimer.Tick += new System.EventHandler(this.tmrTimer_Tick);
            // The configured interval is in seconds, e.g. 30 gives 30000 ms; Timer.Interval
            // rejects zero or negative values.
            this.tmrTimer.Interval = 1000 * ((SystemConfiguration)GUIConfiguration.getInstance()).RefreshModalityScheduleViewerInterval;
            this.tmrTimer.Enabled = true;
            tmrTimer.Start();
        }

        private void TsMyViewToolStrip_RefreshClicked(object sender, EventArgs e)
        {
            Refresh();
        }

        private void Refresh()
        {
            // Order matters: cached data is cleared before owners are loaded again, so the reload
            // starts from empty.
            _availabiltyViewerContainer.ResetData();
            _availabiltyViewerContainer.LoadAvailabilityOwners();
        }

        private void RemoveModalityExceptionMenuItemClick(object sender, EventArgs e)
        {
          
        }

        private void AddModalityExceptionMenuItemClick(object sender, EventArgs eventArgs)
        {
         
        }

        private void AddeEditSchedulingExceptionMenuItemClick(object sender, EventArgs eventArgs)
        {
          
        }

        private void EditModalityExceptionMenuItemClick(object sender, EventArgs eventArgs)
        {
         
        }

        private static void BeforeDisplayAppointmentDialog(decimal spsId)
        {
        }

        private void ModalityAvailabilityViewerFormClosing(object sender, FormClosingEventArgs e)
        {
            // Stopping the timer here keeps ticks from reloading data while the form closes.
            tmrTimer.Stop();
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("SonarQube", "S108:Either re-throw this exception or don\'t catch it at all.", Justification = "<Pending>")]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._availabiltyViewerContainer = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer();
            this.tsMyViewToolStrip = new Velneto.LandeTor.r2Common.Controls.MyViews.MyViewToolStrip();
            this.tmrTimer = new System.Windows.Forms.Timer();
            this._availabiltyViewerContainer.SuspendLayout();
            this.SuspendLayout();
            //
            // _availabiltyViewerContainer
            // 
            this._availabiltyViewerContainer.BeforeDisplayAppointmentDialogEvent += new CalendarViewContainer.BeforeDisplayAppointmentDialogDelegate(BeforeDisplayAppointmentDialog);
            this._availabiltyViewerContainer.AddModalityExceptionEvent += new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer.AddModalityExceptionDelegate(this.AddModalityExceptionMenuItemClick);
            this._availabiltyViewerContainer.AddEditSchedulingExceptionEvent += new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer.AddEditSchedulingExceptionEventDelegate(this.AddeEditSchedulingExceptionMenuItemClick);
            this._availabiltyViewerContainer.EditModalityExceptionEvent += new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer.EditModalityExceptionDelegate(this.EditModalityExceptionMenuItemClick);
            this._availabiltyViewerContainer.RemoveModalityExceptionEvent += new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer.CalendarViewContainer.RemoveModalityExceptionDelegate(this.RemoveModalityExceptionMenuItemClick);
            this._availabiltyViewerContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._availabiltyViewerContainer.Location = new System.Drawing.Point(25, 0);
            this._availabiltyViewerContainer.Name = "_availabiltyViewerContainer";
            this._availabiltyViewerContainer.Size = new System.Drawing.Size(798, 439);
            this._availabiltyViewerContainer.TabIndex = 1;
            //
            // tsMyViewToolStrip
            //
            this.tsMyViewToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this._availabiltyViewerContainer.Location = new System.Drawing.Point(0, 0);

            //
            // ModalityScheduleViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(998, 439);
            this.Controls.Add(this._availabiltyViewerContainer);
            this.Controls.Add(this.tsMyViewToolStrip);
            this.Name = "ModalityScheduleViewer";
            this.Text = "Modality Schedule Viewer";
            this.AccessibleName = "UI.Scheduling.ModalityScheduleViewer.OpenForm";
            this.Load += new System.EventHandler(this.ModalityScheduleViewerLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ModalityAvailabilityViewerFormClosing);
            this._availabiltyViewerContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
