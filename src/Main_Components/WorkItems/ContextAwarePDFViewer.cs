/*
 * Hosts a PDF viewer control from PDFViewerFactory and shows the report PDF for the parent form's
 * current context. On each context change, it checks for a PPS row with a report key and a report
 * row with a PDF document. If they are present, it writes the bytes to a time-stamped file under
 * the reporting path, opens that file and shows the viewer; otherwise it hides the viewer.
 * LoadData subscribes to the form's OnDataClosed event. Its handler unsubscribes itself, closes
 * the viewer and deletes the last file written.
 */
using System;
using System.IO;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.Lib.util;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class ContextAwarePDFViewer : ContextAwareUserControl, Velneto.LandeTor.UI.Main_Components.Base.ILoadable
    {

        private string _PDFFileName;
        private Velneto.LandeTor.r2Common.Reporting.IPDFViewer pdfReportViewer;
        private System.ComponentModel.IContainer components = null;

        public ContextAwarePDFViewer()
        {
            InitializeComponent();
            // One viewer is created per control and is reused for every document.
            pdfReportViewer = Velneto.LandeTor.r2Common.Reporting.PDFViewerFactory.GetPDFViewer();
            System.Windows.Forms.Control PDFViewerControl = pdfReportViewer.GetControl();
            this.Controls.Add(PDFViewerControl);
            PDFViewerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            // The viewer stays hidden until a context with a PDF arrives.
            PDFViewerControl.Visible = false;
        }

        protected override void ParentFormContextChanged(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.RISContext aContext)
        {
            // All six checks must pass before row 0 of either table is indexed. A missing table,
            // an empty table, a null report key or a null document hides the viewer instead.
            if (ParentContextForm.CurrentContext.DSC.ppsDetail != null && ParentContextForm.CurrentContext.DSC.reportDetail != null  && 
                ParentContextForm.CurrentContext.DSC.ppsDetail.PPS.Count > 0 && ParentContextForm.CurrentContext.DSC.reportDetail.REPORT.Count > 0 && 
                !ParentContextForm.CurrentContext.DSC.ppsDetail.PPS[0].IsREPORT_KEYNull() && !ParentContextForm.CurrentContext.DSC.reportDetail.REPORT[0].IsPDF_DOCUMENTNull())
            {
                byte[] buffer = ParentContextForm.CurrentContext.DSC.reportDetail.REPORT[0].PDF_DOCUMENT;
                // FileTime ticks give each call its own name, for example R42_<ticks>.pdf.
                // ReportingPath is joined by plain concatenation, so it needs its own trailing
                // separator.
                string time = System.DateTime.Now.ToFileTimeUtc().ToString();
                _PDFFileName = ReportingSettings.ReportingPath + string.Format("R{0}_{1}.pdf", aContext.DSC.ppsDetail.PPS[0].PPS_KEY, time);
                // Each context change writes a new file, and _PDFFileName holds only the latest
                // one, so only that file is deleted on close.
                System.IO.File.WriteAllBytes(_PDFFileName, buffer);
                pdfReportViewer.Open(_PDFFileName);
                pdfReportViewer.GetControl().Visible = true;
            }
            else
            {
                pdfReportViewer.GetControl().Visible = false;
            }
        }





        #region ILoadable Members

        public void LoadData(Velneto.LandeTor.Datastore.WebReference.DataSetContainer aDSC)
        {
            // Each call adds another registration.
            EventHelper.RegisterEvent(ParentContextForm, "OnDataClosed", new EventHandler(ParentContextForm_OnDataClosed));
        }

        void ParentContextForm_OnDataClosed(object sender, EventArgs e)
        {
            // A new delegate for the same method is passed to remove the registration made in
            // LoadData.
            EventHelper.UnRegisterEvent(ParentContextForm, "OnDataClosed", new EventHandler(ParentContextForm_OnDataClosed));

            //Close the document
            pdfReportViewer.Close();

            // File.Exists returns false for a null name, so nothing is deleted if no PDF was
            // written. Any deletion error is swallowed.
            try
            {
                //Delete the file
                if (File.Exists(_PDFFileName))
                    File.Delete(_PDFFileName);
            }
            catch { }
        }
        #endregion
        #region Component Designer generated code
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ContextAwarePDFViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "ContextAwarePDFViewer";
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


    }
}
