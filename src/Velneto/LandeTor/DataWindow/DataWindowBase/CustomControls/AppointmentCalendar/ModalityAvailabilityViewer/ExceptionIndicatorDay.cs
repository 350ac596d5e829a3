using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Infragistics.Win;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar.ModalityAvailabilityViewer
{
    /// <summary>
    /// Marks in a calendar the days on which a modality has an availability exception (rows of
    /// the Modality lookup's MODALITY_AVAILABLE_EXCEPTION table). The exceptions are read once
    /// and kept until ClearCache.
    /// </summary>
    public class ExceptionIndicatorDay : IUIElementCreationFilter
    {
        private List<DataRow> mExceptions;

        public void ClearCache()
        {
            mExceptions = null;
        }

        /// <summary>The exceptions of the modality that cover the time, or any of the time up to aTo.</summary>
        public DataRow[] GetExceptions(decimal aModalityKey, DateTime aTime, DateTime? aTo = null)
        {
            if (mExceptions == null)
            {
                DataSet modality = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
                mExceptions = modality == null || !modality.Tables.Contains("MODALITY_AVAILABLE_EXCEPTION") ? new List<DataRow>()
                    : modality.Tables["MODALITY_AVAILABLE_EXCEPTION"].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            }
            return mExceptions.Where(r => Convert.ToDecimal(r["MODALITY_KEY"]) == aModalityKey
                && Convert.ToDateTime(r["FROM_DATE"]) <= (aTo ?? aTime) && Convert.ToDateTime(r["TO_DATE"]) >= aTime).ToArray();
        }

        /// <summary>
        /// The calendar's elements are built as usual: the calendar views show each exception
        /// as an appointment of its modality (see GetExceptions).
        /// </summary>
        public bool BeforeCreateChildElements(UIElement parent)
        {
            return false;
        }

        public void AfterCreateChildElements(UIElement parent)
        {
        }
    }
}
