namespace Velneto.LandeTor.UI.Utils
{
    using System;
	using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using Velneto.LandeTor.Configuration;
    using Velneto.LandeTor.Datastore;
    using Velneto.LandeTor.Datastore.WebReference;
    using Velneto.LandeTor.Lib;
    using Velneto.LandeTor.Logging;
    using Velneto.LandeTor.r2Common.ControlIntercept;
    using Velneto.LandeTor.r2Common.Controls;
    using Velneto.LandeTor.r2Common.Logging;
    using Velneto.LandeTor.r2Common.Utils;
    using StatusLookup = Velneto.LandeTor.Datastore.WebReference.Status;

    /// <summary>
    /// This class provides all functions related to status and the status transference
    /// </summary>
    internal class StatusHelper
    {
        #region STATUS KEY from table STATUS

        /// <summary>
        /// Fetch the core status under which a status falls from the current active set.
        /// </summary>
        /// <param name="statusKey">Status of the current case.</param>
        /// <returns>Core status of the current status.</returns>
        public static decimal GetCoreStatus(decimal statusKey)
        {
            // This throws NullReferenceException if statusKey is not in the STATUS lookup, because
            // statusRow is used without a null check.
            StatusLookup statusTable = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow statusRow = statusTable.STATUS.FindBySTATUS_KEY(statusKey);

            if (!statusRow.IsCORE_STATUSNull())
            {
                return statusRow.CORE_STATUS;
            }

            // Zero means "no core status". GetStatus relies on this sentinel, so zero cannot be a
            // real core key.
            return decimal.Zero;
        }

        /// <summary>
        /// Returns the core status of the provided status key, and in case there is no core, then
        /// it returns the provided status
        /// </summary>
        /// <param name="statusKey">Status key to fetch its core.</param>
        /// <returns>Core status of the current status.</returns>
        public static decimal GetStatus(decimal statusKey)
        {
            decimal sTemp = GetCoreStatus(statusKey);
            if (sTemp != decimal.Zero)
            {
                return sTemp;
            }

            // For example, a status with core 5 returns 5, and a status with no core returns its
            // own key.
            return statusKey;
        }

