/*
 * Defines the shared base for batch exam search engines. Subclasses implement StartSearch, keep
 * the protected flags and display name up to date, and report outcomes through the fire helpers,
 * which raise the matching events. Callers subscribe to the events and read the flags through the
 * read-only properties. The static helper gets a display name from a Type alone, without creating
 * an engine.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    /// <summary>
    /// This class must be inherited by any classes intending to provide
    /// searching for the Batch Exam Processor.
    /// </summary>
    public abstract class BatchPatientSearchEngine
    {
        public abstract void StartSearch(DataSet aDataSet);

        public abstract void StartSearch(DataSet aDataSet, int aPage);

        /// <summary>
        /// Never changed here; subclasses must set and clear it around a search for IsSearching to
        /// be meaningful.
        /// </summary>
        protected bool mIsSearching = false;

        protected bool mSupportsPagination = false;

        protected string mDisplayName = "Search";

        public string DisplayName
        {
            get
            {
                return mDisplayName;
            }
        }

        public bool IsSearching
        {
            get
            {
                return mIsSearching;
            }
        }
        public bool SupportsPagination
        {
            get
            {
                return mSupportsPagination;
            }
        }

        public event SearchReturnedHandler SearchReturned;

        /// <summary>
        /// Raises the event only when a handler is attached; with no subscribers the result is
        /// silently dropped.
        /// </summary>
        protected void fireSearchReturned(BatchMammoSearchResult aResult)
        {
            if (SearchReturned != null)
            {
                SearchReturned(this, aResult);
            }
        }

        public event EventHandler SearchCancelled;

        protected void fireSearchCancelled()
        {
            if (SearchCancelled != null)
            {
                // Passes null as EventArgs, so handlers must not dereference it.
                SearchCancelled(this, null);
            }
        }

        public event SearchEngineExceptionHandler SearchExceptioned;

        protected void fireSearchExceptioned(Exception aException)
        {
            if (SearchExceptioned != null)
            {
                SearchExceptioned(this, aException);
            }
        }

        /// <summary>
        /// Stops no work itself, so overrides that halt a search should still call this or raise
        /// the event.
        /// </summary>
        public virtual void CancelSearch()
        {
            fireSearchCancelled();
        }
        public static string getDisplayNameForSearchEngine(Type aType)
        {
            string name = "";

            // Looks for a static field, not the instance DisplayName property, so the name can be
            // read from the Type without an instance.
            FieldInfo FieldInfo = aType.GetField("DisplayName", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Public);

            if (FieldInfo != null)
            {
                name = FieldInfo.GetValue(null).ToString();
            }
            else
            {
                // With no such field, a type named FooSearch yields "FooSearch".
                name = aType.Name;
            }

            return name;
        }

        /***************************/
        /* Optional functions      */
        /***************************/

        public virtual DataSetContainer convertRowToPatientDetail(DataRow aRow)
        {
            // Null signals that this engine cannot convert rows.
            return null;
        }

        public virtual System.Windows.Forms.Control getCustomControl()
        {
            return null;
        }
    }
}
