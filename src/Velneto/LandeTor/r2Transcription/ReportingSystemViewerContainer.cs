using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Reporting;
using WordProxyInf;

namespace Velneto.LandeTor.r2Transcription
{
    /// <summary>
    /// Shows the editor of a report document (the reporting system that holds it) filling the
    /// container; setting another reporting system replaces the editor shown. A report kept as a
    /// PDF is held in PDFsystem instead, whose control the callers place themselves.
    /// </summary>
    public class ReportingSystemViewerContainer : UserControl
    {
        private IReportingSystem mReportingSystem;
        private Control mEditor;

        public ReportingSystemViewerContainer()
        {
            Name = "ReportingSystemViewerContainer";
        }

        public IPDFViewer PDFsystem { get; set; }

        public IReportingSystem ReportingSystem
        {
            get { return mReportingSystem; }
            set
            {
                if (ReferenceEquals(mReportingSystem, value))
                {
                    return;
                }
                if (mEditor != null && Controls.Contains(mEditor))
                {
                    Controls.Remove(mEditor);
                }
                mEditor = null;
                mReportingSystem = value;
                if (value != null)
                {
                    mEditor = value.ProvideEditorControl();
                    if (mEditor != null)
                    {
                        mEditor.Dock = DockStyle.Fill;
                        Controls.Add(mEditor);
                    }
                }
            }
        }

        /// <summary>
        /// Closes the document shown so that the next one can be loaded.
        /// </summary>
        public void closeDocument()
        {
            if (mReportingSystem != null)
            {
                mReportingSystem.Close();
                ReportingSystem = null;
            }
        }
    }
}
