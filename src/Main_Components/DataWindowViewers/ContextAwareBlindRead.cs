/*
 * Loads one study for independent reading, works out which interpretation row the signed-in user
 * may edit, and saves or signs that reading through the form's action buttons. InvokeWSMethod
 * fetches the data and backs up and then strips any report detail. If the study has linked studies
 * it unlinks them or aborts, and BuildInterpretationDataSet then picks or adds row 1, 2 or 3 and
 * enables or disables the buttons. OnDataRetrieved aborts when a report already exists or the
 * status does not fit. On a Read click, the PreAction stamps the active row and may run the
 * resolution engine. RIS users then generate the report in-line. External reporting users hand
 * report body generation to a background STA thread, and the OnAction waits on it through two
 * AutoResetEvents before sending the report and closing.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.EAMER;
using Velneto.LandeTor.UI.Main_Components.PatientHistory;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.UI.Views;

using Infragistics.Win.Layout;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinToolTip;

using DataWindow = Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow;
using System.Threading;
using System.Diagnostics;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Form that hosts the reading data window and its button bar. Most state lives in private
    /// fields that are filled during load and read again in the button handlers, so the handlers
    /// depend on load having finished first.
    /// </summary>
    public class ContextAwareBlindRead : ContextAwareForm
    {
        #region Messages
        /// <summary>
        /// Holds the result of the most recent resolution run in DoReadingPreAction. Both
        /// pre-action methods reset it to null at their start, so it stays null after a draft save,
        /// a draft read or a failed resolution.
        /// </summary>
        public ResolvedInterpretationData ResolvedInterpretationData
        {
            get { return mResolvedInterpretationData; }
        }

        /// <summary>
        /// User-facing texts for the load, save and read checks below; each is passed to
        /// MessageBoxCS.Show together with its caption constant.
        /// </summary>
        private const string NOT_POSSIBLE_TO_READ_LINKED_STUDY_WITH_UNLINK_QUESTION =
            "It is not possible to read a linked study. Do you want to unlink it and continue?";

        private const string LINKED_STUDIES_FOUND = "Linked Studies Found";

        private const string UNLINKING_FAILED = "Unlinking failed. Loading aborted";

        private const string UNLINKING_FAILED_CAPTION = "Unlinking Failed";

        private const string NOT_POSSIBLE_TO_READ_LINKED_STUDY = "It is not possible to read a linked study. Loading aborted";
        private const string DRAFT_STUDY_EXIST = "Double Draft Reading Exist";
        private const string DRAFT_STUDY = "This study was draft read by two different radiologists";

        private const string DIAGNOSTIC_REPORT_DETECTED = "Diagnostic report was detected for this interpretation. Loading aborted";
        private const string DIAGNOSTIC_REPORT_DETECTED_CAPTION = "Diagnostic Report Detected";

        private const string STATUS_INCOMPATIBLE_FOR_READ = "Study status is not compatible for Read. Loading aborted";
        private const string INCORRECT_STATUS = "Incorrect status";
        private const string NO_ACTIVE_ROWS_FOUND = "Interpretation was not saved. No active row was found";

        private const string INVALID_RESOURCE_ID = "Invalid resource id found. Loading aborted";
        private const string INVALID_RESOURCE_ID_CAPTION = "Invalid resource id found.";

        private const string REPORT_GENERATION_FAILED = "Report generation action failed.";

        private const string SAVE_FAILED = "Save Failed";

        private const string FAILED_RESOLVE_INTERPRETATION_DATA = "Failed to resolve interpretation data.";

        private const string STUDY_INTERPRETED = "Study Interpreted";
        private const string STUDY_INTERPRETED_BY_2_READERS_BUT_NOT_RESOLVED = "This study was already read by two different radiologists but not yet resolved.";
        private const string STUDY_INTERPRETED_BY_3_READERS_BUT_NOT_RESOLVED = "This study was already read by third radiologist but not yet resolved.";
        private const string STUDY_RESOLVED = "This study was already resolved.";
        private const string NOT_INTEGRATED_SESSION =
            "Cannot read this study in non integrated system.";
        private const string STUDY_LOAD_ABORTED = "Loading of study is aborted.";
        #endregion

        #region Data Elements
        /// <summary>
        /// Wakes the report body worker thread. RunPostResolveActionsForPACSReporting sets it to
        /// request one body, and FormClosed sets it so the waiting loop can see mFormClosed and
        /// exit. It is null until the worker is first created, which is why FormClosed checks it.
        /// </summary>
        private AutoResetEvent mReportBodyGenerationThreadSignal;
        /// <summary>
        /// Set by the worker after each generation attempt and again in its finally block, so the
        /// WaitOne in DoReadingOnAction returns even when the worker fails to start its tools or
        /// dies.
        /// </summary>
        private AutoResetEvent mMainThreadSignal;
        #endregion

        public ContextAwareBlindRead()
        {
            InitializeComponent();

            // Stops before any runtime service or configuration is touched, so the form can be
            // opened in the designer.
            if (DesignTime.Check)
                return;

            NavBarTag = "BlindRead Mini Patient History";
            mShowNavBar = false;

            mLayoutName = "BlindRead";

            // Rebuilds the caption and button states every time the form is switched to another
            // study.
            EventHelper.RegisterEvent(this, "OnContextChanged", new ContextChanged(ContextAwareBlindRead_OnContextChanged));

            // Each helper is attached to a button and not stored. Previous prunes the preload
            // list, records the location and closes by default; Next additionally handles the
            // preload list.
            new PreviousHelper(btnPrevious,
                true, //prunePreload
                false, //handlePreload
                true, //recordLocation
                false, //doPreload
                true); //defaultClose

            new NextHelper(btnNext,
                true, //prunePreload
                true, //handlePreload
                true, //recordLocation
                false, //doPreload
                true); //close

            // External reporting users get no close or next helpers on the read buttons, because
            // DoReadingOnAction closes the study itself through CloseStudy after the report is
            // sent or has failed.
            if (!ReportingModeHelper.ExternalReportingUser())
            {
                new CloseOnAction(btnRead);
                // Read Next keeps the preload list, handles it, and does not close by default,
                // since the helper moves on to the next study.
                new NextHelper(btnReadNext,
                               false, //prunePreload
                               true, //handlePreload
                               true, //recordLocation
                               false, //doPreload
                               false);//close

                new CloseOnAction(btnNegativeRead);
                new NextHelper(btnNegativeReadNext,
                               false, //prunePreload
                               true, //handlePreload
                               true, //recordLocation
                               false, //doPreload
                               false);//close
            }

            // Every button that saves interpretation data holds the row lock while it runs.
            new RowLockHelper(btnRead, true);
            new RowLockHelper(btnReadNext, true);
            new RowLockHelper(btnNegativeRead, true);
            new RowLockHelper(btnNegativeReadNext, true);
            new RowLockHelper(btnOk, true);

            // The draft checkbox starts from the user preference. DoReadingPreAction reads it to
            // decide between a draft reading and a final one.
            if (UserPreferenceContainer.getInstance().DraftReadMammoByDefault)
            {
                chkbDraftReadMammo.Checked = true;
            }
            else
            {
                chkbDraftReadMammo.Checked = false;
            }
        }

        #region Protected Properties
        /// <summary>
        /// Looked up again on each get from the container control.
        /// findNegativeButtonClickedStrategy relies on its first tab holding the data window.
        /// </summary>
        public DWContainer dwContainer
        {
            // we are only interested in the "right side"
            get { return ControlHelper.FindDWC(contextAwareDWContainer1); }
        }

        public PatientHistory.PatientHistory PatientHistoryControl
        {
            get { return mPatientHistoryControl; }
        }

        #endregion Protected Properties

        public bool LoadNextStudy
        {
            get { return mLoadNextStudy; }
        }

        #region Implementations

        /// <summary>
        /// Returns the first NegativeButtonClickedStrategy that the data window on the first tab
        /// provides, or null. The explicit cast throws InvalidCastException when that control is
        /// not a DataWindow, rather than giving null. A null result hides both negative read
        /// buttons in BuildButtons and makes the PreValidate handlers do nothing.
        /// </summary>
        private NegativeButtonClickedStrategy findNegativeButtonClickedStrategy()
        {
            Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dataWindow = (Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow)dwContainer.dwTabs1.tabControl1.TabPages[0].Controls[0];
            if (dataWindow == null)
                return null;

            List<Velneto.LandeTor.DataWindow.DataWindowBase.Providers.IStrategy> strategies =
                dataWindow.strategyProvider.GetStrategyByType(typeof (NegativeButtonClickedStrategy));
            if (strategies.Count > 0)
                return strategies[0] as NegativeButtonClickedStrategy;

            return null;
        }

        /// <summary>
        /// Resizes the docked pane that hosts the bottom panel to the split container's height
        /// minus 3 pixels. It then moves the split container into that panel and lets both flow
        /// panels fill it, so the buttons follow the patient history layout.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            ((DockablePaneBase) ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane).Size =
                new Size(((DockablePaneBase) ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane).Size.Width,
                         splitContainer2.Height - 3);
            
            pnlBottomButtons.Controls.Add(splitContainer2);
            splitContainer2.Dock = DockStyle.Fill;
            flowLayoutPanel1.Dock = DockStyle.Fill;
            flowLayoutPanel2.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Called from Load and on every context change, after BuildInterpretationDataSet has set
        /// mIsButtonsEnabled. The negative read buttons appear only when a strategy exists. Save
        /// and the draft checkbox are also disabled once a resolution exists. For example, with
        /// buttons enabled and a resolution present, Read stays enabled while Save is disabled and
        /// SaveIsNA becomes true.
        /// </summary>
        public void BuildButtons()
        {
            btnRead.Visible = IsButtonVisible(btnRead);
            btnReadNext.Visible = IsButtonVisible(btnReadNext);
            mNegativeButtonClickedStrategy = findNegativeButtonClickedStrategy();
            btnNegativeRead.Visible = IsButtonVisible(btnNegativeRead) && mNegativeButtonClickedStrategy != null;
            btnNegativeReadNext.Visible = IsButtonVisible(btnNegativeReadNext) && mNegativeButtonClickedStrategy != null;
            btnOk.Visible = IsButtonVisible(btnOk);

            btnRead.Enabled = mIsButtonsEnabled;
            btnReadNext.Enabled = mIsButtonsEnabled;
            btnNegativeRead.Enabled = mIsButtonsEnabled;
            btnNegativeReadNext.Enabled = mIsButtonsEnabled;

            bool interpretationResolutionExist = InterpretationHelper.InterpretationResolutionExist(CurrentContext.DSC.ppsDetail);
            btnOk.Enabled = mIsButtonsEnabled && !interpretationResolutionExist;
            chkbDraftReadMammo.Enabled = mIsButtonsEnabled && !interpretationResolutionExist;

            SaveIsNA = !mIsButtonsEnabled || interpretationResolutionExist;
        }

        /// <summary>
        /// Overrides the base fetch so that the linked study rule and the reader assignment run
        /// before the data reaches the form. Returning null, or calling AbortLoadData, stops the
        /// load.
        /// </summary>
        public override DataSetContainer InvokeWSMethod(System.Reflection.MethodInfo methodInfo, object obj)
        {
            // check if integrated mode
            if (ReportingModeHelper.ExternalReportingUser())
            {
                // External reporting users can only read while the communication helper to the
                // imaging system is running; otherwise the load is aborted before any fetch.
                if (!RisPacsCommunicationHelper.Instance.HelperStarted())
                {
                    MessageBoxCS.Show(NOT_INTEGRATED_SESSION, STUDY_LOAD_ABORTED);
                    AbortLoadData();
                    return null;
                }
            }

            DataSetContainer dscOriginal = base.InvokeWSMethod(methodInfo, obj);
            // The backup is cleared so that OnDataRetrieved cannot mistake an earlier study's
            // report for this one's.
            if (dscOriginal == null)
            {
                mReportDetailBackup = null;
                return null;
            }
            // The report detail is kept aside before ClearReport removes it from the container.
            // OnDataRetrieved uses the backup to detect an existing diagnostic report, and the RIS
            // path puts it back before GenerateReport.
            mReportDetailBackup = dscOriginal.reportDetail;
            ClearReport(dscOriginal);
            if (dscOriginal != null && dscOriginal.ppsDetail != null)
            {
                // Selects every PPS row whose key differs from the current context key. For
                // example, with current key 100 and rows 100 and 101, only 101 counts as linked
                // and blocks reading.
                PPSDetail.PPSRow[] linkedItems = ((PPSDetail.PPSRow[]) dscOriginal.ppsDetail.PPS.Select(
                    Velneto.LandeTor.Datastore.DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName + " <> " + CurrentContext.PPSKEY));
                if (linkedItems.Length > 0)
                {
                    //Ask user if he wants to unlink the study
                    if (GUIConfiguration.getInstance().UnlinkStudyOnRead)
                    {
                        if (
                            MessageBoxCS.Show(NOT_POSSIBLE_TO_READ_LINKED_STUDY_WITH_UNLINK_QUESTION, LINKED_STUDIES_FOUND,
                                              MessageBoxButtons.YesNo) == DialogResult.No)
                        {
                            AbortLoadData();
                            return dscOriginal;
                        }
                        //Unlink
                        if (!UnLinkStudies(linkedItems, dscOriginal, CurrentContext))
                        {
                            MessageBoxCS.Show(UNLINKING_FAILED, UNLINKING_FAILED_CAPTION, MessageBoxButtons.OK);
                            AbortLoadData();
                            return dscOriginal;
                        }
                    
                        //Take fresh data
                        dscOriginal = base.InvokeWSMethod(methodInfo, obj);
                    }
                    else
                    {
                        MessageBoxCS.Show(NOT_POSSIBLE_TO_READ_LINKED_STUDY, LINKED_STUDIES_FOUND, MessageBoxButtons.OK);
                        AbortLoadData();
                        return dscOriginal;
                    }
                }
            }

            // Reached only when there are no linked rows, or after a successful unlink; every
            // abort path above has already returned.
            BuildInterpretationDataSet(dscOriginal);

            return dscOriginal;
        }

        /// <summary>
        /// Decides, from the existing INTERPRETATION rows, configuration and status, which sequence
        /// the active user edits (1 and 2 for the two blind reads, 3 for the third reader). It may
        /// add a new row, reopen the user's own row, show a row read-only, or abort. Readers are
        /// compared by person key, so two resource ids of one person count as the same reader. A
        /// person key of -1 on either side aborts with the invalid resource message.
        /// </summary>
        private void BuildInterpretationDataSet(DataSetContainer aDSC)
        {
            //check interpretations between readers:
            PersonResource mResource = new PersonResource();
            mResource = (PersonResource) RISDataStore.getInstance().getLookupTable(mResource.DataSetName);
            decimal invalidPersonKey = -1;
            decimal activePersonKey = -1;

            // Starts enabled; only the branches that show a finished reading read-only, or that
            // abort, turn the buttons off.
            mIsButtonsEnabled = true;

            activePersonKey = ConvertToPersonKey(ActiveUser, mResource);
            // Once a resolution exists, only the user recorded on the resolution's interpretation
            // row may open the study. The resource key is compared directly here, not the person
            // key. All rows become read-only and the display points at that row; anyone else is
            // aborted.
            if (InterpretationHelper.InterpretationResolutionExist(aDSC.ppsDetail))
            {
                PPSDetail.INTERPRETATIONRow mInterpretationRow = InterpretationHelper.GetInterpretationRowFromInterpretationResolution(aDSC.ppsDetail);
                if (mInterpretationRow.INTERPRETED_BY_RES_ID_KEY == ActiveUser)
                {
                    mIsButtonsEnabled = true;
                    foreach (PPSDetail.INTERPRETATIONRow row in aDSC.ppsDetail.INTERPRETATION)
                    {
                        row.READ_ENABLED = "N";
                    }
                    SetCurrentDWToDisplay(aDSC.ppsDetail, mInterpretationRow.SEQUENCE_ID);
                }
                else
                {
                    MessageBoxCS.Show(STUDY_RESOLVED, STUDY_INTERPRETED);
                    AbortLoadData();
                }
            }
            else if (aDSC.ppsDetail.INTERPRETATION.Count == 0)
            {
                // No reading yet, so the user starts the first blind read.
                AddNewInterpretationRow(aDSC.ppsDetail, 1);
            }
            else if (aDSC.ppsDetail.INTERPRETATION.Count == 1)
            {
                PPSDetail.INTERPRETATIONRow mRead = aDSC.ppsDetail.INTERPRETATION[0];
                // A single final reading that calls for a third reader.
                if (aDSC.ppsDetail.INTERPRETATION[0].DRAFT == "N" && IsNeedToGoToThirdRead(aDSC.ppsDetail, mRead))
                {
                    if (GUIConfiguration.getInstance().IsThirdReaderOneOfTwoBlindReaders)
                    {
                        // When the third reader may be one of the two blind readers, row 3 is
                        // added at once, whoever opens the study.
                        AddNewInterpretationRow(aDSC.ppsDetail, 3);
                    }
                    else
                    {
                        invalidPersonKey = ConvertToPersonKey(mRead.INTERPRETED_BY_RES_ID_KEY, mResource);
                        if (invalidPersonKey == -1 || activePersonKey == -1)
                        {
                            AbortLoadData();
                            MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                        }
                        else
                        {
                            // The first reader reopening the study sees their own row read-only
                            // with the buttons off; anyone else becomes the third reader.
                            if (invalidPersonKey == activePersonKey)
                            {
                                mRead.READ_ENABLED = "N";
                                mIsButtonsEnabled = false;
                                SetCurrentDWToDisplay(aDSC.ppsDetail, mRead.SEQUENCE_ID);
                            }
                            else
                            {
                                AddNewInterpretationRow(aDSC.ppsDetail, 3);
                            }
                        }
                    }
                }
                else
                {
                    // A single reading that is a draft or needs no third read. Its author reopens
                    // row 1 for editing, and anyone else starts row 2. For example, A drafts, A
                    // reopens and edits row 1; B opens and gets a new row 2.
                    invalidPersonKey = ConvertToPersonKey(mRead.INTERPRETED_BY_RES_ID_KEY, mResource);
                    if (invalidPersonKey == -1 || activePersonKey == -1)
                    {
                        AbortLoadData();
                        MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                    }
                    else
                    {
                        if (invalidPersonKey == activePersonKey)
                        {
                            mRead.READ_ENABLED = "Y";
                            SetCurrentDWToDisplay(aDSC.ppsDetail, 1);
                        }
                        else
                        {
                            AddNewInterpretationRow(aDSC.ppsDetail, 2);
                        }
                    }
                }
            }
            else
            {
                // Two readings and no third row yet.
                if (aDSC.ppsDetail.INTERPRETATION.Count == 2 && aDSC.ppsDetail.INTERPRETATION.Select(aDSC.ppsDetail.INTERPRETATION.SEQUENCE_IDColumn.ColumnName + " = 3").Length == 0)
                {
                    // The core status is compared alongside the raw status key, so a status that
                    // maps onto the configured conflicted status also counts as conflicted.
                    decimal currentStatus = StatusHelper.GetCoreStatus(aDSC.ppsDetail.PPS[0].STATUS_KEY);
                    // Either blind read is final and flags a third read; IsNeedToGoToThirdRead
                    // returns true only in conflicted status.
                    if ((aDSC.ppsDetail.INTERPRETATION[0].DRAFT == "N" && IsNeedToGoToThirdRead(aDSC.ppsDetail, aDSC.ppsDetail.INTERPRETATION[0])) || (aDSC.ppsDetail.INTERPRETATION[1].DRAFT == "N" && IsNeedToGoToThirdRead(aDSC.ppsDetail, aDSC.ppsDetail.INTERPRETATION[1])))
                    {
                        if (GUIConfiguration.getInstance().IsThirdReaderOneOfTwoBlindReaders)
                        {
                            AddNewInterpretationRow(aDSC.ppsDetail, 3);
                            return;
                        }
                        
                        // Without the third reader configuration, a blind reader sees their own
                        // row read-only, and only a person who read neither row gets row 3.
                        bool found = false;
                        foreach (PPSDetail.INTERPRETATIONRow row in aDSC.ppsDetail.INTERPRETATION)
                        {
                            invalidPersonKey = ConvertToPersonKey(row.INTERPRETED_BY_RES_ID_KEY, mResource);
                            if (invalidPersonKey == -1 || activePersonKey == -1)
                            {
                                AbortLoadData();
                                MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                                return;
                            }
                            if (invalidPersonKey == activePersonKey)
                            {
                                found = true;
                                row.READ_ENABLED = "N";
                                mIsButtonsEnabled = false;
                                SetCurrentDWToDisplay(aDSC.ppsDetail, row.SEQUENCE_ID);
                                break;
                            }
                        }
                        if (!found)
                            AddNewInterpretationRow(aDSC.ppsDetail, 3);
                        return;
                    }
                    else
                    {
                        // No third read is flagged, so the outcome depends on whether either
                        // reading is still a draft.
                        DataRow[] draftReadings = aDSC.ppsDetail.INTERPRETATION.Select(aDSC.ppsDetail.INTERPRETATION.DRAFTColumn.ColumnName + " = 'Y'");

                        if (draftReadings.Length == 0)
                        {
                            // Both readings are final. With the third reader configuration and a
                            // conflicted status, row 3 is added for whoever opens the study.
                            if (GUIConfiguration.getInstance().IsThirdReaderOneOfTwoBlindReaders)
                            {
                                if (aDSC.ppsDetail.PPS[0].STATUS_KEY == GUIConfiguration.getInstance().ReadConflictedStatusKey ||
                                    currentStatus == GUIConfiguration.getInstance().ReadConflictedStatusKey)
                                {
                                    AddNewInterpretationRow(aDSC.ppsDetail, 3);
                                    return;
                                }
                            }

                            bool found = false;
                            foreach (PPSDetail.INTERPRETATIONRow row in aDSC.ppsDetail.INTERPRETATION)
                            {
                                invalidPersonKey = ConvertToPersonKey(row.INTERPRETED_BY_RES_ID_KEY, mResource);
                                if (invalidPersonKey == -1 || activePersonKey == -1)
                                {
                                    AbortLoadData();
                                    MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                                    return;
                                }
                                if (invalidPersonKey == activePersonKey)
                                {
                                    found = true;
                                    // A blind reader reopening their own final row may edit it
                                    // again unless the status is conflicted, in which case the row
                                    // is shown read-only and the buttons are turned off.
                                    if (aDSC.ppsDetail.PPS[0].STATUS_KEY == GUIConfiguration.getInstance().ReadConflictedStatusKey ||
                                        currentStatus == GUIConfiguration.getInstance().ReadConflictedStatusKey)
                                    {
                                        row.READ_ENABLED = "N";
                                        mIsButtonsEnabled = false;
                                    }
                                    else
                                    {
                                        row.READ_ENABLED = "Y";
                                    }
                                    SetCurrentDWToDisplay(aDSC.ppsDetail, row.SEQUENCE_ID);
                                    break;
                                }
                            }
                            if (!found)
                            {
                                // A person who read neither row becomes the third reader only in
                                // conflicted status; otherwise the load stops because the two
                                // readings still wait for resolution.
                                if (aDSC.ppsDetail.PPS[0].STATUS_KEY == GUIConfiguration.getInstance().ReadConflictedStatusKey ||
                                    currentStatus == GUIConfiguration.getInstance().ReadConflictedStatusKey)
                                {
                                    AddNewInterpretationRow(aDSC.ppsDetail, 3);
                                    return;
                                }
                                AbortLoadData();
                                MessageBoxCS.Show(STUDY_INTERPRETED_BY_2_READERS_BUT_NOT_RESOLVED, STUDY_INTERPRETED);
                            }
                        }
                        else
                        {
                            // At least one reading is a draft. Its reader may reopen their own
                            // row, while anyone else is refused.
                            bool found = false;
                            foreach (PPSDetail.INTERPRETATIONRow row in aDSC.ppsDetail.INTERPRETATION)
                            {
                                invalidPersonKey = ConvertToPersonKey(row.INTERPRETED_BY_RES_ID_KEY, mResource);
                                if (invalidPersonKey == -1 || activePersonKey == -1)
                                {
                                    AbortLoadData();
                                    MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                                    return;
                                }
                                if (invalidPersonKey == activePersonKey)
                                {
                                    found = true;
                                    row.READ_ENABLED = "Y";
                                    SetCurrentDWToDisplay(aDSC.ppsDetail, row.SEQUENCE_ID);
                                    break;
                                }
                            }
                            if (!found)
                            {
                                AbortLoadData();
                                mIsButtonsEnabled = false;
                                MessageBoxCS.Show(DRAFT_STUDY, DRAFT_STUDY_EXIST);
                            }
                        }
                        return;
                    }
                }
                // Reached with two rows that include sequence 3, or with more than two rows. When
                // no row has sequence 3, nothing is changed and the buttons stay enabled.
                PPSDetail.INTERPRETATIONRow[] read3 = (PPSDetail.INTERPRETATIONRow[])
                    aDSC.ppsDetail.INTERPRETATION.Select(aDSC.ppsDetail.INTERPRETATION.SEQUENCE_IDColumn.ColumnName + " = 3");
                if (read3.Length > 0)
                {
                    invalidPersonKey = ConvertToPersonKey(read3[0].INTERPRETED_BY_RES_ID_KEY, mResource);
                    if (invalidPersonKey == -1 || activePersonKey == -1)
                    {
                        AbortLoadData();
                        MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                    }
                    else
                    {
                        // The third reader edits row 3. A blind reader sees their own row
                        // read-only, and anyone else is refused because the study is waiting for
                        // resolution.
                        if (invalidPersonKey == activePersonKey)
                        {
                            read3[0].READ_ENABLED = "Y";
                            SetCurrentDWToDisplay(aDSC.ppsDetail, 3);
                        }
                        else
                        {
                            bool found = false;
                            foreach (PPSDetail.INTERPRETATIONRow row in aDSC.ppsDetail.INTERPRETATION)
                            {
                                invalidPersonKey = ConvertToPersonKey(row.INTERPRETED_BY_RES_ID_KEY, mResource);
                                if (invalidPersonKey == -1 || activePersonKey == -1)
                                {
                                    AbortLoadData();
                                    MessageBoxCS.Show(INVALID_RESOURCE_ID, INVALID_RESOURCE_ID_CAPTION);
                                }
                                if (invalidPersonKey == activePersonKey)
                                {
                                    found = true;
                                    row.READ_ENABLED = "N";
                                    mIsButtonsEnabled = false;
                                    SetCurrentDWToDisplay(aDSC.ppsDetail,row.SEQUENCE_ID);
                                    break;
                                }
                            }
                            if (!found)
                            {
                                AbortLoadData();
                                mIsButtonsEnabled = false;
                                MessageBoxCS.Show(STUDY_INTERPRETED_BY_3_READERS_BUT_NOT_RESOLVED, STUDY_INTERPRETED);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the study is in the configured conflicted status (by raw key or
        /// by core status) and either interpretation item of the reading maps to an option whose
        /// GO_TO_THIRD_READER is "Y". ITEM1 is checked before ITEM2. Null items and keys missing
        /// from the lookup are skipped, and outside conflicted status the result is always false.
        /// </summary>
        private bool IsNeedToGoToThirdRead(PPSDetail ppsDetail, PPSDetail.INTERPRETATIONRow read)
        {
            InterpretationOption interpretationOption = new InterpretationOption();
            interpretationOption =
                (InterpretationOption)RISDataStore.getInstance().getLookupTable(interpretationOption.DataSetName);
            decimal status = StatusHelper.GetCoreStatus(ppsDetail.PPS[0].STATUS_KEY);
            if (ppsDetail.PPS[0].STATUS_KEY == GUIConfiguration.getInstance().ReadConflictedStatusKey ||
                status == GUIConfiguration.getInstance().ReadConflictedStatusKey)
            {
                if (!read.IsINTERPRETATION_ITEM1Null())
                {
                    InterpretationOption.INTERPRETATION_OPTIONRow row1 =
                        interpretationOption.INTERPRETATION_OPTION.FindByINTERPRETATION_OPTION_KEY(
                            read.INTERPRETATION_ITEM1);
                    if(row1 != null)
                    {
                        if (row1.GO_TO_THIRD_READER == "Y")
                        {
                            return true;
                        }
                    }
                }
                if (!read.IsINTERPRETATION_ITEM2Null())
                {
                    InterpretationOption.INTERPRETATION_OPTIONRow row2 =
                        interpretationOption.INTERPRETATION_OPTION.FindByINTERPRETATION_OPTION_KEY(
                            read.INTERPRETATION_ITEM2);
                    if (row2 != null)
                    {
                        if (row2.GO_TO_THIRD_READER == "Y")
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// The new row is editable, not final and not marked for document generation, and it
        /// belongs to the current PPS. Reader and date stay unset until a pre-action stamps them.
        /// The display is then pointed at the new sequence.
        /// </summary>
        private void AddNewInterpretationRow(PPSDetail ppsDetail, int sequenceID)
        {
            PPSDetail.INTERPRETATIONRow row2 = ppsDetail.INTERPRETATION.NewINTERPRETATIONRow();

            row2.READ_ENABLED = "Y";
            row2.FINAL_INTERPRETATION = "N";
            row2.INTERP_FOR_DOC_GENERATION = "N";
            row2.PPS_KEY = CurrentContext.PPSKEY;
            row2.SEQUENCE_ID = sequenceID;
            ppsDetail.INTERPRETATION.AddINTERPRETATIONRow(row2);
            SetCurrentDWToDisplay(ppsDetail, sequenceID);
        }

        /// <summary>
        /// Writes the same sequence into every row, so the value is consistent whichever row is
        /// read afterwards; the sequence is passed as decimal because row SEQUENCE_ID values are
        /// passed in directly.
        /// </summary>
        private void SetCurrentDWToDisplay(PPSDetail ppsDetail,decimal sequenceID)
        {
            foreach (var interpretation in ppsDetail.INTERPRETATION)
            {
                interpretation.CURRENT_DW_TO_DISPLAY = sequenceID;
            }
        }

        /// <summary>
        /// Runs after the data arrives. A report in the backup aborts reading, because the study
        /// already has a diagnostic report.
        /// </summary>
        private void ContextAwareBlindRead_OnDataRetrieved(object sender, EventArgs e)
        {
            if (mReportDetailBackup != null && mReportDetailBackup.REPORT.Count > 0)
            {
                MessageBoxCS.Show(DIAGNOSTIC_REPORT_DETECTED, DIAGNOSTIC_REPORT_DETECTED_CAPTION);
                AbortLoadData();
            }
            else
            {
                //Check current PPS status
                decimal coreStatus = StatusHelper.GetCoreStatus(CurrentContext.StatusKey);
                // Aborts only when neither the status key nor its core status equals the
                // conflicted or the read-required key, and the core status equals the key for
                // "Pending", and no resolution exists. Any other status passes this check.
                if (CurrentContext.StatusKey != GUIConfiguration.getInstance().ReadConflictedStatusKey &&
                      CurrentContext.StatusKey != GUIConfiguration.getInstance().ReadRequiredStatusKey &&
                      coreStatus != GUIConfiguration.getInstance().ReadConflictedStatusKey &&
                      coreStatus != GUIConfiguration.getInstance().ReadRequiredStatusKey &&
                      (coreStatus == StatusHelper.GetStatusKeyByStatusName("Pending") &&
                       !InterpretationHelper.InterpretationResolutionExist(CurrentContext.DSC.ppsDetail)))
                {
                    MessageBoxCS.Show(STATUS_INCOMPATIBLE_FOR_READ, INCORRECT_STATUS, MessageBoxButtons.OK);
                    AbortLoadData();
                }
            }
        }

        /// <summary>
        /// The parameter is not used; the caption and buttons are built from the form's own
        /// CurrentContext.
        /// </summary>
        private void ContextAwareBlindRead_OnContextChanged(RISContext CurrentContext)
        {
            string captionFormat = GUIIntercept.ApplyTranslation("Read: {0}");
            Text = string.Format(captionFormat, this.CurrentContext.PatientIdentifier);

            BuildButtons();
        }

        /// <summary>
        /// Sets the caption and button states, then mirrors the arrow images for right-to-left
        /// layouts. btnRead gets no background image in InitializeComponent, hence its null check.
        /// RotateFlip changes the shared image object itself.
        /// </summary>
        private void ContextAwareBlindRead_Load(object sender, EventArgs e)
        {
            string captionFormat = GUIIntercept.ApplyTranslation("Read: {0}");
            Text = string.Format(captionFormat, CurrentContext.PatientIdentifier);
            BuildButtons();

            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                if (btnRead.BackgroundImage != null)
                    btnRead.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                btnReadNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                btnNext.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
                btnPrevious.BackgroundImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }

            GenerateToolTips();
            BuildShortcutsDictionary();
        }

        /// <summary>
        /// Maps each shortcut action to the control that handles it. The negative read shortcut
        /// targets the "next" variant, while Read and Read Next each have their own shortcut.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NAV_BAR_COLLAPSE] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NAV_BAR_EXPAND] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NAV_BAR_TABSELECT_NEXT] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NAV_BAR_TABSELECT_PREVIOUS] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NAV_BAR_TOGGLE] = ultraDockManager1;

            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DWC_SELECT_NEXT_TAB] = contextAwareDWContainer1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DWC_SELECT_PREVIOUS_TAB] = contextAwareDWContainer1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DW_NEGATIVE_READ] = btnNegativeReadNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.READ] = btnRead;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.READ_NEXT] = btnReadNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DRAFT_READ] = chkbDraftReadMammo;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PREVIOUS] = btnPrevious;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NEXT] = btnNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.CLOSE] = btnClose;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.SAVE] = btnOk;
        }

        /// <summary>
        /// The empty third argument leaves the default text; the keys name the tooltip entries.
        /// </summary>
        private void GenerateToolTips()
        {
            // Next tooltip
            btnReadNext.SetToolTip(toolTips, "ReadNextToolTip", "");

            // Negative read next tooltip
            btnNegativeReadNext.SetToolTip(toolTips, "NegativeReadNextToolTip", "");
        }

        /// <summary>
        /// ChangesMade is hooked while the form is active and unhooked on Deactivate, so only the
        /// focused reading form marks itself as changed.
        /// </summary>
        private void ContextAwareBlindRead_Activated(object sender, EventArgs e)
        {
            EventHelper.RegisterEvent(contextAwareDWContainer1.mDWCC, "ChangesMade", new EventHandler(mDWCC_ChangesMade));
        }

        private void ContextAwareBlindRead_Deactivate(object sender, EventArgs e)
        {
            EventHelper.UnRegisterEvent(contextAwareDWContainer1.mDWCC, "ChangesMade", new EventHandler(mDWCC_ChangesMade));
        }

        /// <summary>
        /// Set on the UI thread when the form closes and read by the worker loop to decide whether
        /// to keep waiting.
        /// </summary>
        private bool mFormClosed = false;

        private void ContextAwareBlindRead_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The flag is set before the signal, so the woken worker sees it and exits instead of
            // generating another body.
            mFormClosed = true;
            if (mReportBodyGenerationThreadSignal != null)
            {
                mReportBodyGenerationThreadSignal.Set();
            }
        }

        /// <summary>
        /// Lets an outside controller press Read from any thread. Off the UI thread the call is
        /// queued with BeginInvoke and returns before the click runs. The other ReportingController
        /// handlers below follow the same pattern for their own buttons.
        /// </summary>
        public void ReportingController_ReadClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingController_ReadClick), new object[] { sender, e });
                return;
            }
            btnRead.DoClick(btnRead, null);
        }

        public void ReportingController_ReadNextClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingController_ReadNextClick), new object[] { sender, e });
                return;
            }
            btnReadNext.DoClick(btnReadNext, null);
        }

        public void ReportingController_OkClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingController_OkClick), new object[] { sender, e });
                return;
            }
            btnOk.DoClick(btnRead, null);
        }
        public void ReportingController_CloseClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingController_CloseClick), new object[] { sender, e });
                return;
            }
            btnClose.DoClick(btnRead, null);
        }

        public void ReportingController_NextClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingController_NextClick), new object[] { sender, e });
                return;
            }
            btnNext.DoClick(btnRead, null);
        }

        public void ReportingController_PreviousClick(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(ReportingController_PreviousClick), new object[] { sender, e });
                return;
            }
            btnPrevious.DoClick(btnRead, null);
        }

        private void btnRead_PreAction(object sender, EventArgs e)
        {
            DoReadingPreAction(sender, e);            
        }

        private void btnReadNext_PreAction(object sender, EventArgs e)
        {
            DoReadingPreAction(sender, e);            
        }

        /// <summary>
        /// Runs the data window's negative read strategy before the action validates. Any exception
        /// from it cancels the button's action and shows a message.
        /// </summary>
        private void btnNegativeRead_PreValidate(object sender, EventArgs e)
        {
            if (mNegativeButtonClickedStrategy != null)
            {
                try
                {
                    mNegativeButtonClickedStrategy.PerformStrategy(null, null);
                }
                catch
                {
                    MessageBoxCS.Show(
                        "Negative Read action failed due to wrong data window configurations. Please contact your system administrator.");
                    ((WebServiceActionButton) sender).AbortAction();
                }
            }
        }

        private void btnNegativeRead_PreAction(object sender, EventArgs e)
        {
            DoReadingPreAction(sender, e);            
        }

        private void btnNegativeReadNext_PreValidate(object sender, EventArgs e)
        {
            if (mNegativeButtonClickedStrategy != null)
            {
                try
                {
                    mNegativeButtonClickedStrategy.PerformStrategy(null, null);
                }
                catch
                {
                    MessageBoxCS.Show(
                        "Negative Read action failed due to wrong data window configurations. Please contact your system administrator.");
                    ((WebServiceActionButton) sender).AbortAction();
                }
            }
        }

        private void btnNegativeReadNext_PreAction(object sender, EventArgs e)
        {
            DoReadingPreAction(sender, e);
        }

        /// <summary>
        /// Save, Next and Previous all go through the draft pre-action, so saving from them stores
        /// the active row as a draft and never runs resolution.
        /// </summary>
        private void btnOK_PreAction(object sender, EventArgs e)
        {
            DoDraftPreAction(sender, e);
        }

        private void btnNext_PreAction(object sender, EventArgs e)
        {
            DoDraftPreAction(sender, e);
        }

        private void btnPrevious_PreAction(object sender, EventArgs e)
        {
            DoDraftPreAction(sender, e);
        }

        /// <summary>
        /// If a resolution exists there is nothing to stamp. Otherwise the first row with
        /// READ_ENABLED "Y" gets the current time, the active user and DRAFT "Y". With no such row
        /// and saving applicable, the action is aborted. The filter uses the column's string form,
        /// which is its name when it has no expression.
        /// </summary>
        private void DoDraftPreAction(object sender, EventArgs e)
        {
            mResolvedInterpretationData = null;
            CloseStudyOnSaveAutomatically = true;

            if (InterpretationHelper.InterpretationResolutionExist(CurrentContext.DSC.ppsDetail))
            {
            }
            else
            {
                //look for the active blind read
                PPSDetail.INTERPRETATIONRow[] blindRows =
                    (PPSDetail.INTERPRETATIONRow[])
                    CurrentContext.DSC.ppsDetail.INTERPRETATION.Select(
                        CurrentContext.DSC.ppsDetail.INTERPRETATION.READ_ENABLEDColumn + " = 'Y'");
                if (blindRows.Length == 0)
                {
                    if (SaveIsNA == false)
                    {
                        ((WebServiceActionButton) sender).AbortAction();
                        MessageBoxCS.Show(NO_ACTIVE_ROWS_FOUND, SAVE_FAILED);
                        return;
                    }
                }
                else
                {
                    blindRows[0].INTERPRETATION_DATE = DateTime.Now;
                    blindRows[0].INTERPRETED_BY_RES_ID_KEY = ActiveUser;
                    blindRows[0].DRAFT = "Y";
                }
            }
        }

        /// <summary>
        /// Clears the results of any previous click, including the report body fields the worker
        /// thread fills. It also restores "studyInterpreted" as the web method, because
        /// SetFinalSignWebMethod may have switched this same button to a signing method on an
        /// earlier click.
        /// </summary>
        private void DoReadingPreAction(object sender, EventArgs e)
        {
            mResolvedInterpretationData = null;
            CloseStudyOnSaveAutomatically = true;

            mReportBodyGenerationRequested = false;
            mReportBodyRTF = string.Empty;
            mOutputMessageFromReportBodyGenerationThread = string.Empty;

            WebServiceActionButton webServiceActionButton = (WebServiceActionButton)sender;
            webServiceActionButton.WebServiceMethod = "studyInterpreted";

            // When a resolution already exists, the resolution is only run again and its
            // post-resolve actions applied; no row is stamped.
            if (InterpretationHelper.InterpretationResolutionExist(CurrentContext.DSC.ppsDetail))
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.getResolution started");
                Stopwatch getResolutionStopWatch = new Stopwatch();
                getResolutionStopWatch.Start();
                //stash mode, so no changes to handle!
                mResolvedInterpretationData = InterpretationHelper.getResolution(CurrentContext.DSC);
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.getResolution finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                if (mResolvedInterpretationData != null)
                {
                    getResolutionStopWatch.Reset();
                    PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.RunPostResolveActions started");
                    getResolutionStopWatch.Start();
                    // External reporting users get the background report body path; other users
                    // generate the report in-line.
                    if (ReportingModeHelper.ExternalReportingUser())
                    {
                        RunPostResolveActionsForPACSReporting(mResolvedInterpretationData, sender as WebServiceActionButton);
                    }
                else
                    {
                    RunPostResolveActionsForRisReporting(mResolvedInterpretationData, sender as WebServiceActionButton);
                    }
                    PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.RunPostResolveActions finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                }
                else
                {
                    Logger.Log(124869, FAILED_RESOLVE_INTERPRETATION_DATA);
                }
            }
            else
            {
                //look for the active blind read
                PPSDetail.INTERPRETATIONRow[] blindRows =
                    (PPSDetail.INTERPRETATIONRow[])
                    CurrentContext.DSC.ppsDetail.INTERPRETATION.Select(
                        CurrentContext.DSC.ppsDetail.INTERPRETATION.READ_ENABLEDColumn + " = 'Y'");
                if (blindRows.Length == 0)
                {
                    if (SaveIsNA == false)
                    {
                        ((WebServiceActionButton) sender).AbortAction();
                        MessageBoxCS.Show(NO_ACTIVE_ROWS_FOUND, SAVE_FAILED);
                        return;
                    }
                }
                else
                {
                    // The active row is stamped the same way as in DoDraftPreAction, except that
                    // DRAFT follows the checkbox.
                    blindRows[0].INTERPRETATION_DATE = DateTime.Now;
                    blindRows[0].INTERPRETED_BY_RES_ID_KEY = ActiveUser;
                    if (chkbDraftReadMammo.Checked)
                    {
                        blindRows[0].DRAFT = "Y";
                    }
                    else
                    {
                        // Only a final reading triggers the resolution engine, and its result
                        // drives status, saving and report generation below. A draft stops at the
                        // stamp.
                        blindRows[0].DRAFT = "N";
                        PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.getResolution started");
                        Stopwatch getResolutionStopWatch = new Stopwatch();
                        getResolutionStopWatch.Start();
                        //Prompt Interpretation Resolution Engine
                        mResolvedInterpretationData = InterpretationHelper.getResolution(CurrentContext.DSC);
                        PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.getResolution finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                        if (mResolvedInterpretationData != null)
                        {
                            getResolutionStopWatch.Reset();
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.RunPostResolveActions started");
                            getResolutionStopWatch.Start();
                            if (ReportingModeHelper.ExternalReportingUser())
                            {
                                RunPostResolveActionsForPACSReporting(mResolvedInterpretationData, sender as WebServiceActionButton);
                            }
                            else
                            {
                            RunPostResolveActionsForRisReporting(mResolvedInterpretationData, sender as WebServiceActionButton);
                        }
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingPreAction.RunPostResolveActions finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                        }
                        else
                        {
                            Logger.Log(124869, FAILED_RESOLVE_INTERPRETATION_DATA);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the resolved status is positive and a valid transition, the PPS status is updated.
        /// Then, if the type, row and letter keys all check out, the interpretation is saved. When
        /// the type requires a report, the status moves to "Pending", the row is marked for
        /// document generation and a report body is requested from the worker thread.
        /// </summary>
        private void RunPostResolveActionsForPACSReporting(ResolvedInterpretationData resolvedInterpretationData, WebServiceActionButton btn)
        {
            if (resolvedInterpretationData.StatusKey > decimal.Zero &&
                InterpretationHelper.IsValidDoubleReadStatusKey(
                CurrentContext.DSC.ppsDetail.PPS[0].STATUS_KEY, resolvedInterpretationData.StatusKey))
            {
                InterpretationHelper.UpdatePPSStatus(resolvedInterpretationData.StatusKey,
                                                                  CurrentContext.DSC.ppsDetail);

                if (resolvedInterpretationData.InterpretationTypeKey > decimal.Zero &&
                    InterpretationHelper.IsValidInterpretationTypeKey(
                    resolvedInterpretationData.InterpretationTypeKey)
                    &&
                    InterpretationHelper.IsValidInterpretationKey(resolvedInterpretationData.InterpretationRowKey, CurrentContext.DSC.ppsDetail)
                    &&
                    DistributionUtils.IsValidInterpretationLetterKey(
                    resolvedInterpretationData.InterpretationLetterKey, CurrentContext.DSC))
                {
                    InterpretationHelper.SaveInterperetationData(CurrentContext, CurrentContext.DSC,
                                                                              resolvedInterpretationData);

                        if (InterpretationHelper.isReportRequired(
                        resolvedInterpretationData.InterpretationTypeKey))
                        {
                        decimal mPendingStsKey =
                        StatusHelper.GetStatusKeyByStatusName(
                       "Pending");
                            // -1 means no "Pending" status was found, in which case the status and
                            // action text are left as they are.
                            if (mPendingStsKey != -1)
                            {        
                                InterpretationHelper.UpdatePPSStatus(mPendingStsKey, CurrentContext.DSC.ppsDetail);
                        CurrentContext.DSC.ppsDetail.PPS[0].EXTERNAL_REPORTING_ACTION =
                   GUIIntercept.ApplyTranslation("Report Generation");
                            }

                        // DoReadingOnAction closes the study itself after the report is sent or
                        // has failed, so the save must not close it first.
                        CloseStudyOnSaveAutomatically = false;

  InterpretationHelper.UpdateInterpForDocGenerationColumn(CurrentContext.DSC.ppsDetail,
                                                                                      resolvedInterpretationData.
                                                                                          InterpretationRowKey);

                        // Must run before the Set below: on first use it creates the event that
                        // Set is called on.
                        initializeReportBodyGenerationThread();

              // The fields are cleared before signalling, so a body from an earlier click cannot
              // be taken for this one. DoReadingOnAction treats an empty body as a failure.
              mOutputMessageFromReportBodyGenerationThread = string.Empty;
                        mReportBodyRTF = string.Empty;
                        mReportBodyGenerationRequested = true;
                        mReportBodyGenerationThreadSignal.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Finishes the reading in-line, but only when the configuration asks for resolution to
        /// complete during reading. It restores the report detail removed at load, because
        /// GenerateReport needs it. On success it marks the report for immediate finalization and
        /// switches the button to a signing method. If generation or the switch fails, the report
        /// is removed again so the save carries no report.
        /// </summary>
        private void RunPostResolveActionsForRisReporting(ResolvedInterpretationData resolvedInterpretationData, WebServiceActionButton btn)
        {
            if (resolvedInterpretationData.StatusKey > decimal.Zero &&
                InterpretationHelper.IsValidDoubleReadStatusKey(
                CurrentContext.DSC.ppsDetail.PPS[0].STATUS_KEY, resolvedInterpretationData.StatusKey))
            {
                InterpretationHelper.UpdatePPSStatus(resolvedInterpretationData.StatusKey,
                                                                  CurrentContext.DSC.ppsDetail);

                if (GUIConfiguration.getInstance().CompleteResolutionInReading)
                {
                    if (resolvedInterpretationData.InterpretationTypeKey > decimal.Zero &&
                        InterpretationHelper.IsValidInterpretationTypeKey(
                        resolvedInterpretationData.InterpretationTypeKey)
                        &&
                        InterpretationHelper.IsValidInterpretationKey(resolvedInterpretationData.InterpretationRowKey, CurrentContext.DSC.ppsDetail)
                        &&
                        DistributionUtils.IsValidInterpretationLetterKey(
                        resolvedInterpretationData.InterpretationLetterKey, CurrentContext.DSC))
                    {
                        InterpretationHelper.SaveInterperetationData(CurrentContext, CurrentContext.DSC,
                                                                                  resolvedInterpretationData);

                        if (InterpretationHelper.isReportRequired(resolvedInterpretationData.InterpretationTypeKey))
                        {
                            string mOutputMessage = string.Empty;
                            CurrentContext.DSC.reportDetail = mReportDetailBackup;

                            InterpretationHelper.UpdateInterpForDocGenerationColumn(CurrentContext.DSC.ppsDetail,
                                                                                    resolvedInterpretationData.InterpretationRowKey);
                            if (InterpretationHelper.GenerateReport(resolvedInterpretationData, CurrentContext.DSC, out mOutputMessage))
                            {
                                CurrentContext.DSC.reportDetail.REPORT[0].FINALIZE_IMMEDIATELY = "Y";
                                if(!SetFinalSignWebMethod(btn))
                                {
                                    ClearReport(CurrentContext.DSC);     
                                }
                            }
                            else
                            {
                                ClearReport(CurrentContext.DSC);  
                                Logger.Log(124869, "GenerateReport failed. " + mOutputMessage);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the web method the button calls. Approval is used when sign-off approves and the
        /// user is authorized; otherwise the configured sign level selects one of three signing
        /// methods. If the level matches none of them, the method stays as set and true is still
        /// returned. Only an exception gives false.
        /// </summary>
        private bool SetFinalSignWebMethod(WebServiceActionButton sender)
        {
            try
            {
                if(FinalizationHelper.FinalizeReportOnLastSignButton() && AuthorizationManager.GetAuthLevelCurrentUser("UI.PPS.Reporting.StatusApprovedOnSignOff") == AuthLevelEnum.Authorized)
                {
                    Logger.Log(124908, "ContextAwareBlindRead - reportApproved method called");
                    sender.WebServiceMethod = "reportApproved";    
                }
                else
                {
                    decimal tempSignLevel = (decimal)GUIConfiguration.getInstance().SignLevel;

                    if (tempSignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                    {
                        Logger.Log(124908, "ContextAwareBlindRead - reportSigned1 method called");
                        sender.WebServiceMethod = "reportSigned1";
                    }
                    else if (tempSignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                    {
                        Logger.Log(124908, "ContextAwareBlindRead - reportSigned2 method called");
                        sender.WebServiceMethod = "reportSigned2";
                    }
                    else if (tempSignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                    {
                        Logger.Log(124908, "ContextAwareBlindRead - reportSigned3 method called");
                        sender.WebServiceMethod = "reportSigned3";
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(124869, "SetFinalSignWebMethod failed. Exception : " + ex);
                return false;
            }
        }

        /// <summary>
        /// Starts a worker only when none is alive, creating fresh events each time. The worker
        /// creates its tools once and then serves one request per wake-up until the form closes.
        /// </summary>
        private void initializeReportBodyGenerationThread()
        {
            if (mReportBodyGenerationThread == null || !mReportBodyGenerationThread.IsAlive)
            {
                mReportBodyGenerationThreadSignal = new AutoResetEvent(false);
                mMainThreadSignal = new AutoResetEvent(false);
                mReportBodyGenerationThread = new Thread(new ThreadStart(() =>
                {
                    DWContainer StndReportItems = null;
                    WordProxyInf.IReportingSystem reportingSystem = null;

                    try
                    {
                        // If the tools cannot be created the loop never starts; the finally block
                        // still sets mMainThreadSignal, so a waiting Read click is released with
                        // an empty body.
                        if (initializeTools(out StndReportItems, out reportingSystem))
                        {
                            while (!mFormClosed)
                            {
                                // An AutoResetEvent stays signalled until a waiter takes it, so a
                                // request made right after Start is kept until the worker first
                                // reaches this wait.
                                mReportBodyGenerationThreadSignal.WaitOne();
                                if (!mFormClosed)
                                {
                                    generateReportBodyForPACSReporting(StndReportItems, reportingSystem);
                                    mMainThreadSignal.Set();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(124445, "initializeReportBodyGenerationThread Exception: " + ex.ToString());
                    }
                    finally
                    {
                        // The tools are disposed on the thread that created them; the final Set
                        // wakes any click still waiting after the thread exits.
                        if (reportingSystem != null)
                        {
                            reportingSystem.Dispose();
                            reportingSystem = null;
                        }
                        if (StndReportItems != null)
                        {
                            StndReportItems.Dispose();
                            StndReportItems = null;
                        }
                        mMainThreadSignal.Set();
                    }
                }));
                // The apartment state has to be set before Start, otherwise it throws; the
                // reporting system is then created and used on this single-threaded apartment
                // thread.
                mReportBodyGenerationThread.SetApartmentState(ApartmentState.STA);
                mReportBodyGenerationThread.Start();
            }
        }

        /// <summary>
        /// Both out values are set to null first, so a failure leaves the caller with nulls to
        /// check. The data window container is taken from a cached instance's first child control
        /// and made read-only. Either creation failure is logged and returns false, and entry and
        /// exit are always logged.
        /// </summary>
        private bool initializeTools(out DWContainer StndReportItems, out WordProxyInf.IReportingSystem reportingSystem)
        {
            try
            {
                Logger.Log(124705, "initializeTools entered.");
                StndReportItems = null;
                reportingSystem = null;
                try
                {
                    CachableDWContainer StndReportItemsDWC = CachableDWContainer.GetNewInstance("DataWindow.dll",
                        "DataWindow.dwc.STND_REPORT_ITEMS");
                    StndReportItems = (DWContainer)((Control)StndReportItemsDWC).Controls[0];
                    StndReportItems.ReadOnly = true;
                }
                catch (Exception reportItemsDWCException)
                {
                    Logger.Log(124445, "Can't create STND_REPORT_ITEMS data window container. Exception: " +
                        reportItemsDWCException.ToString());
                    return false;
                }

                try
                {
                    reportingSystem = WordProxyInf.WordProxyFactory.CreateInstance();
                }
                catch (Exception reportingSystemException)
                {
                    Logger.Log(124445, "Can't create reporting system. Exception: " +
                               reportingSystemException.ToString());
                    return false;
                }
                return true;
            }
            finally
            {
                Logger.Log(124705, "initializeTools exit.");
            }
        }

        /// <summary>
        /// Runs on the worker thread and reads CurrentContext and mResolvedInterpretationData from
        /// the form. A body is produced only for the resolving user and for a type that requires a
        /// report. Its out arguments write straight into the form fields, so an exception leaves
        /// the empty values set before the request.
        /// </summary>
        private void generateReportBodyForPACSReporting(DWContainer StndReportItems, WordProxyInf.IReportingSystem reportingSystem)
        {
            if (ReportingModeHelper.ExternalReportingUser() )
            {
                try
                {
                    PPSDetail.INTERPRETATIONRow mInterpretationRow = InterpretationHelper.GetInterpretationRowFromInterpretationResolution(CurrentContext.DSC.ppsDetail);
                    if (mInterpretationRow != null &&
                        mResolvedInterpretationData.InterpretationTypeKey > decimal.Zero &&
                            InterpretationHelper.IsValidInterpretationTypeKey(mResolvedInterpretationData.InterpretationTypeKey) &&
                            InterpretationHelper.isReportRequired(mResolvedInterpretationData.InterpretationTypeKey))
                    {
                        //scenario1: first radiologist finish reading and generate report data, than the second radiologist closes the study
                        if (mInterpretationRow.INTERPRETED_BY_RES_ID_KEY == ActiveUser)
                        //scenario2: first radiologist finish reading and send update http call to server but not call this method
                        //            than the second radiologist opens the study (violating single user per study policy) and then the first
                        //            continues with close
                        //            this sequence will produce exception because first radiologist generate data without opening the study and
                        //            the second radiologist can't close the study
                        //scenario3: first radiologist opens the study and starts readind, the second radiologist opens the study and start
                        //            reading as well. first radiologist finish reading and call http update method than close the study.
                        //            at this point it's not possible to know whether the second reader saved his data already to the database
                        //            or not (he can have all the flags set already on his start reading - if the first reader configured the bits
                        //            incorrectly), so it's also possible in this case to save the data before getting to steps described in
                        //            scenario2.
                        //            in all other cases after the first radiologist done saving data to the database the second radiologist will
                        //            get exception after saving data on close because data for the report will not be able to be generated.
                        {
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.GenerateReportBody started");
                            Stopwatch getResolutionStopWatch = new Stopwatch();
                            getResolutionStopWatch.Start();
                            InterpretationHelper.GenerateReportBody(mResolvedInterpretationData,
                                                        CurrentContext.DSC, StndReportItems, reportingSystem, out mReportBodyRTF,out mOutputMessageFromReportBodyGenerationThread);
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.GenerateReportBody finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                        }
                    }
                }
                catch (Exception exGenerate)
                {
                    Logger.Log(124869, "GenerateReportBody exception: " + exGenerate.ToString());
                }
            }
        }

        /// <summary>
        /// Removing the report detail stops a save from carrying report data; the backup keeps the
        /// original for later use.
        /// </summary>
        private void ClearReport(DataSetContainer aDSC)
        {
            aDSC.reportDetail = null;
            Logger.Log(124908, "ClearReport called");
        }

        /// <summary>
        /// Each read handler records whether to move on to the next study before the shared action
        /// runs; a failed report resets it to false.
        /// </summary>
        private void btnRead_OnAction(object sender, EventArgs e)
        {
            mLoadNextStudy = false;
            DoReadingOnAction(sender, e);
        }

        private void btnReadNext_OnAction(object sender, EventArgs e)
        {
            mLoadNextStudy = true;
            DoReadingOnAction(sender, e);
        }

        private void btnNegativeRead_OnAction(object sender, EventArgs e)
        {
            mLoadNextStudy = false;
            DoReadingOnAction(sender, e);
        }

        private void btnNegativeReadNext_OnAction(object sender, EventArgs e)
        {
            mLoadNextStudy = true;
            DoReadingOnAction(sender, e);
        }

        /// <summary>
        /// Does anything only for external reporting users. When the resolving user needs a report,
        /// it waits for the worker's body. With a body it sends the report with signer details and
        /// leaves the study open. Without one it reverts the Pending status, cancels moving to the
        /// next study and reports the failure. Every other outcome, exceptions included, closes the
        /// study in the finally block.
        /// </summary>
        private void DoReadingOnAction(object sender, EventArgs e)
        {
            if (ReportingModeHelper.ExternalReportingUser())
            {   
                bool tryToCloseStudyOnClick = true;
                try
                {
                    PPSDetail.INTERPRETATIONRow mInterpretationRow = InterpretationHelper.GetInterpretationRowFromInterpretationResolution(CurrentContext.DSC.ppsDetail);
                    if (mInterpretationRow != null &&
                        mResolvedInterpretationData.InterpretationTypeKey > decimal.Zero &&
                            InterpretationHelper.IsValidInterpretationTypeKey(mResolvedInterpretationData.InterpretationTypeKey) &&
                            InterpretationHelper.isReportRequired(mResolvedInterpretationData.InterpretationTypeKey))
                    {
                        //scenario1: first radiologist finish reading and generate report data, than the second radiologist closes the study
                        if (mInterpretationRow.INTERPRETED_BY_RES_ID_KEY == ActiveUser)
                        //scenario2: first radiologist finish reading and send update http call to server but not call this method
                        //            than the second radiologist opens the study (violating single user per study policy) and then the first
                        //            continues with close
                        //            this sequence will produce exception because first radiologist generate data without opening the study and
                        //            the second radiologist can't close the study
                        //scenario3: first radiologist opens the study and starts readind, the second radiologist opens the study and start
                        //            reading as well. first radiologist finish reading and call http update method than close the study.
                        //            at this point it's not possible to know whether the second reader saved his data already to the database
                        //            or not (he can have all the flags set already on his start reading - if the first reader configured the bits
                        //            incorrectly), so it's also possible in this case to save the data before getting to steps described in
                        //            scenario2.
                        //            in all other cases after the first radiologist done saving data to the database the second radiologist will
                        //            get exception after saving data on close because data for the report will not be able to be generated.
                        {
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.Wait started");
                            Stopwatch getResolutionStopWatch = new Stopwatch();
                            getResolutionStopWatch.Start();
                            // When no worker is alive or no generation was requested for this
                            // click, there is nothing to wait for. mReportBodyRTF
                            // is then usually empty, and the failure branch runs.
                            if (mReportBodyGenerationRequested && mReportBodyGenerationThread != null && mReportBodyGenerationThread.IsAlive)
                            {
                                mMainThreadSignal.WaitOne();
                            }
                            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.Wait finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                            if (!string.IsNullOrEmpty(mReportBodyRTF))
                            {
                                // The book number comes from the scheduled step of the current
                                // context; patient id and issuer are sent only when the
                                // configuration asks for them, and are otherwise empty.
                                string bookNumber = RisPacsCommunicationHelper.Instance.getBooknr(
                                   CurrentContext.DSC.spsDetail.SPS.FindBySPS_ID(CurrentContext.SPSID));
                                string rispat_id = string.Empty;
                                if (GUIConfiguration.getInstance().UsePIDForPACSCall)
                                {
                                    rispat_id = CurrentContext.PatientID;
                                }
                                string issuer = string.Empty;
                                if (GUIConfiguration.getInstance().UseIssuerForPACSCall)
                                {
                                    issuer =
                                    RisPacsCommunicationHelper.Instance.GetIssuer(CurrentContext.IssuerOfPidKey);
                                }
                                getResolutionStopWatch.Reset();
                                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.BuildExtraData started");
                                getResolutionStopWatch.Start();
                                string extraData = BuildExtraData(mInterpretationRow);
                                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.BuildExtraData finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                                getResolutionStopWatch.Reset();
                                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.CreateAndSignReport started");
                                getResolutionStopWatch.Start();
                                RisPacsCommunicationHelper.Instance.CreateAndSignReport(bookNumber, rispat_id, issuer, mReportBodyRTF, extraData);
                                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + Thread.CurrentThread.ManagedThreadId + " ContextAwareBlindRead DoReadingOnAction.CreateAndSignReport finished and took: " + getResolutionStopWatch.ElapsedMilliseconds);
                                // After a successful send the study is not closed by this method.
                                tryToCloseStudyOnClick = false;
                            }
                            else
                            {
                                //signing failed, need to revert PENDING status
                                RevertPendingStatus();
                                mLoadNextStudy = false;
                                MessageBoxCS.Show(RISShellView.getInstance(), GUIIntercept.ApplyTranslation(REPORT_GENERATION_FAILED) + Environment.NewLine + mOutputMessageFromReportBodyGenerationThread, false);
                                Logger.Log(124869, "DoReadingOnAction - GenerateReportBody failed. " + mOutputMessageFromReportBodyGenerationThread);
                            }
                        }
                        else
                        {
                            //signing failed, need to revert PENDING status
                            RevertPendingStatus();
                            mLoadNextStudy = false;
                            MessageBoxCS.Show(RISShellView.getInstance(), REPORT_GENERATION_FAILED);
                            Logger.Log(124869, "DoReadingOnAction - other reader has to open the study and generate the report");
                        }
                    }
                }
                catch (Exception ex)
                {
                    RevertPendingStatus();
                    MessageBoxCS.Show(RISShellView.getInstance(),REPORT_GENERATION_FAILED);
                    Logger.Log(124869, "DoReadingOnAction exception: " + ex.ToString());
                }
                finally
                {
                    if (tryToCloseStudyOnClick)
                    {
                        CloseStudy(mLoadNextStudy);
                    }
                }
            }
        }

        /// <summary>
        /// Commits the pending edits in the PPS data, puts the resolved status back and clears the
        /// action text. It then sends a container that holds only a copy of the PPS table, so no
        /// other table goes to the server with this update.
        /// </summary>
        public void RevertPendingStatus()
        {
            CurrentContext.DSC.ppsDetail.AcceptChanges();
            InterpretationHelper.UpdatePPSStatus(mResolvedInterpretationData.StatusKey, CurrentContext.DSC.ppsDetail);
            CurrentContext.DSC.ppsDetail.PPS[0].EXTERNAL_REPORTING_ACTION = string.Empty;

            //hack to update pps only first
            DataSetContainer dscPPSUpdateOnly = new DataSetContainer();
            dscPPSUpdateOnly.ppsDetail = new PPSDetail();
            dscPPSUpdateOnly.ppsDetail.PPS.Merge(CurrentContext.DSC.ppsDetail.PPS);
            RISDataStore.getInstance().PPSUpdated(dscPPSUpdateOnly);
        }

        /// <summary>
        /// Builds the signer string from the row's reader: resource id, then person, then
        /// application user. A full match gives "ReportSignedBy=&lt;USERID&gt; &lt;LAST_NAME&gt;
        /// &lt;FIRST_NAME&gt;;ReportSignedDate=&lt;date&gt;;ConfirmPassword=false;", with the date
        /// in its default string form. If any lookup misses, only "ConfirmPassword=false;" is
        /// returned.
        /// </summary>
        private string BuildExtraData(PPSDetail.INTERPRETATIONRow interpretationRow)
        {
            StringBuilder extraData = new StringBuilder();
            ApplicationUser applicationUsers = new ApplicationUser();
            applicationUsers = (RISDataStore.getInstance().getLookupTable(applicationUsers.DataSetName) as ApplicationUser);
            PersonResource personResource = new PersonResource();
            personResource = (RISDataStore.getInstance().getLookupTable(personResource.DataSetName) as PersonResource);

            PersonResource.RESOURCE_IDRow[] resourceRows =
                (personResource.RESOURCE_ID.Select(
                personResource.RESOURCE_ID.RESOURCE_ID_KEYColumn.ColumnName + "=" + interpretationRow.INTERPRETED_BY_RES_ID_KEY) as
                    PersonResource.RESOURCE_IDRow[]);
            if (resourceRows.Length > 0)
            {
                PersonResource.PERSONRow[] mPersonRow =
                    (personResource.PERSON.Select(
                    personResource.PERSON.PERSON_KEYColumn.ColumnName + "=" + resourceRows[0].PERSON_KEY) as
                        PersonResource.PERSONRow[]);
                if (mPersonRow.Length > 0)
                {
                    ApplicationUser.APPLICATION_USERRow[] mUser = (applicationUsers.APPLICATION_USER.Select(
                        applicationUsers.APPLICATION_USER.PERSON_KEYColumn.ColumnName + "=" + resourceRows[0].PERSON_KEY) as
                                                                      ApplicationUser.APPLICATION_USERRow[]);
                    if (mUser.Length > 0)
                    {
                        // insert signed by and date to extra data
                        extraData.Append("ReportSignedBy="); // user name
                        extraData.Append(mUser[0].USERID);
                        extraData.Append(" ");
                        extraData.Append(mPersonRow[0].LAST_NAME);
                        extraData.Append(" ");
                        extraData.Append(mPersonRow[0].FIRST_NAME);
                        extraData.Append(";");

                        extraData.Append("ReportSignedDate="); // time of signing
                        extraData.Append(interpretationRow.INTERPRETATION_DATE);
                        extraData.Append(";");
                    }
                }
            }
            extraData.Append("ConfirmPassword=false;");
            return extraData.ToString();
        }

        /// <summary>
        /// Uses a temporary button so the same helpers as the toolbar decide whether to open the
        /// next study or just close; the programmatic click runs them at once.
        /// </summary>
        private void CloseStudy(bool loadNextStudy)
        {
            ActionButton mCloseBtn = new ActionButton();
            mCloseBtn.ParentContextForm = this;
            if (loadNextStudy)
            {
                //open next expected study
                new NextHelper(mCloseBtn,
                               false, //prune preload
                               false, //handle preload
                               true, //record Location
                               false, //do preload
                               false); //no preload needed because next is closing the form
            }
            else
            {
                new CloseOnAction(mCloseBtn); //default close just for case
            }
            mCloseBtn.DoClick(mCloseBtn, null);
        }

        private void mDWCC_ChangesMade(object sender, EventArgs e)
        {
            // The flag makes the next save, which happens through Next, treat the form as changed.
            HasChanges = true; //need to set here so that we can handle the saving properly when we call next PPS
        }

        /// <summary>
        /// For each linked PPS, the LINKED_REPORT row is marked deleted, then matching rows are
        /// removed from PPS_ITEM_EXTRA and every other table except PPS and LINKED_REPORT, and
        /// finally from PPS. The result is sent and the link flags are cleared. Rows.Remove drops
        /// rows outright, while Delete leaves a deleted row for the update. Any exception returns
        /// false.
        /// </summary>
        private bool UnLinkStudies(PPSDetail.PPSRow[] linkedItems, DataSetContainer dsc, RISContext CurrentContext)
        {
            try
            {
                foreach (PPSDetail.PPSRow linked in linkedItems)
                {
                    decimal mPPsKey = linked.PPS_KEY;

                    PPSDetail.LINKED_REPORTRow lr = dsc.ppsDetail.LINKED_REPORT.FindByPPS_KEY(mPPsKey);
                    if (lr != null)
                        lr.Delete();

                    //remove pps item extra rows
                    RemovePPS(mPPsKey, dsc.ppsDetail.PPS_ITEM_EXTRA);

                    foreach (DataTable dt in dsc.ppsDetail.Tables)
                    {
                        if ((dt is PPSDetail.PPSDataTable) ||
                                (dt is PPSDetail.LINKED_REPORTDataTable)) //dont remove data from PPS, they will be remove later
                        {
                            //lets take care of the pps table later since it's the last 
                            //one to delete
                            continue;
                        }
                        RemovePPS(mPPsKey, dt);
                    }
                    RemovePPS(mPPsKey, dsc.ppsDetail.PPS);

                    RISDataStore.getInstance().studyUpdated(dsc);

                    FlagCreator.getInstance().RemoveFlagFromContext(CurrentContext, GUIConfiguration.getInstance().LinkedStudyFlag);
                    FlagCreator.getInstance().RemoveFlagFromContext(CurrentContext, GUIConfiguration.getInstance().LinkingStudyFlag);
                    FlagCreator.getInstance().RemoveFlagFromContext(CurrentContext, GUIConfiguration.getInstance().LinkedIDStudyFlagWithoutReport);
                }
            }
            catch (Exception ex)
            {
                Logger.Log(124869, "UnLinkStudies exception : " + ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tables without a PPS_KEY column are skipped. Select returns a separate array, so
        /// removing rows while looping over it does not disturb the loop.
        /// </summary>
        private void RemovePPS(decimal ppsKeyToRemove, DataTable dt)
        {
            string colName = Velneto.LandeTor.Datastore.DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName;
            if (dt.Columns.Contains(colName))
            {
                DataRow[] rows = dt.Select(colName + " = " + ppsKeyToRemove);
                foreach (DataRow row in rows)
                {
                    dt.Rows.Remove(row);
                }
            }
        }

        /// <summary>
        /// Maps a resource key to its person key, returning -1 when the lookup table is missing or
        /// the key is unknown; the callers treat -1 as an invalid reader.
        /// </summary>
        private decimal ConvertToPersonKey(decimal resourceKey, PersonResource mResource)
        {
            if (mResource != null)
            {
                PersonResource.RESOURCE_IDRow[] mRow = (PersonResource.RESOURCE_IDRow[]) (mResource.RESOURCE_ID.Select(
                                                                                mResource.RESOURCE_ID.RESOURCE_ID_KEYColumn.ColumnName +
                                                                                "=" + resourceKey));
                if (mRow.Length > 0)
                {
                    return mRow[0].PERSON_KEY;
                }
            }
            return -1;
        }

        protected override void Dispose(bool disposing)
        {
            // Mono disposes a closed MDI child twice (on close and again from its MDI client).
            if (IsDisposed)
            {
                return;
            }
            if (disposing && (components != null))
            {
                // components holds the designer-created components and is disposed before the base
                // form.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the button bar and data window, and wires the events. Save, Next
        /// and Previous get the draft pre-action. The four read buttons get both a pre-action and
        /// an on-action, and the two negative buttons also get PreValidate. The form loads through
        /// "getDictationAndReport" and is keyed by PPSKEY.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareBlindRead));
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.btnClose = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.btnOk = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.btnNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnPrevious = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnReadNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnRead = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNegativeReadNext = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.btnNegativeRead = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionButton();
            this.contextAwareDWContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.chkbDraftReadMammo = new System.Windows.Forms.CheckBox();
            this.toolTipMgr = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.toolTips = new Velneto.LandeTor.r2Common.Controls.UltraToolTipR2(this.toolTipMgr);
            this.flowLayoutPanel1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolTipMgr
            // 
            this.toolTipMgr.ContainingControl = this;
            this.toolTipMgr.DisplayStyle = Infragistics.Win.ToolTipDisplayStyle.Office2007;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 394);
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.flowLayoutPanel2);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer2.Size = new System.Drawing.Size(799, 40);
            this.splitContainer2.SplitterDistance = 300;
            this.splitContainer2.TabIndex = 1;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.Controls.Add(this.btnNegativeRead);
            this.flowLayoutPanel2.Controls.Add(this.btnNegativeReadNext);

            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 10);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(300, 40);
            this.flowLayoutPanel2.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.btnClose);
            this.flowLayoutPanel1.Controls.Add(this.btnOk);
            this.flowLayoutPanel1.Controls.Add(this.btnNext);
            this.flowLayoutPanel1.Controls.Add(this.btnPrevious);
            this.flowLayoutPanel1.Controls.Add(this.btnReadNext);
            this.flowLayoutPanel1.Controls.Add(this.btnRead);
            this.flowLayoutPanel1.Controls.Add(this.chkbDraftReadMammo);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 12);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(595, 40);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "UI.PPS.BlindRead.Buttons.Close";
            this.btnClose.ActionSucceeded = true;
            this.btnClose.AsyncSave = false;
            this.btnClose.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.DisplayText = "&Close";
            this.btnClose.Location = new System.Drawing.Point(517, 0);
            this.btnClose.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnClose.Name = "btnClose";
            this.btnClose.ParentControl = this;
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.ParentContextForm = this;
            this.btnClose.TabIndex = 3;
            // 
            // btnOk
            // 
            this.btnOk.AccessibleName = "UI.PPS.BlindRead.Buttons.Ok";
            this.btnOk.ActionSucceeded = true;
            this.btnOk.AsyncSave = false;
            this.btnOk.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOk.DisplayText = "&Save";
            this.btnOk.ExtraSaveArgs =
                ((System.Collections.Generic.List<object>)(resources.GetObject("btnOk.ExtraSaveArgs")));
            this.btnOk.ForceSave = true;
            this.btnOk.Location = new System.Drawing.Point(436, 0);
            this.btnOk.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.btnOk.Name = "btnOk";
            this.btnOk.ParentControl = this;
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.ParentContextForm = this;
            this.btnOk.TabIndex = 2;
            this.btnOk.WebServiceMethod = "studyUpdated";
            this.btnOk.PreAction += new System.EventHandler(this.btnOK_PreAction);
            // 
            // btnNext
            // 
            this.btnNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnNext.AccessibleName = "UI.PPS.BlindRead.Buttons.Next";
            this.btnNext.ActionSucceeded = true;
            this.btnNext.AsyncSave = false;
            this.btnNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNext.DisplayText = "Next";
            this.btnNext.ForceSave = false;
            this.btnNext.Location = new System.Drawing.Point(345, 0);
            this.btnNext.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.btnNext.Name = "btnNext";
            this.btnNext.ParentControl = this;
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.ParentContextForm = this;
            this.btnNext.TabIndex = 0;
            this.btnNext.WebServiceMethod = "studyUpdated";
            this.btnNext.PreAction += new System.EventHandler(this.btnNext_PreAction);
            // 
            // btnPrevious
            // 
            this.btnPrevious.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.left_black;
            this.btnPrevious.AccessibleName = "UI.PPS.BlindRead.Buttons.Previous";
            this.btnPrevious.ActionSucceeded = true;
            this.btnPrevious.AsyncSave = false;
            this.btnPrevious.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnPrevious.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnPrevious.DisplayText = "Previous";
            this.btnPrevious.ForceSave = false;
            this.btnPrevious.Location = new System.Drawing.Point(260, 0);
            this.btnPrevious.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.ParentControl = this;
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.ParentContextForm = this;
            this.btnPrevious.TabIndex = 1;
            this.btnPrevious.WebServiceMethod = "studyUpdated";
            this.btnPrevious.PreAction += new System.EventHandler(this.btnPrevious_PreAction);
            // 
            // btnReadNext
            // 
            this.btnReadNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnReadNext.AccessibleName = "UI.PPS.BlindRead.Buttons.Read";
            this.btnReadNext.ActionSucceeded = true;
            this.btnReadNext.AsyncSave = false;
            this.btnReadNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnReadNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnReadNext.DisplayText = "Read Next";
            this.btnReadNext.ForceSave = true;
            this.btnReadNext.Location = new System.Drawing.Point(230, 0);
            this.btnReadNext.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.btnReadNext.Name = "btnReadNext";
            this.btnReadNext.ParentControl = this;
            this.btnReadNext.Size = new System.Drawing.Size(24, 25);
            this.btnReadNext.ParentContextForm = this;
            this.btnReadNext.TabIndex = 4;
            this.btnReadNext.WebServiceMethod = "studyInterpreted";
            this.btnReadNext.PreAction += new System.EventHandler(this.btnReadNext_PreAction);
            this.btnReadNext.OnAction += new System.EventHandler(this.btnReadNext_OnAction);
            // 
            // btnRead
            // 
            this.btnRead.AccessibleName = "UI.PPS.BlindRead.Buttons.Read";
            this.btnRead.ActionSucceeded = true;
            this.btnRead.AsyncSave = false;
            this.btnRead.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnRead.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRead.DisplayText = "Read";
            this.btnRead.ForceSave = true;
            this.btnRead.Location = new System.Drawing.Point(145, 0);
            this.btnRead.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnRead.Name = "btnRead";
            this.btnRead.ParentControl = this;
            this.btnRead.Size = new System.Drawing.Size(75, 25);
            this.btnRead.ParentContextForm = this;
            this.btnRead.TabIndex = 4;
            this.btnRead.WebServiceMethod = "studyInterpreted";
            this.btnRead.PreAction += new System.EventHandler(this.btnRead_PreAction);
            this.btnRead.OnAction += new System.EventHandler(this.btnRead_OnAction);
            // 
            // btnNegativeReadNext
            // 
            this.btnNegativeReadNext.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.right_black;
            this.btnNegativeReadNext.AccessibleName = "UI.PPS.BlindRead.Buttons.NegativeRead";
            this.btnNegativeReadNext.ActionSucceeded = true;
            this.btnNegativeReadNext.AsyncSave = false;
            this.btnNegativeReadNext.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNegativeReadNext.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNegativeReadNext.DisplayText = "Negative Read Next";
            this.btnNegativeReadNext.ForceSave = true;
            this.btnNegativeReadNext.Location = new System.Drawing.Point(230, 0);
            this.btnNegativeReadNext.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.btnNegativeReadNext.Name = "btnNegativeReadNext";
            this.btnNegativeReadNext.ParentControl = this;
            this.btnNegativeReadNext.Size = new System.Drawing.Size(24, 25);
            this.btnNegativeReadNext.ParentContextForm = this;
            this.btnNegativeReadNext.TabIndex = 4;
            this.btnNegativeReadNext.WebServiceMethod = "studyInterpreted";
            this.btnNegativeReadNext.PreValidate += new System.EventHandler(this.btnNegativeReadNext_PreValidate);
            this.btnNegativeReadNext.PreAction += new System.EventHandler(this.btnNegativeReadNext_PreAction);
            this.btnNegativeReadNext.OnAction += new System.EventHandler(this.btnNegativeReadNext_OnAction);
            // 
            // btnNegativeRead
            // 
            this.btnNegativeRead.AccessibleName = "UI.PPS.BlindRead.Buttons.NegativeRead";
            this.btnNegativeRead.ActionSucceeded = true;
            this.btnNegativeRead.AsyncSave = false;
            this.btnNegativeRead.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.btnNegativeRead.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnNegativeRead.DisplayText = "Negative Read";
            this.btnNegativeRead.ForceSave = true;
            this.btnNegativeRead.Location = new System.Drawing.Point(145, 0);
            this.btnNegativeRead.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.btnNegativeRead.Name = "btnNegativeRead";
            this.btnNegativeRead.ParentControl = this;
            this.btnNegativeRead.Size = new System.Drawing.Size(125, 25);
            this.btnNegativeRead.ParentContextForm = this;
            this.btnNegativeRead.TabIndex = 4;
            this.btnNegativeRead.WebServiceMethod = "studyInterpreted";
            this.btnNegativeRead.PreValidate += new System.EventHandler(this.btnNegativeRead_PreValidate);
            this.btnNegativeRead.PreAction += new System.EventHandler(this.btnNegativeRead_PreAction);
            this.btnNegativeRead.OnAction += new System.EventHandler(this.btnNegativeRead_OnAction);
            // 
            // contextAwareDWContainer1
            // 
            this.contextAwareDWContainer1.DataWindowName = "BlindRead";
            this.contextAwareDWContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.contextAwareDWContainer1.HasChanges = false;
            this.contextAwareDWContainer1.Location = new System.Drawing.Point(0, 0);
            this.contextAwareDWContainer1.Name = "contextAwareDWContainer1";
            this.contextAwareDWContainer1.Size = new System.Drawing.Size(799, 394);
            this.contextAwareDWContainer1.TabIndex = 0;
            // 
            // chkbDraftReadMammo
            // 
            this.chkbDraftReadMammo.AccessibleName = "UI.UserPreferences.Reporting.DraftReadMammoByDefault";
            this.chkbDraftReadMammo.AutoSize = true;
            this.chkbDraftReadMammo.Location = new System.Drawing.Point(236, 28);
            this.chkbDraftReadMammo.Name = "chkbDraftReadMammo";
            this.chkbDraftReadMammo.Size = new System.Drawing.Size(73, 17);
            this.chkbDraftReadMammo.TabIndex = 25;
            this.chkbDraftReadMammo.Text = "Draft read";
            this.chkbDraftReadMammo.UseVisualStyleBackColor = true;
            // 
            // ContextAwareBlindRead
            // 
            this.AccessibleName = "UI.PPS.BlindRead.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(799, 460);
            this.ContextMember = "PPSKEY";
            this.Controls.Add(this.contextAwareDWContainer1);
            this.Controls.Add(this.splitContainer2);
            this.Name = "ContextAwareBlindRead";
            this.Text = "ContextAwareBlindRead";
            this.WebServiceMethod = "getDictationAndReport";
            this.Load += new System.EventHandler(this.ContextAwareBlindRead_Load);
            this.Activated += new System.EventHandler(this.ContextAwareBlindRead_Activated);
            this.OnDataRetrieved += new System.EventHandler(this.ContextAwareBlindRead_OnDataRetrieved);
            this.Deactivate += new System.EventHandler(this.ContextAwareBlindRead_Deactivate);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ContextAwareBlindRead_FormClosed);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Implementation of ContextAwareMasterFormInterface

        /// <summary>
        /// Set by BuildInterpretationDataSet and read by BuildButtons; it stays false until data
        /// has been built.
        /// </summary>
        private bool mIsButtonsEnabled = false;
        /// <summary>
        /// The report detail removed from the container at load, kept for the existing report check
        /// and for RIS report generation.
        /// </summary>
        private ReportDetail mReportDetailBackup = null;
        /// <summary>
        /// Set by the read handlers and cleared when report generation fails; it decides whether
        /// CloseStudy moves on to the next study.
        /// </summary>
        private bool mLoadNextStudy = false;

        /// <summary>
        /// Identifies this form type to whatever creates forms by name.
        /// </summary>
        public static readonly string FactoryIdentifier = "BlindRead";

        private ResolvedInterpretationData mResolvedInterpretationData = null;
        /// <summary>
        /// Found in BuildButtons; null hides the negative buttons and disables the strategy call.
        /// </summary>
        private NegativeButtonClickedStrategy mNegativeButtonClickedStrategy = null;
        #endregion

        /// <summary>
        /// The single report body worker; it is replaced only when it is null or no longer alive.
        /// </summary>
        private Thread mReportBodyGenerationThread = null;
        /// <summary>
        /// The worker's message for the last body; it is shown to the user when the body is empty.
        /// </summary>
        private string mOutputMessageFromReportBodyGenerationThread = string.Empty;
        /// <summary>
        /// True only after this click requested a body; it guards the wait in DoReadingOnAction so
        /// a click without a request never blocks.
        /// </summary>
        private bool mReportBodyGenerationRequested = false;
        /// <summary>
        /// The RTF body the worker produced for this click; empty means failure.
        /// </summary>
        private string mReportBodyRTF = string.Empty;
        #region Designer Elements

        System.ComponentModel.IContainer components = null;

        private FlowLayoutPanel flowLayoutPanel1;
        private WebServiceActionButton btnNext;
        private WebServiceActionButton btnPrevious;
        private OK btnOk;
        private Cancel btnClose;
        private ContextAwareDWContainer contextAwareDWContainer1;
        private WebServiceActionButton btnReadNext;
        private WebServiceActionButton btnRead;
        private SplitContainer splitContainer2;
        private FlowLayoutPanel flowLayoutPanel2;
        private CheckBox chkbDraftReadMammo;
        private WebServiceActionButton btnNegativeReadNext;
        private WebServiceActionButton btnNegativeRead;

        #endregion Designer Elements

        #region ToolTips

        private UltraToolTipManager toolTipMgr;
        private UltraToolTipR2 toolTips;

        #endregion
    }
}
