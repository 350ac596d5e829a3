/*
 * Shows a study's presentation view: a data window above, and a PDF viewer, hidden reporting proxy
 * and sound player below, in a horizontal split container, with a bottom bar of Close, Save, Next
 * and Previous buttons plus two checkboxes. Save, Next and Previous all call the
 * "studyDemonstrated" web method, and their PreAction handlers first fill ExtraSaveArgs with the
 * conference key, site worklist key, presented flag and a fourth flag. The splitter position is
 * kept as a fraction of the container height in a user preference, except when the report tab is
 * selected, which moves the splitter to 0. Activated registers the reporting director's OK,
 * Cancel, Next and Previous events, and Deactivate and Dispose unregister them. When a signing
 * user differs from the original one, Enter and Leave swap network credentials so the signer's
 * identity applies only while focus is inside this form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;
using Infragistics.Win.UltraWinDock;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using System.ServiceModel;
using System.Web.Services.Protocols;
using Infragistics.Win.UltraWinTabControl;
using System.Linq;
using Infragistics.Win.Misc;
using System.Data;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Utils;
using System.Reflection;
using System.ServiceModel.Configuration;
using Velneto.LandeTor.Lib.LogWriter;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Configuration;
using Logger = Velneto.LandeTor.Logging.Logger;
using MessageBoxCS = Velneto.LandeTor.r2Common.Controls.MessageBoxCS;
using ShortcutAction = Velneto.LandeTor.r2Common.RISShortcuts.ShortcutsEnums.ShortcutAction;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Context-aware form whose context match is by the PPSKEY property, set as ContextMember in
    /// InitializeComponent.
    /// </summary>
    public class ContextAwarePresentation : ContextAwareForm
    {
        private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainer1;
        private SplitContainer splitContainer2;
        private ContextAwareDWContainer dataWindowContainer1;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManager1;
        private ContextAwareSoundPlayer contextAwareSoundPlayer1;
        /// <summary>
        /// True only when the checkbox is both visible and checked. Load hides it when
        /// PreventSetPresentationContextCall is set or the RIS-PACS helper isn't started, so in
        /// those cases this is always false.
        /// </summary>
        public bool SavePresentationChanges
        {
            get
            {
                return chkSavePresentationChanges.Visible && chkSavePresentationChanges.Checked;
            }
        }

        /// <summary>
        /// Hidden, fixed-size control in the lower panel. Dispose casts its Target to
        /// ContextAwareDWContainer and disposes that container's child controls.
        /// </summary>
        ReportingHelperDataWindowProxy reportingHelperDataWindowProxy1;
        /// <summary>
        /// Static, so every instance writes to the same cached "RISActions" logger. Here it records
        /// only layout exceptions from splitter changes.
        /// </summary>
        public static log4net.ILog perfLogger = LogManager.GetCachedLogger("RISActions");
        private ToolTip toolTip1;
        private ContextAwarePDFViewer contextAwarePDFViewer1;
        private Panel panel1;
        private FlowLayoutPanel flowLayoutPanel1;
        private Cancel btnCancel;
        private OK btnOk;
        private WebServiceActionAdditionalParameters btnNext;
        private WebServiceActionAdditionalParameters btnPrevious;
        private CheckBox chkPresented;
        private CheckBox chkSavePresentationChanges;
        private Panel panel2;
        private Velneto.LandeTor.DictationControl.SoundRecorderRemote soundRecorderRemote1;



        public static readonly string FactoryIdentifier = "Presentation";

        /// <summary>
        /// Gates the credential swaps in Form_Enter, Form_Leave and OnDataClosed. In this class it
        /// is cleared only in OnDataClosed, after the original user is restored.
        /// </summary>
        bool mHasCredentialsChanged = false;
        /// <summary>
        /// Set at the end of the first Load step. Until then, OnContextChanged only updates the
        /// title and skips the layout and event work in Activated.
        /// </summary>
        private bool mFormLoaded = false;
        /// <summary>
        /// Raised while splitContainer2_Resize sets SplitterDistance in code, so the resulting
        /// SplitterMoved event doesn't overwrite the saved height preference.
        /// </summary>
        bool mIgnoreSplitterReportTab = false;

        private System.ComponentModel.IContainer components = null;

        public ContextAwarePresentation()
        {
            Logger.Log(100542m, "Loading Started:" + DateTime.Now.TimeOfDay);
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            mLayoutName = "Presentation";
            // Panel2 is the lower panel (PDF viewer and player). It is held at least 50 pixels
            // high here, in the designer and again in Load.
            splitContainer2.Panel2MinSize = 50;
            this.NavBarTag = "Present Mini Patient History";
            // In the designer, construction stops here so no singletons or shell events are
            // touched.
            if (DesignTime.Check)
            {
                return;
            }
            // These registrations go through EventHelper by event name. Dispose and OnDataClosing
            // remove them with matching handler delegates.
            EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwarePresentation_OnContextChanged));
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.RegisterEvent(this, "OnDataClosing", new EventHandler(ContextAwarePresentation_OnDataClosing));
            EventHelper.RegisterEvent(this, "OnDataClosed", new EventHandler(ContextAwarePresentation_OnDataClosed));
            // The helpers are created for their side effects on the buttons and no reference to
            // them is kept here.
            new Base.ButtonHelpers.RowLockHelper(btnOk);

            new Base.ButtonHelpers.NextHelper(btnNext, true, false, true,false, true, false);
            new Base.ButtonHelpers.PreviousHelper(btnPrevious, true, false, true, false, true);
            mShowNavBar = false;
            // Dictation controls appear only for users who aren't external reporting users. The
            // recorder and the player share one DictationControl, both are enabled only when
            // dictation is installed in the shell, and recording is turned off.
            if (ReportingModeHelper.ExternalReportingUser() == false)
            {
                soundRecorderRemote1.Visible = true;
                contextAwareSoundPlayer1.Enabled = soundRecorderRemote1.Enabled = RISShellView.getInstance().IsDictationInstalled;
                soundRecorderRemote1.DictationControl = contextAwareSoundPlayer1.DictationControl;
                soundRecorderRemote1.DictationControl.SoundRecorder.allowRecording = false;
            }
            // Shell-wide Next and Previous requests. Each handler reacts only when the sender is
            // this form and the matching button is enabled.
            EventHelper.RegisterEvent(RISShellView.getInstance(), "DoNext", new EventHandler(ContextAwarePresentation_DoNext));
            EventHelper.RegisterEvent(RISShellView.getInstance(), "DoPrevious", new EventHandler(ContextAwarePresentation_DoPrevious));
            EventHelper.RegisterEvent(this.splitContainer2, "SizeChanged", new EventHandler(splitContainer2_SizeChanged));
            // The designer sets these lists to null. They are created here because every PreAction
            // handler calls Clear on its list before filling it.
            btnOk.ExtraSaveArgs = new List<Object>();
            btnNext.ExtraSaveArgs = new List<Object>();
            btnPrevious.ExtraSaveArgs = new List<Object>();
            Logger.Log(103445m);
        }

        /// <summary>
        /// Keeps the width of the dock area holding pnlBottomButtons and sets its height to the
        /// flow panel's height minus 4; for example, a 39-pixel flow panel gives 35. It then moves
        /// panel1 into pnlBottomButtons and fills it.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            ((DockAreaPane)((DockableControlPane)this.ultraDockManager1.PaneFromControl(pnlBottomButtons)).DockAreaPane).Size =
                                    new System.Drawing.Size(((DockAreaPane)((DockableControlPane)this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons)).DockAreaPane).Size.Width, this.flowLayoutPanel1.Height - 4);
            pnlBottomButtons.Controls.Add(panel1);
            panel1.Dock = DockStyle.Fill;
        }

        void ContextAwarePresentation_DoPrevious(object sender, EventArgs e)
        {
            if (sender == this && btnPrevious.Enabled)
            {
                btnPrevious.PerformClick();
            }
        }

        void ContextAwarePresentation_DoNext(object sender, EventArgs e)
        {
            if (sender == this && btnNext.Enabled)
            {
                btnNext.PerformClick();
            }
        }

        /// <summary>
        /// When the container shrinks below the current splitter distance, the splitter is pulled
        /// back to height minus Panel2MinSize; for example, height 185 with distance 199 gives 135.
        /// The WinForms setter throws when the value doesn't fit the panel minimums, so errors are
        /// logged, not raised. Deactivate removes this handler and Activated doesn't add it back.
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
        /// After the base call, in external reporting mode "P", a study is refused when its first
        /// PPS row has an external reporting action, or when the report detail's first row has
        /// VUE_REPORTING_REPORT equal to "Y". Because &amp;&amp; binds tighter than ||, the PPS
        /// check alone is enough. On refusal the load is aborted, but the container is still
        /// returned.
        /// </summary>
        public override DataSetContainer InvokeWSMethod(System.Reflection.MethodInfo methodInfo, object obj)
        {

            DataSetContainer lReturn = base.InvokeWSMethod(methodInfo, obj);
            if (GUIConfiguration.getInstance().UseExternalReporting == "P")
            {
                if (lReturn.ppsDetail.PPS[0].IsEXTERNAL_REPORTING_ACTIONNull() == false ||
                    lReturn.reportDetail != null &&
                    lReturn.reportDetail.REPORT.Count > 0 &&
                    lReturn.reportDetail.REPORT.Columns.Contains("VUE_REPORTING_REPORT") &&
                    lReturn.reportDetail.REPORT[0]["VUE_REPORTING_REPORT"].ToString() == "Y")
                {
                    MessageBoxCS.Show("This study's report is from a different reporting system and cannot be accessed from this reporting system.");
                    AbortLoadData();
                }
            }

            return lReturn;
        }


        /// <summary>
        /// When a verified signature switched to a different person, this restores the original
        /// user's network credentials and authorization, then overrides the worklist data lock for
        /// the current site worklist and status so the lock is held under that user. Reporting
        /// files for the PPS key are removed in every case.
        /// </summary>
        void ContextAwarePresentation_OnDataClosed(object sender, EventArgs e)
        {
            Logger.Log(100545m);
            if (mHasCredentialsChanged && (aSignatureControl != null && aSignatureControl.SignatureVerfied))
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.Register(this, aSignatureControl.OriginalPersonKey);
                    LockResult r = RISDataStore.getInstance().OverrideWLDataLock(CurrentContext.SiteWorklistKey, CurrentContext.StatusKey);
                    mHasCredentialsChanged = false;
                }
            }
            ReportingController.ReportingDirector.getInstance().RemoveReportingFiles(CurrentContext.PPSKEY.ToString());
        }

        /// <summary>
        /// Drops the tab-change subscription before the data closes and closes the reporting
        /// director's document for the current PPS key.
        /// </summary>
        void ContextAwarePresentation_OnDataClosing(object sender, EventArgs e)
        {
            Logger.Log(100546m);
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }
            ReportingController.ReportingDirector.getInstance().Close(CurrentContext.PPSKEY);
        }

        /// <summary>
        /// Closes the reporting director's document for the PPS key that is current when the event
        /// fires.
        /// </summary>
        void ContextAwarePresentation_BeforeContextChanged(object sender, EventArgs e)
        {
            Logger.Log(100547m);
            ReportingController.ReportingDirector.getInstance().Close(CurrentContext.PPSKEY);
        }

        /// <summary>
        /// The title format is translated first and then filled with the patient identifier, for
        /// example "Present: 12345". After load, the Activated logic re-runs so the report panel
        /// collapses or expands for the new context's report key.
        /// </summary>
        void ContextAwarePresentation_OnContextChanged(RISContext aContext)
        {
            Logger.Log(100548m);
            DataSetContainer dsc = CurrentContext.DSC;
            string formatText = GUIIntercept.ApplyTranslation("Present: {0}");
            this.Text = string.Format(formatText, CurrentContext.PatientIdentifier);
            if (mFormLoaded)
            {
                ContextAwarePresentation_Activated(this, null);
                contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;
            }
        }

        /// <summary>
        /// Every exception from the base load stops here. A message appears only when the text
        /// contains the translated "Item not found" followed by ": PPSKEY = 0"; any other exception
        /// ends with no message.
        /// </summary>
        public override void getData()
        {
            try
            {
                base.getData();
            }
            catch (Exception ex)
            {
                string itemNotFoundString = GUIIntercept.ApplyTranslation("Item not found");
                itemNotFoundString += ": PPSKEY = 0";
                if (ex.Message.Contains(itemNotFoundString))
                {
                    MessageBoxCS.Show("Only performed studies are supported in the Presentation window.", "Presentation", MessageBoxButtons.OK, MessageBoxIcon.None, true);
                }
            }
        }

        /// <summary>
        /// Runs once when the form loads. It sets the checkbox defaults, adapts the layout for
        /// right-to-left settings and builds the shortcut map.
        /// </summary>
        private
        void ContextAwarePresentation_Load(object sender, EventArgs e)
        {
            EventHelper.RegisterEvent(this, "BeforeContextChanged", new EventHandler(ContextAwarePresentation_BeforeContextChanged));
            contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;

            // make sure we don't call this while frmRIS is
            // still loading data.

            mFormLoaded = true;
            // The default comes first and view-only mode then overrides it. In view-only mode Next
            // and Previous also stop forcing a save.
            chkPresented.Checked = ShouldConferencePresentedByDefault();
            if (ViewOnly)
            {
                chkPresented.Checked = false;
                chkPresented.Enabled = false;
                btnNext.ForceSave = false;
                btnPrevious.ForceSave = false;
            }
            // RotateFlip changes the button images in place, so the arrows point the other way.
            // The recorder panel moves to the right edge.
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                btnNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                btnPrevious.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                panel2.Dock = DockStyle.Right;
            }
            // The PACS-save option is shown only when the configuration allows the presentation
            // context call and the RIS-PACS helper is running. Its default is looked up only for a
            // positive conference key; otherwise it stays unchecked.
            if (GUIConfiguration.getInstance().PreventSetPresentationContextCall || !RisPacsCommunicationHelper.Instance.HelperStarted())
            {
                chkSavePresentationChanges.Visible = false;
            }
            else if (CurrentContext.ConferenceKey > 0)
            {
                chkSavePresentationChanges.Checked = ShouldSavePresentationChanges();
            }
            Logger.Log(100542m, "Loading Finished:" + DateTime.Now.TimeOfDay);
            // Built after load, so every mapped control already exists.
            BuildShortcutsDictionary();
            splitContainer2.Panel2MinSize = 50;
            
        }

        #region Keyboard Shortcuts
        /// <summary>
        /// Maps each shortcut action to the control that handles it; the indexer replaces any
        /// earlier entry for the same action. All four protocol and study navigation actions go to
        /// the patient history control.
        /// </summary>
        private void BuildShortcutsDictionary()
        {

            //Participant
            cafShorcutsDictionary[ShortcutAction.NextProtocol] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutAction.PreviousProtocol] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutAction.NextStudy] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutAction.PreviousStudy] = mPatientHistoryControl;

            //off screen objects
            cafShorcutsDictionary[ShortcutAction.ToggleNavBar] = ultraDockManager1;

            //Left Window
            cafShorcutsDictionary[ShortcutAction.ToggleDevice] = this.dataWindowContainer1;
            cafShorcutsDictionary[ShortcutAction.ToggleProtocol] = this.dataWindowContainer1;

            //Bottom Window
            cafShorcutsDictionary[ShortcutAction.TogglePresented] = this.chkPresented;
            cafShorcutsDictionary[ShortcutAction.Next] = this.btnNext;
            cafShorcutsDictionary[ShortcutAction.Previous] = this.btnPrevious;
            cafShorcutsDictionary[ShortcutAction.CloseWindow] = this.btnCancel;
            cafShorcutsDictionary[ShortcutAction.Ok] = this.btnOk;

        }
        #endregion

        /// <summary>
        /// Runs on each activation and after each context change. With no report (ReportKey at or
        /// below 0) the lower panel is collapsed, the splitter layout is reapplied, and the tab and
        /// reporting director events are registered again.
        /// </summary>
        private void ContextAwarePresentation_Activated(object sender, EventArgs e)
        {
            Logger.Log(100549m);
            if (CurrentContext.ReportKey <= 0)
            {
                splitContainer2.Panel2Collapsed = true;
            }
            else
            {
                splitContainer2.Panel2Collapsed = false;
            }
            splitContainer2_Resize(sender, null);
            int _NavigatorWidth = RISShellView.getInstance().ultraDockManager1.DockAreas[0].Size.Width;
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.RegisterEvent(typeof(ReportingController.ReportingDirector), "OKReportEvent", new EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingController.ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingController.ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingController.ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
        }

        /// <summary>
        /// A tab change re-runs the resize logic, so selecting the report tab moves the splitter to
        /// 0 and leaving it restores the saved fraction.
        /// </summary>
        void mDWCC_TabChanged(object sender, EventArgs e)
        {
            splitContainer2_Resize(sender, null);
        }

        /// <summary>
        /// Reporting director events may be raised off the UI thread. Each such handler re-posts
        /// itself with BeginInvoke and then clicks its button on the UI thread.
        /// </summary>
        void ReportingDirector_DoNextReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100550m);
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingDirector_DoNextReportEvent), new[] { sender, e });
                return;
            }
            btnNext.DoClick(sender, e);
        }
        void ReportingDirector_DoPreviousReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100551m);
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingDirector_DoPreviousReportEvent), new[] { sender, e });
                return;
            }
            btnPrevious.DoClick(sender, e);
        }
        /// <summary>
        /// Same marshalling as the Next handler, ending in the Save button's click logic.
        /// </summary>
        private void reportingControl_DoOKReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100557m);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoOKReportEvent), new[] { sender, e });
                return;
            }
            btnOk.DoClick(sender, e);
        }

        /// <summary>
        /// Same marshalling; the close button is clicked with this form as the sender.
        /// </summary>
        private void reportingControl_DoCancelReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100559m);
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new EventHandler(reportingControl_DoCancelReportEvent), new[] { sender, e });
                return;
            }
            btnCancel.DoClick(this, e);
        }

        /// <summary>
        /// Undoes the Activated registrations and clears the reporting director's active document,
        /// so director events don't reach an inactive window. Dispose also calls this.
        /// </summary>
        private void ContextAwarePresentation_Deactivate(object sender, EventArgs e)
        {
            Logger.Log(100562m);
            ReportingController.ReportingDirector.getInstance().SetActiveDocument(null);
            BeforeContextChanged -= new EventHandler(ContextAwarePresentation_BeforeContextChanged);
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }
            splitContainer2.SizeChanged -= new EventHandler(splitContainer2_SizeChanged);
            EventHelper.UnRegisterEvent(typeof(ReportingController.ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingController.ReportingDirector), "OKReportEvent", new EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingController.ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingController.ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
        }

        /// <summary>
        /// Looks up ContextMember on RISContext by reflection; if it is empty or not a property,
        /// only the base criteria decide. Otherwise our value must equal theirs, or the other
        /// context must be linked to ours: its PPS key is a LINKED_REPORT row key, both share a
        /// nonzero LinkedID, or a LINKED_REPORT row holds its PPS key.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            PropertyInfo contextProperty = null;
            bool contextMatch = true;
            if (ContextMember != "")
            {
                contextProperty = typeof(RISContext).GetProperty(ContextMember);
            }
            if (contextProperty != null)
            {
                contextMatch = false;
                if (aContext != null)
                {
                    // interface compares by PPSKEY, which doesn't work if we changed from an IC to an RS
                    // here we compare by LINKED_PPS_KEY instead
                    object ourValue = contextProperty.GetValue(mContext, null);
                    object theirValue = contextProperty.GetValue(aContext, null);
                    contextMatch = ourValue.Equals(theirValue);
                    //check if the sibling context's pps is in our current pps's sibling list
                    if (aContext != null)
                    {
                        // Rows.Contains searches by the table's primary key, so LINKED_REPORT must
                        // have one for this lookup.
                        if (mContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(aContext.PPSKEY))
                        {
                            contextMatch = true;
                        }
                        else if (mContext.LinkedID != 0 && mContext.LinkedID == aContext.LinkedID)
                        {
                            contextMatch = true;
                        }
                        else
                        {
                            // compare with the newly added pps_key too
                            for (int i = 0; i < mContext.DSC.ppsDetail.LINKED_REPORT.Count; i++)
                            {
                                // Added rows have no Original version and Deleted rows have no
                                // Current version, so each row is read in the version it surely
                                // has.
                                if (mContext.DSC.ppsDetail.LINKED_REPORT[i].RowState == DataRowState.Added)
                                {
                                    if (mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", DataRowVersion.Current].Equals(aContext.PPSKEY))
                                    {
                                        contextMatch = true;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", DataRowVersion.Original].Equals(aContext.PPSKEY))
                                    {
                                        contextMatch = true;
                                        break;
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Both the base criteria and the context rule must pass.
            return base.MatchesRISShellRequest(aCompareCriteria) && contextMatch;
        }

        /// <summary>
        /// A user drag saves the new position as a fraction of the container height; for example,
        /// distance 120 in a 200-pixel container stores 0.6. Moves made in code are skipped through
        /// the flag.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            double height = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            if (!mIgnoreSplitterReportTab)
            {
                if (height * splitContainer2.Size.Height != splitContainer2.SplitterDistance)
                {
                    height = (double)splitContainer2.SplitterDistance / splitContainer2.Size.Height;
                    UserPreferenceContainer.getInstance().RadiologistDatawindowHeight = height;
                }
            }
        }

        /// <summary>
        /// When the selected tab's text contains the configured report tab name, the splitter goes
        /// to 0 and the lower report panel gets all the space. Otherwise the saved fraction is
        /// applied; for example, 0.6 in a 185-pixel container gives 111. The flag is raised around
        /// each assignment so SplitterMoved doesn't store the value.
        /// </summary>
        private void splitContainer2_Resize(object sender, EventArgs e)
        {
            if (dataWindowContainer1 != null)
            {
                if (dataWindowContainer1.mDWCC != null)
                {
                    // Reaches the tab control at a fixed nesting depth inside the data window
                    // container. Any other control at that spot skips the report-tab check.
                    Control firstControl = dataWindowContainer1.mDWCC.Controls[0].Controls[0].Controls[0];
                    if (firstControl is MnemonicTabControl)
                    {
                        MnemonicTabControl tabControl = (MnemonicTabControl)firstControl;
                        if (tabControl.SelectedTab != null)
                        {
                            if (tabControl.SelectedTab.Text.IndexOf(GUIConfiguration.getInstance().ReportDataWindowTabName) > -1)
                            {
                                mIgnoreSplitterReportTab = true;
                                try
                                {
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
            }
            double height = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            if (height * splitContainer2.Size.Height != splitContainer2.SplitterDistance)
            {
                mIgnoreSplitterReportTab = true;
                try
                {
                    splitContainer2.SplitterDistance = (int)(height * splitContainer2.Size.Height);
                }
                catch (Exception ex)
                {
                    perfLogger.Error(ex.ToString() + "Layout Problem");
                }
                mIgnoreSplitterReportTab = false;
            }
        }

        private void changeCredentialsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On leaving the form, the original user's credentials and authorization level come back
        /// while a different, verified signer is active.
        /// </summary>
        public override void Form_Leave(object sender, EventArgs e)
        {
            if (mHasCredentialsChanged && (aSignatureControl != null && aSignatureControl.SignatureVerfied))
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.OriginalPersonKey);
                }
            }
        }

        /// <summary>
        /// On entering the form, the signer's credentials and authorization level are applied
        /// again, so the two handlers switch identity with focus.
        /// </summary>
        public override void Form_Enter(object sender, EventArgs e)
        {
            if (mHasCredentialsChanged && (aSignatureControl != null && aSignatureControl.SignatureVerfied))
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);
                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.SignaturePersonKey);
                }
            }

        }
        #region "Previous\Next" Buttons
        /// <summary>
        /// The argument order is conference key, site worklist key, presented checkbox, then a flag
        /// that is false only when the worklist row's PRESENTED is "Y". It is true when the column
        /// is missing or reading it throws. HasChanges is set so the button saves. In view-only
        /// mode the list is left as it was.
        /// </summary>
        private void btnPrevious_PreAction(object sender, EventArgs e)
        {
            if (!ViewOnly)
            {
                dataWindowContainer1.HasChanges = true;
                btnPrevious.ExtraSaveArgs.Clear();
                btnPrevious.ExtraSaveArgs.Add(CurrentContext.ConferenceKey);
                btnPrevious.ExtraSaveArgs.Add(CurrentContext.SiteWorklistKey);
                btnPrevious.ExtraSaveArgs.Add(chkPresented.Checked);
                if (mContext.WorklistRow.Table.Columns.Contains("PRESENTED"))
                {
                    try
                    {
                        Boolean presented = false;
                        if (mContext.WorklistRow["PRESENTED"].ToString() == "Y")
                        {
                            presented = true;
                        }
                        if (presented)
                        {
                            btnPrevious.ExtraSaveArgs.Add(false);
                        }
                        else
                        {
                            btnPrevious.ExtraSaveArgs.Add(true);
                        }
                    }
                    catch
                    {
                        btnPrevious.ExtraSaveArgs.Add(true);
                    }
                }
                else
                {
                    btnPrevious.ExtraSaveArgs.Add(true);
                }
            }
        }

        /// <summary>
        /// Resets the Presented checkbox for the study that navigation just loaded.
        /// </summary>
        private void btnPrevious_PostAction(object sender, EventArgs e)
        {
            UpdatePresentedState();
        }
        /// <summary>
        /// Builds the same four arguments as the Previous handler, in the same order.
        /// </summary>
        private void btnNext_PreAction(object sender, EventArgs e)
        {
            if (!ViewOnly)
            {
                dataWindowContainer1.HasChanges = true;
                btnNext.ExtraSaveArgs.Clear();
                btnNext.ExtraSaveArgs.Add(CurrentContext.ConferenceKey);
                btnNext.ExtraSaveArgs.Add(CurrentContext.SiteWorklistKey);
                btnNext.ExtraSaveArgs.Add(chkPresented.Checked);
                if (mContext.WorklistRow.Table.Columns.Contains("PRESENTED"))
                {
                    try
                    {
                        Boolean presented = false;
                        if (mContext.WorklistRow["PRESENTED"].ToString() == "Y")
                        {
                            presented = true;
                        }
                        if (presented)
                        {
                            btnNext.ExtraSaveArgs.Add(false);
                        }
                        else
                        {
                            btnNext.ExtraSaveArgs.Add(true);
                        }
                    }
                    catch
                    {
                        btnNext.ExtraSaveArgs.Add(true);
                    }
                }
                else
                {
                    btnNext.ExtraSaveArgs.Add(true);
                }
            }
        }

        /// <summary>
        /// Same reset as after Previous.
        /// </summary>
        private void btnNext_PostAction(object sender, EventArgs e)
        {
            UpdatePresentedState();
        }

        /// <summary>
        /// In view-only mode the checkbox is unchecked and locked. Otherwise it is unlocked and set
        /// to the conference default.
        /// </summary>
        private void UpdatePresentedState()
        {
            if (ViewOnly)
            {
                chkPresented.Checked = false;
                chkPresented.Enabled = false;
            }
            else
            {
                chkPresented.Enabled = true;
                chkPresented.Checked = ShouldConferencePresentedByDefault();
            }
        }
        #endregion
        /// <summary>
        /// Unlike Next and Previous, this doesn't check ViewOnly and always sends true as the
        /// fourth argument.
        /// </summary>
        private void btnOk_PreAction(object sender, EventArgs e)
        {
            dataWindowContainer1.HasChanges = true;
            btnOk.ExtraSaveArgs.Clear();
            btnOk.ExtraSaveArgs.Add(CurrentContext.ConferenceKey);
            btnOk.ExtraSaveArgs.Add(CurrentContext.SiteWorklistKey);
            btnOk.ExtraSaveArgs.Add(chkPresented.Checked);
            btnOk.ExtraSaveArgs.Add(true);
        }

		/// <summary>
		/// Hides the base static method and adds "AutoPACSSync" to a new copy of the base flag
		/// list.
		/// </summary>
		public static new List<string> GetListOfFlags()
        {
            List<string> lReturn = ContextAwareForm.GetListOfFlags();

            lReturn.Add("AutoPACSSync");
            return lReturn;
        }

        /// <summary>
        /// Designer layout: the data window sits in the upper panel and the PDF viewer, proxy and
        /// player in the lower one. The form itself loads through "getDictationAndReportAsPDF".
        /// Form lifecycle events are bound here, in addition to the EventHelper registrations in
        /// the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwarePresentation));
            this.ultraPopupControlContainer1 = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.contextAwarePDFViewer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwarePDFViewer();
            this.reportingHelperDataWindowProxy1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ReportingHelperDataWindowProxy();
            this.contextAwareSoundPlayer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareSoundPlayer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.soundRecorderRemote1 = new Velneto.LandeTor.DictationControl.SoundRecorderRemote();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnCancel = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.btnOk = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters();
            this.chkPresented = new System.Windows.Forms.CheckBox();
            this.chkSavePresentationChanges = new System.Windows.Forms.CheckBox();
            this.ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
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
            this.dockableWindow1.TabIndex = 21;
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
            this.dockableWindow2.TabIndex = 23;
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(816, 23);
            this.dockableWindow3.TabIndex = 22;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 100);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.dataWindowContainer1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.contextAwarePDFViewer1);
            this.splitContainer2.Panel2.Controls.Add(this.reportingHelperDataWindowProxy1);
            this.splitContainer2.Panel2.Controls.Add(this.contextAwareSoundPlayer1);
            this.splitContainer2.Size = new System.Drawing.Size(816, 185);
            this.splitContainer2.Panel2MinSize = 50;
            this.splitContainer2.SplitterDistance = 199;
            this.splitContainer2.TabIndex = 11;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.Resize += new System.EventHandler(this.splitContainer2_Resize);
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "Presentation";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(816, 199);
            this.dataWindowContainer1.TabIndex = 2;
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
            this.contextAwareSoundPlayer1.Location = new System.Drawing.Point(863, -25);
            this.contextAwareSoundPlayer1.Name = "contextAwareSoundPlayer1";
            this.contextAwareSoundPlayer1.ParentContextForm = this;
            this.contextAwareSoundPlayer1.ParentControl = this;
            this.contextAwareSoundPlayer1.Size = new System.Drawing.Size(280, 90);
            this.contextAwareSoundPlayer1.TabIndex = 12;
            this.contextAwareSoundPlayer1.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.flowLayoutPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 285);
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
            this.flowLayoutPanel1.Controls.Add(this.chkPresented);
            this.flowLayoutPanel1.Controls.Add(this.chkSavePresentationChanges);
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
            this.btnCancel.AccessibleName = "UI.PPS.Presentation.OpenForm";
            this.btnCancel.ActionSucceeded = true;
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
            this.btnOk.AccessibleName = "UI.PPS.Presentation.Buttons.OK";
            this.btnOk.ActionSucceeded = true;
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.AsyncSave = false;
            this.btnOk.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.DisplayText = "&Save";
            this.btnOk.ExtraSaveArgs = null;
            this.btnOk.FitWidthToText = false;
            this.btnOk.ForceSave = true;
            this.btnOk.Location = new System.Drawing.Point(666, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(0);
            this.btnOk.Name = "btnOk";
            this.btnOk.ParentContextForm = this;
            this.btnOk.ParentControl = this;
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.TabIndex = 6;
            this.btnOk.WebServiceMethod = "studyDemonstrated";
            this.btnOk.PreAction += new System.EventHandler(this.btnOk_PreAction);
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.PPS.Presentation.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.ExtraSaveArgs = null;
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = true;
            this.btnNext.Location = new System.Drawing.Point(586, 0);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 5;
            this.btnNext.WebServiceMethod = "studyDemonstrated";
            this.btnNext.PreAction += new System.EventHandler(this.btnNext_PreAction);
            this.btnNext.PostAction += new System.EventHandler(this.btnNext_PostAction);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.PPS.Presentation.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.ExtraSaveArgs = null;
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = true;
            this.btnPrevious.Location = new System.Drawing.Point(506, 0);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 5;
            this.btnPrevious.WebServiceMethod = "studyDemonstrated";
            this.btnPrevious.PreAction += new System.EventHandler(this.btnPrevious_PreAction);
            this.btnPrevious.PostAction += new System.EventHandler(this.btnPrevious_PostAction);
            // 
            // chkPresented
            // 
            this.chkPresented.AccessibleName = "UI.PPS.Presentation.Presented";
            this.chkPresented.AutoSize = true;
            this.chkPresented.Location = new System.Drawing.Point(429, 3);
            this.chkPresented.Name = "chkPresented";
            this.chkPresented.Size = new System.Drawing.Size(74, 17);
            this.chkPresented.TabIndex = 21;
            this.chkPresented.Text = "Presented";
            this.chkPresented.UseVisualStyleBackColor = true;
            // 
            // chkSavePresentationChanges
            // 
            this.chkSavePresentationChanges.AccessibleName = "UI.PPS.Presentation.OpenForm";
            this.chkSavePresentationChanges.AutoSize = true;
            this.chkSavePresentationChanges.Location = new System.Drawing.Point(279, 3);
            this.chkSavePresentationChanges.Name = "chkSavePresentationChanges";
            this.chkSavePresentationChanges.Size = new System.Drawing.Size(144, 17);
            this.chkSavePresentationChanges.TabIndex = 21;
            this.chkSavePresentationChanges.Text = "Save PACS Presentation";
            this.chkSavePresentationChanges.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ContextAwarePresentation
            // 
            this.AccessibleName = "UI.PPS.Presentation.CheckBox.Presented";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(816, 449);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.panel1);
            this.Name = "ContextAwarePresentation";
            this.Text = "ContextAwarePresentation";
            this.WebServiceMethod = "getDictationAndReportAsPDF";
            this.BeforeContextChanged += new System.EventHandler(this.ContextAwarePresentation_BeforeContextChanged);
            this.OnContextChanged += new ContextChanged(this.ContextAwarePresentation_OnContextChanged);
            this.OnDataClosing += new System.EventHandler(this.ContextAwarePresentation_OnDataClosing);
            this.OnDataClosed += new System.EventHandler(this.ContextAwarePresentation_OnDataClosed);
            this.Activated += new System.EventHandler(this.ContextAwarePresentation_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwarePresentation_Deactivate);
            this.Load += new System.EventHandler(this.ContextAwarePresentation_Load);
            this.Enter += new System.EventHandler(this.Form_Enter);
            this.Leave += new System.EventHandler(this.Form_Leave);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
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
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            // Mono disposes a closed MDI child twice (on close and again from its MDI client).
            if (IsDisposed)
            {
                return;
            }
            // Cleanup happens before the base dispose, while the containers and event sources
            // still exist.
            Logger.Log(100544m);

            EventHelper.UnRegisterEvent(this.splitContainer2, "Resize", new EventHandler(splitContainer2_Resize));
            EventHelper.UnRegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwarePresentation_OnContextChanged));
            EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.UnRegisterEvent(this, "OnDataClosing", new EventHandler(ContextAwarePresentation_OnDataClosing));
            EventHelper.UnRegisterEvent(this, "OnDataClosed", new EventHandler(ContextAwarePresentation_OnDataClosed));
            EventHelper.UnRegisterEvent(this, "BeforeContextChanged", new EventHandler(ContextAwarePresentation_BeforeContextChanged));

            // Disposes the controls inside the proxy's target container and clears the reference,
            // so the proxy no longer points at the disposed container.
            ControlHelper.ClearControlsWithDispose(((ContextAwareDWContainer)reportingHelperDataWindowProxy1.Target).Controls);
            reportingHelperDataWindowProxy1.Target = null;
            // Reuses the deactivation step to remove the reporting director and splitter
            // subscriptions.
            ContextAwarePresentation_Deactivate(this, null);

            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


    }
}
