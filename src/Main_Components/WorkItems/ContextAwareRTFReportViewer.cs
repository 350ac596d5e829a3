/*
 * Shows the finished RTF text of the current report in a docked viewer. The viewer is refilled
 * when the parent form's context changes or the form is activated, and it is cleared just before a
 * context switch. LoadData only hooks the parent form's events. The content is always read fresh
 * from the report map of the current context's first REPORT row. When that map has no completed
 * RTF, a plain message is shown instead.
 */
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using r2Common.Fields;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class ContextAwareRTFReportViewer : ContextAwareUserControl, ILoadable
    {
        private RTFViewer rtfViewer1;
        private IContainer components = null;
        public ContextAwareRTFReportViewer()
        {
            InitializeComponent();
        }

        protected override void ParentFormContextChanged(RISContext aContext)
        {
            // The aContext argument is not read; the map comes from the parent form's current
            // context, so that context must hold at least one REPORT row.
            DocumentMap documentMap = DocumentMap.Deserialize(ParentContextForm.CurrentContext.DSC.reportDetail.REPORT[0].MAP);
            // Rtf is assigned only for non-empty text; a null or empty RTFComplete falls back to
            // the plain Text message.
            if (!string.IsNullOrEmpty(documentMap.RTFComplete))
                rtfViewer1.richTextBox1.Rtf = documentMap.RTFComplete;
            else
                rtfViewer1.richTextBox1.Text = "No report to view";
        }

        /// <summary>
        /// aDSC is not used; loading here only hooks parent-form events by name, and the text
        /// itself arrives later through activation or a context change.
        /// </summary>
        public void LoadData(DataSetContainer aDSC)
        {
            EventHelper.RegisterEvent(ParentContextForm, "BeforeContextChanged", new EventHandler(ParentContextForm_BeforeContextChanged));
            EventHelper.RegisterEvent(ParentContextForm, "Deactivate", new EventHandler(ParentContextForm_Deactivate));
            EventHelper.RegisterEvent(ParentContextForm, "Activated", new EventHandler(ParentContextForm_Activate));
        }

        private void ParentContextForm_BeforeContextChanged(object sender, EventArgs e)
        {
            // The handler removes itself, so the viewer is cleared only once for each registration
            // made in LoadData.
            EventHelper.UnRegisterEvent(ParentContextForm, "BeforeContextChanged", new EventHandler(ParentContextForm_BeforeContextChanged));
            rtfViewer1.richTextBox1.Rtf = "";
        }

        private void ParentContextForm_Deactivate(object sender, EventArgs e)
        {
        }

        private void ParentContextForm_Activate(object sender, EventArgs e)
        {
            // Repeats the logic of ParentFormContextChanged so that activation re-reads the
            // current report; a change to one should be mirrored in the other.
            DocumentMap documentMap = DocumentMap.Deserialize(ParentContextForm.CurrentContext.DSC.reportDetail.REPORT[0].MAP);
            if (!string.IsNullOrEmpty(documentMap.RTFComplete))
                rtfViewer1.richTextBox1.Rtf = documentMap.RTFComplete;
            else
                rtfViewer1.richTextBox1.Text = "No report to view";
        }

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.rtfViewer1 = new Velneto.LandeTor.r2Common.Reporting.RTFViewer();
            this.SuspendLayout();
            // 
            // rtfViewer1
            // 
            this.rtfViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtfViewer1.Location = new System.Drawing.Point(0, 0);
            this.rtfViewer1.Name = "rtfViewer1";
            this.rtfViewer1.Size = new System.Drawing.Size(150, 150);
            this.rtfViewer1.TabIndex = 0;
            // 
            // ContextAwareRTFReportViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.rtfViewer1);
            this.Name = "ContextAwareRTFReportViewer";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
