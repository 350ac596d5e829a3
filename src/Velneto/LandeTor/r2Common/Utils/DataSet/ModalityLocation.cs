/*
 * Builds display text for modalities from the Modality lookup: the CODE, followed in brackets by
 * the location path from OrganizationStructureHelper. GetCustomModalityLookupTable writes that
 * text into a copy's CODE column for pick lists and leaves the lookup itself unchanged. A modality
 * without an organisation shows only its code.
 */
using System.Data;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils.DataSet
{
    /// <summary>
    /// Modalities shown with where they are: "CODE (org path)".
    /// </summary>
    public static class ModalityLocation
    {
        private static Modality Lookup()
        {
            return (Modality)RISDataStore.getInstance().getLookupTable("Modality");
        }

        /// <summary>
        /// The modality table with each CODE followed by the modality's location, for pick
        /// lists.
        /// </summary>
        public static DataTable GetCustomModalityLookupTable()
        {
            Modality modalities = Lookup();
            // The copy keeps the schema, so CODE's read-only flag and its length limit must be
            // lifted before the longer text is written.
            DataTable table = modalities.MODALITY.Copy();
            table.Columns[modalities.MODALITY.CODEColumn.ColumnName].ReadOnly = false;
            table.Columns[modalities.MODALITY.CODEColumn.ColumnName].MaxLength = -1;
            foreach (DataRow row in table.Rows)
            {
                row[modalities.MODALITY.CODEColumn.ColumnName] = GetModalityLocationString((decimal)row[modalities.MODALITY.MODALITY_KEYColumn.ColumnName]);
            }
            // AcceptChanges leaves the rows Unchanged, so the rewritten codes do not appear as
            // edits.
            table.AcceptChanges();
            return table;
        }

        public static string GetModalityLocationString(decimal aModalityKey)
        {
            Modality.MODALITYRow row = Lookup().MODALITY.FindByMODALITY_KEY(aModalityKey);
            if (row == null)
            {
                return string.Empty;
            }
            string code = row.IsCODENull() ? string.Empty : row.CODE;
            if (row.IsORG_STRUCTURE_KEYNull())
            {
                return code;
            }
            // The path is requested with '/' separators, and Substring(1) drops its first
            // character. If it returns '/Site/Room', code CT1 shows as 'CT1 (Site/Room)'. A path
            // of one character or less leaves just the code.
            string location = OrganizationStructureHelper.GetDescriptionLocationString(row.ORG_STRUCTURE_KEY, "/");
            return location.Length > 1 ? code + " (" + location.Substring(1) + ")" : code;
        }

        /// <summary>
        /// The organisation (facility) the modality belongs to; -1 when unknown.
        /// </summary>
        public static decimal GetParentFacilityKey(decimal aModalityKey)
        {
            Modality.MODALITYRow row = Lookup().MODALITY.FindByMODALITY_KEY(aModalityKey);
            return row == null || row.IsORG_STRUCTURE_KEYNull() ? -1 : row.ORG_STRUCTURE_KEY;
        }
    }
}
