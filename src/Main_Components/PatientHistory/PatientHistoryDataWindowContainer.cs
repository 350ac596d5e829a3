/*
 * Hosts a data window control above a row of Previous, Next, View Scans and Close buttons, with a
 * dockable patient identification pane docked on top, and ties it to a patient history grid. The
 * current grid row is kept in mCurrentPHRow as a site worklist key plus its index among the grid's
 * filtered non-group-by rows. That row is updated by filter, sort and selection events, by the
 * navigation buttons, and when the container is shown. When the parent is deactivated, the current
 * key is saved per patient history, and the next row lookup uses it once and then discards it. The
 * Show overloads must run first: they set the hosted control, the order and person keys and the
 * event hooks that the other methods rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;

using Velneto.LandeTor.r2Common.Utils;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;

using Velneto.LandeTor.Lib.util;

using Velneto.LandeTor.Logging;


using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.DataWindow;
using DataWindowBase = Velneto.LandeTor.DataWindow.DataWindowBase;

using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Scanning;
using System.Linq;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.ViewModel;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.PatientIdentificationNS;
using Infragistics.Win.UltraWinDock;
using System.Drawing.Drawing2D;

namespace Velneto.LandeTor.UI.Main_Components.PatientHistory {
    public class PatientHistoryDataWindowContainer : UserControl, Velneto.LandeTor.r2Common.Controls.IComponents {
        /// <summary>
        /// Logger named "RISActions"; the View Scans click writes its start and its elapsed
        /// TickCount milliseconds here.
        /// </summary>
        public static readonly log4net.ILog perfLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("RISActions");

        /// <summary>
        /// Applies the singleton pattern. Single instance that manages the pinned down patient history's dockablewindow
        /// </summary>
        private static PatientHistoryDataWindowContainer _instance = null;

        /// <summary>
        /// Applies the singleton pattern. 
        /// </summary>
        public static PatientHistoryDataWindowContainer getInstance() {
            // Lazily creates the instance; the constructor also overwrites _instance, so the most
            // recently constructed container is the one returned.
            if (_instance == null)
                return _instance = new PatientHistoryDataWindowContainer();
            else return _instance;
        }

        /// <summary>
        /// Stores the control that will be added on this control
        /// </summary>
        private Control dataWindow;

        /// <summary>
        /// Stores the patient history to which this control is hooked on
        /// </summary>
        private PatientHistory mRelatedPatientHistory;

        /// <summary>
        /// Key and filtered-row index of the current patient history row. It is null when the grid
        /// has no filtered rows or no match was found. It is (-1, -1) when rows exist but none
        /// carries the current patient history flag.
        /// </summary>
        private UltraGridRowKeyAndPosition mCurrentPHRow;

        /// <summary>
        /// Only stored here; the setter of Deactivated is what acts on it.
        /// </summary>
        private bool mParentDeactivated;

        /// <summary>
        /// Site worklist key saved per PatientHistory object when the parent is deactivated.
        /// GetCurrentPHRow removes the entry on every call, so a saved key is used at most once.
        /// </summary>
        private Dictionary<object, decimal> mPatientHistoryPrevSiteWLKey;
        /// <summary>
        /// Order and person keys set by the four-argument Show overload; both are 0 when the shell
        /// has no current context. They decide whether View Scans is enabled.
        /// </summary>
        private decimal orderKeyOnInit = 0;
        private decimal personKeyOnInit = 0;
        private Infragistics.Win.UltraWinToolTip.UltraToolTipManager ultraToolTipManager1;
        private SplitContainer splitContainer1;
        private Infragistics.Win.Misc.UltraButton btnViewScans;
        private Infragistics.Win.Misc.UltraButton btnPrev;
        private Infragistics.Win.Misc.UltraButton btnNext;
        private Infragistics.Win.UltraWinDock.AutoHideControl _PatientHistoryDataWindowContainerAutoHideControl;
        private Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        private System.Windows.Forms.Panel pnlPatientIdentification;
        private Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        private Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _PatientHistoryDataWindowContainerUnpinnedTabAreaBottom;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _PatientHistoryDataWindowContainerUnpinnedTabAreaTop;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _PatientHistoryDataWindowContainerUnpinnedTabAreaRight;
        private Infragistics.Win.UltraWinDock.UnpinnedTabArea _PatientHistoryDataWindowContainerUnpinnedTabAreaLeft;
        private PatientIdentification patientIdentification;
        private Infragistics.Win.Misc.UltraButton btnClose;
        /// <summary>
        /// Holds the tooltip and dock managers so that Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Assigns the singleton before building the controls, so a direct construction replaces
        /// whatever getInstance returned before.
        /// </summary>
        public PatientHistoryDataWindowContainer() {
            _instance = this;
            InitializeComponent();
            mPatientHistoryPrevSiteWLKey = new Dictionary<object, decimal>();
        }

        /// <summary>
        /// Setting true snapshots the current row key for the related patient history, so that it
        /// can be restored after the parent is reactivated.
        /// </summary>
        public bool Deactivated {
            get {
                return mParentDeactivated;
            }
            set {
                mParentDeactivated = value;
                // A new entry is added only while the pane is open, but an existing entry is
                // always overwritten. For example, current row (42, 3) stores 42 for that history.
                if (mParentDeactivated) {
                    if (mCurrentPHRow != null && mRelatedPatientHistory != null) {
                        if (!mPatientHistoryPrevSiteWLKey.ContainsKey(mRelatedPatientHistory)) {
                            if (!RISShellView.getInstance().GetPaneFromControl(this).Closed) {
                                mPatientHistoryPrevSiteWLKey.Add(mRelatedPatientHistory, mCurrentPHRow.Key);
                            }
                        } else {
                            mPatientHistoryPrevSiteWLKey[mRelatedPatientHistory] = mCurrentPHRow.Key;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the patient history to which this control is hooked on
        /// </summary>
        public PatientHistory RelatedPatientHistory {
            get {
                return mRelatedPatientHistory;
            }
        }

        /// <summary>
        /// Shows the patient history data window container
        /// </summary>
        /// <param name="aControl">the control to be added on the patient grid</param>
        public void ShowPatientHistoryDataWindowContainer(Control aControl) {
            ShowPatientHistoryDataWindowContainer(aControl, null);
        }

        /// <summary>
        /// Shows the patient history data window container
        /// </summary>
        /// <param name="aControl">the control to be added on the patient grid</param>
        /// <param name="relatedPatientHistory">the patient history where the patient history data window container will be hooked</param>
        public void ShowPatientHistoryDataWindowContainer(Control aControl, PatientHistory relatedPatientHistory) {
            // Without a shell context, both scan keys fall back to 0.
            if (RISShellView.getInstance().CurrentContext != null) {
                ShowPatientHistoryDataWindowContainer(aControl, relatedPatientHistory, RISShellView.getInstance().CurrentContext.OrderID, RISShellView.getInstance().CurrentContext.PatientPK);
            } else {
                ShowPatientHistoryDataWindowContainer(aControl, relatedPatientHistory, 0, 0);
            }
        }

        /// <summary>
        /// Shows the patient history data window container
        /// </summary>
        /// <param name="aControl">the control to be added on the patient grid</param>
        /// <param name="relatedPatientHistory">the patient history where the patient history data window container will be hooked</param>
        /// <param name="orderKeyForScanDocs">Order key for the scandocs to be displayed</param>
        public void ShowPatientHistoryDataWindowContainer(Control aControl, PatientHistory relatedPatientHistory, decimal orderKeyForScanDocs, decimal personKeyForScanDocs) {
            // The keys are stored before the private show runs, because that method reads them to
            // enable View Scans.
            orderKeyOnInit = orderKeyForScanDocs;
            personKeyOnInit = personKeyForScanDocs;
            showPatientHistoryDataWindowContainer(aControl, relatedPatientHistory);

            // Each shortcut action is mapped to this container's button only if the history has no
            // mapping for it yet, so an earlier mapping is kept.
            if (relatedPatientHistory != null && !relatedPatientHistory.patientHistoryShorcutsDictionary.Keys.Contains(ShortcutsEnums.ShortcutAction.NextButton)) {
                relatedPatientHistory.patientHistoryShorcutsDictionary[ShortcutsEnums.ShortcutAction.NextButton] = this.btnNext;
            }

            if (relatedPatientHistory != null && !relatedPatientHistory.patientHistoryShorcutsDictionary.Keys.Contains(ShortcutsEnums.ShortcutAction.PreviousButton)) {
                relatedPatientHistory.patientHistoryShorcutsDictionary[ShortcutsEnums.ShortcutAction.PreviousButton] = this.btnPrev;
            }

            if (relatedPatientHistory != null && !relatedPatientHistory.patientHistoryShorcutsDictionary.Keys.Contains(ShortcutsEnums.ShortcutAction.CloseButton)) {
                relatedPatientHistory.patientHistoryShorcutsDictionary[ShortcutsEnums.ShortcutAction.CloseButton] = this.btnClose;
            }
        }

        private void showPatientHistoryDataWindowContainer(Control aControl, PatientHistory relatedPatientHistory) {
            // When the shell ignores patient history changes, nothing is shown or rehooked,
            // although the scan keys were already stored by the caller.
            if (RISShellView.getInstance().IgnorePatientHistoryChanges)
                return;

            SetRelatedPatientHistory(relatedPatientHistory);

            // Panel1 is always emptied. A non-null control replaces the hosted content, and a null
            // control closes the shell's container pane instead.
            splitContainer1.Panel1.Controls.Clear();
            if (aControl != null) {
                dataWindow = aControl;
                splitContainer1.Panel1.Controls.Add(aControl);
                aControl.Dock = DockStyle.Fill;
                // Hooks the grid events before the row position is computed, and only when a
                // related history is set.
                RegisterFilterChangeEvents();

                // Forces a lookup in the grid by the saved key, or else by the context's site
                // worklist key. This ignores the pane state and consumes any saved key.
                SetCurentPHGridRowPosition();

                // The pane is reopened first and then floated.
                RISShellView.getInstance().GetPaneFromControl(this).Closed = false;
                RISShellView.getInstance().GetPaneFromControl(this).Float(true);

                // View Scans is enabled only if the patient of personKeyOnInit has a scan document
                // whose order key equals orderKeyOnInit; rows with a null order key never count.
                bool isVisible = false;
                // Example: person 7 with documents on orders 10 and 11, and orderKeyOnInit 11,
                // enables the button; orderKeyOnInit 12 disables it.
                ScanDocumentList scanDocList = RISDataStore.getInstance().getScanDocumentListByPersonKey(personKeyOnInit);
                foreach (ScanDocumentList.SCAN_DOCUMENTRow row in scanDocList.SCAN_DOCUMENT) {
                    if (!row.IsORDER_KEYNull() && row.ORDER_KEY == orderKeyOnInit) {
                        isVisible = true;
                        break;
                    }
                }
                this.btnViewScans.Enabled = isVisible;
            } else {
                if (RISShellView.getInstance().GetPaneFromControl(RISShellView.getInstance().patientHistoryDataWindowContainer1) != null) {
                    RISShellView.getInstance().GetPaneFromControl(RISShellView.getInstance().patientHistoryDataWindowContainer1).Closed = true;
                }
            }
        }

        /// <summary>
        /// Loads the patient identification to the control, and registers the details of this control to the changes made in the dwc
        /// </summary>
        /// <param name="arrData">The data needed for populating the patient identification</param>
        /// <remarks>This should be called after the dwc is registered</remarks>
        public void LoadAndRegisterPatientIdentificationToChanges(ArrayList arrData) {
            // Meant to be called after the data window has been set by a Show call, since the
            // DataChanged hook is taken from the hosted control.
            if (PatientHistory.phLogger.IsDebugEnabled) { PatientHistory.phLogger.Debug(string.Format("LoadAndRegisterPatientIdentificationToChanges() - Started for {0}", Name)); }
            if (PatientHistory.phLogger.IsInfoEnabled) { PatientHistory.phLogger.Info(string.Format("LoadAndRegisterPatientIdentificationToChanges() - UsePatientIdentificationDataWindow is set to {0}", GUIConfiguration.getInstance().UsePatientIdentificationDataWindow)); }

            // When the configuration disables the identification data window, the pane is simply
            // closed and nothing is created.
            if (GUIConfiguration.getInstance().UsePatientIdentificationDataWindow) {
                ultraDockManager1.DockAreas[0].Closed = false;

                // The first call creates the identification control. Later calls refresh the
                // control already in the panel with the new data.
                if (pnlPatientIdentification.Controls.Count == 0) {
                    patientIdentification = new PatientIdentification(arrData);
                } else {
                    PatientIdentification p = pnlPatientIdentification.Controls[0] as PatientIdentification;
                    p.RefreshPatientIdentificationData(arrData);
                }

                if (PatientHistory.phLogger.IsInfoEnabled) { PatientHistory.phLogger.Info(string.Format("LoadAndRegisterPatientIdentificationToChanges() - EnablePatientIdentificationDockablePane is set to {0}", GUIConfiguration.getInstance().EnablePatientIdentificationDockablePane)); }

                // With the dockable pane disabled, it is pinned in place: no double-click action,
                // no dragging or floating, and no caption.
                if (!GUIConfiguration.getInstance().EnablePatientIdentificationDockablePane) {
                    ultraDockManager1.DefaultPaneSettings.DoubleClickAction = PaneDoubleClickAction.None;
                    ultraDockManager1.ControlPanes["PatientIdentification"].Settings.AllowDragging = Infragistics.Win.DefaultableBoolean.False;
                    ultraDockManager1.ControlPanes["PatientIdentification"].Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
                    ultraDockManager1.ControlPanes["PatientIdentification"].Settings.ShowCaption = Infragistics.Win.DefaultableBoolean.False;
                }

                // Adds 20 pixels for the caption shown when the pane is dockable. For example, a
                // 77-pixel identification becomes 97; otherwise it stays 77. The docking area,
                // window, flyout and panel all receive this same height.
                windowDockingArea1.Height = GUIConfiguration.getInstance().EnablePatientIdentificationDockablePane ? patientIdentification.Height + 20 : patientIdentification.Height;
                dockableWindow1.Height = windowDockingArea1.Height;
                ultraDockManager1.ControlPanes["PatientIdentification"].FlyoutSize = new Size(ultraDockManager1.ControlPanes["PatientIdentification"].FlyoutSize.Width, windowDockingArea1.Height);
                pnlPatientIdentification.Height = windowDockingArea1.Height;
                pnlPatientIdentification.Controls.Add(patientIdentification);

                // Only a ContextAwareDWContainer reports DataChanged; for other hosted controls
                // the identification is not refreshed on data changes.
                ContextAwareDWContainer dwc = dataWindow as ContextAwareDWContainer;
                if (dwc != null) {
                    dwc.DataChanged += new EventHandler(DWC_DataChanged);
                }
            } else {
                ultraDockManager1.ControlPanes["PatientIdentification"].Close();
            }

            if (PatientHistory.phLogger.IsDebugEnabled) { PatientHistory.phLogger.Debug(string.Format("LoadAndRegisterPatientIdentificationToChanges() - Ended")); }
        }

        /// <summary>
        /// Event handler for the data changed event of the dwc.
        /// </summary>
        /// <remarks>Data can change if the user click save which updates the database with any changes on the dwc, or by the ljump function that repopulates the dwc fields to reflect the previously selected row in the worklist ( if there are unsaved changes it will be lost ). </remarks>
        void DWC_DataChanged(object sender, EventArgs e) {
            // Layout is suspended while the identification may be reloaded.
            if (PatientHistory.phLogger.IsDebugEnabled) { PatientHistory.phLogger.Debug(string.Format("DWC_DataChanged - Started")); }
            this.SuspendLayout();

            DataWindowBase.ChangesMadeEventArgs changesMadeEventArgs = e as DataWindowBase.ChangesMadeEventArgs;
            // The refresh happens only when the arguments carry the changed control mapping and
            // PatientIdentification reports a patient detail change.
            if (patientIdentification != null && changesMadeEventArgs != null && PatientIdentification.HasPatientDetailDataChanged(changesMadeEventArgs.Sender, changesMadeEventArgs.ControlMapping)) {
                patientIdentification.RefreshPatientIdentificationData();
            }

            this.ResumeLayout();
            if (PatientHistory.phLogger.IsDebugEnabled) { PatientHistory.phLogger.Debug(string.Format("DWC_DataChanged - Ended")); }
        }

        /// <summary>
        /// Sets the patient history to which this control is hooked on.
        /// </summary>
        /// <param name="relatedPatientHistory">the patient history where the patient history data window container will be hooked</param>
        private void SetRelatedPatientHistory(PatientHistory relatedPatientHistory) {
            mRelatedPatientHistory = relatedPatientHistory;
        }

        /// <summary>
        /// Registers the events that will let the data window update to reflect the changes on the worklist or patient history when filtering.
        /// </summary>
        private void RegisterFilterChangeEvents() {
            // Subscribes by event name through EventHelper. Filter completion and sort change go
            // to HandlePHFilterChange, grid selection goes to AfterSelectChange, and the dock
            // manager's pane button clicks go to PatientHistoryDWC_OnClosed.
            PatientHistory relatedPatientHistory = RelatedPatientHistory;

            if (relatedPatientHistory != null) {
                EventHelper.RegisterEvent(relatedPatientHistory.baseWorkListControl, "OnAfterRowFilterChangedCompleted", new EventHandler(HandlePHFilterChange));
                EventHelper.RegisterEvent(relatedPatientHistory.baseWorkListControl.ultraGrid1, "AfterSortChange", new BandEventHandler(HandlePHFilterChange));

                EventHelper.RegisterEvent(relatedPatientHistory.baseWorkListControl, "SelectedChanged", new EventHandler(AfterSelectChange));
                EventHelper.RegisterEvent(RISShellView.getInstance().GetPaneFromControl(this).Manager, "BeforePaneButtonClick", new CancelablePaneButtonEventHandler(PatientHistoryDWC_OnClosed));
            }
        }

        /// <summary>
        /// Only the pane's Close button drops the saved key, so a closed and reopened container
        /// starts from the context row rather than the deactivation snapshot.
        /// </summary>
        private void PatientHistoryDWC_OnClosed(object sender, CancelablePaneButtonEventArgs e) {
            if (e.Button == PaneButton.Close) {
                if (RelatedPatientHistory != null) {
                    if (mPatientHistoryPrevSiteWLKey.ContainsKey(RelatedPatientHistory)) {
                        mPatientHistoryPrevSiteWLKey.Remove(RelatedPatientHistory);
                    }
                }
            }

        }
        /// <summary>
        /// Handles the event that reports if there is a change in the grid selection. PHDWC is informed with this change.
        /// </summary>
        /// <param name="sender">the selected patient history</param>
        /// <param name="e">Additional event data</param>
        public void AfterSelectChange(object sender, EventArgs e) {
            // Keeps the same key and only recomputes its index, since selecting or reordering can
            // move the row. For example, key 42 at index 3, now found at index 5, becomes (42, 5).
            // If the key is no longer among the filtered rows, the old value stays.
            if (RelatedPatientHistory != null && mCurrentPHRow != null) {
                //Get new position in PH.
                decimal siteWlKey = mCurrentPHRow.Key;
                // The SITE_WORKLIST_KEY cell must hold a decimal for this unboxing cast to
                // succeed.
                int newpos = RelatedPatientHistory.baseWorkListControl.ultraGrid1.Rows.GetFilteredInNonGroupByRows().ToList().FindIndex(row => (decimal)row.Cells["SITE_WORKLIST_KEY"].Value == siteWlKey);

                if (newpos == -1) {
                    return;
                }

                mCurrentPHRow = new UltraGridRowKeyAndPosition((decimal)RelatedPatientHistory.baseWorkListControl.ultraGrid1.Rows.GetFilteredInNonGroupByRows()[newpos].GetCellValue("SITE_WORKLIST_KEY"), newpos);
            }
        }

        /// <summary>
        /// Leaves mCurrentPHRow unchanged when no history is related; otherwise it may become null
        /// if the key is not in the grid.
        /// </summary>
        private void SetCurentPHGridRowPosition() {
            PatientHistory relatedPatientHistory = RelatedPatientHistory;

            if (relatedPatientHistory != null) {
                mCurrentPHRow = GetCurrentPHRow(relatedPatientHistory, true);
            }
        }

        /// <summary>
        /// Handles the customized events happening in the grid.
        /// </summary>
        /// <param name="sender">the object sending the event</param>
        /// <param name="e">the event data</param>
        private void HandlePHFilterChange(object sender, EventArgs e) {
            // Ignored while the pane is closed, and acts only when the sender is an UltraGrid.
            if (RISShellView.getInstance().GetPaneFromControl(this).Closed)
                return;

            UltraGrid ug = sender as UltraGrid;
            if (ug != null) {

                // The current row is taken to be the first filtered row that carries the
                // configured current patient history flag.
                int newPosition =
                    ug.Rows.GetFilteredInNonGroupByRows().ToList().FindIndex(row => FlagCreator.getInstance().IsFlagSet(row, ((SystemConfiguration)GUIConfiguration.getInstance()).CurrentPatientHistoryFlag));

                if (newPosition != -1) {
                    mCurrentPHRow = new UltraGridRowKeyAndPosition((decimal)ug.Rows.GetFilteredInNonGroupByRows()[newPosition].GetCellValue("SITE_WORKLIST_KEY"), newPosition);
                } else //current prior work worklist row is no longer filtered.(i.e. scandocstatus =processign)
                {
                    // The (-1, -1) sentinel makes Next lead to index 0 and keeps Previous
                    // disabled. For example, with 4 rows, EnableDisableNavButtons computes 3 > -1,
                    // so Next is enabled, and -1 > 0 is false, so Previous stays disabled.
                    if (ug.Rows.GetFilteredInNonGroupByRows().Length != 0) {
                        mCurrentPHRow = new UltraGridRowKeyAndPosition((decimal)(-1), (-1));
                    } else {
                        mCurrentPHRow = null; //grid is empty
                    }
                }
                EnableDisableNavButtons();
            }
        }

        private void btnViewScans_Click(object sender, EventArgs e) {
            int start = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info("Scanning - Start View Scan click,0");

            // Needs the history's data set container; without it the click does nothing.
            if (mRelatedPatientHistory == null || mRelatedPatientHistory.DSCforDWCData == null) { return; }

            DataSetContainer dsContainer = mRelatedPatientHistory.DSCforDWCData;
            List<decimal> prescription_key = new List<decimal>();
            if (mRelatedPatientHistory.DSCforDWCData.spsDetail != null) {
                // Collects every SPS_ID of the SPS table. When exactly one exists, that
                // prescription is passed to DisplaySpecificScanDocType; otherwise 0 is passed.
                prescription_key = new List<decimal>(from spsRow in mRelatedPatientHistory.DSCforDWCData.spsDetail.SPS.AsEnumerable() select spsRow.Field<decimal>("SPS_ID"));
            }

            RISContext risContext = new RISContext();
            risContext.DSC = dsContainer;
            // The viewer is opened for the first order in the container's order detail.
            ScanDocViewModel vm = new ScanDocViewModel(dsContainer.patientDetail, dsContainer.scanDocumentList, dsContainer.scanDocumentDetail, dsContainer.orderDetail.ORDERS[0].ORDER_KEY, prescription_key, ScanDocTypeHelper.GetBodyPartsListBySPSTable(dsContainer.spsDetail), false, dsContainer.orderDetail, dsContainer.spsDetail);
            vm.DisplaySpecificScanDocType(dsContainer.orderDetail.ORDERS[0].ORDER_KEY, prescription_key.Count == 1 ? prescription_key[0] : 0, ((SystemConfiguration)GUIConfiguration.getInstance()).ScannedOrderDocumentTypeKey);
            Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View.NewScanDocViewerWPF scanDocViewer = new Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View.NewScanDocViewerWPF(vm);

            // Makes the shell window the owner of the WPF viewer through its native handle before
            // the viewer is shown non-modally.
            var interopHelper = new System.Windows.Interop.WindowInteropHelper(scanDocViewer);
            interopHelper.Owner = Velneto.LandeTor.UI.Views.RISShellView.getInstance().Handle;
            scanDocViewer.Show();
            int end = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled) perfLogger.Info(String.Format("Scanning - End View Scan click,{0}", end - start));
        }

        /// <summary>
        /// Moves the cursor in the patient history grid by 1 row, allowing the user to move to the next selected patient without closing the data window
        /// </summary>
        /// <param name="sender">button was pressed</param>
        /// <param name="e">Additional event data</param>
        private void btnNext_Click(object sender, EventArgs e) {
            int step = 1;
            HandlePrevNextButtons(step);
        }

        /// <summary>
        /// Moves the cursor in the patient history grid by 1 row, allowing the user to go back to the previous selected patient without closing the data window
        /// </summary>
        /// <param name="sender">button was pressed</param>
        /// <param name="e">Additional event data</param>
        private void btnPrev_Click(object sender, EventArgs e) {
            int step = -1;
            HandlePrevNextButtons(step);
        }

        /// <summary>
        /// Both buttons are disabled at the start and are not re-enabled in this method. The move
        /// is bounded by the count of filtered rows; for example, position 0 with step -1 gives -1,
        /// which is refused with a message and a log entry. Any exception during the move is caught
        /// and logged.
        /// </summary>
        private void HandlePrevNextButtons(int step) {
            this.btnNext.Enabled = false;
            this.btnPrev.Enabled = false;

            try {
                PatientHistory relatedPatientHistory = RelatedPatientHistory;

                if (relatedPatientHistory != null) {
                    var grid = relatedPatientHistory.baseWorkListControl.ultraGrid1;
                    // Uses the cached row while the pane is open, and a grid search while it is
                    // closed.
                    UltraGridRowKeyAndPosition currentRow = GetCurrentPHRow(relatedPatientHistory);
                    Int32 currPosition = currentRow.Index;
                    // Now arrived at the 2nd last row bounce back
                    if (currPosition + step > grid.Rows.GetFilteredInNonGroupByRows().Length || currPosition + step < 0) {
                        MessageBoxCS.Show("This operation will get outside the bounds of the current patient history grid.", true);
                        Logger.Log(125447, "currPosition + step = " + (currPosition + step).ToString() + "PH Grid length:" + grid.Rows.GetFilteredInNonGroupByRows().Length);
                        return;
                    }
                    grid.ActiveRow = grid.Rows.GetFilteredInNonGroupByRows()[currPosition + step];
                    // Records the new key and index before the selection changes, so the cache
                    // already points at the target row.
                    mCurrentPHRow = new UltraGridRowKeyAndPosition((decimal)grid.ActiveRow.GetCellValue("SITE_WORKLIST_KEY"), currPosition + step);
                    // Detaches the AfterSelectChange handler while the selection is replaced
                    // programmatically, then attaches it again.
                    EventHelper.UnRegisterEvent(relatedPatientHistory.baseWorkListControl, "SelectedChanged", new EventHandler(AfterSelectChange));
                    grid.Selected.Rows.Clear();
                    grid.Selected.Rows.Add(grid.ActiveRow);
                    EventHelper.RegisterEvent(relatedPatientHistory.baseWorkListControl, "SelectedChanged", new EventHandler(AfterSelectChange));

                    // Hands the new active row, with the cell area, to the worklist control's
                    // double-click handling.
                    DoubleClickRowEventArgs doubleClickRowEventArgs = new DoubleClickRowEventArgs(grid.ActiveRow, RowArea.Cell);
                    relatedPatientHistory.baseWorkListControl.DoubleClickGridRow(doubleClickRowEventArgs);
                }
            } catch (Exception ex) {
                Logger.Log(125449, ex.ToString());
            }
        }

        private UltraGridRowKeyAndPosition GetCurrentPHRow(PatientHistory ph) {
            return GetCurrentPHRow(ph, false);
        }

        /// <summary>
        /// When the pane is closed, or forceContext is true, the filtered rows are scanned for the
        /// saved key, or else for the context's site worklist key, and null is returned if no row
        /// matches. Otherwise the cached mCurrentPHRow is returned.
        /// </summary>
        private UltraGridRowKeyAndPosition GetCurrentPHRow(PatientHistory ph, bool forceContext) {
            try {
                UltraGridRowKeyAndPosition row = null;
                if (RISShellView.getInstance().GetPaneFromControl(this).Closed || forceContext) {
                    decimal key = mPatientHistoryPrevSiteWLKey.ContainsKey(RelatedPatientHistory) ? mPatientHistoryPrevSiteWLKey[RelatedPatientHistory] : ph.baseWorkListControl.CurrentContext.SiteWorklistKey;
                    for (int i = 0; i < ph.baseWorkListControl.ultraGrid1.Rows.GetFilteredInNonGroupByRows().Length; i++) {
                        UltraGridRow gridRow = ph.baseWorkListControl.ultraGrid1.Rows.GetFilteredInNonGroupByRows()[i];
                        if ((decimal)gridRow.Cells["SITE_WORKLIST_KEY"].Value == key) {
                            row = new UltraGridRowKeyAndPosition((decimal)gridRow.Cells["SITE_WORKLIST_KEY"].Value, i);
                            break;
                        }
                    }
                } else {
                    return mCurrentPHRow;
                }

                return row;
            } finally {
                // Runs on every path, including the early cached return, so any saved key for the
                // related history is discarded after one lookup.
                if (mPatientHistoryPrevSiteWLKey.ContainsKey(RelatedPatientHistory))
                    mPatientHistoryPrevSiteWLKey.Remove(RelatedPatientHistory);
            }
        }

        /// <summary>
        /// Next is enabled only when rows follow the current index, and Previous only when the
        /// index is above 0. For example, with 5 rows and index 4, Next is off (4 &gt; 4 is false)
        /// and Previous is on.
        /// </summary>
        public void EnableDisableNavButtons() {
            PatientHistory relatedPatientHistory = RelatedPatientHistory;

            if (relatedPatientHistory != null) {
                var grid = relatedPatientHistory.baseWorkListControl.ultraGrid1;
                UltraGridRowKeyAndPosition currentRow = GetCurrentPHRow(relatedPatientHistory);
                // A null row, meaning no match or an empty grid, disables both buttons.
                if (currentRow == null) {
                    //dwc closed
                    this.btnNext.Enabled = false;
                    this.btnPrev.Enabled = false;
                } else {
                    Int32 currPosition = currentRow.Index;
                    this.btnNext.Enabled = grid.Rows.GetFilteredInNonGroupByRows().Length - 1 > currPosition;
                    this.btnPrev.Enabled = currPosition > 0;
                }

            }
        }

        /// <summary>
        /// Exposes the designer container required by the IComponents interface.
        /// </summary>
        public System.ComponentModel.IContainer Components {
            get {
                return components;
            }
        }

        /// <summary>
        /// Closes the shell pane holding this container; the hosted control and cached row are
        /// kept.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e) {
            RISShellView.getInstance().GetPaneFromControl(this).Closed = true;
        }

        protected override void Dispose(bool disposing) {
            // Releases the designer components, which include the tooltip and dock managers.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout: a split container whose fixed bottom panel holds the four buttons,
        /// and a dock manager with one top dock area hosting pnlPatientIdentification under the key
        /// "PatientIdentification", which other methods look up by that key.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedTop, new System.Guid("089f1813-738d-42a8-bd38-e2201386729e"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("71f35e30-a30f-4635-b044-197c885b98f7"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("089f1813-738d-42a8-bd38-e2201386729e"), -1);
            this.pnlPatientIdentification = new System.Windows.Forms.Panel();
            this.ultraToolTipManager1 = new Infragistics.Win.UltraWinToolTip.UltraToolTipManager(this.components);
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.btnClose = new Infragistics.Win.Misc.UltraButton();
            this.btnPrev = new Infragistics.Win.Misc.UltraButton();
            this.btnViewScans = new Infragistics.Win.Misc.UltraButton();
            this.btnNext = new Infragistics.Win.Misc.UltraButton();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._PatientHistoryDataWindowContainerAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Location = new System.Drawing.Point(0, 18);
            this.pnlPatientIdentification.Name = "pnlPatientIdentification";
            this.pnlPatientIdentification.Size = new System.Drawing.Size(332, 77);
            this.pnlPatientIdentification.TabIndex = 0;
            // 
            // ultraToolTipManager1
            // 
            this.ultraToolTipManager1.ContainingControl = this;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 100);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.btnClose);
            this.splitContainer1.Panel2.Controls.Add(this.btnPrev);
            this.splitContainer1.Panel2.Controls.Add(this.btnViewScans);
            this.splitContainer1.Panel2.Controls.Add(this.btnNext);
            this.splitContainer1.Size = new System.Drawing.Size(332, 97);
            this.splitContainer1.SplitterDistance = 65;
            this.splitContainer1.TabIndex = 0;
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "UI.PPS.Diagnose.ViewResult.Close";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance1.ForeColor = System.Drawing.Color.Black;
            this.btnClose.Appearance = appearance1;
            this.btnClose.Location = new System.Drawing.Point(252, 1);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 26);
            this.btnClose.TabIndex = 4;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.AccessibleName = "";
            this.btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance2.ForeColor = System.Drawing.Color.Black;
            appearance2.Image = global::Velneto.LandeTor.UI.Properties.Resources.left;
            this.btnPrev.Appearance = appearance2;
            this.btnPrev.Location = new System.Drawing.Point(11, 1);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(75, 26);
            this.btnPrev.TabIndex = 1;
            this.btnPrev.Text = "Previous";
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnViewScans
            // 
            this.btnViewScans.AccessibleName = "UI.PPS.Diagnose.ViewResult.ViewScansButton";
            this.btnViewScans.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance3.ForeColor = System.Drawing.Color.Black;
            this.btnViewScans.Appearance = appearance3;
            this.btnViewScans.Location = new System.Drawing.Point(173, 1);
            this.btnViewScans.Name = "btnViewScans";
            this.btnViewScans.Size = new System.Drawing.Size(75, 26);
            this.btnViewScans.TabIndex = 3;
            this.btnViewScans.Text = "View Scans";
            this.btnViewScans.Click += new System.EventHandler(this.btnViewScans_Click);
            // 
            // btnNext
            // 
            this.btnNext.AccessibleName = "";
            this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            appearance4.ForeColor = System.Drawing.Color.Black;
            appearance4.Image = global::Velneto.LandeTor.UI.Properties.Resources.right;
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Left;
            this.btnNext.Appearance = appearance4;
            this.btnNext.Cursor = System.Windows.Forms.Cursors.Default;
            this.btnNext.Location = new System.Drawing.Point(92, 1);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 26);
            this.btnNext.TabIndex = 2;
            this.btnNext.Text = "Next";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.CompressUnpinnedTabs = false;
            dockAreaPane1.Key = "PatientIdentification";
            dockableControlPane1.Control = this.pnlPatientIdentification;
            dockableControlPane1.Key = "PatientIdentification";
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(38, 27, 200, 100);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockableControlPane1.Text = "Patient Identification";
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(332, 95);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1});
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.ShowCloseButton = false;
            // 
            // _PatientHistoryDataWindowContainerUnpinnedTabAreaLeft
            // 
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.Name = "_PatientHistoryDataWindowContainerUnpinnedTabAreaLeft";
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 197);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft.TabIndex = 1;
            // 
            // _PatientHistoryDataWindowContainerUnpinnedTabAreaRight
            // 
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.Location = new System.Drawing.Point(332, 0);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.Name = "_PatientHistoryDataWindowContainerUnpinnedTabAreaRight";
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 197);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight.TabIndex = 2;
            // 
            // _PatientHistoryDataWindowContainerUnpinnedTabAreaTop
            // 
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.Name = "_PatientHistoryDataWindowContainerUnpinnedTabAreaTop";
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.Size = new System.Drawing.Size(332, 0);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop.TabIndex = 3;
            // 
            // _PatientHistoryDataWindowContainerUnpinnedTabAreaBottom
            // 
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 197);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.Name = "_PatientHistoryDataWindowContainerUnpinnedTabAreaBottom";
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.Size = new System.Drawing.Size(332, 0);
            this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom.TabIndex = 4;
            // 
            // _PatientHistoryDataWindowContainerAutoHideControl
            // 
            this._PatientHistoryDataWindowContainerAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this._PatientHistoryDataWindowContainerAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._PatientHistoryDataWindowContainerAutoHideControl.Name = "_PatientHistoryDataWindowContainerAutoHideControl";
            this._PatientHistoryDataWindowContainerAutoHideControl.Owner = this.ultraDockManager1;
            this._PatientHistoryDataWindowContainerAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._PatientHistoryDataWindowContainerAutoHideControl.TabIndex = 5;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Top;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(177)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.ultraDockManager1;
            this.windowDockingArea1.Size = new System.Drawing.Size(332, 100);
            this.windowDockingArea1.TabIndex = 6;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.pnlPatientIdentification);
            this.dockableWindow1.Location = new System.Drawing.Point(0, 0);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            this.dockableWindow1.Size = new System.Drawing.Size(332, 95);
            this.dockableWindow1.TabIndex = 7;
            // 
            // PatientHistoryDataWindowContainer
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this._PatientHistoryDataWindowContainerAutoHideControl);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._PatientHistoryDataWindowContainerUnpinnedTabAreaBottom);
            this.Controls.Add(this._PatientHistoryDataWindowContainerUnpinnedTabAreaTop);
            this.Controls.Add(this._PatientHistoryDataWindowContainerUnpinnedTabAreaRight);
            this.Controls.Add(this._PatientHistoryDataWindowContainerUnpinnedTabAreaLeft);
            this.Name = "PatientHistoryDataWindowContainer";
            this.Size = new System.Drawing.Size(332, 197);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

}
