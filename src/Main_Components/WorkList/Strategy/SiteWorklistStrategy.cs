namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System;
    using System.Text;
    using System.Linq;
    using System.Windows.Forms;

    using log4net;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Lib.LogWriter;
    using LogWriter = Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.r2Lib.util;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
    using Velneto.Mainc;
    using System.Diagnostics;

    /// <summary>
    /// Strategy for the standard worklist.
    /// </summary>
    public class SiteWorklistStrategy : IWorkListStrategy, IWorklistViewControllerColumnsSpecified   
    {
        // Worklist's name
        private string mWorklistName = string.Empty;
        /// <summary>
        /// The title is only stored here; nothing in this class reads it.
        /// </summary>
        protected string mWorklistTitle = string.Empty;
        
        // reusability flag for this strategy object
        private bool mReusable = false;
        public bool Reusable
        {
            get { return mReusable; }
            set { mReusable = value; }
        }
        
        
        
        // Client needs to provide required columns along with ordinal
        //      If client does not define array of columns, then 
        //      server return entire dataset in the worklist
        private RequestedColumn[]  mRequestedColumns;
        /// <summary>
        /// When no columns are given, or the array is empty, the request leaves ColumnsToRetrieve
        /// unset and the server returns every column.
        /// </summary>
        public RequestedColumn[] RequestedColumns
        {
            get { return mRequestedColumns; }
            set { mRequestedColumns = value; }
        }

        // designates whether the worklist container should be enabled to manage pages
        // Pageable == true means that each time this worklist is accessed, server will
        // return less than the whole worklist but list containing "RowsPerPage" row(s).
        // "PageNumber" will determine the subset of worklist.
        // Total number of rows in entire worklist will be returned in "TotalCount" of the 
        // worklist container
        private bool mPageable = false;
        /// <summary>
        /// The paging flag is stored but never sent in the request; paging follows only the page
        /// number.
        /// </summary>
        public bool Pageable
        {
            get { return mPageable; }
            set { mPageable = value; }
        }


        // to filter the Worklist retrieval this filter is used
        private string mFilterColumnName = string.Empty;
        /// <summary>
        /// The filter value is sent as is, with no special meaning for the empty string.
        /// </summary>
        private object mFilterColumnValue = string.Empty;


        // Worklist Container: holds parameters which are relevent to this Worklist retrieval service
        private WorklistContainer mWLContainer = null;

        /// <summary>
        /// Gets the total row count
        /// </summary>
        public int RowCount
        {
            get
            {
                if (this.mWLContainer != null)
                    return this.mWLContainer.TotalCount;
                return 0;
            }
        }

        /// <summary>
        /// Gets/sets the time stamp corresponding to the 
        /// time when server queried the worklsit last time
        /// </summary>
        public System.DateTime WorklistLastUpdate
        {
            // The last-update stamp lives on the container; it is DateTime.MinValue only when
            // there is no container.
            get
            {
                if (this.mWLContainer != null)
                    return this.mWLContainer.WorklistDataLastUpdated;
                return System.DateTime.MinValue;
            }
            set
            {
                if (this.mWLContainer != null)
                    this.mWLContainer.WorklistDataLastUpdated = value;
            }
        }

        /// <summary>
        /// Gets/sets the page number
        /// </summary>
        public int PageNumber
        {
            // A zero or negative stored page reads as page 1, but the signature still uses the raw
            // stored value.
            get
            {
                if (this.mWLContainer != null)
                    return (this.mWLContainer.PageNum <= 0) ? 1 : this.mWLContainer.PageNum;
                return 1;
            }
            set
            {
                if (this.mWLContainer != null)
                    this.mWLContainer.PageNum = value;
            }
        }

        /// <summary>
        /// Gets/sets the number of rows in each page
        /// </summary>
        public int RowsPerPage
        {
            get
            {
                if ((this.mWLContainer != null)
                    && (this.mWLContainer.RowsPerPage > 0))
                    return this.mWLContainer.RowsPerPage;
                return 1;
            }
            set
            {
                if (this.mWLContainer != null)
                    this.mWLContainer.RowsPerPage = value;
            }
        }

        public int PageCount
        {
            // The page count never drops below the current page; for example 45 rows at 20 per
            // page gives 3, but while on page 5 it reports 5.
            get { return Convert.ToInt32(Math.Max(PageNumber, Math.Ceiling((decimal)RowCount / RowsPerPage))); }
        }

        /// <summary>
        /// Gets the worklist name.
        /// </summary>
        /// <value>the worklist name.</value>
        public string WorklistName
        {
            get { return mWorklistName; }
        }

        /// <summary>
        /// Gets or sets the filer.
        /// </summary>
        /// <value>the filter.</value>
        public WorklistFilter Filter
        {
            get { return mWLContainer.Filter; }
            set { mWLContainer.Filter = value; }
        }

        public string FilterColumnName
        {
            get { return mFilterColumnName; }
            set { mFilterColumnName = value; }
        }

        public object FilterColumnValue
        {
            get { return mFilterColumnValue; }
            set { mFilterColumnValue = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteWorklistStrategy" /> class.
        /// </summary>
        /// <param name="aWorklistName">Name of a worklist.</param>
        public SiteWorklistStrategy(string aWorklistName)    
        {
            mWLContainer = new WorklistContainer();
            mWLContainer.Filter = new WorklistFilter();
            mWorklistName = aWorklistName;
            // Paging starts at page 1; the second constructor may then overwrite it with any
            // value, even zero.
            mWLContainer.PageNum = 1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiteWorklistStrategy" /> class.
        /// with page number set to the value passed in
        /// </summary>
        /// <param name="aWorklistName">Name of a worklist.</param>
        /// <param name="aPageNumber">The page number.</param>
        public SiteWorklistStrategy(string aWorklistName, int aPageNumber)
            : this (aWorklistName)    
        {
            // A zero or negative page passed here is kept until Retrieve raises it to 1.
            mWLContainer.PageNum = aPageNumber;
        }

        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(mWLContainer.PageNum);
            sb.Append(",");
            sb.Append(mWorklistName);
            sb.Append(",");
            sb.Append(mFilterColumnName);
            sb.Append(",");
            sb.Append(mFilterColumnValue);
            // The filter XML is added only when a filter exists, because the Filter setter accepts
            // null.
            if (mWLContainer.Filter != null)
            {
                sb.Append(",");
                sb.Append(mWLContainer.Filter.GetXml());
            }
        
            return sb.ToString();   
        }

        /// <summary>
        /// Retrieves the Site worklist for this instance.
        /// </summary>
        /// <returns>A binding source containing the instance worklist.</returns>
        public BindingSource Retrieve()
        {
            PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " SiteWorklistStrategy Retrieve started");

            System.Diagnostics.Stopwatch sWatch1 = new System.Diagnostics.Stopwatch();
            sWatch1.Start();
            try
            {
                Logger.Log(100429, "Retriving the worklist: " + this.mWorklistName);

                // Page and page size are forced to at least 1 before the request so the service
                // never gets a non-positive page.
                if (this.mWLContainer.PageNum <= 0)
                    this.mWLContainer.PageNum = 1;

                if (this.mWLContainer.RowsPerPage <= 0)
                    this.mWLContainer.RowsPerPage = 1;

                WorklistRequest[] wlRequests = new WorklistRequest[1];
                WorklistRequest wlRequest = new WorklistRequest();
                wlRequest.WorkListName = this.mWorklistName;
                
                wlRequest.section = SectionManager.Instance.SectionCode;
                wlRequest.FilterColumnName = mFilterColumnName;
                wlRequest.FilterColumnValue = mFilterColumnValue;

                // keep specific state info
                wlRequest.page = this.mWLContainer.PageNum;
                wlRequest.dsFilter = this.mWLContainer.Filter;
                // The current row count, last update stamp and execution time go back to the
                // server with each request so it can compare them with its own state.
                wlRequest.CurrentEntireWorklistRowsCount = this.mWLContainer.EntireWorklistRowsCount;
                wlRequest.CurrentWorklistDataLastUpdated = this.mWLContainer.WorklistDataLastUpdated;
                wlRequest.LastExecutionTime = this.mWLContainer.LastExecutionTime;

                // keep the current columns of the displayed worklist
                if ((mRequestedColumns != null) && (mRequestedColumns.Count() > 0))
                    wlRequest.ColumnsToRetrieve = mRequestedColumns;

                // assign the request object to array
                wlRequests[0] = wlRequest;

                // retrieve worklist
                System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
                stopWatch.Start();

                // Get worklist's data                

                int ticksBefore2 = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("Worklist retrieve started for {0},0", this.mWorklistName));
                WorklistContainer[] wlContainerArray = RISDataStore.getInstance().getSiteWorklists(wlRequests);
                stopWatch.Stop();


                long time_elapsed = stopWatch.ElapsedMilliseconds;


                int ticksAfter2 = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled) perfLogger.Info(string.Format("Worklist retrieve finished for {0}, {1}, Worklist retrieve finished for {2} Total elapsed time (ms) = {3}", this.mWorklistName, ticksAfter2 - ticksBefore2, this.mWorklistName, ticksAfter2 - ticksBefore2));


                VSDebug.WriteLine(String.Format("Worklist {0} execution time:{1} ms \n", mWorklistName, System.Convert.ToString(time_elapsed)));


                
                // With no result the previous container's rows are rebound; before any successful
                // retrieval these may be empty or null.
                if ((wlContainerArray == null) || (wlContainerArray.Length == 0))
                {
                    return new BindingSource(mWLContainer.Worklist,
                            "SITE_WORKLIST");
                }

                // The container is replaced by the server's, so the state sent on the next request
                // comes from this response.
                this.mWLContainer = wlContainerArray[0];

                //
                // Get the BindingSource
                //
                BindingSource bs = null;
                // A null worklist in the response yields a null binding source rather than an
                // empty one.
                if (this.mWLContainer != null && this.mWLContainer.Worklist != null)
                    bs = new BindingSource(this.mWLContainer.Worklist, "SITE_WORKLIST");

                //
                // write logs
                //
                if ((wlContainerArray.Length != 0) && (wlContainerArray[0].Worklist != null && wlContainerArray[0].Worklist.Tables.Count > 0))
                {
                    Logger.Log(100430, "Returned the worklist: " + this.mWorklistName + " returned " + wlContainerArray[0].Worklist.Tables[0].Rows.Count + " rows");
                }
                else
                {
                    Logger.Log(100430, "Returned the worklist: " + this.mWorklistName + " returned 0 rows");
                }

                return bs;
            }
            finally
            {
                PerformanceLogger.Log("CD - PerformanceLog", "Thread ID: " + System.Threading.Thread.CurrentThread.ManagedThreadId + " SiteWorklistStrategy Retrieve finished and took: " + sWatch1.ElapsedMilliseconds);
                sWatch1.Stop();
                sWatch1 = null;
            }
        }

        public string myType()
        {
            return "Site Worklist";
        }

        /// <summary>
        /// This logger is shared by all instances and is separate from the general worklist log.
        /// </summary>
        public static readonly ILog perfLogger = LogWriter.LogManager.GetCachedLogger("RISActions");
    }
}
