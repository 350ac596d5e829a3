/*
 * Adds the same pair of calls to two tables of the DictationDetail data set, DICTATION and
 * RECOGNITION_SM. Each call hands the table itself to ReportHelper, which computes the answer, so
 * neither table holds any logic of its own.
 */
using Velneto.LandeTor.r2Common.Word;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>
    /// The program's own additions to the generated DictationDetail DataSet.
    /// </summary>
    public partial class DictationDetail
    {
        public partial class DICTATIONDataTable
        {
            public bool IsAllRowsDeleted()
            {
                return ReportHelper.IsAllRowsDeleted(this);
            }

            public int GetNotDeletedRowIndex()
            {
                return ReportHelper.GetNotDeletedRowIndex(this);
            }
        }

        public partial class RECOGNITION_SMDataTable
        {
            public bool IsAllRowsDeleted()
            {
                return ReportHelper.IsAllRowsDeleted(this);
            }

            public int GetNotDeletedRowIndex()
            {
                return ReportHelper.GetNotDeletedRowIndex(this);
            }
        }
    }
}
