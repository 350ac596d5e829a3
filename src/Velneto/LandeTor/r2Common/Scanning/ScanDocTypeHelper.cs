using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Lib.Scanning;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.r2Common.Scanning
{
    /// <summary>
    /// The scan document types and levels (patient, order, study) of the lookup ScanDocTypeDetail:
    /// which of them a context offers, and where the viewer of a type was last placed.
    /// </summary>
    public static class ScanDocTypeHelper
    {
        public static decimal patientDocLevel
        {
            get { return LevelKey("PA"); }
        }

        public static decimal orderDocLevel
        {
            get { return LevelKey("OR"); }
        }

        public static decimal studyDocLevel
        {
            get { return LevelKey("ST"); }
        }

        private static ScanDocTypeDetail Lookup
        {
            get { return (ScanDocTypeDetail)RISDataStore.getInstance().getLookupTable("ScanDocTypeDetail"); }
        }

        /// <summary>
        /// The key of the level with this code; -1 when the lookup has none.
        /// </summary>
        private static decimal LevelKey(string aCode)
        {
            ScanDocTypeDetail.SCAN_DOC_LEVELRow row = Lookup.SCAN_DOC_LEVEL.Cast<ScanDocTypeDetail.SCAN_DOC_LEVELRow>().FirstOrDefault(r => !r.IsCODENull() && r.CODE == aCode);
            return row != null ? row.SCAN_DOC_LEVEL_KEY : -1;
        }

        /// <summary>
        /// The document types of the rows. The resolution and colour format are taken from the
        /// lookup where it holds them (DPI, PALETTE); otherwise the device's defaults apply.
        /// </summary>
        public static List<ScanDocType> SetValuesFromScanDocTypeDetailRow(ScanDocTypeDetail.SCAN_DOC_TYPESRow[] aRows)
        {
            List<ScanDocType> types = new List<ScanDocType>();
            foreach (ScanDocTypeDetail.SCAN_DOC_TYPESRow row in aRows ?? new ScanDocTypeDetail.SCAN_DOC_TYPESRow[0])
            {
                types.Add(new ScanDocType
                {
                    Key = row.SCAN_DOC_TYPE_KEY,
                    NAME = row.IsSCAN_DOC_TYPE_NAMENull() ? string.Empty : row.SCAN_DOC_TYPE_NAME,
                    DocLevel = row.IsDOC_LEVELNull() ? patientDocLevel : row.DOC_LEVEL,
                    DPI = (int)OptionalNumber(row, "DPI"),
                    PALETTE = OptionalNumber(row, "PALETTE")
                });
            }
            return types;
        }

        private static decimal OptionalNumber(DataRow aRow, string aColumn)
        {
            decimal value;
            return aRow.Table.Columns.Contains(aColumn) && aRow[aColumn] != DBNull.Value
                && decimal.TryParse(Convert.ToString(aRow[aColumn], CultureInfo.InvariantCulture), NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        #region levels and types of a context

        public static HashSet<decimal> GetAvailableScanDocLevelsByDSC(DataSetContainer aDSC)
        {
            HashSet<decimal> levels = new HashSet<decimal> { patientDocLevel };
            if (aDSC != null && aDSC.orderDetail != null && aDSC.orderDetail.ORDERS.Count > 0)
            {
                levels.Add(orderDocLevel);
            }
            if (aDSC != null && aDSC.spsDetail != null && aDSC.spsDetail.SPS.Rows.Cast<DataRow>().Any(r => r.RowState != DataRowState.Deleted))
            {
                levels.Add(studyDocLevel);
            }
            return levels;
        }

        public static HashSet<decimal> GetAvailableScanDocLevelsByContext(RISContext aContext)
        {
            HashSet<decimal> levels = new HashSet<decimal> { patientDocLevel };
            if (aContext != null && aContext.OrderID > 0)
            {
                levels.Add(orderDocLevel);
            }
            if (aContext != null && aContext.SPSID > 0)
            {
                levels.Add(studyDocLevel);
            }
            return levels;
        }

        public static List<ScanDocType> GetAvailableScanDocTypesByDSC(DataSetContainer aDSC)
        {
            return TypesAt(GetAvailableScanDocLevelsByDSC(aDSC));
        }

        public static List<ScanDocType> GetAvailableScanDocTypesByContext(RISContext aContext)
        {
            return TypesAt(GetAvailableScanDocLevelsByContext(aContext));
        }

        /// <summary>
        /// The types filed at one of the levels, and those that may be filed at any level.
        /// </summary>
        private static List<ScanDocType> TypesAt(HashSet<decimal> aLevels)
        {
            ScanDocTypeDetail lookup = Lookup;
            return ScanningController.getInstance().DocumentTypeList.FindAll(t =>
            {
                ScanDocTypeDetail.SCAN_DOC_TYPESRow row = lookup.SCAN_DOC_TYPES.FindBySCAN_DOC_TYPE_KEY(t.Key);
                return aLevels.Contains(t.DocLevel) || (row != null && !row.IsALL_LEVELS_ALLOWEDNull() && row.ALL_LEVELS_ALLOWED == "Y");
            });
        }

        #endregion

        /// <summary>
        /// The body parts of the studies (through their procedure codes), each once.
        /// </summary>
        public static List<decimal> GetBodyPartsListBySPSTable(SPSDetail aSPSDetail)
        {
            List<decimal> bodyParts = new List<decimal>();
            if (aSPSDetail == null)
            {
                return bodyParts;
            }
            SPSCodes codes = (SPSCodes)RISDataStore.getInstance().getLookupTable("SPSCodes");
            foreach (DataRow sps in aSPSDetail.SPS.Rows)
            {
                if (sps.RowState == DataRowState.Deleted || sps["SPS_CODE_KEY"] == DBNull.Value)
                {
                    continue;
                }
                SPSCodes.SPS_CODERow code = codes.SPS_CODE.FindBySPS_CODE_KEY(Convert.ToDecimal(sps["SPS_CODE_KEY"]));
                if (code != null && !code.IsBODY_PART_KEYNull() && !bodyParts.Contains(code.BODY_PART_KEY))
                {
                    bodyParts.Add(code.BODY_PART_KEY);
                }
            }
            return bodyParts;
        }

        #region where the viewer of a type was placed

        /// <summary>
        /// Where the user last left the viewer of the type; Point.Empty when never.
        /// </summary>
        public static Point GetInitialLocationOfScanDocFromUserPref(decimal aScanDocTypeKey)
        {
            Rectangle bounds = UserPreferenceContainer.getInstance().GetScanDocViewerBounds(aScanDocTypeKey);
            return bounds.Location;
        }

        public static Size GetInitialSizeOfScanDocFromUserPref(decimal aScanDocTypeKey)
        {
            return UserPreferenceContainer.getInstance().GetScanDocViewerBounds(aScanDocTypeKey).Size;
        }

        /// <summary>
        /// Remembers where the viewer of the type was left, for the next one.
        /// </summary>
        public static void SaveLocationAndSizeOfScanDocToUserPref(decimal aScanDocTypeKey, Rectangle aBounds)
        {
            UserPreferenceContainer.getInstance().SetScanDocViewerBounds(aScanDocTypeKey, aBounds);
            UserPreferenceContainer.getInstance().saveUserPreferences();
        }

        #endregion
    }
}
