using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using r2Common.Fields;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.Peripherals;
using Velneto.LandeTor.r2Common.Event_Handlers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using WordProxyInf;

namespace Velneto.LandeTor.ReportingController
{
    /// <summary>
    /// Directs reporting on this workstation: which study's report document and dictation are
    /// active, the shell's recorder and its settings, the reporting files kept per study, and the
    /// commands that the reporting helper, the dictation microphone and the speech engine send to
    /// the open forms (as static events).
    /// The dictation recorder is the stand-in WaveRecordingSystem; no speech recognition engine is
    /// installed here: DependencyCheck says so, the shell then sets up plain dictation-box
    /// reporting, and the speech functions tell the user they are not available.
    /// </summary>
    public class ReportingDirector
    {
        public enum ReportingMode
        {
            Unknown,
            NotReady,
            Live,
            PPS,
            DictationBox,
            Transcription,
            Speech,
            SpeechMagic,
            NuanceVR,
            VRDelay,
            RECORDING_SIMULATION
        }

        public enum UserMode
        {
            User,
            Administrator
        }

        private const string SpeechNotInstalled = "Speech recognition is not installed on this workstation.";

        private static readonly ReportingDirector mInstance = new ReportingDirector();

        private readonly Dictionary<string, List<string>> mReportingFiles = new Dictionary<string, List<string>>();
        private readonly Dictionary<decimal, string> mCachedFileNames = new Dictionary<decimal, string>();
        private readonly Dictionary<string, IReportingSystem> mDocuments = new Dictionary<string, IReportingSystem>();
        private SoundRecorder mActiveRecorder;
        private SoundRecorder mConnectedRecorder;
        private bool mAllowRecording = true;

        #region events of the reporting commands

        public static event EventHandler ExamDoneWorklistEvent;
        public static event EventHandler TranscribedWorklistEvent;
        public static event EventHandler ScheduledWorklistEvent;
        public static event EventHandler OrderedWorklistEvent;
        public static event EventHandler DictatedWorklistEvent;
        public static event EventHandler WCISEvent;
        public static event EventHandler DiagnoseEvent;
        public static event EventHandler AudioWizardCompleteEvent;
        public static event EventHandler ReportingHelperEvent;
        public static event EventHandlers.StringEventHandler SendKeysEvent;
        public static event EventHandlers.StringEventHandler RecognizerChangedEvent;
        public static event EventHandlers.StringEventHandler ShowCommandEvent;

        public static event EventHandler OKReportEvent;
        public static event EventHandler CancelReportEvent;
        public static event EventHandler ApplyReportEvent;
        public static event EventHandler AddendReportEvent;
        public static event EventHandler TogglePressedEvent;
        public static event EventHandler DictatedReportEvent;
        public static event EventHandler DictatedNextEvent;
        public static event EventHandler SignReportEvent;
        public static event EventHandler SignNextReportEvent;
        public static event EventHandler SignOneReportEvent;
        public static event EventHandler SignOneNextReportEvent;
        public static event EventHandler SignTwoReportEvent;
        public static event EventHandler SignTwoNextReportEvent;
        public static event EventHandler SignThreeReportEvent;
        public static event EventHandler SignThreeNextReportEvent;
        public static event EventHandler NextReportEvent;
        public static event EventHandler PreviousReportEvent;
        public static event EventHandler ShowDataWindowEvent;
        public static event EventHandler ShowReportEvent;
        public static event EventHandler BeforeRecording;
        public static event EventHandler BeforeStopRecording;

        #endregion

        private ReportingDirector()
        {
            reportingMode = ReportingMode.NotReady;
            EditMode = UserMode.User;
        }

        public static ReportingDirector getInstance()
        {
            return mInstance;
        }

        #region state

        public ReportingMode reportingMode { get; set; }

        public UserMode EditMode { get; set; }

        /// <summary>
        /// The shell's own recorder, made by InitializeReportingControl.
        /// </summary>
        public SoundRecorder SoundRecorder { get; private set; }

        /// <summary>
        /// The report document of the active study, null when no study is active.
        /// </summary>
        public IReportingSystem ReportingSystem { get; private set; }

        /// <summary>
        /// The alias (PPS key) of the active study.
        /// </summary>
        public string Alias { get; private set; }

        public RISContext ActiveContext { get; private set; }

        /// <summary>
        /// The data window that the reporting helper shows for the active form, or null.
        /// </summary>
        public Control ShownDataWindow { get; private set; }

