/*
 * Links the RIS patient-history screens to PACS study sessions. findContextMenuOnPatientHistory
 * hooks a form's patient-history control. When that control's worklist finishes loading, its
 * handler adds Load Study, Session Add Images and Locate Patient items to the grid's context menu
 * and wires one-click loading of marked priors. The click handlers resolve a booknr from the
 * current context's SPS and pass it to LoadStudyFromPH or the session-add-images path; both claim
 * a pool session for a form that has none and keep mFormToSessionDict and mSessionToFormDict in
 * step. Tab closing and role changing use the same maps to dismiss PACS studies or log sessions
 * out.
 */
namespace Velneto.LandeTor.UI.Utils
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinTabbedMdi;
    using Infragistics.Win.UltraWinGrid;

    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Lib.util;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.r2Common;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.RISShortcuts;
    using Velneto.LandeTor.Configuration;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.UI.Main_Components.Base;
    using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
    using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
    using Velneto.LandeTor.UI.Main_Components.PatientHistory;
    using Velneto.LandeTor.UI.Views;
    using Velneto.LandeTor.r2Common.Utils;
    using Velneto.LandeTor.UI.Main_Components;

    using PatientHistory = Velneto.LandeTor.UI.Main_Components.PatientHistory.PatientHistory;
    
    public partial class RisPacsCommunicationHelper : IRisExternalCommunicationCallback
    {
        #region Methods
        /// <summary>
        /// event handler for UltraWinTabbedMdi.UltraTabbedMdiManager.TabClosing
        /// </summary>
        /// <param name="sender">the sender UltraTabbedMdiManager</param>
        /// <param name="e">CancelableMdiTabEventArgs</param>
        private void ultraMdiManager_TabClosing(object sender, CancelableMdiTabEventArgs e)
        {
            Logger.Log(Logger.Level.LEVEL3, "ultraMdiManager_TabClosing called");
            // With no integration mode the handler leaves the close alone: e.Cancel is untouched
            // and mClosingForm is not set.
            if (this.mIntMode == IntegrationMode.None) 
            {
                Logger.Log(Logger.Level.LEVEL3, "ultraMdiManager_TabClosing - mIntMode == IntegrationMode.None");
                return;
            }
            // A tab without a form ends the handler here, so nothing is recorded as closing.
            System.Windows.Forms.Form wClosedForm = e.Tab.Form;
            if (wClosedForm == null)
            {
                Logger.Log(Logger.Level.LEVEL3, "ultraMdiManager_TabClosing - wClosedForm == null");
                return;
            }
            Logger.Log(Logger.Level.LEVEL3, "ultraMdiManager_TabClosing - wClosedForm == " + wClosedForm.GetHashCode() + " and type = " + wClosedForm.GetType().Name);
            // A PACS-side close is only attempted when PACS is not already exiting, the helper is
            // running, RIS started the integration and the user reports externally; otherwise
            // control falls straight to the form-type check below.
            if (!this.mPacsExiting && this.bHelperStarted && this.mRISInitiator && ReportingModeHelper.ExternalReportingUser())
            {
                // The default of true is only read after being reassigned from the form's action
                // parameters, so a form without a PacsDrivesWorkflow entry skips the PACS close
                // entirely.
                bool bPacsDrivesWorkflow = true;
                string wPacsDrivesWorkflow = string.Empty;
                ContextAwareForm wCAF = wClosedForm as ContextAwareForm;
                if (wCAF != null && wCAF.RisActionParams.TryGetValue("PacsDrivesWorkflow", out wPacsDrivesWorkflow))
                {
                    // bool.Parse accepts only "true" or "false" in any letter case; any other text
                    // throws FormatException out of this event handler.
                    bPacsDrivesWorkflow = bool.Parse(wPacsDrivesWorkflow);
                    if (bPacsDrivesWorkflow)
                    {
                        if (CheckIfPACSAlive())
                        {
                            // Both the close action and the bring-to-front action are DISMISS, so
                            // the study is dismissed in PACS rather than marked as read.
                            CloseSessionResult wCloseStudyResult = closeStudyInPACS(wCAF, "DISMISS", "DISMISS");

                            if (wCloseStudyResult == CloseSessionResult.Success)
                            {
                                //For the second session the e.Cancel should remain false/
                                if (!this.mPacsExiting)
                                {
                                    // Cancelling keeps the tab open after PACS accepted the close,
                                    // and because of the return mClosingForm is not set on this
                                    // path.
                                    e.Cancel = true;
                                    return;
                                }
                            }
                            else if (wCloseStudyResult == CloseSessionResult.FailedModalDialogOpened)
                            {
                                // A modal dialog open in PACS blocks the close, so the user is
                                // told and the tab stays open.
                                MessageBoxCS.Show(CLOSE_SESSION_FAILED_MODAL_DIALOG);
                                e.Cancel = true;
                                return;
                            }
                        }
                        else 
                        { 
                            // With PACS not responding, the form's session is logged out on the
                            // RIS side instead; the indexer needs the form to have an entry in
                            // mFormToSessionDict.
                            int wCloseSessionID = this.mFormToSessionDict[wCAF].SessionID;
                            callRISLogoutSessionId(wCloseSessionID, false, true);
                        }
                    }
                }
            }
            // Reached on every path that did not return above, including a PACS close that failed
            // for a reason other than a modal dialog; the form is remembered as closing only when
            // FormTypeIsRelevant accepts it.
            if (this.FormTypeIsRelevant(wClosedForm))
            {
                this.mClosingForm = wClosedForm;
            }
        }

        /// <summary>
        /// Decides whether a role change may go ahead while PACS sessions are open. With
        /// multi-session support it is refused while any session exists; with SecondSessionClosed
        /// support open sessions are closed first and the change is completed here or left pending;
        /// if neither is supported only the role key is stored.
        /// </summary>
        private void RoleManager_OnRoleChanging(object sender, CancelEventArgs e, string extraData)
        {
            if (this.bHelperStarted)
            {
                // The new role key is stored before any check, so it is kept even when the change
                // is cancelled below.
                this.mRoleKey = extraData.ToString();
                if (IsMultiSessionSupported)
                {
                    // Example: with one open session the change is cancelled and
                    // ROLE_CHANGING_CANCELED is shown; with none it completes at once.
                    if (this.mSessionToFormDict.Count == 0)
                    {
                        RoleGroupChangingComplete();
                    }
                    else
                    {
                        MessageBoxCS.Show(ROLE_CHANGING_CANCELED);
                        e.Cancel = true;
                    }
                }
                else if (Instance.IsFunctionSupported("SecondSessionClosed"))
                {
                    if (this.mSessionToFormDict.Count == 0)
                    {
                        RoleGroupChangingComplete();
                    }
                    else
                    {
                        // Marks that a role change is waiting on session closes; in this method
                        // only the single-session form-close path clears it again.
                        this.mRoleChangingInProcess = true;
                        bool bPacsDrivesWorkflow = false;
                        string wPacsDrivesWorkflow;
                        // Only counts of one and two are handled; with more open sessions the flag
                        // is set and nothing is closed.
                        if (this.mSessionToFormDict.Count == 2)
                        {
                            // With two sessions the entry enumerated last is closed, and
                            // RoleGroupChangingComplete is not called here, so the change stays
                            // pending with the flag still set.
                            ContextAwareForm wCAF = this.mSessionToFormDict.Last().Value as ContextAwareForm;
                            if (wCAF.RisActionParams.TryGetValue("PacsDrivesWorkflow", out wPacsDrivesWorkflow))
                            {
                                bPacsDrivesWorkflow = bool.Parse(wPacsDrivesWorkflow);
                            }
                            
                            // When the user reports externally and PACS drives the workflow, the
                            // study is dismissed in PACS; otherwise the RIS form is closed
                            // directly.
                            if (ReportingModeHelper.ExternalReportingUser() & bPacsDrivesWorkflow)
                            {
                                closeStudyInPACS(wCAF, "DISMISS", "DISMISS");
                            }
                            else
                            {
                                wCAF.Close();
                            }
                        }
                        else if (this.mSessionToFormDict.Count == 1)
                        {
                            // For a single session the same choice is made, but only the
                            // form-close path finishes the role change immediately.
                            ContextAwareForm wCAF = this.mSessionToFormDict.First().Value as ContextAwareForm;
                            if (wCAF.RisActionParams.TryGetValue("PacsDrivesWorkflow", out wPacsDrivesWorkflow))
                            {
                                bPacsDrivesWorkflow = bool.Parse(wPacsDrivesWorkflow);
                            }

                            if (ReportingModeHelper.ExternalReportingUser() & bPacsDrivesWorkflow)
                            {
                                // After a PACS-side dismiss the flag stays set and the role change
                                // is not completed in this method.
                                closeStudyInPACS(wCAF, "DISMISS", "DISMISS");
                            }
                            else
                            {
                                wCAF.Close();
                                this.mRoleChangingInProcess = false;
                                RoleGroupChangingComplete();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// handles the PatientHistory WorklistRetriveFinishedEvent
        /// and if it is valid adds the "Load Study" and "Session Add Images"
        /// menu options to the context menu shown on PatientHistory
        /// </summary>
        /// <param name="sender">should be of BaseWorkListControl type</param>
        /// <param name="e">EventArgs</param>
        private void wPH_PatientHistoryWorklistRetriveFinishedEvent(object sender, EventArgs e)
        {
            // The sender is expected to be the patient-history worklist control; anything else
            // ends the handler without changes.
            BaseWorkListControl wBaseWorkListControl = sender as BaseWorkListControl;
            Logger.Log(Logger.Level.LEVEL3, "wPH_PatientHistoryWorklistRetriveFinishedEvent called.");
            if (wBaseWorkListControl == null)
            {
                return;
            }
            // The handler unregisters itself from the parent PatientHistory, so one registration
            // adds the menu items for one finished load; findContextMenuOnPatientHistory registers
            // it again before each external load.
            if (wBaseWorkListControl.Parent != null && (wBaseWorkListControl.Parent is PatientHistory))
            {
                EventHelper.UnRegisterEvent(wBaseWorkListControl.Parent, "PatientHistoryWorklistRetriveFinishedEvent", new PatientHistoryWorklistRetriveFinished(wPH_PatientHistoryWorklistRetriveFinishedEvent));
            }

            // The grid is kept so its selection changes can trigger one-click loading of marked
            // priors.
            this.mPatientHistoryUltraGrid = wBaseWorkListControl.ultraGrid1;
            EventHelper.RegisterEvent(this.mPatientHistoryUltraGrid, "AfterSelectChange", new AfterSelectChangeEventHandler(PatientHistoryWorkListControlUltraGrid1_MouseClick));

            // By default new items go after the existing ones; a configured location of "T", in
            // either case, puts them at the top.
            int wContextMenuInsertOffSet = wBaseWorkListControl.ultraGrid1.ContextMenuStrip.Items.Count;
            if (((SystemConfiguration)GUIConfiguration.getInstance()).IntegrationContextMenuActionsLocation.ToUpper() == "T")
            {
                wContextMenuInsertOffSet = 0;//InsertAt Top
            }

            // The items are tied to the active tab's form; with no context-aware form active, no
            // items are added.
            ContextAwareForm wCAF = RISShellView.getInstance().getActiveTabPage() as ContextAwareForm;

            if (wCAF != null)
            {
                if (this.IsLocatePatientFormPHAllowed(wCAF))
                {
                    if (this.APIVersion > 0)
                    {
                        // Locate Patient also needs an API version above zero, on top of the form
                        // check.
                        this.mLocatePatientMenuItem = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Locate Patient"));
                        EventHelper.RegisterEvent(this.mLocatePatientMenuItem, "Click", new EventHandler(LocatePatientMenuItemClicked));
                        // Each item is inserted at the same offset, so later items push earlier
                        // ones down. Example with three existing items and offset 3: Locate
                        // Patient goes to 3, Session Add Images at 3 moves it to 4, Load Study at
                        // 3 gives Load Study, Session Add Images, Locate Patient; offset 0 gives
                        // the same order at the top.
                        wBaseWorkListControl.ultraGrid1.ContextMenuStrip.Items.Insert(wContextMenuInsertOffSet, this.mLocatePatientMenuItem);
                        // Maps the shortcut action to this item in the form's shortcut dictionary,
                        // replacing any earlier entry for that action.
                        wCAF.cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PacsLocatePatient] = this.mLocatePatientMenuItem;
                    }
                }

                if (this.IsSessionAddImagesFormPHAllowed(wCAF))
                {
                    this.mSessionAddImagesMenuItem = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Session Add Images"));
                    EventHelper.RegisterEvent(this.mSessionAddImagesMenuItem, "Click", new EventHandler(SessionAddImagesMenuItemClicked));
                    wBaseWorkListControl.ultraGrid1.ContextMenuStrip.Items.Insert(wContextMenuInsertOffSet, this.mSessionAddImagesMenuItem);
                    wCAF.cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PacsSessionAddImages] = this.mSessionAddImagesMenuItem;
                }
                if (this.IsLoadStudyFormPHAllowed(wCAF))
                {
                    this.mLoadStudyMenuItem = new ToolStripMenuItem(GUIIntercept.ApplyTranslation("Load Study"));
                    EventHelper.RegisterEvent(this.mLoadStudyMenuItem, "Click", new EventHandler(LoadStudyMenuItemClicked));
                    wBaseWorkListControl.ultraGrid1.ContextMenuStrip.Items.Insert(wContextMenuInsertOffSet, this.mLoadStudyMenuItem);
                    wCAF.cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PacsLoadStudy] = this.mLoadStudyMenuItem;
                }
            }
        }

        /// <summary>
        /// event handler for the Load Study context menu item shown on Patient History
        /// Calls LoadStudyFromPH with booknr and autoLoad = true
        /// </summary>
        /// <param name="sender">nominally, mLoadStudyMenuItem</param>
        /// <param name="e">EventHArgs</param>
        private void LoadStudyMenuItemClicked(object sender, EventArgs e)
        {
            Logger.Log(Logger.Level.LEVEL3, "LoadStudyMenuItemClicked begin. called by: " + sender.GetHashCode() + " of type: " + sender.GetType().Name);
            if (this.mIntMode == IntegrationMode.None)
            {
                Logger.Log(Logger.Level.LEVEL3, "LoadStudyMenuItemClicked - mIntMode == IntegrationMode.None");
                return;
            }

            // The action runs against the shell's current context, which must come from a
            // patient-history row: its worklist name has to start with "PatientHistory WL".
            RISContext wCurrentContext = RISShellView.getInstance().CurrentContext;
            if (wCurrentContext.WorklistName.StartsWith("PatientHistory WL"))
            {
                // An SPSID of 0 means the selected row has no study yet, so there is nothing to
                // load.
                if (wCurrentContext.SPSID != 0)
                {
                    DataSetContainer wDataSetContainer = RISDataStore.getInstance().getSPSDetails(wCurrentContext.SPSID);
                    // Only the first SPS row of the returned details supplies the booknr.
                    string wBookNr = getBooknr(wDataSetContainer.spsDetail.SPS[0]);
                    // autoLoad is true here, while Locate Patient passes false for the same
                    // booknr.
                    LoadStudyFromPH(wBookNr, true);
                }
                else
                {
                    MessageBoxCS.Show("You cant perform this action as study still does not exist.");
                    return;
                }
                // Logged only on the success path, because the no-study branch returns first.
                Logger.Log(Logger.Level.LEVEL3, "LoadStudyMenuItemClicked end.");
            }
            else
            {
                MessageBoxCS.Show("Wrong context is active please try reselecting a row in patient history and try again.");
            }
        }

        /// <summary>
        /// event handler for the LocatePatient context menu item shown on Patient History
        /// Calls LoadStudyFromPH with booknr and autoLoad = false
        /// </summary>
        /// <param name="sender">nominally, mLocatePatientMenuItem</param>
        /// <param name="e">EventHArgs</param>
        private void LocatePatientMenuItemClicked(object sender, EventArgs e)
        {
            Logger.Log(Logger.Level.LEVEL3, "LocatePatientMenuItemClicked begin. called by: " + sender.GetHashCode() + " of type: " + sender.GetType().Name);
            if (this.mIntMode == IntegrationMode.None)
            {
                Logger.Log(Logger.Level.LEVEL3, "LoadStudyMenuItemClicked - mIntMode == IntegrationMode.None");
                return;
            }

            RISContext wCurrentContext = RISShellView.getInstance().CurrentContext;
            // Same context and SPSID checks as Load Study; the only difference is autoLoad false
            // at the LoadStudyFromPH call.
            if (wCurrentContext.WorklistName.StartsWith("PatientHistory WL"))
            {
                if (wCurrentContext.SPSID != 0)
                {
                    DataSetContainer wDataSetContainer = RISDataStore.getInstance().getSPSDetails(wCurrentContext.SPSID);
                    string wBookNr = getBooknr(wDataSetContainer.spsDetail.SPS[0]);
                    LoadStudyFromPH(wBookNr, false);
                }
                else
                {
                    MessageBoxCS.Show("You cant perform this action as study still does not exist.");
                    return;
                }
                Logger.Log(Logger.Level.LEVEL3, "LocatePatientMenuItemClicked end.");
            } 
            else
            {
                MessageBoxCS.Show("Wrong context is active please try reselecting a row in patient history and try again.");
            }
        }

        /// <summary>
        /// event handler for the Session Add Images context menu item shown on Patient History
        /// Calls SessionAddImages with the booknr of the current context
        /// </summary>
        /// <param name="sender">nominally, mSessionAddImagesMenuItem</param>
        /// <param name="e">EventArgs</param>
        private void SessionAddImagesMenuItemClicked(object sender, EventArgs e)
        {
            Logger.Log(Logger.Level.LEVEL3, "SessionAddImagesMenuItemClicked begin. called by: " + sender.GetHashCode() + " of type: " + sender.GetType().Name);
            if (this.mIntMode == IntegrationMode.None)
            {
                Logger.Log(Logger.Level.LEVEL3, "SessionAddImagesMenuItemClicked - mIntMode == IntegrationMode.None");
                return;
            }

            RISContext wCurrentContext = RISShellView.getInstance().CurrentContext;
            if (wCurrentContext.WorklistName.StartsWith("PatientHistory WL"))
            {
                // As in Load Study, an SPSID of 0 means no study exists yet, so SPS[0] is not read.
                if (wCurrentContext.SPSID == 0)
                {
                    MessageBoxCS.Show("You cant perform this action as study still does not exist.");
                    return;
                }
                // The details lookup and booknr extraction run before the try block, so exceptions
                // here are not caught by the handler below.
                DataSetContainer wDataSetContainer = RISDataStore.getInstance().getSPSDetails(wCurrentContext.SPSID);
                string wBookNr = getBooknr(wDataSetContainer.spsDetail.SPS[0]);

                try
                {
                    // Unlike LoadStudyFromPH, wCAF stays the active tab's form for the rest of
                    // this method rather than becoming the form that owns mCurrentSessionID.
                    ContextAwareForm wCAF = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form as ContextAwareForm;
                    // A form registered with NON_INTEGRATED_SESSION_ID has no PACS session yet, so
                    // one is claimed from the pool before images are added.
                    if (wCAF != null && mFormToSessionDict.ContainsKey(wCAF) && mFormToSessionDict[wCAF].SessionID == NON_INTEGRATED_SESSION_ID)
                    {
                        // When the limit on PACS sessions is reached nothing is claimed and the
                        // action stops.
                        if (this.isMaxNumberOfSessionsReached())
                        {
                            return;
                        }
                        
                        int wSession = PACSSessionPool.GetSession();

                        WorkFlowMode wWorkFlowMode =  getWorkFlowMode(wCAF);

                        // PACS must accept the pool session as active, in the form's workflow
                        // mode, before either map is updated.
                        SetActiveSessionIdResult wSetActiveResult = SetPACSActiveSessionId(wSession, wWorkFlowMode);

                        if (wSetActiveResult == SetActiveSessionIdResult.Success)
                        {
                            Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromPH - SetPACSActiveSessionId returned Success.");
                            // The session becomes current and is recorded in both directions, form
                            // to session and session to form, and the open-session count goes up
                            // by one.
                            this.mCurrentSessionID = wSession;
                            mFormToSessionDict[wCAF].SessionID = wSession;
                            mSessionToFormDict.Add(wSession, wCAF);
                            OpenPACSSessions++;
                            Logger.Log(Logger.Level.LEVEL3, string.Format("LoadStudyFromPH - mCurrentSessionID = {0}.", this.mCurrentSessionID));
                        }
                        else
                        {
                            // Should not get to the OTHER state.
                            if (wSetActiveResult == SetActiveSessionIdResult.FailedMaximumPacsInstances)
                            {
                                MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MAX_NUMBER_OF_SESSIONS);
                            }
                            else
                            {
                                MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED);
                            }

                            // The claimed session is handed back to the pool on any failure so it
                            // is not left claimed.
                            PACSSessionPool.ReleaseSession(wSession);
                            return;
                        }
                    }
                    else if (!mSessionToFormDict.ContainsKey(mCurrentSessionID))
                    {
                        // A form that already has a session continues only when mCurrentSessionID
                        // is mapped in mSessionToFormDict; otherwise the mismatch is logged at
                        // LEVEL0 and nothing is sent.
                        Logger.Log(Logger.Level.LEVEL0, "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID.ToString());
                        return;
                    }

                    if (CheckIfPACSAlive())
                    {
                        // The session mode is configured for this form before PACS is asked to add
                        // images.
                        ConfigureSessionMode(wCAF);

                        // The patient-id variant is used when the API version is above zero and
                        // PID methods are enabled; the issuer is passed as an empty string.
                        if (APIVersion > 0 && this.bUsePIDMethods)
                        {
                            string wPatientID = wCurrentContext.PatientID;
                            string wIssuerOfPID = string.Empty;
                            SessionAddImagesWithPID(ref wBookNr, ref wPatientID, ref wIssuerOfPID);
                        }
                        else
                        {
                            SessionAddImages(ref wBookNr);
                        }

                        // Only these form types get the booknr written back into their session
                        // details.
                        if (wCAF != null && (wCAF is ContextAwareJustification || wCAF is ContextAwareDocumentation || wCAF is ContextAwareDocumentationTogether || wCAF is ContextAwareEditSchduleByOrder ||
                                             wCAF is ContextAwareNewOrderSchedule || wCAF is ContextAwareProtocol || wCAF is ContextAwareProtocolTogether))
                        {
                            //Access existing sessionDetails and assign BookNr to them.
                            if (mFormToSessionDict.ContainsKey(wCAF) && mFormToSessionDict[wCAF].AccessionNumber == "")
                            {
                                // Only a session with an empty accession number is updated, so a
                                // session already showing a study keeps its accession number; the
                                // booknr is also stored as a manual load.
                                Logger.Log(Logger.Level.LEVEL3, "SessionAddImagesMenuItemClicked - Justification add images with no current BookNr");
                                SessionDetails wSessionDetails = mFormToSessionDict[wCAF];
                                wSessionDetails.AccessionNumber = wBookNr;
                                wSessionDetails.SessionHasManualLoad = true;
                                wSessionDetails.ManualSessionBookNr = wBookNr;
                            }
                        }
                    }
                    else 
                    {
                        // When PACS does not respond, the form's session is logged out on the RIS
                        // side instead of adding images.
                        int wCloseSessionID = this.mFormToSessionDict[wCAF].SessionID;
                        callRISLogoutSessionId(wCloseSessionID, false, true);    
                    }
                    Logger.Log(Logger.Level.LEVEL3, "SessionAddImagesMenuItemClicked end.");
                }
                catch (Exception ex)
                {
                    // Any exception from the session or PACS calls is logged at LEVEL0; the error
                    // box is suppressed while PACS is exiting.
                    Logger.Log(Logger.Level.LEVEL0, "SessionAddImagesMenuItemClicked Exception: " + ex);
                    if (!this.mPacsExiting)
                    {
                        MessageBoxCS.Show("Could not load study in PACS", "PACS Integration", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                MessageBoxCS.Show("Wrong context is active please try reselecting a row in patient history and try again.");
            }
        }

        /// <summary>
        /// handles the patientHistory control's gridEvent sent from Infragistics.
        /// calls LoadStudyFromMarkedPrior on a left click when one-click loading of marked studies is configured
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="e">Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs</param>
        private void PatientHistoryWorkListControlUltraGrid1_MouseClick(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            // Runs on every selection change of the patient-history grid; the mouse button is read
            // at that moment, so a change made without the left button held does not load.
            Logger.Log(Logger.Level.LEVEL3, "PatientHistoryWorkListControlUltraGrid1_MouseClick called by: " + sender.GetHashCode());
            // when a row is selected from the PatientHistory's Grid
            //call LoadStudyFromMarkedPrior
            if (Control.MouseButtons == MouseButtons.Left && ((SystemConfiguration)GUIConfiguration.getInstance()).getString("PACSOneClickMarkedStudies", "N") == "Y" && !ReportingModeHelper.ExternalReportingUser())
            {
                // Loading needs the left button, the PACSOneClickMarkedStudies setting exactly "Y"
                // (default "N"), and a user who does not report externally.
                this.LoadStudyFromMarkedPrior(sender, e);
            }
        }

        /// <summary>
        /// handles the patientHistory control's MarkSibling/mPreviousExamMenuStripItem
        /// sent from LoadStudyTogether (SessionAddImages2) or
        /// from PatientHistoryWorkListControlUltraGrid1_MouseClick
        /// gets the sps ID of the marked record and and calls LoadStudyForPH with autoLoad = true
        /// </summary>
        /// <param name="sender">System.Object</param>
        /// <param name="e">System.EventArgs</param>
        private void LoadStudyFromMarkedPrior(object sender, EventArgs e)
        {
            Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromMarkedPrior begin. called by " + sender.GetHashCode());

            if (this.mIntMode == IntegrationMode.None)
            {
                Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromMarkedPrior - mIntMode == IntegrationMode.None");
                return;
            }

            // The sender must be the grid itself, and only its first selected row is used.
            UltraGrid wUltraGrid = sender as UltraGrid;
            if (wUltraGrid != null && wUltraGrid.Selected.Rows.Count > 0)
            {
                UltraGridRow wUltraGridRow = wUltraGrid.Selected.Rows[0];
                // The row's bound object is taken as a DataRowView to reach the underlying DataRow
                // columns.
                DataRow wDataRow = ((wUltraGridRow.ListObject as System.Data.DataRowView)).Row;

                if (wDataRow != null)
                {
                    // Only rows whose MARKED column is "Y" are loaded; any other selection just
                    // ends with the log line.
                    if (wDataRow["MARKED"].ToString() == "Y")
                    {
                        // SPS_ID is converted to decimal for getSPSDetails, and the booknr then
                        // comes from the first SPS row returned.
                        decimal wSpsId = Convert.ToDecimal(wDataRow["SPS_ID"]);
                        DataSetContainer wDataSetContainer = RISDataStore.getInstance().getSPSDetails(wSpsId);
                        string wBookNr = getBooknr(wDataSetContainer.spsDetail.SPS[0]);
                        Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromMarkedPrior calling LoadStudyFromPH with booknr: " + wBookNr);
                        this.LoadStudyFromPH(wBookNr, true);
                    }
                }
            }
            Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromMarkedPrior end");
        }

        /// <summary>
        /// event handler for 'Load Study' and 'Session Add Images'
        /// meant to Set Pacs Active Sessions Id and process saving
        /// of presentation datasets if needed and calls ShowStudyInPACS
        /// </summary>
        /// <param name="wBooknr">9/12 digit Booknr of requested PatientHistory record</param>
        /// <param name="autoLoad">autoLoad is passed in as true carrying from the calling function
        /// for example call is from LoadStudyFromMarkedPrior to load the previous exam or through Add Images, 
        /// where no user intervention is required upon pressing 'F2' on prior study grid</param>
        private void LoadStudyFromPH(string wBooknr, bool autoLoad)
        {
            Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromPH begin. Called for booknr " + wBooknr + " (autoLoad=" + autoLoad + ")");

            if (this.mIntMode == IntegrationMode.None)
            {
                Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromPH - mIntMode == IntegrationMode.None");
                return;
            }

            // The active tab's form decides whether a new PACS session must be claimed before the
            // study is shown.
            ContextAwareForm wCAF = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form as ContextAwareForm;

            // Same acquisition as Session Add Images: a registered form with
            // NON_INTEGRATED_SESSION_ID gets a pool session made active in PACS, or the method
            // stops on the session limit or a PACS refusal.
            if (wCAF != null && mFormToSessionDict.ContainsKey(wCAF) && mFormToSessionDict[wCAF].SessionID == NON_INTEGRATED_SESSION_ID)
            {
                if (this.isMaxNumberOfSessionsReached())
                {
                    return;
                }

                int wSession = PACSSessionPool.GetSession();

                WorkFlowMode wWorkFlowMode = getWorkFlowMode(wCAF);

                SetActiveSessionIdResult wSetActiveResult = SetPACSActiveSessionId(wSession, wWorkFlowMode);

                if (wSetActiveResult == SetActiveSessionIdResult.Success)
                {
                    Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromPH - SetPACSActiveSessionId returned Success.");
                    this.mCurrentSessionID = wSession;
                    mFormToSessionDict[wCAF].SessionID = wSession;
                    mSessionToFormDict.Add(wSession, wCAF);
                    OpenPACSSessions++;
                    Logger.Log(Logger.Level.LEVEL3, string.Format("LoadStudyFromPH - mCurrentSessionID = {0}.", this.mCurrentSessionID));
                }
                else
                {
                    // Should not get to the OTHER state.
                    if (wSetActiveResult == SetActiveSessionIdResult.FailedMaximumPacsInstances)
                    {
                        MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED_MAX_NUMBER_OF_SESSIONS);
                    }
                    else
                    {
                        MessageBoxCS.Show(SET_ACTIVE_SESSION_ID_LOAD_FAILED);
                    }

                    // Returning the pool session on failure keeps it available for the next
                    // request.
                    PACSSessionPool.ReleaseSession(wSession);
                    return;
                }
            }
            else if (!mSessionToFormDict.ContainsKey(mCurrentSessionID))
            {
                // A form with its own session, or an unregistered tab, proceeds only if the
                // current session is still mapped to a form.
                Logger.Log(Logger.Level.LEVEL0, "Current session is not integrated form or it is not syncronized with open sessions. SessionID : " + mCurrentSessionID.ToString());
                return;
            }

            // From here on wCAF is the form owning the current session, which can differ from the
            // active tab when the active tab's form is not registered.
            wCAF = mSessionToFormDict[mCurrentSessionID] as ContextAwareForm;
            if (wCAF == null)
            {
                Logger.Log(Logger.Level.LEVEL3, "wCAF == null");
            }
            else if (mFormToSessionDict[wCAF].AccessionNumber != wBooknr)
            {
                Logger.Log(Logger.Level.LEVEL3, "mFormToSessionDict[wCAF].AccessionNumber != wBooknr");
            }

            // When the requested booknr is already the session's accession number, nothing is sent
            // to PACS and the method only logs its end.
            if (wCAF != null && mFormToSessionDict.ContainsKey(wCAF) && mFormToSessionDict[wCAF].AccessionNumber != wBooknr)
            {
                Logger.Log(Logger.Level.LEVEL3, "(wCAF != null && mFormToSessionDict.ContainsKey(wCAF) && mFormToSessionDict[wCAF].AccessionNumber != wBooknr) == true. wBooknr = " + wBooknr);
                // PACS must respond; otherwise the owning form's session is logged out on the RIS
                // side.
                if (CheckIfPACSAlive())
                {
                    string wCurrentBooknr = mFormToSessionDict[wCAF].AccessionNumber;
                    Logger.Log(Logger.Level.LEVEL3, "wCurrentBooknr = " + wCurrentBooknr);
                    // The flag is true when the form is neither ViewOnly nor ReadOnly; a
                    // PACSReadOnly action parameter of "true", in any case, sets it back to false
                    // before it is passed to ShowStudyInPACS.
                    bool wCurrentIsReadOnly = !wCAF.ViewOnly && !wCAF.ReadOnly;
                    if (wCurrentIsReadOnly)
                    {
                        if (wCAF.RisActionParams.ContainsKey("PACSReadOnly"))
                        {
                            //PACSReadOnly is mentioned in action params of PACSLOGIN
                            if (wCAF.RisActionParams["PACSReadOnly"].ToLower() == true.ToString().ToLower())
                            {
                                wCurrentIsReadOnly = false;
                            }
                        }
                    }
                    // The conference and patient values are read from the owning form's context
                    // before the current study is closed.
                    decimal wCurrentConferenceKey = wCAF.CurrentContext.ConferenceKey;
                    string wCurrentConferenceName = wCAF.CurrentContext.ConferenceName;
                    string wCurrentPatientID = wCAF.CurrentContext.PatientID;
                    decimal wCurrentIssuerOfPIDKey = wCAF.CurrentContext.IssuerOfPidKey;
                    bool isPresentation = (wCAF is ContextAwarePresentation);
                    bool wUnSavedChanges = false;

                    // Whether the form has unsaved presentation changes is captured now and later
                    // decides the last argument of SetPresentationContext.
                    wUnSavedChanges = wCAF.ShouldSavePresentationChanges();

            #region Save Conference Presentation State
                    // Both actions default to DISMISS; they become READ only when a study is open
                    // and the form is not a presentation form.
                    string wCloseAction = "DISMISS";
                    string wBringToFrontAction = "DISMISS";
                    // An empty current booknr means no study is open, so no save or close is sent
                    // and the new study is just shown.
                    if (wCurrentBooknr != "")
                    {
                        if (!isPresentation)
                        {
                            wCloseAction = "READ";
                            wBringToFrontAction = "READ";
                        }
                        if (wCurrentConferenceKey > 0)
                        {
                            // For a conference, the current presentation is saved under the
                            // conference key, the letter b and the current booknr. Example: key 42
                            // and booknr 123456789 give "42b123456789".
                            if (SaveConferencePresentation(wCAF))
                            {
                                SaveCurrentPresentation(wCurrentConferenceKey.ToString() + "b" + wCurrentBooknr);
                            }
                        }
                        Logger.Log(Logger.Level.LEVEL3, "wCurrentBooknr != '', Calling SessionCLose()");
                        SessionClose(ref wCurrentBooknr, ref wCloseAction, ref wBringToFrontAction);
            #endregion
                    }
                    // The new study's presentation context uses the same key pattern with the new
                    // booknr; this also runs when no study was open before.
                    if (wCurrentConferenceKey > 0)
                    {
                        // The last argument is true for presentation forms, or when the form had
                        // no unsaved changes.
                        SetPresentationContext(wCurrentConferenceKey.ToString() + "b" + wBooknr, wCurrentConferenceName, isPresentation || !wUnSavedChanges);
                    }

                    // autoLoad is forwarded unchanged: true from Load Study and marked priors,
                    // false from Locate Patient.
                    ShowStudyInPACS(ref wBooknr, ref wCurrentPatientID, wCurrentIssuerOfPIDKey, ref wCurrentIsReadOnly, autoLoad, wCAF);

                    HandleSynchronizeLinkStudy(wCAF, wBooknr, wCurrentPatientID, wCurrentIssuerOfPIDKey);

                    // The session details then record the new booknr as both accession number and
                    // manual load, so a repeat request for the same booknr is skipped by the check
                    // above.
                    SessionDetails wSessionDetails = mFormToSessionDict[wCAF];
                    wSessionDetails.AccessionNumber = wBooknr;
                    wSessionDetails.SessionHasManualLoad = true;
                    wSessionDetails.ManualSessionBookNr = wBooknr;
                }
                else
                {
                    int wCloseSessionID = this.mFormToSessionDict[wCAF].SessionID;
                    callRISLogoutSessionId(wCloseSessionID, false, true);
                }
            }
            Logger.Log(Logger.Level.LEVEL3, "LoadStudyFromPH end");
        }

        /// <summary>
        /// On call of PatientHistory_PatientHistoryWorklistRetriveFinishedEvent of patient History passed in is initiated
        /// and DataWindowViewer context menus of PacsLoadStudy & PacsSessionAddImages are added along with events
        /// </summary>
        /// <param name="aForm"></param>
        private void findContextMenuOnPatientHistory(ContextAwareForm aForm)
        {
            Logger.Log(Logger.Level.LEVEL3, "findContextMenuOnPatientHistory begin. Called by form: " + aForm.GetHashCode() + " of type: " + aForm.GetType().Name);
            PatientHistory wPatientHistory = null;
            //Type: Presentation has mPatientHistoryControl in its definition while pacsLogin calls module at baseReadOnlyForm.cs level where mPatientHistoryControl is protected
            FieldInfo wFieldInfo = aForm.GetType().GetField("mPatientHistoryControl", BindingFlags.NonPublic | BindingFlags.Instance);
            if (wFieldInfo != null) //MainTab form, List form and presentation form
            {
                wPatientHistory = wFieldInfo.GetValue(aForm) as PatientHistory;
            }
            else //Rest
            {
                wFieldInfo = aForm.GetType().BaseType.GetField("mPatientHistoryControl", BindingFlags.NonPublic | BindingFlags.Instance);
                if (wFieldInfo != null)
                {
                    wPatientHistory = wFieldInfo.GetValue(aForm) as PatientHistory;
                }
            }

            // A form with no such field, or a field that is null or not a PatientHistory, gets no
            // menu hooks.
            if (wPatientHistory != null)
            {
                // The handler is registered before the load starts, so a finished event raised by
                // the load reaches it; the handler unregisters itself when it runs.
                EventHelper.RegisterEvent(wPatientHistory, "PatientHistoryWorklistRetriveFinishedEvent", new PatientHistoryWorklistRetriveFinished(wPH_PatientHistoryWorklistRetriveFinishedEvent));
                wPatientHistory.ExternalLoadPatientHistory();
            }
            Logger.Log(Logger.Level.LEVEL3, "findContextMenuOnPatientHistory end");
        }

        #endregion
    }
}
