/*
 * Opens and drives a per-worklist-entry window that pages through a patient's document
 * distribution history: diagnostic reports ("DR"), patient letters ("PL") or order requisitions
 * ("OR"). Init either reuses the open form stored under the context's SiteWorklistKey or builds a
 * new one and shows it modally. Building wires the form's events back to this controller and calls
 * HandleRefreshMethodRequired, which hands the form a column layout, key columns and one of the
 * three fetch methods through InitGrid. Each fetch turns the context into key filters and the
 * grid's filters and sorts into the shared mRequestData, then queries RISDataStore for the current
 * page. All handlers read and write the shared current form, context and page number, which
 * activation and page events keep in step.
 */
using System;
using System.Collections.Generic;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.UI.Main_Components;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution
{
    /// <summary>
    /// Shared through getInstance, so one instance serves every history window; the fields below
    /// describe whichever form was last created, reused or activated.
    /// </summary>
    public class PatientDistributionHistoryController
    {
        /// <summary>
        /// Context of the current form; supplies the patient, PPS, SPS and order keys read by
        /// SetExtractFilterParams.
        /// </summary>
        private RISContext mContext = null;
        /// <summary>
        /// Form that the refresh, page and filter logic act on; replaced on creation, reuse and
        /// activation.
        /// </summary>
        private PatientDistributionHistoryForm mDistributionHistoryForm = null;
        /// <summary>
        /// Page passed to RISDataStore; reset to 1 by each refresh and updated by HandlePageChange.
        /// </summary>
        private int mPageNumber = 1;
        /// <summary>
        /// Rebuilt by SetRequestData before every fetch, so it only ever holds the latest request's
        /// filter and sort rows.
        /// </summary>
        private RequestData mRequestData = null;     
        private static PatientDistributionHistoryController mPatientDistributionHistoryController = null;
        /// <summary>
        /// One open form per SiteWorklistKey; entries are added in Init and removed when the form
        /// closes.
        /// </summary>
        private Dictionary<decimal,PatientDistributionHistoryForm> mDictForms = null;
        private const string SUCCESS = "Success";
        private const string FAIL = "Fail";

        /// <summary>
        /// Creates the form map and request object up front, so Init and SetRequestData can use
        /// them right away.
        /// </summary>
        public PatientDistributionHistoryController()
        {
            mDictForms = new Dictionary<decimal,PatientDistributionHistoryForm>();
            mRequestData = new RequestData();
        }

        /// <summary>
        /// Both paths make the form for context.SiteWorklistKey current. An existing form is
        /// brought forward and refreshed only when the requested type or all-history flag differs;
        /// a new form is built, stored and shown modally.
        /// </summary>
        public void Init(RISContext context, string defaultDistributionHistoryType, bool showAllPatientDistributedDocuments)
        {
            mContext = context;
            // Reuse path: at most one window per worklist key.
            if (mDictForms.ContainsKey(context.SiteWorklistKey))
            {
                mDictForms[context.SiteWorklistKey].Focus();
                if (this.mDistributionHistoryForm.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                {
                    mDistributionHistoryForm.WindowState = System.Windows.Forms.FormWindowState.Normal;
                }
                //Set the last page number, the form realizes before
                mPageNumber = mDictForms[context.SiteWorklistKey].PageNumber;
                mDistributionHistoryForm = mDictForms[context.SiteWorklistKey];
                // Changing either setting changes the columns, fetch method or key filters, so the
                // grid is rebuilt; if both match, the form keeps its rows and page.
                if ((mDistributionHistoryForm.ShowAllPatientHistory != showAllPatientDistributedDocuments) || (mDistributionHistoryForm.DistributionHistoryType != defaultDistributionHistoryType))
                {
                    mDistributionHistoryForm.ShowAllPatientHistory = showAllPatientDistributedDocuments;
                    mDistributionHistoryForm.DistributionHistoryType = defaultDistributionHistoryType;
                    HandleRefreshMethodRequired(this, null);
                }
            }
            else
            {
                // New-form path, only reached when no form is stored for this key.
                Logger.Log(125367m, string.Format("creating new form for SiteWorklistKey = {0}",context.SiteWorklistKey));
                InitForm(defaultDistributionHistoryType, showAllPatientDistributedDocuments);
                // Stored before ShowDialog, which blocks until the form closes; by then
                // HandleFormClose has already removed this entry.
                mDictForms.Add(context.SiteWorklistKey, mDistributionHistoryForm);
                if (mDistributionHistoryForm != null)
                {
                    mDistributionHistoryForm.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Builds the form with a "PatientID - PatientFullName" title, subscribes the controller to
        /// four of its events by name, then loads the first page.
        /// </summary>
        private void InitForm(string distributionHistoryType, bool showAllPatientDistributedDocuments)
        {
            string title = String.Format("{0} - {1}", mContext.PatientID, mContext.PatientFullName);
            mDistributionHistoryForm = new PatientDistributionHistoryForm(mContext, title, distributionHistoryType, showAllPatientDistributedDocuments);
            // The form raises RefreshMethodRequired when the grid must be rebuilt and
            // GridPageChanged when the user pages; Activated switches this controller to that
            // form.
            EventHelper.RegisterEvent(mDistributionHistoryForm, "RefreshMethodRequired", new EventHandler(this.HandleRefreshMethodRequired));
            EventHelper.RegisterEvent(mDistributionHistoryForm, "GridPageChanged", new EventHandler(this.HandlePageChange));
            EventHelper.RegisterEvent(mDistributionHistoryForm, "FormClosed", new FormClosedEventHandler(this.HandleFormClose));
            EventHelper.RegisterEvent(mDistributionHistoryForm, "Activated", new EventHandler(this.HandleFormActivated));
           
            // Runs after the form is assigned to mDistributionHistoryForm, because the refresh
            // reads its type and calls InitGrid on it.
            HandleRefreshMethodRequired(this, null);
        }

        /// <summary>
        /// Tears down a closing form: removes the four subscriptions added in InitForm, drops its
        /// map entry and disposes it.
        /// </summary>
        private void HandleFormClose(object sender, FormClosedEventArgs e)
        {
            PatientDistributionHistoryForm form = (sender as PatientDistributionHistoryForm);
            if (form != null)
            {
                // New delegates built from the same target and method are equal, so these match
                // the handlers added in InitForm.
                EventHelper.UnRegisterEvent(form, "RefreshMethodRequired", new EventHandler(this.HandleRefreshMethodRequired));
                EventHelper.UnRegisterEvent(form, "GridPageChanged", new EventHandler(this.HandlePageChange));
                EventHelper.UnRegisterEvent(form, "FormClosed", new FormClosedEventHandler(this.HandleFormClose));                
                EventHelper.UnRegisterEvent(form, "Activated", new EventHandler(this.HandleFormActivated));
                
                Logger.Log(125367m, string.Format("closing form with SiteWorklistKey = {0}", mContext.SiteWorklistKey));
                
                // The map key comes from the closing form's own context, not mContext, which may
                // belong to another form.
                if (form.Context != null)
                {
                    mDictForms.Remove(form.Context.SiteWorklistKey);
                }
                form.Dispose();            
                form = null;
            }
        }

        /// <summary>
        /// Keeps mPageNumber equal to the current form's page so the next fetch asks RISDataStore
        /// for that page.
        /// </summary>
        private void HandlePageChange(object sender, EventArgs e)
        {
            mPageNumber = mDistributionHistoryForm.PageNumber;
        }

        /// <summary>
        /// Makes the activated window current so refreshes, paging and key filters use its settings
        /// and context, not the last one created.
        /// </summary>
        private void HandleFormActivated(object sender, EventArgs e)
        {            
            mDistributionHistoryForm = (PatientDistributionHistoryForm)sender;
            mContext = mDistributionHistoryForm.Context;
        }

        /// <summary>
        /// Returns the grid columns for "DR", "PL" or "OR", or null for any other type; an empty
        /// type falls back to the current form's type.
        /// </summary>
        private List<ColumnDisplayFormat> SetColumnFormat(string distributionHistoryType)
        {
            if (string.IsNullOrEmpty(distributionHistoryType))
            {
                distributionHistoryType = this.mDistributionHistoryForm.DistributionHistoryType;
            }
            List<ColumnDisplayFormat> lstColumns = null;
            // DR reads reports_distribution_audit; PL and OR read vwdoc_distribution_history and
            // differ only in LETTER_TYPE/CREATED_BY versus GENERATED_BY.
            switch (distributionHistoryType)
            {
                case "DR":
                    lstColumns = new List<ColumnDisplayFormat>();
                    lstColumns.Add(new ColumnDisplayFormat("REPORT_KEY", "reports_distribution_audit", 0, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("REPORT_VERSION", "reports_distribution_audit", 1, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DISTRIBUTED_BY_PERSON_NAME", "reports_distribution_audit", 2, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("DELIVERY_METHOD_NAME", "reports_distribution_audit", 3, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("SEND_TO", "reports_distribution_audit", 4, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DISTRIBUTION_DATETIME", "reports_distribution_audit", 5, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DISTRIBUTION_STATUS", "reports_distribution_audit", 6, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("R2I_RETRY_COUNT", "reports_distribution_audit", 7, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("LAST_UPDATED", "reports_distribution_audit", 8, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("OUTPUT", "reports_distribution_audit", 9, false, true, true));
                    // Key and row-number columns that follow share the last position number and
                    // differ from the visible columns in their boolean flags.
                    lstColumns.Add(new ColumnDisplayFormat("R2I_EVENT_TRANSACTION_KEY", "reports_distribution_audit", 10, true, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("COPIES", "reports_distribution_audit", 10, true, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("REPORT_DISTRIBUTION_AUDIT_KEY", "reports_distribution_audit", 10, true, true, true));
                    //row number
                    lstColumns.Add(new ColumnDisplayFormat("Rnum", "reports_distribution_audit", 10, true, true, true));
                    break;
                case "PL":
                    lstColumns = new List<ColumnDisplayFormat>();
                    lstColumns.Add(new ColumnDisplayFormat("ORDER_KEY", "vwdoc_distribution_history", 0, false, true, true));                    
                    lstColumns.Add(new ColumnDisplayFormat("LETTER_TYPE", "vwdoc_distribution_history", 1, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("CREATION_DATE", "vwdoc_distribution_history", 2, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("CREATED_BY", "vwdoc_distribution_history", 3, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("DELIVERY_METHOD_NAME", "vwdoc_distribution_history", 4, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("SENT_TO", "vwdoc_distribution_history", 5, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DISTRIBUTION_DATE_TIME", "vwdoc_distribution_history", 6, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("OUTPUT", "vwdoc_distribution_history", 7, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("DOCUMENT_ARCHIVE_KEY", "vwdoc_distribution_history", 7, true, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DOC_ARCHIVE_DISTRIBUTION_KEY", "vwdoc_distribution_history", 7, true, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("Rnum", "vwdoc_distribution_history", 7, true, true, true));
                    break;
                case "OR":
                    lstColumns = new List<ColumnDisplayFormat>();
                    lstColumns.Add(new ColumnDisplayFormat("ORDER_KEY", "vwdoc_distribution_history", 0, false, true, true));                    
                    lstColumns.Add(new ColumnDisplayFormat("CREATION_DATE", "vwdoc_distribution_history", 1, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("GENERATED_BY", "vwdoc_distribution_history", 2, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("DELIVERY_METHOD_NAME", "vwdoc_distribution_history", 3, false, false, false));                    
                    lstColumns.Add(new ColumnDisplayFormat("SENT_TO", "vwdoc_distribution_history", 4, false, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DISTRIBUTION_DATE_TIME", "vwdoc_distribution_history", 5, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("OUTPUT", "vwdoc_distribution_history", 6, false, false, false));
                    lstColumns.Add(new ColumnDisplayFormat("DOCUMENT_ARCHIVE_KEY", "vwdoc_distribution_history", 7, true, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("DOC_ARCHIVE_DISTRIBUTION_KEY", "vwdoc_distribution_history", 7, true, true, true));
                    lstColumns.Add(new ColumnDisplayFormat("Rnum", "vwdoc_distribution_history", 7, true, true, true));
                    break;
            }
            return lstColumns;
        }

        /// <summary>
        /// Rebuilds the current form's grid: it picks the column list, the key columns and the
        /// matching fetch method for the form's type. An unrecognised type leaves the grid as it
        /// was.
        /// </summary>
        private void HandleRefreshMethodRequired(object sender, EventArgs e)
        {
            List<ColumnDisplayFormat> lstColumns = SetColumnFormat(mDistributionHistoryForm.DistributionHistoryType);
            // Any rebuild, whether new form, changed settings or a form request, restarts paging
            // at the first page.
            mPageNumber = 1;
            switch (mDistributionHistoryForm.DistributionHistoryType)
            {
                case "DR":
                    // The fetch method is passed as a delegate, so the form supplies its own
                    // filter and sort lists when it asks for data.
                    mDistributionHistoryForm.InitGrid(this.getDiagnosticReportsDistributionHistory, lstColumns, new List<string>(new string[] { "REPORT_DISTRIBUTION_AUDIT_KEY" }));
                    break;
                case "PL":
                    mDistributionHistoryForm.InitGrid(this.getPatientLettersDistributionHistory, lstColumns, new List<string>(new string[] { "DOCUMENT_ARCHIVE_KEY", "DOC_ARCHIVE_DISTRIBUTION_KEY" }));
                    break;
                case "OR":
                    mDistributionHistoryForm.InitGrid(this.getOrderRequisitionsDistributionHistory, lstColumns, new List<string>(new string[] { "DOCUMENT_ARCHIVE_KEY", "DOC_ARCHIVE_DISTRIBUTION_KEY" }));
                    break;
            }
        }
        
        /// <summary>
        /// Fills only the keys the current form should filter by; the rest keep the caller's
        /// decimal.MinValue, the value every fetch method starts them with.
        /// </summary>
        private void SetExtractFilterParams(ref decimal patientPersonKey, ref decimal ppsKey, ref decimal spsID, ref decimal orderKey)
        {
            // All-history mode filters by patient alone, ignoring PPS, SPS and order keys.
            if (mDistributionHistoryForm.ShowAllPatientHistory)
            {
                //Extract all the patient documents
                patientPersonKey = mContext.PatientPK;
            }
            else
            {
                //load the document of the selected order/sps/pps                
                if (mDistributionHistoryForm.DistributionHistoryType == "DR")
                {
                    // For reports only the most specific positive key is used, in the order PPS,
                    // SPS, order: with PPSKEY 5, SPSID 7 and OrderID 9 only ppsKey = 5 is sent.
                    if (mContext.PPSKEY > decimal.Zero)
                    {
                        ppsKey = mContext.PPSKEY;
                    }
                    else if (mContext.SPSID > decimal.Zero)
                    {
                        spsID = mContext.SPSID;
                    }
                    else if (mContext.OrderID > decimal.Zero)
                    {
                        orderKey = mContext.OrderID;
                    }
                }
                else
                {                    
                    // For letters and requisitions every positive key is sent: the same 5, 7 and 9
                    // give ppsKey = 5, spsID = 7 and orderKey = 9.
                    if (mContext.PPSKEY > decimal.Zero)
                    {
                        ppsKey = mContext.PPSKEY;
                    }
                    if (mContext.SPSID > decimal.Zero)
                    {
                        spsID = mContext.SPSID;
                    }
                    if (mContext.OrderID > decimal.Zero)
                    {
                        orderKey = mContext.OrderID;
                    }
                }
            }
        }

        /// <summary>
        /// Converts the grid's filters and sorts into FILTER and SORT rows of mRequestData, which
        /// the fetch methods pass to RISDataStore.
        /// </summary>
        private void SetRequestData(List<PagedFilter> lstFilters, List<PagedSort> lstSorters)
        {
            // Clearing rather than keeping rows stops filters or sorts from an earlier fetch
            // carrying into this one.
            if (mRequestData == null)
            {
                mRequestData = new RequestData();
            }
            else mRequestData.Clear();

            if (lstFilters != null)
            {
                foreach (PagedFilter filter in lstFilters)
                {
                    RequestData.FILTERRow dr = mRequestData.FILTER.NewFILTERRow();
                    dr.COLUMN_NAME = filter.ColumnName;
                    dr.FILTER_TYPE = filter.Comparison;
                    dr.DATATYPE = filter.DataType;
                    // DATATYPE holds full type names such as "System.Decimal", so the comparisons
                    // use typeof(...).ToString() to match.
                    if (dr.DATATYPE == typeof(decimal).ToString())
                    {
                        decimal dec = decimal.MinValue;
                        // The return value is ignored; on a failed parse TryParse sets dec to 0,
                        // so text such as "abc" becomes a decimal filter of 0.
                        decimal.TryParse(filter.Value.ToString(), out dec);
                        dr.DECIMAL_VALUE = dec;
                    }
                    else if (dr.DATATYPE == typeof(string).ToString())
                    {
                        if (filter.ColumnName == "DISTRIBUTION_STATUS")
                        {
                            // Typed text maps to a status code when it appears inside "Success" or
                            // "Fail", case-sensitively: "Succ" gives "S", "ai" gives "F", "xyz"
                            // gives an empty value. Empty text matches "Success" at index 0 and
                            // gives "S".
                            if (SUCCESS.IndexOf(filter.Value.ToString()) != -1)
                            {
                                dr.STRING_VALUE = "S";
                            }
                            else if (FAIL.IndexOf(filter.Value.ToString()) != -1)
                            {
                                dr.STRING_VALUE = "F";
                            }
                            else
                            {
                                dr.STRING_VALUE = string.Empty;
                            }
                        }
                        else
                        {
                            dr.STRING_VALUE = filter.Value.ToString();
                        }
                    }
                    else if (dr.DATATYPE == typeof(DateTime).ToString())
                    {
                        DateTime dt = DateTime.MinValue;
                        // As with decimals, unparseable text leaves dt as DateTime.MinValue.
                        DateTime.TryParse(filter.Value.ToString(), out dt);
                        dr.DATE_VALUE = dt;
                    }
                    else
                    {
                        dr.STRING_VALUE = filter.Value.ToString();
                    }
                    mRequestData.FILTER.AddFILTERRow(dr);
                }
            }

            // A null sorter list adds no SORT rows and no default sort.
            if (lstSorters != null)
            {
                //the first time, no sorter is set
                if (lstSorters.Count == 0)
                {
                    //sort by date, newest first
                    PagedSort pagedSort = new PagedSort();
                    if (mDistributionHistoryForm.DistributionHistoryType == "DR")
                    {
                        pagedSort.ColumnName = "LAST_UPDATED";
                        pagedSort.OrderType = "DESC";
                        pagedSort.DataType = typeof(DateTime).ToString();
                    }
                    else
                    {
                        pagedSort.ColumnName = "CREATION_DATE";
                        pagedSort.OrderType = "DESC";
                        pagedSort.DataType = typeof(DateTime).ToString();
                    }
                    // The default is added to the caller's own list, so a list reused on the next
                    // fetch already contains it and gets no second default.
                    lstSorters.Add(pagedSort);
                }
                // Sorts are copied in list order, so the first entry stays the primary sort.
                foreach (PagedSort sort in lstSorters)
                {
                    RequestData.SORTRow drsort = mRequestData.SORT.NewSORTRow();
                    drsort.COLUMN_NAME = sort.ColumnName;
                    drsort.ORDER = sort.OrderType;
                    drsort.DATATYPE = sort.DataType;
                    mRequestData.SORT.AddSORTRow(drsort);
                }
            }
        }
                            
        /// <summary>
        /// Creates the shared controller on the first call and returns that same instance
        /// afterwards.
        /// </summary>
        public static PatientDistributionHistoryController getInstance()
        {            
            if (mPatientDistributionHistoryController == null)
            {
                mPatientDistributionHistoryController = new PatientDistributionHistoryController();
            }
            return mPatientDistributionHistoryController;
        }

        /// <summary>
        /// Fetches one page of diagnostic report distribution history for the current form; returns
        /// null after any data-store error.
        /// </summary>
        public PagedDataContainer getDiagnosticReportsDistributionHistory(List<PagedFilter> pagedFilter, List<PagedSort> pagedSort)
        {
            // MinValue marks a key as not set; SetExtractFilterParams overwrites only the keys it
            // uses.
            decimal orderKey = decimal.MinValue;
            decimal spsid = decimal.MinValue;
            decimal ppsKey = decimal.MinValue;
            decimal patientPersonKey = decimal.MinValue;
            // Both steps read the current form and context, so they must run after activation or
            // refresh has set them.
            SetExtractFilterParams(ref patientPersonKey, ref ppsKey, ref spsid, ref orderKey);
            SetRequestData(pagedFilter, pagedSort);
            
            PagedDataContainer mPagedDataContainer = null;
            
            try
            {                
                // mPageNumber comes from the last refresh (1) or page change.
                mPagedDataContainer = RISDataStore.getInstance().getReportsDistributionHistory(mRequestData, ppsKey, spsid, orderKey, mPageNumber, patientPersonKey);
            }
            catch (Exception ex)
            {                
                // The error is logged and shown here, not rethrown, so the grid receives a null
                // container.
                Logger.Log(125347m, ex);
                MessageBoxCS.ShowException(ex);
            }
            return mPagedDataContainer;
        }

        /// <summary>
        /// Same flow as the report fetch, but against the document history with the final flag set
        /// to false.
        /// </summary>
        public PagedDataContainer getOrderRequisitionsDistributionHistory(List<PagedFilter> pagedFilter, List<PagedSort> pagedSort)
        {
            decimal orderKey = decimal.MinValue;
            decimal spsid = decimal.MinValue;
            decimal ppsKey = decimal.MinValue;
            decimal patientPersonKey = decimal.MinValue;

            PagedDataContainer mPagedDataContainer = null;
            SetExtractFilterParams(ref patientPersonKey, ref ppsKey, ref spsid, ref orderKey);
            SetRequestData(pagedFilter, pagedSort);
            try
            {
                mPagedDataContainer = RISDataStore.getInstance().getDocumentsDistributionHistory(mRequestData, ppsKey, spsid, orderKey, mPageNumber, patientPersonKey, false);
            }
            catch (Exception ex)
            {                            
                Logger.Log(125347m, ex);
                MessageBoxCS.ShowException(ex);
            }
            return mPagedDataContainer;
        }

        /// <summary>
        /// Same flow as the requisition fetch; only the final flag differs, here true.
        /// </summary>
        public PagedDataContainer getPatientLettersDistributionHistory(List<PagedFilter> pagedFilter, List<PagedSort> pagedSort)
        {
            decimal orderKey = decimal.MinValue;
            decimal spsid = decimal.MinValue;
            decimal ppsKey = decimal.MinValue;
            decimal patientPersonKey = decimal.MinValue;
            SetExtractFilterParams(ref patientPersonKey, ref ppsKey, ref spsid, ref orderKey);
            SetRequestData(pagedFilter, pagedSort);

            PagedDataContainer mPagedDataContainer = null;
            try
            {
                mPagedDataContainer = RISDataStore.getInstance().getDocumentsDistributionHistory(mRequestData, ppsKey, spsid, orderKey, mPageNumber, patientPersonKey, true);
            }
            catch (Exception ex)
            {                
                Logger.Log(125347m, ex);
                MessageBoxCS.ShowException(ex);
            }
            return mPagedDataContainer;
        }
    }
}
