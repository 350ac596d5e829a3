/*
 * Hosts the management reports screen in a tab control: a fixed Management Reports tab, plus a
 * schedule management tab and a schedule log tab that are created on first request. The
 * scheduled-report dataset is fetched asynchronously from RISDataStore at construction and on each
 * refresh. The completion handler caches it in m_dsScheduleMgmtRpt and pushes it into the reports
 * control and any open log. When a schedule tab is requested before the dataset arrives, a
 * placeholder tab keyed RetrievingData[...] is shown instead, and the completion handler swaps it
 * for the real tab. The form registers itself with AuthorizationManager on its first layout pass.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.MgmtRpts;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Views;

using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;

namespace Velneto.LandeTor.UI.Main_Components.MgmtRpts
{
	public class ManagementReportsForm : RISForm
	{
		#region Constructor  #####################################################################
		public ManagementReportsForm()
		{
            InitializeComponent();
            
            this.Text = GUIIntercept.ApplyTranslation("Management Reports");
            NavBarTag = "Management Report Nav";
            HandleScheduleManagementReport();
            m_ctlMgmtRpt = new MngtRptCtrl();
            m_ctlMgmtRpt.Dock = DockStyle.Fill;
            // Both buttons on the reports control lead to methods that open the tab, focus an
            // existing one, or show a placeholder while data is pending.
            m_ctlMgmtRpt.ManageScheduledReportsClick += delegate { ManageScheduledReports(); };
            m_ctlMgmtRpt.ScheduleReportsLogClick += delegate { ScheduleReportsLog(); };
            UltraTab tabManageRpts = this.utcManageAndSchedule.Tabs.Add("Management Reports", GUIIntercept.ApplyTranslation("Management Reports"));
            tabManageRpts.TabPage.Controls.Add(m_ctlMgmtRpt);
		}
        #endregion Constructor #####################################################################
        
        #region Management Report #####################################################################
        private void HandleScheduleManagementReport()
        {
            // The handler unsubscribes itself when it runs, so each call holds a subscription only
            // until its response arrives.
            RISDataStore.getInstance().GetScheduledManagementReportsCompleted +=
                new GetScheduledManagementReportsCompletedEventHandler(ManagementReportsForm_GetScheduledManagementReportsCompleted);
            RISDataStore.getInstance().GetScheduledManagementReportsAsync();
        }

        public static readonly string FactoryIdentifier = "ManagementReports";
        /// <summary>
        /// Stays null until the first successful fetch; while it is null, both schedule-tab
        /// requests show placeholders instead of real tabs.
        /// </summary>
        private ScheduleManagementReport m_dsScheduleMgmtRpt = null;

        #region Frame ########################################################################

        /// <summary>
        /// The tab control is added before the refresh panel so that, under WinForms docking order,
        /// the panel claims the top strip first and the tab control fills the space below it.
        /// </summary>
        private void InitializeComponent()
        {
            //------ BEGIN refesh panel ----
            Button btnRefresh = new Button();
            btnRefresh.Name = "Refresh";
            btnRefresh.BackgroundImage = Resources.invent_refresh;
            btnRefresh.BackgroundImageLayout = ImageLayout.Stretch;
            btnRefresh.Size = new System.Drawing.Size(23, 22);
            btnRefresh.Click += new EventHandler(btnRefresh_Click);
            Panel panelRefresh = new Panel();
            panelRefresh.Height = 25;
            panelRefresh.Dock = DockStyle.Top;
            panelRefresh.Controls.Add(btnRefresh);
            //------ END refesh panel ----
            
            this.utcManageAndSchedule = new Infragistics.Win.UltraWinTabControl.UltraTabControl();
            this.SuspendLayout();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            this.utcManageAndSchedule.Dock = DockStyle.Fill;
            this.utcManageAndSchedule.Name = "utcManageAndSchedule";
            appearance9.BackColor = System.Drawing.Color.FromArgb(210, 210, 255);
            appearance9.BackColor2 = System.Drawing.Color.White;
            appearance9.ForeColor = System.Drawing.Color.Black;
            this.utcManageAndSchedule.ShowPartialTabs = DefaultableBoolean.False;
            this.utcManageAndSchedule.Size = new System.Drawing.Size(644, 593);
            this.utcManageAndSchedule.TabIndex = 2;
            this.utcManageAndSchedule.TextRenderingMode = TextRenderingMode.GDI;
            this.utcManageAndSchedule.UseFlatMode = DefaultableBoolean.False;
            this.utcManageAndSchedule.UseHotTracking = DefaultableBoolean.False;
            this.utcManageAndSchedule.ViewStyle = Infragistics.Win.UltraWinTabControl.ViewStyle.Office2003;
            this.Controls.Add(utcManageAndSchedule);
            this.Controls.Add(panelRefresh);
            this.AccessibleName = "UI.Misc.MgtReports.Viewer.OpenForm";
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Name = "ManagementReportsForm";
            this.Layout += new LayoutEventHandler(ManagementReportsForm_Layout);
            this.ResumeLayout(false);
        }//End InitializeComponent

        /// <summary>
        /// Re-fetches the schedule data; the result reloads the reports control and any open log,
        /// but an already created manage control keeps its original dataset.
        /// </summary>
        void btnRefresh_Click(object sender, EventArgs e)
        {
            HandleScheduleManagementReport();
        }

        void ManagementReportsForm_Layout(object sender, LayoutEventArgs e)
        {
            //  needs to be here, for Authorization Manager 
            Form frm = sender as Form;
            if (frm != null)
            {
                // Detaching on the first call makes registration happen once rather than on every
                // later layout pass.
                frm.Layout -= new LayoutEventHandler(ManagementReportsForm_Layout);
                AuthorizationManager.Register(frm);
            }
        }//End ManagementReportsForm_Layout

        #endregion Frame #####################################################################

        #region Tabs ########################################################################

        private Infragistics.Win.UltraWinTabControl.UltraTabControl utcManageAndSchedule = null;
        private MngtRptCtrl m_ctlMgmtRpt = null;
        private ScheduleMgmtRptCtl m_ctlScheduleMgmt = null;
        private ScheduleReportsLogCtl m_ctlScheduleLog = null;

        void ManagementReportsForm_GetScheduledManagementReportsCompleted(object sender, GetScheduledManagementReportsCompletedEventArgs e)
        {
            RISDataStore.getInstance().GetScheduledManagementReportsCompleted -= new GetScheduledManagementReportsCompletedEventHandler(ManagementReportsForm_GetScheduledManagementReportsCompleted);

            // On error or cancellation the cached dataset is left unchanged, and any placeholder
            // tabs remain until a later fetch succeeds.
            if (e.Error != null || e.Cancelled)
                return;

            m_dsScheduleMgmtRpt = e.Result;
            // Reuses the update handler so that the cache, the reports control and any existing
            // log are refreshed together.
            m_ctlScheduleMgmt_ScheduleManagementReportUpdateEvent(m_dsScheduleMgmtRpt);

            // A placeholder tab means the user asked for this tab while data was pending; it is
            // replaced with the real tab, which becomes selected.
            if (this.utcManageAndSchedule.Tabs.Exists("RetrievingData[ManageScheduleReports]"))
            {
                this.utcManageAndSchedule.Tabs.Remove(this.utcManageAndSchedule.Tabs["RetrievingData[ManageScheduleReports]"]);
                ShowManageScheduledReportsTab();
            }
            if (this.utcManageAndSchedule.Tabs.Exists("RetrievingData[ScheduleReportsLog]"))
            {
                this.utcManageAndSchedule.Tabs.Remove(this.utcManageAndSchedule.Tabs["RetrievingData[ScheduleReportsLog]"]);
                ShowScheduleReportsLog();
            }
        }//End ManagementReportsForm_GetScheduledManagementReportsCompleted

        /// <summary>
        /// Serves both the fetch completion and edits raised by the manage control, keeping the
        /// reports control and the log on the latest dataset.
        /// </summary>
        void m_ctlScheduleMgmt_ScheduleManagementReportUpdateEvent(ScheduleManagementReport m_dsSMR)
        {
            m_dsScheduleMgmtRpt = m_dsSMR;
            m_ctlMgmtRpt.LoadScheduledReports(m_dsScheduleMgmtRpt);
            if (m_ctlScheduleLog != null)
                m_ctlScheduleLog.ReLoadData(m_dsScheduleMgmtRpt);
        }//End m_ctlScheduleMgmt_ScheduleManagementReportUpdateEvent        

        /// <summary>
        /// There are three outcomes: if data is loaded and the tab is absent, the tab is created;
        /// if data is loaded and the tab exists, it is selected by the key Manage Schedule Reports;
        /// if no data has arrived yet, a placeholder is selected.
        /// </summary>
        public void ManageScheduledReports()
        {
            if (m_dsScheduleMgmtRpt != null)
            {
                if (m_ctlScheduleMgmt == null)
                {
                    ShowManageScheduledReportsTab();
                }
                else
                {
                    // This key must match the one used when ShowManageScheduledReportsTab added
                    // the tab.
                    utcManageAndSchedule.SelectedTab = this.utcManageAndSchedule.Tabs["Manage Schedule Reports"];
                    m_ctlScheduleMgmt.Focus();
                }
            }
            else
            {
                // Repeated requests before data arrives reuse the existing placeholder, which the
                // completion handler removes.
                UltraTab tabManageExports = this.utcManageAndSchedule.Tabs.Exists("RetrievingData[ManageScheduleReports]")
                    ? this.utcManageAndSchedule.Tabs["RetrievingData[ManageScheduleReports]"]
                    : this.utcManageAndSchedule.Tabs.Add("RetrievingData[ManageScheduleReports]", 
                    GUIIntercept.ApplyTranslation("Retrieving Data... (Manage Schedule Reports)"));
                utcManageAndSchedule.SelectedTab = tabManageExports;
            }
        }

        private void ShowManageScheduledReportsTab()
        {
            // The control gets the cached dataset at construction, and its update event feeds
            // changes back through the shared update handler.
            m_ctlScheduleMgmt = new ScheduleMgmtRptCtl(m_dsScheduleMgmtRpt);
            m_ctlScheduleMgmt.Dock = DockStyle.Fill;
            m_ctlScheduleMgmt.ScheduleManagementReportUpdateEvent += new ScheduleMgmtRptCtl.ScheduleManagementReportUpdateDel(m_ctlScheduleMgmt_ScheduleManagementReportUpdateEvent);
            UltraTab tabManageExports = this.utcManageAndSchedule.Tabs.Add("Manage Schedule Reports", 
                GUIIntercept.ApplyTranslation("Manage Schedule Reports"));
            utcManageAndSchedule.SelectedTab = tabManageExports;
            tabManageExports.TabPage.Controls.Add(m_ctlScheduleMgmt);
            m_ctlScheduleMgmt.Focus();
            // Authorization rules are applied to the manage control once it is in the tab; the log
            // control gets no such call.
            AuthorizationManager.ApplySecurity(m_ctlScheduleMgmt);
        }//End ShowManageScheduledReportsTab

        /// <summary>
        /// Mirrors ManageScheduledReports for the log tab, using the key Schedule Reports Log/Audit
        /// and its own placeholder key.
        /// </summary>
        public void ScheduleReportsLog()
        {
            if (m_dsScheduleMgmtRpt != null)
            {
                if (m_ctlScheduleLog == null)
                {
                    ShowScheduleReportsLog();
                }
                else
                {
                    utcManageAndSchedule.SelectedTab = this.utcManageAndSchedule.Tabs["Schedule Reports Log/Audit"];
                    m_ctlScheduleLog.Focus();
                }
            }
            else
            {
                UltraTab tabManageExports = this.utcManageAndSchedule.Tabs.Exists("RetrievingData[ScheduleReportsLog]")
                    ? this.utcManageAndSchedule.Tabs["RetrievingData[ScheduleReportsLog]"]
                    : this.utcManageAndSchedule.Tabs.Add("RetrievingData[ScheduleReportsLog]", 
                    GUIIntercept.ApplyTranslation("Retrieving Data... (Schedule Reports Log/Audit)"));
                utcManageAndSchedule.SelectedTab = tabManageExports;
            }
        }//End ScheduleReportsLog

        private void ShowScheduleReportsLog()
        {
            // Creating the log control also makes later fetches reload it, since the update
            // handler checks m_ctlScheduleLog for null.
            m_ctlScheduleLog = new ScheduleReportsLogCtl(m_dsScheduleMgmtRpt);
            m_ctlScheduleLog.Dock = DockStyle.Fill;
            UltraTab tabManageExports = this.utcManageAndSchedule.Tabs.Add("Schedule Reports Log/Audit", 
                GUIIntercept.ApplyTranslation("Schedule Reports Log/Audit"));
            utcManageAndSchedule.SelectedTab = tabManageExports;
            tabManageExports.TabPage.Controls.Add(m_ctlScheduleLog);
            m_ctlScheduleLog.Focus();
        }//End ShowScheduleReportsLog

        #endregion Tabs #####################################################################

        #endregion Management Report #####################################################################
    }//End ManagementReportsForm
}
