/*
 * Keeps a periodically refreshed copy of a STAT worklist and hands its cases, one at a time, to
 * the parent form. StartStatWorklistRefreshing builds a site-worklist controller from the main
 * worklist's stat column and value, then starts a thread in which RefreshStatWorklist retrieves
 * data and snapshots the DataSet after each interval. BindStatGridAndApplyFilters is called
 * separately: it binds that snapshot into STATCasesUltraGrid, copies the main grid's band-0 column
 * filters onto it and calls PeekNext when any row passes. STATCasesCount and MoveNextStat read the
 * filtered rows of that grid and skip keys held in ViewedSTATCases, and MoveNextStat turns the
 * first row that passes validation into a context through CreateContextFromDataRow.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.DSDetails;
using WorklistFilter = Velneto.LandeTor.Datastore.WebReference.WorklistFilter;
using WorklistSpec = Velneto.LandeTor.Datastore.WebReference.WorklistSpec;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base.ButtonHelpers;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.WorkList.Controller;
using Velneto.LandeTor.UI.Views.ViewHelpers.WorkListViewHelpers;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    public class StatNextWorklistHelper
    {

        public ContextAwareForm ParentForm;

        /// <summary>
        /// SITE_WORKLIST_KEY values of cases already handed out by MoveNextStat. The list is
        /// cleared each time refreshing starts, so within one session a case is not offered again
        /// even when later retrievals still return it.
        /// </summary>
        public readonly List<decimal> ViewedSTATCases = new List<decimal>();

        private IWorkListViewController _statController;
        private Thread _statWorklistRefreshThread;
        /// <summary>
        /// Loop flag for the refresh thread. It is set just before the thread starts and cleared by
        /// StopStatWorklistRefreshing, by the loop when the grid is gone, or by any exception in
        /// the loop.
        /// </summary>
        private bool _statWorklistRefreshing;
        /// <summary>
        /// Counts rows that pass the grid filters and are not group-by rows, leaving out viewed
        /// keys. When UseExternalReporting is "P" and the rows carry AVAILABLE_FOR_REP_SYSTEM, the
        /// parent form type narrows the count further: an external reporting form drops rows marked
        /// "R", while diagnose, create-edit-report and presentation forms drop rows marked "V".
        /// Example: 3 rows, one marked "R" and one already viewed, give 1 on an external reporting
        /// form.
        /// </summary>
        public int STATCasesCount 
        { 
            get
            {
                if (STATCasesUltraGrid == null)
                    return 0;
                UltraGridRow[] filteredInNonGroupByRows = STATCasesUltraGrid.Rows.GetFilteredInNonGroupByRows();
                
                // The Count() > 0 test must come first, because the column check reads the table
                // of row 0 and would fail on an empty grid.
                if ((((SystemConfiguration)GUIConfiguration.getInstance()).UseExternalReporting == "P") &&
                    (filteredInNonGroupByRows.Count()>0) && 
                    (((DataRowView)filteredInNonGroupByRows[0].ListObject).Row.Table.Columns.Contains("AVAILABLE_FOR_REP_SYSTEM")))
                {
                    if (ParentForm is ContextAwareExternalReportingForm)
                    {
                        // Every counted row needs a numeric SITE_WORKLIST_KEY; decimal.Parse
                        // throws on an empty or non-numeric value.
                        return filteredInNonGroupByRows.Select(ultraGridRow => ((DataRowView) ultraGridRow.ListObject).Row)
                            .Count(dataRow => (dataRow["AVAILABLE_FOR_REP_SYSTEM"].ToString() != "R") &&
                                        (!ViewedSTATCases.Contains(decimal.Parse(dataRow["SITE_WORKLIST_KEY"].ToString()))));
                    }
                    else if ((ParentForm is ContextAwareDiagnose) ||
                             (ParentForm is ContextAwareCreateEditReport)||
                             (ParentForm is ContextAwarePresentation))
                    {
                        return filteredInNonGroupByRows.Select(ultraGridRow => ((DataRowView)ultraGridRow.ListObject).Row)
                            .Count(dataRow => (dataRow["AVAILABLE_FOR_REP_SYSTEM"].ToString() != "V")&&
                                        (!ViewedSTATCases.Contains(decimal.Parse(dataRow["SITE_WORKLIST_KEY"].ToString()))));
                    }
                }
                // Used for any other form type, or when external reporting is not "P" or the
                // column is absent.
                return filteredInNonGroupByRows.Select(ultraGridRow => ((DataRowView) ultraGridRow.ListObject).Row)
                        .Count(dataRow => (!ViewedSTATCases.Contains(decimal.Parse(dataRow["SITE_WORKLIST_KEY"].ToString()))));
            }
        }

        /// <summary>
        /// Returns without starting when a refresh thread is already running, the parent has no
        /// worklist control, the stat column or value is empty, the controller is for a conference,
        /// or no worklist column matches the stat display name.
        /// </summary>
        public void StartStatWorklistRefreshing()
        {
            if (_statWorklistRefreshing || (_statWorklistRefreshThread != null && _statWorklistRefreshThread.IsAlive))
                return;

            if (ParentForm.WorklistForm == null || ParentForm.WorklistForm.WorkListControl == null)
                return;

            if (string.IsNullOrEmpty(ParentForm.WorklistForm.WorkListControl.Controller.StatColumn) || string.IsNullOrEmpty(ParentForm.WorklistForm.WorkListControl.Controller.StatValue))
                return;

            if (ParentForm.WorklistForm.WorkListControl.Controller is WorklistViewControllerForConference)
                return;

            // The setting is in seconds and Thread.Sleep takes milliseconds, so the default of 60
            // becomes 60000.
            _statWorklistRefreshInterval = ((SystemConfiguration)GUIConfiguration.getInstance()).getInt("STATCasesWorklistRefreshInterval", 60) * 1000;
            // A new grid is created with its own BindingContext so that SetDataBinding can work
            // without the grid taking one from a parent control.
            STATCasesUltraGrid = new UltraGrid { BindingContext = new BindingContext() };

            WorklistSpec spec = (WorklistSpec)RISDataStore.getInstance().getLookupTable("WorklistSpec");
            // Single quotes are doubled for the DataTable.Select expression, so a display name
            // such as O'Brien becomes 'O''Brien'.
            DataRow[] rows = spec.WORKLIST_COLUMN.Select(string.Format("GRID_DISPLAY_NAME = '{0}'", ParentForm.WorklistForm.WorkListControl.Controller.StatColumn.Replace("'", "''")));
            if (rows.Length == 0)
                return;

            if (rows[0].IsNull("WORKLIST_COLUMN_NAME") || rows[0]["WORKLIST_COLUMN_NAME"] == (object)string.Empty)
                return;

            string filterName = rows[0]["WORKLIST_COLUMN_NAME"].ToString();
            string filterValue = ParentForm.WorklistForm.WorkListControl.Controller.StatValue;
            // The controller is named after the main controller's ToString, and
            // CreateContextFromDataRow copies that name into each context as WorklistName.
            _statController = new WorklistViewControllerForSiteWorklist(ParentForm.WorklistForm.WorkListControl.Controller.ToString())
            {
                Filter = new WorklistFilter(),
                FilterColumnName = filterName,
                FilterColumnValue = filterValue
            };

            // Viewed keys are cleared before the flag is set and the thread started, so the new
            // session counts every retrieved case as unseen.
            ViewedSTATCases.Clear();
            _statWorklistRefreshing = true;
            _statWorklistRefreshThread = new Thread(RefreshStatWorklist);
            _statWorklistRefreshThread.Start();
        }

        /// <summary>
        /// Clearing the flag alone would end the loop only after its current sleep; Abort ends it
        /// at once. The abort exception is caught by the loop's catch block, which nulls
        /// STATCasesUltraGrid, so afterwards STATCasesCount is 0 and binding does nothing.
        /// </summary>
        internal void StopStatWorklistRefreshing()
        {
            _statWorklistRefreshing = false;
            if (_statWorklistRefreshThread == null || !_statWorklistRefreshThread.IsAlive)
                return;

            _statWorklistRefreshThread.Abort();
        }

        public UltraGrid STATCasesUltraGrid;
        public BindingSource _bindingSource;
        public DataSet _dataSet;
        private int _statWorklistRefreshInterval;

        /// <summary>
        /// Runs on the background thread. Each pass replaces _bindingSource and _dataSet, which the
        /// UI thread reads in BindStatGridAndApplyFilters.
        /// </summary>
        private void RefreshStatWorklist()
        {
            while (_statWorklistRefreshing)
            {
                try
                {
                    _bindingSource = _statController.Retrieve();
                    if (STATCasesUltraGrid != null)
                    {
                        // The grid object serves as the lock that the catch block also takes
                        // before nulling the grid. Copying the DataSet gives binding a snapshot
                        // that the next Retrieve does not change.
                        lock (STATCasesUltraGrid)
                        {
                            _dataSet = ((DataSet)_bindingSource.DataSource).Copy();
                        }
                    }
                    else
                        _statWorklistRefreshing = false;

                    // The sleep sits inside the try, so an abort during the wait goes through the
                    // catch below.
                    Thread.Sleep(_statWorklistRefreshInterval);
                }
                catch (Exception)
                {
                    // Any failure, the abort included, drops the grid and stops the loop; a new
                    // start is needed to resume.
                    if (STATCasesUltraGrid != null)
                    {
                        lock (STATCasesUltraGrid)
                        {
                            STATCasesUltraGrid = null;
                        }
                    }
                    _statWorklistRefreshing = false; // Abort refreshing
                }
            }
        }

        /// <summary>
        /// Does nothing until the refresh thread has finished one pass. Old filters are cleared
        /// before the main grid's filters are copied, so filters from a previous bind do not pile
        /// up.
        /// </summary>
        public void BindStatGridAndApplyFilters()
        {
            if (_dataSet == null || _bindingSource == null || STATCasesUltraGrid == null)
                return;

            STATCasesUltraGrid.SetDataBinding(_dataSet, _bindingSource.DataMember);
            STATCasesUltraGrid.DisplayLayout.Bands[0].ColumnFilters.ClearAllFilters();
            for (int i = 0; i < ParentForm.WorklistForm.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].ColumnFilters.Count; i++)
            {
                ColumnFilter columnFilter = (ColumnFilter)ParentForm.WorklistForm.WorkListControl.ultraGrid1.DisplayLayout.Bands[0].ColumnFilters[i];
                // Columns present in the main grid but absent from the STAT result are skipped,
                // because indexing a missing key would fail.
                if (!STATCasesUltraGrid.DisplayLayout.Bands[0].ColumnFilters.Exists(columnFilter.Column.Key))
                {
                    continue;
                }

                if (columnFilter.FilterConditions != null && columnFilter.FilterConditions.Count > 0)
                {
                    STATCasesUltraGrid.DisplayLayout.Bands[0].ColumnFilters[columnFilter.Column.Key].LogicalOperator = columnFilter.LogicalOperator;
                    foreach (FilterCondition fc in columnFilter.FilterConditions)
                    {
                        // The FilterCondition objects themselves are added, not copies built here.
                        STATCasesUltraGrid.DisplayLayout.Bands[0].ColumnFilters[fc.Column.Key].FilterConditions.Add(fc);
                    }
                }
            }

            // At least one row passing the copied filters is enough to prompt the parent form to
            // peek at the next case.
            if (STATCasesUltraGrid.Rows.FilteredInRowCount > 0)
            {
                ParentForm.PeekNext();
            }
        }

        /// <summary>
        /// Walks the filtered rows in grid order, skipping viewed keys and rows that
        /// NextHelper.ValidateCase rejects. The first accepted row becomes CurrentContext and its
        /// key is recorded, so the next call moves past it. Returns false when nothing is accepted;
        /// wNextLockAquired then holds whatever the last validation set, or false if no row was
        /// tried.
        /// </summary>
        public bool MoveNextStat(bool requireLock, decimal initialRISActionCalled, out bool wNextLockAquired)
        {
            wNextLockAquired = false;
            if (STATCasesCount > 0)
            {
                UltraGridRow[] filteredInNonGroupByRows = STATCasesUltraGrid.Rows.GetFilteredInNonGroupByRows();
                foreach (UltraGridRow ultraGridRow in filteredInNonGroupByRows)
                {
                    DataRow row = ((DataRowView) ultraGridRow.ListObject).Row;
                    if (ViewedSTATCases.Contains(decimal.Parse(row["SITE_WORKLIST_KEY"].ToString()))) continue;

                    var context = CreateContextFromDataRow(row);
                    if (!NextHelper.ValidateCase(context, initialRISActionCalled, requireLock, false, ParentForm, out wNextLockAquired)) continue;

                    ParentForm.CurrentContext = context;
                    ViewedSTATCases.Add(decimal.Parse(row["SITE_WORKLIST_KEY"].ToString()));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Maps one worklist row onto a new RISContext. Optional columns are checked with Contains
        /// before they are read, and absent values keep the context defaults, except StatusKey and
        /// SiteWorklistKey, which become -1. ORDER_KEY and one of the patient or person keys must
        /// hold numbers, because they are converted with no null check.
        /// </summary>
        public RISContext CreateContextFromDataRow(DataRow row)
        {
            RISContext context = new RISContext {WorklistRow = row};

            if (!row.IsNull(PersonDetail.PERSON.LAST_NAMEColumn.ColumnName) && !row.IsNull(PersonDetail.PERSON.FIRST_NAMEColumn.ColumnName))
            {
                // Gives "Last, First", e.g. "Doe, Jane"; if either part is null the name is empty.
                context.PatientFullName = row[PersonDetail.PERSON.LAST_NAMEColumn.ColumnName] + ", " + row[PersonDetail.PERSON.FIRST_NAMEColumn.ColumnName];
            }
            else
            {
                context.PatientFullName = string.Empty;
            }

            context.StatusKey = !row.IsNull("STATUS_KEY") ? Convert.ToDecimal(row["STATUS_KEY"].ToString()) : -1;
            context.OrderID = Convert.ToDecimal(row[OrderDetail.ORDERS.ORDER_KEYColumn.ColumnName].ToString());
            context.SiteWorklistKey = !row.IsNull("SITE_WORKLIST_KEY")? Convert.ToDecimal(row["SITE_WORKLIST_KEY"].ToString()) : -1;

            if (!row.IsNull("DECEASED"))
            {
                // Any value other than "N" counts as deceased, so "Y" gives true.
                context.Deceased = Convert.ToString(row["DECEASED"]) != "N";
            }

            if (!row.IsNull(PatientDetail.PATIENT.PATIENT_PERSON_KEYColumn.ColumnName))
            {
                // When the patient person key is null, the person key is used instead.
                context.PatientPK = Convert.ToDecimal(row[PatientDetail.PATIENT.PATIENT_PERSON_KEYColumn.ColumnName].ToString());
            }
            else
            {
                context.PatientPK = Convert.ToDecimal(row[PersonDetail.PERSON.PERSON_KEYColumn.ColumnName].ToString());
            }

            if (!row.IsNull(SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName))
            {
                if (row[SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName].ToString() != string.Empty)
                {
                    context.RequestedProcID = decimal.Parse(row[SPSDetail.REQUESTED_PROCEDURE.REQUESTED_PROCEDURE_IDColumn.ColumnName].ToString());
                }
            }

            if (!row.IsNull(PPSDetail.PPS.PPS_KEYColumn.ColumnName))
            {
                // A PPS key that cannot be parsed is logged and PPSKEY is left unset; the context
                // is still built.
                try
                {
                    var tmpPPSKEY = row[PPSDetail.PPS.PPS_KEYColumn.ColumnName].ToString();
                    if (tmpPPSKEY != string.Empty)
                    {
                        context.PPSKEY = decimal.Parse(tmpPPSKEY);
                    }

                }
                catch (Exception ppskeyExc)
                {
                    Logger.Log(100528m, "R2UI - BaseWorkListControl: ultraGrid1_AfterSelectChange_1 - Message:" + ppskeyExc.Message);
                    Logger.Log(101566m, "R2UI - BaseWorkListControl: ultraGrid1_AfterSelectChange_1 - Stack Trace:" + ppskeyExc.StackTrace);
                }
            }

            if (!row.IsNull(SPSDetail.SPS.SPS_IDColumn.ColumnName))
            {
                if (row[SPSDetail.SPS.SPS_IDColumn.ColumnName].ToString().Length > 0)
                {
                        try
                        {
                            context.SPSID = decimal.Parse(row[SPSDetail.SPS.SPS_IDColumn.ColumnName].ToString());
                        }
                        catch (Exception spsidExc)
                        {
                            Logger.Log(100528m, "R2UI - BaseWorkListControl: ultraGrid1_AfterSelectChange_1 - Message:" + spsidExc.Message);
                            Logger.Log(101566m, "R2UI - BaseWorkListControl: ultraGrid1_AfterSelectChange_1 - Stack Trace:" + spsidExc.StackTrace);
                        }
                } 
            }

            if (!row.IsNull(OrderDetail.ORDERS.ACCESSION_NUMBERColumn.ColumnName))
            {
                string accNumStr = row[OrderDetail.ORDERS.ACCESSION_NUMBERColumn.ColumnName].ToString();
                if (accNumStr != string.Empty)
                {
                    // Unlike the PPS and SPS keys, a non-numeric accession number is not caught
                    // here and ends context creation with an exception.
                    context.AccessionNumber = decimal.Parse(accNumStr);
                }
            }

            if (!row.IsNull(PatientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName))
            {
                context.PatientID = row[PatientDetail.PATIENT_ID_LIST.PATIENT_IDColumn.ColumnName].ToString();
            }

            if (row.Table.Columns.Contains(VisitDetail.VISIT.VISIT_NUMBERColumn.ColumnName))
            {
                if (!row.IsNull(VisitDetail.VISIT.VISIT_NUMBERColumn.ColumnName))
                {
                    context.VisitID = row[VisitDetail.VISIT.VISIT_NUMBERColumn.ColumnName].ToString();
                }
            } 

            if (row.Table.Columns.Contains(PersonDetail.PERSON.BIRTH_DATEColumn.ColumnName))
            {
                if (!row.IsNull(PersonDetail.PERSON.BIRTH_DATEColumn.ColumnName))
                {
                    context.DisplayedBirthDate = ((DateTime) row[PersonDetail.PERSON.BIRTH_DATEColumn.ColumnName]).ToShortDateString();
                }
            }

            if (row.Table.Columns.Contains(ReportDetail.REPORT.REPORT_KEYColumn.ColumnName))
            {
                if (!row.IsNull(ReportDetail.REPORT.REPORT_KEYColumn.ColumnName))
                {
                    // TryParse leaves 0 when parsing fails, so an unparsable report key becomes 0
                    // rather than throwing.
                    decimal temp;
                    decimal.TryParse(row[ReportDetail.REPORT.REPORT_KEYColumn.ColumnName].ToString(), out temp);
                    context.ReportKey = temp;
                }
            }

            if (row.Table.Columns.Contains(DictationDetail.DICTATION.DICTATION_KEYColumn.ColumnName))
            {
                if (!row.IsNull(DictationDetail.DICTATION.DICTATION_KEYColumn.ColumnName))
                {
                    decimal temp;
                    decimal.TryParse(row[DictationDetail.DICTATION.DICTATION_KEYColumn.ColumnName].ToString(), out temp);

                    context.DictationKey = temp;
                }
            }

            if (row.Table.Columns.Contains(PPSDetail.PPS.LINKED_IDColumn.ColumnName))
            {
                if (!row.IsNull(PPSDetail.PPS.LINKED_IDColumn.ColumnName))
                {
                    decimal temp;
                    decimal.TryParse(row[PPSDetail.PPS.LINKED_IDColumn.ColumnName].ToString(), out temp);

                    context.LinkedID = temp;
                }
            }

            if (row.Table.Columns.Contains("flags"))
            {
                if (!row.IsNull("flags"))
                {
                    // The column must hold a Bitmap for this cast to succeed.
                    context.Flags = (Bitmap) row["flags"];
                }
            }

            if (row.Table.Columns.Contains("ORDER_FLAGSET"))
            {
                if (!row.IsNull("ORDER_FLAGSET"))
                {
                    // The flag-set columns are parsed as unsigned 64-bit values and stored as
                    // signatures; the same pattern follows for patient and requested procedure
                    // flags.
                    if (!(row["ORDER_FLAGSET"] == DBNull.Value))
                    context.OrderFlagsSignature = ulong.Parse(row["ORDER_FLAGSET"].ToString());
                }
            }

            if (row.Table.Columns.Contains("PATIENT_FLAGSET"))
            {
                if (!row.IsNull("PATIENT_FLAGSET"))
                {
                    if (!(row["PATIENT_FLAGSET"] == DBNull.Value))
                        context.PatientFlagsSignature = ulong.Parse(row["PATIENT_FLAGSET"].ToString());
                }
            }

            if (row.Table.Columns.Contains("RP_FLAGSET"))
            {
                if (!row.IsNull("RP_FLAGSET"))
                {
                    if (!(row["RP_FLAGSET"] == DBNull.Value))
                        context.RPFlagsSignature = ulong.Parse(row["RP_FLAGSET"].ToString());
                }
            }

            //set the worklist name in the context
            context.WorklistName = _statController.ToString();

            return context;
        }
    }
}
