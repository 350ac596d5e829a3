/*
 * Opens a screen as a tab in the shell. If a tab of the requested type already exists, it is
 * brought to the foreground. Otherwise the form is built by the form factory, configured from the
 * action arguments, and checked against several conditions: reporting mode, integration, row
 * selection, an open link manager, signatures and required tools. Worklist data is locked before
 * the form is initialized and shown. Initialize must run first to parse the arguments; DoAction
 * then moves to the UI thread and runs InvokeDoAction. The static CheckAndGetLock and
 * LockMultiContext methods do the locking, and the InvokeDone event reports the resulting form.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Collections;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.QA;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Document;
using Velneto.LandeTor.UI.Main_Components.LinkStudies;
using Velneto.LandeTor.UI.Main_Components.RISShell.NavigationBar;
using Velneto.LandeTor.UI.Main_Components.RISShell.Nav_Bars___New.Control;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Main_Components.WorkList;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Base.Signature;
using System.Threading;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;
using Velneto.LandeTor.r2Common.Logging;
using log4net;
using System.Linq;
using Utils.MessageBoxExLib;

namespace Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions
{
    /// <summary>
    /// Checks to see if passed tab type window is already cached. If so, it focuses the window, if not 
    /// creates a new tab and launches the window there and focuses it.
    /// Required Parameters:  Not a parameterized RIS Action
    /// </summary>
    public class TabFocusOrCreate : WorklistRelatedShellActionBase
    {
       
        #region properties


        // mTabType: the type of cached form being focused or created.
        private string mTabType = "";

        // mPullContextFromShell = true, the action being performed may need to get the current selection information
        private bool mPullContextFromShell = false;
        /// <summary>
        /// Context given through the constructor or DoAction(RISContext). InvokeDoAction starts
        /// from it, but it can be replaced by the shell's current context when pulling from the
        /// shell.
        /// </summary>
        private RISContext mContext = null;

        /// <summary>
        /// When true, a signature verification dialog is shown before the form is created. Cancel
        /// or Ignore in that dialog aborts the action.
        /// </summary>
        private bool mSignatureRequired = false;
        /// <summary>
        /// Only matters together with mPullContextFromShell. When both are true, the shell's
        /// current context replaces mContext as the context to open.
        /// </summary>
        private bool mCalledFromRISActionButton = false;
        
        /// <summary>
        /// When true, the signature prompt is skipped and CheckAndGetLock takes no lock but marks
        /// the form ReadOnly and returns true.
        /// </summary>
        public bool mViewOnly = false;
        /// <summary>
        /// Makes the form ReadOnly when it is configured. CheckAndGetLock then leaves ReadOnly
        /// alone instead of resetting it to false.
        /// </summary>
        public bool mSemiViewOnly = false;
        /// <summary>
        /// Stays -1 unless a "RisActionKey" argument is given. It is copied to the form and used as
        /// the action key of the form-load performance record.
        /// </summary>
        public decimal mRisActionKey = -1;
        /// <summary>
        /// When not empty, it is copied to the form and to each control whose immediate base type
        /// is DWContainer.
        /// </summary>
        public string mBackgroundThreadName = string.Empty;

        public string mSender = ""; //ViewHelperBaseLowLevel where the RIS Action was attempted.


        //We only want to load pt hist data if user selects the action (not on reload of RISShell)
        //Patient Details DW is persistent through all screens, so we dont want to constantly reload Grids/Figure graphs
        private bool mLoadPatientHistory = true;
        /// <summary>
        /// The argument dictionary is held by reference. Initialize removes the credential and
        /// ApplySignatureOnNext entries from it before it is handed to the form as RisActionParams
        /// and to the form's own Initialize.
        /// </summary>
        private Dictionary<string, string> mArgs = null;

        //For Running an autoClick Action after TabFocusOrCreate, while apply the PINaName
        private bool bApplySignatureOnNext = false;
        /// <summary>
        /// Filled only when ApplySignatureOnNext is true. These values are then applied to the
        /// form's signature control instead of prompting the user.
        /// </summary>
        private string mUserName = string.Empty;
        private string mPassword = string.Empty;

        // Title to set for the Form (e.g. Documentation: Pt 22341516)
        private string mTitle = string.Empty;

        /// <summary>
        /// With mMultiContexts, this allows multiple selected rows and switches locking to one lock
        /// per context. It also sets the shell's IsDocumentTogether flag.
        /// </summary>
        private bool mDocumentTogether = false;
        /// <summary>
        /// Copied to HidePrimaryStudyForm when the created form is a
        /// ContextAwareDocumentationTogether.
        /// </summary>
        private bool mDocumentTogetherHidePrimaryStudyForm = false;
        /// <summary>
        /// Defaults to true and is changed only by DoAction(bool). It is copied to the form's
        /// bDoGetData. When it is false, a documentation-together form also unregisters its DW tab
        /// loading.
        /// </summary>
        private bool mDoGetData = true;
        /// <summary>
        /// Either this flag or mDocumentTogether makes the shell run in multi-context mode for this
        /// action.
        /// </summary>
        private bool mMultiContexts = false;
        private bool? mShowNavBar = null; //not required, if passed dont override. If not passed, use workstation setting

        /// <summary>
        /// Passed to the lock check, which then does not offer the read-only choice to the user. If
        /// the single-context lock fails, a StudyLockedException is thrown instead of returning
        /// quietly.
        /// </summary>
        private bool mExternalActivation = false;

        // if auto redirect happens for ris vs pacs screens, then mTabType(the current workslit tab from which the IRA is being called) may be different from the tab which was actually opened(the screen which is going to open is not the screen that the IRA is associated with, its based on the auto redirect action parameter). This parameter is used to log the performance statistics properly in such cases.
        // This is also used for GotoRisPacsComparisonForm
        private string mAutoRedirectAction = string.Empty;

        /// <summary>
        /// Set as the WorklistName of the patient history control on the form, when the form has
        /// one.
        /// </summary>
        private string mPatientHistoryName = string.Empty;

        // VER-31780, not to get procedures from PPS
        private bool mRetrieveOrderedProcedureItems = true;

        // VER-23610 - Open for editing an approved version of a report
        private bool mRevertLastReportVersion = false;

        /// <summary>
        /// Raised after a tab was created or focused. The form it carries may already be disposed
        /// if locking failed or the form was discarded during setup.
        /// </summary>
        public event InvokeDoneHandler InvokeDone;

        /// <summary>
        /// Timing log4net logger to override the "PerformanceLog.main" logger in GetDetailedReport.cs
        /// </summary>
        public static readonly log4net.ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");
         
        #endregion

        #region Constructor

        /// <summary>
        /// Leaves mContext null, so the context comes from DoAction(RISContext) or from the shell's
        /// selection.
        /// </summary>
        public TabFocusOrCreate() { }
        /// <summary>
        /// Besides storing the context, this sets it as the shell's CurrentContext, so later pulls
        /// from the shell see it.
        /// </summary>
        public TabFocusOrCreate(RISContext aContext)
            : this()
        {
            mContext = aContext;
            RISShellView.getInstance().CurrentContext = aContext;
        }
        #endregion

        #region Implementations

        /// <summary>
        /// Carries the form that InvokeDoAction created or brought forward.
        /// </summary>
        public class InvokeDoneEventArgs : EventArgs
        {
            public RISForm RisFormLoaded;

            public InvokeDoneEventArgs(RISForm wRisForm)
            {
                RisFormLoaded = wRisForm;
            }
        }

        public delegate void InvokeDoneHandler(object sender, InvokeDoneEventArgs e);

        /// <summary>
        /// Fills the fields from the action arguments. Most flags are true only when their value
        /// equals "true" in any case, and a missing key keeps the default. For example,
        /// {"Tab":"Diagnose","ReadOnly":"TRUE"} sets mTabType to "Diagnose" and mViewOnly to true.
        /// ApplySignatureOnNext and RevertLastReportVersion use Boolean.Parse, and RisActionKey
        /// uses decimal.Parse, so malformed values throw. A missing "Tab" key throws before
        /// anything else is read.
        /// </summary>
        public override void Initialize(Dictionary<string, string> aArgs)
        {
            Logger.Log(100760);
            // The static container name is cleared on each call so a value from an earlier action
            // does not carry over. It is set below only when "DWCName" is given, and cleared again
            // right after the form's Initialize.
            ContextAwareDWContainer.mRisActionDWContainerName = String.Empty;
            mArgs = aArgs;

            if (aArgs.ContainsKey("Tab"))
            {
                mTabType = aArgs["Tab"];
                mPullContextFromShell = aArgs.ContainsKey("PullContextFromShell") && aArgs["PullContextFromShell"].ToLower() == "true";
                mSignatureRequired = aArgs.ContainsKey("SignatureRequired") && aArgs["SignatureRequired"].ToLower() == "true";
                mCalledFromRISActionButton = aArgs.ContainsKey("ThisIsBeingCalledFromRISActionButtonInSideADataWindow") && aArgs["ThisIsBeingCalledFromRISActionButtonInSideADataWindow"].ToLower() == "true";

                if (aArgs.ContainsKey("RisActionKey"))
                {
                    mRisActionKey = decimal.Parse(aArgs["RisActionKey"]);
                }
                if (aArgs.ContainsKey("PatientHistoryName"))
                {
                    mPatientHistoryName = aArgs["PatientHistoryName"];
                }

                // Only "yes" or "no" (any case) set the value. Anything else leaves it null, and
                // the form keeps its own nav bar setting.
                if (aArgs.ContainsKey("ShowNavBar"))
                {
                    if (aArgs["ShowNavBar"].ToLower() == "yes")
                    {
                        mShowNavBar = true;
                    }
                    else if (aArgs["ShowNavBar"].ToLower() == "no")
                    {
                        mShowNavBar = false;
                    }
                }

                if (aArgs.ContainsKey("RetrieveOrderedProcedureItems"))
                {
                    // A present key with any value other than "true" turns retrieval off; an
                    // absent key keeps it on.
                    mRetrieveOrderedProcedureItems = (aArgs["RetrieveOrderedProcedureItems"].ToLower() == "true");
                }

                mViewOnly = aArgs.ContainsKey("ReadOnly") && aArgs["ReadOnly"].ToLower() == "true";
                mSemiViewOnly = aArgs.ContainsKey("SemiReadOnly") && aArgs["SemiReadOnly"].ToLower() == "true";

                // Empty values are ignored, so the field stays string.Empty and no background
                // thread name is passed to the form or its containers.
                if (aArgs.ContainsKey("BackgroundThreadName") && aArgs["BackgroundThreadName"] != String.Empty)
                {
                    mBackgroundThreadName = aArgs["BackgroundThreadName"];
                }

                if (aArgs.ContainsKey("DWCName") && aArgs["DWCName"] != "")
                {
                    ContextAwareDWContainer.mRisActionDWContainerName = aArgs["DWCName"];
                }

                if (aArgs.ContainsKey("Sender") && aArgs["Sender"] != "")
                {
                    mSender = aArgs["Sender"];
                }
                
                // Patient history loading is turned off only by an explicit "false" and stays on
                // otherwise.
                if (aArgs.ContainsKey("LoadPatientHistory") && aArgs["LoadPatientHistory"].ToLower() == "false") mLoadPatientHistory = false;
                if (aArgs.ContainsKey("DocumentTogether") && aArgs["DocumentTogether"].ToLower() == "true")
                {
                    mDocumentTogether = true;
                }

                if (aArgs.ContainsKey("MultiContexts") && aArgs["MultiContexts"].ToLower() == "true")
                {
                    mMultiContexts = true;
                }
                if (aArgs.ContainsKey("HidePrimaryStudyForm") && aArgs["HidePrimaryStudyForm"].ToLower() == "true")
                {
                    mDocumentTogetherHidePrimaryStudyForm = true;
                }

                // These 3 parameters will be added to pass in username and password when it
                // want to open a screen after signature approval
                if (aArgs.ContainsKey("ApplySignatureOnNext"))
                {
                    // When true, the credentials are moved out of the argument dictionary into
                    // fields. ApplySignatureOnNext itself is removed whatever its value, so none
                    // of these entries reach the form's RisActionParams or action string.
                    bApplySignatureOnNext = Boolean.Parse(aArgs["ApplySignatureOnNext"]);
                    if (bApplySignatureOnNext)
                    {
                        if (aArgs.ContainsKey("UserName"))
                        {
                            mUserName = aArgs["UserName"];
                            aArgs.Remove("UserName");
                        }
                        if (aArgs.ContainsKey("Password"))
                        {
                            mPassword = aArgs["Password"];
                            aArgs.Remove("Password");
                        }
                    }
                    aArgs.Remove("ApplySignatureOnNext");
                }

                if (aArgs.ContainsKey("Title"))
                {
                    mTitle = aArgs["Title"].ToString();
                }
                
                if (aArgs.ContainsKey("AutoRedirectAction"))
                {
                    mAutoRedirectAction = aArgs["AutoRedirectAction"].ToString();
                }
                if (aArgs.ContainsKey("RevertLastReportVersion"))
                {
                    mRevertLastReportVersion = Boolean.Parse(aArgs["RevertLastReportVersion"]); 
                }
                // Only "true" or "false" (any case) change the flag. Other values leave the
                // default false.
                if (aArgs.ContainsKey("ExternalActivation"))
                {
                    if (aArgs["ExternalActivation"].ToLower() == "true")
                    {
                        mExternalActivation = true;
                    }
                    else if (aArgs["ExternalActivation"].ToLower() == "false")
                    {
                        mExternalActivation = false;
                    }
                }
                

            }
            else
            {
                // Reached when no "Tab" key exists; no other argument is parsed in that case.
                throw new Exception("TabFocusOrCreate object needs a 'Tab' parameter");
            }
        }


        /// <summary>
        /// Replaces the stored context with the given one, then runs the normal flow.
        /// </summary>
        public override void DoAction(RISContext context)
        {
            mContext = context;
            DoAction();
        }

        /// <summary>
        /// When called off the UI thread, the work is queued with BeginInvoke and the caller
        /// returns before the form opens. On the UI thread it runs synchronously.
        /// </summary>
        public override void DoAction()
        {
            if (RISShellView.getInstance().InvokeRequired)
                RISShellView.getInstance().BeginInvoke(new EventHandler(InvokeDoAction));
            else
                InvokeDoAction(this, null);
        }

        /// <summary>
        /// Stores whether the form should fetch its data, then runs the normal flow.
        /// </summary>
        public override void DoAction(bool bDoGetData)
        {
            mDoGetData = bDoGetData;
            DoAction();
        }


        /// <summary>
        /// Does the actual work on the UI thread. An existing tab of the type is focused. Otherwise
        /// a new form goes through validation, signature handling, locking, initialization and
        /// display, and any failed check returns early. The finally block writes timing logs in
        /// every case, and writes a form-load record only when no early return set skipLogging.
        /// </summary>
        private void InvokeDoAction(object sender, EventArgs e)
        {
            // TickCount gives the elapsed milliseconds for the timing log; the DateTime values
            // bound the form-load record.
            var perfSwInvokeActionStart = Environment.TickCount;
            DateTime perfStartCalcTime = DateTime.Now;
            RISForm loadedForm = null;
            // Set to true on every early return so aborted actions write no form-load record. An
            // exception leaves it false, and a record with an empty screen name is logged.
            bool skipLogging = false;

            try
            {
                Logger.Log(124793, "InvokeDoAction() Entered");

                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info(string.Format("InvokeDoAction started for tab = {0},0", mTabType));
                }
                
                #region check for reporting mode and speciality views being allowed
                bool isSideBySideReportingAvailableForUser = false;
                if (Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.IsSideBySideReportingAvailableForUser())
                    isSideBySideReportingAvailableForUser = true;

                //Check if reporting forms are accessible in this viewer
                bool isReportingForm = new string[] { ContextAwarePresentation.FactoryIdentifier, ContextAwareCreateEditReport.FactoryIdentifier, ContextAwareDiagnose.FactoryIdentifier }.Contains(mTabType);
                // External-reporting users may open those reporting screens only when side-by-side
                // reporting is available to them. Other users may not open the external reporting
                // screen at all.
                if (Velneto.LandeTor.r2Common.Utils.ReportingModeHelper.ExternalReportingUser())
                {
                    if (isReportingForm && !isSideBySideReportingAvailableForUser)
                    {
                        MessageBoxCS.Show("Can't perform this action when using external reporting", "Error", MessageBoxButtons.OK, MessageBoxExIcon.Error);
                        skipLogging = true;
                        return;
                    }
                }
                else if (mTabType.Equals(ContextAwareExternalReportingForm.FactoryIdentifier))
                {
                    //Check if ExternalReporting forms are accessible in this viewer
                    MessageBoxCS.Show("Can't perform this action when using RIS reporting", "Error", MessageBoxButtons.OK, MessageBoxExIcon.Error);
                    skipLogging = true;
                    return;
                }
                #endregion

                // The archive explorer needs the RIS/PACS communication helper to be running.
                if (!RisPacsCommunicationHelper.Instance.HelperStarted() && mTabType.Equals(ContextUnAwareArchiveExplorer.FactoryIdentifier))
                {
                    MessageBoxCS.Show("Can't perform this action in non integrated system", "Error", MessageBoxButtons.OK, MessageBoxExIcon.Error);
                    skipLogging = true;
                    return;
                }


                RISForm prevActiveTab = RISShellView.getInstance().getActiveTabPage();

                // savepoint the worklist form state before calling new forms so we can store/set back once form finishes
                IWorkListViewController prevController = null;
                // The worklist controller is saved so it can be put back into
                // BaseWorkListControl.sWLFormController if the new form is discarded after a
                // failed lock.
                if(prevActiveTab is BaseWorkListForm)
                {
                    prevController = ((BaseWorkListForm)prevActiveTab).WorkListControl.Controller;
                }

                // A non-null result skips every check below and only brings that tab forward.
                RISForm currTab = RISShellView.getInstance().tabExists(mTabType);

                if (currTab == null)
                {
                    // This inherited flag is set before the row-selection checks that follow.
                    bMultiRowsAllowed = mDocumentTogether || mMultiContexts;

                    RISContext pullContext = mContext;

                    List<RISContext> contexts = new List<RISContext>();

                    // A RIS action button inside a data window takes the shell's current context
                    // even when a context was passed in.
                    if (mCalledFromRISActionButton == true && mPullContextFromShell == true)
                        pullContext = RISShellView.getInstance().CurrentContext;

                    // Row checks run only when pulling from the shell with no context yet. The
                    // base check may be waived by AllowNavClickOnNoRowSelected. The final
                    // IsValidRowSelected call dispatches to this class's override, which blocks
                    // viewing the result of the study already open in the active reporting form.
                    if (mPullContextFromShell == true && pullContext == null)
                    {
                        if (!base.IsValidRowSelected() && !AllowNavClickOnNoRowSelected)
                        {
                            skipLogging = true;
                            return;
                        }

                        // The protocol-together screen adds linked contexts to the shell's
                        // CurrentContexts before they are read below.
                        if (mTabType.Equals(ContextAwareProtocolTogether.FactoryIdentifier))
                        {
                            ProtocolUIHelper.addLinkedByProtocolIDContexts(RISShellView.getInstance().CurrentContexts, NavItemLauncher.Instance.LastRISActionCalled);
                        }

                        if (base.IsValidRowSelected() == false)
                        {
                            pullContext = null;
                        }
                        else
                        {
                            pullContext = RISShellView.getInstance().CurrentContext;
                            contexts = RISShellView.getInstance().CurrentContexts;
                        }

                        if (IsValidRowSelected() == false)
                        {
                            pullContext = null;
                            skipLogging = true;

                            return;
                        }
                    }

                    //################################################################################################
                    //side by side scenario checking
                    if (isSideBySideReportingAvailableForUser)
                    {
                        // The side-by-side helper may veto the screen for this context.
                        // mAutoRedirectAction is passed because the screen that opens can differ
                        // from the requested tab.
                        var mTabTypeToCheck = mTabType;

                        if (!Velneto.LandeTor.UI.Utils.RisPacsSideBySideHelper.GetInstance().IsReortingSystemValid(mTabTypeToCheck, pullContext, true, mAutoRedirectAction))
                        {
                            skipLogging = true;
                            return;
                        }
                    }

                    // The shell's multi-context flags are set here, because the locking branch
                    // below reads IsMultiContexts back from the shell.
                    RISShellView.getInstance().IsMultiContexts = mDocumentTogether || mMultiContexts;
                    RISShellView.getInstance().IsDocumentTogether = mDocumentTogether;
                    // Refuses to continue while the link manager is open for this context.
                    if (LinkController.getInstance().LinkManagerIsOpenWithContext(pullContext))
                    {
                        MessageBoxCS.Show("Link Manager is open for the selected study. You must close it before you can continue with this action.");
                        skipLogging = true;
                        return;
                    }

                    // Ignore means the user must switch user first, and Cancel simply aborts. The
                    // dialog's timing is logged only after a successful verification.
                    if (mSignatureRequired == true)
                    {
                        SignatureVerification wSig = new SignatureVerification(true);
                        wSig.IsAbleToChangeUser = false;

                        DateTime start = DateTime.Now;
                        DialogResult res = wSig.ShowDialog();


                        DateTime stop = DateTime.Now;

                        if (wSig != null) wSig.Dispose();

                        if (res == DialogResult.Ignore)
                        {
                            r2Common.Controls.MessageBoxCS.Show("You should perform a Fast User Switch and retry opening the form. \r\n Through the file menu - Switch User.");
                            skipLogging = true;
                            return;
                        }

                        if (res == DialogResult.Cancel)
                        {
                            skipLogging = true;
                            return;
                        }

                        RISPerformanceLogManager.Log("Dialog - Signature Verification", start, stop);
                    }

                    // CheckAndGetLock sets this to say whether a GUILockManager should be created
                    // for the lock it took or reused.
                    bool registrerGuiLock = false;
                    RISForm wRISForm = null;

                    try
                    {
                        // Any factory exception is logged and shown to the user, and the action
                        // ends without a form.
                        wRISForm = RISFormFactory.getForm(mTabType);
                    }
                    catch (Exception er)
                    {
                        Logger.Log(125467, er.ToString());
                        MessageBoxCS.ShowException(null, er, "RIS", "Could not load the requested form.");
                        skipLogging = true;
                        return;
                    }

                    // From here the new form is what gets reported as loaded and passed to
                    // InvokeDone, even if it is disposed later.
                    currTab = wRISForm;

                    #region Changing the IRA to navBar 
                    if (mShowNavBar != null)
                    {
                        wRISForm.mShowNavBar = mShowNavBar.Value;
                    }
                    #endregion

                    if (wRISForm != null && wRISForm is ContextAwareDocumentationTogether)
                    {
                        ((ContextAwareDocumentationTogether)wRISForm).HidePrimaryStudyForm = mDocumentTogetherHidePrimaryStudyForm;
                    }

                    // Forms that need the word processor or the recorder are refused when the
                    // shell reports the tool as unavailable.
                    if (wRISForm.IsWordRequired)
                    {
                        if (!RISShellView.getInstance().IsWordInstalled)
                        {
                            r2Common.Controls.MessageBoxCS.Show("Word is required to use functionality in this form.\r\nWord is not installed on this machine or modal dialog is opened in Word. Please close it before you can continue.");
                            skipLogging = true;
                            return;
                        }
                    }

                    if (wRISForm.IsDictationRequired)
                    {
                        if (!RISShellView.getInstance().IsDictationInstalled)
                        {
                            r2Common.Controls.MessageBoxCS.Show("Recorder is required to use functionality in this form.");
                            skipLogging = true;
                            return;
                        }
                    }

                    // A non-empty title from the arguments replaces the form's caption.
                    if (mTitle != null && !mTitle.Equals(string.Empty))
                    {
                        wRISForm.Text = mTitle;
                    }
                    // Context-aware forms receive the view flags, the raw argument dictionary, its
                    // string form as built by ShellActionFactory, the background thread name and
                    // the action key.
                    if (wRISForm is ContextAwareForm)
                    {
                        ((ContextAwareForm)wRISForm).ViewOnly = mViewOnly;
                        ((ContextAwareForm)wRISForm).RisActionParams = mArgs;
                        ((ContextAwareForm)wRISForm).mBackgroundThreadName = mBackgroundThreadName;
                        ((ContextAwareForm)wRISForm).SemiViewOnly = mSemiViewOnly;
                        ((ContextAwareForm)wRISForm).mActionParams = ShellActionFactory.parseActionArgsToActionString(mArgs);
                        ((ContextAwareForm)wRISForm).mRisActionKey = mRisActionKey;

                        if (mSemiViewOnly)
                        {
                            ((ContextAwareForm)wRISForm).ReadOnly = true;
                        }

                        // Only controls whose direct base type is DWContainer match this test.
                        // Deeper subclasses and plain DWContainer instances do not receive the
                        // name.
                        if (mBackgroundThreadName != string.Empty)
                        {
                            ArrayList lControls = ControlHelper.GetControls(wRISForm);
                            foreach (Control ctl in lControls)
                            {
                                if (ctl.GetType().BaseType == typeof(DWContainer))
                                    (ctl as DWContainer).mBackgroundThreadName = mBackgroundThreadName;
                            }
                        }
                    }

                    // Signing applies only to editable context-aware forms that enable it. The
                    // user is either prompted, or the stored credentials are applied when
                    // ApplySignatureOnNext was set.
                    if (!mViewOnly)
                    {
                        if (wRISForm is ContextAwareForm && ((ContextAwareForm)wRISForm).SigningEnabled())
                        {
                            if (!bApplySignatureOnNext)
                            {
                                DateTime start = DateTime.Now;
                                // A successful prompt must still give a non-zero
                                // SignaturePersonKey whose authorization level for the form's
                                // AccessibleName is ALLOW. A zero key or a failed prompt aborts
                                // without a message.
                                if (((ContextAwareForm)wRISForm).SignaturePromptSuccessful())
                                {
                                    if (((ContextAwareForm)wRISForm).aSignatureControl.SignaturePersonKey != 0)
                                    {
                                        if (global::Velneto.LandeTor.r2Common.Login.AuthorizationManager.GetAuthLevel(((ContextAwareForm)wRISForm).AccessibleName, ((ContextAwareForm)wRISForm).aSignatureControl.SignaturePersonKey) != global::Velneto.LandeTor.r2Common.Login.AuthLevelEnum.ALLOW)
                                        {
                                            MessageBoxCS.Show("You do not have permissions to view this screen.", "Vue RIS");
                                            skipLogging = true;
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        skipLogging = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    skipLogging = true;
                                    return;
                                }
                                DateTime end = DateTime.Now;
                                RISPerformanceLogManager.Log("Dialog - Signature Verification", wRISForm.RISName, null, start, end);
                            }
                            else
                            {
                                ((ContextAwareForm)wRISForm).aSignatureControl.SignatureUser = mUserName;
                                ((ContextAwareForm)wRISForm).aSignatureControl.SignatureToken = Newtonsoft.Json.JsonConvert.DeserializeObject<AuthServer.Proxy.AccessToken>(mPassword);
                                ((ContextAwareForm)wRISForm).aSignatureControl.changeNetworkCredentials(mUserName, mPassword);
                            }
                        }
                    }

                    // Patient history settings are applied before locking and Initialize, so the
                    // control already has them when the form loads.
                    wRISForm.LoadPatientHistory = mLoadPatientHistory;
                    ConfigurePatientHistory(wRISForm);
                    // Stays -1 unless a lock result supplies a more specific key for the
                    // GUILockManager.
                    decimal MostSpecificKey = -1;
                    bool bGotLock = false;
                    // Collects every GUILockManager made here so that the locks can be released if
                    // the form is disposed during setup.
                    List<GUILockManager> multiContextsGUILockManagers = new List<GUILockManager>();
                    // In multi-context mode every context is locked in turn and the loop stops at
                    // the first failure. Locks already obtained are then released, and
                    // mGuiLockManager keeps only the last manager created.
                    if (RISShellView.getInstance().IsMultiContexts)
                    {
                        List<decimal> LinkedUpdated = new List<decimal>();

                        // With no multi-row selection captured, the single pulled context becomes
                        // the only one to lock.
                        if (contexts.Count == 0 && pullContext != null)
                        {
                            contexts.Add(pullContext);
                        }

                        foreach (RISContext selectedContext in contexts)
                        {
                            LinkedUpdated.Add(selectedContext.SiteWorklistKey);

                            // External activation is not passed in multi-context mode, so
                            // read-only choices are always offered to the user here.
                            bGotLock = CheckAndGetLock(selectedContext, wRISForm, ref registrerGuiLock, ref MostSpecificKey, false);

                            if (!bGotLock)
                            {
                                foreach (GUILockManager manager in multiContextsGUILockManagers)
                                {
                                    manager.ReleaseLock();
                                }
                                break;
                            }
                            if (registrerGuiLock == true && wRISForm is ContextAwareForm)
                            {
                                GUILockManager localGUILockManager = new GUILockManager(selectedContext.SiteWorklistKey, (ContextAwareForm)wRISForm, MostSpecificKey);
                                multiContextsGUILockManagers.Add(localGUILockManager);
                                ((ContextAwareForm)wRISForm).mGuiLockManager = localGUILockManager;
                            }
                        }
                    }
                    else
                    {
                        // Single-context path. The external activation flag decides whether a
                        // refused lock ends quietly or throws.
                        bGotLock = CheckAndGetLock(pullContext, wRISForm, ref registrerGuiLock, ref MostSpecificKey, mExternalActivation);

                        if (bGotLock)
                        {
                            if (registrerGuiLock == true && wRISForm is ContextAwareForm)
                            {
                                GUILockManager localGUILockManager = new GUILockManager(pullContext.SiteWorklistKey, (ContextAwareForm)wRISForm, MostSpecificKey);
                                multiContextsGUILockManagers.Add(localGUILockManager);
                                ((ContextAwareForm)wRISForm).mGuiLockManager = localGUILockManager;
                            }
                        }
                        else
                        {
                            // The exception propagates out of InvokeDoAction. The finally block
                            // still logs, with no loaded form.
                            if (mExternalActivation == true)
                            {
                                throw new Velneto.LandeTor.Lib.Exceptions.StudyLockedException();
                            }
                        }
                    }

                    // Without a lock the form is torn down in the else branch below; with one it
                    // is initialized and shown.
                    if (bGotLock)
                    {
                        // Do the initialization
                        try
                        {
                            // The form is hidden behind a loading screen during setup. The finally
                            // block removes it if the form survives.
                            r2Common.Utils.GuiHelper.HideWithLoadingScreen(wRISForm);
                            GUILockManager guiLockManager = null;
                            try
                            {
                                // The finally clears the static container name even if Initialize
                                // throws, so the name applies only to containers built during this
                                // call.
                                wRISForm.Initialize(mArgs);
                            }
                            finally
                            {
                                ContextAwareDWContainer.mRisActionDWContainerName = String.Empty;
                            }

                            #region Revert the last version of the approved report
                            if (wRISForm is ContextAwareForm)
                            {
                                bool skipDataInit = false;
                                bool diagnoseAborted = false;

                                // VER-32344 - SM mechanism check
                                if (wRISForm is ContextAwareDiagnose && r2Common.Utils.UserPreferenceContainer.getInstance().SMEnabled && !RISShellView.getInstance().ISSpeechMagicSyncSucceeded)
                                {
                                    var result = MessageBoxCS.Show("There is a problem with the Dictation and Voice Recognition functionalities, please contact your system administration. \n To continue working without these features, click Yes.", "Approved Report Without Speech Magic Functionalities",
                                         MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, true);
                                    Logger.Log(124792, "TabFocusOrCreate InvokeDoAction(): SM cache is corrupted.");
                                    if (result == DialogResult.No)
                                    {
                                        Logger.Log(124792, "TabFocusOrCreate InvokeDoAction(): the user has aborted diagnose.");
                                        diagnoseAborted = true;
                                        wRISForm.Dispose();
                                    }
                                    else
                                    {
                                        Logger.Log(124792, "TabFocusOrCreate InvokeDoAction(): the user continues to diagnose without SM functionalities.");
                                    }
                                }

                                // Reverting an approved report needs ReportingAddendumMode "R", a
                                // PPSKEY above zero and the user's OK. A refusal, a failed revert
                                // or a PPSKEY of zero or less sets skipDataInit, which discards
                                // the form. With any other mode nothing is reverted and loading
                                // goes on.
                                if (!diagnoseAborted && wRISForm is ContextAwareDiagnose && mRevertLastReportVersion)
                                {
                                    if (((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).ReportingAddendumMode == "R")
                                    {
                                        if (pullContext.PPSKEY > 0)
                                        {
                                            DialogResult result = MessageBoxCS.Show("Are you sure you want to revert the report approved version?", "Approved Report Version Revert", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, true);
                                            if (result == DialogResult.OK)
                                            {
                                                try
                                                {
                                                    Logger.Log(124793, "InvokeDoAction(): calling RevertLastReportVersion() with PPSKEY=" + pullContext.PPSKEY);
                                                    RISDataStore.getInstance().RevertLastReportVersion(pullContext.PPSKEY);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Logger.Log(124792, "InvokeDoAction(): calling RevertLastReportVersion() with PPSKEY=" + pullContext.PPSKEY + ". Exception: " + ex.ToString());
                                                    skipDataInit = true;
                                                    MessageBoxCS.Show("Could not revert report to editable mode. Revert Last Report Version failed.", true);
                                                }
                                            }
                                            else
                                            {
                                                skipDataInit = true;
                                            }
                                        }
                                        else
                                        {
                                            Logger.Log(124792, "did not RevertLastApprovedVersion. PPSKEY=" + pullContext.PPSKEY);
                                            skipDataInit = true;
                                        }
                                    }
                                }

                                // A form discarded here is caught by the IsDisposed check below,
                                // which releases its locks.
                                if (skipDataInit)
                                {
                                    wRISForm.Dispose();
                                    Logger.Log(124793, "InvokeDoAction(): aborting after RevertLastReportVersion. wRISForm disposed");
                                }
                                else
                                {
                                    ((ContextAwareForm)wRISForm).bDoGetData = mDoGetData;

                                    if (RISShellView.getInstance().IsMultiContexts == false)
                                        ((ContextAwareForm)wRISForm).CurrentContext = pullContext;
                                    else
                                        ((ContextAwareForm)wRISForm).CurrentContexts = contexts;

                                    // With a background thread name but no async update handler on
                                    // the form, the form's background-thread picture boxes are set
                                    // to their error state.
                                    if (mBackgroundThreadName != string.Empty && ((ContextAwareForm)wRISForm).HandleUpdateDataAfterAsync == null)
                                    {
                                        ControlHelper.SetBackgroundThreadPictureBoxControlsInFormToError(wRISForm);
                                    }
                                }
                            }
                            else if (wRISForm is MergePatient)
                            {
                                MergePatient mergePt = (MergePatient)wRISForm;
                                if (RISShellView.getInstance().CurrentContexts[0] != null || RISShellView.getInstance().CurrentContext != null)
                                {
                                    mergePt.mContext = pullContext;
                                }
                            }
                            else if (wRISForm is MoveVisits)
                            {
                                MoveVisits moveVisit = (MoveVisits)wRISForm;
                                if (RISShellView.getInstance().CurrentContexts[0] != null || RISShellView.getInstance().CurrentContext != null)
                                {
                                    moveVisit.mContext = pullContext;
                                }
                            }


                            #endregion
                            // A form disposed during setup releases every lock taken above, unless
                            // its context's DSC is on hold. With no pulled context nothing is
                            // released.
                            if (wRISForm != null && wRISForm is ContextAwareForm)
                            {
                                if (((ContextAwareForm)wRISForm).IsDisposed == true)
                                {
                                    if (pullContext != null)
                                    {
                                        if (pullContext.DSC == null || !pullContext.DSC.IsOnHold)
                                        {
                                            foreach (GUILockManager manager in multiContextsGUILockManagers)
                                            {
                                                manager.ReleaseLock();
                                            }
                                        }
                                    }
                                }
                            }
                            // A documentation-together form that should not fetch data unregisters
                            // its DW tab loading.
                            if (wRISForm != null && wRISForm is ContextAwareDocumentationTogether && !mDoGetData)
                            {
                                ((ContextAwareDocumentationTogether)wRISForm).UnRegisterDWTabs_Load();
                            }
                        }
                        finally
                        {
                            // This runs even if initialization threw. A surviving form is sized to
                            // the active tab's form, freed from the loading screen, parented to
                            // the shell, registered with the Navigator under the tab type, and
                            // then shown.
                            if (!wRISForm.IsDisposed)
                            {
                                if (RISShellView.getInstance() != null)
                                {
                                    if (RISShellView.getInstance().ultraMdiManager.ActiveTab != null)
                                    {
                                        System.Drawing.Size parentWindowSize = RISShellView.getInstance().ultraMdiManager.ActiveTab.Form.Size;
                                        wRISForm.Size = new System.Drawing.Size(parentWindowSize.Width, parentWindowSize.Height);
                                        wRISForm.ClientSize = new System.Drawing.Size(parentWindowSize.Width, parentWindowSize.Height);
                                    }
                                }

                                r2Common.Utils.GuiHelper.RemoveLoadingScreen(wRISForm);

                                wRISForm.MdiParent = RISShellView.getInstance();

                                Navigator.Instance.registerForm(wRISForm, mTabType);

                                wRISForm.Display();
                            }
                        }
                    }
                    else //Delete the DWContainer and its child controls that has been created without getting the RISLock
                    {
                        // Without a lock, the reporting screens first detach their containers from
                        // the reporting proxy and remove the ribbon tab. Cached containers are
                        // then detached before disposal, and the previous worklist controller is
                        // restored.
                        if (wRISForm is ContextAwareDiagnose)
                        {
                            (wRISForm as ContextAwareDiagnose).RemoveDWCFromReportingHelperDataWindowProxy();
                            (wRISForm as ContextAwareDiagnose).RemoveRibbonReportingTab();
                        }
                        if(wRISForm is ContextAwareCreateEditReport)
                            (wRISForm as ContextAwareCreateEditReport).RemoveDWCFromReportingHelperDataWindowProxy();
                        
                        RemoveNonDisposableControls(wRISForm);
                        wRISForm.Dispose();
                        if(prevController != null)
                        {
                            BaseWorkListControl.sWLFormController = prevController;
                        }
                    }

                }
                else
                {
                    // Reached only when a tab of this type already exists; no checks, locks or
                    // initialization run.
                    RISShellView.getInstance().bringTabToForeground(currTab);
                    
                }

                loadedForm = currTab;

                // Raised for both the new-form and existing-tab paths, and before the async update
                // handler runs.
                OnInvokeDone(new InvokeDoneEventArgs(currTab));

                //VER-41570. WorkList Registry HandleUpdateDataAfterAsync
                if (loadedForm is ContextAwareForm && ((ContextAwareForm)loadedForm).HandleUpdateDataAfterAsync != null)
                {
                    ((ContextAwareForm)loadedForm).HandleUpdateDataAfterAsync();
                }
            }
            finally
            {
                // The timing log is written even after early returns and exceptions.
                int perfSwInvokeActionStop = Environment.TickCount;
                DateTime perfStopCalcTime = DateTime.Now;

                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info(string.Format("InvokeDoAction ended for Tab = {0}, {1},InvokeDoAction ended for Tab = {2} Total elapsed time (ms) = {3}", mTabType, perfSwInvokeActionStop - perfSwInvokeActionStart, mTabType, perfSwInvokeActionStop - perfSwInvokeActionStart));
                }

                // The form-load record uses the form's RISName and SiteWorklistKey, with a
                // negative key written as -1. For example, 1234 is logged as 1234 and -5 as -1.
                // Disposed forms write no record.
                if (!skipLogging)
                {
                    string screenName = string.Empty;
                    long swlKey = -1;
                    ContextAwareForm wCurFormAsCARISForm = loadedForm as ContextAwareForm;
                    if (wCurFormAsCARISForm != null)
                    {
                        screenName = wCurFormAsCARISForm.RISName;
                        swlKey = wCurFormAsCARISForm.CurrentContext.SiteWorklistKey < 0 ? -1 : (long)wCurFormAsCARISForm.CurrentContext.SiteWorklistKey;
                    }

                    if (wCurFormAsCARISForm == null || (wCurFormAsCARISForm != null && !wCurFormAsCARISForm.IsDisposed))
                    {
                        RISPerformanceLogManager.Log((long)mRisActionKey, "Form Load", screenName, swlKey, perfStartCalcTime, perfStopCalcTime);
                    }
                }
            }
        }



        /// <summary>
        /// removing non disposable controls from WRISForm, if we don't remove them,  The same DWContainer object which we have created
        /// now will be added to the previously created WRISForm, because the DataWindow DWContainer is static. 
        /// </summary>
        /// <param name="wRISForm">form wherein we have to remove non disposable controls.</param>
        private static void RemoveNonDisposableControls(Control wRISForm)
        {
            var cachableContainer = ControlHelper.GetControls(wRISForm).OfType<CachableDWContainer>();
            foreach (CachableDWContainer control in cachableContainer)
                control.Parent.Controls.Remove(control);
        }

        /// <summary>
        /// Looks up a PatientHistory control on the form through WorkItemHelper.findControlOfType
        /// and applies the worklist name and retrieval flag to it. A form without one is left
        /// unchanged.
        /// </summary>
        private void ConfigurePatientHistory(Velneto.LandeTor.UI.Main_Components.Base.RISForm wRISForm)
        {
            PatientHistory.PatientHistory patientHistory = (PatientHistory.PatientHistory)WorkItemHelper.findControlOfType(wRISForm, typeof(PatientHistory.PatientHistory));
            if (patientHistory != null)
            {
                patientHistory.WorklistName = mPatientHistoryName;
                patientHistory.RetrieveOrderedProcedureItems = mRetrieveOrderedProcedureItems;
            }
        }

        /// <summary>
        /// Calls all funcs to lock the data of the worklist item being opened and the 
        /// </summary>
        /// <param name="aContext"></param>
        /// <param name="aRISForm"></param>
        /// <param name="aRegisterGUILock"></param>
        /// <returns></returns>
        private bool CheckAndGetLock(RISContext aContext, RISForm aRISForm, ref bool aRegisterGUILock, ref decimal MostSpecificKey, bool isExternalAppAction = false)
        {
            // Instance wrapper that supplies this action's view-only flag and tab type to the
            // static lock check.
            return CheckAndGetLock(aContext, aRISForm, ref aRegisterGUILock, ref MostSpecificKey, mViewOnly, mTabType, isExternalAppAction);
        }

        /// <summary>
        /// Returns true when opening may continue and false to abort. aRegisterGUILock tells the
        /// caller whether to create a GUILockManager, and MostSpecificKey is set only for screens
        /// that lock. For example, tabType "Diagnose" with SiteWorklistKey -1 shows a warning and
        /// returns false. With a valid key the row is locked, and if another user holds it the user
        /// chooses override, read-only or cancel.
        /// </summary>
        public static bool CheckAndGetLock(RISContext aContext, RISForm aRISForm, ref bool aRegisterGUILock, ref decimal MostSpecificKey, bool viewOnly, string tabType, bool isExternalAppAction = false)
        {
            Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " TabFocusOrCreate CheckAndGetLock started");

            System.Diagnostics.Stopwatch wSW = new System.Diagnostics.Stopwatch();
            wSW.Start();

            try
            {
                // The form starts editable unless it is semi-read-only; later branches may switch
                // it back to read-only.
                if (aRISForm is ContextAwareForm && ((ContextAwareForm)aRISForm).SemiViewOnly == false)
                {
                    ((ContextAwareForm)aRISForm).ReadOnly = false;
                }

                // View-only opening never locks and registers no GUI lock.
                if (viewOnly == true)
                {
                    aRegisterGUILock = false;
                    if (aRISForm is ContextAwareForm)
                    {
                        ((ContextAwareForm)aRISForm).ReadOnly = true;
                    }
                    return true;
                }

                // Screens that lock worklist data are this built-in list plus the configured
                // ScreensThatLockWLData. The tab type matches as given or upper-cased, so a
                // configured "EDITVISIT" also matches "EditVisit".
                StringCollection wApplyLocks = new StringCollection();
                wApplyLocks.AddRange(new string[]
                {
                    "ProtocolTogether",
                    "DocumentationTogether",
                    "Financials",
                    "Documentation",
                    "Diagnose",
                    "BlindRead",
                    "CreateEditReport",
                    "UpdateSchedule",
                    "PostExam",
                    "Presentation",
                    "Protocol",
                    "PeerReview",
                    "ScheduleByOrder",
                    "EditOrder",
                    "SignOrder",
                    "Justification",
                    "ContextAwareGeneric",
                    "FindingManualResolution",
                    "PathologyReview",
                    "PathologyManagement",
                    "ExternalReportingForm",
                    ContextAwareCreateEditAudit.FactoryIdentifier,
                    ContextAwareReviewAudit.FactoryIdentifier,
                    ContextAwareReviewAuditAppeal.FactoryIdentifier,
                    "EditImportStudy"
                });

                wApplyLocks.AddRange(((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).ScreensThatLockWLData.ToArray());

                //if the tab type is one of the 'item specific' screens, we need to lock the wl record and be able to save the lock manually.
                if (wApplyLocks.Contains(tabType.ToString()) || wApplyLocks.Contains(tabType.ToString().ToUpper()))
                {
                    // -1 is treated as "no single row selected", and the check stops before
                    // locking.
                    if (aContext.SiteWorklistKey == -1)
                    {
                        MessageBoxCS.Show("Please select a single valid row.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    LockResult wLockResult;


                    // Under the MF_US_MM mammography flow, diagnose with the rads report extension
                    // or create/edit report with the transcription extension locks only the SS row
                    // with status INWorklist. The same condition picks the override variant below.
                    if (((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM" && ((tabType.ToString().ToUpper() == "DIAGNOSE" && ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).IncludeReportExtentionForRads == true) || ((tabType.ToString().ToUpper() == "CREATEEDITREPORT" && ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).IncludeReportExtentionForTranscription == true))))
                    {
                        wLockResult = RISDataStore.getInstance().LockWLData(aContext.SiteWorklistKey, aContext.StatusKey, LockRowsType.OnlySSRow, RISDataStore.LockStatusType.INWorklist);
                    }
                    else
                    {
                        wLockResult = RISDataStore.getInstance().LockWLData(aContext.SiteWorklistKey, aContext.StatusKey);
                    }

                    if (!wLockResult.WasLockObtained)
                    {

                        // The item changed status since the worklist was loaded, so a worklist
                        // refresh is fired and opening stops.
                        if (wLockResult.ItemNoLongerInSpecifiedStatus == true)
                        {
                            MessageBoxCS.Show("Item no longer in the expected status. Refreshing worklist.");
                            r2Common.Utils.GlobalEventHandler.getInstance().FireEvent("DoRefreshWorklist");
                            return false;
                        }

                        // Override is offered only outside blind read, to users with the lock
                        // override permission, and when the lock holder may be overridden. The
                        // last argument suppresses the read-only offer for external activation.
                        if (tabType.ToString().ToUpper() != "BLINDREAD" && AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.Locks.Override") == AuthLevelEnum.ALLOW && LockHelper.CanOverrideUserLocking(wLockResult.LockedByPersonKey))
                        {
                            string wUserOverrideDecision = LockHelper.CheckIfUserOverrideOrReadOnly(wLockResult, true, true, !isExternalAppAction);
                            if (wUserOverrideDecision == "Cancel")
                                return false;
                            else if (wUserOverrideDecision == "Override")
                            {
                                if (((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM" && ((tabType.ToString().ToUpper() == "DIAGNOSE" && ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).IncludeReportExtentionForRads == true) || ((tabType.ToString().ToUpper() == "CREATEEDITREPORT" && ((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).IncludeReportExtentionForTranscription == true))))
                                {
                                    wLockResult = RISDataStore.getInstance().OverrideWLDataLock(aContext.SiteWorklistKey, aContext.StatusKey, LockRowsType.OnlySSRow);
                                }
                                else
                                {
                                    wLockResult = RISDataStore.getInstance().OverrideWLDataLock(aContext.SiteWorklistKey, aContext.StatusKey);
                                }
                                if (wLockResult.WasLockObtained == false)
                                {
                                    MessageBoxCS.Show("I was unable to obtain the lock with the Override method.  Please try to open the study again");
                                    return false;
                                }
                                // The override lock is now held by this user and needs a GUI lock
                                // manager.
                                aRegisterGUILock = true;
                            }
                            else // Read Only
                            {
                                // Read-only opening still registers a GUI lock manager, with the
                                // form set ReadOnly.
                                aRegisterGUILock = true;
                                if (aRISForm is ContextAwareForm)
                                {
                                    ((ContextAwareForm)aRISForm).ReadOnly = true;
                                }
                            }
                        }
                        else // no override access
                        {
                            // Users without override rights can only cancel or open read-only. The
                            // view-lock-holder permission decides whether the lock holder is
                            // shown.
                            string wUserOverrideDecision;
                            if (global::Velneto.LandeTor.r2Common.Login.AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.Locks.ViewLockHolder") == global::Velneto.LandeTor.r2Common.Login.AuthLevelEnum.ALLOW)
                            {
                                wUserOverrideDecision = LockHelper.CheckIfUserOverrideOrReadOnly(wLockResult, false, true, !isExternalAppAction);
                            }
                            else
                            {
                                wUserOverrideDecision = LockHelper.CheckIfUserOverrideOrReadOnly(wLockResult, false, false, !isExternalAppAction);
                            }
                            if (wUserOverrideDecision == "Cancel")
                            {
                                return false;
                            }
                            else // Always read only, no Override access.
                            {
                                aRegisterGUILock = true;
                                if (aRISForm is ContextAwareForm)
                                {
                                    ((ContextAwareForm)aRISForm).ReadOnly = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the lock was obtained but an open documentation form already holds
                        // this key, that form is activated and the new one is not opened.
                        ContextAwareForm wHasLockForm = ContextAwareDocumentation.HasLock(aContext.SiteWorklistKey);
                        if (wHasLockForm != null)
                        {
                            wHasLockForm.Activate();
                            aRegisterGUILock = false;
                            return false;
                        }

                        aRegisterGUILock = true;
                    }
                    // Set for locked, overridden and read-only outcomes alike, from the latest
                    // lock result.
                    MostSpecificKey = wLockResult.MostSpecificKey;
                }

                return true;
            }
            finally
            {
                // The elapsed time is logged on every exit, including early false returns.
                Velneto.LandeTor.Lib.PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " TabFocusOrCreate CheckAndGetLock finished and took: " + wSW.ElapsedMilliseconds);
                wSW.Stop();
                wSW = null;
            }
        }

        /// <summary>
        /// Instance wrapper that supplies this action's tab type to the static multi-context lock.
        /// </summary>
        private bool LockMultiContext(List<RISContext> aContexts, RISForm aRISForm, ref decimal MostSpecificKey)
        {
            return LockMultiContext(aContexts, aRISForm, ref MostSpecificKey, mTabType);
        }

        /// <summary>
        /// Locks a group all-or-nothing. The first context takes a normal lock and becomes the
        /// primary, and each later one joins that lock. Contexts sharing a non-zero LinkedID are
        /// locked once: with A and B linked as 7 and C unlinked, A locks, B is skipped and C joins
        /// A. Any failure releases every lock obtained and lists the refused studies. A
        /// non-context-aware form returns false, and a tab outside the lock list returns true
        /// without locking.
        /// </summary>
        public static bool LockMultiContext(List<RISContext> aContexts, RISForm aRISForm, ref decimal MostSpecificKey, string tabType)
        {

            ContextAwareForm caRISForm = aRISForm as ContextAwareForm;
            if (caRISForm == null)
            {
                return false;
            }
            bool allSuccessful = true;
            Hashtable lockResults = new Hashtable();
            List<decimal> LinkedUpdated = new List<decimal>();
            // -1 marks that no primary lock has been taken yet.
            decimal primaryContextSiteWorklistKey = -1;


            StringCollection wApplyLocks = new StringCollection();
            wApplyLocks.AddRange(new string[] { "DocumentationTogether" });
            wApplyLocks.AddRange(((SystemConfiguration)r2Common.Utils.GUIConfiguration.getInstance()).ScreensThatLockWLData.ToArray());
            //if the tab type is one of the 'item specific' screens, we need to lock the wl record and be able to save the lock manually.
            if (wApplyLocks.Contains(tabType.ToString()) || wApplyLocks.Contains(tabType.ToString().ToUpper()))
            {
                foreach (RISContext currContext in aContexts)
                {
                    if (LinkedUpdated.Contains(currContext.LinkedID))
                        continue;
                    LockResult wLockResult;

                    if (primaryContextSiteWorklistKey == -1)
                    {
                        wLockResult = RISDataStore.getInstance().LockWLData(currContext.SiteWorklistKey, currContext.StatusKey);
                        primaryContextSiteWorklistKey = currContext.SiteWorklistKey;

                        // The documentation-together form remembers which key holds the primary
                        // lock.
                        if (caRISForm is ContextAwareDocumentationTogether)
                        {
                            ((ContextAwareDocumentationTogether)caRISForm).dPrimaryLockingSiteWorklistKey = primaryContextSiteWorklistKey;
                        }
                    }
                    else
                    {
                        wLockResult = RISDataStore.getInstance().JoinLock(currContext.SiteWorklistKey, primaryContextSiteWorklistKey);
                    }

                    if (currContext.LinkedID != 0)
                        LinkedUpdated.Add(currContext.LinkedID);

                    // Results are keyed by SiteWorklistKey. Hashtable.Add throws if two processed
                    // contexts share a key.
                    lockResults.Add(currContext.SiteWorklistKey, wLockResult);
                    if (!wLockResult.WasLockObtained)
                        allSuccessful = false;
                }


                foreach (decimal currSWLKey in lockResults.Keys)
                {
                    LockResult localLockResult = (LockResult)lockResults[currSWLKey];
                    if (localLockResult.WasLockObtained)
                    {
                        GUILockManager localLockManager = new GUILockManager(currSWLKey, caRISForm, localLockResult.MostSpecificKey, true);
                        // After a partial failure, each obtained lock is released through a
                        // GUILockManager made for it, and that manager is then disposed.
                        if (allSuccessful == false)
                        {
                            localLockManager.ReleaseLock();
                            localLockManager.Dispose();
                        }
                    }
                }
                if (allSuccessful == false)
                {
                    string lockedStudies = string.Empty;
                    foreach (RISContext currContext in aContexts)
                    {
                        if (lockResults.ContainsKey(currContext.SiteWorklistKey))
                        {
                            LockResult wLockResult = (LockResult)lockResults[currContext.SiteWorklistKey];

                            if (!wLockResult.WasLockObtained)
                            {
                                // Each refused study is described by the DESCRIPTION and
                                // START_DATETIME of the first SPS row returned for its SPSID.
                                DataSetContainer wDSC = RISDataStore.getInstance().getSPSDetails(currContext.SPSID);

                                lockedStudies += Environment.NewLine + string.Format(r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Study: {0} scheduled at {1}"), wDSC.spsDetail.SPS[0].DESCRIPTION, wDSC.spsDetail.SPS[0].START_DATETIME);
                            }
                        }
                    }

                    string title = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("Locked Record");
                    string msg = r2Common.ControlIntercept.GUIIntercept.ApplyTranslation("The following studies are locked by another user:") + lockedStudies;

                    r2Common.Controls.MessageBoxCS.Show(msg, title, false);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the view-result screen is restricted. If the active tab is a diagnose,
        /// presentation, create/edit report or peer review form, or holds a conference context, and
        /// its PPSKEY equals the shell's current PPSKEY, a message is shown and false is returned.
        /// For example, viewing the result of PPSKEY 500 while diagnosing 500 is refused.
        /// </summary>
        public override bool IsValidRowSelected()
        {
            if (mTabType == ContextAwareViewResult.FactoryIdentifier)
            {
                ContextAwareForm activeForm = RISShellView.getInstance().getActiveTabPage() as ContextAwareForm;
                if (activeForm != null)
                {
                    if ((activeForm is ContextAwareDiagnose ||
                        activeForm is ContextAwarePresentation ||
                        activeForm is ContextAwareCreateEditReport ||
                        activeForm is ContextAwarePeerReview) ||
                        activeForm.CurrentContext.ConferenceKey != 0)
                    {
                        if (activeForm.CurrentContext.PPSKEY == RISShellView.getInstance().CurrentContext.PPSKEY)
                        {
                            MessageBoxCS.Show("You cannot view the current study result");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        private void OnInvokeDone(InvokeDoneEventArgs args)
        {
            if (InvokeDone != null)
                InvokeDone(this, args);
        }

        #endregion
    }
}
