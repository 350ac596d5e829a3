/*
 * Runs configured rule sets against the loaded study data for a named trigger and, when a rule
 * alters that data, reloads the panes and flags them as changed. It also handles the user's answer
 * to a protocol hold, which may override the hold and then open a protocol details dialog whose
 * result replaces the context data. The form's show, activate, deactivate, dock-change and closing
 * events control which dock panes are visible and back up the dock layout. Activation also copies
 * the scheduling group key into the user context. Dispose detaches event handlers and clears
 * shared state before base disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Qualerex.RulesEngine;
using Qualerex.RulesEngine.Client;
using Infragistics.Win.UltraWinDock;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.UniqueLayout;
using Velneto.LandeTor.UI.Main_Components.WorkItems;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers {
    public partial class ContextAwareForm : RISForm, ISaveable, ILoadable, IComponents, IRisActionParams, IProtocoling, ISchedulingSettingsStateContainer {
        /// <summary>
        /// Returns false unless RisActionParams holds "RSCName" and the configuration returns at
        /// least one rule set name for that name and trigger. The type string returned alongside
        /// the names chooses the executor and the object the rules run against; the result is
        /// whatever that executor reports.
        /// </summary>
        public bool ContextAwareExecuteRuleSets(string triggerName)
        {
            bool result = false;
            string rscName = null;
            if (RisActionParams != null && RisActionParams.TryGetValue("RSCName", out rscName))
            {
                string ruleSetType = null;
                // ruleSetType is passed by ref so the lookup can fill it along with the names; if
                // it comes back null, the default branch runs nothing.
                var ruleSetNames = RuleSetConfiguration.GetRuleSetNamesForEvent(rscName, triggerName, ref ruleSetType);
                if (ruleSetNames.Length > 0)
                {
                    LogManager.Info("RIS.RulesEngine", string.Format("ContextAwareExecuteRuleSets '{0}', trigger '{1}' started", rscName, triggerName));

                    switch (ruleSetType)
                    {
                        case "FullDataSetContainer":
                            var dscRuleSetExecuter = new RuleSetExecutionWorker<Datastore.WebReference.DataSetContainer>(_RuleSetMain.RuleSetRepositoryDefinitions["FullDataSetContainer"], new RuleSetSerializer());
                            // The DSC's string form is captured before execution so a change can
                            // be detected by comparing strings afterwards.
                            string currentDsc = mContext.DSC.ToString();
                            result = dscRuleSetExecuter.ExecuteRuleSets(ruleSetNames, mContext.DSC);
                            // check if rule changed DSC
                            if (currentDsc != mContext.DSC.ToString())
                            {
                                // On a difference, every loadable reloads from the modified DSC,
                                // and both the form and each saveable are flagged so the altered
                                // study can be saved.
                                mLoadables.loadData(mContext.DSC);
                                HasChanges = true;

                                foreach (var c in mSaveables)
                                {
                                    //indicate that changes were made so that the study can be saved.
                                    c.HasChanges = true;
                                }
                            }
                            break;
                        case "LimitedContextContainer":
                            // These rules run against CurrentContext; unlike the full container
                            // branch, nothing is reloaded or flagged as changed afterwards.
                            var eprDscRuleSetExecuter = new RuleSetExecutionWorker<RISContext>(_RuleSetMain.RuleSetRepositoryDefinitions["LimitedContextContainer"], new RuleSetSerializer());
                            result = eprDscRuleSetExecuter.ExecuteRuleSets(ruleSetNames, CurrentContext);
                            break;
                        default:
                            // A non-null type with no matching case is logged and thrown as
                            // ApplicationException, so the "finished" entry is not written. A null
                            // type just breaks out, and "finished" is still logged.
                            if (ruleSetType != null)
                            {
                                string errMessage = "Unknown RuleSetType -" + ruleSetType + "-";
                                LogManager.Error("RIS.RulesEngine", string.Format("ContextAwareExecuteRuleSets '{0}', trigger '{1}' failed; {2}", rscName, triggerName, errMessage));
                                throw new ApplicationException(errMessage);
                            }
                            else
                                break;
                    }
                    LogManager.Info("RIS.RulesEngine", string.Format("ContextAwareExecuteRuleSets '{0}', trigger '{1}' finished", rscName, triggerName));
                }
            }
            return result;
        }

        /// <summary>
        /// The base class answers false; derived forms can override this.
        /// </summary>
        protected virtual bool ShouldEnforceReadOnlyDSC()
        {
            return false;
        }


        /// <summary>
        /// Cancels the drag only when exactly one pane is dragged, its dock area group holds
        /// exactly one pane, and that pane's key is "PatientIdentification". The casts assume the
        /// dock area pane is a DockableGroupPane.
        /// </summary>
        private void ultraDockManager1_BeforeSplitterDrag(object sender, CancelablePanesEventArgs e)
        {
            // Disallow the patient identification pane from being resized.
            if (e.Panes.Length == 1)
            {
                if (((DockableGroupPane)e.Panes[0].DockAreaPane).Panes.Count == 1)
                {
                    if (((DockableGroupPane)e.Panes[0].DockAreaPane).Panes[0].Key == "PatientIdentification")
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Lets derived classes raise the context-changed notification through OnContextChanged.
        /// </summary>
        protected void RaiseOnContextChanged(RISContext context)
        {
            this.OnContextChanged(context);
        }

        /// <summary>
        /// Cancel only writes a debug entry. Override first clears the hold for every loaded
        /// context; if that fails, the dialog is skipped and a message box shows the reason
        /// instead. ReadOnly opens the dialog in read-only mode, and any other answer opens it
        /// normally.
        /// </summary>
        public void OpenProtocolDetailForm(Datastore.WebReference.DataSetContainer aDSC, ProtocolHoldAnswer aProtHoldAnswer)
        {
            bool showDialog = true;
            string message = string.Empty;
            if (aProtHoldAnswer != ProtocolHoldAnswer.Cancel) // if was clicked any action beside from cancel
            {
                if (aProtHoldAnswer == ProtocolHoldAnswer.Override)
                {
                    if (cafLogger.IsDebugEnabled)
                        cafLogger.Debug("Study is on protocol hold, Override selected by the user.");

                    try
                    {
                        // in override mode we need to override all the studies that we got
                        decimal[] overridenSiteWorklistKeys = GetCurrentContexts().Select(context => context.SiteWorklistKey).ToArray();
                        // All keys are sent in a single call; when CurrentContexts is empty,
                        // GetCurrentContexts supplies just CurrentContext.
                        Datastore.RISDataStore.getInstance().OverrideProtocolHoldBySiteWorklistKeys(overridenSiteWorklistKeys);

                    }
                    catch (Exception exc)
                    {
                        // The failure is reported by the message box in the else branch below
                        // rather than rethrown.
                        showDialog = false;
                        message = "We could not override one of the loaded studies";
                        if (cafLogger.IsErrorEnabled)
                            cafLogger.ErrorFormat("There was an error trying to override one of the studies, exception: {0}", Environment.NewLine + exc.ToString());
                    }
                }

                // The using block disposes the details form on both paths, whether the dialog was
                // shown or only the error message.
                using (Protocoling.ProtocolDetailsForm pdf = new Protocoling.ProtocolDetailsForm(aDSC))
                {
                    if (aProtHoldAnswer == ProtocolHoldAnswer.ReadOnly)
                    {
                        if (cafLogger.IsDebugEnabled)
                            cafLogger.Debug("Study is on protocol hold, Read only selected.");
                        pdf.ReadOnlyMode = true;
                    }
                    else if (aProtHoldAnswer == ProtocolHoldAnswer.Override)
                        pdf.Override = true;

                    if (showDialog)
                    {
                        // Shown modally with the shell view singleton as owner, so execution waits
                        // here until the user closes it.
                        pdf.ShowDialog(Views.RISShellView.getInstance());

                        //override the global dsc with the modified dsc
                        if (pdf.DialogResult == DialogResult.OK)
                        {
                            Datastore.WebReference.DataSetContainer changedDSC = pdf.ModifiedDSC;
                            if (changedDSC != null)
                            {
                                //set the mCovered dsc to the newest changed dsc
                                this.CurrentContext.DSC = changedDSC;
                                // This static flag is set across all containers while they reload
                                // and cleared straight afterwards, so it only affects the reload
                                // done here.
                                Velneto.LandeTor.DataWindow.DataWindowBase.DWContainer.SupressDefaultTabActivation = true;

                                // Only ContextAwareDWContainer loadables reload and get
                                // SetHasChanges(true); other loadables are skipped, and mSaveables
                                // are not touched on this path.
                                foreach (var pane in mLoadables)
                                {
                                    var dwContainer = pane as WorkItems.ContextAwareDWContainer;
                                    if (dwContainer != null)
                                    {
                                        dwContainer.LoadData(changedDSC);
                                        dwContainer.SetHasChanges(true);
                                    }
                                }

                                Velneto.LandeTor.DataWindow.DataWindowBase.DWContainer.SupressDefaultTabActivation = false;
                            }
                        }
                    }
                    else
                    {
                        MessageBoxCS.Show(this, string.Format("Could not open protocol details form because:{0}", Environment.NewLine + message), true);
                    }
                }
            }
            else
            {
                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug("Study is on protocol hold, Cancel selected by the user.");
            }
        }

        /// <summary>
        /// This method will return SectionCode key.
        /// </summary>
        /// <returns>SectionCode key</returns>
        public decimal GetOrgKeyFromSectionManager()
        {
            return Velneto.Mainc.SectionManager.Instance.SectionCode;
        }

        /// <summary>
        /// Always returns a new list. With three contexts in CurrentContexts it returns those
        /// three; with none it returns a one-item list holding CurrentContext.
        /// </summary>
        public List<RISContext> GetCurrentContexts()
        {
            List<RISContext> lstContexts = new List<RISContext>();

            if (this.CurrentContexts.Count > 0) 
            {
                lstContexts.AddRange(this.CurrentContexts);
            }
            else
            {                 
                lstContexts.Add(this.CurrentContext);
            }

            return lstContexts;
        }

        /// <summary>
        /// Floating dock windows are hidden while the form is inactive and shown again by the
        /// Activated handler below.
        /// </summary>
        public void ContextAwareForm_Deactivate(object sender, EventArgs e)
        {
            this.ultraDockManager1.ShowFloatingWindows = false;
        }

        private void ContextAwareForm_Activated(object sender, EventArgs e)
        {          
            this.ultraDockManager1.ShowFloatingWindows = true;
            // Activation also pushes this form's scheduling group key into the shared user
            // context.
            UpdateModalityScheduleGroupKey();
        }

        /// <summary>
        /// Creates a new <see cref="SchedulingSettingsState"/> instance, unless it is already created.
        /// </summary>
        public virtual void InitSchedulingSettingsState(Datastore.WebReference.DataSetContainer dsc = null)
        {
            // Later calls keep the existing instance, so repeated initialisation doesn't replace
            // state already built up.
            if (SchedulingSettingsState == null)
                SchedulingSettingsState = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.SchedulingSettingsState();
        }

        /// <summary>
        /// Updates the <see cref="UserContext.ModalityScheduleGroupKey"/> to the value of the inner <see cref="SchedulingSettingsState.ModalityScheduleGroupKey"/>.
        /// </summary>
        public virtual void UpdateModalityScheduleGroupKey()
        {
            if (SchedulingSettingsState != null)
            {
                // Writes to the user context singleton only when the value actually differs.
                if (UserContext.getInstance().ModalityScheduleGroupKey != SchedulingSettingsState.ModalityScheduleGroupKey)
                {
                    UserContext.getInstance().ModalityScheduleGroupKey = SchedulingSettingsState.ModalityScheduleGroupKey;
                }
            }
        }

        private void ContextAwareForm_Shown(object sender, EventArgs e)
        {
            try
            {
                // When history loading is off, the history controls are hidden; otherwise the
                // history pane's closed state follows cancelPatientHistory, if the pane exists.
                if (LoadPatientHistory == false)
                {
                    UniqueLayoutManager.SavingLayoutLogger.Debug(string.Format("LoadPatientHistory is: {0}, so dont open ptientIdentification and patientHistory panes.", this.LoadPatientHistory.ToString()));
                    this.setPatientHistoryControlVisibility(false);
                }
                else
                {
                    if (this.ultraDockManager1.PaneFromControl(this.pnlForPatientHistory) != null)
                    {
                        this.ultraDockManager1.PaneFromControl(this.pnlForPatientHistory).Closed = cancelPatientHistory;
                    }
                }

                if (this.ultraDockManager1.PaneFromControl(this.pnlPatientIdentification) != null)
                {
                    // The identification pane opens only when both the GUI configuration flag and
                    // allowPatientIdentification are true; otherwise it is closed.
                    if (GUIConfiguration.getInstance().UsePatientIdentificationDataWindow == true && allowPatientIdentification == true)
                    {
                        // The containing dock area is reopened as well as the pane itself.
                        ultraDockManager1.PaneFromControl(this.pnlPatientIdentification).DockAreaPane.Closed = false;
                        this.ultraDockManager1.PaneFromControl(this.pnlPatientIdentification).Closed = false;
                    }
                    else
                    {
                        this.ultraDockManager1.PaneFromControl(this.pnlPatientIdentification).Closed = true;
                    }
                }
            }
            catch (Exception ex1)
            {
                // Any exception during this setup is logged with a numeric code and not rethrown,
                // so the form stays open.
                Logger.Log(125468, ex1.ToString());
            }
        }

        private void ultraDockManager1_BeforeDockChangeStart(object sender, BeforeDockChangeEventArgs e)
        {
            // The current dock layout is backed up before the user's dock change begins, and the
            // shell's recently-changed flag is reset.
            UniqueLayoutManager.getInstance().BackupUltraDockMngerLayout(this);
            Views.RISShellView.getInstance().mIsLayoutRecentlyChanged = false;
        }

        private void ContextAwareForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing this form also closes the shell's patient history pane, if the shell has a
            // pane for that container.
            if (Views.RISShellView.getInstance().GetPaneFromControl(Views.RISShellView.getInstance().patientHistoryDataWindowContainer1) != null)
            {
                Views.RISShellView.getInstance().GetPaneFromControl(Views.RISShellView.getInstance().patientHistoryDataWindowContainer1).Closed = true;
            }
        }

        /// <summary>
        /// Detaches DataChanged from each ContextAwareDWContainer and the study-lock override
        /// notification, nulls the form's references and clears the scheduling state. Container
        /// components are disposed only when disposing is true, and base disposal runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            mBaseWorklistForm = null;
            if (mLoadables != null)
            {
                foreach (ILoadable l in mLoadables)
                {
                    ContextAwareDWContainer cadwc = l as ContextAwareDWContainer;

                    if (cadwc != null)
                    {
                        // A new delegate built from the same method removes the matching
                        // subscription.
                        cadwc.DataChanged -= new EventHandler(DWC_DataChanged);
                    }
                }
            }

            mLoadables = null;
            mSaveables = null;
            mContext = null;

            // Without this, the notification source would still hold a reference to this form and
            // keep calling its handler after disposal.
            RisServices.Client.RSNotifications.OverrideStudyLocksNotification -= RSNotifications_OverrideStudyLocksNotification;

            if (SchedulingSettingsState != null)
            {
                SchedulingSettingsState.Clear();
                SchedulingSettingsState = null;
            }

            if (disposing && (components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }


    }
}
