/*
 * Hosts a patient-history worklist grid for the patient in a parent context form and, when asked,
 * a read-only data window with details of one study. Once the parent ContextAwareForm is found or
 * supplied, PatientHistory_Load, ExternalLoadPatientHistory or LoadData give the grid a
 * WorklistViewControllerForPatientHistory for the patient key and can start a retrieve.
 * baseWorkListControl1_OnRetrieveFinished then selects the row of the current study, adjusts
 * linked-study and marked-study flags in the rows, and raises AfterDataLoaded and the
 * retrieve-finished event. LoadDWCData fetches order, SPS or report data, either blocking or
 * asynchronously, and FinishLoadDWCData shows it in the shared PatientHistoryDataWindowContainer.
 * The parent form's Activated, Deactivate, FormClosed and OnDataClosed handlers pause, resume and
 * tear down that data window, sharing the loading flags, the cached DSCforDWCData and
 * mDesiredVisible.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using log4net;
using Infragistics.Win.UltraWinGrid;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.UI.Flags;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Permissions;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Utils;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using System.ComponentModel;
using SPSDetail = Velneto.LandeTor.Datastore.DSDetails.SPSDetail;
namespace Velneto.LandeTor.UI.Main_Components.PatientHistory
{
    public partial class PatientHistory : UserControl, ILoadable,IComponents
    {
        /// <summary>
        /// Shared by every instance; used for debug tracing in the retrieve-finished handler, each
        /// call guarded by IsDebugEnabled, and for the error logged when a conference context row
        /// cannot be found.
        /// </summary>
        public static readonly ILog phLogger = Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger("r2ui.PatientHistory");
        /// <summary>
        /// Lets LoadDWCData re-post itself to the control's UI thread with BeginInvoke when it is
        /// called from another thread.
        /// </summary>
        private delegate void LoadDWCDataDelegate();
        /// <summary>
        /// Lets SetCurrentRowIndicator re-post itself to the UI thread in the same way.
        /// </summary>
        private delegate void SetCurrentRowDelegate();
        /// <summary>
        /// Parent form whose CurrentContext supplies the patient, study, linked and conference
        /// keys. It is set by the parent finder, through ParentRISForm or by
        /// ExternalLoadPatientHistory, and cleared when the form closes. Several handlers check it
        /// for null because the form can close before a retrieve or report request returns.
        /// </summary>
        ContextAwareForm mParentContextForm;
        /// <summary>
        /// Together with mPendingLoadPatHistory, holds a LoadData call that arrived while the
        /// control or its parent form was not visible; PatientHistory_VisibleChanged replays it
        /// with this container.
        /// </summary>
        private DataSetContainer _DSC = null;
        private bool mPendingLoadPatHistory = false;
        /// <summary>
        /// Data window viewer built fresh on each LoadDWCData call after the old one is cleared and
        /// disposed. It is handed to PatientHistoryDataWindowContainer for display and disposed on
        /// OnDataClosed and in Dispose.
        /// </summary>
        internal ContextAwareDWContainer mPatientHistoryDWCViewer = null;
        /// <summary>
        /// When false, LoadDWCData does nothing, so no data window is built.
        /// </summary>
        private bool mAllowHistoryViewer = true;
        /// <summary>
        /// Recorded at deactivation: true when the data window pane was open, so
        /// ParentForm_Activated reopens it only in that case.
        /// </summary>
        private bool mDesiredVisible = false;
        /// <summary>
        /// When true, activating the parent form copies the grid's current context into the shell
        /// view's CurrentContext.
        /// </summary>
        private bool bApplyPHContextOnMain = true;//default value as true. 
        /// <summary>
        /// Read when the parent form is found: when true, the parent control's splitter gets move
        /// buttons.
        /// </summary>
        private bool _ShowSplitterButtons = true;
        public bool DocumentationContext = false;
        public Dictionary<ShortcutsEnums.ShortcutAction, object> patientHistoryShorcutsDictionary = new Dictionary<ShortcutsEnums.ShortcutAction, object>();
        public event EventHandler AfterDataLoaded;
        public event PatientHistoryWorklistRetriveFinished PatientHistoryWorklistRetriveFinishedEvent;
        public event PatientHistoryWorklistRowClicked PatientHistoryWorklistRowClickedEvent;

        /// <summary>
        /// Passed to each WorklistViewControllerForPatientHistory created here, as is
        /// RetrieveOrderedProcedureItems. Set both before the first load: LoadData reuses an
        /// existing history controller and only updates its patient key.
        /// </summary>
        private string _WorklistName = string.Empty;
        private bool _RetrieveOrderedProcedureItems = true;
        private bool mRunOnce = true;

        //Show move buttons in splitter
        public bool blnShowSplitterButtons
        {
            get { return _ShowSplitterButtons; }
            set { _ShowSplitterButtons = value; }
        }

        //apply current patienthistory context on main . default = true (used for reconciliation)
        public bool ApplyPHContextOnMain
        {
            get { return bApplyPHContextOnMain; }
            set { bApplyPHContextOnMain = value; }
        }

        // Used to hide this control for Report Supplemental
        public bool HideExtraBands
        {
            // Write-only; passes the value straight to the inner worklist control's
            // mBlnHideExtraBands field.
            set
            {
                baseWorkListControl1.mBlnHideExtraBands = value;
            }
        }

        /// <summary>
        /// Forwards to the inner worklist control; a non-empty caption also makes
        /// PatientHistory_Layout turn off expansion indicators and row connectors.
        /// </summary>
        public string Caption
        {
            get { return baseWorkListControl1.Caption; }
            set { baseWorkListControl1.Caption = value; }
        }

        public bool AllowHistoryViewer
        {
            get { return mAllowHistoryViewer; }
            set { mAllowHistoryViewer = value; }
        }
        /// <summary>
        /// Used by the designer and by callers that want the parent form found automatically,
        /// exactly as with aFindParent true.
        /// </summary>
        public PatientHistory()
            : this(true)
        {
        }
        /// <summary>
        /// When aFindParent is true, a ParentFinder is created with wFinder_TargetParentFound as
        /// its callback; that handler attaches the form and disposes the finder. With false, the
        /// caller must supply the form through ParentRISForm or ExternalLoadPatientHistory.
        /// </summary>
        public PatientHistory(bool aFindParent)
        {
            InitializeComponent();
            // At design time only the designer layout is built: no colours, grid handler, parent
            // search or ParentChanged subscription.
            if (DesignTime.Check)
                return;

            //set the background color to be the same for the form and the repostitory grid
            // Added background color for the base worklist control as well
            this.BackColor = ColourManager.getInstance().BackColour;
            baseWorkListControl1.BackColor = ColourManager.getInstance().BackColour;

            //Adding custom handler to the RowClicked Event. 
            baseWorkListControl1.ultraGrid1.AfterRowActivate += new System.EventHandler(ultraGrid1_AfterRowActivate);

            if (aFindParent)
            {
                ParentFinder wFinder = new ParentFinder(this, typeof(ContextAwareForm),
                                                        new EventHandler(wFinder_TargetParentFound));
            }
            // Each later parent change reloads the history through ExternalLoadPatientHistory when
            // a form is reachable.
            EventHelper.RegisterEvent(this, "ParentChanged", new EventHandler(PatientHistory_ParentChanged));
        }

        public string WorklistName
        {
            get { return _WorklistName; }
            set { _WorklistName = value; }
        }

        public bool RetrieveOrderedProcedureItems
        {
            get { return _RetrieveOrderedProcedureItems; }
            set { _RetrieveOrderedProcedureItems = value; }
        }

        /// <summary>
        /// Raises PatientHistoryWorklistRowClickedEvent with the activated row's order key. Filter
        /// rows, group-by rows and rows whose ORDER_KEY cannot be parsed as a decimal raise
        /// nothing; a DBNull key, for instance, converts to an empty string and fails the parse.
        /// </summary>
        void ultraGrid1_AfterRowActivate(object sender, EventArgs e)
        {
            //Guard condition if there are no subscribers, hence the pointer to the event is null. 
            if (PatientHistoryWorklistRowClickedEvent != null)
            {
                //If the active row is Filter Row, we will not invoke the functionality.
                UltraGridRow wActiveRow = baseWorkListControl1.ultraGrid1.ActiveRow;
                decimal wOrderKey;
                if (!(wActiveRow is UltraGridFilterRow) && !wActiveRow.IsGroupByRow
                    && decimal.TryParse(Convert.ToString(wActiveRow.Cells["ORDER_KEY"].Value), out wOrderKey))
                {
                    //Casting the value to EventArg object so that the delegate and functionality cast the value back. 

                    OrderKeyEventArgs oe = new OrderKeyEventArgs(wOrderKey);
                    //Invoke the Delegate for this type.
                    PatientHistoryWorklistRowClickedEvent(oe);
                }
            }
        }

        /// <summary>
        /// Removes and re-adds the ParentChanged and AfterRowActivate handlers so repeated loads do
        /// not stack extra subscriptions. OnDataClosed removes both, and this puts them back before
        /// the next load.
        /// </summary>
        private void RegisterRowAndParentHandlers()
        {
            EventHelper.UnRegisterEvent(this, "ParentChanged", new EventHandler(PatientHistory_ParentChanged));
            EventHelper.RegisterEvent(this, "ParentChanged", new EventHandler(PatientHistory_ParentChanged));
            baseWorkListControl1.ultraGrid1.AfterRowActivate -= new System.EventHandler(ultraGrid1_AfterRowActivate);
            baseWorkListControl1.ultraGrid1.AfterRowActivate += new System.EventHandler(ultraGrid1_AfterRowActivate);
        }

        /// <summary>
        /// Dropping the reference lets the report-completed and retrieve-finished handlers see that
        /// the form is gone and skip their form-dependent work.
        /// </summary>
        private void wForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            mParentContextForm = null;
        }

        /// <summary>
        /// Setting a non-null form stores it and subscribes to its FormClosed, Activated,
        /// Deactivate and OnDataClosed events. Setting null only clears the reference and leaves
        /// earlier subscriptions in place.
        /// </summary>
        [Browsable(false)]
        public ContextAwareForm ParentRISForm
        {
            set
            {
                mParentContextForm = value;
                if (value != null)
                {
                    EventHelper.RegisterEvent(value, "FormClosed", new FormClosedEventHandler(wForm_FormClosed));
                    EventHelper.RegisterEvent(value, "Activated", new EventHandler(ParentForm_Activated));
                    EventHelper.RegisterEvent(value, "Deactivate", new EventHandler(ParentForm_Deactivate));
                    EventHelper.RegisterEvent(value, "OnDataClosed", new EventHandler(ParentForm_OnDataClosed));
                }
            }
            get
            {
                return mParentContextForm;
            }
        }

        /// <summary>
        /// Tears down the data-window state when the parent form's data closes. It stops listening
        /// for report results, row activation and parent changes, clears the loading flags and
        /// cached container, disposes the viewer and hides the shared container.
        /// RegisterRowAndParentHandlers restores the row and parent handlers on the next load, and
        /// LoadDWCData re-registers the report handler for each request.
        /// </summary>
        void ParentForm_OnDataClosed(object sender, EventArgs e)
        {
            // The following handler will not get unregistered upon data closed. No need to re-register later.
            EventHelper.UnRegisterEvent(RISDataStore.getInstance(), "getReportAsPDFCompleted", new getReportAsPDFCompletedEventHandler(PatientHistory_getReportAsPDFCompleted));
            EventHelper.UnRegisterEvent(this, "ParentChanged", new EventHandler(PatientHistory_ParentChanged));
            baseWorkListControl1.ultraGrid1.AfterRowActivate -= new System.EventHandler(ultraGrid1_AfterRowActivate);

            // Both flags must be reset here. With isLoadingDWCData left true, every later
            // LoadDWCData call would return without doing anything, because the report handler
            // that would clear it has just been removed.
            isLoadingDWCData = false;
            hasParentFormDeactivatedDuringLoadingDWC = false;
            DSCforDWCData = null;
            if (mPatientHistoryDWCViewer != null)
            {
                mPatientHistoryDWCViewer.Dispose();
            }
            mPatientHistoryDWCViewer = null;
            PatientHistoryDataWindowContainer.getInstance().ShowPatientHistoryDataWindowContainer(null);
        }

        /// <summary>
        /// Resumes the data window when the parent form comes back to the front.
        /// </summary>
        private void ParentForm_Activated(object sender, EventArgs e)
        {
            //sync values when parentform is activated
            if (bApplyPHContextOnMain)
            {
                RISShellView.getInstance().CurrentContext = this.baseWorkListControl1.CurrentContext;
            }
            // Completes a load whose data arrived while the form was inactive; that completion
            // stored DSCforDWCData but skipped FinishLoadDWCData. If the data is still on its way,
            // clearing the flag next lets the completion handler show it when it arrives.
            if (hasParentFormDeactivatedDuringLoadingDWC && !isLoadingDWCData) FinishLoadDWCData(DSCforDWCData); // If data is already loaded before deactivation, can finish it now.
            hasParentFormDeactivatedDuringLoadingDWC = false;
            // Reopen the data window only if it was open before deactivation. Its first order and
            // patient rows are read only when DSCforDWCData has been loaded.
            if (mDesiredVisible)
            {
                PatientHistoryDataWindowContainer.getInstance().Deactivated = false;
                // Indexing ORDERS[0] and PATIENT[0] requires the cached container to hold at least
                // one order row and one patient row.
                if (DSCforDWCData != null)
                {
                    // Visible may already be false when parent form is fast-forwarding between studies in context
                    PatientHistoryDataWindowContainer.getInstance().ShowPatientHistoryDataWindowContainer(mPatientHistoryDWCViewer, this, DSCforDWCData.orderDetail.ORDERS[0].ORDER_KEY, DSCforDWCData.patientDetail.PATIENT[0].PATIENT_PERSON_KEY);

                    // This part is done after the fact because mDesiredVisible was not true when the data was loaded,
                    // so some updating was not done at the DWC
                    PatientHistoryDataWindowContainer.getInstance().LoadAndRegisterPatientIdentificationToChanges(DSCforDWCData.toDataSetArrayList());
                }
            }
        }

        /// <summary>
        /// Hides the shared data-window container while the parent form is inactive. First it
        /// records whether a load is still running and whether the pane is open, so that
        /// ParentForm_Activated can finish the load or reopen the pane.
        /// </summary>
        private void ParentForm_Deactivate(object sender, EventArgs e)
        {
            hasParentFormDeactivatedDuringLoadingDWC = isLoadingDWCData;   // If data is still being laoded as parent form deactivates, it will wait until before parent form reactivates, and will finish the data loading before it.
            mDesiredVisible = !(RISShellView.getInstance().GetPaneFromControl(PatientHistoryDataWindowContainer.getInstance()).Closed);
            PatientHistoryDataWindowContainer.getInstance().Deactivated = true;
            PatientHistoryDataWindowContainer.getInstance().ShowPatientHistoryDataWindowContainer(null);
        }

        /// <summary>
        /// Runs once: the finder is unsubscribed and disposed, then the found form is attached
        /// through ParentRISForm so its events are hooked. The grid's context menu is also wired so
        /// that ContextMenuStrip_Layout subscribers can adjust it now, whenever an item is added
        /// and whenever it opens.
        /// </summary>
        private void wFinder_TargetParentFound(object sender, EventArgs e)
        {
            ParentFinder wFinder = (ParentFinder)sender;
            EventHelper.UnRegisterEvent(wFinder, "TargetParentFound", new EventHandler(wFinder_TargetParentFound));
            ParentRISForm = (ContextAwareForm)wFinder.Found;
            wFinder.Dispose();
            if (blnShowSplitterButtons)
            {
                ResizableSpliterButtons.MakeMySpliterResizable(this.Parent);
            }
            //put events to sync  ultraGrid context menu items 

            this.baseWorkListControl1.ultraGrid1.ContextMenuStripChanged += new System.EventHandler(this.ultraGrid1_ContextMenuStripChanged);
            // Runs the layout pass once for the current menu; it returns at once when the grid has
            // no menu.
            ContextMenuStrip_Opening(this.baseWorkListControl1.ultraGrid1.ContextMenuStrip, null);
            if (this.baseWorkListControl1.ultraGrid1.ContextMenuStrip != null)
            {
                EventHelper.RegisterEvent(this.baseWorkListControl1.ultraGrid1.ContextMenuStrip, "ItemAdded", (new System.Windows.Forms.ToolStripItemEventHandler(this.ContextMenuStrip_ItemAdded)));
                EventHelper.RegisterEvent(this.baseWorkListControl1.ultraGrid1.ContextMenuStrip, "Opened", (new System.EventHandler(this.ContextMenuStrip_Opening)));
            }
        }

        /// <summary>
        /// Moves the ItemAdded and Opened subscriptions to the grid's new menu. The old handlers
        /// are removed by event name, and new ones are added only when the control is not being
        /// disposed and a menu exists.
        /// </summary>
        private void ultraGrid1_ContextMenuStripChanged(object sender, EventArgs e)
        {
            //this change event is alway called on Dispose , as the .net framework copies the infra to an internal menu.

            EventHelper.UnRegisterEvent("ItemAdded", this);
            EventHelper.UnRegisterEvent("Opened", this);
            if (!this.Disposing && !this.IsDisposed && this.baseWorkListControl1.ultraGrid1.ContextMenuStrip != null)
            {
                EventHelper.RegisterEvent(this.baseWorkListControl1.ultraGrid1.ContextMenuStrip, "ItemAdded", (new System.Windows.Forms.ToolStripItemEventHandler(this.ContextMenuStrip_ItemAdded)));
                EventHelper.RegisterEvent(this.baseWorkListControl1.ultraGrid1.ContextMenuStrip, "Opened", (new System.EventHandler(this.ContextMenuStrip_Opening)));
            }
        }

        /// <summary>
        /// Raised with the grid's ContextMenuStrip as sender and null arguments so subscribers can
        /// adjust the menu's items.
        /// </summary>
        public event EventHandler ContextMenuStrip_Layout ;
        /// <summary>
        /// Adding an item starts another layout pass over the whole menu.
        /// </summary>
        private void ContextMenuStrip_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            if (this.Disposing || this.IsDisposed)
                return;

            ContextMenuStrip_Opening(sender  ,null);
        }

        /// <summary>
        /// Raises ContextMenuStrip_Layout for the menu passed as sender. The menu's ItemAdded and
        /// Opened handlers are detached during the call, so items that subscribers add do not
        /// re-enter this method through ContextMenuStrip_ItemAdded. The finally block re-attaches
        /// them even if a subscriber throws.
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, EventArgs e)
        {
            if (this.Disposing || this.IsDisposed)
                return;

            if (this.IsDisposed)
            {
                // there is a bug in infra: UltraGridEditContainerControl does not unregister for this event ,when disposed

                EventHelper.UnRegisterEvent("ItemAdded", new System.Windows.Forms.ToolStripItemEventHandler(this.ContextMenuStrip_ItemAdded));
                EventHelper.UnRegisterEvent("Opened", new System.EventHandler(this.ContextMenuStrip_Opening));
            }
            else
            {
                // With no menu on the grid there is nothing to lay out.
                if (this.baseWorkListControl1.ultraGrid1.ContextMenuStrip == null)
                {
                    return;
                }
                ContextMenuStrip cm = (ContextMenuStrip)sender;
                EventHelper.UnRegisterEvent(cm, "ItemAdded", (new System.Windows.Forms.ToolStripItemEventHandler(this.ContextMenuStrip_ItemAdded)));
                EventHelper.UnRegisterEvent(cm, "Opened", (new System.EventHandler(this.ContextMenuStrip_Opening)));
                try
                {
                    if (ContextMenuStrip_Layout != null)
                    {
                        ContextMenuStrip_Layout(cm, null);
                    }
                }
                finally
                {
                    EventHelper.RegisterEvent(cm, "ItemAdded", (new System.Windows.Forms.ToolStripItemEventHandler(this.ContextMenuStrip_ItemAdded)));
                    EventHelper.RegisterEvent(cm, "Opened", (new System.EventHandler(this.ContextMenuStrip_Opening)));
                }
            }
        }
        /// <summary>
        /// Exposes the inner worklist control, whose grid, controller and CurrentContext other code
        /// reads and changes.
        /// </summary>
        public BaseWorkListControl baseWorkListControl
        {
            get { return baseWorkListControl1; }
        }

        /// <summary>
        /// Set while LoadDWCData has a request outstanding. Further LoadDWCData calls are ignored
        /// until the completion path or OnDataClosed clears it.
        /// </summary>
        private bool isLoadingDWCData = false;
        /// <summary>
        /// Set at deactivation when a load is running; the completion path then caches the data
        /// without showing it.
        /// </summary>
        private bool hasParentFormDeactivatedDuringLoadingDWC = false;
        /// <summary>
        /// Last order, SPS or report data fetched for the data window, kept so ParentForm_Activated
        /// can show it again.
        /// </summary>
        public DataSetContainer DSCforDWCData = null;

        /// <summary>
        /// Builds a new read-only data window for the grid's current context and fills it. Calls
        /// from other threads are re-posted to the UI thread and return at once. Nothing happens
        /// when the history viewer is disallowed or a load is already running.
        /// </summary>
        public void LoadDWCData()
        {            
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new LoadDWCDataDelegate(LoadDWCData));
            }
            else
            {
                if (mAllowHistoryViewer && !isLoadingDWCData)
                {
                    hasParentFormDeactivatedDuringLoadingDWC = false;
                    DSCforDWCData = null;
                    isLoadingDWCData = true;
                    if (mPatientHistoryDWCViewer != null)
                    {
                        mPatientHistoryDWCViewer.mDWCC.ClearDWControls();
                        mPatientHistoryDWCViewer.Dispose();
                        mPatientHistoryDWCViewer = null;
                    }
                    mPatientHistoryDWCViewer = new ContextAwareDWContainer(true);
                    // A non-empty PatientHistoryDWCName action parameter on the parent form
                    // overrides the configured data window name; a missing key or empty value
                    // falls back to GUIConfiguration. The parent form must already be set, since
                    // it is read here without a null check.
                    if (mParentContextForm.RisActionParams.ContainsKey("PatientHistoryDWCName") && mParentContextForm.RisActionParams["PatientHistoryDWCName"] != "")
                    {
                        mPatientHistoryDWCViewer.DataWindowName = mParentContextForm.RisActionParams["PatientHistoryDWCName"];
                    }
                    else
                    {
                        mPatientHistoryDWCViewer.DataWindowName = GUIConfiguration.getInstance().DataWindowsForPatientHistory;
                    }

                    // The context keys choose the source. With no SPS id the order detail is read
                    // by order id; with an SPS id but no PPS key the SPS details are read; with
                    // both, the report is requested asynchronously. For example SPSID 0 takes the
                    // first branch whatever PPSKEY is. The first two calls finish the load here
                    // and clear isLoadingDWCData, while the third leaves it set until
                    // PatientHistory_getReportAsPDFCompleted runs.
                    if (baseWorkListControl1.CurrentContext.SPSID == 0)
                    {
                        RISShellView.getInstance().StatusBarUpdate(GUIIntercept.ApplyTranslation("Retrieving historical data..."));
                        DSCforDWCData = RISDataStore.getInstance().getOrderDetail(baseWorkListControl1.CurrentContext.OrderID);
                        if (!hasParentFormDeactivatedDuringLoadingDWC) FinishLoadDWCData(DSCforDWCData);
                        isLoadingDWCData = false;
                    }
                    else if (baseWorkListControl1.CurrentContext.PPSKEY == 0)
                    {
                        RISShellView.getInstance().StatusBarUpdate(GUIIntercept.ApplyTranslation("Retrieving historical data..."));
                        DSCforDWCData = RISDataStore.getInstance().getSPSDetails(baseWorkListControl1.CurrentContext.SPSID);
                        if (!hasParentFormDeactivatedDuringLoadingDWC) FinishLoadDWCData(DSCforDWCData);
                        isLoadingDWCData = false;
                    }
                    else
                    {
                        // re-register the event everytime because it can be unregistered by the parent form pane.
                        object pPPSKey = this.mParentContextForm.CurrentContext.PPSKEY;
                        // The parent form's PPS key goes along as the request's user state so that
                        // the completion handler can tell its own result from those requested by
                        // other instances.
                        EventHelper.RegisterEvent(RISDataStore.getInstance(), "getReportAsPDFCompleted", new getReportAsPDFCompletedEventHandler(PatientHistory_getReportAsPDFCompleted));
                        RISDataStore.getInstance().getReportAsPDFAsync(this.baseWorkListControl1.CurrentContext.PPSKEY, pPPSKey);
                    }
                    RISShellView.getInstance().StatusBarUpdate(GUIIntercept.ApplyTranslation("Retrieving historical data..."));
                }
            }
        }

        /// <summary>
        /// Shows the fetched container in the viewer and then in the shared container. Unless both
        /// the viewer and DSCforDWCData exist, it only refreshes the navigation buttons, so a load
        /// torn down by OnDataClosed is dropped. If the viewer has no data window control after
        /// loading, an error message is shown and the method returns before touching the container
        /// or the row flags.
        /// </summary>
        void FinishLoadDWCData(DataSetContainer aDSC)
        {
            if (mPatientHistoryDWCViewer != null && DSCforDWCData != null)
            {
                mPatientHistoryDWCViewer.LoadData(aDSC);
                if (mPatientHistoryDWCViewer.mDWCC != null)
                    mPatientHistoryDWCViewer.mDWCC.ReadOnly = true;
                else
                {
                    string message = GUIIntercept.ApplyTranslation("Patient History Data Window cannot load {0}");
                    MessageBoxCS.Show(string.Format(message, GUIConfiguration.getInstance().DataWindowsForReportingHelper));
                    return;
                }
                // Patient identification is registered before the container is shown; the
                // container also receives the first order key and the first patient person key of
                // the data.
                PatientHistoryDataWindowContainer.getInstance().LoadAndRegisterPatientIdentificationToChanges(aDSC.toDataSetArrayList());
                PatientHistoryDataWindowContainer.getInstance().ShowPatientHistoryDataWindowContainer(mPatientHistoryDWCViewer, this, aDSC.orderDetail.ORDERS[0].ORDER_KEY, aDSC.patientDetail.PATIENT[0].PATIENT_PERSON_KEY);

                // make sure to not mark Patient History flag for longer than one operation
                foreach (UltraGridRow row in baseWorkListControl1.ultraGrid1.Rows)
                {
                    // Clears the current-patient-history flag from every top-level row and then
                    // sets it on the grid's current context, so the flag marks only one study at a
                    // time. A DBNull flag set gives an empty string and the row is skipped.
                    if (string.IsNullOrEmpty(row.Cells["INCLUSIONS_FLAGSET"].Value.ToString()))
                        continue;
                    row.Cells["INCLUSIONS_FLAGSET"].Value = FlagCreator.getInstance().RemoveFlagFromSignature(ulong.Parse(row.Cells["INCLUSIONS_FLAGSET"].Value.ToString()), GUIConfiguration.getInstance().CurrentPatientHistoryFlag);
                }

                FlagCreator.getInstance().AddFlagToContext(baseWorkListControl1.CurrentContext, GUIConfiguration.getInstance().CurrentPatientHistoryFlag);
            }
            // Runs even when nothing was loaded, so the navigation buttons always reflect the
            // current state.
            PatientHistoryDataWindowContainer.getInstance().EnableDisableNavButtons();
        }

        /// <summary>
        /// Completion handler for getReportAsPDFAsync on the shared data store. It acts only while
        /// its form is open and the result's user state equals that form's current PPS key. For
        /// example, a result tagged 1234 is ignored once the form has moved on to key 1250, and the
        /// handler stays registered.
        /// </summary>
        void PatientHistory_getReportAsPDFCompleted(object sender, Velneto.LandeTor.Datastore.WebReference.getReportAsPDFCompletedEventArgs e)
        {            
            // because getReportAsPDFCompleted does not unregister if the patient history belongs to a contextawareform that has been disposed 
            // we need to check if this is for us and only unregister if it is for us.
            if (this.mParentContextForm != null && (decimal)e.UserState == this.mParentContextForm.CurrentContext.PPSKEY )
            {
                EventHelper.UnRegisterEvent(RISDataStore.getInstance(), "getReportAsPDFCompleted", new getReportAsPDFCompletedEventHandler(PatientHistory_getReportAsPDFCompleted));
                RISShellView.getInstance().StatusBarUpdate(GUIIntercept.ApplyTranslation("Retrieving historical data..."));
                // On success the result is cached and shown unless the form was deactivated in the
                // meantime. On failure the cache and the loading flag are both cleared before the
                // error is rethrown, so a later LoadDWCData can start again.
                if (e.Error == null)
                {                    
                    DSCforDWCData = e.Result;
                    if (!hasParentFormDeactivatedDuringLoadingDWC) FinishLoadDWCData(DSCforDWCData);
                    isLoadingDWCData = false;
                }
                else
                {
                    DSCforDWCData = null;
                    isLoadingDWCData = false;
                    throw e.Error;
                }
            }
        }

        // called on Load or ParentChanged
        public void PatientHistory_Load(object sender, EventArgs e)
        {
            if (DesignTime.Check)
                return;

            // Without a parent form there is no patient to show. The form's LoadPatientHistory
            // flag decides whether the retrieve starts at once.
            if (mParentContextForm != null)
            {
                PatientHistory_Load(sender, e, mParentContextForm.LoadPatientHistory);
            }
        }

        /// <summary>
        /// Prepares the grid for the parent form's patient: a new history controller, the parent's
        /// right-to-left setting, the PatientHistory style set, filter icons in headers, vertical
        /// bands and expansion indicators shown on expand. When aLoadPatientHistory is true the
        /// manual load button is hidden and the retrieve starts; otherwise the button is left for
        /// the user. A patient key of 0 leaves the grid untouched.
        /// </summary>
        public void PatientHistory_Load(object sender, EventArgs e, bool aLoadPatientHistory)
        {
            if (DesignTime.Check)
                return;
            this.RightToLeft = RightToLeft.No;

            if (mParentContextForm != null)
            {
                if (mParentContextForm.CurrentContext.PatientPK != 0)
                {
                    if (DesignTime.Check)
                        return;
                    // The single-band view applies only to diagnose forms, and only when
                    // configuration enables it.
                    if (GUIConfiguration.getInstance().SingleBandedDiagnoseMiniPatientHistory && mParentContextForm is ContextAwareDiagnose)
                    {
                        baseWorkListControl1.ultraGrid1.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
                    }

                    baseWorkListControl1.Controller = new WorklistViewControllerForPatientHistory(mParentContextForm.CurrentContext.PatientPK, WorklistName, RetrieveOrderedProcedureItems);

                    if (this.Parent != null)
                        baseWorkListControl1.RightToLeft = this.Parent.RightToLeft;

                    baseWorkListControl1.UltraGridObject.StyleSetName = "PatientHistory";
                    baseWorkListControl1.UltraGridObject.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.HeaderIcons;
                    baseWorkListControl1.UltraGridObject.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.Vertical;
                    baseWorkListControl1.UltraGridObject.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;

                    if (aLoadPatientHistory)
                    {
                        baseWorkListControl1.tsbLoadPatientHistory.Visible = false;
                        baseWorkListControl1.startWorklistRetrieve(this, null);
                    }

                    // Retrieve completion continues in baseWorkListControl1_OnRetrieveFinished,
                    // which selects the current study and sets the marked flags.
                    EventHelper.RegisterEvent(baseWorkListControl1, "OnRetrieveFinished", new EventHandler(baseWorkListControl1_OnRetrieveFinished));
                    // Also run now so rows already in the grid get the current-row selection. It
                    // returns without work when the context has no DSC.
                    SetCurrentRowIndicator();
                }
            }
        }

        /// <summary>
        /// Loads history for a form supplied by the caller instead of one found by the
        /// ParentFinder. Unlike setting ParentRISForm, it subscribes to none of the form's events.
        /// </summary>
        public void ExternalLoadPatientHistory(ContextAwareForm ctxForm)
        {
            this.mParentContextForm = ctxForm;

            string name = mParentContextForm.Name;
            this.ExternalLoadPatientHistory();
        }

        /// <summary>
        /// Reloads the grid for the parent form's patient and always starts a retrieve, whatever
        /// the form's LoadPatientHistory flag. Handlers are re-registered first so that a load
        /// after OnDataClosed still reacts to row activation and parent changes.
        /// </summary>
        public void ExternalLoadPatientHistory()
        {
            if (mParentContextForm != null)
            {
                RegisterRowAndParentHandlers();
                if (mParentContextForm.CurrentContext.PatientPK != 0)
                {
                    if (DesignTime.Check)
                        return;

                    baseWorkListControl1.Controller = new WorklistViewControllerForPatientHistory(mParentContextForm.CurrentContext.PatientPK, this.WorklistName, this.RetrieveOrderedProcedureItems);

                    baseWorkListControl1.UltraGridObject.StyleSetName = "PatientHistory";
                    baseWorkListControl1.UltraGridObject.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.HeaderIcons;
                    baseWorkListControl1.UltraGridObject.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.Vertical;
                    baseWorkListControl1.UltraGridObject.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;

                    baseWorkListControl1.startWorklistRetrieve(this, null);
                    EventHelper.RegisterEvent(baseWorkListControl1, "OnRetrieveFinished", new EventHandler(baseWorkListControl1_OnRetrieveFinished));
                    SetCurrentRowIndicator();
                }
                else
                {
                    // With a patient key of 0 the controller is still replaced and a retrieve
                    // started, but no grid styling, retrieve-finished handler or row indicator is
                    // set up.
                    baseWorkListControl1.Controller = new WorklistViewControllerForPatientHistory(mParentContextForm.CurrentContext.PatientPK, this.WorklistName, this.RetrieveOrderedProcedureItems);
                    baseWorkListControl1.startWorklistRetrieve(this, null);
                }
            }
        }

        /// <summary>
        /// Returns the data row behind the first top-level grid row that is selected or active. It
        /// returns null when there is no such row or the inner control is disposed.
        /// </summary>
        public DataRow GetCurrentRow()
        {
            if (baseWorkListControl1.IsDisposed)
            {
                return null;
            }
            foreach (UltraGridRow row in baseWorkListControl1.ultraGrid1.Rows)
            {
                if (row.Selected || row.Activated)
                {
                    return ((DataRowView)row.ListObject).Row;
                }
            }
            return null;
        }

        #region WorklistFormat

        /// <summary>
        /// Selects the grid row of the study in the parent form's context and clears linked-study
        /// flags from rows that belong to other links, timing the flag removals for the performance
        /// log. Calls from other threads are re-posted to the UI thread. It returns early when
        /// there is no parent form, context or context DSC.
        /// </summary>
        private void SetCurrentRowIndicator()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new SetCurrentRowDelegate(SetCurrentRowIndicator));
            }
            else
            {
                Stopwatch totalStopwatch = new Stopwatch();
                Stopwatch removeStopwatch = new Stopwatch();

                // Tracking variables for execution time analysis
                long totalNumRows = 0;
                long numRemoves = 0;
                long removeTime = 0;

                totalStopwatch.Start();
                if (mParentContextForm == null || mParentContextForm.CurrentContext == null)
                    return;
                if (mParentContextForm.CurrentContext.DSC == null)
                    return;
                // The existing selection is cleared first so that only rows matched below end up
                // selected.
                baseWorkListControl1.ultraGrid1.Selected.Rows.Clear();
                RISContext context = null;
                List<RISContext> availableContexts = null;
                // Forms that open several studies together keep a list of contexts; contexts
                // marked PROTOCOL_REMOVED_STUDY are left out. For other forms availableContexts
                // stays null, so the single-context branch below is used.
                if (mParentContextForm is DataWindowViewers.Document.ContextAwareDocumentationTogether || mParentContextForm is ContextAwareProtocolTogether)
                {
                    availableContexts = (from x in mParentContextForm.CurrentContexts
                                            where !true.Equals(x.getExtraInfo("PROTOCOL_REMOVED_STUDY"))
                                            select x).ToList();
                }
                foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
                {
                    totalNumRows++;

                    // Group-by rows hold no data of their own. Their child rows are handled
                    // recursively, matched against the form's current context only.
                    if (wRow.IsGroupByRow)
                    {
                        setFlagsOnGroupByRows((UltraGridGroupByRow)wRow);
                    }
                    else
                    {
                        // Each data row starts with the form's current context. The multi-context
                        // branch may replace it with the context whose site worklist key matches
                        // the row, and the linked-id check below uses whichever context was
                        // chosen.
                        context = mParentContextForm.CurrentContext;

                        if ((wRow.Band.Columns.Exists("SITE_WORKLIST_KEY")) && !(wRow.Cells["SITE_WORKLIST_KEY"].Value == System.DBNull.Value))
                        {
                            // With two or more contexts, every row that matches one of them gets
                            // the current-study flag, but only the row of the first context is
                            // selected and activated. Example: contexts with keys 10 and 20 flag
                            // rows 10 and 20 and select row 10. With one context or none, the row
                            // whose key equals the form's SiteWorklistKey is selected and the flag
                            // is added to the grid's current context.
                            if (availableContexts != null && availableContexts.Count > 1)
                            {
                                // find the correct context
                                RISContext[] results = (from wrcontext in availableContexts
                                                        where wrcontext.SiteWorklistKey == decimal.Parse(wRow.Cells["SITE_WORKLIST_KEY"].Value.ToString())
                                                        select wrcontext).ToArray();
                                if (results.Length > 0)
                                {
                                    context = results[0];
                                    FlagCreator.getInstance().AddFlagToRow(wRow, GUIConfiguration.getInstance().CurrentStudyFlag);
                                    if (context == availableContexts[0])
                                    {
                                        wRow.Selected = true;
                                        wRow.Activated = true; //Activates the current row with ORDER_KEY = mParentContextForm.CurrentContext.OrderKey. 
                                    }
                                }
                            }
                            else
                            {
                                if (decimal.Parse(wRow.Cells["SITE_WORKLIST_KEY"].Value.ToString()) == mParentContextForm.CurrentContext.SiteWorklistKey)
                                {
                                    wRow.Selected = true;
                                    wRow.Activated = true; //Activates the current row with ORDER_KEY = mParentContextForm.CurrentContext.OrderKey.
                                    FlagCreator.getInstance().AddFlagToContext(baseWorkListControl1.CurrentContext, GUIConfiguration.getInstance().CurrentStudyFlag);
                                }
                            }
                        }

                        // When the chosen context is linked, rows with a different LINKED_ID lose
                        // both linked-study flags, so those flags stay only on studies sharing the
                        // link. Rows with no LINKED_ID value are left alone, and the check also
                        // requires LINKED_ID among the band's column filters. When the context has
                        // no link, both flags are removed from every data row.
                        if (context.LinkedID != 0)
                        {
                            if (wRow.Band.ColumnFilters.Exists("LINKED_ID") && !(wRow.Cells["LINKED_ID"].Value == System.DBNull.Value))
                            {
                                if (decimal.Parse(wRow.Cells["LINKED_ID"].Value.ToString()) != context.LinkedID)
                                {
                                    // We have instrumeneted the below RemoveFlag and perf should investigate these numbers to determine how much
                                    // time is being consumed here. We have noticed this being the largest % time of SetCurrentRowIndicator.

                                    // Track removals and the time taken
                                    removeStopwatch.Reset();
                                    removeStopwatch.Start();
                                    bool linkedStudyRemoved = FlagCreator.getInstance().RemoveFlagFromRow(wRow, GUIConfiguration.getInstance().LinkedStudyFlag);
                                    removeStopwatch.Stop();

                                    // Only removals that changed the row are counted and timed, so
                                    // numRemoves counts flags cleared, not rows visited.
                                    if (linkedStudyRemoved)
                                    {
                                        numRemoves++;
                                        removeTime += removeStopwatch.ElapsedMilliseconds;
                                    }
                                    
                                    removeStopwatch.Reset();
                                    removeStopwatch.Start();
                                    bool linkedStudyRemovedLinkedNoReport = FlagCreator.getInstance().RemoveFlagFromRow(wRow, GUIConfiguration.getInstance().LinkedIDStudyFlagWithoutReport);
                                    removeStopwatch.Stop();

                                    if (linkedStudyRemovedLinkedNoReport)
                                    {
                                        numRemoves++;
                                        removeTime += removeStopwatch.ElapsedMilliseconds;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Track removals and the time taken
                            removeStopwatch.Reset();
                            removeStopwatch.Start();
                            bool linkedStudyRemoved = FlagCreator.getInstance().RemoveFlagFromRow(wRow, GUIConfiguration.getInstance().LinkedStudyFlag);
                            removeStopwatch.Stop();

                            if (linkedStudyRemoved)
                            {
                                numRemoves++;
                                removeTime += removeStopwatch.ElapsedMilliseconds;
                            }

                            removeStopwatch.Reset();
                            removeStopwatch.Start();
                            bool linkedStudyRemovedLinkedNoReport = FlagCreator.getInstance().RemoveFlagFromRow(wRow, GUIConfiguration.getInstance().LinkedIDStudyFlagWithoutReport);
                            if (linkedStudyRemovedLinkedNoReport)
                            {
                                numRemoves++;
                                removeTime += removeStopwatch.ElapsedMilliseconds;
                            }
                        }
                    }
                }
                // A summary is logged only when at least one flag was removed. Both averages use
                // whole-millisecond integer division, so 250 ms over 100 rows logs 2 ms per row.
                // Requiring a non-zero count keeps both divisions off zero.
                totalStopwatch.Stop();

                // Log the time taken and the number of removes
                if (numRemoves > 0 && totalNumRows > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendFormat("Thread ID:\t{0}\tSetCurrentRowIndicator finished\tTime\t{1}\tms\t# of rows\t{2}\tms per row\t{3}\t",
                        System.Threading.Thread.CurrentThread.ManagedThreadId,
                        totalStopwatch.ElapsedMilliseconds,
                        totalNumRows,
                        totalStopwatch.ElapsedMilliseconds / totalNumRows);
                    
                    sb.AppendFormat("Remove Time\t{0}\t# of removes\t{1}\tms per removed row\t{2}",
                        removeTime,
                        numRemoves,
                        removeTime / numRemoves);
                    
                    PerformanceLogger.Log("PatientHistory", sb.ToString());
                }
            }
        }

        /// <summary>
        /// Recursive counterpart for group-by rows. It descends through nested group rows, selects
        /// and activates the data row whose site worklist key matches the form's current context
        /// and flags that context, and applies the same linked-flag removal using the form's
        /// current LinkedID. Unlike the top-level loop it ignores the multi-context list and
        /// records no timings.
        /// </summary>
        private void setFlagsOnGroupByRows(UltraGridGroupByRow rows)
        {
            foreach (UltraGridRow wGroupRow in rows.Rows.All)
            {
                if (wGroupRow.IsGroupByRow)
                {
                    setFlagsOnGroupByRows((UltraGridGroupByRow)wGroupRow);
                }
                else
                {
                    if ((wGroupRow.Band.Columns.Exists("SITE_WORKLIST_KEY")) && !(wGroupRow.Cells["SITE_WORKLIST_KEY"].Value == System.DBNull.Value))
                    {
                        if (decimal.Parse(wGroupRow.Cells["SITE_WORKLIST_KEY"].Value.ToString()) == mParentContextForm.CurrentContext.SiteWorklistKey)
                        {
                            wGroupRow.Selected = true;
                            wGroupRow.Activated = true;
                            FlagCreator.getInstance().AddFlagToContext(baseWorkListControl1.CurrentContext, GUIConfiguration.getInstance().CurrentStudyFlag);
                        }
                    }

                    if (mParentContextForm.CurrentContext.LinkedID != 0)
                    {
                        if (wGroupRow.Band.ColumnFilters.Exists("LINKED_ID") && !(wGroupRow.Cells["LINKED_ID"].Value == System.DBNull.Value))
                        {
                            if (decimal.Parse(wGroupRow.Cells["LINKED_ID"].Value.ToString()) != mParentContextForm.CurrentContext.LinkedID)
                            {
                                FlagCreator.getInstance().RemoveFlagFromRow(wGroupRow, GUIConfiguration.getInstance().LinkedStudyFlag);
                                FlagCreator.getInstance().RemoveFlagFromRow(wGroupRow, GUIConfiguration.getInstance().LinkedIDStudyFlagWithoutReport);
                            }
                        }
                    }
                    else
                    {
                        FlagCreator.getInstance().RemoveFlagFromRow(wGroupRow, GUIConfiguration.getInstance().LinkedStudyFlag);
                        FlagCreator.getInstance().RemoveFlagFromRow(wGroupRow, GUIConfiguration.getInstance().LinkedIDStudyFlagWithoutReport);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive marker for rows under a group-by header; nested group rows are descended first
        /// with the same marked-studies string and requested procedure id.
        /// baseWorkListControl1_OnRetrieveFinished applies the same rule to top-level rows.
        /// </summary>
        private void setMarkedGroupByRows(UltraGridGroupByRow rows, string wMarkedStudies, decimal wRPID)
        {
            foreach (UltraGridRow wGroupRow in rows.Rows.All)
            {
                if (wGroupRow.IsGroupByRow)
                {
                    setMarkedGroupByRows((UltraGridGroupByRow)wGroupRow, wMarkedStudies, wRPID);
                }
                if (((DataRowView)wGroupRow.ListObject) != null)
                {
                    DataRow wRow = ((DataRowView)wGroupRow.ListObject).Row;
                    // A row is marked when its SPS id appears in the marked-studies string, or
                    // when no studies are marked and its requested procedure id equals wRPID. The
                    // SPS test matches whole comma-separated entries.
                    if (((wGroupRow.Cells["SPS_ID"].Value.ToString() != "") && (("," + wMarkedStudies + ",").Contains("," + wGroupRow.Cells["SPS_ID"].Value.ToString() + ","))) ||
                        (((wGroupRow.Cells["REQUESTED_PROCEDURE_ID"].Value.ToString() == wRPID.ToString()) && (wMarkedStudies.Length == 0))))
                    {
                        wRow["MARKED"] = "Y";
                        ulong wLongValue = 0;
                        if (!(wGroupRow.Cells["INCLUSIONS_FLAGSET"].Value == DBNull.Value))
                            wLongValue = ulong.Parse(wGroupRow.Cells["INCLUSIONS_FLAGSET"].Value.ToString());
                        // The OR sets the marked-study bit without touching other bits; a DBNull
                        // flag set counts as 0.
                        wLongValue = wLongValue | GUIConfiguration.getInstance().MarkedStudyFlag;
                        wGroupRow.Cells["INCLUSIONS_FLAGSET"].Value = wLongValue;

                        wLongValue = 0;
                        if (!(wGroupRow.Cells["EXCLUSIONS_FLAGSET"].Value == DBNull.Value))
                            wLongValue = ulong.Parse(wGroupRow.Cells["EXCLUSIONS_FLAGSET"].Value.ToString());
                        // x ^ (x & flag) clears exactly the flag's bits. With x = 13 (1101) and
                        // flag 4 (0100), x & flag is 4 and 13 ^ 4 is 9 (1001); with x = 9 the AND
                        // is 0 and x stays 9.
                        wLongValue = wLongValue ^ (wLongValue & GUIConfiguration.getInstance().MarkedStudyFlag);
                        wGroupRow.Cells["EXCLUSIONS_FLAGSET"].Value = wLongValue;
                    }
                }
            }
        }

        private void MarkReleventPrior()
        {
            decimal wRID = decimal.MinValue;
            if (wRID != decimal.MinValue)
            {
                foreach (UltraGridRow wGroupRow in baseWorkListControl1.ultraGrid1.Rows)
                {
                    if (wGroupRow.Cells.Exists("SPS_ID"))
                    {
                        if (((decimal)wGroupRow.Cells["SPS_ID"].Value).Equals(wRID))
                        {
                            wGroupRow.Appearance.BackColor = Color.Orange;
                            break;
                        }
                    }
                }//foreach
            }
        }

        #endregion

        /// <summary>
        /// Runs on every layout pass. A captioned grid gets no expansion indicators or row
        /// connectors, overriding the CheckOnExpand setting made when the history is loaded.
        /// </summary>
        private void PatientHistory_Layout(object sender, LayoutEventArgs e)
        {
            if (!string.IsNullOrEmpty(Caption))
            {
                baseWorkListControl1.UltraGridObject.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.Never;
                baseWorkListControl1.ultraGrid1.DisplayLayout.RowConnectorStyle = Infragistics.Win.UltraWinGrid.RowConnectorStyle.None;
            }
        }

        /// <summary>
        /// Finishes a grid retrieve. It selects the current study, gives the table a Marked column
        /// and a saved layout, works out which studies to mark, sets their flags, and notifies
        /// subscribers before making the control visible. The finally block logs the elapsed time
        /// even on early returns and exceptions.
        /// </summary>
        void baseWorkListControl1_OnRetrieveFinished(object sender, EventArgs e)
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " PatientHistory baseWorkListControl1_OnRetrieveFinished started");
            
            // track execution time
            PerformanceLogger.Log("PatientHistory", string.Format("Thread ID:\t{0}\tPatientHistory baseWorkListControl1_OnRetrieveFinished started", System.Threading.Thread.CurrentThread.ManagedThreadId));
            Stopwatch totalRetrieveTimer = new Stopwatch();
            totalRetrieveTimer.Start();

            try
            {
                if (phLogger.IsDebugEnabled) phLogger.Debug("baseWorkListControl1_OnRetrieveFinished");

                BaseWorkListControl obj = sender as BaseWorkListControl;
                // Stops when the worklist control was disposed before the retrieve finished; the
                // finally block still logs the time.
                if (obj != null && (obj.IsDisposed || obj.Disposing))
                {
                    return;
                }

                if (phLogger.IsDebugEnabled) phLogger.Debug("baseWorkListControl1_OnRetrieveFinished after dispose check");

                SetCurrentRowIndicator();

                // Defaults used when the parent form is gone: no marked studies and a requested
                // procedure id of -1.
                string markedStudies = "";
                decimal rpId = -1;

                // add marked column to data table
                if (!((Velneto.LandeTor.Datastore.WebReference.PatientHistory)baseWorkListControl.ultraGrid1.DataSource).SITE_WORKLIST.Columns.Contains("Marked"))
                {
                    ((Velneto.LandeTor.Datastore.WebReference.PatientHistory)baseWorkListControl.ultraGrid1.DataSource).SITE_WORKLIST.Columns.Add("Marked", typeof(string));
                    // This setup runs only when the table still lacks the Marked column. Without a
                    // default layout object, a saved default view is loaded; with one, the stored
                    // grid layout is reloaded, columns absent from it are hidden, and Marked is
                    // shown only if that layout shows it.
                    if (baseWorkListControl.MyDefaultLayout == null)
                    {
                        string defView = UserPreferenceContainer.getInstance().getDefaultWorklistView(UserContext.getInstance().userPersonKey, baseWorkListControl.getControllerNameBasedOnType(), null);
                        string defGroupView = UserPreferenceContainer.getInstance().getDefaultWorklistGroupView(Convert.ToDecimal(RoleGroupManager.Instance.RoleGroupKey), baseWorkListControl.getControllerNameBasedOnType());
                        // The user's own default view wins, and the role group's view is used only
                        // when the user has none. With neither, the grid keeps its current layout.
                        if (defView == null && defGroupView != null)
                        {
                            defView = defGroupView;
                            baseWorkListControl.loadGridLayout(defView, false);
                        }
                        else if (defView != null)
                        {
                            baseWorkListControl.loadGridLayout(defView, true);
                        }
                    }
                    else
                    {
                        baseWorkListControl.ultraGrid1.DisplayLayout.Load(baseWorkListControl.MyDefaultGridLayout);
                        baseWorkListControl.SetSortComparer();
                        // Columns missing from the default layout, such as a newly added Marked
                        // column, are hidden unless that layout contains them.
                        foreach (var col in baseWorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns)
                        {
                            if (!baseWorkListControl.MyDefaultLayout.Bands[0].Columns.Exists(col.Key))
                                col.Hidden = true;
                        }
                        if (baseWorkListControl.MyDefaultLayout.Bands[0].Columns.Exists("Marked") &&
                            !baseWorkListControl.MyDefaultLayout.Bands[0].Columns["Marked"].Hidden)
                            baseWorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns["Marked"].Hidden = false;
                        else
                            baseWorkListControl.ultraGrid1.DisplayLayout.Bands[0].Columns["Marked"].Hidden = true;

                        UtilsLib.ModifyGridHeaders(ref baseWorkListControl.ultraGrid1);
                    }
                }

                if (mParentContextForm != null) // This occurs if parent form gets closed before the retrieve step finishes
                {
                    // The marking rule uses the form's requested procedure id unless the context
                    // belongs to a conference, in which case a non-empty MARKED_STUDIES list of
                    // that conference item takes precedence.
                    rpId = mParentContextForm.CurrentContext.RequestedProcID;
                    // For a conference context the conference worklist is fetched only to read the
                    // marked studies of the current site worklist row.
                    if (mParentContextForm.CurrentContext.ConferenceKey != 0)
                    {
                        //CACHE: this should be moved to the server side and cached
                        WorklistContainer wWC = new WorklistContainer();
                        wWC.Filter = new WorklistFilter();

                        WorklistTable wWL = new WorklistTable();
                        DateTime wStudyDate = DateTime.MinValue;
                        if (mParentContextForm.CurrentContext.WorklistRow.Table.Columns.Contains("EFFECTIVE_DATE"))
                        { //its not a series row.. its a work item row.
                            // A detached context row is replaced by the row with the same site
                            // worklist key from the worklist form's grid. If none is found, the
                            // error is logged and shown and the handler stops, skipping marking
                            // and events.
                            if (mParentContextForm.CurrentContext.WorklistRow.RowState == DataRowState.Detached)
                            {
                                // Context of worklistrow is detached from dataset..changed the logic to repopulate from dataset
                                DataRow[] drs = ((DataSet)mParentContextForm.WorklistForm.WorkListControl.ultraGrid1.DataSource).Tables[0].Select("SITE_WORKLIST_KEY = " + mParentContextForm.CurrentContext.SiteWorklistKey);
                                if (drs.Length > 0)
                                {
                                    mParentContextForm.CurrentContext.WorklistRow = drs[0];
                                }
                                else
                                {
                                    phLogger.Error("baseWorkListControl1_OnRetrieveFinished Error retrieving context");
                                    MessageBoxCS.Show("Error retrieving context");
                                    return;
                                }
                            }
                            object wDT = mParentContextForm.CurrentContext.WorklistRow["EFFECTIVE_DATE"];
                            if (((wDT != null) && (wDT != System.DBNull.Value)))
                            {
                                wStudyDate = Convert.ToDateTime(wDT);
                            }
                        }
                        if (wStudyDate != DateTime.MinValue)//if the context has a date, it will be used to help insure a more focused service on the RIS server
                        {
                            wWL.Merge(
                            RISDataStore.getInstance().getConferenceWorklistByDate(mParentContextForm.CurrentContext.ConferenceKey, wStudyDate, wWC.Filter, wWC.PageNum).Worklist);
                        }
                        else//otherwise, it will get all items that belong for that conference
                        {
                            wWL.Merge(
                            RISDataStore.getInstance().getConferenceWorklist(mParentContextForm.CurrentContext.ConferenceKey, wWC.Filter, wWC.PageNum).Worklist);
                        }

                        // Looks up the current study in the fetched conference worklist; its
                        // MARKED_STUDIES string feeds the marking test below.
                        WorklistTable.SITE_WORKLISTRow wSWrow = wWL.SITE_WORKLIST.FindBySITE_WORKLIST_KEY(mParentContextForm.CurrentContext.SiteWorklistKey);

                        markedStudies = wSWrow["MARKED_STUDIES"].ToString();
                    }
                    if (mParentContextForm is DataWindowViewers.ContextAwareDiagnose)
                    {
                        MarkReleventPrior();
                    }

                    baseWorkListControl1.ultraGrid1.Visible = true;
                }    
                // Top-level rows are marked with the same rule as in setMarkedGroupByRows.
                // Example: with markedStudies "12,34" the test string is ",12,34,", so SPS id 34
                // matches but SPS id 3 does not, although a plain substring search of "12,34"
                // would find "3".
                foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
                {
                    if (wRow.IsGroupByRow)
                    {//Note: recursion
                        setMarkedGroupByRows((UltraGridGroupByRow)wRow, markedStudies, rpId);
                    }
                    else
                    {
                        DataRow wSW = ((DataRowView)wRow.ListObject).Row;

                        if (
                            ((wRow.Cells["SPS_ID"].Value.ToString() != "") && (("," + markedStudies + ",").Contains("," + wRow.Cells["SPS_ID"].Value.ToString() + ",")))
                            || ((((wRow.Cells["REQUESTED_PROCEDURE_ID"].Value.ToString() == rpId.ToString())) && (markedStudies.Length == 0))))
                        {

                            // Marking writes Y to MARKED, sets the marked-study bit in the
                            // inclusions and clears it from the exclusions, counting DBNull as 0.
                            wSW["MARKED"] = "Y";
                            ulong wLongValue = 0;
                            if (!(wRow.Cells["INCLUSIONS_FLAGSET"].Value == DBNull.Value))
                                wLongValue = ulong.Parse(wRow.Cells["INCLUSIONS_FLAGSET"].Value.ToString());
                            wLongValue = wLongValue | GUIConfiguration.getInstance().MarkedStudyFlag;
                            wRow.Cells["INCLUSIONS_FLAGSET"].Value = wLongValue.ToString();

                            wLongValue = 0;
                            if (!(wRow.Cells["EXCLUSIONS_FLAGSET"].Value == DBNull.Value))
                                wLongValue = ulong.Parse(wRow.Cells["EXCLUSIONS_FLAGSET"].Value.ToString());
                            wLongValue = wLongValue ^ (wLongValue & GUIConfiguration.getInstance().MarkedStudyFlag);
                            wRow.Cells["EXCLUSIONS_FLAGSET"].Value = wLongValue.ToString();
                        }
                    }
                }

                // AfterDataLoaded receives the grid's bound DataTable, picked from the DataSet by
                // DataMember, as its sender, with null event arguments.
                if (this.AfterDataLoaded != null)
                {
                    DataSet _ds = (DataSet)this.baseWorkListControl1.ultraGrid1.DataSource;

                    this.AfterDataLoaded(_ds.Tables[this.baseWorkListControl1.ultraGrid1.DataMember], null);
                }
                // Subscribers get the sender and arguments of the original retrieve-finished
                // event.
                if (PatientHistoryWorklistRetriveFinishedEvent != null)
                {
                    PatientHistoryWorklistRetriveFinishedEvent(sender, e);
                }

                this.Visible = true; //Making the UserControl visible
            }
            finally
            {

                // log execution time
                totalRetrieveTimer.Stop();
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " PatientHistory baseWorkListControl1_OnRetrieveFinished finished and took: " + totalRetrieveTimer.ElapsedMilliseconds);
                PerformanceLogger.Log("PatientHistory", string.Format("Thread ID:\t{0}\tPatientHistory baseWorkListControl1_OnRetrieveFinished finished" + "\tTime\t{1}\tms", System.Threading.Thread.CurrentThread.ManagedThreadId, totalRetrieveTimer.ElapsedMilliseconds));
                totalRetrieveTimer = null;
            }
            if (phLogger.IsDebugEnabled) phLogger.Debug("baseWorkListControl1_OnRetrieveFinished finished");
        }

        // called in TogetherContextActionView to add markers on both Worklist and PatientHistory
        public void LoadData(DataSetContainer aDSC)
        {
            // Starts the history retrieve only when this control's container and the parent form
            // are both visible and the form loads history automatically. Otherwise it records the
            // container and waits for PatientHistory_VisibleChanged; aDSC itself is used only for
            // that deferred replay. The elapsed time is logged in the finally block.
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " PatientHistory LoadData started");
            Stopwatch watch = new Stopwatch();
            watch.Start();

            try
            {
                RegisterRowAndParentHandlers();
                bool parentVisible = false;
                // Visibility is judged from the parent control when there is one, otherwise from
                // this control.
                if (this.Parent != null)
                {
                    parentVisible = this.Parent.Visible;
                }
                else
                {
                    parentVisible = this.Visible;
                }

                // When the form does not load history automatically, the grid is hidden and the
                // manual load button shown, whatever the visibility. The retrieve-finished handler
                // shows the grid again.
                if (ParentRISForm != null && !ParentRISForm.LoadPatientHistory && this.baseWorkListControl1.CurrentContext != null)
                {
                    this.baseWorkListControl1.ultraGrid1.Visible = false;
                    this.baseWorkListControl1.tsbLoadPatientHistory.Visible = true;
                }

                if (parentVisible && ParentRISForm != null && ParentRISForm.Visible && ParentRISForm.LoadPatientHistory)
                {
                    mPendingLoadPatHistory = false;
                    _DSC = null;

                    // An existing history controller is reused with only its patient key updated.
                    // Any other controller is replaced with a new one built from WorklistName and
                    // RetrieveOrderedProcedureItems.
                    if (baseWorkListControl.Controller is WorklistViewControllerForPatientHistory)
                    {
                        ((WorklistViewControllerForPatientHistory)baseWorkListControl.Controller).PatientKey = mParentContextForm.CurrentContext.PatientPK;
                    }
                    else
                    {
                        baseWorkListControl1.Controller = new WorklistViewControllerForPatientHistory(mParentContextForm.CurrentContext.PatientPK, this.WorklistName, this.RetrieveOrderedProcedureItems);
                    }
                    baseWorkListControl1.startWorklistRetrieve(this, null);
                    // This method should always hide the data window at the bottom
                    // The status will get restored when Show is called on patient history for another context.
                    PatientHistoryDataWindowContainer.getInstance().ShowPatientHistoryDataWindowContainer(null);
                }
                else
                {
                    // A null aDSC still sets the pending flag, but PatientHistory_VisibleChanged
                    // replays only a non-null container, so nothing is replayed in that case.
                    _DSC = aDSC;
                    mPendingLoadPatHistory = true;
                }    
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " PatientHistory LoadData finished and took: " + watch.ElapsedMilliseconds);
                watch.Stop();
                watch = null;
            }
        }

        /// <summary>
        /// Reloads whenever the control lands in a hierarchy that has a parent form; removal from a
        /// form does nothing.
        /// </summary>
        private void PatientHistory_ParentChanged(object sender, EventArgs e)
        {
            if (this.ParentForm != null)
                this.ExternalLoadPatientHistory();
        }

        /// <summary>
        /// Clears the flag from every top-level row that is selected or active.
        /// </summary>
        internal void RemoveFlag(ulong flag)
        {
            foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
            {
                if ((wRow.Selected) || (wRow.Activated)) 
                {
                    FlagCreator.getInstance().RemoveFlagFromRow(wRow, flag);
                }
            }
        }

        /// <summary>
        /// The flag is added to the grid's current context, once for each selected or active
        /// top-level row; with no such row nothing is added.
        /// </summary>
        internal void AddFlag(ulong flag)
        {
            foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
            {
                if ((wRow.Selected) || (wRow.Activated)) //Adds the flag to all the selected and activated rows. 
                {
                    FlagCreator.getInstance().AddFlagToContext(baseWorkListControl1.CurrentContext, flag);
                }
            }
        }

        /// <summary>
        /// Collects, in grid order, the data rows of every top-level grid row with the flag set;
        /// the array is empty when none have it.
        /// </summary>
        internal DataRow[] GetRowsWithFlag(ulong flag)
        {
            List<DataRow> _drs = new List<DataRow>();
            foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
            {
                if (FlagCreator.getInstance().IsFlagSet(wRow,flag))
                {
                    _drs.Add(((DataRowView)wRow.ListObject).Row);
                }
            }
            return _drs.ToArray();
        }

        /// <summary>
        /// Only the first selected or active top-level row is checked; the result is false when
        /// there is none.
        /// </summary>
        internal bool CurrentRowHasFlagSet(ulong p)
        {
            foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
            {
                if ((wRow.Selected) || (wRow.Activated))
                {
                    return (FlagCreator.getInstance().IsFlagSet(wRow, p));
                }
            }
            return false;
        }

        internal int GetRowCount()
        {
            return this.baseWorkListControl1.ultraGrid1.Rows.Count;
        }

        /// <summary>
        /// Returns the first data row whose PPS_KEY equals ppsKey. Rows without the column or with
        /// a null key are skipped, and null is returned when nothing matches.
        /// </summary>
        internal DataRow GetRowByPPSKey(decimal ppsKey)
        {
            foreach(UltraGridRow wRow in baseWorkListControl1.ultraGrid1.Rows)
            {
                if (((DataRowView)wRow.ListObject).Row.Table.Columns.Contains("PPS_KEY"))
                {
                    DataRow wListDR = ((DataRowView)wRow.ListObject).Row;
                    if (!wListDR.IsNull("PPS_KEY") && ((decimal)wListDR["PPS_KEY"]) == ppsKey)
                    {
                        return wListDR;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first candidate, with index 0.
        /// </summary>
        internal DataRow GetRowWithStatus(List<decimal> allowedStatus, decimal perferedRpId, string modalityType, DataRow excludeDr, List<decimal> excludeWorkListKeysFromSeach)
        {
            return GetRowWithStatus(allowedStatus, perferedRpId, modalityType, excludeDr, excludeWorkListKeysFromSeach, 0);
        }

        /// <summary>
        /// Finds the index-th candidate row. Candidates exclude excludeDr and any row whose site
        /// worklist key is listed, need a STATUS_KEY in allowedStatus, and must match modalityType
        /// unless that is empty. Rows whose requested procedure id equals perferedRpId come first
        /// and the rest follow, each group in grid order. Example: rows A (rp 5), B (rp 7), C (rp
        /// 5) with preference 7 give B, A, C, so index 1 returns A. An index past the end returns
        /// null.
        /// </summary>
        internal DataRow GetRowWithStatus(List<decimal> allowedStatus, decimal perferedRpId, string modalityType, DataRow excludeDr, List<decimal> excludeWorkListKeysFromSeach, int index)
        {
            // A null exclusion list is treated as empty.
            if (excludeWorkListKeysFromSeach == null)
            {
                excludeWorkListKeysFromSeach = new List<decimal>();
            }

            List<DataRow> _drs = new List<DataRow>();
            foreach (UltraGridRow wRow in baseWorkListControl1.ultraGrid1.Rows)
            {
                if (((DataRowView)wRow.ListObject).Row != excludeDr)
                {
                    // do not search already selected studies
                    if (!excludeWorkListKeysFromSeach.Contains((decimal)((DataRowView)wRow.ListObject).Row["SITE_WORKLIST_KEY"]))
                    {
                        if (((DataRowView)wRow.ListObject).Row.Table.Columns.Contains("STATUS_KEY"))
                        {
                            if (allowedStatus.Contains((decimal)((DataRowView)wRow.ListObject).Row["STATUS_KEY"]))
                            {
                                DataRow wListDR = ((DataRowView)wRow.ListObject).Row;
                                // A null MODALITY_TYPE is overwritten with an empty string in the
                                // data row itself before the comparison, so such rows match only
                                // an empty modalityType.
                                if (wListDR.IsNull("MODALITY_TYPE"))
                                {
                                    wListDR["MODALITY_TYPE"] = "";
                                }
                                if ((modalityType == "") || (modalityType.Equals((string)wListDR["MODALITY_TYPE"])))
                                {
                                    _drs.Add(((DataRowView)wRow.ListObject).Row);
                                }
                            }
                        }
                    }
                }
            }
            // sort by perferedRpId by putting first in list

            List<DataRow> _orderdList = new List<DataRow>();
            List<DataRow> _unordered = new List<DataRow>();
            foreach (DataRow _dr in _drs)
            {
                if(_dr.Table.Columns.Contains(SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName))
                {
                    decimal _rpid = (decimal)_dr[SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName];
                    if (_rpid == perferedRpId)
                    {
                        _orderdList.Add(_dr);
                    }
                    else
                    {
                        _unordered.Add(_dr);
                    }
                }
                else
                {
                    _unordered.Add(_dr);
                }

            }

            _drs = new List<DataRow>();
            _drs.AddRange(_orderdList);
            _drs.AddRange(_unordered);
            
            if (_drs.Count > index)
            {
                return _drs[index];
            }
            else
                return null;
        }

        /// <summary>
        /// Adds flag p to the grid's CurrentContext while the row whose site worklist key matches
        /// dr is selected and active. Selected rows are copied into a list first, because clearing
        /// Selected changes the grid's Selected collection. The active row is remembered only if it
        /// was also selected, and the selection and that active row are restored afterwards.
        /// </summary>
        internal void AddFlag(DataRow dr, ulong p)
        {
            List<UltraGridRow> Rows = new List<UltraGridRow>();
            UltraGridRow wRowActive = null;
            foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Selected.Rows)
            {
                Rows.Add(wRow);
            }
            foreach (UltraGridRow wRow in Rows)
            {
                wRow.Selected = false;
                if (wRow.Activated)
                {
                    wRowActive = wRow;
                    wRow.Activated = false;
                }
            }
            foreach (UltraGridRow wRow in this.baseWorkListControl1.ultraGrid1.Rows)
            {
                if ((wRow.Band.Columns.Exists("SITE_WORKLIST_KEY")) && !(wRow.Cells["SITE_WORKLIST_KEY"].Value == System.DBNull.Value))
                {
                    // Only the first row with a matching key is flagged. dr must hold a non-null
                    // SITE_WORKLIST_KEY, since it is cast to decimal.
                    if (decimal.Parse(wRow.Cells["SITE_WORKLIST_KEY"].Value.ToString()) == (decimal)dr["SITE_WORKLIST_KEY"])
                    {
                        wRow.Selected = true;
                        wRow.Activated = true;
                        FlagCreator.getInstance().AddFlagToContext(baseWorkListControl1.CurrentContext, p);
                        wRow.Selected = false;
                        wRow.Activated = false;
                        break;
                    }
                }
            }
            foreach (UltraGridRow wRow in Rows)
            {
                wRow.Selected = true;
            }
            if (wRowActive != null)
            {
                wRowActive.Activated = true;
            }
        }

        /// <summary>
        /// Replays a LoadData call that was postponed while the control or its parent form was
        /// hidden; LoadData may postpone it again if the visibility checks still fail.
        /// </summary>
        private void PatientHistory_VisibleChanged(object sender, EventArgs e)
        {
            if (mPendingLoadPatHistory && _DSC != null)
                this.LoadData(_DSC);
        }

        private bool wHidingControl=false;

        /// <summary>
        /// Exposes the designer's component container, which Dispose releases.
        /// </summary>
        public IContainer Components
        {
            get
            {
                return components;
            }
        }
    }
}
