/*
 * Carries one page of a batch patient search result: the returned DataSet, the name of the table
 * inside it that holds the rows, the total number of matches and the paging settings used for the
 * query. Every value is set by the constructor and can be replaced through its property; none is
 * checked or derived.
 */
using System.Data;
using System.Windows.Forms;

using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.r2Common.Controls;


namespace Velneto.LandeTor.UI.Main_Components.MammoScreening
{
    public class BatchMammoSearchResult
    {
        private DataSet mPatientList;
        private string mTableName;
        private int mTotalCount;
        private int mRowsPerPage;
        private int mPageNumber;

        public BatchMammoSearchResult(DataSet aPatientList,string aTableName,int aTotalCount,int aRowsPerPage,int aPageNumber)
        {
            mPatientList = aPatientList;
            mTableName = aTableName;
            mTotalCount = aTotalCount;
            mRowsPerPage = aRowsPerPage;
            mPageNumber = aPageNumber;
        }

        public DataSet PatientList
        {
            get { return mPatientList; }
            set { mPatientList = value; }
        }

        public string TableName
        {
            get { return mTableName; }
            set { mTableName = value; }
        }

        public int TotalCount
        {
            get { return mTotalCount; }
            set { mTotalCount = value; }
        }

        public int RowsPerPage
        {
            get { return mRowsPerPage; }
            set { mRowsPerPage = value; }
        }

        /// <summary>
        /// Exposed as PageNum and backed by mPageNumber; the value is stored exactly as passed,
        /// with no base or range imposed.
        /// </summary>
        public int PageNum
        {
            get { return mPageNumber; }
            set { mPageNumber = value; }
        }
    }
}
