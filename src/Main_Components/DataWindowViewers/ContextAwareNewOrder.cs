/*
 * Lets the user choose an existing patient, or create a new one, and then pick an existing visit
 * or a new visit, and builds an unsaved order that the data window container shows and the OK
 * button commits. A patient comes in through one of these paths: a typed ID (Enter key or leaving
 * txtPID, both ending in SearchForUserEnteredPID), the embedded search control's PatientSelected
 * and NewPatientSelected events, or the temporary-ID button. Each path fills the shared mDSC
 * container and then calls ubtnCreate_Click, which adds visit and order rows and hands the
 * container to DisplayDWC. SelectedVisit and PreSelectedVisit compare the visit picked in the
 * drop-down grid with the visit the current order was built for. Signature events change the OK
 * web method and stamp signer data just before commit.
 */
namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
	#region Using
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using Infragistics.Win.UltraWinGrid;
	using Velneto.LandeTor.Configuration;
	using Velneto.LandeTor.DataWindow.DataWindowBase;
	using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
	using AppointmentCalendar = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
	using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.StandardInput;
	using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
	using Velneto.LandeTor.Datastore;
	using Velneto.LandeTor.Datastore.WebReference;
	using Velneto.LandeTor.Lib.util;
	using Velneto.LandeTor.Logging;
	using Velneto.LandeTor.r2Common;
	using Velneto.LandeTor.r2Common.ControlIntercept;
	using Velneto.LandeTor.r2Common.Controls;
	using Velneto.LandeTor.r2Common.DataSetItems;
	using Velneto.LandeTor.r2Common.Event_Handlers;
	using Velneto.LandeTor.r2Common.Login;
	using Velneto.LandeTor.r2Common.RISShortcuts;
	using Velneto.LandeTor.r2Common.Utils;
	using Velneto.LandeTor.r2Common.Utils.BackgroundThreadAdapter;
	using Velneto.LandeTor.UI.Main_Components.Base;
	using Velneto.LandeTor.UI.Main_Components.Patient_Search;
	using Velneto.LandeTor.UI.Main_Components.PatientHistory;
	using Velneto.LandeTor.UI.Main_Components.WorkItems;
	using Velneto.LandeTor.UI.Properties;
	using Velneto.LandeTor.UI.Views;
	#endregion
    /// <summary>
	/// Allows you to create a new order for an existing patient, or to create
	/// both an order and a patient.
	/// </summary>
	public class ContextAwareNewOrder : ContextAwareForm
	{
        /// <summary>
        /// Form layout name ("NewOrder")
        /// </summary>
		public static readonly string FactoryIdentifier = "NewOrder";

        #region Fields

        /// <summary>
        /// Set to true only by SearchCriteriaDataSet2NewOrderDataSet when the search criteria
        /// supplied a person row. DisplayDWC then loads mDSC as it stands instead of building a new
        /// order. Nothing in this class sets it back to false.
        /// </summary>
        bool PrePopulatedDS = false;
		DataSet mVisitList = null;
		private RISForm mSearchForm;
		private BasePatientSearchControl mSearchControl;
		/// <summary>
		/// Holds the patient, visit, order and protocol tables of the order being built. Null means
		/// no patient is loaded; Initialize and cancelPatientIDClicked reset it to null, and
		/// ubtnCreate_Click treats null as a request to create a new patient from the typed ID.
		/// </summary>
		DataSetContainer mDSC = null;
		/// <summary>
		/// These three typed datasets are never filled here; the grid code reads table and column
		/// names from them so that keys such as VISIT_KEY and ORDER_KEY are not spelled out as
		/// string literals.
		/// </summary>
		VisitDetail vd = new VisitDetail();
		OrderDetail od = new OrderDetail();
		WorklistTable wl = new WorklistTable();
		/// <summary>
		/// When true, titles and the visit selection text say "Lab Order", and ok2_PreAction
		/// switches the save call to "labOrderCreated". No code in this class sets it.
		/// </summary>
		protected bool mIsNewLabOrder = false;
		/// <summary>
		/// -1 marks records that do not exist yet. Asking the data store for order -1 or worklist
		/// -1 returns empty tables, a PERSON_KEY of -1 is treated as an unsaved new patient, and a
		/// grid row with VISIT_KEY -1 is the "New Visit" row.
		/// </summary>
		private const decimal MinusOneDecimal = -1m;
		/// <summary>
		/// Callback returned by checkErrorsAndInokeBgThread in DisplayDWC. DisplayDWC runs it after
		/// the data has been loaded into the controls, and skips it when it is null.
		/// </summary>
		private HandleUpdateDataAfterAsync _handleUpdateDataAfterAsync = null;

        /// <summary>
        /// Visit key of the top-level grid row selected last, as read in
        /// VisitDataGrid2_AfterSelectChange; -1 is the "New Visit" row.
        /// </summary>
        private decimal SelectedVisit;
        /// <summary>
        /// Snapshot of SelectedVisit taken each time ubtnCreate_Click builds an order. It keeps its
        /// default of 0 until the first order is built, which is how VisitDataGrid2_LostFocus and
        /// SetCreateButtonStatus tell that no order exists yet.
        /// </summary>
        private decimal PreSelectedVisit;
        private string DefaultTabTitle;
        /// <summary>
        /// Save method of the OK button as set by the designer ("orderCreated").
        /// SignatureWebMethodChange restores it when a signature is no longer verified.
        /// </summary>
        private string mOKWebmethod;
        /// <summary>
        /// True while a patient is being loaded. SetCreateButtonStatus does nothing while it is
        /// set, so grid and combo events raised during loading do not start an extra
        /// ubtnCreate_Click.
        /// </summary>
        private bool mIsLoadingSummaryArea = false;
        /// <summary>
        /// Set by txtPID_LostFocus when focus left the ID box for the search or temporary-ID
        /// button. The click on either button then clears the flag and returns early, so the lookup
        /// started by losing focus is not followed by a second action from the same click.
        /// </summary>
        private bool ClickedFrompIDLostFocus = false;
		/// <summary>
		/// The form's AcceptButton is kept here while the visit grid popup is open, so that Enter
		/// selects a grid row instead of pressing the accept button. MakeVisitDataGrid2Visable puts
		/// it back when the popup closes.
		/// </summary>
		private IButtonControl DefaultAccept = null;

		#region Auto Generated fields
		private System.Windows.Forms.SplitContainer splitContainer2;
		private Infragistics.Win.Misc.UltraButton ubtnCreate;
		private System.Windows.Forms.Label lblDepartment;
		private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox cboDepartment;
		private Infragistics.Win.Misc.UltraButton ubtnPatientSearch;
		private System.Windows.Forms.Label label2;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer dataWindowContainer1;
		protected Velneto.LandeTor.UI.Main_Components.WorkItems.OK ok2;
		private Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel cancel2;
		private System.Windows.Forms.GroupBox patientSearchGroupBox;
		private System.Windows.Forms.GroupBox groupBox1;
		/// <summary>
		/// The visit data grid.
		/// </summary>
		public UltraGrid VisitDataGrid2;
		/// <summary>
		/// Read-only box showing the chosen visit. The designer wires its Click to
		/// btnVisitGridExpand_Click, so clicking it opens the grid just as the arrow button does.
		/// </summary>
		private MyTextBox txtVisitGridSelection;
		private System.Windows.Forms.Button btnVisitGridExpand;
		private System.Windows.Forms.Label label1;
        private Infragistics.Win.Misc.UltraGroupBox groupBox2;
        private System.Windows.Forms.Label lblOrder;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ToolTip toolTip1;
		private Infragistics.Win.Misc.UltraButton ubtnGenTempID;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.MaskedTextBox txtPID;
        protected System.Windows.Forms.SplitContainer splitContainer3;
        protected Velneto.LandeTor.UI.Main_Components.Base.SignatureControl signature1;
        private System.Windows.Forms.Label lblPendingRequest;
        #endregion

        #endregion

        #region Constructors

        #region Public Constructors
        ///<summary>
        /// This method is used creates no parameter ContextAwareNewOrder.
        ///</summary>
        ///<returns>
        /// Returns ContextAwareNewOrder form.
        ///</returns>
        public ContextAwareNewOrder()
		{
			Logger.Log(100592m, "Loading Started:" + DateTime.Now.TimeOfDay);
			// The designer must run first, because every statement below uses controls it creates.
			InitializeComponent();
			VisitDataGrid2.BringToFront();
			// The bottom panels of splitContainer1 (which holds the button flow panel) and
			// splitContainer3 start collapsed. AdjustButtonsLocationForPH later moves the buttons
			// into the docked bottom pane.
			splitContainer1.Panel2Collapsed = true;
            splitContainer3.Panel2Collapsed = true;
            // The patient history pane stays closed until history rows arrive;
            // SetPatientHistoryAndIdentificationVisibility reopens it.
            if (!ultraDockManager1.PaneFromControl(pnlForPatientHistory).Equals(null))
            {
                ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = true;
            }
           // Mask and prompt character come from configuration. Because the designer sets
           // TextMaskFormat to ExcludePromptAndLiterals, txtPID.Text holds only the characters the
           // user typed, and that text is what the lookups below compare and search for.
           txtPID.Mask = GUIConfiguration.getInstance().IDMaskFormat;
           txtPID.PromptChar = GUIConfiguration.getInstance().MaskPromptChar;
            txtPID.MouseDown += EventHandlers.MaskedTextBox_ClickHandler;
            toolTip1.SetToolTip(lblPendingRequest, GUIIntercept.ApplyTranslation("Pending Request"));

            NavBarTag = "Scheduling Mini Patient History";
			
			this.mLayoutName = "AddEditOrder";

            // The Create button is never shown to the user here; the code calls ubtnCreate_Click
            // directly whenever an order has to be built.
            this.ubtnCreate.Enabled = this.ubtnCreate.Visible = false;

			// The department combo lists the level-2 rows of the organisation structure. Relations
			// are cleared before the merge and only the ORG_STRUCTURE table is bound.
			OrganizationStructure org = new OrganizationStructure();
            org.Relations.Clear();
            org.Merge(OrgStructureHelper.GetRowsAtLevel(2));

			cboDepartment.DataSource = org.ORG_STRUCTURE;
			cboDepartment.DisplayMember = org.ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName;
			cboDepartment.ValueMember = org.ORG_STRUCTURE.ORG_STRUCTURE_KEYColumn.ColumnName;

			#region Default Department is the parent of current Section
			// The department preselected is the parent of the current section. Its key goes into
			// ORG_STRUCTURE_KEY of each new order, and because the designer hides the combo, this
			// default is the value new orders get.
			decimal sectionKey = Velneto.Mainc.SectionManager.Instance.SectionCode;
			decimal depatmenstPK = OrgStructureHelper.GetParentKey(sectionKey);
			cboDepartment.SelectedValue = depatmenstPK;
			#endregion

			// The designer title ("New Order") is kept so that LoadPatientSummaryArea and the
			// reset paths can restore it when no patient is loaded.
			DefaultTabTitle = Text;
            txtVisitGridSelection.TabStop = false;

            Logger.Log(100592m, "Loading Finished:" + DateTime.Now.TimeOfDay);
            this.VisitDataGrid2.KeyDown += new KeyEventHandler(VisitDataGrid2_KeyDown);
            // The BeforeDataCommitted handler writes the signer and signing time into the order
            // just before it is saved.
            EventHelper.RegisterEvent(this, "BeforeDataCommitted", new EventHandler(ContextAwareNewOrder_BeforeDataCommitted));
            Logger.Log(100592m, "Loading Finished:" + DateTime.Now.TimeOfDay);

			toolTip1.SetToolTip(ubtnGenTempID, "Generate Temporary Patient ID");
			toolTip1.SetToolTip(ubtnPatientSearch, "Patient Search");

            this.mPatientHistoryControl.HideExtraBands = true;
            this.mPatientHistoryControl.PatientHistoryWorklistRetriveFinishedEvent += new PatientHistoryWorklistRetriveFinished(patientHistory1_PatientHistoryWorklistRetriveFinishedEvent);
            // Read after InitializeComponent so that the field holds the designer value and not
            // one set later by signature handling.
            this.mOKWebmethod = ok2.WebServiceMethod;
            EventHelper.RegisterEvent(signature1, "SignatureVerifiedChanged", new EventHandler(SignatureWebMethodChange));
            // PreAction runs before the OK button saves. It sets the creating user and, for lab
            // orders, the save method.
            ok2.PreAction += ok2_PreAction;
            BuildShortcutsDictionary();
		}


        /// <summary>
        /// Maps shortcut actions to the controls that handle them. All four patient-history
        /// navigation actions go to the same history control, and the first-field and last-field
        /// actions go to the data window container.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistory_First] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistory_Last] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistory_Next] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.PatientHistory_Previous] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DataWindow_Tabs] = ultraDockManager1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DataWindow_FirstField] = dataWindowContainer1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.DataWindow_LastField] = dataWindowContainer1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NewOrder_GenPatID] = ubtnGenTempID;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Closing_Cancel] = cancel2;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Closing_OK] = ok2;
        }

        #endregion

        #endregion

        /// <summary>
        /// Hooks ctr_Enter to the Enter and Click events of every control on the containing form,
        /// so that touching any other control closes the visit popup. btnVisitGridExpand_Click
        /// calls this each time it runs.
        /// </summary>
        private void ListenForWhenToCloseVisitPopup()
        {
            foreach (Control ctrl in ControlHelper.GetControls(this.FindForm()))
            {
                EventHelper.RegisterEvent(ctrl, "Enter", new EventHandler(ctr_Enter));
                EventHelper.RegisterEvent(ctrl, "Click", new EventHandler(ctr_Enter));
            }
        }

        /// <summary>
        /// Closes the visit popup through the full lost-focus logic when a control other than the
        /// grid, its arrow button or its selection box is entered or clicked. The logic includes
        /// the confirmation and the order rebuild.
        /// </summary>
        private void ctr_Enter(object sender, EventArgs e)
        {
            if (VisitDataGrid2.Visible && sender != VisitDataGrid2 && sender != btnVisitGridExpand && sender != txtVisitGridSelection)
            {
                VisitDataGrid2_LostFocus(VisitDataGrid2, null);
            }
        }
        
        /// <summary>
        /// This method is used to display the PatientInfo and Hide buttons if
        /// PatientInfo is Present, if not the buttons and PatientInfo window will
        /// Remain Hidden.
        /// </summary>
        public override void AdjustButtonsLocationForPH()
        {
            // Shows the bottom pane, makes it one pixel taller than the button flow panel, and
            // moves the flow panel into it filled. Example: with the designer height of 31 the
            // pane becomes 32 high.
            SetBottomButtonsVisibility(true);
            ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size = new System.Drawing.Size(ultraDockManager1.PaneFromControl(pnlBottomButtons).DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);
            pnlBottomButtons.Controls.Add(flowLayoutPanel1);
            flowLayoutPanel1.Dock = DockStyle.Fill;
        }

        /// <summary>
        /// Stamps the logged-in user as creator on order row 0, which ubtnCreate_Click always adds.
        /// Reloading just that field mapping makes the data window show the value that will be
        /// saved.
        /// </summary>
        private void ok2_PreAction(object sender, EventArgs e)
        {
            //Set the ResourceID_key of the order to the User ID who is logged in
            CurrentContext.DSC.orderDetail.ORDERS[0].CREATED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
            FieldMapping f = new FieldMapping("OrderDetail", "ORDERS", "CREATED_BY_RESOURCE_ID_KEY");
            List<FieldMapping> fields_to_load = new List<FieldMapping>() { f };
            DWContainer cont = ControlHelper.FindDWC(dataWindowContainer1);
            //Reload the mapped field in the data window
            cont.LoadControls(fields_to_load);

            // Lab orders are saved through a different web method. This is set at the last moment,
            // after any change made by signature handling.
            if (mIsNewLabOrder)
            {
                ok2.WebServiceMethod = "labOrderCreated";
            }
        }

        /// <summary>
        /// This form never reports a match, whatever the criteria, so a shell request never reuses
        /// an open instance.
        /// </summary>
        public override bool MatchesRISShellRequest(object aCompareCriteria, RISContext aContext)
		{
			return false;
		}

		/// <summary>
		/// Runs only when the incoming context carries a patient ID. The ID is copied into txtPID
		/// before CurrentContext is replaced with an empty one, and then goes through the same
		/// lookup as pressing Enter in the ID box.
		/// </summary>
		public override void getData()
		{
			if (CurrentContext.PatientID != null && CurrentContext.PatientID != "")
			{
				base.getData();
				
				this.ActiveControl = flowLayoutPanel1;
				txtPID.Text = CurrentContext.PatientID;
				CurrentContext = new RISContext();
				SearchForUserEnteredPID();
			}
		}

		/// <summary>
		/// When the history worklist has been fetched, the history is loaded and both history panes
		/// are shown only if at least one row came back.
		/// </summary>
		private void patientHistory1_PatientHistoryWorklistRetriveFinishedEvent(object sender, EventArgs e)
		{
			mPatientHistoryControl.ExternalLoadPatientHistory();
			if (mPatientHistoryControl.GetRowCount() > 0)
			{
                SetPatientHistoryAndIdentificationVisibility(true);
			}
			else
			{
                SetPatientHistoryAndIdentificationVisibility(false);
			}
		}

		/// <summary>
		/// Enter in the grid commits the highlighted row just as a selection change does, and
		/// Handled stops the key from also reaching the form's accept button.
		/// </summary>
		private void VisitDataGrid2_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				e.Handled = true;
				this.VisitDataGrid2_AfterSelectChange(sender, null);
			}
		}

		private void VisitDataGrid2_Click(object sender, EventArgs e)
		{
		}

		private void cboPID_SelectionChangeCommitted(object sender, EventArgs e)
		{
			Logger.Log(100597m);
		}

		/// <summary>
		/// Builds the two-band visit grid for a stored patient: band 0 has one row per visit, band
		/// 1 has that visit's orders. The method then sizes and centres the popup, adds a "New
		/// Visit" row, selects the first row and sets the arrow button state.
		/// </summary>
		private void PopulatePatientVisitOrderData(decimal PatientPK)
		{
			lblPendingRequest.Visible = false;
			// Populate the list with every Visit created.
            DataSet visitList = RISDataStore.getInstance().getVisitListByPatientKey(PatientPK);

			// Populate the list with every Order created.
            DataSet orderList = RISDataStore.getInstance().getPatientVisitOrderList(PatientPK);

            // The extra "New" row has a null VISIT_KEY, so the loop below skips it; it stays only
            // in mVisitList.
            DataRow newVisit = visitList.Tables["SITE_VISITLIST"].NewRow();
			newVisit[mDSC.visitDetail.VISIT.VISIT_NUMBERColumn.ColumnName] = GUIIntercept.ApplyTranslation("New");
			visitList.Tables["SITE_VISITLIST"].Rows.Add(newVisit);

			mVisitList = visitList;
			DataRow newRow;
            // worklistVisits collects the visit keys that already have a row in the order list.
            // Each visit missing there gets a placeholder row with ORDER_KEY -1 and STATUS_KEY 0,
            // labelled with its visit number. Example: visits 10 and 11, order rows only for 10,
            // gives one placeholder for 11.
            List<decimal> worklistVisits = new List<decimal>();
			foreach (DataRow dr in orderList.Tables[0].Rows)
				worklistVisits.Add((decimal)dr[wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName]);

			for (int i = 0; i < visitList.Tables["SITE_VISITLIST"].Rows.Count; i++)
			{
                if (!visitList.Tables["SITE_VISITLIST"].Rows[i].IsNull(vd.VISIT.VISIT_KEYColumn.ColumnName))
                {
                    if (!worklistVisits.Contains((decimal)visitList.Tables["SITE_VISITLIST"].Rows[i][vd.VISIT.VISIT_KEYColumn.ColumnName]))
                    {
                        newRow = orderList.Tables[0].NewRow();
                        newRow["DESCRIPTION"] = visitList.Tables["SITE_VISITLIST"].Rows[i][vd.VISIT.VISIT_NUMBERColumn.ColumnName];
                        newRow[wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName] = -1;
                        newRow[wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName] = visitList.Tables["SITE_VISITLIST"].Rows[i][vd.VISIT.VISIT_KEYColumn.ColumnName];
                        newRow[wl.SITE_WORKLIST.PATIENT_PERSON_KEYColumn.ColumnName] = PatientPK;
                        newRow[wl.SITE_WORKLIST.STATUS_KEYColumn.ColumnName] = 0;
                        orderList.Tables[0].Rows.Add(newRow);
                    }
                }
			}
            VisitDataGrid2.DataSource = orderList;
			// The ManualSort column is unbound and defaults to 0. Any exception from adding it is
			// swallowed, and the code below then uses the column by key.
			try
			{
				VisitDataGrid2.DisplayLayout.Bands[0].Columns.Add("ManualSort");
				VisitDataGrid2.DisplayLayout.Bands[0].Columns["ManualSort"].DefaultCellValue = 0;
			}
			catch {}

			// Only DESCRIPTION stays visible in band 0 and only ORDER_DESC in band 1, compared
			// case-insensitively. Bands[1] exists only when the order list dataset relates its
			// tables.
			for (int i = 0; i <= VisitDataGrid2.DisplayLayout.Bands[0].Columns.Count - 1; i++)
			{
				// Hide all columns except description
				if (VisitDataGrid2.DisplayLayout.Bands[0].Columns[i].Key.ToUpper() != "DESCRIPTION")
					VisitDataGrid2.DisplayLayout.Bands[0].Columns[i].Hidden = true;
			}

			for (int i = 0; i <= VisitDataGrid2.DisplayLayout.Bands[1].Columns.Count - 1; i++)
			{
				// Hide all columns except description
				if (VisitDataGrid2.DisplayLayout.Bands[1].Columns[i].Key.ToUpper() != "ORDER_DESC")
					VisitDataGrid2.DisplayLayout.Bands[1].Columns[i].Hidden = true;
			}
            VisitDataGrid2.DisplayLayout.Bands[0].ColHeadersVisible = false;
            VisitDataGrid2.DisplayLayout.Bands[1].ColHeadersVisible = false;

			// targetDesc ends up as the longest visit or order description, and is measured below
			// to size the popup.
			string targetDesc = "";
			string myDesc = "";
            foreach (UltraGridRow tmpRow in VisitDataGrid2.Rows)
			{
				myDesc = tmpRow.Cells["DESCRIPTION"].Value.ToString();
				if (targetDesc.Length < myDesc.Length)
					targetDesc = myDesc;
                // Placeholder visits (ORDER_KEY empty or -1) get ManualSort 1 while visits with
                // real orders keep 0. The ascending sort added below therefore lists visits with
                // orders first, then placeholders and the "New Visit" row.
                if (tmpRow.Cells[wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName].Value.ToString() == "" || (decimal)tmpRow.Cells[wl.SITE_WORKLIST.ORDER_KEYColumn.ColumnName].Value == -1) 
                    tmpRow.Cells["ManualSort"].Value = 1;
				foreach (UltraGridRow dr in tmpRow.ChildBands[0].Rows)
				{
					myDesc = dr.Cells["ORDER_DESC"].Value.ToString();
					if (targetDesc.Length < myDesc.Length)
						targetDesc = myDesc;
                    // An order counts as a pending request when its ISUNSCHEDULED cell is "Y", or,
                    // when the table has no such column, when its status equals the configured
                    // requested-signed status. The order and its visit turn red and the pending
                    // icon is shown.
                    if (orderList.Tables[od.ORDERS.TableName.ToString()].Columns.Contains("ISUNSCHEDULED"))
					{
						if (dr.Cells["ISUNSCHEDULED"].Text == "Y")
						{
							lblPendingRequest.Visible = true;
							dr.ParentRow.Appearance.ForeColor = Color.Red;
							dr.Appearance.ForeColor = Color.Red;
						}
					}
					else
					{
						if (dr.Cells[od.ORDERS.STATUS_KEYColumn.ColumnName].Text == GUIConfiguration.getInstance().RequestedSignedStatusKey.ToString())
						{
							lblPendingRequest.Visible = true;
							dr.ParentRow.Appearance.ForeColor = Color.Red;
							dr.Appearance.ForeColor = Color.Red;
						}									
					}
				}
			}
            VisitDataGrid2.Rows.CollapseAll(true);
			// The popup width is the longest text plus 50 pixels, raised to 485 when under 480 and
			// held to 20 pixels less than the form when wider than it. X shifts left by half the
			// extra width so the popup stays centred as a 485-wide grid at 269 would. Example:
			// text 600 wide gives width 650 and X = 269 - 165 / 2 = 187.
			Graphics g = CreateGraphics();
			decimal width = (decimal)g.MeasureString(targetDesc, VisitDataGrid2.Font).Width + 50;

			if (width < 480)
				width = 485;
			else if (width > this.Width)
				width = this.Width - 20;

			VisitDataGrid2.Location = new Point(269 - ((int)width - 485) / 2, VisitDataGrid2.Location.Y);
			VisitDataGrid2.Size = new Size((int)width, VisitDataGrid2.Size.Height);

			// The "New Visit" row is added through the grid: VISIT_KEY -1, person key "0", a
			// default DateTime as creation date, and ManualSort 1 so that it sorts after the
			// visits with orders.
			UltraGridRow newrow = VisitDataGrid2.Rows.Band.AddNew();
			newrow.Cells["DESCRIPTION"].Value = GUIIntercept.ApplyTranslation("New Visit");
			newrow.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value = "0";
			newrow.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value = -1;
			newrow.Cells[vd.VISIT.CREATED_ON_DATEColumn.ColumnName].Value = new DateTime();
            newrow.Cells["ManualSort"].Value = 1;
            VisitDataGrid2.DisplayLayout.Bands[0].SortedColumns.Add("ManualSort", true);

			// After sorting, row 0 is the first visit with orders, or the first placeholder or
			// "New Visit" row when there are none. The selection handler is called directly so
			// that SelectedVisit and the selection text follow the row.
			VisitDataGrid2.Rows[0].Selected = true;
			VisitDataGrid2.Rows[0].Activate();

			VisitDataGrid2_AfterSelectChange(null, null);

            // The arrow that opens the popup is enabled only when the order list table has rows.
            if (orderList.Tables[0].Rows.Count > 0)
			{
				this.btnVisitGridExpand.Enabled = true;
				this.btnVisitGridExpand.BackgroundImage = Resources.dropdown;
			}
			else
			{
				this.btnVisitGridExpand.Enabled = false;
				this.btnVisitGridExpand.BackgroundImage = Resources.dropdown_disabled;
			}
			mPatientHistoryControl.ExternalLoadPatientHistory();
		}

		/// <summary>
		/// Sets the grid up for a patient with no stored visits: an empty list from key -1 with a
		/// single "New Visit" row. Columns are hidden by position, as many as the worklist table
		/// has, and the arrow stays disabled because there is nothing else to pick.
		/// </summary>
		private void PopulateNewVisitOrder()
		{
            DataSet orderList = RISDataStore.getInstance().getPatientVisitOrderList(-1);
			VisitDataGrid2.DataSource = orderList;

			for (int i = 0; i <= wl.Tables[0].Columns.Count - 1; i++)
				VisitDataGrid2.DisplayLayout.Bands[0].Columns[i].Hidden = true;

            VisitDataGrid2.DisplayLayout.Bands[0].ColHeadersVisible = false;

			UltraGridRow newrow = VisitDataGrid2.Rows.Band.AddNew();
			newrow.Cells["DESCRIPTION"].Value = GUIIntercept.ApplyTranslation("New Visit");
			newrow.Cells[vd.VISIT.PATIENT_PERSON_KEYColumn.ColumnName].Value = "0";
			newrow.Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value = -1;

			txtVisitGridSelection.Text = GUIIntercept.ApplyTranslation("New Visit: New Order");
			btnVisitGridExpand.Enabled = false;
			btnVisitGridExpand.BackgroundImage = Resources.dropdown_disabled;
            if (mPatientHistoryControl.GetRowCount() > 0)
            {
                SetPatientHistoryAndIdentificationVisibility(true);
            }
            else
            {
                SetPatientHistoryAndIdentificationVisibility(false);
            }
		}

        /// <summary>
        /// Showing opens both the history and the identification panes, but closes the
        /// identification pane again when configuration turns the identification data window off.
        /// Hiding closes both.
        /// </summary>
        public virtual void SetPatientHistoryAndIdentificationVisibility(bool MakeVisiable)
        {
            if (MakeVisiable)
            {
                mPatientHistoryControl.Visible = true;
                if (!ultraDockManager1.PaneFromControl(pnlForPatientHistory).Equals(null))
                {
                    ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = false;
                }
                if (!ultraDockManager1.PaneFromControl(pnlPatientIdentification).Equals(null))
                {
                    ultraDockManager1.PaneFromControl(pnlPatientIdentification).Closed = false;
                    if (!GUIConfiguration.getInstance().UsePatientIdentificationDataWindow)
                    {
                        ultraDockManager1.PaneFromControl(pnlPatientIdentification).Closed = true;
                    }
                }
            }
            else
            {
                mPatientHistoryControl.Visible = false;
                if (!ultraDockManager1.PaneFromControl(pnlForPatientHistory).Equals(null))
                {
                    ultraDockManager1.PaneFromControl(pnlForPatientHistory).Closed = true;
                }
                if (!ultraDockManager1.PaneFromControl(pnlPatientIdentification).Equals(null))
                {
                    ultraDockManager1.PaneFromControl(pnlPatientIdentification).Closed = true;
                }
            }
        }

        /// <summary>
        /// This function is used to Set the visiblity of buttons.
        /// </summary>
        /// <param name="isVisible"></param>
        public void SetBottomButtonsVisibility(bool isVisible)
        {
            // Opens or closes the bottom pane and shows or hides the button panel along with it,
            // then restores the minimum pane height.
            if (!ultraDockManager1.PaneFromControl(pnlBottomButtons).Equals(null))
            {
                ultraDockManager1.PaneFromControl(pnlBottomButtons).Closed = (!isVisible);
                flowLayoutPanel1.Visible = isVisible;
            }
            KeepPanelMinSize();
        }

        /// <summary>
        /// Keeps the open bottom dock pane at least as tall as the button panel, so the buttons
        /// are not clipped when the pane is shown again.
        /// </summary>
        private void KeepPanelMinSize()
        {
            Infragistics.Win.UltraWinDock.DockableControlPane pane = ultraDockManager1.PaneFromControl(pnlBottomButtons);
            // Resizes only an open pane that has a dock area and is shorter than the panel plus
            // one. Example: an area 20 high with a panel 31 high becomes 32.
            if (pane != null && !pane.Closed && pane.DockAreaPane != null && pane.DockAreaPane.Size.Height < flowLayoutPanel1.Height + 1)
            {
                pane.DockAreaPane.Size = new System.Drawing.Size(pane.DockAreaPane.Size.Width, flowLayoutPanel1.Height + 1);
            }
        }

		/// <summary>
		/// The container passed in is thrown away; only the effect of SaveNoValidation on the data
		/// window controls is wanted before new data is loaded.
		/// </summary>
		private void SaveCurrentDWCRowStates()
		{
			DataSetContainer dsc = new DataSetContainer();
			dataWindowContainer1.SaveNoValidation(dsc);
		}

		private void ugbDW_ControlRemoved(object sender, ControlEventArgs e)
		{
		}

		/// <summary>
		/// Returns the form to its empty state: no ID, no container, default title, lower panel
		/// collapsed, no changes. Every control except txtPID gets ctr_TextChanged, so typing a
		/// patient ID does not mark the order as changed.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			txtPID.Text = "";
			mDSC = null;
			LoadPatientSummaryArea();
			ubtnCreate.Visible = false;
			splitContainer2.Panel2Collapsed = true;
			dataWindowContainer1.HasChanges = false;
            foreach (Control ctrl in ControlHelper.GetControls(this))
			{
                if (ctrl != txtPID)
					EventHelper.RegisterEvent(ctrl, "TextChanged", new EventHandler(ctr_TextChanged));
			}
            // Without automatic ID generation the temporary-ID button is hidden.
            if (!GUIConfiguration.getInstance().AutoGeneratePatientID)
                ubtnGenTempID.Visible = false;
		}
		///<summary>
        ///Executed on Text Change Event
        ///</summary>
		private void ctr_TextChanged(object sender, EventArgs e)
		{
			// Marks the order as changed on the first text edit, except while SaveIsNA is set,
			// which the patient search sets while it is open.
			if (!dataWindowContainer1.HasChanges && !SaveIsNA)
			{
				dataWindowContainer1.HasChanges = true;
			}
		}
		/// <summary>
		/// Disables the visit arrow when no patient or no grid data is loaded, and also when
		/// checking that throws.
		/// </summary>
		private void ContextAwareNewOrder_Load(object sender, EventArgs e)
		{
			Logger.Log(100594m);
			try
			{
				if (mDSC == null || VisitDataGrid2.DataSource == null)
				{
					this.btnVisitGridExpand.Enabled = false;
					this.btnVisitGridExpand.BackgroundImage = Resources.dropdown_disabled;
				}
			}
			catch
			{
				this.btnVisitGridExpand.Enabled = false;
				this.btnVisitGridExpand.BackgroundImage = Resources.dropdown_disabled;
			}

			// The title is replaced by its translation and the caret starts in the ID box.
			this.Text = GUIIntercept.ApplyTranslation("New Order");
			this.txtPID.Focus();
		}

        /// <summary>
        /// Displays the DataWindowContainer.
        /// </summary>
        private void DisplayDWC()
		{
			// Brings the data window in front of the search area and rebuilds the shortcut list
			// for its new controls. Then it loads mDSC into the controls and publishes mDSC to the
			// form context and the shell context.
			Logger.Log(100595m);
			dataWindowContainer1.BringToFront();
			patientSearchGroupBox.SendToBack();
			ok2.Enabled = true;
			dataWindowContainer1.ClearDWControls();
			ControlsWithShortCutKeys = null;
			buildControlsWithShortcutKeysList();

            // The background-thread hook is prepared before loading, and the callback it returns
            // runs only after the data is in the controls.
            if (mBackgroundThreadName != String.Empty)
            {
                _handleUpdateDataAfterAsync = ControlHelper.checkErrorsAndInokeBgThread(this, mDSC, mBackgroundThreadName);
            }

			if (PrePopulatedDS)
			{
				// This prevent dirty modified rows to be loaded.
				SaveCurrentDWCRowStates();	
				mLoadables.loadData(mDSC);
			}
			else
			{
				// With no container and no prepopulated data, this delegates to ubtnCreate_Click,
				// which builds mDSC and calls back into this method.
				if (mDSC == null)
					ubtnCreate_Click(this, null);
				else
				{
					SaveCurrentDWCRowStates();
					mLoadables.loadData(mDSC);
				}
			}

			// The order is marked as changed right after loading, so the form counts a freshly
			// built order as unsaved.
			dataWindowContainer1.Visible = true;
			dataWindowContainer1.HasChanges = true;
            SetBottomButtonsVisibility(true);
            CurrentContext.DSC = mDSC;
			// A missing shell context is created first so that the shell and this form both point
			// at the same container.
			if (RISShellView.getInstance().CurrentContext == null)
			{
				RISShellView.getInstance().CurrentContext = new RISContext();
				RISShellView.getInstance().CurrentContext.DSC = mDSC;
			}
			RISShellView.getInstance().CurrentContext.DSC = mDSC;

            if (_handleUpdateDataAfterAsync != null)
            {
                _handleUpdateDataAfterAsync();
            }
            LoadAndRegisterPatientIdentificationToChanges();
		}

		/// <summary>
		/// Sets the tab title. It starts from the default, and with a person row becomes "New Order
		/// for {0}" (or the lab wording). The name part depends on configuration: the formatted ID
		/// alone, "LAST, FIRST", or "LAST, FIRST" plus the ID separator and formatted ID. When no
		/// ID rows exist, the ID-based choices fall back to the name.
		/// </summary>
		private void LoadPatientSummaryArea()
		{
			Text = DefaultTabTitle;
			if (mDSC != null && mDSC.patientDetail.PERSON.Count > 0)
			{
                
				string msg = mIsNewLabOrder ? GUIIntercept.ApplyTranslation("New Lab Order for {0}") : GUIIntercept.ApplyTranslation("New Order for {0}");
                string patientFullName;
                SystemConfiguration.TabsTitleContentType patientName = GUIConfiguration.getInstance().TabsTitleContent;
                if (patientName == SystemConfiguration.TabsTitleContentType.PatientId && mDSC.patientDetail.PATIENT_ID_LIST.Count > 0)
                {
                    patientFullName = RISContext.PatientIdByPattern(mDSC.patientDetail.PATIENT_ID_LIST[0].PATIENT_ID);
                }
                else
                {
                    patientFullName = mDSC.patientDetail.PERSON[0].LAST_NAME;
                    if (!mDSC.patientDetail.PERSON[0].IsFIRST_NAMENull())
                    {
                        patientFullName = patientFullName + ", " + mDSC.patientDetail.PERSON[0].FIRST_NAME;
                    }
                    if (patientName == SystemConfiguration.TabsTitleContentType.NameWithPatientId && mDSC.patientDetail.PATIENT_ID_LIST.Count > 0)
                    {
                        patientFullName = patientFullName + RISContext.PatientIdSeparator + RISContext.PatientIdByPattern(mDSC.patientDetail.PATIENT_ID_LIST[0].PATIENT_ID);
                    }
                }
                this.Text = string.Format(msg, patientFullName);
            }
		}

		/// <summary>
		/// Enables or disables every direct child of the upper panel. The patient group box is one
		/// of them, so its ID box and buttons follow it. Focus returns to the ID box only when
		/// enabling.
		/// </summary>
		private void setUpperPanelButtons(bool disable)
		{
			Logger.Log(100601m);
			foreach (Control ctr in splitContainer2.Panel1.Controls)
			{
				if (disable)
					ctr.Enabled = false;
				else
					ctr.Enabled = true;
			}
			if (!disable)
				this.txtPID.Focus();
		}

		#region Search Patient

		/// <summary>
		/// Opens the patient search inside the lower panel. If this click followed txtPID losing
		/// focus, it is ignored unless configuration always opens the search window.
		/// </summary>
		private void ubtnPatientSearch_Click(object sender, EventArgs e)
		{
			Logger.Log(100602m);

            if (ClickedFrompIDLostFocus && !GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent)//if set to true the search window always opens, whatever the patient ID
            {
                ClickedFrompIDLostFocus=false;
                return;
            }

            // Buttons, upper controls and history panes are switched off while searching, and
            // SaveIsNA keeps edits in the search fields from marking the order as changed.
            SetBottomButtonsVisibility(false);
			setUpperPanelButtons(true);
            SetPatientHistoryAndIdentificationVisibility(false);

			SaveIsNA = true;
			// A new search control is hosted in a borderless, non-top-level form that fills the
			// group box. The form and control are disposed again by the cancel, new-patient and
			// cancel-ID paths.
			mSearchControl = PatientSearchManager.Instance.getControl();
			mSearchForm = new RISForm();
			mSearchForm.Controls.Add(mSearchControl);
			patientSearchGroupBox.Text = "";
			mSearchForm.AcceptButton = mSearchControl.btnSearch;
			mSearchForm.TopLevel = false;
			patientSearchGroupBox.Controls.Add((Control)mSearchForm);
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
			splitContainer2.Panel2Collapsed = false;
			mSearchForm.FormBorderStyle = FormBorderStyle.None;
			mSearchForm.Show();
            // PatientSelected, CancelClicked and NewPatientSelected are the three ways the search
            // hands control back to this form.
            EventHelper.RegisterEvent(mSearchControl, "PatientSelected", new DataSetContainerDelegate(mSearchControl_SearchDoubleClicked));
			mSearchControl.ClearSearchCriteria();
			mSearchControl.ClearResults();
			mSearchControl.AllowPersonAsPatient = true;
            // With the always-open setting and an ID already typed, the search runs at once on the
            // configured patient ID field.
            if (GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent)//if set to true that means always open serch window 
            {
                if (txtPID.Text != String.Empty)
                {
                    mSearchControl.Search(GUIConfiguration.getInstance().PatientIDSearchField, txtPID.Text);
                }
            }

            EventHelper.RegisterEvent(mSearchControl, "CancelClicked", new EventHandler(mSearchControl_CancelClicked));
			EventHelper.RegisterEvent(mSearchControl, "NewPatientSelected", new DataSetContainerDelegate(mSearchControl_NewPatientClicked));

		}

		/// <summary>
		/// Creates a new patient chosen from the search. It asks for an ID until one is entered,
		/// valid and unused, builds a container with one primary ID, a PATIENT row and a VISIT row,
		/// and then builds the order. Cancelling the first prompt goes back to the search;
		/// cancelling a later prompt clears the form.
		/// </summary>
		private void mSearchControl_NewPatientClicked(object sender, DataSetContainer aDSC)
		{
			DataSetContainer backupDSC = null;
			if (mDSC != null)
				backupDSC = mDSC;

			// With automatic generation on, the width is set to 320, replacing the widened size
			// PatientIDRequest gave the dialog.
			SimpleInput PatientIDForm = PatientIDRequest();
            if (GUIConfiguration.getInstance().AutoGeneratePatientID)
			{
				PatientIDForm.ubtnGenTempID.Visible = true;
				PatientIDForm.Width = 320;
			}
            if (PatientIDForm.ShowDialog() == DialogResult.OK)
			{
				if (PatientIDForm.Value.ToString().Equals(string.Empty))
				{
					while (PatientIDForm.Value.ToString().Equals(string.Empty))
					{
						if (PatientIDForm.ShowDialog() != DialogResult.OK)
						{
							cancelPatientIDClicked();
							PatientIDForm.Dispose();
							return;
						}
					}
				}

				if (!PatientIDForm.Value.ToString().Equals(string.Empty))
				{
					string s = "";
					// The mode tells IsPatientIDValid whether the ID came from the generate button
					// ("click") or was typed ("lostfocus").
					if (PatientIDForm.ActiveControl.Name == PatientIDForm.ubtnGenTempID.Name)
						s = "click";
					else
						s = "lostfocus";
					while (!PatientWarning.IsPatientIDValid(PatientIDForm.Value.ToString(), s))
					{
						if (PatientIDForm.ShowDialog() != DialogResult.OK)
						{
							cancelPatientIDClicked();
							PatientIDForm.Dispose();
							return;
						}
						s = "";
						if (PatientIDForm.ActiveControl.Name == PatientIDForm.ubtnGenTempID.Name)
							s = "click";
						else
							s = "lostfocus";
					}
				}
				// An ID that already exists under the new-ID assigning authority is refused and
				// the prompt shown again until the ID is unused or the user cancels.
				while (RISDataStore.getInstance().getPatientDetailByPatientID(PatientIDForm.txtInput.Text.ToString(),
																			  GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey).
					   patientDetail.PATIENT_ID_LIST.Count > 0)
				{
                    MessageBoxCS.Show("Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK,
											   MessageBoxIcon.Hand);
					PatientIDForm.Value = PatientIDForm.Value.ToString();
					if (PatientIDForm.ShowDialog() == DialogResult.Cancel)
					{
						cancelPatientIDClicked();
						PatientIDForm.Dispose();
						return;
					}
				}
				DataSetContainer ds = RISDataStore.getInstance().getPatientDetails(-1);
				ds.patientDetail = new PatientDetail();
				mDSC = ds;

                // The new ID is primary with sequence 1 and uses the configured assigning
                // authority, the same values ubtnCreate_Click uses for a typed new ID.
                var newPatient = mDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();
				newPatient.PATIENT_ID = PatientIDForm.txtInput.Text.ToString();
                
                newPatient.ISSUER_OF_PID_KEY = GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
                newPatient.SEQUENCE_ID = 1;
                newPatient.PRIMARY = "Y";

                mDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow(newPatient);

				var newP = mDSC.patientDetail.PATIENT.NewPATIENTRow();
				mDSC.patientDetail.PATIENT.AddPATIENTRow(newP);
                //set all prefered as default
				DataTableHelper.SetDefaultValueFlag(newP);

				mDSC.visitDetail = new VisitDetail();
				var v = mDSC.visitDetail.VISIT.NewVISITRow();
				v.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
				v.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
				
                mDSC.visitDetail.VISIT.AddVISITRow(v);
                //set all prefered as default
				DataTableHelper.SetDefaultValueFlag(v);

				// The SITE_PATIENT table is merged in from the server schema when the new
				// container lacks it, taking the schema's locale first.
				if (!mDSC.patientDetail.Tables.Contains("SITE_PATIENT"))
				{
					DataSet tmpDS = RISDataStore.getInstance().getSitePatientSchema();
					mDSC.patientDetail.Locale=tmpDS.Locale;
					mDSC.patientDetail.Merge(tmpDS);
				}
			}
			else
			{
				cancelPatientIDClicked();
				PatientIDForm.Dispose();
				ubtnPatientSearch_Click(null, null);
				return;
			}
            SearchCriteriaDataSet2NewOrderDataSet();
			SetBottomButtonsVisibility(false);
			
			if (mSearchForm != null)
			{
				mSearchForm.Close();
                mSearchControl.Dispose();
                mSearchForm.Dispose();
				SaveIsNA = false;
			}

			if (mSearchControl != null)
			{
				mSearchControl.NewPatientSelected -= mSearchControl_NewPatientClicked;
			}
			
			setUpperPanelButtons(false);

			// When a patient was loaded before, the user must confirm replacing it. "No" restores
			// the old container and ID and brings the data window back. The old name reads "New
			// Patient" when the old patient was unsaved or has a blank name.
			string PreviousPatientName = "";
			if (backupDSC != null)
			{
				if (backupDSC.patientDetail.PERSON.Count == 0 || backupDSC.patientDetail.PERSON[0].PERSON_KEY == MinusOneDecimal)
					PreviousPatientName = GUIIntercept.ApplyTranslation("New Patient");
				else
					PreviousPatientName = backupDSC.patientDetail.PERSON[0].LAST_NAME + " " + backupDSC.patientDetail.PERSON[0].FIRST_NAME;

				if (backupDSC != null)
				{
					if (PreviousPatientName.Trim() == "")
						PreviousPatientName = GUIIntercept.ApplyTranslation("New Patient");
					string msg = GUIIntercept.ApplyTranslation("You are about to replace currently selected Patient: ({0}) with a (New Patient). All data currently entered will be lost. Do you wish to continue?");

					DialogResult result = MessageBoxCS.Show(string.Format(msg, PreviousPatientName), "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question, false);
					if (result == DialogResult.No)
					{
						mDSC = backupDSC;
						txtPID.Text =
							mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
						patientSearchGroupBox.SendToBack();
                        dataWindowContainer1.BringToFront();
                        splitContainer2.Panel2Collapsed = false;
                        SetBottomButtonsVisibility(true);
                        if (PatientIDForm != null) PatientIDForm.Dispose();
						return;
					}
					else
						txtPID.Text = "";
				}
			}
			// The grid is reset to a single "New Visit" row with SelectedVisit -1, so
			// ubtnCreate_Click builds a new visit for the new patient.
			Text = DefaultTabTitle;

			VisitDataGrid2.DataSource = RISDataStore.getInstance().getPatientVisitOrderList(-1);
			PopulateNewVisitOrder();
			VisitDataGrid2.Rows[0].Selected = true;
			VisitDataGrid2.Rows[0].Activate();
			SelectedVisit = -1;
            if (PatientIDForm != null) PatientIDForm.Dispose();
			ubtnCreate_Click(this, null);
		}

		/// <summary>
		/// Copies first name, last name and birth date from the first search criteria row into a
		/// new PERSON row of mDSC, and flags the container as prepopulated. mDSC must already
		/// exist.
		/// </summary>
		private void SearchCriteriaDataSet2NewOrderDataSet()
		{
			if (mSearchControl.DSToNewOrder != null)
			{
				PrePopulatedDS = true;
				DataRow newRow = mDSC.patientDetail.PERSON.NewRow();
				newRow["FIRST_NAME"] = mSearchControl.DSToNewOrder.Tables["SITE_PATIENT_LIST"].Rows[0]["FIRST_NAME"].ToString();
				newRow["LAST_NAME"] = mSearchControl.DSToNewOrder.Tables["SITE_PATIENT_LIST"].Rows[0]["LAST_NAME"].ToString();
				newRow["BIRTH_DATE"] = mSearchControl.DSToNewOrder.Tables["SITE_PATIENT_LIST"].Rows[0]["BIRTH_DATE"];
				mDSC.patientDetail.PERSON.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Closes the search without choosing anyone: the data window comes back, the search form
		/// and control are disposed, and the history panes reopen only if history rows exist.
		/// </summary>
		private void mSearchControl_CancelClicked(object sender, EventArgs e)
		{
			Logger.Log(100603m);
			patientSearchGroupBox.SendToBack();
			dataWindowContainer1.BringToFront();
			SetBottomButtonsVisibility(true);
            if (mSearchForm != null)
			{
				mSearchForm.Close();
                mSearchControl.Dispose();
                mSearchForm.Dispose();
				SaveIsNA = false;
			}

			if (mSearchControl != null)
			{
				mSearchControl.CancelClicked -= mSearchControl_CancelClicked;
			}

			setUpperPanelButtons(false);

			if (mPatientHistoryControl.GetRowCount() < 1)
			{
				SetPatientHistoryAndIdentificationVisibility(false);
			}
			else
			{
				SetPatientHistoryAndIdentificationVisibility(true);
			}
		}

		/// <summary>
		/// Loads the patient picked in the search and builds an order for them. A person with no
		/// patient ID is first given one through the same prompt loop as a new patient; cancelling
		/// that loop sets cancel so that no order is built.
		/// </summary>
		private void mSearchControl_SearchDoubleClicked(object sender, DataSetContainer aDSC)
		{
			Logger.Log(100604m);
			mIsLoadingSummaryArea = true;
			mContext = new RISContext();

			bool cancel = false;
			// && binds tighter than ||, so the pick is accepted when it has a person whose key is
			// not -1, or when it has any patient ID rows.
			if (aDSC != null && aDSC.patientDetail != null && (aDSC.patientDetail.PERSON.Count > 0 && aDSC.patientDetail.PERSON[0].PERSON_KEY != MinusOneDecimal || aDSC.patientDetail.PATIENT_ID_LIST.Count > 0))
			{
				// The replace prompt appears only when the current container already has patient
				// ID rows.
				if (mDSC != null && mDSC.patientDetail != null && (mDSC.patientDetail.PATIENT_ID_LIST.Count > 0))
				{
					DialogResult result = MessageBoxCS.Show("You are about to replace your currently loaded patient. All data entered will be lost. Do you wish to continue?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (result == DialogResult.No)
					{
						mIsLoadingSummaryArea = false;
						return;
					}
				}

				// Only a stored person (key not -1) without an ID list is asked for an ID.
				if (aDSC.patientDetail.PERSON.Count != 0 && aDSC.patientDetail.PERSON[0].PERSON_KEY != MinusOneDecimal)
				{
                    if (aDSC.patientDetail.PATIENT_ID_LIST.Count == 0)
                    {
                        SimpleInput PatientIDForm = PatientIDRequest();
						if (GUIConfiguration.getInstance().AutoGeneratePatientID)
						{
							PatientIDForm.ubtnGenTempID.Visible = true;
							PatientIDForm.Width = 320;
						}
                        if (PatientIDForm.ShowDialog() == DialogResult.OK)
                        {
                            if (PatientIDForm.Value.ToString().Equals(string.Empty))
                            {
                                while (PatientIDForm.Value.ToString().Equals(string.Empty))
                                {
                                    if (PatientIDForm.ShowDialog() != DialogResult.OK)
                                    {
                                        cancelPatientIDClicked();
                                        PatientIDForm.Dispose();
                                        return;
                                    }
                                }
                            }
                            if (PatientIDForm.Value.ToString() != "")
                            {
                                string s = "";
                                if (PatientIDForm.ActiveControl.Name == PatientIDForm.ubtnGenTempID.Name)
                                    s = "click";
                                else
                                    s = "lostfocus";
                                while (!PatientWarning.IsPatientIDValid(PatientIDForm.Value.ToString(), s))
                                {
                                    if (PatientIDForm.ShowDialog() != DialogResult.OK)
                                    {
                                        txtPID.Text = "";
                                        cancelPatientIDClicked();
                                        PatientIDForm.Dispose();
                                        return;
                                    }
                                    s = "";
                                    if (PatientIDForm.ActiveControl.Name == PatientIDForm.ubtnGenTempID.Name)
                                        s = "click";
                                    else
                                        s = "lostfocus";
                                }
                            }
                            while (RISDataStore.getInstance().getPatientDetailByPatientID(PatientIDForm.txtInput.Text.ToString(),
                                                                                          GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey).
                                       patientDetail.PATIENT_ID_LIST.Count > 0)
                            {
                                MessageBoxCS.Show("Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK,
                                                           MessageBoxIcon.Hand);
                                PatientIDForm.Value = PatientIDForm.Value.ToString();
                                if (PatientIDForm.ShowDialog() == DialogResult.Cancel)
                                {
                                    cancelPatientIDClicked();
                                    PatientIDForm.Dispose();
                                    return;
                                }
                            }

                            // The entered ID and a new PATIENT row are added to the picked
                            // container itself, so it becomes mDSC below.
                            var newPatientIDListRow = aDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();
                            newPatientIDListRow.PATIENT_ID = PatientIDForm.Value.ToString();

                            newPatientIDListRow.ISSUER_OF_PID_KEY = GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
                            newPatientIDListRow.SEQUENCE_ID = 1;
                            newPatientIDListRow.PRIMARY = "Y";
                            aDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow(newPatientIDListRow);

                            var newPatientRow = aDSC.patientDetail.PATIENT.NewPATIENTRow();
                            aDSC.patientDetail.PATIENT.AddPATIENTRow(newPatientRow);
                            //set all prefered as default
                            DataTableHelper.SetDefaultValueFlag(newPatientRow);
                        }
                        else
						{
							cancel = true;
							cancelPatientIDClicked();
							PatientIDForm.Dispose();
                        }
                        if (PatientIDForm != null) PatientIDForm.Dispose();
                    }
				}

				mDSC = aDSC;
                // A container without visit data gets one new VISIT row with the user's default
                // patient class.
                if (mDSC.visitDetail == null)
				{
					mDSC.visitDetail = new VisitDetail();
					var v = mDSC.visitDetail.VISIT.NewVISITRow();
					v.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
					mDSC.visitDetail.VISIT.AddVISITRow(v);
                    //set all prefered as default
					DataTableHelper.SetDefaultValueFlag(v);
				}

				if (mSearchForm != null)
				{
					mSearchControl.PatientSelected -= mSearchControl_SearchDoubleClicked;
					mSearchForm.Close();
                    SaveIsNA = false;
				}
                // txtPID shows the primary ID, or the first one when none is primary.
                if (mDSC.patientDetail.PATIENT_ID_LIST.Count != 0)
				{
					txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
				}
				LoadPatientSummaryArea();

				// A person row leads to the grid of that person's visits and orders; without one,
				// the grid holds only "New Visit".
				if (mDSC.patientDetail.PERSON.Count > 0)
				{
					mContext.PatientPK = mDSC.patientDetail.PERSON[0].PERSON_KEY;
					mContext.PatientFullName = mDSC.patientDetail.PERSON[0].LAST_NAME;
					if (!mDSC.patientDetail.PERSON[0].IsFIRST_NAMENull())
						mContext.PatientFullName += " " + mDSC.patientDetail.PERSON[0].FIRST_NAME;

					PopulatePatientVisitOrderData(mDSC.patientDetail.PERSON[0].PERSON_KEY);
				}
				else
				{
					PopulateNewVisitOrder();
				}

				setUpperPanelButtons(false);

                if (RISShellView.getInstance().CurrentContext == null)
				{
					RISShellView.getInstance().CurrentContext = mContext;
				}
				RISShellView.getInstance().CurrentContext.DSC = mDSC;
				SetBottomButtonsVisibility(true);
				mIsLoadingSummaryArea = false;
				
				// History panes are shown only when history rows exist, after the order is built.
				if (!cancel)
				{
					ubtnCreate_Click(this, null);
					mPatientHistoryControl.ExternalLoadPatientHistory();
					if (mPatientHistoryControl.GetRowCount() < 1)
					{
						SetPatientHistoryAndIdentificationVisibility(false);
					}
					else
					{
						SetPatientHistoryAndIdentificationVisibility(true);
					}
				}
			}
			else
			{
				MessageBoxCS.Show("No Patient Detail dataset returned from search control");
			}
		}

		/// <summary>
		/// Closing the visit popup decides whether the order must be rebuilt. With no order yet
		/// (PreSelectedVisit 0) it is built at once. Otherwise it is rebuilt only when the picked
		/// visit differs, and when there are changes only after the user confirms. Example: order
		/// built for visit 11, user picks "New Visit" (-1), so with changes the prompt appears.
		/// </summary>
		private void VisitDataGrid2_LostFocus(object sender, EventArgs e)
		{
			if (!VisitDataGrid2.Visible)
			{
				return;
			}

			MakeVisitDataGrid2Visable(false);
			if (PreSelectedVisit == 0)
			{
				ubtnCreate_Click(this, null);
			}
			else
			{
				if (PreSelectedVisit != SelectedVisit)
				{
					if (HasChanges)
					{
						DialogResult result = MessageBoxCS.Show("You are about to make a new order, any changes you have made to the current order will be lost.  Do you wish to continue?", "Vue RIS", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (result == DialogResult.Yes)
						{
							ubtnCreate_Click(this, null);
						}
						else
						{
							// Declining puts the selection back on the row whose visit key equals
							// the one the current order was built for.
							foreach (UltraGridRow row in VisitDataGrid2.Rows)
							{
								if ((decimal)row.Cells[wl.SITE_WORKLIST.VISIT_KEYColumn.ColumnName].Value == PreSelectedVisit)
								{
									row.Selected = true;
									break;
								}
							}
						}
					}
					else
						ubtnCreate_Click(this, null);
				}
			}
		}


		#endregion
		/// <summary>
		/// Replaces the current patient with a generated temporary patient. If a patient with a
		/// person row is loaded, the user must confirm first. After the order is built, focus moves
		/// into the first field of the data window.
		/// </summary>
		private void ubtnGenTempPID_Click(object sender, EventArgs e)
		{
            if (ClickedFrompIDLostFocus)
            {
                ClickedFrompIDLostFocus = false;
                return;
            }
            if (mDSC != null && mDSC.patientDetail != null && mDSC.patientDetail.PERSON.Count > 0)
            {
                string n;

                String FIRST_NAME = "";
                if (!mDSC.patientDetail.PERSON[0].IsFIRST_NAMENull())
                {
                    FIRST_NAME = mDSC.patientDetail.PERSON[0].FIRST_NAME;
                }

                String LAST_NAME = "";
                if (!mDSC.patientDetail.PERSON[0].IsLAST_NAMENull())
                {
                    LAST_NAME = mDSC.patientDetail.PERSON[0].LAST_NAME;
                }
                n = FIRST_NAME + " " + LAST_NAME;
                if (n.Trim() == "")
                    n = GUIIntercept.ApplyTranslation("New Patient");
                string msg =
                    GUIIntercept.ApplyTranslation(
                        "You are about to replace currently selected Patient: ({0}) with a (New Patient). All data currently entered will be lost. Do you wish to continue?");

                DialogResult result = MessageBoxCS.Show(string.Format(msg,n), "Error",
                                                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
                                                        false);
                if (result == DialogResult.No)
                {
                    this.SelectNextControl(dataWindowContainer1, true, true, true, true);
                    return;
                }
            }
            // The generated container's first visit gets the user's default patient class.
            mDSC = DataTableHelper.generatePatientDSC();
            if (mDSC.visitDetail.VISIT.Rows.Count > 0)
            {
                ((VisitDetail.VISITRow) mDSC.visitDetail.VISIT.Rows[0])[
                    mDSC.visitDetail.VISIT.PATIENT_CLASS_KEYColumn.ColumnName] =
                    UserPreferenceContainer.getInstance().DefaultPatientClass;
            }

            // The generated ID is checked in "click" mode; when it fails, the ID box is cleared
            // and nothing else changes.
            if (!PatientWarning.IsPatientIDValid(mDSC, "click"))
            {
                txtPID.Text = "";
                this.SelectNextControl(dataWindowContainer1, true, true, true, true);
                return;
            }

            LoadPatientSummaryArea();

            txtPID.Text =
                mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID.Trim();

            // The grid is reset to a single "New Visit" row, so the order starts a new visit
            // for the temporary patient.
            VisitDataGrid2.DataSource = RISDataStore.getInstance().getPatientVisitOrderList(-1);
            PopulateNewVisitOrder();
            VisitDataGrid2.Rows[0].Selected = true;
            VisitDataGrid2.Rows[0].Activate();
            SelectedVisit = -1;
            ubtnCreate_Click(this, null);

            if (splitContainer2.Panel2Collapsed && mDSC != null)
            {
                splitContainer2.Panel2Collapsed = false;
            }
            // A generated patient has no history, so both history panes are closed.
            SetPatientHistoryAndIdentificationVisibility(false);
            this.SelectNextControl(dataWindowContainer1, true, true, true, true);
            // The first child of the data window container's inner control, when it is a
            // DWContainer, selects its starting field.
            DWContainer child = dataWindowContainer1.mDWCC.Controls[0] as DWContainer;
            if (child != null)
            {
                DWTabs.mActivationEnabled = true;// need this to ensure focus does not change after form to form jump
                child.DoFieldSelection();
            }
       }

		private void ubtnCreate_VisibleChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Builds the order every path ends in. It checks the patient for the ID in txtPID, chooses
		/// an existing visit or a new one from PreSelectedVisit, adds one new ORDERS row, and loads
		/// the result through DisplayDWC.
		/// </summary>
		private void ubtnCreate_Click(object sender, EventArgs e)
		{
            Logger.Log(100605m);
			// When the typed ID differs from the loaded patient's primary ID, ignoring case, the
			// patient is fetched again by the typed ID with authority -1.
			if (mDSC != null && txtPID.Text != "" && txtPID.Text.ToUpper() != mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID.ToUpper())
			{
				mDSC = RISDataStore.getInstance().getPatientDetailByPatientID(txtPID.Text.ToUpper(), -1);
			}

			// With no patient, the typed ID becomes a new patient under the new-ID authority,
			// unless that ID is already used, in which case the form is cleared.
			if (mDSC == null || mDSC.patientDetail == null)
			{
				string s = txtPID.Text.ToUpper();
				while (RISDataStore.getInstance().getPatientDetailByPatientID(s,
				GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey).
				patientDetail.PATIENT_ID_LIST.Count > 0)
				{
					MessageBoxCS.Show("Patient ID already exists, please enter a different ID.", "Error", MessageBoxButtons.OK,
					MessageBoxIcon.Hand);
					cancelPatientIDClicked();
					return;
				}


				DataSetContainer ds = RISDataStore.getInstance().getPatientDetails(-1);
				ds.patientDetail = new PatientDetail();
				mDSC = ds;

				var newPatientIDListRow = mDSC.patientDetail.PATIENT_ID_LIST.NewPATIENT_ID_LISTRow();
				newPatientIDListRow.PATIENT_ID = s;


				newPatientIDListRow.ISSUER_OF_PID_KEY = GUIConfiguration.getInstance().NewPatientIDAssigningAuthorityKey;
				newPatientIDListRow.SEQUENCE_ID = 1;
				newPatientIDListRow.PRIMARY = "Y";
				mDSC.patientDetail.PATIENT_ID_LIST.AddPATIENT_ID_LISTRow(newPatientIDListRow);
				var newPatientRow = mDSC.patientDetail.PATIENT.NewPATIENTRow();
				mDSC.patientDetail.PATIENT.AddPATIENTRow(newPatientRow);
				//set all prefered as default
				DataTableHelper.SetDefaultValueFlag(newPatientRow);

				mDSC.visitDetail = new VisitDetail();
				var v = mDSC.visitDetail.VISIT.NewVISITRow();
				v.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
				v.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
				mDSC.visitDetail.VISIT.AddVISITRow(v);
				//set all prefered as default
				DataTableHelper.SetDefaultValueFlag(v);
                if (!mDSC.patientDetail.Tables.Contains("SITE_PATIENT"))
				{
					DataSet tmpDS = RISDataStore.getInstance().getSitePatientSchema();
                    mDSC.patientDetail.Locale=tmpDS.Locale;
                    mDSC.patientDetail.Merge(tmpDS);
				}
			}
			else
			{
				// A loaded container with no ID rows cannot take an order.
				if (mDSC.patientDetail.PATIENT_ID_LIST.Rows.Count == 0)
				{
					MessageBoxCS.Show("Invalid Patient ID", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}
			
			txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
			//Check inside for PatientId
            string s2;
            // The validation mode depends on whether the temporary-ID button holds focus.
            if (ActiveControl.Name == ubtnGenTempID.Name)
                s2 = "click";
            else
                s2 = "lostfocus";
			if (!PatientWarning.IsPatientIDValid(mDSC, s2))
			{
				cancelPatientIDClicked();
				return;
			}

			PatientWarning.warnDeceased(RISShellView.getInstance(), mDSC);

			// PreSelectedVisit <= 0 covers both the "New Visit" row (-1) and no selection yet (0).
			// Both build a new visit with a generated number; a positive key loads that visit's
			// stored detail.
			PreSelectedVisit = SelectedVisit;

			if (PreSelectedVisit <= 0)
			{
				mDSC.visitDetail = RISDataStore.getInstance().getVisitDetail(-1).visitDetail;
				var v = mDSC.visitDetail.VISIT.NewVISITRow();
				v.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
				v.VISIT_NUMBER = RISDataStore.getInstance().generateVisitNumber();
				mDSC.visitDetail.VISIT.AddVISITRow(v);
				DataTableHelper.SetDefaultValueFlag(v);
			}
			else
			{
				mDSC.visitDetail = RISDataStore.getInstance().getVisitDetail(PreSelectedVisit).visitDetail;
			}
			// Asking for order -1 gives empty order and protocol tables. The new row records
			// creator, request time, department from the combo, and decimal.MinValue as ordering
			// organisation.
			var orderDS = RISDataStore.getInstance().getOrderDetail(MinusOneDecimal);
			OrderDetail orderDetail = orderDS.orderDetail;
			mDSC.protocolDetail = orderDS.protocolDetail;
			var orderRow = orderDetail.ORDERS.NewORDERSRow();
			orderRow.CREATED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
			orderRow.REQUEST_DATETIME = DateTime.Now;
			orderRow.ORDERING_ORGANIZATION_KEY = decimal.MinValue;
			orderRow.ORG_STRUCTURE_KEY = Convert.ToDecimal(cboDepartment.SelectedValue);
			orderDetail.ORDERS.AddORDERSRow(orderRow);
			DataTableHelper.SetDefaultValueFlag(orderRow);
			mDSC.orderDetail = orderDetail;

			// Protocoling is set up from the order after it has been loaded into the data window.
			DisplayDWC();
			SchedulingSettingsState.InitProtocoling(mDSC.orderDetail, this);
			ubtnCreate.Visible = ubtnCreate.Enabled = false;
		}

        /// <summary>
        /// Runs only with a department chosen, a grid row selected and no patient loading. It
        /// builds the order right away when the lower panel is collapsed, the ID box shows the
        /// translated "New", or "New Visit" is selected before any order exists.
        /// </summary>
        private void SetCreateButtonStatus() 
		{
			Logger.Log(100599m);
			if (cboDepartment.SelectedIndex >= 0)
			{
				if (VisitDataGrid2.Selected.Rows.Count > 0)
				{
					if (!mIsLoadingSummaryArea)
					{
						ubtnCreate.Visible = ubtnCreate.Enabled = true;

						if (splitContainer2.Panel2Collapsed == true || txtPID.Text == GUIIntercept.ApplyTranslation("New") || (PreSelectedVisit == 0 && SelectedVisit == -1))
						{
							splitContainer2.Panel2Collapsed = false;
							ubtnCreate_Click(this, null);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs the patient lookup when focus really left the ID box, the user holds level 1 of the
		/// temporary-ID permission, and the text is not empty and differs from the context's
		/// patient ID.
		/// </summary>
		private void txtPID_LostFocus(object sender, EventArgs e)
		{
            ClickedFrompIDLostFocus = false;

            if (!txtPID.Focused)
            {
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Patient.Add.EnterTmpID") == AuthLevelEnum.LEVEL_1)
                {

                    if (txtPID.Text != "" && mContext.PatientID != txtPID.Text)
                    {

                        // Focus went to the search or temporary-ID button, so the flag tells that
                        // button's click to do nothing.
                        if (ubtnPatientSearch.Focused || ubtnGenTempID.Focused)
                        {
                            ClickedFrompIDLostFocus = true;
                        }
                        //if set to true the search window always opens, whatever the patient ID, so return
                        if (GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent)
                        {
                            return;

                        }
                        // Focus goes back to the ID box when the lookup ended without a patient
                        // whose ID matches the text.
                        SearchForUserEnteredPID();
                        if (txtPID.Text == "" || mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID.Trim() !=
                            txtPID.Text.Trim())
                            txtPID.Focus();
                    }
                }
            }
		}

		/// <summary>
		/// Turns the typed ID into a loaded patient. It leaves a matching patient alone, opens the
		/// search when configured to, offers to create a patient when the ID is unknown, and asks
		/// before replacing a loaded patient. Removing and re-adding txtPID_LostFocus leaves it
		/// subscribed once when it was subscribed at most once before.
		/// </summary>
		private void SearchForUserEnteredPID()
		{
			DataSetContainer backupDSC = null;

			// With a patient loaded, the same ID does nothing and an emptied box gets the loaded
			// ID back; otherwise the loaded container is kept in backupDSC for the "No" answers.
			if (mDSC != null && mDSC.patientDetail.PATIENT_ID_LIST != null && mDSC.patientDetail.PATIENT_ID_LIST.Count > 0)
			{
				if (mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID.Trim() == txtPID.Text.Trim())
				{
					txtPID.LostFocus -= txtPID_LostFocus;
					txtPID.LostFocus += txtPID_LostFocus;
					return;
				}

				if (txtPID.Text.ToUpper() == "")
				{
					txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
					txtPID.LostFocus -= txtPID_LostFocus;
					txtPID.LostFocus += txtPID_LostFocus;
					return;
				}
				backupDSC = mDSC;
			}

			if (txtPID.Text.ToUpper() == "")
			{
				txtPID.LostFocus -= txtPID_LostFocus;
				txtPID.LostFocus += txtPID_LostFocus;
            }
            else if (GUIConfiguration.getInstance().OpenPatientSearchWindowWhenPatientIDPresent)
			{
				ubtnPatientSearch_Click(null, null);
			}
			else
			{
				mIsLoadingSummaryArea = true;
				mContext = new RISContext();
                // The patient is fetched by the trimmed ID with authority -1.
                mDSC = RISDataStore.getInstance ().getPatientDetailByPatientID (txtPID.Text.Trim (), MinusOneDecimal);

				// With the VIP feature active, a returned first name equal to "NOFIRSTNAME" is
				// refused and the previous patient and ID are restored.
				if (GUIConfiguration.getInstance().VIPatientActive && mDSC.patientDetail != null && mDSC.patientDetail.PERSON != null && mDSC.patientDetail.PERSON.Count>0 && !mDSC.patientDetail.PERSON[0].IsFIRST_NAMENull() && mDSC.patientDetail.PERSON[0].FIRST_NAME.Equals("NOFIRSTNAME"))
				{
					
					string msg1 = GUIIntercept.ApplyTranslation("Permission denied");
					
					mDSC = backupDSC;
					MessageBoxCS.Show(msg1, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					if(mDSC!=null && mDSC.patientDetail != null && mDSC.patientDetail.PATIENT_ID_LIST!=null)
						txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
					else
						txtPID.Text = string.Empty;
				}
				else
				{
					// The lost-focus handler is detached so that focus moving to the message boxes
					// below does not start this lookup again.
					txtPID.LostFocus -= txtPID_LostFocus;

					txtPID.LostFocus -= txtPID_LostFocus;
					if (!PatientWarning.IsPatientIDValid(txtPID.Text, "lostfocus"))
					{
						txtPID.Text = "";
						txtPID.LostFocus += txtPID_LostFocus;
						return;
					}

					// No person row, or a null person key, means the ID is unknown. Only level-1
					// users are offered a new patient; others are just told, and their answer
					// stays "No".
					if (mDSC.patientDetail.PERSON.Count == 0 || mDSC.patientDetail.PERSON[0].IsNull(Datastore.DSDetails.PersonDetail.PERSON.PERSON_KEYColumn.ColumnName))
					{
						DialogResult result = DialogResult.No;
                        if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Patient.Add.EnterTmpID") == AuthLevelEnum.LEVEL_1)
                            result = MessageBoxCS.Show("Patient ID not found. Would you like to add a new patient?", "Vue RIS", MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question);
						else
							MessageBoxCS.Show("Patient ID not found.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

						if (result == DialogResult.No)
						{
							if (backupDSC != null)
							{
								mDSC = backupDSC;
								txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
							}
							else
								txtPID.Text = "";

							mIsLoadingSummaryArea = false;
							txtPID.LostFocus += txtPID_LostFocus;
							return;
						}

                        if (backupDSC != null && backupDSC.patientDetail != null && backupDSC.patientDetail.PATIENT_ID_LIST.Count > 0)
						{
							string n;
                            if (backupDSC.patientDetail.PERSON.Count == 0)
                                n = GUIIntercept.ApplyTranslation("New Patient");
                            else
                                n = backupDSC.patientDetail.PERSON[0].LAST_NAME + " " + backupDSC.patientDetail.PERSON[0].FIRST_NAME;
						    if (n.Trim() == "")
							    n = GUIIntercept.ApplyTranslation("New Patient");

							string msg =
								GUIIntercept.ApplyTranslation(
									"You are about to replace currently selected Patient: ({0}) with a (New Patient). All data currently entered will be lost. Do you wish to continue?");

							result = MessageBoxCS.Show(string.Format(msg, n), "Vue RIS",
							                                                MessageBoxButtons.YesNo, MessageBoxIcon.Question,
							                                                false);
							if (result == DialogResult.No)
							{
								mDSC = backupDSC;
								txtPID.Text = mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
								txtPID.LostFocus += txtPID_LostFocus;
								return;
							}
						}
						// Clearing mDSC makes ubtnCreate_Click take its new-patient branch with
						// the typed ID.
						mDSC = null;
						this.Text = DefaultTabTitle;
						VisitDataGrid2.DataSource = RISDataStore.getInstance().getPatientVisitOrderList(-1);
						PopulateNewVisitOrder();
						VisitDataGrid2.Rows[0].Selected = true;
						VisitDataGrid2.Rows[0].Activate();
						SelectedVisit = -1;
						ubtnCreate_Click(this, null);
						txtPID.LostFocus += txtPID_LostFocus;
					}
					else
					{
						// The loaded patient is kept when the same ID came back, or when "NEW" was
						// typed while the loaded patient is still unsaved (key -1).
						if (backupDSC != null)
						{
							if (backupDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID == mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID || (txtPID.Text.ToUpper() == "NEW" && backupDSC.patientDetail.PATIENT_ID_LIST[0].PATIENT_PERSON_KEY == MinusOneDecimal))
							{
								mDSC = backupDSC;
								mIsLoadingSummaryArea = false;
								txtPID.LostFocus += txtPID_LostFocus;
								return;
							}

							string n;
                            if (backupDSC.patientDetail.PERSON.Count == 0 || backupDSC.patientDetail.PERSON[0].PERSON_KEY == MinusOneDecimal)
                                n = GUIIntercept.ApplyTranslation("New Patient");
                            else
                                n = backupDSC.patientDetail.PERSON[0].LAST_NAME + " " + backupDSC.patientDetail.PERSON[0].FIRST_NAME; 
						    if (n.Trim() == "")
							    n = GUIIntercept.ApplyTranslation("New Patient");
							string msg =
								GUIIntercept.ApplyTranslation(
									"You are about to replace currently selected Patient: ({0}) with the Patient: ({1} {2}). All data currently entered will be lost. Do you wish to continue?");

							DialogResult result = MessageBoxCS.Show(string.Format(msg,n,
																					mDSC.patientDetail.PERSON[0]
																						.LAST_NAME,
																					mDSC.patientDetail.PERSON[0]
																						.FIRST_NAME),
																					"Vue RIS",
																					MessageBoxButtons.YesNo,
																					MessageBoxIcon.Question, false);
							if (result == DialogResult.No)
							{
								mDSC = backupDSC;
								txtPID.Text =
									mDSC.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
								splitContainer2.Panel2Collapsed = false;
								mIsLoadingSummaryArea = false;

								txtPID.LostFocus += txtPID_LostFocus;
								return;
							}
						}
						if (mDSC.visitDetail == null)
						{
							mDSC.visitDetail = new VisitDetail();
							var v = mDSC.visitDetail.VISIT.NewVISITRow();
							v.PATIENT_CLASS_KEY = UserPreferenceContainer.getInstance().DefaultPatientClass;
							mDSC.visitDetail.VISIT.AddVISITRow(v);
							DataTableHelper.SetDefaultValueFlag(v);
						}

						LoadPatientSummaryArea();
						// The patient key comes from the PATIENT row; the title uses the PERSON
						// row.
						mContext.PatientPK = mDSC.patientDetail.PATIENT[0].PATIENT_PERSON_KEY;
						mContext.PatientFullName = mDSC.patientDetail.PERSON[0].LAST_NAME + " " + mDSC.patientDetail.PERSON[0].FIRST_NAME;

						PopulatePatientVisitOrderData(mContext.PatientPK);
						
						splitContainer2.Panel2Collapsed = false;
						SetBottomButtonsVisibility(true);
						mIsLoadingSummaryArea = false;
						ubtnCreate_Click(this, null);
						txtPID.LostFocus += txtPID_LostFocus;
					}

					if (splitContainer2.Panel2Collapsed && mDSC != null)
					{
						splitContainer2.Panel2Collapsed = false;
					}

					// Constraints are removed from every patient table whose name starts with
					// "SITE_PROT".
					if (mDSC != null)
					{
						foreach (DataTable dt in mDSC.patientDetail.Tables)
						{
							if (dt.TableName.StartsWith("SITE_PROT"))
							{
								dt.Constraints.Clear();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A department change can trigger the order build through SetCreateButtonStatus.
		/// </summary>
		private void cboDepartment_SelectedIndexChanged(object sender, EventArgs e)
		{
			Logger.Log(100607m, "cboDepartment");
			SetCreateButtonStatus();
		}

		/// <summary>
		/// The designer wires the search button to this method, which logs and forwards to the real
		/// handler.
		/// </summary>
		private void ubtnPatientSearch_Click_1(object sender, EventArgs e)
		{
			Logger.Log(100606m);
			this.ubtnPatientSearch_Click(sender, e);
		}

		/// <summary>
		/// Acts only when visibility really changes. Opening takes the form's accept button away so
		/// that Enter reaches the grid; closing gives it back. The grid is brought to the front and
		/// made active when shown.
		/// </summary>
		private void MakeVisitDataGrid2Visable(bool p)
		{
			if (p != VisitDataGrid2.Visible)
			{
                Form frm = FindForm();
                if (frm != null)
				{
                    if (VisitDataGrid2.Visible)
					{
						if (DefaultAccept != null)
							frm.AcceptButton = DefaultAccept;
					}
					else
					{
                        if (frm.AcceptButton != null)
						{
                            DefaultAccept = frm.AcceptButton;
                            frm.AcceptButton = null;
						}
					}
				}
				VisitDataGrid2.Visible = p;
				if (p)
				{
					VisitDataGrid2.BringToFront();
					ActiveControl = VisitDataGrid2;
				}
			}

		}

		/// <summary>
		/// Dialogs from PatientIDRequest open in the centre of the screen.
		/// </summary>
		private void SetLocation(Form frm)
		{
			frm.StartPosition = FormStartPosition.CenterScreen;
		}

		/// <summary>
		/// Toggles the visit popup. The handler removes itself while it runs and re-adds itself in
		/// finally, so a click raised during the body, for example through txtVisitGridSelection
		/// which shares it, does not run it again, and an exception cannot leave it unsubscribed.
		/// </summary>
		private void btnVisitGridExpand_Click(object sender, EventArgs e)
		{
            this.btnVisitGridExpand.Click -= this.btnVisitGridExpand_Click;
            try
            {
                ListenForWhenToCloseVisitPopup();
                if (this.btnVisitGridExpand.Enabled)
                {
                    // Closing runs the lost-focus logic first, which may rebuild the order or
                    // restore the old selection.
                    if (this.VisitDataGrid2.Visible)
                    {
                        VisitDataGrid2_LostFocus(null, null);
                        MakeVisitDataGrid2Visable(false);
                    }
                    else
                    {
                        MakeVisitDataGrid2Visable(true);
                        VisitDataGrid2.Focus();
                    }
                }
            }
            finally
            {
                this.btnVisitGridExpand.Click += this.btnVisitGridExpand_Click;
            }
		}

		/// <summary>
		/// Hover images change only while the arrow is enabled, so a disabled arrow keeps its
		/// disabled image.
		/// </summary>
		private void btnVisitGridExpand_MouseHover(object sender, EventArgs e)
		{
			if (btnVisitGridExpand.Enabled)
				btnVisitGridExpand.BackgroundImage = Resources.dropdown_over;
		}

		private void btnVisitGridExpand_MouseLeave(object sender, EventArgs e)
		{
			if (btnVisitGridExpand.Enabled)
				btnVisitGridExpand.BackgroundImage = Resources.dropdown;
		}
        /// <summary>
        /// Builds the masked ID prompt with the same mask as txtPID. The window cannot be resized
        /// or closed from the title bar and opens centred; it is 30 pixels wider when it shows the
        /// generate button.
        /// </summary>
        private SimpleInput PatientIDRequest()
        {
            var frm = new SimpleInput(GUIIntercept.ApplyTranslation("Patient ID:"), GUIIntercept.ApplyTranslation("Enter ID For New Patient"), GUIConfiguration.getInstance().IDMaskFormat, GUIConfiguration.getInstance().MaskPromptChar);
            if (GUIConfiguration.getInstance().AutoGeneratePatientID)
            {
                frm.ubtnGenTempID.Visible = true;
                frm.Size = new Size(frm.Width + 30, frm.Height);
            }
            frm.MaximizeBox = false;
            frm.MinimizeBox = false;
            frm.ShowInTaskbar = false;
            frm.ControlBox = false;
            frm.FormBorderStyle = FormBorderStyle.FixedSingle;
            SetLocation(frm);

            return frm;
        }

        /// <summary>
        /// Returns the form to "no patient": empty ID, hidden and cleared data window, disabled OK,
        /// collapsed lower panel, closed search, re-enabled upper controls, null mDSC loaded into
        /// the loadables. The bottom buttons are hidden and shown again, so they end up visible.
        /// </summary>
        private void cancelPatientIDClicked()
        {
            txtPID.LostFocus -= txtPID_LostFocus;
            txtPID.Text = "";

            patientSearchGroupBox.SendToBack();
            dataWindowContainer1.ClearDWControls();
            dataWindowContainer1.Visible = false;
            dataWindowContainer1.BringToFront();
            SetBottomButtonsVisibility(false);
            ok2.Enabled = false;
            splitContainer2.Panel2Collapsed = true;
            SetBottomButtonsVisibility(true);
            if (mSearchForm != null)
            {
                mSearchForm.Close();
                mSearchControl.Dispose();
                mSearchForm.Dispose();
                SaveIsNA = false;
            }

            if (mSearchControl != null)
            {
                mSearchControl.CancelClicked -= mSearchControl_CancelClicked;
            }

            setUpperPanelButtons(false);
            mDSC = null;
            mLoadables.loadData(null);
            txtPID.LostFocus -= txtPID_LostFocus;
            txtPID.LostFocus += txtPID_LostFocus;
        }

        /// <summary>
        /// Turns the grid selection into SelectedVisit and the text in the selection box. sDesc
        /// joins the band-0 cells whose index runs from the worklist column count up to three below
        /// the band's column count. Example: 20 worklist columns and 24 band columns gives cells 20
        /// and 21.
        /// </summary>
        private void VisitDataGrid2_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			string sDesc = "";

			if (VisitDataGrid2.Selected.Rows.Count > 0)
			{
				// Predefined SELECT data
				if (VisitDataGrid2.Selected.Rows[0].ParentRow == null)
				{
					for (int i = wl.Tables[0].Columns.Count; i <= VisitDataGrid2.DisplayLayout.Bands[0].Columns.Count - 3; i++)
						sDesc += VisitDataGrid2.Selected.Rows[0].Cells[i].Text;

					SelectedVisit = (decimal)VisitDataGrid2.Selected.Rows[0].Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value;

					if (SelectedVisit == -1)
						txtVisitGridSelection.Text = mIsNewLabOrder ? GUIIntercept.ApplyTranslation("New Visit: New Lab Order") : GUIIntercept.ApplyTranslation("New Visit: New Order");
					else
					{
						string msg = mIsNewLabOrder ? GUIIntercept.ApplyTranslation("New Lab Order for {0}") : GUIIntercept.ApplyTranslation("New Order for {0}");
						txtVisitGridSelection.Text = string.Format(msg, sDesc);
					}

				}
				// User DEFINED SELECT data
				else
                    VisitDataGrid2.Rows[VisitDataGrid2.Selected.Rows[0].ParentRow.Index].Selected = true;

				MakeVisitDataGrid2Visable(false);
			}
			else
			{
				// With nothing selected, the first row is selected and its visit key read.
				VisitDataGrid2.Rows[0].Selected = true;
				VisitDataGrid2.Rows[0].Activate();
                SelectedVisit = (decimal)VisitDataGrid2.Selected.Rows[0].Cells[vd.VISIT.VISIT_KEYColumn.ColumnName].Value;
			}
		}

		/// <summary>
		/// A verified signature saves through the signature's web method; otherwise the designer
		/// method captured in the constructor is restored.
		/// </summary>
		private void SignatureWebMethodChange(object sender, EventArgs e)
		{
			if (signature1.SignatureVerfied)
			{
				this.ok2.WebServiceMethod = signature1.WebServiceMethod;
			}
			else
			{
				this.ok2.WebServiceMethod = mOKWebmethod;
			}
        }

        /// <summary>
        /// For a verified signature, order row 0 gets the signer and the current time. A manual
        /// signature first switches network credentials to the signer; an automatic one records the
        /// logged-in user.
        /// </summary>
        private void ContextAwareNewOrder_BeforeDataCommitted(object sender, EventArgs e)
        {
            if (signature1.SignatureVerfied)
            {
                if (!signature1.SignatureAuto)
                {
					signature1.changeNetworkCredentials(signature1.SignatureUser, signature1.SignaturePassword);
					CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY = signature1.SignatureResourceIDKey;
					CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE = DateTime.Now;
                }
                else
                {
					CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_RESOURCE_ID_KEY = UserContext.getInstance().resourceID_key;
					CurrentContext.DSC.orderDetail.ORDERS[0].SIGNED_BY_DATE = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// After a manual signature the original network credentials are restored once the form's
        /// data is closed.
        /// </summary>
        private void ContextAwareNewOrder_OnDataClosed(object sender, EventArgs e)
        {
            if (signature1.SignatureVerfied && !signature1.SignatureAuto)
				signature1.changeNetworkCredentials(signature1.OriginalUser, signature1.OriginalPassword);
        }

		/// <summary>
		/// Enter in the ID box runs the lookup directly, with the lost-focus handler detached so
		/// the same ID is not looked up twice. SearchForUserEnteredPID re-adds the handler on its
		/// exit paths.
		/// </summary>
		private void txtPID_KeyUp(object sender, KeyEventArgs e)
		{
			Logger.Log(100596m);

			if (e.KeyCode == Keys.Return)
			{
				txtPID.LostFocus -= txtPID_LostFocus;
                txtPID.LostFocus -= txtPID_LostFocus;
				SearchForUserEnteredPID();
				txtPID.Focus();
			}
		}

        /// <summary>
        /// F4 anywhere on the form opens the patient search, and the key press is suppressed.
        /// </summary>
        private void ContextAwareNewOrder_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F4)
            {
                ubtnPatientSearch_Click(null, new EventArgs());
                e.SuppressKeyPress = true;
            }
        }
        #region Protocoling
        /// <summary>
        /// The modality group dropdown is hidden and the calendar filters by resource, or by
        /// protocol when protocoling is supported and its controls are shown.
        /// </summary>
        public override void InitSchedulingSettingsState(DataSetContainer dsc = null)
        {
            base.InitSchedulingSettingsState(dsc);

            SchedulingSettingsState.HideModalitySchedulingGroupDropdown = true;
            SchedulingSettingsState.FilterMode = AppointmentCalendar.FilterModeEnum.Resources;

            if (SchedulingSettingsState.IsProtocolingSupported &&
                !SchedulingSettingsState.HideProtocolControls)
            {
                SchedulingSettingsState.FilterMode = AppointmentCalendar.FilterModeEnum.Protocols;
            }
        }
        #endregion

        /// <summary>
        /// This method is used to get the value of control.
        /// </summary>
        /// <returns>
        /// Returns true or false.
        /// </returns>
        public bool GetPanesVisibilityState()
        {
            // Reports whether the patient history control is visible.
            return mPatientHistoryControl.Visible;
        }

        /// <summary>
        /// On first display, history and identification panes follow whether history rows exist,
        /// and the bottom buttons are made visible when there are none.
        /// </summary>
        private void ContextAwareNewOrder_Shown(object sender, System.EventArgs e)
        {
            if (mPatientHistoryControl.GetRowCount() > 0)
            {
                SetPatientHistoryAndIdentificationVisibility(true);
            }
            else
            {
                SetPatientHistoryAndIdentificationVisibility(false);

                this.SetBottomButtonsVisibility(true);
            }
        }

        /// <summary>
        /// The search control's close handler runs before the designer components and the base form
        /// are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (mSearchControl != null)
            {
                mSearchControl.BasePatientSearchControl_FormClosed(mSearchControl, null);
            }
            Logger.Log(100591m);

            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: splitContainer1's top holds the hidden visit grid popup and
        /// splitContainer2 (patient header above, search and data window below), and its bottom
        /// holds the button flow panel. The popup starts at (269, 63), the anchor
        /// PopulatePatientVisitOrderData centres around.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Velneto.LandeTor.UI.Main_Components.DataWindowViewers.ContextAwareNewOrder));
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
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.groupBox2 = new Infragistics.Win.Misc.UltraGroupBox();
            this.txtPID = new System.Windows.Forms.MaskedTextBox();
            this.lblPendingRequest = new System.Windows.Forms.Label();
            this.ubtnGenTempID = new Infragistics.Win.Misc.UltraButton();
            this.lblOrder = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnVisitGridExpand = new System.Windows.Forms.Button();
            this.lblDepartment = new System.Windows.Forms.Label();
            this.cboDepartment = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.txtVisitGridSelection = new Velneto.LandeTor.UI.Main_Components.DataWindowViewers.MyTextBox();
            this.ubtnPatientSearch = new Infragistics.Win.Misc.UltraButton();
            this.ubtnCreate = new Infragistics.Win.Misc.UltraButton();
            this.label2 = new System.Windows.Forms.Label();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.patientSearchGroupBox = new System.Windows.Forms.GroupBox();
            this.dataWindowContainer1 = new Velneto.LandeTor.UI.Main_Components.WorkItems.ContextAwareDWContainer();
            this.VisitDataGrid2 = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.ok2 = new Velneto.LandeTor.UI.Main_Components.WorkItems.OK();
            this.cancel2 = new Velneto.LandeTor.UI.Main_Components.WorkItems.Cancel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.signature1 = new Velneto.LandeTor.UI.Main_Components.Base.SignatureControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea3.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow3.SuspendLayout();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).BeginInit();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VisitDataGrid2)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.DefaultGroupSettings.ForceSerialization = true;
            this.ultraDockManager1.DefaultPaneSettings.AllowDockAsTab = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMaximize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.AllowMinimize = Infragistics.Win.DefaultableBoolean.False;
            this.ultraDockManager1.NavigatorSettings.PaneListMaxColumns = 1;
            this._RISFormUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 432);
            this._RISFormUnpinnedTabAreaBottom.Size = new System.Drawing.Size(1067, 0);
            this._RISFormUnpinnedTabAreaTop.Size = new System.Drawing.Size(1067, 0);
            this._RISFormUnpinnedTabAreaRight.Location = new System.Drawing.Point(1067, 0);
            this._RISFormUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 432);
            this._RISFormUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 432);
            this.pnlPatientIdentification.Size = new System.Drawing.Size(967, 61);
            this.pnlBottomButtons.Size = new System.Drawing.Size(1067, 23);
            this.pnlForPatientHistory.Size = new System.Drawing.Size(1067, 77);
            this.windowDockingArea3.Location = new System.Drawing.Point(0, 404);
            this.windowDockingArea3.Size = new System.Drawing.Size(1067, 28);
            this.dockableWindow2.Size = new System.Drawing.Size(95, 432);
            this.dockableWindow2.TabIndex = 41;
            this.windowDockingArea2.Size = new System.Drawing.Size(100, 432);
            this.dockableWindow3.Size = new System.Drawing.Size(1067, 23);
            this.dockableWindow3.TabIndex = 42;
            this.windowDockingArea1.Size = new System.Drawing.Size(967, 84);
            this.dockableWindow1.Size = new System.Drawing.Size(1067, 95);
            this.dockableWindow1.TabIndex = 40;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.groupBox2);
            this.splitContainer2.Panel1.Controls.Add(this.ubtnCreate);
            this.splitContainer2.Panel1.Controls.Add(this.label2);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer2.Size = new System.Drawing.Size(967, 304);
            this.splitContainer2.SplitterDistance = 72;
            this.splitContainer2.TabIndex = 36;
            // 
            // groupBox2
            // 
            this.groupBox2.AccessibleName = "UI.Orders.New.OpenForm";
            this.groupBox2.Controls.Add(this.txtPID);
            this.groupBox2.Controls.Add(this.lblPendingRequest);
            this.groupBox2.Controls.Add(this.ubtnGenTempID);
            this.groupBox2.Controls.Add(this.lblOrder);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnVisitGridExpand);
            this.groupBox2.Controls.Add(this.lblDepartment);
            this.groupBox2.Controls.Add(this.cboDepartment);
            this.groupBox2.Controls.Add(this.txtVisitGridSelection);
            this.groupBox2.Controls.Add(this.ubtnPatientSearch);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.HeaderPosition = Infragistics.Win.Misc.GroupBoxHeaderPosition.TopOnBorder;
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(967, 70);
            this.groupBox2.TabIndex = 51;
            this.groupBox2.Text = "Patient";
            // 
            // txtPID
            // 
            this.txtPID.Location = new System.Drawing.Point(6, 44);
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
            this.lblPendingRequest.Location = new System.Drawing.Point(605, 35);
            this.lblPendingRequest.Name = "lblPendingRequest";
            this.lblPendingRequest.Size = new System.Drawing.Size(32, 32);
            this.lblPendingRequest.TabIndex = 53;
            this.toolTip1.SetToolTip(this.lblPendingRequest, "Pending Request");
            this.lblPendingRequest.Visible = false;
            // 
            // ubtnGenTempID
            // 
            this.ubtnGenTempID.AccessibleName = "UI.Orders.New.Buttons.GenTempID";
            this.ubtnGenTempID.Location = new System.Drawing.Point(179, 13);
            this.ubtnGenTempID.Name = "ubtnGenTempID";
            this.ubtnGenTempID.Size = new System.Drawing.Size(75, 25);
            this.ubtnGenTempID.TabIndex = 2;
            this.ubtnGenTempID.Text = "&Tmp ID";
            this.toolTip1.SetToolTip(this.ubtnGenTempID, "Generate Temporary Patient ID");
            this.ubtnGenTempID.Click += new System.EventHandler(this.ubtnGenTempPID_Click);
            // 
            // lblOrder
            // 
            this.lblOrder.AccessibleName = "UI.Orders.New.OpenForm";
            this.lblOrder.AutoSize = true;
            this.lblOrder.Location = new System.Drawing.Point(271, 25);
            this.lblOrder.Name = "lblOrder";
            this.lblOrder.Size = new System.Drawing.Size(36, 13);
            this.lblOrder.TabIndex = 51;
            this.lblOrder.Text = "Order:";
            this.lblOrder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI.Orders.New.OpenForm";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 13);
            this.label1.TabIndex = 50;
            this.label1.Text = "ID:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnVisitGridExpand
            // 
            this.btnVisitGridExpand.BackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            this.btnVisitGridExpand.BackgroundImage = global::Velneto.LandeTor.UI.Properties.Resources.dropdown_disabled;
            this.btnVisitGridExpand.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.btnVisitGridExpand.FlatAppearance.BorderSize = 0;
            this.btnVisitGridExpand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVisitGridExpand.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnVisitGridExpand.Location = new System.Drawing.Point(581, 43);
            this.btnVisitGridExpand.Name = "btnVisitGridExpand";
            this.btnVisitGridExpand.Size = new System.Drawing.Size(16, 20);
            this.btnVisitGridExpand.TabIndex = 48;
            this.btnVisitGridExpand.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnVisitGridExpand.UseVisualStyleBackColor = false;
            this.btnVisitGridExpand.Click += new System.EventHandler(this.btnVisitGridExpand_Click);
            this.btnVisitGridExpand.MouseLeave += new System.EventHandler(this.btnVisitGridExpand_MouseLeave);
            this.btnVisitGridExpand.MouseHover += new System.EventHandler(this.btnVisitGridExpand_MouseHover);
            // 
            // lblDepartment
            // 
            this.lblDepartment.AccessibleName = "UI.Orders.New.OpenForm";
            this.lblDepartment.AutoSize = true;
            this.lblDepartment.Location = new System.Drawing.Point(551, 24);
            this.lblDepartment.Name = "lblDepartment";
            this.lblDepartment.Size = new System.Drawing.Size(105, 13);
            this.lblDepartment.TabIndex = 34;
            this.lblDepartment.Text = "Imaging Department:";
            this.lblDepartment.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblDepartment.Visible = false;
            // 
            // cboDepartment
            // 
            this.cboDepartment.AllowDefaultsToAddInactiveItems = true;
            this.cboDepartment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDepartment.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboDepartment.FormattingEnabled = true;
            this.cboDepartment.Location = new System.Drawing.Point(662, 35);
            this.cboDepartment.Name = "cboDepartment";
            this.cboDepartment.Size = new System.Drawing.Size(144, 21);
            this.cboDepartment.TabIndex = 4;
            this.cboDepartment.TabStop = false;
            this.cboDepartment.Visible = false;
            this.cboDepartment.SelectedIndexChanged += new System.EventHandler(this.cboDepartment_SelectedIndexChanged);
            // 
            // txtVisitGridSelection
            // 
            this.txtVisitGridSelection.BackColor = System.Drawing.SystemColors.Window;
            this.txtVisitGridSelection.Cursor = System.Windows.Forms.Cursors.Default;
            this.txtVisitGridSelection.Location = new System.Drawing.Point(274, 41);
            this.txtVisitGridSelection.Multiline = true;
            this.txtVisitGridSelection.Name = "txtVisitGridSelection";
            this.txtVisitGridSelection.ReadOnly = true;
            this.txtVisitGridSelection.Size = new System.Drawing.Size(325, 23);
            this.txtVisitGridSelection.TabIndex = 3;
            this.txtVisitGridSelection.Click += new System.EventHandler(this.btnVisitGridExpand_Click);
            this.txtVisitGridSelection.MouseLeave += new System.EventHandler(this.btnVisitGridExpand_MouseLeave);
            this.txtVisitGridSelection.MouseHover += new System.EventHandler(this.btnVisitGridExpand_MouseHover);
            // 
            // ubtnPatientSearch
            // 
            this.ubtnPatientSearch.AccessibleName = "UI.Orders.New.Buttons.PatientSearch";
            this.ubtnPatientSearch.Location = new System.Drawing.Point(179, 41);
            this.ubtnPatientSearch.Name = "ubtnPatientSearch";
            this.ubtnPatientSearch.Size = new System.Drawing.Size(75, 25);
            this.ubtnPatientSearch.TabIndex = 1;
            this.ubtnPatientSearch.Text = "&Search";
            this.toolTip1.SetToolTip(this.ubtnPatientSearch, "Press F4");
            this.ubtnPatientSearch.Click += new System.EventHandler(this.ubtnPatientSearch_Click_1);
            // 
            // ubtnCreate
            // 
            this.ubtnCreate.Enabled = false;
            this.ubtnCreate.Location = new System.Drawing.Point(1814, 81);
            this.ubtnCreate.Name = "ubtnCreate";
            this.ubtnCreate.Size = new System.Drawing.Size(75, 23);
            this.ubtnCreate.TabIndex = 36;
            this.ubtnCreate.Text = "Create";
            this.ubtnCreate.Visible = false;
            this.ubtnCreate.VisibleChanged += new System.EventHandler(this.ubtnCreate_VisibleChanged);
            this.ubtnCreate.Click += new System.EventHandler(this.ubtnCreate_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(293, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(26, 13);
            this.label2.TabIndex = 32;
            this.label2.Text = "Visit";
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.patientSearchGroupBox);
            this.splitContainer3.Panel1.Controls.Add(this.dataWindowContainer1);
            this.splitContainer3.Size = new System.Drawing.Size(967, 228);
            this.splitContainer3.SplitterDistance = 149;
            this.splitContainer3.TabIndex = 39;
            // 
            // patientSearchGroupBox
            // 
            this.patientSearchGroupBox.Location = new System.Drawing.Point(0, 0);
            this.patientSearchGroupBox.Name = "patientSearchGroupBox";
            this.patientSearchGroupBox.Size = new System.Drawing.Size(200, 100);
            this.patientSearchGroupBox.TabIndex = 38;
            this.patientSearchGroupBox.TabStop = false;
            this.patientSearchGroupBox.Text = "PatientSearch GroupBox";
            // 
            // dataWindowContainer1
            // 
            this.dataWindowContainer1.DataWindowName = "NewOrder";
            this.dataWindowContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataWindowContainer1.HasChanges = false;
            this.dataWindowContainer1.Location = new System.Drawing.Point(0, 0);
            this.dataWindowContainer1.Name = "dataWindowContainer1";
            this.dataWindowContainer1.Size = new System.Drawing.Size(967, 149);
            this.dataWindowContainer1.TabIndex = 37;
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
            appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.VisitDataGrid2.DisplayLayout.Override.CellAppearance = appearance8;
            this.VisitDataGrid2.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.VisitDataGrid2.DisplayLayout.Override.CellPadding = 0;
            this.VisitDataGrid2.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnDisplay;
            appearance9.Image = global::Velneto.LandeTor.UI.Properties.Resources.Filter_clear;
            this.VisitDataGrid2.DisplayLayout.Override.FilterClearButtonAppearance = appearance9;
            this.VisitDataGrid2.DisplayLayout.Override.FilterClearButtonLocation = Infragistics.Win.UltraWinGrid.FilterClearButtonLocation.RowBottom;
            this.VisitDataGrid2.DisplayLayout.Override.FilterUIType = Infragistics.Win.UltraWinGrid.FilterUIType.FilterRow;
            appearance10.BackColor = System.Drawing.Color.White;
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
            this.VisitDataGrid2.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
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
            appearance14.BackColor = System.Drawing.Color.White;
            this.VisitDataGrid2.DisplayLayout.Override.TemplateAddRowAppearance = appearance14;
            this.VisitDataGrid2.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.VisitDataGrid2.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.VisitDataGrid2.Location = new System.Drawing.Point(269, 63);
            this.VisitDataGrid2.Name = "VisitDataGrid2";
            this.VisitDataGrid2.Size = new System.Drawing.Size(483, 199);
            this.VisitDataGrid2.TabIndex = 38;
            this.VisitDataGrid2.Text = "ultraGrid1";
            this.VisitDataGrid2.Visible = false;
            this.VisitDataGrid2.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.VisitDataGrid2_AfterSelectChange);
            this.VisitDataGrid2.LostFocus += new System.EventHandler(this.VisitDataGrid2_LostFocus);
            // 
            // ok2
            // 
            this.ok2.AccessibleName = "UI.Orders.New.Buttons.OK";
            this.ok2.ActionSucceeded = true;
            this.ok2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ok2.AsyncSave = false;
            this.ok2.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.ok2.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ok2.DisplayText = "&Save";
            this.ok2.Enabled = false;
            this.ok2.ExtraSaveArgs = ((System.Collections.Generic.List<object>)(resources.GetObject("ok2.ExtraSaveArgs")));
            this.ok2.FitWidthToText = false;
            this.ok2.ForceSave = true;
            this.ok2.Location = new System.Drawing.Point(808, 3);
            this.ok2.Name = "ok2";
            this.ok2.ParentContextForm = this;
            this.ok2.ParentControl = this;
            this.ok2.Size = new System.Drawing.Size(75, 25);
            this.ok2.TabIndex = 2;
            this.ok2.WebServiceMethod = "orderCreated";
            // 
            // cancel2
            // 
            this.cancel2.AccessibleName = "JustTranslate";
            this.cancel2.ActionSucceeded = true;
            this.cancel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.cancel2.AsyncSave = false;
            this.cancel2.BackgroundImageHAlign = Infragistics.Win.HAlign.Default;
            this.cancel2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancel2.DisplayText = "&Close";
            this.cancel2.FitWidthToText = false;
            this.cancel2.Location = new System.Drawing.Point(889, 3);
            this.cancel2.Name = "cancel2";
            this.cancel2.ParentContextForm = this;
            this.cancel2.ParentControl = this;
            this.cancel2.Size = new System.Drawing.Size(75, 25);
            this.cancel2.TabIndex = 1;
            // 
            // groupBox1
            // 
            this.groupBox1.Location = new System.Drawing.Point(35, 72);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(200, 100);
            this.groupBox1.TabIndex = 38;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "PatientSearch GroupBox";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.cancel2);
            this.flowLayoutPanel1.Controls.Add(this.ok2);
            this.flowLayoutPanel1.Controls.Add(this.signature1);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 9);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(967, 31);
            this.flowLayoutPanel1.TabIndex = 39;
            // 
            // signature1
            // 
            this.signature1.AccessibleName = "UI.Orders.New.OpenForm";
            this.signature1.AutoSize = true;
            this.signature1.DisplayText = "Sign Order";
            this.signature1.Location = new System.Drawing.Point(437, 3);
            this.signature1.Mirrored = false;
            this.signature1.Name = "signature1";
            this.signature1.PermissionAutoSign = "UI.Orders.AutoSign";
            this.signature1.PermissionCanSign = "UI.Orders.CanSign";
            this.signature1.Size = new System.Drawing.Size(365, 19);
            this.signature1.TabIndex = 0;
            this.signature1.WebServiceMethod = "orderSigned";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(100, 84);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.VisitDataGrid2);
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.flowLayoutPanel1);
            this.splitContainer1.Size = new System.Drawing.Size(967, 348);
            this.splitContainer1.SplitterDistance = 304;
            this.splitContainer1.TabIndex = 39;
            // 
            // ContextAwareNewOrder
            // 
            this.AccessibleName = "UI.Orders.New.OpenForm";
            this.CancelButton = this.cancel2;
            this.ClientSize = new System.Drawing.Size(1067, 432);
            this.Controls.Add(this.splitContainer1);
            this.GetDataOnLoad = false;
            this.Name = "ContextAwareNewOrder";
            this.Text = "New Order";
            this.OnDataClosed += new System.EventHandler(this.ContextAwareNewOrder_OnDataClosed);
            this.BeforeDataCommitted += new System.EventHandler(this.ContextAwareNewOrder_BeforeDataCommitted);
            this.Load += new System.EventHandler(this.ContextAwareNewOrder_Load);
            this.Shown += new System.EventHandler(this.ContextAwareNewOrder_Shown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ContextAwareNewOrder_KeyUp);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaLeft, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaRight, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaTop, 0);
            this.Controls.SetChildIndex(this._RISFormUnpinnedTabAreaBottom, 0);
            this.Controls.SetChildIndex(this.windowDockingArea2, 0);
            this.Controls.SetChildIndex(this.windowDockingArea1, 0);
            this.Controls.SetChildIndex(this.windowDockingArea3, 0);
            this.Controls.SetChildIndex(this.splitContainer1, 0);
            this.Controls.SetChildIndex(this._RISFormAutoHideControl, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea3.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow3.ResumeLayout(false);
            this.dockableWindow3.PerformLayout();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.dockableWindow1.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel1.PerformLayout();
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.splitContainer3.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer3)).EndInit();
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.VisitDataGrid2)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Change the accessible name of all labels located on this form AND children.
        /// </summary>
        /// <param name="newAccessibleName">New Accessible name</param>
        protected void ChangeAccessibleName(string newAccessibleName)
		{
			// The header group, its labels, the signature control and the form itself all get the
			// same accessible name.
			groupBox2.AccessibleName = newAccessibleName;
			lblOrder.AccessibleName = newAccessibleName;
			label1.AccessibleName = newAccessibleName;
			lblDepartment.AccessibleName = newAccessibleName;
			signature1.AccessibleName = newAccessibleName;

			AccessibleName = newAccessibleName;
        }

    }
}
