using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow;
using Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ManagementReports1;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.MgmtRpts {
    /// <summary>
    /// <para>
    /// 1) This class is responsible for performing the auto printing of the labels and forms.
    /// 2) It checks whether the auto printing needs to be done.
    /// 3) If it needs to be done, then check whether there are some labels or forms to be printed.
    /// 4) If there are, then pass it on to <see cref="LabelAndFormDialog"/> for printing. 
    /// </para>
    /// </summary>
    public class ManagementReportAutoPrintServices {
        /// <summary>
        /// Represents the instance of <see cref="RISContext"/> used eitherto get the current site worklist key and status key from it.
        /// </summary>                
        private RISContext _Context=null;

        /// <summary>
        /// The context is kept as given and read later on a background task; a null context fails
        /// on the first property read and is only logged.
        /// </summary>
        public ManagementReportAutoPrintServices(RISContext Context) {
            this._Context=Context;            
        }



        #region Public Methods
        /// <summary>
        /// This method checks whether the auto printing needs to be done. If yes, then it checks whether there are any labels and forms that needs to be printed.
        /// If yes, then it calls the LabelAndFormDialog constructor.
        /// </summary>
        /// <param name="multiContext">A flag to tell if it is one of multiple user when multiple user selected</param>
        public void PerformAutoPrint(bool multiContext = false) 
        {
            try
            {               
                // When auto print is turned off in configuration, nothing is queried and no dialog
                // appears.
                if (GUIConfiguration.getInstance().EnableLabelsAndFormsAutoPrint) 
                {
                    bool bOrderKey=false;
                    // Order-level lookup is used when there is no worklist key, when a single
                    // context has several SPS rows or several PPS rows, or when a context with
                    // multiple SPS rows is one of several selected.
                    if (_Context.SiteWorklistKey<0 || (_Context.DSC!=null && (
                        !(_Context.DSC.spsDetail==null || 
                        _Context.DSC.spsDetail.SPS.Rows.Count<=1) 
                        ||
                        (_Context.DSC.ppsDetail!=null && _Context.DSC.ppsDetail.PPS.Rows.Count>1 && !multiContext)))) 
                    //if its an order implies either more than one procedure step selected for an order or more than one procedure steps available in an order(withoutmaking any selection in inbox)
                    {
                        bOrderKey=true;
                    }
                    // The report lookups run off the UI thread so the shell does not block while
                    // the data store is queried.
                    Task.Factory.StartNew(() => {
                        try {                           
                            ManagementReports dsManagementReports = null;
                            if (bOrderKey) {
                                dsManagementReports = RISDataStore.getInstance().GetAutoPrintManagementReportsByOrderKey(_Context.OrderID, RISShellViewDataElements.SectionCode);                             
                            }
                            else {
                                dsManagementReports = RISDataStore.getInstance().GetAutoPrintManagementReportsByWorklistKey(_Context.SiteWorklistKey, RISShellViewDataElements.SectionCode);
                            }
                            if (dsManagementReports != null) {
                                // Printing and the dialog must run on the shell's UI thread, so
                                // the call is marshalled there when this runs on the background
                                // task.
                                if (RISShellView.getInstance().InvokeRequired) RISShellView.getInstance().Invoke( new Action(() => PerformAutoPrint(dsManagementReports)));
                                else PerformAutoPrint(dsManagementReports);
                            }
                        }
                        catch (Exception e) {
                            // Errors on the background task are shown through the UI thread
                            // because a message box cannot be opened from the task thread.
                            if (RISShellView.getInstance().InvokeRequired) RISShellView.getInstance().Invoke(new Action(() => MessageBoxCS.ShowException(RISShellView.getInstance(), e, "Labels and Forms", "Failed to perform auto printing of labels and forms." + Environment.NewLine + "Exception message: " + e.Message, true)));
                            else MessageBoxCS.ShowException(RISShellView.getInstance(), e, "Labels and Forms", "Failed to perform auto printing of labels and forms." + Environment.NewLine + "Exception message: " + e.Message, true);
                            Logger.Log(125316, e.Message);
                        }
                    }); //end Task.Factory.StartNew
                }   //if (GUIConfiguration.getInstance().EnableLabelsAndFormsAutoPrint) 
            }
            catch (Exception e) {
                // This catch only covers work done before the task starts; failures inside the
                // task are handled by the inner catch.
                Logger.Log(125316, e);
            }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// This method is used for getting the results when multiple user got selected and call second Method to execute results to print.
        /// </summary>
        /// <param name="dsManagementReports">Dataset of the results.</param>        
        private void PerformAutoPrint(ManagementReports dsManagementReports) {
            try {
                // Each auto print report row is matched on its own and gets its own list of
                // contexts and its own print call with that report's file and quantity.
                foreach (ManagementReports.MANAGMNT_REPORT_AUTO_PRINTRow dr in dsManagementReports.MANAGMNT_REPORT_AUTO_PRINT) {
                    List<RISContext> lstRISContexts = new List<RISContext>();
                    // The worklist rows of the order are only fetched when the context holds an
                    // order; with OrderID -1 the list stays empty and nothing is printed for this
                    // report.
                    if (_Context != null && _Context.OrderID != -1) {
                        DataSet dsSiteWorklist = RISDataStore.getInstance().getSiteWorklistByOrder(_Context.OrderID);
                        DataRowCollection dataCurrentRows = dsSiteWorklist.Tables["SITE_WORKLIST"].Rows;
                        // Null when no worklist row carries the context's SPS ID; then every row
                        // of the order qualifies, not only the current one.
                        decimal? iRelevantStatusKey = getRelevantRowStatusKey(dataCurrentRows);

                        foreach (DataRow dataRowTemp in dataCurrentRows) {
                            decimal decTempStatusKey = decimal.Parse(dataRowTemp["STATUS_KEY"].ToString());
                            decimal decRowSWKey = decimal.Parse(dataRowTemp["SITE_WORKLIST_KEY"].ToString());
                            // A row qualifies when there is no current worklist key, or when it is
                            // the current row (or no row matched the SPS ID) and its status
                            // differs from the context status.
                            if (_Context.SiteWorklistKey <= 0 || ((decRowSWKey == _Context.SiteWorklistKey || !iRelevantStatusKey.HasValue) && decTempStatusKey != _Context.StatusKey)) {
                                // if there is a PPS for this particular row
                                if (!dataRowTemp.IsNull("PPS_KEY")) {
                                    // The PPS branch is checked first, so a row with both PPS_KEY
                                    // and SPS_ID is matched only through its PPS data.
                                    PPSDetail ppd = RISDataStore.getInstance().getPPSDetails(decimal.Parse(dataRowTemp["PPS_KEY"].ToString()));
                                    //now check that the report contains one of the PPS names or a procedure name for this pps.
                                    if (dr.GetMGMT_RPT_AUTO_PRINT_X_PROCRows().Any(drAPXP =>
                                        (
                                        (ProcedureStepType)Enum.Parse(typeof(ProcedureStepType), drAPXP.PROCEDURE_STEP_TYPE) == ProcedureStepType.SPS
                                        && ppd.PPS.Rows.Cast<PPSDetail.PPSRow>().Any(drPPS => !drPPS.IsPPS_CODE_KEYNull() && drPPS.PPS_CODE_KEY == drAPXP.PROCEDURE_STEP_KEY)
                                        )
                                        || ((ProcedureStepType)Enum.Parse(typeof(ProcedureStepType), drAPXP.PROCEDURE_STEP_TYPE) == ProcedureStepType.PROCEDURE && ppd.PPS_ITEM.Rows.Cast<PPSDetail.PPS_ITEMRow>().Any(drPI => drPI.PROCEDURE_CODE_KEY == drAPXP.PROCEDURE_STEP_KEY))
                                        )) {
                                        // A report's procedure list matches an SPS entry by PPS
                                        // code key or a PROCEDURE entry by procedure code key on
                                        // the performed step items.
                                        lstRISContexts.Add(RISContext.CreateContextFromWLRow(dataRowTemp));
                                    }
                                }
                                // else if there is a SPS detail
                                else if (!dataRowTemp.IsNull("SPS_ID")) {
                                    // Without a PPS, the scheduled step's SPS code and item
                                    // procedure codes are matched the same way.
                                    DataSetContainer dsc = RISDataStore.getInstance().getSPSDetails(decimal.Parse(dataRowTemp["SPS_ID"].ToString()));
                                    // now check that the report containes one of the PPS names or a procedure name for this pps
                                    if (dr.GetMGMT_RPT_AUTO_PRINT_X_PROCRows().Any(drAPXP =>
                                        (
                                        (ProcedureStepType)Enum.Parse(typeof(ProcedureStepType), drAPXP.PROCEDURE_STEP_TYPE) == ProcedureStepType.SPS
                                        && dsc.spsDetail.SPS.Rows.Cast<SPSDetail.SPSRow>().Any(drSPS => drSPS.SPS_CODE_KEY == drAPXP.PROCEDURE_STEP_KEY)
                                        )
                                        || ((ProcedureStepType)Enum.Parse(typeof(ProcedureStepType), drAPXP.PROCEDURE_STEP_TYPE) == ProcedureStepType.PROCEDURE && dsc.spsDetail.SPS_ITEM.Rows.Cast<SPSDetail.SPS_ITEMRow>().Any(drSI => drSI.PROCEDURE_CODE_KEY == drAPXP.PROCEDURE_STEP_KEY))
                                        )) {
                                        lstRISContexts.Add(RISContext.CreateContextFromWLRow(dataRowTemp));
                                    }
                                }
                                // else if there is an Order
                                else if (!dataRowTemp.IsNull("ORDER_KEY")) {
                                    // With neither step key, the order's ordered procedure items
                                    // are matched on SPS code key or procedure code key; null keys
                                    // on an item never match.
                                    DataSetContainer dsc = RISDataStore.getInstance().getOrderDetail(decimal.Parse(dataRowTemp["ORDER_KEY"].ToString()));
                                    // now check that the report containes one of the PPS names or a procedure name for this order
                                    if (dr.GetMGMT_RPT_AUTO_PRINT_X_PROCRows().Any(drAPXP => dsc.orderDetail.ORDERED_PROCEDURE_ITEM.Rows.Cast<OrderDetail.ORDERED_PROCEDURE_ITEMRow>().Any(drOPI => (!(drOPI.IsSPS_CODE_KEYNull() || drAPXP.PROCEDURE_STEP_KEY != drOPI.SPS_CODE_KEY || (ProcedureStepType)Enum.Parse(typeof(ProcedureStepType), drAPXP.PROCEDURE_STEP_TYPE) != ProcedureStepType.SPS) || (!drOPI.IsPROCEDURE_CODE_KEYNull() && drAPXP.PROCEDURE_STEP_KEY == drOPI.PROCEDURE_CODE_KEY && (ProcedureStepType)Enum.Parse(typeof(ProcedureStepType), drAPXP.PROCEDURE_STEP_TYPE) == ProcedureStepType.PROCEDURE))))) {
                                        lstRISContexts.Add(RISContext.CreateContextFromWLRow(dataRowTemp));
                                    }
                                }    //else if there is an Order  
                            }
                        }   // foreach DataRow in dataset result
                    }  // if _Context is not null and OrderID is not -1            
                    if (lstRISContexts != null && lstRISContexts.Count != 0) {
                        // The last argument tells the dialog to print without showing itself when
                        // the confirmation dialog is turned off in configuration.
                        LabelAndFormDialog oLabelAndFormDialog = new LabelAndFormDialog(lstRISContexts.ToArray(), new Dictionary<string, int>() { { dr.MANAGEMENT_REPORTSRow.CONFIGURATION_FILE_NAME, Convert.ToInt32(dr.QUANTITY) } }, !GUIConfiguration.getInstance().ShowLabelAndFormsDialogWhileAutoPrinting);
                        // The dialog is shown only when confirmation is on and at least one label
                        // or form ended up selected.
                        if (GUIConfiguration.getInstance().ShowLabelAndFormsDialogWhileAutoPrinting && oLabelAndFormDialog.SelectedLabelsAndForms>0) {
                            oLabelAndFormDialog.ShowDialog();
                        }
                    }   //there is atleast one management report and atleast one instance of RISContext
                }   // foreach dr in dr.MANAGERMENT_REPORT_AUTO_PRINT table
            }   //End bool to see whether to call the labelAndForm or not 
            catch (Exception e) {
                // Runs on the UI thread, so the message box can be shown directly.
                MessageBoxCS.ShowException(RISShellView.getInstance(), e, "Labels and Forms", "Failed to perform auto printing of labels and forms." + Environment.NewLine + "Exception message: " + e.Message, true);
                Logger.Log(125316, e);
            }
        }
        
        /// <summary>
        /// If more than 1 SPS row exists all of them could be with either Scheduled(like what will happen for batch scheduling) or they could have
        /// arrived from a source which will not pass the SchedulingID and LogonSPSID fields. So to go back to the source row, we will use the source assigned
        /// SPS ID. The DataSet returned should have more than 1 row only when the process to be selected from is more than one process step.
        /// </summary>
        /// <param name="dataCurrentRows">DataRowCollection</param>
        /// <returns>decimal</returns>

        private decimal? getRelevantRowStatusKey(DataRowCollection dataCurrentRows) {
            // Stops at the first row whose SPS ID equals the context SPS ID; later rows with the
            // same SPS ID are ignored.
            bool rowmatches = false;
            DataRow foundrow = null;
            for (int i = 0; i < dataCurrentRows.Count && !rowmatches; i++) {
                DataRow dataTemp = dataCurrentRows[i];
                if (!dataTemp.IsNull("SPS_ID") && decimal.Parse(dataTemp["SPS_ID"].ToString()) == _Context.SPSID) {
                    foundrow = dataTemp;
                    rowmatches = true;
                }
            }
            // Null tells the caller no row matched, which widens its filter to every row of the
            // order.
            return (foundrow != null) ? (decimal?)decimal.Parse(foundrow["STATUS_KEY"].ToString()) : null;
        }

        #endregion
    }   //End ManagementReportAutoPrintServices  
}
