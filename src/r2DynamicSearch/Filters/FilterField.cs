using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace r2DynamicSearch.Filters
{
    /// <summary>
    /// A field that a search can filter on: a column of one of the program's typed DataSets.
    /// </summary>
    public static class FilterField
    {
        private static readonly Dictionary<string, string> mTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static List<Type> mDataSetTypes;

        /// <summary>
        /// The data type name of the table's column (e.g. "Decimal", "String"), taken from the
        /// first typed DataSet that has that table; empty when none has it.
        /// </summary>
        public static string GetType(string aTable, string aField)
        {
            string key = aTable + "." + aField;
            lock (mTypes)
            {
                string typeName;
                if (mTypes.TryGetValue(key, out typeName))
                {
                    return typeName;
                }
                typeName = string.Empty;
                foreach (Type dataSetType in dataSetTypes())
                {
                    using (DataSet dataSet = (DataSet)Activator.CreateInstance(dataSetType))
                    {
                        if (dataSet.Tables.Contains(aTable) && dataSet.Tables[aTable].Columns.Contains(aField))
                        {
                            typeName = dataSet.Tables[aTable].Columns[aField].DataType.Name;
                            break;
                        }
                    }
                }
                mTypes[key] = typeName;
                return typeName;
            }
        }

        private static IEnumerable<Type> dataSetTypes()
        {
            if (mDataSetTypes == null)
            {
                mDataSetTypes = typeof(FilterField).Assembly.GetTypes()
                    .Where(t => typeof(DataSet).IsAssignableFrom(t) && t != typeof(DataSet) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    .OrderBy(t => t.FullName).ToList();
            }
            return mDataSetTypes;
        }
    }
}
