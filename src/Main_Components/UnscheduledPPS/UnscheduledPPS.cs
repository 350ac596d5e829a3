/*
 * Lets the user reconcile unscheduled PPS records: the top grid lists unreconciled PPS rows, and
 * the lower area shows either pending orders or one patient's orders. The Link button and the
 * Create New Order/Visit button both read the selected PPS and call Reconcile. Reconcile assembles
 * patient, order, requested procedure, visit, PPS and SPS data into one DataSetContainer and
 * submits it through studyCreatedFromPPS. The Find Patient button's Text serves as the mode flag:
 * "Find Patient" means the pending-orders grid is in front, and any other text means a patient
 * search was opened and the patient-orders grid is in front. ultraButton1_Click reads that flag to
 * choose which grid supplies the order.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Infragistics.Win.Misc;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.Scheduling;
using Velneto.LandeTor.UI.Views;
using Velneto.LandeTor.UI.Main_Components.Patient_Search;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;


using Velneto.LandeTor.r2Common.Forms;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;


using CacheImplementation;
using Velneto.Mainc;


namespace Velneto.LandeTor.UI.Main_Components.UnscheduledPPS
{
    /// <summary>
    /// Summary description for UnscheduledPPS.
    /// </summary>
    public class UnscheduledPPS : RISForm
    {



        #region vars
        /// <summary>
        /// Borderless, non-top-level form that hosts the patient search control inside
        /// mSearchGroupBox; a new one is created on each Find Patient click.
        /// </summary>
        private RISForm mSearchForm;
        /// <summary>
        /// Obtained from PatientSearchManager on each Find Patient click; its PatientSelected and
        /// CancelClicked events are wired there and unwired in the handlers.
        /// </summary>
        private BasePatientSearchControl mSearchControl;
        private Infragistics.Win.Misc.UltraButton ultraButton1;
        private Infragistics.Win.Misc.UltraButton ultraButton2;
        /// <summary>
        /// Hidden by InitializeComponent; its Text doubles as the pending/patient mode flag read by
        /// ultraButton1_Click.
        /// </summary>
        private Infragistics.Win.Misc.UltraButton ubtnFindPatient;

        /// <summary>
        /// Container placed at (-2,150) over the lower grid area to hold the embedded search form.
        /// </summary>
        private GroupBox mSearchGroupBox;


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion vars


        public UnscheduledPPS()
        {
            Logger.Log(100817, "Loading Started:" + DateTime.Now.TimeOfDay);
  
            // gridPatientOrders1 and gridPendingOrders1 share the same location and size, so
            // z-order alone decides which one is visible; sending the patient grid back leaves
            // pending orders showing.
            InitializeComponent();

            NavBarTag="UnscheduledPPS";
            
            // These two zero-key loads are repeated after each Link click, and the unreconciled
            // one after each new order, so the lists reflect the reconciliation.
            gridPendingOrders1.loadGrid(decimal.Zero);
            gridPPSUnReconciled1.loadGrid(decimal.Zero);
            gridPatientOrders1.SendToBack();
            Logger.Log(100817, "Loading Finished:" + DateTime.Now.TimeOfDay);

        }

        /// <summary>
        /// Removes itself on the first layout pass, so AuthorizationManager.Register runs once per
        /// form instance; the cast skips senders that are not forms.
        /// </summary>
        void UnscheduledPPS_Layout(object sender, LayoutEventArgs e)
        {
            Form current = sender as Form;
            if (current != null)
            {
                current.Layout -= new LayoutEventHandler(UnscheduledPPS_Layout);
                AuthorizationManager.Register(current);
            }
        }

        #region search_stuff

        #region mSearch
        /// <summary>
        /// Uses the PERSON_KEY of the first PERSON row in the selected patient's details to fill
        /// the patient-orders grid. It unsubscribes so a later search is not handled twice, closes
        /// the hosted form and hides the search box behind the grid.
        /// </summary>
        private void mSearchControl_SearchDoubleClicked(object sender, DataSetContainer aDSC)
        {
            Logger.Log(100821);
            gridPatientOrders1.loadGrid(aDSC.patientDetail.PERSON[0].PERSON_KEY);
            gridPatientOrders1.BringToFront();
            mSearchControl.PatientSelected -= new Velneto.LandeTor.UI.Main_Components.Patient_Search.DataSetContainerDelegate(this.mSearchControl_SearchDoubleClicked);
            mSearchForm.Close();
            mSearchGroupBox.SendToBack();
        }

        /// <summary>
        /// Link button. It takes the PPS key and patient key from the first selected unreconciled
        /// row. A selected order row in the grid that is in front replaces the patient key and
        /// supplies the order key. Example: PPS row key 42 with patient 7, and a pending order
        /// selected with patient 9 and order 15, gives Reconcile(9, 15, 42). With no order
        /// selected, the order is zero, so Reconcile builds a new order.
        /// </summary>
        private void ultraButton1_Click(object sender, System.EventArgs e)
        {
            Logger.Log(100827);
            Cursor = Cursors.WaitCursor;
            if (gridPPSUnReconciled1.getGrid().Selected.Rows.Count > 0)
            {
                decimal orderID;

                decimal PPS_Key = System.Convert.ToDecimal(gridPPSUnReconciled1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName].Text);
                decimal patientPK = System.Convert.ToDecimal(gridPPSUnReconciled1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.PPSDetail.PPS.PATIENT_PERSON_KEYColumn.ColumnName].Text);
              
                // The button's Text is the only record of which lower grid is in front.
                if (ubtnFindPatient.Text == "Find Patient")
                {
                    if (gridPendingOrders1.getGrid().Selected.Rows.Count > 0)
                    {
                        patientPK = System.Convert.ToDecimal(gridPendingOrders1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.OrderDetail.ORDERS.PATIENT_PERSON_KEYColumn.ColumnName].Text);
                        orderID = System.Convert.ToDecimal(gridPendingOrders1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.OrderDetail.ORDERS.ORDER_KEYColumn.ColumnName].Text);
                        Reconcile(patientPK, orderID, PPS_Key);
                    }
                    else
                    {
                        // Pending mode with no order selected keeps the PPS row's own patient key.
                        Reconcile(patientPK, decimal.Zero, PPS_Key);
                    }
                }
                else
                {

                    if (gridPatientOrders1.getGrid().Selected.Rows.Count > 0)
                    {
                        patientPK = System.Convert.ToDecimal(gridPatientOrders1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.OrderDetail.ORDERS.PATIENT_PERSON_KEYColumn.ColumnName].Text);
                        orderID = System.Convert.ToDecimal(gridPatientOrders1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.OrderDetail.ORDERS.ORDER_KEYColumn.ColumnName].Text);
                        Reconcile(patientPK, orderID, PPS_Key);
                    }
                    else
                    {
                        // Patient mode with nothing selected passes zero for both patient and
                        // order.
                        Reconcile(decimal.Zero, decimal.Zero, PPS_Key);
                    }

                }
            }
            else
            {
                MessageBoxCS.Show(" Please select an unscheduled PPS before pressing this button.");
            }
            // The reload runs whether or not a PPS row was selected.
            gridPendingOrders1.loadGrid(decimal.Zero);
            gridPPSUnReconciled1.loadGrid(decimal.Zero);
            Cursor = Cursors.Default;

        }

        /// <summary>
        /// Creates a new order and visit for the PPS's own patient by passing a zero order key;
        /// only the unreconciled grid is reloaded afterwards.
        /// </summary>
        private void ultraButton2_Click(object sender, System.EventArgs e)
        {

            Logger.Log(100828);
            if (gridPPSUnReconciled1.getGrid().Selected.Rows.Count > 0)
            {
                decimal PPS_Key = System.Convert.ToDecimal(gridPPSUnReconciled1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.PPSDetail.PPS.PPS_KEYColumn.ColumnName].Text);
                decimal patientPK = System.Convert.ToDecimal(gridPPSUnReconciled1.getGrid().Selected.Rows[0].Cells[Datastore.DSDetails.PPSDetail.PPS.PATIENT_PERSON_KEYColumn.ColumnName].Text);
                Reconcile(patientPK, decimal.Zero, PPS_Key);
                gridPPSUnReconciled1.loadGrid(decimal.Zero);
            }
            else
            {
                MessageBoxCS.Show(" Please select an unscheduled PPS before pressing this button.");
            }


        }

        /// <summary>
        /// Zero aOrderID builds a new order with one ordered procedure item and a new visit;
        /// otherwise the stored order is used and visitDetail is null. Both paths add one requested
        /// procedure, one SPS row, and one SPS_ITEM per PPS_ITEM, then submit everything in a
        /// single studyCreatedFromPPS call.
        /// </summary>
        private void Reconcile(decimal aPatientPK, decimal aOrderID, decimal aPPS_KEY)
        {

            Logger.Log(100825);
            DataSetContainer thePatientOrderDSC = new Datastore.WebReference.DataSetContainer();
            thePatientOrderDSC = RISDataStore.getInstance().getPatientDetails(aPatientPK);

            OrderDetail orderDetail;
            // The new order gets the current user's resource key, the patient, the current section
            // code, the configured requested/signed status and the current time.
            if (aOrderID == decimal.Zero)
            {
                orderDetail = new OrderDetail();
                OrderDetail.ORDERSRow theNewOrder = orderDetail.ORDERS.NewORDERSRow();
                theNewOrder.REQUESTED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
                theNewOrder.PATIENT_PERSON_KEY = aPatientPK;
                theNewOrder.ORDERING_ORGANIZATION_KEY = SectionManager.Instance.SectionCode;
                theNewOrder.STATUS_KEY = ((SystemConfiguration)GUIConfiguration.getInstance()).RequestedSignedStatusKey;
                theNewOrder.REQUEST_DATETIME = System.DateTime.Now;
                orderDetail.ORDERS.AddORDERSRow(theNewOrder);
                DataTableHelper.SetDefaultValueFlag(theNewOrder, null, true);

                //we have no OPI
                //here we just new this up.. since code and such will be NULL
                OrderDetail.ORDERED_PROCEDURE_ITEMRow theNewOPI = orderDetail.ORDERED_PROCEDURE_ITEM.NewORDERED_PROCEDURE_ITEMRow();
                theNewOPI.RP_CODE_KEY = 9061;
                orderDetail.ORDERED_PROCEDURE_ITEM.AddORDERED_PROCEDURE_ITEMRow(theNewOPI);
                DataTableHelper.SetDefaultValueFlag(theNewOPI, null, true);
            }
            else
            {
                // The indexing further down requires this order detail to contain at least one
                // ordered procedure item.
                DataSetContainer theDSC = RISDataStore.getInstance().getOrderDetail(aOrderID);
                orderDetail = theDSC.orderDetail;
            }

            thePatientOrderDSC.orderDetail = orderDetail;

            SPSDetail spsDetail = new SPSDetail();
            //createing our REQ..
            SPSDetail.REQUESTED_PROCEDURERow theNewRP = spsDetail.REQUESTED_PROCEDURE.NewREQUESTED_PROCEDURERow();
            
            // The order's RP code is only a fallback. Example: the order item has RP code 100 and
            // the procedure code's default is 200, so the requested procedure gets 200; with a
            // null default it keeps 100.
            decimal order_ri_code = orderDetail.ORDERED_PROCEDURE_ITEM[0].RP_CODE_KEY;
            theNewRP.RP_CODE_KEY = order_ri_code;

            PPSDetail thePPSDetailDS = RISDataStore.getInstance().getPPSDetails(aPPS_KEY);
            //we need to set this RP Code_key to the default setting
            //for this Procedure_code..

            ProcedureCodes procedureCodes = new ProcedureCodes();
            RISDataStore.getInstance().loadLookupTable(procedureCodes);
            // Only the first PPS_ITEM's procedure code chooses the default RP and SPS codes.
            ProcedureCodes.PROCEDURE_CODERow thePCRow = procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(thePPSDetailDS.PPS_ITEM[0].PROCEDURE_CODE_KEY);
            if (!thePCRow.IsDEFAULT_RP_CODE_KEYNull())
            {
                theNewRP.RP_CODE_KEY = thePCRow.DEFAULT_RP_CODE_KEY;
            }


            theNewRP.PATIENT_PERSON_KEY = aPatientPK;
            spsDetail.REQUESTED_PROCEDURE.AddREQUESTED_PROCEDURERow(theNewRP);
            thePatientOrderDSC.spsDetail = spsDetail;

            //we have no visitDetail
            //we need to get a random 8 digig number for our FIN
            VisitDetail visitInfo = new VisitDetail();
            // A visit is created only together with a new order.
            if (aOrderID == decimal.Zero)
            {
                VisitDetail.VISITRow theNew_visit = visitInfo.VISIT.NewVISITRow();
                //must be unique..must be 8
               
                theNew_visit.VISIT_NUMBER = System.Convert.ToString(RandomNumber(10000000, 99999999)) + "^^^STICKWUZHERE";
                theNew_visit.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
                visitInfo.VISIT.AddVISITRow(theNew_visit);
            }
            else
            {
                visitInfo = null;
            }

            // For an existing order this assigns null.
            thePatientOrderDSC.visitDetail = visitInfo;
            
            thePatientOrderDSC.ppsDetail = thePPSDetailDS;



            //and then we new up our spsRow
            
            SPSDetail.SPSRow newSPSRow = spsDetail.SPS.NewSPSRow();
            newSPSRow.SCHEDULED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
            // Reads the ID from the requested procedure row added above, so the SPS refers to it
            // within the same dataset.
            newSPSRow.REQUESTED_PROCEDURE_ID = spsDetail.REQUESTED_PROCEDURE[0].REQUESTED_PROCEDURE_ID;
            // Modality and start time come from the first PPS row only.
            newSPSRow.MODALITY_KEY = thePPSDetailDS.PPS[0].MODALITY_KEY;
            newSPSRow.SPS_CODE_KEY = thePCRow.DEFAULT_SPS_CODE_KEY;
            newSPSRow.START_DATETIME = thePPSDetailDS.PPS[0].START_DATETIME;
            spsDetail.SPS.AddSPSRow(newSPSRow);

            // Copies the sequence and procedure code of each PPS_ITEM, in order, into a matching
            // SPS_ITEM.
            for (int iCounter = 0; iCounter < thePPSDetailDS.PPS_ITEM.Count; iCounter++)
            {

                SPSDetail.SPS_ITEMRow newSPS_ItemRow = spsDetail.SPS_ITEM.NewSPS_ITEMRow();
                newSPS_ItemRow.SEQUENCE_ID = thePPSDetailDS.PPS_ITEM[iCounter].SEQUENCE_ID;
                newSPS_ItemRow.PROCEDURE_CODE_KEY = thePPSDetailDS.PPS_ITEM[iCounter].PROCEDURE_CODE_KEY;

                spsDetail.SPS_ITEM.AddSPS_ITEMRow(newSPS_ItemRow);
            }

            thePatientOrderDSC.spsDetail = spsDetail;
            // The patient, order, SPS, visit and PPS details are all sent together in this one
            // call.
            RISDataStore.getInstance().studyCreatedFromPPS(thePatientOrderDSC);

        }


        /// <summary>
        /// Makes a new Random on each call and returns a value from min up to max minus one.
        /// </summary>
        public int RandomNumber(int min, int max)
        {
            Logger.Log(100823);
            Random random = new Random();
            return random.Next(min, max);
        }

        /// <summary>
        /// In "Find Patient" mode, switches to patient mode, brings the patient-orders grid forward
        /// and embeds a fresh search form in a new group box, then clears the form and wires its
        /// events. Otherwise it restores pending mode and reloads pending orders.
        /// </summary>
        private void ubtnFindPatient_Click(object sender, System.EventArgs e)
        {
            Logger.Log(100826);
            if (ubtnFindPatient.Text == "Find Patient")
            {
                ubtnFindPatient.Text = "All Pending";
                gridPatientOrders1.BringToFront();

                mSearchGroupBox = new GroupBox();
                Controls.Add(mSearchGroupBox);
                mSearchGroupBox.Location = new System.Drawing.Point(-2, 150);
                mSearchGroupBox.Text = "";
                mSearchGroupBox.BringToFront();

                mSearchControl = PatientSearchManager.Instance.getControl();
                mSearchForm = new RISForm();


                mSearchForm.Controls.Add(mSearchControl);
                mSearchForm.AcceptButton = mSearchControl.btnSearch;
                mSearchForm.AutoScaleMode = AutoScaleMode.None;
                mSearchControl.AutoScaleMode = AutoScaleMode.None;

                mSearchForm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                mSearchGroupBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                mSearchControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;

                mSearchForm.FormBorderStyle = FormBorderStyle.None;

                // A form must stop being top-level before it can be given a parent control;
                // WinForms throws when a top-level form is added as a child.
                mSearchForm.TopLevel = false;
                mSearchForm.Parent = mSearchGroupBox;
                mSearchForm.ShowInTaskbar = false;
                mSearchForm.ControlBox = false;
                // The box is as wide as the pending-orders grid and 34 pixels taller than it.
                mSearchGroupBox.Size = new System.Drawing.Size(gridPendingOrders1.Size.Width, gridPendingOrders1.Size.Height + 34);
                mSearchForm.Dock = DockStyle.Fill;
                mSearchControl.Dock = DockStyle.Fill;
                mSearchControl.CancelButton = true;


                mSearchForm.Show();

                mSearchControl.ClearSearchCriteria();
                mSearchControl.ClearResults();
                mSearchControl.PatientSelected += new Velneto.LandeTor.UI.Main_Components.Patient_Search.DataSetContainerDelegate(this.mSearchControl_SearchDoubleClicked);
                mSearchControl.CancelClicked += new EventHandler(this.mSearchControl_CancelClicked);
            }
            else
            {
                ubtnFindPatient.Text = "Find Patient";
                gridPatientOrders1.SendToBack();
                gridPendingOrders1.loadGrid(decimal.Zero);
            }
        }

        /// <summary>
        /// Unwires the cancel event, clears and disposes both the search control and its host form,
        /// and returns the view to pending mode by resetting the button Text.
        /// </summary>
        private void mSearchControl_CancelClicked(object sender, EventArgs eArgs)
        {
            Logger.Log(100820);
            //now i need to cancel my search
            mSearchControl.CancelClicked -= new EventHandler(this.mSearchControl_CancelClicked);
            mSearchControl.ClearResults();
            mSearchControl.ClearSearchCriteria();
            mSearchControl.Dispose();
            mSearchForm.Dispose();
            
            gridPatientOrders1.SendToBack();
            mSearchGroupBox.SendToBack();
            ubtnFindPatient.Text = "Find Patient";
          
        }
        #endregion mSearch

        #endregion

        #region private_controls
        private Velneto.LandeTor.UI.Main_Components.Scheduling.GridPPSReconcile gridPPSUnReconciled1;
        private Velneto.LandeTor.UI.Main_Components.Scheduling.GridPendingOrders gridPendingOrders1;
        private UltraButton ubtnFindPat;
        /// <summary>
        /// Shares the pending-orders grid's bounds; the search and toggle handlers switch between
        /// the two grids with BringToFront and SendToBack.
        /// </summary>
        private GridPatientOrders gridPatientOrders1;
        private GridPPSReconcile gridPPSUnReconcile1;
        #endregion private_controls


        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Logger.Log(100800);
            // Designer components are disposed only on an explicit dispose, not on finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion Dispose

        #region Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gridPPSUnReconciled1 = new Velneto.LandeTor.UI.Main_Components.Scheduling.GridPPSReconcile();
            this.gridPendingOrders1 = new Velneto.LandeTor.UI.Main_Components.Scheduling.GridPendingOrders();
            this.ultraButton1 = new Infragistics.Win.Misc.UltraButton();
            this.ultraButton2 = new Infragistics.Win.Misc.UltraButton();
            this.ubtnFindPatient = new Infragistics.Win.Misc.UltraButton();
            this.gridPatientOrders1 = new Velneto.LandeTor.UI.Main_Components.Scheduling.GridPatientOrders();
            this.ubtnFindPat = new Infragistics.Win.Misc.UltraButton();
            this.gridPPSUnReconcile1 = new Velneto.LandeTor.UI.Main_Components.Scheduling.GridPPSReconcile();
            this.SuspendLayout();
            // gridPPSUnReconciled1
            // 
            this.gridPPSUnReconciled1.AccessibleName = "UI.PPS.PPSReconcile.OpenForm";
            this.gridPPSUnReconciled1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPPSUnReconciled1.Location = new System.Drawing.Point(-2, 1);
            this.gridPPSUnReconciled1.Name = "gridPPSUnReconciled1";
            this.gridPPSUnReconciled1.Size = new System.Drawing.Size(754, 150);
            this.gridPPSUnReconciled1.TabIndex = 0;
            // 
            // gridPendingOrders1
            // 
            this.gridPendingOrders1.AccessibleName = "UI.PPS.PPSReconcile.OpenForm";
            this.gridPendingOrders1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPendingOrders1.Location = new System.Drawing.Point(-2, 186);
            this.gridPendingOrders1.Name = "gridPendingOrders1";
            this.gridPendingOrders1.Size = new System.Drawing.Size(754, 200);
            this.gridPendingOrders1.TabIndex = 1;
            // 
            // ultraButton1
            // 
            this.ultraButton1.AccessibleName = "UI.PPS.PPSReconcile.Buttons.Link";
            this.ultraButton1.Location = new System.Drawing.Point(94, 157);
            this.ultraButton1.Name = "ultraButton1";
            this.ultraButton1.Size = new System.Drawing.Size(75, 24);
            this.ultraButton1.TabIndex = 2;
            this.ultraButton1.Text = "Link";
            this.ultraButton1.Click += new System.EventHandler(this.ultraButton1_Click);
            // 
            // ultraButton2
            // 
            this.ultraButton2.AccessibleName = "UI.PPS.PPSReconcile.Buttons.NewOrder";
            this.ultraButton2.Location = new System.Drawing.Point(305, 157);
            this.ultraButton2.Name = "ultraButton2";
            this.ultraButton2.Size = new System.Drawing.Size(151, 24);
            this.ultraButton2.TabIndex = 3;
            this.ultraButton2.Text = "Create New Order/Visit";
            this.ultraButton2.Click += new System.EventHandler(this.ultraButton2_Click);
            // 
            // ubtnFindPatient
            // 
            this.ubtnFindPatient.AccessibleName = "UI.PPS.PPSReconcile.Buttons.FindPatient";
            this.ubtnFindPatient.Location = new System.Drawing.Point(640, 157);
            this.ubtnFindPatient.Name = "ubtnFindPatient";
            this.ubtnFindPatient.Size = new System.Drawing.Size(85, 24);
            this.ubtnFindPatient.TabIndex = 4;
            this.ubtnFindPatient.Text = "Find Patient";
            this.ubtnFindPatient.Visible = false;
            this.ubtnFindPatient.Click += new System.EventHandler(this.ubtnFindPatient_Click);
            // 
            // gridPatientOrders1
            // 
            this.gridPatientOrders1.AccessibleName = "UI.PPS.PPSReconcile.OpenForm";
            this.gridPatientOrders1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPatientOrders1.Location = new System.Drawing.Point(-2, 186);
            this.gridPatientOrders1.Name = "gridPatientOrders1";
            this.gridPatientOrders1.Size = new System.Drawing.Size(754, 200);
            this.gridPatientOrders1.TabIndex = 5;
            // 
            // ubtnFindPat
            // 
            this.ubtnFindPat.Location = new System.Drawing.Point(0, 0);
            this.ubtnFindPat.Name = "ubtnFindPat";
            this.ubtnFindPat.Size = new System.Drawing.Size(75, 23);
            this.ubtnFindPat.TabIndex = 0;
            // 
            // gridPPSUnReconcile1
            // 
            this.gridPPSUnReconcile1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPPSUnReconcile1.Location = new System.Drawing.Point(-2, 1);
            this.gridPPSUnReconcile1.Name = "gridPPSUnReconcile1";
            this.gridPPSUnReconcile1.Size = new System.Drawing.Size(754, 150);
            this.gridPPSUnReconcile1.TabIndex = 0;
            // 
            // UnscheduledPPS
            // 
            this.AccessibleName = "UI.PPS.PPSReconcile.OpenForm";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(755, 389);
            this.Controls.Add(this.ubtnFindPatient);
            this.Controls.Add(this.ultraButton2);
            this.Controls.Add(this.ultraButton1);
            this.Controls.Add(this.gridPPSUnReconciled1);
            this.Controls.Add(this.gridPendingOrders1);
            this.Controls.Add(this.gridPatientOrders1);
            this.MinimumSize = new System.Drawing.Size(745, 422);
            this.Name = "UnscheduledPPS";
            this.Tag = "Unshceduled PPS";
            this.Text = "Unscheduled PPS";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.UnscheduledPPS_Layout);
            this.ResumeLayout(false);

        }
        #endregion Designer Generated Code


    }
}
