/*
 * A pathology-management form that loads details through the "getPathologyDetails" web service
 * method, keyed on PatientPK, into one data window in the top half of a split container whose
 * lower panel is collapsed. Save sends changes through "updatePathology", and Close sits beside it
 * in a right-to-left button row.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Infragistics.Win.UltraWinGrid;
using System.ServiceModel;

using Velneto.LandeTor.Logging;


namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwarePathologyManagement : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "PathologyManagement";

        #region Private Controls
        private ContextAwareDWContainer dataWindowContainer1; 
        private OK ok1;
        private Cancel cancel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private SplitContainer splitContainer1;
        private System.ComponentModel.IContainer components = null;
        #endregion Private Controls

        #region Constructor

                
        public ContextAwarePathologyManagement()
        {
            InitializeComponent();
            this.NavBarTag = "Empty";
            this.mShowNavBar = false;            
        }

        #endregion

        public override void AdjustButtonsLocationForPH()
        {
            // Keeps the pane's width and sets its height to the button row's height plus one
            // pixel, so the designer's 29-pixel row gets a 30-pixel pane.
            ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size =
                new System.Drawing.Size(ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size.Width, this.flowLayoutPanel1.Height+1);
            // Moving the row into the bottom button panel takes it out of the form's own controls.
            this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        }


        protected override void Dispose(bool disposing)
        {
            Logger.Log(101306);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwarePathologyManagement));
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ContextAwareFormAnnotationDockableWindow
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 407);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(600, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(600, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(600, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 407);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 407);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(600, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(600, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(600, 95);
            this.dockableWindow1.TabIndex = 49;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.TabIndex = 51;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.TabIndex = 50;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "MF_US_MM_PathologyManagement";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(600, 307);
            this.dataWindowContainer1.TabIndex = 0;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Pathology.PathologyManagement.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(441, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 11;
            this.ok1.WebServiceMethod = "updatePathology";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "JustTranslate";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(522, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 12;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 100);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataWindowContainer1);
            this.splitContainer1.Panel1MinSize = 35;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Panel2MinSize = 30;
            this.splitContainer1.Size = this.Size;
            this.splitContainer1.SplitterDistance = 273;
            this.splitContainer1.TabIndex = 48;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 378);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(600, 29);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // ContextAwarePathologyManagement
            // 
            this.AccessibleName = "UI.Pathology.PathologyManagement";
            this.ClientSize = new System.Drawing.Size(600, 407);
            this.ContextMember = "PatientPK";
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.splitContainer1);
            this.Name = "ContextAwarePathologyManagement";
            this.Text = "Pathology Management";
            this.WebServiceMethod = "getPathologyDetails";
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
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
            this.splitContainer1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        
    }
}
