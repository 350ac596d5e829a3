namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System.Text;
    using System.Windows.Forms;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;

    /// <summary>
    /// Strategy for the conference worklist.
    /// </summary>
    public class ConferenceStrategy : IWorkListStrategy   
    {
        private decimal mConferenceKey = -1;
        
        private WorklistContainer mWLContainer = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConferenceStrategy" /> class.
        /// </summary>
        /// <param name="ConferenceKey">The conference key.</param>
        public ConferenceStrategy(decimal ConferenceKey)    
        {
            // The filter must be created here because the signature calls GetXml on it and would
            // throw on null.
            mWLContainer = new WorklistContainer();
            mWLContainer.Filter = new WorklistFilter();
            mConferenceKey = ConferenceKey;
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
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            // Page, conference key and filter XML make up the cache key; two conferences with
            // equal filters still differ by key.
            StringBuilder sb = new StringBuilder();
            sb.Append(mWLContainer.PageNum);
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
            System.Data.DataSet rawData = RISDataStore.getInstance().getConferenceWorklist(
            mConferenceKey,
            mWLContainer.Filter,
            mWLContainer.PageNum).Worklist;

            // Rows are bound from the SITE_WORKLIST table of the returned dataset.
            BindingSource bs = new BindingSource(rawData, "SITE_WORKLIST"); 
            return bs;         
        }

        public string myType()
        {
            return "Conference";
        }  
    }
        
}
