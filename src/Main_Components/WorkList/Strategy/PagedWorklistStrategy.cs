namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.Lib.LogWriter;
    using Velneto.LandeTor.r2Lib.util;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
    using Velneto.Mainc;
    using System.Diagnostics;

    /// <summary>
    /// Strategy for the paged worklist.
    /// </summary>
    public class PagedWorklistStrategy : IWorkListStrategy   
    {
        // Worklist's name
        private string mWorklistName = string.Empty;
        
        // reusability flag for this strategy object
        private bool mReusable = false;
        /// <summary>
        /// The reuse flag is only stored here; this class never reads it.
        /// </summary>
        public bool Reusable
        {
            get { return mReusable; }
            set { mReusable = value; }
        }
        
        // to filter the Worklist retrieval this filter is used
        private string mFilterColumnName = string.Empty;
        /// <summary>
        /// An empty string marks "no column filter"; Retrieve compares against it by reference to
        /// pick the service call.
        /// </summary>
        private object mFilterColumnValue = string.Empty;


        // Worklist Container: holds parameters which are relevent to this Worklist retrieval service
        private WorklistContainer mWLContainer = null;

        /// <summary>
        /// Gets the total row count
        /// </summary>
        public int RowCount
        {
            // The total count comes from the container the last Retrieve returned, so it is zero
            // or stale until a retrieval has run.
            get
            {
                if (this.mWLContainer != null)
                    return this.mWLContainer.TotalCount;
                return 0;
            }
        }

        /// <summary>
        /// Gets/sets the page number
        /// </summary>
        public int PageNumber
        {
            get
            {
                if (this.mWLContainer != null)
                    return this.mWLContainer.PageNum;
                return 0;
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
                // A zero or negative page size reads as 1 so PageCount never divides by zero.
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

        /// <summary>
        /// The page count never drops below the current page; for example 45 rows at 20 per page
        /// gives 3, but while on page 5 it reports 5.
        /// </summary>
        public int PageCount
        {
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
        /// Initializes a new instance of the <see cref="PagedWorklistStrategy" /> class.
        /// </summary>
        /// <param name="aWorklistName">Name of a worklist.</param>
        public PagedWorklistStrategy(string aWorklistName)
        {
            // Paging starts at page 1, the first valid page.
            this.mWorklistName = aWorklistName;
            this.mWLContainer = new WorklistContainer();
            this.mWLContainer.Filter = new WorklistFilter();
            this.mWLContainer.PageNum = 1;
        }

        /// <summary>
        /// Gets the type of this strategy.
        /// </summary>
        /// <returns>The strategy type.</returns>
        public string myType()
        {
            return "Paged Worklist";
        }

        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            // Section code is part of the key because the same worklist name returns different
            // rows per section.
            StringBuilder sb = new StringBuilder();
            sb.Append(this.mWLContainer.PageNum);
            sb.Append(",");
            sb.Append(this.mWorklistName);
            sb.Append(",");
            sb.Append(mFilterColumnName);
            sb.Append(",");
            sb.Append(mFilterColumnValue);
            sb.Append(",");
            sb.Append(SectionManager.Instance.SectionCode);
            sb.Append(",");
            sb.Append(this.mWLContainer.Filter.GetXml());
            return sb.ToString();   
        }

        /// <summary>
        /// Retrieves the worklist for this instance.
        /// </summary>
        /// <returns>A binding source containing the instance worklist.</returns>
        public BindingSource Retrieve() 
        {
            Logger.Log(103346, "Retriving the worklist: " + this.mWorklistName);

            // Page and page size are forced to at least 1 before the request so the service never
            // gets a non-positive page.
            if (this.mWLContainer.PageNum <= 0)
                this.mWLContainer.PageNum = 1;

            if (this.mWLContainer.RowsPerPage <= 0)
                this.mWLContainer.RowsPerPage = 1;

            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            WorklistContainer previousContainer = this.mWLContainer;


            // This is a reference comparison on object, so only the very string.Empty instance
            // selects the unfiltered call; any other value, even another empty string, uses the
            // filtered call.
            if (mFilterColumnValue != string.Empty)
                this.mWLContainer = RISDataStore.getInstance().getSiteWorklistByFilter(this.mWorklistName, SectionManager.Instance.SectionCode, mFilterColumnName,
                    mFilterColumnValue, this.mWLContainer.Filter, this.mWLContainer.PageNum);
            else
                this.mWLContainer = RISDataStore.getInstance().getSiteWorklist(this.mWorklistName, SectionManager.Instance.SectionCode,
                    this.mWLContainer.Filter, this.mWLContainer.PageNum);



            long time_elapsed = stopWatch.ElapsedMilliseconds;

            VSDebug.WriteLine(String.Format("Worklist {0} execution time:{1} ms \n", mWorklistName, System.Convert.ToString(time_elapsed)));

            // A null container or worklist yields a null binding source, which callers must
            // handle.
            BindingSource bs = null;
            if (this.mWLContainer != null && this.mWLContainer.Worklist != null)
                bs = new BindingSource(this.mWLContainer.Worklist, "SITE_WORKLIST");

            // The logged row count is that of the first table only.
            if (this.mWLContainer != null && this.mWLContainer.Worklist != null && this.mWLContainer.Worklist.Tables.Count > 0)
            {
                Logger.Log(103347, "Returned the worklist: " + this.mWorklistName + " returned " + this.mWLContainer.Worklist.Tables[0].Rows.Count + " rows");
            }
            else
            {
                Logger.Log(103347, "Returned the worklist: " + this.mWorklistName + " returned 0 rows");
            }
            if (this.mWLContainer == null)
                this.mWLContainer = previousContainer;
            return bs;
        }
    }
        
}
