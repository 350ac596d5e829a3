/*
 * Runs patient searches against the data store's web service and reports the outcome only through
 * the base class events, never by return value. StartSearch first rewrites each "_Modifier" column
 * of the criteria set into its paired data column in row 0. It then asks the service for one page
 * and wraps the reply in a PatientSearchResult. A service error whose message says there were zero
 * or null results becomes an empty result; any other error goes to SearchExceptioned.
 */
using System;
using System.Data;
using System.Threading;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore.DSDetails;
using Velneto.LandeTor.Logging;
using PatientDetail = Velneto.LandeTor.Datastore.DSDetails.PatientDetail;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search
{
    public class InternalPatientSearchEngine : BasePatientSearchEngine
    {
        /// <summary>
        /// Public static field, so getDisplayNameForSearchEngine finds it by reflection and shows
        /// "Internal" instead of the type name.
        /// </summary>
        public static readonly string DisplayName = "Internal";
        public InternalPatientSearchEngine()
        {
            // Tells the search control to offer the results-per-page input for this engine.
            mSupportsPagination = true;
        }

        #region Abstract Members
        /// <summary>
        /// Used to perform a search for patients that
        /// match the provided data set.
        /// </summary>
        /// <param name="aDataSet"></param>
        public override void StartSearch(DataSet aDataSet)
        {
            // A search without a page number always asks for the first page.
            StartSearch( aDataSet, 1 );
        }

        /// <summary>
        /// Used to perform a search for patients that
        /// match the provided data set.
        /// </summary>
        /// <param name="aDataSet"></param>
        /// <param name="aPage"></param>
        public override void StartSearch(DataSet aDataSet, int aPage)
        {
            Logger.Log(101673m);

            // A search still running is cancelled first, which also raises SearchCancelled.
            if (mIsSearching)
            {
                CancelSearch();
            }

            try
            {
                #region Convert modifiers for the web service
                //switch out all Modifiers with Text Pattern and pass to web service
                for (int i = aDataSet.Tables[0].Columns.Count - 1; i >= 0; i--)
                {
                    // The loop runs from the last column down because matched modifier columns are
                    // removed inside it, and removing a column shifts the indexes after it.
                    DataColumn dc = aDataSet.Tables[0].Columns[i];
                    if (dc.ColumnName.EndsWith("_Modifier"))
                    {
                        string fullName = dc.ColumnName;
                        // Strips the suffix to find the data column, e.g. "LAST_NAME_Modifier" (18
                        // chars) minus 9 gives "LAST_NAME".
                        string dataSourceName = fullName.Substring(0, fullName.Length - ("_Modifier").Length);

                        if (aDataSet.Tables[0].Columns.Contains(dataSourceName))
                        {
                            // Only the first row of the first table is read and written; an empty
                            // value leaves the data column untouched.
                            string value = aDataSet.Tables[0].Rows[0][dataSourceName].ToString();
                            if (value != string.Empty)
                            {
                                //check for wild cards

                                string modifier = aDataSet.Tables[0].Rows[0][fullName].ToString();

                                if (value.ToString().Contains("*"))
                                {
                                    // "*" wildcards become "%", so "Sm*" is sent as "Sm%".
                                    string wild = value.ToString().Replace("*", "%");
                                    value = wild;
                                }

                                string tp = modifier;

                                // A "Whole" match on a value with "%" or "_" is sent as "Starts
                                // with...", e.g. "Sm%" becomes "Sm%^^ ^^ ^^Starts with...".
                                if( modifier == "Whole" && ( value.ToString().Contains("%") || value.ToString().Contains("_")))
                                {
                                    tp = "Starts with...";
                                }
                                aDataSet.Tables[0].Rows[0][dataSourceName] = value + "^^ ^^ ^^" + tp;
                            }
                        }
                        // The modifier column is dropped even when its data column is missing or
                        // empty, so the service never receives one.
                        aDataSet.Tables[0].Columns.Remove(fullName);
                    }
                }
                #endregion

                PatientListContainer pl;

                // If the store instance is not a ServiceWse the cast throws, and the catch below
                // reports it through SearchExceptioned.
                pl = ((ServiceWse)RISDataStore.getInstance()).getPatientList(aDataSet, aPage);

                PatientSearchResult aResult =
                    new PatientSearchResult(pl.PatientList, "Table",pl.TotalCount,pl.RowsPerPage, pl.PageNum);

                fireSearchReturned (aResult);
            }
            catch (Exception ex)
            {
                // The check uses ToUpper, so any casing of this phrase counts as a normal empty
                // search.
                if (ex.Message.ToUpper().Contains("ZERO OR NULL RESULTS"))
                {
                    PatientSearchResult aResult = new PatientSearchResult(null, null, 0, 0, 0);
                    fireSearchReturned(aResult);
                }
                else
                {
                    fireSearchExceptioned(ex);
                }
            }
            finally
            {
                aDataSet = null;
            }
        }

        #endregion

        #region Abort Functions

        private Thread executingSearchThread = null;
        /// <summary>
        /// Used to Cancel a search in progress.
        /// if searching has happened on a different thread this
        /// function will end it
        /// </summary>
        public override void CancelSearch()
        {
            // End the thread that is executing the search
            if (executingSearchThread != null)
            {
                executingSearchThread.Abort();
                executingSearchThread = null;
            }

            base.CancelSearch();
        }

        #endregion

        public override DataSetContainer convertRowToPatientDetail(DataRow aRow)
        {
            // Throws if the PERSON_KEY cell is empty or not a number.
            Decimal personKey = Decimal.Parse(aRow[PatientDetail.PERSON.PERSON_KEYColumn.ColumnName].ToString());
            DataSetContainer detailed = RISDataStore.getInstance().getPatientDetails(personKey);

            // When the details hold no PERSON row, the person record is fetched on its own and
            // merged into the same data set before it is returned.
            if (detailed.patientDetail.PERSON.Count == 0)
            {
                ((DataSet)detailed.patientDetail).Merge((DataSet)((ServiceWse)RISDataStore.getInstance()).getPersonDetails(personKey));
            }
            return detailed;
        }
    }
}
