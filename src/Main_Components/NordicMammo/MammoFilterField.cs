/*
 * Identifies a data field by its dataset, table and field names. It converts to and from a
 * backslash-joined path such as "Set\Table\Field", and two instances are equal when all three
 * names match.
 */
using System;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class MammoFilterField
    {
        public string DataSet { get; set; }
        public string DataTable { get; set; }
        public string DataField { get; set; }

        public override string ToString()
        {
            return DataSet + "\\" + DataTable + "\\" + DataField;
        }

        public MammoFilterField()
        {
        }

        /// <summary>
        /// Fewer than three pieces throw on indexing, and anything after the third backslash is
        /// dropped.
        /// </summary>
        public MammoFilterField(string fieldData)
        {
            string[] pieces = fieldData.Split('\\');
            DataSet = pieces[0];
            DataTable = pieces[1];
            DataField = pieces[2];
        }

        public override bool Equals(Object obj)
        {
            if (!(obj is MammoFilterField)) return false;
            return Equals(obj as MammoFilterField);
        }

        public bool Equals(MammoFilterField obj)
        {
            return obj.DataTable == DataTable
                && obj.DataSet == DataSet
                && obj.DataField == DataField;
        }

        /// <summary>
        /// Equal instances give the same ToString text, so their hashes agree with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
