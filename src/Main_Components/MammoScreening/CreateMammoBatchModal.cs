/*
 * Dialog that creates a mammo screening batch for a patient list supplied by the caller and asks
 * RISDataStore to schedule it. The user picks a study group (RP code), a study (SPS code), one or
 * more modalities, a date range and a set of default time slots. Lookup tables are read in the
 * constructor and on Load. Choosing an RP code fills the study list, and choosing a study refills
 * the modality grid, so the selections cascade in that order. Before showing the dialog the caller
 * sets mGroupKey and mPatientList. After an OK result it reads mBatchKey and mPrint back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Infrastructure;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Utils;
using System.Linq;
using System.Data;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    /// <summary>
    /// Dialog that creates a mammo screening batch and schedules it.
    /// </summary>
    public class CreateMammoBatchModal : RISForm
    {
        /// <summary>
        /// Key of the screening group the new batch belongs to; btnOK_Click loads this group from
        /// the data store, so it must be set before OK is pressed.
        /// </summary>
        public decimal mGroupKey;
        /// <summary>
        /// Patient keys assigned to the new batch; btnOK_Click converts the list to an array, so it
        /// must be non-null by then.
        /// </summary>
        public List<decimal> mPatientList;
        public MammoScreeningGroup mMsg;
        /// <summary>
        /// Output: whether the print-letters box was ticked when OK succeeded.
        /// </summary>
        public bool mPrint;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Infragistics.Win.Misc.UltraGroupBox ugbBatchDetails;
        private UltraGrid ugTimeSlots;
        private System.Windows.Forms.ComboBox cboRP;
        private System.Windows.Forms.TextBox txtBatchDesc;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbxPrintLetters;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblBatchDesc;
        private VelnetoDateTimePicker dtSchedTo;
        private System.Windows.Forms.ComboBox cboSPS;
        private VelnetoDateTimePicker dtSchedFrom;
        private Infragistics.Win.Misc.UltraGroupBox ultraGroupModalities;
        private System.Windows.Forms.Panel pnlModGrid;
        private UltraGrid ugModalities;
        private System.Windows.Forms.Panel pnlButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.Button btnAdd;

        /// <summary>
        /// The field initializers create empty instances only so their DataSetName can be read in
        /// the constructor, which then replaces each with the lookup table of that name.
        /// </summary>
        private RPCodes mdsRPCodes = new RPCodes();
        private SPSCodes mdsSPSCodes = new SPSCodes();
        private ModalityScheduleGroup mdsModSchedGroup = new ModalityScheduleGroup();
        private Modality mdsModalities = new Modality();
        private ProcedurePlan mdsProcPlan = new ProcedurePlan();
        private OrganizationStructure mdsOrgStruct = new OrganizationStructure();
        private MammoDefaultTimeslot mdsSlots = new MammoDefaultTimeslot();
        private MammoDefaultTimeslotHeader mdsHeader = new MammoDefaultTimeslotHeader();
        private ModalityScheduleGroup msg = new ModalityScheduleGroup();
        /// <summary>
        /// Output: key returned by assignPatientToBatch; stays 0 unless OK completes.
        /// </summary>
        public decimal mBatchKey = 0;
        /// <summary>
        /// Maps a position in cboHeaders to the header key of the row shown there, rebuilt by
        /// PopulateHeaderDropDown.
        /// </summary>
        private Dictionary<int, decimal> mIndexToHeaderKey = new Dictionary<int,decimal>();
        private System.Windows.Forms.ComboBox cboHeaders;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Loads every lookup table except the time slots before InitializeComponent runs; the time
        /// slot table is fetched later in the Load handler.
        /// </summary>
        public CreateMammoBatchModal()
        {
            
            mdsSPSCodes = (SPSCodes)RISDataStore.getInstance().getLookupTable(mdsSPSCodes.DataSetName);
            mdsProcPlan = (ProcedurePlan)RISDataStore.getInstance().getLookupTable(mdsProcPlan.DataSetName);
            mdsRPCodes = (RPCodes)RISDataStore.getInstance().getLookupTable(mdsRPCodes.DataSetName);
            mdsModSchedGroup = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable(mdsModSchedGroup.DataSetName);
            mdsModalities = (Modality)RISDataStore.getInstance().getLookupTable(mdsModalities.DataSetName);
            mdsOrgStruct = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(mdsOrgStruct.DataSetName);
            msg = (ModalityScheduleGroup)RISDataStore.getInstance().getLookupTable(msg.DataSetName);
            mdsHeader = (MammoDefaultTimeslotHeader)RISDataStore.getInstance().getLookupTable(mdsHeader.DataSetName);

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        #region StaticFunction

        /// <summary>
        /// Fill the study group dropdown with the groups available for mammo batches
        /// </summary>
        private void PopulateGroupDropDown()
        {
            // Builds an empty copy of the RP code schema holding a blank placeholder row with key
            // -1, followed by the configured group keys in configured order. The -1 key is what
            // btnOK_Click and PopulateProcedureDropDown test for "nothing chosen".
            decimal[] authorized = GUIConfiguration.getInstance().BatchMammoAvailableGroups;
            RPCodes rpCodes = new RPCodes();
            rpCodes = (RPCodes)mdsRPCodes.Clone();
            RPCodes.RP_CODERow selectRPCodeRow;
            selectRPCodeRow = rpCodes.RP_CODE.NewRP_CODERow();
            selectRPCodeRow.RP_CODE_KEY = -1;
            selectRPCodeRow.CODE = "";
            selectRPCodeRow.DESCRIPTION = "";
            selectRPCodeRow.VIEW_ONLY = "Y";
            selectRPCodeRow.ACTIVE = "Y";
            selectRPCodeRow.CODING_SCHEME_KEY = -1;
            selectRPCodeRow.LAST_UPDATED = DateTime.Now;
            rpCodes.RP_CODE.AddRP_CODERow(selectRPCodeRow);

            foreach (decimal key in authorized)
            {
                RPCodes.RP_CODERow modRow = rpCodes.RP_CODE.NewRP_CODERow();
                // Copies the values of the lookup row rather than adding the lookup row itself,
                // because a DataRow can belong to only one table.
                modRow.ItemArray = mdsRPCodes.RP_CODE.FindByRP_CODE_KEY(key).ItemArray;
                rpCodes.RP_CODE.AddRP_CODERow(modRow);
            }

            // Setting DataSource first raises SelectedIndexChanged for index 0, the placeholder,
            // which cboRP_SelectedIndexChanged ignores.
            cboRP.DataSource = rpCodes.RP_CODE;
            cboRP.DisplayMember = rpCodes.RP_CODE.DESCRIPTIONColumn.ColumnName;
            cboRP.ValueMember = rpCodes.RP_CODE.RP_CODE_KEYColumn.ColumnName;
            cboRP.DropDownStyle = ComboBoxStyle.DropDownList;

        }
	
        /// <summary>
        /// Update the Procedure Description dropdown using the selection of the RP Code dropdown
        /// </summary>
        private void PopulateProcedureDropDown()
        {

            object selected = cboRP.SelectedItem;
            // Reads the key from the selected DataRowView instead of SelectedValue, so it works
            // whatever ValueMember is.
            decimal rpKey = (decimal)((DataRowView)selected)[mdsRPCodes.RP_CODE.RP_CODE_KEYColumn.ColumnName];
            
            // For the placeholder (-1) the study list is left as it was, and likewise when no plan
            // rows match.
            if (rpKey != -1)
            {
                // Finds every procedure plan row for this RP code; several rows may share an SPS
                // code.
                DataRow[] planRows = mdsProcPlan.RP_PLAN.Select(mdsProcPlan.RP_PLAN.RP_CODE_KEYColumn + " = '" + rpKey + "'");
                SPSCodes spsCodes = new SPSCodes();
                List<decimal> addedCodes = new List<decimal>();
                foreach (DataRow planRow in planRows)
                {
                    decimal spsKey = (decimal)planRow[mdsProcPlan.RP_PLAN.SPS_CODE_KEYColumn.ColumnName];

                    SPSCodes.SPS_CODERow row = mdsSPSCodes.SPS_CODE.FindBySPS_CODE_KEY(spsKey);

                    //Because cloning the mdsSPSCodes takes too long, manually coping the necessary stuff. 
                    SPSCodes.SPS_CODERow newRow = spsCodes.SPS_CODE.NewSPS_CODERow();
                    newRow.ItemArray=row.ItemArray;
                    // addedCodes keeps each SPS code once. For example, plan rows with SPS keys 5,
                    // 7, 5 give a list of 5 and 7.
                    if(!addedCodes.Contains(row.SPS_CODE_KEY))
                    {
                        spsCodes.SPS_CODE.AddSPS_CODERow(newRow);
                        addedCodes.Add(row.SPS_CODE_KEY);
                    }
                }
                if(spsCodes.SPS_CODE.Rows.Count>0)
                {
                    // DataSource is set before ValueMember, so the SelectedIndexChanged raised
                    // here sees SelectedValue as the DataRowView item; cboSPS_SelectedIndexChanged
                    // handles that case.
                    cboSPS.DataSource = spsCodes.SPS_CODE;
                    cboSPS.DisplayMember = spsCodes.SPS_CODE.DESCRIPTIONColumn.ColumnName;
                    cboSPS.ValueMember = spsCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName;
                    cboSPS.DropDownStyle = ComboBoxStyle.DropDownList;
                }
            }
        }

        /// <summary>
        /// Update the Modality Data Grid using the Procedure Plan table for the selected RP code
        /// </summary>
        /// <param name="SPSCode">The SPS Code used in the Procedure Plan</param>
        private void PopulateModalityGrid(decimal SPSCode)
        {
         
            // Selects schedule rows for the chosen SPS code within the user's default modality
            // schedule group only.
            ModalityScheduleGroup.MODALITY_SCHEDULERow[] planRows = (ModalityScheduleGroup.MODALITY_SCHEDULERow[])msg.MODALITY_SCHEDULE.Select(msg.MODALITY_SCHEDULE.SPS_CODE_KEYColumn.ColumnName + " = " + SPSCode
                + " and " + msg.MODALITY_SCHEDULE.MODALITY_SCHEDULE_GROUP_KEYColumn.ColumnName + " = " + UserContext.getInstance().DefaultModalityScheduleGroupKey);
            Modality modalities = new Modality();
            modalities = (Modality)mdsModalities.Clone();
            
            foreach (ModalityScheduleGroup.MODALITY_SCHEDULERow row in planRows)
            {
                Modality.MODALITYRow modRow = this.mdsModalities.MODALITY.FindByMODALITY_KEY(row.MODALITY_KEY);
                // Keeps a modality only if ACTIVE is "Y" in any case, it opened before now, and it
                // has no close date or closes after now. A modality closing an hour from now is
                // listed; one that opens tomorrow is not.
                if ((modRow.ACTIVE.ToUpper().Equals("Y")) && modRow.OPEN_DATE.CompareTo(DateTime.Now) < 0 && ((modRow.IsCLOSE_DATENull()) || (modRow.CLOSE_DATE.CompareTo(DateTime.Now) > 0)))
                {
                    //Only want active modalities in scope in the list in the view.
                    Modality.MODALITYRow newRow = modalities.MODALITY.NewMODALITYRow();
                    newRow.ItemArray = modRow.ItemArray;
                    modalities.MODALITY.AddMODALITYRow(newRow);
                }
            }
            
            //Adding data table for UltraGrid data
            DataTable ntable = new DataTable();

            ntable.Columns.Add(MODALITY.MODALITY_KEYColumn.ColumnName, MODALITY.MODALITY_KEYColumn.DataType);
            ntable.Columns.Add(MODALITY.CODEColumn.ColumnName, MODALITY.CODEColumn.DataType);
            ntable.Columns.Add(MODALITY.DESCRIPTIONColumn.ColumnName, MODALITY.DESCRIPTIONColumn.DataType);
            // The "Org " prefix is needed because a DataTable rejects a second column named CODE
            // or DESCRIPTION, and both already come from the modality columns.
            ntable.Columns.Add("Org " + ORG_STRUCTURE.CODEColumn.ColumnName, ORG_STRUCTURE.CODEColumn.DataType);
            ntable.Columns.Add("Org " + ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName, ORG_STRUCTURE.DESCRIPTIONColumn.DataType);
            ntable.Columns.Add(ORG_STRUCTURE.DISPLAY_PATH_NAMEColumn.ColumnName, ORG_STRUCTURE.DISPLAY_PATH_NAMEColumn.DataType);

            foreach (Modality.MODALITYRow modality in modalities.MODALITY.Rows)
            {
                // Each modality's organization row is looked up by key to fill the three Org
                // columns of the flat grid table.
                OrganizationStructure.ORG_STRUCTURERow orgRow = mdsOrgStruct.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(modality.ORG_STRUCTURE_KEY);

                DataRow row = ntable.NewRow();

                row[MODALITY.MODALITY_KEYColumn.ColumnName] = modality.MODALITY_KEY;
                row[MODALITY.CODEColumn.ColumnName] = modality.CODE;
                row[MODALITY.DESCRIPTIONColumn.ColumnName] = modality.DESCRIPTION;
                row["Org " + ORG_STRUCTURE.CODEColumn.ColumnName] = orgRow.CODE;
                row["Org " + ORG_STRUCTURE.DESCRIPTIONColumn.ColumnName] = orgRow.DESCRIPTION;
                row[ORG_STRUCTURE.DISPLAY_PATH_NAMEColumn.ColumnName] = orgRow.DISPLAY_PATH_NAME;
                ntable.Rows.Add(row);
            }

            ugModalities.DataSource = ntable;

            UtilsLib.ModifyGridHeaders(ref ugModalities, true);

            foreach (UltraGridColumn col in ugModalities.DisplayLayout.Bands[0].Columns)
            {
                col.PerformAutoResize();
            }
            UtilsLib.ModifyGridHeaders(ref ugModalities, true);
            
            //Clear selection when list is redisplayed
            ugModalities.Selected.Rows.Clear();
            ugModalities.ActiveRow = null;

        }
	

        #endregion


        #region UI_Methods

        private void CreateMammoBatchModal_Layout(object sender, LayoutEventArgs e)
        {
        }
	

        

        private void cboRP_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Index 0 is the blank placeholder row added first in PopulateGroupDropDown, so the
            // study list is not rebuilt for it.
            if ((decimal)cboRP.SelectedIndex != 0)
            {
                PopulateProcedureDropDown();
            }
            
        }

		
       

        /// <summary>
        /// Close this selection form.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

		/// <summary>
		/// Create the batch for the patients and schedule it
		/// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            //Gather list of selected modality keys.
            List<decimal> selectedMods = new List<decimal>();
            // The key is read back as text and parsed, and repeats are dropped, so selectedMods
            // holds distinct modality keys.
            foreach (UltraGridRow row in ugModalities.Selected.Rows)
            {
                string val = row.Cells[mdsModalities.MODALITY.MODALITY_KEYColumn.ColumnName].Value.ToString();
                decimal result = 0;
                if (decimal.TryParse(val, out result))
                {
                    if (!selectedMods.Contains(result))
                    {
                        selectedMods.Add(result);
                    }
                }
            }
            //Validation of inputs
            if (selectedMods.Count < 1)
            {
                MessageBoxCS.Show("Please select one or more modalities.");
            }
            else if ((decimal)cboRP.SelectedValue == -1)
            {
                MessageBoxCS.Show("Please select an RP code.");
            }
            else if ((decimal)cboSPS.SelectedValue == -1)
            {
                MessageBoxCS.Show("Please select a study.");
            }
            else if (txtBatchDesc.Text.Equals(String.Empty))
            {
                MessageBoxCS.Show("Please specify a description for the batch.");
            }
            else
            {
                //Assembly the proceudre inputs.
                SPSDetail spsSP = new SPSDetail();
                // Wraps the chosen SPS and RP codes in a one-row-each SPSDetail, the procedure
                // input for scheduleMammoBatch.
                SPSDetail.SPSRow spsRow = spsSP.SPS.NewSPSRow();
                SPSDetail.REQUESTED_PROCEDURERow rpRow = spsSP.REQUESTED_PROCEDURE.NewREQUESTED_PROCEDURERow();
                spsRow.SPS_CODE_KEY = (decimal)cboSPS.SelectedValue;
                rpRow.RP_CODE_KEY = (decimal)cboRP.SelectedValue;

                spsSP.SPS.AddSPSRow(spsRow);
                spsSP.REQUESTED_PROCEDURE.AddREQUESTED_PROCEDURERow(rpRow);


                //Assemble scheduler label inputs.
                int[] schedulerLabels=null;

                //Load the screening group.
                MammoScreeningGroup mammoSession = new MammoScreeningGroup();
                // A fresh copy of the screening group is fetched so the new batch row can be built
                // inside it.
                mammoSession = RISDataStore.getInstance().getMammoScreeningGroup(this.mGroupKey);
                //Create a new batch.
                MammoScreeningGroup.MAMMO_BATCHRow batchRow = mammoSession.MAMMO_BATCH.NewMAMMO_BATCHRow();
                batchRow.MAMMO_GROUP_KEY = this.mGroupKey;
                batchRow.DESCRIPTION = txtBatchDesc.Text;
                batchRow.CREATED_DATE = DateTime.Now;
                batchRow.USERID = UserContext.getInstance().userID;
                if (cbxPrintLetters.Checked)
                    batchRow.PRINT_FLAG = "Y";
                else
                    batchRow.PRINT_FLAG = "N";
                mammoSession.MAMMO_BATCH.AddMAMMO_BATCHRow(batchRow);

                // The batch key returned by the store, not the local row's key, is used from here
                // on.
                decimal batchKey = RISDataStore.getInstance().assignPatientToBatch(mammoSession, batchRow.MAMMO_BATCH_KEY, mPatientList.ToArray());
                
                // The end of the range defaults to one month after From. It switches to the To
                // picker's value once To differs from its MinDate. Because changing From sets To
                // to one day later, editing From normally makes the end From plus one day.
                DateTime fromDate = dtSchedFrom.DateTime.AddMonths(1);
                if (dtSchedTo.MinDate.CompareTo(dtSchedTo.DateTime) != 0)
                {
                    fromDate = dtSchedTo.DateTime;
                }

                //Drop the local batch row again.
                batchRow.Delete();

                //Pass procedure to the Server.
                RISDataStore.getInstance().scheduleMammoBatch(mammoSession, schedulerLabels, batchKey, selectedMods.ToArray(), spsSP, mdsSlots, dtSchedFrom.DateTime, fromDate);
                // Undoes local changes to the slot table, including slots added, edited or removed
                // in the grid and the inactive rows PopulateGrid marked deleted, returning it to
                // its last accepted state.
                mdsSlots.RejectChanges();
                mBatchKey = batchKey;
                mPrint = cbxPrintLetters.Checked;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// Binds the slot table to the time slot grid, showing only the FROM_TIME and TO_TIME
        /// columns as editable.
        /// </summary>
        private void PopulateGrid()
        {
            //Hide Items marked as delete
            foreach (MammoDefaultTimeslot.MAMMO_DEFAULT_TIMESLOTRow row in this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.Select(this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.ACTIVEColumn.ColumnName + " = 'N'"))
            {
                // Marking inactive rows deleted hides them because a new DataView shows current
                // rows only, which leaves out deleted ones.
                row.Delete();
            }

            DataView dv = new DataView(this.mdsSlots.MAMMO_DEFAULT_TIMESLOT);

            ugTimeSlots.DataSource = dv;
            UtilsLib.ModifyGridHeaders(ref ugTimeSlots);

            ugTimeSlots.DisplayLayout.Bands[0].Columns[this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.MAMMO_DEFAULT_TIMESLOT_KEYColumn.ColumnName].Hidden = true;
            ugTimeSlots.DisplayLayout.Bands[0].Columns[this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.SEQUENCE_IDColumn.ColumnName].Hidden = true;
            // "HH" is the 24-hour hour, so 14:30 shows as 14:30.
            ugTimeSlots.DisplayLayout.Bands[0].Columns[this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.FROM_TIMEColumn.ColumnName].Format = "HH:mm";
            ugTimeSlots.DisplayLayout.Bands[0].Columns[this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.TO_TIMEColumn.ColumnName].Format = "HH:mm";
            ugTimeSlots.DisplayLayout.Bands[0].Columns[this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.LAST_UPDATEDColumn.ColumnName].Hidden = true;
            ugTimeSlots.DisplayLayout.Bands[0].Columns[this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.ACTIVEColumn.ColumnName].Hidden = true;

            foreach (UltraGridColumn col in ugTimeSlots.DisplayLayout.Bands[0].Columns)
            {
                if ((col.Key == this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.FROM_TIMEColumn.ColumnName) || (col.Key == this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.TO_TIMEColumn.ColumnName))
                {
                    // Only the two time columns take input, through a time mask; every other
                    // column is disabled.
                    col.CellActivation = Activation.AllowEdit;
                    col.CellClickAction = CellClickAction.CellSelect;
                    col.Editor = new Infragistics.Win.EditorWithMask();
                    col.MaskInput = "{time}";
                }
                else
                {
                    col.CellActivation = Activation.Disabled;
                }
            }
            
        }

        /// <summary>
        /// mdsSlots must be assigned before PopulateHeaderDropDown, because it ends by binding that
        /// table in PopulateGrid.
        /// </summary>
        private void CreateMammoBatchModal_Load(object sender, EventArgs e)
        {
            //Get the setting Dataset
            this.mdsSlots = (MammoDefaultTimeslot)RISDataStore.getInstance().getLookupTable(this.mdsSlots.DataSetName);
            //Populate Header Dropdown
            PopulateHeaderDropDown();
            
            //Populate the Group dropdown for mammo batch
            PopulateGroupDropDown();//Populate the RP Code dropdown.  
        }

        /// <summary>
        /// Needs at least one header row, because setting SelectedIndex to 0 on an empty list
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        private void PopulateHeaderDropDown()
        {
            mIndexToHeaderKey = new Dictionary<int, decimal>();

            //Add the rows
            foreach (MammoDefaultTimeslotHeader.MAMMO_DEFAULT_TIMESLOT_HEADERRow row in this.mdsHeader.MAMMO_DEFAULT_TIMESLOT_HEADER.Rows)
            {
                // Items.Add returns the position of the new entry, which becomes the dictionary
                // key.
                int index = this.cboHeaders.Items.Add(row.DESCRIPTION);
                //Provide a mapping so we can get the Key easily.
                mIndexToHeaderKey.Add(index, row.MAMMO_TIMESLOT_HEADER_KEY);
            }
            //Set the selection to defualt
            this.cboHeaders.SelectedIndex = 0;

            //Call the grid refresh function
            PopulateGrid();
        }

        /// <summary>
        /// This function will update the modality grid when the selection of the SPS combo box changes.
        /// It will retrive the SPS code and pass it to the PopulateModalityGrid function.
        /// </summary>
        /// <param name="sender">Set by the UI object</param>
        /// <param name="e">Set by the UI object</param>
        private void cboSPS_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Get the Selected SPS code for the modality grid
            decimal spsCodeKey = 0;
            // SelectedValue is the bound DataRowView while ValueMember is not yet set, and the
            // decimal key afterwards; in any other case the key stays 0.
            if (cboSPS.SelectedValue is DataRowView)
            {
                spsCodeKey = (decimal)(cboSPS.SelectedValue as DataRowView)[this.mdsSPSCodes.SPS_CODE.SPS_CODE_KEYColumn.ColumnName];
            }
            else if (cboSPS.SelectedValue is decimal)
            {
                spsCodeKey = (decimal)(cboSPS.SelectedValue);
            }
            //Refresh the modality grid 
            PopulateModalityGrid(spsCodeKey);
        }

        /// <summary>
        /// Move the end date to one day after the new start date.
        /// </summary>
        private void dtSchedFrom_ValueChanged(object sender, EventArgs e)
        {
            // Any change to From overwrites the To value, for example a From of 09:00 on one day
            // gives a To of 09:00 the next day.
            dtSchedTo.DateTime = dtSchedFrom.DateTime.AddDays(1);
        }

        private void dtSchedFrom_Layout(object sender, LayoutEventArgs e)
        {
            // Registers the whole form, not just this picker, and does so on every layout pass of
            // the picker.
            AuthorizationManager.Register(this);
        }

        /// <summary>
        /// Add a new active time slot at the end of the list.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            // The new row is added to the bound table, so it appears in the grid through the
            // DataView.
            MammoDefaultTimeslot.MAMMO_DEFAULT_TIMESLOTRow slotRow = this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.NewMAMMO_DEFAULT_TIMESLOTRow();
            slotRow.ACTIVE = "Y";
            // SEQUENCE_ID is the count of rows currently in the grid, so with three visible slots
            // the new one gets 3, one past the last zero-based position.
            slotRow.SEQUENCE_ID = Enumerable.Count<UltraGridRow>(ugTimeSlots.Rows);
            // Both times start at midnight of today and are set through the grid's time mask.
            slotRow.FROM_TIME = DateTime.Now.Date;
            slotRow.TO_TIME = DateTime.Now.Date;
            this.mdsSlots.MAMMO_DEFAULT_TIMESLOT.AddMAMMO_DEFAULT_TIMESLOTRow(slotRow);
        }

        /// <summary>
        /// Remove the active time slot without asking.
        /// </summary>
        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Without an active row the click does nothing.
            if (ugTimeSlots.ActiveRow != null)
            {
                // Passing false deletes without the grid's confirmation prompt; the underlying row
                // is marked deleted and is restored by RejectChanges when OK completes.
                ugTimeSlots.ActiveRow.Delete(false);
            }
        }

        private void cboHeaders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Rebinds the time slot grid whenever a different header is chosen.
            PopulateGrid();
        }
	

        #endregion


        #region Cleanup

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are disposed only when called from Dispose, not from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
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
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.cbxPrintLetters = new System.Windows.Forms.CheckBox();
            this.cboHeaders = new System.Windows.Forms.ComboBox();
            this.ugbBatchDetails = new Infragistics.Win.Misc.UltraGroupBox();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.ugTimeSlots = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.cboRP = new System.Windows.Forms.ComboBox();
            this.txtBatchDesc = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblBatchDesc = new System.Windows.Forms.Label();
            this.dtSchedTo = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.cboSPS = new System.Windows.Forms.ComboBox();
            this.dtSchedFrom = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.VelnetoDateTimePicker();
            this.ultraGroupModalities = new Infragistics.Win.Misc.UltraGroupBox();
            this.pnlModGrid = new System.Windows.Forms.Panel();
            this.ugModalities = new Infragistics.Win.UltraWinGrid.UltraGrid();
            this.pnlButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugbBatchDetails)).BeginInit();
            this.ugbBatchDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugTimeSlots)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtSchedTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtSchedFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupModalities)).BeginInit();
            this.ultraGroupModalities.SuspendLayout();
            this.pnlModGrid.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugModalities)).BeginInit();
            this.pnlButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.IsSplitterFixed = true;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.cbxPrintLetters);
            this.splitContainer1.Panel1.Controls.Add(this.cboHeaders);
            this.splitContainer1.Panel1.Controls.Add(this.ugbBatchDetails);
            this.splitContainer1.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.ultraGroupModalities);
            this.splitContainer1.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.splitContainer1.Size = new System.Drawing.Size(910, 394);
            this.splitContainer1.SplitterDistance = 508;
            this.splitContainer1.TabIndex = 21;
            // 
            // cbxPrintLetters
            // 
            this.cbxPrintLetters.AccessibleName = "JustTranslate";
            this.cbxPrintLetters.AutoSize = true;
            this.cbxPrintLetters.Location = new System.Drawing.Point(114, 124);
            this.cbxPrintLetters.Name = "cbxPrintLetters";
            this.cbxPrintLetters.Size = new System.Drawing.Size(146, 17);
            this.cbxPrintLetters.TabIndex = 7;
            this.cbxPrintLetters.Text = "Print letters with schedule";
            this.cbxPrintLetters.UseVisualStyleBackColor = true;
            // 
            // cboHeaders
            // 
            this.cboHeaders.FormattingEnabled = true;
            this.cboHeaders.Location = new System.Drawing.Point(331, 122);
            this.cboHeaders.Name = "cboHeaders";
            this.cboHeaders.Size = new System.Drawing.Size(167, 21);
            this.cboHeaders.TabIndex = 19;
            this.cboHeaders.SelectedIndexChanged += new System.EventHandler(this.cboHeaders_SelectedIndexChanged);
            // 
            // ugbBatchDetails
            // 
            this.ugbBatchDetails.Controls.Add(this.btnRemove);
            this.ugbBatchDetails.Controls.Add(this.btnAdd);
            this.ugbBatchDetails.Controls.Add(this.ugTimeSlots);
            this.ugbBatchDetails.Controls.Add(this.cboRP);
            this.ugbBatchDetails.Controls.Add(this.txtBatchDesc);
            this.ugbBatchDetails.Controls.Add(this.label3);
            this.ugbBatchDetails.Controls.Add(this.label4);
            this.ugbBatchDetails.Controls.Add(this.label2);
            this.ugbBatchDetails.Controls.Add(this.label1);
            this.ugbBatchDetails.Controls.Add(this.lblBatchDesc);
            this.ugbBatchDetails.Controls.Add(this.dtSchedTo);
            this.ugbBatchDetails.Controls.Add(this.cboSPS);
            this.ugbBatchDetails.Controls.Add(this.dtSchedFrom);
            this.ugbBatchDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ugbBatchDetails.Location = new System.Drawing.Point(0, 0);
            this.ugbBatchDetails.Name = "ugbBatchDetails";
            this.ugbBatchDetails.Size = new System.Drawing.Size(508, 394);
            this.ugbBatchDetails.TabIndex = 18;
            this.ugbBatchDetails.Text = "Batch Details";
            // 
            // btnRemove
            // 
            this.btnRemove.AccessibleName = "JustTranslate";
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnRemove.Location = new System.Drawing.Point(195, 365);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 23;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.AccessibleName = "JustTranslate";
            this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAdd.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnAdd.Location = new System.Drawing.Point(114, 365);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 22;
            this.btnAdd.Text = "Add";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // ugTimeSlots
            // 
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            appearance3.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugTimeSlots.DisplayLayout.Appearance = appearance3;
            this.ugTimeSlots.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugTimeSlots.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.ForwardDiagonal;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            this.ugTimeSlots.DisplayLayout.GroupByBox.Appearance = appearance2;
            appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugTimeSlots.DisplayLayout.GroupByBox.BandLabelAppearance = appearance4;
            this.ugTimeSlots.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance1.BackColor2 = System.Drawing.SystemColors.Control;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance1.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugTimeSlots.DisplayLayout.GroupByBox.PromptAppearance = appearance1;
            this.ugTimeSlots.DisplayLayout.MaxColScrollRegions = 1;
            this.ugTimeSlots.DisplayLayout.MaxRowScrollRegions = 1;
            appearance19.BackColor = System.Drawing.SystemColors.Window;
            appearance19.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugTimeSlots.DisplayLayout.Override.ActiveCellAppearance = appearance19;
            appearance12.BackColor = System.Drawing.SystemColors.Highlight;
            appearance12.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugTimeSlots.DisplayLayout.Override.ActiveRowAppearance = appearance12;
            this.ugTimeSlots.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.ugTimeSlots.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.ugTimeSlots.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
            this.ugTimeSlots.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this.ugTimeSlots.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugTimeSlots.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            this.ugTimeSlots.DisplayLayout.Override.CardAreaAppearance = appearance23;
            appearance7.BorderColor = System.Drawing.Color.Silver;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugTimeSlots.DisplayLayout.Override.CellAppearance = appearance7;
            this.ugTimeSlots.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugTimeSlots.DisplayLayout.Override.CellPadding = 0;
            appearance11.BackColor = System.Drawing.SystemColors.Control;
            appearance11.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance11.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance11.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance11.BorderColor = System.Drawing.SystemColors.Window;
            this.ugTimeSlots.DisplayLayout.Override.GroupByRowAppearance = appearance11;
            appearance21.TextHAlignAsString = "Left";
            this.ugTimeSlots.DisplayLayout.Override.HeaderAppearance = appearance21;
            this.ugTimeSlots.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugTimeSlots.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            appearance6.BorderColor = System.Drawing.Color.Silver;
            this.ugTimeSlots.DisplayLayout.Override.RowAppearance = appearance6;
            this.ugTimeSlots.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugTimeSlots.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugTimeSlots.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugTimeSlots.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugTimeSlots.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugTimeSlots.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance5.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugTimeSlots.DisplayLayout.Override.TemplateAddRowAppearance = appearance5;
            this.ugTimeSlots.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugTimeSlots.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugTimeSlots.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugTimeSlots.Location = new System.Drawing.Point(113, 157);
            this.ugTimeSlots.Name = "ugTimeSlots";
            this.ugTimeSlots.Size = new System.Drawing.Size(385, 202);
            this.ugTimeSlots.TabIndex = 8;
            this.ugTimeSlots.Text = "ugTimeSlots";
            // 
            // cboRP
            // 
            this.cboRP.FormattingEnabled = true;
            this.cboRP.Location = new System.Drawing.Point(114, 20);
            this.cboRP.Name = "cboRP";
            this.cboRP.Size = new System.Drawing.Size(167, 21);
            this.cboRP.TabIndex = 2;
            this.cboRP.SelectedIndexChanged += new System.EventHandler(this.cboRP_SelectedIndexChanged);
            // 
            // txtBatchDesc
            // 
            this.txtBatchDesc.Location = new System.Drawing.Point(114, 87);
            this.txtBatchDesc.Name = "txtBatchDesc";
            this.txtBatchDesc.Size = new System.Drawing.Size(385, 20);
            this.txtBatchDesc.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AccessibleName = "JustTranslate";
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(11, 57);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.TabIndex = 11;
            this.label3.Text = "From:";
            // 
            // label4
            // 
            this.label4.AccessibleName = "JustTranslate";
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(281, 57);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "To:";
            // 
            // label2
            // 
            this.label2.AccessibleName = "JustTranslate";
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(281, 23);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Study:";
            // 
            // label1
            // 
            this.label1.AccessibleName = "JustTranslate";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 23);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Study Group:";
            // 
            // lblBatchDesc
            // 
            this.lblBatchDesc.AccessibleName = "JustTranslate";
            this.lblBatchDesc.AutoSize = true;
            this.lblBatchDesc.Location = new System.Drawing.Point(11, 87);
            this.lblBatchDesc.Name = "lblBatchDesc";
            this.lblBatchDesc.Size = new System.Drawing.Size(94, 13);
            this.lblBatchDesc.TabIndex = 21;
            this.lblBatchDesc.Text = "Batch Description:";
            // 
            // dtSchedTo
            // 
            this.dtSchedTo.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.dtSchedTo.Location = new System.Drawing.Point(332, 55);
            this.dtSchedTo.MaskInput = "{date} {time}";
            this.dtSchedTo.Name = "dtSchedTo";
            this.dtSchedTo.Size = new System.Drawing.Size(167, 17);
            this.dtSchedTo.TabIndex = 5;
            // 
            // cboSPS
            // 
            this.cboSPS.FormattingEnabled = true;
            this.cboSPS.Location = new System.Drawing.Point(332, 20);
            this.cboSPS.Name = "cboSPS";
            this.cboSPS.Size = new System.Drawing.Size(167, 21);
            this.cboSPS.TabIndex = 3;
            this.cboSPS.SelectedIndexChanged += new System.EventHandler(this.cboSPS_SelectedIndexChanged);
            // 
            // dtSchedFrom
            // 
            this.dtSchedFrom.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            this.dtSchedFrom.Location = new System.Drawing.Point(114, 55);
            this.dtSchedFrom.MaskInput = "{date} {time}";
            this.dtSchedFrom.Name = "dtSchedFrom";
            this.dtSchedFrom.Size = new System.Drawing.Size(167, 17);
            this.dtSchedFrom.TabIndex = 4;
            this.dtSchedFrom.ValueChanged += new System.EventHandler(this.dtSchedFrom_ValueChanged);
            this.dtSchedFrom.Layout += new System.Windows.Forms.LayoutEventHandler(this.dtSchedFrom_Layout);
            // 
            // ultraGroupModalities
            // 
            this.ultraGroupModalities.AccessibleName = "JustTranslate";
            this.ultraGroupModalities.Controls.Add(this.pnlModGrid);
            this.ultraGroupModalities.Controls.Add(this.pnlButtons);
            this.ultraGroupModalities.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ultraGroupModalities.Location = new System.Drawing.Point(0, 0);
            this.ultraGroupModalities.Name = "ultraGroupModalities";
            this.ultraGroupModalities.Size = new System.Drawing.Size(398, 394);
            this.ultraGroupModalities.TabIndex = 17;
            this.ultraGroupModalities.Text = "Available Modalities";
            // 
            // pnlModGrid
            // 
            this.pnlModGrid.Controls.Add(this.ugModalities);
            this.pnlModGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlModGrid.Location = new System.Drawing.Point(3, 16);
            this.pnlModGrid.Name = "pnlModGrid";
            this.pnlModGrid.Size = new System.Drawing.Size(392, 343);
            this.pnlModGrid.TabIndex = 21;
            // 
            // ugModalities
            // 
            appearance9.BackColor = System.Drawing.SystemColors.Window;
            appearance9.BorderColor = System.Drawing.SystemColors.InactiveCaption;
            this.ugModalities.DisplayLayout.Appearance = appearance9;
            this.ugModalities.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            this.ugModalities.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance8.BackColor = System.Drawing.SystemColors.ActiveBorder;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.ForwardDiagonal;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            this.ugModalities.DisplayLayout.GroupByBox.Appearance = appearance8;
            appearance10.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugModalities.DisplayLayout.GroupByBox.BandLabelAppearance = appearance10;
            this.ugModalities.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance14.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance14.BackColor2 = System.Drawing.SystemColors.Control;
            appearance14.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance14.ForeColor = System.Drawing.SystemColors.GrayText;
            this.ugModalities.DisplayLayout.GroupByBox.PromptAppearance = appearance14;
            this.ugModalities.DisplayLayout.MaxColScrollRegions = 1;
            this.ugModalities.DisplayLayout.MaxRowScrollRegions = 1;
            appearance20.BackColor = System.Drawing.SystemColors.Window;
            appearance20.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ugModalities.DisplayLayout.Override.ActiveCellAppearance = appearance20;
            appearance18.BackColor = System.Drawing.SystemColors.Highlight;
            appearance18.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.ugModalities.DisplayLayout.Override.ActiveRowAppearance = appearance18;
            this.ugModalities.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
            this.ugModalities.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
            appearance17.BackColor = System.Drawing.SystemColors.Window;
            this.ugModalities.DisplayLayout.Override.CardAreaAppearance = appearance17;
            appearance15.BorderColor = System.Drawing.Color.Silver;
            appearance15.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.ugModalities.DisplayLayout.Override.CellAppearance = appearance15;
            this.ugModalities.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.ugModalities.DisplayLayout.Override.CellPadding = 0;
            appearance16.BackColor = System.Drawing.SystemColors.Control;
            appearance16.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance16.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance16.BackGradientStyle = Infragistics.Win.GradientStyle.Elliptical;
            appearance16.BorderColor = System.Drawing.SystemColors.Window;
            this.ugModalities.DisplayLayout.Override.GroupByRowAppearance = appearance16;
            appearance22.TextHAlignAsString = "Left";
            this.ugModalities.DisplayLayout.Override.HeaderAppearance = appearance22;
            this.ugModalities.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.ugModalities.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
            appearance13.BackColor = System.Drawing.SystemColors.Window;
            appearance13.BorderColor = System.Drawing.Color.Silver;
            this.ugModalities.DisplayLayout.Override.RowAppearance = appearance13;
            this.ugModalities.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugModalities.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugModalities.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.ugModalities.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugModalities.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.ugModalities.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance24.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ugModalities.DisplayLayout.Override.TemplateAddRowAppearance = appearance24;
            this.ugModalities.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugModalities.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugModalities.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ugModalities.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ugModalities.Location = new System.Drawing.Point(0, 20);
            this.ugModalities.Name = "ugModalities";
            this.ugModalities.Size = new System.Drawing.Size(392, 323);
            this.ugModalities.TabIndex = 9;
            this.ugModalities.Text = "ultraGrid1";
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.Controls.Add(this.btnClose);
            this.pnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlButtons.Location = new System.Drawing.Point(3, 359);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(392, 32);
            this.pnlButtons.TabIndex = 20;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "JustTranslate";
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnOK.Location = new System.Drawing.Point(233, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 10;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnClose
            // 
            this.btnClose.AccessibleName = "JustTranslate";
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(318, 3);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "Close";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // CreateMammoBatchModal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(910, 394);
            this.Controls.Add(this.splitContainer1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "CreateMammoBatchModal";
            this.Text = "Schedule Batch";
            this.Load += new System.EventHandler(this.CreateMammoBatchModal_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.CreateMammoBatchModal_Layout);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugbBatchDetails)).EndInit();
            this.ugbBatchDetails.ResumeLayout(false);
            this.ugbBatchDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ugTimeSlots)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtSchedTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtSchedFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraGroupModalities)).EndInit();
            this.ultraGroupModalities.ResumeLayout(false);
            this.pnlModGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ugModalities)).EndInit();
            this.pnlButtons.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		#endregion
        }
}
