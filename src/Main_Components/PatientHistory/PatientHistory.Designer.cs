namespace Velneto.LandeTor.UI.Main_Components.PatientHistory
{
    partial class PatientHistory
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Velneto.LandeTor.Lib.util.EventHelper.UnRegisterAllEvents(this);
            if (mPatientHistoryDWCViewer != null)
            {
                if (mPatientHistoryDWCViewer.Parent != null)
                {
                    mPatientHistoryDWCViewer.Parent.Controls.Remove(mPatientHistoryDWCViewer);
                }
                mPatientHistoryDWCViewer.Dispose();
                mPatientHistoryDWCViewer = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.baseWorkListControl1 = new Velneto.LandeTor.UI.Views.BaseWorkListControl();
            this.SuspendLayout();
            // 
            // baseWorkListControl1
            // 
            this.baseWorkListControl1.AccessibleName = "UI.WorkList.Open";
            this.baseWorkListControl1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.baseWorkListControl1.Caption = "";
            this.baseWorkListControl1.Controller = null;
            this.baseWorkListControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.baseWorkListControl1.Location = new System.Drawing.Point(0, 0);
            this.baseWorkListControl1.Name = "baseWorkListControl1";
            this.baseWorkListControl1.ParentControl = null;
            this.baseWorkListControl1.PatientSummaryVisible = false;
            this.baseWorkListControl1.Size = new System.Drawing.Size(491, 188);
            this.baseWorkListControl1.TabIndex = 0;
            this.baseWorkListControl1.WLFormController = null;
            // 
            // PatientHistory
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.baseWorkListControl1);
            this.Name = "PatientHistory";
            this.Size = new System.Drawing.Size(491, 188);
            this.Load += new System.EventHandler(this.PatientHistory_Load);
            this.VisibleChanged += new System.EventHandler(this.PatientHistory_VisibleChanged);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.PatientHistory_Layout);
            this.ResumeLayout(false);
        }

        private Velneto.LandeTor.UI.Views.BaseWorkListControl baseWorkListControl1;
    }
}