        public bool AllowRecording
        {
            get { return mAllowRecording; }
            set
            {
                mAllowRecording = value;
                if (mActiveRecorder != null)
                {
                    mActiveRecorder.allowRecording = value;
                }
            }
        }

        public bool IsFinalizing { get; set; }

        public bool FastUserSwitchInProgress { get; set; }

        public bool IsDictationInstalled { get; private set; }

        public bool WorklistMode { get; private set; }

        public string CurrentRecognizer { get; private set; }

        /// <summary>
        /// Where reporting keeps its files while a study is open.
        /// </summary>
        public string TempStoragePath { get; set; }

        #endregion

        #region recorder settings (from the user's preferences)

        public string RecorderSettings { get; private set; }

        public int VORLevel { get; set; }

        public bool AcousticFeedback { get; set; }

        public bool ConfirmRecord { get; set; }

        public bool DoubleClickSeeks { get; set; }

        public int DoubleClickSpeed { get; set; }

        public bool StopOnPlayReleased { get; set; }

        public bool StopOnRecReleased { get; set; }

        public int LeftPedalFunction { get; set; }

        public int RightPedalFunction { get; set; }

        public int TopPedalFunction { get; set; }

        public int AutoBackspaceIntreval { get; set; }

        public bool AutoPunctuation { get; set; }

        public bool SyncOnline { get; set; }

        public bool SyncNewUser { get; set; }

        public bool SyncAuto { get; set; }

        public bool SyncAutoOnSwitchUser { get; set; }

        public int AudioWarningThreshold { get; set; }

        public bool SingleProcessorAffinity { get; set; }

        #endregion

        #region set up

        /// <summary>
        /// Tells what reporting software this workstation has: the dictation recorder (the
        /// stand-in recording system) but no speech recognition engine.
        /// </summary>
        public void DependencyCheck(ref bool aIsDictationInstalled, ref bool aIsSpeechInstalled)
        {
            aIsDictationInstalled = true;
            aIsSpeechInstalled = false;
        }

        public void InitializeReportingControl(bool aIsDictationInstalled)
        {
            IsDictationInstalled = aIsDictationInstalled;
            if (SoundRecorder == null)
            {
                SoundRecorder = new SoundRecorder();
                SoundRecorder.recordingSystem = new WaveRecordingSystem();
            }
        }

        /// <summary>
        /// Takes the recorder settings ("Name=Value;..."): VORLevel and WindingSpeed are applied.
        /// </summary>
        public void InitializeRecorder(string aSettings)
        {
            RecorderSettings = aSettings ?? string.Empty;
            InitializeReportingControl(IsDictationInstalled);
            foreach (string wEntry in RecorderSettings.Split(';'))
            {
                string[] wPair = wEntry.Split('=');
                int wValue;
                if (wPair.Length != 2 || !int.TryParse(wPair[1].Trim(), out wValue))
                {
                    continue;
                }
                switch (wPair[0].Trim().ToUpperInvariant())
                {
                    case "VORLEVEL":
                        VORLevel = wValue;
                        break;
                    case "WINDINGSPEED":
                        SoundRecorder.recordingSystem.WindingSpeed = wValue;
                        break;
                }
            }
        }

        public void InitializeReport(ReportingMode aMode)
        {
            InitializeReportingControl(IsDictationInstalled);
            reportingMode = aMode;
        }

        /// <summary>
        /// Starts the speech engine for the user's profile; false, since there is none.
        /// </summary>
        public bool InitializePhilips(string aProfile, string aUser)
        {
            return false;
        }

        public void InitRecognizers()
        {
            CurrentRecognizer = null;
        }

        public void ChangeRecognizer(string aRecognizer)
        {
            CurrentRecognizer = aRecognizer;
            if (RecognizerChangedEvent != null)
            {
                RecognizerChangedEvent(aRecognizer);
            }
        }

        public void SetWorklistMode(bool aWorklistMode)
        {
            WorklistMode = aWorklistMode;
        }

        #endregion

        #region active document

