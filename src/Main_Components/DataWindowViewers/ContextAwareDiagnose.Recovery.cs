/*
 * Handles the recovery side of the diagnose form: it clears or reverts signature and approval
 * fields on the first REPORT row, takes part in the recovery lifecycle of
 * ContextAwareRecoverableForm, and reports dictation state. ClearSign compares the requested sign
 * level with three configured status keys and hands off to the matching clearPreSign helper. It
 * then always processes the approval fields. The recovery overrides act only when
 * RecoveryHelper.EnableRecovery is set, and they share mRecoveryHelper. InitRecovery creates that
 * helper, and PostRecoveryLoading and InitRecoveryTimer use it, so InitRecovery has to run first.
 * PostRecoveryLoading turns on ForceSave for the OK, Next and Previous buttons, and
 * EndRecoverySession turns it off again.
 */
using System;
using System.Windows.Forms;

using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;


namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose : ContextAwareRecoverableForm
    {
        #region The methods to clear a signature from the session voice recognition
        /// <summary>
        /// Reverts the first verification signature on REPORT[0]. Each field is handed to
        /// RecoveryHelper.revertToOriginal, and when that returns false the field is set to DB null
        /// instead, so each field ends either back at its original value or empty. Any exception,
        /// such as REPORT having no rows so that REPORT[0] fails, is logged and the method returns
        /// false. Otherwise it returns true.
        /// </summary>
        private static bool clearPreSign1(DataSetContainer DSC)
        {
            // TickCount is a wrapping millisecond counter in an int. In the default unchecked
            // context the later subtraction still gives the right interval across a wrap, e.g.
            // start 2147483600 and end -2147483646 give 50 ms.
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.clearPreSign1 started");
            try
            {
                // Resource key and date are handled separately, so one can be reverted while the
                // other falls back to null.
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "VERIFIED1_BY_RESOURCE_ID_KEY", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetVERIFIED1_BY_RESOURCE_ID_KEYNull();
                }
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "VERIFIED1_DATE", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetVERIFIED1_DATENull();
                }
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.clearPreSign1 ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");

                return true;
            }
            catch (Exception e)
            {
                // The catch blocks of all four clear methods log under this same code, so the log
                // text (the exception string) is the only way to tell them apart.
                Logger.Log(123699m, e.ToString());
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.clearPreSign1 ended with an error, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
                return false;
            }
        }

        /// <summary>
        /// Does the same as clearPreSign1, but for the second verification pair,
        /// VERIFIED2_BY_RESOURCE_ID_KEY and VERIFIED2_DATE.
        /// </summary>
        private static bool clearPreSign2(DataSetContainer DSC)
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.clearPreSign2 started");
            try
            {
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "VERIFIED2_BY_RESOURCE_ID_KEY", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetVERIFIED2_BY_RESOURCE_ID_KEYNull();
                }
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "VERIFIED2_DATE", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetVERIFIED2_DATENull();
                }
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.clearPreSign2 ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");

                return true;
            }
            catch (Exception e)
            {
                Logger.Log(123699m, e.ToString());
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.clearPreSign2 ended with an error, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
                return false;
            }
        }

        /// <summary>
        /// Does the same as clearPreSign1, but for the third verification pair,
        /// VERIFIED3_BY_RESOURCE_ID_KEY and VERIFIED3_DATE.
        /// </summary>
        private static bool clearPreSign3(DataSetContainer DSC)
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.clearPreSign3 started");
            try
            {
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "VERIFIED3_BY_RESOURCE_ID_KEY", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetVERIFIED3_BY_RESOURCE_ID_KEYNull();
                }
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "VERIFIED3_DATE", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetVERIFIED3_DATENull();
                }
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.clearPreSign3 ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");

                return true;
            }
            catch (Exception e)
            {
                Logger.Log(123699m, e.ToString());
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.clearPreSign3 ended with an error, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Removes a signature at the given level from REPORT[0]. For example, a signLevel equal to
        /// Signed2StatusKey reverts or nulls the VERIFIED2 fields, then the APPROVED fields, then
        /// nulls FINALIZE_IMMEDIATELY. A signLevel that matches no key leaves every verification
        /// field alone but still clears approval and finalization. Returns false only when an
        /// exception reaches its own catch.
        /// </summary>
        public static bool ClearSign(DataSetContainer DSC, decimal signLevel)
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.ClearSign started");
            try
            {
                // The configuration singleton is fetched and cast again for each comparison. If
                // the cast throws, the catch below returns false before any field has changed. If
                // two keys share a value, the earliest branch wins.
                if (signLevel == ((SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance()).Signed1StatusKey)
                {
                    // The helper's bool result is not read here. Its own catch absorbs its errors,
                    // so ClearSign carries on to the approval fields even when the verification
                    // pair was not cleared.
                    clearPreSign1(DSC);
                }
                else if (signLevel == ((SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance()).Signed2StatusKey)
                {
                    clearPreSign2(DSC);
                }
                else if (signLevel == ((SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance()).Signed3StatusKey)
                {
                    clearPreSign3(DSC);
                }

                // Approval is undone whatever signLevel was, using the same revert-or-null rule as
                // the helpers.
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "APPROVED_BY_RESOURCE_ID_KEY", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetAPPROVED_BY_RESOURCE_ID_KEYNull();
                }
                if(!RecoveryHelper.revertToOriginal(DSC.reportDetail.REPORT[0], "APPROVED_DATE", 
                    false))
                {
                    DSC.reportDetail.REPORT[0].SetAPPROVED_DATENull();
                }
                // FINALIZE_IMMEDIATELY gets no revert attempt; it is always nulled on the success
                // path.
                DSC.reportDetail.REPORT[0].SetFINALIZE_IMMEDIATELYNull();
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.ClearSign ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");

                return true;
            }
            catch (Exception e)
            {
                Logger.Log(123699m, e.ToString());
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.ClearSign ended with an error, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
                return false;
            }
        }


        #region Recover Load
        /// <summary>
        /// Lets the recovery helper load recovered data into the current context and the report
        /// viewer's reporting system, passing bAbortLoad through. It returns whether the helper
        /// treated the record as a recovery record, and it returns false whenever recovery is
        /// disabled.
        /// </summary>
        protected override bool PostRecoveryLoading(bool bAbortLoad)
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.PostRecoveryLoading started");
            bool isRecoveryRecord = false;
            if(RecoveryHelper.EnableRecovery)
            {
                Logger.Log(123555m, "PostRecoveryLoading bAbortLoad = " + bAbortLoad.ToString());

                // mRecoveryHelper is created in InitRecovery; if that has not run with recovery
                // enabled, this call fails on a null reference.
                isRecoveryRecord = mRecoveryHelper.PostRecoveryLoading(CurrentContext, 
                    contextAwareReportViewer1.ReportingSystemViewerContainer.ReportingSystem, bAbortLoad);
                // Rows the helper gathered during recovery are merged into the form's data window
                // container, so recovered values appear in the data the form works with.
                dwContainer.MergeDataRows(mRecoveryHelper.DataRows);
                // ForceSave is set on all three buttons even when the helper reports no recovery
                // record. EndRecoverySession is what resets them.
                btnOk.ForceSave = true;
                btnNext.ForceSave = true;
                btnPrevious.ForceSave = true;
            }
            int ts2 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.PostRecoveryLoading ended, elapsed time " +
                    (ts2 - timing).ToString() + " ms");
            return isRecoveryRecord;
        }

        /// <summary>
        /// Runs after finalization loading and hands the current context's dataset container to the
        /// reporting director for speech handling. Unlike the other overrides here, it does not
        /// check EnableRecovery.
        /// </summary>
        protected override void PostFinalizationLoading()
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.PostFinalizationLoading started");

            ReportingDirector.getInstance().SpeechPostFinalizationLoading(CurrentContext.DSC);

            int ts2 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.PostFinalizationLoading ended, elapsed time " +
                    (ts2 - timing).ToString() + " ms");
        }

        /// <summary>
        /// Closes the recovery session on the form side by turning ForceSave off on the three
        /// buttons that PostRecoveryLoading turned on. It returns true in every case, including
        /// when recovery is disabled and nothing changes.
        /// </summary>
        protected override bool EndRecoverySession()
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.EndRecoverySession started");
            if(RecoveryHelper.EnableRecovery)
            {
                Logger.Log(123555m, "EndRecoverySession");

                btnOk.ForceSave = false;
                btnNext.ForceSave = false;
                btnPrevious.ForceSave = false;
            }
            int ts2 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.EndRecoverySession ended, elapsed time " +
                    (ts2 - timing).ToString() + " ms");

            return true;
        }

		/// <summary>
		/// Builds the form's recovery helper from the factory identifier, the report viewer and the
		/// sound player, then runs the base initialization. The log entry is written even when
		/// recovery is disabled, but the helper and base initialization are skipped in that case.
		/// </summary>
		protected override void InitRecovery()
		{
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.InitRecovery started");
            Logger.Log(123555m, "InitRecovery");

            if(RecoveryHelper.EnableRecovery)
            {
                // A new helper replaces any earlier one on each call with recovery enabled.
                mRecoveryHelper = new RecoveryHelper(ContextAwareDiagnose.FactoryIdentifier, 
                    contextAwareReportViewer1, contextAwareSoundPlayer1);
                base.InitRecovery();
            }
            int ts2 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.ValidateData InitRecovery, elapsed time " +
                    (ts2 - timing).ToString() + " ms");
		}

        /// <summary>
        /// Starts the helper's periodic recovery write, taking the interval in seconds from the
        /// diagnose-specific configuration value. It does nothing when no helper exists or
        /// EnableRecoveryTimer is off, so calling it before InitRecovery is harmless but has no
        /// effect.
        /// </summary>
        protected override void InitRecoveryTimer()
        {
            if(null != mRecoveryHelper && RecoveryHelper.EnableRecoveryTimer)
            {
                int timing = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.InitRecoveryTimer started");
                Logger.Log(123555m, "InitRecoveryTimer");

                mRecoveryHelper.ActivateRecoveryTimer(
                    ((SystemConfiguration)Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance()).ReportingDiagnoseRecoveryWriteTimerIntervalInSec);
                int ts2 = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.InitRecoveryTimer ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
            }
        }
        #endregion

        #region WriteRecover Fault Tolerance

        /// <summary>
        /// Adds the form's recovery event hooks. Base registration runs first. Then, only when
        /// recovery-on-stop is enabled and side-by-side reporting is not available to the user, the
        /// OnStop, OnRecord and OnPlay handlers are attached to the shared sound recorder's
        /// recording system.
        /// </summary>
        protected override void RegisterRecoveryEvents()
        {
            if(RecoveryHelper.EnableRecovery)
            {
                int timing = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.RegisterRecoveryEvents started");
                Logger.Log(123555m, "RegisterRecoveryEvents");

                base.RegisterRecoveryEvents();

                // The same condition guards unregistration below. If EnableRecoveryOnStop or the
                // side-by-side availability changes between the two calls, the handlers attached
                // here may never be removed, or removal may be tried for handlers that were never
                // attached.
                if(RecoveryHelper.EnableRecoveryOnStop && !Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                {
                    Logger.Log(123555m, "RegisterRecoveryEvents register OnStop");
                    EventHelper.RegisterEvent(ReportingDirector.getInstance().SoundRecorder.recordingSystem, "OnStop", new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnStop));
                    EventHelper.RegisterEvent(ReportingDirector.getInstance().SoundRecorder.recordingSystem, "OnRecord", new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnRecord));
                    EventHelper.RegisterEvent(ReportingDirector.getInstance().SoundRecorder.recordingSystem, "OnPlay", new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnPlay));
                }
                int ts2 = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.RegisterRecoveryEvents ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
            }
        }

        /// <summary>
        /// Mirrors RegisterRecoveryEvents. It calls base unregistration, then detaches the three
        /// recording-system handlers under the same condition.
        /// </summary>
        protected override void UnRegisterRecoveryEvents()
        {
            if(RecoveryHelper.EnableRecovery)
            {
                int timing = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.UnRegisterRecoveryEvents started");
                Logger.Log(123555m, "UnRegisterRecoveryEvents");

                base.UnRegisterRecoveryEvents();

                if(RecoveryHelper.EnableRecoveryOnStop && !Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                {
                    Logger.Log(123555m, "UnRegisterRecoveryEvents");
                    // A new delegate is built for the same handler method on this form instance,
                    // not the object that was passed at registration.
                    EventHelper.UnRegisterEvent(ReportingDirector.getInstance().SoundRecorder.recordingSystem, "OnStop", new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnStop));
                    EventHelper.UnRegisterEvent(ReportingDirector.getInstance().SoundRecorder.recordingSystem, "OnRecord", new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnRecord));
                    EventHelper.UnRegisterEvent(ReportingDirector.getInstance().SoundRecorder.recordingSystem, "OnPlay", new Velneto.LandeTor.DictationControl.IRecordingSystem.RecordingSystemEvents(recordingSystem_OnPlay));
                }
                int ts2 = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.UnRegisterRecoveryEvents ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
            }
        }

        /// <summary>
        /// Disables the save buttons.
        /// </summary>
        public override void DisableSaveButtons()
        {
            // Runs only with recovery enabled; otherwise the call does nothing, not even the base
            // behaviour. After the base disables the save buttons, the sign buttons are rebuilt so
            // they match the new button state.
            if(RecoveryHelper.EnableRecovery)
            {
                int timing = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.DisableSaveButtons started");
                Logger.Log(123555m, "DisableSaveButtons");

                base.DisableSaveButtons();
                BuildSignButtons();

                int ts2 = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.DisableSaveButtons ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
            }
        }

        /// <summary>
        /// Enables the save buttons.
        /// </summary>
        public override void EnableSaveButtons(bool validationErrorOccured)
        {
            // Works like DisableSaveButtons. The validation flag goes to the base unchanged, and
            // the sign buttons are rebuilt afterwards. When recovery is disabled, nothing happens.
            if(RecoveryHelper.EnableRecovery)
            {
                int timing = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.EnableSaveButtons started");
                Logger.Log(123555m, "EnableSaveButtons validationErrorOccured = " + validationErrorOccured.ToString());

                base.EnableSaveButtons(validationErrorOccured);
                BuildSignButtons();

                int ts2 = System.Environment.TickCount;
        		if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.EnableSaveButtons ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
            }
        }
        #endregion

        /// <summary>
        /// Replaces mVRSessionManager with a new VRSessionManager on every call. Any reference held
        /// by the previous one is dropped.
        /// </summary>
        protected void InitVRSessionManager()
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.InitVRSessionManager started");
			mVRSessionManager = new Velneto.LandeTor.UI.Utils.VRSessionManager();
            int ts2 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.InitVRSessionManager ended, elapsed time " +
                    (ts2 - timing).ToString() + " ms");
		}

        /// <summary>
        /// Returns the sound recorder's stream length. This happens only when side-by-side
        /// reporting is not available to the user and the sound player, its dictation control and
        /// recorder all exist. In any other case it returns 0, which cannot be told apart from an
        /// empty stream.
        /// </summary>
        public Int64 getDictationStreamLength()
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.getDictationStreamLength started");
            if (!Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser() && 
                contextAwareSoundPlayer1 != null && contextAwareSoundPlayer1.DictationControl != null && contextAwareSoundPlayer1.DictationControl.SoundRecorder != null)
            {
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.getDictationStreamLength ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
                return contextAwareSoundPlayer1.DictationControl.SoundRecorder.streamLength;
            }
            int ts3 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.getDictationStreamLength ended, elapsed time " +
                    (ts3 - timing).ToString() + " ms");

            return 0;
        }

        /// <summary>
        /// Asks the sound recorder whether the audio has changed, under the same side-by-side and
        /// null checks as getDictationStreamLength. When those checks fail it returns false, the
        /// same as a recorder with no changes.
        /// </summary>
        public bool isDictationHasChanges()
        {
            int timing = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.isDictationHasChanges started");
            if (!Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser() &&
                contextAwareSoundPlayer1 != null && contextAwareSoundPlayer1.DictationControl != null && contextAwareSoundPlayer1.DictationControl.SoundRecorder != null)
            {
                int ts2 = System.Environment.TickCount;
    			if(performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.isDictationHasChanges ended, elapsed time " +
                        (ts2 - timing).ToString() + " ms");
                return contextAwareSoundPlayer1.DictationControl.SoundRecorder.isAudioChanged();
            }
            int ts3 = System.Environment.TickCount;
    		if(performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.isDictationHasChanges ended, elapsed time " +
                    (ts3 - timing).ToString() + " ms");
            return false;
        }
    }
}
