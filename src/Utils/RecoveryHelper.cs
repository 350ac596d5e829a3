/*
 * Writes and reads recovery snapshots of an open study's reporting session, kept in a folder per
 * study and per user under the reporting path. During editing, WriteRecovery (throttled) or
 * WriteRecoveryBeforeSave (forced) lets the report viewer and sound player save their own files,
 * then serializes the whole DataSetContainer to data.xml, the keys of the window's data rows to
 * original_data_rows.xml and the last action with its reporting mode to last_action.xml. When a
 * study is opened, RecoverFiles reads these back, re-links the saved rows, undoes an unfinished
 * sign, checks the snapshot against the database copy and asks the user whether to use it;
 * PostRecoveryLoading then lets the components finish. The instance keeps the last successful
 * write time, the recovered row set and the flags that callers read afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using WordProxyInf;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// One instance serves one folder prefix and one pair of optional components; its throttle
    /// time, recovered rows and loading flags persist across calls, so the same instance should be
    /// used for writing and for the later load and post-load steps.
    /// </summary>
    public class RecoveryHelper
    {
        /// <summary>
        /// Holds the serialized DataSetContainer. Loading and HasRecovery look for files matching
        /// data.*, so this file and any data.doc or data.wav written beside it are found by the
        /// same pattern.
        /// </summary>
        private const string MAIN_RECOVERY_FILE_NAME = "data.xml";
        /// <summary>
        /// Holds, for each row of the data window, its data set, table and identifying key values,
        /// so the rows can be found again in the deserialized container.
        /// </summary>
        private const string ORIGINAL_DATA_ROWS_FILE_NAME = "original_data_rows.xml";
        /// <summary>
        /// Holds the last action name, its user and the reporting mode, read back by UndoLastAction
        /// and GetReportingMode.
        /// </summary>
        private const string LAST_ACTION_FILE_NAME = "last_action.xml";

        /// <summary>
        /// Speech writes only the report viewer's files, non-speech writes whichever component has
        /// changes, and the DSC mode writes only the three XML files.
        /// </summary>
        private enum WriteRecoveryMode { WriteSpeechUserRecovery, WriteNonSpeechUserRecovery, WriteDSCForRecovery };
        /// <summary>
        /// Outcome of the load prompt, mapped by RecoverFiles onto mDataLoadedFromRecovery and
        /// abortLoad.
        /// </summary>
        private enum RecoveryLoadingOptions { LoadFromRecovery, LoadFromDB, AbortLoading };

        private static string mMessagesTitle = "Reporting Recovery"; // form text for messagebox

        /// <summary>
        /// Minimum seconds between non-forced writes; Initialize replaces the value with the
        /// configured one.
        /// </summary>
        private int mWriteRecoveryInterval = 30;
        /// <summary>
        /// Set by ActivateRecoveryTimer; also used by isRecoveryPerformedRecently, whose freshness
        /// window is twice this value.
        /// </summary>
        private int mWriteRecoveryTimerInterval = 30; // in seconds
        /// <summary>
        /// Throttle reference for WriteRecovery, moved forward only when a write fully succeeds.
        /// </summary>
        private DateTime mLastRecoveryTime = DateTime.Now;
        /// <summary>
        /// Set by the public WriteRecovery on every call, even when the throttle skips the write.
        /// </summary>
        private bool mRecoveryTriggered = false;
        /// <summary>
        /// Result of the last RecoverFiles call: true only when the snapshot loaded and the user
        /// chose to use it.
        /// </summary>
        private bool mDataLoadedFromRecovery = false;
        /// <summary>
        /// Set by loadRecoveryDataFromDisk when at least one data.* file is present, whether or not
        /// loading then succeeded.
        /// </summary>
        private bool mRecoveryFilesExists = false;
        /// <summary>
        /// Becomes part of the study folder name, "&lt;prefix&gt;_&lt;PPSKEY&gt;", so different
        /// prefixes keep separate recovery folders for the same study.
        /// </summary>
        private string mFolderPrefix = String.Empty;
        private System.Timers.Timer mRecoveryTimer = null;
        /// <summary>
        /// May be null; every use checks for null, and a null viewer makes speech-mode writes and
        /// .doc recovery report failure.
        /// </summary>
        private ContextAwareReportViewer mCAReportingViewer = null;
        /// <summary>
        /// Null when the two-argument constructor is used; non-speech writes then treat the sound
        /// player part as succeeded.
        /// </summary>
        private ContextAwareSoundPlayer mCASoundPlayer = null;

        /// <summary>
        /// Dirty solution - to serialize fastest possible.
        /// </summary>
        static private System.Xml.Serialization.XmlSerializer dscXmlSerializer = null;

        /// <summary>
        /// Prevent XmlSerializer Serializer creation may be slow. So create only once and reuse it.
        /// </summary>
        static private object LockObject = new object();

        /// <summary>
        /// Builds a helper that also saves and restores the sound player's files.
        /// </summary>
        public RecoveryHelper(string folderPrefix, ContextAwareReportViewer contextAwareReportViewer, ContextAwareSoundPlayer contextAwareSoundPlayer)
        {
            Initialize(folderPrefix, contextAwareReportViewer, contextAwareSoundPlayer);
        }

        /// <summary>
        /// Builds a helper without a sound player, so .wav recovery files cannot be restored by it.
        /// </summary>
        public RecoveryHelper(string folderPrefix, ContextAwareReportViewer contextAwareReportViewer)
        {
            Initialize(folderPrefix, contextAwareReportViewer, null);
        }

        /// <summary>
        /// Ensures the shared serializer exists, stores the prefix and components, backdates
        /// mLastRecoveryTime by the interval held in the field at that moment (30 seconds, since
        /// the configured interval is read only afterwards) and then loads the configured interval
        /// that WriteRecovery compares against.
        /// </summary>
        private void Initialize(string folderPrefix, ContextAwareReportViewer contextAwareReportViewer, ContextAwareSoundPlayer contextAwareSoundPlayer)
        {
            // Must run before any write or read, because WriteDSCForRecovery and
            // ReadDSCForRecovery use the static serializer without checking it.
            InitializeSerializer();
            mFolderPrefix = folderPrefix;
            mCAReportingViewer = contextAwareReportViewer;
            mCASoundPlayer = contextAwareSoundPlayer;
            // In order to write first recovery
            mLastRecoveryTime = DateTime.Now.AddSeconds(-mWriteRecoveryInterval);
            // Get interval
            mWriteRecoveryInterval = ((SystemConfiguration)(GUIConfiguration.getInstance())).ReportingRecoveryWriteIntervalInSec;
        }

        /// <summary>
        /// Create serializer.
        /// </summary>
        private void InitializeSerializer()
        {
            // Create shared Serializer
            if (dscXmlSerializer == null)
            {
                // Double-checked creation: the outer test avoids taking the lock once the
                // serializer exists, and the inner test keeps two threads that both passed the
                // outer test from building it twice.
                lock (LockObject)
                {
                    if (dscXmlSerializer == null)
                    {
                        // Building an XmlSerializer for a type generates serialization code, which
                        // is slow, so one instance is shared by all helpers.
                        dscXmlSerializer = new XmlSerializer(typeof(DataSetContainer));
                    }
                }
            }
        }

        /// <summary>
        /// Read from configuration on every access, so a configuration change applies to the next
        /// write without rebuilding the helper.
        /// </summary>
        public static bool EnableRecovery
        {
            get
            {
                return ((SystemConfiguration)(GUIConfiguration.getInstance())).EnableReportingRecovery;
            }
        }

        public bool DataLoadedFromRecovery
        {
            get
            {
                return mDataLoadedFromRecovery;
            }
        }

        /// <summary>
        /// True after a load attempt found data.* files, even if the files could not be used.
        /// </summary>
        public bool RecoveryFilesExists
        {
            get
            {
                return mRecoveryFilesExists;
            }
        }

        /// <summary>
        /// Read by isRecoveryPerformedRecently; while false it reports the recovery as recent.
        /// </summary>
        public bool RecoveryTriggered
        {
            get
            {
                return mRecoveryTriggered;
            }

            set
            {
                mRecoveryTriggered = value;
            }
        }

        /// <summary>
        /// Configuration switch, read on every access; nothing in this class consults it.
        /// </summary>
        public static bool EnableRecoveryOnStop
        {
            get
            {
                return ((SystemConfiguration)(GUIConfiguration.getInstance())).EnableReportingRecoveryOnStop;
            }
        }

        public static bool EnableRecoveryBeforeSave
        {
            get
            {
                return ((SystemConfiguration)(GUIConfiguration.getInstance())).EnableReportingRecoveryBeforeSave;
            }
        }

        /// <summary>
        /// Gates ActivateRecoveryTimer; when false no timer is created.
        /// </summary>
        public static bool EnableRecoveryTimer
        {
            get
            {
                return ((SystemConfiguration)(GUIConfiguration.getInstance())).EnableReportingRecoveryTimer;
            }
        }

        /// <summary>
        /// Exposes the timer built by ActivateRecoveryTimer; the setter lets it be replaced or
        /// cleared, and a non-null value stops ActivateRecoveryTimer from building another.
        /// </summary>
        public System.Timers.Timer RecoveryTimer
        {
            get
            {
                return mRecoveryTimer;
            }

            set
            {
                mRecoveryTimer = value;
            }
        }
        /// <summary>
        /// Rows of the deserialized container that match the saved keys, rebuilt by
        /// RecoverDataRowsFromXML; null until a load gets that far.
        /// </summary>
        private ICollection<DataRow> mDataRows = null;
        public ICollection<DataRow> DataRows
        {
            get { return mDataRows; }
        }

        /// <summary>
        /// Creates the timer once and sets its period; it is not started and no Elapsed handler is
        /// attached here. When the timer already exists or is disabled, the interval argument is
        /// ignored and mWriteRecoveryTimerInterval keeps its old value.
        /// </summary>
        public void ActivateRecoveryTimer(int interval)
        {
            Logger.Log(123555, "ActivateRecoveryTimer");
            if (EnableRecoveryTimer && mRecoveryTimer == null)
            {
                mRecoveryTimer = new System.Timers.Timer();
                mWriteRecoveryTimerInterval = interval;
                // Seconds to milliseconds: an interval of 30 gives 30000.
                mRecoveryTimer.Interval = mWriteRecoveryTimerInterval * 1000;
            }
        }

        /// <summary>
        /// Periodic save: picks the write mode from the reporting mode and writes without forcing,
        /// so the throttle in the private overload decides whether anything is written.
        /// </summary>
        public bool WriteRecovery(RISContext risContext, DWContainer dwContainer, ReportingDirector.ReportingMode reportingMode)
        {
            Logger.Log(123555, "WriteRecovery(RISContext risContext, ReportingDirector.ReportingMode reportingMode) entered");
            // Marks that a save has been attempted, so isRecoveryPerformedRecently starts checking
            // the file age.
            RecoveryTriggered = true;
            RecoveryHelper.WriteRecoveryMode writeRecoveryMode;
            if (reportingMode == ReportingDirector.ReportingMode.Speech)
            {
                writeRecoveryMode = WriteRecoveryMode.WriteSpeechUserRecovery;
            }
            else
            {
                writeRecoveryMode = WriteRecoveryMode.WriteNonSpeechUserRecovery;
            }
            return WriteRecovery(risContext, dwContainer, writeRecoveryMode, reportingMode, false);
        }

        /// <summary>
        /// Forced snapshot before a save: writes only the three XML files regardless of the
        /// throttle, then removes the other files in the folder, leaving a snapshot of data only.
        /// Returns false if writing failed, in which case nothing is deleted.
        /// </summary>
        public bool WriteRecoveryBeforeSave(RISContext risContext, DWContainer dwContainer, ReportingDirector.ReportingMode reportingMode)
        {
            // The Performance log is left at the start, but finish isn't ok, it's only have to be compared with other like this, see TaskbarControl (PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: "
            // The start and finish times of the tasks are different here, this helps only as a visual help in the log file
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " RecoveryHelper WriteRecoveryBeforeSave started");
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                Logger.Log(123555, "WriteRecoveryBeforeSave(RISContext risContext) entered");
                // WriteDSCForRecovery mode skips both components, so only data.xml,
                // original_data_rows.xml and last_action.xml are written.
                bool res = WriteRecovery(risContext, dwContainer, WriteRecoveryMode.WriteDSCForRecovery, reportingMode, true);

                // Clear files (mp3 or other files)
                if (res)
                {
                    try
                    {
                        string recoveryDir = GetRecoveryDir(risContext);
                        Logger.Log(123555, "WriteRecoveryBeforeSave - Delete files from recovery dir: " + recoveryDir);
                        DirectoryInfo dir = new DirectoryInfo(recoveryDir);
                        foreach (FileInfo fi in dir.GetFiles())
                        {
                            // Any file whose name contains "xml" is kept; data.xml,
                            // original_data_rows.xml and last_action.xml stay, while data.doc or
                            // data.wav are deleted.
                            if (fi.Name.Contains("xml") == false)
                            {
                                fi.Delete();
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A deletion failure is logged only; the method still returns the
                        // successful write result.
                        Logger.Log(100528, "WriteRecoveryBeforeSave - Message:" + ex.ToString());
                    }
                }
                Logger.Log(123555, "WriteRecoveryBeforeSave(RISContext risContext) exit");
                return res;
            }
            finally
            {
                // Elapsed time is read before Stop, which is harmless because ElapsedMilliseconds
                // is valid on a running stopwatch.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " RecoveryHelper WriteRecoveryBeforeSave finished and took: " + sw.ElapsedMilliseconds);
                sw.Stop();
                sw = null;
            }
        }

        /// <summary>
        /// Shared writer. Unless forced, it writes only when more than mWriteRecoveryInterval
        /// seconds passed since the last success. Component files come first; the XML snapshot
        /// follows only when the component step succeeded or the mode is the DSC mode. Any
        /// exception returns false and leaves the throttle time unchanged.
        /// </summary>
        private bool WriteRecovery(RISContext risContext, DWContainer dwContainer, WriteRecoveryMode writeRecoveryMode, ReportingDirector.ReportingMode reportingMode, bool forceWrite)
        {
            var res = false;
            Logger.Log(123555, "WriteRecovery(RISContext risContext, WriteRecoveryMode writeRecoveryMode, bool forceWrite) entered");
            Logger.Log(123555, string.Format("WriteRecovery arguments PPSKey={0} , WriteRecoveryMode={1}, forceWrite={2}", risContext.PPSKEY.ToString(), writeRecoveryMode.ToString(), forceWrite.ToString()));
            try
            {
                // With an interval of 30 and a last success at t=0, a call at t=20 writes nothing
                // and returns false, while a call at t=31 writes; a disabled configuration returns
                // false even when forced.
                if (EnableRecovery == true && (forceWrite || DateTime.Now.Subtract(mLastRecoveryTime).TotalSeconds > mWriteRecoveryInterval))
                {
                    string recoveryDir = GetRecoveryDir(risContext);

                    // Creates the whole chain Recovery\<prefix>_<PPSKEY>\<user> when missing.
                    if (!Directory.Exists(recoveryDir)) Directory.CreateDirectory(recoveryDir);

                    if (writeRecoveryMode == WriteRecoveryMode.WriteSpeechUserRecovery)
                    {
                        Logger.Log(123555, "WriteRecovery - WriteRecoveryMode.WriteSpeechUserRecovery");
                        // Without a viewer res stays false, so no XML snapshot is written in
                        // speech mode.
                        if (mCAReportingViewer != null)
                        {
                            res = mCAReportingViewer.WriteRecovery(risContext.DSC, recoveryDir);
                        }
                    }
                    else if (writeRecoveryMode == WriteRecoveryMode.WriteNonSpeechUserRecovery)
                    {
                        Logger.Log(123555, "WriteRecovery - WriteRecoveryMode.WriteNonSpeechUserRecovery");
                        bool soundPlayerResult = true;
                        // Each component writes only when it reports changes; an absent or
                        // unchanged component counts as success, so with no changes anywhere res
                        // is true and the XML snapshot is still refreshed.
                        if ((mCASoundPlayer != null) && mCASoundPlayer.HasChanges)
                        {
                            soundPlayerResult = mCASoundPlayer.WriteRecovery(risContext.DSC, recoveryDir);
                        }
                        bool reportViewerResult = true;
                        if ((mCAReportingViewer != null) && mCAReportingViewer.HasChanges)
                        {
                            reportViewerResult = mCAReportingViewer.WriteRecovery(risContext.DSC, recoveryDir);
                        }

                        res = soundPlayerResult && reportViewerResult;
                    }

                    // The XML snapshot always follows a successful component write, so data.xml
                    // matches the component files written just before it.
                    if (res || writeRecoveryMode == WriteRecoveryMode.WriteDSCForRecovery)
                    {
                        Logger.Log(123555, "WriteRecovery - WriteRecoveryMode.WriteDSCForRecovery");
                        bool dscResult = WriteDSCForRecovery(risContext.DSC, recoveryDir);
                        bool dataRowsResult = WriteDataRowsToXML(dwContainer, recoveryDir);
                        bool lastActionResult = WriteLastActionDetails(risContext, reportingMode, recoveryDir);
                        // All three files must succeed for the write to count; a partial write
                        // leaves the throttle time unchanged, so the next call retries.
                        res = dscResult && dataRowsResult && lastActionResult;
                    }

                    // Update LastRecoveryTime
                    if (res)
                    {
                        Logger.Log(123555, "WriteRecovery - recovery succeed");
                        mLastRecoveryTime = DateTime.Now;
                    }
                }
            }
            catch (System.Exception x)
            {
                Logger.Log(123556, "WriteRecovery: " + x);
                // Returns directly, so the exit log line is skipped on failure.
                return false;
            }
            Logger.Log(123555, "WriteRecovery(RISContext risContext, WriteRecoveryMode writeRecoveryMode, bool forceWrite) exit");
            return res;
        }

        /// <summary>
        /// Case-sensitive substring test on the full recovery path, which includes the reporting
        /// path, the folder prefix and the user id.
        /// </summary>
        private bool isDiagnose(string recoveryDir)
        {
            return recoveryDir.Contains("Diagnose");
        }

        /// <summary>
        /// Loads a snapshot in a fixed order: reads the reporting mode from last_action.xml,
        /// deserializes data.xml, lets each component restore its data.* file, re-links the saved
        /// rows, undoes the last sign action, deletes dictation and speech rows where required, and
        /// finally resets the finalization state. Returns false when no data.* file exists, with
        /// recoveryFilesExists left false.
        /// </summary>
        private bool loadRecoveryDataFromDisk(RISContext risContext, string recoveryDir, out DataSetContainer aDSC, out bool recoveryFilesExists)
        {
            Logger.Log(123555, "loadRecoveryDataFromDisk entered");
            bool res = false;
            recoveryFilesExists = false;
            DirectoryInfo dir = new DirectoryInfo(recoveryDir);
            FileInfo[] fi_arr = dir.GetFiles("data.*");
            aDSC = null;
            if (fi_arr.Length > 0)
            {
                recoveryFilesExists = true;
                //we need to support 2 cases:
                //local mode - recovery folder created regardless of reporting mode
                //server mode - recover folder is created for speech reporting only                
                ReportingDirector.ReportingMode reportingModeInfo;
                // Returns true only when last_action.xml held a reporting mode. The deletion tests
                // below therefore reduce to "mode unknown, or mode is Speech": with no
                // last_action.xml the dictation rows are deleted, with mode NonSpeech they are
                // kept.
                bool shouldSkipFilesDeletion = GetReportingMode(risContext, aDSC, mFolderPrefix, out reportingModeInfo);
                bool didDeletedFiles = false;

                // When data.xml is missing, aDSC stays null and no component files are restored.
                res = ReadDSCForRecovery(recoveryDir, out aDSC);
                if (res)
                {
                    foreach (FileInfo fi in fi_arr)
                    {
                        switch (Path.GetExtension(fi.FullName).ToLower())
                        {
                            case ".doc":
                                Logger.Log(123555, "loadRecoveryDataFromDisk case: .doc");
                                // The viewer restores the report document into aDSC; res takes
                                // that component's result.
                                res = (mCAReportingViewer != null) && mCAReportingViewer.RecoverFiles(aDSC, fi.FullName);
                                // Only in a Diagnose recovery path are the dictation and speech
                                // rows removed right after the document is restored, and the flag
                                // keeps the later, conditional deletion from running again.
                                if (isDiagnose(recoveryDir))
                                {
                                    Logger.Log(123555, "loadRecoveryDataFromDisk - Diagnose:");
                                    if ((!shouldSkipFilesDeletion) || (shouldSkipFilesDeletion && reportingModeInfo == ReportingDirector.ReportingMode.Speech))
                                    {
                                        Logger.Log(123555, "loadRecoveryDataFromDisk - deleting wav and srr");
                                        res &= DeleteDictationAndSpeech(aDSC);
                                        didDeletedFiles = true;
                                    }
                                }
                                break;
                            case ".wav":
                                Logger.Log(123555, "loadRecoveryDataFromDisk case: .wav");
                                // The sound player restores the dictation audio into aDSC; without
                                // a sound player the .wav file makes res false.
                                res = (mCASoundPlayer != null) && mCASoundPlayer.RecoverFiles(aDSC, fi.FullName);
                                break;
                            case ".xml":
                                break;
                            default:
                                break;
                        }
                    }
                }
                // Uses &=, so a failure here or in any following step makes the whole load false.
                res &= RecoverDataRowsFromXML(risContext, aDSC);
                // Runs after the rows are re-linked and restores the PPS status to its original
                // value, then clears any signature the last action recorded.
                res &= UndoLastAction(risContext, aDSC, mFolderPrefix);

                // Outside Diagnose paths, dictation and speech rows are deleted only when the
                // report was already finalized or had its speech formatting removed.
                if (didDeletedFiles == false)
                {
                    if ((!shouldSkipFilesDeletion) || (shouldSkipFilesDeletion && reportingModeInfo == ReportingDirector.ReportingMode.Speech))
                    {
                        Logger.Log(123555, "loadRecoveryDataFromDisk - deleting wav and srr");
                        res &= DeleteDictationAndSpeechWhenLastSignFailed(aDSC);
                    }
                }

                // Done last so the restored report always starts unfinalized, whatever the
                // snapshot held.
                res &= ResetFinalizationState(aDSC);
            }
            return res;
        }

        /// <summary>
        /// Entry point when opening a study. Loads the snapshot into aDSC, compares it with the
        /// database copy dbDSC and prompts the user; returns true only when the user chose the
        /// snapshot. abortLoad is only ever set to true, so the caller's initial value remains when
        /// loading goes on.
        /// </summary>
        public bool RecoverFiles(RISContext risContext, out DataSetContainer aDSC, DataSetContainer dbDSC, ref bool abortLoad)
        {
            Logger.Log(123555, "RecoverFiles(RISContext risContext, out DataSetContainer aDSC, ref bool abortLoad) entered");

            Logger.Log(123555, String.Format("RecoverFiles arguments PPSKey={0}", risContext.PPSKEY.ToString()));

            // Both flags are reset first so their values always describe this call.
            mDataLoadedFromRecovery = false;
            mRecoveryFilesExists = false;
            aDSC = null;
            try
            {
                string recoveryDir = GetRecoveryDir(risContext);
                Logger.Log(123555, String.Format("RecoverFiles recoveryDir=" + recoveryDir));
                // When the current user's folder is missing, other users' folders for the same
                // study are checked instead.
                if (Directory.Exists(recoveryDir))
                {
                    // there are recovery files to load
                    mDataLoadedFromRecovery = loadRecoveryDataFromDisk(risContext, recoveryDir, out aDSC, out mRecoveryFilesExists);
                    // A load that fails returns false at once without prompting; aDSC may still
                    // hold what was read before the failure.
                    if (!mDataLoadedFromRecovery)
                    {
                        Logger.Log(123556, String.Format("RecoverFiles was not loaded recoveryDir=" + recoveryDir));
                        return false;
                    }

                    var recoveryLoadingOption = RecoveryLoadingOptions.LoadFromDB;

                    // All four checks must pass for the snapshot to count as new enough; see
                    // isRecoveryNewEnough.
                    var isRecoveryNewEnough = this.isRecoveryNewEnough(aDSC, dbDSC, risContext.PPSKEY);
                    if (isRecoveryNewEnough)
                    {
                        recoveryLoadingOption = this.handleUpdatedRecovery(risContext);
                    }
                    else
                    {
                        recoveryLoadingOption = this.handleOutdatedRecovery();
                    }

                    // Yes on the new-snapshot prompt loads from it; No clears the folder and loads
                    // from the database; Cancel, or No on the outdated prompt, aborts.
                    switch (recoveryLoadingOption)
                    {
                        case RecoveryLoadingOptions.LoadFromRecovery:
                            mDataLoadedFromRecovery = true;
                            break;
                        case RecoveryLoadingOptions.LoadFromDB:
                            mDataLoadedFromRecovery = false;
                            break;
                        case RecoveryLoadingOptions.AbortLoading:
                            mDataLoadedFromRecovery = false;
                            abortLoad = true;
                            break;
                    }
                }
                else
                {
                    // there are no recovery files to load
                    Logger.Log(123555, "RecoverFiles, directory dir doesn't exists");
                    // May set abortLoad when another user's recovery exists and the user declines
                    // to open the study.
                    CheckForOtherUsersRecoveryFiles(recoveryDir, ref abortLoad);
                }
            }
            catch (System.Exception x)
            {
                // Any exception, including one from the prompts or the comparisons, makes the call
                // report that nothing was loaded.
                mDataLoadedFromRecovery = false;
                Logger.Log(123556, "RecoverFiles: recovery loading aborted due to an exception  " + x);
            }
            Logger.Log(123555, "RecoverFiles(RISContext risContext, out DataSetContainer aDSC, ref bool abortLoad) exit");
            return mDataLoadedFromRecovery;
        }

        /// <summary>
        /// Second loading step after RecoverFiles: lets the viewer and sound player finish
        /// restoring for each data.* file found, stopping at the first file whose step leaves res
        /// false. Returns false when the folder or data.* files are missing.
        /// </summary>
        public bool PostRecoveryLoading(RISContext risContext, WordProxyInf.IReportingSystem reportingSystem, bool bAbortLoad)
        {
            bool res = false;
            Logger.Log(123555, "PostRecoveryLoading(RISContext risContext, IReportingSystem reportingSystem, bool bAbortLoad) entered");

            Logger.Log(123555, String.Format("PostRecoveryLoading arguments PPSKey={0}, bAbortLoad={1}", risContext.PPSKEY.ToString(), bAbortLoad));

            try
            {
                string recoveryDir = GetRecoveryDir(risContext);
                if (Directory.Exists(recoveryDir))
                {
                    DirectoryInfo dir = new DirectoryInfo(recoveryDir);
                    FileInfo[] fi_arr = dir.GetFiles("data.*");

                    if (fi_arr.Length > 0)
                    {
                        foreach (FileInfo fi in fi_arr)
                        {
                            switch (Path.GetExtension(fi.FullName).ToLower())
                            {
                                case ".doc":
                                    // bAbortLoad is passed through so the component can react to a
                                    // cancelled load.
                                    res = (mCAReportingViewer != null) && mCAReportingViewer.PostRecoveryLoading(risContext, reportingSystem, bAbortLoad);
                                    if (isDiagnose(recoveryDir))
                                    {
                                        // Diagnose paths also finish speech restoration through
                                        // the reporting director.
                                        ReportingDirector.getInstance().SpeechPostRecoveryLoading();
                                    }
                                    break;

                                case ".wav":
                                    res = (mCASoundPlayer != null) && mCASoundPlayer.PostRecoveryLoading(risContext, bAbortLoad);
                                    break;

                                case ".xml":
                                    // do nothing
                                    break;

                                default:
                                    // do nothing
                                    break;
                            }

                            // Stops at the first failure, so later files are not processed once
                            // res is false.
                            if (res == false)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception x)
            {
                res = false;
                Logger.Log(123556, "PostRecoveryLoading: " + x.ToString());
            }
            Logger.Log(123555, "PostRecoveryLoading(RISContext risContext, IReportingSystem reportingSystem, bool bAbortLoad) exit");
            return res;
        }

        /// <summary>
        /// Replaces data.xml with the serialized container. Exceptions propagate to WriteRecovery,
        /// which logs them and reports failure; success always returns true.
        /// </summary>
        private bool WriteDSCForRecovery(Velneto.LandeTor.Datastore.WebReference.DataSetContainer DSC, string recoveryDir)
        {
            Logger.Log(123555, "WriteDSCForRecovery(DataSetContainer DSC, string recoveryDir) entered");

            Logger.Log(123555, String.Format("WriteDSCForRecovery arguments recoveryDir={0}", recoveryDir));
            string recoveryFile = Path.Combine(recoveryDir, MAIN_RECOVERY_FILE_NAME);

            // FileMode.Create would truncate the file anyway; the delete leaves no old content
            // behind.
            if (File.Exists(recoveryFile)) File.Delete(recoveryFile);
            Stream fStream = new FileStream(recoveryFile, FileMode.Create);
            // Uses the shared serializer, so Initialize must have run.
            dscXmlSerializer.Serialize(fStream, DSC);
            fStream.Flush();
            fStream.Close();

            Logger.Log(123555, "WriteDSCForRecovery(DataSetContainer DSC, string recoveryDir) exit");
            return true;
        }

        /// <summary>
        /// Deserializes data.xml into DSC; a missing file returns false with DSC null, while a
        /// corrupt file throws to the caller.
        /// </summary>
        private bool ReadDSCForRecovery(string recoveryDir, out DataSetContainer DSC)
        {
            bool result = false;

            Logger.Log(123555, "ReadDSCForRecovery(string recoveryDir, out DataSetContainer DSC) entered");

            var recoveryFile = Path.Combine(recoveryDir, MAIN_RECOVERY_FILE_NAME);

            DSC = null;
            if (File.Exists(recoveryFile))
            {
                Stream fStream = new FileStream(recoveryFile, FileMode.Open);
                DSC = (DataSetContainer)dscXmlSerializer.Deserialize(fStream);
                fStream.Close();
                result = true;
            }

            Logger.Log(123555, "ReadDSCForRecovery(string recoveryDir, out DataSetContainer DSC) exit");

            return result;
        }

        /// <summary>
        /// Deletes the study folder above the user folder, recursively, so every user's recovery
        /// for this study is removed. Errors are logged and swallowed.
        /// </summary>
        public void ClearRecovery(RISContext risContext)
        {
            try
            {
                Logger.Log(123555, "ClearRecovery(RISContext risContext) entered");
                string recoveryDir = GetRecoveryDir(risContext);
                Logger.Log(123555, "ClearRecovery dir name=" + recoveryDir);
                DirectoryInfo parentDir = Directory.GetParent(recoveryDir);
                if (parentDir != null && parentDir.Exists)
                {
                    parentDir.Delete(true); // recursive - to delete all subfolders
                }
                Logger.Log(123555, "ClearRecovery(RISContext risContext) exit");
            }
            catch (System.Exception x)
            {
                Logger.Log(123556, "ClearRecovery: " + x);
            }
        }

        /// <summary>
        /// True when the current user's folder holds any data.* file; a folder with only
        /// original_data_rows.xml and last_action.xml does not count.
        /// </summary>
        public bool HasRecovery(RISContext risContext)
        {
            // No need to log the parameters xml here because it is called at initialization when altrisSender is unknown
            bool res = false;
            string recoveryDir = GetRecoveryDir(risContext);
            if (Directory.Exists(recoveryDir))
            {
                DirectoryInfo dir = new DirectoryInfo(recoveryDir);
                FileInfo[] fi_arr = dir.GetFiles("data.*");
                if (fi_arr.Length > 0)
                {
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Tells whether data.xml was written recently enough: true when it is younger than twice
        /// the timer interval, false when it is missing or older.
        /// </summary>
        public bool isRecoveryPerformedRecently(RISContext risContext)
        {
            // Before any WriteRecovery call this answers true so that a recovery left from an
            // earlier session is not treated as stale.
            if (!RecoveryTriggered)
            {
                Logger.Log(123555, "isRecoveryPerformedRecently: recovery still wasnt triggered.");
                return true; // risky logic want to prevent deletion of existing recovery
            }
            var destination = GetRecoveryDir(risContext);

            string recoveryFile = Path.Combine(destination, MAIN_RECOVERY_FILE_NAME);
            if (!File.Exists(recoveryFile))
            {
                Logger.Log(123555, "isRecoveryPerformedRecently: DSC recovery file does not exist.");
                return false; // no recovery.
            }
            // With a timer interval of 30, a file written 45 seconds ago gives true and one
            // written 61 seconds ago gives false.
            return DateTime.Now.Subtract(File.GetLastWriteTime(recoveryFile)).TotalSeconds < 2 * mWriteRecoveryTimerInterval;
        }

        private string GetRecoveryDir(RISContext risContext)
        {
            return GetRecoveryDir(risContext, mFolderPrefix);
        }

        private static string GetRecoveryDir(RISContext risContext, string folderPrefix)
        {
            // Calc path
            string ppsKeyStr = risContext.PPSKEY.ToString();
            string destination = Path.Combine(ReportingSettings.ReportingPath, @"Recovery");        // \\Recovery
            destination = Path.Combine(destination, folderPrefix + "_" + ppsKeyStr);                // \\Recovery\DIAG_999999_xxxxx
            destination = Path.Combine(destination, UserContext.getInstance().userID);              // \\Recovery\DIAG_999999_xxxxx\userID
            return destination;
        }

        /// <summary>
        /// Looks for recovery left by other users for the same study and, if there is any, asks
        /// whether to open it anyway; No sets abortLoad. Errors are logged and swallowed.
        /// </summary>
        private bool CheckForOtherUsersRecoveryFiles(string currentUserRecoveryDir, ref bool abortLoad)
        {
            bool res = false;
            Logger.Log(123555, "CheckForOtherUsersRecoveryFiles(string currentUserRecoveryDir, ref bool abortLoad) entered");
            try
            {
                // The parent of the user folder is the study folder; its subfolders are named
                // after the users.
                string pDir = Path.GetDirectoryName(currentUserRecoveryDir);
                string userNamesStr = string.Empty;
                if (Directory.Exists(pDir))
                {
                    // Get Name of recovery files owners
                    DirectoryInfo parentDir = new DirectoryInfo(pDir);
                    foreach (DirectoryInfo dir in parentDir.GetDirectories())
                    {
                        // Case-insensitive comparison, so a folder differing only in letter case
                        // is still treated as the current user's.
                        if (dir.FullName.ToLower() != currentUserRecoveryDir.ToLower())
                        {
                            FileInfo[] fi_arr = dir.GetFiles("data.*");
                            if (fi_arr.Length > 0)
                            {
                                // Gives a comma-separated list such as "u2, u3" for the message.
                                if (!string.IsNullOrEmpty(userNamesStr)) userNamesStr += ", ";
                                userNamesStr += dir.Name;
                                Logger.Log(123555, "Found recovery for another user: " + dir.Name);
                            }
                        }
                    }
                }

                if (userNamesStr.Length > 0)
                {
                    DateTime start = DateTime.Now;
                    string msg = String.Format(GUIIntercept.ApplyTranslation("The System found a recovery file for this study.\n The recovery files belongs to user(s): {0} Do you wish to load study?"), userNamesStr);
                    // The performance entry is logged only when the user answers Yes.
                    if (MessageBoxCS.Show(msg, mMessagesTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, false) == DialogResult.No) abortLoad = true;
                    else
                    {
                        DateTime stop = DateTime.Now;
                        RISPerformanceLogManager.Log("Dialog - Recovery found", start, stop);
                    }
                }
                Logger.Log(123555, "CheckForOtherUsersRecoveryFiles(string currentUserRecoveryDir, ref bool abortLoad) exit");
            }
            catch (System.Exception x)
            {
                Logger.Log(123556, "CheckForOtherUsersRecoveryFiles: " + x.ToString());
            }
            return res;
        }

        private void addToPKListIfColumnExists(List<DataColumn> pks, DataTable table, string columnName)
        {
            if (table.Columns.Contains(columnName))
            {
                pks.Add(table.Columns[columnName]);
            }
        }

        /// <summary>
        /// Gives a table whose name contains "SITE" a primary key: the "&lt;table&gt;_KEY" column
        /// if present, otherwise a composite of whichever of the PPS, SPS, requested procedure,
        /// order and visit key columns exist. Returns false without changes for other tables.
        /// </summary>
        private bool FixTablePK(DataTable table)
        {
            string tableName = table.TableName;
            if (tableName.Contains("SITE"))
            {
                string siteKeyColumnName = tableName + "_KEY";
                if (table.Columns.Contains(siteKeyColumnName))
                {
                    DataColumn siteKeyColumn = table.Columns[siteKeyColumnName];

                    table.PrimaryKey = new DataColumn[] { siteKeyColumn };
                    return true;
                }
                else
                {
                    // table doesnt contain site key, try using composite pk from all FKs.
                    List<DataColumn> pks = new List<DataColumn>();
                    addToPKListIfColumnExists(pks, table, "PPS_KEY");
                    addToPKListIfColumnExists(pks, table, "SPS_ID");
                    addToPKListIfColumnExists(pks, table, "REQUESTED_PROCEDURE_ID");
                    addToPKListIfColumnExists(pks, table, "ORDER_KEY");
                    addToPKListIfColumnExists(pks, table, "VISIT_KEY");
                    // If none of these columns exist the primary key becomes empty.
                    table.PrimaryKey = pks.ToArray<DataColumn>();
                    return true;
                }
            }
            else { return false; } // it's not SITE table
        }

        /// <summary>
        /// Reads the reporting mode of the last action from the recovery folder (file named "last_action.xml").
        /// </summary>
        /// <param name="risContext"></param>
        /// <param name="DSC"></param>
        /// <param name="folderPrefix"></param>
        /// <param name="reportingMode">output param that returns the read value</param>
        /// <returns> true if the reporting mode was read from the recovery file
        ///          false if the file could not be read or holds no reporting mode</returns>
        private static bool GetReportingMode(RISContext risContext, DataSetContainer DSC, string folderPrefix, out ReportingDirector.ReportingMode reportingMode)
        {
            reportingMode = ReportingDirector.ReportingMode.Unknown;
            XDocument xmlDoc = ReadActionFromXML(risContext, folderPrefix);

            if (xmlDoc == null)
            {
                return false;
            }

            // XDocument.Elements yields only the root, the "action" element written by
            // WriteLastActionDetails.
            foreach (XElement action in xmlDoc.Elements())
            {
                if (action.Element("ReportingMode") != null)
                {
                    reportingMode = (ReportingDirector.ReportingMode)Enum.Parse(typeof(ReportingDirector.ReportingMode), action.Element("ReportingMode").Value);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reverts the first PPS row's status to its original value, then undoes the last recorded
        /// action. Returns false when last_action.xml cannot be read, true for an empty or unlisted
        /// action, and otherwise the result of clearing that signature level.
        /// </summary>
        public static bool UndoLastAction(RISContext risContext, DataSetContainer DSC, string folderPrefix)
        {
            // Runs before the file is read, so the status is reverted even when last_action.xml is
            // missing.
            revertToOriginal(DSC.ppsDetail.PPS[0], "STATUS_KEY", true);
            XDocument xmlDoc = ReadActionFromXML(risContext, folderPrefix);

            if (xmlDoc == null)
            {
                return false;
            }

            foreach (XElement action in xmlDoc.Elements())
            {
                // Element throws if ActionName or UserFullName is missing; the user name is read
                // but not used.
                string lastActionName = action.Element("ActionName").Value;
                string lastActionUserName = action.Element("UserFullName").Value;

                if (string.IsNullOrEmpty(lastActionName))
                {
                    return true;
                }

                // Each diagnose sign level clears the signature with its own configured status
                // key; other action names leave the container as it is.
                switch (lastActionName)
                {
                    case "Diagnose:Sign":
                        return ContextAwareDiagnose.ClearSign(DSC, ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey);
                    case "Diagnose:Sign2":
                        return ContextAwareDiagnose.ClearSign(DSC, ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey);
                    case "Diagnose:Sign3":
                        return ContextAwareDiagnose.ClearSign(DSC, ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey);
                    case "CreateEditReport:Sign":
                        return ContextAwareCreateEditReport.ClearSign(DSC);
                }
            }
            return true;
        }

        /// <summary>
        /// Puts a column back to its original value, lifting ReadOnly for the assignment when
        /// asked. Added rows have no original version, so they return false unchanged.
        /// </summary>
        public static bool revertToOriginal(DataRow dataRow, string columnName, bool readOnly = false)
        {
            if (dataRow.RowState == DataRowState.Added)
            {
                return false;
            }
            var originalValue = dataRow[columnName, DataRowVersion.Original];
            if (originalValue != null)
            {
                // Writing a ReadOnly column throws, so the flag is cleared around the assignment
                // and set again afterwards.
                if (readOnly) dataRow.Table.Columns[columnName].ReadOnly = false;
                dataRow[columnName] = originalValue;
                if (readOnly) dataRow.Table.Columns[columnName].ReadOnly = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clears the three verification signers and dates, the on-behalf signer and the approval
        /// fields of the first report row; always returns true.
        /// </summary>
        private bool undoCreateEditReportSign(RISContext risContext, DataSetContainer recoveryDSC)
        {
            recoveryDSC.reportDetail.REPORT[0].SetVERIFIED1_BY_RESOURCE_ID_KEYNull();
            recoveryDSC.reportDetail.REPORT[0].SetVERIFIED1_DATENull();
            recoveryDSC.reportDetail.REPORT[0].SetVERIFIED2_BY_RESOURCE_ID_KEYNull();
            recoveryDSC.reportDetail.REPORT[0].SetVERIFIED2_DATENull();
            recoveryDSC.reportDetail.REPORT[0].SetVERIFIED3_BY_RESOURCE_ID_KEYNull();
            recoveryDSC.reportDetail.REPORT[0].SetVERIFIED3_DATENull();
            recoveryDSC.reportDetail.REPORT[0].SetSIGNED_BEHALF_RESOURCE_ID_KEYNull();
            recoveryDSC.reportDetail.REPORT[0].SetAPPROVED_BY_RESOURCE_ID_KEYNull();
            recoveryDSC.reportDetail.REPORT[0].SetAPPROVED_DATENull();


            return true;
        }


        /// <summary>
        /// Rebuilds DataRows from original_data_rows.xml by finding each saved row in the matching
        /// table of the deserialized container. Returns false when the file cannot be read or any
        /// entry throws; rows found before the exception stay in DataRows.
        /// </summary>
        private bool RecoverDataRowsFromXML(RISContext risContext, DataSetContainer recoveryDSC)
        {
            var xmlDoc = ReadDataRowsFromXML(risContext);
            if (xmlDoc == null)
            {
                return false;
            }
            try
            {
                // A HashSet, so a row matched by several entries is listed once.
                mDataRows = new HashSet<DataRow>();
                foreach (XElement node in xmlDoc.Elements())
                {
                    foreach (XElement elem in node.Elements())
                    {
                        string dataSetName = elem.Element("DataSetName").Value;
                        string tableName = elem.Element("TableName").Value;
                        var keyElements = elem.Element("keys");
                        bool isRowDeleted = false;
                        if (keyElements.Element("Deleted") != null)
                        {
                            isRowDeleted = true;
                        }

                        // An empty property name means the data set has no property on
                        // DataSetContainer; that entry is logged and skipped.
                        var propertyName = DataSetContainer.dataSetNameToPropertyName(dataSetName);
                        if (propertyName == "")
                        {
                            Logger.Log(123556, "recoverDataRowsFromXML: unknown propety name for DataSet" + dataSetName);
                            continue;
                        }
                        // Fetches the DataSet from the container by reflection, using the property
                        // name.
                        var propertyInfo = recoveryDSC.GetType().GetProperty(propertyName);
                        var dsProperty = (DataSet)propertyInfo.GetValue(recoveryDSC, null);
                        var table = dsProperty.Tables[tableName];
                        bool hasPK = (table.PrimaryKey.Length > 0);
                        Dictionary<string, object> keys = new Dictionary<string, object>();
                        bool hasKeys = false;
                        foreach (XElement key in keyElements.Elements())
                        {
                            // Child elements are "key" or the "Deleted" marker; only names
                            // containing "key" are taken, so the marker never becomes a key. A
                            // repeated key name throws and fails the whole method.
                            if (key.Name.LocalName.Contains("key"))
                            {
                                keys.Add(key.Element("name").Value, key.Element("value").Value);
                            }
                        }
                        if (!isRowDeleted)
                        {
                            if (hasPK)
                            {
                                // Rows.Find expects one value per primary-key column in PrimaryKey
                                // order, which is the order WriteDataRowsToXML wrote them.
                                var row = table.Rows.Find(keys.Values.ToArray());
                                if (row != null)
                                {
                                    mDataRows.Add(row);
                                }
                            }
                            else
                            {
                                // Without a primary key only the first saved key is used, with the
                                // first matching row taken; tables that are not SITE tables were
                                // saved with no keys and are skipped.
                                if (keys.Keys.Count > 0 && keys.Values.Count > 0)
                                {
                                    var rows = new DataRow[1];

                                    var firstKeyName = keys.Keys.ToArray()[0];
                                    var firstKeyValue = keys.Values.ToArray()[0];
                                    if (firstKeyValue is decimal) // can be numeric key
                                    {
                                        rows = table.Select(keys.Keys.ToArray()[0] + " = " + keys.Values.ToArray()[0]);
                                    }
                                    else // string key
                                    {
                                        // Doubling each apostrophe keeps the value inside the
                                        // quoted Select literal: a value O'Brien gives "NAME =
                                        // 'O''Brien'".
                                        rows = table.Select(keys.Keys.ToArray()[0] + " = '" + keys.Values.ToArray()[0].ToString().Replace("'", "''") + "'");
                                    }

                                    if (rows.Count() > 0 && rows[0] != null)
                                    {
                                        mDataRows.Add(rows[0]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // add all deleted rows to list
                            foreach (DataRow row in table.Rows)
                            {
                                // Deleted rows cannot be matched by value, so every deleted row of
                                // the table is added, not only the one that was saved.
                                if (row.RowState == DataRowState.Deleted)
                                {
                                    mDataRows.Add(row);
                                }
                            }

                        }
                    }
                }

            }
            catch (Exception e)
            {
                Logger.Log(123556, "recoverDataRowsFromXML: " + e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads last_action.xml from the folder for the given prefix; any failure, including a
        /// missing file, is logged and returns null.
        /// </summary>
        private static XDocument ReadActionFromXML(RISContext risContext, string folderPrefix)
        {
            string recoveryDir = GetRecoveryDir(risContext, folderPrefix);
            DirectoryInfo dir = new DirectoryInfo(recoveryDir);
            try
            {
                XDocument xmlDoc = XDocument.Load(Path.Combine(recoveryDir, LAST_ACTION_FILE_NAME));
                return xmlDoc;
            }
            catch (Exception e)
            {
                Logger.Log(123556, "ReadActionFromXML: " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Loads original_data_rows.xml from the current folder; any failure, including a missing
        /// file, is logged and returns null.
        /// </summary>
        private XDocument ReadDataRowsFromXML(RISContext risContext)
        {
            ICollection<DataRow> mDataRows = new HashSet<DataRow>();
            string recoveryDir = GetRecoveryDir(risContext);
            DirectoryInfo dir = new DirectoryInfo(recoveryDir);
            try
            {
                XDocument xmlDoc = XDocument.Load(Path.Combine(recoveryDir, ORIGINAL_DATA_ROWS_FILE_NAME));
                return xmlDoc;
            }
            catch (Exception e)
            {
                Logger.Log(123556, "ReadDataRowsFromXML: " + e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Writes last_action.xml as &lt;action&gt; with ActionName, UserFullName and ReportingMode
        /// children, taken from the context's extra info and the given mode. Returns false on any
        /// exception.
        /// </summary>
        private bool WriteLastActionDetails(RISContext context, ReportingDirector.ReportingMode reportingMode, string recoveryDirPath)
        {
            try
            {
                XDocument doc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes")
                        );

                // The enum is stored by name, for example Speech, which is the form
                // GetReportingMode parses back.
                XElement root = new XElement("action",
                    new XElement("ActionName", context.getExtraInfo("lastAction")),
                    new XElement("UserFullName", context.getExtraInfo("lastActionUser")),
                    new XElement("ReportingMode", reportingMode));

                doc.Add(root);

                //Save the XML document in our local folder
                doc.Save(Path.Combine(recoveryDirPath, LAST_ACTION_FILE_NAME));

            }
            catch (Exception e)
            {
                Logger.Log(123556, "writeLastActionDetails: " + e.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the column name and value as text when the column exists and the value is not
        /// null, otherwise a default pair whose Key is null, which the caller uses to try the next
        /// column.
        /// </summary>
        private KeyValuePair<string, string> fetchFKElement(DataRow dataRow, string fkColumnName)
        {
            if (dataRow.Table.Columns.Contains(fkColumnName))
            {
                object fkValue;
                // The current version of a deleted row cannot be read, so its original value is
                // used.
                if (dataRow.RowState == DataRowState.Deleted)
                {
                    fkValue = dataRow[fkColumnName, DataRowVersion.Original];
                }
                else
                {
                    fkValue = dataRow[fkColumnName];
                }

                if (fkValue != null)
                {
                    return new KeyValuePair<string, string>(fkColumnName, fkValue.ToString());
                }
            }
            return new KeyValuePair<string, string>();
        }

        /// <summary>
        /// Writes original_data_rows.xml: one &lt;row&gt; per data window row, holding DataSetName,
        /// TableName and a &lt;keys&gt; element with name/value pairs, plus
        /// &lt;Deleted&gt;true&lt;/Deleted&gt; for deleted rows. Returns false on any exception, in
        /// which case no file is saved.
        /// </summary>
        private bool WriteDataRowsToXML(DWContainer dwContainer, string recoveryDirPath)
        {
            try
            {
                XDocument doc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"));

                XElement rows = new XElement("rows");

                foreach (DataRow dataRow in dwContainer.DataRows)
                {
                    // Rows belonging to custom views are left out.
                    if (CustomViewFactory.IsCustomView(dataRow))
                    {
                        // don't save SR files
                        continue;
                    }

                    // add section in XML for each unchanged rows, based on its underlying DataSet Name & table name
                    XElement row = new XElement("row",
                        new XElement("DataSetName", dataRow.Table.DataSet.DataSetName),
                        new XElement("TableName", dataRow.Table.TableName));

                    // element which contain the key/keys which identify the row
                    XElement isAlreadyExistKeys = new XElement("keys");

                    // in case we detected a rows with PK, in each action there is no need to have search for a row which is modifired different attributes
                    if (dataRow.Table.PrimaryKey.Length > 0)
                    {
                        // One key element per primary-key column, in PrimaryKey order, so
                        // RecoverDataRowsFromXML can pass the values straight to Rows.Find.
                        foreach (DataColumn dataCol in dataRow.Table.PrimaryKey)
                        {
                            XElement key = new XElement("key");

                            // Deleted rows expose only their original values.
                            if (dataRow.RowState == DataRowState.Deleted)
                            {
                                key.Add(new XElement("name", dataCol.ColumnName));
                                key.Add(new XElement("value", dataRow[dataCol, DataRowVersion.Original].ToString()));
                            }
                            else
                            {
                                key.Add(new XElement("name", dataCol.ColumnName));
                                key.Add(new XElement("value", dataRow[dataCol].ToString()));
                            }
                            isAlreadyExistKeys.Add(key);
                        }
                    }
                    else // row doesnt have PK, we need to keep list of FKs which identifies the row.
                    {
                        // special case, sites tables doesnt have PK at all because it's insert only table
                        if (dataRow.Table.TableName.Contains("SITE"))
                        {
                            // SITE tables have no primary key, so the first existing column of a
                            // fixed list identifies the row: its own "<table>_KEY" first, then
                            // finding, PPS, SPS, requested procedure, order, visit, patient person
                            // and person keys.
                            var parentType = fetchFKElement(dataRow, dataRow.Table.TableName + "_KEY");
                            if (parentType.Key == null)  // site is to finding
                            {
                                parentType = fetchFKElement(dataRow, "FINDING_KEY");
                            }
                            if (parentType.Key == null)  // site is to pps
                            {
                                parentType = fetchFKElement(dataRow, "PPS_KEY");
                            }
                            if (parentType.Key == null)  // site is to pps by spsId
                            {
                                parentType = fetchFKElement(dataRow, "SPS_ID");
                            }
                            if (parentType.Key == null)    // site is to requested procedure
                            {
                                parentType = fetchFKElement(dataRow, "REQUESTED_PROCEDURE_ID");
                            }
                            if (parentType.Key == null)    // site is to order
                            {
                                parentType = fetchFKElement(dataRow, "ORDER_KEY");
                            }
                            if (parentType.Key == null)    // site is to visit
                            {
                                parentType = fetchFKElement(dataRow, "VISIT_KEY");
                            }
                            if (parentType.Key == null)    // site is to patient function
                            {
                                parentType = fetchFKElement(dataRow, "PATIENT_PERSON_KEY");
                            }
                            if (parentType.Key == null)    // site is to person function
                            {
                                parentType = fetchFKElement(dataRow, "PERSON_KEY");
                            }

                            // When none of the columns exist the keys element stays empty and the
                            // row cannot be found again.
                            if (parentType.Value != null)
                            {
                                XElement key = new XElement("key");
                                key.Add(new XElement("name", parentType.Key));
                                key.Add(new XElement("value", parentType.Value));
                                isAlreadyExistKeys.Add(key);
                            }
                        }
                    }

                    // The marker makes the reader collect every deleted row of the table instead
                    // of searching by key.
                    if (dataRow.RowState == DataRowState.Deleted)
                    {
                        isAlreadyExistKeys.Add(new XElement("Deleted", "true"));
                    }

                    row.Add(isAlreadyExistKeys);
                    rows.Add(row);
                }

                doc.Add(rows);
                doc.Save(Path.Combine(recoveryDirPath, ORIGINAL_DATA_ROWS_FILE_NAME));
            }
            catch (Exception e)
            {
                Logger.Log(123556, "WriteDataRowsToXML: " + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes dictation and speech rows only when the report's speech formatting was removed
        /// or its text was already finalized; otherwise leaves them and returns true.
        /// </summary>
        private bool DeleteDictationAndSpeechWhenLastSignFailed(DataSetContainer dsc)
        {
            Logger.Log(123555, "DeleteDictationAndSpeechWhenLastSignFailed - entered");
            try
            {
                if (FinalizationHelper.IsSpeechFormatingRemoved(dsc.reportDetail) || FinalizationHelper.IsDocumentTextFinalized(dsc.reportDetail))
                {
                    return DeleteDictationAndSpeech(dsc);
                }
            }
            catch (System.Exception x)
            {
                Logger.Log(123556, "DeleteDictationAndSpeechWhenLastSignFailed: " + x.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the first not-yet-deleted DICTATION row and the first not-yet-deleted
        /// RECOGNITION_SM row, at most one of each. Returns false if either step throws.
        /// </summary>
        private bool DeleteDictationAndSpeech(DataSetContainer dsc)
        {
            Logger.Log(123555, "DeleteDictationAndSpeech - entered");
            try
            {
                // deletes wav
                if ((dsc.dictationDetail != null) && (!ReportHelper.IsAllRowsDeleted(dsc.dictationDetail.DICTATION)))
                {
                    Logger.Log(123555, "DeleteDictationAndSpeech - deleting wav");
                    int index = ReportHelper.GetNotDeletedRowIndex(dsc.dictationDetail.DICTATION);
                    // DataRow.Delete removes an Added row outright and marks any other row
                    // Deleted, keeping its original values.
                    dsc.dictationDetail.DICTATION[index].Delete();
                }
                // delete srr
                if ((dsc.dictationDetail != null) && (!ReportHelper.IsAllRowsDeleted(dsc.dictationDetail.RECOGNITION_SM)))
                {
                    Logger.Log(123555, "DeleteDictationAndSpeech - deleting srr");
                    int index = ReportHelper.GetNotDeletedRowIndex(dsc.dictationDetail.RECOGNITION_SM);
                    dsc.dictationDetail.RECOGNITION_SM[index].Delete();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(123725, ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets FINALIZATION_STATE of the first report row to 0 when the value is present; nulls
        /// and empty reports are left alone. Always returns true.
        /// </summary>
        private bool ResetFinalizationState(DataSetContainer dsc)
        {
            Logger.Log(123555, "ResetFinalizationState - entered");
            if ((dsc.reportDetail != null) && (dsc.reportDetail.REPORT.Count > 0))
            {
                if (!dsc.reportDetail.REPORT[0].IsFINALIZATION_STATENull())
                {
                    Logger.Log(123555, "ResetFinalizationState - reseting finalization state to None");
                    dsc.reportDetail.REPORT[0].FINALIZATION_STATE = 0;
                }
            }

            return true;
        }

        /// <summary>
        /// Latest LAST_MODIFIED_DATE among the recovery's dictation rows, using the current value
        /// for Added rows and the original for all others; with no rows it returns
        /// DateTime.MinValue.
        /// </summary>
        private DateTime computeDictationLastModifiedDate(DataSetContainer recoveryDSC)
        {
            DateTime recoveryDictMaxModifiedDate = DateTime.MinValue;
            foreach (Velneto.LandeTor.Datastore.WebReference.DictationDetail.DICTATIONRow recoveryDictRow in recoveryDSC.dictationDetail.DICTATION)
            {
                // special case - if wav record was added for first time before recovery - last_modified_date was not changed.
                if (recoveryDictRow.RowState == DataRowState.Added)
                {
                    // For dates 10:00 (Added) and 10:20 (original of a modified row), the result
                    // is 10:20.
                    if (recoveryDictRow.LAST_MODIFIED_DATE > recoveryDictMaxModifiedDate)
                    {
                        recoveryDictMaxModifiedDate = recoveryDictRow.LAST_MODIFIED_DATE;
                    }
                }
                else
                {
                    if ((DateTime)recoveryDictRow["LAST_MODIFIED_DATE", DataRowVersion.Original] > recoveryDictMaxModifiedDate)
                    {
                        recoveryDictMaxModifiedDate = (DateTime)recoveryDictRow["LAST_MODIFIED_DATE", DataRowVersion.Original];
                    }
                }
            }

            return recoveryDictMaxModifiedDate;
        }

        /// <summary>
        /// Version used for comparison: the current value for Added rows, which have no original,
        /// and the original value otherwise, so edits made after loading do not count.
        /// </summary>
        private decimal getVersion(DataRow row)
        {
            if (row.RowState == DataRowState.Added)
            {
                return (decimal)row["VERSION"];
            }
            else
            {
                return (decimal)row["VERSION", DataRowVersion.Original];
            }
        }

        /// <summary>
        /// Same choice as getVersion, applied to LAST_MODIFIED_DATE.
        /// </summary>
        private DateTime getLastModifiedDate(DataRow row)
        {
            if (row.RowState == DataRowState.Added)
            {
                // special case - when recovery creates first time report it is not containing last_modified_date, so we take the new value
                return (DateTime)row["LAST_MODIFIED_DATE"];
            }
            else
            {
                return (DateTime)row["LAST_MODIFIED_DATE", DataRowVersion.Original];
            }
        }

        /// <summary>
        /// The recovery wins when its version is higher, or when the versions are equal and its row
        /// was not newly added.
        /// </summary>
        private bool isReportVersionNewEnough(DataRow recoveryReport, DataRow dbReport)
        {
            decimal recoveryReportVersion = getVersion(recoveryReport);
            decimal dbReportVersion = getVersion(dbReport);
            // For recovery 3 and database 3 with a modified recovery row the result is true; an
            // Added recovery row at version 3 gives false, and recovery 2 against database 3 gives
            // false.
            return (recoveryReportVersion > dbReportVersion) || ((recoveryReportVersion == dbReportVersion) && (recoveryReport.RowState != DataRowState.Added));
        }

        private bool isReportModifiedDateNewEnough(DataRow recoveryReport, DataRow dbReport)
        {
            DateTime recoveryModifiedDate = getLastModifiedDate(recoveryReport);
            DateTime dbModifiedDate = getLastModifiedDate(dbReport);
            // Allows five minutes of difference: a recovery at 10:00 passes against a database
            // date of 10:04 and fails against 10:06.
            return (recoveryModifiedDate.AddMinutes(5).CompareTo(dbModifiedDate) >= 0);
        }

        /// <summary>
        /// True when the database has no report; false when only the database has one; otherwise
        /// both the version test and the date test must pass. Exceptions are logged and give false.
        /// </summary>
        private bool isRecoveryReportNewEnough(DataSetContainer recoveryDSC, DataSetContainer dbDSC, decimal ppsKey)
        {
            try
            {
                //there's no report data in DB
                bool dbReportExist = (dbDSC.reportDetail != null) && (dbDSC.reportDetail.REPORT.Rows.Count > 0);
                if (!dbReportExist)
                {
                    return true;
                }

                //there's report data in DB and there's no recovery data
                bool recoveryReportExist = (recoveryDSC.reportDetail != null) && (recoveryDSC.reportDetail.REPORT.Rows.Count > 0);
                if (!recoveryReportExist)
                {
                    Logger.Log(123754);
                    return false;
                }

                //there's both data - compare last modified date and version!
                DataRow recoveryReport = recoveryDSC.reportDetail.REPORT.Rows[0];
                DataRow dbReport = dbDSC.reportDetail.REPORT.Rows[0];

                return isReportVersionNewEnough(recoveryReport, dbReport) && isReportModifiedDateNewEnough(recoveryReport, dbReport);

            }
            catch (Exception ex)
            {
                Logger.Log(123747, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// True when the database has no dictation; false when only the database has one. Otherwise
        /// the latest recovery dictation date, plus five minutes, must not be earlier than the
        /// database's first dictation row. Exceptions are logged and give false.
        /// </summary>
        private bool isRecoveryDictationNewEnough(DataSetContainer recoveryDSC, DataSetContainer dbDSC, decimal ppsKey)
        {
            try
            {
                bool recoveryDictationExist = (recoveryDSC.dictationDetail != null) && (recoveryDSC.dictationDetail.DICTATION.Count > 0);
                bool dbDictationExist = (dbDSC.dictationDetail != null) && (dbDSC.dictationDetail.DICTATION.Count > 0);

                if (!dbDictationExist)
                {
                    return true;
                }

                if (!recoveryDictationExist)
                {
                    Logger.Log(123753);
                    return false;
                }

                //there's both data - compare last modified date (version is problematic in this case - because it is 'imutable')
                DateTime recoveryDictMaxModifiedDate = computeDictationLastModifiedDate(recoveryDSC);

                // Only the first database row is compared, and its current value is used.
                DataRow dbDictationRow = dbDSC.dictationDetail.DICTATION.Rows[0];
                DateTime dbDictationDate = (DateTime)dbDictationRow["LAST_MODIFIED_DATE"];

                bool retval = (recoveryDictMaxModifiedDate.AddMinutes(5).CompareTo(dbDictationDate) >= 0);

                return retval; 

            }
            catch (Exception ex)
            {
                Logger.Log(123747, ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// When either side has a report the status is left to the report comparison. Without
        /// reports, the snapshot is outdated when the database PPS status key is higher: database
        /// 50 against recovery 40 gives false, equal values give true.
        /// </summary>
        private bool isRecoveryStatusNewEnough(DataSetContainer recoveryDSC, DataSetContainer dbDSC, decimal ppsKey)
        {
            // case 1 - there's a report data - status will be controlled by report comparison algorithm.            

            bool dbReportExist = (dbDSC.reportDetail != null) && (dbDSC.reportDetail.REPORT.Rows.Count > 0);
            bool recoveryReportExist = (recoveryDSC.reportDetail != null) && (recoveryDSC.reportDetail.REPORT.Rows.Count > 0);
            // Returns true here so that the report check can decide.
            if (dbReportExist || recoveryReportExist)
            {
                //one of them has the report - return true to allow loading process to continue
                return true;
            }

            // case 2 - there's no report - add section which compare only status and return answer.

            Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow recoveryPPSRow = recoveryDSC.ppsDetail.PPS.FindByPPS_KEY(ppsKey);

            Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow dbPPSRow = dbDSC.ppsDetail.PPS.FindByPPS_KEY(ppsKey);

            if (dbPPSRow.STATUS_KEY > recoveryPPSRow.STATUS_KEY)
            {
                Logger.Log(123755, ppsKey);
                return false;
            }

            //detailed list enables handling each case.
            return true;
        }

        /// <summary>
        /// Compares the linked study id of the PPS row in both containers: no link in the database
        /// passes, a link only in the database fails, and different link ids fail.
        /// </summary>
        private bool isRecoveryLinkNewEnough(DataSetContainer recoveryDSC, DataSetContainer dbDSC, decimal ppsKey)
        {
            //if retrieving PPS from db creates an empty row (fo example - when trying to open new study, the PPS key wasn't filled yet) - we will allow to continue (e.g. not allow the merge process)

            var recoveryPPSRow = recoveryDSC.ppsDetail.PPS.FindByPPS_KEY(ppsKey);
            var dbPPSRow = dbDSC.ppsDetail.PPS.FindByPPS_KEY(ppsKey);
            if (dbPPSRow.IsLINKED_IDNull())
            {
                return true;
            }

            //if just recovery added another pps to current new study (that does not currently exist in db) - consider as recovery is not new enough
            if (recoveryPPSRow.IsLINKED_IDNull())
            {
                // The database has a link that the snapshot lacks.
                Logger.Log(123756, ppsKey);
                return false;

            }


            var recoveryStudyKey = (decimal)recoveryPPSRow.LINKED_ID;
            var dbStudyKey = (decimal)dbPPSRow.LINKED_ID;
            // Both are linked, but to different studies.
            if (recoveryStudyKey != dbStudyKey)
            {
                Logger.Log(123757, ppsKey);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Asks whether to start from the snapshot. Yes loads it, Cancel aborts, and any other
        /// answer deletes the study's recovery folder before loading from the database.
        /// </summary>
        private RecoveryLoadingOptions handleUpdatedRecovery(RISContext risContext)
        {
            DateTime start = DateTime.Now;

            DialogResult isUseRecoveryFiles = MessageBoxCS.Show("The System found a recovery file for this study. Do you wish to start from recovery file?", mMessagesTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);

            DateTime stop = DateTime.Now;

            Logger.Log(123555, String.Format("RecoverFiles user prompt for recovery dialog result=" + isUseRecoveryFiles.ToString()));

            if (isUseRecoveryFiles == DialogResult.Yes)
            {
                RISPerformanceLogManager.Log("Dialog - Recovery found", start, stop);
                return RecoveryLoadingOptions.LoadFromRecovery;
            }
            else
            if (isUseRecoveryFiles == DialogResult.Cancel)
            {
                return RecoveryLoadingOptions.AbortLoading;
            }
            else
            {
                RISPerformanceLogManager.Log("Dialog - Recovery found", start, stop);
                // Clearing here means the same prompt is not shown again on the next open.
                ClearRecovery(risContext);
                return RecoveryLoadingOptions.LoadFromDB;
            }
        }

        /// <summary>
        /// Tells the user the snapshot is outdated and offers the database copy: Yes loads from the
        /// database without deleting the recovery files, No aborts.
        /// </summary>
        private RecoveryLoadingOptions handleOutdatedRecovery()
        {
            DateTime start = DateTime.Now;

            string msg = GUIIntercept.ApplyTranslation("Unable to load recovery file (the recovery file for this study is outdated). Do you wish to load the study from the server?");
            DialogResult confirmResult = MessageBoxCS.Show(msg, "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            DateTime stop = DateTime.Now;

            if (confirmResult == DialogResult.Yes)
            {
                RISPerformanceLogManager.Log("Dialog - Recovery found", start, stop);
                return RecoveryLoadingOptions.LoadFromDB;
            }
            else
            {
                return RecoveryLoadingOptions.AbortLoading;
            }
        }

        /// <summary>
        /// The four checks run in order with short-circuiting: status, link, report, dictation; the
        /// first failure stops the rest, so only its log entry is written.
        /// </summary>
        protected bool isRecoveryNewEnough(DataSetContainer recoveryDSC, DataSetContainer dbDSC, decimal ppsKey)
        {
            return (isRecoveryStatusNewEnough(recoveryDSC, dbDSC, ppsKey) && isRecoveryLinkNewEnough(recoveryDSC, dbDSC, ppsKey) && isRecoveryReportNewEnough(recoveryDSC, dbDSC, ppsKey) && isRecoveryDictationNewEnough(recoveryDSC, dbDSC, ppsKey));
        }

    }
}
