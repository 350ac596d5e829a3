/*
 * Shows a performed study's exam details in a data window on top, with a PDF viewer and sound
 * player below it in a horizontal split, and Close, Next and Previous buttons along the bottom.
 * The constructor wires the context, data-closing and shell navigation events. Each activation
 * re-registers the tab-change and reporting-director handlers, and Deactivate and Dispose remove
 * them again. The split position is kept as a ratio of the container height in the user preference
 * RadiologistDatawindowHeight, and it is reapplied on resize unless a report tab is selected. When
 * a verified signature belongs to a different person, Enter swaps in that person's network
 * credentials and authorization level, while Leave and data closing put the original user's back.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Management;

using Infragistics.Win;
using Infragistics.Win.Misc;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.ReportingController;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.Configuration;



namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Loads through the getDetailsWithPDF web service method and uses SiteWorklistKey as its
    /// ContextMember, both set in InitializeComponent, so MatchesRISShellRequest compares shell
    /// requests on that key and on the linked-report rules.
    /// </summary>
    public class ContextAwareViewExams : ContextAwareForm
    {
        //
        //Use the below variable if you need to replicate this Viewe for different modes with a same code base.
        //Example Loading in Mini Patient History.
        // In order to successfully fetch based on layout modes
        public static readonly string FactoryIdentifier = "ViewExams";

        //Allow us to manage credentials when information changes
        private bool mHasCredentialsChanged = false;
        //this becomes true only for the first time the tab is loaded
        private bool mFormLoaded = false;
        /// <summary>
        /// Raised only while this form sets SplitterDistance itself, so the SplitterMoved handler
        /// does not store that layout-driven position as the user's preferred ratio; it is lowered
        /// again right after each assignment.
        /// </summary>
        private bool mIgnoreSplitterReportTab = false;

        private Infragistics.Win.Misc.UltraPopupControlContainer ultraPopupControlContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        /// <summary>
        /// Its mDWCC holds the tab control that splitContainer2_Resize inspects, and it raises the
        /// TabChanged event this form listens to.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManager1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareSoundPlayer contextAwareSoundPlayer1;
        /// <summary>
        /// Dispose casts its Target to ContextAwareDWContainer, disposes that target's child
        /// controls and then clears Target.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ReportingHelperDataWindowProxy reportingHelperDataWindowProxy1;
        private System.Windows.Forms.ToolTip toolTip1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwarePDFViewer contextAwarePDFViewer1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel btnCancel;
        /// <summary>
        /// Next and Previous both call the "studyUpdated" web service method; ExtraSaveArgs for
        /// each is replaced with an empty list in the constructor.
        /// </summary>
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters btnNext;
        private Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters btnPrevious;
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Shares the sound player's DictationControl, assigned in the constructor, so recorder and
        /// player drive one dictation instance.
        /// </summary>
        private Velneto.LandeTor.DictationControl.SoundRecorderRemote soundRecorderRemote1;
        private System.ComponentModel.IContainer components = null;

        #region Events

        //Load
        public ContextAwareViewExams()
        {
            // Logged with the same code as the "Loading Finished" entry in the Load handler, so
            // the two time-of-day stamps bracket construction through form load.
            Logger.Log(100542, "Loading Started:" + System.DateTime.Now.TimeOfDay);
            InitializeComponent();

            NavBarTag = "Screen - View Exams - Mini Patient History";

            // if we need to change factory identifier then we need to change in Factory identifier object
            mLayoutName = FactoryIdentifier;

            // In the designer, stop here so no handler touches the shell singleton, the data
            // window or the reporting director.
            if (DesignTime.Check) return;

            //Registering for eventhandlers
            EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwareViewExams_OnContextChanged));
            // A tab switch in the data window has to re-run the splitter layout, because a report
            // tab collapses the upper pane.
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.RegisterEvent(this, "OnDataClosing", new EventHandler(ContextAwareViewExams_OnDataClosing));
            EventHelper.RegisterEvent(this, "OnDataClosed", new EventHandler(ContextAwareViewExams_OnDataClosed));

            // The helper instances are not stored; they are created only for what their
            // constructors attach to the buttons.
            new NextHelper(btnNext, true, false, false, false, false, false);
            new PreviousHelper(btnPrevious, true, false, false, false, false);
            mShowNavBar = false; // Next/Previous buttons don't work on this screen.

            // The dictation controls are set up only for users who are not external reporting
            // users; otherwise the recorder stays hidden as designed.
            if (!ReportingModeHelper.ExternalReportingUser())
            {
                soundRecorderRemote1.Visible = true;
                // Player and recorder are enabled or disabled together, following whether the
                // shell reports dictation as installed.
                contextAwareSoundPlayer1.Enabled = soundRecorderRemote1.Enabled =
                    RISShellView.getInstance().IsDictationInstalled; //use global dp status 
                // Sharing must happen before the next line, which reaches the recorder through the
                // shared DictationControl.
                soundRecorderRemote1.DictationControl = contextAwareSoundPlayer1.DictationControl; //Share control;
                soundRecorderRemote1.DictationControl.SoundRecorder.allowRecording = false; // unless Dictated is selected, recording should not be allowed
            }

            // The shell raises DoNext and DoPrevious for any form; the handlers below act only
            // when the sender is this form.
            EventHelper.RegisterEvent(RISShellView.getInstance(), "DoNext", new EventHandler(ContextAwareViewExams_DoNext));
            EventHelper.RegisterEvent(RISShellView.getInstance(), "DoPrevious", new EventHandler(ContextAwareViewExams_DoPrevious));

            EventHelper.RegisterEvent(splitContainer2, "SizeChanged", new EventHandler(splitContainer2_SizeChanged));

            // InitializeComponent leaves ExtraSaveArgs null, so both buttons get empty lists here
            // before any click can use them.
            btnNext.ExtraSaveArgs = new List<object>();
            btnPrevious.ExtraSaveArgs = new List<object>();

            Logger.Log(103445);
            return;
        }

        /// <summary>
        /// Acts only when the shell names this form as sender and Previous is enabled; PerformClick
        /// runs the button's normal click path.
        /// </summary>
        void ContextAwareViewExams_DoPrevious(object sender, EventArgs e)
        {
            if ((sender == this) && btnPrevious.Enabled)
            {
                this.btnPrevious.PerformClick();
            }
        }

        /// <summary>
        /// Sizes the dock pane holding pnlBottomButtons to panel1's height minus 3 (36 at design
        /// size gives 33), then moves panel1 into pnlBottomButtons and fills it, so the button row
        /// sits in the docked bottom area.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            // Change size of the Dock area, to fit the rectangle
            this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size = new Size(
                this.ultraDockManager1.PaneFromControl(this.pnlBottomButtons).DockAreaPane.Size.Width, panel1.Height - 3);
            // Move Panel to buttons's dock back

            this.pnlBottomButtons.Controls.Add(this.panel1);

            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
        }

        /// <summary>
        /// Same rule as DoPrevious: only this form's request, and only while Next is enabled.
        /// </summary>
        void ContextAwareViewExams_DoNext(object sender, EventArgs e)
        {
            if ((sender == this) && btnNext.Enabled)
            {
                this.btnNext.PerformClick();
            }
        }
        /// <summary>
        /// Keeps the lower pane visible after a resize: if the splitter lies past the container
        /// height, it is pulled up by Panel2MinSize, e.g. height 185 and min size 50 put it at 135.
        /// </summary>
        private void splitContainer2_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                //make sure the splitter does not get greter than the height - panel 2 min size
                // if it is greater than re-adjust
                if (splitContainer2.SplitterDistance > splitContainer2.Height)
                {
                    splitContainer2.SplitterDistance = splitContainer2.Height - splitContainer2.Panel2MinSize;
                }
            }
            catch (Exception ex)
            {
                // Setting SplitterDistance can throw when the value doesn't fit the current size;
                // the error is only logged so a layout problem does not break the form.
                perfLogger.Error(ex.ToString() + "Layout Problem");
            }
        }

        //OnDataClosed
        private void ContextAwareViewExams_OnDataClosed(object sender, EventArgs e)
        {
            Logger.Log(100545);
            // Only undoes a swap to a different, verified signer: network credentials go back to
            // the original user and authorization is registered for the original person.
            if (mHasCredentialsChanged && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);
                    AuthorizationManager.Register(this, aSignatureControl.OriginalPersonKey);
                    // With authorization back on the original person, the worklist data lock for
                    // this site worklist entry and status is overridden.
                    LockResult lr = RISDataStore.getInstance().OverrideWLDataLock(CurrentContext.SiteWorklistKey, CurrentContext.StatusKey);
                    mHasCredentialsChanged = false;
                }
            }
            // Runs on every close, whether or not credentials were swapped, and removes the
            // reporting files kept under this study's PPS key.
            ReportingDirector.getInstance().RemoveReportingFiles(CurrentContext.PPSKEY.ToString());

        }

        //OndataClosing
        private void ContextAwareViewExams_OnDataClosing(object sender, EventArgs e)
        {
            // Unhooks tab changes first so closing the data window does not re-run the splitter
            // layout, then closes the reports for this PPS before the data goes away.
            Logger.Log(100546);
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }
            // first close all reports associated with this PPS
            ReportingDirector.getInstance().Close(CurrentContext.PPSKEY);
        }

        //Before Context Changed
        private void ContextAwareViewExams_BeforeContextChanged(object sender, EventArgs e)
        {
            // Runs before the context switches, so CurrentContext still holds the outgoing study
            // and its reports are the ones closed.
            Logger.Log(100547);
            // check to see if the report is already opened.
            ReportingDirector.getInstance().Close(CurrentContext.PPSKEY);

        }

        private void ContextAwareViewExams_OnContextChanged(RISContext aContext)
        {
            Logger.Log(100548);
            DataSetContainer dsc = CurrentContext.DSC;
            // The title template is translated and then filled with the patient identifier, e.g.
            // "View Exams: 12345".
            string sLocalizedPatientChangeMessage = GUIIntercept.ApplyTranslation("View Exams: {0}");
            this.Text = string.Format(sLocalizedPatientChangeMessage, CurrentContext.PatientIdentifier);

            // A context change before Load skips this; afterwards the Activated logic re-runs for
            // the new study so the report pane and handlers match it, and recording is turned off
            // again.
            if (mFormLoaded)
            {
                ContextAwareViewExams_Activated(this, null);
                contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false; //disable recording when viewing
            }
        }

        public override DataSetContainer InvokeWSMethod(System.Reflection.MethodInfo methodInfo, object obj)
        {
            var dataSetContainer = base.InvokeWSMethod(methodInfo, obj);

            // Only performed studies carry PPS detail rows; a missing table or zero PPS rows shows
            // a message and aborts the load, but the container is still returned to the caller.
            if ((null == dataSetContainer.ppsDetail) || (dataSetContainer.ppsDetail.PPS.Count == 0))
            {
                MessageBoxCS.Show("View Exams can be used only for performed studies.");
                AbortLoadData();
            }

            return dataSetContainer;
        }

        public override void getData()
        {
            base.getData();
        }
        //Load
        private void ContextAwareViewExams_Load(object sender, EventArgs e)
        {

            // Registered on load, and removed again in Deactivate and Dispose.
            EventHelper.RegisterEvent(this, "BeforeContextChanged", new EventHandler(ContextAwareViewExams_BeforeContextChanged));

            // Stop recording for patient history - this form is reused from PatientHistory for this reason.
            contextAwareSoundPlayer1.DictationControl.SoundRecorder.allowRecording = false;

            // From here on, context changes re-run the activation logic.
            mFormLoaded = true;
            // For right-to-left users the arrow images are mirrored in place and the recorder
            // panel moves to the right edge.
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                btnNext.BackgroundImage.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                btnPrevious.BackgroundImage.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                panel2.Dock = DockStyle.Right;
            }
            Logger.Log(100542, "Loading Finished:" + System.DateTime.Now.TimeOfDay);
            return;
        }

        private void ContextAwareViewExams_Activated(object sender, EventArgs e)
        {
            Logger.Log(100549);
            // A ReportKey of zero or less means there is no report to show, so the lower pane is
            // collapsed; otherwise it is shown and sized by splitContainer2_Resize.
            if (CurrentContext.ReportKey <= 0)
            {
                splitContainer2.Panel2Collapsed = true;
            }
            else
            {
                splitContainer2.Panel2Collapsed = false;
            }
            splitContainer2_Resize(sender, null);

            // Compute the amount of space remaing for the datawindow to display.
            int width = RISShellView.getInstance().ultraDockManager1.DockAreas[0].Size.Width;


            // These registrations run on every activation and are undone in Deactivate. Any
            // earlier registrations are removed first so handlers are not doubled.
            EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
            EventHelper.RegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.RegisterEvent(typeof(ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
        }

        //for reports - splitter changes when user changes up the tab
        private void mDWCC_TabChanged(object sender, EventArgs e)
        {
            splitContainer2_Resize(sender, null);
        }

        #region ReportingDirectorEvents

        /// <summary>
        /// The reporting director may raise this off the UI thread; BeginInvoke re-posts the same
        /// handler with the same arguments, so the second call sees InvokeRequired false and
        /// reaches the button.
        /// </summary>
        private void ReportingDirector_DoNextReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100550);
            //  can happen in an non UI context.  make sure to invoke the event using begin invoke
            //just trap the events - fire an event on UI 
            if (this.InvokeRequired)
            {

                this.BeginInvoke(new EventHandler(ReportingDirector_DoNextReportEvent), new object[] { sender, e });
                return;
            }

            // Forwards the report's Next action to the form's own Next button.
            btnNext.DoClick(sender, e);
        }

        private void ReportingDirector_DoPreviousReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100551);
            //  can happen in an non UI context.  make sure to invoke the event using begin invoke
            if (this.InvokeRequired)
            {

                this.BeginInvoke(new EventHandler(ReportingDirector_DoPreviousReportEvent), new object[] { sender, e });
                return;
            }

            btnPrevious.DoClick(sender, e);
        }

        private void reportingControl_DoOKReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100557);
            //  can happen in an non UI context.  make sure to invoke the event using begin invoke
            if (this.InvokeRequired)
            {

                this.BeginInvoke(new EventHandler(reportingControl_DoOKReportEvent), new object[] { sender, e });
                return;
            }
        }

        private void reportingControl_DoCancelReportEvent(object sender, EventArgs e)
        {
            Logger.Log(100559);
            //  can happen in an non UI context.  make sure to invoke the event using begin invoke
            if (this.InvokeRequired)
            {

                this.BeginInvoke(new EventHandler(reportingControl_DoCancelReportEvent), new object[] { sender, e });
                return;
            }
            // Marshalled onto the UI thread as above, then the Close button is clicked with this
            // form as sender, not the reporting director.
            btnCancel.DoClick(this, e);
        }
        #endregion //ReportingDirectorEvents


        //Deactivate
        private void ContextAwareViewExams_Deactivate(object sender, EventArgs e)
        {
            Logger.Log(100562);
            //Clean up to unregister events
            ReportingDirector.getInstance().SetActiveDocument(null);

            // This event is removed with a direct unsubscribe; the others go through EventHelper.
            BeforeContextChanged -= new EventHandler(ContextAwareViewExams_BeforeContextChanged);
            if (dataWindowContainer1.mDWCC != null)
            {
                EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            }

            // The size-change handler added in the constructor is removed here.
            splitContainer2.SizeChanged -= new EventHandler(splitContainer2_SizeChanged);

            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "CancelReportEvent", new EventHandler(reportingControl_DoCancelReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "OKReportEvent", new EventHandler(reportingControl_DoOKReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "PreviousReportEvent", new EventHandler(ReportingDirector_DoPreviousReportEvent));
            EventHelper.UnRegisterEvent(typeof(ReportingDirector), "NextReportEvent", new EventHandler(ReportingDirector_DoNextReportEvent));
        }

        /// <summary>
        /// The linked result starts true, so when ContextMember is empty or names no RISContext
        /// property only the base comparison decides. Once the property is found the result starts
        /// false and can only become true through the checks below. For example, if the
        /// SiteWorklistKey values differ but the requested PPS key appears among this context's
        /// linked reports, the form still matches.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
        {
            System.Reflection.PropertyInfo pi = null;
            bool linkedResult = true;

            if (ContextMember != "")
            {
                pi = typeof(RISContext).GetProperty(ContextMember);
            }

            if (pi != null)
            {
                linkedResult = false;

                // A null request context leaves the linked result false, so the form does not
                // match.
                if (aContext != null)
                {
                    object oref = pi.GetValue(mContext, null);
                    object oref2 = pi.GetValue(aContext, null);
                    //Assume all ContextMember values are non-null and non-empty.
                    linkedResult = oref.Equals(oref2);
                }
                //if this is a linked report, the context remains the same, but browsong through history changes
                if (aContext != null)
                {
                    // Rows.Contains looks up the LINKED_REPORT primary key against the requested
                    // PPS key.
                    if (mContext.DSC.ppsDetail.LINKED_REPORT.Rows.Contains(aContext.PPSKEY))
                    {
                        linkedResult = true;
                    }
                    else if (mContext.LinkedID != 0 && mContext.LinkedID == aContext.LinkedID)
                    {
                        // A shared LinkedID counts only when it is not zero, so two unlinked
                        // contexts never match on LinkedID 0.
                        linkedResult = true;
                    }
                    else
                    {
                        for (int i = 0; i < mContext.DSC.ppsDetail.LINKED_REPORT.Count; i++)
                        {
                            // Added rows have no Original version, so their Current PPS_KEY is
                            // read; every other row is compared on its Original PPS_KEY, which
                            // stays readable for deleted rows and ignores edits not yet accepted.
                            if (mContext.DSC.ppsDetail.LINKED_REPORT[i].RowState == DataRowState.Added)
                            {
                                if (mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", DataRowVersion.Current].Equals(aContext.PPSKEY))
                                {
                                    linkedResult = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (mContext.DSC.ppsDetail.LINKED_REPORT[i]["PPS_KEY", DataRowVersion.Original].Equals(aContext.PPSKEY))
                                {
                                    linkedResult = true;
                                    break;
                                }
                            }

                        }
                    }
                }



            }

            //Call to base class to compare the other stuff.
            return base.MatchesRISShellRequest(aCompareCriteria) && (linkedResult);
        }


        #region layout methods
        /// <summary>
        /// Stores the splitter position as a fraction of the container height, e.g. a distance of
        /// 120 in a 400-pixel container saves 0.3. It skips positions this form set itself and
        /// positions that already equal the stored fraction.
        /// </summary>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            //Save the height in user prefs based on the splitter position
            //if it is collapsed do not allow height to be  collapsed
            double LastDatawindowPercentage = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            //first condition suggests that it is collapsed panel 2 becomes
            //second condition is to make sure if there is no change in value still the percentage has to set as it is (extreme percentages first load)
            if (!this.mIgnoreSplitterReportTab && (LastDatawindowPercentage * splitContainer2.Size.Height) != splitContainer2.SplitterDistance)
            {
                //save the ratio in user pref
                LastDatawindowPercentage = ((double)splitContainer2.SplitterDistance / (double)(splitContainer2.Size.Height));
                UserPreferenceContainer.getInstance().RadiologistDatawindowHeight = LastDatawindowPercentage;
            }
        }
        /// <summary>
        /// Need to Hide controls happens when switching tabs or splitter_resized;
        /// </summary>
        private void splitContainer2_Resize(object sender, EventArgs e)
        {
            double LastDatawindowPercentage;
            if (dataWindowContainer1 != null && this.dataWindowContainer1.mDWCC != null)
            {
                // Expects the tab control as the first child three levels down inside mDWCC; any
                // other control there skips the report-tab check.
                Control x = this.dataWindowContainer1.mDWCC.Controls[0].Controls[0].Controls[0];

                if (x is MnemonicTabControl)
                {
                    // A selected tab whose text contains the configured report tab name gets the
                    // report layout, and neither the stored ratio nor the user's splitter position
                    // applies.
                    if (((MnemonicTabControl)x).SelectedTab != null &&
                    ((MnemonicTabControl)x).SelectedTab.Text.IndexOf(GUIConfiguration.getInstance().ReportDataWindowTabName) > -1)

                    {
                        mIgnoreSplitterReportTab = true;
                        //we want full splitcontainer to look like Report. So no need to worry about user settings or user splitter height
                        try
                        {
                            // A distance of 0 pushes the splitter to the top so the lower report
                            // pane takes the height; the flag keeps SplitterMoved from saving 0 as
                            // the preference.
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

            // Otherwise the stored ratio is reapplied, e.g. 0.4 in a 500-pixel container gives a
            // distance of 200; the cast truncates any fraction.
            LastDatawindowPercentage = UserPreferenceContainer.getInstance().RadiologistDatawindowHeight;
            if ((LastDatawindowPercentage * splitContainer2.Size.Height) != splitContainer2.SplitterDistance)
            {
                // Raised around the assignment so the SplitterMoved it triggers does not store the
                // value back.
                mIgnoreSplitterReportTab = true;
                try
                {
                    splitContainer2.SplitterDistance = (int)(LastDatawindowPercentage * splitContainer2.Size.Height);
                                }
                catch (Exception ex)
                {
                    perfLogger.Error(ex.ToString() + "Layout Problem");
                }
                mIgnoreSplitterReportTab = false;
                
            }

        }
        #endregion //layout methods

        private void changeCredentialsToolStripMenuItem_Click(object sender, EventArgs e)
        { }

        /// <summary>
        /// Pairs with Form_Enter: on leaving, a verified different signer's credentials and
        /// authorization level are swapped back to the original user.
        /// </summary>
        public override void Form_Leave(object sender, EventArgs e)
        {
            //Reset Authentication to Old Tech
            if (mHasCredentialsChanged && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.OriginalUser, aSignatureControl.OriginalPassword);

                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.OriginalPersonKey);
                }
            }
        }

        /// <summary>
        /// On entering, the signer's network credentials and authorization level are applied again,
        /// under the same conditions as Form_Leave.
        /// </summary>
        public override void Form_Enter(object sender, EventArgs e)
        {
            //Set Authentication to the new creds
            if (mHasCredentialsChanged && aSignatureControl != null && aSignatureControl.SignatureVerfied)
            {
                if (aSignatureControl.OriginalPersonKey != aSignatureControl.SignaturePersonKey)
                {
                    aSignatureControl.changeNetworkCredentials(aSignatureControl.SignatureUser, aSignatureControl.SignaturePassword);

                    AuthorizationManager.SetAuthLevelCurrentUser(aSignatureControl.SignaturePersonKey);
                }
            }
        }

        private void btnPrevious_PreAction(object sender, EventArgs e)
        {
        }

        private void btnNext_PreAction(object sender, EventArgs e)
        {
        }

        #endregion //Events
        #region Dispose

        /// <summary>
        /// Unregisters the handlers added in the constructor and on Load. It then disposes the
        /// proxy target's child controls and detaches the target. Finally it runs the Deactivate
        /// cleanup, which is harmless if Deactivate already ran.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Mono disposes a closed MDI child twice (on close and again from its MDI client).
            if (IsDisposed)
            {
                return;
            }
            Logger.Log(100544);
            EventHelper.UnRegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwareViewExams_OnContextChanged));
            EventHelper.UnRegisterEvent(dataWindowContainer1.mDWCC, "TabChanged", new EventHandler(mDWCC_TabChanged));
            EventHelper.UnRegisterEvent(this, "OnDataClosing", new EventHandler(ContextAwareViewExams_OnDataClosing));
            EventHelper.UnRegisterEvent(this, "OnDataClosed", new EventHandler(ContextAwareViewExams_OnDataClosed));
            EventHelper.UnRegisterEvent(this, "BeforeContextChanged", new EventHandler(ContextAwareViewExams_BeforeContextChanged));


            ControlHelper.ClearControlsWithDispose(((ContextAwareDWContainer)reportingHelperDataWindowProxy1.Target).Controls);
            reportingHelperDataWindowProxy1.Target = null;
            //Cancel Registered Events as much as possible if previously called Deactivate - no damage
            ContextAwareViewExams_Deactivate(this, null);

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion // Dispose

        #region Component Initialization
        /// <summary>
        /// Designer layout. splitContainer2 is horizontal, with the data window in the top panel
        /// and the PDF viewer, the hidden reporting proxy and the sound player in the bottom one.
        /// Panel1 is the fixed panel and Panel2 keeps at least 50 pixels. The Close, Next and
        /// Previous buttons flow right to left in panel1 beside the recorder panel. The form-level
        /// lifecycle, context, enter and leave handlers are all hooked here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareViewExams));
            this.ultraPopupControlContainer1
                = new Infragistics.Win.Misc.UltraPopupControlContainer(this.components);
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
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters();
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
            this.splitContainer2.Panel2MinSize = 50;
            this.splitContainer2.Size = new System.Drawing.Size(816, 185);
            this.splitContainer2.SplitterDistance = 199;
            this.splitContainer2.TabIndex = 11;
            this.splitContainer2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer2_SplitterMoved);
            this.splitContainer2.Resize += new System.EventHandler(this.splitContainer2_Resize);
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.AccessibleName = "UI.SPS.ViewExams.OpenForm";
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
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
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
            this.btnCancel.AccessibleName = "UI.SPS.ViewExams.OpenForm";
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
            // btnNext
            // 
            this.btnNext.AccessibleName = "UI.SPS.ViewExams.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnNext.BackgroundImage")));
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.ExtraSaveArgs = null;
            this.btnNext.FitWidthToText = false;
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(661, 0);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentContextForm = this;
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 5;
            this.btnNext.WebServiceMethod = "studyUpdated";
            this.btnNext.PreAction += new System.EventHandler(this.btnNext_PreAction);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AccessibleName = "UI.SPS.ViewExams.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPrevious.BackgroundImage")));
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.ExtraSaveArgs = null;
            this.btnPrevious.FitWidthToText = false;
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(581, 0);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 5;
            this.btnPrevious.WebServiceMethod = "studyUpdated";
            this.btnPrevious.PreAction += new System.EventHandler(this.btnPrevious_PreAction);
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // ContextAwareViewExams
            // 
            this.AccessibleName = "UI.SPS.ViewExams.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(816, 449);
            this.ContextMember = "SiteWorklistKey";
            this.Controls.Add(this.splitContainer2);
            this.Controls.Add(this.panel1);
            this.Name = "ContextAwareViewExams";
            this.Text = "ContextAwareViewExams";
            this.WebServiceMethod = "getDetailsWithPDF";
            this.BeforeContextChanged += new System.EventHandler(this.ContextAwareViewExams_BeforeContextChanged);
            this.OnContextChanged += new ContextChanged(this.ContextAwareViewExams_OnContextChanged);
            this.OnDataClosing += new System.EventHandler(this.ContextAwareViewExams_OnDataClosing);
            this.OnDataClosed += new System.EventHandler(this.ContextAwareViewExams_OnDataClosed);
            this.Activated += new System.EventHandler(this.ContextAwareViewExams_Activated);
            this.Deactivate += new System.EventHandler(this.ContextAwareViewExams_Deactivate);
            this.Load += new System.EventHandler(this.ContextAwareViewExams_Load);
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
            ((System.ComponentModel.ISupportInitialize)(this.ultraFlowLayoutManager1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Component Initialization
    }
}
