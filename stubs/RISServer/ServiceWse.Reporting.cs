// In-process stand-in for the RIS application server: the reporting web methods. A study that has no
// report yet comes without one (the reporting screen starts the new report).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        public DataSetContainer getDictationAndReport(decimal aPPSKey)
        {
            return Call("getDictationAndReport", new object[] { aPPSKey }, () => WithLatestReport(aPPSKey <= 0 ? NewContainer(StudyMembers) : LoadContainer("PPS", "PPS_KEY", aPPSKey, StudyMembers)));
        }

        /// <summary>
        /// A study without a report comes with an empty report table. The reads (interpretations) come
        /// closed: the reading screen opens the one that its user may edit.
        /// </summary>
        private static DataSetContainer WithLatestReport(DataSetContainer dsc)
        {
            if (dsc.ppsDetail == null || dsc.ppsDetail.PPS.Count == 0)
                return dsc;
            if (dsc.reportDetail == null)
                dsc.reportDetail = new ReportDetail();
            foreach (PPSDetail.INTERPRETATIONRow read in dsc.ppsDetail.INTERPRETATION)
                read.READ_ENABLED = "N";
            dsc.ppsDetail.INTERPRETATION.AcceptChanges();
            return dsc;
        }
    
        /// <summary>A report kept in several versions (an addendum adds one) comes as its latest version.</summary>
        private static void LatestReportOnly(ReportDetail aDetail)
        {
            foreach (ReportDetail.REPORTRow older in aDetail.REPORT.Where(r => aDetail.REPORT.Any(n => n.REPORT_KEY == r.REPORT_KEY && n.VERSION > r.VERSION)).ToList())
                aDetail.REPORT.RemoveREPORTRow(older);
            aDetail.REPORT.AcceptChanges();
        }

        /// <summary>
        /// The status that the client gave the study's performed step (the PACS that reported it
        /// sets it when it closes the study), by name; null when it has none.
        /// </summary>
        private static string PerformedStatusName(DataSetContainer dsc)
        {
            if (dsc == null || dsc.ppsDetail == null || dsc.ppsDetail.PPS.Count == 0 || dsc.ppsDetail.PPS[0].IsSTATUS_KEYNull())
                return null;
            return ServerDatabase.Value(Db.FindByKey("STATUS", dsc.ppsDetail.PPS[0].STATUS_KEY), "NAME") as string;
        }

        /// <summary>
        /// The protocol data of a study is kept by its SPS: the rows that a container holds replace
        /// those kept for their studies, and a row written without its study (by a screen of one
        /// study) takes the container's.
        /// </summary>
        private static void KeepProtocolDataOfStudies(DataSetContainer dsc)
        {
            if (dsc.protocolDetail == null)
                return;
            List<decimal> studies = SpsIdsOf(dsc);
            foreach (ProtocolDetail.CURRENT_PROTOCOL_DATARow row in dsc.protocolDetail.CURRENT_PROTOCOL_DATA.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
            {
                if (row.IsSPS_IDNull() && studies.Count == 1)
                    row.SPS_ID = studies[0];
                if (!row.IsSPS_IDNull())
                    Db.Delete("CURRENT_PROTOCOL_DATA", "SPS_ID", row.SPS_ID);
            }
            foreach (DataRow removed in dsc.protocolDetail.CURRENT_PROTOCOL_DATA.Select(string.Empty, string.Empty, DataViewRowState.Deleted))
                Db.Delete("CURRENT_PROTOCOL_DATA", "SPS_ID", removed["SPS_ID", DataRowVersion.Original]);
        }

        /// <summary>The studies protocoled together are saved together (the current one is among them).</summary>
        public void ProtocolUpdated(DataSetContainer dsc, DataSetContainerList aStudies)
        {
            Call("ProtocolUpdated", new object[] { dsc, aStudies }, () =>
            {
                DataSetContainer[] studies = aStudies == null || aStudies.List == null ? new DataSetContainer[0] : aStudies.List;
                foreach (DataSetContainer study in studies.Concat(new[] { dsc }).Where(s => s != null).Distinct())
                    SaveWithStatus(study, null);
            });
        }

        /// <summary>
        /// The protocol list of the studies (the site's view SITE_VW_PROTOCOL_LIST): for each SPS its
        /// current protocol (ID, key and name), its protocol status and whether it is on protocol hold.
        /// </summary>
        private static DataTable ProtocolList(decimal[] aSPSIDs)
        {
            DataTable list = new DataTable("SITE_VW_PROTOCOL_LIST");
            list.Columns.Add("SPS_ID", typeof(decimal));
            list.Columns.Add("DESCRIPTION", typeof(string));
            list.Columns.Add("PROTOCOL_ID", typeof(decimal));
            list.Columns.Add("PROTOCOL_KEY", typeof(decimal));
            list.Columns.Add("PROTOCOL", typeof(string));
            list.Columns.Add("PROTOCOL_STATUS", typeof(string));
            list.Columns.Add("IS_ON_HOLD", typeof(decimal));
            foreach (DataRow sps in Db.Find("SPS", "SPS_ID", aSPSIDs.Cast<object>().ToArray()))
            {
                DataRow current = Db.Find("CURRENT_PROTOCOL_DATA", "SPS_ID", sps["SPS_ID"])
                    .OrderByDescending(r => Convert.ToDecimal(ServerDatabase.Value(r, "VERSION") ?? 0m)).FirstOrDefault();
                object protocolKey = ServerDatabase.Value(current, "PROTOCOL_KEY") ?? ServerDatabase.Value(sps, "PROTOCOL_KEY");
                object statusKey = ServerDatabase.Value(sps, "PROTOCOL_STATUS_KEY");
                list.Rows.Add(sps["SPS_ID"], ServerDatabase.Value(sps, "DESCRIPTION"), ServerDatabase.Value(current, "PROTOCOL_ID") ?? DBNull.Value, protocolKey ?? DBNull.Value,
                    protocolKey == null ? null : ServerDatabase.Value(Db.FindByKey("PROTOCOL", protocolKey), "LOCAL_DESCRIPTION"),
                    statusKey == null ? null : ServerDatabase.Value(Db.FindByKey("PROTOCOL_STATUS", statusKey), "DESCRIPTION"),
                    IsOnProtocolHold(sps) ? 1m : 0m);
            }
            list.AcceptChanges();
            return list;
        }

        /// <summary>A study is on protocol hold while its protocol status is the configured hold status.</summary>
        private static bool IsOnProtocolHold(DataRow aStudy)
        {
            object hold = ServerDatabase.Value(Db.Find("CONFIGURATION", "CODE", "HoldStatusKey").FirstOrDefault(), "VALUE");
            return hold != null && ServerDatabase.SameValue(ServerDatabase.Value(aStudy, "PROTOCOL_STATUS_KEY"), hold);
        }
    }
}
