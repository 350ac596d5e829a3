/*
 * Fetches a patient's history as a worklist BindingSource, choosing between a worklist-scoped
 * query and a plain history query. The patient key, worklist name and ordered-procedure flag are
 * the shared state: GetFilterSignature joins them into a comma-separated string, and Retrieve
 * reads the same fields to pick and call a RISDataStore method. Retrieve copies the patient key
 * before the data-store call and returns null if the key was reassigned while the call ran, so
 * data fetched for an earlier key is dropped. Timing goes to the performance log, and row counts
 * go to the general logger.
 */
namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;

    using Velneto.LandeTor.UI.Main_Components.PatientHistory;

    /// <summary>
    /// This stratagy class is used by the PatientHistory.
    /// </summary>
    public class PatientHistoryStrategy : IWorkListStrategy   
    {
        /// <summary>
        /// Stays -1 only until the constructor assigns it; it is passed to both RISDataStore
        /// history queries and is the first field of the signature.
        /// </summary>
        private decimal mPatientKey = -1;

        /// <summary>
        /// The worklist name.
        /// </summary>
        protected string _WorklistName = string.Empty;
        /// <summary>
        /// Returns the worklist name
        /// </summary>
        public string WorklistName
        {
            get { return this._WorklistName; }
            set { this._WorklistName = value; }
        }
        
        /// <summary>
        /// RetrieveOrderedProcedureItems
        /// </summary>
        protected bool _RetrieveOrderedProcedureItems = true;
        /// <summary>
        /// Defaults to true and is sent to getPatientHistoryFromWorklist only when a worklist name
        /// is set; with no name Retrieve ignores it, though it still changes the signature.
        /// </summary>
        public bool RetrieveOrderedProcedureItems
        {
            get { return this._RetrieveOrderedProcedureItems; }
            set { this._RetrieveOrderedProcedureItems = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PatientHistoryStrategy" /> class.
        /// </summary>
        /// <param name="PatientKey">The patient key.</param>
        public PatientHistoryStrategy(decimal PatientKey)    
        {
            mPatientKey = PatientKey;
        }

        /// <summary>
        /// Gets or sets the patient key.
        /// </summary>
        /// <value>The patient key.</value>
        public decimal PatientKey
        {
            get { return mPatientKey; }
            set { mPatientKey = value; }
        }

        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            // Builds "key,name,flag" with no page or filter data, so two instances with equal
            // values give equal strings; for example, key 1234, an empty name and the default flag
            // give "1234,,True".
            if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug(String.Format("PatientHistoryStrategy.GetFilterSignature(), mPatientKey = {0}, _WorklistName = {1}, _RetrieveOrderedProcedureItems = {2}", mPatientKey, this._WorklistName, this._RetrieveOrderedProcedureItems));
            StringBuilder sb = new StringBuilder();
            sb.Append(mPatientKey);
            sb.Append(",");
            sb.Append(this._WorklistName);
            sb.Append(",");
            sb.Append(this._RetrieveOrderedProcedureItems);

            if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug(String.Format("PatientHistoryStrategy.GetFilterSignature(), sb = {0}", sb.ToString()));
            return sb.ToString();   
        }

        /// <summary>
        /// Retrieves the worklist for this instance.
        /// </summary>
        /// <returns>A binding source containing the instance worklist.</returns>
        public BindingSource Retrieve()
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " PatientHistoryStrategy Retrieve started");

            System.Diagnostics.Stopwatch sWatch = new System.Diagnostics.Stopwatch();
            sWatch.Start();
            try
            {
                if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug("PatientHistoryStrategy.Retrieve() Started");

                Logger.Log(123845, "Retriving the worklist: " + this.WorklistName);
                // Copies the key before the call that may take long, so it can be compared with
                // the field afterwards.
                decimal wCallingKey = this.mPatientKey;
                if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug(String.Format("PatientHistoryStrategy.Retrieve() wCallingKey = {0}, String.IsNullOrEmpty(_WorklistName) = {1}", wCallingKey, String.IsNullOrEmpty(this._WorklistName)));
                if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug(String.Format("PatientHistoryStrategy.Retrieve() mPatientKey = {0}, _WorklistName = {1}, _RetrieveOrderedProcedureItems = {2}", mPatientKey, this._WorklistName, this._RetrieveOrderedProcedureItems));

                System.Data.DataSet rawData = null;
                // A null or empty name takes the plain history query, which receives only the key.
                if (!String.IsNullOrEmpty(this._WorklistName))
                {
                    rawData = RISDataStore.getInstance().getPatientHistoryFromWorklist(
                        mPatientKey,
                        this._WorklistName,
                        this._RetrieveOrderedProcedureItems);
                }
                else
                {
                    rawData = RISDataStore.getInstance().getPatientHistory(
                        mPatientKey);
                }

                // If PatientKey was set to another value while the query ran, the fetched rows
                // belong to the old key, so they are discarded and null is returned; callers must
                // accept a null binding source.
                if (wCallingKey != this.mPatientKey)
                {
                    if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug("PatientHistoryStrategy.Retrieve() wCallingKey != mPatientKey");
                    return null;
                }

                // The BindingSource is created even when rawData is null; the null and table
                // checks that follow only choose the log message, which counts the rows of the
                // first table.
                BindingSource bs = new BindingSource(rawData, "SITE_WORKLIST");
                if (rawData != null && rawData.Tables.Count > 0)
                {
                    if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug("PatientHistoryStrategy.Retrieve(), Returned the worklist: " + this.WorklistName + " returned " + rawData.Tables[0].Rows.Count + " rows");
                    Logger.Log(123846, "Returned the worklist: " + this.WorklistName + " returned " + rawData.Tables[0].Rows.Count + " rows");
                }
                else
                {
                    if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug("PatientHistoryStrategy.Retrieve(), Returned the worklist: " + this.WorklistName + " returned 0 rows");
                    Logger.Log(123846, "Returned the worklist: " + this.WorklistName + " returned 0 rows");
                }
                if (PatientHistory.phLogger.IsDebugEnabled) PatientHistory.phLogger.Debug("PatientHistoryStrategy.Retrieve() finished");
                return bs;
            }
            finally
            {
                // Runs on every exit, including the null return and any exception from the data
                // store, so the elapsed time is always logged; it is read before Stop, which does
                // not change the reading.
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " PatientHistoryStrategy Retrieve finished and took: " + sWatch.ElapsedMilliseconds);
                sWatch.Stop();
                sWatch = null;
            }
        }

        /// <summary>
        /// Returns a fixed string naming this strategy kind, the same for every instance whatever
        /// its key or worklist.
        /// </summary>
        public string myType()
        {
            return "PatientHistory";
        }
    
    }
}
