namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    using log4net;

    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;
    using Velneto.LandeTor.UI.Views;
    using Velneto.LandeTor.UI.Helpers;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.Lib;
    using Velneto.Mainc; // for section manager
    
    /// <summary>
    /// Strategy for the ReportSearchresults worklist.
    /// </summary>
    public class ReportSearchResultsStrategy : IWorkListStrategy   
    {
        
        private decimal mReportSearchFilterKey = -1;

        private WorklistContainer mWLContainer = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportSearchResultsStrategy" /> class.
        /// </summary>
        /// <param name="reportFilterKey">The report search filter key.</param>
        public ReportSearchResultsStrategy(decimal reportFilterKey)    
        {
            mWLContainer = new WorklistContainer();
            mWLContainer.Filter = new WorklistFilter();
            mReportSearchFilterKey = reportFilterKey;
        }

        /// <summary>
        /// Gets or sets the report search filter key.
        /// </summary>
        /// <value>The report search filter key.</value>
        public decimal ConferenceKey
        {
            get { return mReportSearchFilterKey; }
            set { mReportSearchFilterKey = value; }
        }

        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            // Page, filter key and filter XML make up the cache key.
            StringBuilder sb = new StringBuilder();
            sb.Append(mWLContainer.PageNum);
            sb.Append(",");
            sb.Append(mReportSearchFilterKey);
            sb.Append(",");
            sb.Append(mWLContainer.Filter.GetXml());
        
            return sb.ToString();   
        }

        /// <summary>
        /// Retrieves the worklist for this instance.
        /// </summary>
        /// <returns>A binding source containing the instance worklist.</returns>
        public BindingSource Retrieve() 
        {
            // Only SOAP faults are caught; any other exception reaches the caller.
            try
            {
                System.Data.DataSet rawData = RISDataStore.getInstance().ReportSearchRetrieveResults(
                mReportSearchFilterKey,
                mWLContainer.Filter,
                mWLContainer.PageNum).Worklist;

                BindingSource bs = new BindingSource(rawData, "SITE_WORKLIST"); 
                return bs;
            }
            catch(System.Web.Services.Protocols.SoapException e)
            {
               // An invalid filter key closes the active tab after telling the user; other SOAP
               // faults are logged and return null.
               if (e.Message.Contains("The filter key is not valid") == true)
                {
                    // The delegate is stored in a public field and invoked through the shell view
                    // so the tab closes on the shell's UI thread.
                    myDelegate = new CloseDel(CloseTab);
                    MessageBoxCS.Show("The result list is not available");
                    RISShellView.getInstance().Invoke(myDelegate);
                }   
                else
                {
                    LogManager.GetLogger(typeof(ReportSearchResultsStrategy)).Error("Report search retrieve failed", e);
                }
            }
            // Null is returned after a caught SOAP fault, so callers must accept a null binding
            // source.
            return null;      
        }

        public string myType()
        {
            return "ReportSearchResults";
        }

        public CloseDel myDelegate;
        public delegate void CloseDel();

        /// <summary>
        /// This closes whichever tab is active when it runs, which may not be the tab that made the
        /// request.
        /// </summary>
        private void CloseTab()
        {
            RISShellView.getInstance().getActiveTabPage().Close();
        }
    
    }
}
