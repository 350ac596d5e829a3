namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class ContextAwareProtocol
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareProtocol));
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea3.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 370);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(673, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(673, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(673, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 370);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 370);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(573, 61);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(95, 370);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(573, 210);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Size = new System.Drawing.Size(573, 84);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(95, 370);
            this.dockableWindow2.TabIndex = 23;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 242);
            this.windowDockingArea2.Size = new System.Drawing.Size(673, 73);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow3.Size = new System.Drawing.Size(95, 370);
            this.dockableWindow3.TabIndex = 22;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(673, 28);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow1.Size = new System.Drawing.Size(573, 228);
            this.dockableWindow1.TabIndex = 24;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "Protocoling";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(573, 255);
            this.dataWindowContainer1.TabIndex = 0;
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.SPS.Protocol.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(331, 3);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 3, 5, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 8;
            this.btnNext.WebServiceMethod = "studyUpdated";
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.SPS.Protocol.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(251, 3);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.WebServiceMethod = "studyUpdated";
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.SPS.Protocol.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(414, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 11;
            this.ok1.WebServiceMethod = "studyUpdated";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.SPS.Protocol.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(495, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 12;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(100, 339);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(573, 31);
            this.flowLayoutPanel1.TabIndex = 20;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataWindowContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(100, 84);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(573, 255);
            this.panel1.TabIndex = 21;
            // 
            // ContextAwareProtocol
            // 
            this.AccessibleName = "UI.SPS.Protocol.OpenForm";
            this.ClientSize = new System.Drawing.Size(673, 370);
            this.ContextMember = "SPSID";
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareProtocol";
            this.Text = "Protocol";
            this.WebServiceMethod = "getSPSDetails";
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea3.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
        Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok1;
        Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnPrevious;
        Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNext;
        System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        System.Windows.Forms.Panel panel1;
    }
}
