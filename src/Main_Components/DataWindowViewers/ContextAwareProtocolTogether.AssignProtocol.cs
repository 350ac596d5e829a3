/*
 * Handles the protocol-assignment part of a form that edits several studies at once. It works with
 * a study grid (ugProtocolList) that has checkbox and hold columns, and a protocol grid
 * (ugProtocols) where a single protocol is checked. Cell edits re-filter the grids and re-evaluate
 * the Assign All, Assign Selected and Change Existing Protocol buttons. Assigning first breaks
 * existing protocol-ID links, then writes the protocol onto each study's current-protocol row and
 * its PPS or SPS row, copies shared fields from the current context and clears a not-required
 * status. Each study's data is the RISContext in CurrentContexts whose SPSID matches the row's
 * SPS_ID.
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinTabControl;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Helpers;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Microsoft.Practices.CompositeUI;
using Owf.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareProtocolTogether : ContextAwareForm
    {
        #region Assign Protocol Region
        /// <summary>
        /// Each change is timed with Environment.TickCount, and the elapsed milliseconds are logged
        /// from the finally block. The timing entry is written even when the handler throws.
        /// </summary>
        private void UgProtocolList_AfterCellUpdate(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("UgProtocolList_AfterCellUpdate started ,0"); }
            try
            {
                // Handling "Selectecd" column
                if (e.Cell.Column.Key.Equals(CheckedColumn)) 
                {                 
                    // A change to the study selection affects which protocols fit the studies and
                    // which buttons apply, so all three refreshes run on every toggle.
                    this.FilterProtocolGridByStudiesAndLocation();
                    this.EnableOrDisableAssignButtons();
                    this.EnableDisableChangeExistingProtocolButton();
                }
                // Handling "Hold" column
                else if (e.Cell.Column.Key.Equals(ProtocolHoldColumn))
                {
                    // Every row is re-applied, not only the edited one. UpdateHoldStatusByRow
                    // writes a row's state only when it is held or when its status equals the hold
                    // key, so unheld rows with another status are left as they are.
                    foreach (UltraGridRow ugr in this.ugProtocolList.Rows)
                    {
                        UpdateHoldStatusByRow(ugr);
                    }
                }
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("UgProtocolList_AfterCellUpdate ended ," + (etime - stime)); }
            }
        }

        /// <summary>
        /// Moves one study's Hold checkbox into its data. When checked, the hold status key goes
        /// onto the PPS row if the study has a PPS, otherwise onto the SPS row, and the status
        /// description is shown in the grid. When unchecked, the status is cleared only if it
        /// currently equals the hold key.
        /// </summary>
        private void UpdateHoldStatusByRow(UltraGridRow ugr)
        {
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("UpdateHoldStatusByRow started ,0"); }
            try
            {
                decimal dSpsId = (decimal) ugr.Cells["SPS_ID"].Value;
                // The grid row is tied to its study context through SPS_ID.
                RISContext relevantContext = this.CurrentContexts.Find(context => context.SPSID.Equals(dSpsId));
                // The hold status key comes from the GUI configuration as text or a number and is
                // converted to decimal so it can be compared with PROTOCOL_STATUS_KEY.
                decimal dHoldStatusKey = Convert.ToDecimal(GUIConfiguration.getInstance().HoldStatusKey);
                // the user has checked the "hold" checkbox of the study
                if ((bool)ugr.Cells[ProtocolHoldColumn].Value)
                {
                    // A positive PPSKEY means the study has a performed step, and the status is
                    // kept there. Otherwise it goes on the scheduled step.
                    if (relevantContext.PPSKEY > 0)
                    {
                        relevantContext.DSC.ppsDetail.PPS[0].PROTOCOL_STATUS_KEY = dHoldStatusKey;
                    }
                    else
                    {
                        relevantContext.DSC.spsDetail.SPS[0].PROTOCOL_STATUS_KEY = dHoldStatusKey;
                    }

                    Protocol protocolDS = new Protocol();
                    protocolDS = (Protocol)RISDataStore.getInstance().getLookupTable(protocolDS.DataSetName);
                    // The Protocol lookup table turns the hold key into the description that is
                    // shown in the status column.
                    string description = protocolDS.PROTOCOL_STATUS.FindByPROTOCOL_STATUS_KEY(dHoldStatusKey).DESCRIPTION;
                    ugr.Cells[ProtocolStatusColumn].SetValue(description, false);
                }
                else
                {
                    // PPS is checked first. If the PPS status is not the hold key, the SPS status
                    // is tested next, even for a study that has a PPS. A status other than hold,
                    // such as one set by an assignment, is left untouched.
                    if (relevantContext.PPSKEY > 0 && !relevantContext.DSC.ppsDetail.PPS[0].IsPROTOCOL_STATUS_KEYNull() 
                       && relevantContext.DSC.ppsDetail.PPS[0].PROTOCOL_STATUS_KEY == dHoldStatusKey)
                    {
                        relevantContext.DSC.ppsDetail.PPS[0].SetPROTOCOL_STATUS_KEYNull();
                        ugr.Cells[ProtocolStatusColumn].SetValue(DBNull.Value, false);
                    }
                    else if (!relevantContext.DSC.spsDetail.SPS[0].IsPROTOCOL_STATUS_KEYNull() 
                             && relevantContext.DSC.spsDetail.SPS[0].PROTOCOL_STATUS_KEY == dHoldStatusKey)
                    {
                        relevantContext.DSC.spsDetail.SPS[0].SetPROTOCOL_STATUS_KEYNull();
                        ugr.Cells[ProtocolStatusColumn].SetValue(DBNull.Value, false);
                    }
                }
                // Both data-window containers are marked changed on every call, whether or not a
                // value moved, so the screen treats the hold edit as unsaved work.
                this.contextAwareDWContainer1.SetHasChanges(true);
                this.contextAwareDWContainer2.SetHasChanges(true);
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("UpdateHoldStatusByRow ended ," + (etime - stime)); }
            }
        }
        
        /// <summary>
        /// Makes the protocol grid's checkbox column act like a radio group. When a row is checked,
        /// every other row is unchecked, so at most one protocol is selected.
        /// </summary>
        private void ugProtocols_CellChange(object sender, Infragistics.Win.UltraWinGrid.CellEventArgs e)
        {
            // During CellChange the edit is not yet committed to Value, so the cell's Text is read
            // to see the new state.
            if (e.Cell.Text == "True")
            {
                foreach (UltraGridRow row in this.ugProtocols.Rows)
                {
                    if (row.Index != e.Cell.Row.Index)
                    {
                        row.Cells[e.Cell.Column].Value = false;
                        // Update commits the unchecked value of each other row at once, so a later
                        // Value read finds only one true cell.
                        row.Update();
                    }
                }
            }
            // The buttons are re-evaluated after both checking and unchecking, because an
            // unchecked protocol must disable assignment.
            this.EnableOrDisableAssignButtons();
        }

        /// <summary>
        /// Sets the Assign buttons from how many studies are checked and whether a protocol is
        /// checked. Both buttons also need every context's data loaded (mbAllDSCsRetrieved) and a
        /// form that is not read-only.
        /// </summary>
        private void EnableOrDisableAssignButtons()
        {
            // Text is compared with "True" instead of casting Value, so an edit still in progress
            // is already counted.
            List<UltraGridRow> selectedStudies = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().FindAll(row => row.Cells[CheckedColumn].Text == "True");
            UltraGridRow protocolRow = ugProtocols.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().Find(row => row.Cells[CheckedColumn].Text == "True");

            // Example with 4 studies and a protocol checked: 0 or 4 checked studies enable Assign
            // All. 4 also enables Assign Selected, and 2 disables Assign All but enables Assign
            // Selected.
            if ((selectedStudies.Count == this.CurrentContexts.Count || selectedStudies.Count == 0) && protocolRow != null && mbAllDSCsRetrieved && !ReadOnly)
            {
                this.btnAssignAll.Enabled = true;

                if (selectedStudies.Count == this.CurrentContexts.Count)
                {
                    this.btnAssignSelected.Enabled = true;
                }
            }
            else
            {
                this.btnAssignAll.Enabled = false;

                // A partial selection can only go through Assign Selected, which needs at least
                // one study checked and a protocol chosen.
                if (selectedStudies.Count > 0 && protocolRow != null && mbAllDSCsRetrieved && !ReadOnly)
                {
                    this.btnAssignSelected.Enabled = true;
                }
                else
                {
                    this.btnAssignSelected.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Change Existing Protocol is enabled only on an editable form with at least one checked
        /// study. The two helper checks on the checked SPS_IDs must also pass.
        /// </summary>
        public void EnableDisableChangeExistingProtocolButton()
        {
            List<UltraGridRow> selectedStudies = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().FindAll(row => (bool)row.Cells[CheckedColumn].Value);
            List<decimal> selectedSPSIDs = selectedStudies.Cast<UltraGridRow>().Select(row => (decimal)row.Cells["SPS_ID"].Value).ToList();

            // All four conditions are joined with &&, so the helper checks run only after a
            // checked study is found.
            btnChangeExistingProtocol.Enabled = !ReadOnly && selectedStudies.Count > 0 && !AreAnyStudiesChanged(selectedSPSIDs)
                                                && AreStudiesWithProtocolHistory(selectedSPSIDs);
        }

        /// <summary>
        /// Assign All applies the checked protocol to every study row, whether or not its checkbox
        /// is set.
        /// </summary>
        private void btnAssignAll_Click(object sender, EventArgs e)
        {
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("btnAssignAll_Click started ,0"); }
            try
            {
                UltraGridRow selectedProtocol = this.ugProtocols.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().Find(row => (bool)row.Cells[CheckedColumn].Value);
                // Every non-group-by row is taken, with no filter on the checkbox column.
                List<UltraGridRow> selectedStudies = ugProtocolList.Rows.GetAllNonGroupByRows().ToList();
                string reason = "Some of the studies already have protocol information, please provide a reason for change:";
                List<decimal> studiesSPSIDs = selectedStudies.Cast<UltraGridRow>().Select(row => (decimal)row.Cells["SPS_ID"].Value).ToList();
                // The reason dialog appears only when the helper reports that some study needs a
                // change reason. If the user does not confirm it with OK, nothing is assigned.
                if (AreAnyStudiesNeedProtocolChangeReason(studiesSPSIDs))
                {
                    if (ReasonForProtocolChangeOnSelectedStudies(selectedStudies, reason) == DialogResult.OK)
                        AssignProtocolsToStudies(selectedProtocol, selectedStudies);
                }
                else
                    AssignProtocolsToStudies(selectedProtocol, selectedStudies);
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("btnAssignAll_Click ended ," + (etime - stime)); }
            }
        }

        /// <summary>
        /// Assigns the checked protocol to the checked studies only. The study open in the current
        /// context must be among them.
        /// </summary>
        private void btnAssignSelected_Click(object sender, EventArgs e)
        {
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("btnAssignSelected_Click started ,0"); }
            try
            {
                UltraGridRow selectedProtocol = this.ugProtocols.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().Find(row => (bool)row.Cells[CheckedColumn].Value);
                List<UltraGridRow> selectedStudies = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().FindAll(row => (bool)row.Cells[CheckedColumn].Value);
                string reason = "Some of the selected studies already have protocol information, please provide a reason for change:";
                // If the current active study is not checked, the user is told and nothing is
                // changed.
                if (!IsActiveStudySelected(selectedStudies))
                {
                    MessageBoxCS.Show("Please select the current active study.");
                    return;
                }
                // The checked rows' SPS_IDs decide whether a change reason must be asked before
                // assigning.
                List<decimal> selectedStudiesSPSIDs = selectedStudies.Cast<UltraGridRow>().Select(row => (decimal)row.Cells["SPS_ID"].Value).ToList();
                if (AreAnyStudiesNeedProtocolChangeReason(selectedStudiesSPSIDs))
                {
                    if (ReasonForProtocolChangeOnSelectedStudies(selectedStudies, reason) == DialogResult.OK)
                        AssignProtocolsToStudies(selectedProtocol, selectedStudies);
                }
                else
                    AssignProtocolsToStudies(selectedProtocol, selectedStudies);
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("btnAssignSelected_Click ended ," + (etime - stime)); }
            }
        }

        /// <summary>
        /// Returns true when any given row's SPS_ID equals the current context's SPSID. An empty
        /// list returns false.
        /// </summary>
        private bool IsActiveStudySelected(List<UltraGridRow> selectedStudies)
        {
            bool isSelected = false;
            foreach (UltraGridRow row in selectedStudies)
            {
                decimal dRowSPSID = (decimal) row.Cells["SPS_ID"].Value;
                // The loop does not stop at a match, but the result is the same, because
                // isSelected is never reset to false.
                if (CurrentContext.SPSID == dRowSPSID) isSelected = true;
            }
            return isSelected;
        }
    

        /// <summary>
        /// Writes one protocol onto several studies. Links are broken first, so the old
        /// PROTOCOL_IDs no longer tie these studies to others. Then each study's current-protocol
        /// row, its PPS or SPS protocol key and its copied fields are updated. The grids are
        /// refreshed afterwards.
        /// </summary>
        private void AssignProtocolsToStudies(UltraGridRow selectedProtocol, List<UltraGridRow> selectedStudies)
        {
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("AssignProtocolsToStudies started for " + RISName + "; Selected studies count = " + selectedStudies.Count + "; selected protocol key = " + selectedProtocol.Cells["PROTOCOL_KEY"].Value.ToString() + ",0"); }

            try
            {
                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug($"AssignProtocolsToStudies started. selectedStudies.Count = {selectedStudies.Count},selected protocol key = {selectedProtocol.Cells["PROTOCOL_KEY"].Value.ToString()}");
                bool bIsAtLeastOneProtocolSelected = false;

                // Getting the selected protocol's details from the selected row in the protocol grid
                decimal dProtocolKeyFromSelectedRow = (decimal) selectedProtocol.Cells["PROTOCOL_KEY"].Value;
                decimal? dProtocolIDFromSelectedRow = null;
                // Only a group shares a new protocol ID. For 3 studies, all three get the same
                // NextProtocolID and become linked. A single study gets null, so it ends up with
                // no PROTOCOL_ID link.
                if (selectedStudies.Count > 1)
                {
                    // Taking the next protocol id from the protocol grid, shared by all the selected studies
                    dProtocolIDFromSelectedRow = NextProtocolID;
                }

                // Taking care about breaking the relationships between the currnet protocols of the selected study and other studies
                BreakProtocolLinks(selectedStudies.Cast<UltraGridRow>().Select(row => (decimal)row.Cells["SPS_ID"].Value).ToList());

                // Changing the protocol stuff according to the selected row in the protocol grid.
                foreach (UltraGridRow row in selectedStudies)
                {
                    // Each grid row is mapped to its context by SPS_ID. The protocol data of that
                    // context is the data that gets changed.
                    decimal dRowSPSID = (decimal) row.Cells["SPS_ID"].Value;
                    RISContext relevantContext = this.CurrentContexts.Find(context => context.SPSID.Equals(dRowSPSID));
                    // Studies whose protocol detail is not loaded are skipped without notice and
                    // do not count as assigned.
                    if (relevantContext.DSC.protocolDetail != null)
                    {
                        ValidateCurrentProtocolRowsData(relevantContext);
                        // An existing current-protocol row is reused. Otherwise a new row is
                        // filled by SetNewProtocolData before it is added, so it joins the table
                        // with its values already set.
                        if (relevantContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0)
                        {
                            ProtocolDetail.CURRENT_PROTOCOL_DATARow protRow = relevantContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0];
                            SetNewProtocolData(protRow, relevantContext, dProtocolKeyFromSelectedRow, dProtocolIDFromSelectedRow);
                        }
                        else
                        {
                            ProtocolDetail.CURRENT_PROTOCOL_DATARow protRow = relevantContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.NewCURRENT_PROTOCOL_DATARow();
                            SetNewProtocolData(protRow,relevantContext,dProtocolKeyFromSelectedRow, dProtocolIDFromSelectedRow);
                            relevantContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.AddCURRENT_PROTOCOL_DATARow(protRow);
                        }
                        // The protocol key goes on the same level as the status: the PPS row when
                        // PPSKEY is positive, otherwise the SPS row.
                        if (relevantContext.PPSKEY > 0)
                        {
                            relevantContext.DSC.ppsDetail.PPS[0].PROTOCOL_KEY = dProtocolKeyFromSelectedRow;
                        }
                        else
                        {
                            relevantContext.DSC.spsDetail.SPS[0].PROTOCOL_KEY = dProtocolKeyFromSelectedRow;
                        }

                        // Copy to all other studies
                        if (!ReferenceEquals(CurrentContext, relevantContext))
                        {
                            // Other studies take their instructions, report text and protocol data
                            // fields from the current context. The current context is never copied
                            // onto itself.
                            CopyProtocolDataFromTheCurrentContext(CurrentContext, relevantContext);
                        }
   

                        // Remove "Protocol not required" Round trip status if exists
                        RemoveNotRequiredStatusIfExists(relevantContext);
                        // The flag is set only for studies that were actually changed, and it
                        // controls whether the containers are marked changed.
                        bIsAtLeastOneProtocolSelected = true;
                    }
                }
                // Both containers are refreshed even when no study changed.
                contextAwareDWContainer1.mDWCC.RefreshData();
                contextAwareDWContainer2.mDWCC.RefreshData();
                if (bIsAtLeastOneProtocolSelected)
                {
                    this.contextAwareDWContainer1.SetHasChanges(true);
                    this.contextAwareDWContainer2.SetHasChanges(true);
                }
                // The link flags, protocol column and status column are refreshed after the data
                // change, so the grid shows the new keys, IDs and cleared statuses.
                RefreshLinkFlags();
                RefreshProtocolColumn();
                RefreshProtocolStatusColumn();

                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug("AssignProtocolsToStudies ended.");
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("AssignProtocolsToStudies ended," + (etime - stime)); }
            }
        }

        /// <summary>
        /// Copies ADDITIONAL_INSTRUCTIONS, ADDITIONAL_REPORT_TEXT and every site-defined protocol
        /// data column from the source's first current-protocol row into the target's first row.
        /// The target must already have a current-protocol row, and AssignProtocolsToStudies makes
        /// sure of this before calling.
        /// </summary>
        private void CopyProtocolDataFromTheCurrentContext(RISContext currentContext, RISContext contextToCopyIntoIt)
        {
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("CopyProtocolDataFromTheCurrentContext started ,0"); }

            try
            {
                // When the source has no protocol detail or no current-protocol row, nothing is
                // copied.
                if (currentContext.DSC.protocolDetail != null && currentContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0)
                {
                    // Column names are taken from the typed table, so the same name is used for
                    // the source and target rows.
                    string dIncColName = contextToCopyIntoIt.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.ADDITIONAL_INSTRUCTIONSColumn.ColumnName;
                    string dARTColmunName = contextToCopyIntoIt.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.ADDITIONAL_REPORT_TEXTColumn.ColumnName;
                    contextToCopyIntoIt.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0][dIncColName] = currentContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0][dIncColName];
                    contextToCopyIntoIt.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0][dARTColmunName] = currentContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0][dARTColmunName];

                    // Copy the protocol data fields
                    foreach (DataRow row in mSiteProtocolDataTableDetail.MetaData.Rows)
                    {
                        string colName = row[mSiteProtocolDataTableDetail.MetaData.ColumnNameColumn].ToString();
                        // PROTOCOL_DATA_KEY is skipped, so the target row keeps its own key and
                        // only the data values are shared.
                        if (colName.Equals("PROTOCOL_DATA_KEY")) continue;

                        // The site metadata table lists the names of the protocol data columns, so
                        // one loop copies whatever fields the site defines.
                        contextToCopyIntoIt.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0][colName] = currentContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0][colName];
                    }
                }
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("CopyProtocolDataFromTheCurrentContext ended , " + (etime - stime)); }
            }
        }

        /// <summary>
        /// Once a protocol is assigned, the "Protocol not required" status no longer applies, so it
        /// is cleared at the PPS level if present there, otherwise at the SPS level.
        /// </summary>
        private void RemoveNotRequiredStatusIfExists(RISContext relevantContext)
        {
            if (cafLogger.IsDebugEnabled)
                cafLogger.Debug("RemoveNotRequiredStatusIfExists started.");
            // The configured key is converted to decimal so it can be compared with
            // PROTOCOL_STATUS_KEY.
            decimal dNotRequiredStatusKey = Convert.ToDecimal(GUIConfiguration.getInstance().NotRequiredStatusKey);
            if (cafLogger.IsDebugEnabled)
                cafLogger.Debug($"dNotRequiredStatusKey =  {dNotRequiredStatusKey}");

            // This is an else-if, so a not-required status on the PPS is cleared and any such
            // status on the SPS stays. A study with no PPS rows falls through to the SPS check.
            if (relevantContext.DSC.ppsDetail.PPS.Count > 0 && !relevantContext.DSC.ppsDetail.PPS[0].IsPROTOCOL_STATUS_KEYNull() 
                && relevantContext.DSC.ppsDetail.PPS[0].PROTOCOL_STATUS_KEY == dNotRequiredStatusKey)
            {
                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug("setting PROTOCOL_STATUS_KEY to NULL for PPS level study.");
                relevantContext.DSC.ppsDetail.PPS[0].SetPROTOCOL_STATUS_KEYNull();
            }
            else if (relevantContext.DSC.spsDetail.SPS.Rows.Count > 0 && !relevantContext.DSC.spsDetail.SPS[0].IsPROTOCOL_STATUS_KEYNull() 
                     && relevantContext.DSC.spsDetail.SPS[0].PROTOCOL_STATUS_KEY == dNotRequiredStatusKey)
            {
                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug("setting PROTOCOL_STATUS_KEY to NULL for SPS level study.");
                relevantContext.DSC.spsDetail.SPS[0].SetPROTOCOL_STATUS_KEYNull();
            }
        }

        /// <summary>
        /// This method was added because of the needed behavior of "Assign to all" and "Change Existing Protocol" –
        /// when linking studies to a specific protocol, the "selected protocol rule" breaks and therefore PROTOCOL_ID
        /// column needs to be cleared from the not selected studies that has this specific protocol id.
        /// So this method clears PROTOCOL_ID column from the studies that have this specific protocol id
        /// </summary>
        /// <param name="selectedStudies"> A list of spsIDs of the selected studies to assign</param>
        private void BreakProtocolLinks(List<decimal> selectedStudies)
        {
            // Example: studies A, B and C share PROTOCOL_ID 7, and A and B are assigned. A and B
            // lose 7 in the data and the grid. C is then the only study left with 7, so C loses it
            // too. If D also had 7, C and D would keep their link.
            int stime = Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            { perfLogger.Info("BreakProtocolLinks started ,0"); }
            try
            {
                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug($"BreakProtocolLinks started. selectedStudies = {string.Join(",", selectedStudies)}");
                // The distinct PROTOCOL_IDs held by the selected studies are collected before any
                // of them is nulled. After nulling, these groups could no longer be found.
                List<decimal> distinctProtocolIDs = CurrentContexts.Cast<RISContext>().Where(context => context.DSC.protocolDetail != null && (context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0) && selectedStudies.Contains(context.SPSID) && !context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsPROTOCOL_IDNull()).Select(context => context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].PROTOCOL_ID).Distinct().ToList();

                if (cafLogger.IsDebugEnabled)
                    cafLogger.Debug($" distinctProtocolIDs = {string.Join(",", distinctProtocolIDs)}");
                // Running over the selected spsIDs and NULLing their PROTOCOL_ID fields whether in DSC instance and also in the grid itself.
                foreach (decimal spsID in selectedStudies)
                {
                    RISContext relevantContext = this.CurrentContexts.Find(context => context.SPSID.Equals(spsID));

                    // A selected SPS_ID with no context stops the assignment with an exception
                    // before any later study is changed. Studies handled earlier in the loop stay
                    // changed.
                    if (relevantContext == null)
                    {
                        if (cafLogger.IsErrorEnabled)
                            cafLogger.Error($"Error while trying to find the context of SPSID = {spsID}");
                        throw new Exception($"Error while trying to find the context of SPSID = {spsID}");
                    }

                    if (relevantContext.DSC.protocolDetail != null && relevantContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0)
                    {
                        if (cafLogger.IsDebugEnabled)
                            cafLogger.Debug($"Setting DBNULL into PROTOCOL_ID field for SPSID = {relevantContext.SPSID} in ProtocolDetail and in the ProtocolList grid started.");
                        // The ID is cleared both in the data row and in the grid cell, so the grid
                        // matches the data without a refresh.
                        relevantContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].SetPROTOCOL_IDNull();
                        GetStudyGridRowBySPSKey(relevantContext.SPSID).Cells["PROTOCOL_ID"].SetValue(DBNull.Value, false);
                        if (cafLogger.IsDebugEnabled)
                            cafLogger.Debug($"Setting DBNULL into PROTOCOL_ID field for SPSID = {relevantContext.SPSID} in ProtocolDetail and in the ProtocolList grid ended.");
                    }
                }

          
                // Running over all the protocols of the selected studies and NULLing their PROTOCOL_ID fields whether in DSC instance and also in the grid itself.
                // This is done when there are other non-selected studies with the same protocol_id.
                foreach(decimal protocolID in distinctProtocolIDs)
                {
                    // For each collected ID, the studies outside the selection that still hold it
                    // are counted. Only these studies can be left as a one-member group.
                    IEnumerable<RISContext> nonSelectedRowsContexts = CurrentContexts.Cast<RISContext>().Where(context => context.DSC.protocolDetail != null && (context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0) && !selectedStudies.Contains(context.SPSID) && !context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsPROTOCOL_IDNull() && context.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].PROTOCOL_ID == protocolID);
                    if (cafLogger.IsDebugEnabled)
                        cafLogger.Debug($"nonSelectedRowsContexts.Count = {nonSelectedRowsContexts.Count()}");
                    // If after all the changes we've just made, there is only one study that has this protocol_id, we need to do the "protocol relationships breaking for this case too.
                    if (nonSelectedRowsContexts.Count() == 1)
                    {
                        // Count is exactly 1 here, so this single remaining study is the only one
                        // whose link is removed.
                        decimal dSpsID =  nonSelectedRowsContexts.ElementAt(0).SPSID;
                        if (cafLogger.IsDebugEnabled)
                            cafLogger.Debug($"Nullifying the PROTOCOL_ID of nonSelectedRowsContexts.ElementAt(0).SPSID = {dSpsID}");
                        nonSelectedRowsContexts.ElementAt(0).DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].SetPROTOCOL_IDNull();
                        UltraGridRow relevantRow = GetStudyGridRowBySPSKey(dSpsID);
                        // The grid row may be missing, for example when it is filtered out. The
                        // data is still cleared, and only the grid update is skipped.
                        if (relevantRow != null)
                        {
                            relevantRow.Cells["PROTOCOL_ID"].SetValue(DBNull.Value, false);
                        }
                    }
                }
            }
            finally
            {
                int etime = Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                { perfLogger.Info("BreakProtocolLinks ended ," + (etime - stime)); }
            }
        }

        /// <summary>
        /// Sets a current-protocol row's protocol key and protocoling organisation structure. It
        /// also sets PROTOCOL_ID, or clears it when protocolID is null, and mirrors the ID into the
        /// study's grid row when that row exists.
        /// </summary>
        private void ChangeProtocolRow(ProtocolDetail.CURRENT_PROTOCOL_DATARow protRow, RISContext relevantContext, decimal protocolKey, decimal? protocolID)
        {
            protRow.PROTOCOL_KEY = protocolKey;
            // The organisation structure is always the one selected on the form,
            // mSelectedProtocolingOrgStructure, whatever the row held before.
            protRow.PROTOCOL_ORG_STRUCTURE_KEY = mSelectedProtocolingOrgStructure;

            UltraGridRow row = GetStudyGridRowBySPSKey(relevantContext.SPSID);
            // A null protocolID means the study is not linked, so the ID is cleared in both the
            // data row and the grid cell.
            if (protocolID != null)
            {
                protRow.PROTOCOL_ID = protocolID.Value;
                if (row != null)
                {
                    row.Cells["PROTOCOL_ID"].SetValue(protocolID.Value, false);
                }
            }
            else
            {
                protRow.SetPROTOCOL_IDNull();
                if (row != null)
                {
                    row.Cells["PROTOCOL_ID"].SetValue(DBNull.Value, false);
                }
            }
        }

        #endregion

    } // Class Ends
} // NameSpace Ends
