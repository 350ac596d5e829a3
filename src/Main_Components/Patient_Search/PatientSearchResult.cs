/*
 * Holds one page of a patient search: the DataSet with the rows, the table name, the total count,
 * the page size and the page number. The constructor stores every value as given, and each value
 * can be read or replaced through its property with no checks.
 */
using System.Data;

namespace Velneto.LandeTor.UI.Main_Components.Patient_Search
{
    public class PatientSearchResult
    {
        private DataSet mPatientList = null;
        private string mTableName = null;
        private int mTotalCount = 0;
        private int mRowsPerPage = 0;
        private int mPageNumber = 0;

        /// <summary>
        /// No argument is validated, so a null DataSet, a null table name or zero counts are all
        /// accepted.
        /// </summary>
        public PatientSearchResult(DataSet aPatientList, string aTableName, int aTotalCount, int aRowsPerPage,
                                   int aPageNumber)
        {
            mPatientList = aPatientList;
            mTableName = aTableName;
            mTotalCount = aTotalCount;
            mRowsPerPage = aRowsPerPage;
            mPageNumber = aPageNumber;
        }

        /// <summary>
        /// The DataSet is held by reference, so changes made through the caller's reference show up
        /// here too.
        /// </summary>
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
        /// The name differs from its backing field, and the base of the numbering is whatever the
        /// caller passed.
        /// </summary>
        public int PageNum
        {
            get { return mPageNumber; }
            set { mPageNumber = value; }
        }
    }
}
