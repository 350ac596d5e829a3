using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.r2Transcription;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using WordProxyInf;
using r2Common.Fields;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    /// <summary>
    /// When the report document is filled from the data window: only while subscribed to its
    /// changes, or always (on every tab change).
    /// </summary>
    public enum PopulateSubscriptionType
    {
        IF_SUBSCRIBED,
        ALWAYS
    }

    public delegate void BeforePopulateEventHandler(object sender, DWContainer aDWC, ref PopulateSubscriptionType aSubscriptionType);

    /// <summary>
    /// The report document of a reporting form: loads REPORT.DOCUMENT of the form's
    /// DataSetContainer into the reporting system (Word), saves the edited document back, and
    /// writes / restores it for the form's recovery.
    /// </summary>
    public class ContextAwareReportViewer : ContextAwareUserControl, ILoadable, ISaveable
    {
        private const string RecoveryFileName = "data.doc";

        private ReportingSystemViewerContainer mContainer;
        private bool mHasChanges = false;
        private bool mTrackDocumentChanges = true;
        private bool mReadOnly = false;

        public event EventHandler DataChanged;
        public event EventHandler DataCommitted;
        public event BeforePopulateEventHandler BeforePopulate;

        public ContextAwareReportViewer()
        {
            mContainer = new ReportingSystemViewerContainer();
            mContainer.Dock = DockStyle.Fill;
            Controls.Add(mContainer);
            Name = "ContextAwareReportViewer";
            reportingMode = ReportingDirector.ReportingMode.PPS;
            SavedSpeechData = true;
        }

        #region Properties

        public ReportingSystemViewerContainer ReportingSystemViewerContainer
        {
            get { return mContainer; }
        }

        public ReportingDirector.ReportingMode reportingMode { get; set; }

        /// <summary>Whether the speech data of the report was saved with it.</summary>
        public bool SavedSpeechData { get; set; }

        public int WordCount { get; set; }
        public int LineCount { get; set; }
        public int CharCount { get; set; }

        /// <summary>
        /// True while the document is the unchanged blank report (no text written yet).
        /// </summary>
        public bool IsUsingBlankStandardAnswer { get; private set; }

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                if (ReportingSystem != null && ReportingSystem.Document != null)
                {
                    ReportingSystem.ReadOnly = value;
                }
            }
        }

        private IReportingSystem ReportingSystem
        {
            get { return mContainer.ReportingSystem; }
        }

        /// <summary>
        /// The document was edited since it was loaded or saved.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return mHasChanges || (mTrackDocumentChanges && ReportingSystem != null && ReportingSystem.Document != null && !ReportingSystem.Saved);
            }
            set
            {
                mHasChanges = value;
                if (value)
                {
                    IsUsingBlankStandardAnswer = false;
                    if (DataChanged != null)
                    {
                        DataChanged(this, EventArgs.Empty);
                    }
                }
                else if (ReportingSystem != null && ReportingSystem.Document != null)
                {
                    ReportingSystem.Saved = true;
                    FollowUserEdits();
                }
            }
        }

        #endregion

        #region ILoadable / ISaveable

        public void LoadData(DataSetContainer aDSC)
        {
            CloseReport();
            if (aDSC == null || aDSC.reportDetail == null)
            {
                return;
            }
            if (aDSC.reportDetail.REPORT.Count == 0)
            {
                // A study not reported yet comes without a report: a new one is started for it.
                if (aDSC.ReadOnly || aDSC.ppsDetail == null || aDSC.ppsDetail.PPS.Count == 0)
                {
                    return;
                }
                NewReport(aDSC);
            }
            ReportDetail.REPORTRow report = aDSC.reportDetail.REPORT[0];
            bool newReport = report.IsDOCUMENTNull() || report.DOCUMENT.Length == 0;
            string file = LocalFileName(aDSC);
            // A report written elsewhere (transcribed) may come as its plain text only.
            byte[] document = !newReport ? report.DOCUMENT : (report.IsDOCUMENT_TEXTNull() ? new byte[0] : System.Text.Encoding.UTF8.GetBytes(report.DOCUMENT_TEXT));
            mContainer.ReportingSystem = WordProxyFactory.CreateInstance();
            // The document's fields are described by the map kept beside it.
            ReportingSystem.DocumentMap = DocumentMap.Deserialize(report.IsMAPNull() ? null : report.MAP);
            ReportHelper.Populate(ReportingSystem, document, file, FindParentDWC(), mReadOnly, newReport, aDSC);
            IsUsingBlankStandardAnswer = newReport;
            mHasChanges = false;
            ReportingSystem.Saved = true;
            FollowUserEdits();
        }

        public List<string> ValidateData()
        {
            return new List<string>();
        }

        /// <summary>
        /// Writes the edited document into REPORT.DOCUMENT.
        /// </summary>
        public bool Save(DataSetContainer aDSC)
        {
            if (!HasChanges)
            {
                return true;
            }
            if (ReportingSystem == null || ReportingSystem.Document == null || aDSC == null || aDSC.reportDetail == null || aDSC.reportDetail.REPORT.Count == 0)
            {
                return false;
            }
            ReportingSystem.Save();
            aDSC.reportDetail.REPORT[0].DOCUMENT = File.ReadAllBytes(ReportingSystem.FileName);
            aDSC.reportDetail.REPORT[0].DOCUMENT_TEXT = System.Text.Encoding.UTF8.GetString(aDSC.reportDetail.REPORT[0].DOCUMENT);
            if (ReportingSystem.DocumentMap != null)
            {
                aDSC.reportDetail.REPORT[0].MAP = ReportingSystem.DocumentMap.Serialize();
            }
            HasChanges = false;
            if (DataCommitted != null)
            {
                DataCommitted(this, EventArgs.Empty);
            }
            return true;
        }

        #endregion

        #region Display

        public void ShowReportControl(bool aShow)
        {
            mContainer.Visible = aShow;
        }

        /// <summary>
        /// Starts the report over: the written text is cleared to the blank report, which holds
        /// no changes until the radiologist writes again.
        /// </summary>
        public void ResetReport()
        {
            CloseReport();
            DataSetContainer dsc = ParentContextForm == null ? null : ParentContextForm.CurrentContext.DSC;
            if (ReportingSystem != null && dsc != null && dsc.reportDetail != null && dsc.reportDetail.REPORT.Count > 0)
            {
                ReportHelper.Populate(ReportingSystem, new byte[0], LocalFileName(dsc), FindParentDWC(), mReadOnly, true, dsc);
                ReportingSystem.Saved = true;
                IsUsingBlankStandardAnswer = true;
                FollowUserEdits();
            }
        }

        /// <summary>
        /// The user's first edit of the document counts as a change and is told to the form, whether
        /// or not the document's own change event is followed (an addendum is written while it is
        /// not); the program's own fills do not mark the editor as modified.
        /// </summary>
        private void FollowUserEdits()
        {
            TextBoxBase editor = ReportingSystem.ProvideEditorControl() as TextBoxBase;
            if (editor != null)
            {
                editor.ModifiedChanged -= Editor_ModifiedChanged;
                editor.ModifiedChanged += Editor_ModifiedChanged;
                editor.Modified = false;
            }
        }

        private void Editor_ModifiedChanged(object sender, EventArgs e)
        {
            if (((TextBoxBase)sender).Modified && !mReadOnly && ReportingSystem != null && ReportingSystem.Document != null)
            {
                HasChanges = true;
            }
        }

        /// <summary>
        /// Closes the document; the viewer is empty until the next LoadData.
        /// </summary>
        private void CloseReport()
        {
            if (ReportingSystem != null && ReportingSystem.Document != null)
            {
                ReportingSystem.Saved = true;
                ReportingSystem.Close();
            }
            mHasChanges = false;
            IsUsingBlankStandardAnswer = false;
        }

        /// <summary>
        /// Stops counting edits of the document as changes (while the program itself fills it).
        /// </summary>
        public void UnregisterWordDocumentChangeEvent()
        {
            if (ReportingSystem != null && ReportingSystem.Document != null && !ReportingSystem.Saved)
            {
                mHasChanges = true;
            }
            mTrackDocumentChanges = false;
        }

        public void ReregisterWordDocumentChangeEvent()
        {
            if (ReportingSystem != null && ReportingSystem.Document != null)
            {
                ReportingSystem.Saved = true;
            }
            mTrackDocumentChanges = true;
        }

        /// <summary>
        /// Lets listeners choose when the document is filled from aDWC.
        /// </summary>
        public void RaiseBeforePopulate(DWContainer aDWC, ref PopulateSubscriptionType aSubscriptionType)
        {
            if (BeforePopulate != null)
            {
                BeforePopulate(this, aDWC, ref aSubscriptionType);
            }
        }

        /// <summary>
        /// Before a dictation stops, the document on disk is brought up to date.
        /// </summary>
        public void ReportingDirector_BeforeStopRecording(object sender, EventArgs e)
        {
            if (ReportingSystem != null && ReportingSystem.Document != null && !ReportingSystem.Saved && !mReadOnly)
            {
                mHasChanges = true;
                ReportingSystem.Save();
            }
        }

        #endregion

        #region Recovery

        /// <summary>
        /// Copies the current document into the recovery folder.
        /// </summary>
        public bool WriteRecovery(DataSetContainer aDSC, string aRecoveryDir)
        {
            if (ReportingSystem == null || ReportingSystem.Document == null)
            {
                return false;
            }
            ReportingSystem.Save();
            File.Copy(ReportingSystem.FileName, Path.Combine(aRecoveryDir, RecoveryFileName), true);
            return true;
        }

        /// <summary>
        /// Puts a recovered document into the recovered DataSetContainer.
        /// </summary>
        public bool RecoverFiles(DataSetContainer aDSC, string aFileName)
        {
            if (aDSC == null || aDSC.reportDetail == null || aDSC.reportDetail.REPORT.Count == 0 || !File.Exists(aFileName))
            {
                return false;
            }
            aDSC.reportDetail.REPORT[0].DOCUMENT = File.ReadAllBytes(aFileName);
            return true;
        }

        /// <summary>
        /// After a recovered report was loaded: it differs from the server's, so it counts as
        /// changed.
        /// </summary>
        public bool PostRecoveryLoading(RISContext aContext, IReportingSystem aReportingSystem, bool aAbortLoad)
        {
            if (aAbortLoad)
            {
                return false;
            }
            HasChanges = true;
            return true;
        }

        #endregion

        private DWContainer FindParentDWC()
        {
            if (ParentContextForm == null)
            {
                return null;
            }
            Control container = (Control)ControlHelper.GetFirstControlByType(ParentContextForm, typeof(ContextAwareDWContainer), true);
            return container == null ? null : ControlHelper.FindDWC(container);
        }

        /// <summary>
        /// Adds the study's new blank report under a new (negative) key, which the save replaces.
        /// </summary>
        private static void NewReport(DataSetContainer aDSC)
        {
            ReportDetail.REPORTRow report = aDSC.reportDetail.REPORT.NewREPORTRow();
            report["REPORT_KEY"] = -1;
            report.VERSION = 1;
            report.IS_MAX_VERSION = "Y";
            report.ADDENDUM = "N";
            report.FORMAT = "XML.1";
            report.REPORT_CREATED_DATE = DateTime.Now;
            aDSC.reportDetail.REPORT.AddREPORTRow(report);
            aDSC.ppsDetail.PPS[0]["REPORT_KEY"] = -1;
        }

        private static string LocalFileName(DataSetContainer aDSC)
        {
            string dir = ReportingSettings.ReportingPath;
            if (string.IsNullOrEmpty(dir))
            {
                dir = Path.GetTempPath();
            }
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "R" + aDSC.reportDetail.REPORT[0].REPORT_KEY + "-" + DateTime.Now.Ticks + ".doc");
        }
    }
}
