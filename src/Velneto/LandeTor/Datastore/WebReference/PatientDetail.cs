using System.Data;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>
    /// The program's own additions to the generated PatientDetail DataSet.
    /// </summary>
    public partial class PatientDetail
    {
        public partial class PATIENT_ID_LISTDataTable
        {
            /// <summary>
            /// The patient's primary ID (PRIMARY = 'Y'), else the first ID of the list.
            /// </summary>
            public PATIENT_ID_LISTRow GetPrimaryOrFirstPatientId()
            {
                PATIENT_ID_LISTRow wFirst = null;
                foreach (PATIENT_ID_LISTRow wRow in this.Rows)
                {
                    if (wRow.RowState == DataRowState.Deleted || wRow.RowState == DataRowState.Detached)
                    {
                        continue;
                    }
                    if (!wRow.IsPRIMARYNull() && wRow.PRIMARY == "Y")
                    {
                        return wRow;
                    }
                    if (wFirst == null)
                    {
                        wFirst = wRow;
                    }
                }
                return wFirst;
            }
        }
    }
}
