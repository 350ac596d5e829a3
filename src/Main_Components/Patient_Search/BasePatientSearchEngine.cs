using System;
using System.Reflection;
using System.Windows.Forms;
using System.Data;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search
{
    public abstract class BasePatientSearchEngine
    {
        #region Constructors
        public BasePatientSearchEngine()
        {
        }
        #endregion

        #region Abstract Methods

        /// <summary>
        /// Used to perform a search for patients that
        /// match the provided data set.
        /// </summary>
        /// <param name="aDataSet"></param>
        public abstract void StartSearch(DataSet aDataSet);

        /// <summary>
        /// Used to perform a search for patients that
        /// match the provided data set.
        /// </summary>
        /// <param name="aDataSet"></param>
        /// <param name="aPage"></param>
        public abstract void StartSearch(DataSet aDataSet, int aPage);

        #endregion

        #region Search Engine Attributes
        protected bool mIsSearching = false;
        protected bool mSupportsPagination = false;
        protected string mDisplayName = "Search";
        
        public string DisplayName
        {
            get { return this.mDisplayName; }
        }

        /// <summary>
        /// getter to determine if a search is currently happening
        /// </summary>
        public bool IsSearching
        {
            get
            {
                return mIsSearching;
            }
        }

        /// <summary>
        /// getter to determine if this search engine, when integrated into the patient search control
        /// should display a text area to specify the number or results to be returned at a time.
        /// </summary>
        public bool SupportsPagination
        {
            get
            {
                return mSupportsPagination;
            }
        }

        #endregion

        #region Events
        /// <summary>
        /// delegate that handles receiving the results back from a search
        /// </summary>
        public event SearchReturnedHandler SearchReturned;
        /// <summary>
        /// Raised on the caller's thread, so handlers run synchronously inside StartSearch.
        /// </summary>
        protected void fireSearchReturned(PatientSearchResult aResult)
        {
            if( SearchReturned != null )
            {
                SearchReturned(this, aResult);
            }
        }

        public event EventHandler SearchCancelled;
        protected void fireSearchCancelled()
        {
            if( SearchCancelled != null )
            {
                // Handlers receive null rather than EventArgs.Empty, so they must not dereference
                // the event args.
                SearchCancelled( this, null );
            }
        }

        /// <summary>
        /// delegate that handles an exception raised while performing a search
        /// </summary>
        public event SearchEngineExceptionHandler SearchExceptioned;
        protected void fireSearchExceptioned(Exception aException)
        {
            if( SearchExceptioned != null )
            {
                SearchExceptioned(this, aException);
            }
        }
        #endregion

        /// <summary>
        /// used to stop the search if it is in progress
        /// </summary>
        public virtual void CancelSearch()
        {
            // Subclasses that override CancelSearch should call this base method so listeners
            // still hear about the cancellation.
            fireSearchCancelled();
        }

        /// <summary>
        /// gets the display name for the specified type.
        /// Will check if the DisplayName field is present,
        /// if it is, returns it, if not, returns the type's name.
        /// </summary>
        /// <param name="aType"></param>
        /// <returns></returns>
        public static string getDisplayNameForSearchEngine(Type aType)
        {
            string retVal = "";

            // Looks for a static field named DisplayName, as InternalPatientSearchEngine declares,
            // so the name can be read without creating an engine.
            FieldInfo f = aType.GetField(
                "DisplayName",
                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic
                );

            if( f != null )
            {
                // GetValue(null) works only because the field is static; a null field value would
                // throw here.
                retVal = f.GetValue(null).ToString();
            }
            else
            {
                // Falls back to the class name when an engine type declares no static DisplayName
                // field.
                retVal = aType.Name;
            }

            return retVal;
        }

        /// <summary>
        /// Converts the given data row into the appropriate patient detail elements
        /// </summary>
        /// <param name="aRow"></param>
        /// <returns></returns>
        public virtual DataSetContainer convertRowToPatientDetail(DataRow aRow)
        {
            // The base engine supplies no detail conversion; callers get null unless a subclass
            // overrides this.
            return null;
        }

        public virtual Control getCustomControl()
        {
            // Null means the engine has no custom search control to show.
            return null;
        }
    }
}
