namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System;
    using System.Text;
    using System.Windows.Forms;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;

    /// <summary>
    /// Strategy for the scheduled conference worklist.
    /// </summary>
    public class ConferenceScheduledStrategy : IWorkListStrategy   
    {
        /// <summary>
        /// The key and date are only read at retrieval and signature time, so changing them through
        /// the properties alters both the next fetch and the cache key.
        /// </summary>
        private decimal mConferenceKey;
        private DateTime mConfereneDate;

        private WorklistContainer mWLContainer = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConferenceScheduledStrategy" /> class.
        /// </summary>
        /// <param name="ConferenceKey">The conference key.</param>
        /// <param name="ConferenceDate">The conference date.</param>
        public ConferenceScheduledStrategy(decimal ConferenceKey, DateTime ConferenceDate)    
        {
            // The container exists only to carry the filter and page number; nothing here changes
            // the page, so it stays at the container's default.
            mWLContainer = new WorklistContainer();
            mWLContainer.Filter = new WorklistFilter();
            mConferenceKey  = ConferenceKey;
            mConfereneDate  = ConferenceDate;
        }

        /// <summary>
        /// Gets or sets the conference key.
        /// </summary>
        /// <value>The conference key.</value>
        public decimal ConferenceKey
        {
            get { return mConferenceKey; }
            set { mConferenceKey = value; }
        }

        /// <summary>
        /// Gets or sets the conference date.
        /// </summary>
        /// <value>The conference date.</value>
        public DateTime ConferenceDate
        {
            get { return mConfereneDate; }
            set { mConfereneDate = value; }
        }
        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            // Page, date, key and filter XML together form the cache key; leaving any one out
            // would let two different requests share cached rows.
            StringBuilder sb = new StringBuilder();
            sb.Append(mWLContainer.PageNum);
            sb.Append(",");
            // The date is appended with the current culture's default format, so the same date can
            // give different signatures under different cultures.
            sb.Append(mConfereneDate);
            sb.Append(",");
            sb.Append(mConferenceKey);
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

            System.Data.DataSet rawData = RISDataStore.getInstance().getConferenceWorklistByDate(
            mConferenceKey, 
            mConfereneDate,
            mWLContainer.Filter,
            mWLContainer.PageNum).Worklist;

            // The service result is bound by the table name SITE_WORKLIST; a dataset without that
            // table will not bind rows.
            BindingSource bs = new BindingSource(rawData, "SITE_WORKLIST"); 
            return bs;         
        }

        public string myType()
        {
            return "ScheduledConference";
        }
    
    }
}
