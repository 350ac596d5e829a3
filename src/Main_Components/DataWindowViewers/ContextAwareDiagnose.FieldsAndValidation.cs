/*
 * Holds this diagnose form's ribbon tools, menu items, sign and dictate buttons and check boxes,
 * and adds cross-study checks to validation. ValidateData first runs the base validation. When an
 * active web action forces a save, it uses LoadStudy to switch the shared data window container to
 * each other study in the loaded PPS table and validates it, then switches back. If the user
 * agrees to edit a failing study, a one-shot timer later saves the current study and moves the
 * form's context to that study. Smaller helpers turn off or back on the async-save flag of the
 * four "next" buttons, re-dock the button panel, and map the configured sign level to a web method
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinToolbars;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using log4net;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Interfaces;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.RISShell;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Microsoft.Practices.CompositeUI;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.Misc;
using Infragistics.Win;
using Infragistics.Win.UltraWinStatusBar;
using Infragistics.Win.UltraWinToolTip;
using AccessType = Velneto.LandeTor.Configuration.AccessType;
using Control = System.Windows.Forms.Control;
using DataRowView = System.Data.DataRowView;
using DataTable = System.Data.DataTable;
using EventArgs = System.EventArgs;
using EventHandler = System.EventHandler;
using Selection = Infragistics.Win.UltraWinTree.Selection;
using Timer = System.Windows.Forms.Timer;
using TreeNode = Infragistics.Win.UltraWinTree.UltraTreeNode;
using Infragistics.Win.UltraWinEditors;
using System.Threading;
using System.Web;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;
using ShellActions = Velneto.LandeTor.UI.Main_Components.RISShell.ShellActions;

namespace Velneto.LandeTor
{
    namespace UI
    {
        namespace Main_Components
        {
            namespace DataWindowViewers
            {
               
                public partial class ContextAwareDiagnose :ContextAwareRecoverableForm
                {
                    #region Member Variables

                    private ButtonTool ribbonToolReporintHelper;
                    private PopupMenuTool ribbonToolReject;
                    private ButtonTool ribbonToolDictation;
                    private ButtonTool ribbonToolReport;
                    private ButtonTool ribbonToolResetExamDone;
                    private ButtonTool ribbonToolConference;
                    private ButtonTool ribbonToolChangePPS;
                    private ButtonTool ribbonToolChangeCredentials;
                    private ButtonTool ribbonToolCriticalResult;
                    private ButtonTool ribbonToolImageCapture;
                    private ButtonTool ribbonToolSpeechAccuracyTrainer;
                    private ButtonTool ribbonToolSpeechPersonalLexiconManager;
                    private string myReportingTabKey;
                    private string myRibbonSuffix;
                    private bool _UserDesiredPrintRulesValue;
                    private WebServiceActionButton btnSign;
                    private WebServiceActionButton btnSign2;
                    private WorkItems.OK btnOk;
                    /// <summary>
                    /// tmrSaveAndSwichStudy_Tick calls PerformClick on this button to save the
                    /// current study before the form moves to another study.
                    /// </summary>
                    private WorkItems.Cancel btnCancel;
                    private UltraPopupControlContainer ultraPopupControlContainer1;
                    private WebServiceActionButton btnPrevious;
                    private WebServiceActionButton btnSign2Next;
                    private WebServiceActionButton btnNext;
                    /// <summary>
                    /// btnSignNext, btnSign2Next, btnSign3Next and btnDictateNext are the only
                    /// buttons whose AsyncSave flag DisableAsynchSaves and EnableAsynchSaves
                    /// change.
                    /// </summary>
                    private WebServiceActionButton btnSignNext;
                    private WebServiceActionButton btnDictateNext;
                    private UltraFlowLayoutManager ultraFlowLayoutManager1;
                    private FlowLayoutPanel flowLayoutPanel1;
                    private WebServiceActionButton btnSign3Next;
                    private WebServiceActionButton btnSign3;
                    private WebServiceActionButton btnDictate;
                    private ActionButton btnAddendum;
                    private ActionButton btnApply;
                    private ContextAwareReportViewer contextAwareReportViewer1;
                    private ContextAwareSoundPlayer contextAwareSoundPlayer1;
                    private ReportingHelperDataWindowProxy reportingHelperDataWindowProxy1;
                    private ToolTip toolTip1;
                    /// <summary>
                    /// This is only a wrapper; dwContainer looks up the real DWContainer inside it,
                    /// and all study switching and validation here go through that.
                    /// </summary>
                    private ContextAwareDWContainer dataWindowContainer1;
                    private SplitContainer splitContainer2;
                    private MenuStrip menuStrip1;
                    private ToolStripMenuItem toolStripMenuItemDiagnosticReport;
                    public HoldCheckBox holdCheckBox1;
                    private Panel panel1;
                    public ContextAwareCheckBox chkPrint;
                    private ToolStripMenuItem toolStripMenuItemReporting;
                    private ToolStripMenuItem toolStripMenuItemReject;
                    private ToolStripMenuItem toolStripMenuItemDictation;
                    private ToolStripMenuItem toolStripMenuItemReport;
                    private ToolStripMenuItem toolStripMenuItemResetExamDone;
                    private ToolStripMenuItem toolStripMenuItemReporintHelper;
                    private ToolStripMenuItem conferenceToolStripMenuItem;
                    private ToolStripMenuItem changePPSToolStripMenuItem;
                    public ContextAwareCheckBox chkNote2Rad;
                    /// <summary>
                    /// Read by SavePresentationChanges, where a hidden box counts as unchecked.
                    /// </summary>
                    public ContextAwareCheckBox chkSavePresentationChanges;
                    private ToolStripMenuItem changeCredentialsToolStripMenuItem;
                    private ToolStripMenuItem criticalResultToolStripMenuItem;
                    private ToolStripMenuItem imageCaptureToolStripMenuItem;
                    private ToolStripMenuItem speechAccuracyTrainerMenuItem;
                    private ToolStripMenuItem speechPersonalLexiconManagerMenuItem;
                    private UltraToolTipManager toolTipMgr;
                    private UltraToolTipR2 toolTips;
                    /// <summary>
                    /// Looked up with FindDWC on every get and never cached, so each use of
                    /// dwContainer repeats the lookup against dataWindowContainer1.
                    /// </summary>
                    public  DWContainer dwContainer
                    {
                        get
                        {
                            return Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers.ControlHelper.FindDWC(dataWindowContainer1);
                        }
                    }
                    #endregion
                    #region Events

                    public event RISFormEvent BuildSignButtons_Performed;

                    #endregion

                    #region Properties

                    /// <summary>
                    /// True only when the check box is both visible and checked, so hiding the box
                    /// turns the option off even if it stays checked.
                    /// </summary>
                    public bool SavePresentationChanges
                    {
                        get
                        {
                            return chkSavePresentationChanges.Visible && chkSavePresentationChanges.Checked;
                        }
                    }

                    /// <summary>
                    /// This form returns false for both the load and the save workflow-rule flags
                    /// of the base form, whatever the study.
                    /// </summary>
                    public override bool SupportWFRulesOnStudyLoad
                    {
                        get { return false; }
                    }

                    public override bool SupportWFRulesOnStudySave
                    {
                        get { return false; }
                    }
                    #endregion
                    /// <summary>
                    /// Adds a check of linked studies on top of the base result, but only when the
                    /// base reports no errors. The first linked study that fails validation makes
                    /// the method return a non-empty list, and the form's own study is reloaded in
                    /// every case.
                    /// </summary>
                    public override List<string> ValidateData()
                    {
                        // The elapsed time is an int difference of TickCount values, so it stays
                        // correct across the counter's wrap-around for any run shorter than about
                        // 24.9 days.
                        int validateDataStartTime = Environment.TickCount;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.ValidateData started");
                        List<string> err = base.ValidateData();
                        if (err == null || err.Count == 0)
                        {
                            //we know the record is valid; let's see if the user tried to acquire a new study before closing this one
                            System.Data.DataRow[] rows = CurrentContext.DSC.ppsDetail.PPS.Select(String.Format("{0} <> {1}", CurrentContext.DSC.ppsDetail.PPS.PPS_KEYColumn.ColumnName, CurrentContext.PPSKEY));
                            // Linked studies are checked only while a web action is processing,
                            // that action demands ForceSave, and at least one other study is
                            // loaded.
                            if (ActiveProcessingWebAction != null && ActiveProcessingWebAction.ForceSave && rows.Length > 0)
                            {
                                // Kept so the finally block can put the container back on the
                                // form's own study whatever the loop does.
                                decimal thisPPSKEY = CurrentContext.PPSKEY;
                                try
                                {
                                    foreach (DataRow row in rows)
                                    {
                                        // Moves the container to the linked study. LoadStudy does
                                        // nothing if that study is already current.
                                        LoadStudy((decimal)row[CurrentContext.DSC.ppsDetail.PPS.PPS_KEYColumn.ColumnName]);

                                        // The loop stops at the first study that fails, so studies
                                        // after it are not validated in this call.
                                        if (!dwContainer.DoValidation())
                                        {
                                            if (err == null)
                                                err = new List<string>();
                                            // An empty entry is enough to make the list non-empty
                                            // so the caller sees a failure. The explanation
                                            // reaches the user through the prompt below, not
                                            // through this text.
                                            err.Add("");
                                            if (DoesUserWantToEditNow(row))
                                            {
                                                try
                                                {
                                                    Cursor.Current = Cursors.WaitCursor;
                                                    // A 1 ms timer defers the save-and-switch until
                                                    // after this method has returned and the message
                                                    // loop runs again. Its Tag holds the failing study's
                                                    // key, because the container is still on that study
                                                    // here.
                                                    Timer tm = new Timer();
                                                    tm.Interval = 1;
                                                    // Setting Enabled and calling Start both start the
                                                    // timer. It keeps firing until the tick handler
                                                    // unhooks and disposes it.
                                                    tm.Enabled = true;
                                                    tm.Start();
                                                    tm.Tag = dwContainer.CurrentPPSKey;
                                                    tm.Tick += tmrSaveAndSwichStudy_Tick;
                                                }
                                                finally
                                                {
                                                    // The wait cursor covers only the timer setup. The
                                                    // actual work shows the loading screen in the tick
                                                    // handler instead.
                                                    Cursor.Current = Cursors.Default;
                                                }
                                            }
                                            // The finally below runs before this return, so the
                                            // container is back on the original study when the
                                            // caller gets the list. The elapsed-time log at the
                                            // end is skipped on this path.
                                            return err;
                                        }
                                    }
                                }
                                finally
                                {
                                    // Runs on every exit from the try, including the early return
                                    // and exceptions, so the form never stays on a linked study.
                                    LoadStudy(thisPPSKEY);

                                    //F#25784 - DataRowChanged need to be fired in case the row data changed in validation.
                                    dwContainer.SetHasChanges(true);
                                }
                            }
                        }

                        // Reached only when no linked study failed, so only those runs log an end
                        // time.
                        int duration = Environment.TickCount - validateDataStartTime;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.ValidateData ended, elapsed time {0} ms",duration));


                        return err;
                    }

                    /// <summary>
                    /// Runs once per timer. It saves the form's own study through btnOk, closes its
                    /// data, builds a context for the study stored in the timer's Tag, and either
                    /// takes over that context or closes the form.
                    /// </summary>
                    private void tmrSaveAndSwichStudy_Tick(object sender, EventArgs e)
                    {
                        int tmrSaveAndSwichStudy_TickStartTime = Environment.TickCount;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.tmrSaveAndSwichStudy_Tick started");
                        // Closing is blocked and async saving is turned off for the whole switch.
                        // This keeps the save started by btnOk from running asynchronously while
                        // the data is closed and the context is replaced. The finally block
                        // restores both.
                        CloseDisabled = true;
                        bool _AllowAsyncSave = AllowAsyncSave;
                        AllowAsyncSave = false;
                        // Hides the form behind a loading screen, which the finally block removes
                        // even if the switch throws.
                        GuiHelper.HideWithLoadingScreen(this);
                        try
                        {
                            Timer tm = (Timer)sender;
                            // Tag was set in ValidateData and is unboxed as decimal here, so it
                            // must hold a boxed decimal.
                            decimal diagnoseImagePPSKey = (decimal)tm.Tag;
                            // Unhooking and disposing on the first tick makes the timer act as a
                            // one-shot callback.
                            tm.Tick -= tmrSaveAndSwichStudy_Tick;
                            tm.Dispose();

                            //F#25784 - These 3 lines need to be executed because the new study needs to be saved, and then the results reverted.
                            LoadStudy(CurrentContext.PPSKEY);
                            btnOk.PerformClick();
                            CloseData();

                            // The new context is filled from the patient-history worklist rows
                            // whose PPS key matches the failing study. If several rows match, the
                            // last one wins. If none match, only PPSKEY is set.
                            RISContext newCtx = new RISContext();
                            // The patient key is read from the first PATIENT row of the current
                            // context before CurrentContext is replaced.
                            Datastore.WebReference.PatientHistory pathistdata = RISDataStore.getInstance().getPatientHistory(CurrentContext.DSC.patientDetail.PATIENT[0].PATIENT_PERSON_KEY);
                            foreach (Datastore.WebReference.PatientHistory.SITE_WORKLISTRow sw in pathistdata.SITE_WORKLIST.Select(String.Format("{0} = {1}", pathistdata.SITE_WORKLIST.PPS_KEYColumn.ColumnName, diagnoseImagePPSKey)))
                            {
                                newCtx.SiteWorklistKey = sw.SITE_WORKLIST_KEY;
                                newCtx.StatusKey = sw.STATUS_KEY;
                                newCtx.SelectedRow = sw;
                            }
                            newCtx.PPSKEY = diagnoseImagePPSKey;
                            // Re-enabled here rather than only in finally so that the this.Close()
                            // call in the else branch is not blocked.
                            CloseDisabled = false;
                            bool locked = false;
                            decimal newLockIndex = new decimal();
                            // The return value decides whether the form moves to the new study.
                            // The ref flag locked reports whether a lock was taken, and
                            // newLockIndex is not read afterwards.
                            if (ShellActions.TabFocusOrCreate.CheckAndGetLock(newCtx, this, ref locked, ref newLockIndex, false, ContextAwareDiagnose.FactoryIdentifier, false))
                            {
                                if (locked)
                                {
                                    // The worklist lock is taken only when CheckAndGetLock
                                    // reported one, using the site worklist key and status copied
                                    // from the matching history row.
                                    mGuiLockManager.LockWLData(newCtx.SiteWorklistKey, newCtx.StatusKey);
                                }
                                // Assigning CurrentContext is what moves the form onto the linked
                                // study.
                                CurrentContext = newCtx;
                            }
                            else
                            {
                                // The form's own data was already closed above, so if the lock
                                // check refuses, the form closes instead of staying on an empty
                                // study.
                                this.Close();
                            }
                        }
                        finally
                        {
                            CloseDisabled = false;
                            AllowAsyncSave = _AllowAsyncSave;
                            GuiHelper.RemoveLoadingScreen(this);
                       	    int tmrSaveAndSwichStudy_TickEndTime = Environment.TickCount;
                            int tmrSaveAndSwichStudy_tickduration = tmrSaveAndSwichStudy_TickEndTime - tmrSaveAndSwichStudy_TickStartTime;
                            if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                                ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.tmrSaveAndSwichStudy_Tick ended, elapsed time {0} ms", tmrSaveAndSwichStudy_tickduration));
                        }
                    }

                    /// <summary>
                    /// Sets AsyncSave to false on the four "next" buttons only. btnSign, btnSign2,
                    /// btnSign3, btnDictate, btnNext and btnPrevious keep their current setting.
                    /// </summary>
                    internal void DisableAsynchSaves()
                    {
                        int DisableAsynchSavesStartTime = Environment.TickCount;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.DisableAsynchSaves started");
                        btnSignNext.AsyncSave = false;
                        btnSign2Next.AsyncSave = false;
                        btnSign3Next.AsyncSave = false;
                        btnDictateNext.AsyncSave = false;
                        
                        int DisableAsynchSavesEndTime = Environment.TickCount;
                        int duration_DisableAsynchSaves = DisableAsynchSavesEndTime - DisableAsynchSavesStartTime;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.DisableAsynchSaves ended, elapsed time {0} ms", duration_DisableAsynchSaves));
                    }
                    /// <summary>
                    /// Sets all four flags to true unconditionally, so a button that was false
                    /// before DisableAsynchSaves also ends up true.
                    /// </summary>
                    internal void EnableAsynchSaves()
                    {
                        int EnableAsynchSavesStartTime = Environment.TickCount;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.EnableAsynchSaves started");
                        btnSignNext.AsyncSave = true;
                        btnSign2Next.AsyncSave = true;
                        btnSign3Next.AsyncSave = true;
                        btnDictateNext.AsyncSave = true;

                        int EnableAsynchSavesEndTime = Environment.TickCount;
                        int duration_EnableAsynchSaves = EnableAsynchSavesEndTime - EnableAsynchSavesStartTime;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.EnableAsynchSaves ended, elapsed time {0} ms", duration_EnableAsynchSaves));
                    }

                    /// <summary>
                    /// Sets the dock pane's height to the flow panel's height while keeping its
                    /// width, then moves the flow panel into pnlBottomButtons and fills it. The
                    /// height is read before Dock is set to Fill, because filling changes the
                    /// panel's size.
                    /// </summary>
                    public override void AdjustButtonsLocationForPH()
                    {
 	                    ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height);
                        pnlBottomButtons.Controls.Add(flowLayoutPanel1);
                        flowLayoutPanel1.Dock = DockStyle.Fill;
                    }
		  
                    /// <summary>
                    /// Switches the shared container to another study. The active data sets are
                    /// captured first, the container is loaded with null, the key is changed, and
                    /// the same sets are then reloaded with false as the second argument. Calling
                    /// it with the current key does nothing and logs nothing.
                    /// </summary>
                    private void LoadStudy(decimal ppsKey)
                    {
                        if (this.dwContainer.CurrentPPSKey != ppsKey)
                        {
                            int LoadStudyStartTime = Environment.TickCount;
                            if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                                ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.LoadStudy started");
                            // Captured before the null load so the same sets can be reloaded for
                            // the new key.
                            System.Collections.ICollection activeSets = this.dwContainer.GetActiveSets();
                            this.dwContainer.LoadData((System.Collections.ICollection)null);
                            this.dwContainer.CurrentPPSKey = ppsKey;
                            this.dwContainer.LoadData(activeSets, false);
                            int LoadStudyEndTime = Environment.TickCount;
                            int duration_LoadStudy = LoadStudyEndTime - LoadStudyStartTime;
                            if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                                ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.LoadStudy ended, elapsed time {0} ms", duration_LoadStudy));
                        }
                    }

                    /// <summary>
                    /// Looks up the SPS code of the row's PPS_CODE_KEY in the SPS lookup table and
                    /// uses its description in two translated prompts. The user sees both prompts
                    /// joined by a blank line, with the second also passed as the caption. Returns
                    /// true only on Yes, and only the No path logs an end time.
                    /// </summary>
                    private bool DoesUserWantToEditNow(System.Data.DataRow dr)
                    {
                        int DoesUserWantToEditNowStartTime = Environment.TickCount;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.DoesUserWantToEditNow started");
                        SPSCodes sp = (SPSCodes)RISDataStore.getInstance().getLookupTable(DSDetails.SPSCodes.DataSetName);
                        SPSCodes.SPS_CODERow spscode = sp.SPS_CODE.FindBySPS_CODE_KEY((decimal)dr[CurrentContext.DSC.ppsDetail.PPS.PPS_CODE_KEYColumn.ColumnName]);

                        // Translation is applied before formatting, so each translated text must
                        // keep its {0} placeholder for the description.
                        string prompt1 = GUIIntercept.ApplyTranslation("The linked study '{0}' is incomplete.  It must be reviewed before the requested action can be completed.");
                        string prompt2 = GUIIntercept.ApplyTranslation("Would you like to edit the study '{0}'?");
                        // For example, a description of "CT Head" gives "The linked study 'CT
                        // Head' is incomplete.  It must be reviewed before the requested action
                        // can be completed."
                        prompt1 = string.Format(prompt1, spscode.DESCRIPTION);
                        prompt2 = string.Format(prompt2, spscode.DESCRIPTION);
                        prompt1 = prompt1 + Environment.NewLine + Environment.NewLine;
                        prompt1 += prompt2;
                        if (MessageBoxCS.Show(this, prompt1, prompt2, MessageBoxButtons.YesNo, false) == DialogResult.Yes)
                        {
                            return true;
                        }
                        int DoesUserWantToEditNowEndTime = Environment.TickCount;
                        int duration_DoesUserWantToEditNow = DoesUserWantToEditNowEndTime - DoesUserWantToEditNowStartTime;
                       if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.DoesUserWantToEditNow ended, elapsed time {0} ms",duration_DoesUserWantToEditNow));
                        return false;
                    }

                    /// <summary>
                    /// Compares the configured SignLevel with the three signed status keys in order
                    /// and returns "reportSigned1", "reportSigned2" or "reportSigned3". For
                    /// example, a SignLevel equal to Signed2StatusKey but not Signed1StatusKey
                    /// gives "reportSigned2". If no key matches, the result is an empty string, and
                    /// if two keys are equal the earlier one wins.
                    /// </summary>
                    private string getSignLevelWebMethod()
                    {
                        int getSignLevelWebMethodStartTime = Environment.TickCount;
                        if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug("ContextAwareDiagnose.getSignLevelWebMethod started");
                        decimal signLevel = (decimal)GUIConfiguration.getInstance().SignLevel;
                        string wmName = "";
                        if (signLevel == (decimal)GUIConfiguration.getInstance().Signed1StatusKey)
                        {
                            wmName = "reportSigned1";
                        }
                        else if (signLevel == (decimal)GUIConfiguration.getInstance().Signed2StatusKey)
                        {
                            wmName = "reportSigned2";
                        }
                        else if (signLevel == (decimal)GUIConfiguration.getInstance().Signed3StatusKey)
                        {
                            wmName = "reportSigned3";
                        }
                        int getSignLevelWebMethodEndTime = Environment.TickCount;
                        int duration_getSignLevelWebMethod = getSignLevelWebMethodEndTime - getSignLevelWebMethodStartTime;
                      if (ContextAwareDiagnose.performanceLogger.IsDebugEnabled)
                            ContextAwareDiagnose.performanceLogger.Debug(String.Format("ContextAwareDiagnose.getSignLevelWebMethod ended, elapsed time {0} ms", duration_getSignLevelWebMethod));
                        return wmName;
                    }

                    /// <summary>
                    /// Read-only access to mPatientHistoryControl. Callers get the same instance
                    /// the form holds.
                    /// </summary>
                    public PatientHistory.PatientHistory PatientHistoryControl
                    {
                        get
                        {
                            return mPatientHistoryControl;
                        }
                    }
                }
            }
        }
    }
}
