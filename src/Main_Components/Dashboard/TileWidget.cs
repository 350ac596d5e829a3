/*
 * Hosts one dashboard widget inside a tile and keeps its data current through manual refreshes, a
 * timer, and filter edits. RefreshWidget stops the timer and asks WidgetDataManager to load the
 * widget's data. The manager's started and ended events come back through SetState, which decides
 * which panel is in front, records the refresh time and restarts the timer. mSupressAutoRefresh
 * and the chart zoom check let timer ticks skip a refresh while a dialog is open or a chart is
 * zoomed. OpenDrilledDownWorklist turns the widget's drill-down keys into a comma list and hands
 * it to a shell action that opens a worklist.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Dashboard;
using Velneto.LandeTor.r2Dashboard.BaseWidgets;
using Velneto.LandeTor.r2Dashboard.Controls;
using Velneto.LandeTor.r2Dashboard.Forms;
using Velneto.LandeTor.r2Dashboard.Properties;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Infragistics.Win.DataVisualization;

namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    /// <summary>
    /// Several handlers cast Parent to UltraTile to read or write the caption, so the control must
    /// be placed directly inside an UltraTile.
    /// </summary>
    public sealed class TileWidget : UserControl
    {
        /// <summary>
        /// One logger is shared by every tile, so each debug message includes the widget name to
        /// tell tiles apart.
        /// </summary>
        public static readonly log4net.ILog Logger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.Dashboard");

        /// <summary>
        /// The hosted widget lives as the first child of upWidgetControlPanel's client area. The
        /// getter returns null when that area is empty or its first child is not an IWidget.
        /// </summary>
        public IWidget Widget
        {
            get
            {
                if (upWidgetControlPanel.ClientArea.Controls.Count > 0 && upWidgetControlPanel.ClientArea.Controls[0] is IWidget)
                {
                    return (IWidget)upWidgetControlPanel.ClientArea.Controls[0];
                }

                return null;
            }

            // A null value is ignored and the current widget stays in place. Any other value must
            // also be a Control, because it replaces every existing child and is docked to fill
            // the panel.
            private set
            {
                if (value != null)
                {
                    upWidgetControlPanel.ClientArea.Controls.Clear();
                    upWidgetControlPanel.ClientArea.Controls.Add((Control)value);
                    ((Control)value).Dock = DockStyle.Fill;
                }
            }
        }

        /// <summary>
        /// Setting this directly changes only the flag; SetFilterLock also swaps the funnel icon to
        /// match.
        /// </summary>
        public bool IsFilterLocked { get; set; }

        /// <summary>
        /// This starts as false, so timer ticks refresh nothing until it is switched on through the
        /// filters form or by the owner.
        /// </summary>
        public bool IsAutoRefreshEnabled { get; set; }

        /// <summary>
        /// Only an empty stored name maps to the resource default. A null assigned here is returned
        /// as null.
        /// </summary>
        public string DrillDownWorklistName
        {
            get
            {
                return mDrillDownWorklistName == string.Empty ? Resources.DrillDownDefaultWorklistName : mDrillDownWorklistName;
            }
            set
            {
                mDrillDownWorklistName = value;
            }
        }

        /// <summary>
        /// These readonly fields still take their translated text in the constructor, which C#
        /// allows for readonly fields.
        /// </summary>
        private readonly string mNoDataMessage = "No data to present";
        private readonly string mErrorGettingDataMessage = "Error retrieving data";
        /// <summary>
        /// This is true while a modal form or an export is running, so MRefreshTimer_Tick skips the
        /// refresh until the action finishes.
        /// </summary>
        private bool mSupressAutoRefresh;
        /// <summary>
        /// The constructor does not start this timer. The first start comes when a data retrieval
        /// ends in SetState.
        /// </summary>
        private Timer mRefreshTimer = new Timer();
        /// <summary>
        /// Serializes RefreshWidget, so a timer refresh and a manual refresh cannot run
        /// LoadWidgetData at the same time.
        /// </summary>
        private object refreshLockObject = new object();
        private WidgetDataManager mDataManager;
        /// <summary>
        /// Compared with mTimeRetrivedWorklistKeys in OpenDrilledDownWorklist. Field initializers
        /// run in order, so this value is no later than the next one. Drill-down keys are therefore
        /// not fetched until a successful load moves this time forward.
        /// </summary>
        private DateTime mLastRefreshedTime = DateTime.Now;
        private DateTime mTimeRetrivedWorklistKeys = DateTime.Now;
        /// <summary>
        /// Caches the comma-joined keys between drill-downs, so the key table is copied again only
        /// after a newer refresh.
        /// </summary>
        private string mListOfWorklistKeys = string.Empty;
        private string mDrillDownWorklistName = string.Empty;

        /// <summary>
        /// At design time the constructor returns right after building the layout. In that case no
        /// data manager, timer or widget is set up.
        /// </summary>
        public TileWidget(IWidget widget)
        {
            this.InitializeComponent();

            //At design time skip the runtime setup
            if (DesignTime.Check)
            {
                return;
            }

            this.mDataManager = new WidgetDataManager();
            EventHelper.RegisterEvent(this.mDataManager, "OnDataRetrievalStarted", new WidgetDataManager.DataRetrievalHandler(this.MDataManager_OnDataRetrievalStarted));
            EventHelper.RegisterEvent(this.mDataManager, "OnDataRetrievalEnded", new WidgetDataManager.DataRetrievalHandler(this.MDataManager_OnDataRetrievalEnded));

            // The configured value is in minutes, so 5 gives 300000 ms. The result is truncated to
            // int as the timer requires.
            this.mRefreshTimer.Interval = (int)TimeSpan.FromMinutes(GUIConfiguration.getInstance().KpiAutoRefreshInterval).TotalMilliseconds;
            EventHelper.RegisterEvent(this.mRefreshTimer, "Tick", new EventHandler(this.MRefreshTimer_Tick));

            this.mNoDataMessage = GUIIntercept.ApplyTranslation(this.mNoDataMessage);
            this.mErrorGettingDataMessage = GUIIntercept.ApplyTranslation(this.mErrorGettingDataMessage);
            this.lblLoading.Text = GUIIntercept.ApplyTranslation(this.lblLoading.Text);

            // The widget is assigned last, after the data manager events and the timer handler are
            // registered.
            this.Widget = widget;
            this.Dock = DockStyle.Fill;
        }

        #region Events Handlers

        private void MDataManager_OnDataRetrievalStarted(object sender, WidgetEventArgs e)
        {
            this.SetState(WidgetDataRetrivalState.Started);
        }

        /// <summary>
        /// The manager picks the final state (with data, without data, or error), and SetState only
        /// reacts to it.
        /// </summary>
        private void MDataManager_OnDataRetrievalEnded(object sender, WidgetEventArgs e)
        {
            this.SetState(e.RetrivalState);
        }

        /// <summary>
        /// Calls from another thread are re-dispatched with Invoke, which blocks the caller until
        /// the UI update is done. Any state other than Started and EndedWithData falls into the
        /// last branch.
        /// </summary>
        public void SetState(WidgetDataRetrivalState state)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => this.SetState(state)));
                return;
            }

            if (state == WidgetDataRetrivalState.Started)
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug(string.Format("Retrieval of widget data from server started for widget: {0}", this.Widget.WidgetName));
                }

                // BringToFront puts the loading overlay above the whole content panel, not just
                // the chart area.
                this.LoadingPanel.Visible = true;
                this.LoadingPanel.BringToFront();
            }
            else if (state == WidgetDataRetrivalState.EndedWithData)
            {
                if (Logger.IsDebugEnabled)
                    Logger.Debug(string.Format("Retrieval of widget data from server ended SUCESSFULY for widget: {0}", this.Widget.WidgetName));

                this.LoadingPanel.Visible = false;
                this.LoadingPanel.SendToBack();

                //To prevent user pressing button before data is ready
                this.ubAppearanceSettings.Visible = true;
                this.btnExportToCSV.Visible = true;

                this.upWidgetControlPanel.Visible = true;
                this.upWidgetControlPanel.BringToFront();

                this.UpdateLastRefreshDateTime();

                // Stopping and then starting restarts the countdown, so the next tick comes a full
                // interval after this load.
                this.mRefreshTimer.Stop();
                this.mRefreshTimer.Start();

                // Only line and clustered column charts fill the legend. Other widget types leave
                // the legend unchanged.
                if (this.Widget is LineDataChartBase)
                    this.chartLegend.PopulateLegend((this.Widget as LineDataChartBase).LegendItems);
                else if (this.Widget is ClusteredColumnChartBase)
                    this.chartLegend.PopulateLegend((this.Widget as ClusteredColumnChartBase).LegendItems);
            }
            else //Ended with Error or Without Data
            {
                this.LoadingPanel.Visible = false;
                this.LoadingPanel.SendToBack();

                this.ubAppearanceSettings.Visible = false;
                this.btnExportToCSV.Visible = false;

                // EndedWithError selects the error image and message. Every other state in this
                // branch, including EndedWithoutData, shows the no-data pair.
                this.statePictureBox.Image = state == WidgetDataRetrivalState.EndedWithError ? Resources.ErrorLoadingWidget : Resources.NoDataToShow;
                this.lblStateMessage.Text = state == WidgetDataRetrivalState.EndedWithError ? this.mErrorGettingDataMessage : this.mNoDataMessage;

                this.pnlStatePicture.BringToFront();

                // The timer restarts here too, so a failed or empty load is retried at the next
                // interval when auto refresh is on.
                this.mRefreshTimer.Stop();
                this.mRefreshTimer.Start();

                this.chartLegend.ClearLegendItems(true);

                if (Logger.IsDebugEnabled && state == WidgetDataRetrivalState.EndedWithoutData)
                {
                    Logger.Debug(string.Format("Retrieval of widget data from server ended SUCESSFULY WITHOUT DATA for widget: {0}", this.Widget.WidgetName));
                }

                if (Logger.IsDebugEnabled && state == WidgetDataRetrivalState.EndedWithError)
                {
                    Logger.Debug(string.Format("Retrieval of widget data from server ended with ERROR for widget: {0}", this.Widget.WidgetName));
                }
            }
        }

        /// <summary>
        /// The tick is re-dispatched to the UI thread if needed. It then refreshes only when auto
        /// refresh is on, no dialog or export is active, and the chart is not zoomed.
        /// </summary>
        private void MRefreshTimer_Tick(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => this.MRefreshTimer_Tick(sender, e)));
                return;
            }

            if (this.IsAutoRefreshEnabled && !this.mSupressAutoRefresh && !this.IsThisChartZoomed())
            {
                if (Logger.IsDebugEnabled)
                {
                    Logger.Debug(string.Format("Auto refreshing widget: {0}", this.Widget.WidgetName));
                }
                this.RefreshWidget();
            }
            else
            {
                // Skips are logged only for tiles with auto refresh enabled, so disabled tiles
                // stay silent on every tick.
                if (Logger.IsDebugEnabled && this.IsAutoRefreshEnabled)
                {
                    Logger.Debug(string.Format("Auto refreshing widget: {0} was skipped because mSupressAutoRefresh = {1} && IsThisChartZoomed = {2}", this.Widget.WidgetName, this.mSupressAutoRefresh, this.IsThisChartZoomed()));
                }
            }
        }

        private void btnRefreshWidget_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(string.Format("Manual refresh was clicked for widget: {0}", this.Widget.WidgetName));
            }
            this.RefreshWidget();
        }

        private void btnFilters_Click(object sender, EventArgs e)
        {

            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(string.Format("Opening the filters settings form for widget: {0}", this.Widget.WidgetName));
            }

            // Auto refresh is held off while the modal filters form is open, so the widget is not
            // reloaded under the user's edits.
            this.mSupressAutoRefresh = true;

            using (EditWidgetTileForm form = new EditWidgetTileForm(this.Widget))
            {
                string tileCaption = ((UltraTile)this.Parent).Caption;
                form.WidgetName = tileCaption;
                form.IsFilterLocked = this.IsFilterLocked;
                form.IsAutoRefresh = this.IsAutoRefreshEnabled;
                form.DrillDownWorklistName = this.DrillDownWorklistName;

                form.ShowDialog();
                // Changes are applied only on OK: caption, lock icon, auto refresh and drill-down
                // name are copied back, then the widget reloads with the new filters.
                if (form.DialogResult == DialogResult.OK)
                {
                    ((UltraTile)this.Parent).Caption = form.WidgetName;
                    this.SetFilterLock(form.IsFilterLocked);
                    this.IsAutoRefreshEnabled = form.IsAutoRefresh;
                    this.DrillDownWorklistName = form.DrillDownWorklistName;
                    this.RefreshWidget();
                }
            }
            this.mSupressAutoRefresh = false;
        }

        private void ubAppearanceSettings_Click(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(string.Format("Opening the appearance settings form for widget: {0}", this.Widget.WidgetName));
            }

            this.mSupressAutoRefresh = true;

            // No refresh follows this form; any changes it makes are applied to the widget by the
            // form itself.
            using (WidgetAppearanceSettingsForm form = new WidgetAppearanceSettingsForm(this.Widget))
            {
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();
            }

            this.mSupressAutoRefresh = false;
        }

        private void btnExportToCSV_Click(object sender, EventArgs e)
        {
            // Auto refresh is held off for the length of the OpenChartInExcel call.
            this.mSupressAutoRefresh = true;

            DashboardHelper.OpenChartInExcel(this.Widget);

            this.mSupressAutoRefresh = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Only DataChartBase widgets can count as zoomed. A window rectangle smaller than 1 in
        /// either direction counts as zoomed, so Width 0.5 with Height 1 returns true. Other widget
        /// types return false.
        /// </summary>
        private bool IsThisChartZoomed()
        {
            bool retValue = false;
            if (this.Widget is DataChartBase)
            {
                DataChartBase chart = (DataChartBase)this.Widget;
                Infragistics.Win.DataVisualization.Rectangle rect = chart.WindowRect;
                retValue = rect.Height < 1 || rect.Width < 1;
            }

            return retValue;
        }

        /// <summary>
        /// The label shows the time in the current culture. The stored time gates drill-down key
        /// refetching.
        /// </summary>
        private void UpdateLastRefreshDateTime()
        {
            lblLastRefreshTimeText.Text = GUIIntercept.ApplyTranslation("Last refreshed on: ");
            lblLastRefreshTimeDate.Text = DateTime.Now.ToString(CultureInfo.CurrentCulture);

            this.mLastRefreshedTime = DateTime.Now;
        }

        /// <summary>
        /// Keys are rebuilt only when the tile was refreshed after the last fetch. The table is
        /// copied while holding the widget's semaphore so the rows are read from a stable snapshot.
        /// Rows holding 12 and 15 give "12,15," and then "12,15" after trimming. An empty table
        /// gives an empty list.
        /// </summary>
        public void OpenDrilledDownWorklist()
        {
            //We should refetch the keys only if the tile clicked was refreshed since last worklist key drill down 
            if (this.mTimeRetrivedWorklistKeys < this.mLastRefreshedTime)
            {
                DataTable keysHolder = null;
                this.Widget.WidgetCompoundSQL.DrillDownDataLockSemaphore.Wait();
                try
                {
                    keysHolder = this.Widget.WidgetCompoundSQL.DrillDownKeysHolder.Copy();
                }
                finally
                {
                    this.Widget.WidgetCompoundSQL.DrillDownDataLockSemaphore.Release();
                }

                StringBuilder keys = new StringBuilder();

                foreach (DataRow row in keysHolder.Rows)
                {
                    keys.Append(row[0]);
                    keys.Append(',');
                }

                this.mListOfWorklistKeys = keys.ToString().TrimEnd(',');
                this.mTimeRetrivedWorklistKeys = DateTime.Now;
            }

            //If we got the keys lets open the worklist
            if (this.Widget.WidgetCompoundSQL.DrillDownKeysHolder != null && this.Widget.WidgetCompoundSQL.DrillDownKeysHolder.Rows.Count > 0)
            {
                // The pairs are joined with ';', for example
                // "Action=OpenWorkList;WorklistName=...;...;FilterColumnValue=12,15", and
                // ShellActionFactory builds the action from that string.
                string[] values = { "Action=OpenWorkList",
                                $"WorklistName={this.DrillDownWorklistName}",
                                $"TabName={((UltraTile)this.Parent).Caption}",
                                "NavBar=Conference_WL",
                                "FilterColumnName=SITE_WORKLIST_KEY",
                                $"FilterColumnValue={this.mListOfWorklistKeys}" };
                string parameters = string.Join(";", values);


                IShellAction action = ShellActionFactory.getAction(parameters);
                action.DoAction();
            }
        }

        /// <summary>
        /// The timer is stopped before loading so no tick fires during the load. SetState starts it
        /// again when the retrieval ends.
        /// </summary>
        public void RefreshWidget()
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.DebugFormat("Calling refresh on widget: {0}", this.Widget.WidgetName);
            }

            this.mRefreshTimer.Stop();
            lock (this.refreshLockObject)
            {
                this.mDataManager.LoadWidgetData(this.Widget);

                //Date range
                WidgetFilterData filter = this.Widget.FilterData.Find(f => f.Identifier == "DateFilter");
                if (filter != null)
                {
                    var filterCompositeData = DashboardHelper.ConvertDateFilterDataToFilterData(filter);
                    string startDate = Convert.ToDateTime(((List<object>)filterCompositeData[0].Values)[0]).ToShortDateString();
                    string endDate = Convert.ToDateTime(((List<object>)filterCompositeData[1].Values)[0]).ToShortDateString();
                    this.lblDateRange.Text = string.Format("{0}  -  {1}", startDate, endDate);
                }
            }
        }

        /// <summary>
        /// Keeps the flag and the funnel icon in step: a locked funnel when locked, a plain funnel
        /// otherwise.
        /// </summary>
        public void SetFilterLock(bool setLocked)
        {
            this.IsFilterLocked = setLocked;
            if (setLocked)
            {
                this.btnFilters.Appearance.ImageBackground = Resources.FunnelLock_24;
            }
            else
            {
                this.btnFilters.Appearance.ImageBackground = Resources.funnel_24;
            }
        }

        #endregion

        #region BackButton

        /// <summary>
        /// Raised with this tile as the sender and empty event arguments. With no subscribers, the
        /// click does nothing.
        /// </summary>
        public event BackButtonEventHandler OnBackButtonClick;
        public delegate void BackButtonEventHandler(object sender, EventArgs e);

        private void btnBack_Click(object sender, EventArgs e)
        {
            OnBackButtonClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This property can only be set. It shows or hides the back button in the top button row.
        /// </summary>
        public bool BackButtonVisible
        {
            set
            {
                this.btnBack.Visible = value;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            // Runs whether disposing is true or false, before the base class releases the control.
            EventHelper.UnRegisterAllEvents(this);

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraPanel upWidget;
        private Infragistics.Win.Misc.UltraButton btnRefreshWidget;
        private Infragistics.Win.Misc.UltraLabel lblLastRefreshTimeText;
        private Infragistics.Win.Misc.UltraButton btnFilters;
        private Infragistics.Win.Misc.UltraPanel LoadingPanel;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox loadingPanelPictureBox;
        private Infragistics.Win.UltraWinEditors.UltraPictureBox statePictureBox;
        private Infragistics.Win.Misc.UltraPanel upWidgetControlPanel;
        private Infragistics.Win.Misc.UltraLabel lblLoading;
        private Infragistics.Win.Misc.UltraPanel pnlStatePicture;
        private Infragistics.Win.Misc.UltraLabel lblStateMessage;
        private Infragistics.Win.Misc.UltraButton ubAppearanceSettings;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private Infragistics.Win.Misc.UltraPanel ultraPanel2;
        private Infragistics.Win.Misc.UltraPanel ultraPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Infragistics.Win.Misc.UltraLabel lblLastRefreshTimeDate;
        private Velneto.LandeTor.r2Dashboard.Controls.ChartLegend chartLegend;
        private Infragistics.Win.Misc.UltraButton btnExportToCSV;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Infragistics.Win.Misc.UltraLabel lblDateRange;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private Infragistics.Win.Misc.UltraButton btnBack;

        /// <summary>
        /// The layout is a three-row table inside ultraPanel2. A 20-pixel top row holds the filter,
        /// appearance, export and back buttons plus the date range. The middle row stacks the
        /// widget panel and the state panel. A 20-pixel bottom row holds the legend, the last
        /// refresh labels and the refresh button. LoadingPanel is a sibling of ultraPanel2 and
        /// covers the whole tile when SetState brings it to the front.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TileWidget));
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.btnRefreshWidget = new Infragistics.Win.Misc.UltraButton();
            this.lblLastRefreshTimeDate = new Infragistics.Win.Misc.UltraLabel();
            this.lblLastRefreshTimeText = new Infragistics.Win.Misc.UltraLabel();
            this.chartLegend = new Velneto.LandeTor.r2Dashboard.Controls.ChartLegend();
            this.upWidget = new Infragistics.Win.Misc.UltraPanel();
            this.pnlStatePicture = new Infragistics.Win.Misc.UltraPanel();
            this.lblStateMessage = new Infragistics.Win.Misc.UltraLabel();
            this.statePictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.upWidgetControlPanel = new Infragistics.Win.Misc.UltraPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.lblDateRange = new Infragistics.Win.Misc.UltraLabel();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnFilters = new Infragistics.Win.Misc.UltraButton();
            this.ubAppearanceSettings = new Infragistics.Win.Misc.UltraButton();
            this.btnExportToCSV = new Infragistics.Win.Misc.UltraButton();
            this.btnBack = new Infragistics.Win.Misc.UltraButton();
            this.LoadingPanel = new Infragistics.Win.Misc.UltraPanel();
            this.ultraPanel3 = new Infragistics.Win.Misc.UltraPanel();
            this.loadingPanelPictureBox = new Infragistics.Win.UltraWinEditors.UltraPictureBox();
            this.lblLoading = new Infragistics.Win.Misc.UltraLabel();
            this.ultraPanel2 = new Infragistics.Win.Misc.UltraPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.upWidget.ClientArea.SuspendLayout();
            this.upWidget.SuspendLayout();
            this.pnlStatePicture.ClientArea.SuspendLayout();
            this.pnlStatePicture.SuspendLayout();
            this.upWidgetControlPanel.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.LoadingPanel.ClientArea.SuspendLayout();
            this.LoadingPanel.SuspendLayout();
            this.ultraPanel3.ClientArea.SuspendLayout();
            this.ultraPanel3.SuspendLayout();
            this.ultraPanel2.ClientArea.SuspendLayout();
            this.ultraPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.upWidget, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(361, 237);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.ColumnCount = 5;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 15F));
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this.tableLayoutPanel2.Controls.Add(this.btnRefreshWidget, 4, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblLastRefreshTimeDate, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this.lblLastRefreshTimeText, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.chartLegend, 0, 0);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 217);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(361, 20);
            this.tableLayoutPanel2.TabIndex = 3;
            // 
            // btnRefreshWidget
            // 
            appearance1.BackColor = System.Drawing.Color.White;
            appearance1.BackColor2 = System.Drawing.Color.White;
            appearance1.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance1.ImageBackground")));
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance1.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnRefreshWidget.Appearance = appearance1;
            this.btnRefreshWidget.Location = new System.Drawing.Point(340, 1);
            this.btnRefreshWidget.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.btnRefreshWidget.Name = "btnRefreshWidget";
            this.btnRefreshWidget.ShowFocusRect = false;
            this.btnRefreshWidget.ShowOutline = false;
            this.btnRefreshWidget.Size = new System.Drawing.Size(20, 18);
            this.btnRefreshWidget.StyleSetName = "DashboardTileWidget";
            this.btnRefreshWidget.TabIndex = 0;
            this.btnRefreshWidget.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.btnRefreshWidget.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnRefreshWidget.Click += new System.EventHandler(this.btnRefreshWidget_Click);
            // 
            // lblLastRefreshTimeDate
            // 
            this.lblLastRefreshTimeDate.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.lblLastRefreshTimeDate.AutoSize = true;
            this.lblLastRefreshTimeDate.Font = new System.Drawing.Font("Gisha", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblLastRefreshTimeDate.Location = new System.Drawing.Point(337, 12);
            this.lblLastRefreshTimeDate.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.lblLastRefreshTimeDate.Name = "lblLastRefreshTimeDate";
            this.lblLastRefreshTimeDate.Size = new System.Drawing.Size(0, 0);
            this.lblLastRefreshTimeDate.StyleSetName = "DashboardTileWidget";
            this.lblLastRefreshTimeDate.TabIndex = 3;
            this.lblLastRefreshTimeDate.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
            // 
            // lblLastRefreshTimeText
            // 
            this.lblLastRefreshTimeText.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblLastRefreshTimeText.AutoSize = true;
            this.lblLastRefreshTimeText.Font = new System.Drawing.Font("Gisha", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblLastRefreshTimeText.Location = new System.Drawing.Point(332, 12);
            this.lblLastRefreshTimeText.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this.lblLastRefreshTimeText.Name = "lblLastRefreshTimeText";
            this.lblLastRefreshTimeText.Size = new System.Drawing.Size(0, 0);
            this.lblLastRefreshTimeText.StyleSetName = "DashboardTileWidget";
            this.lblLastRefreshTimeText.TabIndex = 2;
            this.lblLastRefreshTimeText.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
            // 
            // chartLegend
            // 
            this.chartLegend.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartLegend.Location = new System.Drawing.Point(0, 0);
            this.chartLegend.Margin = new System.Windows.Forms.Padding(0);
            this.chartLegend.Name = "chartLegend";
            this.chartLegend.Size = new System.Drawing.Size(313, 20);
            this.chartLegend.TabIndex = 4;
            // 
            // upWidget
            // 
            appearance2.BackColor = System.Drawing.Color.White;
            this.upWidget.Appearance = appearance2;
            this.upWidget.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upWidget.ClientArea.Controls.Add(this.pnlStatePicture);
            this.upWidget.ClientArea.Controls.Add(this.upWidgetControlPanel);
            this.upWidget.Dock = System.Windows.Forms.DockStyle.Fill;
            this.upWidget.Location = new System.Drawing.Point(0, 20);
            this.upWidget.Margin = new System.Windows.Forms.Padding(0);
            this.upWidget.Name = "upWidget";
            this.upWidget.Size = new System.Drawing.Size(361, 197);
            this.upWidget.StyleSetName = "DashboardTileWidget";
            this.upWidget.TabIndex = 0;
            // 
            // pnlStatePicture
            // 
            this.pnlStatePicture.ClientArea.Controls.Add(this.lblStateMessage);
            this.pnlStatePicture.ClientArea.Controls.Add(this.statePictureBox);
            this.pnlStatePicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlStatePicture.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlStatePicture.Location = new System.Drawing.Point(0, 0);
            this.pnlStatePicture.Name = "pnlStatePicture";
            this.pnlStatePicture.Size = new System.Drawing.Size(361, 197);
            this.pnlStatePicture.StyleSetName = "DashboardTileWidget";
            this.pnlStatePicture.TabIndex = 0;
            // 
            // lblStateMessage
            // 
            this.lblStateMessage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblStateMessage.AutoSize = true;
            this.lblStateMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblStateMessage.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.lblStateMessage.Location = new System.Drawing.Point(39, 131);
            this.lblStateMessage.Name = "lblStateMessage";
            this.lblStateMessage.Size = new System.Drawing.Size(263, 34);
            this.lblStateMessage.StyleSetName = "TileWidgetMessages";
            this.lblStateMessage.TabIndex = 2;
            this.lblStateMessage.Text = "Error retrieving data";
            this.lblStateMessage.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
            // 
            // statePictureBox
            // 
            this.statePictureBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.statePictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this.statePictureBox.Location = new System.Drawing.Point(100, 31);
            this.statePictureBox.Name = "statePictureBox";
            this.statePictureBox.Size = new System.Drawing.Size(152, 97);
            this.statePictureBox.StyleSetName = "DashboardTileWidget";
            this.statePictureBox.TabIndex = 0;
            // 
            // upWidgetControlPanel
            // 
            this.upWidgetControlPanel.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.upWidgetControlPanel.Cursor = System.Windows.Forms.Cursors.Default;
            this.upWidgetControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.upWidgetControlPanel.Location = new System.Drawing.Point(0, 0);
            this.upWidgetControlPanel.Name = "upWidgetControlPanel";
            this.upWidgetControlPanel.Size = new System.Drawing.Size(361, 197);
            this.upWidgetControlPanel.StyleSetName = "DashboardTileWidget";
            this.upWidgetControlPanel.TabIndex = 1;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.ColumnCount = 2;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 102F));
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel1, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 0);
            this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 1;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Size = new System.Drawing.Size(361, 20);
            this.tableLayoutPanel3.TabIndex = 4;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.lblDateRange);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(102, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.MaximumSize = new System.Drawing.Size(0, 20);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(259, 20);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // lblDateRange
            // 
            this.lblDateRange.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.lblDateRange.AutoSize = true;
            this.lblDateRange.Font = new System.Drawing.Font("Gisha", 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblDateRange.Location = new System.Drawing.Point(255, 3);
            this.lblDateRange.Margin = new System.Windows.Forms.Padding(0, 3, 4, 0);
            this.lblDateRange.Name = "lblDateRange";
            this.lblDateRange.Size = new System.Drawing.Size(0, 0);
            this.lblDateRange.StyleSetName = "DashboardTileWidget";
            this.lblDateRange.TabIndex = 0;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.btnFilters);
            this.flowLayoutPanel2.Controls.Add(this.ubAppearanceSettings);
            this.flowLayoutPanel2.Controls.Add(this.btnExportToCSV);
            this.flowLayoutPanel2.Controls.Add(this.btnBack);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel2.MaximumSize = new System.Drawing.Size(0, 20);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(102, 20);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // btnFilters
            // 
            appearance3.BackColor = System.Drawing.Color.White;
            appearance3.BackColor2 = System.Drawing.Color.White;
            appearance3.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance3.ImageBackground")));
            appearance3.ImageHAlign = Infragistics.Win.HAlign.Right;
            appearance3.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnFilters.Appearance = appearance3;
            this.btnFilters.Location = new System.Drawing.Point(3, 1);
            this.btnFilters.Margin = new System.Windows.Forms.Padding(3, 1, 0, 0);
            this.btnFilters.MaximumSize = new System.Drawing.Size(20, 20);
            this.btnFilters.Name = "btnFilters";
            this.btnFilters.ShowFocusRect = false;
            this.btnFilters.ShowOutline = false;
            this.btnFilters.Size = new System.Drawing.Size(20, 18);
            this.btnFilters.StyleSetName = "DashboardTileWidget";
            this.btnFilters.TabIndex = 0;
            this.btnFilters.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.btnFilters.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnFilters.Click += new System.EventHandler(this.btnFilters_Click);
            // 
            // ubAppearanceSettings
            // 
            appearance4.ImageBackground = ((System.Drawing.Image)(resources.GetObject("appearance4.ImageBackground")));
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Right;
            appearance4.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.ubAppearanceSettings.Appearance = appearance4;
            this.ubAppearanceSettings.Location = new System.Drawing.Point(26, 1);
            this.ubAppearanceSettings.Margin = new System.Windows.Forms.Padding(3, 1, 0, 0);
            this.ubAppearanceSettings.MaximumSize = new System.Drawing.Size(20, 20);
            this.ubAppearanceSettings.Name = "ubAppearanceSettings";
            this.ubAppearanceSettings.ShowFocusRect = false;
            this.ubAppearanceSettings.ShowOutline = false;
            this.ubAppearanceSettings.Size = new System.Drawing.Size(20, 18);
            this.ubAppearanceSettings.StyleSetName = "DashboardTileWidget";
            this.ubAppearanceSettings.TabIndex = 1;
            this.ubAppearanceSettings.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.ubAppearanceSettings.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.ubAppearanceSettings.Click += new System.EventHandler(this.ubAppearanceSettings_Click);
            // 
            // btnExportToCSV
            // 
            appearance5.ImageBackground = global::Velneto.LandeTor.UI.Properties.Resources.icons8_microsoft_excel_48;
            appearance5.ImageHAlign = Infragistics.Win.HAlign.Right;
            appearance5.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnExportToCSV.Appearance = appearance5;
            this.btnExportToCSV.Location = new System.Drawing.Point(51, 1);
            this.btnExportToCSV.Margin = new System.Windows.Forms.Padding(5, 1, 0, 0);
            this.btnExportToCSV.MaximumSize = new System.Drawing.Size(20, 20);
            this.btnExportToCSV.Name = "btnExportToCSV";
            this.btnExportToCSV.ShowFocusRect = false;
            this.btnExportToCSV.ShowOutline = false;
            this.btnExportToCSV.Size = new System.Drawing.Size(20, 18);
            this.btnExportToCSV.StyleSetName = "DashboardTileWidget";
            this.btnExportToCSV.TabIndex = 2;
            this.btnExportToCSV.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.btnExportToCSV.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnExportToCSV.Click += new System.EventHandler(this.btnExportToCSV_Click);
            // 
            // btnBack
            // 
            appearance6.ImageBackground = global::Velneto.LandeTor.UI.Properties.Resources.BAck3_24;
            appearance6.ImageHAlign = Infragistics.Win.HAlign.Right;
            appearance6.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.btnBack.Appearance = appearance6;
            this.btnBack.Location = new System.Drawing.Point(76, 1);
            this.btnBack.Margin = new System.Windows.Forms.Padding(5, 1, 0, 0);
            this.btnBack.MaximumSize = new System.Drawing.Size(20, 20);
            this.btnBack.Name = "btnBack";
            this.btnBack.ShowFocusRect = false;
            this.btnBack.ShowOutline = false;
            this.btnBack.Size = new System.Drawing.Size(20, 18);
            this.btnBack.StyleSetName = "DashboardTileWidget";
            this.btnBack.TabIndex = 3;
            this.btnBack.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.btnBack.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // LoadingPanel
            // 
            appearance7.ImageBackgroundStyle = Infragistics.Win.ImageBackgroundStyle.Centered;
            appearance7.ImageHAlign = Infragistics.Win.HAlign.Center;
            appearance7.ImageVAlign = Infragistics.Win.VAlign.Middle;
            this.LoadingPanel.Appearance = appearance7;
            this.LoadingPanel.ClientArea.Controls.Add(this.ultraPanel3);
            this.LoadingPanel.ClientArea.Controls.Add(this.lblLoading);
            this.LoadingPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LoadingPanel.Location = new System.Drawing.Point(0, 0);
            this.LoadingPanel.Name = "LoadingPanel";
            this.LoadingPanel.Size = new System.Drawing.Size(361, 237);
            this.LoadingPanel.StyleSetName = "DashboardTileWidget";
            this.LoadingPanel.TabIndex = 0;
            // 
            // ultraPanel3
            // 
            this.ultraPanel3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ultraPanel3.ClientArea.Controls.Add(this.loadingPanelPictureBox);
            this.ultraPanel3.Location = new System.Drawing.Point(138, 76);
            this.ultraPanel3.Name = "ultraPanel3";
            this.ultraPanel3.Size = new System.Drawing.Size(68, 56);
            this.ultraPanel3.StyleSetName = "DashboardTileWidget";
            this.ultraPanel3.TabIndex = 2;
            // 
            // loadingPanelPictureBox
            // 
            this.loadingPanelPictureBox.BorderShadowColor = System.Drawing.Color.Empty;
            this.loadingPanelPictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.loadingPanelPictureBox.Location = new System.Drawing.Point(0, 0);
            this.loadingPanelPictureBox.Name = "loadingPanelPictureBox";
            this.loadingPanelPictureBox.Size = new System.Drawing.Size(68, 56);
            this.loadingPanelPictureBox.StyleSetName = "DashboardTileWidgetLoading";
            this.loadingPanelPictureBox.TabIndex = 0;
            // 
            // lblLoading
            // 
            this.lblLoading.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.lblLoading.AutoSize = true;
            this.lblLoading.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.lblLoading.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(156)))), ((int)(((byte)(156)))), ((int)(((byte)(156)))));
            this.lblLoading.Location = new System.Drawing.Point(108, 138);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(136, 34);
            this.lblLoading.StyleSetName = "TileWidgetMessages";
            this.lblLoading.TabIndex = 1;
            this.lblLoading.Text = "Loading...";
            this.lblLoading.UseHotTracking = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ultraPanel2
            // 
            this.ultraPanel2.ClientArea.Controls.Add(this.tableLayoutPanel1);
            this.ultraPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraPanel2.Location = new System.Drawing.Point(0, 0);
            this.ultraPanel2.Name = "ultraPanel2";
            this.ultraPanel2.Size = new System.Drawing.Size(361, 237);
            this.ultraPanel2.StyleSetName = "DashboardTileWidget";
            this.ultraPanel2.TabIndex = 3;
            // 
            // TileWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ultraPanel2);
            this.Controls.Add(this.LoadingPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "TileWidget";
            this.Size = new System.Drawing.Size(361, 237);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.upWidget.ClientArea.ResumeLayout(false);
            this.upWidget.ResumeLayout(false);
            this.pnlStatePicture.ClientArea.ResumeLayout(false);
            this.pnlStatePicture.ClientArea.PerformLayout();
            this.pnlStatePicture.ResumeLayout(false);
            this.upWidgetControlPanel.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.LoadingPanel.ClientArea.ResumeLayout(false);
            this.LoadingPanel.ClientArea.PerformLayout();
            this.LoadingPanel.ResumeLayout(false);
            this.ultraPanel3.ClientArea.ResumeLayout(false);
            this.ultraPanel3.ResumeLayout(false);
            this.ultraPanel2.ClientArea.ResumeLayout(false);
            this.ultraPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
