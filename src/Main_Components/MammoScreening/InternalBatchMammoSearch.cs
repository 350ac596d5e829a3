/*
 * Runs a mammography screening batch search. Each column in the criteria DataSet's first table
 * that has a matching "_Modifier" column gets its value and modifier packed into one string, and
 * the modifier columns are dropped. The table then goes to the data store's getScreeningList. The
 * returned list, total count and paging values are wrapped in a BatchMammoSearchResult and passed
 * to fireSearchReturned. An exception whose message mentions zero or null results becomes an empty
 * result; any other exception goes to fireSearchExceptioned.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using r2Common;

namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    public class InternalBatchMammoSearch : BatchPatientSearchEngine
    {
        public override void StartSearch(DataSet aDataSet)
        {
            // Searches from the first page.
            StartSearch(aDataSet, 1);
        }

        public override void StartSearch ( System.Data.DataSet aDataSet , int aPage )
        {
            // A search already running is cancelled before the new one starts.
            if( mIsSearching ) {
                CancelSearch ();
            }
            BatchMammoSearchResult returnResult;

            // remove the control column names, they should not be used 
            // by the Advanced Search query
            for (int i = aDataSet.Tables[0].Columns.Count - 1; i >= 0; i--)
            {
                // The loop walks from the last column down because Columns.Remove shrinks the
                // collection; walking upward would skip the column after each removed one.
                DataColumn column = aDataSet.Tables[0].Columns[i];

                // IFF there's a modifier
                if (column.ColumnName.EndsWith("_Modifier"))
                {
                    string modifierName = column.ColumnName;
                    // Cuts the suffix off the modifier column's name, so "Name_Modifier" yields
                    // the criterion column "Name".
                    string colName = modifierName.Substring(0,
                        modifierName.Length - "_Modifier".Length);
                    if (aDataSet.Tables[0].Columns.Contains(colName))
                    {
                        // Only the first row holds criteria. An empty value is left as it is, but
                        // its modifier column is still removed below.
                        if (aDataSet.Tables[0].Rows[0][colName].ToString() != "")
                        {
                            //get the values from the table for use below
                            var strKeywArray = aDataSet.Tables[0].Rows[0][colName].ToString();
                            //get the modifier
                            var modifier = aDataSet.Tables[0].Rows[0][modifierName].ToString();

                            if (strKeywArray.ToString().Contains("*"))
                            {
                                // User "*" wildcards become the "%" wildcard, so "smi*" becomes
                                // "smi%".
                                var keyword = strKeywArray.ToString().Replace("*", "%");
                                var p = keyword.ToString();
                                strKeywArray = p;
                            }

                            // Escape single quotes in the search criteria
                            if (strKeywArray.ToString().Contains("'"))
                            {
                                // Doubling each quote keeps the value intact inside a quoted
                                // literal, so "O'Neil" becomes "O''Neil".
                                var keyword = strKeywArray.ToString().Replace("'", "''");
                                var p = keyword.ToString();
                                strKeywArray = p;
                            }

                            // a whole-word match with wildcards becomes a prefix match
                            var effectiveModifier = modifier;
                            // Both "%" and "_" count as wildcards here. For example, "Whole" with
                            // "smi%" is sent as "Starts with...".
                            if (modifier == "Whole" &&
                                (strKeywArray.ToString().Contains("%") || strKeywArray.ToString().Contains("_")))
                            {
                                effectiveModifier = "Starts with...";
                            }

                            // The value and modifier share one cell, joined by the "^^ ^^ ^^"
                            // separator, giving for example "smi%^^ ^^ ^^Starts with...".
                            aDataSet.Tables[0].Rows[0][colName] = strKeywArray + "^^ ^^ ^^" + effectiveModifier;
                        }
                    }

                    // Clear any control columns
                    aDataSet.Tables[0].Columns.Remove(modifierName);
                }
            }

            try
            {
                ScreeningListContainer results =
                    ((ServiceWse)RISDataStore.getInstance()).getScreeningList( aDataSet );

                returnResult = new BatchMammoSearchResult(results.ScreeningList,
                    "Table",
                    results.TotalCount, results.RowsPerPage, results.PageNum);

                fireSearchReturned ( returnResult );
            } catch( System.Exception ex )
            {
                // The message is upper-cased first, so the text matches in any letter case.
                if (ex.Message.ToUpper().Contains("ZERO OR NULL RESULTS"))
                {
                    returnResult = new BatchMammoSearchResult(null, null, 0, 0, 0);
                    fireSearchReturned(returnResult);
                }
                else 
                    fireSearchExceptioned( ex );
            } finally {
                aDataSet = null;
            }
        }
    }
}
