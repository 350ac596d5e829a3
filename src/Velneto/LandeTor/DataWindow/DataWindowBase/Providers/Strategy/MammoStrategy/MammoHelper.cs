/*
 * Reads a study's data sets, plus lookups and patient history from the RISDataStore singleton, to
 * answer mammography questions. GetLaterality and GetImagingCategories only read, and they return
 * distinct values in the order first seen. CopyPriorFindings writes: it adds rows from the newest
 * earlier study that has a final assessment into the finding data set passed in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.Providers.Strategy.MammoStrategy
{
    /// <summary>
    /// Mammography helpers over a study's data: the laterality of its procedure items, the
    /// imaging categories of its procedure codes, and the findings of the patient's prior study.
    /// </summary>
    public class MammoHelper
    {
        /// <summary>
        /// The laterality codes (Laterality lookup) of the study's procedure items. Combined, the
        /// list holds one code: "B" when both sides are imaged, the single side otherwise, ""
        /// when no item has a laterality.
        /// </summary>
        public List<string> GetLaterality(DataSet aPPSDetail, bool aCombined)
        {
            List<string> codes = new List<string>();
            // A missing data set, table or LATERALITY_KEY column is not an error; it just leaves
            // the code list empty.
            DataTable items = aPPSDetail == null || !aPPSDetail.Tables.Contains("PPS_ITEM") ? null : aPPSDetail.Tables["PPS_ITEM"];
            if (items != null && items.Columns.Contains("LATERALITY_KEY"))
            {
                DataSet lookup = RISDataStore.getInstance().getLookupTable("Laterality") as DataSet;
                DataTable laterality = lookup == null || lookup.Tables.Count == 0 ? null : lookup.Tables[0];
                foreach (DataRow item in items.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && !r.IsNull("LATERALITY_KEY")))
                {
                    // When the Laterality lookup is absent or has no row for the key, the key
                    // itself, as text, is used as the code.
                    DataRow code = laterality == null ? null : laterality.Select("LATERALITY_KEY = " + item["LATERALITY_KEY"]).FirstOrDefault();
                    string value = code == null ? Convert.ToString(item["LATERALITY_KEY"]) : Convert.ToString(code["CODE"]);
                    // Duplicates are dropped while keeping item order, e.g. items L, R, L give
                    // ["L", "R"].
                    if (!codes.Contains(value))
                    {
                        codes.Add(value);
                    }
                }
            }
            if (!aCombined)
            {
                return codes.Count == 0 ? new List<string> { "" } : codes;
            }
            // Combined example: items L and R give ["B"], and items L only give ["L"]. With any
            // other mix, the first code seen is returned alone; with none, [""] is returned.
            if (codes.Contains("B") || (codes.Contains("L") && codes.Contains("R")))
            {
                return new List<string> { "B" };
            }
            return new List<string> { codes.Count == 0 ? "" : codes[0] };
        }

        /// <summary>
        /// The imaging categories (IMAGING_CATEGORY_KEY of the SPSCodes lookup) of the procedure
        /// codes; codes without one add nothing.
        /// </summary>
        public List<decimal> GetImagingCategories(List<decimal> aSPSCodeKeys)
        {
            List<decimal> categories = new List<decimal>();
            DataSet spsCodes = RISDataStore.getInstance().getLookupTable("SPSCodes") as DataSet;
            if (spsCodes == null || !spsCodes.Tables.Contains("SPS_CODE") || !spsCodes.Tables["SPS_CODE"].Columns.Contains("IMAGING_CATEGORY_KEY"))
            {
                return categories;
            }
            foreach (decimal key in aSPSCodeKeys)
            {
                foreach (DataRow code in spsCodes.Tables["SPS_CODE"].Select("SPS_CODE_KEY = " + key))
                {
                    // A category shared by several codes is added once, so keys 10 and 11 that are
                    // both in category 3 give [3].
                    if (!code.IsNull("IMAGING_CATEGORY_KEY") && !categories.Contains(Convert.ToDecimal(code["IMAGING_CATEGORY_KEY"])))
                    {
                        categories.Add(Convert.ToDecimal(code["IMAGING_CATEGORY_KEY"]));
                    }
                }
            }
            return categories;
        }

        /// <summary>
        /// Copies the final assessment and findings of the patient's most recent earlier study
        /// that has them into aFindingDetail, as new rows of the current study.
        /// </summary>
        public void CopyPriorFindings(DataSet aPPSDetail, DataSet aFindingDetail)
        {
            // Only the first non-deleted PPS row counts as the current study; without a patient
            // key nothing is copied.
            DataRow current = aPPSDetail.Tables["PPS"].Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
            if (current == null || !current.Table.Columns.Contains("PATIENT_PERSON_KEY") || current.IsNull("PATIENT_PERSON_KEY"))
            {
                return;
            }
            decimal ppsKey = Convert.ToDecimal(current["PPS_KEY"]);
            DataSet history = RISDataStore.getInstance().getPatientHistory(Convert.ToDecimal(current["PATIENT_PERSON_KEY"]));
            if (history == null || !history.Tables.Contains("SITE_WORKLIST"))
            {
                return;
            }
            DataTable worklist = history.Tables["SITE_WORKLIST"];
            // Newest studies come first, by start time when the worklist has that column and
            // otherwise by descending PPS key. The filter below excludes the current study.
            string order = worklist.Columns.Contains("START_DATETIME") ? "START_DATETIME DESC" : "PPS_KEY DESC";
            foreach (DataRow prior in worklist.Select("PPS_KEY IS NOT NULL AND PPS_KEY <> " + ppsKey, order))
            {
                DataSetContainer priorData = RISDataStore.getInstance().getPPSDetailsAsDSC(Convert.ToDecimal(prior["PPS_KEY"]));
                DataSet priorFindings = priorData == null ? null : priorData.findingDetail;
                // A prior study qualifies only if its FINAL_ASSESMENT table has rows; Rows.Count
                // includes rows in any state.
                if (priorFindings == null || !priorFindings.Tables.Contains("FINAL_ASSESMENT") || priorFindings.Tables["FINAL_ASSESMENT"].Rows.Count == 0)
                {
                    continue;
                }
                foreach (DataTable table in priorFindings.Tables)
                {
                    // Tables are matched by name, and prior tables with no counterpart are
                    // skipped. Only columns present in both tables are copied.
                    if (!aFindingDetail.Tables.Contains(table.TableName))
                    {
                        continue;
                    }
                    DataTable target = aFindingDetail.Tables[table.TableName];
                    // The counter restarts at -1 for every table. Each decimal, non-auto-increment
                    // primary key column of each copied row takes the next lower number. With one
                    // such column, two rows get -1 and -2; with two such columns, the first row
                    // gets -1 and -2 and the second gets -3 and -4.
                    int newKey = -1;
                    foreach (DataRow row in table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                    {
                        DataRow copy = target.NewRow();
                        foreach (DataColumn c in table.Columns.Cast<DataColumn>().Where(c => target.Columns.Contains(c.ColumnName)))
                        {
                            copy[c.ColumnName] = row[c];
                        }
                        foreach (DataColumn key in target.PrimaryKey.Where(k => k.DataType == typeof(decimal) && !k.AutoIncrement))
                        {
                            copy[key] = (decimal)newKey--;
                        }
                        // The copied PPS_KEY still names the prior study, so it is overwritten
                        // with the current one.
                        if (target.Columns.Contains("PPS_KEY"))
                        {
                            copy["PPS_KEY"] = ppsKey;
                        }
                        target.Rows.Add(copy);
                    }
                }
                // Stops after the first qualifying prior study, so findings come from one study
                // only; if none qualifies, aFindingDetail is left unchanged.
                return;
            }
        }
    }
}
