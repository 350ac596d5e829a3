/*
 * Shows the critical results notification form when the active diagnosing or external reporting
 * window fails the configured validation rule sets, and holds it back while a save is under way.
 * OnLoad attaches save and close handlers to the active context-aware form. BeforeDataSaved raises
 * mSaveInProgress, and DataCommitted or DataCommitFailed lowers it, so PerformStrategy returns at
 * once during a save. Otherwise PerformStrategy runs the rule sets against the form's
 * DataSetContainer and, on a false result, reuses one CriticalResults action across calls.
 * ClearState resets the flag and drops the cached action so the next run starts fresh.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Datastore;
using Qualerex.RulesEngine.Client;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Views;
using Qualerex.RulesEngine;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.CriticalResultsStrategy
{
    /// <summary>
    /// The control under POPUP_INDICATOR only has to be present; PerformStrategy checks for the key
    /// and reads nothing from the control.
    /// </summary>
    [RequiredParameterAttribute("POPUP_INDICATOR", typeof(Control))]
    public class ShowCRNPopupStrategy : IStrategyOnLoadAndClearable
    {
        public static string Identifier = "ShowCRNPopupStrategy";
        Dictionary<string, Control> mParameters = null;
        Dictionary<string, string> mActionParams = new Dictionary<string, string>();
        CriticalResults actCRNAction = null;
        ContextAwareForm mCAF = null;
        /// <summary>
        /// True between BeforeDataSaved and DataCommitted or DataCommitFailed; while it is true,
        /// PerformStrategy does nothing, so the popup cannot open in the middle of a save.
        /// </summary>
        bool mSaveInProgress = false;

        public void PerformStrategy(Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw, System.Windows.Forms.Control sender)
        {
            if (mSaveInProgress) return;

            // Only diagnosing and external reporting windows qualify; any other active MDI child
            // makes the call a no-op.
            if ((RISShellView.getInstance().ActiveMdiChild is ContextAwareDiagnose) || (RISShellView.getInstance().ActiveMdiChild is ContextAwareExternalReportingForm))
            {
                ulong sectionKey = (ulong)RISShellView.getInstance().CurrentContext.PPSKEY;
                // LoadParameters must run first, because Count is read on mParameters directly. An
                // empty dictionary, or one without POPUP_INDICATOR, skips the check.
                if (this.mParameters.Count > 0 && (this.mParameters.ContainsKey("POPUP_INDICATOR")) )
                {                 
                    bool result = false;
                    DataSetContainer dsc = ((ContextAwareForm)RISShellView.getInstance().ActiveMdiChild).CurrentContext.DSC;

                    // The worker is built from the repository definition named
                    // FullDataSetContainer, which matches the DataSetContainer type it validates.
                    RuleSetExecutionWorker<DataSetContainer> rulesWorker = new RuleSetExecutionWorker<DataSetContainer>(_RuleSetMain.RuleSetRepositoryDefinitions["FullDataSetContainer"], new Qualerex.RulesEngine.Client.RuleSetSerializer());
                    
                        // The configured name is a comma-separated list, so "RuleA,RuleB" runs
                        // both sets. Entries are not trimmed, so a space after a comma stays part
                        // of the next name.
                        result = rulesWorker.ExecuteRuleSets(((SystemConfiguration)GUIConfiguration.getInstance()).CRNPopupValidationRuleSetName.Split(','), dsc);
                    
                    // Only a false result from the rule sets opens the notification; true leaves
                    // the form untouched.
                    if (!result)
                        {
                            // The action is created once and reused until ClearState discards it.
                            if (actCRNAction == null)
                            {
                                actCRNAction = new CriticalResults();
                            }
                            // FormName is added only on the first call, since Add would throw on
                            // the duplicate key when the same dictionary is used again.
                            if (!mActionParams.ContainsKey("FormName"))
                            {
                                mActionParams.Add("FormName", "Create"); // No Edit Mode
                            }
                            actCRNAction.Initialize(mActionParams);
                            actCRNAction.DoAction();
                        }
                    }
                }
            }

        public void LoadParameters(Dictionary<string, Control> parameters)
        {
            mParameters = parameters;
        }

        public void OnLoad()
        {
            if ((RISShellView.getInstance().ActiveMdiChild is ContextAwareDiagnose) || (RISShellView.getInstance().ActiveMdiChild is ContextAwareExternalReportingForm))
            {
                ContextAwareForm caf = RISShellView.getInstance().ActiveMdiChild as ContextAwareForm;
                // These four registrations drive mSaveInProgress and let the handlers detach
                // themselves when the form closes.
                EventHelper.RegisterEvent(caf, "BeforeDataSaved", new EventHandler(mCAF_BeforeDataSaved));
                EventHelper.RegisterEvent(caf, "DataCommitted", new EventHandler(mCAF_DataCommitted));
                EventHelper.RegisterEvent(caf, "DataCommitFailed", new EventHandler(mCAF_DataCommitFailed));
                EventHelper.RegisterEvent(caf, "FormClosed", new FormClosedEventHandler(mCAF_FormClosed));
            }

        }

        public void ClearState()
        {
            // Handlers are removed only when mCAF is set. The flag and the cached action are reset
            // regardless, so a save that never reported back cannot block later calls.
            if (mCAF != null)
            {
                EventHelper.UnRegisterEvent(mCAF, "BeforeDataSaved", new EventHandler(mCAF_BeforeDataSaved));
                EventHelper.UnRegisterEvent(mCAF, "DataCommitted", new EventHandler(mCAF_DataCommitted));
                EventHelper.UnRegisterEvent(mCAF, "DataCommitFailed", new EventHandler(mCAF_DataCommitFailed));
                EventHelper.UnRegisterEvent(mCAF, "FormClosed", new FormClosedEventHandler(mCAF_FormClosed));
                mCAF = null;
            }
            mSaveInProgress = false;
            actCRNAction = null;
        }

        void mCAF_BeforeDataSaved(object sender, EventArgs e)
        {
            mSaveInProgress = true;
        }

        void mCAF_DataCommitted(object sender, EventArgs e)
        {
            mSaveInProgress = false;
        }

        void mCAF_DataCommitFailed(object sender, EventArgs e)
        {
            mSaveInProgress = false;
        }

        void mCAF_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing the form removes the same four handlers that ClearState removes and clears
            // the reference.
            EventHelper.UnRegisterEvent(mCAF, "BeforeDataSaved", new EventHandler(mCAF_BeforeDataSaved));
            EventHelper.UnRegisterEvent(mCAF, "DataCommitted", new EventHandler(mCAF_DataCommitted));
            EventHelper.UnRegisterEvent(mCAF, "DataCommitFailed", new EventHandler(mCAF_DataCommitFailed));
            EventHelper.UnRegisterEvent(mCAF, "FormClosed", new FormClosedEventHandler(mCAF_FormClosed));
            mCAF = null;
        }

    }
}