        /// <summary>
        /// Get the current status name from the status key through the lookup table STATUS
        /// </summary>
        /// <param name="statusKey">Status key of the current case</param>
        /// <returns>Status string of the current study</returns>
        public static string GetStatusName(decimal statusKey)
        {
            StatusLookup statusTable = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow statusRow = statusTable.STATUS.FindBySTATUS_KEY(statusKey); 
            // An unknown key gives an empty name instead of throwing.
            if (statusRow != null)
            {
                return statusRow.NAME;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the key for the status
        /// </summary>
        /// <param name="statusName">Name of status which we want to find its key</param>
        /// <returns>key of the status</returns>
        public static decimal GetStatusKeyByStatusName(string statusName)
        {
            StatusLookup mds = new StatusLookup();
            mds = RISDataStore.getInstance().getLookupTable(mds.DataSetName) as StatusLookup;

            // Single quotes are doubled to escape them inside the DataTable filter expression, and
            // a null name is treated as empty. For example, O'Brien becomes 'O''Brien'.
            StatusLookup.STATUSRow[] rows = mds.STATUS.Select("NAME = '" + (statusName ?? string.Empty).Replace("'", "''") + "'") as StatusLookup.STATUSRow[];
            if (rows != null && rows.Length > 0)
            {
                // If several statuses share a name, the first row selected is used.
                return rows[0].STATUS_KEY;
            }
            else
            {
                // Minus one is returned when no status has this name.
                return decimal.MinusOne;
            }
        }
        #endregion

        #region DRAG LINKED

        /// <summary>
        /// Returns the drag link name of the current status
        /// </summary>
        /// <param name="decStatusKey">current status of the case, which is also the target during a drag</param>
        /// <returns>drag linked name of the target</returns>
        public static string GetDragLinkedByStatus(decimal decStatusKey)
        {
            StatusLookup mds = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow targetRow = mds.STATUS.FindBySTATUS_KEY(decStatusKey);

            // Both lookups assume the status exists and that its DRAG_LINKED value has a matching
            // row. Otherwise this throws NullReferenceException.
            StatusLookup.STATUS_DRAG_LINKEDRow parentRow1 = mds.STATUS_DRAG_LINKED.FindBySTATUS_DRAG_LINKED_KEY(targetRow.DRAG_LINKED);
            return parentRow1.NAME;
        }
        #endregion

        #region DRAGGED BEHAVIOR

        /// <summary>
        /// Get the dragged behavior of the current status
        /// </summary>
        /// <param name="decStatusKey">current status of the study being dragged</param>
        /// <returns>dragged behavior of the status</returns>
        public static string GetDraggedBehaviorByStatus(decimal decStatusKey)
        {
            StatusLookup mds = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow targetRow = mds.STATUS.FindBySTATUS_KEY(decStatusKey);

            // As above, a missing status or behavior row throws instead of returning an empty
            // string.
            StatusLookup.STATUS_DRAGGED_BEHAVIORRow parentRow1 = mds.STATUS_DRAGGED_BEHAVIOR.FindBySTATUS_DRAGGED_BEHAVIOR_KEY(targetRow.DRAGGED_BEHAVIOR);
            return parentRow1.NAME;
        }
        #endregion

        #region MISCELLANEOUS

        /// <summary>
        /// Checks to see if the link will be broken
        /// </summary>
        /// <param name="decCurrStatusKey">Current status of a case</param>
        /// <param name="decCandidateStatusKey">Status of a case when it is in drag mode.</param>
        /// <returns>whether the link will be broken or not</returns>
        public static bool LinkWillBeBrokenForStatuses(decimal decCurrStatusKey, decimal decCandidateStatusKey)
        {
            bool retVal = false;
            StatusLookup mds = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow currStatusRow = mds.STATUS.FindBySTATUS_KEY(decCurrStatusKey);
            StatusLookup.STATUSRow dragStatusRow = mds.STATUS.FindBySTATUS_KEY(decCandidateStatusKey);

            StatusLookup.STATUS_DRAG_LINKEDRow parentRow1 = mds.STATUS_DRAG_LINKED.FindBySTATUS_DRAG_LINKED_KEY(currStatusRow.DRAG_LINKED);
            StatusLookup.STATUS_DRAG_LINKEDRow parentRow2 = mds.STATUS_DRAG_LINKED.FindBySTATUS_DRAG_LINKED_KEY(dragStatusRow.DRAG_LINKED);
            StatusLookup.STATUS_DRAGGED_BEHAVIORRow parentRow3 = mds.STATUS_DRAGGED_BEHAVIOR.FindBySTATUS_DRAGGED_BEHAVIOR_KEY(currStatusRow.DRAGGED_BEHAVIOR);
            StatusLookup.STATUS_DRAGGED_BEHAVIORRow parentRow4 = mds.STATUS_DRAGGED_BEHAVIOR.FindBySTATUS_DRAGGED_BEHAVIOR_KEY(dragStatusRow.DRAGGED_BEHAVIOR);

            // The link breaks when either side is in CHANGE mode and the other side's dragged
            // behavior is one of the BREAK values. It also breaks when either side is UNLINK. The
            // CHANGE tests pair row 1 with row 4 and row 2 with row 3, so each crosses over to the
            // other status.
            if (parentRow1.NAME.Equals("CHANGE") &&
               (parentRow4.NAME.Equals("BREAK_WARN") || parentRow4.NAME.Equals("BREAK_NO_WARN")))
            {
                retVal = true;
            }
            else if (parentRow2.NAME.Equals("CHANGE") &&
                    (parentRow3.NAME.Equals("BREAK_WARN") || parentRow3.NAME.Equals("BREAK_NO_WARN")))
            {
                retVal = true;
            } 
            else if (parentRow1.NAME.Equals("UNLINK") || parentRow2.NAME.Equals("UNLINK"))
            {
                retVal = true;
            }

            return retVal;
        }

        /// <summary>
        /// Validates that a status change from some source status to some target status is a valid one, and if it is valid 
        /// it returns true, otherwise a pop up appears indicating the problem and it returns false
        /// </summary>
        /// <param name="sourceStatusKey">Status key of the current case.</param>
        /// <param name="targetStatusKey">Status key that we want to change to.</param>
        /// <returns>whether its fine to change to the target status or not</returns>
        public static bool IsThisStatusTransitionValid(decimal sourceStatusKey, decimal targetStatusKey)
        {
            StatusLookup mds = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow newStatusRow = mds.STATUS.FindBySTATUS_KEY(targetStatusKey);

            // The three signed statuses and the named statuses can never be the direct target. The
            // user is told why and false is returned.
            if (targetStatusKey == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey ||
                targetStatusKey == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey ||
                targetStatusKey == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey ||
                newStatusRow.NAME == "Wet Read" ||
                newStatusRow.NAME == "Reviewed" ||
                newStatusRow.NAME == "Rejected")
            {
                string err1 = GUIIntercept.ApplyTranslation("This operation is not permitted");
                string err2 = GUIIntercept.ApplyTranslation("change status to") + ": " + newStatusRow.NAME;
                string err3 = GUIIntercept.ApplyTranslation("Please contact your system administrator");
                string strMessage2 = err1 + "\n" + err2 + "\n" + err3;

                // The dialog result is not used. The check always fails at this point.
                DialogResult MessageBoxResult = MessageBoxCS.Show(strMessage2, "Vue RIS", MessageBoxButtons.OK, false);
                return false;
            }

            // A target whose core is one of the protected statuses is allowed only when the source
            // is that core itself, or shares that core.
            if (!newStatusRow.IsCORE_STATUSNull())
            {
                decimal coreKey = newStatusRow.CORE_STATUS;
                StatusLookup.STATUSRow coreRow = mds.STATUS.FindBySTATUS_KEY(coreKey);

                if (coreKey == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed1StatusKey ||
                    coreKey == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed2StatusKey ||
                    coreKey == ((SystemConfiguration)GUIConfiguration.getInstance()).Signed3StatusKey ||
                    coreRow.NAME == "Wet Read" ||
                    coreRow.NAME == "Reviewed" ||
                    coreRow.NAME == "Rejected")
                {
                    StatusLookup.STATUSRow sourceRow = mds.STATUS.FindBySTATUS_KEY(sourceStatusKey);
                    // A source with no core uses zero, so only a direct match with coreKey lets it
                    // through.
                    decimal currCore = sourceRow.IsCORE_STATUSNull() ? decimal.Zero : sourceRow.CORE_STATUS;
                    if (sourceStatusKey != coreKey && currCore != coreKey)
                    {
                        string err1 = GUIIntercept.ApplyTranslation("This operation is not permitted");
                        string err2 = GUIIntercept.ApplyTranslation("change status to") + " from " + sourceRow.NAME + " to " + newStatusRow.NAME;
                        string err3 = GUIIntercept.ApplyTranslation("Please contact your system administrator");

                        string strMessage = err1 + "\n" + err2 + "\n" + err3;

                        DialogResult MessageBoxResult = MessageBoxCS.Show(strMessage, "Vue RIS", MessageBoxButtons.OK, false);
                        return false;
                    }
                }                
            }
            return true;   
        }
        #endregion
        #region Linked Studies
        /// <summary>
        /// Check if some actions for linked studies should be executed
        /// </summary>
        /// <param name="ppsId">ppsId included in the selected reading worklist row</param>
        /// <param name="spsId">spsId included in the selected reading worklist row</param>
        /// <param name="targetStatusKey"> BLL-calculated status key of the reading workist row. It will be the target status key</param>
        /// <param name="linkedId">linkedId included in the selected reading worklist row</param>
        /// <returns>The status of the operation. If it returns false, then we stop the current operation (edit study, start reporting drag/drop, etc)</returns>
        public static bool LinkedStudiesOkToProceed(decimal ppsId, decimal spsId, decimal targetStatusKey, decimal linkedId)
        {
            // A study with no link ID, or with neither a PPS nor an SPS key to identify itself,
            // needs no linked-study check.
            if (linkedId == decimal.Zero)
            {
                return true;
            }

            if (ppsId == decimal.Zero && spsId == decimal.Zero)
            {
                return true;
            }

            StatusLookup mds = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");
            StatusLookup.STATUSRow targetStatusRow = mds.STATUS.FindBySTATUS_KEY(targetStatusKey);
            // The warning only applies when the target status is in CHANGE drag-link mode. Any
            // other mode proceeds without a query.
            StatusLookup.STATUS_DRAG_LINKEDRow targetDragLinkedRow = (StatusLookup.STATUS_DRAG_LINKEDRow)targetStatusRow.GetParentRow("DRAG_LINKED");

            // We must only check this if we are in "CHANGE" mode
            if (targetDragLinkedRow.NAME.Equals("CHANGE") == false)
            {
                return true;
            }

            string strMessage = GUIIntercept.ApplyTranslation("This study has linked studies. The status of some of them requires your attention.");
            bool return_value = true;

            DataSet linkedStudies = ((ServiceWse)RISDataStore.getInstance()).getLinkedStudiesByLinkedID(linkedId);

            // Each linked row is skipped when it is the study being evaluated, matched by PPS key
            // or SPS key. Rows with an empty link ID are also skipped.
            foreach (DataRow row in linkedStudies.Tables["SITE_WORKLIST"].Rows)
            {
                if (!row.IsNull("PPS_KEY") && ppsId != decimal.Zero && ppsId == (decimal)row["PPS_KEY"])
                {
                    // Skip the case we are evaluating
                    continue;
                }
                else if (!row.IsNull("SPS_ID") && spsId != decimal.Zero && spsId == (decimal)row["SPS_ID"])
                {
                    // Skip the case we are evaluating
                    continue;
                }
                else if (string.IsNullOrEmpty(row["LINKED_ID"].ToString()))
                {
                    continue;
                }

                decimal statusKey = (decimal)row["STATUS_KEY"];
                StatusLookup.STATUSRow statusRow = mds.STATUS.FindBySTATUS_KEY(statusKey);

                // If current status and new new status are the same (same task, e.g. editing reading-task priority from High to Normal),
                // do not show this message
                if (statusRow.STATUS_KEY == targetStatusKey)
                {
                    continue;
                }

                bool flag = false;
                string strMessage2 = "";
                StatusLookup.STATUS_DRAGGED_BEHAVIORRow draggedRow = (StatusLookup.STATUS_DRAGGED_BEHAVIORRow)statusRow.GetParentRow("DRAGGED_BEHAVIOR");

                // Only the ALLOW_WARN and BREAK_WARN behaviors add a line to the warning. Other
                // behaviors pass silently.
                if (draggedRow.NAME.Equals("ALLOW_WARN"))
                {
                    flag = true;
                    strMessage2 = "will change status to " + mds.STATUS.FindBySTATUS_KEY(targetStatusKey).NAME;
                }
                else if (draggedRow.NAME.Equals("BREAK_WARN"))
                {
                    flag = true;
                    strMessage2 = "will no longer be linked to this study";
                }

                // All flagged siblings are gathered into one message, so the user gets a single
                // prompt instead of one per study.
                if ((decimal)row["LINKED_ID"] == linkedId && flag)
                {
                    strMessage += "\n  " +
                                   GUIIntercept.ApplyTranslation("Requested Procedure: ") +
                                   row["REQUESTED_PROCEDURE_ID"] + " - " +
                                   row["PROCEDURE_DESCRIPTION"].ToString() + " - " +
                                   row["STATUS"].ToString() + " : " +
                                   GUIIntercept.ApplyTranslation(strMessage2);

                    return_value = false;
                }
            }

            if (return_value == false)
            {
                strMessage = strMessage + "\n\n" + GUIIntercept.ApplyTranslation("Press OK to proceed the opertaion or Cancel to abort");

                DateTime before = DateTime.Now;

                // OK lets the operation go ahead even though siblings were flagged. Only Cancel
                // stops it.
                DialogResult MessageBoxResult = MessageBoxCS.Show(strMessage, "Vue RIS", MessageBoxButtons.OKCancel, false);

                DateTime after = DateTime.Now;

                if (MessageBoxResult == DialogResult.Cancel)
                {
                    return false;
                }

                // Only dialogs that were confirmed with OK are timed and logged. A cancel returns
                // before this line.
                RISPerformanceLogManager.Log("Dialog - Linked Studies Notification", before, after);
            }

            return true;
        }

        /// <summary>
        /// Check if some actions for linked studies should be executed
        /// </summary>
        /// <param name="ppsId">ppsId included in the selected reading worklist row</param>
        /// <param name="spsId">spsId included in the selected reading worklist row</param>
        /// <param name="message">will contain the messagebox</param>
        /// <param name="linkedStudiesAccessionNumber">will contain the linked studies accession number</param>
        /// <param name="linkedId">linkedId included in the selected reading worklist row</param>
        /// <returns>The status of the operation. If it returns false, then we stop the current operation (edit study, start reporting drag/drop, etc)</returns>
        public static bool LinkedStudiesOkToProceed(decimal ppsId, decimal spsId, decimal linkedId, out string message, out List<string> linkedStudiesAccessionNumber)
        {
            // The out values are set first, so every early return leaves an empty message and an
            // empty list.
            message = string.Empty;
            linkedStudiesAccessionNumber = new List<string>();

            if (linkedId == decimal.Zero)
            {
                return true;
            }

            if (ppsId == decimal.Zero && spsId == decimal.Zero)
            {
                return true;
            }

            StatusLookup mds = (StatusLookup)RISDataStore.getInstance().getLookupTable("Status");

            message = GUIIntercept.ApplyTranslation("This study has linked studies. The status of some of them requires your attention.");
            bool return_value = true;

            DataSet linkedStudies = ((ServiceWse)RISDataStore.getInstance()).getLinkedStudiesByLinkedID(linkedId);
            // The accession list contains every linked row, including the study being evaluated
            // and rows that are skipped below.
            linkedStudiesAccessionNumber = linkedStudies.Tables["SITE_WORKLIST"].Rows.OfType<DataRow>().Select(row => row.Field<string>("PACS_SPS_ID")).ToList();

            foreach (DataRow row in linkedStudies.Tables["SITE_WORKLIST"].Rows)
            {
                if (!row.IsNull("PPS_KEY") && ppsId != decimal.Zero && ppsId == (decimal)row["PPS_KEY"])
                {
                    // Skip the case we are evaluating
                    continue;
                }

                if (!row.IsNull("SPS_ID") && spsId != decimal.Zero && spsId == (decimal)row["SPS_ID"])
                {
                    // Skip the case we are evaluating
                    continue;
                }

                if (string.IsNullOrEmpty(row["LINKED_ID"].ToString()))
                {
                    continue;
                }

                decimal statusKey = (decimal)row["STATUS_KEY"];
                StatusLookup.STATUSRow statusRow = mds.STATUS.FindBySTATUS_KEY(statusKey);

                bool flag = false;
                string strMessage2 = string.Empty;
                StatusLookup.STATUS_DRAGGED_BEHAVIORRow draggedRow = (StatusLookup.STATUS_DRAGGED_BEHAVIORRow)statusRow.GetParentRow("DRAGGED_BEHAVIOR");

                // Unlike the overload above, this one has no target-status check and no
                // CHANGE-mode check. Every warning behavior marks a sibling as not ready.
                if (draggedRow.NAME.Equals("ALLOW_WARN") || draggedRow.NAME.Equals("BREAK_WARN"))
                {
                    strMessage2 = "is not ready yet for reporting";
                    flag = true;
                }

                if ((decimal)row["LINKED_ID"] == linkedId && flag)
                {
                    message += "\n  " +
                                   GUIIntercept.ApplyTranslation("Accession #: ") +
                                   row["PACS_SPS_ID"] + " - " +
                                   row["PROCEDURE_DESCRIPTION"].ToString() + " - " +
                                   row["STATUS"].ToString() + " : " +
                                   GUIIntercept.ApplyTranslation(strMessage2);
                    return_value = false;
                }
            }

            // Nothing is shown here. The caller gets the message, and a failing result tells it to
            // stop. External reporting users are also told they can only save a draft.
            if (!return_value)
            {
                if (ReportingModeHelper.ExternalReportingUser())
                {
                    message = message + "\n\n" + GUIIntercept.ApplyTranslation("In this case, you can only save your report as draft (signing the report will not be possible).");
                }
            }
            else
            {
                // The message is cleared on success, so a non-empty message always goes with a
                // false result.
                message = string.Empty;
            }

            return return_value;
        }
        #endregion
    }
}
