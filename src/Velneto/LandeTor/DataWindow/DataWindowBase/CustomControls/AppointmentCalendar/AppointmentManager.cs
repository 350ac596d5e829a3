using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// Checks the studies a calendar shows as appointments. OnLoadAppErrorLevel is the state an
    /// appointment carries (Appointment.ErrorLevel).
    /// </summary>
    public class AppointmentManager : Infragistics.Win.UltraWinSchedule.AppointmentErrorLevels
    {
        private AppointmentManager()
        {
        }

        /// <summary>
        /// OK when the study's procedure code and modality are known lookups.
        /// </summary>
        public static OnLoadAppErrorLevel Check(decimal aSPSCodeKey, decimal aModalityKey)
        {
            DataSet codes = RISDataStore.getInstance().getLookupTable("SPSCodes") as DataSet;
            if (codes == null || !codes.Tables.Contains("SPS_CODE") || codes.Tables["SPS_CODE"].Select("SPS_CODE_KEY = " + aSPSCodeKey).Length == 0)
            {
                return OnLoadAppErrorLevel.SPSCodeNotFound;
            }
            DataSet modalities = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
            if (modalities == null || !modalities.Tables.Contains("MODALITY") || !modalities.Tables["MODALITY"].Rows.Cast<DataRow>().Any(r => r["MODALITY_KEY"].Equals(aModalityKey)))
            {
                return OnLoadAppErrorLevel.ModalityNotFound;
            }
            return OnLoadAppErrorLevel.OK;
        }
    }
}
