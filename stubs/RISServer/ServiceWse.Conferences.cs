// In-process stand-in for the RIS application server: the conference lists, the report shown as a
// PDF (presentation, view exams) and critical-result notifications. A conference's studies are rows of the stand-in's own CONFERENCE_STUDY table
// (CONFERENCE_KEY, SITE_WORKLIST_KEY, CONFERENCE_DATE, SEQUENCE_ID, PRESENTED, HOLD).
using System;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>
        /// A page of a conference's worklist: each row carries the conference's columns of the study
        /// (the conference key is what the screens opened from the row present it in).
        /// </summary>
        protected static WorklistContainer ConferenceWorklist(decimal conferenceKey, DateTime? date, int page)
        {
            WorklistContainer wc = Page<WorklistContainer>(ConferenceRows(conferenceKey, date), page, 100);
            DataTable t = wc.Worklist.Tables["SITE_WORKLIST"];
            string[] columns = { "CONFERENCE_KEY", "CONFERENCE_DATE", "SEQUENCE_ID", "PRESENTED", "HOLD" };
            foreach (string c in columns.Where(c => !t.Columns.Contains(c)))
                t.Columns.Add(c, c == "CONFERENCE_DATE" ? typeof(DateTime) : c == "PRESENTED" || c == "HOLD" ? typeof(string) : typeof(decimal));
            foreach (DataRow row in t.Rows)
            {
                DataRow study = Db.Find("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", row["SITE_WORKLIST_KEY"]).FirstOrDefault(r => ServerDatabase.SameValue(r["CONFERENCE_KEY"], conferenceKey));
                foreach (string c in columns)
                {
                    object v = c == "CONFERENCE_KEY" ? conferenceKey : ServerDatabase.Value(study, c);
                    row[c] = v == null ? DBNull.Value : ServerDatabase.ConvertTo(v, t.Columns[c].DataType);
                }
            }
            wc.Worklist.AcceptChanges();
            return wc;
        }

        /// <summary>The study's report as the screens that show it read-only get it: its text made a PDF document.</summary>
        protected static DataSetContainer WithReportPDF(DataSetContainer dsc)
        {
            if (dsc != null && dsc.reportDetail != null)
            {
                foreach (ReportDetail.REPORTRow report in dsc.reportDetail.REPORT)
                {
                    if (!report.IsDOCUMENT_TEXTNull())
                        report.PDF_DOCUMENT = r2ReportingController.AsposeHelper.TextAsPDF(report.DOCUMENT_TEXT);
                }
                dsc.reportDetail.AcceptChanges();
            }
            return dsc;
        }

        /// <summary>
        /// A critical-result notification saved with a study (from its reporting screen or the
        /// worklist's critical-result actions) is the study's: the message holds the study's PPS_KEY,
        /// its recipients the MESSAGE_KEY, and the study's worklist rows point at it (MESSAGE_CR_KEY).
        /// </summary>
        protected static void LinkCriticalResult(DataSetContainer dsc)
        {
            MessagingDetail md = dsc.messageDetail;
            if (md == null || md.MESSAGE.Count == 0 || dsc.ppsDetail == null || dsc.ppsDetail.PPS.Count == 0)
                return;
            decimal message = md.MESSAGE[0].MESSAGE_KEY, pps = dsc.ppsDetail.PPS[0].PPS_KEY;
            Db.Update("MESSAGE", "MESSAGE_KEY", message, "PPS_KEY", pps);
            foreach (MessagingDetail.MESSAGE_RECIPIENTSRow recipient in md.MESSAGE_RECIPIENTS.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                Db.Update("MESSAGE_RECIPIENTS", "RECIPIENT_KEY", recipient.RECIPIENT_KEY, "MESSAGE_KEY", message);
            Db.Update("SITE_WORKLIST", "PPS_KEY", pps, "MESSAGE_CR_KEY", message);
        }

        /// <summary>The signed-in user accepts the notification.</summary>
        public void setMessageAccepted(decimal aMessageKey)
        {
            Call("setMessageAccepted", new object[] { aMessageKey }, () =>
            {
                Db.Update("MESSAGE", "MESSAGE_KEY", aMessageKey, "ACCEPTED_BY_PERSON_KEY", mSessionPersonKey);
                Db.Update("MESSAGE", "MESSAGE_KEY", aMessageKey, "ACCEPTED_DATE", DateTime.Now);
                Db.Update("MESSAGE", "MESSAGE_KEY", aMessageKey, "STATUS_KEY", StatusKey("Accepted"));
            });
        }
    }
}
