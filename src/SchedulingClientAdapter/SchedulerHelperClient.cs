using System;
using System.Linq;
using Velneto.LandeTor.Datastore.WebReference;

namespace SchedulingClientAdapter
{
    /// <summary>
    /// Scheduling rules the client evaluates on its cached schedule DataSets.
    /// </summary>
    public static class SchedulerHelperClient
    {
        /// <summary>
        /// The version of the schedule template in force on the date: a non-default version
        /// enabled for that day (SCHEDULE_VERSION_ENABLED_DATE, FROM_DATE..TO_DATE inclusive)
        /// wins over the default version ("Y"); -1 when the template has no version.
        /// </summary>
        public static decimal FindTemplateVersion(decimal aTemplateKey, DateTime aDate, ScheduleTemplate aTemplates)
        {
            if (aTemplates == null)
            {
                return -1;
            }
            DateTime wDay = aDate.Date;
            ScheduleTemplate.SCHEDULE_TEMPLATE_VERSIONRow[] wVersions = aTemplates.SCHEDULE_TEMPLATE_VERSION.Rows.Cast<ScheduleTemplate.SCHEDULE_TEMPLATE_VERSIONRow>()
                .Where(v => v.RowState != System.Data.DataRowState.Deleted && !v.IsSCHEDULE_TEMPLATE_KEYNull() && v.SCHEDULE_TEMPLATE_KEY == aTemplateKey)
                .ToArray();
            Func<ScheduleTemplate.SCHEDULE_TEMPLATE_VERSIONRow, bool> wIsDefault = v => !v.IsDEFAULT_VERSIONNull() && v.DEFAULT_VERSION == "Y";
            Func<ScheduleTemplate.SCHEDULE_TEMPLATE_VERSIONRow, bool> wEnabled = v => aTemplates.SCHEDULE_VERSION_ENABLED_DATE.Rows.Cast<ScheduleTemplate.SCHEDULE_VERSION_ENABLED_DATERow>().Any(d =>
                d.RowState != System.Data.DataRowState.Deleted
                && !d.IsSCHEDULE_TEMPLATE_VERSION_KEYNull() && d.SCHEDULE_TEMPLATE_VERSION_KEY == v.SCHEDULE_TEMPLATE_VERSION_KEY
                && (d.IsFROM_DATENull() || d.FROM_DATE.Date <= wDay)
                && (d.IsTO_DATENull() || d.TO_DATE.Date >= wDay));
            ScheduleTemplate.SCHEDULE_TEMPLATE_VERSIONRow wVersion =
                wVersions.FirstOrDefault(v => !wIsDefault(v) && wEnabled(v))
                ?? wVersions.FirstOrDefault(wIsDefault)
                ?? wVersions.FirstOrDefault(wEnabled)
                ?? wVersions.FirstOrDefault();
            return wVersion == null ? -1 : wVersion.SCHEDULE_TEMPLATE_VERSION_KEY;
        }
    }
}
