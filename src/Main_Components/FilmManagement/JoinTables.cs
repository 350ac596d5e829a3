/*
 * Builds a left outer join of two DataTables in memory. Join validates both tables and the paired
 * key columns, then builds the result's schema from the first table's columns followed by the
 * second's. For each live first row it scans every live second row, using KeysMatch to compare key
 * values pair by pair. Matching pairs are copied by column position into new rows. The cost grows
 * with the number of first rows times the number of second rows.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Velneto.LandeTor.UI.Main_Components.FilmManagement
{
    /// <summary>
    /// Left outer join of two DataTables into a new table: every row of the first table, once for
    /// each row of the second table whose key columns hold the same values (key columns are matched
    /// by name, so columns of copies of the tables may be given), or once with empty second-table
    /// columns when none does. The result has the first table's columns, then the second's; a
    /// second-table column whose name is taken gets "_Second" (or, when that is taken too, "_Third")
    /// appended.
    /// </summary>
    public static class JoinTables
    {
        public static DataTable Join(DataTable aFirst, DataTable aSecond, DataColumn aFirstColumn, DataColumn aSecondColumn, string aTableName)
        {
            // Single-key form: each column is wrapped in a one-element array.
            return Join(aFirst, aSecond, new DataColumn[] { aFirstColumn }, new DataColumn[] { aSecondColumn }, aTableName);
        }

        public static DataTable Join(DataTable aFirst, DataTable aSecond, DataColumn[] aFirstColumns, DataColumn[] aSecondColumns, string aTableName)
        {
            if (aFirst == null || aSecond == null)
            {
                throw new ArgumentNullException(aFirst == null ? "aFirst" : "aSecond");
            }
            // Keys pair up by position: aFirstColumns[i] is compared with aSecondColumns[i].
            if (aFirstColumns == null || aSecondColumns == null || aFirstColumns.Length != aSecondColumns.Length || aFirstColumns.Length == 0)
            {
                throw new ArgumentException("The same number of key columns is needed for both tables.");
            }

            // Only the column names are kept, so values are read by name from the tables actually
            // being joined.
            string[] firstKeys = KeyNames(aFirst, aFirstColumns);
            string[] secondKeys = KeyNames(aSecond, aSecondColumns);

            DataTable result = new DataTable(aTableName);
            foreach (DataColumn column in aFirst.Columns)
            {
                // Only name and type are copied, so the result has no keys, constraints, defaults
                // or expressions.
                result.Columns.Add(column.ColumnName, column.DataType);
            }
            List<string> secondNames = new List<string>();
            foreach (DataColumn column in aSecond.Columns)
            {
                string name = column.ColumnName;
                // Example: if the first table has ID and ID_Second and the second table has ID,
                // the loop yields ID_Second_Third. Each further clash appends another _Third.
                if (result.Columns.Contains(name))
                {
                    name = column.ColumnName + "_Second";
                    while (result.Columns.Contains(name))
                    {
                        name = name + "_Third";
                    }
                }
                result.Columns.Add(name, column.DataType);
                secondNames.Add(name);
            }

            // Second-table values go to index firstCount + i. This relies on the second table's
            // columns having been added, in order, right after the first table's.
            int firstCount = aFirst.Columns.Count;
            foreach (DataRow firstRow in aFirst.Rows)
            {
                // Deleted rows are skipped because their current values cannot be read.
                if (firstRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                bool matched = false;
                foreach (DataRow secondRow in aSecond.Rows)
                {
                    if (secondRow.RowState == DataRowState.Deleted || !KeysMatch(firstRow, firstKeys, secondRow, secondKeys))
                    {
                        continue;
                    }
                    matched = true;
                    DataRow newRow = result.NewRow();
                    CopyFirst(firstRow, newRow, firstCount);
                    for (int i = 0; i < aSecond.Columns.Count; i++)
                    {
                        newRow[firstCount + i] = secondRow[i];
                    }
                    result.Rows.Add(newRow);
                }
                // When nothing matched, the second table's columns stay DBNull in this row.
                if (!matched)
                {
                    DataRow newRow = result.NewRow();
                    CopyFirst(firstRow, newRow, firstCount);
                    result.Rows.Add(newRow);
                }
            }
            return result;
        }

        private static string[] KeyNames(DataTable aTable, DataColumn[] aColumns)
        {
            string[] names = new string[aColumns.Length];
            for (int i = 0; i < aColumns.Length; i++)
            {
                if (aColumns[i] == null || !aTable.Columns.Contains(aColumns[i].ColumnName))
                {
                    throw new ArgumentException("Key column not found in table " + aTable.TableName);
                }
                names[i] = aColumns[i].ColumnName;
            }
            return names;
        }

        private static void CopyFirst(DataRow aSource, DataRow aTarget, int aCount)
        {
            for (int i = 0; i < aCount; i++)
            {
                aTarget[i] = aSource[i];
            }
        }

        /// <summary>
        /// Keys match when Equals holds or, failing that, when neither value is DBNull and their
        /// string forms are equal ordinally. Example: decimal 5 and int 5 differ by type but both
        /// print "5", so they match. A decimal 5.0 keeps its scale in the string and does not
        /// match. Two DBNull keys match, because DBNull.Value equals itself.
        /// </summary>
        private static bool KeysMatch(DataRow aFirst, string[] aFirstKeys, DataRow aSecond, string[] aSecondKeys)
        {
            for (int i = 0; i < aFirstKeys.Length; i++)
            {
                object a = aFirst[aFirstKeys[i]];
                object b = aSecond[aSecondKeys[i]];
                if (a.Equals(b))
                {
                    continue;
                }
                if (a is DBNull || b is DBNull || !string.Equals(Convert.ToString(a), Convert.ToString(b), StringComparison.Ordinal))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
