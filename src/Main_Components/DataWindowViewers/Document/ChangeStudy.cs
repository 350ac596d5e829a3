/*
 * Shows a modal dialog where the user picks a replacement requested procedure and scheduled
 * procedure step for an existing order, using an embedded procedure code picker. The caller sets
 * InitalSelection, DefaultRP, DefaultSP and modalityKey, then calls ShowDialogWithLocking. Load
 * turns the order's procedure items into SPS detail, seeds the picker with it and preselects the
 * defaults. The picker's SelectionChanged event turns OK on or off. OK copies the chosen RP and
 * SPS code keys and the SPS items into public fields, which the caller reads once the dialog
 * returns OK.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils.DataSet;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
    public class ChangeStudy : RISForm, ISchedulingSettingsStateContainer
    {
        #region Provided API

        public ChangeStudy()
        {
            InitializeComponent();
            //RG-57611 set MinimumSize and MaximumSize to form
            MinimumSize = new System.Drawing.Size(1024, 440);
	        // Set after InitializeComponent, so these limits replace the designer's 624x329
	        // minimum; width may grow to the primary screen's working area but height stops at
	        // 550.
	        MaximumSize = new System.Drawing.Size(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width, 550);
            // Initial state
            // The buttons can be set to disabled on this form
            this.btnOK.Enabled = false;
            // Initial state
            procedureCodePickerCtr1.SetChangeStudyMode();
            this.StartPosition = FormStartPosition.CenterParent;
            procedureCodePickerCtr1.mEnableMultiStudy = false;
            // Looks up the size under this.Name, which InitializeComponent set to "ChangeStudy";
            // the closing handler saves under the same key.
            this.Size = UI.Utils.UtilsLib.GetFormSize(this.Size, this.Name);
            procedureCodePickerCtr1.Dock = DockStyle.Fill;
            
            // The handler runs on every close, OK or Cancel, so the last size is always stored.
            Lib.util.EventHelper.RegisterEvent(this, "FormClosing", new System.Windows.Forms.FormClosingEventHandler(this.AddUnscheduled_FormClosing));
        }

        private void AddUnscheduled_FormClosing(object sender, FormClosingEventArgs e)
        {
            UI.Utils.UtilsLib.SaveFormSize(this.Size, this.Name);
        }

        /// <summary>
        /// exposure of the SchedulingSettingsState from the control
        /// </summary>
        public SchedulingSettingsState SchedulingSettingsState
        {
            get { return this.procedureCodePickerCtr1.SchedulingSettingsState; }
            set { this.procedureCodePickerCtr1.SchedulingSettingsState = value; }

        }

        /// <summary>
        /// setting the modality key to the picker control
        /// </summary>
        /// 
        public decimal modalityKey
        {
            set
            {
                // Translation is applied before string.Format, so any translated text must keep
                // the {0} placeholder.
                String defaulttext = "Select a study to be performed now, on {0}.";
                defaulttext = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(defaulttext);
                // ShowDialogWithLocking sets Text to "Change Study" afterwards, so this title is
                // replaced when that method runs after this setter.
                this.Text = string.Format(defaulttext, ModalityLocation.GetModalityLocationString(value));
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    this.procedureCodePickerCtr1.LimitToModality(value);
                    // Removing before adding keeps exactly one handler attached even if
                    // modalityKey is set more than once; removing a delegate that isn't attached
                    // does nothing.
                    procedureCodePickerCtr1.SelectionChanged -= new EventHandler(procedureCodePickerCtr1_SelectionChanged);
                    procedureCodePickerCtr1.SelectionChanged += new EventHandler(procedureCodePickerCtr1_SelectionChanged);
                }
                finally
                {
                    // Restores the cursor even if LimitToModality throws.
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        
        void procedureCodePickerCtr1_SelectionChanged(object sender, EventArgs e)
        {
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodePicker.InternalPickerData picker = (Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodePicker.InternalPickerData)sender;
            // An empty filter and sort over CurrentRows returns every row that isn't deleted, so
            // OK is enabled only while at least one selection row exists. The sender must be an
            // InternalPickerData, or the cast throws.
            if (picker.OrderSelection.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows).Length != 0)
                this.btnOK.Enabled = true;
            else
                this.btnOK.Enabled = false;
        }


        private void ChangeStudy_Load(object sender, EventArgs e)
        {
            // Skips data work inside the designer.
            if (r2Common.Utils.DesignTime.Check) return;
            // InitalSelection must be set before the form loads. AcceptChanges marks the converted
            // rows as unchanged before the picker receives them.
            SPSDetail spsdetail = DataWindow.DataWindowBase.DWHelpers.DataTableHelper.ConvertOrderedProcedureItemsToSPSDetail(this.InitalSelection, null);
            spsdetail.AcceptChanges();
            this.procedureCodePickerCtr1.SetSPSDetail(spsdetail);
            // DefaultRP and DefaultSP stay -1 unless the caller assigned them.
            this.procedureCodePickerCtr1.SelectRPAndSPSCode(DefaultRP, DefaultSP, -1);
            // Also highlights each checked study so the preselected ones stand out.
            foreach (ListViewItem item in procedureCodePickerCtr1.lstStudies.Items)
            {
                if (item.Checked == true)
                {
                    item.Selected = true;
                }
            }

        }


        void ChangeStudy_Layout(object sender, LayoutEventArgs e)
        {
            Form f = sender as Form;
            if (f != null)
            {
                // The handler detaches itself on the first layout pass, so authorization
                // registration happens once per form.
                f.Layout -= new LayoutEventHandler(ChangeStudy_Layout);
                r2Common.Login.AuthorizationManager.Register(f);
            }
        }

        public new DialogResult ShowDialogWithLocking(ContextAwareDocumentation caf, DataSetContainer dsc)
        {
            this.Name = "ChangeStudy";
            this.Text = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Change Study");
            var locks = new List<GUILockManager>();
            bool resultOK = true;
            // RG-5318 - no locking no permissions.
            try
            {
                if(resultOK)
                {
                        // Reads only the first ordered procedure item; an empty
                        // ORDERED_PROCEDURE_ITEM table throws IndexOutOfRangeException here.
                        this.procedureCodePickerCtr1.Refresh(new object[] { InitalSelection.ORDERED_PROCEDURE_ITEM[0].RP_CODE_KEY, InitalSelection.ORDERED_PROCEDURE_ITEM[0].SPS_CODE_KEY, InitalSelection.ORDERED_PROCEDURE_ITEM[0].RP_CODE_KEY, null }, null);
                        // Stores the modal result in DialogResult so the finally block can check
                        // it.
                        return this.DialogResult = ShowDialog(caf);
                }
            }
            finally
            {
                // On Cancel, each lock in the list is released and then disposed.
                if (!resultOK || this.DialogResult == DialogResult.Cancel)
                {
                    foreach (var lockX in locks)
                    {
                        lockX.ReleaseLock();
                        lockX.Dispose();
                    }
                }
            }
            return DialogResult.Cancel;
        }

        private void DisplayMessageAboutLock(Control parent, LockResult lr)
        {

            var personResource = new PersonResource();
            // Loads the PERSON row whose key matches the person holding the lock.
            RISDataStore.getInstance().getLookupTable(personResource, personResource.PERSON, personResource.PERSON.PERSON_KEYColumn, lr.LockedByPersonKey);
            var firstName = "";
            var lastName = "";

            // If no person is found, both names stay empty. FIRST_NAME is null-checked, but
            // LAST_NAME is read directly.
            if (personResource.PERSON.Count > 0)
            {
                if (!personResource.PERSON[0].IsFIRST_NAMENull()) firstName = personResource.PERSON[0].FIRST_NAME;
                lastName = personResource.PERSON[0].LAST_NAME;
            }

            var universalMessageFormat = "Unable to procedure with Change Study.  Another study for this patient is locked by {0} {1}.";

            universalMessageFormat = Velneto.LandeTor.r2Common.ControlIntercept.GUIIntercept.ApplyTranslation(universalMessageFormat);
            var messageToShow = string.Format(universalMessageFormat, firstName, lastName);

            Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(parent, messageToShow, false);
        }
				
        #endregion Provided API

        #region Public Properties
        /// <summary>
        /// Used as input to preselect in Load, then overwritten with the chosen RP code key when OK
        /// is pressed.
        /// </summary>
        public decimal DefaultRP = -1;
        public decimal DefaultSP = -1;
        public decimal Procedure_code_key = -1;
        /// <summary>
        /// After OK, holds the SPS_ITEM table of the chosen detail.
        /// </summary>
        public SPSDetail.SPS_ITEMDataTable NewSPS_ItemData = new SPSDetail.SPS_ITEMDataTable();
        public SPSDetail spsDetailNew = new SPSDetail();
        public Decimal SpsId = -1;
        private DataSetContainer dsc = null;
        
        public OrderDetail InitalSelection = null;
        #endregion Public Properties
        #region Private Members
        private ProcedureCodePickerCtr procedureCodePickerCtr1;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.ComponentModel.IContainer components = null;



        #endregion Private Members
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // ShowDialogWithLocking checks for this Cancel result.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // The rows are read before the form is hidden, while the picker still holds the
                // user's choice.
                spsDetailNew = this.procedureCodePickerCtr1.GetSPSDetail(true);
                this.Visible = false;
                Cursor.Current = Cursors.WaitCursor;
                try
                {
                    // Takes the first row of each table. An empty table throws here, but the outer
                    // finally still closes with OK, leaving DefaultRP, DefaultSP and
                    // NewSPS_ItemData at their earlier values.
                    DefaultRP = (decimal)spsDetailNew.REQUESTED_PROCEDURE.Select()[0][spsDetailNew.REQUESTED_PROCEDURE.RP_CODE_KEYColumn.ColumnName];
                    DefaultSP = (decimal)spsDetailNew.SPS.Select()[0][spsDetailNew.SPS.SPS_CODE_KEYColumn.ColumnName];
                    NewSPS_ItemData = spsDetailNew.SPS_ITEM;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }
            finally
            {
                // Runs even when the extraction above fails, so the result is always OK once the
                // button is clicked.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer-owned components only on explicit disposal, not from a finalizer.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeStudy));
            this.btnCancel = new System.Windows.Forms.Button();
            this.procedureCodePickerCtr1 = new Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.ProcedureCodePickerCtr();
            this.btnOK = new System.Windows.Forms.Button();

            this.SuspendLayout();
            this.btnCancel.AccessibleName = "UI.Scheduling.Controls.ProcedureCodePicker.OpenForm";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(639, 369);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // procedureCodePickerCtr1
            // 
            this.procedureCodePickerCtr1.AccessibleName = "UI.Scheduling.Controls.ProcedureCodePicker.OpenForm";
            this.procedureCodePickerCtr1.HideSeriesButtons = false;
            this.procedureCodePickerCtr1.Location = new System.Drawing.Point(1, 1);
            this.procedureCodePickerCtr1.Name = "procedureCodePickerCtr1";
            this.procedureCodePickerCtr1.ProcedureLevel = Velneto.LandeTor.Configuration.SystemConfiguration.ProcedureCodeLevel._MIN;
            this.procedureCodePickerCtr1.ProtocolOrgStructure = null;
            this.procedureCodePickerCtr1.SchedulingSettingsState = null;
            this.procedureCodePickerCtr1.SearchPanel = "";
            this.procedureCodePickerCtr1.SeriesSelection = decimal.MinusOne;
            this.procedureCodePickerCtr1.Size = new System.Drawing.Size(1023, 517);
            this.procedureCodePickerCtr1.StudyKeysToDelete = null;
            this.procedureCodePickerCtr1.TabIndex = 0;
            this.procedureCodePickerCtr1.UseActiveStudyForProcedure = false;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.Scheduling.Controls.ProcedureCodePicker.OpenForm";
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(558, 369);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // ChangeStudy
            //
            this.AccessibleName = "";
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(726, 400);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.procedureCodePickerCtr1);
            this.MinimumSize = new System.Drawing.Size(624, 329);
            this.Name = "ChangeStudy";
            this.Text = "Select a study to be performed now, on '{0}'.";
            this.Load += new System.EventHandler(this.ChangeStudy_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.ChangeStudy_Layout);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
