/*
 * Runs a two-step screen for creating or scheduling an order. The user finds a patient by typed
 * ID, temporary ID, the embedded search panel or a new-patient dialog, then picks a visit and
 * order from a drop-down grid. The form then moves from the first data window (dwcStep1) to the
 * second (dwcStep2), which is loaded with the combined patient, visit, order and study data. mDSC
 * is the shared container that every patient path replaces or fills. SelectedVisit and
 * SelectedOrder, set by the grid, decide in ubtnCreate_Click whether a new visit or order is built
 * or an existing one is fetched, after which DisplayDWC copies the step-1 data across and wires
 * the validation events. Save and Arrive are enabled only when every study has a modality and no
 * calendar validation is running, and both abort when a study duration is below the configured
 * minimum.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers.Scheduling.ProcedureCodePicker;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using Velneto.LandeTor.Logging;
using log4net;
using Velneto.Mainc;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.DataLocking;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Velneto.LandeTor.UI.Main_Components.WorkItems.ButtonHelpers;
using Velneto.LandeTor.UI.Properties;
using Velneto.LandeTor.UI.Views;
using DSDetails = Velneto.LandeTor.Datastore.DSDetails;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// Builds on ContextAwareForm, which supplies mArgs, mContext, CurrentContext, the docking
    /// manager, the patient history control and the bottom button pane that this class arranges.
    /// </summary>
    public class ContextAwareNewOrderSchedule : ContextAwareForm
    {
        public new static readonly string FactoryIdentifier = "NewOrderSchedule";
        /// <summary>
        /// Uses the logger category named after the base form class, so the PatientClass debug
        /// lines below appear in the same category as the base form's output.
        /// </summary>
        public static readonly ILog contextAwareNewOrderAndScheduleLogger =

            Velneto.LandeTor.Lib.LogWriter.LogManager.GetCachedLogger( "r2ui.ContextAwareForm" );


        /// <summary>
        /// Shown at most once per form instance, because mAlreadyNotifiedSchedulerOnChange is set
        /// to true once it has been displayed and is never cleared.
        /// </summary>
        private string mstrNotifySchedulerMsg = "A change was made to the calendar, you may need to re-open this scheduling session to see these changes";

        private bool mAlreadyNotifiedSchedulerOnChange = false;

        /// <summary>
        /// Set by ShowNotifyMessageBox when the message could not be shown because another tab was
        /// active; ContextAwareNewOrderSchedule_Activated then shows it on the next activation.
        /// </summary>
        private bool mNeedToNotifyScheduleOnChange = false;

        /// <summary>
        /// While true, SetCreateButtonStatus will not call ubtnCreate_Click. This keeps department
        /// or grid changes made during a patient load from starting order creation halfway through.
        /// </summary>
        private bool mIsLoadingSummaryArea = false;

        /// <summary>
        /// Holds the patient, visit, order, protocol and study data being edited. Search, temporary
        /// ID and new-patient paths replace it; cancelPatientIDClicked resets it to an empty
        /// container; DisplayDWC hands it to dwcStep2 and to mContext.DSC.
        /// </summary>
        private DataSetContainer mDSC = null;
        private RISForm mSearchForm;
        private BasePatientSearchControl mSearchControl;
        /// <summary>
        /// Points at whichever step container is active. Load, getData, the search and cancel paths
        /// and DisplayDWC switch it. Code compares DataWindowName values, not references, to decide
        /// which step is current.
        /// </summary>
        private ContextAwareDWContainer CurrentStep;
        /// <summary>
        /// The visit chosen when ubtnCreate_Click last ran. It stays 0 until the first creation,
        /// and VisitDataGrid2_LostFocus treats 0 as "nothing created yet".
        /// </summary>
        private decimal PreSelectedVisit;
        /// <summary>
        /// decimal.MinValue means nothing has been read from the grid yet, and -1 is the key of the
        /// "New Visit" row. ubtnCreate_Click builds a new visit for either value.
        /// </summary>
        private decimal SelectedVisit = decimal.MinValue;
        /// <summary>
        /// 0 means a new order; any other value is an existing ORDER_KEY read from a child row of
        /// the grid. The grid's "New Order" rows carry -1, which is never copied here.
        /// </summary>
        private decimal SelectedOrder = 0;
        private decimal PreSelectedOrder = 0;
        /// <summary>
        /// Status text of the selected order row. DisplayDWC compares it with
        /// RequestedSignedStatusKey to choose how the study list is filled.
        /// </summary>
        private string SelectedOrderStatus;
        private string DefaultTabTitle;
        /// <summary>
        /// vd, od and wl are empty typed datasets kept only for their column names and column
        /// counts, so grid cells can be addressed without literal names.
        /// </summary>
        private VisitDetail vd = new VisitDetail();
        private OrderDetail od = new OrderDetail();
        private WorklistTable wl = new WorklistTable();
        /// <summary>
        /// ds1List stores dwcStep1's data sets after the first load so cancelPatientIDClicked can
        /// reload them. ds2List stores dwcStep2's sets so DisplayDWC can reload them when the step
        /// is empty. tmpdsList is scratch space in DisplayDWC.
        /// </summary>
        private ArrayList tmpdsList = new ArrayList();
        private ArrayList ds1List = new ArrayList();
        private ArrayList ds2List = new ArrayList();
        /// <summary>
        /// These public switches are read in ContextAwareNewOrderSchedule_Load, where the Arrive
        /// and Save flags are copied into ExtraSaveArgs. Changes made after Load has run do not
        /// reach the save arguments.
        /// </summary>
        public bool ArriveonArriveClick = true;
        public bool ArriveonOkClick = false;
        public bool ArriveVisiable = true;
        public bool OkVisiable = true;
        public string mDWCNameStep1 = "";
        public string mDWCNameStep2 = "";

        /// <summary>
        /// Callback returned by ControlHelper.checkErrorsAndInokeBgThread in DisplayDWC. It is
        /// called only after dwcStep2 has been loaded with mDSC and made current.
        /// </summary>
        private Velneto.LandeTor.r2Common.Utils.BackgroundThreadAdapter.HandleUpdateDataAfterAsync _handleUpdateDataAfterAsync = null;

        /// <summary>
        /// Holds the form's AcceptButton while the visit grid popup is open, so pressing Enter in
        /// the grid does not trigger Save; MakeVisitDataGrid2Visable puts it back on close.
        /// </summary>
        private IButtonControl DefaultAccept = null;
        /// <summary>
        /// Set in txtPID_LostFocus when focus left the ID box for the Search or Tmp ID button. The
        /// next click on either button is then swallowed once, so a click that only moved focus
        /// does not also act.
        /// </summary>
        private bool ClickedFrompIDLostFocus = false;

        private System.ComponentModel.IContainer components = null;

        public ContextAwareDWContainer dwcStep1;
        private Cancel cancel1;
        public ContextAwareDWContainer dwcStep2;
        private ContextAwareDWContainer dataWindowContainer1;
        private Panel panel1;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cboDepartment;
        private UltraButton ubtnCreate;
        private Label lblDepartment;
        private UltraButton ubtnPatientSearch;
        private GroupBox patientSearchGroupBox;
        public OK ok1;
        public UltraGrid VisitDataGrid2;
        private MyTextBox txtVisitGridSelection;
        private Button btnVisitGridExpand;
        private Label label1;
        private UltraGroupBox groupBox2;
        private Label lblOrder;
        private FlowLayoutPanel flowLayoutPanel1;
        private UltraButton ubtnGenTempID;
        private ToolTip toolTip1;
        private Label lblPendingRequest;
        private MaskedTextBox txtPID;
        public WebServiceActionAdditionalParameters Arrive1;
        private SplitContainer splitContainer2;
        private Panel panel2;
        private Label schedulingStateLabel;
        private Panel scheduleStatePanel;

        /// <summary>
        /// Sets up the form before it is shown. The remaining wiring depends on the controls
        /// created by InitializeComponent and on the sign permission check passing.
        /// </summary>
        public ContextAwareNewOrderSchedule()
        {
            // Tab activation stays off while the form loads. Deactivate, Dispose,
            // LoadPatientSummaryArea and the temporary-ID path turn it back on.
            DWTabs.mActivationEnabled = false;
            Logger.Log( 100592, "Loading Started:" + DateTime.Now.TimeOfDay );

            InitializeComponent();

            mLayoutName = "Scheduling";

            // Moves the visit grid out of the search group box into the outer panel, so the popup
            // can overlap the patient bar and the step containers instead of being clipped inside
            // the hidden search box.
            panel2.Controls.Add( VisitDataGrid2 );

            mPatientHistoryControl.AccessibleName = "UI.Scheduling.NewOrderSchedule.PatientHistory";
            mPatientHistoryControl.AllowHistoryViewer = true;
            mPatientHistoryControl.ApplyPHContextOnMain = true;
            
            mPatientHistoryControl.RetrieveOrderedProcedureItems = true;

            ProcedureCodePickerCtr.ReloadLookupsIfNeeded();
            // The picker raises this event from its own static side, and ShowNotifyMessageBox
            // marshals it to the UI thread. Dispose unsubscribes it so the static event stops
            // holding this form.
            ProcedureCodePickerCtr.OnNotifyScheduler += new EventHandler( ProcedureCodePickerCtr_OnNotifyScheduler );

            // Without the sign-order permission the user is told so, the form closes, and all
            // later setup in the constructor is skipped.
            if ( AuthorizationManager.GetAuthLevelCurrentUser( "UI.Orders.CanSign" ) != AuthLevelEnum.Granted )
            {
                string message = GUIIntercept.ApplyTranslation("Sign Order");
                MessageBoxCS.Show( string.Format( GUIIntercept.ApplyTranslation("You do not have permission to {0}"), message ), false );
                this.Close();
                return;
            }

            txtPID.Mask = GUIConfiguration.getInstance().IDMaskFormat;
            txtPID.PromptChar = GUIConfiguration.getInstance().MaskPromptChar;
            txtPID.MouseDown += new MouseEventHandler( Velneto.LandeTor.r2Common.Event_Handlers.EventHandlers.MaskedTextBox_ClickHandler );

            toolTip1.SetToolTip( lblPendingRequest, GUIIntercept.ApplyTranslation("Pending Request") );

            // Clears the data store's cached study and signature summaries so this session starts
            // from fresh server data.
            RISDataStore.getInstance().clearSPSListCache();
            RISDataStore.getInstance().clearSignatureSummaryCache();

            ubtnCreate.Enabled = false;

            // The department list holds only level-2 organisation rows. It defaults to the parent
            // of the current section, and ubtnCreate_Click writes this value into
            // ORG_STRUCTURE_KEY of a new order.
            OrganizationStructure orgStruct = new OrganizationStructure();
            orgStruct.Relations.Clear();
            orgStruct.Merge( r2Common.DataSetItems.OrgStructureHelper.GetRowsAtLevel( 2 ) );
            cboDepartment.DataSource = orgStruct.ORG_STRUCTURE;
            cboDepartment.DisplayMember = orgStruct.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName;
            cboDepartment.ValueMember = orgStruct.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName;

            decimal currentSectionKey = SectionManager.Instance.SectionCode;
            decimal currentParentKey = r2Common.DataSetItems.OrgStructureHelper.GetParentKey( currentSectionKey );

            cboDepartment.SelectedValue = currentParentKey;
            // The form starts on step 1. Load may switch to step 2 when the DWCName2 and
            // PullContextFromShell arguments ask for it.
            CurrentStep = dwcStep1;
            CurrentStep.BringToFront();
            CurrentStep.Visible = true;

            mShowNavBar = false;
            NavBarTag = "Scheduling Mini Patient History";

            ok1.Visible = OkVisiable;
            // Save and Arrive stay disabled until dwcStep2_DataChanged finds that every study has
            // a modality.
            ok1.Enabled = false;

            // These helpers are created only for what their constructors do to the given button;
            // the form keeps no reference to them.
            new PrintLettersHelper( ok1 );

            new CloseOnAction( Arrive1 );
            new Busy( Arrive1 );

            Arrive1.Visible = ArriveVisiable;
            Arrive1.Enabled = false;

            txtVisitGridSelection.TabStop = false;
            Logger.Log( 100592, "Loading Finished:" + DateTime.Now.TimeOfDay );

            VisitDataGrid2.Click += new EventHandler( VisitDataGrid2_Click );
            VisitDataGrid2.KeyDown += new KeyEventHandler( VisitDataGrid2_KeyDown );

            mPatientHistoryControl.HideExtraBands = true;

            if ( !GUIConfiguration.getInstance().AutoGeneratePatientID ) ubtnGenTempID.Visible = false;

            toolTip1.SetToolTip( ubtnGenTempID, "Generate Temporary Patient ID" );
            toolTip1.SetToolTip( ubtnPatientSearch, "Patient Search" );

            //Moved the startup focus to the form , so at the end.
            txtPID.Focus();

            // Both buttons run the same post-action, so a successful Save or Arrive raises the
            // calendar's schedule-changed notification.
            ok1.PostAction += new EventHandler( ok1_PostAction );
            Arrive1.PostAction += new EventHandler( ok1_PostAction );

            Deactivate += new EventHandler( ContextAwareNewOrderSchedule_Deactivate );
            Activated += new EventHandler( ContextAwareNewOrderSchedule_Activated );
            BeforeDataCommitted += new EventHandler( DoAutoReportTogetherLinking );
            DataCommitted += new EventHandler( ContextAwareNewOrderSchedule_DataCommitted );

            this.SizeChanged += new EventHandler( ContextAwareNewOrderSchedule_SizeChanged );

            // When the label auto-sizes, its panel is resized with it, and in right-to-left
            // layouts the panel is re-anchored to the right edge.
            schedulingStateLabel.SizeChanged += new EventHandler( SchedulingStateLabel_SizeChanged );
        }

        private void SchedulingStateLabel_SizeChanged( object sender, EventArgs e )
        {
            // Panel width follows the label plus a 5-pixel margin. For example, a 150-pixel label
            // in a 920-pixel bottom pane gives a 155-pixel panel, and under right-to-left it is
            // placed at x = 920 − 155 = 765.
            scheduleStatePanel.Size = new Size( schedulingStateLabel.Width + 5, scheduleStatePanel.Height );

            if ( this.RightToLeft == RightToLeft.Yes )
            {
                scheduleStatePanel.Location = new Point( pnlBottomButtons.Width - scheduleStatePanel.Width, 0 );
            }
        }

        private void ContextAwareNewOrderSchedule_SizeChanged( object sender, EventArgs e )
        {
            // Repeats the label-panel sizing from SchedulingStateLabel_SizeChanged whenever the
            // form is resized, so the right-to-left anchoring follows the new pane width.
            scheduleStatePanel.Size = new Size( schedulingStateLabel.Width + 5, scheduleStatePanel.Height );

            if ( this.RightToLeft == RightToLeft.Yes )
            {
                scheduleStatePanel.Location = new Point( pnlBottomButtons.Width - scheduleStatePanel.Width, 0 );
            }
        }

        private void ok1_PostAction( object sender, EventArgs e )
        {
            AppointmentCalendarCtr.FireScheduleChanged();
        }

        private void ContextAwareNewOrderSchedule_Activated( object sender, EventArgs e )
        {
            // Shows a message that was deferred because the form was not the active tab when the
            // picker signalled. The message is shown only when the option is on and only if it has
            // not been shown already.
            if ( GUIConfiguration.getInstance().NotifySchedulerOnCriticalLookupChanges && mNeedToNotifyScheduleOnChange && !mAlreadyNotifiedSchedulerOnChange )
            {
                MessageBoxCS.Show( mstrNotifySchedulerMsg );
                mAlreadyNotifiedSchedulerOnChange = true;
                mNeedToNotifyScheduleOnChange = false;
            }
        }

        private void ProcedureCodePickerCtr_OnNotifyScheduler( object sender, EventArgs e )
        {
            ShowNotifyMessageBox( this, mstrNotifySchedulerMsg );
        }

        private delegate void OwnerArgReturningVoidDelegate( ContextAwareForm owner, string sMessage );

        /// <summary>
        /// Runs on the UI thread. When called from another thread, it re-invokes itself
        /// synchronously through the delegate with the same arguments.
        /// </summary>
        private void ShowNotifyMessageBox( ContextAwareForm owner, string sMessage )
        {
            if ( this.InvokeRequired )
            {
                OwnerArgReturningVoidDelegate ab =
                    new OwnerArgReturningVoidDelegate(
                        ShowNotifyMessageBox );
                this.Invoke( ab, new object[] {owner, sMessage} );
            }
            else
            {
                // The flag is set before any check, so if the form is not the active shell tab the
                // message stays pending for ContextAwareNewOrderSchedule_Activated.
                mNeedToNotifyScheduleOnChange = true;
                if ( GUIConfiguration.getInstance().NotifySchedulerOnCriticalLookupChanges && !mAlreadyNotifiedSchedulerOnChange )
                {
                    if ( mNeedToNotifyScheduleOnChange )
                    {
                        // Only the active tab shows the message directly. Showing it means both
                        // flags are updated so it never appears again for this form.
                        if ( RISShellView.getInstance().getActiveTabPage().Equals( this ) )
                        {
                            MessageBoxCS.Show( owner, mstrNotifySchedulerMsg );

                            mAlreadyNotifiedSchedulerOnChange = true;
                            mNeedToNotifyScheduleOnChange = false;
                        }
                    }
                }
            }
        }

        private void ContextAwareNewOrderSchedule_DataCommitted( object sender, EventArgs e )
        {
            // After a successful commit, closing the form skips the base form's data-lock
            // handling.
            IgnoreDataLockOnFormClose = true;
        }

        private void ContextAwareNewOrderSchedule_Deactivate( object sender, EventArgs e )
        {
            DWTabs.mActivationEnabled = true;
        }

        private void RISForm_RISFormDeactivated( RISForm aForm, EventArgs e )
        {
            if ( aForm == this )
            {
                DWTabs.mActivationEnabled = true;
            }
        }

        private void DoAutoReportTogetherLinking( object sender, EventArgs e )
        {
        }


        private void VisitDataGrid2_KeyDown( object sender, KeyEventArgs e )
        {
            // Enter in the grid confirms the current row. The key is marked handled and the
            // selection logic runs as if the selection had changed, which also closes the popup
            // unless an arrow key is down.
            if ( e.KeyCode == Keys.Return )
            {
                e.Handled = true;
                VisitDataGrid2_AfterSelectChange( sender, null );
            }
        }

        private void VisitDataGrid2_Click( object sender, EventArgs e )
        {
        }


        /// <summary>
        /// Enables Save and Arrive only when at least one undeleted study row exists, each
        /// undeleted row has a modality key, and no calendar validation is running. For rows A
        /// (modality 2) and B (no modality), A sets the flag true, then B sets it false and stops
        /// the loop. An empty table leaves it false.
        /// </summary>
        private void dwcStep2_DataChanged( object sender, EventArgs e )
        {
            bool hasConflicts = false;

            if ( mDSC.spsDetail != null )
            {
                if ( mDSC.spsDetail.SPS.Rows.Count > 0 )
                {
                    foreach ( SPSDetail.SPSRow SPSRow in mDSC.spsDetail.SPS.Rows )
                    {
                        if ( SPSRow.RowState != DataRowState.Deleted )
                        {
                            if ( SPSRow.IsMODALITY_KEYNull() )
                            {
                                hasConflicts = false;
                                break;
                            }
                            else
                            {
                                hasConflicts = true;
                            }
                        }
                    }
                }
            }

            // Validation only matters once the studies are complete. Both conditions must hold for
            // the buttons to be enabled.
            hasConflicts = hasConflicts && ValidationThreadsAreNotRunning();

            // Save also needs the scheduler OK permission. Arrive depends only on the data check.
            if ( AuthorizationManager.GetAuthLevelCurrentUser("UI.Orders.Scheduler.OK") == AuthLevelEnum.Granted )
            {
                ok1.Enabled = hasConflicts;
            }
            else
            {
                ok1.Enabled = false;
            }

            Arrive1.Enabled = hasConflicts;
        }

        /// <summary>
        /// Builds the tab caption from the loaded patient. With the MRN option it is
        /// "&lt;title&gt;: &lt;formatted id&gt;". Otherwise it is "&lt;title&gt;: Last, First", and
        /// the Mixed option appends the separator and the formatted first ID. Without a PERSON row
        /// the caption is left unchanged.
        /// </summary>
        private void LoadPatientSummaryArea()
        {
            if ( mDSC == null )
            {
                Text = DefaultTabTitle;
            }
            else
            {
                if ( mDSC.patientDetail != null )
                {
                    if ( mDSC.patientDetail.PERSON.Count > 0 )
                    {
                        string text = this.DefaultTabTitle + ": ";

                        SystemConfiguration.TabsTitleContentType contentType = GUIConfiguration.getInstance().TabsTitleContent;

                        if ( contentType == SystemConfiguration.TabsTitleContentType.MRN && mDSC.patientDetail.PATIENT_ID_LIST.Count > 0 )
                        {
                            text += RISContext.PatientIdByPattern( mDSC.patientDetail.PATIENT_ID_LIST[0].PATIENT_ID );
                        }
                        else
                        {
                            //First Name, Last Name
                            text += mDSC.patientDetail.PERSON[0].LAST_NAME + @", " + mDSC.patientDetail.PERSON[0].FIRST_NAME;

                            if ( contentType == SystemConfiguration.TabsTitleContentType.Mixed &&
                                 mDSC.patientDetail.PATIENT_ID_LIST.Count > 0 )
                            {
                                text +=
                                    RISContext.PatientIdSeparator +
                                    RISContext.PatientIdByPattern( mDSC.patientDetail.PATIENT_ID_LIST[ 0 ].PATIENT_ID );
                            }
                        }

                        Text = text;
                        // A loaded patient makes the tab usable, so tab activation is turned back
                        // on here.
                        DWTabs.mActivationEnabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fills the visit/order popup for a patient. Band 0 holds visits and band 1 their orders.
        /// It adds "New Order" and "New Visit" choices, hides unsigned or requested orders, marks
        /// pending requests in red, sizes the grid to its longest text and selects the first row.
        /// </summary>
        private void PopulatePatientVisitOrderData( decimal PatientPK )
        {
            lblPendingRequest.Visible = false;
            DataSet vl = RISDataStore.getInstance().getVisitListByPatientKey( PatientPK );
            // This "New" row has only VISIT_NUMBER set. Its VISIT_KEY stays null, so the merge
            // loop below skips it.
            DataRow newVisit = (DataRow)vl.Tables["SITE_VISITLIST"].NewRow();
            newVisit[ mDSC.visitDetail.VISIT.VISIT_NUMBERColumn.ColumnName ] = "New";

            vl.Tables["SITE_VISITLIST"].Rows.Add( newVisit );

            DataSet vol =
                RISDataStore.getInstance().getPatientVisitOrderList( PatientPK );

            //Load the patient history control with information

            mPatientHistoryControl.ExternalLoadPatientHistory();

            DataRow newRowOrder;

            List<decimal> results = new List<decimal>();

            // Every visit already in the visit/order list gets a child "New Order" row with
            // ORDER_KEY -1, status 0 and a default date, so the user can add an order to that
            // visit.
            foreach ( DataRow visitRowInternal in vol.Tables[ 0 ].Rows )
            {
                results.Add( (decimal)visitRowInternal[ wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName ] );

                newRowOrder = (DataRow)vol.Tables[ 1 ].NewRow();
                newRowOrder[ "ORDER_DESC" ] = GUIIntercept.ApplyTranslation("New Order");
                newRowOrder[ wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName ] = -1;
                newRowOrder[ wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName ] =
                    visitRowInternal[ wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName ];

                newRowOrder[ wl.SITE_WORKLIST.PATIENT_PERSON_KEYColumn.ColumnName ] =
                    visitRowInternal[wl.SITE_WORKLIST.PATIENT_PERSON_KEYColumn.ColumnName];

                newRowOrder[ wl.SITE_WORKLIST.STATUS_KEYColumn.ColumnName ] = 0;

                newRowOrder[ od.ORDERS.REQUEST_DATETIMEColumn.ColumnName ] =
                    new DateTime();

                vol.Tables[ 1 ].Rows.Add( newRowOrder );
            }

            // Visits that appear only in the plain visit list (they have no orders) are added to
            // the visit table with their visit number as text. Those rows get no child "New Order"
            // row, because the loop above has already run.
            foreach ( DataRow newVisitRow in vl.Tables["SITE_VISITLIST"].Rows )
            {
                if ( !( (DataRow)newVisitRow ).IsNull( vd.VISIT.VISIT_KEYColumn.ColumnName ) )
                {
                    if ( !results.Contains( (decimal)newVisitRow[ vd.VISIT.VISIT_KEYColumn.ColumnName ] ) )
                    {
                        newRowOrder = (DataRow)vol.Tables[ 0 ].NewRow();
                        newRowOrder[ "ORDER_DESC" ] =
                            newVisitRow[ vd.VISIT.VISIT_NUMBERColumn.ColumnName ];
                        
                        newRowOrder[ wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName ] = -1;

                        newRowOrder[ wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName ] =
                            newVisitRow[ vd.VISIT.VISIT_KEYColumn.ColumnName ];

                        newRowOrder[ wl.SITE_WORKLIST.PATIENT_PERSON_KEYColumn.ColumnName ] = PatientPK;

                        newRowOrder[ wl.SITE_WORKLIST.STATUS_KEYColumn.ColumnName ] = 0;
                        newRowOrder[ od.ORDERS.REQUEST_DATETIMEColumn.ColumnName ] = new DateTime();

                        vol.Tables[ 0 ].Rows.Add( newRowOrder );
                    }
                }
            }

            VisitDataGrid2.DataSource = vol;
            try
            {
                // ManualSort is an unbound column used only to push the synthetic rows ahead of
                // real ones. Any error while adding it to either band is swallowed so binding
                // still completes.
                VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns.Add( "ManualSort" );
                VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns[ "ManualSort" ].DefaultCellValue = 0;

                VisitDataGrid2.DisplayLayout.Bands[ 1 ].Columns.Add( "ManualSort" );
                VisitDataGrid2.DisplayLayout.Bands[ 1 ].Columns[ "ManualSort" ].DefaultCellValue = 0;
            }
            catch
            {
            }

            // Only the visit description and the order description stay visible. Every other bound
            // column is hidden.
            for ( int i = 0; i <= VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns.Count - 1; i++ )
            {
                if ( VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns[ i ].Key.ToUpper() != "DESCRIPTION" )
                {
                    VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns[ i ].Hidden = true;
                }
            }

            for ( int i = 0; i <= VisitDataGrid2.DisplayLayout.Bands[ 1 ].Columns.Count - 1; i++ )
            {
                if ( VisitDataGrid2.DisplayLayout.Bands[ 1 ].Columns[ i ].Key.ToUpper() != "ORDER_DESC" )
                {
                    VisitDataGrid2.DisplayLayout.Bands[ 1 ].Columns[ i ].Hidden = true;
                }
            }
            
            VisitDataGrid2.DisplayLayout.Bands[ 0 ].ColHeadersVisible = false;
            VisitDataGrid2.DisplayLayout.Bands[ 1 ].ColHeadersVisible = false;

            string tempString = "";
            string tmpOrderDesc = "";

            // Tracks the longest visit or order text to size the popup. It also flags synthetic
            // rows with ManualSort 1 and applies the order-visibility and pending-request rules to
            // each child row.
            foreach ( UltraGridRow visitRow in VisitDataGrid2.Rows )
            {
                tmpOrderDesc = ( (object)visitRow.Cells[ "DESCRIPTION" ].Value ).ToString();

                if ( tempString.Length < tmpOrderDesc.Length )
                {
                    tempString = tmpOrderDesc;
                }
                
                // A visit row with an empty or -1 ORDER_KEY is treated as a synthetic entry and
                // sorts with the new rows.
                if ( ((object)visitRow.Cells[wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName].Value).ToString() == "" ||
                     ( (decimal)visitRow.Cells[ wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName ].Value ) ==
                     -1 )
                {
                    visitRow.Cells[ "ManualSort" ].Value = 1;
                }
                foreach ( UltraGridRow orderRow in visitRow.ChildBands[ 0 ].Rows )
                {
                    tmpOrderDesc = ( (object)orderRow.Cells[ "ORDER_DESC" ].Value ).ToString();

                    if ( tempString.Length < tmpOrderDesc.Length )
                    {
                        tempString = tmpOrderDesc;
                    }

                    if ( ( (decimal)orderRow.Cells[ wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName ].Value ) ==
                         -1 )
                    {
                        orderRow.Cells[ "ManualSort" ].Value = 1;
                    }
                    else
                    {
                        orderRow.Cells[ "ManualSort" ].Value = 0;
                    }

                    // When the order table has an ISSIGNED column, unsigned orders ("N") are
                    // hidden. Otherwise, orders whose status equals RequestedStatusKey are hidden.
                    if ( vol.Tables[ ( (DataTable)od.ORDERS ).TableName.ToString() ].Columns.Contains( "ISSIGNED" ) )
                    {
                        if ( orderRow.Cells[ "ISSIGNED" ].Text == @"N" )
                        {
                            orderRow.Hidden = true;
                        }
                    }
                    else
                    {
                        if ( orderRow.Cells[ od.ORDERS.STATUS_KEYColumn.ColumnName ].Text ==
                             GUIConfiguration.getInstance().RequestedStatusKey.ToString() )
                        {
                            orderRow.Hidden = true;
                        }
                    }

                    // Unscheduled requests ("Y" in ISUNSCHEDULED, or the requested-signed status
                    // when that column is absent) turn the order and its visit red and show the
                    // pending-request icon.
                    if ( vol.Tables[ ( (DataTable)od.ORDERS ).TableName.ToString() ].Columns.Contains( "ISUNSCHEDULED" ) )
                    {
                        if ( orderRow.Cells[ "ISUNSCHEDULED" ].Text == "Y" )
                        {
                            lblPendingRequest.Visible = true;
                            orderRow.ParentRow.Appearance.ForeColor = Color.Red;
                            orderRow.Appearance.ForeColor = Color.Red;
                        }
                    }
                    else
                    {
                        if ( orderRow.Cells[ od.ORDERS.STATUS_KEYColumn.ColumnName ].Text ==
                             GUIConfiguration.getInstance().RequestedSignedStatusKey.ToString() )
                        {
                            lblPendingRequest.Visible = true;
                            orderRow.ParentRow.Appearance.ForeColor = Color.Red;
                            orderRow.Appearance.ForeColor = Color.Red;
                        }
                    }
                }
            }

            VisitDataGrid2.Rows.CollapseAll( false );

            Graphics g = CreateGraphics();

            // Width is the measured text plus 50, at least 485, and at most the form width less
            // 20. The left edge moves left by half the extra width. For example, 600 + 50 = 650
            // gives x = 269 − (650 − 485) / 2 = 187. A measured 1100 on a 1020-wide form gives
            // width 1000 and x = 12.
            decimal PatIdStringLength = ( (decimal)g.MeasureString( tempString, VisitDataGrid2.Font ).Width ) + 50;

            if ( PatIdStringLength < 480 )
            {
                PatIdStringLength = 485;
            }
            else
                if ( PatIdStringLength > this.Width )
                {
                    PatIdStringLength = this.Width - 20;
                }

            VisitDataGrid2.Location = new Point( ( 269 - ( (int)PatIdStringLength - 485 ) / 2 ),
                                                 VisitDataGrid2.Location.Y );

            VisitDataGrid2.Size = new Size( (int)PatIdStringLength, VisitDataGrid2.Size.Height );

            // Adds the "New Visit" choice: VISIT_KEY -1, a placeholder person key and a default
            // created date. ManualSort 1 groups it with the other synthetic rows.
            UltraGridRow newRow = VisitDataGrid2.Rows.Band.AddNew();

            newRow.Cells[ "DESCRIPTION" ].Value = GUIIntercept.ApplyTranslation("New Visit");
            newRow.Cells[ vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName ].Value = "0";
            newRow.Cells[ vd.VISIT.VISIT_KEYColumn.ColumnName ].Value = -1;
            newRow.Cells[ vd.VISIT.CREATED_ON_DATEColumn.ColumnName ].Value = new DateTime();
            newRow.Cells[ "ManualSort" ].Value = 1;

            // The second argument makes the sort descending, so rows with ManualSort 1 come before
            // existing ones. Row 0 selected next is therefore one of the synthetic entries.
            VisitDataGrid2.DisplayLayout.Bands[ 0 ].SortedColumns.Add( "ManualSort", true );
            VisitDataGrid2.DisplayLayout.Bands[ 1 ].SortedColumns.Add( "ManualSort", true );

            VisitDataGrid2.Rows[ 0 ].Selected = true;
            VisitDataGrid2.Rows[ 0 ].Activate();

            // Runs the selection logic directly so SelectedVisit, SelectedOrder and the summary
            // text match the row just selected.
            VisitDataGrid2_AfterSelectChange( null, null );

            ChangePatientHistoryIdentificationAndButtonsVisibility( false );

            // The expand button and the history panes are enabled only when the patient has
            // existing visits. With none, the popup would offer only "New Visit".
            if ( vol.Tables[0].Rows.Count > 0 )
            {
                btnVisitGridExpand.Enabled = true;
                btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown;
                ChangePatientHistoryIdentificationAndButtonsVisibility( true );
            }
            else
            {
                btnVisitGridExpand.Enabled = false;
                btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown_disabled;
                ChangePatientHistoryIdentificationAndButtonsVisibility( false );
            }
        }

        /// <summary>
        /// Moves the state label panel and the button strip into the bottom docking pane. The pane
        /// is sized to the button strip's height plus 1. In right-to-left layouts the buttons dock
        /// left and the label is repositioned; otherwise the buttons dock right and the label panel
        /// sits at the pane origin.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {

            ultraDockManager1.PaneFromControl( pnlBottomButtons ).DockAreaPane.Size =
                    new Size( ultraDockManager1.PaneFromControl( pnlBottomButtons ).DockAreaPane.Size.Width,
                              flowLayoutPanel1.Height + 1 );

            pnlBottomButtons.Controls.Add(scheduleStatePanel);
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);

            if ( this.RightToLeft == RightToLeft.Yes )
            {
                schedulingStateLabel.Location = new Point( 3, 11 );
                flowLayoutPanel1.Dock = DockStyle.Left;
            }
            else
            {
                flowLayoutPanel1.Dock = DockStyle.Right;
                scheduleStatePanel.Location = new Point( 0, 0 );
            }
            ChangePatientHistoryIdentificationAndButtonsVisibility(false);
            
        }

        /// <summary>
        /// Shows or hides the history, identification and bottom-button panes. If called off the
        /// shell's UI thread, it re-posts itself with BeginInvoke and returns before anything
        /// changes. It does nothing when the base form has LoadPatientHistory off.
        /// </summary>
        public void ChangePatientHistoryIdentificationAndButtonsVisibility( bool isVisible )
        {
            if ( !RISShellView.getInstance().InvokeRequired )
            {
                if ( !LoadPatientHistory )
                {
                    return;
                }

                if ( ultraDockManager1.PaneFromControl( pnlForPatientHistory ) != null )
                {
                    ultraDockManager1.PaneFromControl( pnlForPatientHistory ).Closed = !isVisible;
                }

                if ( ultraDockManager1.PaneFromControl( pnlPatientIdentification ) != null )
                {
                    ultraDockManager1.PaneFromControl( pnlPatientIdentification ).Closed = !isVisible;

                    // The identification pane stays closed when the option to use its data window
                    // is off, whatever isVisible asks for.
                    if ( !GUIConfiguration.getInstance().UsePatientIdentificationDataWindow )
                    {
                        ultraDockManager1.PaneFromControl( pnlPatientIdentification ).Closed = true;
                    }
                }


                if ( ultraDockManager1.PaneFromControl( pnlBottomButtons ) != null )
                {

                    // The button pane is closed only when hiding is asked for and the button strip
                    // and both step containers are hidden. In every other case it stays open, so
                    // Save, Arrive and Close remain reachable.
                    if ( !isVisible && !flowLayoutPanel1.Visible && !dwcStep1.Visible && !dwcStep2.Visible )
                    {
                        ultraDockManager1.PaneFromControl( pnlBottomButtons ).Closed = !isVisible;
                    }
                    else
                    {
                        ultraDockManager1.PaneFromControl( pnlBottomButtons ).Closed = false;
                    }
                }
            }
            else
            {
                RISShellView.getInstance().BeginInvoke( new Action( () => ChangePatientHistoryIdentificationAndButtonsVisibility( isVisible ) ) );
            }
        }

        /// <summary>
        /// A running calendar validation disables Save and Arrive, unless an action button has
        /// already been clicked and its save is in progress.
        /// </summary>
        private void aptCtr_OnValidationThreadStarted( object sender, EventArgs e )
        {

            if ( IsActionButtonClicked == true )
            {
                return;
            }
            ok1.Enabled = false;
            Arrive1.Enabled = false;

        }

        /// <summary>
        /// When validation ends, the same completeness check as a data change decides whether the
        /// buttons come back.
        /// </summary>
        private void aptCtr_OnValidationThreadsEnded( object sender, EventArgs e )
        {
            if ( IsActionButtonClicked == true )
            {
                return;
            }
            dwcStep2_DataChanged( null, null );
        }

        /// <summary>
        /// Maps shortcut actions to the controls that handle them, looking up the procedure code
        /// editor by name inside the current step. Calendar shortcuts are then copied over the
        /// form's own entries.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodeEdit procCodeCtrl = ( Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.ProcedureCodeEdit )ControlHelper.FindControlByName( "ProcedureCodeEdit1", CurrentStep );

            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Order_Finish ] = CurrentStep;
            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Study_Comment ] = CurrentStep;

            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Details_View ] = mPatientHistoryControl;
            
            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Icon_View ] = mPatientHistoryControl;

            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Full_View ] = mPatientHistoryControl;
            
            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Schedule_View ] = mPatientHistoryControl;
            
            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Show_Hide_History ] = this.ultraDockManager1;

            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Window_Add_Studies ] = procCodeCtrl;

            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Order_Arrive ] = this.Arrive1;
            
            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.GenTmpPatientID ] = this.ubtnGenTempID;
            
            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Window_Close ] = this.cancel1;

            this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Order_Save ] = this.ok1;

            // The calendar entry is stored by Load or DisplayDWC. When it is null or not a
            // calendar, the exception is swallowed and only the form's own shortcuts remain.
            try
            {
                AppointmentCalendarCtr c = ( AppointmentCalendarCtr )this.cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Go_To_Calendar ];
                
                Dictionary<ShortcutsEnums.ShortcutAction, object> calendarDictionary = c.calendarShorcutsDictionary;

                //Now combine the calendar dictionary into this one.
                foreach (KeyValuePair<ShortcutsEnums.ShortcutAction, object> kvp in calendarDictionary)
                {
                    // A key present in both dictionaries ends up with the calendar's handler,
                    // because it is written last.
                    this.cafShorcutsDictionary[ kvp.Key ] = kvp.Value;
                }

            }
            catch ( Exception ) {}

        }

        public override bool MatchesRISShellRequest( object aCompareCriteria, RISContext aContext )
        {
            return false;
        }

        /// <summary>
        /// Hooks Enter and Click on every control of the hosting form, so focusing or clicking
        /// anywhere else closes the visit popup through ctr_Enter.
        /// </summary>
        private void ListenForWhenToCloseVisitPopup()
        {
            foreach (Control ctr in ControlHelper.GetControls( FindForm() ))
            {
                EventHelper.RegisterEvent(ctr, "Enter", new EventHandler(ctr_Enter));
                EventHelper.RegisterEvent(ctr, "Click", new EventHandler(ctr_Enter));
            }
        }

        private void ctr_Enter(object sender, EventArgs e)
        {
            // Clicks on the grid itself, the expand button or the summary text box do not close
            // the popup. Those controls open or toggle it.
            if (VisitDataGrid2.Visible && sender != VisitDataGrid2 && sender!=btnVisitGridExpand && !(sender==txtVisitGridSelection) )
            {
                VisitDataGrid2_LostFocus(VisitDataGrid2, null );
            }
        }

        #region UI Events
        /// <summary>
        /// Applies the launch arguments: optional data window names, the force-scheduled and
        /// walk-in flags, and the calendar options. It then loads the starting step, hooks the
        /// calendar validation events and builds the shortcut map.
        /// </summary>
        private void ContextAwareNewOrderSchedule_Load( object sender, EventArgs e )
        {
            Logger.Log( 100594 );

            // A walk-in booking in closed time needs the calendar step available, so step 2 is
            // shown at once.
            if ( mArgs.ContainsKey( "AllowBookingInCloseTimeForWalkin" ) &&
                 mArgs[ "AllowBookingInCloseTimeForWalkin" ].ToLower() == "true" )
            {
                dwcStep2.Show();
            }

            if ( mArgs.ContainsKey( "DWCName" ) )
            {
                if ( mArgs[ "DWCName" ].Trim() != "" )
                {
                    mDWCNameStep1 = mArgs[ "DWCName" ].Trim();
                }
            }

            if ( mDWCNameStep1 != "" )
            {
                string DWCSave = dwcStep1.DataWindowName;
                dwcStep1.DataWindowName = mDWCNameStep1;

                if ( CurrentStep.DataWindowName == DWCSave )
                {
                    CurrentStep = dwcStep1;
                }
            }

            if ( mArgs.ContainsKey( "DWCName2" ) )
            {
                if ( mArgs[ "DWCName2" ].Trim() != "" )
                {
                    mDWCNameStep2 = mArgs[ "DWCName2" ].Trim();
                }
            }

            // Step 2 becomes the starting step only when the shell passes its context and the
            // option to open patient search for a present ID is off.
            if ( mDWCNameStep2 != "" )
            {
                string DWCSave = dwcStep2.DataWindowName;
                dwcStep2.DataWindowName = mDWCNameStep2;

                if ( mArgs.ContainsKey( "PullContextFromShell" ) && ( mArgs[ "PullContextFromShell" ] == "true" ) )
                {
                    if ( true != GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent )
                    {
                        CurrentStep = dwcStep2;
                    }
                }
            }
            
            // Each button's argument list is rebuilt in this order: first whether force-scheduled
            // or walk-in-in-closed-time applies, then whether the action arrives the patient. For
            // example, ForceScheduled=true with the default flags gives Arrive [true, true] and
            // Save [true, false].
            Arrive1.ExtraSaveArgs.Clear();
            Arrive1.ExtraSaveArgs.Add( ( mArgs.ContainsKey( "ForceScheduled" ) && mArgs[ "ForceScheduled" ].ToLower() == "true" ) || ( mArgs.ContainsKey( "AllowBookingInCloseTimeForWalkin" ) && mArgs[ "AllowBookingInCloseTimeForWalkin" ].ToLower() == "true" ) );
            Arrive1.ExtraSaveArgs.Add( ArriveonArriveClick );
            ok1.ExtraSaveArgs.Clear();
            ok1.ExtraSaveArgs.Add( ( mArgs.ContainsKey( "ForceScheduled" ) && mArgs[ "ForceScheduled" ].ToLower() == "true" ) || ( mArgs.ContainsKey( "AllowBookingInCloseTimeForWalkin" ) && mArgs[ "AllowBookingInCloseTimeForWalkin" ].ToLower() == "true" ) );
            ok1.ExtraSaveArgs.Add( ArriveonOkClick );

            // Starts with an empty container that has only a study table, so dwcStep2_DataChanged
            // and the PreAction checks have a table to read before a patient is loaded.
            mDSC = new DataSetContainer();

            mDSC.spsDetail = new SPSDetail();
            LoadPatientSummaryArea();
            ubtnCreate.Visible = true;
            this.Text = GUIIntercept.ApplyTranslation("New Order/Schedule");
            // Step 1 gets a throwaway visit row whose patient class comes from PatientClass. That
            // getter itself reads the step containers, so it runs before step 1 is loaded here.
            DataSetContainer tmpDSC = new DataSetContainer();
            tmpDSC.spsDetail = new SPSDetail();
            tmpDSC.visitDetail = new VisitDetail();
            VisitDetail.VISITRow vr = tmpDSC.visitDetail.VISIT.NewVISITRow();
            vr.PATIENT_CLASS_KEY = PatientClass;
            tmpDSC.visitDetail.VISIT.AddVISITRow( vr );
            DataTableHelper.SetDefaultValueFlag( vr );

            // Captured after translation, so later captions built by LoadPatientSummaryArea and
            // resets to DefaultTabTitle use the translated title.
            DefaultTabTitle = this.Text;
            try
            {
                // The grid has no data source on first load, so the expand button starts disabled.
                // Any exception while checking also leaves it disabled.
                if ( mDSC == null || VisitDataGrid2.DataSource == null )
                {
                    btnVisitGridExpand.Enabled = false;
                    btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown_disabled;
                }
            }
            catch
            {
                btnVisitGridExpand.Enabled = false;
                btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown_disabled;
            }

            // On step 1 its data sets are saved into ds1List for later reloads by
            // cancelPatientIDClicked. Otherwise step 2 is opened empty, the shell-provided ID is
            // looked up, and DisplayDWC moves the data over.
            if ( CurrentStep.DataWindowName == dwcStep1.DataWindowName )
            {

                try
                {
                    dwcStep1.LoadData( tmpDSC );
                }
                finally
                {
                }

                ds1List =
                    ( (ArrayList)( dwcStep1.mDWCC.DataWindowGetDataSets() ) );

                dwcStep1.Visible = true;
                dwcStep1.BringToFront();
                dwcStep2.Visible = false;
                if(GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent)
                {
                    SearchForUserEnteredPID();
                }
            }
            else
            {
                dwcStep2.LoadData( null );
                dwcStep2.Visible = true;
                dwcStep2.BringToFront();
                dwcStep1.Visible = false;
                SearchForUserEnteredPID();
                this.DisplayDWC();
            }

            AppointmentCalendarCtr aptCtr = null;

            // Only the first calendar inside the current step is configured. It gets the launch
            // flags, its action-driven parameters are reset, its validation events are hooked, and
            // it is registered for the Go_To_Calendar shortcut.
            foreach ( Control ctr in ControlHelper.GetControls( CurrentStep ) )
            {
                if ( ctr is AppointmentCalendarCtr )
                {
                    aptCtr = (AppointmentCalendarCtr)ctr;
                    aptCtr.HideCalendar = mArgs.ContainsKey( "HideCalendar" ) && mArgs[ "HideCalendar" ].ToLower() == "true";
                    aptCtr.ForceScheduled = mArgs.ContainsKey( "ForceScheduled" ) && mArgs[ "ForceScheduled" ].ToLower() == "true";

                    aptCtr.AllowBookingInCloseTimeForWalkin = mArgs.ContainsKey( "AllowBookingInCloseTimeForWalkin" ) && mArgs[ "AllowBookingInCloseTimeForWalkin" ].ToLower() == "true";

                    aptCtr.ResetGUIActionDrivenParameters();
                    EventHelper.RegisterEvent( aptCtr, "OnValidationThreadStarted", new EventHandler( aptCtr_OnValidationThreadStarted ) );
                    EventHelper.RegisterEvent( aptCtr, "OnValidationThreadsEnded", new EventHandler( aptCtr_OnValidationThreadsEnded ) );
                    cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Go_To_Calendar ] = aptCtr;
                    break;
                }
            }

            txtPID.Focus();

            BuildShortcutsDictionary();

            // Hands the label to the scheduling state object, which writes the current scheduling
            // mode into it. AutoSize makes the SizeChanged handler resize its panel.
            SchedulingSettingsState.SchedulingStateLabel = this.schedulingStateLabel;
            this.schedulingStateLabel.AutoSize = true;
            SchedulingSettingsState.SetSchedulingStateLabel();

            if ( this.RightToLeft == RightToLeft.Yes )
            {
                scheduleStatePanel.Location = new Point( pnlBottomButtons.Width - scheduleStatePanel.Width, 0 );
            }
        }
        /// <summary>
        /// Turns the selected grid row into SelectedVisit, SelectedOrder and SelectedOrderStatus,
        /// and writes a summary into the read-only text box. A top-level row is a visit, so a new
        /// order is implied; a child row is an order. The popup closes unless an arrow key is held.
        /// </summary>
        private void VisitDataGrid2_AfterSelectChange(object sender, Infragistics.Win.UltraWinGrid.AfterSelectChangeEventArgs e)
        {
            // Resets to "new visit, new order", so a selection that yields nothing never keeps a
            // stale key.
            SelectedVisit = decimal.MinValue;
            SelectedOrder = 0;
            SelectedOrderStatus = "";

            string tempString = "";

            if ( VisitDataGrid2.Selected.Rows.Count > 0 )
            {
                if ( VisitDataGrid2.Selected.Rows[ 0 ].ParentRow == null )
                {
                    if ( mDSC != null )
                    {
                        if ( mDSC.patientDetail != null )
                        {
                            if ( mDSC.patientDetail.PATIENT.Rows.Count > 0 && txtPID.Text != "" )
                            {
                                // Reloads the patient by the typed ID when that ID is not among
                                // the loaded patient's IDs (see reloadPatientDetailRequired).
                                if (reloadPatientDetailRequired())
                                    mDSC = RISDataStore.getInstance().getPatientDetailByPatientID(txtPID.Text.Trim(), new decimal(-1));
                            }

                        }
                    }

                    // Concatenates cell texts by position, from the worklist table's column count
                    // up to two columns before the end of band 0. The text shown names the visit
                    // without its key columns.
                    for ( int i = wl.Tables[ 0 ].Columns.Count;
                          i <= VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns.Count - 3; i++ )
                    {
                        tempString += VisitDataGrid2.Selected.Rows[ 0 ].Cells[ i ].Text;
                    }
                    SelectedVisit = (decimal)VisitDataGrid2.Selected.Rows[ 0 ].Cells[ vd.VISIT.VISIT_KEYColumn.ColumnName ].Value;
                    // The "New Visit" row (-1), or a row without a key, gives the generic "New
                    // Visit: New Order" caption.
                    if ( SelectedVisit == -1 || SelectedVisit == decimal.MinValue )
                    {
                        txtVisitGridSelection.Text = GUIIntercept.ApplyTranslation("New Visit: New Order");
                    }
                    else
                    {
                        txtVisitGridSelection.Text = String.Format(GUIIntercept.ApplyTranslation("New Order for {0}"), tempString);
                    }
                }

                else
                {
                    SelectedVisit = (decimal)VisitDataGrid2.Selected.Rows[ 0 ].Cells[ vd.VISIT.VISIT_KEYColumn.ColumnName ].Value;
                    // The synthetic "New Order" child (-1) leaves SelectedOrder at 0, so
                    // ubtnCreate_Click creates an order under that visit.
                    if ( (decimal)VisitDataGrid2.Selected.Rows[ 0 ].Cells[ od.ORDERS.ORDER_KEYColumn.ColumnName ].Value != -1 )
                    {
                        SelectedOrder = (decimal)VisitDataGrid2.Selected.Rows[ 0 ].Cells[ od.ORDERS.ORDER_KEYColumn.ColumnName ].Value;
                    }
                    SelectedOrderStatus = VisitDataGrid2.Selected.Rows[ 0 ].Cells[ od.ORDERS.STATUS_KEYColumn.ColumnName ].Text;

                    for ( int i = wl.Tables[ 0 ].Columns.Count;
                          i <= VisitDataGrid2.DisplayLayout.Bands[ 1 ].Columns.Count - 2; i++ )
                    {
                        tempString += VisitDataGrid2.Selected.Rows[ 0 ].Cells[ i ].Text;
                    }

                    // Wording depends on the row: a requested-signed order is to be scheduled, a
                    // synthetic order row is a new order named after its parent visit, and any
                    // other order gets a booking added.
                    if ( SelectedOrderStatus == GUIConfiguration.getInstance().RequestedSignedStatusKey.ToString() )
                    {
                        tempString = String.Format(GUIIntercept.ApplyTranslation("Schedule {0}"), tempString);
                    }
                    else if ((decimal)VisitDataGrid2.Selected.Rows[0].Cells[wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName].Value == -1)
                    {
                        tempString = "";
                        for (int i = wl.Tables[0].Columns.Count; i <= VisitDataGrid2.DisplayLayout.Bands[0].Columns.Count - 3; i++)
                        {
                            tempString += VisitDataGrid2.Selected.Rows[0].ParentRow.Cells[i].Text;
                        }
                        tempString = string.Format(GUIIntercept.ApplyTranslation("New Order for {0}"), tempString);
                    }
                    else
                    {
                        tempString = string.Format(GUIIntercept.ApplyTranslation("Add Booking to {0}"), tempString);
                    }
                    txtVisitGridSelection.Text = tempString;
                }

                // Moving through the rows with the arrow keys keeps the popup open. Only a
                // selection made without arrow keys closes it.
                if ( Keyboard.IsKeyPressed( Keyboard.VirtualKeyStates.VK_UP ) ||
                     Keyboard.IsKeyPressed( Keyboard.VirtualKeyStates.VK_DOWN ) ||
                     Keyboard.IsKeyPressed( Keyboard.VirtualKeyStates.VK_LEFT ) ||
                     Keyboard.IsKeyPressed( Keyboard.VirtualKeyStates.VK_RIGHT ) )
                {
                    return;
                }

                MakeVisitDataGrid2Visable( false );
            }
            else
            {
                // With nothing selected, the first row is selected and its visit key taken.
                // SelectedOrder stays 0.
                VisitDataGrid2.Rows[ 0 ].Selected = true;
                VisitDataGrid2.Rows[ 0 ].Activate();

                SelectedVisit = (decimal)VisitDataGrid2.Selected.Rows[ 0 ].Cells[ vd.VISIT.VISIT_KEYColumn.ColumnName ].Value;
            }
            ubtnCreate.Visible = true;
        }


        /// <summary>
        /// Binds the grid to the empty list for key -1 and adds only a "New Visit" row. It hides
        /// the history panes and disables the expand button, because there is nothing else to pick.
        /// </summary>
        private void PopulateNewVisitOrder()
        {
            DataSet vol = RISDataStore.getInstance().getPatientVisitOrderList( new decimal( -1 ) );
            VisitDataGrid2.DataSource = vol;
            for ( int i = 0; i <= wl.Tables[ 0 ].Columns.Count - 1; i++ )
            {
                VisitDataGrid2.DisplayLayout.Bands[ 0 ].Columns[ i ].Hidden = true;
            }

            VisitDataGrid2.DisplayLayout.Bands[ 0 ].ColHeadersVisible = false;

            UltraGridRow newRow;

            newRow = VisitDataGrid2.Rows.Band.AddNew();

            newRow.Cells[ "DESCRIPTION" ].Value = GUIIntercept.ApplyTranslation("New Visit");
            newRow.Cells[ vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName ].Value = "0";
            newRow.Cells[ vd.VISIT.VISIT_KEYColumn.ColumnName ].Value = -1;
            newRow.Cells[ vd.VISIT.CREATED_ON_DATEColumn.ColumnName ].Value = new DateTime();

            txtVisitGridSelection.Text = GUIIntercept.ApplyTranslation("New Visit: New Order");
            ChangePatientHistoryIdentificationAndButtonsVisibility( false );
            btnVisitGridExpand.Enabled = false;
            btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown_disabled;
        }

        private void ubtnPatientSearch_Click( object sender, EventArgs e )
        {
            Logger.Log( 100602 );
            // The click that only moved focus out of the ID box is skipped once. With the option
            // to open search for a present ID on, the search always opens.
            if ( ClickedFrompIDLostFocus && !GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent )
            {
                ClickedFrompIDLostFocus = false ;
            }
            else
            {
                // Disables the patient bar, remembers which step was showing, and hides both steps
                // and the buttons. A fresh search control is then embedded in a borderless,
                // non-top-level form that fills the group box.
                setUpperPanelButtons( true );

                if ( dwcStep2.Visible )
                {
                    CurrentStep = dwcStep2;
                }
                else
                {
                    CurrentStep = dwcStep1;
                }

                dwcStep1.Visible = false;
                dwcStep2.Visible = false;

                flowLayoutPanel1.Visible = false;

                ChangePatientHistoryIdentificationAndButtonsVisibility( false );
                patientSearchGroupBox.Visible = true;

                mSearchControl = PatientSearchManager.Instance.getControl();

                mSearchForm = new RISForm();

                mSearchForm.Controls.Add( mSearchControl );

                patientSearchGroupBox.Text = "";

                mSearchForm.AcceptButton = mSearchControl.btnSearch;

                mSearchForm.TopLevel = false;

                patientSearchGroupBox.Controls.Add( mSearchForm );

                mSearchForm.ShowInTaskbar = false;
                mSearchForm.ControlBox = false;
                mSearchControl.Parent = mSearchForm;
                mSearchControl.CancelButton = true;
                mSearchControl.NewPatientButton = true;

                mSearchForm.Dock = DockStyle.Fill;
                mSearchControl.Dock = DockStyle.Fill;
                patientSearchGroupBox.Dock = DockStyle.Fill;

                mSearchForm.AutoScaleMode = AutoScaleMode.None;
                mSearchForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                mSearchControl.AutoScaleMode = AutoScaleMode.None;
                mSearchControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                dataWindowContainer1.SendToBack();

                mSearchForm.BringToFront();
                mSearchForm.FormBorderStyle = FormBorderStyle.None;
                mSearchForm.Show();

                EventHelper.RegisterEvent( mSearchControl, "PatientSelected", new DataSetContainerDelegate( mSearchControl_SearchDoubleClicked ) );
                mSearchControl.ClearSearchCriteria();
                mSearchControl.ClearResults();

                // Must be set after the mSearchControl_SearchDoubleClicked event has been registered...
                mSearchControl.AllowPersonAsPatient = true;
                // With that option on, a typed ID is searched immediately in the configured ID
                // field.
                if (GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent)
                {
                    if (txtPID.Text != string.Empty)
                    {
                        mSearchControl.Search(GUIConfiguration.getInstance().PatientIDSearchField, txtPID.Text);
                    }
                }
                EventHelper.RegisterEvent( mSearchControl, "CancelClicked", new EventHandler( mSearchControl_CancelClicked ) );
                EventHelper.RegisterEvent( mSearchControl, "NewPatientSelected", new DataSetContainerDelegate( mSearchControl_NewPatientClicked ) );
            }
        }

        /// <summary>
        /// Moves from step 1 to step 2. It saves the step's visit class and studies without
        /// validation, chooses the study source by order status, and reloads step 2 with mDSC. It
        /// also hooks the calendar, makes step 2 current, and re-registers DataChanged last so
        /// loading does not trigger the button checks.
        /// </summary>
        private void DisplayDWC()
        {
            EventHelper.UnRegisterEvent( dwcStep2,
                         "DataChanged",
                         new EventHandler( dwcStep2_DataChanged ) );

            patientSearchGroupBox.Visible = false;

            DataSetContainer tmpDSC = new DataSetContainer();
            // decimal.MinValue means no patient class was read. The later override at the end of
            // the method is skipped in that case.
            decimal pClass = decimal.MinValue;
            if ( dwcStep1.Visible || CurrentStep.DataWindowName.ToString() == dwcStep1.DataWindowName.ToString() )
            {

                dwcStep1.SaveNoValidation( tmpDSC );
                if ( tmpDSC.visitDetail != null )
                {
                    if ( tmpDSC.visitDetail.VISIT.Count > 0 )
                    {
                        pClass =
                            decimal.Parse( tmpDSC.visitDetail.VISIT[ 0 ][tmpDSC.visitDetail.VISIT.PATIENT_CLASS_KEYColumn.ColumnName ].ToString() );
                    }
                }
                dwcStep1.Visible = false;
                // If saving did not fill the study table, it is taken from the step's own data
                // sets by matching the study dataset name.
                if ( tmpDSC.spsDetail == null )
                {
                    tmpdsList = ( (ArrayList)( dwcStep1.mDWCC.DataWindowGetDataSets() ) );
                    foreach ( DataSet tmpDS in tmpdsList )
                    {
                        if ( tmpDS.DataSetName == DSDetails.SPSDetail.DataSetName )
                        {
                            tmpDSC.spsDetail =
                                (SPSDetail)tmpDS;
                            break;
                        }
                    }

                    tmpdsList = null;
                }
            }
            else if (dwcStep2.Visible || CurrentStep.DataWindowName.ToString() == dwcStep2.DataWindowName.ToString())
            {
                dwcStep2.SaveNoValidation( tmpDSC );
                dwcStep2.Visible = false;
                if ( tmpDSC.visitDetail != null )
                {
                    if ( tmpDSC.visitDetail.VISIT.Count > 0 )
                    {
                        pClass =
                            decimal.Parse( tmpDSC.visitDetail.VISIT[ 0 ][ tmpDSC.visitDetail.VISIT.PATIENT_CLASS_KEYColumn.ColumnName ].ToString() );
                    }
                }

                if ( tmpDSC.spsDetail == null )
                {
                    System.Collections.ICollection intermediate = dwcStep2.mDWCC.DataWindowGetDataSets();
                    if ( intermediate.Count > 0 )
                    {
                        tmpdsList = ( (ArrayList)( intermediate ) );
                        foreach ( DataSet tmpDS in tmpdsList )
                        {
                            if ( tmpDS.DataSetName == DSDetails.SPSDetail.DataSetName )
                            {
                                tmpDSC.spsDetail =
                                    (SPSDetail)tmpDS;
                                break;
                            }
                        }
                    }
                    tmpdsList = null;
                }
            }

            flowLayoutPanel1.Visible = false;
            CurrentStep.Visible = false;
            CurrentStep.BringToFront();

            dwcStep2.SendToBack();

            dwcStep2.Visible = false;

            ChangePatientHistoryIdentificationAndButtonsVisibility( false );

            dwcStep1.LoadData( null );

            dwcStep2.ClearDWControls();
            this.ControlsWithShortCutKeys = null;

            buildControlsWithShortcutKeysList();
            
            // For any status other than requested-signed, the step's studies replace mDSC's and
            // the ordered procedure items are cleared. For a requested-signed order, the studies
            // are derived from the ordered procedure items, with default items selected, but only
            // when the context holds no study rows.
            if ( SelectedOrderStatus != GUIConfiguration.getInstance().RequestedSignedStatusKey.ToString() )
            {
                mDSC.spsDetail = tmpDSC.spsDetail;
                mDSC.orderDetail.ORDERED_PROCEDURE_ITEM.Clear();
            }
            else if ( SelectedOrderStatus == GUIConfiguration.getInstance().RequestedSignedStatusKey.ToString() )
            {
                if( mContext.DSC.spsDetail == null || mContext.DSC.spsDetail.SPS.Rows.Count == 0 )
                {
                    mDSC.spsDetail = DataTableHelper.ConvertOrderedProcedureItemsToSPSDetail( mDSC.orderDetail, mContext.DSC.protocolDetail );
                    mDSC.spsDetail = DataTableHelper.SelectDefaultProcedureItemsForStudy( mDSC.spsDetail );
                }
            }

            AppointmentCalendarCtr aptCtr = null;

            foreach( Control ctr in ControlHelper.GetControls( dwcStep1 ) )
            {
                if( ctr is AppointmentCalendarCtr )
                {
                    aptCtr = ( AppointmentCalendarCtr )ctr;

                    break;
                }
            }

            dwcStep2.LoadData( null );

            // When step 2 loaded no data sets, the ones saved from an earlier pass are reused,
            // with the patient detail swapped for the current patient.
            if (dwcStep2.mDWCC.DataWindowGetDataSets().Count <= 0)
            {
                if (ds2List.Count > 0)
                {
                    for (int i = 0; i < ds2List.Count; i++)
                    {
                        if (ds2List[i] is PatientDetail)
                        {
                            ds2List[i] = mDSC.patientDetail;
                        }
                    }

                    dwcStep2.mDWCC.DataWindowLoadData(ds2List);
                }
            }

            // An empty visit table in mDSC takes the visit rows saved from the step. The class
            // read earlier then fills a missing PATIENT_CLASS_KEY on the first row.
            if ( mDSC.visitDetail != null )
            {
                if ( mDSC.visitDetail.VISIT.Count == 0 )
                {
                    if ( tmpDSC != null )
                    {
                        if ( tmpDSC.visitDetail != null )
                        {
                            if ( tmpDSC.visitDetail.VISIT.Count > 0 )
                            {
                                mDSC.visitDetail.VISIT.Merge( tmpDSC.visitDetail.VISIT );
                            }
                        }
                    }
                }
            }

            if ( pClass > decimal.MinValue && mDSC.visitDetail.VISIT[ 0 ].IsPATIENT_CLASS_KEYNull() )
            {
                mDSC.visitDetail.VISIT[ 0 ].PATIENT_CLASS_KEY = pClass;
            }

            // With a background thread configured, the error check starts before step 2 is loaded.
            // Step 1's DrFirstLoadFailed flag is copied to step 2's first container so the failure
            // state carries across steps.
            if ( mBackgroundThreadName != string.Empty )
            {
                _handleUpdateDataAfterAsync = ControlHelper.checkErrorsAndInokeBgThread( FindForm(), mDSC, mBackgroundThreadName );

                if ( dwcStep1 != null && dwcStep1.mDWCC != null &&
                    dwcStep1.mDWCC.Controls.Count > 0 )
                {
                    DWContainer ctx = dwcStep1.mDWCC.Controls[ 0 ] as DWContainer;

                    if ( ctx != null && dwcStep2 != null && dwcStep2.mDWCC != null &&
                        dwcStep2.mDWCC.Controls.Count > 0 )
                    {
                        DWContainer ctx2 =
                            dwcStep2.mDWCC.Controls[ 0 ] as DWContainer;

                        if ( ctx2 != null )
                        {
                            ctx2.DrFirstLoadFailed = ctx.DrFirstLoadFailed;
                        }
                    }
                }
            }

            dwcStep2.LoadData( mDSC );




            // The calendar events are hooked here only when the current step is not already step
            // 2, where Load would have hooked them.
            if ( CurrentStep.DataWindowName != dwcStep2.DataWindowName )
            {

                foreach ( Control ctr in ControlHelper.GetControls( dwcStep2 ) )
                {
                    if ( ctr is AppointmentCalendarCtr )
                    {
                        aptCtr = (AppointmentCalendarCtr)ctr;
                        aptCtr.HideCalendar = mArgs.ContainsKey( "HideCalendar" ) && mArgs[ "HideCalendar" ].ToLower() == "true";
                        aptCtr.ForceScheduled = mArgs.ContainsKey( "ForceScheduled" ) && mArgs[ "ForceScheduled" ].ToLower() == "true";
                        aptCtr.AllowBookingInCloseTimeForWalkin = mArgs.ContainsKey( "AllowBookingInCloseTimeForWalkin" ) && mArgs[ "AllowBookingInCloseTimeForWalkin" ].ToLower() == "true";
                        aptCtr.ResetGUIActionDrivenParameters();

                        EventHelper.RegisterEvent( aptCtr, "OnValidationThreadStarted", new EventHandler( aptCtr_OnValidationThreadStarted ) );
                        EventHelper.RegisterEvent( aptCtr, "OnValidationThreadsEnded", new EventHandler( aptCtr_OnValidationThreadsEnded ) );
                        break;
                    }
                }
            }

            cafShorcutsDictionary[ ShortcutsEnums.ShortcutAction.Go_To_Calendar ] = aptCtr;

            // Step 2's data sets are kept only the first time, for the reload fallback above.
            if ( !( ds2List.Count > 0 ) )
            {
                ds2List =
                ( (ArrayList)( dwcStep2.mDWCC.DataWindowGetDataSets() ) );
            }


            ok1.Visible = OkVisiable;
            Arrive1.Visible = ArriveVisiable;

            flowLayoutPanel1.Visible = true;

            // If the step 2 data window is not displayed above the step 1 data window, the procedure code 
            // grid will be left in the editing mode (grid row in edit mode and the rows with opposite background color).
            // When that happens, if the user clicks on the edit cell in any row, it throws an exception 
            //at Infragistics.Win.UltraWinGrid.CellsCollection.GetCell(UltraGridColumn column): Column must be part of this row
            // To avoid this exception we make sure data window 2 is open above data window 1 so the procedure grid is placed in 
            //edit mode when we are on data window 2 and never on data window 1.
            dwcStep1.Visible = false;
            // Step 1 is switched off as a save/validation participant, so only step 2 takes part
            // in the following saves.
            dwcStep1.ISaveLoadValidateEtcActive = false;

            dwcStep2.BringToFront();
            dwcStep2.Visible = true;

            ChangePatientHistoryIdentificationAndButtonsVisibility(true);

            CurrentStep = dwcStep2;
            ( (ContextAwareNewOrderSchedule)( dwcStep2.ParentForm ) ).mContext.DSC = mDSC;

            if ( _handleUpdateDataAfterAsync != null )
            {
                _handleUpdateDataAfterAsync();
            }

            EventHelper.RegisterEvent( dwcStep2,
                 "DataChanged",
                 new EventHandler( dwcStep2_DataChanged ) );

            //Check if this PatientHistoryIdentification exists or create a new one
            LoadAndRegisterPatientIdentificationToChanges();
        }

        /// <summary>
        /// Gathers the patient, visit and order for the current selection, then moves to step 2. It
        /// reloads or builds the patient, checks the ID, creates or fetches the visit and order,
        /// locks an existing order, and calls DisplayDWC. Any early return leaves the form on the
        /// step it was on.
        /// </summary>
        private void ubtnCreate_Click( object sender, EventArgs e )
        {
            Logger.Log( 100605 );
            if ( mDSC != null && txtPID.Text != "" )
            {
                if (reloadPatientDetailRequired())
                    mDSC = RISDataStore.getInstance().getPatientDetailByPatientID(txtPID.Text.ToUpper(), new decimal(-1));
            }

            // No patient loaded means a new one is built from the typed ID. The loop body always
            // returns, so it works as a single check that the ID is not already held by the
            // assigning authority.
            if ( mDSC == null || mDSC.patientDetail == null )
            {
                string newPatientID = txtPID.Text.ToUpper();
                while ( RISDataStore.getInstance().getPatientDetailByPatientID( newPatientID, GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey ).patientDetail.PATIENT_ID_LIST.Count > 0 )
                {
                    MessageBoxCS.Show( "Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                    cancelPatientIDClicked();
                    return;
                }

                DataSetContainer tempDSC = RISDataStore.getInstance().getPatientDetails( new decimal( -1 ) );
                tempDSC.patientDetail = new PatientDetail();

                mDSC = tempDSC;
                PatientDetail.PATIENT_ID_LISTRow newRow = mDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();

                newRow.PATIENT_ID = newPatientID;
                newRow.ISSUER_OF_PID_KEY = GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
                newRow.SEQUENCE_ID = 1;
                newRow.PRIMARY = "Y";

                mDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow( newRow );

                PatientDetail.PATIENTRow newRow2 = mDSC.patientDetail.PATIENT.NewPATIENTRow();

                mDSC.patientDetail.PATIENT.AddPATIENTRow( newRow2 );
                DataTableHelper.SetDefaultValueFlag( newRow2 );

                mDSC.visitDetail = new VisitDetail();

                VisitDetail.VISITRow newRow3 = mDSC.visitDetail.VISIT.NewVISITRow();

                newRow3.PATIENT_CLASS_KEY = PatientClass;
                newRow3.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
                mDSC.visitDetail.VISIT.AddVISITRow( newRow3 );
                DataTableHelper.SetDefaultValueFlag( newRow3 );

                // A new patient container lacking the SITE_PATIENT table gets the schema from the
                // server, with the locale set before merging.
                if ( !mDSC.patientDetail.Tables.Contains( "SITE_PATIENT" ) )
                {
                    DataSet sitePatientSchema = RISDataStore.getInstance().getSitePatientSchema();
                    mDSC.patientDetail.Locale = sitePatientSchema.Locale;
                    mDSC.patientDetail.Merge( sitePatientSchema );
                }
            }
            else
            {
                if ( mDSC.patientDetail.PATIENT_ID_LIST.Rows.Count == 0 )
                {
                    MessageBoxCS.Show( "Invalid Patient ID", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning );
                    return;
                }
            }

            //We reset the textbox with the primary id, so anything we do after this does not conflict with  
            //what is in the database
            txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;

            string savedPatientId = "";
            // The validity check is told how the ID was entered: "click" when the Tmp ID button is
            // active, otherwise "lostfocus".
            if ( ActiveControl.Name == ubtnGenTempID.Name )
            {
                savedPatientId = "click";
            }
            else
            {
                savedPatientId = "lostfocus";
            }
            if ( !PatientWarning.IsPatientIDValid( mDSC, savedPatientId ) )
            {
                cancelPatientIDClicked();
                return;
            }

            PatientWarning.warnDeceased( RISShellView.getInstance(), mDSC );

            // Records what was opened, so a later grid selection can be compared with it in
            // VisitDataGrid2_LostFocus.
            PreSelectedVisit = SelectedVisit;
            PreSelectedOrder = SelectedOrder;

            decimal visitKey = SelectedVisit;

            // The "New Visit" row (-1) or no selection fetches an empty visit schema. A fresh row
            // then gets the user's default class and a generated number.
            if ( visitKey == -1 || visitKey == decimal.MinValue )
            {
                mDSC.visitDetail = RISDataStore.getInstance().getVisitDetail( new decimal( -1 ) ).visitDetail;
                VisitDetail.VISITRow newRow = mDSC.visitDetail.VISIT.NewVISITRow();
                newRow.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
                newRow.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
                mDSC.visitDetail.VISIT.AddVISITRow( newRow );
                DataTableHelper.SetDefaultValueFlag( newRow );
            }
            else
            {
                mDSC.visitDetail = RISDataStore.getInstance().getVisitDetail( visitKey ).visitDetail;
            }

            decimal orderKey = SelectedOrder;
            OrderDetail oDetail;
            // SelectedOrder 0 builds a new order: created by the current user, requested now, no
            // ordering organisation, and the department from the combo. The new order's protocol
            // detail also becomes mDSC's.
            if ( orderKey == 0 )
            {
                DataSetContainer newOrderDSC = RISDataStore.getInstance().getOrderDetail( new decimal( -1 ) );
                oDetail = newOrderDSC.orderDetail;
                mDSC.protocolDetail = newOrderDSC.protocolDetail;
                OrderDetail.ORDERSRow newRow = oDetail.ORDERS.NewORDERSRow();

                newRow.CREATED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
                newRow.REQUEST_DATETIME = DateTime.Now;
                newRow.ORDERING_ORGANIZATION_KEY = decimal.MinValue;
                newRow.ORG_STRUCTURE_KEY = Convert.ToDecimal(cboDepartment.SelectedValue);
                oDetail.ORDERS.AddORDERSRow( newRow );
                DataTableHelper.SetDefaultValueFlag( newRow );

                mDSC.orderDetail = oDetail;
            }
            else
            {
                mDSC.orderDetail = RISDataStore.getInstance().getOrderDetail( orderKey ).orderDetail;

                try
                {
                    // The order's worklist row is found in the history control's current table.
                    // Its key and status are used to request the record lock.
                    DataRow[] worklistRows = this.mPatientHistoryControl.GetCurrentRow().Table.Select( "ORDER_KEY = " + orderKey );

                    if ( worklistRows.Length != 0 )
                    {
                        decimal worklistKey = (decimal)worklistRows[ 0 ][ "SITE_WORKLIST_KEY" ];
                        decimal statusKey = (decimal)worklistRows[ 0 ][ "STATUS_KEY" ];

                        LockResult lockResult = RISDataStore.getInstance().LockWLData( worklistKey, statusKey );

                        // If the record we are about to open is open in another workflow and we can obtain its lock, 
                        // add the GUIDataLockManager for the record that we brough to the front.
                        if ( lockResult.WasLockObtained )
                        {
                            bool otherWorkflowHasLock = GUILockManager.DoesAnyGUIManagerHaveTheLock( lockResult.MostSpecificKey );
                            GUILockManager guiLockManager = new GUILockManager( worklistKey, this, lockResult.MostSpecificKey, true ); // We acquire the lock with the call to the constructor.

                            // Another open workflow already manages this record's lock, so the
                            // lock manager just made is released and disposed, leaving the older
                            // one in charge.
                            if ( otherWorkflowHasLock ) // this means an older GUIManager is managing this record, thus we can discard this one.
                            {
                                guiLockManager.ReleaseLock();
                                guiLockManager.Dispose();
                            }

                        }
                        else
                        {
                            // Without the lock, the user is shown the order's text, the first grid
                            // row is reselected, and the method returns before DisplayDWC.
                            string infoMessage = "";

                            for ( int i = wl.Tables[0].Columns.Count; i <= VisitDataGrid2.DisplayLayout.Bands[1].Columns.Count - 2; i++ )
                            {
                                infoMessage += VisitDataGrid2.Selected.Rows[0].Cells[i].Text;
                            }
                            infoMessage = string.Format( GUIIntercept.ApplyTranslation("Was not able to obtain lock for order: {0}"), infoMessage );
                            MessageBoxCS.Show( infoMessage, false );
                            VisitDataGrid2.Rows[0].Selected = true;
                            return;
                        }

                    }

                }
                catch
                {
                }
            }

            DisplayDWC();
            SchedulingSettingsState.InitProtocoling( mDSC.orderDetail, this );

            BuildShortcutsDictionary();
        }

        /// <summary>
        /// Returns false when any of the loaded patient's IDs matches the text box, ignoring case.
        /// For example, IDs "ab12" and "X9" with "AB12" typed gives false. No loaded patient gives
        /// true.
        /// </summary>
        private bool reloadPatientDetailRequired()
        {
            bool reloadPatientDetail = true;
            if (mDSC != null && mDSC.patientDetail != null )
                foreach (DataRow dr in mDSC.patientDetail.PATIENT_ID_LIST.Rows)
                {
                    if (dr[mDSC.patientDetail.PATIENT_ID_LIST.PATIENT_IDColumn].ToString().ToUpper() == txtPID.Text.ToUpper())
                        reloadPatientDetail = false;
                }

            return reloadPatientDetail;
        }

        /// <summary>
        /// Copies a patient ID from the shell context into the ID box, then clears the context so
        /// it is not applied again. Unless the search-window option is on, step 2 becomes current
        /// and focus goes to the lower panel.
        /// </summary>
        public override void getData()
        {
            Logger.Log( 100573 );

            if ( CurrentContext.PatientID != null && CurrentContext.PatientID != "" )
            {
                if ( !GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent )
                {
                    ActiveControl = splitContainer2.Panel2;
                    CurrentStep = dwcStep2;
                }
                txtPID.Text = CurrentContext.PatientID;
                CurrentContext = new RISContext();

            }
        }


        /// <summary>
        /// Creates a new patient from the search panel. It asks for an ID until one is entered,
        /// valid and unused, or the user cancels. It builds the patient, visit and schema, copies
        /// the search names, closes the search, and confirms replacement of any loaded patient
        /// before reloading the grid and creating the order.
        /// </summary>
        private void mSearchControl_NewPatientClicked(Object sender, Velneto.LandeTor.Datastore.WebReference.DataSetContainer aDSC)
        {
            DataSetContainer oldDsc = null;
            if (mDSC != null)
            {
                oldDsc = mDSC;
            }


            SimpleInput dlgPatientID = PatientIDRequest();

            if ( GUIConfiguration.getInstance().AutoGeneratePatientID )
            {
                dlgPatientID.ubtnGenTempID.Visible = true;
                dlgPatientID.Width = 320;
            }

            string savedPatientId = "";
            if ( dlgPatientID.ShowDialog() == DialogResult.OK )
            {
                if ( dlgPatientID.txtInput.Text.ToString() == "" )
                {
                    // An empty ID re-opens the dialog. Any result other than OK cancels the whole
                    // new-patient flow.
                    while ( dlgPatientID.txtInput.Text.ToString() == "" )
                    {
                        if ( dlgPatientID.ShowDialog() != DialogResult.OK )
                        {
                            cancelPatientIDClicked();
                            dlgPatientID.Dispose();
                            return;
                        }
                    }
                }

                if ( dlgPatientID.txtInput.Text.ToString() != "" )
                {
                    //We know the patient id is not blank because the user
                    //clicked the add tmp id button or else he entered something
                    //into the patient id blank.

                    savedPatientId = "";
                    if ( dlgPatientID.ActiveControl.Name == dlgPatientID.ubtnGenTempID.Name )
                    {
                        savedPatientId = "click";
                    }
                    else
                    {
                        savedPatientId = "lostfocus";
                    }

                    while ( !PatientWarning.IsPatientIDValid( dlgPatientID.txtInput.Text.ToString(), savedPatientId ) )
                    {
                        if ( dlgPatientID.ShowDialog() != DialogResult.OK )
                        {
                            cancelPatientIDClicked();
                            dlgPatientID.Dispose();
                            return;
                        }

                        savedPatientId = "";
                        if ( dlgPatientID.ActiveControl.Name == dlgPatientID.ubtnGenTempID.Name )
                        {
                            savedPatientId = "click";
                        }
                        else
                        {
                            savedPatientId = "lostfocus";
                        }
                    }
                }

                // The ID must not already exist under the new-patient assigning authority. Cancel
                // on the re-shown dialog abandons the flow.
                while ( RISDataStore.getInstance().getPatientDetailByPatientID( 
                    dlgPatientID.txtInput.Text.ToString(), 
                    GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey ).patientDetail.PATIENT_ID_LIST.Count > 0 )
                {
                    MessageBoxCS.Show("Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    dlgPatientID.txtInput.Text = dlgPatientID.txtInput.Text.ToString();
                    if ( dlgPatientID.ShowDialog() == DialogResult.Cancel )
                    {
                        cancelPatientIDClicked();
                        dlgPatientID.Dispose();
                        return;
                    }
                }

                DataSetContainer tempDSC = RISDataStore.getInstance().getPatientDetails(new decimal(-1));
                tempDSC.patientDetail = new PatientDetail();

                mDSC = tempDSC;
                PatientDetail.PATIENT_ID_LISTRow newRow = mDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();
                
                newRow.PATIENT_ID = dlgPatientID.txtInput.Text.ToString();
                newRow.ISSUER_OF_PID_KEY = GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
                newRow.SEQUENCE_ID = 1;
                newRow.PRIMARY = "Y";

                mDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow(newRow);

                PatientDetail.PATIENTRow newRow2 = mDSC.patientDetail.PATIENT.NewPATIENTRow();

                mDSC.patientDetail.PATIENT.AddPATIENTRow(newRow2);
                DataTableHelper.SetDefaultValueFlag(newRow2);

                mDSC.visitDetail = new VisitDetail();

                VisitDetail.VISITRow newRow3 = mDSC.visitDetail.VISIT.NewVISITRow();
                newRow3.PATIENT_CLASS_KEY = PatientClass;
                newRow3.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
                mDSC.visitDetail.VISIT.AddVISITRow(newRow3);

                DataTableHelper.SetDefaultValueFlag(newRow3);

                if ( !mDSC.patientDetail.Tables.Contains( "SITE_PATIENT" ) )
                {
                    DataSet sitePatientSchema = RISDataStore.getInstance().getSitePatientSchema();
                    mDSC.patientDetail.Locale = sitePatientSchema.Locale;
                    mDSC.patientDetail.Merge( sitePatientSchema );
                }
            }
            else
            {
                cancelPatientIDClicked();
                dlgPatientID.Dispose();
                return;
            }

            SearchCriteriaDataSet2NewOrderDataSet();

            flowLayoutPanel1.Visible = false;

            mIsLoadingSummaryArea = true;

            CurrentStep.Visible = true;
            CurrentStep.BringToFront();

            if (mSearchForm != null)
            {
                mSearchForm.Close();
                mSearchControl.Dispose();
                mSearchForm.Dispose();
            }
            if (mSearchControl != null)
            {
                mSearchControl.NewPatientSelected -= new DataSetContainerDelegate(mSearchControl_NewPatientClicked);
            }

            setUpperPanelButtons(false);

            string strPatName = "";
            // mDSC has already been replaced, so a No restores the previous patient and its ID,
            // and the history panes reappear when the grid holds more than the "New Visit" row.
            if ( oldDsc != null && oldDsc.patientDetail != null )
            {
                if ( oldDsc.patientDetail != null )
                {
                    if ( oldDsc.patientDetail.PERSON.Count == 0 || oldDsc.patientDetail.PERSON[ 0 ].PERSON_KEY == decimal.MinusOne )
                    {
                        strPatName = "New Patient";
                    }
                    else
                    {
                        strPatName = oldDsc.patientDetail.PERSON[0].LAST_NAME + " " + oldDsc.patientDetail.PERSON[0].FIRST_NAME;
                    }
                }

                if ( oldDsc != null )
                {
                    if ( strPatName.Trim() == "" )
                        strPatName = GUIIntercept.ApplyTranslation("New Patient");

                    string message = GUIIntercept.ApplyTranslation("You are about to replace currently selected Patient: ({0}) with a (New Patient). All data currently entered will be lost. Do you wish to continue?");
                    DialogResult res = MessageBoxCS.Show(string.Format(message, strPatName), "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question,false);
                    if ( res == DialogResult.No )
                    {
                        mDSC = oldDsc;
                        txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                        if (VisitDataGrid2.Rows.Count > 1)
                        {
                            ChangePatientHistoryIdentificationAndButtonsVisibility(true);
                        }
                        return;
                    }
                    else
                    {
                        txtPID.Text = "";
                    }
                }
            }

            this.Text = DefaultTabTitle;

            // The grid is rebound to the empty list for key -1. If that has no rows, it falls back
            // to the single "New Visit" entry before the order is created.
            VisitDataGrid2.DataSource = RISDataStore.getInstance().getPatientVisitOrderList( new decimal( -1 ) );

            if ( VisitDataGrid2.Rows.Count <= 0 )
            {
                PopulateNewVisitOrder();
            }

            mIsLoadingSummaryArea = false;
            VisitDataGrid2.Rows[ 0 ].Selected = true;
            VisitDataGrid2.Rows[ 0 ].Activate();

            ubtnCreate_Click( this, null );
        }

        /// <summary>
        /// Copies first name, last name and birth date from the first row of the search criteria
        /// into a new PERSON row, so the new patient starts with what the user searched for.
        /// </summary>
        private void SearchCriteriaDataSet2NewOrderDataSet()
        {
            if ( mSearchControl.DSToNewOrder != null )
            {
                DataRow newRow;
                newRow = mDSC.patientDetail.PERSON.NewRow();
                newRow[ "FIRST_NAME" ] = mSearchControl.DSToNewOrder.Tables[ "SITE_PATIENT_LIST" ].Rows[ 0 ][ "FIRST_NAME" ].ToString();
                newRow[ "LAST_NAME" ] = mSearchControl.DSToNewOrder.Tables[ "SITE_PATIENT_LIST" ].Rows[ 0 ][ "LAST_NAME" ].ToString();
                newRow[ "BIRTH_DATE" ] = mSearchControl.DSToNewOrder.Tables[ "SITE_PATIENT_LIST" ].Rows[ 0 ][ "BIRTH_DATE" ];
                mDSC.patientDetail.PERSON.Rows.Add( newRow );
            }
        }

        private void SetCreateButtonStatus()
        {
            Logger.Log( 100599 );
            // The create button becomes active once a department and a grid row are chosen and no
            // patient load is running. Creation then runs at once when an ID is typed, or when
            // nothing was created before and "New Visit" is selected.
            if ( cboDepartment.SelectedIndex >= 0 && VisitDataGrid2.Selected.Rows.Count > 0 && !mIsLoadingSummaryArea )
            {
                ubtnCreate.Enabled = true;
                if ( ( txtPID.Text != "" || PreSelectedVisit == 0 && SelectedVisit == -1 ) )
                {
                    ubtnCreate_Click( this, null );
                }
            }
        }

        private void cboDepartment_SelectedIndexChanged( object sender, EventArgs e )
        {
            Logger.Log( 100607, "cboDepartment" );
            SetCreateButtonStatus();
        }

        /// <summary>
        /// Closes the search panel and restores the step and buttons that were showing. The history
        /// panes are shown only when the grid lists more than the "New Visit" row.
        /// </summary>
        private void mSearchControl_CancelClicked(object sender, EventArgs e)
        {
            Logger.Log( 100603 );
            setUpperPanelButtons(false);
            patientSearchGroupBox.Visible = false;
            dataWindowContainer1.BringToFront();
            CurrentStep.Visible = true;
            CurrentStep.BringToFront();
            flowLayoutPanel1.Visible = true;

            if (VisitDataGrid2.Rows.Count > 1)
            {
                ChangePatientHistoryIdentificationAndButtonsVisibility(true);
            }
            else
            {
                ChangePatientHistoryIdentificationAndButtonsVisibility(false);
            }

            if (mSearchForm != null)
            {
                mSearchForm.Close();
                mSearchControl.Dispose();
                mSearchForm.Dispose();
            }
            if (mSearchControl != null)
            {
                mSearchControl.CancelClicked -= new EventHandler(mSearchControl_CancelClicked);
            }
            ubtnCreate.Enabled = true;

        }

        /// <summary>
        /// Loads the patient picked in the search. The result must have either a person with a real
        /// key or an ID. Replacing a loaded patient needs confirmation. A person without IDs is
        /// given one through the ID dialog. The patient is then summarised, its visits listed, and
        /// an order created.
        /// </summary>
        private void mSearchControl_SearchDoubleClicked(Object sender,
                    DataSetContainer aDSC)
        {
            Logger.Log( 100604 );
            mIsLoadingSummaryArea = true;
            mContext = new RISContext();
            if ( aDSC != null && aDSC.patientDetail != null &&
                 ( ( aDSC.patientDetail.PERSON.Count > 0 && aDSC.patientDetail.PERSON[ 0 ].PERSON_KEY != decimal.MinusOne ) ||
                   aDSC.patientDetail.PATIENT_ID_LIST.Count > 0 ) )
            {
                if ( mDSC != null && mDSC.patientDetail != null && mDSC.patientDetail.PATIENT_ID_LIST.Count > 0 )
                {
                    DialogResult res = MessageBoxCS.Show("You are about to replace your currently loaded patient. All data entered will be lost. Do you wish to continue?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if ( res == DialogResult.No )
                    {
                        mIsLoadingSummaryArea = false;
                        return;
                    }
                }

                if ( aDSC.patientDetail.PERSON.Count != 0 &&
                     aDSC.patientDetail.PERSON[ 0 ].PERSON_KEY != decimal.MinusOne )
                {
                    // A person found without any patient ID cannot be ordered for, so the ID
                    // dialog runs with the same empty, validity and duplicate loops as the
                    // new-patient path, and the chosen ID becomes primary.
                    if ( aDSC.patientDetail.PATIENT_ID_LIST.Rows.Count == 0 )
                    {
                        SimpleInput dlgPatientID = PatientIDRequest();

                        if ( GUIConfiguration.getInstance().AutoGeneratePatientID )
                        {
                            dlgPatientID.ubtnGenTempID.Visible = true;
                            dlgPatientID.Width = 320;
                        }

                        string savedPatientId = "";
                        if ( dlgPatientID.ShowDialog() == DialogResult.OK )
                        {
                            if ( dlgPatientID.txtInput.Text.ToString() == "" )
                            {
                                while ( dlgPatientID.txtInput.Text.ToString() == "" )
                                {
                                    if ( dlgPatientID.ShowDialog() != DialogResult.OK )
                                    {
                                        cancelPatientIDClicked();
                                        dlgPatientID.Dispose();
                                        return;
                                    }
                                }
                            }

                            if ( dlgPatientID.txtInput.Text.ToString() != "" )
                            {
                                //We know the patient id is not blank because the user
                                //clicked the add tmp id button or else he entered something
                                //into the patient id blank.

                                savedPatientId = "";
                                if ( dlgPatientID.ActiveControl.Name ==
                                     dlgPatientID.ubtnGenTempID.Name )
                                {
                                    savedPatientId = "click";
                                }
                                else
                                {
                                    savedPatientId = "lostfocus";
                                }

                                while ( !PatientWarning.IsPatientIDValid( dlgPatientID.txtInput.Text.ToString(), savedPatientId ) )
                                {
                                    if ( dlgPatientID.ShowDialog() != DialogResult.OK )
                                    {
                                        cancelPatientIDClicked();
                                        dlgPatientID.Dispose();
                                        return;
                                    }

                                    savedPatientId = "";
                                    if ( dlgPatientID.ActiveControl.Name ==
                                         dlgPatientID.ubtnGenTempID.Name )
                                    {
                                        savedPatientId = "click";
                                    }
                                    else
                                    {
                                        savedPatientId = "lostfocus";
                                    }
                                }
                            }

                            while ( RISDataStore.getInstance().getPatientDetailByPatientID(
                               dlgPatientID.txtInput.Text.ToString(),
                               GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey ).patientDetail.PATIENT_ID_LIST.Count > 0 )
                            {
                                MessageBoxCS.Show( "Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                                dlgPatientID.txtInput.Text = dlgPatientID.txtInput.Text.ToString();
                                if ( dlgPatientID.ShowDialog() == DialogResult.Cancel )
                                {
                                    cancelPatientIDClicked();
                                    dlgPatientID.Dispose();
                                    return;
                                }
                            }

                            PatientDetail.PATIENT_ID_LISTRow newRow =
                                aDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();

                            newRow.PATIENT_ID = dlgPatientID.txtInput.Text.ToString();
                            newRow.ISSUER_OF_PID_KEY =
                                GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
                            newRow.SEQUENCE_ID = 1;
                            newRow.PRIMARY = "Y";

                            aDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow( newRow );

                            PatientDetail.PATIENTRow newRow2 = aDSC.patientDetail.PATIENT.NewPATIENTRow();

                            aDSC.patientDetail.PATIENT.AddPATIENTRow( newRow2 );
                            DataTableHelper.SetDefaultValueFlag( newRow2 );
                        }
                        else
                        {
                            cancelPatientIDClicked();
                            return;
                        }
                    }
                }

                mDSC = aDSC;

                // A result without visit data gets one visit row with the derived patient class,
                // so later steps can rely on VISIT[0].
                if ( mDSC.visitDetail == null )
                {
                    mDSC.visitDetail = new VisitDetail();

                    VisitDetail.VISITRow newRow = mDSC.visitDetail.VISIT.NewVISITRow();
                    newRow.PATIENT_CLASS_KEY = PatientClass;
                    mDSC.visitDetail.VISIT.AddVISITRow( newRow );
                    DataTableHelper.SetDefaultValueFlag( newRow );
                }

                if( mSearchForm != null )
                {
                    mSearchControl.PatientSelected -= new DataSetContainerDelegate( mSearchControl_SearchDoubleClicked );

                    mSearchForm.Close();
                }

                // Clearing the box makes a later lost focus on it compare against an empty value,
                // rather than trigger a second lookup of the same ID.
                txtPID.Text = "";

                LoadPatientSummaryArea();

                if ( mDSC.patientDetail.PERSON.Count > 0 )
                {
                    mContext.PatientPK = mDSC.patientDetail.PERSON[ 0 ].PERSON_KEY;
                    mContext.PatientFullName = mDSC.patientDetail.PERSON[ 0 ].LAST_NAME;

                    if ( !mDSC.patientDetail.PERSON[ 0 ].IsFIRST_NAMENull() )
                    {
                        mContext.PatientFullName += " " + mDSC.patientDetail.PERSON[ 0 ].FIRST_NAME;
                    }


                    PopulatePatientVisitOrderData(mDSC.patientDetail.PERSON[0].PERSON_KEY );
                }
                else
                {
                    PopulateNewVisitOrder();
                }

                setUpperPanelButtons(false);

                mIsLoadingSummaryArea = false;
                ubtnCreate_Click(this, null);
            }
            else
            {
                MessageBoxCS.Show( "No Patient Detail dataset returned from search control" );
            }
        }

        /// <summary>
        /// Works out the patient class for a new visit. The class of a visit row saved from the
        /// visible step wins. Otherwise the user's preferred class is returned if it belongs to
        /// their scheduling group, then the group's default class, then the preference. Reading it
        /// saves the step without validation.
        /// </summary>
        public decimal PatientClass
        {
            get
            {
                DataSetContainer tmpDSC = new DataSetContainer();
                if ( dwcStep1.Visible || CurrentStep.DataWindowName == dwcStep1.DataWindowName )
                {
                    dwcStep1.SaveNoValidation( tmpDSC );
                }
                else
                {
                    dwcStep2.SaveNoValidation( tmpDSC );
                }

                if ( tmpDSC != null && tmpDSC.visitDetail != null && tmpDSC.visitDetail.VISIT.Count > 0 )
                {
                    try
                    {
                        if (contextAwareNewOrderAndScheduleLogger.IsDebugEnabled) contextAwareNewOrderAndScheduleLogger.Debug(string.Format("Get property: PatientClass.There is a VISIT row with patient class: Return value: {0}", tmpDSC.visitDetail.VISIT[0].PATIENT_CLASS_KEY));
                        return tmpDSC.visitDetail.VISIT[0].PATIENT_CLASS_KEY;
                    }
                    catch
                    {
                        return UserPreferenceContainer.getInstance().DefaultPatientClass;
                    }
                }
                else
                {
                    decimal dPatientClassKeyFromPref = UserPreferenceContainer.getInstance().DefaultPatientClass;
                    decimal dMSchedGroup = UserContext.getInstance().ModalityScheduleGroupKey;

                    if (dMSchedGroup != -1)
                    {
                        ModalityScheduleGroup msg = new ModalityScheduleGroup();

                        msg = ( (ModalityScheduleGroup)( RISDataStore.getInstance().getLookupTable(msg.DataSetName) ) );

                        // Example: preference 5, group rows {3 marked default, 7} gives 3. Rows {3
                        // default, 5} give 5, since a match returns at once even after a default
                        // was seen. No group (-1) gives 5.
                        var patClasses = from patRow in msg.MOD_SCHED_GRP_X_PAT_CLASS.Cast<ModalityScheduleGroup.MOD_SCHED_GRP_X_PAT_CLASSRow>()
                                         where patRow.MODALITY_SCHEDULE_GROUP_KEY == dMSchedGroup
                                         select patRow;

                        decimal defaultPatientClassFromDataBase = -1;

                        foreach (var pClass in patClasses)
                        {
                            if (pClass.PATIENT_CLASS_KEY == dPatientClassKeyFromPref)
                            {
                                if (contextAwareNewOrderAndScheduleLogger.IsDebugEnabled) contextAwareNewOrderAndScheduleLogger.Debug(string.Format("Get property: PatientClass. Return value: {0}", dPatientClassKeyFromPref ));
                                return dPatientClassKeyFromPref;
                            }
                            else 
                            {
                                if (!pClass.IsISDEFAULTNull() && pClass.ISDEFAULT == "Y")
                                {
                                    defaultPatientClassFromDataBase = pClass.PATIENT_CLASS_KEY;
                                    if (contextAwareNewOrderAndScheduleLogger.IsDebugEnabled) contextAwareNewOrderAndScheduleLogger.Debug(string.Format("Get property: PatientClass. The default patient class for the user's scheduling group is: {0}", defaultPatientClassFromDataBase));
                                }
                            }
                        }

                        if (defaultPatientClassFromDataBase != -1)
                        {
                            if (contextAwareNewOrderAndScheduleLogger.IsDebugEnabled) contextAwareNewOrderAndScheduleLogger.Debug(string.Format("Get property: PatientClass. the patient class pref is {0}, But we will return the default patient class for the schedule group: {1}.", dPatientClassKeyFromPref,defaultPatientClassFromDataBase));
                            return defaultPatientClassFromDataBase;
                        }
                        else
                        {
                            if (contextAwareNewOrderAndScheduleLogger.IsDebugEnabled) contextAwareNewOrderAndScheduleLogger.Debug(string.Format("Get property: PatientClass. We didn't find any default patient class. Returning patient class: {0}.", dPatientClassKeyFromPref));
                            return dPatientClassKeyFromPref;
                        }
                    }
                    else
                    {
                        if (contextAwareNewOrderAndScheduleLogger.IsDebugEnabled) contextAwareNewOrderAndScheduleLogger.Debug(string.Format("Get property: PatientClass. There is no modality schedule group for user. Returning: {0}", dPatientClassKeyFromPref));
                        return dPatientClassKeyFromPref;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the popup closes. It creates right away if nothing was created yet. If the
        /// selection differs from what was opened and there are unsaved changes, it asks first. A
        /// No reselects the previously opened order or visit row.
        /// </summary>
        private void VisitDataGrid2_LostFocus( object sender, EventArgs e )
        {
            if (!VisitDataGrid2.Visible)
            {
                return;
            }

            MakeVisitDataGrid2Visable(false);
            if ( PreSelectedVisit == 0 )
            {
                ubtnCreate_Click( this, null );
            }
            else
            {
                if ( PreSelectedVisit != SelectedVisit || PreSelectedOrder != SelectedOrder )
                {
                    if ( base.HasChanges )
                    {
                        DialogResult res = MessageBoxCS.Show("You are about to open a different order, any changes you have made to the current order will be lost.  Do you wish to continue?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        if ( res == DialogResult.Yes )
                        {
                            // visit and order are changed
                            ubtnCreate_Click( this, null );
                        }
                        else
                        {
                            foreach ( UltraGridRow visitRow in VisitDataGrid2.Rows )
                            {
                                if ( PreSelectedOrder != 0 )
                                {
                                    if ( (decimal)visitRow.Cells[ wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName ].Value == PreSelectedVisit )
                                    {
                                        foreach ( UltraGridRow orderRow in visitRow.ChildBands[ 0 ].Rows )
                                        {
                                            if ( (decimal)orderRow.Cells[ wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName ].Value == PreSelectedOrder )
                                            {
                                                orderRow.Selected = true;
                                                orderRow.Activate();
                                                break;
                                            }
                                        }
                                        break;
                                    }
                                }
                                else
                                {
                                    if ( (decimal)visitRow.Cells[ wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName ].Value == PreSelectedVisit )
                                    {
                                        visitRow.Selected = true;
                                        visitRow.Activate();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // no unsave changes

                        ubtnCreate_Click( this, null );
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the visit popup only when its visibility actually changes, moving the
        /// form's AcceptButton out of the way while it is open.
        /// </summary>
        private void MakeVisitDataGrid2Visable(bool p)
        {
            if ( p != VisitDataGrid2.Visible )
            {
                Form frm = FindForm();
                if ( frm != null )
                {
                    if ( VisitDataGrid2.Visible )
                    {
                        //We are leaving the grid, make sure the ok button is the default one, so it will
                        // fire when we click on ok, if someone pressed enter the last time
                        if ( DefaultAccept != null )
                        {
                            frm.AcceptButton = DefaultAccept;
                        }
                    }
                    else
                    {
                        // We are about to show it, make sure it does not fire and take the enter
                        // key.
                        if ( frm.AcceptButton != null )
                        {
                            DefaultAccept = frm.AcceptButton;
                            frm.AcceptButton = null;
                        }
                    }
                }

                VisitDataGrid2.Visible = p;
                if ( p )
                {
                    VisitDataGrid2.BringToFront();
                }
            }
        }

        private void SetLocation( Form frm )
        {
            frm.StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// The handler detaches itself while it runs and re-attaches in finally, so a click raised
        /// during the toggle cannot start it again. The summary text box shares this handler but is
        /// not detached.
        /// </summary>
        private void btnVisitGridExpand_Click( object sender, EventArgs e )
        {
            btnVisitGridExpand.Click -= new EventHandler( btnVisitGridExpand_Click );
            try
            {
                ListenForWhenToCloseVisitPopup();

                if ( btnVisitGridExpand.Enabled )
                {
                    if ( VisitDataGrid2.Visible )
                    {
                        // Closing through the button runs the same lost-focus logic as clicking
                        // elsewhere, so a changed selection is applied or confirmed.
                        VisitDataGrid2_LostFocus( null, null );
                        MakeVisitDataGrid2Visable( false );
                    }
                    else
                    {
                        MakeVisitDataGrid2Visable( true );
                        VisitDataGrid2.Focus();
                    }
                }
            }
            finally
            {
                btnVisitGridExpand.Click += new EventHandler( btnVisitGridExpand_Click );
            }
        }

        private void btnVisitGridExpand_MouseHover( object sender, EventArgs e )
        {
            if ( btnVisitGridExpand.Enabled )
            {
                btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown_over;
            }
        }

        private void btnVisitGridExpand_MouseLeave( object sender, EventArgs e )
        {
            if ( btnVisitGridExpand.Enabled )
            {
                btnVisitGridExpand.BackgroundImage = Properties.Resources.dropdown;
            }
        }


        /// <summary>
        /// Looks up a typed ID when focus leaves the box. It acts only for users allowed to enter
        /// temporary IDs, and only when the ID differs from the context's. It marks clicks on
        /// Search or Tmp ID to be skipped, and leaves the lookup to the search window when that
        /// option is on.
        /// </summary>
        private void txtPID_LostFocus( object sender, EventArgs e )
        {
            ClickedFrompIDLostFocus = false;
            if ( mContext != null )
            {
                if ( AuthorizationManager.GetAuthLevelCurrentUser( "UI.Patient.Add.EnterTmpID" ) == AuthLevelEnum.Granted )
                {
                    if ( txtPID.Text != "" && mContext.PatientID != txtPID.Text )
                    {
                        if ( ubtnPatientSearch.Focused || ubtnGenTempID.Focused )
                        {
                            //clicked button that changes the focus, dont search here
                            //just prepare to skip the search
                            ClickedFrompIDLostFocus = true;
                        }
                        if ( GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent )
                        {
                            return;
                        }
                        SearchForUserEnteredPID();
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables the direct children of the patient bar. Disabling their parent group
        /// box also disables every control inside it. Re-enabling puts focus back in the ID box.
        /// </summary>
        private void setUpperPanelButtons( bool disable )
        {
            foreach ( Control butt in panel1.Controls )
            {
                if ( disable )
                {
                    butt.Enabled = false;
                }
                else
                {
                    butt.Enabled = true;
                }
            }

            if ( !disable )
            {
                txtPID.Focus();
            }
        }

        /// <summary>
        /// Resolves the typed ID into a patient. An ID matching the loaded patient, or an empty
        /// box, changes nothing. Otherwise it fetches the patient, checks access and validity,
        /// offers to create a missing patient, confirms any replacement, and then loads visits and
        /// creates the order.
        /// </summary>
        private void SearchForUserEnteredPID()
        {
            DataSetContainer oldDsc = null;

            if ( mDSC != null )
            {
                if ( mDSC.patientDetail != null )
                {
                    if ( mDSC.patientDetail.PATIENT_ID_LIST.Count > 0 )
                    {
                        if ( mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID.Trim() == txtPID.Text.Trim() )
                        {
                            txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                            return;
                        }
                        else
                        {
                            if (txtPID.Text.ToUpper() == "")
                            {
                                txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                                txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                                return;
                            }
                        }

                        oldDsc = mDSC;
                    }
                }
            }

            if (txtPID.Text.ToUpper() == "")
            {
                txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
            }
            else
            {
                if ( GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent )
                {
                    ubtnPatientSearch_Click( null, null );
                }
                else
                {
                    // mDSC is replaced before any check. Every refusal path below restores the
                    // previous container and its ID.
                    mIsLoadingSummaryArea = true;
                    mContext = new RISContext();


                    mDSC = RISDataStore.getInstance().getPatientDetailByPatientID( txtPID.Text.Trim(), new decimal( -1 ) );

                    // With the VIP option on, a patient whose first name is the "NOFIRSTNAME"
                    // marker is refused, and the previous patient and ID are restored.
                    if ( GUIConfiguration.getInstance().VIPatientActive && mDSC.patientDetail != null && mDSC.patientDetail.PERSON != null &&
                        mDSC.patientDetail.PERSON.Count > 0 &&
                        !mDSC.patientDetail.PERSON[ 0 ].IsFIRST_NAMENull() &&
                        mDSC.patientDetail.PERSON[ 0 ].FIRST_NAME.Equals( "NOFIRSTNAME" ) )
                    {
                        string message = GUIIntercept.ApplyTranslation("Permission denied");
                        mDSC = oldDsc;


                        MessageBoxCS.Show(
                           message, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                        if ( mDSC != null && mDSC.patientDetail != null && mDSC.patientDetail.PATIENT_ID_LIST != null )
                        {
                            txtPID.Text =
                                mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                        }
                        else
                        {
                            txtPID.Text = string.Empty;
                        }
                    }
                    else
                    {
                        // The lost-focus handler is detached while the lookup runs. Focus changes
                        // caused by the dialogs below then cannot start another lookup. Each exit
                        // path re-attaches it.
                        txtPID.LostFocus -= new System.EventHandler(this.txtPID_LostFocus);
                        txtPID.LostFocus -= new System.EventHandler(this.txtPID_LostFocus);

                        if ( !PatientWarning.IsPatientIDValid( txtPID.Text, "lostfocus" ) )
                        {
                            txtPID.Text = "";
                            txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                            return;
                        }

                        // No person, or a person without a key, means the ID was not found.
                        // Creating a new patient is offered only to users allowed to enter
                        // temporary IDs when auto-generation is on.
                        if ( mDSC.patientDetail.PERSON.Count == 0 || mDSC.patientDetail.PERSON[ 0 ].IsNull( DSDetails.PersonDetail.PERSON.PERSON_KEYColumn.ColumnName ) )
                        {
                            DialogResult res = DialogResult.No;
                            if ( AuthorizationManager.GetAuthLevelCurrentUser( "UI.Patient.Add.EnterTmpID" ) == AuthLevelEnum.Granted && GUIConfiguration.getInstance().AutoGeneratePatientID )
                            {
                                res = MessageBoxCS.Show( "Patient ID not found. Would you like to add a new patient?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question );
                            }
                            else
                            {
                                MessageBoxCS.Show( "Patient ID not found.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk );
                            }

                            if ( res == DialogResult.Yes )
                            {
                                if ( mDSC != null && mDSC.patientDetail != null && mDSC.patientDetail.PATIENT_ID_LIST.Count > 0 )
                                {
                                    oldDsc = mDSC;
                                    string strPatName = "";
                                    if ( oldDsc.patientDetail.PERSON.Count == 0 )
                                    {
                                        strPatName = GUIIntercept.ApplyTranslation("New Patient");
                                    }
                                    else
                                    {
                                        strPatName = oldDsc.patientDetail.PERSON[ 0 ].LAST_NAME + " " + oldDsc.patientDetail.PERSON[ 0 ].FIRST_NAME;
                                    }

                                    if ( strPatName.Trim() == "" )
                                    {
                                        strPatName = GUIIntercept.ApplyTranslation("New Patient");
                                    }

                                    string message = GUIIntercept.ApplyTranslation("You are about to replace currently selected Patient: ({0}) with a (New Patient). All data currently entered will be lost. Do you wish to continue?");
                                    res = MessageBoxCS.Show(String.Format(message, strPatName), "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);

                                    if ( res == DialogResult.No )
                                    {
                                        mDSC = oldDsc;
                                        txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                                        txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                                        return;
                                    }
                                }
                                // Confirmed creation clears the patient, resets the caption and
                                // offers only "New Visit" before creating the order. A new patient
                                // has no history to show.
                                mDSC = null;
                                this.Text = DefaultTabTitle;

                                PopulateNewVisitOrder();
                                ubtnCreate_Click(this, null);
                                setPatientHistoryControlVisibility(false);
                            }
                            else
                            {
                                if ( oldDsc != null && oldDsc.patientDetail != null )
                                {
                                    mDSC = oldDsc;
                                    txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                                }
                                else
                                {
                                    txtPID.Text = "";
                                }
                                mIsLoadingSummaryArea = false;

                            }
                            txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                        }
                        else
                        {
                            if ( oldDsc != null )
                            {
                                // The same patient ID again, or "NEW" while a not-yet-saved
                                // patient is loaded, keeps the loaded container and stops.
                                if ( oldDsc.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID == mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID ||
                                    ( txtPID.Text.ToUpper() == "NEW" && oldDsc.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_PERSON_KEY == -1 ) )
                                {
                                    mDSC = oldDsc;

                                    mIsLoadingSummaryArea = false;
                                    txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                                    return;
                                }
                                else if ( oldDsc.patientDetail != null )
                                {
                                    string strPatName = "";
                                    if ( oldDsc.patientDetail.PERSON.Count == 0 || oldDsc.patientDetail.PERSON[ 0 ].PERSON_KEY == decimal.MinusOne )
                                    {
                                        strPatName = GUIIntercept.ApplyTranslation("New Patient");
                                    }
                                    else
                                    {
                                        strPatName = oldDsc.patientDetail.PERSON[ 0 ].LAST_NAME + " " + oldDsc.patientDetail.PERSON[ 0 ].FIRST_NAME;
                                    }

                                    if ( strPatName.Trim() == "" )
                                    {
                                        strPatName = GUIIntercept.ApplyTranslation("New Patient");
                                    }


                                    string message = GUIIntercept.ApplyTranslation("You are about to replace currently selected Patient: ({0}) with the Patient: ({1} {2}). All data currently entered will be lost. Do you wish to continue?");
                                    DialogResult res = MessageBoxCS.Show(String.Format(message, strPatName, mDSC.patientDetail.PERSON[0].LAST_NAME, mDSC.patientDetail.PERSON[0].FIRST_NAME), "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
                                    if ( res == DialogResult.No )
                                    {
                                        mDSC = oldDsc;
                                        if (mDSC.patientDetail.PATIENT_ID_LIST.Count <= 0 && mDSC.patientDetail.PERSON.Count > 0)
                                        {
                                            txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                                        }

                                        mIsLoadingSummaryArea = false;
                                        // KeyUp is detached while the primary ID is written back,
                                        // so setting the text cannot trigger an Enter-key lookup.
                                        // Focus then moves to the Search button.
                                        txtPID.KeyUp -= new KeyEventHandler(txtPID_KeyUp);
                                        try
                                        {
                                            txtPID.Text =
                                                ( (PatientDetail.PATIENT_ID_LISTRow)( (oldDsc.patientDetail.PATIENT_ID_LIST.Select( oldDsc.patientDetail.PATIENT_ID_LIST.PRIMARYColumn.ColumnName + " = 'Y'" ))[ 0 ] ) ).PATIENT_ID;
                                        }
                                        finally
                                        {
                                            ubtnPatientSearch.Focus();
                                            txtPID.KeyUp += new KeyEventHandler(txtPID_KeyUp);
                                        }
                                        txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);

                                        return;
                                    }
                                }
                            }

                            if ( mDSC.visitDetail == null )
                            {
                                mDSC.visitDetail = new VisitDetail();
                                VisitDetail.VISITRow newRow = mDSC.visitDetail.VISIT.NewVISITRow();
                                newRow.PATIENT_CLASS_KEY = PatientClass;
                                mDSC.visitDetail.VISIT.AddVISITRow( newRow );
                                DataTableHelper.SetDefaultValueFlag( newRow );
                            }

                            LoadPatientSummaryArea();

                            mContext.PatientPK = mDSC.patientDetail.PATIENT[ 0 ].PATIENT_PERSON_KEY;
                            mContext.PatientFullName = mDSC.patientDetail.PERSON[0].LAST_NAME + " " + mDSC.patientDetail.PERSON[0].FIRST_NAME;
                            mContext.DSC = mDSC;

                            PopulatePatientVisitOrderData(mContext.PatientPK);

                            flowLayoutPanel1.Enabled = true;
                            flowLayoutPanel1.BringToFront();
                            mIsLoadingSummaryArea = false;
                            ubtnCreate_Click(this, null);

                            // Constraints on the patient's SITE_PROT tables are cleared after
                            // loading, so later merges into them are not rejected by those
                            // constraints.
                            foreach ( System.Data.DataTable table in mDSC.patientDetail.Tables )
                            {
                                if ( table.TableName.StartsWith( "SITE_PROT" ) )
                                {
                                    table.Constraints.Clear();
                                }
                            }

                            txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds the modal ID dialog with the configured mask, widened for the temporary-ID button
        /// when auto-generation is on. Without a control box or minimise and maximise buttons, OK
        /// and Cancel are the only ways out.
        /// </summary>
        private SimpleInput PatientIDRequest()
        {
            SimpleInput dlgPatientID = new SimpleInput( GUIIntercept.ApplyTranslation( "Patient ID:" ),
                                                        GUIIntercept.ApplyTranslation( "Enter ID For New Patient" ),
                                                        GUIConfiguration.getInstance().IDMaskFormat,
                                                        GUIConfiguration.getInstance().MaskPromptChar );

            if ( GUIConfiguration.getInstance().AutoGeneratePatientID )
            {
                dlgPatientID.ubtnGenTempID.Visible = true;
                dlgPatientID.Size = new Size( dlgPatientID.Width + 30, dlgPatientID.Height );
            }

            dlgPatientID.MaximizeBox = false;
            dlgPatientID.MinimizeBox = false;
            dlgPatientID.ShowInTaskbar = false;
            dlgPatientID.ControlBox = false;
            SetLocation( dlgPatientID );

            return dlgPatientID;
        }

        /// <summary>
        /// Abandons patient entry. It clears the ID, closes the search panel, resets mDSC to an
        /// empty container and returns to step 1. From step 1 the search panel is opened again.
        /// From step 2, step 2's studies are carried over while step 1 is reloaded with its saved
        /// data sets and Save and Arrive are disabled.
        /// </summary>
        private void cancelPatientIDClicked()
        {
            txtPID.Text = "";
            patientSearchGroupBox.SendToBack();

            if ( mSearchForm != null )
            {
                mSearchForm.Close();
                mSearchControl.Dispose();
                mSearchForm.Dispose();
            }
            if ( mSearchControl != null )
            {
                mSearchControl.CancelClicked -= new EventHandler( mSearchControl_CancelClicked );
            }

            setUpperPanelButtons( false );

            mDSC = new DataSetContainer();

            EventHelper.UnRegisterEvent( dwcStep2, "DataChanged", new EventHandler( dwcStep2_DataChanged ) );

            patientSearchGroupBox.Visible = false;

            DataSetContainer tmpDSC = new DataSetContainer();
            if ( dwcStep1.Visible || CurrentStep.DataWindowName == dwcStep1.DataWindowName )
            {
                if ( !dwcStep1.Visible )
                {
                    dwcStep1.Visible = true;
                    ubtnPatientSearch_Click( null, null );
                }
            }
            else
            {
                if ( dwcStep2.Visible || CurrentStep.DataWindowName == dwcStep2.DataWindowName )
                {
                    dwcStep2.SaveNoValidation( tmpDSC );
                    dwcStep2.Visible = false;
                }

                CurrentStep.Visible = false;
                dwcStep2.SendToBack();
                dwcStep2.LoadData( null );
                dwcStep2.Visible = false;

                ChangePatientHistoryIdentificationAndButtonsVisibility( false );

                dwcStep1.ClearDWControls();
                mDSC.spsDetail = tmpDSC.spsDetail;

                dwcStep1.LoadData( null );
                dwcStep1.mDWCC.DataWindowLoadData( ds1List );
                dwcStep1.LoadData( mDSC );

                ok1.Enabled = false;
                Arrive1.Enabled = false;

                dwcStep1.Visible = true;
                dwcStep1.BringToFront();
                CurrentStep = dwcStep1;

                EventHelper.RegisterEvent( dwcStep2, "DataChanged", new EventHandler( dwcStep2_DataChanged ) );
            }
        }

        /// <summary>
        /// Replaces the loaded patient, after confirmation, with a generated temporary patient that
        /// has the user's default class. It checks the ID, creates the order, moves focus past step
        /// 2, and starts field selection in step 2's first container.
        /// </summary>
        private void ubtnGenTempID_Click( object sender, EventArgs e )
        {
            // The first click after focus left the ID box for this button only moved focus, so it
            // is consumed here.
            if ( ClickedFrompIDLostFocus )
            {
                ClickedFrompIDLostFocus = false;
                return;
            }

            if ( mDSC != null && mDSC.patientDetail != null && mDSC.patientDetail.PERSON.Count > 0 )
            {
                string firstName = "";
                if ( !mDSC.patientDetail.PERSON[ 0 ].IsFIRST_NAMENull() )
                {
                    firstName = mDSC.patientDetail.PERSON[ 0 ].FIRST_NAME;
                }

                string lastName = "";
                if ( !mDSC.patientDetail.PERSON[ 0 ].IsLAST_NAMENull() )
                {
                    lastName = mDSC.patientDetail.PERSON[ 0 ].LAST_NAME;
                }

                string strPatName = firstName + " " + lastName;
                if ( strPatName.Trim() == "" )
                {
                    strPatName = GUIIntercept.ApplyTranslation("New Patient");
                }

                string message = GUIIntercept.ApplyTranslation("You are about to replace currently selected Patient: ({0}) with a (New Patient). All data currently entered will be lost. Do you wish to continue?");
                DialogResult res = MessageBoxCS.Show( string.Format( message, strPatName ), "Error", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, false );
                if ( res == DialogResult.No )
                {
                    this.SelectNextControl( dwcStep2, true, true, true, true );
                    return;
                }
            }

            mDSC = DataTableHelper.generatePatientDSC();
            if ( mDSC.visitDetail.VISIT.Rows.Count > 0 )
            {
                mDSC.visitDetail.VISIT[ 0 ][ mDSC.visitDetail.VISIT.PATIENT_CLASS_KEYColumn.ColumnName ] = UserPreferenceContainer.getInstance().DefaultPatientClass;
            }

            if ( !PatientWarning.IsPatientIDValid( mDSC, "click" ) )
            {
                txtPID.Text = "";
                this.SelectNextControl( dwcStep2, true, true, true, true );
                return;
            }

            LoadPatientSummaryArea();
            txtPID.Text = "";

            if ( VisitDataGrid2.Rows.Count <= 0 )
            {
                PopulateNewVisitOrder();
            }

            ubtnCreate_Click( this, null );
            this.SelectNextControl( dwcStep2, true, true, true, true );

            DWContainer dwContainer = dwcStep2.mDWCC.Controls[ 0 ] as DWContainer;
            if ( dwContainer != null )
            {
                DWTabs.mActivationEnabled = true;
                dwContainer.DoFieldSelection();
            }
        }

        /// <summary>
        /// Unsubscribes from the static picker event, turns tab activation back on, and tells the
        /// search control the form closed. Each step container is closed and disposed once;
        /// CurrentStep is one of the two steps and is skipped if already disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ProcedureCodePickerCtr.OnNotifyScheduler -= new EventHandler( ProcedureCodePickerCtr_OnNotifyScheduler );
            DWTabs.mActivationEnabled = true;
            Logger.Log( 100591 );
            if ( mSearchControl != null )
            {
                mSearchControl.BasePatientSearchControl_FormClosed( mSearchControl, null );
            }
            
            EnsureDisposed( dwcStep1 );
            EnsureDisposed(dwcStep2);
            EnsureDisposed(CurrentStep);
            EnsureDisposed( dataWindowContainer1 );

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Closes a data window container before disposing it. Controls that are null or already
        /// disposed are left alone.
        /// </summary>
        private void EnsureDisposed( Control ctr )
        {
            if ( ctr != null )
            {
                if ( !ctr.IsDisposed )
                {
                    if ( ctr is ContextAwareDWContainer )
                    {
                        ( (ContextAwareDWContainer)ctr ).close();
                    }

                    ctr.Dispose();
                }
            }
        }


        /// <summary>
        /// The top of splitContainer2 holds the patient bar. Its bottom stacks the search group box
        /// and both step containers, all filling the panel. Save and Arrive call the same web
        /// method and differ only by the ExtraSaveArgs that Load rebuilds. The visit grid starts
        /// hidden inside the search box until the constructor moves it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextAwareNewOrderSchedule));
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            this.dwcStep1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.ok1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.cancel1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.dwcStep2 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.panel1 = new System.Windows.Forms.Panel();
            this.groupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.txtPID = new System.Windows.Forms.MaskedTextBox();
            this.lblPendingRequest = new System.Windows.Forms.Label();
            this.ubtnGenTempID = new Infragistics.Win.Misc.UltraButton();
            this.lblOrder = new System.Windows.Forms.Label();
            this.cboDepartment = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnVisitGridExpand = new System.Windows.Forms.Button();
            this.ubtnPatientSearch = new Infragistics.Win.Misc.UltraButton();
            this.txtVisitGridSelection = new Velneto.LandeTor.UI.Main_Components.DataWindowViewers.MyTextBox();
            this.lblDepartment = new System.Windows.Forms.Label();
            this.ubtnCreate = new Infragistics.Win.Misc.UltraButton();
            this.VisitDataGrid2 = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.patientSearchGroupBox = new System.Windows.Forms.GroupBox();
            this.scheduleStatePanel = new System.Windows.Forms.Panel();
            this.schedulingStateLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.Arrive1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.WebServiceActionAdditionalParameters();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea3.SuspendLayout();
            this.pnlForPatientHistory.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VisitDataGrid2)).BeginInit();
            this.patientSearchGroupBox.SuspendLayout();
            this.scheduleStatePanel.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel2.SuspendLayout();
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
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 415);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1020, 0);
            // 
            // _RISFormUnpinnedTabAreaTop
            // 
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(1020, 0);
            // 
            // _RISFormUnpinnedTabAreaRight
            // 
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(1020, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 415);
            // 
            // _RISFormUnpinnedTabAreaLeft
            // 
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 415);
            // 
            // pnlPatientIdentification
            // 
            this.pnlPatientIdentification.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlPatientIdentification.Size = new System.Drawing.Size(920, 61);
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Size = new System.Drawing.Size(920, 100);
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Size = new System.Drawing.Size(920, 79);
            // 
            // windowDockingArea3
            // 
            this.windowDockingArea3.Size = new System.Drawing.Size(920, 28);
            // 
            // pnlBottomButtons
            // 
            this.pnlBottomButtons.Size = new System.Drawing.Size(920, 79);
            // 
            // pnlForPatientHistory
            // 
            this.pnlForPatientHistory.Controls.Add(this.flowLayoutPanel1);
            this.pnlForPatientHistory.Size = new System.Drawing.Size(1020, 77);
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Location = new System.Drawing.Point(0, 315);
            this.windowDockingArea2.Size = new System.Drawing.Size(1020, 100);
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Size = new System.Drawing.Size(1020, 95);
            // 
            // dockableWindow3
            // 
            this.dockableWindow3.Size = new System.Drawing.Size(95, 415);
            // 
            // dwcStep1
            // 
            this.dwcStep1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.dwcStep1.DataWindowName = "NewOrderScheduleStep1";
            this.dwcStep1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dwcStep1.HasChanges = false;
            this.dwcStep1.Location = new System.Drawing.Point(0, 0);
            this.dwcStep1.Name = "dwcStep1";
            this.dwcStep1.Size = new System.Drawing.Size(1020, 245);
            this.dwcStep1.TabIndex = 1;
            // 
            // ok1
            // 
            this.ok1.AccessibleName = "UI.Scheduling.NewOrderSchedule.Buttons.OK";
            this.ok1.ActionSucceeded = true;
            this.ok1.AsyncSave = false;
            this.ok1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok1.DisplayText = "&Save";
            this.ok1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok1.ExtraSaveArgs")));
            this.ok1.FitWidthToText = false;
            this.ok1.ForceSave = false;
            this.ok1.Location = new System.Drawing.Point(861, 3);
            this.ok1.Name = "ok1";
            this.ok1.ParentContextForm = this;
            this.ok1.ParentControl = this;
            this.ok1.Size = new System.Drawing.Size(75, 25);
            this.ok1.TabIndex = 0;
            this.ok1.WebServiceMethod = "studyScheduledNow2";
            this.ok1.PreAction += new System.EventHandler(this.ok1_PreAction);
            // 
            // cancel1
            // 
            this.cancel1.AccessibleName = "JustTranslate";
            this.cancel1.ActionSucceeded = true;
            this.cancel1.AsyncSave = false;
            this.cancel1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cancel1.DisplayText = "&Close";
            this.cancel1.FitWidthToText = false;
            this.cancel1.Location = new System.Drawing.Point(942, 3);
            this.cancel1.Name = "cancel1";
            this.cancel1.ParentContextForm = this;
            this.cancel1.ParentControl = this;
            this.cancel1.Size = new System.Drawing.Size(75, 25);
            this.cancel1.TabIndex = 1;
            // 
            // dwcStep2
            // 
            this.dwcStep2.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.dwcStep2.DataWindowName = "NewOrderScheduleStep2";
            this.dwcStep2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dwcStep2.HasChanges = false;
            this.dwcStep2.Location = new System.Drawing.Point(0, 0);
            this.dwcStep2.Name = "dwcStep2";
            this.dwcStep2.Size = new System.Drawing.Size(1020, 245);
            this.dwcStep2.TabIndex = 17;
            this.dwcStep2.Visible = false;
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.dataWindowContainer1.BackColor = System.Drawing.SystemColors.InactiveCaptionText;
            this.dataWindowContainer1.DataWindowName = "NewOrderSchedule";
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(177, 52);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(423, 381);
            this.dataWindowContainer1.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.ubtnCreate);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1020, 66);
            this.panel1.TabIndex = 0;
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleName = "UI.Scheduling.ScheduleOrder.OpenForm";
            this.groupBox2.Controls.Add(this.txtPID);
            this.groupBox2.Controls.Add(this.lblPendingRequest);
            this.groupBox2.Controls.Add(this.ubtnGenTempID);
            this.groupBox2.Controls.Add(this.lblOrder);
            this.groupBox2.Controls.Add(this.cboDepartment);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnVisitGridExpand);
            this.groupBox2.Controls.Add(this.ubtnPatientSearch);
            this.groupBox2.Controls.Add(this.txtVisitGridSelection);
            this.groupBox2.Controls.Add(this.lblDepartment);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBox2.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOnBorder;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(1020, 66);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.Text = "Patient";
            // 
            // txtPID
            // 
            this.txtPID.Location = new System.Drawing.Point(6, 39);
            this.txtPID.Name = "txtPID";
            this.txtPID.Size = new System.Drawing.Size(145, 20);
            this.txtPID.TabIndex = 0;
            this.txtPID.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.txtPID.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtPID_KeyUp);
            this.txtPID.LostFocus += new System.EventHandler(this.txtPID_LostFocus);
            // 
            // lblPendingRequest
            // 
            this.lblPendingRequest.Image = global::Velneto.LandeTor.UI.Properties.Resources.Icon06_2;
            this.lblPendingRequest.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lblPendingRequest.Location = new System.Drawing.Point(702, 29);
            this.lblPendingRequest.Name = "lblPendingRequest";
            this.lblPendingRequest.Size = new System.Drawing.Size(32, 32);
            this.lblPendingRequest.TabIndex = 54;
            this.toolTip1.SetToolTip(this.lblPendingRequest, "Pending Request");
            this.lblPendingRequest.Visible = false;
            // 
            // ubtnGenTempID
            // 
            this.ubtnGenTempID.AccessibleName = "UI.Orders.New.Buttons.GenTempID";
            this.ubtnGenTempID.Location = new System.Drawing.Point(196, 4);
            this.ubtnGenTempID.Name = "ubtnGenTempID";
            this.ubtnGenTempID.Size = new System.Drawing.Size(75, 25);
            this.ubtnGenTempID.TabIndex = 2;
            this.ubtnGenTempID.Text = "Tmp ID";
            this.ubtnGenTempID.Click += new System.EventHandler(this.ubtnGenTempID_Click);
            // 
            // lblOrder
            // 
            this.lblOrder.AccessibleName = "UI.Scheduling.ScheduleOrder.OpenForm";
            this.lblOrder.AutoSize = true;
            this.lblOrder.Location = new System.Drawing.Point(295, 21);
            this.lblOrder.Name = "lblOrder";
            this.lblOrder.Size = new System.Drawing.Size(36, 13);
            this.lblOrder.TabIndex = 52;
            this.lblOrder.Text = "Order:";
            // 
            // cboDepartment
            // 
            this.cboDepartment.AllowDefaultsToAddInactiveItems = true;
            this.cboDepartment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDepartment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboDepartment.FormattingEnabled = true;
            this.cboDepartment.Location = new System.Drawing.Point(839, 33);
            this.cboDepartment.Name = "cboDepartment";
            this.cboDepartment.Size = new System.Drawing.Size(145, 21);
            this.cboDepartment.TabIndex = 4;
            this.cboDepartment.TabStop = false;
            this.cboDepartment.Visible = false;
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.Scheduling.ScheduleOrder.OpenForm";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 13);
            this.label1.TabIndex = 51;
            this.label1.Text = "ID:";
            // 
            // btnVisitGridExpand
            // 
            this.btnVisitGridExpand.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnVisitGridExpand.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnVisitGridExpand.BackgroundImage")));
            this.btnVisitGridExpand.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnVisitGridExpand.FlatAppearance.BorderSize = 0;
            this.btnVisitGridExpand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVisitGridExpand.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnVisitGridExpand.Location = new System.Drawing.Point(679, 39);
            this.btnVisitGridExpand.Name = "btnVisitGridExpand";
            this.btnVisitGridExpand.Size = new System.Drawing.Size(16, 20);
            this.btnVisitGridExpand.TabIndex = 48;
            this.btnVisitGridExpand.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnVisitGridExpand.UseVisualStyleBackColor = false;
            this.btnVisitGridExpand.Click += new System.EventHandler(this.btnVisitGridExpand_Click);
            this.btnVisitGridExpand.MouseLeave += new System.EventHandler(this.btnVisitGridExpand_MouseLeave);
            this.btnVisitGridExpand.MouseHover += new System.EventHandler(this.btnVisitGridExpand_MouseHover);
            // 
            // ubtnPatientSearch
            // 
            this.ubtnPatientSearch.AccessibleName = "UI.Scheduling.NewOrderSchedule.Buttons.PatientSearch";
            this.ubtnPatientSearch.Location = new System.Drawing.Point(196, 34);
            this.ubtnPatientSearch.Name = "ubtnPatientSearch";
            this.ubtnPatientSearch.Size = new System.Drawing.Size(75, 25);
            this.ubtnPatientSearch.TabIndex = 1;
            this.ubtnPatientSearch.Text = "Search";
            this.ubtnPatientSearch.Click += new System.EventHandler(this.ubtnPatientSearch_Click);
            // 
            // txtVisitGridSelection
            // 
            this.txtVisitGridSelection.BackColor = System.Drawing.SystemColors.Window;
            this.txtVisitGridSelection.Cursor = System.Windows.Forms.Cursors.Default;
            this.txtVisitGridSelection.Location = new System.Drawing.Point(298, 37);
            this.txtVisitGridSelection.Multiline = true;
            this.txtVisitGridSelection.Name = "txtVisitGridSelection";
            this.txtVisitGridSelection.ReadOnly = true;
            this.txtVisitGridSelection.Size = new System.Drawing.Size(398, 23);
            this.txtVisitGridSelection.TabIndex = 3;
            this.txtVisitGridSelection.Click += new System.EventHandler(this.btnVisitGridExpand_Click);
            this.txtVisitGridSelection.MouseLeave += new System.EventHandler(this.btnVisitGridExpand_MouseLeave);
            this.txtVisitGridSelection.MouseHover += new System.EventHandler(this.btnVisitGridExpand_MouseHover);
            // 
            // lblDepartment
            // 
            this.lblDepartment.AccessibleName = "UI.Scheduling.ScheduleOrder.OpenForm";
            this.lblDepartment.AutoSize = true;
            this.lblDepartment.Location = new System.Drawing.Point(841, 16);
            this.lblDepartment.Name = "lblDepartment";
            this.lblDepartment.Size = new System.Drawing.Size(105, 13);
            this.lblDepartment.TabIndex = 44;
            this.lblDepartment.Text = "Imaging Department:";
            this.lblDepartment.Visible = false;
            // 
            // ubtnCreate
            // 
            this.ubtnCreate.Enabled = false;
            this.ubtnCreate.Location = new System.Drawing.Point(871, 81);
            this.ubtnCreate.Name = "ubtnCreate";
            this.ubtnCreate.Size = new System.Drawing.Size(75, 23);
            this.ubtnCreate.TabIndex = 46;
            this.ubtnCreate.Text = "Create";
            this.ubtnCreate.Visible = false;
            this.ubtnCreate.Click += new System.EventHandler(this.ubtnCreate_Click);
            // 
            // VisitDataGrid2
            // 
            this.VisitDataGrid2.Cursor = System.Windows.Forms.Cursors.Hand;
            appearance1.BackColor = System.Drawing.Color.White;
            appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.VisitDataGrid2.DisplayLayout.Appearance = appearance1;
            this.VisitDataGrid2.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridBand1.RowLayoutStyle = Infragistics.Win.UltraWinGrid.RowLayoutStyle.ColumnLayout;
            this.VisitDataGrid2.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.VisitDataGrid2.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.VisitDataGrid2.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
            this.VisitDataGrid2.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
            this.VisitDataGrid2.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance4.BackColor2 = System.Drawing.SystemColors.Control;
            appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.VisitDataGrid2.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
            this.VisitDataGrid2.DisplayLayout.GroupByBox.Style = Infragistics.Win.UltraWinGrid.GroupByBoxStyle.Compact;
            this.VisitDataGrid2.DisplayLayout.MaxColScrollRegions = 1;
            this.VisitDataGrid2.DisplayLayout.MaxRowScrollRegions = 1;
            appearance5.BackColor = System.Drawing.SystemColors.Window;
            appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.VisitDataGrid2.DisplayLayout.Override.ActiveCellAppearance = appearance5;
            appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.VisitDataGrid2.DisplayLayout.Override.ActiveRowAppearance = appearance6;
            this.VisitDataGrid2.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this.VisitDataGrid2.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
            this.VisitDataGrid2.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
            this.VisitDataGrid2.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this.VisitDataGrid2.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.VisitDataGrid2.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.VisitDataGrid2.DisplayLayout.Override.AllowRowLayoutCellSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.VisitDataGrid2.DisplayLayout.Override.AllowRowLayoutColMoving = Infragistics.Win.Layout.GridBagLayoutAllowMoving.AllowAll;
            this.VisitDataGrid2.DisplayLayout.Override.AllowRowLayoutLabelSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.Both;
            this.VisitDataGrid2.DisplayLayout.Override.AllowRowLayoutLabelSpanSizing = Infragistics.Win.Layout.GridBagLayoutAllowSpanSizing.AllowAll;
            this.VisitDataGrid2.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            appearance7.BackColor = System.Drawing.SystemColors.Window;
            this.VisitDataGrid2.DisplayLayout.Override.CardAreaAppearance = appearance7;
            appearance8.BorderColor = System.Drawing.Color.Silver;
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.Word;
            this.VisitDataGrid2.DisplayLayout.Override.CellAppearance = appearance8;
            this.VisitDataGrid2.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.VisitDataGrid2.DisplayLayout.Override.CellPadding = 0;
            this.VisitDataGrid2.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnExpand;
            appearance9.Image = ((object)(resources.GetObject("appearance9.Image")));
            this.VisitDataGrid2.DisplayLayout.Override.FilterClearButtonAppearance = appearance9;
            this.VisitDataGrid2.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowAndCell;
            this.VisitDataGrid2.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance10.BorderColor = System.Drawing.SystemColors.Window;
            this.VisitDataGrid2.DisplayLayout.Override.GroupByRowAppearance = appearance10;
            appearance11.TextHAlignAsString = "Left";
            this.VisitDataGrid2.DisplayLayout.Override.HeaderAppearance = appearance11;
            this.VisitDataGrid2.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.VisitDataGrid2.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance12.BackColor = System.Drawing.SystemColors.Window;
            appearance12.BorderColor = System.Drawing.Color.Silver;
            this.VisitDataGrid2.DisplayLayout.Override.RowAppearance = appearance12;
            this.VisitDataGrid2.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.VisitDataGrid2.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Sychronized;
            this.VisitDataGrid2.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.EntireRow;
            appearance13.BackColor = System.Drawing.Color.RoyalBlue;
            appearance13.BorderColor = System.Drawing.Color.Fuchsia;
            appearance13.BorderColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(128)))), ((int)(((byte)(255)))));
            appearance13.BorderColor3DBase = System.Drawing.Color.Fuchsia;
            appearance13.Cursor = System.Windows.Forms.Cursors.Hand;
            this.VisitDataGrid2.DisplayLayout.Override.SelectedRowAppearance = appearance13;
            this.VisitDataGrid2.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.VisitDataGrid2.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.VisitDataGrid2.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
            appearance14.BackColor = System.Drawing.SystemColors.ControlLight;
            this.VisitDataGrid2.DisplayLayout.Override.TemplateAddRowAppearance = appearance14;
            this.VisitDataGrid2.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.VisitDataGrid2.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.VisitDataGrid2.Location = new System.Drawing.Point(277, 62);
            this.VisitDataGrid2.Name = "VisitDataGrid2";
            this.VisitDataGrid2.Size = new System.Drawing.Size(395, 143);
            this.VisitDataGrid2.TabIndex = 47;
            this.VisitDataGrid2.Text = "ultraGrid1";
            this.VisitDataGrid2.Visible = false;
            this.VisitDataGrid2.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.VisitDataGrid2_AfterSelectChange);
            this.VisitDataGrid2.LostFocus += new System.EventHandler(this.VisitDataGrid2_LostFocus);
            // 
            // patientSearchGroupBox
            // 
            this.patientSearchGroupBox.Controls.Add(this.scheduleStatePanel);
            this.patientSearchGroupBox.Controls.Add(this.VisitDataGrid2);
            this.patientSearchGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.patientSearchGroupBox.Location = new System.Drawing.Point(0, 0);
            this.patientSearchGroupBox.Name = "patientSearchGroupBox";
            this.patientSearchGroupBox.Size = new System.Drawing.Size(1020, 245);
            this.patientSearchGroupBox.TabIndex = 39;
            this.patientSearchGroupBox.TabStop = false;
            this.patientSearchGroupBox.Text = "PatientSearch GroupBox";
            this.patientSearchGroupBox.Visible = false;
            // 
            // scheduleStatePanel
            // 
            this.scheduleStatePanel.Controls.Add(this.schedulingStateLabel);
            this.scheduleStatePanel.Location = new System.Drawing.Point(31, 77);
            this.scheduleStatePanel.Name = "scheduleStatePanel";
            this.scheduleStatePanel.Size = new System.Drawing.Size(200, 35);
            this.scheduleStatePanel.TabIndex = 49;
            // 
            // schedulingStateLabel
            // 
            this.schedulingStateLabel.AutoSize = true;
            this.schedulingStateLabel.Location = new System.Drawing.Point(3, 11);
            this.schedulingStateLabel.Name = "schedulingStateLabel";
            this.schedulingStateLabel.Size = new System.Drawing.Size(101, 13);
            this.schedulingStateLabel.TabIndex = 48;
            this.schedulingStateLabel.Text = "scheduleStateLabel";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel1);
            this.flowLayoutPanel1.Controls.Add(this.ok1);
            this.flowLayoutPanel1.Controls.Add(this.Arrive1);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 22);
            this.flowLayoutPanel1.MinimumSize = new System.Drawing.Size(250, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(1020, 29);
            this.flowLayoutPanel1.TabIndex = 49;
            // 
            // Arrive1
            // 
            this.Arrive1.AccessibleName = "UI.Scheduling.NewOrderSchedule.Buttons.Arrive";
            this.Arrive1.ActionSucceeded = true;
            this.Arrive1.AsyncSave = false;
            this.Arrive1.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.Arrive1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.Arrive1.DisplayText = "&Arrive";
            this.Arrive1.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("Arrive1.ExtraSaveArgs")));
            this.Arrive1.FitWidthToText = true;
            this.Arrive1.ForceSave = false;
            this.Arrive1.Location = new System.Drawing.Point(780, 3);
            this.Arrive1.Name = "Arrive1";
            this.Arrive1.ParentContextForm = this;
            this.Arrive1.ParentControl = this;
            this.Arrive1.Size = new System.Drawing.Size(75, 25);
            this.Arrive1.TabIndex = 1;
            this.Arrive1.WebServiceMethod = "studyScheduledNow2";
            this.Arrive1.PreAction += new System.EventHandler(this.Arrive1_PreAction);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.patientSearchGroupBox);
            this.splitContainer2.Panel2.Controls.Add(this.dwcStep1);
            this.splitContainer2.Panel2.Controls.Add(this.dwcStep2);
            this.splitContainer2.Size = new System.Drawing.Size(1020, 315);
            this.splitContainer2.SplitterDistance = 66;
            this.splitContainer2.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1020, 315);
            this.panel2.TabIndex = 0;
            // 
            // ContextAwareNewOrderSchedule
            // 
            this.AccessibleName = "UI.Scheduling.ScheduleOrder.OpenForm";
            this.ClientSize = new System.Drawing.Size(1020, 415);
            this.Controls.Add(this.panel2);
            this.Name = "ContextAwareNewOrderSchedule";
            this.Text = "ContextAwareSchedule";
            this.WebServiceMethod = "getOrderDetail";
            this.BeforeDataCommitted += new System.EventHandler(this.ContextAwareNewOrderSchedule_BeforeDataCommitted);
            this.Load += new System.EventHandler(this.ContextAwareNewOrderSchedule_Load);
            this.Shown += new System.EventHandler(this.ContextAwareNewOrderSchedule_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ContextAwareNewOrderSchedule_KeyUp);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.windowDockingArea3.ResumeLayout(false);
            this.pnlForPatientHistory.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.dockableWindow2.PerformLayout();
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VisitDataGrid2)).EndInit();
            this.patientSearchGroupBox.ResumeLayout(false);
            this.scheduleStatePanel.ResumeLayout(false);
            this.scheduleStatePanel.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Stamps the first order row as signed by the current user at the current time just before
        /// commit. The context container must already hold an order row.
        /// </summary>
        private void ContextAwareNewOrderSchedule_BeforeDataCommitted( object sender, EventArgs e )
        {
            decimal rid = UserContext.getInstance().resourceID_key;

            CurrentContext.DSC.orderDetail.ORDERS[ 0 ].SIGNED_BY_RESOURCE_ID_KEY = rid;
            CurrentContext.DSC.orderDetail.ORDERS[ 0 ].SIGNED_BY_DATE = DateTime.Now;
        }

        /// <summary>
        /// Enter in the ID box runs the lookup directly, with the lost-focus handler detached so
        /// the lookup is not repeated, then keeps focus in the box.
        /// </summary>
        private void txtPID_KeyUp( object sender, KeyEventArgs e )
        {
            Logger.Log( 100596 );
            if ( e.KeyCode == Keys.Return )
            {
                txtPID.LostFocus -= new System.EventHandler(this.txtPID_LostFocus);
                txtPID.LostFocus -= new System.EventHandler(this.txtPID_LostFocus);

                SearchForUserEnteredPID();
                txtPID.Focus();
            }
        }

        /// <summary>
        /// F4 anywhere on the form opens patient search, and the key press is suppressed so it goes
        /// no further.
        /// </summary>
        private void ContextAwareNewOrderSchedule_KeyUp( object sender, KeyEventArgs e )
        {
            if ( e.KeyCode == Keys.F4 )
            {
                ubtnPatientSearch_Click( null, new EventArgs() );
                e.SuppressKeyPress = true;
            }
        }
        /// <summary>
        /// Reports true while an action button's save is running, or when the current step has no
        /// calendar. Otherwise the first calendar found decides.
        /// </summary>
        private bool ValidationThreadsAreNotRunning()
        {
            if ( IsActionButtonClicked == true )
            {
                return true;
            }

            AppointmentCalendarCtr aptCtr = null;

            foreach ( Control ctr in ControlHelper.GetControls( CurrentStep ) )
            {
                if ( ctr is AppointmentCalendarCtr )
                {
                    aptCtr = (AppointmentCalendarCtr)ctr;
                    return aptCtr.ValidationIsNotRunning();
                }
            }

            return true;
        }

        /// <summary>
        /// Ignores the container argument: protocoling starts from no order, and the filter covers
        /// every modality until an order is loaded.
        /// </summary>
        public override void InitSchedulingSettingsState( DataSetContainer dsc = null )
        {
            base.InitSchedulingSettingsState( null );
            SchedulingSettingsState.InitProtocoling( null, this );
            SchedulingSettingsState.FilterMode = FilterModeEnum.allModalities;
            SchedulingSettingsState.ComputeListOfValidModalities( SchedulingSettingsState );
        }
        
        /// <summary>
        /// Once the form is shown, the history panes are hidden on step 1 and shown otherwise.
        /// </summary>
        private void ContextAwareNewOrderSchedule_Shown( object sender, EventArgs e )
        {
            if( dwcStep1.Visible )
            {
                ChangePatientHistoryIdentificationAndButtonsVisibility( false );
            }
            else
            {
                ChangePatientHistoryIdentificationAndButtonsVisibility( true );
            }
        }
        
        public bool GetPanesVisibilityState()
        {
            return mPatientHistoryControl.Visible;            
        }

        /// <summary>
        /// Stops the Save action before it calls the web service when any study duration is
        /// invalid.
        /// </summary>
        private void ok1_PreAction( object sender, EventArgs e )
        {
            if( AreStudiesWithValidDuration( sender, mDSC.spsDetail.SPS ) )
            {
                MessageBoxCS.Show( "At least one study duration (Minutes column) is invalid.\nTo schedule this study, select a different duration modifier.", "Invalid Duration" );
                ((WebServiceActionButton)sender).AbortAction();
            }
        }

        /// <summary>
        /// Applies the same duration guard as Save to Arrive.
        /// </summary>
        private void Arrive1_PreAction( object sender, EventArgs e )
        {
            if( AreStudiesWithValidDuration( sender, mDSC.spsDetail.SPS ) )
            {
                MessageBoxCS.Show( "At least one study duration (Minutes column) is invalid.\nTo schedule this study, select a different duration modifier.", "Invalid Duration" );
                ((WebServiceActionButton)sender).AbortAction();
            }
        }

        /// <summary>
        /// Returns true when at least one live study row has a set duration that is zero or less,
        /// or below MinimumStudyDuration. Rows without a duration are skipped. For example, with a
        /// minimum of 5, durations 10 and 3 give true. An empty table gives false.
        /// </summary>
        public static bool AreStudiesWithValidDuration( object sender, SPSDetail.SPSDataTable spsTable )
        {
            bool areStudiesWithValidDurationBool = false;

            foreach( SPSDetail.SPSRow SPSRow in spsTable.Rows )
            {
                if( SPSRow.RowState != DataRowState.Deleted && SPSRow.RowState != DataRowState.Detached )
                {
                    if( !SPSRow.IsDURATIONNull() && ( SPSRow.DURATION <= 0 || SPSRow.DURATION < GUIConfiguration.getInstance().MinimumStudyDuration ) )
                    {
                        areStudiesWithValidDurationBool = true;
                        break;
                    }
                }
            }

            return areStudiesWithValidDurationBool;
        }
    }
}
