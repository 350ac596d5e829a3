namespace Velneto.LandeTor.UI.Main_Components.WorkList.Strategy 
{
    using System.Text;
    using System.Windows.Forms;

    using log4net;

    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.UI.Helpers.WorkListHelpers;

    using Velneto.LandeTor.Lib;
    using LogWriter = Velneto.LandeTor.Lib.LogWriter;

    /// <summary>
    /// Strategy for the Quality Assurance worklist.
    /// </summary>
    public class QAWorklistStrategy : IWorkListStrategy   
    {
        #region declaration
        /// <summary>
        /// The QA key is -1 until set and is sent to the service unchecked.
        /// </summary>
        private decimal m_decQAWorklistKey = -1; // new key required to perform a certain QA worklist retrieval
        
        private WorklistContainer mWLContainer = null; // This worklist container gets the worklist


        //
        // Logger
        //
        public static ILog Logger = LogWriter.LogManager.GetCachedLogger("QualityAssurance.QAWorklistStrategy");
        #endregion declaration

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="QAWorklistStrategy" /> class.
        /// </summary>
        /// <param name="decQAWorklistKey">QA worklist's Key</param>
        public QAWorklistStrategy(decimal decQAWorklistKey)    
        {
            if (Logger.IsDebugEnabled) Logger.Debug("QAWorklistStrategy Constructor started for QA WL Key: " + decQAWorklistKey);
            // The filter must exist before the signature is built, since GetFilterSignature calls
            // GetXml on it without a null check.
            mWLContainer = new WorklistContainer();
            mWLContainer.Filter = new WorklistFilter();
            m_decQAWorklistKey = decQAWorklistKey;
            if (Logger.IsDebugEnabled) Logger.Debug("QAWorklistStrategy Constructor ended");
        }
        #endregion constructor

        #region get/sets
        public decimal QAWorklistKey
        {
            get { return m_decQAWorklistKey; }
            set { m_decQAWorklistKey = value; }
        }
        #endregion get/sets

        #region public methods
        /// <summary>
        /// Gets the filter signature.
        /// </summary>
        /// <returns>The ID of the current filter</returns>
        public string GetFilterSignature()
        {
            #region Entry
            if (Logger.IsDebugEnabled) Logger.Debug("GetFilterSignature Started");
            #endregion Entry

            // Page, QA key and filter XML make up the cache key; nothing here changes the page, so
            // it stays at the container's default.
            StringBuilder sb = new StringBuilder();
            sb.Append(mWLContainer.PageNum);
            sb.Append(",");
            sb.Append(m_decQAWorklistKey);
            sb.Append(",");
            sb.Append(mWLContainer.Filter.GetXml());
        
            #region Exit
            if (Logger.IsDebugEnabled) Logger.Debug("GetFilterSignature Ended. returned filter: " + sb.ToString());
            #endregion Exit

            return sb.ToString();   
        }

        /// <summary>
        /// Retrieves the worklist for this instance.
        /// </summary>
        /// <returns>A binding source containing the instance worklist.</returns>
        public BindingSource Retrieve() 
        {
            #region Entry
            if (Logger.IsDebugEnabled) Logger.Debug("Retrieve Started");
            #endregion Entry

            //
            // Get the Worklist's dataset
            //
            if (Logger.IsDebugEnabled) Logger.Debug("Retrieve Getting the Worklist's dataset");
            // Only the Worklist dataset is kept; the returned container is dropped, so no total
            // count or updated filter is stored.
            System.Data.DataSet rawData = RISDataStore.getInstance().getQAeWorklist(
                this.m_decQAWorklistKey,
                this.mWLContainer.Filter,
                this.mWLContainer.PageNum).Worklist;
            if (Logger.IsDebugEnabled) Logger.Debug("Retrieve Worklist's dataset retrieved");

            //
            // set the binding source
            //
            BindingSource bs = new BindingSource(rawData, "SITE_WORKLIST"); 

            #region Exit
            if (Logger.IsDebugEnabled) Logger.Debug("Retrieve Ended");
            #endregion Exit

            return bs;         
        }

        /// <summary>
        /// Gets type of this strategy.
        /// </summary>
        /// <returns>The strategy type.</returns>
        public string myType()
        {
            #region Entry
            if (Logger.IsDebugEnabled) Logger.Debug("myType Started: QAWorklist");
            #endregion Entry

            #region Exit
            if (Logger.IsDebugEnabled) Logger.Debug("myType Ended");
            #endregion Exit

            return "QAWorklist";
        }

        #endregion public methods
    }
        
}
