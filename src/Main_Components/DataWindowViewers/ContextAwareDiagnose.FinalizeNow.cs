/*
 * Handles the third-level sign action of this diagnose view and adds "sign and finalize" buttons
 * that reuse whichever sign workflow matches the configured sign level. btnSign3_PreAction checks
 * whether signing may go ahead, sets the status, stamps verifier fields on the first report row,
 * reloads those fields into the data window container, refreshes the report, and sets member flags
 * for later steps. CreateFinalizeNowButtons clones the current sign and next buttons into a
 * stacked pair whose shared PreAction handler calls the matching sign handler and then marks the
 * report for immediate finalization. DestroyFinalizeNowButtons unhooks and disposes the pair, and
 * a later CreateFinalizeNowButtons call can then build it again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Velneto.LandeTor.Lib;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.Configuration;

using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;

using Velneto.LandeTor.Logging;
using Velneto.LandeTor.DocumentDistribution;
using log4net;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareDiagnose
    {
        private void btnSign3_PreAction(object sender, EventArgs e)
        {
            // Two timers run side by side: TickCount feeds the log4net debug line and the
            // stopwatch feeds PerformanceLogger, and the finally block reports both.
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.btnSign3_PreAction started");

            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign3_PreAction started");

            System.Diagnostics.Stopwatch stopWatchbtnSign3_PreAction = new System.Diagnostics.Stopwatch();
            stopWatchbtnSign3_PreAction.Start();

            try
            {
                // An abort only happens when the sender is a WebServiceActionButton; for any other
                // sender there is no return, so the steps below still run.
                if (IsSigningOrCheckPrevented("sign"))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        // Returning inside the try still runs the finally block, so aborted
                        // attempts are timed and logged too.
                        return;
                    }
                }
                // Passes the third-level signed status key as the status being moved to, along
                // with the current PPS key, SPS id and linked id, and aborts the same way as the
                // check above.
                if (!StatusHelper.LinkedStudiesOkToProceed(CurrentContext.PPSKEY, CurrentContext.SPSID, GUIConfiguration.getInstance().Signed3StatusKey, CurrentContext.LinkedID))
                {
                    if (sender is WebServiceActionButton)
                    {
                        ((WebServiceActionButton)sender).AbortAction();
                        return;
                    }
                }
                setPPStatus(CurrentContext.DSC.ppsDetail, GUIConfiguration.getInstance().Signed3StatusKey);
                updateActionAndUserName("Diagnose:Sign3", UserContext.getInstance().FullName);
                // Writes "N" to the first report row; when this method is called from
                // mFinalizeNowBtn_PreAction, that handler overwrites it with "Y" afterwards. The
                // row is indexed with no count check, so REPORT must already hold a row here.
                CurrentContext.DSC.reportDetail.REPORT[0].FINALIZE_IMMEDIATELY = "N";
                CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED3_BY_RESOURCE_ID_KEY = ActiveUser;
                CurrentContext.DSC.reportDetail.REPORT[0].VERIFIED3_DATE = DateTime.Now;
                // When the configured sign level equals the third-level status key, this signature
                // is the last one, so approval data is set as well. The same test is repeated
                // below for the mappings and the flags.
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                {
                    FinalizationHelper.SetReportApprovedData(CurrentContext.DSC.reportDetail, ActiveUser);
                }

                // The change subscriptions are dropped before the controls are reloaded, and
                // nothing in this method subscribes them again.
                DWContainer containerSign3Next = ControlHelper.FindDWC(dataWindowContainer1);
                ReportHelper.UnsubscribeFromDWChanges(containerSign3Next);
                ReportHelper.UnsubscribeFromTabChanges(containerSign3Next);

                // Setting in GUI
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign3_PreAction LoadControls started");

                System.Diagnostics.Stopwatch stopWatchbtnSign3_PreAction_LoadControls = new System.Diagnostics.Stopwatch();
                stopWatchbtnSign3_PreAction_LoadControls.Start();

                // Each mapping names a dataset, table and column that were just written above, so
                // LoadControls shows the new values in the GUI.
                FieldMapping tempVERIFIED3_BY = new FieldMapping("ReportDetail", "REPORT", "VERIFIED3_BY_RESOURCE_ID_KEY");
                FieldMapping tempVERIFIED3_DT = new FieldMapping("ReportDetail", "REPORT", "VERIFIED3_DATE");

                List<FieldMapping> fld_mappings = new List<FieldMapping>() { tempVERIFIED3_BY, tempVERIFIED3_DT };

                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                {
                    // Approval mappings are added under the same condition that set the approval
                    // data, so the loaded fields match the values that were written.
                    FinalizationHelper.AddReportApprovedDataMappings(fld_mappings);
                }

                containerSign3Next.LoadControls(fld_mappings);

                // ElapsedMilliseconds is read before Stop, which is fine because a running
                // stopwatch still reports its elapsed time.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign3_PreAction LoadControls finished and took: " + stopWatchbtnSign3_PreAction_LoadControls.ElapsedMilliseconds);
                stopWatchbtnSign3_PreAction_LoadControls.Stop();
                stopWatchbtnSign3_PreAction_LoadControls = null;

                // Setting in report
                ReportHelper.Refresh(ReportingDirector.getInstance().ReportingSystem, containerSign3Next, CurrentContext.DSC);
                Logger.Log(100564);

                // Only ever set to true here, so a true value left by an earlier action stays in
                // place.
                if (FinalizationHelper.ShouldRegisterForAdaptation("SIGN3"))
                {
                    mRegisterForAdaptation = true;
                }

                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                {
                    // Tells later save logic that this sign level finalizes the report before the
                    // data is saved.
                    mFinalizeReportBeforeDataSaved = true;

                    // pre-approve if required.
                    if (AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Reporting.StatusApprovedOnSignOff") == AuthLevelEnum.None)
                    {
                        // Switches the button's web service method to the approved one when the
                        // current user's level for this permission is None. The direct cast throws
                        // InvalidCastException if the sender is not a WebServiceActionButton.
                        SetWebServiceMethodToApproved((WebServiceActionButton)sender);
                    }
                }
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " ContextAwareDiagnose btnSign3_PreAction finished and took: " + stopWatchbtnSign3_PreAction.ElapsedMilliseconds);
                stopWatchbtnSign3_PreAction.Stop();
                stopWatchbtnSign3_PreAction = null;

                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug(string.Format("ContextAwareDiagnose.btnSign3_PreAction ended, elapsed time {0} ms", endTicks - startTicks));
            }
        }

        public void CreateFinalizeNowButtons()
        {
            // Runs only while no finalize button exists, so repeated calls create one pair at most
            // until DestroyFinalizeNowButtons clears it.
            if (mFinalizeNowBtn == null)
            {
                int startTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.ValidateData started");
                WebServiceActionButton originalCurrentButton = null;
                WebServiceActionButton originalNextButton = null;
                // SignLevel must match one of the three signed status keys; otherwise
                // originalCurrentButton stays null and reading Visible below throws.
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                {
                    originalCurrentButton = btnSign;
                    originalNextButton = btnSignNext;
                }
                else if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                {
                    originalCurrentButton = btnSign2;
                    originalNextButton = btnSign2Next;
                }
                else if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                {
                    originalCurrentButton = btnSign3;
                    originalNextButton = btnSign3Next;
                }

                // When the current sign button is hidden, nothing is built and mFinalizeNowBtn
                // stays null, so a later call tries again.
                if (originalCurrentButton.Visible)
                {
                    // The width is one and a half times the original's, so a 100 px button gives
                    // 150 px. WebServiceMethod is copied so the PreAction handler can tell which
                    // sign workflow to run, and Tag keeps the original button's name.
                    mFinalizeNowBtn = new WebServiceActionButton()
                    {
                        Size = new Size((int)(originalCurrentButton.Width * 1.5), originalCurrentButton.Height),
                        AccessibleName = originalCurrentButton.AccessibleName,
                        AsyncSave = originalCurrentButton.AsyncSave,
                        ActionSucceeded = true,
                        DisplayText = originalCurrentButton.DisplayText + " && Finalize",
                        BackgroundImageHAlign = originalCurrentButton.BackgroundImageHAlign,
                        WebServiceMethod = originalCurrentButton.WebServiceMethod,
                        ParentControl = originalCurrentButton.ParentControl,
                        ParentContextForm = originalCurrentButton.ParentContextForm,
                        ForceSave = originalCurrentButton.ForceSave,
                        Margin = new Padding(0),
                        Anchor = originalCurrentButton.Anchor,
                        DialogResult = System.Windows.Forms.DialogResult.None,
                        Name = "btnFinalizeNow",
                        TabIndex = originalCurrentButton.TabIndex,
                        Tag = originalCurrentButton.Name,
                        Enabled = originalCurrentButton.Enabled
                    };

                    // Both new buttons share one handler, which tells the sign level apart only by
                    // WebServiceMethod.
                    mFinalizeNowBtn.PreAction += new EventHandler(mFinalizeNowBtn_PreAction);

                    mFinalizeNowNextBtn = new WebServiceActionButton()
                    {
                        Size = originalNextButton.Size,
                        AccessibleName = originalNextButton.AccessibleName,
                        AsyncSave = originalNextButton.AsyncSave,
                        ActionSucceeded = true,
                        BackgroundImage = originalNextButton.BackgroundImage,
                        BackgroundImageHAlign = originalNextButton.BackgroundImageHAlign,
                        WebServiceMethod = originalNextButton.WebServiceMethod,
                        ParentControl = originalNextButton.ParentControl,
                        ParentContextForm = originalNextButton.ParentContextForm,
                        ForceSave = originalNextButton.ForceSave,
                        Margin = new Padding(0),
                        Anchor = originalNextButton.Anchor,
                        DialogResult = System.Windows.Forms.DialogResult.None,
                        Name = "btnFinalizeNowNext",
                        TabIndex = originalNextButton.TabIndex,
                        Tag = originalNextButton.Name,
                        Enabled = originalNextButton.Enabled
                    };

                    mFinalizeNowNextBtn.PreAction += new EventHandler(mFinalizeNowBtn_PreAction);

                    // The hold prompt is passed as holdAllowed & holdPromptRequired, so a prompt
                    // applies only when both settings are true.
                    bool holdAllowed = Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().AllowHoldAcrossStatuses;
                    bool holdPromptRequired = Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().PromptOnHoldAcrossStatuses;
                    // The helper instances are not stored, so whatever they do comes from their
                    // constructors acting on the button passed in.
                    new RowLockHelper(mFinalizeNowBtn);
                    new HoldHelper(mFinalizeNowBtn, holdAllowed & holdPromptRequired, holdAllowed);
                    new CloseOnAction(mFinalizeNowBtn);
                    new SignRestrictionHelper(mFinalizeNowBtn);
                    // The next button gets only NextHelper, not the row lock, hold, close and sign
                    // restriction helpers that the finalize button gets.
                    new NextHelper(mFinalizeNowNextBtn, false, true, true, holdAllowed & holdPromptRequired, holdAllowed);

                    // The parent must be a FlowLayoutPanel; any other parent gives null here, and
                    // the Add below throws.
                    FlowLayoutPanel originalParent = originalCurrentButton.Parent as FlowLayoutPanel;
                    mFinalizeNowStackedButtons = new StackedActionButtons()
                    {
                        Margin = new Padding(0, 0, 0, 3),
                        TabIndex = originalCurrentButton.TabIndex,
                        AccessibleName = originalCurrentButton.AccessibleName
                    };

                    AuthorizationManager.ChangeAccessiblity(mFinalizeNowStackedButtons, true, true);

                    originalParent.Controls.Add(mFinalizeNowStackedButtons);
                    // Moves the stacked control to the original button's index, so it takes that
                    // place in the flow order and the original moves one step later.
                    originalParent.Controls.SetChildIndex(mFinalizeNowStackedButtons, originalParent.Controls.IndexOf(originalCurrentButton));

                    // The first list is the original pair and the second is the new pair. The size
                    // is the two new widths summed at the finalize button's height, so 150 plus 30
                    // gives 180.
                    mFinalizeNowStackedButtons.Initialize(new List<ActionButton>() { originalCurrentButton, originalNextButton }, new List<ActionButton>() { mFinalizeNowBtn, mFinalizeNowNextBtn }, new Size(mFinalizeNowBtn.Width + mFinalizeNowNextBtn.Width, mFinalizeNowBtn.Height));
                }
                originalCurrentButton = null;
                originalNextButton = null;
                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug(string.Format("ContextAwareDiagnose.CreateFinalizeNowButtons ended, elapsed time {0} ms", endTicks - startTicks));
            }
        }

        private void mFinalizeNowBtn_PreAction(object sender, EventArgs e)
        {
            int startTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug("ContextAwareDiagnose.mFinalizeNowBtn_PreAction started");

            // An "as" cast gives null for any other sender type, and then reading WebServiceMethod
            // throws.
            WebServiceActionButton btn = sender as WebServiceActionButton;

            //simulate whichever button's workflow is requested
            if (btn.WebServiceMethod == "reportSigned1")
            {
                // These strings must match the WebServiceMethod values the original sign buttons
                // carry. If none match, no sign handler runs, but the report is still marked for
                // finalization below.
                btnSign_PreAction(sender, e);
            }
            else if (btn.WebServiceMethod == "reportSigned2")
            {
                btnSign2_PreAction(sender, e);
            }
            else if (btn.WebServiceMethod == "reportSigned3")
            {
                btnSign3_PreAction(sender, e);
            }

            // No result comes back from the sign handlers, so "Y" is written even when a handler
            // aborted the action and returned early.
            if (CurrentContext.DSC.reportDetail != null && CurrentContext.DSC.reportDetail.REPORT.Count > 0)
            {
                CurrentContext.DSC.reportDetail.REPORT[0].FINALIZE_IMMEDIATELY = "Y";
            }

            int endTicks = Environment.TickCount;
            if (performanceLogger.IsDebugEnabled)
                performanceLogger.Debug(string.Format("ContextAwareDiagnose.mFinalizeNowBtn_PreAction ended, elapsed time {0} ms", endTicks - startTicks));
        }


        private void DestroyFinalizeNowButtons()
        {
            // Creation sets all three fields together, so checking the stacked control alone is
            // enough to guard the other two.
            if (mFinalizeNowStackedButtons != null)
            {
                int startTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug("ContextAwareDiagnose.DestroyFinalizeNowButtons started");
                // Removing a new delegate works because delegate equality compares target and
                // method, so this detaches the handler added in CreateFinalizeNowButtons.
                mFinalizeNowBtn.PreAction -= new EventHandler(mFinalizeNowBtn_PreAction);
                mFinalizeNowNextBtn.PreAction -= new EventHandler(mFinalizeNowBtn_PreAction);

                // Only the cloned buttons and their container are disposed; the original sign and
                // next buttons stay as they are.
                mFinalizeNowBtn.Dispose();
                mFinalizeNowNextBtn.Dispose();
                mFinalizeNowStackedButtons.Dispose();

                // Clearing the fields resets the null check in CreateFinalizeNowButtons, so the
                // pair can be rebuilt later.
                mFinalizeNowBtn = null;
                mFinalizeNowNextBtn = null;
                mFinalizeNowStackedButtons = null;

                int endTicks = Environment.TickCount;
                if (performanceLogger.IsDebugEnabled)
                    performanceLogger.Debug(string.Format("ContextAwareDiagnose.DestroyFinalizeNowButtons ended, elapsed time {0} ms", endTicks - startTicks));

            }
        }
    }
}
