using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Lib.Dashboard;

namespace Velneto.LandeTor.r2Dashboard.Filters
{
    /// <summary>
    /// A key filter of the dashboard: the study column it tests and the lookup table that names
    /// its keys.
    /// </summary>
    public class DashboardFilterSource
    {
        public const string DateFilterIdentifier = "DateFilter";
        public const string DateColumn = "START_DATETIME";
        public const string ModalityFilterIdentifier = "ModalityFilter";
        public const string StatusFilterIdentifier = "StatusFilter";

        private static readonly List<DashboardFilterSource> mSources = new List<DashboardFilterSource>
        {
            new DashboardFilterSource(OrganizationStructureFilter.Identifier, "Organization Structure", "ORG_STRUCTURE_KEY", "OrganizationStructure", "ORG_STRUCTURE", "DESCRIPTION"),
            new DashboardFilterSource(PatientClassFilter.Identifier, "Patient Class", "PATIENT_CLASS_KEY", "PatientClass", "PATIENT_CLASS", "DESCRIPTION"),
            new DashboardFilterSource(ModalityFilterIdentifier, "Modality", "MODALITY_KEY", "Modality", "MODALITY", "DESCRIPTION"),
            new DashboardFilterSource(StatusFilterIdentifier, "Status", "STATUS_KEY", "Status", "STATUS", "DESCRIPTION")
        };

        private DashboardFilterSource(string aIdentifier, string aCaption, string aColumn, string aLookup, string aTable, string aDisplayColumn)
        {
            Identifier = aIdentifier;
            Caption = aCaption;
            WorklistColumn = aColumn;
            LookupName = aLookup;
            LookupTable = aTable;
            DisplayColumn = aDisplayColumn;
        }

        public string Identifier { get; private set; }

        public string Caption { get; private set; }

        /// <summary>
        /// The study column the filter keys are compared with (also the lookup's key column).
        /// </summary>
        public string WorklistColumn { get; private set; }

        public string LookupName { get; private set; }

        public string LookupTable { get; private set; }

        public string DisplayColumn { get; private set; }

        public static DashboardFilterSource Find(string aIdentifier)
        {
            return mSources.FirstOrDefault(s => s.Identifier == aIdentifier);
        }

        /// <summary>
        /// Every key of the lookup (as normalized text) with its name, in the lookup's order.
        /// </summary>
        public Dictionary<object, string> GetValuesAndNames()
        {
            Dictionary<object, string> wResult = new Dictionary<object, string>();
            DataSet wLookup = RISDataStore.getInstance().getLookupTable(LookupName);
            if (wLookup == null || !wLookup.Tables.Contains(LookupTable))
            {
                return wResult;
            }
            DataTable wTable = wLookup.Tables[LookupTable];
            foreach (DataRow wRow in wTable.Rows)
            {
                if (wRow.RowState == DataRowState.Deleted || wRow.IsNull(WorklistColumn))
                {
                    continue;
                }
                string wKey = NormalizeKey(wRow[WorklistColumn]);
                if (!wResult.ContainsKey(wKey))
                {
                    wResult.Add(wKey, wTable.Columns.Contains(DisplayColumn) && !wRow.IsNull(DisplayColumn) ? Convert.ToString(wRow[DisplayColumn]) : wKey);
                }
            }
            return wResult;
        }

        /// <summary>
        /// The name of a study's key, or the key itself when the lookup does not know it.
        /// </summary>
        public string DisplayName(object aValue, Dictionary<object, string> aNames)
        {
            if (aValue == null || aValue is DBNull)
            {
                return "(none)";
            }
            string wKey = NormalizeKey(aValue);
            string wName;
            return aNames.TryGetValue(wKey, out wName) ? wName : wKey;
        }

        /// <summary>
        /// A new widget's filter on this column: every key selected, so nothing is filtered out.
        /// </summary>
        public WidgetFilterData NewFilter()
        {
            Dictionary<object, string> wAll = GetValuesAndNames();
            return new WidgetFilterData(Identifier, WidgetFilterType.StringEqualTo, wAll.Keys.ToList(), false, wAll);
        }

        /// <summary>
        /// Keys compare as text; numbers are written without trailing zeros ("12.0" is "12").
        /// </summary>
        public static string NormalizeKey(object aValue)
        {
            if (aValue == null || aValue is DBNull)
            {
                return string.Empty;
            }
            decimal wNumber;
            if (decimal.TryParse(Convert.ToString(aValue, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out wNumber))
            {
                return (wNumber / 1.000000000000000000000000000000000m).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return Convert.ToString(aValue).Trim();
        }
    }
}
