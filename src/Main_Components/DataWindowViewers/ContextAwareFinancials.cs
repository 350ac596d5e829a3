/*
 * Financials screen for the scheduled procedure step in context: a data window container fills the
 * form, and a bottom button bar offers Arrive, Save, Close and Previous/Next navigation. The
 * constructor builds the layout, attaches helper objects to the buttons, registers the
 * context-change and ready handlers, and fills the table that maps keyboard shortcut actions to
 * controls. Save, Previous and Next call the studyUpdated web method, Arrive calls studyArrived
 * with a forced save, and the form loads its data through getSPSDetails, keyed by SPSID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinTabControl;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	/// <summary>
	/// Summary description for ContextAwareFinancials.
	/// This class is used by the factory pattern named Financials.  
	/// </summary>
	public class ContextAwareFinancials : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "Financials";


        private OK ok1;// has the ok event that kicks off save
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton btnArrive;
        private Cancel cancel1;
        private System.Windows.Forms.Button button1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Shows the FinancialInsurance data window, docked to fill the space above the button bar.
        /// </summary>
        Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private WebServiceActionButton btnPrevious;
        private WebServiceActionButton btnNext;
        /// <summary>
        /// default constructor
        /// </summary>
        public ContextAwareFinancials()
            : base(true)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            NavBarTag = "Financials";
            mLayoutName = "Financials";

            // The helpers are built only for their effect on the buttons passed in, and no
            // reference to them is kept. Arrive gets both row locking and close-on-action, while
            // Save gets only row locking.
            new RowLockHelper(btnArrive);
            new RowLockHelper(ok1);
            new Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers.CloseOnAction(btnArrive);
            // Next and Previous receive the same flag set, so they are configured alike apart from
            // direction.
            new NextHelper(btnNext, true, false, true, false, false);
            new PreviousHelper(btnPrevious, true, false, true , false, false);

            // register our context changed callback
            this.OnContextChanged += new ContextChanged(ContextAwareFinancials_OnContextChanged);
            this.OnReady += ContextAwareFinancials_OnReady;
            BuildShortcutsDictionary();
        }

        private void ContextAwareFinancials_OnReady(object sender, EventArgs e)
        {
            // The scanned-order popup opens only when three checks pass: the action parameter is
            // present, its value equals "true" ignoring case (so "True" passes but "yes" does
            // not), and the user preference for financials is on.
            if (RisActionParams.ContainsKey("AutoPopupOrderScanRequisition"))
            {
                if (RisActionParams["AutoPopupOrderScanRequisition"].ToLower() == "true")
                {
                    if (UserPreferenceContainer.getInstance().AutoPopupScannedOrderFinancials)
                    {
                        AutoPopupScannedOrder();
                    }
                }
            }
        }

        private void ContextAwareFinancials_OnContextChanged(RISContext aContext)
        {
            // The format string is translated before the patient identifier is substituted, so a
            // translation must keep the {0} placeholder.
            string finText = GUIIntercept.ApplyTranslation("Financials: {0}");
            this.Text = string.Format(finText, CurrentContext.PatientIdentifier);
        }

        private void btnArrive_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each entry is set by indexer, so a key that is already present is overwritten rather
        /// than raising a duplicate-key error.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            // Four scan-related actions all route to the same patient history control.
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.UIViewScan] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialsViewScanSps] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialCompleteScan] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialsDeleteScan] = mPatientHistoryControl;
            // Focusing the previous tab goes to the dock manager, while cycling within the data
            // window and reverting the current tab both go to the data window container.
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialFocusPreviousTab] = ultraDockManager1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialsCycleWithinDW] = dataWindowContainer1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialsRevertsCurrentTab] = dataWindowContainer1;
            // The thumbnail navigation shortcuts target the same buttons that the Next and
            // Previous helpers are attached to.
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NavNextThumbnail] = btnNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NavPreviousThumbnail] = btnPrevious;
            // Arrive, Cancel and Save shortcuts go to the button bar controls, so a shortcut
            // behaves the same as clicking the button.
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialArrive] = btnArrive;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialCancel] = cancel1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ScreenFinancialSave] = ok1;
        }
        
        

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only designer-registered components are disposed here; the button helpers are not
            // tracked, so they are not released.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareFinancials));
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.btnArrive = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.button1 = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.SPS.Financials.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(283, 3);
            this.ok1.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 12;
            this.ok1.WebServiceMethod = "studyUpdated";
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.SPS.Financials.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(5, 3);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.WebServiceMethod = "studyUpdated";
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.SPS.Financials.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(520, 3);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 3, 5, 3);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 8;
            this.btnNext.WebServiceMethod = "studyUpdated";
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "UI.SPS.Financials.Buttons.Close";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.Location = new System.Drawing.Point(364, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 13;
            // 
            // btnArrive
            // 
            this.btnArrive.AccessibleName = "UI.SPS.Financials.Buttons.Arrive";
            this.btnArrive.ActionSucceeded = true;
            this.btnArrive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right))));
            this.btnArrive.AsyncSave = false;
            this.btnArrive.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnArrive.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnArrive.DisplayText = "&Arrive";
            this.btnArrive.FitWidthToText = true;
            this.btnArrive.ForceSave = true;
            this.btnArrive.Location = new System.Drawing.Point(175, 3);
            this.btnArrive.Margin = new System.Windows.Forms.Padding(0, 3, 5, 3);
            this.btnArrive.Name = "btnArrive";
            this.btnArrive.ParentContextForm = this;
            this.btnArrive.ParentControl = this;
            this.btnArrive.Size = new System.Drawing.Size(75, 25);
            this.btnArrive.TabIndex = 10;
            this.btnArrive.WebServiceMethod = "studyArrived";
            this.btnArrive.Load += new System.EventHandler(this.btnArrive_Load);
            // 
            // button1
            // 
            this.button1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.button1.Location = new System.Drawing.Point(39, 19);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 25);
            this.button1.TabIndex = 19;
            this.button1.Text = "View Scans";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Controls.Add(this.btnArrive);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 192);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(442, 31);
            this.flowLayoutPanel1.TabIndex = 20;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "FinancialInsurance";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(442, 192);
            this.dataWindowContainer1.TabIndex = 0;
            // 
            // ContextAwareFinancials
            // 
            this.AccessibleName = "UI.SPS.Financials.OpenForm";
            this.ClientSize = new System.Drawing.Size(442, 223);
            this.ContextMember = "SPSID";
            this.Controls.Add(this.dataWindowContainer1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareFinancials";
            this.Text = "ContextAwareFinancials";
            this.WebServiceMethod = "getSPSDetails";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

    }

}
