namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System.Text;
    using System.Data;
    using System.Windows.Forms;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;

    /// <summary>
    /// Strategy for the message recipient worklist.
    /// </summary>
    public class MessageRecipientStrategy : IWorkListStrategy   
    {
        // RecipientKey
        private decimal mRecipientKey = -1;

        // WorkListName to retrieve
        private string mWorkListName = string.Empty; 

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageRecipientStrategy" /> class.
        /// </summary>
        /// <param name="RecipientKey">The recipient key.</param>
        /// <param name="WorkListName">Name of a worklist.</param>
        public MessageRecipientStrategy(decimal RecipientKey, string WorkListName)    
        {
            // This strategy has no container, page or filter; only the name and recipient key
            // select the rows.
            mRecipientKey = RecipientKey;
            mWorkListName = WorkListName;
        }

        /// <summary>
        /// Gets or sets the Recipient Key.
        /// </summary>
        /// <value>The RecipientKey.</value>
        public decimal RecipientKey
        {
            get { return mRecipientKey; }
            set { mRecipientKey = value; }
        }

        /// <summary>
        /// Gets or sets the WorkListName.
        /// </summary>
        /// <value>The WorkListName.</value>
        public string WorkListName
        {
            get { return mWorkListName; }
            set { mWorkListName = value; }
        }

        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            // The signature holds only the worklist name and recipient key, ending with a trailing
            // comma, so any two requests with equal name and key share a cache entry.
            StringBuilder sb = new StringBuilder();
            sb.Append(WorkListName);
            sb.Append(",");
            sb.Append(RecipientKey);
            sb.Append(",");

            return sb.ToString();   
        }

        /// <summary>
        /// Retrieves the worklist for this instance.
        /// </summary>
        /// <returns>A binding source containing the instance worklist.</returns>
        public BindingSource Retrieve() 
        {
            // The service returns the dataset directly rather than a container, so there is no
            // paging or total count here.
            DataSet rawData = RISDataStore.getInstance().getMessageRecipientWorklist(
                 WorkListName,
                 RecipientKey);

            // Rows are bound from the SITE_WORKLIST table of the returned dataset.
            BindingSource bs = new BindingSource(rawData, "SITE_WORKLIST"); 
            return bs;         
        }

        public string myType()
        {
            return "Message Recipient";
        }
    
    }
}
