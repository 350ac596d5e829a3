/*
 * A form for editing one order and its signature. The form's data window is "EditOrder", its load
 * method is "getOrderDetail", and the Save button commits through either "orderUpdated" or
 * "orderSigned". The constructor saves the Save button's default web method and hooks the
 * signature and patient history events. A signature change swaps the Save button's web method.
 * When data is retrieved for a signed order, the user is warned first. Before commit, the signer
 * fields on the first order row are set or cleared, and the network credentials changed for manual
 * signing are restored when the data is closed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Infragistics.Win.UltraWinDock;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.PatientLog;
using System.Collections.Generic;
using System.Linq;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	/// <summary>
	/// This Derived Form has no default control assigned to it, it has be set in the wizard datapanel
	/// </summary>
	public class ContextAwareEditOrder : ContextAwareForm
	{
    // The factory identifier is used to map the form name to the form type when we call FactoryManager.ShowWindow
    public static readonly string FactoryIdentifier = "EditOrder";

    #region Private Members
    /// <summary>
    /// The Save button's designer web method ("orderUpdated"). It is restored whenever the
    /// signature stops being verified.
    /// </summary>
    private string mOKWebmethod;

    #endregion
    #region Designer Generated UI Controls
    private ContextAwareDWContainer dataWindowContainer1;
    protected OK ok1;
    protected Cancel cancel1;
    protected UltraButton btnPatientLog;
    private FlowLayoutPanel flowLayoutPanel1;
    protected SignatureControl signature1;
   
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Panel panel1;
    #endregion
    #region Construction/Destruction

    /// <summary>
    /// Standard C# ctor.
    /// </summary>
    public ContextAwareEditOrder()
    {
      Logger.Log(100572, "Loading Started:" + DateTime.Now.TimeOfDay);
      InitializeComponent();

      NavBarTag = "Scheduling Mini Patient History";
      mLayoutName = "AddEditOrder";
      // Must run after InitializeComponent and before any signature event, so that the saved value
      // is the designer default and not the signature's method.
      mOKWebmethod = ok1.WebServiceMethod;
      EventHelper.RegisterEvent(this.signature1, "SignatureVerifiedChanged", new EventHandler(this.SignatureWebMethodChange));
      Logger.Log(100572, "Loading Finished:" + DateTime.Now.TimeOfDay);
      // mPatientHistoryControl comes from the base form. The pane is shown or hidden by the two
      // handlers hooked here.
      mPatientHistoryControl.HideExtraBands = true;
      mPatientHistoryControl.PatientHistoryWorklistRetriveFinishedEvent += new PatientHistoryWorklistRetriveFinished(this.patientHistory1_PatientHistoryWorklistRetriveFinishedEvent);
      mPatientHistoryControl.VisibleChanged += new System.EventHandler(patientHistory1_VisibleChanged);
      BuildShortcutsDictionary();
    }
    public override void AdjustButtonsLocationForPH()
    {
      // Makes the bottom dock pane one pixel taller than the button row (31 in the designer, so
      // 32), then moves the row from panel1 into pnlBottomButtons. Adding a WinForms control to
      // another Controls collection removes it from its old parent.
      ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);//+1 for the border of the panel
      this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
      this.flowLayoutPanel1.Dock = DockStyle.Fill;
    }
    /// <summary>
    /// Builds the dictionary that associates a ShortcutAction with the form control that handles it  
    /// </summary>     
    private void BuildShortcutsDictionary()
    {

      // process modality to widget conversions
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Modality1] = dataWindowContainer1;
      // Both modality shortcuts go to the data window container. The four ward shortcuts go to the
      // patient history control.
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Modality2] = dataWindowContainer1;

      // process ward widget conversions
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Ward1] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Ward2] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Ward3] = mPatientHistoryControl;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Ward4] = mPatientHistoryControl;

      // other shortcuts to widget conversions
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DockPanel] = ultraDockManager1;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Cancel] = cancel1;
      cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Commit] = ok1;
    }



    #endregion
    #region Methods

    /// <summary>
    /// This should be the ONLY appropriate method to overide is this class, any other method should be called from here. Security processin&load data should NEVER be done here.
    /// </summary>
    public override void getData()
    {
      Logger.Log(100573);
      base.getData();

      // base.getData runs first. The later steps set Text and touch signature1, so they are
      // skipped if the form has been disposed by then.
      if (this.IsDisposed || this.Disposing)
      {                                  
        return;                 
      }  

      // The translated format string takes the patient identifier as {0}.
      string mText = GUIIntercept.ApplyTranslation("Edit Order: {0}");
      this.Text = String.Format(mText, CurrentContext.PatientIdentifier);
      signature1.ForceCheckedOnLoad(CurrentContext.DSC);
    }

    private void btnPatientLog_Click(object sender, EventArgs e)
    {
      PatientLogForm lForm = new PatientLogForm();
      // A form shown with ShowDialog is not disposed when it closes, so it is disposed here.
      lForm.ShowDialog();
      if (lForm != null)
        lForm.Dispose();
    }
    private void SignatureWebMethodChange(object sender, EventArgs e)
    {
      // Only a call with a sender marks the form and container as changed. A call with a null
      // sender only resynchronises the Save button's web method.
      if (sender != null)
      {
        dataWindowContainer1.HasChanges = true;
        HasChanges = true;
      }
      // Verified signature: Save uses the signature's method ("orderSigned" in the designer).
      // Otherwise it goes back to the saved default.
      if (signature1.SignatureVerfied)
      {
        ok1.WebServiceMethod = signature1.WebServiceMethod;
      }
      else 
      {
        ok1.WebServiceMethod = mOKWebmethod;
      }
    }
    /// <summary>
    /// Three cases. Manual signing stamps the signer key and the current time after a worklist lock
    /// override. Auto-signing stamps the current user. No verified signature clears any existing
    /// signer key and date. All three read ORDERS[0], so at least one order row must be present.
    /// </summary>
    private void ContextAwareEditOrder_BeforeDataCommitted(object sender, System.EventArgs e)
    {
      if (signature1.SignatureVerfied)
      {
        if (!signature1.SignatureAuto)
        {


          // The signer's credentials are set before the lock override call. OnDataClosed switches
          // them back to the original user's.
          signature1.changeNetworkCredentials(signature1.SignatureUser, signature1.SignaturePassword);
          LockResult lockResult = RISDataStore.getInstance().OverrideWLDataLock(CurrentContext.SiteWorklistKey, CurrentContext.StatusKey);
          if (lockResult.WasLockObtained)
          {
            CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY = signature1.SignatureResourceIDKey;
            CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE = DateTime.Now;
          }
          else
          {
            // If the lock is not obtained, the order stays unstamped and the exception, which has
            // no message, leaves this handler.
            throw new Exception();
          }
        }
        else
        {
          //auto signed by current user
          CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
          CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE = DateTime.Now;
        }
      }
      else
      {
        // The date is cleared together with the key, and only when a key is present.
        if (!CurrentContext.DSC.orderDetail.ORDERS[0].IsSIGNED_BY_RESOURCE_ID_KEYNull())
        {
          CurrentContext.DSC.orderDetail.ORDERS[0].SetSIGNED_BY_RESOURCE_ID_KEYNull();
          CurrentContext.DSC.orderDetail.ORDERS[0].SetSIGNED_BY_DATENull();
        }
      }
    }
    private void ContextAwareEditOrder_OnDataClosed(object sender, System.EventArgs e)
    {
      // Only manual signing changed the credentials, so only that case restores them.
      if (signature1.SignatureVerfied && !signature1.SignatureAuto)
      {
        signature1.changeNetworkCredentials(signature1.OriginalUser, signature1.OriginalPassword);
      }
    }
    private void ContextAwareEditOrder_OnDataRetrieved(object sender, System.EventArgs e)
    {
      // The warning appears only when the order already has a signer, the control is not in
      // auto-sign mode, and the data is not read-only. OK passes the signature to the control,
      // with the date as a short date string or empty if the date is null. Cancel closes the form.
      if (CurrentContext.DSC.orderDetail.ORDERS[0].IsSIGNED_BY_RESOURCE_ID_KEYNull() == false && !signature1.SignatureAuto && !CurrentContext.DSC.ReadOnly)
      {
        DialogResult dr = MessageBoxCS.Show("You are about to edit a signed order", "Signed Order", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        if (dr == DialogResult.OK)
        {
          string signatureDate = "";
          if (CurrentContext.DSC.orderDetail.ORDERS[0].IsSIGNED_BY_DATENull() == false)
          {
            signatureDate = CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE.ToShortDateString();
          }
          signature1.MarkAsSignedOnLoad(signatureDate, CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY);
        }
        else
        {
          this.Close();
        }


      }  
    }
    protected void patientHistory1_VisibleChanged(object sender, EventArgs e)
    {
      // If patient history is not to be loaded, a pane that becomes visible is hidden again.
      // Hiding raises VisibleChanged once more, but with Visible false, so the call does not
      // repeat.
      if (!LoadPatientHistory && mPatientHistoryControl.Visible)
      {
        HidePatientHistory(false);
      }
    }
    private void patientHistory1_PatientHistoryWorklistRetriveFinishedEvent(object sender, EventArgs e)
    {
      // After the worklist is retrieved, the history is loaded and the pane is shown only when it
      // has at least one row.
      mPatientHistoryControl.ExternalLoadPatientHistory();
      if (mPatientHistoryControl.GetRowCount() > 0)
        HidePatientHistory(true);
      else
        HidePatientHistory(false);
    }
    /// <summary>
    /// Despite the name, true shows the control and false hides it.
    /// </summary>
    public void HidePatientHistory(bool MakeVisiable)
    {
      if (MakeVisiable)
        mPatientHistoryControl.Visible = true;
      else
        mPatientHistoryControl.Visible = false;
    }
    public override void InitSchedulingSettingsState(DataSetContainer dsc = null)
    {
      base.InitSchedulingSettingsState(dsc);

      // The modality group dropdown is always hidden on this form.
      SchedulingSettingsState.HideModalitySchedulingGroupDropdown = true;
      
      // Normal filtering is the default. Protocol filtering is used only when protocoling is
      // supported and its controls are not hidden.
      SchedulingSettingsState.FilterMode = FilterModeEnum.Normal;

      if (SchedulingSettingsState.IsProtocolingSupported &&
           !SchedulingSettingsState.HideProtocolControls)
      {
        SchedulingSettingsState.FilterMode = FilterModeEnum.Protocol;
      }

      // Protocoling gets the order detail when a container is passed, otherwise null.
      if (dsc == null)
      {
        SchedulingSettingsState.InitProtocoling(null, this);
      }
      else
      {
        SchedulingSettingsState.InitProtocoling(dsc.orderDetail, this);
      }

      // Runs last, after the filter mode and protocoling are set.
      SchedulingSettingsState.ComputeListOfValidModalities();
    }
    #endregion
    #region Designer Generated Methods
    /// <summary>
    /// Clean up any test resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The log entry is written before any component is disposed.
      Logger.Log(100571);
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareEditOrder));
      this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
      this.btnPatientLog = new Infragistics.Win.Misc.UltraButton();
      this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
      this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.signature1 = new Velneto.LandeTor.UI.Main_Components.Base.SignatureControl();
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
      this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 406);
      this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(714, 0);
      // 
      // _RISFormUnpinnedTabAreaTop
      // 
      this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(714, 0);
      // 
      // _RISFormUnpinnedTabAreaRight
      // 
      this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(714, 0);
      this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 406);
      // 
      // _RISFormUnpinnedTabAreaLeft
      // 
      this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 406);
      // 
      // pnlPatientIdentification
      // 
      this.pnlPatientIdentification.Size = new System.Drawing.Size(614, 61);
      // 
      // pnlBottomButtons
      // 
      this.pnlBottomButtons.Size = new System.Drawing.Size(714, 23);      
      // 
      // pnlForPatientHistory
      // 
      this.pnlForPatientHistory.Size = new System.Drawing.Size(714, 77);
      // 
      // windowDockingArea3
      // 
      this.windowDockingArea3.Size = new System.Drawing.Size(614, 28);
      // 
      // dockableWindow2
      // 
      this.dockableWindow2.Size = new System.Drawing.Size(95, 406);
      // 
      // windowDockingArea2
      // 
      this.windowDockingArea2.Size = new System.Drawing.Size(100, 406);
      // 
      // dockableWindow3
      // 
      this.dockableWindow3.Size = new System.Drawing.Size(95, 406);
      // 
      // windowDockingArea1
      // 
      this.windowDockingArea1.Size = new System.Drawing.Size(614, 84);
      // 
      // dockableWindow1
      // 
      this.dockableWindow1.Size = new System.Drawing.Size(614, 79);
      // 
      // dataWindowContainer1
      // 
      this.dataWindowContainer1.BackColor = System.Drawing.SystemColors.Control;
      this.dataWindowContainer1.DataWindowName = "EditOrder";
      this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dataWindowContainer1.HasChanges = false;
      this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
      this.dataWindowContainer1.Name = "dataWindowContainer1";
      this.dataWindowContainer1.Size = new System.Drawing.Size(614, 322);
      this.dataWindowContainer1.TabIndex = 0;
      // 
      // btnPatientLog
      // 
      this.btnPatientLog.AccessibleName = "UI.Patient.Log.OpenForm";
      this.btnPatientLog.Location = new System.Drawing.Point(790, 3);
      this.btnPatientLog.Margin = new System.Windows.Forms.Padding(3, 3, 40, 3);
      this.btnPatientLog.Name = "btnPatientLog";
      this.btnPatientLog.Size = new System.Drawing.Size(75, 25);
      this.btnPatientLog.TabIndex = 18;
      this.btnPatientLog.Text = "Patient &Log";
      this.btnPatientLog.Click += new System.EventHandler(this.btnPatientLog_Click);
      // 
      // ok1
      // 
      this.ok1.AccessibleName = "UI.Orders.Edit.Buttons.OK";
      this.ok1.ActionSucceeded = true;
      this.ok1.AsyncSave = false;
      this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
      this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
      this.ok1.DisplayText = "&Save";
      this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
      this.ok1.FitWidthToText = false;
      this.ok1.ForceSave = false;
      this.ok1.Location = new System.Drawing.Point(908, 3);
      this.ok1.Name = "ok1";
      this.ok1.ParentContextForm = this;
      this.ok1.ParentControl = this;
      this.ok1.Size = new System.Drawing.Size(75, 25);
      this.ok1.TabIndex = 11;
      this.ok1.WebServiceMethod = "orderUpdated";
      // 
      // cancel1
      // 
      this.cancel1.AccessibleName = "JustTranslate";
      this.cancel1.ActionSucceeded = true;
      this.cancel1.AsyncSave = false;
      this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
      this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
      this.cancel1.DisplayText = "&Close";
      this.cancel1.FitWidthToText = false;
      this.cancel1.Location = new System.Drawing.Point(989, 3);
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
      this.flowLayoutPanel1.Controls.Add(this.btnPatientLog);
      this.flowLayoutPanel1.Controls.Add(this.signature1);
      this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 147);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(1067, 31);
      this.flowLayoutPanel1.TabIndex = 19;
      // 
      // signature1
      // 
      this.signature1.AccessibleName = "UI.Orders.Edit.OpenForm";
      this.signature1.AutoSize = true;
      this.signature1.DisplayText = "Sign Order";
      this.signature1.Location = new System.Drawing.Point(419, 3);
      this.signature1.Mirrored = false;
      this.signature1.Name = "signature1";
      this.signature1.PermissionAutoSign = "UI.Orders.AutoSign";
      this.signature1.PermissionCanSign = "UI.Orders.CanSign";
      this.signature1.Size = new System.Drawing.Size(365, 19);
      this.signature1.TabIndex = 19;
      this.signature1.WebServiceMethod = "orderSigned";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.flowLayoutPanel1);
      this.panel1.Controls.Add(this.dataWindowContainer1);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(100, 84);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(614, 322);
      this.panel1.TabIndex = 13;
      // 
      // ContextAwareEditOrder
      // 
      this.AccessibleName = "UI.Orders.Edit.OpenForm";
      this.ClientSize = new System.Drawing.Size(714, 406);
      this.ContextMember = "OrderID";
      this.Controls.Add(this.panel1);
      this.Name = "ContextAwareEditOrder";
      this.Text = "ContextAwareEditOrder";      
      this.WebServiceMethod = "getOrderDetail";
      this.OnDataRetrieved += new System.EventHandler(this.ContextAwareEditOrder_OnDataRetrieved);
      this.OnDataClosed += new System.EventHandler(this.ContextAwareEditOrder_OnDataClosed);
      this.BeforeDataCommitted += new System.EventHandler(this.ContextAwareEditOrder_BeforeDataCommitted);
      this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
      this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
      this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
      this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
      this.Controls.SetChildIndex(this.windowDockingArea2, 0);
      this.Controls.SetChildIndex(this.windowDockingArea1, 0);
      this.Controls.SetChildIndex(this.windowDockingArea3, 0);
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
      this.flowLayoutPanel1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion


  }
}
