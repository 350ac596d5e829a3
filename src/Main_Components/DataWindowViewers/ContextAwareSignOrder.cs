/*
 * Shows an order's details and lets the user sign it. The form's web service method is
 * "getOrderDetail", and the order is shown in an "EditOrder" data window. The signature control's
 * verified flag enables or disables the two sign buttons. Just before data is committed, the first
 * order row is stamped with the signer's resource key and the current time. For a manual
 * signature, network credentials are switched to the signer's first and a worklist lock must be
 * obtained. When the data closes, the original credentials are put back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwareSignOrder : ContextAwareForm
    {


        public static readonly string FactoryIdentifier = "SignOrder";
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnNext;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnSignNext;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnSign;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnPrevious;
        /// <summary>
        /// Its SignatureVerfied and SignatureAuto flags decide which buttons are enabled and how
        /// the commit stamps the order.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.Base.SignatureControl signature1;
		private System.Windows.Forms.Panel panel1;

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        public ContextAwareSignOrder()
            : base()
        {
            InitializeComponent();
            this.NavBarTag = "SignOrder";
            this.mLayoutName = "AddEditOrder";
            // Helpers are attached by passing each button to a constructor. btnNext and
            // btnSignNext get Next helpers with different flag sets.
            RowLockHelper rh = new RowLockHelper(btnSign);
            new NextHelper(btnSignNext, false, true, true, false, false); //next should not worry about termination reason
            new NextHelper(btnNext, true, false, true, false, false); //next should not worry about termination reason
            new PreviousHelper(btnPrevious, true, false, true, false, false);
            new WorklistResfreshHelper(btnSignNext);
            CloseOnAction coa = new CloseOnAction(btnSign);
            OnContextChanged += new ContextChanged(ContextAwareSignOrder_OnContextChanged);
            // Subscribes by event name string, so a renamed event on SignatureControl must be
            // renamed here too.
            EventHelper.RegisterEvent(signature1, "SignatureVerifiedChanged", new EventHandler(SignatureWebMethodChange));
            // Both sign buttons start disabled until the signature control reports a verified
            // signature.
            btnSign.Enabled = false;
            btnSignNext.Enabled = false;
            Load += new EventHandler(ContextAwareSignOrder_Load);
        }

        private void ContextAwareSignOrder_Load(object sender, EventArgs e)
        {
            // In right-to-left mode, the arrow images on the navigation buttons are mirrored
            // horizontally in place.
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                this.btnNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnSignNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                this.btnPrevious.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
        }
        public override void AdjustButtonsLocationForPH()
        {
            // Reads flowLayoutPanel1's height before docking it with Fill, because Fill would
            // resize it to the pane. For example, a 32-pixel panel gives a 28-pixel dock pane.
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height - 4);
            this.pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }
        private void ContextAwareSignOrder_OnContextChanged(RISContext aContext)
        {
        }

        /// <summary>
        /// Retrieves the data as handled by the base class's version of this (very
        /// similar to the getData procedures, and then sets the Text for this form
        /// to the patient name associated with the RISContext.
        /// </summary>
        public override void getData()
        {
            base.getData();

            //The actual text
            string formText = GUIIntercept.ApplyTranslation("Sign Order: {0}");
            //The patient name for the context
            //Set the text.  Should occur after the getData so that the context
            //is up to date.
            this.Text = String.Format(formText, this.CurrentContext.PatientIdentifier);
        }

        private void SignatureWebMethodChange(object sender, EventArgs e)
        {
            // A verified signature enables both sign buttons, and any other state disables them.
            // This keeps the buttons in step with the control on every change.
            if (this.signature1.SignatureVerfied)
            {
                this.btnSign.Enabled = true;
                this.btnSignNext.Enabled = true;
            }
            else
            {
                this.btnSign.Enabled = false;
                this.btnSignNext.Enabled = false;
            }
        }

        /// <summary>
        /// Wired to BeforeDataCommitted in InitializeComponent. When the signature is not verified,
        /// nothing is stamped.
        /// </summary>
        private void ContextAwareSignOrder_BeforeDataCommitted(object sender, EventArgs e)
        {
            if (this.signature1.SignatureVerfied)
            {
                if (!this.signature1.SignatureAuto)
                {
                    // Switches credentials to the signer's before requesting the lock. They stay
                    // switched until OnDataClosed restores them.
                    signature1.changeNetworkCredentials(signature1.SignatureUser, signature1.SignaturePassword);
                    // The lock is requested with the current context's site worklist key and
                    // status key.
                    LockResult wlLock = RISDataStore.getInstance().OverrideWLDataLock(
                        CurrentContext.SiteWorklistKey, CurrentContext.StatusKey);

                    // Without the lock, the order is not stamped and an exception is thrown back
                    // to whatever raised BeforeDataCommitted.
                    if (wlLock.WasLockObtained == true)
                    {
                        // Only ORDERS[0] is written, so the order detail must hold at least one
                        // row. The time is local time from DateTime.Now.
                        CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY = signature1.SignatureResourceIDKey;
                        CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE = DateTime.Now;
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
                else
                {
                    // For an automatic signature, the logged-in user's resource key is the signer,
                    // and no credential switch or lock is done.
                    CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
                    CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE = DateTime.Now; 
                }

            }
        }

        private void ContextAwareSignOrder_OnDataClosed(object sender, EventArgs e)
        {

            // Restores credentials under the same conditions that switched them: verified and not
            // automatic.
            if (this.signature1.SignatureVerfied)
            {
                if (!this.signature1.SignatureAuto)
                {
                    signature1.changeNetworkCredentials(signature1.OriginalUser, signature1.OriginalPassword);
                }
            }
        }
        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareSignOrder));
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnSignNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnSign = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.signature1 = new Velneto.LandeTor.UI.Main_Components.Base.SignatureControl();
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
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(869, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(869, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(869, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 433);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 433);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(869, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(869, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(869, 95);
            this.dockableWindow1.TabIndex = 14;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.TabIndex = 16;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.TabIndex = 15;
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.Orders.SignOrder.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(791, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 11;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Orders.SignOrder.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(710, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 9;
            this.ok1.WebServiceMethod = "orderUpdated";
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.Orders.SignOrder.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(622, 3);
            this.btnNext.Margin = new System.Windows.Forms.Padding(10, 3, 10, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 8;
            this.btnNext.WebServiceMethod = "orderUpdated";
            // 
            // btnSignNext
            // 
            this.btnSignNext.AccessibleName = "UI.Orders.SignOrder.Buttons.Sign";
            this.btnSignNext.ActionSucceeded = true;
            this.btnSignNext.AsyncSave = false;
            this.btnSignNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnSignNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnSignNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSignNext.DisplayText = "Action";
            this.btnSignNext.FitWidthToText = false;
            this.btnSignNext.ForceSave = true;
            this.btnSignNext.Location = new System.Drawing.Point(585, 3);
            this.btnSignNext.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this.btnSignNext.Name = "btnSignNext";
            this.btnSignNext.ParentContextForm = this;
            this.btnSignNext.ParentControl = this;
            this.btnSignNext.Size = new System.Drawing.Size(24, 25);
            this.btnSignNext.TabIndex = 7;
            this.btnSignNext.WebServiceMethod = "orderSigned";
            // 
            // btnSign
            // 
            this.btnSign.AccessibleName = "UI.Orders.SignOrder.Buttons.Sign";
            this.btnSign.ActionSucceeded = true;
            this.btnSign.AsyncSave = false;
            this.btnSign.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnSign.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnSign.DisplayText = "Sign";
            this.btnSign.FitWidthToText = false;
            this.btnSign.ForceSave = true;
            this.btnSign.Location = new System.Drawing.Point(510, 3);
            this.btnSign.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this.btnSign.Name = "btnSign";
            this.btnSign.ParentContextForm = this;
            this.btnSign.ParentControl = this;
            this.btnSign.Size = new System.Drawing.Size(75, 25);
            this.btnSign.TabIndex = 6;
            this.btnSign.WebServiceMethod = "orderSigned";
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "EditOrder";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(869, 301);
            this.dataWindowContainer1.TabIndex = 1;

            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnSignNext);
            this.flowLayoutPanel1.Controls.Add(this.btnSign);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Controls.Add(this.signature1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 401);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(869, 32);
            this.flowLayoutPanel1.TabIndex = 6;
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.Orders.SignOrder.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(422, 3);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(3, 3, 10, 3);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.WebServiceMethod = "orderUpdated";
            // 
            // signature1
            // 
            this.signature1.AccessibleName = "UI.Orders.SignOrder.OpenForm";
            this.signature1.AutoSize = true;
            this.signature1.DisplayText = "Sign Order";
            this.signature1.Location = new System.Drawing.Point(51, 3);
            this.signature1.Mirrored = false;
            this.signature1.Name = "signature1";
            this.signature1.PermissionAutoSign = "UI.Orders.AutoSign";
            this.signature1.PermissionCanSign = "UI.Orders.CanSign";
            this.signature1.Size = new System.Drawing.Size(365, 19);
            this.signature1.TabIndex = 12;
            this.signature1.WebServiceMethod = "";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.dataWindowContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 100);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(869, 301);
            this.panel1.TabIndex = 13;
            // 
            // ContextAwareSignOrder
            // 
            this.AccessibleName = "UI.Orders.SignOrder.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(869, 433);
            this.ContextMember = "OrderID";
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareSignOrder";
            this.Text = "ContextAwareSignOrder";
            this.WebServiceMethod = "getOrderDetail";
            this.OnDataClosed += new System.EventHandler(this.ContextAwareSignOrder_OnDataClosed);
            this.BeforeDataCommitted += new System.EventHandler(this.ContextAwareSignOrder_BeforeDataCommitted);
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
            this.flowLayoutPanel1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Designer generated code
        #endregion
    }
}
