namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareForm
    {
        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedTop, new System.Guid("fcfb7960-0739-48f8-ba72-79c787e1d4c2"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("fb58adec-cf54-4a31-9ad1-fa78e8e06010"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("fcfb7960-0739-48f8-ba72-79c787e1d4c2"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane3 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("5670d613-cad8-4a3a-b700-7a3bfc1af191"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane3 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("de764b49-18cf-4cc8-84d4-8d6d3c833579"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("5670d613-cad8-4a3a-b700-7a3bfc1af191"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("47046479-0552-4464-8a50-109b400dd589"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane4 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("0a9d9663-6746-4764-9ba8-25a587ca37f9"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("47046479-0552-4464-8a50-109b400dd589"), -1);
            this.pnlPatientIdentification = new System.Windows.Forms.Panel();
            this.pnlBottomButtons = new System.Windows.Forms.Panel();
            this.pnlForPatientHistory = new System.Windows.Forms.Panel();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._RISFormUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._RISFormAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.dockableWindow1.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.AllowDrop = true;
            this.pnlPatientIdentification.AutoSize = true;
            this.pnlPatientIdentification.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPatientIdentification.Location = new System.Drawing.Point(0, 18);
            this.pnlPatientIdentification.Name = "pnlPatientIdentification";
            this.pnlPatientIdentification.Size = new System.Drawing.Size(343, 77);
            this.pnlPatientIdentification.TabIndex = 5;
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.pnlBottomButtons.AllowDrop = true;
            this.pnlBottomButtons.AutoSize = true;
            this.pnlBottomButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBottomButtons.Location = new System.Drawing.Point(0, 0);
            this.pnlBottomButtons.Name = "pnlBottomButtons";
            this.pnlBottomButtons.Size = new System.Drawing.Size(343, 23);
            this.pnlBottomButtons.TabIndex = 9;
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.AllowDrop = true;
            this.pnlForPatientHistory.AutoSize = true;
            this.pnlForPatientHistory.Location = new System.Drawing.Point(0, 18);
            this.pnlForPatientHistory.Name = "pnlForPatientHistory";
            this.pnlForPatientHistory.Size = new System.Drawing.Size(343, 77);
            this.pnlForPatientHistory.TabIndex = 11;
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane2.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane2.DockedBefore = new System.Guid("5670d613-cad8-4a3a-b700-7a3bfc1af191");
            dockAreaPane2.Key = "PatientIdentification";
            dockableControlPane1.Control = this.pnlPatientIdentification;
            dockableControlPane1.FlyoutSize = new System.Drawing.Size(-1, 95);
            dockableControlPane1.Key = "PatientIdentification";
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(100, 24, 200, 100);
            dockableControlPane1.Settings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Settings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Settings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane1.Settings.GrabHandleStyle = Infragistics.Win.UltraWinDock.CaptionGrabHandleStyle.None;
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Patient Identification";
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane2.Size = new System.Drawing.Size(343, 95);
            dockAreaPane3.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane3.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane3.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane3.DefaultPaneSettings.BorderStyleCaption = Infragistics.Win.UIElementBorderStyle.None;
            dockAreaPane3.DefaultPaneSettings.CanDisplayAsMdiChild = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane3.DefaultPaneSettings.DoubleClickAction = Infragistics.Win.UltraWinDock.PaneDoubleClickAction.None;
            dockAreaPane3.DefaultPaneSettings.GrabHandleStyle = Infragistics.Win.UltraWinDock.CaptionGrabHandleStyle.None;
            dockAreaPane3.DefaultPaneSettings.ShowCaption = Infragistics.Win.DefaultableBoolean.False;
            dockAreaPane3.DockedBefore = new System.Guid("47046479-0552-4464-8a50-109b400dd589");
            dockableControlPane3.Control = this.pnlBottomButtons;
            dockableControlPane3.FlyoutSize = new System.Drawing.Size(-1, 40);
            dockableControlPane3.Key = "BottomButtons";
            dockableControlPane3.MinimumSize = new System.Drawing.Size(0, 30);
            dockableControlPane3.OriginalControlBounds = new System.Drawing.Rectangle(146, 118, 200, 100);
            dockableControlPane3.Settings.AllowClose = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowPin = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.AllowResize = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane3.Settings.BorderStylePane = Infragistics.Win.UIElementBorderStyle.None;
            dockableControlPane3.Settings.DoubleClickAction = Infragistics.Win.UltraWinDock.PaneDoubleClickAction.None;
            dockableControlPane3.Settings.GrabHandleStyle = Infragistics.Win.UltraWinDock.CaptionGrabHandleStyle.None;
            dockableControlPane3.Size = new System.Drawing.Size(100, 100);
            dockableControlPane3.Text = "pnl of bottom buttons";
            dockAreaPane3.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane3});
            dockAreaPane3.Size = new System.Drawing.Size(343, 23);
            dockAreaPane1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane4.Control = this.pnlForPatientHistory;
            dockableControlPane4.Key = "PatientHistory";
            dockableControlPane4.OriginalControlBounds = new System.Drawing.Rectangle(57, 105, 200, 40);
            dockableControlPane4.Settings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            dockableControlPane4.Size = new System.Drawing.Size(100, 100);
            dockableControlPane4.Text = "Patient History";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane4});
            dockAreaPane1.Size = new System.Drawing.Size(343, 95);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane2,
            dockAreaPane3,
            dockAreaPane1});
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            this.ultraDockManager1.ShowCloseButton = false;
            this.ultraDockManager1.UseDefaultContextMenus = false;
            this.ultraDockManager1.BeforeDockChange += new Infragistics.Win.UltraWinDock.BeforeDockChangeEventHandler(this.ultraDockManager1_BeforeDockChangeStart);
            this.ultraDockManager1.BeforeSplitterDrag += new Infragistics.Win.UltraWinDock.CancelablePanesEventHandler(this.ultraDockManager1_BeforeSplitterDrag);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._RISFormUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._RISFormUnpinnedTabAreaLeft.Name = "_RISFormUnpinnedTabAreaLeft";
            this._RISFormUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 283);
            this._RISFormUnpinnedTabAreaLeft.TabIndex = 0;
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._RISFormUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(343, 0);
            this._RISFormUnpinnedTabAreaRight.Name = "_RISFormUnpinnedTabAreaRight";
            this._RISFormUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 283);
            this._RISFormUnpinnedTabAreaRight.TabIndex = 1;
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._RISFormUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._RISFormUnpinnedTabAreaTop.Name = "_RISFormUnpinnedTabAreaTop";
            this._RISFormUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(343, 0);
            this._RISFormUnpinnedTabAreaTop.TabIndex = 2;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._RISFormUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 283);
            this._RISFormUnpinnedTabAreaBottom.Name = "_RISFormUnpinnedTabAreaBottom";
            this._RISFormUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(343, 0);
            this._RISFormUnpinnedTabAreaBottom.TabIndex = 3;
            // 
            // _RISFormAutoHideControl
            // 
            this._RISFormAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._RISFormAutoHideControl.Location = new System.Drawing.Point(0, 219);
            this._RISFormAutoHideControl.Name = "_RISFormAutoHideControl";
            this._RISFormAutoHideControl.Owner = this.ultraDockManager1;
            this._RISFormAutoHideControl.Size = new System.Drawing.Size(315, 10);
            this._RISFormAutoHideControl.TabIndex = 4;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.pnlPatientIdentification);
            this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            this.dockableWindow1.Size = new System.Drawing.Size(343, 95);
            this.dockableWindow1.TabIndex = 13;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Controls.Add(this.pnlBottomButtons);
            this.dockableWindow3.Location = new System.Drawing.Point(0, 5);
            this.dockableWindow3.Name = "dockableWindow3";
            this.dockableWindow3.Owner = this.ultraDockManager1;
            this.dockableWindow3.Size = new System.Drawing.Size(343, 23);
            this.dockableWindow3.TabIndex = 14;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Top;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.ultraDockManager1;
            this.windowDockingArea1.Size = new System.Drawing.Size(343, 100);
            this.windowDockingArea1.TabIndex = 6;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.pnlForPatientHistory);
            this.dockableWindow2.Location = new System.Drawing.Point(0, 5);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.ultraDockManager1;
            this.dockableWindow2.Size = new System.Drawing.Size(343, 95);
            this.dockableWindow2.TabIndex = 15;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Controls.Add(this.dockableWindow3);
            this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 255);
            this.windowDockingArea3.Name = "windowDockingArea3";
            this.windowDockingArea3.Owner = this.ultraDockManager1;
            this.windowDockingArea3.Size = new System.Drawing.Size(343, 28);
            this.windowDockingArea3.TabIndex = 10;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Controls.Add(this.dockableWindow2);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 155);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = this.ultraDockManager1;
            this.windowDockingArea2.Size = new System.Drawing.Size(343, 100);
            this.windowDockingArea2.TabIndex = 12;
            // 
            // ContextAwareForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(343, 283);
            this.Controls.Add(this._RISFormAutoHideControl);
            this.Controls.Add(this.windowDockingArea2);
            this.Controls.Add(this.windowDockingArea3);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._RISFormUnpinnedTabAreaBottom);
            this.Controls.Add(this._RISFormUnpinnedTabAreaTop);
            this.Controls.Add(this._RISFormUnpinnedTabAreaRight);
            this.Controls.Add(this._RISFormUnpinnedTabAreaLeft);
            this.Name = "ContextAwareForm";
            this.Text = "s";
            this.Activated += new System.EventHandler(this.ContextAwareForm_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwareForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ContextAwareForm_FormClosing);
            this.Load += new System.EventHandler(this.ContextAwareForm_Load);
            this.Shown += new System.EventHandler(this.ContextAwareForm_Shown);
            this.Enter += new System.EventHandler(this.Form_Enter);
            this.Leave += new System.EventHandler(this.Form_Leave);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion


        #region Public Static Data Members
        public static readonly log4net.ILog cafLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.ContextAwareForm");
        public static readonly log4net.ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");
        #endregion //Public Static Data Members
    }
}
