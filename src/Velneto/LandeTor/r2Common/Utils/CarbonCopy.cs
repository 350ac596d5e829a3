/*
 * Collects the copy recipients of a report as a distinct list of (person key, address key) pairs,
 * taken from the person-reference tables of order, scheduled-step and performed-step data sets.
 * Each Set method clears the list before filling it, so the list holds only the result of the last
 * call. GetCCAddressKeys hands out that same list object. GetAddress turns a pair into name and
 * address lines from the PersonResource lookup, and GetDescription flattens those lines to one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// The carbon-copy recipients of a report: the persons the order, its studies and performed
    /// steps refer to as copy recipients (a person-reference row whose REFERENCE_TYPE is "CC"),
    /// or every person referred to when made with aAllReferences. Each recipient is a pair of
    /// person key and address key (0 for the person's primary address); its address and
    /// description come from the PersonResource lookup.
    /// </summary>
    public class CarbonCopy
    {
        private const string CarbonCopyType = "CC";

        private readonly bool mAllReferences;
        /// <summary>
        /// Pairs of person key and address key, kept in the order found, with each pair at most
        /// once.
        /// </summary>
        private readonly List<KeyValuePair<decimal, decimal>> mAddressKeys = new List<KeyValuePair<decimal, decimal>>();

        public CarbonCopy(bool aAllReferences)
        {
            mAllReferences = aAllReferences;
        }

        private static PersonResource Persons
        {
            // Fetched from the data store on every access.
            get { return (PersonResource)RISDataStore.getInstance().getLookupTable("PersonResource"); }
        }

        public List<KeyValuePair<decimal, decimal>> GetCCAddressKeys()
        {
            return mAddressKeys;
        }

        public void SetCCAddressKeysByReportKey(decimal aReportKey)
        {
            mAddressKeys.Clear();
            // Order details only; Add skips the set if it is null.
            Add(RISDataStore.getInstance().getOrderDetailsByReportKey(aReportKey));
        }

        public void setCCAddressKeysByPPSKeys(decimal[] aPPSKeys)
        {
            mAddressKeys.Clear();
            // Recipients of all the given steps accumulate in one list, and Add drops pairs
            // already present from an earlier step.
            foreach (decimal ppsKey in aPPSKeys)
            {
                DataSetContainer dsc = RISDataStore.getInstance().getPPSDetailsAsDSC(ppsKey);
                Add(dsc.orderDetail, dsc.spsDetail, dsc.ppsDetail);
            }
        }

        public void SetCCAddressKeys(DataSetContainer aDSC)
        {
            mAddressKeys.Clear();
            Add(aDSC.orderDetail, aDSC.spsDetail, aDSC.ppsDetail);
        }

        private void Add(params System.Data.DataSet[] aSets)
        {
            foreach (System.Data.DataSet set in aSets.Where(s => s != null))
            {
                // Every table whose name ends in PERSON_REFERENCE and that has a PERSON_KEY column
                // is read, so order and step reference tables are handled alike.
                foreach (DataTable table in set.Tables.Cast<DataTable>().Where(t => t.TableName.EndsWith("PERSON_REFERENCE") && t.Columns.Contains("PERSON_KEY")))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        // Skipped rows: deleted rows, whose values cannot be read, and rows
                        // without a person. Unless all references are wanted, rows whose trimmed
                        // REFERENCE_TYPE is not exactly CC (case counts) are skipped too, and a
                        // table with no REFERENCE_TYPE column yields nothing.
                        if (row.RowState == DataRowState.Deleted || row["PERSON_KEY"] == DBNull.Value
                            || !(mAllReferences || (table.Columns.Contains("REFERENCE_TYPE") && Convert.ToString(row["REFERENCE_TYPE"]).Trim() == CarbonCopyType)))
                        {
                            continue;
                        }
                        // With no ADDRESS_KEY column or a null value, the address key is 0, which
                        // Address reads as the person's primary address.
                        decimal address = table.Columns.Contains("ADDRESS_KEY") && row["ADDRESS_KEY"] != DBNull.Value ? Convert.ToDecimal(row["ADDRESS_KEY"]) : 0;
                        KeyValuePair<decimal, decimal> key = new KeyValuePair<decimal, decimal>(Convert.ToDecimal(row["PERSON_KEY"]), address);
                        // KeyValuePair compares both keys by value. The same person at the same
                        // address is listed once, while the same person with two address keys is
                        // listed twice.
                        if (!mAddressKeys.Contains(key))
                        {
                            mAddressKeys.Add(key);
                        }
                    }
                }
            }
        }

        /// <summary>Whether recipients can be described (the person lookup holds anyone).</summary>
        public bool IsDescriptionAvailable()
        {
            // Only the person table is checked; the address table may still be empty.
            return Persons.PERSON.Rows.Count > 0;
        }

        /// <summary>The recipient's name and address, one line each, for the copy's address field.</summary>
        public string GetAddress(decimal aPersonKey, decimal aAddressKey)
        {
            // The name line may be empty when the person is not in the lookup; empty lines are
            // dropped at the end.
            List<string> lines = new List<string> { Name(aPersonKey) };
            DataRow address = Address(aPersonKey, aAddressKey);
            if (address != null)
            {
                foreach (DataColumn column in address.Table.Columns)
                {
                    // Every column except keys and the PRIMARY flag becomes a line, in the table's
                    // column order, when its trimmed text is not empty.
                    if (!column.ColumnName.EndsWith("_KEY") && column.ColumnName != "PRIMARY" && address[column] != DBNull.Value && Convert.ToString(address[column]).Trim().Length > 0)
                    {
                        lines.Add(Convert.ToString(address[column]).Trim());
                    }
                }
            }
            // With no address found, the result is just the name, or an empty string when the
            // person is unknown too.
            return string.Join(Environment.NewLine, lines.Where(l => l.Length > 0).ToArray());
        }

        /// <summary>The recipient on one line, for pick lists.</summary>
        public string GetDescription(decimal aPersonKey, decimal aAddressKey)
        {
            // For example, the lines name, street and town become 'name, street, town'.
            return GetAddress(aPersonKey, aAddressKey).Replace(Environment.NewLine, ", ");
        }

        private static string Name(decimal aPersonKey)
        {
            PersonResource.PERSONRow person = Persons.PERSON.FindByPERSON_KEY(aPersonKey);
            if (person == null)
            {
                return string.Empty;
            }
            // The Trim removes the space left when one name part is missing.
            return ((person.IsFIRST_NAMENull() ? string.Empty : person.FIRST_NAME) + " " + (person.IsLAST_NAMENull() ? string.Empty : person.LAST_NAME)).Trim();
        }

        /// <summary>The address row with the key, else the person's primary one.</summary>
        private static DataRow Address(decimal aPersonKey, decimal aAddressKey)
        {
            DataTable addresses = Persons.ADDRESS;
            // Rows of every person when the table has no PERSON_KEY column; otherwise only this
            // person's rows.
            IEnumerable<DataRow> own = addresses.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted
                && (!addresses.Columns.Contains("PERSON_KEY") || (r["PERSON_KEY"] != DBNull.Value && Convert.ToDecimal(r["PERSON_KEY"]) == aPersonKey)));
            if (aAddressKey > 0 && addresses.Columns.Contains("ADDRESS_KEY"))
            {
                // A given address key is looked for only among the person's own rows. No match
                // gives null, and GetAddress then returns only the name.
                return own.FirstOrDefault(r => r["ADDRESS_KEY"] != DBNull.Value && Convert.ToDecimal(r["ADDRESS_KEY"]) == aAddressKey);
            }
            // OrderByDescending on a bool puts rows with PRIMARY 'Y' first. The sort is stable, so
            // without a primary row the person's first row is used. A table without PERSON_KEY
            // gives null.
            return addresses.Columns.Contains("PERSON_KEY") ? own.OrderByDescending(r => Convert.ToString(r["PRIMARY"]) == "Y").FirstOrDefault() : null;
        }
    }
}
