/*
 * Form for creating a letter stream. It hosts a data window container bound to the "PostExam"
 * layout, and the form is keyed on the PPSKEY context member. It loads through
 * "getNewLetterStreamByPPSKey", and its Save button calls "saveNewLetterStream" with ForceSave
 * set. The constructor and getData both mark the form as changed. AdjustButtonsLocationForPH moves
 * the Close/Save button row into the inherited bottom dock pane.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using WebReferenceOrderDetail = Velneto.LandeTor.Datastore.WebReference.OrderDetail;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.WorkItems;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareCreateLetterStream : ContextAwareForm
    {
        private FlowLayoutPanel flowLayoutPanel1;
        private Cancel cancel1;
        private OK ok1;
        private ContextAwareDWContainer mDWC;

        private System.ComponentModel.IContainer components = null;

        public ContextAwareCreateLetterStream()
        {
            InitializeComponent();
            // The form is marked as changed as soon as it is built; getData sets the flag again
            // after base.getData, in case that call clears it.
            HasChanges = true;
        }

        #region "Overridden public and protected Methods"

        public override void getData()
        {
            base.getData();
            HasChanges = true;
            // The translated title replaces the design-time Text value "ContextAwareLetterStream"
            // each time data is loaded.
            string titleSuffix = GUIIntercept.ApplyTranslation("Create Letter Stream");
            this.Text = titleSuffix;
        }

        public override void AdjustButtonsLocationForPH()
        {
            // The pane height is read from the button row before that row is docked to Fill, while
            // it still has its designer height. For example, 29 gives a pane of 30 pixels, and the
            // width is kept.
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size
                = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width
                    , flowLayoutPanel1.Height + 1);
            // The button row is moved into the bottom pane and then filled, so Dock=Fill resizes
            // it to the pane set just above.
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        #endregion

        #region "Windows Form Designer generated code"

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareCreateLetterStream));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.mDWC = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.windowDockingArea1))).SuspendLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow1))).SuspendLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.windowDockingArea3))).SuspendLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.windowDockingArea2))).SuspendLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow2))).SuspendLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow3))).SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 432);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(643, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(643, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(643, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 432);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 432);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(643, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(643, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(643, 95);
            this.dockableWindow1.TabIndex = 121;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.TabIndex = 123;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.TabIndex = 122;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 403);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(643, 29);
            this.flowLayoutPanel1.TabIndex = 119;
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.LetterStream.CreateLetterStream.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";            
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(565, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = null;
            this.cancel1.ParentControl = null;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 117;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.LetterStream.CreateLetterStream.Buttons.OK";
            this.ok1.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = true;
            this.ok1.Location = new System.Drawing.Point(484, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = null;
            this.ok1.ParentControl = null;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 114;
            this.ok1.WebServiceMethod = "saveNewLetterStream";
            // 
            // mDWC
            // 
            this.mDWC.DataWindowName = "PostExam";
            this.mDWC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDWC.HasChanges = false;
            this.mDWC.Location = new System.Drawing.Point(0, 100);
            this.mDWC.Name = "mDWC";
            this.mDWC.Size = new System.Drawing.Size(643, 303);
            this.mDWC.TabIndex = 120;
            // 
            // ContextAwareCreateLetterStream
            // 
            this.AccessibleName = "UI.LetterStream.CreateLetterStream.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(643, 432);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.mDWC);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareCreateLetterStream";
            this.NavBarTag = "ContextAwereLetterStream";
            this.Text = "ContextAwareLetterStream";
            this.WebServiceMethod = "getNewLetterStreamByPPSKey";
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            this.Controls.SetChildIndex(this.mDWC, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.windowDockingArea1))).ResumeLayout(false);
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow1))).ResumeLayout(false);
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow1))).PerformLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.windowDockingArea3))).ResumeLayout(false);
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.windowDockingArea2))).ResumeLayout(false);
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow2))).ResumeLayout(false);
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow2))).PerformLayout();
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow3))).ResumeLayout(false);
            ((System.Windows.Forms.Control)((System.ComponentModel.ISupportInitialize)(this.dockableWindow3))).PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
