using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;



using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.Login;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Helpers;

namespace Velneto.LandeTor.UI.Utils
{
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        #region SelectedTab
        private void ultraMdiManager_TabSelected(object sender, Infragistics.Win.UltraWinTabbedMdi.MdiTabEventArgs e)
        {
            Logger.Log(124935, "ultraMdiManager_TabSelected called.");
            if (bHelperStarted)
            {
                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - IsMultiSessionSupported = {0} mRoleChangingInProcess = {1} LogoutInProgress = {2} mCurrentSessionID = {3} mSessionToFormDict.Count = {4} HidePACSOnNonContextAwareForm = {5}.", IsMultiSessionSupported, mRoleChangingInProcess, LogoutInProgress, mCurrentSessionID, mSessionToFormDict.Count, GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm));
                if (IsMultiSessionSupported && LogoutInProgress)
                {
                    return;
                }
                Form currentForm = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form;
                if (IsMultiSessionSupported && currentForm is ContextUnAwareArchiveExplorer)
                {
                    EventHelper.RegisterEvent(currentForm, "FormClosed", new System.Windows.Forms.FormClosedEventHandler(this.aForm_FormClosed));
                    ContextUnAwareArchiveExplorer cufarch = currentForm as ContextUnAwareArchiveExplorer;
                    bool bContainsCurrentForm = false;
                    if (this.mFormToSessionDict.ContainsKey(cufarch))
                    {
                        bContainsCurrentForm = true;
                    }
                    else
                    {
                        if (isMaxNumberOfSessionsReached())
                        {
                            closeFormInitiatedByPACSAsync(cufarch);
                            return;
                        }
                        mFormToSessionDict.Add(cufarch, new SessionDetails() { SessionID = ARCHIVE_EXPLORER_SESSION_ID, LastCurrentSessionID = mCurrentSessionID, WorkFlowMode = WorkFlowMode.None });
                        mSessionToFormDict.Add(ARCHIVE_EXPLORER_SESSION_ID, cufarch);
                        OpenPACSSessions++;
                    }
                    Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId(ARCHIVE_EXPLORER_SESSION_ID).");
                    var rt = SetPACSActiveSessionId(ARCHIVE_EXPLORER_SESSION_ID, WorkFlowMode.None);
                    Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                    if (rt == SetActiveSessionIdResult.Success)
                    {
                        mCurrentSessionID = ARCHIVE_EXPLORER_SESSION_ID;//activate session
                        Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - mCurrentSessionID = {0}.", mCurrentSessionID));
                    }
                    else
                    {
                        if (rt == SetActiveSessionIdResult.FailedSessionCrashed)
                        {
                            if (bContainsCurrentForm)
                            {
                                callRISLogoutSessionId(ARCHIVE_EXPLORER_SESSION_ID, false, true);
                            }
                            else
                            {
                                Task tsk = new Task(() => callRISLogoutSessionId(ARCHIVE_EXPLORER_SESSION_ID, false, true)); tsk.Start();
                            }
                        }
                        else
                        {
                            if (rt == SetActiveSessionIdResult.FailedMaximumPacsInstances)
                            {
                                MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_ARCHIVE_EXPLORER_FAILED_MAX_NUMBER_OF_SESSIONS);
                            }
                            else if (rt == SetActiveSessionIdResult.FailedModalDialogOpened)
                            {
                                MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_ARCHIVE_EXPLORER_FAILED_MODAL_DIALOG);
                            }
                            else
                            {
                                MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_ARCHIVE_EXPLORER_FAILED);
                            }
                            if (bContainsCurrentForm)
                            {
                                if (mCurrentSessionID != NO_SESSION_ID && mCurrentSessionID != NON_INTEGRATED_SESSION_ID)
                                {
                                    var frm = mSessionToFormDict[mCurrentSessionID];
                                    activateTabByForm(frm);
                                    SetPACSActiveSessionId(mCurrentSessionID, mFormToSessionDict[frm].WorkFlowMode);
                                }
                                else
                                {
                                    MoveToDefaultWLTab();
                                }
                            }
                            else
                            {
                                closeFormInitiatedByPACSAsync(cufarch);
                            }
                        }
                    }
                }
                else if (!(currentForm is ContextAwareForm))
                {
                    Logger.Log(124935, "ultraMdiManager_TabSelected - currentForm is not ContextAwareForm.");
                    if (mCurrentSessionID == NO_SESSION_ID)
                    {
                        Logger.Log(124935, "ultraMdiManager_TabSelected - currentForm is not ContextAwareForm.");
                        if (IsMultiSessionSupported)
                        {
                            if (GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm && mFormToSessionDict.Count == 0)
                            {
                                Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId(EMPTY_SESSION_ID).");
                                var rt = SetPACSActiveSessionId(EMPTY_SESSION_ID, WorkFlowMode.None);
                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                            }
                            else if (!GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm && mSessionToFormDict.Count == 0)
                            {
                                Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId(EMPTY_SESSION_ID).");
                                var rt = SetPACSActiveSessionId(EMPTY_SESSION_ID, WorkFlowMode.None);
                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                            }
                            else
                            {
                                if (GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm)
                                {
                                    Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID).");
                                    var rt = SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID, WorkFlowMode.None);
                                    Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                                }
                                else
                                {
                                    int id = GetPACSNextSessionID();
                                    if (id != -1)
                                    {
                                        Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - PACSNextSessionID = {0}.", id));
                                        if (mSessionToFormDict.ContainsKey(id))
                                        {
                                            Logger.Log(124935, "ultraMdiManager_TabSelected - mSessionToFormDict contains PACSNextSessionID.");
                                            var formMode = mFormToSessionDict[mSessionToFormDict[id]].WorkFlowMode;
                                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - formMode = {0}.", formMode));
                                            var rt = SetPACSActiveSessionId(id, formMode);
                                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                                            if (rt == SetActiveSessionIdResult.Success)
                                            {
                                                Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId returned Success.");
                                                mCurrentSessionID = id; //activate session
                                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - mCurrentSessionID = {0}.", mCurrentSessionID));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (mSessionToFormDict.Count == 2)
                            {
                                mCurrentSessionID = mSessionToFormDict.Last().Key;
                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - mCurrentSessionID = {0}.", mCurrentSessionID));
                            }
                            else if (mSessionToFormDict.Count == 1) //switch from 1 PACS form to RIS form.
                            {
                                mCurrentSessionID = mSessionToFormDict.First().Key; //switch to the first (RIS) tab.
                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - mCurrentSessionID = {0}.", mCurrentSessionID));
                            }
                        }
                    }
                    else
                    {
                        if (IsMultiSessionSupported && GUIConfiguration.getInstance().HidePACSOnNonContextAwareForm)
                        {
                            Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID).");
                            var rt = SetPACSActiveSessionId(NON_INTEGRATED_SESSION_ID, WorkFlowMode.None);
                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                            if (rt != SetActiveSessionIdResult.Success)
                            {
                                if (rt == SetActiveSessionIdResult.FailedModalDialogOpened)
                                {
                                    MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_SWITCH_TAB_FAILED_MODAL_DIALOG);
                                }
                                else
                                {
                                    MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_SWITCH_TAB_FAILED);
                                }
                                if (mSessionToFormDict.ContainsKey(mCurrentSessionID))
                                {
                                    var frm = mSessionToFormDict[mCurrentSessionID];
                                    activateTabByForm(frm);
                                    SetPACSActiveSessionId(mCurrentSessionID, mFormToSessionDict[frm].WorkFlowMode);
                                }
                                else
                                {
                                    MoveToDefaultWLTab();
                                }
                            }
                        }
                        
                    }
                }
                else
                {
                    Logger.Log(124935, "ultraMdiManager_TabSelected - currentForm is ContextAwareForm.");
                    ContextAwareForm cfor = currentForm as ContextAwareForm;
                    if (cfor != null)
                    {
                        if (mFormToSessionDict.ContainsKey(cfor))
                        {
                            Logger.Log(124935, "ultraMdiManager_TabSelected - mFormToSessionDict contains current ContextAwareForm.");
                            int sessionID = mFormToSessionDict[cfor].SessionID;
                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - sessionID = {0}.", sessionID));
                            WorkFlowMode formMode = mFormToSessionDict[cfor].WorkFlowMode;
                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - formMode = {0}.", formMode));
                            var rt = SetPACSActiveSessionId(sessionID, formMode);
                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                            if (rt == SetActiveSessionIdResult.Success)
                            {
                                Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId returned Success.");
                                if (IsMultiSessionSupported || sessionID != NON_INTEGRATED_SESSION_ID)
                                {
                                    mCurrentSessionID = sessionID; //activate session
                                    Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - mCurrentSessionID = {0}.", mCurrentSessionID));
                                }
                            }
                            else
                            {
                                if (rt == SetActiveSessionIdResult.FailedSessionCrashed)
                                {
                                    callRISLogoutSessionId(sessionID, false, true);
                                }
                                else
                                {
                                    if (rt == SetActiveSessionIdResult.FailedModalDialogOpened)
                                    {
                                        MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_SWITCH_TAB_FAILED_MODAL_DIALOG);
                                    }
                                    else
                                    {
                                        MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_SWITCH_TAB_FAILED);
                                    }
                                    if (mCurrentSessionID != NO_SESSION_ID && mCurrentSessionID != NON_INTEGRATED_SESSION_ID)
                                    {
                                        var frm = mSessionToFormDict[mCurrentSessionID];
                                        activateTabByForm(frm);
                                        SetPACSActiveSessionId(mCurrentSessionID, mFormToSessionDict[frm].WorkFlowMode);
                                    }
                                    else
                                    {
                                        MoveToDefaultWLTab();
                                    }
                                }
                            }
                        }
                        else if(FormTypeIsRelevant(cfor))
                        {
                            Logger.Log(124935, "ultraMdiManager_TabSelected - mFormToSessionDict doenst contains current ContextAwareForm.");
                            EventHelper.RegisterEvent(cfor, "Activated", new System.EventHandler(this.wForm_Activated));
                            EventHelper.RegisterEvent(cfor, "DataCommitted", new System.EventHandler(this.aForm_DataCommitted));
                            EventHelper.RegisterEvent(cfor, "FormClosed", new System.Windows.Forms.FormClosedEventHandler(this.aForm_FormClosed));
                            EventHelper.RegisterEvent(cfor, "Deactivate", new System.EventHandler(this.wForm_Deactivate));
                            int sessionID = int.MinValue;
                            var formMode = WorkFlowMode.None;
                            if (!IsMultiSessionSupported || GUIConfiguration.getInstance().AllocatePACSSessionOnStudyLoading)
                            {
                                if (isMaxNumberOfSessionsReached())
                                {
                                    closeFormInitiatedByPACSAsync(cfor);
                                    return;
                                }
                                sessionID = RisPacsCommunicationHelper.PACSSessionPool.GetSession(); //get session
                                formMode = getWorkFlowMode(cfor);
                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - formMode = {0}.", formMode));
                                mFormToSessionDict.Add(cfor, new SessionDetails() { SessionID = sessionID, LastCurrentSessionID = mCurrentSessionID, WorkFlowMode = formMode });
                                mSessionToFormDict.Add(sessionID, cfor);
                                OpenPACSSessions++;
                            }
                            else
                            {
                                sessionID = NON_INTEGRATED_SESSION_ID;
                                mFormToSessionDict.Add(cfor, new SessionDetails() { SessionID = sessionID, LastCurrentSessionID = mCurrentSessionID, WorkFlowMode = WorkFlowMode.None });
                            }
                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - sessionID = {0}.", sessionID));
                            var rt = SetPACSActiveSessionId(sessionID, formMode);
                            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - SetPACSActiveSessionId returned {0}.", rt));
                            if (rt == SetActiveSessionIdResult.Success)
                            {
                                Logger.Log(124935, "ultraMdiManager_TabSelected - SetPACSActiveSessionId returned Success.");
                                mCurrentSessionID = sessionID; //activate session
                                Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - mCurrentSessionID = {0}.", mCurrentSessionID));
                            }
                            else
                            {
                                if (rt == SetActiveSessionIdResult.FailedMaximumPacsInstances)
                                {
                                    MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MAX_NUMBER_OF_SESSIONS);
                                }
                                else if (rt == SetActiveSessionIdResult.FailedModalDialogOpened)
                                {
                                    MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MODAL_DIALOG);
                                }
                                else
                                {
                                    MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED);
                                }
                                closeFormInitiatedByPACSAsync(cfor);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        private bool isMaxNumberOfSessionsReached()
        {
            if (OpenPACSSessions >= MaxNumberOfSessions)
            {
                Logger.Log(124935, string.Format("LoadStudyFromPH : tried opening new session while maximum pacs sessions reached according to config (current={0} of config={1})", OpenPACSSessions, MaxNumberOfSessions));
                MessageBoxCS.Show(string.Format(GUIIntercept.ApplyTranslation(MAX_NUMBER_OF_SESSIONS_REACHED), OpenPACSSessions, MaxNumberOfSessions, Environment.NewLine), "PACS Integration", false);
                return true;
            }
            return false;
        }

        private void closeFormInitiatedByPACSAsync(RISForm form)
        {
            Task tsk = new Task(() => closeFormInitiatedByPACS(form, null)); tsk.Start();
        }

        private void MoveToDefaultWLTab()
        { 
            Logger.Log(124935, "ultraMdiManager_TabSelected - MoveToDefaultWLTab called.");
            EventHelper.UnRegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabActivated", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabActivated));
            EventHelper.UnRegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabSelected", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabSelected));
            var ultraMdiManagerTmp = RISShellView.getInstance().ultraMdiManager;
            var selectedTabGroupTemp = ultraMdiManagerTmp.TabGroups[ultraMdiManagerTmp.TabGroups.Count - 1];
#if DEBUG
            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - non CAF ultraMdiManagerTmp.TabGroups.Count = {0}.", ultraMdiManagerTmp.TabGroups.Count));
            Logger.Log(124935, string.Format("ultraMdiManager_TabSelected - non CAF selectedTabGroupTemp.Tabs.Count = {0}.", selectedTabGroupTemp.Tabs.Count));
#endif
            if (selectedTabGroupTemp.Tabs.Count > 0)
            {
                var tabTemp = selectedTabGroupTemp.Tabs[0];
                selectedTabGroupTemp.SelectedTab = tabTemp;
                tabTemp.Form.Focus();
                tabTemp.Form.Select();
                tabTemp.Form.BringToFront();
            }
            EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabActivated", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabActivated));
            EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabSelected", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabSelected));
        }

        #region RoleChanging

        #region Roles group changing

        /// <summary>
        /// If roleChanging occured, we must close active study.
        /// </summary>
        private void HandleRoleChangingForMultipleSessions()
        {
            try
            {
                if (mSessionToFormDict.Count == 0)
                {
                    mRoleChangingInProcess = false; 
                    RoleGroupChangingComplete();
                    return;
                }
                mRoleChangingInProcess = true; 
                var roleChangingComplete = false;
                var lastSession = mSessionToFormDict.Last().Value as ContextAwareForm;
                if(mFormToSessionDict.ContainsKey(lastSession))
                {
                    int sessionID = mFormToSessionDict[lastSession].SessionID;
                    var formMode = mFormToSessionDict[lastSession].WorkFlowMode;
                    var rt = SetPACSActiveSessionId(sessionID, formMode);
                    if (rt == SetActiveSessionIdResult.Success)
                    {
                        mCurrentSessionID = sessionID; //activate session
                        activateTabByForm(lastSession);
                    }
                    else
                    {
                        if (rt == SetActiveSessionIdResult.FailedModalDialogOpened)
                        {
                            MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_ROLE_CHANGING_FAILED_MODAL_DIALOG);
                        }
                        else
                        {
                            MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_ROLE_CHANGING_FAILED);
                        }
                        mRoleChangingInProcess = false; 
                        return;
                    }
                    if (ReportingModeHelper.ExternalReportingUser() && formMode == WorkFlowMode.PACSDriven)
                    {
                        mRISInitiator = true;
                        closeStudyInPACS(lastSession, "DISMISS", "DISMISS");
                    } 
                    else 
                    {                    
                        lastSession.CancellableClose = false;
                        lastSession.Close();
                    }
                }
                else
                {
                    mRoleChangingInProcess = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Log(124936, "exception during role changing : " + ex.ToString());
                mRoleChangingInProcess = false;
            }
        }

        private void activateTabByForm(RISForm aForm)
        {
            Logger.Log(124935, "ultraMdiManager_TabSelected - activateTabByCAF called.");
            var selectedTabTemp = RISShellView.getInstance().ultraMdiManager.TabFromForm(aForm);
            if (selectedTabTemp != null)
            {
                EventHelper.UnRegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabActivated", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabActivated));
                EventHelper.UnRegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabSelected", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabSelected));
                var ultraMdiManager = RISShellView.getInstance().ultraMdiManager;
                var selectedTabGroup = ultraMdiManager.TabGroups[ultraMdiManager.TabGroups.Count - 1];
                selectedTabGroup.SelectedTab = selectedTabTemp;
                EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabActivated", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabActivated));
                EventHelper.RegisterEvent(RISShellView.getInstance().ultraMdiManager, "TabSelected", new Infragistics.Win.UltraWinTabbedMdi.MdiTabEventHandler(this.ultraMdiManager_TabSelected));
                SendMessage(RISShellView.getInstance().Handle, 0x001C, IntPtr.Zero, IntPtr.Zero);

            }
        }

        #endregion

        #endregion

    }
    
}
