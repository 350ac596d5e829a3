using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Main_Components.RISShell;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Protocoling rules shared by the protocoling and documentation screens: which studies may be
    /// protocoled together, the protocol hold, the protocols offered for procedures at an
    /// organisation (and the user's favourites among them), and the protocol data of a study.
    /// </summary>
    public static class ProtocolHelper
    {
        public const string FavoriteColumn = "FAVORITE";

        #region which studies

        /// <summary>
        /// Whether every study is in a status from which it may be protocoled (the protocoling
        /// action is allowed there); true when no protocoling action is configured.
        /// </summary>
        public static bool AreContextsOfValidStatuses(List<RISContext> aContexts)
        {
            decimal action = ((SystemConfiguration)GUIConfiguration.getInstance()).ProtocolingTogetherActionKey;
            decimal readOnlyAction = ((SystemConfiguration)GUIConfiguration.getInstance()).ProtocolingTogetherReadOnlyModeKey;
            if (action <= 0)
            {
                return true;
            }
            return aContexts.All(c =>
            {
                List<decimal> allowed = GUIStatusTransitionManager.Instance.GetAllowedActions(StatusOf(c), null, null);
                return allowed.Contains(action) || (readOnlyAction > 0 && allowed.Contains(readOnlyAction));
            });
        }

        public static bool AreContextsOfTheSamePatient(List<RISContext> aContexts)
        {
            return aContexts.Select(PatientOf).Distinct().Count() <= 1;
        }

        private static decimal StatusOf(RISContext aContext)
        {
            if (aContext.WorklistRow != null && aContext.WorklistRow.Table.Columns.Contains("STATUS_KEY") && aContext.WorklistRow["STATUS_KEY"] != DBNull.Value)
            {
                return Convert.ToDecimal(aContext.WorklistRow["STATUS_KEY"]);
            }
            return aContext.StatusKey;
        }

        private static decimal PatientOf(RISContext aContext)
        {
            if (aContext.PatientPK > 0)
            {
                return aContext.PatientPK;
            }
            DataRow row = aContext.WorklistRow ?? aContext.SelectedRow;
            return row != null && row.Table.Columns.Contains("PATIENT_PERSON_KEY") && row["PATIENT_PERSON_KEY"] != DBNull.Value ? Convert.ToDecimal(row["PATIENT_PERSON_KEY"]) : 0;
        }

        #endregion

        #region protocol hold

        /// <summary>
        /// When some of the studies are on protocol hold, asks what to do: protocoling may lift
        /// the hold (Yes), go on with the current study only (LoadOnlyProtocol) or stop (No);
        /// documentation may lift the hold (RemoveProtocolHold), open without the held studies
        /// (OpenWithoutAll) or stop (Cancel). None when no study is on hold.
        /// </summary>
        public static ProtocolHoldAnswer CheckForProtocolHold(List<RISContext> aContexts, bool aProtocoling)
        {
            decimal[] spsIds = aContexts.Where(c => c.SPSID > 0).Select(c => c.SPSID).Distinct().ToArray();
            if (spsIds.Length == 0)
            {
                return ProtocolHoldAnswer.None;
            }
            DataTable protocols = RISDataStore.getInstance().getProtocolList(spsIds);
            int held = protocols == null ? 0 : protocols.Rows.Cast<DataRow>().Count(IsOnHold);
            if (held == 0)
            {
                return ProtocolHoldAnswer.None;
            }
            string text = string.Format(GUIIntercept.ApplyTranslation("{0} of the studies are on protocol hold."), held);
            if (aProtocoling)
            {
                string lift = GUIIntercept.ApplyTranslation("Remove the hold and protocol all studies");
                string only = GUIIntercept.ApplyTranslation("Protocol the current study only");
                string answer = MessageBoxCS.Show(text, "Protocol Hold", false, new[] { lift, only });
                return answer == lift ? ProtocolHoldAnswer.Yes : answer == only ? ProtocolHoldAnswer.LoadOnlyProtocol : ProtocolHoldAnswer.No;
            }
            string remove = GUIIntercept.ApplyTranslation("Remove the protocol hold");
            string without = GUIIntercept.ApplyTranslation("Open the current study only");
            string reply = MessageBoxCS.Show(text, "Protocol Hold", false, new[] { remove, without });
            return reply == remove ? ProtocolHoldAnswer.RemoveProtocolHold : reply == without ? ProtocolHoldAnswer.OpenWithoutAll : ProtocolHoldAnswer.Cancel;
        }

        private static bool IsOnHold(DataRow aProtocol)
        {
            foreach (string column in new[] { "PROTOCOL_HOLD", "IS_ON_HOLD" })
            {
                if (aProtocol.Table.Columns.Contains(column) && aProtocol[column] != DBNull.Value)
                {
                    string value = Convert.ToString(aProtocol[column]).Trim();
                    return value == "Y" || value == "1" || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);
                }
            }
            return false;
        }

        #endregion

        #region protocols offered

        /// <summary>The organisation, those above it and those below it.</summary>
        public static List<decimal> GetProtocolChildAndParentOrgStructures(decimal aOrgStructureKey)
        {
            OrganizationStructure orgs = (OrganizationStructure)RISDataStore.getInstance().getLookupTable("OrganizationStructure");
            List<decimal> keys = new List<decimal>();
            for (OrganizationStructure.ORG_STRUCTURERow row = orgs.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(aOrgStructureKey); row != null && !keys.Contains(row.ORG_STRUCTURE_KEY);
                row = row.IsPARENT_ORG_STRUCTURE_KEYNull() ? null : orgs.ORG_STRUCTURE.FindByORG_STRUCTURE_KEY(row.PARENT_ORG_STRUCTURE_KEY))
            {
                keys.Add(row.ORG_STRUCTURE_KEY);
            }
            Queue<decimal> below = new Queue<decimal>(new[] { aOrgStructureKey });
            while (below.Count > 0)
            {
                decimal parent = below.Dequeue();
                foreach (OrganizationStructure.ORG_STRUCTURERow child in orgs.ORG_STRUCTURE.Rows)
                {
                    if (!child.IsPARENT_ORG_STRUCTURE_KEYNull() && child.PARENT_ORG_STRUCTURE_KEY == parent && !keys.Contains(child.ORG_STRUCTURE_KEY))
                    {
                        keys.Add(child.ORG_STRUCTURE_KEY);
                        below.Enqueue(child.ORG_STRUCTURE_KEY);
                    }
                }
            }
            return keys;
        }

        /// <summary>
        /// The active protocols (lookup Protocol) for the procedures at the organisations, with a
        /// FAVORITE column; only the user's favourites when asked. A protocol is for a procedure
        /// through its protocol table (lookup ProtocolTable) or its own SPS_CODE_KEY, and at an
        /// organisation through its ORG_STRUCTURE_KEY; a protocol that names neither is for all.
        /// </summary>
        public static System.Data.DataSet GetProtocolsByStudiesAndLocation(List<decimal> aProcedureCodeKeys, List<decimal> aOrgStructureKeys, bool aOnlyFavorites)
        {
            Protocol lookup = (Protocol)RISDataStore.getInstance().getLookupTable("Protocol");
            ProtocolTable tables = (ProtocolTable)RISDataStore.getInstance().getLookupTable("ProtocolTable");
            HashSet<decimal> tablesOfProcedures = new HashSet<decimal>(tables.PROTOCOL_TABLE_X_SPS_CODE.Rows.Cast<DataRow>()
                .Where(r => r["SPS_CODE_KEY"] != DBNull.Value && aProcedureCodeKeys.Contains(Convert.ToDecimal(r["SPS_CODE_KEY"])))
                .Select(r => Convert.ToDecimal(r["PROTOCOL_TABLE_KEY"])));
            List<decimal> favorites = UserPreferenceContainer.getInstance().FavoriteProtocolKeys;

            System.Data.DataSet result = new System.Data.DataSet("Protocols");
            DataTable protocols = lookup.PROTOCOL.Clone();
            protocols.Columns.Add(FavoriteColumn, typeof(bool));
            result.Tables.Add(protocols);
            foreach (DataRow row in lookup.PROTOCOL.Rows)
            {
                decimal key = Convert.ToDecimal(row["PROTOCOL_KEY"]);
                if (Optional(row, "ACTIVE") == "N"
                    || !Matches(row, "SPS_CODE_KEY", aProcedureCodeKeys) && !(row.Table.Columns.Contains("PROTOCOL_TABLE_KEY") && Matches(row, "PROTOCOL_TABLE_KEY", tablesOfProcedures.ToList()))
                    || !Matches(row, "ORG_STRUCTURE_KEY", aOrgStructureKeys)
                    || (aOnlyFavorites && !favorites.Contains(key)))
                {
                    continue;
                }
                DataRow copy = protocols.NewRow();
                copy.ItemArray = row.ItemArray.Concat(new object[] { favorites.Contains(key) }).ToArray();
                protocols.Rows.Add(copy);
            }
            result.AcceptChanges();
            return result;
        }

        private static string Optional(DataRow aRow, string aColumn)
        {
            return aRow.Table.Columns.Contains(aColumn) ? Convert.ToString(aRow[aColumn]).Trim() : string.Empty;
        }

        /// <summary>Whether the row's key column is empty, missing, or one of the keys.</summary>
        private static bool Matches(DataRow aRow, string aColumn, List<decimal> aKeys)
        {
            return !aRow.Table.Columns.Contains(aColumn) || aRow[aColumn] == DBNull.Value || aKeys.Contains(Convert.ToDecimal(aRow[aColumn]));
        }

        /// <summary>
        /// Shows the FAVORITE column as a check box after the selection; a click on it makes the
        /// protocol a favourite of the user or no longer one.
        /// </summary>
        public static void ConfigureFavoriteColumns(UltraGrid aGrid)
        {
            if (aGrid.DisplayLayout.Bands.Count == 0 || !aGrid.DisplayLayout.Bands[0].Columns.Exists(FavoriteColumn))
            {
                return;
            }
            UltraGridColumn column = aGrid.DisplayLayout.Bands[0].Columns[FavoriteColumn];
            column.Style = ColumnStyle.CheckBox;
            column.Header.Caption = GUIIntercept.ApplyTranslation("Favorite");
            column.Header.VisiblePosition = 1;
            aGrid.ClickCell -= FavoriteCellClicked;
            aGrid.ClickCell += FavoriteCellClicked;
        }

        private static void FavoriteCellClicked(object sender, ClickCellEventArgs e)
        {
            if (e.Cell.Column.Key != FavoriteColumn || e.Cell.Row.Cells["PROTOCOL_KEY"].Value == null)
            {
                return;
            }
            decimal key = Convert.ToDecimal(e.Cell.Row.Cells["PROTOCOL_KEY"].Value);
            List<decimal> favorites = UserPreferenceContainer.getInstance().FavoriteProtocolKeys;
            bool favorite = !favorites.Remove(key);
            if (favorite)
            {
                favorites.Add(key);
            }
            UserPreferenceContainer.getInstance().FavoriteProtocolKeys = favorites;
            UserPreferenceContainer.getInstance().saveUserPreferences();
            e.Cell.SetValue(favorite, false);
        }

        /// <summary>
        /// The organisation whose protocols are shown first: the user's chosen one, else the
        /// worklist row's or the order's organisation, else the user's current one.
        /// </summary>
        public static decimal GetDefaultProtocolOrg(DataSetContainer aDSC, RISContext aContext)
        {
            decimal preferred = UserPreferenceContainer.getInstance().DefaultProtocolingOrgStructureKey;
            if (preferred > 0)
            {
                return preferred;
            }
            DataRow worklistRow = aContext == null ? null : aContext.WorklistRow;
            if (worklistRow != null && worklistRow.Table.Columns.Contains("ORG_STRUCTURE_KEY") && worklistRow["ORG_STRUCTURE_KEY"] != DBNull.Value)
            {
                return Convert.ToDecimal(worklistRow["ORG_STRUCTURE_KEY"]);
            }
            if (aDSC != null && aDSC.orderDetail != null && aDSC.orderDetail.ORDERS.Count > 0 && !aDSC.orderDetail.ORDERS[0].IsORG_STRUCTURE_KEYNull())
            {
                return aDSC.orderDetail.ORDERS[0].ORG_STRUCTURE_KEY;
            }
            return UserContext.getInstance().CurrentOrganization;
        }

        #endregion

        #region protocol data of a study

        /// <summary>
        /// Makes the study's current protocol data follow the study (procedure, protocol, series)
        /// and the protocoling organisation, adding the row when the study has none yet.
        /// </summary>
        public static void UpdateProtocolDataRow(ProtocolDetail aProtocolDetail, SPSDetail aSPSDetail, SPSDetail.SPSRow aSPSRow, decimal aOrgStructure)
        {
            ProtocolDetail.CURRENT_PROTOCOL_DATARow data = aProtocolDetail.CURRENT_PROTOCOL_DATA.Rows.Cast<ProtocolDetail.CURRENT_PROTOCOL_DATARow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && !r.IsSPS_IDNull() && r.SPS_ID == aSPSRow.SPS_ID);
            bool added = data == null;
            if (added)
            {
                data = aProtocolDetail.CURRENT_PROTOCOL_DATA.NewCURRENT_PROTOCOL_DATARow();
                data.SPS_ID = aSPSRow.SPS_ID;
                data.VERSION = 1;
                data.IS_MAX_VERSION = "Y";
                data.PROTOCOL_ASSIGN_DATE = DateTime.Now;
                data.PROTOCOL_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
            }
            data.PROTOCOL_ORG_STRUCTURE_KEY = aOrgStructure;
            if (!aSPSRow.IsSPS_CODE_KEYNull())
            {
                data.SPS_CODE_KEY = aSPSRow.SPS_CODE_KEY;
            }
            if (!aSPSRow.IsPROTOCOL_KEYNull())
            {
                data.PROTOCOL_KEY = aSPSRow.PROTOCOL_KEY;
            }
            if (!aSPSRow.IsSERIES_SEQUENCE_IDNull())
            {
                data.SERIES_SEQUENCE_ID = Convert.ToString(aSPSRow.SERIES_SEQUENCE_ID);
            }
            if (added)
            {
                aProtocolDetail.CURRENT_PROTOCOL_DATA.AddCURRENT_PROTOCOL_DATARow(data);
            }
        }

        /// <summary>
        /// Takes the protocol off the study, noting why.
        /// </summary>
        public static void RemoveProtocolInformation(ProtocolDetail.CURRENT_PROTOCOL_DATARow aProtocolData, string aReason)
        {
            aProtocolData.SetPROTOCOL_KEYNull();
            aProtocolData.SetPROTOCOL_IDNull();
            aProtocolData.SetADDITIONAL_INSTRUCTIONSNull();
            aProtocolData.SetADDITIONAL_REPORT_TEXTNull();
            aProtocolData.REASON_FOR_PROTOCOL_CHANGE = aReason;
            aProtocolData.PROTOCOL_ASSIGN_DATE = DateTime.Now;
            aProtocolData.PROTOCOL_BY_PERSON_KEY = UserContext.getInstance().userPersonKey;
        }

        #endregion
    }
}
