using System.Windows.Forms;
using Infragistics.Win.AppStyling;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    partial class ContextAwarePostExamFollowUp
	{
		public static readonly string FactoryIdentifier = "PostExam";

		System.ComponentModel.IContainer components = null;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer mDWC;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok1;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnPrevious;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNext;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Velneto.LandeTor.Logging.Logger.Log(100608);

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwarePostExamFollowUp));
			mDWC = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
			ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
			btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
			btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
			cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
			flowLayoutPanel1 = new FlowLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(ultraDockManager1)).BeginInit();
			windowDockingArea3.SuspendLayout();
			dockableWindow2.SuspendLayout();
			windowDockingArea2.SuspendLayout();
			dockableWindow3.SuspendLayout();
			windowDockingArea1.SuspendLayout();
			dockableWindow1.SuspendLayout();
			flowLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// ultraDockManager1
			// 
			ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
			ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = DefaultableBoolean.False;
			ultraDockManager1.DefaultPaneSettings.AllowMaximize = DefaultableBoolean.False;
			ultraDockManager1.DefaultPaneSettings.AllowMinimize = DefaultableBoolean.False;
			ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
			// 
			// _RISFormUnpinnedTabAreaBottom
			// 
			_RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 407);
			_RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(493, 0);
			// 
			// _RISFormUnpinnedTabAreaTop
			// 
			_RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(493, 0);
			// 
			// _RISFormUnpinnedTabAreaRight
			// 
			_RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(493, 0);
			_RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 407);
			// 
			// _RISFormUnpinnedTabAreaLeft
			// 
			_RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 407);
			// 
			// pnlPatientIdentification
			// 
			pnlPatientIdentification.Size = new System.Drawing.Size(393, 61);
			// 
			// pnlForPatientHistory
			// 
			pnlForPatientHistory.Size = new System.Drawing.Size(493, 77);
			// 
			// windowDockingArea3
			// 
			windowDockingArea3.Size = new System.Drawing.Size(393, 84);
			// 
			// dockableWindow2
			// 
			dockableWindow2.Size = new System.Drawing.Size(95, 407);
			dockableWindow2.TabIndex = 120;
			// 
			// windowDockingArea2
			// 
			windowDockingArea2.Location = new System.Drawing.Point(100, 155);
			// 
			// dockableWindow3
			// 
			dockableWindow3.TabIndex = 119;
			// 
			// windowDockingArea1
			// 
			windowDockingArea1.Size = new System.Drawing.Size(493, 28);
			// 
			// dockableWindow1
			// 
			dockableWindow1.Size = new System.Drawing.Size(493, 95);
			dockableWindow1.TabIndex = 121;
			// 
			// mDWC
			// 
			mDWC.DataWindowName = "PostExam";
			mDWC.Dock = System.Windows.Forms.DockStyle.Fill;
			mDWC.HasChanges = false;
			mDWC.Location = new System.Drawing.Point(100, 84);
			mDWC.Name = "mDWC";
			mDWC.Size = new System.Drawing.Size(393, 323);
			mDWC.TabIndex = 0;
			// 
			// ok1
			// 
			ok1.AccessibleName = "UI.PPS.PostExamFollowup.Buttons.OK";
			ok1.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
			ok1.ActionSucceeded = true;
			ok1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			ok1.AsyncSave = false;
			ok1.BackgroundImageHAlign = HAlign.Default;
			ok1.DialogResult = System.Windows.Forms.DialogResult.None;
			ok1.DisplayText = "&Save";
			ok1.ExtraSaveArgs = (System.Collections.Generic.List<object>)resources.GetObject("ok1.ExtraSaveArgs");
			ok1.FitWidthToText = false;
			ok1.ForceSave = false;
			ok1.Location = new System.Drawing.Point(234, 3);
			ok1.Name = "ok1";
			ok1.ParentContextForm = this;
			ok1.ParentControl = this;
			ok1.Size = new System.Drawing.Size(75, 25);
			ok1.TabIndex = 114;
			ok1.WebServiceMethod = "studyUpdated";
			// 
			// btnPrevious
			// 
			btnPrevious.AccessibleName = "UI.PPS.PostExamFollowup.Buttons.Previous";
			btnPrevious.ActionSucceeded = true;
			btnPrevious.AsyncSave = false;
			btnPrevious.BackgroundImage = (System.Drawing.Image)resources.GetObject("btnPrevious.BackgroundImage");
			btnPrevious.BackgroundImageHAlign = HAlign.Default;
			btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
			btnPrevious.DisplayText = "Previous";
			btnPrevious.FitWidthToText = false;
			btnPrevious.ForceSave = false;
			btnPrevious.Location = new System.Drawing.Point(71, 3);
			btnPrevious.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
			btnPrevious.Name = "btnPrevious";
			btnPrevious.ParentContextForm = this;
			btnPrevious.ParentControl = this;
			btnPrevious.Size = new System.Drawing.Size(75, 25);
			btnPrevious.TabIndex = 1;
			btnPrevious.WebServiceMethod = "studyUpdated";
			// 
			// btnNext
			// 
			btnNext.AccessibleName = "UI.PPS.PostExamFollowup.Buttons.Next";
			btnNext.ActionSucceeded = true;
			btnNext.AsyncSave = false;
			btnNext.BackgroundImage = (System.Drawing.Image)resources.GetObject("btnNext.BackgroundImage");
			btnNext.BackgroundImageHAlign = HAlign.Default;
			btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
			btnNext.DisplayText = "Next";
			btnNext.FitWidthToText = false;
			btnNext.ForceSave = false;
			btnNext.Location = new System.Drawing.Point(151, 3);
			btnNext.Margin = new System.Windows.Forms.Padding(0, 3, 5, 3);
			btnNext.Name = "btnNext";
			btnNext.ParentContextForm = this;
			btnNext.ParentControl = this;
			btnNext.Size = new System.Drawing.Size(75, 25);
			btnNext.TabIndex = 8;
			btnNext.WebServiceMethod = "studyUpdated";
			// 
			// cancel1
			// 
			cancel1.AccessibleName = "UI.PPS.PostExamFollowup.Buttons.Close";
			cancel1.ActionSucceeded = true;
			cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			cancel1.AsyncSave = false;
			cancel1.BackgroundImageHAlign = HAlign.Default;
			cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
			cancel1.DisplayText = "&Close";
			cancel1.FitWidthToText = false;
			cancel1.Location = new System.Drawing.Point(315, 3);
			cancel1.Name = "cancel1";
			cancel1.ParentContextForm = this;
			cancel1.ParentControl = this;
			cancel1.Size = new System.Drawing.Size(75, 25);
			cancel1.TabIndex = 117;
			// 
			// flowLayoutPanel1
			// 
			flowLayoutPanel1.Controls.Add(cancel1);
			flowLayoutPanel1.Controls.Add(ok1);
			flowLayoutPanel1.Controls.Add(btnNext);
			flowLayoutPanel1.Controls.Add(btnPrevious);
			flowLayoutPanel1.Dock = DockStyle.Bottom;
			flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			flowLayoutPanel1.Location = new System.Drawing.Point(100, 376);
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			flowLayoutPanel1.Size = new System.Drawing.Size(393, 31);
			flowLayoutPanel1.TabIndex = 118;
			// 
			// ContextAwarePostExamFollowUp
			// 
			AccessibleName = "UI.PPS.PostExamFollowup.OpenForm";
			ClientSize = new System.Drawing.Size(493, 407);
			ContextMember = "SPSID";
			Controls.Add(flowLayoutPanel1);
			Controls.Add(mDWC);
			Name = "ContextAwarePostExamFollowUp";
			Text = "ContextAwarePostExamFollowup";
			WebServiceMethod = "getSPSDetails";
			OnContextChanged += ContextAwarePostExamFollowUp_OnContextChanged;
			OnDataClosed += ContextAwarePostExamFollowUp_OnDataClosed;
			Load += ContextAwarePostExamFollowUp_Load;
			Controls.SetChildIndex(_RISFormUnpinnedTabAreaRight, 0);
			Controls.SetChildIndex(_RISFormUnpinnedTabAreaLeft, 0);
			Controls.SetChildIndex(_RISFormUnpinnedTabAreaBottom, 0);
			Controls.SetChildIndex(_RISFormUnpinnedTabAreaTop, 0);
			Controls.SetChildIndex(windowDockingArea3, 0);
			Controls.SetChildIndex(windowDockingArea1, 0);
			Controls.SetChildIndex(windowDockingArea2, 0);
			Controls.SetChildIndex(mDWC, 0);
			Controls.SetChildIndex(flowLayoutPanel1, 0);
			Controls.SetChildIndex(_RISFormAutoHideControl, 0);
			((System.ComponentModel.ISupportInitialize)(ultraDockManager1)).EndInit();
			windowDockingArea3.ResumeLayout(false);
			dockableWindow2.ResumeLayout(false);
			windowDockingArea2.ResumeLayout(false);
			dockableWindow3.ResumeLayout(false);
			dockableWindow3.PerformLayout();
			windowDockingArea1.ResumeLayout(false);
			dockableWindow1.ResumeLayout(false);
			dockableWindow1.PerformLayout();
			flowLayoutPanel1.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
