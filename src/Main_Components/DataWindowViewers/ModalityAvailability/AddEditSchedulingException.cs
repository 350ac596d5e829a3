/*
 * Shows a modal dialog where the user picks SPS codes, a patient-type scheduling scheme and a
 * scheduling group for one modality and day. The caller sets the public properties
 * (SelectedModalityKey and SelectedDay, and optionally SelectedSPSCodes, SelectedSchedulingScheme,
 * SchedulingGroup and FromScheduleExceptionEditor) before showing it. The Load handler fills the
 * labels, restores those choices and limits the picker to SPS codes scheduled for the modality in
 * the chosen group; changing the group applies that limit again. On OK the picker's selection is
 * written back to SelectedSPSCodes. If FromScheduleExceptionEditor is false, a
 * ScheduleExceptionEditor opens next and its result becomes this dialog's result; if it is true,
 * the dialog returns OK directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ReportManagers;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ModalityAvailability
{
    public class AddEditSchedulingException : RISForm
    {
        private System.ComponentModel.IContainer components = null;

        private Button btnOK;
        private Button btnCancel;
        private Label label2;
        private Label label3;
        private ErrorProviderFixed errorProvider1;
        private Label lblModality;
        private Label lblDate;
        private ComboBox cmbSchedulingGroup;
        private ComboBox cmbPatientType;
        private DocumentManagerMultiSPSPicker multiSPSPicker;
        private Label label4;
        private Label label1;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.NonMirroredPanel pnlSelector;



        // Track which SPS Codes the user selected from the picker
        public bool FromScheduleExceptionEditor { get; set; }
        /// <summary>
        /// Read on Load to preselect rows in the picker, then overwritten in BtnOkClick with the
        /// keys the user left selected.
        /// </summary>
        public List<decimal> SelectedSPSCodes { get; set; }
        public DateTime SelectedDay { get; set; }
        /// <summary>
        /// Must match a row of the Modality lookup table, because the Load handler reads the found
        /// row without a null check.
        /// </summary>
        public decimal SelectedModalityKey { get; set; }
        /// <summary>
        /// -1 means the caller chose nothing; the Load handler only pushes values other than -1
        /// into the combo boxes.
        /// </summary>
        public decimal SelectedSchedulingScheme { get; set; }
        public decimal SchedulingGroup { get; set; }
        
        


        /// <summary>
        ///     Initializes a new instance of the <see cref="AddEditSchedulingException" /> class.
        /// </summary>
        public AddEditSchedulingException()
        {
            // Must run first: it creates the combo boxes and picker used below and wires their
            // change handlers.
            InitializeComponent();
            SPSCodes codes = new SPSCodes();
            this.StartPosition = FormStartPosition.CenterParent;
            // The picker shows two columns from SPS_CODE, the code and its description.
            List<string> sourceColumnNames = new List<string> { codes.SPS_CODE.CODEColumn.ColumnName, codes.SPS_CODE.DESCRIPTIONColumn.ColumnName };
            List<DocumentManagerMultiSPSPicker.ColumnMapping> columns = new List<DocumentManagerMultiSPSPicker.ColumnMapping>();
            AuthItem mainLookup = new AuthItem();
            RISDataStore.getInstance().loadLookupTable(mainLookup);
            multiSPSPicker.Initialize(typeof(SPSCodes), "SPS_CODE", sourceColumnNames.ToArray(), columns);

            // Patient types come from the ScheduleScheme lookup: the description is shown and the
            // scheme key is the value, read back as a decimal by the change handler.
            ScheduleScheme schedule = (ScheduleScheme)RISDataStore.getInstance().getLookupTable("ScheduleScheme");
            cmbPatientType.DisplayMember = schedule.SCHEDULE_SCHEME.DESCRIPTIONColumn.ColumnName;
            cmbPatientType.ValueMember = schedule.SCHEDULE_SCHEME.SCHEDULE_SCHEME_KEYColumn.ColumnName;
            cmbPatientType.DataSource = schedule.SCHEDULE_SCHEME;

            ModalityScheduleGroup modSchedGrp = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup");
            Dictionary<decimal, string> modSchedGrpAll = new Dictionary<decimal, string>();
            foreach (ModalityScheduleGroup.MODALITY_SCHEDULE_GROUPRow row in modSchedGrp.MODALITY_SCHEDULE_GROUP.Rows)
            {
                // Each group needs its own permission, named from the group name with spaces
                // turned to underscores, e.g. "CT Room" becomes
                // "UI.Scheduling.SchedulingGroups.CT_Room".
                string scheduleName = "UI.Scheduling.SchedulingGroups." + row.NAME.Replace(" ", "_");

                // Only groups where the user's level is AuthLevelEnum.All are offered; if none
                // qualify, the combo is empty and its SelectedValue stays null.
                if (AuthorizationManager.GetAuthLevelCurrentUser(scheduleName) == AuthLevelEnum.All)
                {
                    modSchedGrpAll.Add(row.MODALITY_SCHEDULE_GROUP_KEY, row.NAME);
                }

            }
            // A BindingSource over the dictionary yields KeyValuePair items, so "Key" and "Value"
            // select the group key and the group name.
            cmbSchedulingGroup.DisplayMember = "Value";
            cmbSchedulingGroup.ValueMember = "Key";            
            cmbSchedulingGroup.DataSource = new BindingSource(modSchedGrpAll, null);

            // Binding the combos above can raise the change handlers, which write these
            // properties; resetting them afterwards keeps -1 meaning nothing was chosen by the
            // caller.
            SelectedSchedulingScheme = -1;
            SchedulingGroup = -1;

        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("SonarQube", "S2325:Make \'AddAvailabilityExceptionLayout\' a static method.", Justification = "Event handler 'sender' is always Form")]
        private static void AddAvailabilityExceptionLayout(object sender, System.Windows.Forms.LayoutEventArgs e)
        {
            // Runs on the first layout pass and then unsubscribes, so the form is registered with
            // AuthorizationManager only once.
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= AddAvailabilityExceptionLayout;
                AuthorizationManager.Register(form);
            }
        }

        private void cmbPatientType_SelectedValueChanged(Object sender, EventArgs e)
        {
            // SelectedValue can be null while the list is rebinding or empty, so the previous
            // value is kept then.
            if (cmbPatientType.SelectedValue != null)
            {
                SelectedSchedulingScheme = (decimal) cmbPatientType.SelectedValue;
            }
        }
        private void CmbSchedulingGroupSelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the new group, then narrows the picker to the SPS codes that
            // MODALITY_SCHEDULE lists for this modality and group.
            if (cmbSchedulingGroup.SelectedValue != null)
            {
                SchedulingGroup = (decimal)cmbSchedulingGroup.SelectedValue;
            }
            var sps = new List<decimal>();
            ModalityScheduleGroup modSchedGrp = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup");
            // DataTable.Select filter, e.g. modality 12 and group 3 give "modality_key = 12 and
            // modality_schedule_group_key = 3".
            var foundScheds = modSchedGrp.MODALITY_SCHEDULE.Select(
                $"modality_key = {SelectedModalityKey} and modality_schedule_group_key = {cmbSchedulingGroup.SelectedValue}");
            foreach (var foundSched in foundScheds)
            {
                var sched = (ModalityScheduleGroup.MODALITY_SCHEDULERow) foundSched;
                sps.Add(sched.SPS_CODE_KEY);
            }
            // An empty list is passed when no schedule matches.
            multiSPSPicker.FilterSPSCodes(sps);
        }



        private void AddEditSchedulingExceptionLoad(object sender, EventArgs e)
        {
            Modality modality = (Modality)RISDataStore.getInstance().getLookupTable("Modality");
            Modality.MODALITYRow modalityRow = modality.MODALITY.FindByMODALITY_KEY((decimal)SelectedModalityKey);
            // Shows the trimmed description followed by the modality type code in brackets.
            lblModality.Text = $"{modalityRow.DESCRIPTION.Trim()} ({modalityRow.MODALITY_TYPE_CODE})";
            lblDate.Text = SelectedDay.ToLongDateString();

            if (SelectedSchedulingScheme != -1)
            {
                cmbPatientType.SelectedValue = SelectedSchedulingScheme;
            }
            if (SchedulingGroup != -1)
            {
                // A caller-supplied group wins; otherwise the current user's group from
                // UserContext is tried.
                cmbSchedulingGroup.SelectedValue = SchedulingGroup;
            }
            else
            {
                cmbSchedulingGroup.SelectedValue = UserContext.getInstance().ModalityScheduleGroupKey;
            }

            // Each key is looked up in the SPSCodes lookup table and the rows are handed to the
            // picker as its initial selection.
            if (SelectedSPSCodes != null && SelectedSPSCodes.Count > 0)
            {
                SPSCodes codes = (SPSCodes)RISDataStore.getInstance().getLookupTable("SPSCodes");
                var rows = new List<DataRow>();

                foreach (decimal spscode in SelectedSPSCodes)
                {
                    rows.Add(codes.SPS_CODE.FindBySPS_CODE_KEY(spscode));
                }
                multiSPSPicker.InitValues(typeof(SPSCodes), "SPS_CODE", rows.ToArray(), "", decimal.Zero);
            }

            //add sps filter stuff
            var sps = new List<decimal>();
            ModalityScheduleGroup modSchedGrp = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup");
            // The filter is rebuilt here as well, because setting SelectedValue above raises no
            // change event when the value is unchanged; with no group selected, the picker gets an
            // empty list.
            var foundScheds = cmbSchedulingGroup.SelectedValue == null ? new DataRow[0] : modSchedGrp.MODALITY_SCHEDULE.Select(
                $"modality_key = {SelectedModalityKey} and modality_schedule_group_key = {cmbSchedulingGroup.SelectedValue}");
            foreach (var foundSched in foundScheds)
            {
                var sched = (ModalityScheduleGroup.MODALITY_SCHEDULERow)foundSched;
                sps.Add(sched.SPS_CODE_KEY);
            }
            multiSPSPicker.FilterSPSCodes(sps);

            // The designer labels this button "Next"; when the dialog was opened from the editor,
            // it finishes the step, so the button gets the translated "OK".
            if(FromScheduleExceptionEditor) this.btnOK.Text = GUIIntercept.ApplyTranslation("OK");

        }

        private void BtnOkClick(object sender, EventArgs e)
        {
            // get the selected sps codes for funcs downstream to use
            SelectedSPSCodes = multiSPSPicker.SelectedItemsDS.Tables[0].Rows.Cast<SPSCodes.SPS_CODERow>().Select(row => row.SPS_CODE_KEY).ToList();

            //Verify that the user picked a SPS
            if(SelectedSPSCodes.Count == 0)
            {
                // Returning leaves the dialog open so the user can pick again.
                MessageBoxCS.Show("Please select a valid SPS","Vue RIS",MessageBoxButtons.OK);
                return;
            }

            if(!FromScheduleExceptionEditor)
            {
                // The editor gets the same day, modality and SPS keys plus both combo values; both
                // combos need a selection here, or the decimal casts below throw.
                Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp.ScheduleExceptionEditor editor = new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ScheduleTemp.ScheduleExceptionEditor();
                editor.SelectedSPSCodes = SelectedSPSCodes;

                editor.SelectedDay = SelectedDay;
                editor.SelectedModalityKey = SelectedModalityKey;
                editor.PatientType = (decimal)cmbPatientType.SelectedValue;
                editor.SchedulingGroup = (decimal)cmbSchedulingGroup.SelectedValue;

                editor.Initialize();
                editor.WindowState = FormWindowState.Maximized;
                editor.ShowDialog();
                // This dialog reports whatever the editor returned, so the caller sees whether the
                // exception was saved through the editor.
                this.DialogResult = editor.DialogResult;
            }

            // From the editor, OK only hands the selection back, so the result is OK.
            if (FromScheduleExceptionEditor) this.DialogResult = DialogResult.OK;
            Close();
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            // Set explicitly so the caller sees Cancel even though Close is called directly.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("SonarQube", "S108:Either re-throw this exception or don\'t catch it at all.", Justification = "<Pending>")]
        protected override void Dispose(bool disposing)
        {
            // Frees the components container, which owns errorProvider1.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Builds the controls: the picker sits in pnlSelector, the OK button starts as "Next",
        /// Enter and Escape map to OK and Close, and the Layout and Load handlers are attached
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddEditSchedulingException));
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.errorProvider1 = new Velneto.LandeTor.r2Common.Controls.ErrorProviderFixed(this.components);
            this.lblDate = new System.Windows.Forms.Label();
            this.lblModality = new System.Windows.Forms.Label();
            this.multiSPSPicker = new Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ReportManagers.DocumentManagerMultiSPSPicker();
            this.pnlSelector = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.NonMirroredPanel();
            this.cmbPatientType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbSchedulingGroup = new System.Windows.Forms.ComboBox();
            this.pnlSelector.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(794, 543);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "Next";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.BtnOkClick);
            this.btnOK.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OK";
            this.btnOK.LocationChanged += new System.EventHandler(this.btnOK_LocationChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(875, 543);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Close";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            this.btnCancel.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            // 
            // label2
            // 
            this.label2.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Date:";
            // 
            // label3
            // 
            this.label3.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(49, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Modality:";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // lblDate
            // 
            this.lblDate.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.lblDate.AutoSize = true;
            this.lblDate.Location = new System.Drawing.Point(157, 33);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(30, 13);
            this.lblDate.TabIndex = 9;
            this.lblDate.Text = "Date";
            // 
            // lblModality
            // 
            this.lblModality.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.lblModality.AutoSize = true;
            this.lblModality.Location = new System.Drawing.Point(157, 9);
            this.lblModality.Name = "lblModality";
            this.lblModality.Size = new System.Drawing.Size(77, 13);
            this.lblModality.TabIndex = 9;
            this.lblModality.Text = "Modality Name";
            // 
            // multiSPSPicker
            // 
            this.multiSPSPicker.AllowRowUpdatesInTargetGrid = false;
            this.multiSPSPicker.CallingClass = null;
            this.multiSPSPicker.DriverSourceDataSets = ((System.Collections.Generic.List<System.Data.DataSet>)(resources.GetObject("multiSPSPicker.DriverSourceDataSets")));
            this.multiSPSPicker.Location = new System.Drawing.Point(0, 0);
            this.multiSPSPicker.Name = "multiSPSPicker";
            this.multiSPSPicker.RPPlan = null;
            this.multiSPSPicker.Size = new System.Drawing.Size(937, 414);
            this.multiSPSPicker.TabIndex = 11;
            this.multiSPSPicker.UltraGridTargetIsInEditMode = false;
            // 
            // pnlSelector
            // 
            this.pnlSelector.Controls.Add(this.multiSPSPicker);
            this.pnlSelector.Location = new System.Drawing.Point(12, 68);
            this.pnlSelector.Name = "pnlSelector";
            this.pnlSelector.Size = new System.Drawing.Size(937, 414);
            this.pnlSelector.TabIndex = 24;
            // 
            // cmbPatientType
            // 
            this.cmbPatientType.FormattingEnabled = true;
            this.cmbPatientType.Location = new System.Drawing.Point(160, 493);
            this.cmbPatientType.Name = "cmbPatientType";
            this.cmbPatientType.Size = new System.Drawing.Size(121, 21);
            this.cmbPatientType.TabIndex = 12;
            this.cmbPatientType.SelectedValueChanged += new System.EventHandler(this.cmbPatientType_SelectedValueChanged);
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 496);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Patient Type:";
            // 
            // label4
            // 
            this.label4.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 523);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(92, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Scheduling Group:";
            // 
            // cmbSchedulingGroup
            // 
            this.cmbSchedulingGroup.FormattingEnabled = true;
            this.cmbSchedulingGroup.Location = new System.Drawing.Point(160, 520);
            this.cmbSchedulingGroup.Name = "cmbSchedulingGroup";
            this.cmbSchedulingGroup.Size = new System.Drawing.Size(121, 21);
            this.cmbSchedulingGroup.TabIndex = 12;
            this.cmbSchedulingGroup.SelectedIndexChanged += new System.EventHandler(this.CmbSchedulingGroupSelectedIndexChanged);
            // 
            // AddEditSchedulingException
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleName = "UI.Misc.ScheduleExceptions.Add.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(966, 578);
            this.Controls.Add(this.cmbSchedulingGroup);
            this.Controls.Add(this.cmbPatientType);
            this.Controls.Add(this.pnlSelector);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblModality);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddEditSchedulingException";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "AddAvailabilityException";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(AddAvailabilityExceptionLayout);
            this.Load += new System.EventHandler(this.AddEditSchedulingExceptionLoad);
            this.pnlSelector.ResumeLayout(false);
            this.pnlSelector.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void btnOK_LocationChanged(object sender, EventArgs e)
        {

        }
    }
}
