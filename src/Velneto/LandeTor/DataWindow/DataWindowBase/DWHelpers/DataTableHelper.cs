/*
 * Keeps per-row "default value" marks outside the rows, builds the DataSets of a new empty
 * patient, and turns an order's procedure items into study rows. The marks live in a weak table
 * keyed by the DataRow object, so a mark lasts only as long as its row and no column is added to
 * the schema. New rows get negative keys, counted down from -1 by one counter per call, so keys
 * are unique across all tables that call builds. SelectDefaultProcedureItemsForStudy is meant to
 * run on the result of ConvertOrderedProcedureItemsToSPSDetail: it fills the steps that got no
 * procedure item.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers
{
    /// <summary>
    /// Helpers over the DataSets that DataWindows show.
    /// </summary>
    public static class DataTableHelper
    {
        /// <summary>
        /// Keyed by row identity, not by row values; each set holds column names compared
        /// case-sensitively, as HashSet&lt;string&gt; does by default.
        /// </summary>
        private static readonly ConditionalWeakTable<DataRow, HashSet<string>> mDefaultFlags = new ConditionalWeakTable<DataRow, HashSet<string>>();

        /// <summary>
        /// Marks columns of a row (all of them when aColumns is null) as holding default values,
        /// or clears the mark. A DataWindow fills marked empty columns with its layout's default
        /// value, and a field the user edits loses its mark.
        /// </summary>
        public static void SetDefaultValueFlag(DataRow aRow, string[] aColumns = null, bool aIsDefault = true)
        {
            if (aRow == null)
            {
                return;
            }
            // The first call for a row creates its set, and later calls reuse that same set, so
            // marks from several calls add up.
            HashSet<string> flags = mDefaultFlags.GetValue(aRow, r => new HashSet<string>());
            // A null list means every column the table has at the time of the call; columns added
            // to the table later are not marked.
            IEnumerable<string> columns = aColumns ?? aRow.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
            foreach (string column in columns)
            {
                if (aIsDefault)
                {
                    flags.Add(column);
                }
                else
                {
                    flags.Remove(column);
                }
            }
        }

        /// <summary>
        /// False for a row that was never marked or for a name that differs in case. The row must
        /// not be null, since ConditionalWeakTable rejects a null key; LoadControl checks this
        /// before calling.
        /// </summary>
        public static bool IsDefaultValue(DataRow aRow, string aColumn)
        {
            HashSet<string> flags;
            return mDefaultFlags.TryGetValue(aRow, out flags) && flags.Contains(aColumn);
        }
    
        /// <summary>
        /// A new, empty patient: a PERSON, PATIENT and VISIT row with temporary (negative) keys,
        /// all marked as holding default values.
        /// </summary>
        public static DataSetContainer generatePatientDSC()
        {
            DataSetContainer dsc = new DataSetContainer();
            dsc.patientDetail = new PatientDetail();
            dsc.visitDetail = new VisitDetail();
            dsc.orderDetail = new OrderDetail();
            DataRow person = dsc.patientDetail.Tables["PERSON"].NewRow();
            // -1 is a temporary key; PATIENT and VISIT point at the same -1, which links the three
            // new rows to each other.
            person["PERSON_KEY"] = -1m;
            dsc.patientDetail.Tables["PERSON"].Rows.Add(person);
            DataRow patient = dsc.patientDetail.Tables["PATIENT"].NewRow();
            patient["PATIENT_PERSON_KEY"] = -1m;
            patient["PERSON_KEY"] = -1m;
            dsc.patientDetail.Tables["PATIENT"].Rows.Add(patient);
            DataRow visit = dsc.visitDetail.Tables["VISIT"].NewRow();
            visit["VISIT_KEY"] = -1m;
            visit["PATIENT_PERSON_KEY"] = -1m;
            visit["CREATED_ON_DATE"] = DateTime.Now;
            dsc.visitDetail.Tables["VISIT"].Rows.Add(visit);
            // Every column is marked, keys and CREATED_ON_DATE included; this has no effect on
            // those, because a DataWindow uses a layout default only for a column that is still
            // empty.
            SetDefaultValueFlag(person);
            SetDefaultValueFlag(patient);
            SetDefaultValueFlag(visit);
            return dsc;
        }

        /// <summary>
        /// The studies of an order: a REQUESTED_PROCEDURE per ordered requested procedure (RP code),
        /// an SPS per procedure step (SPS code) of it, and an SPS_ITEM per ordered procedure item,
        /// with temporary (negative) keys. A study gets the protocol of the same codes.
        /// </summary>
        public static SPSDetail ConvertOrderedProcedureItemsToSPSDetail(OrderDetail aOrderDetail, ProtocolDetail aProtocolDetail)
        {
            SPSDetail sps = new SPSDetail();
            if (aOrderDetail == null)
            {
                return sps;
            }
            // The first ORDERS row that is not deleted; when there is none, the requested
            // procedures are left without PATIENT_PERSON_KEY.
            DataRow order = aOrderDetail.Tables["ORDERS"].Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
            DataSet codes = RISDataStore.getInstance().getLookupTable("SPSCodes") as DataSet;
            DataTable protocols = aProtocolDetail == null ? null : aProtocolDetail.Tables["CURRENT_PROTOCOL_DATA"];
            // One REQUESTED_PROCEDURE per RP code and one SPS per RP/SPS code pair. For example,
            // items (RP 5, SPS 7), (5, 7) and (5, 8), each with a procedure, give rp -1, step -2
            // with items -3 and -4, then step -5 with item -6.
            Dictionary<decimal, DataRow> requested = new Dictionary<decimal, DataRow>();
            Dictionary<string, DataRow> steps = new Dictionary<string, DataRow>();
            decimal nextKey = -1;
            foreach (DataRow item in aOrderDetail.Tables["ORDERED_PROCEDURE_ITEM"].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
            {
                // A missing code counts as 0, so all items that have no code share one group under
                // code 0.
                decimal rpCode = item.IsNull("RP_CODE_KEY") ? 0 : Convert.ToDecimal(item["RP_CODE_KEY"]);
                decimal spsCode = item.IsNull("SPS_CODE_KEY") ? 0 : Convert.ToDecimal(item["SPS_CODE_KEY"]);
                DataRow rp;
                if (!requested.TryGetValue(rpCode, out rp))
                {
                    rp = sps.Tables["REQUESTED_PROCEDURE"].NewRow();
                    rp["REQUESTED_PROCEDURE_ID"] = nextKey--;
                    rp["RP_CODE_KEY"] = rpCode;
                    if (order != null)
                    {
                        rp["PATIENT_PERSON_KEY"] = order["PATIENT_PERSON_KEY"];
                    }
                    sps.Tables["REQUESTED_PROCEDURE"].Rows.Add(rp);
                    requested[rpCode] = rp;
                }
                string stepKey = rpCode + "/" + spsCode;
                DataRow step;
                if (!steps.TryGetValue(stepKey, out step))
                {
                    step = sps.Tables["SPS"].NewRow();
                    step["SPS_ID"] = nextKey--;
                    step["REQUESTED_PROCEDURE_ID"] = rp["REQUESTED_PROCEDURE_ID"];
                    step["SPS_CODE_KEY"] = spsCode;
                    // Without the SPSCodes lookup, or without a matching code in it, the step
                    // keeps no description or duration.
                    DataRow code = codes == null || !codes.Tables.Contains("SPS_CODE") ? null : codes.Tables["SPS_CODE"].Select("SPS_CODE_KEY = " + spsCode).FirstOrDefault();
                    if (code != null)
                    {
                        step["DESCRIPTION"] = code["DESCRIPTION"];
                        if (code.Table.Columns.Contains("DURATION"))
                        {
                            step["DURATION"] = code["DURATION"];
                        }
                    }
                    // The protocol must match both codes; the first match wins, and a match with
                    // an empty PROTOCOL_KEY leaves the step without a protocol.
                    DataRow protocol = protocols == null ? null : protocols.Select("RP_CODE_KEY = " + rpCode + " AND SPS_CODE_KEY = " + spsCode).FirstOrDefault();
                    if (protocol != null && !protocol.IsNull("PROTOCOL_KEY"))
                    {
                        step["PROTOCOL_KEY"] = protocol["PROTOCOL_KEY"];
                    }
                    sps.Tables["SPS"].Rows.Add(step);
                    steps[stepKey] = step;
                }
                // An item without a procedure code still makes its requested procedure and step,
                // but no SPS_ITEM; SelectDefaultProcedureItemsForStudy can fill such a step later.
                if (!item.IsNull("PROCEDURE_CODE_KEY"))
                {
                    DataRow spsItem = sps.Tables["SPS_ITEM"].NewRow();
                    spsItem["SPS_ITEM_KEY"] = nextKey--;
                    spsItem["SPS_ID"] = step["SPS_ID"];
                    spsItem["PROCEDURE_CODE_KEY"] = item["PROCEDURE_CODE_KEY"];
                    spsItem["LATERALITY_KEY"] = item["LATERALITY_KEY"];
                    // The sequence continues within the step: 1 for its first item, 2 for the
                    // second, in the order of the ordered items.
                    spsItem["SEQUENCE_ID"] = sps.Tables["SPS_ITEM"].Select("SPS_ID = " + step["SPS_ID"]).Length + 1;
                    sps.Tables["SPS_ITEM"].Rows.Add(spsItem);
                }
            }
            return sps;
        }

        /// <summary>
        /// Gives each study that has no procedure item the active procedures of its step code's
        /// plan (SPS_PLAN of the ProcedurePlan lookup).
        /// </summary>
        public static SPSDetail SelectDefaultProcedureItemsForStudy(SPSDetail aSPSDetail)
        {
            if (aSPSDetail == null)
            {
                return null;
            }
            DataSet plan = RISDataStore.getInstance().getLookupTable("ProcedurePlan") as DataSet;
            if (plan == null || !plan.Tables.Contains("SPS_PLAN"))
            {
                return aSPSDetail;
            }
            DataTable items = aSPSDetail.Tables["SPS_ITEM"];
            // Starts below the smallest existing item key and never above -1. Keys -1 to -6 give
            // -7; no rows give 0 - 1 = -1; only positive keys, such as a smallest key of 3, give
            // Math.Min(-1, 2) = -1.
            decimal nextKey = Math.Min(-1, items.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("SPS_ITEM_KEY"))
                .Select(r => Convert.ToDecimal(r["SPS_ITEM_KEY"])).DefaultIfEmpty(0).Min() - 1);
            // Steps without an SPS code are skipped. ToList takes the steps before any row is
            // added.
            foreach (DataRow step in aSPSDetail.Tables["SPS"].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("SPS_CODE_KEY")).ToList())
            {
                // Select returns only current rows, so a step whose items were all deleted counts
                // as empty and is filled again.
                if (items.Select("SPS_ID = " + step["SPS_ID"]).Length > 0)
                {
                    continue;
                }
                int sequence = 1;
                // Only active plan rows of the step's code are used, in the order Select returns
                // them; the sequence starts again at 1 for each step, and LATERALITY_KEY is left
                // unset.
                foreach (DataRow planned in plan.Tables["SPS_PLAN"].Select("SPS_CODE_KEY = " + step["SPS_CODE_KEY"] + " AND ACTIVE = 'Y'"))
                {
                    DataRow item = items.NewRow();
                    item["SPS_ITEM_KEY"] = nextKey--;
                    item["SPS_ID"] = step["SPS_ID"];
                    item["PROCEDURE_CODE_KEY"] = planned["PROCEDURE_CODE_KEY"];
                    item["SEQUENCE_ID"] = sequence++;
                    items.Rows.Add(item);
                }
            }
            return aSPSDetail;
        }
    }
}
