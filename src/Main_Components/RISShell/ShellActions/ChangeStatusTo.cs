/*
 * Moves one or more worklist studies to a target status taken from the action's arguments. Every
 * public entry point funnels into the private DoAction, which locks the contexts. For each locked
 * context it checks the allowed transition, optional rule sets, final-sign rules and, when asked,
 * linked studies, before excecuteChangeStatusWebMethod asks for a reason and calls the datastore.
 * Failures and locked studies are gathered into one warning, every passed context is unlocked and
 * added to file history, and the worklist is refreshed. Timings per context and per batch go to
 * perfLogger and RISPerformanceLogManager.
 */
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using Qualerex.RulesEngine;
using Qualerex.RulesEngine.Client;
using log4net;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.ValidationRulesHandle;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Configuration;
using System.Linq;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.r2Common.Logging;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.MgmtRpts;
using Velneto.Mainc;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    public class ChangeStatusTo : WorklistRelatedShellActionBase
    {
        #region Class Member Declarations
        /// <summary>
        /// Shared by all instances; the IsInfoEnabled checks keep the interpolated timing strings
        /// from being built when info logging is off.
        /// </summary>
        public static readonly ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");
        #endregion
        /// <summary>
        /// Set by Initialize from the Status argument; zero means none was given and makes the
        /// private DoAction return at once.
        /// </summary>
        private decimal mTargetStatus = 0;
        /// <summary>
        /// Kept whole so the rule-set step can read RSCName later.
        /// </summary>
        private Dictionary<string, string> _RisActionParams = null;


        #region Action Implementation
        /// <summary>
        /// Runs the rule sets configured under the RSCName argument for the trigger and returns
        /// their result; the caller skips the context when it is true. With no arguments, no
        /// RSCName or a null rule-set type, nothing runs and the result is false.
        /// FullDataSetContainer runs against the appointment details loaded by SPSID,
        /// LimitedContextContainer runs against the context itself, and any other type is logged
        /// and thrown as ApplicationException, which the per-context catch records as a failure in
        /// bulk mode.
        /// </summary>
        private bool ChangeStatusExecuteRuleSets(string triggerName, RISContext context) {
            bool result = false;
            string ruleSetConfigName;
            if ((_RisActionParams != null) && _RisActionParams.TryGetValue("RSCName", out ruleSetConfigName)) {
                string ruleSetType = null;
                string[] lRuleSetNames = Velneto.LandeTor.r2Common.Utils.RuleSetConfiguration.GetRuleSetNamesForEvent(ruleSetConfigName, triggerName, ref ruleSetType);
                Velneto.LandeTor.Lib.LogWriter.LogManager.Info("RIS.RulesEngine", string.Format("ContextAwareExecuteRuleSets '{0}', trigger '{1}' started", ruleSetConfigName, triggerName));
                switch (ruleSetType) {
                    case "FullDataSetContainer":
                        DataSetContainer dsc = RISDataStore.getInstance().getAppointmentDetails(context.SPSID);
                        RuleSetExecutionWorker<DataSetContainer> lCalRuleSetExecutionWorker = new RuleSetExecutionWorker<DataSetContainer>(_RuleSetMain.RuleSetRepositoryDefinitions["FullDataSetContainer"], new RuleSetSerializer());
                        result = lCalRuleSetExecutionWorker.ExecuteRuleSets(lRuleSetNames, dsc);
                        break;
                    case "LimitedContextContainer":
                        RuleSetExecutionWorker<RISContext> RISContextCalRuleSetExecutionWorker = new RuleSetExecutionWorker<RISContext>(_RuleSetMain.RuleSetRepositoryDefinitions["LimitedContextContainer"], new RuleSetSerializer());
                        result = RISContextCalRuleSetExecutionWorker.ExecuteRuleSets(lRuleSetNames, context);
                        break;
                    default:
                        if (ruleSetType != null) {
                            string message = "Unknown RuleSetType -" + ruleSetType + "-";
                            Velneto.LandeTor.Lib.LogWriter.LogManager.Error("RIS.RulesEngine", string.Format("ContextAwareExecuteRuleSets '{0}', trigger '{1}' failed; {2}", ruleSetConfigName, triggerName, message));
                            throw new ApplicationException(message);
                        }
                        break;
                }
                Velneto.LandeTor.Lib.LogWriter.LogManager.Info("RIS.RulesEngine", string.Format("ContextAwareExecuteRuleSets '{0}', trigger '{1}' finished", ruleSetConfigName, triggerName));
            }
            return result;
        }


        /// <summary>
        /// Looks up by PPSKEY when it is non-zero, otherwise by SPSID; both zero returns 0, which
        /// the caller reads as no linked studies. For example PPSKEY 0 and SPSID 42 calls
        /// findLinkedIDBySPSId(42).
        /// </summary>
        private decimal getLinkedId(RISContext context)
        {
            decimal ppskey = context.PPSKEY;
            decimal spsid = context.SPSID;
            if (ppskey != 0)
            {
                return RISDataStore.getInstance().findLinkedIDByPPSId(ppskey);
            }
            else if (spsid != 0)
            {
                return RISDataStore.getInstance().findLinkedIDBySPSId(spsid);
            }
            else
                return 0;
        }

        /// <summary>
        /// Status must parse as a decimal or decimal.Parse throws; when it is absent the target
        /// stays 0 and every later DoAction call returns without work.
        /// </summary>
        public override void Initialize(Dictionary<string, string> aArgs)
        {
            _RisActionParams = aArgs;
            if (aArgs.ContainsKey("Status"))
            {
                mTargetStatus = decimal.Parse(aArgs["Status"].ToString());
            }
        }

        /// <summary>
        /// True marks linked studies as already checked, so the per-context transition and
        /// linked-study checks are skipped.
        /// </summary>
        public override void DoAction(RISContext context)
        {
            List<RISContext> rolls = new List<RISContext>();
            rolls.Add(context);
            DoAction(rolls, true);
        }

        /// <summary>
        /// Copies the shell's selection into a new list; false makes each context go through the
        /// transition and linked-study checks in the loop.
        /// </summary>
        public override void DoAction()
        {
            List<RISContext> rolls = new List<RISContext>(Velneto.LandeTor.UI.Views.RISShellView.getInstance().CurrentContexts);
            DoAction(rolls, false);
        }


        public override void DoAction(List<RISContext> lContexts)
        {
            DoAction(lContexts, true);
        }

        /// <summary>
        /// The outer finally logs the batch's total elapsed time on every path, including the early
        /// returns.
        /// </summary>
        private void DoAction(List<RISContext> lContexts, bool linkedStudiesWhereAlreadyChecked)
        {
            int startAllContexts = Environment.TickCount;
            string siteWlKeys = string.Join(";", lContexts.Select(context => context.SiteWorklistKey));
            if (perfLogger.IsInfoEnabled)
                perfLogger.Info($"Change Status To started for {lContexts.Count} Contexts,0, Change Status To started for {lContexts.Count} Contexts SITE_WL_KEYS = {siteWlKeys}");
            try
            {
                if (mTargetStatus == 0)
                {
                    return;
                }

                string strMessage = string.Empty;
                RISShellView.getInstance().Cursor = Cursors.WaitCursor;
                RISForm lActiveForm = RISShellView.getInstance().getActiveTabPage();
                // Only worklist tabs are handled, because the worklist is needed at the end to
                // deselect rows.
                if (!(lActiveForm is BaseWorkListForm))
                {
                    RISShellView.getInstance().Cursor = Cursors.Default;
                    return;
                }

                BaseWorkListForm worklist = (BaseWorkListForm)lActiveForm;

                // save which studies failed due to ASP errors
                List<string> aspFailures = new List<string>();

                // Track number of successful/unsuccessful attempts.
                int numberOfFailures = 0;

                //Success indicates those Studies for which status change has been done.
                List<RISContext> SuccessfullyChangedStatus = new List<RISContext>();


                // A single context changes behaviour throughout: errors are rethrown, a failed
                // final-sign check shows a dialog and stops, and successes are not collected for
                // deselection.
                bool singleContext = (lContexts.Count == 1);

                try
                {
                    List<RISContext> lockedLContexts = new List<RISContext>();
                    List<RISContext> unLockedLContexts = new List<RISContext>();
                    List<RISContext> transitionNotSupportedLContexts = new List<RISContext>();

                    // A single study that fails to lock lands in neither list and is skipped
                    // without a message; several are split by LockHelper, and the unlocked ones
                    // are listed in the summary.
                    if (singleContext)
                    {
                        if (LockHelper.GetChangeStatusLock(lContexts[0]))
                        {
                            lockedLContexts.Add(lContexts[0]);
                        }
                    }
                    else
                    {
                        LockHelper.GetChangeStatusLock(lContexts, out lockedLContexts, out unLockedLContexts);
                    }

                    foreach (RISContext context in lockedLContexts)
                    {
                        int startSingleContext = Environment.TickCount;
                        DateTime startContextDateTime = DateTime.Now;
                        if (perfLogger.IsInfoEnabled)
                            perfLogger.Info($"Change Status To started for a Context with SITE_WL_KEY = {context.SiteWorklistKey},0, Change Status To started for a Context with SITE_WL_KEY = {context.SiteWorklistKey} from status = {context.StatusKey} to status = {mTargetStatus}  ");
                        try
                        {

                            // The counter rises for every locked context entered, so
                            // numberOfContexts is how many remain after this one: with 3 contexts
                            // the reason dialog gets 2, then 1, then 0.
                            numberOfFailures++;
                            int numberOfContexts = lContexts.Count - numberOfFailures;
                            // Targets not in GUIStatusTransitionManager's allowed set for the
                            // current status are collected and reported together rather than
                            // failing one by one.
                            if (!(GUIStatusTransitionManager.Instance.GetAllowedStatuses(context.StatusKey).ContainsKey(mTargetStatus)))
                            {
                                transitionNotSupportedLContexts.Add(context);
                                continue;
                            }

                            if (ChangeStatusExecuteRuleSets("ChangeStatus", context))
                            {
                                continue;
                            }
                            // In single mode the return leaves the whole action, so the summary,
                            // the refresh event and the cursor reset below do not run; the finally
                            // blocks still log, unlock and record history.
                            if (!Velneto.LandeTor.DocumentDistribution.FinalizationHelper.IsFinalSignedStudyCanBeApproved(context.PPSKEY, context.StatusKey, mTargetStatus))
                            {
                                if (singleContext)
                                {
                                    MessageBoxCS.Show("Can't change the selected study status. The selected study was final signed but not yet finalized.",
                                            "Vue RIS",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                                    return; //return because dialog in future is confusing for the user if we continue                               

                                }
                                else
                                {
                                    aspFailures.Add(context.PatientFullName.ToString());
                                    continue;
                                }
                            }

                            //Bug 10858: This checking was be done earlier so when the bulk statues is called, this step is not done twice
                            if (!linkedStudiesWhereAlreadyChecked)
                            {
                                // Only the parameterless DoAction runs these checks. A refused
                                // transition or linked-study check returns from the whole action,
                                // so later contexts in a bulk run are not processed either.
                                if (!Utils.StatusHelper.IsThisStatusTransitionValid(context.StatusKey, mTargetStatus))
                                {
                                    return; //return because dialog in future is confusing for the user if we continue
                                }


                                //check linked studies
                                decimal linkedId = getLinkedId(context);
                                if (linkedId != 0)
                                {
                                    bool Oktoproceed = Utils.StatusHelper.LinkedStudiesOkToProceed(context.PPSKEY, context.SPSID, this.mTargetStatus, linkedId);
                                    if (!Oktoproceed)
                                    {
                                        return;
                                    }
                                }
                            }

                            try
                            {
                                // Auto print follows only a call that returned normally.
                                excecuteChangeStatusWebMethod(context, numberOfContexts, false);

                                new ManagementReportAutoPrintServices(context).PerformAutoPrint(false);
                            }
                            catch (Exception soapEx)
                            {
                                // A single-context error without a warning payload is rethrown and
                                // escapes the action; every other error shows the warning. Users
                                // at AuthLevel0 for the time-threshold override may confirm it,
                                // which repeats the call with isResubmit set; others can only
                                // acknowledge it.
                                ExceptionWarning ew = new ExceptionWarning(soapEx);
                                if (singleContext && !ew.HasWarningPayload)
                                    throw;

                                bool isAllowedToForceValidation = (AuthorizationManager.GetAuthLevelCurrentUser("UI.Scheduling.AllowTimeThresholdOverride") == AuthLevelEnum.AuthLevel0);
                                if (isAllowedToForceValidation)
                                {
                                    if (MessageBoxCS.Show(ew.StatusChangeWarningPrompt(isAllowedToForceValidation), "Vue RIS", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, false) == DialogResult.OK)
                                        excecuteChangeStatusWebMethod(context, numberOfContexts, true);
                                }
                                else
                                {
                                    MessageBoxCS.Show(ew.StatusChangeWarningPrompt(isAllowedToForceValidation), "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                                }
                            }
                            //Code added for bug # 11095. The code is added so that the worklist containing the successfully processed studies can be refreshed.
                            if (!singleContext)
                            {
                                // Reached after the catch too, so in bulk mode a context whose
                                // warning was shown is also counted here and later deselected.
                                SuccessfullyChangedStatus.Add(context);
                            }
                        }

                        catch (Exception )
                        {
                            // In bulk mode the patient name is recorded and the loop moves on, so
                            // one failure does not stop the rest.
                            if (singleContext)
                            {
                                throw;
                            }
                            else
                            {
                                aspFailures.Add(context.PatientFullName.ToString());
                            }

                        }
                        finally
                        {
                            // Runs for every locked context, including those left by continue or
                            // return, so each one gets a timing entry.
                            int endSingleContext = Environment.TickCount;
                            DateTime endContextDateTime = DateTime.Now;
                            if (perfLogger.IsInfoEnabled)
                                perfLogger.Info($"Change Status To ended for a Context with SITE_WL_KEY = {context.SiteWorklistKey},{endSingleContext - startSingleContext}, Change Status To ended for a Context with SITE_WL_KEY = {context.SiteWorklistKey}; from status = {context.StatusKey} to status = {mTargetStatus};  Total Elapsed time (ms) = {endSingleContext - startSingleContext}");

                            RISPerformanceLogManager.Log("Change Status", (long)context.SiteWorklistKey, startContextDateTime, endContextDateTime, mTargetStatus);
                        }
                    }
                    // END FOR

                    StringBuilder strbMessage = new StringBuilder();
                    // The summary joins up to three sections (unsupported transitions, failed
                    // patients and locked studies) and is shown only when at least one has
                    // content.
                    if (transitionNotSupportedLContexts.Count > 0)
                    {
                        strbMessage.Append(string.Format(GUIIntercept.ApplyTranslation("The transition to status {0} is not supported for the highlighted studies."), Utils.StatusHelper.GetStatusName(mTargetStatus)));
                        strbMessage.Append(Environment.NewLine);
                    }

                    if (aspFailures.Count > 0)
                    {
                        strbMessage.Append(GUIIntercept.ApplyTranslation("The status could not be changed for the following patients:"));
                        foreach (string failedPatient in aspFailures)
                        {
                            strbMessage.Append(Environment.NewLine + failedPatient);
                        }
                        strbMessage.Append(Environment.NewLine);
                    }

                    if (unLockedLContexts.Count > 0)
                    {
                        strbMessage.Append(GUIIntercept.ApplyTranslation("One or more studies are locked.  Status changes for all unlocked studies have been processed.  \nYou may only change the status of locked studies by individually selecting the study."));
                        strbMessage.Append(Environment.NewLine + GUIIntercept.ApplyTranslation("The following studies are locked:"));
                        foreach (RISContext lockedContext in unLockedLContexts)
                        {
                            strbMessage.Append(Environment.NewLine + string.Format(GUIIntercept.ApplyTranslation("Patient ID/Name: {0}/{1}, Study: {2}"), lockedContext.PatientID, lockedContext.PatientFullName, lockedContext.SPSID));
                        }
                    }

                    if (strbMessage.Length > 0)
                    {
                        MessageBoxCS.Show(strbMessage.ToString(), "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                    }
                }
                finally
                {
                    // Every passed context is added to history and unlocked here, whether or not
                    // it was locked or changed, and even when the loop returned early or threw.
                    RISShellView.AddToFileMenuHistory(lContexts);

                    foreach (RISContext lLockedContext in lContexts)
                    {
                        RISDataStore.getInstance().UnlockWLData(lLockedContext.SiteWorklistKey);
                    }
                }

                // Skipped when the loop returned early or an exception escaped it.
                GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                if (aspFailures.Count > 0 || SuccessfullyChangedStatus.Count > 0)
                {
                    // DeSelectGridRows receives only the successful bulk contexts; failed rows
                    // keep their selection.
                    worklist.DeSelectGridRows(SuccessfullyChangedStatus.ToArray());
                }



                RISShellView.getInstance().Cursor = Cursors.Default;
            }
            finally
            {
                int endAllContexts = Environment.TickCount;
                string siteWlKeysForAllContexts = string.Join(",", lContexts.Select(context => context.SiteWorklistKey));

                if (perfLogger.IsInfoEnabled)
                    perfLogger.Info($"Change Status To ended for {lContexts.Count} Contexts, {endAllContexts - startAllContexts}, Change Status To ended for {lContexts.Count} Contexts; SITE_WL_KEYS = {siteWlKeysForAllContexts}; Elapsed Time (ms) = {endAllContexts - startAllContexts} ");
            }
        }

        /// <summary>
        /// Changes one context: warns about a deceased patient, then either shows
        /// StatusReasonDialogWithPreview when the target has a reason list or updates directly.
        /// Each datastore call goes to ValidationRulesHandler twice, once with UseHardConstraint
        /// and once with OverrideAll. isResubmit picks the Resubmit variants, and remainingCount is
        /// used only by the dialog.
        /// </summary>
        void excecuteChangeStatusWebMethod(RISContext aContext, int remainingCount, bool isResubmit)
        {
            // warn the user if patient is deceased
            Velneto.LandeTor.r2Common.Utils.PatientWarning.warnDeceased(aContext);

            // Zero never gets here because DoAction returns first, so this separates positive
            // targets from negative ones, which only get a message.
            if (mTargetStatus > 0)
            {
                StatusReasonDialogWithPreview lStatusTransitionReason = new StatusReasonDialogWithPreview(mTargetStatus,
                            Velneto.LandeTor.Datastore.DSDetails.OrderDetail.PATIENT_LOG_COMMENT.COMMENT_ENTRYColumn.MaxLength, aContext, remainingCount);

                ValidationRulesHandler _ValidationRulesHandler = new ValidationRulesHandler();
 
                if (lStatusTransitionReason.hasReasonList)
                {
                    // Cancel skips both the status update and the comment.
                    if (lStatusTransitionReason.ShowDialog() == DialogResult.OK)
                    {
                        if (isResubmit)
                        {
                            _ValidationRulesHandler.HandleValidationRulesInvokation(
                                       () =>
                                       {
                                           RISDataStore.getInstance().spsStatusUpdatedWithReasonResubmit(aContext.SPSID, mTargetStatus, lStatusTransitionReason.SelectedReason.Value, RulesValidationOverride.UseHardConstraint);
                                       },
                                       () =>
                                       {
                                           RISDataStore.getInstance().spsStatusUpdatedWithReasonResubmit(aContext.SPSID, mTargetStatus, lStatusTransitionReason.SelectedReason.Value, RulesValidationOverride.OverrideAll);
                                       });
                        }
                        else
                        {
                            _ValidationRulesHandler.HandleValidationRulesInvokation(
                                       () =>
                                       {
                                           RISDataStore.getInstance().spsStatusUpdatedWithReason(aContext.SPSID, mTargetStatus, lStatusTransitionReason.SelectedReason.Value, RulesValidationOverride.UseHardConstraint);
                                       },
                                       () =>
                                       {
                                           RISDataStore.getInstance().spsStatusUpdatedWithReason(aContext.SPSID, mTargetStatus, lStatusTransitionReason.SelectedReason.Value, RulesValidationOverride.OverrideAll);
                                       });
                        }


                        // A non-empty comment is stored as a patient log comment of the configured
                        // CancelOrderCommentType, tied to the section when SectionCode is above
                        // -1.
                        if (lStatusTransitionReason.Comment.Length > 0)
                        {
                            if (SectionManager.Instance.SectionCode > -1)
                                RISDataStore.getInstance().addPatientLogCommentWithOrgStruct((decimal)aContext.PatientPK, (decimal)aContext.OrderID,
                                    ((SystemConfiguration)GUIConfiguration.getInstance()).CancelOrderCommentType, lStatusTransitionReason.Comment, SectionManager.Instance.SectionCode);
                            else
                                RISDataStore.getInstance().addPatientLogComment((decimal)aContext.PatientPK, (decimal)aContext.OrderID,
                                    ((SystemConfiguration)GUIConfiguration.getInstance()).CancelOrderCommentType, lStatusTransitionReason.Comment);
                        }

                    }
                }
                else
                {
                    // Without a reason list no dialog is shown and the status is updated straight
                    // away.
                    _ValidationRulesHandler.HandleValidationRulesInvokation(
                    () =>
                    {
                        if (isResubmit)
                            RISDataStore.getInstance().spsStatusUpdatedByIDResubmit(aContext.SPSID, mTargetStatus,  RulesValidationOverride.UseHardConstraint);
                        else
                            RISDataStore.getInstance().spsStatusUpdatedByID(aContext.SPSID, mTargetStatus,  RulesValidationOverride.UseHardConstraint);
                    },
                    () =>
                    {
                        if (isResubmit)
                            RISDataStore.getInstance().spsStatusUpdatedByIDResubmit(aContext.SPSID, mTargetStatus,  RulesValidationOverride.OverrideAll);
                        else
                            RISDataStore.getInstance().spsStatusUpdatedByID(aContext.SPSID, mTargetStatus,  RulesValidationOverride.OverrideAll);
                    });
                }

            }
            else
            {
                string strFormatMessage = GUIIntercept.ApplyTranslation("Could not find status name: {0}");
                MessageBoxCS.Show(string.Format(strFormatMessage, mTargetStatus.ToString()), false);
            }

        }



        #endregion

    }
}
