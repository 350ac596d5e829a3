/*
 * Holds a screen's scheduling settings and derives from them the modalities to offer. The
 * InitProtocoling overloads read the order's organization, the protocol and the study code keys
 * from the given data sets. ComputeListOfValidModalities then filters the ModalityScheduleGroup
 * lookup by group, by study and, in the protocol modes, by organization into ValidModalities.
 * Changing ModalityScheduleGroupKey rewrites the attached label at once.
 * CopyOrCreateSchedulingSettingsState hands one screen's settings to another with separate lists,
 * and Clear releases the form, the lists and the references.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar
{
    /// <summary>
    /// The scheduling settings of a screen: the modality scheduling group, which modalities are
    /// offered for the studies being scheduled (FilterMode, SelectedStudies), and the protocol
    /// and organization they come from.
    /// </summary>
    public class SchedulingSettingsState
    {
        private decimal mModalityScheduleGroupKey;

        public SchedulingSettingsState()
        {
            // The backing field is set directly, so construction never touches a label.
            mModalityScheduleGroupKey = UserContext.getInstance().ModalityScheduleGroupKey;
            FilterMode = FilterModeEnum.Normal;
            SelectedStudies = new List<decimal>();
            ValidModalities = new List<decimal>();
        }

        public decimal ModalityScheduleGroupKey
        {
            get { return mModalityScheduleGroupKey; }
            set
            {
                mModalityScheduleGroupKey = value;
                // Every assignment, even of the same key, rewrites the label.
                SetSchedulingStateLabel();
            }
        }

        public FilterModeEnum FilterMode { get; set; }

        /// <summary>Procedure (SPS code) keys of the studies being scheduled.</summary>
        public List<decimal> SelectedStudies { get; set; }

        /// <summary>The modalities offered, from the last ComputeListOfValidModalities.</summary>
        public List<decimal> ValidModalities { get; private set; }

        /// <summary>The organization the studies are ordered for (-1 when unknown).</summary>
        public decimal OrgStructureKey { get; set; }

        public ProtocolDetail Protocol { get; private set; }

        public bool IsProtocolingSupported { get; private set; }

        public bool HideProtocolControls { get; set; }
        public bool HideModalitySchedulingGroupDropdown { get; set; }
        public bool HideModalityOrganizationFilterTree { get; set; }

        /// <summary>The label the screen shows the settings in.</summary>
        public Label SchedulingStateLabel { get; set; }

        public SchedulingSettingsForm Form { get; set; }

        /// <summary>The screen the settings belong to.</summary>
        public Control Owner { get; private set; }

        #region Protocoling

        public void InitProtocoling(OrderDetail aOrderDetail, Control aOwner)
        {
            // Protocol and OrgStructureKey are reset first, so values from an earlier call never
            // survive.
            Owner = aOwner;
            Protocol = null;
            OrgStructureKey = -1;
            DataTable orders = aOrderDetail == null || !aOrderDetail.Tables.Contains("ORDERS") ? null : aOrderDetail.Tables["ORDERS"];
            // Only the first row that is not deleted is read.
            DataRow order = orders == null ? null : orders.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
            if (order != null && orders.Columns.Contains("ORG_STRUCTURE_KEY") && !order.IsNull("ORG_STRUCTURE_KEY"))
            {
                OrgStructureKey = Convert.ToDecimal(order["ORG_STRUCTURE_KEY"]);
            }
            // Example: ORG_STRUCTURE_KEY 0 gives true, while a missing or null key leaves -1 and
            // false.
            IsProtocolingSupported = OrgStructureKey >= 0;
        }

        public void InitProtocoling(SPSDetail aSPSDetail, OrderDetail aOrderDetail, ProtocolDetail aProtocolDetail, Control aOwner)
        {
            InitProtocoling(aOrderDetail, aOwner);
            Protocol = aProtocolDetail;
            // Replaced with a new list, so a list handed out earlier keeps the old keys.
            SelectedStudies = KeysOf(aSPSDetail, "SPS", "SPS_CODE_KEY");
            // |= keeps a true result from the organization test; a protocol with any row in any of
            // its tables also turns it on.
            IsProtocolingSupported |= aProtocolDetail != null && aProtocolDetail.Tables.Cast<DataTable>().Any(t => t.Rows.Count > 0);
        }

        public void InitProtocoling(PPSDetail aPPSDetail, SPSDetail aSPSDetail, OrderDetail aOrderDetail, Control aOwner)
        {
            InitProtocoling(aOrderDetail, aOwner);
            // PPS code keys are preferred; SPS code keys are used only when no PPS code is found.
            SelectedStudies = KeysOf(aPPSDetail, "PPS", "PPS_CODE_KEY");
            if (SelectedStudies.Count == 0)
            {
                SelectedStudies = KeysOf(aSPSDetail, "SPS", "SPS_CODE_KEY");
            }
        }

        private static List<decimal> KeysOf(DataSet aDataSet, string aTable, string aColumn)
        {
            // Returns an empty list when the set, table or column is missing; otherwise it skips
            // deleted and detached rows and null cells, and removes duplicates.
            if (aDataSet == null || !aDataSet.Tables.Contains(aTable) || !aDataSet.Tables[aTable].Columns.Contains(aColumn))
            {
                return new List<decimal>();
            }
            return aDataSet.Tables[aTable].Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached && !r.IsNull(aColumn))
                .Select(r => Convert.ToDecimal(r[aColumn])).Distinct().ToList();
        }

        #endregion

        #region Modalities

        public void ComputeListOfValidModalities()
        {
            ComputeListOfValidModalities(this);
        }

        /// <summary>
        /// Works out the modalities offered (ValidModalities) from the ModalityScheduleGroup
        /// lookup: the modality schedules of the group (of every group for AllAvailableFacilities
        /// and Demand) that can do one of the selected studies (any study for allModalities), of
        /// the protocol's organization in the protocol modes; none for ExcludeAll.
        /// </summary>
        public static void ComputeListOfValidModalities(SchedulingSettingsState aState)
        {
            // A new empty list replaces the old one first, so ExcludeAll or a missing lookup
            // leaves it empty, while earlier holders of the old list keep its contents.
            aState.ValidModalities = new List<decimal>();
            if (aState.FilterMode == FilterModeEnum.ExcludeAll)
            {
                return;
            }
            DataSet groups = RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup") as DataSet;
            if (groups == null || !groups.Tables.Contains("MODALITY_SCHEDULE"))
            {
                return;
            }
            // AllAvailableFacilities and Demand ignore the group.
            bool anyGroup = aState.FilterMode == FilterModeEnum.AllAvailableFacilities || aState.FilterMode == FilterModeEnum.Demand;
            // With no selected studies every schedule counts, the same as in allModalities.
            bool anyStudy = aState.FilterMode == FilterModeEnum.allModalities || aState.SelectedStudies.Count == 0;
            // Example with group 3 and studies {101}: rows (group 3, code 101, modality 7), (3,
            // 102, 8) and (4, 101, 9) give {7} in Normal, {7, 9} in AllAvailableFacilities and {7,
            // 8} in allModalities.
            IEnumerable<DataRow> schedules = groups.Tables["MODALITY_SCHEDULE"].Rows.Cast<DataRow>()
                .Where(r => anyGroup || Convert.ToDecimal(r["MODALITY_SCHEDULE_GROUP_KEY"]) == aState.ModalityScheduleGroupKey)
                .Where(r => anyStudy || (!r.IsNull("SPS_CODE_KEY") && aState.SelectedStudies.Contains(Convert.ToDecimal(r["SPS_CODE_KEY"]))));
            List<decimal> modalities = schedules.Where(r => !r.IsNull("MODALITY_KEY")).Select(r => Convert.ToDecimal(r["MODALITY_KEY"])).Distinct().ToList();
            // The organization filter applies only in Protocol and Protocols modes with a known
            // organization; without the Modality lookup or its ORG_STRUCTURE_KEY column the list
            // stays unfiltered.
            if ((aState.FilterMode == FilterModeEnum.Protocol || aState.FilterMode == FilterModeEnum.Protocols) && aState.OrgStructureKey >= 0)
            {
                DataSet modalityLookup = RISDataStore.getInstance().getLookupTable("Modality") as DataSet;
                DataTable modality = modalityLookup == null || !modalityLookup.Tables.Contains("MODALITY") ? null : modalityLookup.Tables["MODALITY"];
                if (modality != null && modality.Columns.Contains("ORG_STRUCTURE_KEY"))
                {
                    // A modality stays when some Modality row has both its key and the
                    // organization; one Select runs per modality.
                    modalities = modalities.Where(m => modality.Select("MODALITY_KEY = " + m + " AND ORG_STRUCTURE_KEY = " + aState.OrgStructureKey).Length > 0).ToList();
                }
            }
            aState.ValidModalities = modalities;
        }

        /// <summary>
        /// The scheduling group of the data's first study that names one, else the user's.
        /// </summary>
        public decimal GetModalitySchedulingGroupKey(DataSetContainer aDSC)
        {
            // Tables["SPS"] gives null when the set lacks that table, which leads to the user's
            // group.
            DataTable sps = aDSC == null || aDSC.spsDetail == null ? null : aDSC.spsDetail.Tables["SPS"];
            if (sps != null && sps.Columns.Contains("MODALITY_SCHEDULE_GROUP_KEY"))
            {
                // Deleted rows and rows with no group are skipped; the first remaining row
                // decides.
                DataRow row = sps.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && !r.IsNull("MODALITY_SCHEDULE_GROUP_KEY"));
                if (row != null)
                {
                    return Convert.ToDecimal(row["MODALITY_SCHEDULE_GROUP_KEY"]);
                }
            }
            return UserContext.getInstance().ModalityScheduleGroupKey;
        }

        /// <summary>
        /// The name of the scheduling group in use.
        /// </summary>
        public string GetModalityScheduleGroupName()
        {
            DataSet groups = RISDataStore.getInstance().getLookupTable("ModalityScheduleGroup") as DataSet;
            if (groups == null || !groups.Tables.Contains("MODALITY_SCHEDULE_GROUP"))
            {
                return "";
            }
            DataTable table = groups.Tables["MODALITY_SCHEDULE_GROUP"];
            DataRow row = table.Select("MODALITY_SCHEDULE_GROUP_KEY = " + ModalityScheduleGroupKey).FirstOrDefault();
            // DESCRIPTION is preferred, then NAME, then the raw key.
            string column = table.Columns.Contains("DESCRIPTION") ? "DESCRIPTION" : table.Columns.Contains("NAME") ? "NAME" : "MODALITY_SCHEDULE_GROUP_KEY";
            // Empty when the current group has no row.
            return row == null ? "" : Convert.ToString(row[column]);
        }

        public void SetSchedulingStateLabel()
        {
            if (SchedulingStateLabel != null)
            {
                SchedulingStateLabel.Text = GetModalityScheduleGroupName();
            }
        }

        #endregion

        /// <summary>
        /// Gives the target a copy of the source's settings, or new settings when the source has none.
        /// </summary>
        public static void CopyOrCreateSchedulingSettingsState(ISchedulingSettingsStateContainer aSource, ISchedulingSettingsStateContainer aTarget)
        {
            // A null target is ignored; a null source, or a source without settings, gives the
            // target default settings.
            if (aTarget == null)
            {
                return;
            }
            SchedulingSettingsState source = aSource == null ? null : aSource.SchedulingSettingsState;
            if (source == null)
            {
                aTarget.SchedulingSettingsState = new SchedulingSettingsState();
                return;
            }
            // MemberwiseClone copies the fields shallowly, so Protocol and Owner stay shared with
            // the source.
            SchedulingSettingsState copy = (SchedulingSettingsState)source.MemberwiseClone();
            // Separate lists, so adding to or clearing either side's list does not reach the
            // other.
            copy.SelectedStudies = new List<decimal>(source.SelectedStudies);
            copy.ValidModalities = new List<decimal>(source.ValidModalities);
            // The copy drops the source's form and label, so it never disposes or rewrites them.
            copy.Form = null;
            copy.SchedulingStateLabel = null;
            aTarget.SchedulingSettingsState = copy;
        }

        public void Clear()
        {
            if (Form != null)
            {
                // The form is disposed here, so the state owns its form.
                Form.Dispose();
                Form = null;
            }
            // The lists are emptied in place; the group key, FilterMode, OrgStructureKey and the
            // hide flags are kept.
            SelectedStudies.Clear();
            ValidModalities.Clear();
            Protocol = null;
            Owner = null;
            SchedulingStateLabel = null;
        }
    }
}
