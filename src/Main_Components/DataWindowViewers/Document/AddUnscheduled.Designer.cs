using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document
{
    partial class AddUnscheduled
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddUnscheduled));
            this.btnCancel = new System.Windows.Forms.Button();
            this.procedureCodePickerCtr1 =
                new Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.
                    ProcedureCodePickerCtr();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.Scheduling.Controls.ProcedureCodePicker.OpenForm";
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(639, 293);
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
            this.procedureCodePickerCtr1.ProcedureLevel = default(Velneto.LandeTor.Configuration.SystemConfiguration.ProcedureCodeLevel);
            this.procedureCodePickerCtr1.ProtocolOrgStructure = null;
            this.procedureCodePickerCtr1.SchedulingSettingsState = null;
            this.procedureCodePickerCtr1.SearchPanel = "";
            this.procedureCodePickerCtr1.SeriesSelection = decimal.MinValue;
            this.procedureCodePickerCtr1.Size = new System.Drawing.Size(722, 517);
            this.procedureCodePickerCtr1.StudyKeysToDelete = null;
            this.procedureCodePickerCtr1.TabIndex = 0;
            this.procedureCodePickerCtr1.UseActiveStudyForProcedure = false;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.Scheduling.Controls.ProcedureCodePicker.OpenForm";
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(558, 293);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // AddUnscheduled
            // 
            this.AccessibleName = "";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(726, 324);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.procedureCodePickerCtr1);
            this.MinimumSize = new System.Drawing.Size(624, 329);
            this.Name = "AddUnscheduled";
            this.Text = "Select a study to be performed now, on \'{0}\'.";
            this.Load += new System.EventHandler(this.AddUnscheduled_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.AddUnscheduled_Layout);
            this.ResumeLayout(false);
        }

        #endregion

        protected Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker.
            ProcedureCodePickerCtr procedureCodePickerCtr1;

        protected System.Windows.Forms.Button btnCancel;
        protected System.Windows.Forms.Button btnOK;
    }
}
