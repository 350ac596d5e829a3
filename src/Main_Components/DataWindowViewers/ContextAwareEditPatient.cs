/*
 * Provides a patient-edit form built on ContextAwareForm. InitializeComponent places a data window
 * container named "EditPatient" above Save and Close buttons in a right-to-left flow panel. It
 * also sets the form's ContextMember to "PatientPK" and its WebServiceMethod to
 * "getPatientDetails". After the base class loads data, getData titles the window with the patient
 * identifier. AdjustButtonsLocationForPH moves the button panel into the inherited bottom docked
 * pane.
 */
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers {
    public class ContextAwareEditPatient : ContextAwareForm {
        public static readonly string FactoryIdentifier = "EditPatient";
        ContextAwareDWContainer dataWindowContainer1;
        OK ok1;
        Cancel cancel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Passes true to the base constructor and builds the controls before setting the
        /// navigation tag and layout name. The two logged timestamps bracket the load time.
        /// </summary>
        public ContextAwareEditPatient()
            : base(true) {
            Logging.Logger.Log(101307, "Loading Started:" + System.DateTime.Now.TimeOfDay);
            InitializeComponent();

            NavBarTag = "EditPatient";
            mLayoutName = "AddEditPatient";

            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(ContextAwareEditPatient_FormClosing);
            Logging.Logger.Log(101307, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
        }
        private void ContextAwareEditPatient_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e) {
            Logging.Logger.Log(101308);

        }
        public override void AdjustButtonsLocationForPH() {
            // Keeps the docked pane's width and sets its height to the flow panel's height plus
            // one, so a 29-pixel panel gives a 30-pixel pane.
            this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size = new System.Drawing.Size(this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);
            this.pnlBottomButtons.Controls.Add(this.flowLayoutPanel1);
            // Fill replaces the Bottom docking set in InitializeComponent, so the buttons fill the
            // pane they were moved into.
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;

        }
        private void ContextAwareEditPatient_SELECTEDPrint(object sender, System.EventArgs e) {
            Logging.Logger.Log(101309);
            r2Common.Controls.MessageBoxCS.Show("Not really printing - just logging an export event.");
            // The cast throws InvalidCastException if the datastore instance is not a ServiceWse.
            var serviceRIS = (ServiceWse)RISDataStore.getInstance();
            // Records the event against the current patient, order and requested procedure, and
            // passes zero for the remaining numeric arguments.
            serviceRIS.recordPHIExportEvent(TransactionType.EXPORT_PHI_EVENT, CurrentContext.PatientPK, decimal.Zero, CurrentContext.OrderID, CurrentContext.RequestedProcID,
                                            decimal.Zero, decimal.Zero, decimal.Zero, "Test Print Export PHI");
        }

        public override void getData() {
            base.getData();

           // If the translated pattern lacks {0}, the title shows no identifier.
           string  tempTitle = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Edit Patient: {0}");
            this.Text = string.Format(tempTitle, CurrentContext.PatientIdentifier);
            Logging.Logger.Log(101310, this.Text);
        }

        private void ultraDropDownButton1_Click(object sender, System.EventArgs e) {

        }

        private void splitContainer1_Panel1_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {

        }

        protected override void Dispose(bool disposing) {
            Velneto.LandeTor.Logging.Logger.Log(101306);
            // The null check guards against components never having been assigned.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareEditPatient));
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea3.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.ForceSerialization = true;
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
            this.pnlPatientIdentification.Size = new System.Drawing.Size(500, 61);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(95, 407);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Size = new System.Drawing.Size(100, 407);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(500, 84);
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "EditPatient";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(100, 84);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(500, 294);
            this.dataWindowContainer1.TabIndex = 0;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Patient.Edit.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Left;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(341, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 11;
            this.ok1.WebServiceMethod = "updatePatient";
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
            this.cancel1.Location = new System.Drawing.Point(422, 3);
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
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(100, 378);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(500, 29);
            this.flowLayoutPanel1.TabIndex = 13;
            // 
            // ContextAwareEditPatient
            // 
            this.AccessibleName = "UI.Patient.Edit.OpenForm";
            this.ClientSize = new System.Drawing.Size(600, 407);
            this.ContextMember = "PatientPK";
            this.Controls.Add(this.dataWindowContainer1);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ContextAwareEditPatient";
            this.Text = "ContextAwareEditPatient";
            this.WebServiceMethod = "getPatientDetails";
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this.dataWindowContainer1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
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
            this.ResumeLayout(false);

        }

        #endregion

    }
}
