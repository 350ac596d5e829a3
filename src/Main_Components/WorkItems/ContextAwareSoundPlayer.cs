/*
 * Hosts a dictation recorder control for the current procedure context. LoadData first uses
 * IsLoadable to decide whether dictation applies, then writes the stored audio for the PPS key to
 * a wav file under the reporting path, optionally cleans it with stored recognition data, sets the
 * recording permissions and opens the recorder on that file. Parent-form events then drive the
 * recorder: activation connects the peripheral and activates dictation, deactivation disconnects
 * it, and a context change or data closing closes the recorder and deletes the temporary wav. Save
 * and recovery copy the recorder's file back into the dataset through FillDictationDetailDS, which
 * updates the single non-deleted DICTATION row or adds a new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Configuration;
using System.Diagnostics;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using System.Threading;

namespace Velneto.LandeTor.UI.Main_Components.WorkItems
{
    public class ContextAwareSoundPlayer : ContextAwareUserControl, ISaveable, ILoadable, IComponents
    {
        /// <summary>
        /// Path of the temporary audio file that LoadData writes and opens; it may be swapped for
        /// the cleaned "C"-prefixed file, and it is deleted on BeforeContextChanged and
        /// OnDataClosing.
        /// </summary>
        private string _waveFile;
        /// <summary>
        /// Set through the HasChanges setter, for example by PostRecoveryLoading; while true,
        /// HasChanges reports true without asking the recorder.
        /// </summary>
        private bool mHasChanges;
        private SoundRecorderUI dictControl1;

        /// <summary>
        /// Defaults to true; LoadData cleans the wave file with recognition data only when this is
        /// false.
        /// </summary>
        public bool InteractiveEnabled
        {
            get
            {
                return _InteractiveEnabled;
            }
            set
            {
                _InteractiveEnabled = value;
            }
        }

        public SoundRecorderUI DictationControl
        {
            get
            {
                return dictControl1;
            }
        }

        /// <summary>
        /// Re-evaluated on every read. The checks run in order and the first failing one returns
        /// false: dictation must be installed, PPS-level forms are rejected in VRDelay mode or when
        /// no usable dictation exists, and result views also need the config flag and an auth level
        /// of 0. Example: an exams view in VRDelay mode gives false regardless of its dictation
        /// rows.
        /// </summary>
        public bool IsLoadable
        {
            get
            {
                if (RISShellView.getInstance().IsDictationInstalled == false)
                    return false;

                // These four view types count as PPS level; at that level only existing audio can
                // be loaded.
                bool isPPSLevel = (ParentContextForm is ContextAwareViewResult || ParentContextForm is ContextAwareViewExams || ParentContextForm is ContextAwarePresentation || ParentContextForm is ContextAwarePeerReview);
                if (isPPSLevel && 
                    (ReportingDirector.getInstance().reportingMode == ReportingDirector.ReportingMode.VRDelay))
                {
                    return false;
                }

                // At PPS level a DICTATION row must exist and RECOGNITION_SM must be empty; a
                // single recognition row makes the player unloadable. The null check
                // short-circuits before the Count reads.
                if (isPPSLevel && (ParentContextForm.CurrentContext.DSC.dictationDetail == null || ParentContextForm.CurrentContext.DSC.dictationDetail.DICTATION.Count == 0 || ParentContextForm.CurrentContext.DSC.dictationDetail.RECOGNITION_SM.Count > 0))
                {
                    return false;
                }

                if (ParentContextForm is ContextAwareViewResult)
                {
                    if (!((SystemConfiguration)GUIConfiguration.getInstance()).ReportingProvideDictationToReferring)
                        return false;

                    // Any auth level other than exactly 0 refuses loading for referring users.
                    if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Reporting.RefferingDictationEnabled") != 0)
                        return false;
                }

                return true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Logger.Log(100903);   // ContextAwareSoundPlayer Dispose() Called

            // Clears every EventHelper registration for this control, including OnContextChanged,
            // which OnDataClosing leaves in place.
            EventHelper.UnRegisterAllEvents(this);  // remove events
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        public ContextAwareSoundPlayer()
        {
            Logger.Log(100904, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();
            Logger.Log(100904, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// When IsLoadable is false, only the timing log runs: no events are hooked, no file is
        /// written and the recorder is never opened.
        /// </summary>
        public void LoadData(DataSetContainer aDSC)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareSoundPlayer LoadData started");
            Stopwatch loadDataTimer = new Stopwatch();
            loadDataTimer.Start();
            try
            {
                if (IsLoadable)
                {
                    // OnDataClosing later removes the first four registrations; OnContextChanged
                    // stays until Dispose.
                    EventHelper.RegisterEvent(ParentContextForm, "OnDataClosing", new EventHandler(ParentContextForm_OnDataClosing));
                    EventHelper.RegisterEvent(ParentContextForm, "Activated", new EventHandler(ParentContextForm_Activated));
                    EventHelper.RegisterEvent(ParentContextForm, "Deactivate", new EventHandler(ParentContextForm_Deactivate));
                    EventHelper.RegisterEvent(ParentContextForm, "BeforeContextChanged", new EventHandler(ParentContextForm_BeforeContextChanged));
                    EventHelper.RegisterEvent(ParentContextForm, "OnContextChanged", new DataWindowViewers.ContextChanged(ParentContextForm_OnContextChanged));

                    // Blocks the calling thread, polling every 100 ms, while speech recognition is
                    // enabled in user preferences and the shell's speech setup thread is still
                    // alive; the recorder setup below runs only after that thread ends.
                    while (UserPreferenceContainer.getInstance().SMEnabled && RISShellView.getInstance().SpeechSetupThread.IsAlive)
                    {
                        Thread.Sleep(100);
                    }

                    // Builds reporting path + "\" + cached file name for the PPS key + ".wav"; for
                    // example, path C:\R and name 123 give C:\R\123.wav.
                    _waveFile = string.Format("{0}\\{1}.{2}", ReportingSettings.ReportingPath, ReportingDirector.getInstance().getCachedReportingFileNameByPPSKey(aDSC.ppsDetail.PPS[0].PPS_KEY), "wav");

                    bool isPPSLevel = (ParentContextForm is ContextAwareViewResult || ParentContextForm is ContextAwareViewExams || ParentContextForm is ContextAwarePresentation || ParentContextForm is ContextAwarePeerReview);
                    // Approved mode here means the PPS status equals either the approved status
                    // key or the sign level.
                    bool isApprovedMode = aDSC.ppsDetail.PPS[0].STATUS_KEY == ((SystemConfiguration)GUIConfiguration.getInstance()).ApprovedStatusKey || aDSC.ppsDetail.PPS[0].STATUS_KEY == ((SystemConfiguration)GUIConfiguration.getInstance()).SignLevel;

                    // Audio is written only when at least one non-deleted DICTATION row exists;
                    // otherwise nothing is written before the recorder is opened.
                    if (aDSC.dictationDetail != null &&
                        aDSC.dictationDetail.DICTATION.Count > 0 && !aDSC.dictationDetail.DICTATION.IsAllRowsDeleted())
                    {
                        // In approved mode outside PPS level, the stored audio is not written to
                        // disk.
                        if (!(isApprovedMode) || isPPSLevel)
                        {
                            Int32 rowIndex = aDSC.dictationDetail.DICTATION.GetNotDeletedRowIndex();
                            // An empty AUDIO array leaves no file on disk.
                            if (aDSC.dictationDetail.DICTATION[rowIndex].AUDIO.Length != 0)
                                File.WriteAllBytes(_waveFile, aDSC.dictationDetail.DICTATION[rowIndex].AUDIO);

                            if (!InteractiveEnabled)
                            {
                                if (aDSC.dictationDetail.RECOGNITION_SM.Rows.Count > 0 && !aDSC.dictationDetail.RECOGNITION_SM.IsAllRowsDeleted())
                                {
                                    Int32 srrRowIndex = aDSC.dictationDetail.RECOGNITION_SM.GetNotDeletedRowIndex();
                                    // The srr file shares the wave file's path with an .srr
                                    // extension, for example C:\R\123.srr.
                                    string tempSrrFile = Path.ChangeExtension(_waveFile, "srr");
                                    // Prefixes the file name with "C", so C:\R\123.wav becomes
                                    // C:\R\C123.wav.
                                    string cleanWaveFile = _waveFile.Replace(Path.GetFileName(_waveFile), Path.GetFileName(_waveFile).Insert(0, "C"));
                                    File.WriteAllBytes(tempSrrFile, aDSC.dictationDetail.RECOGNITION_SM[srrRowIndex].SRR_DATA);
                                    ReportingDirector.getInstance().CleanWaveFile(tempSrrFile, _waveFile, cleanWaveFile);  // speech recognition engine adjusts the contents of a file creating another.
                                    // After cleaning, the original wav is deleted and _waveFile
                                    // points to the cleaned file, so later deletes and the open
                                    // call use that file.
                                    File.Delete(_waveFile);
                                    _waveFile = cleanWaveFile;
                                }
                            }
                        }
                    }

                    //disabled the button based on approve or sign mode.
                    if (isApprovedMode || isPPSLevel)
                    {
                        // PPS-level forms are made read-only as well as approved or signed ones:
                        // the control is disabled and recording, appending and overwriting are all
                        // turned off.
                        dictControl1.Enabled = false;
                        dictControl1.SoundRecorder.allowRecording = false;
                        dictControl1.SoundRecorder.allowAppending = false;
                        dictControl1.SoundRecorder.allowOverwritting = false;
                    }
                    else
                    {

                        // Only editable, non-PPS-level contexts allow recording, appending and
                        // overwriting.
                        dictControl1.Enabled = true;
                        dictControl1.SoundRecorder.allowRecording = true;
                        dictControl1.SoundRecorder.allowAppending = true;
                        dictControl1.SoundRecorder.allowOverwritting = true;

                    }
                    // The recording system is chosen before open; WriteRecovery later delegates to
                    // this same object.
                    dictControl1.SoundRecorder.recordingSystem = ReportingDirector.getInstance().ProvideRecordingSystem(aDSC, RISShellView.getInstance().mReportingMode);
                    // Opens the recorder on the final wave path, which may be the cleaned file,
                    // using the PPS key as a string identifier.
                    dictControl1.SoundRecorder.open(_waveFile, aDSC.ppsDetail.PPS[0].PPS_KEY.ToString());
                }
            }
            finally
            {
                // Runs whether or not loading happened or threw, so every call logs its elapsed
                // milliseconds.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareSoundPlayer LoadData finished and took: " + loadDataTimer.ElapsedMilliseconds);
                loadDataTimer.Stop();
                loadDataTimer = null;
            }
        }

        private void ParentContextForm_OnContextChanged(RISContext aContext)
        {
            // A context change reuses the activation path, passing this control as sender and null
            // event args.
            ParentContextForm_Activated(this, null);
        }

        private void ParentContextForm_BeforeContextChanged(object sender, EventArgs e)
        {
            // The handler removes itself, so close and delete happen once for each registration
            // from LoadData.
            EventHelper.UnRegisterEvent(ParentContextForm, "BeforeContextChanged", new EventHandler(ParentContextForm_BeforeContextChanged));
            // The recorder is closed before the file is deleted, and the current context's PPS key
            // identifies the recording to close.
            dictControl1.SoundRecorder.close(ParentContextForm.CurrentContext.PPSKEY.ToString());

            if (File.Exists(_waveFile))
                File.Delete(_waveFile);
        }

        public override void SetLock(bool aLocked)
        {
            // Locking is forwarded directly to the recorder.
            dictControl1.SoundRecorder.Locked = aLocked;
        }

        private void ParentContextForm_Deactivate(object sender, EventArgs e)
        {
            // Disconnects the peripheral before deactivating dictation, which is the reverse of
            // the activation order.
            ReportingDirector.getInstance().DisconnectPeripheralControl();
            dictControl1.SoundRecorder.DeactivateDictation();
        }

        private void ParentContextForm_Activated(object sender, EventArgs e)
        {
            // When ReportingConnectToSpeechMikeOnLoad returns false, activation does nothing.
            if (ReportingModeHelper.ReportingConnectToSpeechMikeOnLoad())
            {
                // The peripheral is connected to this recorder before dictation is activated with
                // the context's PPS key and status key.
                ReportingDirector.getInstance().ConnectToPeripheralControl(dictControl1.SoundRecorder);

                // THE SOUND PLAYER FORM HAS THE RESPONSIBILITY TO DECIDE IF 
                // DICTATION SHOULD BE ACTIVATED OR NOT IN SPEECH RECOGNITION
                // SOFTWARE, FOR THIS IT NEEDS TO KNOW THE PPS STATUS KEY

                dictControl1.SoundRecorder.ActivateDictation(
                    ParentContextForm.CurrentContext.PPSKEY.ToString(),
                    ParentContextForm.CurrentContext.StatusKey, "");
            }
        }

        private void ParentContextForm_OnDataClosing(object sender, EventArgs e)
        {
            // Removes the four EventHandler registrations made in LoadData; the ContextChanged
            // registration is not removed here.
            EventHelper.UnRegisterEvent(ParentContextForm, "OnDataClosing", new EventHandler(ParentContextForm_OnDataClosing));
            EventHelper.UnRegisterEvent(ParentContextForm, "Activated", new EventHandler(ParentContextForm_Activated));
            EventHelper.UnRegisterEvent(ParentContextForm, "Deactivate", new EventHandler(ParentContextForm_Deactivate));
            EventHelper.UnRegisterEvent(ParentContextForm, "BeforeContextChanged", new EventHandler(ParentContextForm_BeforeContextChanged));

            // Here "approved mode" means a PPS-level form while the shell's mReportingMode is
            // VRDelay; this differs from the status-based flag in LoadData and from the
            // ReportingDirector mode read by IsLoadable.
            bool isApprovedMode = (ParentContextForm is ContextAwareViewResult ||
                ParentContextForm is ContextAwareViewExams ||
                ParentContextForm is ContextAwarePeerReview ||
                ParentContextForm is ContextAwarePresentation)
                && RISShellView.getInstance().mReportingMode == ReportingDirector.ReportingMode.VRDelay;

            // In that mode the recorder stays open, but the wav file is still deleted and
            // dictation is still deactivated.
            if (isApprovedMode == false)
            {
                dictControl1.SoundRecorder.close(ParentContextForm.CurrentContext.PPSKEY.ToString());
            }

            if (File.Exists(_waveFile))
                File.Delete(_waveFile);

            // Calls the deactivate handler directly, because its event registration was removed
            // above.
            ParentContextForm_Deactivate(sender, e);
        }

        #region ISaveable Members

        public event System.EventHandler DataChanged;

        public event System.EventHandler DataCommitted;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasChanges
        {
            // While mHasChanges is false, the result comes from the recorder's isDirty, and only
            // when the control exists and IsLoadable is true; the IsLoadable checks therefore run
            // again on each read.
            get
            {
                // HasChanges will be evaluated for every control in ContextAwareViewResult whenever the user clicks 'Save'
                // If the control is not loadable, skip this check.

                if (mHasChanges == false)
                {
                    if (dictControl1 != null && IsLoadable)
                        return dictControl1.SoundRecorder.isDirty();
                    else
                        return false;
                }
                else
                {
                    return true;
                }
            }
            set
            {
                mHasChanges = value;
            }
        }

        /// <summary>
        /// Never reports validation errors.
        /// </summary>
        public List<string> ValidateData()
        {
            return new List<string>();
        }

        /// <summary>
        /// Empties the recorder, removes the stored audio from the current context's dataset,
        /// deletes the file and reopens the recorder on the same path. The file name is captured
        /// before clear so that the same path is reused.
        /// </summary>
        public void ResetDictation()
        {
            String WaveFilename = dictControl1.SoundRecorder.filename;
            RISContext context = ParentContextForm.CurrentContext;
            dictControl1.SoundRecorder.clear();

            if (context.DSC != null && context.DSC.dictationDetail != null && (context.DSC.dictationDetail.DICTATION.Rows.Count > 0 && !context.DSC.dictationDetail.DICTATION.IsAllRowsDeleted()))
            {
                int index = context.DSC.dictationDetail.DICTATION.GetNotDeletedRowIndex();
                // AUDIO is emptied before Delete because a row already marked deleted can no
                // longer be edited.
                context.DSC.dictationDetail.DICTATION[index].AUDIO = new byte[0];
                context.DSC.dictationDetail.DICTATION[index].Delete();
            }

            if (File.Exists(WaveFilename))
                File.Delete(WaveFilename);

            dictControl1.SoundRecorder.open(WaveFilename, context.DSC.ppsDetail.PPS[0].PPS_KEY.ToString());
        }

        /// <summary>
        /// Forwards to the recorder's update when a recorder exists.
        /// </summary>
        public void Update()
        {
            if (dictControl1.SoundRecorder != null)
                dictControl1.SoundRecorder.update();
        }

        /// <summary>
        /// aDSC is not used; recovery is delegated to the recording system chosen in LoadData.
        /// </summary>
        public bool WriteRecovery(DataSetContainer aDSC, string recoveryDir)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareSoundPlayer WriteRecovery started");
            Stopwatch writeRecoveryTimer = new Stopwatch();
            writeRecoveryTimer.Start();
            try
            {
                return this.DictationControl.SoundRecorder.recordingSystem.WriteRecovery(recoveryDir);
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareSoundPlayer WriteRecovery finished and took: " + writeRecoveryTimer.ElapsedMilliseconds);
                writeRecoveryTimer.Stop();
                writeRecoveryTimer = null;
            }
        }

        /// <summary>
        /// Loads the recovered audio file into aDSC. On failure it logs the exception and returns
        /// false without setting mIsRecovering.
        /// </summary>
        public bool RecoverFiles(DataSetContainer aDSC, string fileName)
        {
            try
            {
                FillDictationDetailDS(aDSC, fileName);
            }
            catch (Exception e)
            {
                Logger.Log(100904, "RecoverFiles failed. exception = " + e.ToString());
                return false;
            }
            mIsRecovering = true;
            return true;
        }

        /// <summary>
        /// Unless the load was aborted, this marks the player as changed so the next Save writes
        /// the recovered audio; it then clears mIsRecovering.
        /// </summary>
        public bool PostRecoveryLoading(RISContext risContext, bool bAbortLoad)
        {
            if (!bAbortLoad)
            {
                HasChanges = true;
            }
            mIsRecovering = false;
            return true;
        }

        /// <summary>
        /// With no changes it returns true and leaves aDSC untouched. A failed recorder save
        /// returns false. When the recorder's file is missing after a save, it returns true without
        /// adding any audio.
        /// </summary>
        public bool Save(DataSetContainer aDSC)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareSoundPlayer Save started");
            Stopwatch saveTimer = new Stopwatch();
            saveTimer.Start();
            try
            {
                Logger.Log(123708);   // Entered ContextAwareSoundPlayer.Save()

                if (HasChanges == false)
                {
                    Logger.Log(123710, "HasChanges = false");   // ContextAwareSoundPlayer.Save() Not Saving due to no changes
                    return true;
                }

                long linesRecorded = 0;
                string errorMsg = "";
                // linesRecorded and errorMsg are filled by the recorder but are not read
                // afterwards.
                if (dictControl1.SoundRecorder.save(ref linesRecorded, ref errorMsg) == false)
                {
                    Logger.Log(100421); // ContextAwareSoundPlayer.Save() Failed
                    return false;
                }

                if (File.Exists(dictControl1.SoundRecorder.filename))
                {
                    if (ParentContextForm.CurrentContext.DSC.dictationDetail != null)// Copy dictations detail, incase there is more than one dictation or logical deletion of "RECOGNITION_SM" table is needed,
                    {
                        //  this will help in deleting recognition later-on.
                        aDSC.dictationDetail = (DictationDetail)ParentContextForm.CurrentContext.DSC.dictationDetail.Copy();
                    }
                    // Runs after the copy so the fill works on the context's current rows,
                    // including any deleted ones.
                    FillDictationDetailDS(aDSC, dictControl1.SoundRecorder.filename);
                }

                Logger.Log(123707); // ContextAwareSoundPlayer.Save() Succeeded

                return true;
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareSoundPlayer Save finished and took: " + saveTimer.ElapsedMilliseconds);
                saveTimer.Stop();
                saveTimer = null;
            }
        }

        /// <summary>
        /// Reads the whole file, then works on a copy of aDSC.dictationDetail, or on a new dataset
        /// when there is none. aDSC.dictationDetail is replaced only at the end, so an exception
        /// leaves aDSC unchanged.
        /// </summary>
        private void FillDictationDetailDS(DataSetContainer aDSC, string fileName)
        {
            Logger.Log(123712); // Entered into ContextAwareSoundPlayer.FillDictationDetailDS
            Byte[] audio = FileHelper.ReadAllBytes(fileName);
            DictationDetail tempDictDS;

            if (aDSC.dictationDetail == null)
                tempDictDS = new DictationDetail();
            else
                tempDictDS = (DictationDetail)aDSC.dictationDetail.Copy();

            // Check DataTable for deleted rows - HasChanges will be true when previous recording audio was deleted
            // Check the DataRow to see if RowState == Deleted
            // Need to check for 'Deleted' state and 'Rows.Count==0'
            DictationDetail.DICTATIONRow dictationRow;
            // A non-deleted row is updated in place; zero rows, or rows that are all deleted, lead
            // to a new row being added.
            if (tempDictDS.DICTATION.Rows.Count > 0 && !tempDictDS.DICTATION.IsAllRowsDeleted())
            {
                // NON-DELETED record found so assume only one dictation can exist in DB
                Int32 rowIndex = tempDictDS.DICTATION.GetNotDeletedRowIndex();

                dictationRow = tempDictDS.DICTATION[rowIndex];

                // Every column is made writable first, because assigning to a read-only DataColumn
                // throws.
                foreach (DataColumn dataColumn in tempDictDS.DICTATION.Columns)
                {
                    dataColumn.ReadOnly = false;
                }
                // Result exists and not deleted in the DB so update it
                dictationRow.AUDIO = audio;
                // For CAPS Locking purpose we need to update the following columns only.
                dictationRow.LAST_MODIFIED_DATE = DateTime.Now;
                // Increments the revision by one, for example 3 to 4; new rows start at 0.
                dictationRow.REVISION_COUNT++;

                Logger.Log(123713); // Audio has been added to the existent row reference in DataTable
            }
            else if (tempDictDS.DICTATION.Rows.Count == 0 || (tempDictDS.DICTATION.Rows.Count > 0 && tempDictDS.DICTATION.IsAllRowsDeleted()))
            {
                dictationRow = tempDictDS.DICTATION.NewDICTATIONRow();
                dictationRow.AUDIO = audio;
                // A new row records the current user's resource key and stamps both the dictation
                // and modification dates with the current time.
                dictationRow.DICTATED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
                dictationRow.DICTATION_DATE = DateTime.Now;
                dictationRow.LAST_MODIFIED_DATE = DateTime.Now;
                dictationRow.REVISION_COUNT = 0;
                tempDictDS.DICTATION.AddDICTATIONRow(dictationRow);
                DataTableHelper.SetDefaultValueFlag(dictationRow, null, true); // Mark the DataRow as having default values
                Logger.Log(123713); // Audio has been added to a new row reference in DataTable
            }
            else
            {
                //Software Error Report: Defect #327
                throw new Exception("This Should never happen: More than one dictation exists");
            }

            // The original dataset is swapped for the modified copy only after the row work has
            // succeeded.
            aDSC.dictationDetail = tempDictDS;
            Logger.Log(123711); // Successfully Finished with ContextAwareSoundPlayer.FillDictationDetailDS
        }

        public System.ComponentModel.IContainer Components
        {
            // Exposes the designer container, which stays null unless the designer code creates
            // it.
            get { return components; }
        }

        private bool _InteractiveEnabled = true;
        private bool mIsRecovering = false;
        private IContainer components = null;
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Auto-size settings let the host grow or shrink around the recorder control, starting at
        /// 280 by 90.
        /// </summary>
        private void InitializeComponent()
        {
            this.dictControl1 = new Velneto.LandeTor.DictationControl.SoundRecorderUI();
            this.SuspendLayout();
            // 
            // dictControl1
            // 
            this.dictControl1.AutoSize = true;
            this.dictControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dictControl1.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
            this.dictControl1.BackColor = System.Drawing.SystemColors.Control;
            this.dictControl1.backColorPLUS = System.Drawing.SystemColors.Control;
            this.dictControl1.Location = new System.Drawing.Point(0, 0);
            this.dictControl1.mikeStatusColor = System.Drawing.SystemColors.Control;
            this.dictControl1.Name = "dictControl1";
            this.dictControl1.Size = new System.Drawing.Size(277, 87);
            this.dictControl1.stopOnPlayReleased = false;
            this.dictControl1.stopOnRecReleased = false;
            this.dictControl1.TabIndex = 0;
            // 
            // ContextAwareSoundPlayer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.dictControl1);
            this.Name = "ContextAwareSoundPlayer";
            this.Size = new System.Drawing.Size(280, 90);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
