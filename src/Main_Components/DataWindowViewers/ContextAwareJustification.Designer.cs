namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    using Velneto.LandeTor.UI.Main_Components.WorkItems;

    partial class ContextAwareJustification
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            Velneto.LandeTor.Logging.Logger.Log(100585m);
            if (disposing && (components != null))
            {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareJustification));
            this.dataWindowContainer1 = new ContextAwareDWContainer();
            this.btnRejectNext = new WebServiceActionButton();
            this.btnReject = new WebServiceActionButton();
            this.btnPrevious = new WebServiceActionButton();
            this.btnNext = new WebServiceActionButton();
            this.btnOnHoldNext = new WebServiceActionButton();
            this.btnJustifyNext = new WebServiceActionButton();
            this.btnOnHold = new WebServiceActionButton();
            this.btnJustify = new WebServiceActionButton();
            this.ok1 = new OK();
            this.cancel1 = new Cancel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnRequireJustificationNext = new WebServiceActionButton();
            this.btnRequireJustification = new WebServiceActionButton();
            this.toolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.toolTips = new Velneto.LandeTor.r2Common.Controls.UltraToolTipR2(this.toolTipMgr);
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 433);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(870, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(870, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(870, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 433);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 433);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(870, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(870, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(870, 95);
            this.dockableWindow1.TabIndex = 14;
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 405);
            this.windowDockingArea3.Size = new System.Drawing.Size(870, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(870, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(870, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 305);
            this.windowDockingArea2.Size = new System.Drawing.Size(870, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(870, 95);
            this.dockableWindow2.TabIndex = 16;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(870, 23);
            this.dockableWindow3.TabIndex = 15;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "Justification";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(870, 174);
            this.dataWindowContainer1.TabIndex = 1;
            // 
            // btnRejectNext
            // 
            this.btnRejectNext.AccessibleName = "UI.Orders.Justification.Buttons.Reject";
            this.btnRejectNext.ActionSucceeded = true;
            this.btnRejectNext.AsyncSave = false;
            this.btnRejectNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnRejectNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnRejectNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRejectNext.DisplayText = "Justification Rejected Next";
            this.btnRejectNext.FitWidthToText = false;
            this.btnRejectNext.ForceSave = true;
            this.btnRejectNext.Location = new System.Drawing.Point(586, 5);
            this.btnRejectNext.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnRejectNext.Name = "btnRejectNext";
            this.btnRejectNext.ParentContextForm = null;
            this.btnRejectNext.ParentControl = null;
            this.btnRejectNext.Size = new System.Drawing.Size(24, 25);
            this.btnRejectNext.TabIndex = 7;
            this.btnRejectNext.WebServiceMethod = "";
            this.btnRejectNext.PreAction += new System.EventHandler(this.btnReject_PreAction);
            // 
            // btnReject
            // 
            this.btnReject.AccessibleName = "UI.Orders.Justification.Buttons.Reject";
            this.btnReject.ActionSucceeded = true;
            this.btnReject.AsyncSave = false;
            this.btnReject.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnReject.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnReject.DisplayText = "Reject";
            this.btnReject.FitWidthToText = false;
            this.btnReject.ForceSave = true;
            this.btnReject.Location = new System.Drawing.Point(511, 5);
            this.btnReject.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnReject.Name = "btnReject";
            this.btnReject.ParentContextForm = null;
            this.btnReject.ParentControl = null;
            this.btnReject.Size = new System.Drawing.Size(75, 25);
            this.btnReject.TabIndex = 6;
            this.btnReject.WebServiceMethod = "";
            this.btnReject.PreAction += new System.EventHandler(this.btnReject_PreAction);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.Orders.Justification.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(108, 5);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.WebServiceMethod = "orderUpdated";
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.Orders.Justification.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(623, 5);
            this.btnNext.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 8;
            this.btnNext.WebServiceMethod = "orderUpdated";
            // 
            // btnOnHoldNext
            // 
            this.btnOnHoldNext.AccessibleName = "UI.Orders.Justification.Buttons.OnHold";
            this.btnOnHoldNext.ActionSucceeded = true;
            this.btnOnHoldNext.AsyncSave = false;
            this.btnOnHoldNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnOnHoldNext.BackgroundImage")));
            this.btnOnHoldNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOnHoldNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOnHoldNext.DisplayText = "Justification On Hold Next";
            this.btnOnHoldNext.FitWidthToText = false;
            this.btnOnHoldNext.ForceSave = true;
            this.btnOnHoldNext.Location = new System.Drawing.Point(376, 5);
            this.btnOnHoldNext.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnOnHoldNext.Name = "btnOnHoldNext";
            this.btnOnHoldNext.ParentContextForm = this;
            this.btnOnHoldNext.ParentControl = this;
            this.btnOnHoldNext.Size = new System.Drawing.Size(24, 25);
            this.btnOnHoldNext.TabIndex = 3;
            this.btnOnHoldNext.WebServiceMethod = "orderJustificationOnHold";
            this.btnOnHoldNext.PreAction += new System.EventHandler(this.btnOnHold_PreAction);
            // 
            // btnJustifyNext
            // 
            this.btnJustifyNext.AccessibleName = "UI.Orders.Justification.Buttons.Justify";
            this.btnJustifyNext.ActionSucceeded = true;
            this.btnJustifyNext.AsyncSave = false;
            this.btnJustifyNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnJustifyNext.BackgroundImage")));
            this.btnJustifyNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnJustifyNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnJustifyNext.DisplayText = "Justified Next";
            this.btnJustifyNext.FitWidthToText = false;
            this.btnJustifyNext.ForceSave = true;
            this.btnJustifyNext.Location = new System.Drawing.Point(481, 5);
            this.btnJustifyNext.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnJustifyNext.Name = "btnJustifyNext";
            this.btnJustifyNext.ParentContextForm = this;
            this.btnJustifyNext.ParentControl = this;
            this.btnJustifyNext.Size = new System.Drawing.Size(24, 25);
            this.btnJustifyNext.TabIndex = 5;
            this.btnJustifyNext.WebServiceMethod = "orderJustificationCompleted";
            this.btnJustifyNext.PreAction += new System.EventHandler(this.btnJustify_PreAction);
            // 
            // btnOnHold
            // 
            this.btnOnHold.AccessibleName = "UI.Orders.Justification.Buttons.OnHold";
            this.btnOnHold.ActionSucceeded = true;
            this.btnOnHold.AsyncSave = false;
            this.btnOnHold.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOnHold.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOnHold.DisplayText = "On Hold";
            this.btnOnHold.FitWidthToText = false;
            this.btnOnHold.ForceSave = true;
            this.btnOnHold.Location = new System.Drawing.Point(301, 5);
            this.btnOnHold.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnOnHold.Name = "btnOnHold";
            this.btnOnHold.ParentContextForm = this;
            this.btnOnHold.ParentControl = this;
            this.btnOnHold.Size = new System.Drawing.Size(75, 25);
            this.btnOnHold.TabIndex = 2;
            this.btnOnHold.WebServiceMethod = "orderJustificationOnHold";
            this.btnOnHold.PreAction += new System.EventHandler(this.btnOnHold_PreAction);
            // 
            // btnJustify
            // 
            this.btnJustify.AccessibleName = "UI.Orders.Justification.Buttons.Justify";
            this.btnJustify.ActionSucceeded = true;
            this.btnJustify.AsyncSave = false;
            this.btnJustify.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnJustify.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnJustify.DisplayText = "Justify";
            this.btnJustify.FitWidthToText = false;
            this.btnJustify.ForceSave = true;
            this.btnJustify.Location = new System.Drawing.Point(406, 5);
            this.btnJustify.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnJustify.Name = "btnJustify";
            this.btnJustify.ParentContextForm = this;
            this.btnJustify.ParentControl = this;
            this.btnJustify.Size = new System.Drawing.Size(75, 25);
            this.btnJustify.TabIndex = 4;
            this.btnJustify.WebServiceMethod = "orderJustificationCompleted";
            this.btnJustify.PreAction += new System.EventHandler(this.btnJustify_PreAction);
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Orders.Justification.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(711, 5);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 9;
            this.ok1.WebServiceMethod = "orderUpdated";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.Orders.Justification.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(792, 5);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 11;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnRejectNext);
            this.flowLayoutPanel1.Controls.Add(this.btnReject);
            this.flowLayoutPanel1.Controls.Add(this.btnJustifyNext);
            this.flowLayoutPanel1.Controls.Add(this.btnJustify);
            this.flowLayoutPanel1.Controls.Add(this.btnOnHoldNext);
            this.flowLayoutPanel1.Controls.Add(this.btnOnHold);
            this.flowLayoutPanel1.Controls.Add(this.btnRequireJustificationNext);
            this.flowLayoutPanel1.Controls.Add(this.btnRequireJustification);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 274);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(870, 31);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // btnRequireJustificationNext
            // 
            this.btnRequireJustificationNext.AccessibleName = "UI.Orders.Justification.Buttons.RequireJustification";
            this.btnRequireJustificationNext.ActionSucceeded = true;
            this.btnRequireJustificationNext.AsyncSave = false;
            this.btnRequireJustificationNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRequireJustificationNext.BackgroundImage")));
            this.btnRequireJustificationNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnRequireJustificationNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRequireJustificationNext.DisplayText = "Justification Required Next";
            this.btnRequireJustificationNext.FitWidthToText = false;
            this.btnRequireJustificationNext.ForceSave = true;
            this.btnRequireJustificationNext.Location = new System.Drawing.Point(271, 5);
            this.btnRequireJustificationNext.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnRequireJustificationNext.Name = "btnRequireJustificationNext";
            this.btnRequireJustificationNext.ParentContextForm = this;
            this.btnRequireJustificationNext.ParentControl = this;
            this.btnRequireJustificationNext.Size = new System.Drawing.Size(24, 25);
            this.btnRequireJustificationNext.TabIndex = 13;
            this.btnRequireJustificationNext.WebServiceMethod = "orderUpdated";
            this.btnRequireJustificationNext.PreAction += new System.EventHandler(this.btnRequireJustification_PreAction);
            // 
            // btnRequireJustification
            // 
            this.btnRequireJustification.AccessibleName = "UI.Orders.Justification.Buttons.RequireJustification";
            this.btnRequireJustification.ActionSucceeded = true;
            this.btnRequireJustification.AsyncSave = false;
            this.btnRequireJustification.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnRequireJustification.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRequireJustification.DisplayText = "Require";
            this.btnRequireJustification.FitWidthToText = false;
            this.btnRequireJustification.ForceSave = true;
            this.btnRequireJustification.Location = new System.Drawing.Point(196, 5);
            this.btnRequireJustification.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnRequireJustification.Name = "btnRequireJustification";
            this.btnRequireJustification.ParentContextForm = this;
            this.btnRequireJustification.ParentControl = this;
            this.btnRequireJustification.Size = new System.Drawing.Size(75, 25);
            this.btnRequireJustification.TabIndex = 12;
            this.btnRequireJustification.WebServiceMethod = "orderUpdated";
            this.btnRequireJustification.PreAction += new System.EventHandler(this.btnRequireJustification_PreAction);
            // 
            // toolTipMgr
            // 
            this.toolTipMgr.ContainingControl = this;
            this.toolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.MultipleFormatted;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataWindowContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 100);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(870, 174);
            this.panel1.TabIndex = 13;
            // 
            // ContextAwareJustification
            // 
            this.AccessibleName = "UI.Orders.Justification.OpenForm";
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(870, 433);
            this.ContextMember = "OrderID";
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareJustification";
            this.Text = "ContextAwareJustification";
            this.WebServiceMethod = "getOrderDetail";
            this.Activated += new System.EventHandler(this.ContextAwareJustification_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwareJustification_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ContextAwareJustification_FormClosed);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        private ContextAwareDWContainer dataWindowContainer1;
        /// <summary>
        /// Ok Button.
        /// </summary>
        public OK ok1;
        /// <summary>
        /// Cancel Button
        /// </summary>
        public Cancel cancel1;
        /// <summary>
        /// On Hold button
        /// </summary>
        public WebServiceActionButton btnOnHold;
        /// <summary>
        /// Justify Next button
        /// </summary>
        public WebServiceActionButton btnJustifyNext;
        /// <summary>
        /// Justify button
        /// </summary>
        public WebServiceActionButton btnJustify;
        /// <summary>
        /// On hold Next button
        /// </summary>
        public WebServiceActionButton btnOnHoldNext;
        /// <summary>
        /// Previous button
        /// </summary>
        public WebServiceActionButton btnPrevious;
        /// <summary>
        /// Next button
        /// </summary>
        public WebServiceActionButton btnNext;
        /// <summary>
        /// Reject Next button
        /// </summary>
        public WebServiceActionButton btnRejectNext;
        /// <summary>
        /// Reject button
        /// </summary>
        public WebServiceActionButton btnReject;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        /// <summary>
        /// RequireJustification Next button
        /// </summary>
        public WebServiceActionButton btnRequireJustificationNext;
        /// <summary>
        /// RequireJustification button
        /// </summary>
        public WebServiceActionButton btnRequireJustification;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager toolTipMgr;
        private r2Common.Controls.UltraToolTipR2 toolTips;
        private System.Windows.Forms.Panel panel1;
    }
}