        /// <summary>
        /// Makes the study the active one: its report document and its recorder get the reporting
        /// commands from now on.
        /// </summary>
        public void SetActiveDocument(string aPPSKey, SoundRecorder aRecorder, IReportingSystem aReportingSystem, RISContext aContext)
        {
            if (aReportingSystem == null)
            {
                throw new AbortLoadStudyException("The report of this study cannot be opened: no reporting system is available.");
            }
            Alias = aPPSKey;
            mActiveRecorder = aRecorder;
            ReportingSystem = aReportingSystem;
            ActiveContext = aContext;
            mDocuments[aPPSKey] = aReportingSystem;
            if (aRecorder != null)
            {
                aRecorder.allowRecording = aRecorder.allowRecording && mAllowRecording;
            }
            if (ShowReportEvent != null)
            {
                ShowReportEvent(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// With null, no study is active any more.
        /// </summary>
        public void SetActiveDocument(string aPPSKey)
        {
            if (aPPSKey == null || aPPSKey == Alias)
            {
                Alias = null;
                mActiveRecorder = null;
                ReportingSystem = null;
                ActiveContext = null;
            }
        }

        /// <summary>
        /// Closes the study's report document without saving it.
        /// </summary>
        public void Close(decimal aPPSKey)
        {
            string wAlias = aPPSKey.ToString();
            IReportingSystem wDocument;
            if (mDocuments.TryGetValue(wAlias, out wDocument))
            {
                mDocuments.Remove(wAlias);
                try
                {
                    wDocument.Close();
                }
                catch (Exception)
                {
                    // already closed by its viewer
                }
            }
            SetActiveDocument(wAlias);
        }

        public void ShowDataWindow(Control aDataWindow)
        {
            ShownDataWindow = aDataWindow;
            if (ShowDataWindowEvent != null)
            {
                ShowDataWindowEvent(aDataWindow, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Inserts an auto text document at the cursor of the active report.
        /// </summary>
        public void InsertAutoText(string aFileName, bool aProtect, bool aMoveToNextField, bool aReDraw)
        {
            if (ReportingSystem == null || !File.Exists(aFileName))
            {
                return;
            }
            ReportingSystem.InsertFileOutsideEditor(aFileName);
            if (aReDraw)
            {
                ReportingSystem.ReDraw();
            }
        }

        /// <summary>
        /// Writes the values (by field name) into the active report's fields; with
        /// aCopyWholeField a field's text is replaced, otherwise the value is added to it.
        /// </summary>
        public void SetUserInput(Hashtable aValues, bool aCopyWholeField)
        {
            if (ReportingSystem == null || ReportingSystem.DocumentMap == null || aValues == null)
            {
                return;
            }
            foreach (DictionaryEntry wEntry in aValues)
            {
                foreach (Field wField in ReportingSystem.DocumentMap.GetFieldByName(Convert.ToString(wEntry.Key)))
                {
                    string wValue = Convert.ToString(wEntry.Value);
                    if (!aCopyWholeField)
                    {
                        wValue = ReportingSystem.GetFieldText(wField) + wValue;
                    }
                    ReportingSystem.SetFieldValue(wField, wValue);
                }
            }
            ReportingSystem.Saved = false;
        }

        /// <summary>
        /// Asks the reporting helper to redraw its trees for the active study.
        /// </summary>
        public void TreeBaseDrawObjects()
        {
            ReportingHelper wHelper = ReportingHelper.getInstance();
            if (wHelper != null)
            {
                wHelper.RedrawTrees(ActiveContext);
            }
        }

        #endregion

        #region reporting files

        /// <summary>
        /// The file name (without folder and extension) the study's reporting files use in this
        /// session.
        /// </summary>
        public string getCachedReportingFileNameByPPSKey(decimal aPPSKey)
        {
            lock (mCachedFileNames)
            {
                string wName;
                if (!mCachedFileNames.TryGetValue(aPPSKey, out wName))
                {
                    wName = string.Format("{0}_{1}", aPPSKey, Guid.NewGuid().ToString("N").Substring(0, 8));
                    mCachedFileNames[aPPSKey] = wName;
                }
                return wName;
            }
        }

        public void RegisterNewReportingFile(string aFileName, string aAlias)
        {
            if (string.IsNullOrEmpty(aFileName) || aAlias == null)
            {
                return;
            }
            lock (mReportingFiles)
            {
                List<string> wFiles;
                if (!mReportingFiles.TryGetValue(aAlias, out wFiles))
                {
                    wFiles = new List<string>();
                    mReportingFiles[aAlias] = wFiles;
                }
                if (!wFiles.Contains(aFileName))
                {
                    wFiles.Add(aFileName);
                }
            }
        }

        /// <summary>
        /// Deletes the reporting files registered for the study.
        /// </summary>
        public void RemoveReportingFiles(string aAlias)
        {
            List<string> wFiles;
            lock (mReportingFiles)
            {
                if (!mReportingFiles.TryGetValue(aAlias, out wFiles))
                {
                    return;
                }
                mReportingFiles.Remove(aAlias);
            }
            foreach (string wFile in wFiles)
            {
                try
                {
                    if (File.Exists(wFile))
                    {
                        File.Delete(wFile);
                    }
                }
                catch (IOException)
                {
                    // still open: left for the next clean up
                }
            }
        }

        /// <summary>
        /// The recording system a study's recorder plays its dictation with.
        /// </summary>
        public IRecordingSystem ProvideRecordingSystem(DataSetContainer aDSC, ReportingMode aMode)
        {
            return new WaveRecordingSystem();
        }

        /// <summary>
        /// Makes the cleaned copy of a recognized dictation; without a speech engine there is
        /// nothing to remove, so the copy is the dictation itself.
        /// </summary>
        public void CleanWaveFile(string aRecognitionFile, string aWaveFile, string aCleanWaveFile)
        {
            File.Copy(aWaveFile, aCleanWaveFile, true);
        }

        /// <summary>
        /// Adds the speech engine's files of the dictation to the data to save; there are none.
        /// </summary>
        public DataSetContainer GatherSpeechReportingFilesForSave(DataSetContainer aDSC, string aWaveFile)
        {
            return aDSC;
        }

        /// <summary>
        /// Closes every open report, stops the recorder and deletes the session's reporting files.
        /// </summary>
        public void CleanUp()
        {
            foreach (IReportingSystem wDocument in new List<IReportingSystem>(mDocuments.Values))
            {
                try
                {
                    wDocument.Close();
                }
                catch (Exception)
                {
                    // already closed
                }
            }
            mDocuments.Clear();
            SetActiveDocument((string)null);
            if (SoundRecorder != null)
            {
                SoundRecorder.Stop();
            }
            List<string> wAliases;
            lock (mReportingFiles)
            {
                wAliases = new List<string>(mReportingFiles.Keys);
            }
            foreach (string wAlias in wAliases)
            {
                RemoveReportingFiles(wAlias);
            }
        }

        #endregion

        #region dictation microphone

        public void ConnectToPeripheralControl(SoundRecorder aRecorder)
        {
            mConnectedRecorder = aRecorder;
            PeripheralControl.Connect(aRecorder);
        }

        public void DisconnectPeripheralControl()
        {
            mConnectedRecorder = null;
            PeripheralControl.Disconnect();
        }

        public void ActivatePeripheralControl()
        {
            PeripheralControl.Connect(mConnectedRecorder ?? mActiveRecorder);
        }

        #endregion

        #region speech recognition (not installed)

        public string[] PhoneticTranscribe(string aText)
        {
            return new string[0];
        }

        public void StartAudioWizard()
        {
            ShowSpeechNotInstalled();
        }

        public void StartInitialTraining()
        {
            ShowSpeechNotInstalled();
        }

        public void SyncUserCache()
        {
            ShowSpeechNotInstalled();
        }

        public void SynchronizePhilips()
        {
            ShowSpeechNotInstalled();
        }

        public void OpenSpeechAccuracyTrainer()
        {
            ShowSpeechNotInstalled();
        }

        public void OpenPersonalLexiconManager()
        {
            ShowSpeechNotInstalled();
        }

        /// <summary>
        /// Drops a half started speech session: back to not ready.
        /// </summary>
        public void ResetSpeechMagic()
        {
            if (reportingMode == ReportingMode.SpeechMagic || reportingMode == ReportingMode.NuanceVR)
            {
                reportingMode = ReportingMode.NotReady;
            }
        }

        /// <summary>
        /// The speech engine's follow up of a saved, recovered or finalized report: with no
        /// engine, only the recognizer state is reset.
        /// </summary>
        public void RegisterForAdaptation()
        {
            CurrentRecognizer = null;
        }

        public void SpeechMagicFinalization(DataSetContainer aDSC)
        {
            CurrentRecognizer = null;
        }

        public void SpeechPostRecoveryLoading()
        {
            CurrentRecognizer = null;
        }

        public void SpeechPostFinalizationLoading(DataSetContainer aDSC)
        {
            CurrentRecognizer = null;
        }

        public void ToggleRecognizerOnAddendum()
        {
            ChangeRecognizer("Addendum");
        }

        private static void ShowSpeechNotInstalled()
        {
            MessageBox.Show(SpeechNotInstalled, "Reporting", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion
    }
}
