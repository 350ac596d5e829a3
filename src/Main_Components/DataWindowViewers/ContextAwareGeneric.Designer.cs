using System.ComponentModel;
using System.Windows.Forms;
using System;
using System.Xml.Serialization;
using System.Web.Services.Protocols;
using System.Resources;
using System.Runtime.Remoting.Messaging;
using System.Security.Permissions;
using System.Collections.Generic;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Infragistics.Win.Misc;
using System.Web.Services;
using log4net;
using System.ComponentModel.Design;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareGeneric : ContextAwareForm
    {
        #region Constructor & Dispose
        public ContextAwareGeneric()
        {
            InitializeComponent();
            new Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers.NextHelper(this.btnNext, true, false, true, false, false);
            new Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers.PreviousHelper(this.btnPrevious, true, false, true, false, false);
            NavBarTag = "Generic Mini Patient History";
            mLayoutName = "Generic";
            this.OnContextChanged += new ContextChanged(ContextAwareDocumentation_OnContextChanged);
            BuildShortcutsDictionary();
        }
        public string getTitleName()
        {
            if (mArgs.ContainsKey("Title") && mArgs["Title"] != string.Empty)
            {
                return mArgs["Title"];
            }
            return string.Empty;
        }

        private void ContextAwareDocumentation_OnContextChanged(RISContext aContext)
        {
            string TitleFormat = "{0}";

            if (mArgs.ContainsKey("Title") && mArgs["Title"] != string.Empty)
            {
                TitleFormat = mArgs["Title"] + ": {0}";
            }
            this.Text = string.Format(TitleFormat, CurrentContext.PatientIdentifier);
        }

        private void ContextAwareGeneric_Load(object sender, EventArgs e)
        {
            if (Velneto.LandeTor.r2Common.Utils.UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                btnNext.BackgroundImage.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                btnPrevious.BackgroundImage.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
            }
        }
        #endregion

        public override void getData()
        {
            if (CurrentContext.ReportKey != 0)
            {
                ContextMember = "SiteWorklistKey";
                WebServiceMethod = "getDetailsWithPDF";
            }
            else if (CurrentContext.PPSKEY != 0)
            {
                ContextMember = "PPSKEY";
                WebServiceMethod = "getPPSDetailsAsDSC";
            }
            else if (CurrentContext.SPSID != 0)
            {
                ContextMember = "SPSID";
                WebServiceMethod = "getSPSDetails";
            }
            else if (CurrentContext.OrderID != 0)
            {
                WebServiceMethod = "getOrderDetail";
                ContextMember = "OrderID";
            }

            if (!LoadPatientHistory)
            {
                setPatientHistoryControlVisibility(false);
            }
            if (ViewOnly)
            {
                ok1.Visible = false;
            }
            base.getData();
        }

        public override void AdjustButtonsLocationForPH()
        {
            Infragistics.Win.UltraWinDock.DockAreaPane buttonsArea = ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane;
            buttonsArea.Size = new System.Drawing.Size(buttonsArea.Size.Width, flowLayoutPanel1.Height + 2);
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        #region private methods
        private void BuildShortcutsDictionary()
        {
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.PatientHistoryFocus] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.PatientHistoryOpen] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.PatientHistoryPrevious] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.PatientHistoryNext] = mPatientHistoryControl;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.ToggleDockPanes] = ultraDockManager1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.FocusDataWindow] = mDWC;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.DataWindowNextSection] = mDWC;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Previous] = btnPrevious;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Next] = btnNext;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Close] = cancel1;
            cafShorcutsDictionary[Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction.Save] = ok1;
        }
        #endregion
        #region Windows Form Designer generated code
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNext;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        private OK ok1;
        private ContextAwareDWContainer mDWC;
        private WebServiceActionButton btnPrevious;
        private Panel panel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareGeneric));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.mDWC = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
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
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 403);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(643, 29);
            this.flowLayoutPanel1.TabIndex = 119;
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.Generic.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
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
            this.ok1.AccessibleName = "UI.Generic.Buttons.OK";
            this.ok1.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(484, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = null;
            this.ok1.ParentControl = null;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 114;
            this.ok1.WebServiceMethod = "studyUpdated";
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.Generic.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(401, 3);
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
            this.btnPrevious.AccessibleName = "UI.Generic.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(321, 3);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.WebServiceMethod = "studyUpdated";
            // 
            // mDWC
            // 
            this.mDWC.DataWindowName = "PostExam";
            this.mDWC.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mDWC.HasChanges = false;
            this.mDWC.Location = new System.Drawing.Point(0, 0);
            this.mDWC.Name = "mDWC";
            this.mDWC.Size = new System.Drawing.Size(643, 303);
            this.mDWC.TabIndex = 120;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.mDWC);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 100);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(643, 303);
            this.panel1.TabIndex = 120;
            // 
            // ContextAwareGeneric
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(643, 432);
            this.ContextMember = "SiteWorklistKey";
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareGeneric";
            this.Text = "ContextAwareGeneric";
            this.WebServiceMethod = "getDetailsWithPDF";
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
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
            this.Load += new System.EventHandler(this.ContextAwareGeneric_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
