/*
 * Shows the peer review screen for one study. It can first add the study to peer review, then
 * loads the peer review details through the inherited web service call and trims the reply down to
 * the current study. It also tracks the other studies that share the same linked report, so the
 * user can step between them. BeforeGetData runs first for the Peer Review Now path, and
 * InvokeWSMethod then validates and filters the reply and builds mLinkedStudies, which Activated
 * uses to show the linked-study button. Reporting and shell events are forwarded to the Save,
 * Close, Next and Previous buttons on the UI thread. The height of the split between the data
 * window and the report area is kept as a fraction of total height in user preferences.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib.util;
using System.Reflection;
using Velneto.LandeTor.Datastore;
using Infragistics.Win.Misc;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.DictationControl;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.r2Common.ControlIntercept;
using System.Management;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public class ContextAwarePeerReview : ContextAwareForm
    {
        public static readonly string FactoryIdentifier = "PeerReview";

        private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainer1;
        private SplitContainer splitContainer2;
        private ContextAwareDWContainer dataWindowContainer1;
        private UltraFlowLayoutManager ultraFlowLayoutManager1;
        private ContextAwareSoundPlayer contextAwareSoundPlayer1;
        private ReportingHelperDataWindowProxy reportingHelperDataWindowProxy1;
        private ToolTip toolTip1;
        private ContextAwarePDFViewer contextAwarePDFViewer1;
        private Panel panel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private WorkItems.Cancel btnCancel;
        private WorkItems.OK btnOk;
        private WebServiceActionButton btnNextLinkedStudy;
        private WebServiceActionButton btnNext;
        private WebServiceActionButton btnPrevious;
        private Panel panel2;
        private SoundRecorderRemote soundRecorderRemote1;

        /// <summary>
        /// Gates the credential swaps in Form_Enter, Form_Leave and OnDataClosed; in this class
        /// only OnDataClosed clears it, after restoring the original user.
        /// </summary>
        private bool mHasCredentialsChanged = false;
        /// <summary>
        /// Set in Load; until then OnContextChanged does not rerun the Activated logic.
        /// </summary>
        private bool mFormLoaded = false;
        /// <summary>
        /// True while code itself moves the splitter, so SplitterMoved does not store that position
        /// as the user's preferred height ratio.
        /// </summary>
        private bool mIgnoreSplitterReportTab = false;

        /// <summary>
        /// PPS keys of studies on the current linked report whose peer review status is in the
        /// required set. The linked-study button cycles through them in list order and is shown
        /// only when the list holds more than one key.
        /// </summary>
        private List<decimal> mLinkedStudies = new List<decimal>();
        /// <summary>
        /// -1 means no linked report is tracked; when a newly loaded study has this same LINKED_ID,
        /// mLinkedStudies is patched in place instead of rebuilt.
        /// </summary>
        private decimal mCurrentLinkedID = -1;
        /// <summary>
        /// PPS key of the loaded study; InvokeWSMethod uses it to drop other studies' peer review
        /// rows, and the linked-study button uses it as the starting point when cycling.
        /// </summary>
        private decimal mCurrentStudy = -1;
        /// <summary>
        /// Set by the linked-study button before reloading. It makes BeforeGetData skip the add
        /// step and InvokeWSMethod skip the modified-report prompt; InvokeWSMethod clears it once
        /// validation passes.
        /// </summary>
        private bool mLoadNextLinkedStudy = false;

        private IContainer components = null;

        /// <summary>
        /// Wires runtime behaviour after InitializeComponent has built the controls: context,
        /// data-close and before-fetch events, button helpers, shell navigation and dictation
        /// setup.
        /// </summary>
        public ContextAwarePeerReview()
        {
            Logger.Log(100542m, "Loading Started:" + DateTime.Now.TimeOfDay);
            InitializeComponent();
            NavBarTag = "Peer Review Mini Patient History";
            mLayoutName = "PeerReview";
            // In the designer, nothing past this point runs, so the shell singleton and the
            // dictation controls are never touched there.
            if (DesignTime.Check)
                return;
            EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwarePeerReview_OnContextChanged));
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC,"TabChanged" ,new EventHandler(mDWCC_TabChanged));
            EventHelper.RegisterEvent(this, "OnDataClosing", new EventHandler(ContextAwarePeerReview_OnDataClosing));
            EventHelper.RegisterEvent(this, "OnDataClosed", new EventHandler(ContextAwarePeerReview_OnDataClosed));
            EventHelper.RegisterEvent(this, "BeforeGetData", new EventHandler(ContextAwarePeerReview_BeforeGetData));

            // The helpers are constructed only for their effect on the buttons passed in; no
            // reference to them is kept here.
            new RowLockHelper((ActionButton)btnOk);
            new RowLockHelper(btnNextLinkedStudy);

            new NextHelper((ActionButton)btnNext, true, false, true, false, true, false);
            new PreviousHelper(btnPrevious, true, false, true, false, true);

            mShowNavBar = false;
            // The shell raises DoNext and DoPrevious on a shared instance; the handlers act only
            // when the sender is this form.
            EventHelper.RegisterEvent(RISShellView.getInstance(), "DoNext", new EventHandler(ContextAwarePeerReview_DoNext));
            EventHelper.RegisterEvent(RISShellView.getInstance(), "DoPrevious", new EventHandler(ContextAwarePeerReview_DoPrevious));
            EventHelper.RegisterEvent(splitContainer2, "SizeChanged", new EventHandler(splitContainer2_SizeChanged));

            soundRecorderRemote1.Visible = true;
            // Both the player and the recorder remote are enabled only when the shell reports that
            // dictation is installed.
            contextAwareSoundPlayer1.Enabled = soundRecorderRemote1.Enabled = RISShellView.getInstance().IsDictationInstalled;

            // The remote is given the player's dictation control so both drive one recorder.
            // Recording is switched off here, and again in Load and on each context change after
            // load.
            soundRecorderRemote1.DictationControl = contextAwareSoundPlayer1.DictationControl;
            soundRecorderRemote1.DictationControl.SoundRecorder.allowRecording = false;

            Logger.Log(100542m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }
        /// <summary>
        /// Runs before data is fetched. Only when the PeerReviewNow action parameter is true,
        /// compared case-insensitively, does it ask the service to add the current PPS to peer
        /// review. It uses QC level when PeerReviewLevel says so and NONE otherwise. Each refusal
        /// shows a message, calls AbortLoadData and returns.
        /// </summary>
        private void ContextAwarePeerReview_BeforeGetData(object sender, EventArgs e)
        {
            log4net.ILog pPerfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("PeerReview.Now");
            if (pPerfLogger.IsDebugEnabled) pPerfLogger.Debug(string.Format("InvokeWSMethod function start."));
            // A reload started by the linked-study button is navigation, not a new request, so no
            // add is attempted.
            if (mLoadNextLinkedStudy == true)
                return;
            // The key comes from the shell's current context, which is the study about to be
            // loaded.
            decimal PPSKey = RISShellView.getInstance().CurrentContext.PPSKEY;
            string PRNow = string.Empty;
            string PRLevel = string.Empty;
            ListLevel levelType = ListLevel.NONE;
            if (RisActionParams.ContainsKey("PeerReviewNow"))
            {
                PRNow = RisActionParams["PeerReviewNow"];
                // true.ToString() is "True", so after lowering both sides, "true", "True" and
                // "TRUE" all match.
                if (PRNow.ToLower() == true.ToString().ToLower())
                {
                    if (RisActionParams.ContainsKey("PeerReviewLevel"))
                    {
                        PRLevel = RisActionParams["PeerReviewLevel"];
                        if (PRLevel.ToLower() == ListLevel.QC.ToString().ToLower())
                        {
                            levelType = ListLevel.QC;
                        }
                    }
                    // Results not matched by the branches below, such as success, fall through and
                    // loading goes on.
                    PeerReviewNowEnum result = ((ServiceWse)RISDataStore.getInstance()).PeerReviewNowTryToAddStudy(PPSKey, levelType);
                    if (pPerfLogger.IsDebugEnabled) pPerfLogger.Debug(string.Format("PeerReviewNowTryToAddStudy answer for pps: {0} was {1}.", PPSKey.ToString(), result.ToString()));
                    if (result == PeerReviewNowEnum.ErrOther)
                    {
                        MessageBoxCS.Show(RISShellView.getInstance(), "An error occurred while trying to add the study to Peer Review.", "Peer Review Now");
                        AbortLoadData();
                        return;
                    }
                    else if (result == PeerReviewNowEnum.StudyNotValidForPeerReview)
                    {
                        MessageBoxCS.Show(RISShellView.getInstance(), 
                                                        "This study cannot be peer-reviewed. Only studies with a signed and approved report can be peer-reviewed.", 
                                                        "Peer Review Now");
                        AbortLoadData();
                        return;
                    }
                    else if (result == PeerReviewNowEnum.StudyBelongsToTheUserLoggedInTheSystem)
                    {
                        MessageBoxCS.Show(RISShellView.getInstance(), 
                                                        "You are attempting to peer-review your own study. Only other users can peer-review a study signed by you.", 
                                                        "Peer Review Now");
                        AbortLoadData();
                        return;
                    }
                    else if (result == PeerReviewNowEnum.Busy)
                    {
                        MessageBoxCS.Show(RISShellView.getInstance(), 
                                                        "This study is not available. It has already been selected for Peer Review.", 
                                                        "Peer Review Now");
                        AbortLoadData();
                        return;
                    }

                    else if (result == PeerReviewNowEnum.StudyHasLinkedStudies)
                    {
                        // The choice is compared with entries of messagesToShow by index: 2
                        // cancels, 0 adds only this study, and anything else adds all linked
                        // studies.
                        string[] messagesToShow = new string[] { "Only this study", //0
                                                                 "All studies for this linked report", //1
                                                                 "Cancel", //2
                                                                 }; 

                        string[] messagesActionList = new string[] { "Only this study", //0
                                                                     "All studies", //1
                                                                     "Cancel", //2
                                                                    };

                        MessageBoxCS dialog = new MessageBoxCS();

                        for (int currentLine = 0; currentLine < messagesToShow.Length; currentLine++)
                        {
                            dialog.AddButton(messagesToShow[currentLine], messagesActionList[currentLine]);
                        }

                        dialog.Text = GUIIntercept.ApplyTranslation("Do you want to Peer Review all studies for this linked report or only this study?");
                        dialog.Caption = GUIIntercept.ApplyTranslation("Peer Review Now");
                        string userChoice = dialog.Show(RISShellView.getInstance());

                        if (userChoice == messagesToShow[2])
                        {
                            if (pPerfLogger.IsDebugEnabled) pPerfLogger.Debug(string.Format("PeerReviewNowTryToAddStudy end. PPS key: {0}. The user chose to cancel the Peer Review Now  action.", PPSKey.ToString()));
                            AbortLoadData();
                            return;
                        }
                        AddStudiesReply result2;
                        if (userChoice == messagesToShow[0])
                        {
                            // The two calls differ only in the last flag: false here for this
                            // study alone, true in the all-studies branch.
                            result2 = ((ServiceWse)RISDataStore.getInstance()).PeerReviewAddStudies(PPSKey, levelType, true, false);
                            if (pPerfLogger.IsDebugEnabled) pPerfLogger.Debug(string.Format("PPS key: {0}. The user chose adding only this study.", PPSKey.ToString()));
                        }
                        else
                        {
                            result2 = ((ServiceWse)RISDataStore.getInstance()).PeerReviewAddStudies(PPSKey, levelType, true, true);
                            if (pPerfLogger.IsDebugEnabled) pPerfLogger.Debug(string.Format("PPS key: {0}. The user chose adding all link studies.", PPSKey.ToString()));
                        }
                        // ErrorStudiesBusy only warns and loading continues; ErrorOther shows an
                        // error and aborts the load.
                        if (result2 == AddStudiesReply.ErrorStudiesBusy)
                        {
                            MessageBoxCS.Show(RISShellView.getInstance(), "Some studies for this report have already been peer reviewed and will not be included.", "Peer Review Now");
                        }
                        else if (result2 == AddStudiesReply.ErrorOther)
                        {
                            MessageBoxCS.Show(RISShellView.getInstance(), "An error occurred while trying to add the study to Peer Review.", "Peer Review Now");
                            AbortLoadData();
                            return;
                        }
                        if (pPerfLogger.IsDebugEnabled) pPerfLogger.Debug(string.Format("PeerRevieAddStudies answer for pps: {0} was {1}.", PPSKey.ToString(), result2.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// The overriden event is used to adjust the Buttons Location to fit the same button postion for non-patient 
        /// history view(Bug#11870).
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {                      
            //Temporary fix for the "Verify Credentials and Sign" button being moved up a few pixels in the PPS Peer-Review view vs. other PPS tabs            
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height - 4);
            // Moves panel1, the button bar, out of the split container's lower panel into the
            // bottom button pane, where it fills the pane. The pane height was first set to the
            // button row height minus 4.
            pnlBottomButtons.Controls.Add(this.panel1);
            this.panel1.Dock = DockStyle.Fill; 
            //There is no need of this call, hence not calling base
        }

        /// <summary>
        /// Calls the base fetch, then validates and trims the reply. It rejects the reply when
        /// there is no REPORT or PEER_REVIEW row, or when the first report's approver maps to the
        /// logged-in person. Otherwise it may ask for confirmation on an outdated report, keeps
        /// only rows that match the ad hoc mode, rebuilds the linked-study list, and removes peer
        /// review rows that belong to other PPS keys. invokeData is returned on every path,
        /// including aborted ones.
        /// </summary>
        public override DataSetContainer InvokeWSMethod(System.Reflection.MethodInfo methodInfo, object obj)
        {
            DataSetContainer invokeData = base.InvokeWSMethod(methodInfo, obj);
            // reportDetail is tested for null first, so the Count checks never dereference a null
            // value.
            if (invokeData.reportDetail == null 
                || invokeData.reportDetail.REPORT.Count == 0 
                || invokeData.reportDetail.PEER_REVIEW.Count == 0)
            {
                
               MessageBoxCS.Show("This study is not assigned for Peer Review.");

               AbortLoadData();
               return invokeData;
            }
            else if ((!invokeData.reportDetail.REPORT[0].IsAPPROVED_BY_RESOURCE_ID_KEYNull()) && (ConvertToPersonKey(invokeData.reportDetail.REPORT[0].APPROVED_BY_RESOURCE_ID_KEY) == UserContext.getInstance().userPersonKey))
            {
                // ConvertToPersonKey returns -1 for a resource missing from the lookup, so such an
                // approver only matches a user whose person key is also -1.
                MessageBoxCS.Show("You are attempting to peer-review your own study. Only other users can peer-review a study signed by you.");
               AbortLoadData();
               return invokeData;
            }
            else
            {
                // Skipped while stepping through linked studies, so the outdated-version prompt is
                // not repeated for each study of the same report.
                if (mLoadNextLinkedStudy == false)
                {
                    // IS_MAX_VERSION "N" means the reviewed report row is not the latest version,
                    // which is the case the prompt describes.
                    if ((!invokeData.reportDetail.REPORT[0].IsIS_MAX_VERSIONNull()) && (invokeData.reportDetail.REPORT[0].IS_MAX_VERSION == "N"))
                    {
                        if (MessageBoxCS.Show(GUIIntercept.ApplyTranslation("This report has been modified since it was chosen for Peer Review. Peer review will be performed on the previous version of the report, not the current version of the report.") + Environment.NewLine + Environment.NewLine +
                                          GUIIntercept.ApplyTranslation("Do you want to continue?"), GUIIntercept.ApplyTranslation("Peer Review"),
                                         MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            AbortLoadData();
                            return invokeData;
                        }
                    }
                }
                // Cleared here so the next ordinary load runs the add step in BeforeGetData and
                // this prompt again.
                mLoadNextLinkedStudy = false;

                //if this is a peerReview study then we only bring back the peer Review row information. If not then we remove the
                //peerReview information from the peer review table.
                handleAddHocStudies(invokeData);
                if (invokeData.reportDetail.PEER_REVIEW.Count == 0)
                {
                    MessageBoxCS.Show("This study is not assigned for Peer Review.");
                    AbortLoadData();
                    return invokeData;
                }
                // The list is built from every remaining peer review row before the loop below
                // drops rows for other studies; otherwise only the current study would be seen.
                createListOfStudiesForReport(invokeData);
                // The current study comes from the first PPS row of the reply.
                mCurrentStudy = invokeData.ppsDetail.PPS[0].PPS_KEY;
                // Walks backwards so RemoveAt does not shift rows not yet visited. Rows with a
                // null PPS_KEY are kept. Example: rows for PPS 10, 11 and 12 with current study 11
                // leave only the row for 11.
                for (int ndx = invokeData.reportDetail.PEER_REVIEW.Count - 1; ndx >= 0; ndx--)
                {
                    if ((!invokeData.reportDetail.PEER_REVIEW[ndx].IsPPS_KEYNull()) && (invokeData.reportDetail.PEER_REVIEW[ndx].PPS_KEY != mCurrentStudy))
                    {
                        invokeData.reportDetail.PEER_REVIEW.Rows.RemoveAt(ndx);
                    }
                }
                return invokeData;
            }
        }
        /// <summary>
        /// Keeps mLinkedStudies in step with the linked report of the loaded study. A null PPS key
        /// on the first peer review row clears all tracking, and a study with no LINKED_ID clears
        /// the list. For a new LINKED_ID the list is rebuilt from rows whose STATUS_KEY is in the
        /// required statuses. For the same LINKED_ID it is patched, so earlier keys keep their
        /// positions for cycling.
        /// </summary>
        private void createListOfStudiesForReport(DataSetContainer dsc)
        {
            // Indexing row 0 assumes PEER_REVIEW still has rows after the ad hoc filter.
            // InvokeWSMethod checks the count again after that filter runs.
            if (dsc.reportDetail.PEER_REVIEW[0].IsPPS_KEYNull())
            {
                mCurrentLinkedID = -1;
                mLinkedStudies.Clear();
                mCurrentStudy = -1;
            }
            else
            {
                if (!dsc.reportDetail.PEER_REVIEW[0].IsPPS_KEYNull())
                {
                    if (dsc.ppsDetail.PPS[0].IsLINKED_IDNull())
                    {
                        mCurrentLinkedID = -1;
                        mLinkedStudies.Clear();
                    }
                    else
                    {
                        List<string> requiredPeerReviewStatuses = new List<string>();
                        // PeerReviewStatusList is a comma-separated list of status keys, and
                        // entries are trimmed when compared; "3, 5" matches STATUS_KEY 3 and 5.
                        // Without that parameter, the single configured required status key is
                        // used.
                        if (RisActionParams.ContainsKey("PeerReviewStatusList"))
                            requiredPeerReviewStatuses = RisActionParams["PeerReviewStatusList"].Split(',').ToList();
                        else
                            requiredPeerReviewStatuses.Add(GUIConfiguration.getInstance().PeerReviewRequiredStatusKey.ToString());
                        // A different linked report discards the old list and resets the tracked
                        // LINKED_ID.
                        if (mCurrentLinkedID != dsc.ppsDetail.PPS[0].LINKED_ID)
                        {
                            mCurrentLinkedID = dsc.ppsDetail.PPS[0].LINKED_ID;
                            mLinkedStudies = dsc.reportDetail.PEER_REVIEW
                                .Cast<ReportDetail.PEER_REVIEWRow>()
                                .Where(row => (!row.IsPPS_KEYNull() && requiredPeerReviewStatuses.Select(status => status.Trim()).Contains(row.STATUS_KEY.ToString())))
                                .Select(row => row.PPS_KEY)
                                .ToList();

                        }
                        else
                        {
                            // Same report: a study whose status has left the required set is
                            // removed, and a newly qualifying study is appended at the end; keys
                            // with a null PPS_KEY are ignored.
                            foreach (ReportDetail.PEER_REVIEWRow row in dsc.reportDetail.PEER_REVIEW)
                            {
                                if (!row.IsPPS_KEYNull())
                                {
                                    if (!requiredPeerReviewStatuses.Select(status => status.Trim()).Contains(row.STATUS_KEY.ToString()))
                                    {
                                        if (mLinkedStudies.Contains(row.PPS_KEY))
                                            mLinkedStudies.Remove(row.PPS_KEY);
                                    }
                                    else
                                    {
                                        if (!mLinkedStudies.Contains(row.PPS_KEY))
                                            mLinkedStudies.Add(row.PPS_KEY);
                                    }
                                }
                            }

                        }
                    }
                }
            }
        }
        /// <summary>
        /// Keeps only peer review rows whose AD_HOC flag matches how the form was opened: "Y" rows
        /// when PeerReviewNow is true, "N" rows otherwise. Example: rows flagged Y, N and N with no
        /// PeerReviewNow leave the two N rows. The loop walks backwards so removals do not skip
        /// rows.
        /// </summary>
        private void handleAddHocStudies(DataSetContainer dsc)
        {
            string PRNow = "N";
            if (RisActionParams.ContainsKey("PeerReviewNow") && RisActionParams["PeerReviewNow"].ToLower() == "true")
            {
                PRNow = "Y";
            }
            for (int ndx = dsc.reportDetail.PEER_REVIEW.Count - 1; ndx >= 0; ndx--)
            {
                if (dsc.reportDetail.PEER_REVIEW[ndx].AD_HOC != PRNow)
                {
                    dsc.reportDetail.PEER_REVIEW.Rows.RemoveAt(ndx);
                }
            }
        }
        /// <summary>
        /// Clicks Previous only for this form and only when the button is enabled, for example not
        /// while Peer Review Now has disabled it.
        /// </summary>
        private void ContextAwarePeerReview_DoPrevious(object sender, EventArgs e)
        {
            if (sender == this)
            {
                if (btnPrevious.Enabled == true)
                {
                    btnPrevious.PerformClick();
                }
            }
        }
        /// <summary>
        /// Same as DoPrevious, for the Next button.
        /// </summary>
        private void ContextAwarePeerReview_DoNext(object sender, EventArgs e)
        {
            if (sender == this)
            {
                if (btnNext.Enabled == true)
                {
                    btnNext.PerformClick();
                }
            }
        }
        /// <summary>
        /// When a resize leaves the splitter past the container height, it is pulled back so Panel2
        /// keeps its minimum size. With the designer's minimum of 50, a height of 200 and a
        /// distance of 250 gives 150. A failing setter is logged and not rethrown.
        /// </summary>
        private void splitContainer2_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                if (splitContainer2.SplitterDistance > splitContainer2.Height)
                {
                    splitContainer2.SplitterDistance = splitContainer2.Height - splitContainer2.Panel2MinSize;
                }
            }
            catch (Exception ex)
            {
                perfLogger.Error(ex.ToString() + "Layout Problem");
            }
        }
        /// <summary>
        /// When a different person verified the signature, restores the original user's network
        /// credentials and authorization, overrides the worklist data lock for the context's
        /// worklist and status, and clears the flag so Form_Enter and Form_Leave stop swapping.
        /// Reporting files for the PPS are removed in every case.
        /// </summary>
        private void ContextAwarePeerReview_OnDataClosed(object sender, EventArgs e)
        {
            Logger.Log(100545m);

            //If the password was different then the person that logged in at the start
            //then we need to change back to the correct creditentials
            if (mHasCredentialsChanged == true && aSignatureControl != null && aSignatureControl.SignatureVerfied == true)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.Register(this, aSignatureControl.OriginalPersonKey);
                    LockResult lResult = ((ServiceWse)Velneto.LandeTor.Datastore.RISDataStore.getInstance()).OverrideWLDataLock(CurrentContext.SiteWorklistKey, CurrentContext.StatusKey);
                    mHasCredentialsChanged = false;
                }
            }
            Velneto.LandeTor.ReportingController.ReportingDirector.getInstance().RemoveReportingFiles(CurrentContext.PPSKEY.ToString());
        }
        /// <summary>
        /// Activated registers this same TabChanged handler again the next time the form is
        /// activated.
        /// </summary>
        private void ContextAwarePeerReview_OnDataClosing(object sender, EventArgs e)
        {
            Logger.Log(100546m);
            //remove the refreshing of the datawindow container
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }
        }
        /// <summary>
        /// Retitles the form with the patient identifier through the translated format. Once the
        /// form has loaded, it reruns the Activated logic so the linked-study button and event
        /// registrations follow the new context, then switches recording off again.
        /// </summary>
        private void ContextAwarePeerReview_OnContextChanged(RISContext aContext)
        {
            Logger.Log(100548m);
            DataSetContainer psDSC = CurrentContext.DSC;
            string fmt = GUIIntercept.ApplyTranslation("Peer Review: {0}");

            this.Text = string.Format(fmt, CurrentContext.PatientIdentifier);
            
            if (mFormLoaded == true)
            {
                ContextAwarePeerReview_Activated(this, null);
                contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;
            }
        }
		    
        /// <summary>
        /// Runs before the button's action and stops the form from closing automatically on save,
        /// so it stays open for the next linked study. OnAction and DataCommitFailed set it back.
        /// </summary>
        private void btnNextLinkedStudy_PreAction(object sender, System.EventArgs e)
        {
            CloseStudyOnSaveAutomatically = false;
        }
        /// <summary>
        /// Closes the current data, then takes the key after the current study in mLinkedStudies,
        /// wrapping from last to first; if the current study is not in the list, index 0 is used.
        /// Example: list [10, 11, 12] with current 12 picks 10. The patient history row for that
        /// key becomes the new CurrentContext; if no row is found, the context is left as it was.
        /// </summary>
        private void btnNextLinkedStudy_OnAction(object sender, System.EventArgs e)
        {
            GuiHelper.HideWithLoadingScreen(this);
            // Must be set before CloseData and the reload, so BeforeGetData and InvokeWSMethod
            // treat this load as navigation.
            mLoadNextLinkedStudy = true;
            CloseData();
            CloseStudyOnSaveAutomatically = true;
            int newStudyNdx = 0;
            int currentStudyNdx = mLinkedStudies.IndexOf(mCurrentStudy);
            if (currentStudyNdx != -1)
            {
                if (currentStudyNdx == mLinkedStudies.Count - 1) newStudyNdx = 0; else newStudyNdx = currentStudyNdx + 1;
            }
            decimal newPPSKEY = mLinkedStudies[newStudyNdx];
            DataRow foundRow = mPatientHistoryControl.GetRowByPPSKey(newPPSKEY);
            if (foundRow != null)
            {
                // Data window controls are cleared before the context is replaced.
                ClearDWControls();
                CurrentContext = RISContext.CreateContextFromWLRow(foundRow);
            }
            GuiHelper.RemoveLoadingScreen(this);
        }
        /// <summary>
        /// Restores automatic close-on-save when a save fails after the linked-study PreAction
        /// turned it off.
        /// </summary>
        private void ContextAwarePeerReview_DataCommitFailed(object sender, EventArgs e)
        {
            CloseStudyOnSaveAutomatically = true;
        }
        /// <summary>
        /// Marks the form as loaded so later context changes rerun the Activated logic.
        /// </summary>
        private void ContextAwarePeerReview_Load(object sender, EventArgs e)
        {
            contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;
            mFormLoaded = true;
            Logger.Log(100542m, "Loading Finished:" + DateTime.Now.TimeOfDay);
        }
        /// <summary>
        /// Shows the linked-study button only when more than one study is queued. Next and Previous
        /// are disabled whenever the PeerReviewNow key is present, whatever its value. The
        /// TabChanged and reporting director handlers are registered on each activation and removed
        /// in Deactivate.
        /// </summary>
        private void ContextAwarePeerReview_Activated(object sender, EventArgs e)
        {
            Logger.Log(100549m);
            btnNextLinkedStudy.Visible = btnNextLinkedStudy.Enabled = mLinkedStudies.Count > 1;
            if (RisActionParams.ContainsKey("PeerReviewNow"))
            {
                btnNext.Enabled = false;
                btnPrevious.Enabled = false;
            }
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged)); 
            EventHelper.RegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "OKReportEvent", new EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.RegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.RegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.RegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
            // In right-to-left layout the recorder panel is docked on the right instead of the
            // left.
            if (RightToLeftLayout)
            {
                panel2.Dock = DockStyle.Right;
            }
        }
        /// <summary>
        /// A data window tab change reapplies the splitter layout, which collapses the top area for
        /// the report tab.
        /// </summary>
        private void mDWCC_TabChanged(object sender, EventArgs e)
        {
            splitContainer2_Resize(sender, null);
        }
        /// <summary>
        /// Reporting events may arrive off the UI thread. BeginInvoke queues the same handler on
        /// the form's thread, where InvokeRequired is false and the else branch clicks the button.
        /// The three handlers below follow the same pattern.
        /// </summary>
        private void ReportingDirector_DoNextReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100550m);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingDirector_DoNextReportEvent), new object[] { sender, e });
            }
            else
                btnNext.DoClick(sender, e);
        }

        private void ReportingDirector_DoPreviousReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100551m);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(ReportingDirector_DoPreviousReportEvent), new object[] { sender, e });
            }
            else
                btnPrevious.DoClick(sender, e);
        }

        private void reportingControl_DoOKReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100557m);

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoOKReportEvent), new object[] { sender, e });
            }
            else
                btnOk.DoClick(sender, e);
        }

        private void reportingControl_DoCancelReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100559m);

            if (this.InvokeRequired)
            {
                // Unlike the other three forwarders, the click is raised with this form as the
                // sender.
                this.BeginInvoke(new EventHandler(reportingControl_DoCancelReportEvent), new object[] { sender, e });
            }
            else
                btnCancel.DoClick(this, e);
        }
        /// <summary>
        /// Clears the reporting director's active document, removes the handlers Activated added
        /// and removes the SizeChanged handler. Dispose also calls it.
        /// </summary>
        private void ContextAwarePeerReview_Deactivate(object sender, EventArgs e)
        {
            Logger.Log(100562m);
            Velneto.LandeTor.ReportingController.ReportingDirector.getInstance().SetActiveDocument(null);
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }
            splitContainer2.SizeChanged -= new EventHandler(splitContainer2_SizeChanged);
            EventHelper.UnRegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.UnRegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "OKReportEvent", new EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.UnRegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.UnRegisterEvent(typeof(Velneto.LandeTor.ReportingController.ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
        }
        /// <summary>
        /// Decides whether a shell request for aContext should be handled by this form. With
        /// ContextMember set (PPSKEY in the designer), that property is read by reflection from
        /// both contexts and compared, and a null aContext leaves the result false. A match is then
        /// forced when aContext's PPS key appears in LINKED_REPORT or both contexts share a
        /// non-zero LinkedID. The result must also pass the base check.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            // Check required ContextMember only and ignore aCompareCriteria
            // This form should only need to compare against the ContextMember, but aCompareCriteria is passed 
            // in by a default handler.
            PropertyInfo lPInfo = null;
            bool isMatched = true;

            // An empty ContextMember leaves lPInfo null and isMatched true, so only the base check
            // decides.
            if (ContextMember != "")
            {
                lPInfo = typeof(RISContext).GetProperty(ContextMember);
            }
            if (lPInfo != null)
            {
                isMatched = false;    // Used to be true, so clicking outside the form would not trigger tab changes

                if (aContext != null)
                {
                    object lhs = lPInfo.GetValue(mContext, null);
                    object rhs = lPInfo.GetValue(aContext, null);

                    isMatched = lhs.Equals(rhs);
                }

                // For linked studies: do not fire OnContextChanged (BeginnerLabExpHandler & ContextAware.cs).
                // This allows linked studies to remain in a single tab.
                if (aContext != null)
                {
                    // Rows.Contains searches by the table's primary key.
                    if (this.mContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(aContext.PPSKEY))
                    {
                        isMatched = true;
                    }
                    else if (this.mContext.LinkedID != 0 && this.mContext.LinkedID == aContext.LinkedID)
                    {
                        isMatched = true;
                    }
                    else
                    {
                        //don't have the row in LINKED_REPORT yet. So we may get a new PPSKEY from the changes browser selection
                        //need to add the row into the mContext.DSC.
                        // this snippet was added as part of the changes needed for PH drop down. If a PPSKEY change is needed,earlier code was just looking for the pps key in the LINKED_REPORT and if not found
                        // was not making a call to KCS. PH drop down needs to make this decision on the fly based on the selection from the drop down.
                        for (int rowIndex = 0; rowIndex < this.mContext.DSC.ppsDetail.LINKED_REPORT.Count; ++rowIndex)
                        {
                            // Added rows have no Original version and deleted rows have no Current
                            // version, so each case reads the version it has. Rows other than
                            // added ones are compared on Original, so an edited row still matches
                            // its old key.
                            if (this.mContext.DSC.ppsDetail.LINKED_REPORT[rowIndex].RowState == DataRowState.Added)
                            {
                                if (this.mContext.DSC.ppsDetail.LINKED_REPORT[rowIndex]["PPS_KEY", DataRowVersion.Current].Equals(aContext.PPSKEY))
                                {
                                    isMatched = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (this.mContext.DSC.ppsDetail.LINKED_REPORT[rowIndex]["PPS_KEY", DataRowVersion.Original].Equals(aContext.PPSKEY))
                                {
                                    isMatched = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return base.MatchesRISShellRequest(aCompareCriteria) && isMatched;
        }

        /// <summary>
        /// Stores the user's splitter position as a fraction of container height; a distance of 150
        /// in a 300 px container stores 0.5. Moves made by code raise mIgnoreSplitterReportTab and
        /// are not stored, and a position equal to the stored ratio is not written again.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            double mRadiologistDatawindowHeight = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            if (!mIgnoreSplitterReportTab && !(mRadiologistDatawindowHeight * splitContainer2.Size.Height == splitContainer2.SplitterDistance))
            {
                mRadiologistDatawindowHeight = (double)splitContainer2.SplitterDistance / (double)splitContainer2.Size.Height;
                UserPreferenceContainer.getInstance().RadiologistDatawindowHeight = mRadiologistDatawindowHeight;
            }
        }

        /// <summary>
        /// Applies the stored layout. When the selected data window tab's text contains the
        /// configured report tab name, the splitter is collapsed to 0. Otherwise it is set to the
        /// saved ratio times the current height: 0.4 × 221 = 88.4, truncated to 88. The flag is
        /// raised around each assignment so SplitterMoved ignores it.
        /// </summary>
        private void splitContainer2_Resize(object sender, EventArgs e)
        {
            try
            {
                if (dataWindowContainer1 != null && dataWindowContainer1.mDWCC != null)
                {
                    // Reaches three levels into the container's controls to find the tab control;
                    // a missing level throws and is logged by the outer catch.
                    Control control = dataWindowContainer1.mDWCC.Controls[0].Controls[0].Controls[0];
                    if (control is DataWindow.DataWindowBase.CustomControls.MnemonicTabControl)
                    {
                        if (((DataWindow.DataWindowBase.CustomControls.MnemonicTabControl)control).SelectedTab != null)
                        {
                            if (((DataWindow.DataWindowBase.CustomControls.MnemonicTabControl)control).SelectedTab.Text.IndexOf(Velneto.LandeTor.r2Common.Utils.GUIConfiguration.getInstance().ReportDataWindowTabName) > -1)
                            {
                                mIgnoreSplitterReportTab = true;
                                try
                                {
                                    // The inner catch makes sure the flag is reset even if the
                                    // setter throws.
                                    splitContainer2.SplitterDistance = 0;
                                }
                                catch (Exception ex)
                                {
                                    perfLogger.Error(ex.ToString() + "Layout Problem");
                                }
                                mIgnoreSplitterReportTab = false;
                                return;
                            }
                        }
                    }
                }
                double mRadiologistDatawindowHeight = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
                if (!(mRadiologistDatawindowHeight * splitContainer2.Size.Height == splitContainer2.SplitterDistance))
                {
                    mIgnoreSplitterReportTab = true;
                    try
                    {
                        splitContainer2.SplitterDistance = (int)(mRadiologistDatawindowHeight * splitContainer2.Size.Height);
                    }
                    catch (Exception ex)
                    {
                        perfLogger.Error(ex.ToString() + "Layout Problem");
                    }
                    mIgnoreSplitterReportTab = false;
                }
            }
            catch (Exception ex)
            {
                UniqueLayout.UniqueLayoutManager.SavingLayoutLogger.Error(string.Format("splitContainer2_Resize failed - message: {0}", ex.Message));
                UniqueLayout.UniqueLayoutManager.SavingLayoutLogger.Error(string.Format("splitContainer2_Resize failed - Stack Trace: {0}", ex.StackTrace));
            }
        }

        /// <summary>
        /// When another person verified the signature, leaving the form switches network
        /// credentials and authorization back to the original user; Form_Enter switches them to the
        /// signer again.
        /// </summary>
        public override void Form_Leave(object sender, EventArgs e)
        {
            //If the password was different then the person that logged in at the start
            //then we need to change back to the original creditentials
            if (mHasCredentialsChanged == true && aSignatureControl != null && aSignatureControl.SignatureVerfied == true)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.OriginalPersonKey);
                }
            }
        }

        public override void Form_Enter(object sender, System.EventArgs e)
        {
            //If the Passwords are different we must change the general credentials to match the original person
            //This is so network operations are carried out as the correct person.
            if (mHasCredentialsChanged == true && aSignatureControl != null && aSignatureControl.SignatureVerfied == true)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.SignaturePersonKey);
                }
            }
        }

        /// <summary>
        /// The overridden version contains the flag specific to this Form.
        /// </summary>
        public static new List<string> GetListOfFlags()
        {
            List<string> flags = ContextAwareForm.GetListOfFlags();
            flags.Add("AutoPACSSync");
            return flags;
        }

        /// <summary>
        /// Fetches the PersonResource lookup table by its data set name and returns the PERSON_KEY
        /// for the resource key, or -1 when no row has that key. The new PersonResource instance is
        /// used only for its DataSetName.
        /// </summary>
        private decimal ConvertToPersonKey(decimal resourceKey)
        {
            PersonResource resourceIDTable = new PersonResource();
            resourceIDTable = (PersonResource)RISDataStore.getInstance().getLookupTable(resourceIDTable.DataSetName);

            PersonResource.RESOURCE_IDRow selectedRow = resourceIDTable.RESOURCE_ID.FindByRESOURCE_ID_KEY(resourceKey);
            if (selectedRow != null)
            {
                return selectedRow.PERSON_KEY;
            }
            return -1;
        }

        /// <summary>
        /// Unregisters the events the constructor registered, disposes the controls in the
        /// reporting proxy's target container and detaches it, then runs the Deactivate cleanup
        /// before disposing components and the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Mono disposes a closed MDI child twice (on close and again from its MDI client).
            if (IsDisposed)
            {
                return;
            }
            Logger.Log(100544m);
            EventHelper.UnRegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwarePeerReview_OnContextChanged));
            EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.UnRegisterEvent(this, "OnDataClosing", new EventHandler(ContextAwarePeerReview_OnDataClosing));
            EventHelper.UnRegisterEvent(this, "OnDataClosed", new EventHandler(ContextAwarePeerReview_OnDataClosed));
            DataWindow.DataWindowBase.DWHelpers.ControlHelper.ClearControlsWithDispose(((ContextAwareDWContainer)reportingHelperDataWindowProxy1.Target).Controls);
            reportingHelperDataWindowProxy1.Target = null;
            ContextAwarePeerReview_Deactivate(this, null);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds a horizontal split with the data window on top and, in the lower panel, the
        /// button bar, PDF viewer, hidden reporting proxy and hidden sound player. Buttons flow
        /// right to left so Close is rightmost. Save, Next, Previous and the linked-study button
        /// all use reportPeerReviewed, and the form loads with getPeerReviewDetails keyed on
        /// PPSKEY.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(ContextAwarePeerReview));
            ultraPopupControlContainer1 = new Infragistics.Win.Misc.UltraPopupControlContainer(components);
            splitContainer2 = new System.Windows.Forms.SplitContainer();
            dataWindowContainer1 = new ContextAwareDWContainer();
            panel1 = new System.Windows.Forms.Panel();
            panel2 = new System.Windows.Forms.Panel();
            soundRecorderRemote1 = new SoundRecorderRemote();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            btnOk = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            btnNext = new WebServiceActionButton();
            btnPrevious = new WebServiceActionButton();
            btnNextLinkedStudy = new WebServiceActionButton();
            contextAwarePDFViewer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwarePDFViewer();
            reportingHelperDataWindowProxy1 = new ReportingHelperDataWindowProxy();
            contextAwareSoundPlayer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareSoundPlayer();
            ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(components);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False; 
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            // 
            // _RISFormUnpinnedTabAreaBottom
            // 
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 449);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(816, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(816, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(816, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 449);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 449);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Size = new System.Drawing.Size(816, 77);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(816, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(816, 95);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 421);
            this.windowDockingArea3.Size = new System.Drawing.Size(816, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(816, 23);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Size = new System.Drawing.Size(816, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 321);
            this.windowDockingArea2.Size = new System.Drawing.Size(816, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(816, 95);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(816, 23);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 100);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.dataWindowContainer1);
            this.splitContainer2.Panel2.Controls.Add(this.panel1);
            this.splitContainer2.Panel2.Controls.Add(this.contextAwarePDFViewer1);
            this.splitContainer2.Panel2.Controls.Add(this.reportingHelperDataWindowProxy1);
            this.splitContainer2.Panel2.Controls.Add(this.contextAwareSoundPlayer1);
            this.splitContainer2.Panel2MinSize = 50;
            this.splitContainer2.Size = new System.Drawing.Size(816, 221);
            this.splitContainer2.SplitterDistance = 192;
            this.splitContainer2.TabIndex = 11;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.Resize += new System.EventHandler(this.splitContainer2_Resize);
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "PeerReview";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(816, 192);
            this.dataWindowContainer1.TabIndex = 2;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(panel2);
            this.panel1.Controls.Add(flowLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 14);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(816, 36);
            this.panel1.TabIndex = 20;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.soundRecorderRemote1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(306, 36);
            this.panel2.TabIndex = 5;
            // 
            // soundRecorderRemote1
            // 
            this.soundRecorderRemote1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.soundRecorderRemote1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.soundRecorderRemote1.BackColor = System.Drawing.Color.Transparent;
            this.soundRecorderRemote1.DictationControl = null;
            this.soundRecorderRemote1.Location = new System.Drawing.Point(7, 1);
            this.soundRecorderRemote1.Name = "soundRecorderRemote1";
            this.soundRecorderRemote1.Size = new System.Drawing.Size(292, 35);
            this.soundRecorderRemote1.TabIndex = 16;
            this.soundRecorderRemote1.Visible = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.flowLayoutPanel1.Controls.Add(this.btnCancel);
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Controls.Add(this.btnNextLinkedStudy);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(500, 39);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(816, 39);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI.PPS.PeerReview.OpenForm";
            this.btnCancel.ActionSucceeded = true;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.AsyncSave = false;
            this.btnCancel.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.DisplayText = "&Close";
            this.btnCancel.FitWidthToText = false;
            this.btnCancel.Location = new System.Drawing.Point(741, 0);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.ParentContextForm = this;
            this.btnCancel.ParentControl = this;
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 7;
            // 
            // btnOk
            // 
            this.btnOk.AccessibleName = "UI.PPS.PeerReview.Buttons.OK";
            this.btnOk.ActionSucceeded = true;
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.AsyncSave = false;
            this.btnOk.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.DisplayText = "&Save";
            this.btnOk.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("btnOk.ExtraSaveArgs")));
            this.btnOk.FitWidthToText = false;
            this.btnOk.ForceSave = false;
            this.btnOk.Location = new System.Drawing.Point(661, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnOk.Name = "btnOk";
            this.btnOk.ParentContextForm = this;
            this.btnOk.ParentControl = this;
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 6;
            this.btnOk.WebServiceMethod = "reportPeerReviewed";
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.PPS.PeerReview.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(581, 0);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 5;
            this.btnNext.WebServiceMethod = "reportPeerReviewed";
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.PPS.PeerReview.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(501, 0);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 5;
            this.btnPrevious.WebServiceMethod = "reportPeerReviewed";
            // 
            // btnNextLinkedStudy
            // 
            this.btnNextLinkedStudy.AccessibleName = "UI.PPS.PeerReview.Buttons.Next";
            this.btnNextLinkedStudy.ActionSucceeded = true;
            this.btnNextLinkedStudy.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnNextLinkedStudy.AsyncSave = false;
            this.btnNextLinkedStudy.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNextLinkedStudy.BackgroundImage")));
            this.btnNextLinkedStudy.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNextLinkedStudy.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNextLinkedStudy.DisplayText = "Next Study For This Report";
            this.btnNextLinkedStudy.FitWidthToText = false;
            this.btnNextLinkedStudy.ForceSave = false;
            this.btnNextLinkedStudy.Location = new System.Drawing.Point(251, 0);
            this.btnNextLinkedStudy.Margin = new System.Windows.Forms.Padding(0, 0, 50, 0);
            this.btnNextLinkedStudy.Name = "btnNextLinkedStudy";
            this.btnNextLinkedStudy.ParentContextForm = this;
            this.btnNextLinkedStudy.ParentControl = this;
            this.btnNextLinkedStudy.Size = new System.Drawing.Size(200, 25);
            this.btnNextLinkedStudy.TabIndex = 5;
            this.btnNextLinkedStudy.WebServiceMethod = "reportPeerReviewed";
            this.btnNextLinkedStudy.OnAction += new System.EventHandler(this.btnNextLinkedStudy_OnAction);
            this.btnNextLinkedStudy.PreAction += new System.EventHandler(this.btnNextLinkedStudy_PreAction);
            // 
            // contextAwarePDFViewer1
            // 
            this.contextAwarePDFViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwarePDFViewer1.Location = new System.Drawing.Point(0, 0);
            this.contextAwarePDFViewer1.Name = "contextAwarePDFViewer1";
            this.contextAwarePDFViewer1.ParentContextForm = null;
            this.contextAwarePDFViewer1.ParentControl = null;
            this.contextAwarePDFViewer1.Size = new System.Drawing.Size(816, 50);
            this.contextAwarePDFViewer1.TabIndex = 19;
            // 
            // reportingHelperDataWindowProxy1
            // 
            this.reportingHelperDataWindowProxy1.DataWindowName = "";
            this.reportingHelperDataWindowProxy1.HasChanges = false;
            this.reportingHelperDataWindowProxy1.Location = new System.Drawing.Point(337, 3);
            this.reportingHelperDataWindowProxy1.MaximumSize = new System.Drawing.Size(117, 19);
            this.reportingHelperDataWindowProxy1.MinimumSize = new System.Drawing.Size(117, 19);
            this.reportingHelperDataWindowProxy1.Name = "reportingHelperDataWindowProxy1";
            this.reportingHelperDataWindowProxy1.Size = new System.Drawing.Size(117, 19);
            this.reportingHelperDataWindowProxy1.TabIndex = 3;
            this.reportingHelperDataWindowProxy1.Target = null;
            this.reportingHelperDataWindowProxy1.Visible = false;
            // 
            // contextAwareSoundPlayer1
            // 
            this.contextAwareSoundPlayer1.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.contextAwareSoundPlayer1.AutoSize = true;
            this.contextAwareSoundPlayer1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.contextAwareSoundPlayer1.InteractiveEnabled = true;
            this.contextAwareSoundPlayer1.Location = new System.Drawing.Point(863, -17);
            this.contextAwareSoundPlayer1.Name = "contextAwareSoundPlayer1";
            this.contextAwareSoundPlayer1.ParentContextForm = this;
            this.contextAwareSoundPlayer1.ParentControl = this;
            this.contextAwareSoundPlayer1.Size = new System.Drawing.Size(280, 90);
            this.contextAwareSoundPlayer1.TabIndex = 12;
            this.contextAwareSoundPlayer1.Visible = false;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ContextAwarePeerReview
            // 
            this.AccessibleName = "UI.PPS.PeerReview.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(816, 449);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.splitContainer2);
            this.Name = "ContextAwarePeerReview";
            this.Text = "ContextAwarePeerReview";
            this.WebServiceMethod = "getPeerReviewDetails";
            this.OnContextChanged += new ContextChanged(this.ContextAwarePeerReview_OnContextChanged);
            this.OnDataClosing += new System.EventHandler(this.ContextAwarePeerReview_OnDataClosing);
            this.OnDataClosed += new System.EventHandler(this.ContextAwarePeerReview_OnDataClosed);
            this.DataCommitFailed += new System.EventHandler(this.ContextAwarePeerReview_DataCommitFailed);
            this.Activated += new System.EventHandler(this.ContextAwarePeerReview_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwarePeerReview_Deactivate);
            this.Load += new System.EventHandler(this.ContextAwarePeerReview_Load);
            this.Enter += new System.EventHandler(this.Form_Enter);
            this.Leave += new System.EventHandler(this.Form_Leave);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.splitContainer2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);
        }


    }
}
