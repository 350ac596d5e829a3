using System;
using System.Windows.Forms;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// A context aware form whose unsaved work is written to local recovery files (on a timer, on
    /// deactivation, before a save and when a save fails) so that it can be offered again the
    /// next time the study is opened. Subclasses create mRecoveryHelper in InitRecovery.
    /// </summary>
    public class ContextAwareRecoverableForm : ContextAwareForm
    {
        protected RecoveryHelper mRecoveryHelper = null;

        private bool mRecoveryRequired = false;
        private bool mBypassRecovery = false;
        private bool mRecoveryEventsRegistered = false;

        /// <summary>
        /// True after a save of this form failed: the work is kept only in the recovery files,
        /// so saving is blocked and closing needs no prompt.
        /// </summary>
        public bool RecoveryRequired
        {
            get { return mRecoveryRequired; }
            protected set { mRecoveryRequired = value; }
        }

        /// <summary>
        /// Set to skip the recovery check of the next load (when the failed row is reloaded).
        /// </summary>
        public bool BypassRecovery
        {
            get { return mBypassRecovery; }
            set { mBypassRecovery = value; }
        }

        #region Overridables

        /// <summary>
        /// The data window container whose rows are written with the recovery data.
        /// </summary>
        protected virtual DWContainer FindDWContainer()
        {
            return null;
        }

        /// <summary>
        /// The identifier of the form, used as the recovery folder prefix.
        /// </summary>
        protected virtual string getFactoryIdentifier()
        {
            return RISName;
        }

        protected override void InitRecovery()
        {
            InitRecoveryTimer();
            RegisterRecoveryEvents();
        }

        protected virtual void InitRecoveryTimer()
        {
        }

        protected virtual void RegisterRecoveryEvents()
        {
            if (mRecoveryEventsRegistered)
            {
                return;
            }
            mRecoveryEventsRegistered = true;
            EventHelper.RegisterEvent(this, "DataCommitted", new EventHandler(ContextAwareRecoverableForm_DataCommitted));
            EventHelper.RegisterEvent(this, "DataCommitFailed", new EventHandler(ContextAwareRecoverableForm_DataCommitFailed));
            if (mRecoveryHelper != null && mRecoveryHelper.RecoveryTimer != null)
            {
                mRecoveryHelper.RecoveryTimer.Elapsed += RecoveryTimer_Elapsed;
            }
        }

        protected virtual void UnRegisterRecoveryEvents()
        {
            if (!mRecoveryEventsRegistered)
            {
                return;
            }
            mRecoveryEventsRegistered = false;
            EventHelper.UnRegisterEvent(this, "DataCommitted", new EventHandler(ContextAwareRecoverableForm_DataCommitted));
            EventHelper.UnRegisterEvent(this, "DataCommitFailed", new EventHandler(ContextAwareRecoverableForm_DataCommitFailed));
            if (mRecoveryHelper != null && mRecoveryHelper.RecoveryTimer != null)
            {
                mRecoveryHelper.RecoveryTimer.Stop();
                mRecoveryHelper.RecoveryTimer.Elapsed -= RecoveryTimer_Elapsed;
            }
        }

        /// <summary>
        /// Offers the recovery files of the context, if there are any, instead of the server
        /// data.
        /// </summary>
        protected override bool RecoverFiles(out DataSetContainer recoveryDSC, DataSetContainer dbDSC, ref bool abortLoad)
        {
            recoveryDSC = null;
            if (mBypassRecovery)
            {
                mBypassRecovery = false;
                return false;
            }
            if (mRecoveryHelper == null || !RecoveryHelper.EnableRecovery)
            {
                return false;
            }
            return mRecoveryHelper.RecoverFiles(CurrentContext, out recoveryDSC, dbDSC, ref abortLoad);
        }

        #endregion

        #region Recovery writing

        /// <summary>
        /// Writes the current work to the recovery files; false when there is nothing to write.
        /// </summary>
        protected bool WriteRecovery()
        {
            if (mRecoveryHelper == null || !RecoveryHelper.EnableRecovery || CurrentContext.DSC == null)
            {
                return false;
            }
            try
            {
                return mRecoveryHelper.WriteRecovery(CurrentContext, FindDWContainer(), ReportingDirector.getInstance().reportingMode);
            }
            catch (Exception ex)
            {
                Logger.Log(123556, "ContextAwareRecoverableForm.WriteRecovery: " + ex);
                return false;
            }
        }

        private void RecoveryTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (IsDisposed || !IsHandleCreated)
            {
                return;
            }
            // The timer runs on a pool thread; the form's data is read on the UI thread.
            BeginInvoke(new MethodInvoker(delegate
            {
                if (HasChanges && !RecoveryRequired)
                {
                    WriteRecovery();
                }
            }));
        }

        #endregion

        #region Handlers called by the subclasses' own event handlers

        protected void ContextAwareRecoverableForm_Activated(object sender, EventArgs e)
        {
            if (mRecoveryHelper != null && mRecoveryHelper.RecoveryTimer != null && !RecoveryRequired)
            {
                mRecoveryHelper.RecoveryTimer.Start();
            }
        }

        protected void ContextAwareRecoverableForm_Deactivate(object sender, EventArgs e)
        {
            if (mRecoveryHelper == null)
            {
                return;
            }
            if (mRecoveryHelper.RecoveryTimer != null)
            {
                mRecoveryHelper.RecoveryTimer.Stop();
            }
            if (HasChanges && !RecoveryRequired)
            {
                WriteRecovery();
            }
        }

        protected void ContextAwareRecoverableForm_BeforeContextChanged(object sender, EventArgs e)
        {
            if (mRecoveryHelper != null && mRecoveryHelper.RecoveryTimer != null)
            {
                mRecoveryHelper.RecoveryTimer.Stop();
            }
            RecoveryRequired = false;
        }

        protected void ContextAwareRecoverableForm_BeforeDataSaved(object sender, EventArgs e)
        {
            if (mRecoveryHelper != null && RecoveryHelper.EnableRecovery && RecoveryHelper.EnableRecoveryBeforeSave && CurrentContext.DSC != null)
            {
                mRecoveryHelper.WriteRecoveryBeforeSave(CurrentContext, FindDWContainer(), ReportingDirector.getInstance().reportingMode);
            }
        }

        protected void ContextAwareRecoverableForm_BeforeDataCommitted(object sender, EventArgs e)
        {
            if (mRecoveryHelper != null && mRecoveryHelper.RecoveryTimer != null)
            {
                mRecoveryHelper.RecoveryTimer.Stop();
            }
        }

        /// <summary>
        /// A save failed: the work is kept in the recovery files and the form waits for them to
        /// be recovered.
        /// </summary>
        protected virtual void ContextAwareRecoverableForm_DataCommitFailed(object sender, EventArgs e)
        {
            if (mRecoveryHelper == null || !RecoveryHelper.EnableRecovery)
            {
                return;
            }
            if (WriteRecovery())
            {
                DisableSaveButtons();
            }
        }

        /// <summary>
        /// Saving is blocked while the work waits in the recovery files.
        /// </summary>
        public override void DisableSaveButtons()
        {
            RecoveryRequired = true;
            base.DisableSaveButtons();
        }

        /// <summary>
        /// Saving is open again (the user may correct the data and save).
        /// </summary>
        public override void EnableSaveButtons(bool validationErrorOccured)
        {
            RecoveryRequired = false;
            base.EnableSaveButtons(validationErrorOccured);
        }

        private void ContextAwareRecoverableForm_DataCommitted(object sender, EventArgs e)
        {
            if (mRecoveryHelper == null)
            {
                return;
            }
            mRecoveryHelper.ClearRecovery(GetRISContext(e));
            RecoveryRequired = false;
            EndRecoverySession();
        }

        /// <summary>
        /// The user left the study (Next/Previous) without saving: its recovery files are no
        /// longer wanted.
        /// </summary>
        protected void nextHelper_CancelEvent(object sender, EventArgs e)
        {
            Base.ButtonHelpers.CancelActionHelper.CancelEventArgs cancelArgs = e as Base.ButtonHelpers.CancelActionHelper.CancelEventArgs;
            if (cancelArgs != null && cancelArgs.DialogResult == DialogResult.No && mRecoveryHelper != null)
            {
                mRecoveryHelper.ClearRecovery(CurrentContext);
                RecoveryRequired = false;
            }
        }

        #endregion

        #region Helpers for subclasses

        /// <summary>
        /// The context that a save event was raised for, or the current one.
        /// </summary>
        protected RISContext GetRISContext(EventArgs e)
        {
            ContextAwareFormSavedEventArgs savedArgs = e as ContextAwareFormSavedEventArgs;
            if (savedArgs != null && savedArgs.Context != null)
            {
                return savedArgs.Context;
            }
            return CurrentContext;
        }

        /// <summary>
        /// Remembers the action being performed and by whom; the recovery files record them so
        /// that an interrupted action can be undone when the work is recovered.
        /// </summary>
        protected void updateActionAndUserName(string aAction, string aUserName)
        {
            CurrentContext.setInfo("lastAction", aAction);
            CurrentContext.setInfo("lastActionUser", aUserName);
        }

        /// <summary>
        /// Makes the button's next save approve the report ("reportApproved"); its own method is
        /// restored once the click is over.
        /// </summary>
        protected void SetWebServiceMethodToApproved(WebServiceActionButton aButton)
        {
            if (aButton == null || aButton.WebServiceMethod == ApprovedWebServiceMethod)
            {
                return;
            }
            string original = aButton.WebServiceMethod;
            EventHandler restore = null;
            restore = delegate (object sender, EventArgs e)
            {
                aButton.PostAction -= restore;
                aButton.WebServiceMethod = original;
            };
            aButton.PostAction += restore;
            aButton.WebServiceMethod = ApprovedWebServiceMethod;
        }

        public const string ApprovedWebServiceMethod = "reportApproved";

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnRegisterRecoveryEvents();
                if (mRecoveryHelper != null && mRecoveryHelper.RecoveryTimer != null)
                {
                    mRecoveryHelper.RecoveryTimer.Dispose();
                    mRecoveryHelper.RecoveryTimer = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
