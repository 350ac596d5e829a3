using System;
using System.Data;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Finds the film room (patient folder location) closest to an organisation: one of the
    /// organisation itself, else of its parent, and so on up the organisation structure. The
    /// structure is kept once it was handed in loaded.
    /// </summary>
    public class DoDetermineClosestFilmRoom
    {
        private static readonly DoDetermineClosestFilmRoom mInstance = new DoDetermineClosestFilmRoom();

        private DoDetermineClosestFilmRoom()
        {
            OrganizationStructure = new System.Data.DataSet();
        }

        public static DoDetermineClosestFilmRoom Instance
        {
            get { return mInstance; }
        }

        /// <summary>The organisation structure in use; without tables until one was handed in.</summary>
        public System.Data.DataSet OrganizationStructure { get; private set; }

        /// <summary>
        /// The key of the active folder location closest to the organisation; 0 when there is none.
        /// </summary>
        public decimal DetermineClosestFilmRoom(decimal aOrganizationKey, OrganizationStructure aOrganizationStructure)
        {
            if (OrganizationStructure.Tables.Count == 0 && aOrganizationStructure != null && aOrganizationStructure.ORG_STRUCTURE.Rows.Count > 0)
            {
                OrganizationStructure = aOrganizationStructure;
            }
            OrganizationStructure structure = OrganizationStructure as OrganizationStructure ?? aOrganizationStructure;
            PatientFolderLocation locations = (PatientFolderLocation)RISDataStore.getInstance().getLookupTable("PatientFolderLocation");
            decimal organization = aOrganizationKey;
            for (int depth = 0; organization > 0 && depth < 100; depth++)
            {
                foreach (PatientFolderLocation.PATIENT_FOLDER_LOCATIONRow location in locations.PATIENT_FOLDER_LOCATION.Rows)
                {
                    if (location.RowState != DataRowState.Deleted && !location.IsORG_STRUCTURE_KEYNull() && location.ORG_STRUCTURE_KEY == organization
                        && (location.IsACTIVENull() || location.ACTIVE != "N"))
                    {
                        return location.PATIENT_FOLDER_LOCATION_KEY;
                    }
                }
                OrganizationStructure.ORG_STRUCTURERow row = structure == null ? null : structure.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(organization);
                organization = row == null || row.IsPARENT_ORG_STRUCTURE_KEYNull() ? 0 : row.PARENT_ORG_STRUCTURE_KEY;
            }
            return 0;
        }
    }
}
