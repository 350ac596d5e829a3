// In-process stand-in for the RIS application server: the lists of the scheduling grids and the
// clinical quality measures, answered from the server's own tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    public partial class ServiceWse
    {
        /// <summary>Performed steps that no scheduled step is reconciled with (no SPS_X_PPS row).</summary>
        public DataSet getUnreconciledPPSList()
        {
            return Call("getUnreconciledPPSList", new object[0], () =>
            {
                HashSet<string> linked = new HashSet<string>(Db.Rows("SPS_X_PPS").Select(r => Convert.ToString(r["PPS_KEY"])));
                return RowsAsDataSet("PPSList", "PPS", Db.Rows("PPS").Where(r => !linked.Contains(Convert.ToString(r["PPS_KEY"]))));
            });
        }

        /// <summary>The orders of a patient.</summary>
        public DataSet getOrdersByPatient(decimal aPatientPK)
        {
            return Call("getOrdersByPatient", new object[] { aPatientPK }, () => RowsAsDataSet("OrderList", "ORDERS", Db.Find("ORDERS", "PATIENT_PERSON_KEY", aPatientPK)));
        }

        /// <summary>Orders still waiting to be scheduled: in the Ordered status.</summary>
        public DataSet getPendingOrders()
        {
            return Call("getPendingOrders", new object[0], () => RowsAsDataSet("OrderList", "ORDERS", Db.Find("ORDERS", "STATUS_KEY", StatusKey("Ordered"))));
        }

        /// <summary>
        /// The quality measures of the performed studies that started in the period: per modality,
        /// the studies performed (denominator), those signed (numerator) and their rate.
        /// </summary>
        public DataSet getClinicalQualityMeasures(DateTime aFrom, DateTime aTo)
        {
            return Call("getClinicalQualityMeasures", new object[] { aFrom, aTo }, () =>
            {
                DataSet ds = new DataSet("ClinicalQualityMeasures");
                DataTable t = ds.Tables.Add("MEASURE");
                t.Columns.Add("MODALITY", typeof(string));
                t.Columns.Add("DENOMINATOR", typeof(int));
                t.Columns.Add("NUMERATOR", typeof(int));
                t.Columns.Add("RATE", typeof(decimal));
                decimal signed = StatusKey("Signed");
                IEnumerable<DataRow> performed = Db.Rows("PPS").Where(r =>
                {
                    object start = ServerDatabase.Value(r, "START_DATETIME");
                    return start is DateTime && (DateTime)start >= aFrom.Date && (DateTime)start < aTo.Date.AddDays(1);
                });
                foreach (IGrouping<string, DataRow> g in performed.GroupBy(r => ModalityName(ServerDatabase.Value(r, "MODALITY_KEY"))))
                {
                    int all = g.Count();
                    int done = g.Count(r => ServerDatabase.SameValue(ServerDatabase.Value(r, "STATUS_KEY"), signed));
                    t.Rows.Add(g.Key, all, done, all == 0 ? 0m : Math.Round(100m * done / all, 1));
                }
                return ds;
            });
        }

        private static string ModalityName(object modalityKey)
        {
            DataRow m = modalityKey == null ? null : Db.FindByKey("MODALITY", modalityKey);
            return m == null ? "" : Convert.ToString(ServerDatabase.Value(m, "NAME") ?? ServerDatabase.Value(m, "CODE"));
        }
    }
}
