/*
 * Registers a new patient. getData asks for an ID in a modal SimpleInput dialog and keeps asking
 * until the ID is non-empty, passes PatientWarning.IsPatientIDValid and matches no existing
 * PATIENT_ID_LIST row for the configured assigning authority. It then builds a DataSetContainer
 * holding one primary ID row, a blank PATIENT row and a default VISIT row, and loads it into the
 * data window. Cancelling at any prompt disposes both the dialog and this form. The Add button is
 * bound to the "registerPatient" web service method, and AdjustButtonsLocationForPH can move the
 * button strip into pnlBottomButtons.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolTip;
using System.Data;
using System.ComponentModel;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Logging;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Summary description for ContextAwareAddPatient.
    /// </summary>

    public class ContextAwareAddPatient : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "AddPatient";

        /// <summary>
        /// Data window named "AddPatient" that shows mDSC once getData has built it.
        /// </summary>
        private ContextAwareDWContainer dataWindowContainer1;

        private OK ok1;
        private Cancel close1;
        /// <summary>
        /// Built in getData and also assigned to CurrentContext.DSC, so the context and the data
        /// window hold the same container.
        /// </summary>
        private DataSetContainer mDSC = null;
        private Panel panel1;
        /// <summary>
        /// Holds close1 and ok1, laid out right to left so Close sits at the far right.
        /// </summary>
        private FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public ContextAwareAddPatient() : base(true)
        {
            // Log code 100529 brackets construction with start and finish times.
            Logger.Log(100529, "started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();

            NavBarTag = "AddPatient";
            mLayoutName = "AddEditPatient";

            // The designer places this strip at a fixed point without docking; docking it to the
            // bottom keeps the buttons under the filled data window when the form resizes.
            flowLayoutPanel1.Dock = DockStyle.Bottom;

            Logger.Log(100529, "finished:" + DateTime.Now.TimeOfDay);
        }

        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            // This form never reports a match, whatever criteria or context it is given.
            return false;
        }

        public override void AdjustButtonsLocationForPH()
        {
            // Sets the bottom dock area to the strip height plus 2 pixels (34 gives 36) and keeps
            // its width. Adding the strip to pnlBottomButtons takes it out of panel1, and Fill
            // then stretches it across the pane.
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 2);
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        public override void getData()
        {
            // PatientIDRequest has already shown the ID button and widened the dialog by 30; the
            // block below sets the width to exactly 320.
            SimpleInput siInput = PatientIDRequest();

            // If auto ID is ON, show the button generating the ID
            if (GUIConfiguration.getInstance().AutoGeneratePatientID)
            {
                siInput.ubtnGenTempID.Visible = true;
                siInput.Width = 320;
            }

            // Any result other than OK ends the add: the dialog and the form are both disposed.
            if (siInput.ShowDialog() != DialogResult.OK)
            {
                siInput.Dispose();
                this.Dispose();
                return;
            }

            #region
            // An empty ID re-opens the dialog until text is entered or the user cancels.
            if (siInput.Value.ToString().Equals(string.Empty))
            {
                while (siInput.Value.ToString().Equals(string.Empty))
                {
                    if (siInput.ShowDialog() != DialogResult.OK)
                    {
                        siInput.Dispose();
                        this.Dispose();
                        return;
                    }
                }
            }

            #endregion

            #region Patient ID validation

            // Records whether the generate-ID button had focus when the dialog closed ("click") or
            // not ("lostfocus"); the validator receives this value.
            string sorceOfEvent = "";
            if (siInput.ActiveControl.Name == siInput.ubtnGenTempID.Name)
            {
                sorceOfEvent = "click";
            }
            else
            {
                sorceOfEvent = "lostfocus";
            }

            // Validation runs here only when the input box has text, and each failed check
            // re-shows the dialog and recomputes the event source.
            if (siInput.txtInput.Text.ToString() != "")
            {
                while (!PatientWarning.IsPatientIDValid(siInput.Value.ToString(), sorceOfEvent))
                {
                    if (siInput.ShowDialog() != DialogResult.OK)
                    {
                        siInput.Dispose();
                        this.Dispose();
                        return;
                    }
                    sorceOfEvent = "";
                    if (siInput.ActiveControl.Name == siInput.ubtnGenTempID.Name)
                    {
                        sorceOfEvent = "click";
                    }
                    else
                    {
                        sorceOfEvent = "lostfocus";
                    }
                }
            }

            // Jump target for the re-check further down. The ID is looked up under
            // NewPatientIDAssigningAuthorityKey, and while any row comes back the user is told and
            // asked again.
            checkDuplicateID:
            while (RISDataStore.getInstance().getPatientDetailByPatientID(siInput.txtInput.Text.ToString(), GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey).patientDetail.PATIENT_ID_LIST.Count > 0)
            {
                MessageBoxCS.Show("Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);

                //retriveing old PatientID and pass it to Text
                siInput.Value = siInput.Value.ToString();

                // Only Cancel aborts here, unlike the earlier prompts, which abort on any non-OK
                // result.
                if (siInput.ShowDialog() == DialogResult.Cancel)
                {
                    siInput.Dispose();
                    this.Dispose();
                    return;
                }
            }

            #endregion
            // The user may have typed a new ID in the duplicate loop, so it is validated again;
            // each failure clears the box before re-prompting.
            while (!PatientWarning.IsPatientIDValid(siInput.txtInput.Text.ToString(), sorceOfEvent))
            {
                siInput.Value = "";
                if (siInput.ShowDialog() == DialogResult.Cancel)
                {
                    siInput.Dispose();
                    this.Dispose();
                    return;
                }
                sorceOfEvent = "";
                if (siInput.ActiveControl.Name == siInput.ubtnGenTempID.Name)
                {
                    sorceOfEvent = "click";
                }
                else
                {
                    sorceOfEvent = "lostfocus";
                }
            }

            // A new ID accepted by the validity loop has not yet been checked for duplicates. For
            // example, ID A is a duplicate, B is then entered but is invalid, and C is entered and
            // valid; C still goes back to the duplicate check. The flow only moves on once one ID
            // passes both checks in turn.
            if (RISDataStore.getInstance().getPatientDetailByPatientID(siInput.txtInput.Text.ToString(), GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey).patientDetail.PATIENT_ID_LIST.Count > 0)
                goto checkDuplicateID;

            mDSC = RISDataStore.getInstance().getPatientDetails(-1);
            // Reuses the context's patient detail when it has a PERSON row but no PATIENT row, so
            // an existing person gets registered as a patient; otherwise a fresh PatientDetail is
            // used.
            if (CurrentContext != null && CurrentContext.DSC != null && CurrentContext.DSC.patientDetail.PERSON.Rows.Count > 0 && CurrentContext.DSC.patientDetail.PATIENT.Rows.Count < 1)
                mDSC.patientDetail = CurrentContext.DSC.patientDetail;
            else
                mDSC.patientDetail = new PatientDetail();

            // Add the patient key 
            PatientDetail.PATIENT_ID_LISTRow patientIDListRow = mDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();
            // Takes the ID from the dialog's Value and stores it as the single primary entry
            // (sequence 1, "Y") under the configured assigning authority.
            patientIDListRow.PATIENT_ID = siInput.Value.ToString();
            patientIDListRow.ISSUER_OF_PID_KEY = GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
            patientIDListRow.SEQUENCE_ID = 1;
            patientIDListRow.PRIMARY = "Y";

            mDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow(patientIDListRow);
            DataTableHelper.SetDefaultValueFlag(patientIDListRow, null, true);

            // Add a default patient row
            mDSC.patientDetail.PATIENT.AddPATIENTRow(mDSC.patientDetail.PATIENT.NewPATIENTRow());

            //Add Default visit row
            mDSC.visitDetail = new VisitDetail();
            VisitDetail.VISITRow row = mDSC.visitDetail.VISIT.NewVISITRow();

            // The visit gets the user's default patient class and a visit number generated by the
            // data store.
            row.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
            row.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
            mDSC.visitDetail.VISIT.AddVISITRow(row);
            DataTableHelper.SetDefaultValueFlag(row, null, true);

            // The SITE_PATIENT table comes from a separately fetched schema and is merged in only
            // when absent. Its locale is copied first so the merged set uses the schema's locale.
            if (!mDSC.patientDetail.Tables.Contains("SITE_PATIENT"))
            {
                DataSet dset = RISDataStore.getInstance().getSitePatientSchema();
                mDSC.patientDetail.Locale = dset.Locale;
                mDSC.patientDetail.Merge(dset);
            }

            // Publishes the new container to the context before loading it, so both see the same
            // data.
            CurrentContext.DSC = mDSC;
            dataWindowContainer1.LoadData((DataSetContainer)mDSC);
            dataWindowContainer1.BringToFront();
            if (siInput != null) siInput.Dispose();
            dataWindowContainer1.Visible = true;
            // Marks the window as changed even though the user has not edited anything yet, since
            // none of these rows exist in the store.
            dataWindowContainer1.HasChanges = true;
            base.getData();
            // Runs after base.getData, once the data has been loaded and the base handling has
            // finished.
            LoadAndRegisterPatientIdentificationToChanges();
        }

        private void ContextAwareAddPatient_Load(object sender, EventArgs e)
        {

        }

        private SimpleInput PatientIDRequest()
        {
            // The label and title pass through translation, and input is restricted by the
            // configured ID mask and prompt character.
            SimpleInput input = new SimpleInput(GUIIntercept.ApplyTranslation("Patient ID:"), GUIIntercept.ApplyTranslation("Enter ID For New Patient"), GUIConfiguration.getInstance().IDMaskFormat, GUIConfiguration.getInstance().MaskPromptChar);
            input.MaximizeBox = false;
            input.MinimizeBox = false;
            input.ShowInTaskbar = false;
            input.ControlBox = false;
            input.FormBorderStyle = FormBorderStyle.FixedSingle;

            // If auto ID is ON, show the button generating the ID
            if (GUIConfiguration.getInstance().AutoGeneratePatientID)
            {
                input.ubtnGenTempID.Visible = true;
                input.Size = new Size(input.Width + 30, input.Height);
            }

            // The dialog opens centred on the screen rather than relative to this form.
            SetLocation(input);
            return input;
        }

        private void SetLocation(Form frm)
        {
            frm.StartPosition = FormStartPosition.CenterScreen;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            // Log code 100530 marks disposal, pairing with 100529 in the constructor.
            Logger.Log(100530);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareAddPatient));
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.close1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea3.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.panel1.SuspendLayout();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 434);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(550, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(550, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(550, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 434);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 434);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(450, 61);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(550, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(550, 77);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 406);
            this.windowDockingArea3.Size = new System.Drawing.Size(550, 28);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(95, 434);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Size = new System.Drawing.Size(100, 434);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(550, 23);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(450, 84);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(550, 95);
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "AddPatient";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(450, 350);
            this.dataWindowContainer1.TabIndex = 0;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Patient.Add.Buttons.Add";
            this.ok1.ActionSucceeded = true;
            this.ok1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "Add";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(391, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 1;
            this.ok1.WebServiceMethod = "registerPatient";
            // 
            // close1
            // 
            this.close1.AccessibleName = "UI.Patient.Add.Buttons.Close";
            this.close1.ActionSucceeded = true;
            this.close1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.close1.AsyncSave = false;
            this.close1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.close1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.close1.DisplayText = "Close";
            this.close1.FitWidthToText = false;
            this.close1.Location = new System.Drawing.Point(472, 3);
            this.close1.Name = "close1";
            this.close1.ParentContextForm = this;
            this.close1.ParentControl = this;
            this.close1.Size = new System.Drawing.Size(75, 25);
            this.close1.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Controls.Add(this.dataWindowContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(100, 84);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(450, 350);
            this.panel1.TabIndex = 17;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.close1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 400);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(550, 34);
            this.flowLayoutPanel1.TabIndex = 3;
            // 
            // ContextAwareAddPatient
            // 
            this.AccessibleName = "UI.Patient.Add.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(550, 434);
            this.Controls.Add(this.panel1);
            this.GetDataOnLoad = false;
            this.Name = "ContextAwareAddPatient";
            this.Text = "Add Patient";
            this.Load += new System.EventHandler(this.ContextAwareAddPatient_Load);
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
            this.panel1.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
