/*
 * Fills a report document's fields from study data sets and can keep them current. Populate
 * optionally writes the template to disk and opens it through the reporting system. It then runs
 * Refresh, which copies the first live row's column value into each non-approved data field. For a
 * new report it also fills the status and, unless the report is generated, the preliminary
 * warning, and it sets read-only protection last. Status, warning and carbon-copy fields all go
 * through SetInternalFields, which skips approved fields. Two static dictionaries, keyed by
 * container, hold the ChangesMade or TabChanged handlers so the same handlers can be detached
 * later.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using r2Common.Fields;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using WordProxyInf;

namespace Velneto.LandeTor.r2Common.Word
{
    /// <summary>
    /// Fills a report document from the study's data. Each data field of the document map names
    /// the data it shows ("DataSet.Table.Column"); the report's own fields are the preliminary
    /// warning, the report status and the carbon-copy address. A document can follow the data
    /// window: it is refreshed whenever the data changes, or whenever the tab changes.
    /// </summary>
    public static class ReportHelper
    {
        /// <summary>
        /// SetInternalFields looks these names up with GetFieldByName, so every field carrying the
        /// name is written, not only the first.
        /// </summary>
        public const string PreliminaryWarningField = "Preliminary-Report-Warning";
        public const string ReportStatusField = "Report-Status";
        public const string CarbonCopyField = "CC-Address";

        /// <summary>
        /// Keeps the attached delegate so that Unsubscribe removes that exact instance; a newly
        /// created delegate would not match it and would stay attached.
        /// </summary>
        private class Subscription
        {
            public IReportingSystem ReportingSystem;
            public DataSetContainer DSC;
            public EventHandler Handler;
        }

        /// <summary>
        /// Holds at most one entry per container, because Subscribe replaces any earlier one. Every
        /// read and write of the dictionary happens under a lock on it.
        /// </summary>
        private static readonly Dictionary<DWContainer, Subscription> mDWSubscriptions = new Dictionary<DWContainer, Subscription>();
        private static readonly Dictionary<DWContainer, Subscription> mTabSubscriptions = new Dictionary<DWContainer, Subscription>();

        #region rows

        /// <summary>
        /// Also true for a null table or a table with no rows, since both give -1.
        /// </summary>
        public static bool IsAllRowsDeleted(DataTable aTable)
        {
            return GetNotDeletedRowIndex(aTable) < 0;
        }

        /// <summary>
        /// The index of the first row not deleted; -1 when there is none.
        /// </summary>
        public static int GetNotDeletedRowIndex(DataTable aTable)
        {
            if (aTable == null)
            {
                return -1;
            }
            for (int i = 0; i < aTable.Rows.Count; i++)
            {
                // Deleted and detached rows are skipped. For rows Deleted, Unchanged, Added the
                // result is 1.
                if (aTable.Rows[i].RowState != DataRowState.Deleted && aTable.Rows[i].RowState != DataRowState.Detached)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        #region populating

        public static void Populate(IReportingSystem aReportingSystem, byte[] aTemplate, string aFileName, DWContainer aDWC, bool aReadOnly, bool aNewReport, DataSetContainer aDSC)
        {
            // Passes aGenerated as false, so a new report always gets the preliminary warning.
            Populate(aReportingSystem, aTemplate, aFileName, aDWC, aReadOnly, aNewReport, aDSC, false);
        }

        /// <summary>
        /// Writes the template (when given) to the file, opens the file and fills its data fields
        /// (and, for a new report, its status and preliminary warning); a read-only report is
        /// protected against editing.
        /// </summary>
        public static void Populate(IReportingSystem aReportingSystem, byte[] aTemplate, string aFileName, DWContainer aDWC, bool aReadOnly, bool aNewReport, DataSetContainer aDSC, bool aGenerated)
        {
            // With a null template the file must already exist at aFileName. When a template is
            // given, WriteAllBytes overwrites any existing file.
            if (aTemplate != null)
            {
                File.WriteAllBytes(aFileName, aTemplate);
            }
            aReportingSystem.Open(aFileName);
            Refresh(aReportingSystem, aDWC, aDSC);
            if (aNewReport)
            {
                // A generated new report still gets its status, but no preliminary warning.
                PopulatePreliminaryStatus(aReportingSystem, aDSC);
                if (!aGenerated)
                {
                    PopulatePreliminaryWarning(aReportingSystem);
                }
            }
            // ReadOnly and Protect come after every field has been written.
            aReportingSystem.ReadOnly = aReadOnly;
            if (aReadOnly)
            {
                aReportingSystem.Protect();
            }
        }

        /// <summary>
        /// Puts the current data into every data field of the document that is not final.
        /// </summary>
        public static void Refresh(IReportingSystem aReportingSystem, DWContainer aDWC, DataSetContainer aDSC)
        {
            // Any missing piece makes the call do nothing.
            if (aReportingSystem == null || aReportingSystem.DocumentMap == null || aDSC == null)
            {
                return;
            }
            // OfType drops nulls and any entries that are not DataSets.
            List<System.Data.DataSet> dataSets = aDSC.toDataSetArrayList().OfType<System.Data.DataSet>().ToList();
            foreach (Field field in aReportingSystem.DocumentMap.Fields)
            {
                // Approved fields keep their text, and internal fields are left to
                // SetInternalFields.
                if (field is InternalField || field.Approved || string.IsNullOrEmpty(field.DataMember))
                {
                    continue;
                }
                string value;
                // When the lookup fails, the field keeps its current text. A successful lookup
                // with no row still writes an empty string.
                if (TryGetValue(dataSets, field.DataMember, out value))
                {
                    aReportingSystem.SetFieldValue(field, value);
                    field.ReportText = value;
                }
            }
        }

        private static bool TryGetValue(List<System.Data.DataSet> aDataSets, string aDataMember, out string aValue)
        {
            aValue = null;
            // The data member must have exactly three dot-separated parts, such as "A.B.C" for
            // data set A, table B and column C. A fourth part, or a dot inside a name, makes the
            // lookup fail.
            string[] parts = aDataMember.Split('.');
            if (parts.Length != 3)
            {
                return false;
            }
            // The first data set with the right name that also has the table wins; a same-named
            // set without the table is passed over.
            System.Data.DataSet ds = aDataSets.FirstOrDefault(d => d != null && d.DataSetName == parts[0] && d.Tables.Contains(parts[1]));
            if (ds == null || !ds.Tables[parts[1]].Columns.Contains(parts[2]))
            {
                return false;
            }
            DataTable table = ds.Tables[parts[1]];
            int index = GetNotDeletedRowIndex(table);
            // Reads only the first live row. A table with no live rows, or a DBNull value, gives
            // an empty string; otherwise Convert.ToString formats the value with the current
            // culture.
            aValue = index < 0 || table.Rows[index][parts[2]] == DBNull.Value ? string.Empty : Convert.ToString(table.Rows[index][parts[2]]);
            return true;
        }

        private static void SetInternalFields(IReportingSystem aReportingSystem, string aName, string aValue)
        {
            if (aReportingSystem == null || aReportingSystem.DocumentMap == null)
            {
                return;
            }
            // Approved fields are skipped. ReportText is updated alongside the document so the map
            // matches what was written.
            foreach (Field field in aReportingSystem.DocumentMap.GetFieldByName(aName))
            {
                if (!field.Approved)
                {
                    aReportingSystem.SetFieldValue(field, aValue);
                    field.ReportText = aValue;
                }
            }
        }

        public static void PopulatePreliminaryWarning(IReportingSystem aReportingSystem)
        {
            SetInternalFields(aReportingSystem, PreliminaryWarningField, GUIIntercept.ApplyTranslation("PRELIMINARY REPORT - NOT FINAL"));
        }

        /// <summary>
        /// Writes the name of the study's status into the report status fields.
        /// </summary>
        public static void PopulatePreliminaryStatus(IReportingSystem aReportingSystem, DataSetContainer aDSC)
        {
            string status = string.Empty;
            // Only the first PPS row's STATUS_KEY is used. If any part is missing the status stays
            // empty, and the status fields are still cleared.
            if (aDSC != null && aDSC.ppsDetail != null && aDSC.ppsDetail.PPS.Count > 0 && !aDSC.ppsDetail.PPS[0].IsSTATUS_KEYNull())
            {
                Status statuses = (Status)RISDataStore.getInstance().getLookupTable("Status");
                Status.STATUSRow row = statuses.STATUS.FindBySTATUS_KEY(aDSC.ppsDetail.PPS[0].STATUS_KEY);
                // An unknown key or a null NAME gives an empty status rather than an error.
                status = row == null || row.IsNAMENull() ? string.Empty : GUIIntercept.ApplyTranslation(row.NAME);
            }
            SetInternalFields(aReportingSystem, ReportStatusField, status);
        }

        /// <summary>
        /// The addendum is edited with the rest of the report locked, or the whole report
        /// locked.
        /// </summary>
        public static void SetEditorOnAddendum(IReportingSystem aReportingSystem, bool aAllowEdit)
        {
            // True removes document protection; false applies it.
            if (aAllowEdit)
            {
                aReportingSystem.UnProtect();
            }
            else
            {
                aReportingSystem.Protect();
            }
        }

        #endregion

        #region carbon copies

        public static bool HasCCField(DocumentMap aMap)
        {
            // A null map gives false rather than an error.
            return aMap != null && aMap.GetFieldByName(CarbonCopyField).Count > 0;
        }

        /// <summary>
        /// The original is printed without a carbon-copy address.
        /// </summary>
        public static void PopulateCCField(IReportingSystem aReportingSystem, DataSetContainer aDSC)
        {
            // Always clears every non-approved carbon-copy field.
            SetInternalFields(aReportingSystem, CarbonCopyField, string.Empty);
        }

        public static void SetCCFields(IReportingSystem aReportingSystem, string aAddress)
        {
            // A null address clears the fields.
            SetInternalFields(aReportingSystem, CarbonCopyField, aAddress ?? string.Empty);
        }

        #endregion

        #region following the data window

        public static void SubscribeOnDWChanges(DWContainer aDWC, IReportingSystem aReportingSystem, DataSetContainer aDSC)
        {
            Subscribe(mDWSubscriptions, aDWC, aReportingSystem, aDSC, true);
        }

        public static void SubscribeOnTabChanges(DWContainer aDWC, IReportingSystem aReportingSystem, DataSetContainer aDSC)
        {
            Subscribe(mTabSubscriptions, aDWC, aReportingSystem, aDSC, false);
        }

        public static void UnsubscribeFromDWChanges(DWContainer aDWC)
        {
            Unsubscribe(mDWSubscriptions, aDWC, true);
        }

        public static void UnsubscribeFromTabChanges(DWContainer aDWC)
        {
            Unsubscribe(mTabSubscriptions, aDWC, false);
        }

        private static void Subscribe(Dictionary<DWContainer, Subscription> aSubscriptions, DWContainer aDWC, IReportingSystem aReportingSystem, DataSetContainer aDSC, bool aOnChanges)
        {
            if (aDWC == null)
            {
                return;
            }
            // Removes any earlier handler first, so a container never ends up with two handlers
            // from this helper on the same event.
            Unsubscribe(aSubscriptions, aDWC, aOnChanges);
            Subscription subscription = new Subscription { ReportingSystem = aReportingSystem, DSC = aDSC };
            // The delegate ignores the event arguments and reads the reporting system and data set
            // through the subscription object.
            subscription.Handler = delegate { Refresh(subscription.ReportingSystem, aDWC, subscription.DSC); };
            if (aOnChanges)
            {
                aDWC.ChangesMade += subscription.Handler;
            }
            else
            {
                aDWC.TabChanged += subscription.Handler;
            }
            lock (aSubscriptions)
            {
                // The handler is attached before the entry is stored; only the dictionary write is
                // locked.
                aSubscriptions[aDWC] = subscription;
            }
        }

        private static void Unsubscribe(Dictionary<DWContainer, Subscription> aSubscriptions, DWContainer aDWC, bool aOnChanges)
        {
            if (aDWC == null)
            {
                return;
            }
            Subscription subscription;
            lock (aSubscriptions)
            {
                // With no entry there is nothing to detach, so unsubscribing twice does no harm.
                if (!aSubscriptions.TryGetValue(aDWC, out subscription))
                {
                    return;
                }
                aSubscriptions.Remove(aDWC);
            }
            if (aOnChanges)
            {
                // Uses the stored delegate instance, so the handler is actually removed from the
                // event.
                aDWC.ChangesMade -= subscription.Handler;
            }
            else
            {
                aDWC.TabChanged -= subscription.Handler;
            }
        }

        #endregion
    }
}
