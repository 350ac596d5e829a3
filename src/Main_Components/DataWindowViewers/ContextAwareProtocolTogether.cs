/*
 * Drives the protocol-multiple-studies form, where one protocol list grid holds a row per study
 * keyed by SPS_ID, and a protocols grid offers protocols to assign. Loading sets up the protocols
 * grid messages, docking panes, patient banner, button states, tooltips and keyboard shortcuts.
 * Initializing the list grid's layout adds unbound columns and the "Remove from Protocol List"
 * context menu item, which leads to RemoveStudyFromForm. That method may clear protocol data or
 * drop contexts from mContexts and dictDataSetContainer, then deletes grid rows and moves the
 * current context if it was removed. EnableRemoveStudy is rerun after changes so the menu item's
 * enabled state follows the list's contents.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.RISShortcuts;
using Velneto.LandeTor.UI.Utils;
using System.Diagnostics;
using System.Linq;
using System.Management.Instrumentation;
using log4net;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.UI.Main_Components.WorkItems;
using Infragistics.Win.Misc;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    public partial class ContextAwareProtocolTogether : ContextAwareForm
    {
        /// <summary>
        /// Runs once when the form loads; the elapsed-time log sits in finally so a duration is
        /// written even when a step throws.
        /// </summary>
        private void ContextAwareProtocolTogether_Load(object sender, EventArgs e)
        {
            // TickCount is in milliseconds, so a start of 1000 and an end of 1250 logs 250.
            int ticks = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info("ContextAwareProtocolTogether_Load started ,0");
            }
            try
            {
                if (ReadOnly)
                {
                    SetReadOnlyProtocolControls();
                }

                // Both the no-data-source case and the bound-but-empty case show the same
                // translated message.
                ugProtocols.DisplayLayout.NoDataSourceMessageEnabled = Infragistics.Win.DefaultableBoolean.True;
                ugProtocols.DisplayLayout.NoDataSourceMessageText = GUIIntercept.ApplyTranslation("No Protocols can be found for the selected studies and organization");
                ugProtocols.DisplayLayout.Override.NoRowsInDataSourceMessageEnabled = Infragistics.Win.DefaultableBoolean.True;
                ugProtocols.DisplayLayout.Override.NoRowsInDataSourceMessageText = GUIIntercept.ApplyTranslation("No Protocols can be found for the selected studies and organization");

                TranslateDockingPanes();

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("The used default org structure is {0}", mSelectedProtocolingOrgStructure);
                }

                bool patientIdentificationDataWindowEnabled
                    = GUIConfiguration.getInstance().UsePatientIdentificationDataWindow;
                bool showPatientBanner = GUIConfiguration.getInstance().ShowPatientBannerInProtocolMultipleStudiesWindow;

                // The patient identification pane stays open only when both settings are true; if
                // either is false it is closed.
                if (!showPatientBanner || !patientIdentificationDataWindowEnabled)
                {
                    ultraDockManager1.ControlPanes["PatientIdentification"].Close();
                }
                else if (patientIdentificationDataWindowEnabled)
                {
                    ultraDockManager1.ControlPanes["PatientIdentification"].Show();
                }

                // Assign to Selected starts disabled until studies are checked.
                this.btnAssignSelected.Enabled = false;

                // EnableRemoveStudy casts ugProtocolList.DataSource to DataTable, so the list grid
                // must already be bound when the form loads.
                EnableRemoveStudy();

                GenerateToolTips();

                // PR ZX546164 - Make a copy of protocol DW's data set table details to avoid repeated additions of studies'
                // protocol data during Cancel and Remove opeartions in Edit on Context Change scenario
                mSiteProtocolDataTableDetail =
                    (SiteTableDetails)RISDataStore.getInstance().getSiteTableDetailsObj("PROTOCOL_DATA").Copy();

                // Runs after the table details copy above is taken.
                EnableDisableChangeExistingProtocolButton();

                #region "Keyboard Shortcuts"

                BuildShortcutsDictionary();

                #endregion
            }
            finally
            {
                int newticks = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info(string.Format("ContextAwareProtocolTogether_Load ended ,{0}", (newticks - ticks)));
                }
            }

        }

        /// <summary>
        /// Maps each shortcut action to the control that handles it. The four patient-history pane
        /// actions share mPatientHistoryControl, and the study and arrived panes share the DW
        /// container. The dictionary indexer overwrites an existing key instead of throwing, so
        /// calling this again is harmless. The RemoveFromProtocolList entry is added separately
        /// when the list grid's menu is built.
        /// </summary>
        private void BuildShortcutsDictionary()
        {
            //Need to handle the shortcut events for all UI controls on the page

            //Dock Panes
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHidePatientPane] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHideReasonPane] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHideAllergiesPane] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHideAlertsPane] = mPatientHistoryControl;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHidePrintPane] = ultraDockManager1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHideStudyPane] = contextAwareDWContainer1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ShowHideArrivedPane] = contextAwareDWContainer1;

            //Buttons
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Previous] = btnPrevious;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Next] = btnNext;

            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Cancel] = this.cancel1;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Ok] = this.ok1;

            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ReviewedComplete] = this.btnReviewed;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.ReviewedNext] = this.btnReviewedNext;

            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.RequestChange] = this.btnRequestChange;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.RequestChangeNext] = this.btnRequestChangeNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NeedsVerification] = this.btnNeedsVerification;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.NeedsVerificationNext] = this.btnNeedsVerificationNext;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.Complete] = this.btnComplete;
            cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.CompleteNext] = this.btnCompleteNext;
        }

        /// <summary>
        /// Each pane is created if absent before its text is set, so the indexer lookups below
        /// always find a pane with that key.
        /// </summary>
        private void TranslateDockingPanes()
        {
            if(!ultraDockManager1.ControlPanes.Exists(PanelIdProtocolList))
            {
                ultraDockManager1.ControlPanes.Add(PanelIdProtocolList);
            }

            ultraDockManager1.ControlPanes[PanelIdProtocolList].TextTab = GUIIntercept.ApplyTranslation("Protocol List");
            ultraDockManager1.ControlPanes[PanelIdProtocolList].Text = GUIIntercept.ApplyTranslation("Protocol List - Select one or more studies and use the \"Assign to Selected\" button. Use the \"Assign to All\" button to assign the same protocol to all studies.");

            if (!ultraDockManager1.ControlPanes.Exists(PanelIdProtocolData))
            {
                ultraDockManager1.ControlPanes.Add(PanelIdProtocolData);
            }

            ultraDockManager1.ControlPanes[PanelIdProtocolData].Text
                = GUIIntercept.ApplyTranslation("Protocol Data");
        }

        private void ContextAwareProtocolTogether_FormClosing(object sender, FormClosingEventArgs e)
        {

        }


        #region ugProtocols_ InitializeLayout

        /// <summary>
        /// Makes every bound column of the protocols grid read-only except the selection checkbox.
        /// The checkbox column is added at position 0 if it is not already there.
        /// </summary>
        private void ugProtocols_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key != CheckedColumn)
                {
                    column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
                }
            }

            // The Exists check keeps the unbound column from being added twice when the layout is
            // initialized again, such as after a rebind.
            if (!e.Layout.Bands[0].Columns.Exists(CheckedColumn))
            {
            Infragistics.Win.UltraWinGrid.UltraGridColumn col = e.Layout.Bands[0].Columns.Add(CheckedColumn, GUIIntercept.ApplyTranslation("Selected"));
                col.DataType = typeof(bool);
                col.CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
                col.Header.VisiblePosition = 0;
            }

            // SortMulti lets the user sort by several columns by clicking more than one header.
            e.Layout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            e.Layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;

            UtilsLib.ModifyGridHeaders(ref ugProtocols);

            //auto resize columns to fill final grid
            this.ugProtocols.DisplayLayout.Bands[0].PerformAutoResizeColumns(false, PerformAutoSizeType.VisibleRows);
        }

        #endregion

        #region ContextMenu handling created for 48748
        /// <summary>
        /// Acts on the grid's active row, so the study removed is whichever row is active when the
        /// menu item is clicked.
        /// </summary>
        private void tsmiRemoveStudy_Click(object sender, EventArgs e)
        {
            UltraGridRow row = ugProtocolList.ActiveRow;
            // Unboxing to decimal requires the SPS_ID cell to hold a decimal value.
            decimal dSPSId = (decimal)row.Cells["SPS_ID"].Value;

            RemoveStudyFromForm(dSPSId);
        }

        /// <summary>
        /// Removes one study, and possibly the studies linked to it, from the protocol list. If the
        /// study has a protocol, the user picks whether to clear the protocol data or only drop the
        /// studies from the list. If it has none, it is dropped without asking. Grid rows are then
        /// deleted, and if the current context was among them, the first remaining row becomes the
        /// current context.
        /// </summary>
        private void RemoveStudyFromForm(decimal dSPSId)
        {
            int ticks = System.Environment.TickCount;
            if (perfLogger.IsInfoEnabled)
            {
                perfLogger.Info(string.Format("RemoveStudyFromForm started. SPSID = {0} ,0", dSPSId));
            }
            try
            {
                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.Debug("RemoveStudyFromForm started for sps id:" + dSPSId);
                }

                // These default button texts change when linked studies exist, and the chosen
                // answer is matched against whichever texts are current.
                string removeText = "Remove Protocol Information from this study";
                string keepProtocolInfoText = "Remove study from list but keep protocol information";

                // GetAllNonGroupByRows searches the data rows even when the grid is grouped.
                UltraGridRow row = ugProtocolList.Rows.GetAllNonGroupByRows().OfType<UltraGridRow>().ToList().Find(row1 => ((decimal)row1.Cells["SPS_ID"].Value) == dSPSId);
                int rowIdx = row.Index;

                // First throws if no context carries this SPS_ID, so the grid and mContexts must
                // stay in step.
                RISContext contextToRemove = this.mContexts.Where(x => x.SPSID == dSPSId).First();
                List<RISContext> contextList = new List<RISContext>();
                contextList.Add(contextToRemove);

                DataTable grid = (DataTable)ugProtocolList.DataSource;
                DataRow[] removeRow = grid.Select("SPS_ID = " + dSPSId.ToString());

                // Captured before any removal, because mContexts and the table change below.
                decimal dSPSIdOfCurrentContext = mContext.SPSID;

                // The dialog is shown only when the study's row has a protocol value.
                if (removeRow[0][ProtocolColumn] != DBNull.Value
                    && removeRow[0][ProtocolColumn] != string.Empty)
                {
                    // Studies sharing this study's PROTOCOL_ID are treated as one group for
                    // removal.
                    List<RISContext> prLinkedContexts = GetProtLinkedContexts(contextToRemove);

                    if (prLinkedContexts.Count > 0)
                    {
                        removeText = "Remove Protocol Information and all linked studies from this study";

                        keepProtocolInfoText
                            = "Remove this study and all linked studies from the list but keep protocol information";

                        contextList.AddRange(prLinkedContexts);
                    }

                    // The returned string is either "Cancel" or the text of the button the user
                    // chose, which is why it is compared with the button texts below.
                    string answer = MessageBoxCS.Show(
                        "You are removing a study from the protocol list. \nDo you wish to remove the protocol information from this study?",
                        "Remove Study from Protocol List", true,
                        new string[] { removeText, keepProtocolInfoText });

                    if (answer == "Cancel")
                    {
                        // Cancelling returns before any grid row is touched.
                        return;
                    }

                    // In this branch the contexts stay in mContexts and dictDataSetContainer; only
                    // their protocol data is cleared and each is flagged with
                    // PROTOCOL_REMOVED_STUDY.
                    if (answer == removeText)
                    {
                        foreach (RISContext cxt in contextList)
                        {
                            ProtocolHelper.RemoveProtocolInformation
                                (cxt.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0], ReasonForChangeIsRemove);

                            RemoveProtocolKey(cxt);

                            // The protocol status key is nulled on the first PPS row when the
                            // study has one; otherwise it is nulled on the first SPS row.
                            if (cxt.DSC.ppsDetail.PPS.Count > 0)
                            {
                                cxt.DSC.ppsDetail.PPS[0].SetPROTOCOL_STATUS_KEYNull();
                            }
                            else
                            {
                                cxt.DSC.spsDetail.SPS[0].SetPROTOCOL_STATUS_KEYNull();
                            }

                            cxt.setInfo("PROTOCOL_REMOVED_STUDY", true);
                        }
                    }

                    else if (answer == keepProtocolInfoText) //remove studies from list, but keep the protocol info
                    {
                        // Drops the study and its linked studies from both the context list and
                        // the data set dictionary, leaving their protocol data as it is.
                        foreach (RISContext cxt in contextList)
                        {
                            this.mContexts.Remove(cxt);

                            this.dictDataSetContainer.Remove(cxt.SPSID);
                        }
                    }
                }
                else
                {
                    // A study without a protocol is dropped at once with no dialog, and linked
                    // studies are not looked up.
                    this.mContexts.Remove(contextToRemove);

                    this.dictDataSetContainer.Remove(dSPSId);
                }

                bool dSPSIdOfCurrentContextMatchesOneOfTheDeletableContexts = false;

                // Every context in contextList loses its grid row in all branches that get here,
                // including the branch that keeps the contexts in mContexts.
                foreach (RISContext cxt in contextList)
                {
                    DataRow[] rowToRemove = grid.Select("SPS_ID = " + cxt.SPSID.ToString());

                    // Takes the first match, so each SPS_ID is expected to appear in one table
                    // row.
                    grid.Rows.Remove(rowToRemove[0]);

                    if (dSPSIdOfCurrentContext == cxt.SPSID)
                    {
                        dSPSIdOfCurrentContextMatchesOneOfTheDeletableContexts = true;
                    }
                }

                // Remove context code must notify context change to remaining contexts or NPE occurs while refreshing UI components
                if (dSPSIdOfCurrentContextMatchesOneOfTheDeletableContexts)
                {
                    // Clears the remembered active row's SPS_ID before the current context is
                    // replaced.
                    mActiveRowSPSID = -1;
                    // Uses the first row in table order, not the grid's sorted order; with rows
                    // 101 and 102 left, 101 becomes current.
                    decimal spsIdToBeMadeActive = (decimal)grid.Rows[0]["SPS_ID"];
                    // Find returns null if CurrentContexts holds no context with that SPS_ID.
                    mContext = CurrentContexts.Find(x => x.SPSID == spsIdToBeMadeActive);
                    RaiseOnContextChanged(mContext);
                }

                // The row count and protocol grouping changed, so the menu item's state is worked
                // out again.
                EnableRemoveStudy();

                // Reloads patient history so its panes reflect the reduced set of studies.
                mPatientHistoryControl.ExternalLoadPatientHistory();

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.Debug("RemoveStudyFromForm finished for sps id:" + dSPSId);
                }
            }
            finally
            {
                int newticks = System.Environment.TickCount;
                if (perfLogger.IsInfoEnabled)
                {
                    perfLogger.Info(string.Format("RemoveStudyFromForm ended ,{0}", (newticks - ticks)));
                }
            }
        }

        #endregion

        #region EnableRemoveStudy
        /// <summary>
        /// Groups the list rows by PROTOCOL_ID and disables the remove menu item when the form is
        /// read-only, when there is one context or one row, or when several contexts all share one
        /// non-null protocol. For example, PROTOCOL_IDs 5, 5, 5 form one group keyed 5, so the item
        /// is disabled. PROTOCOL_IDs 5, 5 and null form two groups, so it is enabled unless another
        /// condition applies.
        /// </summary>
        private void EnableRemoveStudy()
        {
            DataTable dt = (DataTable)ugProtocolList.DataSource;

            IEnumerable<IGrouping<object, DataRow>> listProtocol = dt.AsEnumerable().GroupBy(x => x["PROTOCOL_ID"]);

            bool enableRemove = ReadOnly || mContexts.Count == 1
                                || (mContexts.Count > 1 && listProtocol.Count() == 1 && listProtocol.First().Key != DBNull.Value)

                                || dt.Rows.Count == 1;

            if (enableRemove)
            {
                // Items[0] is the menu item inserted at index 0 in
                // ugProtocolList_InitializeLayout, so the context menu must already have been
                // built.
                this.ugProtocolList.ContextMenuStrip.Items[0].Enabled = false;

                return;
            }

            this.ugProtocolList.ContextMenuStrip.Items[0].Enabled = true;
        }
        #endregion

        #region Get Links Information
        /// <summary>
        /// This function finds out the studies that are linked together
        /// with the current context using the same link in the protocol detail
        /// </summary>
        /// <param name="currContext">the reference context</param>
        /// <returns>a collection of RISContext objects that are linked</returns>
        private List<RISContext> GetProtLinkedContexts(RISContext currContext)
        {
            // Only the first CURRENT_PROTOCOL_DATA row of each context is compared. The result is
            // empty when the reference context has no such row or a null PROTOCOL_ID. Contexts
            // with PROTOCOL_IDs 7, 7 and 9 give the reference (7) a one-item list.
            List<RISContext> linkedContextList = new List<RISContext>();

            if (currContext.DSC.protocolDetail != null
                && currContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0)
            {
                if (!currContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsPROTOCOL_IDNull())
                {
                    decimal protocolID = currContext.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].PROTOCOL_ID;
                    foreach (RISContext c in mContexts)
                    {
                        // Reference comparison leaves the reference context itself out of the
                        // result.
                        if (c != currContext)
                        {

                            if (c.DSC.protocolDetail != null
                                && c.DSC.protocolDetail.CURRENT_PROTOCOL_DATA.Rows.Count > 0)
                            {
                                if (!c.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].IsPROTOCOL_IDNull()
                                    && c.DSC.protocolDetail.CURRENT_PROTOCOL_DATA[0].PROTOCOL_ID
                                    == protocolID)
                                {
                                    linkedContextList.Add(c);
                                }
                            }
                        }
                    }
                }
            }

            return linkedContextList;
        }

        #endregion

        #region ugProtocolList_InitializeLayout
        /// <summary>
        /// Sets up the protocol list grid. Only the selection and hold columns stay editable, the
        /// unbound columns are added and filled, and the raw PROTOCOL_ID column is hidden. The
        /// context menu and its shortcut are created once, and date columns get a culture-based
        /// format.
        /// </summary>
        private void ugProtocolList_InitializeLayout(object sender, Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            foreach (UltraGridColumn column in e.Layout.Bands[0].Columns)
            {
                if (column.Key != CheckedColumn && column.Key != ProtocolHoldColumn)
                {
                    column.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
                }
            }
            // The unbound columns must exist before SetHoldColumnStates writes into the hold
            // column.
            AddCustomColumns(e);

            SetHoldColumnStates();

            e.Layout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            e.Layout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            // Long cell text is trimmed at word boundaries.
            e.Layout.Override.CellAppearance.TextTrimming = Infragistics.Win.TextTrimming.Word;

            UtilsLib.ModifyGridHeaders(ref ugProtocolList);

            // PROTOCOL_ID stays in the data for grouping in EnableRemoveStudy and linking, but is
            // not shown.
            e.Layout.Bands[0].Columns["PROTOCOL_ID"].Hidden = true;

            SetLoadingToAllRows();

            // The null check builds the menu and registers its shortcut only once, even when the
            // layout is initialized again.
            if (ugProtocolList.ContextMenuStrip == null)
            {
                ugProtocolList.ContextMenuStrip = new ContextMenuStrip();

                ToolStripMenuItem removeFromListMenuItem = new System.Windows.Forms.ToolStripMenuItem(GUIIntercept.ApplyTranslation("Remove from Protocol List"));

                // The click handler reads the active row, so the study acted on is the active one.
                removeFromListMenuItem.Click += new EventHandler(tsmiRemoveStudy_Click);

                ugProtocolList.ContextMenuStrip.Items.Insert(0, removeFromListMenuItem);

                this.cafShorcutsDictionary[ShortcutsEnums.ShortcutAction.RemoveFromProtocolList] = removeFromListMenuItem;
            }

            foreach (UltraGridColumn col in ugProtocolList.DisplayLayout.Bands[0].Columns)
            {
                // In en-US culture this gives a format such as "M/d/yyyy h:mm tt".
                if (col.DataType == typeof(DateTime))
                {
                    col.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
                }
            }

        }

        /// <summary>
        /// Adds each unbound column only if it is missing, placing them at visible positions 0, 1,
        /// 2, 3 and 50 in that order.
        /// </summary>
        private void AddCustomColumns(InitializeLayoutEventArgs e)
        {
            if (!e.Layout.Bands[0].Columns.Exists(LoadStatusColumn))
            {
                UltraGridColumn col = e.Layout.Bands[0].Columns.Add(LoadStatusColumn, GUIIntercept.ApplyTranslation("Loaded"));
                // The column's data type is taken from the runtime type of an image resource, so
                // cells can hold that image type.
                col.DataType = Velneto.LandeTor.UI.Properties.Resources.circles2.GetType();
                col.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;
                col.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
                col.CellAppearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
                e.Layout.Bands[0].Columns[LoadStatusColumn].Header.VisiblePosition = 0;
                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("Added the {0} column to the grid", LoadStatusColumn);
                }
            }
            if (!e.Layout.Bands[0].Columns.Exists(ActiveStudyColumn))
            {
                UltraGridColumn col = e.Layout.Bands[0].Columns.Add(ActiveStudyColumn, GUIIntercept.ApplyTranslation("Active Study"));
                col.DataType = typeof(System.Drawing.Image);
                col.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;
                col.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
                col.CellAppearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
                e.Layout.Bands[0].Columns[ActiveStudyColumn].Header.VisiblePosition = 1;
                // The active study column is created hidden.
                e.Layout.Bands[0].Columns[ActiveStudyColumn].Hidden = true;

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("Added the {0} column to the grid", ActiveStudyColumn);
                }
            }
            if (!e.Layout.Bands[0].Columns.Exists(LinkedColumn))
            {
                UltraGridColumn col = e.Layout.Bands[0].Columns.Add(LinkedColumn, GUIIntercept.ApplyTranslation("Protocol Link"));
                col.DataType = typeof(Bitmap);
                col.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
                col.CellAppearance.ImageVAlign = Infragistics.Win.VAlign.Middle;
                col.CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
                col.Header.VisiblePosition = 2;

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("Added the {0} column to the grid", LinkedColumn);
                }
            }
            if (!e.Layout.Bands[0].Columns.Exists(CheckedColumn))
            {
            Infragistics.Win.UltraWinGrid.UltraGridColumn col = e.Layout.Bands[0].Columns.Add(CheckedColumn, GUIIntercept.ApplyTranslation("Selected"));
                col.DataType = typeof(bool);
                // On a read-only form the checkbox can be activated but not edited.
                col.CellActivation = ReadOnly ? Infragistics.Win.UltraWinGrid.Activation.ActivateOnly : Infragistics.Win.UltraWinGrid.Activation.AllowEdit;

                col.Header.VisiblePosition = 3;

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("Added the {0} column to the grid", CheckedColumn);
                }
            }

            if (!e.Layout.Bands[0].Columns.Exists(ProtocolHoldColumn))
            {
                UltraGridColumn col = e.Layout.Bands[0].Columns.Add(ProtocolHoldColumn,
                    GUIIntercept.ApplyTranslation("Hold"));

                col.DataType = typeof (Boolean);
                col.CellActivation = Infragistics.Win.UltraWinGrid.Activation.AllowEdit;
                // A position of 50 places Hold after the bound columns.
                col.Header.VisiblePosition = 50;
                // The raw IS_ON_HOLD column is hidden because the editable Hold column mirrors its
                // value.
                e.Layout.Bands[0].Columns["IS_ON_HOLD"].Hidden = true;

                if (cafLogger.IsDebugEnabled)
                {
                    cafLogger.DebugFormat("Added the {0} column to the grid", ProtocolHoldColumn);
                }
            }
        }

        /// <summary>
        /// Copies each row's IS_ON_HOLD value into the Hold column; a DBNull or false value gives
        /// false.
        /// </summary>
        private void SetHoldColumnStates()
        {
            // avoids executing AfterCellUpdate handler 
            //   since this method is executed within InitializeLayout
            ugProtocolList.AfterCellUpdate -= UgProtocolList_AfterCellUpdate;

            foreach (UltraGridRow row in ugProtocolList.Rows)
            {
                // A DBNull hold value is treated as false, so a missing hold value shows as not
                // on hold.
                row.Cells[ProtocolHoldColumn].SetValue(row.Cells["IS_ON_HOLD"].Value != DBNull.Value && Convert.ToBoolean(row.Cells["IS_ON_HOLD"].Value), false);
            }

            // Unsubscribing before the loop and subscribing after it leaves one subscription in
            // place when there was at most one before.
            ugProtocolList.AfterCellUpdate += UgProtocolList_AfterCellUpdate;
        }


        /// <summary>
        /// Looks up the selected org structure key among the ORG_STRUCTURE lookup rows. When
        /// exactly one row matches, the label names it and the protocols grid is filtered. When no
        /// row or several rows match, the label reports that no default organization was found and
        /// the grid is left unfiltered.
        /// </summary>
        private void UpdateProtocolsByStructure()
        {
            OrganizationStructure orgs = new OrganizationStructure();
            orgs = (OrganizationStructure)((RISDataStore.getInstance().getLookupTable(orgs.DataSetName)));
            // The filter string is built from mSelectedProtocolingOrgStructure, so that field must
            // hold a key value when this runs.
            OrganizationStructure.ORG_STRUCTURERow[] rows = (OrganizationStructure.ORG_STRUCTURERow[])orgs.ORG_STRUCTURE.Select("ORG_STRUCTURE_KEY = " + mSelectedProtocolingOrgStructure);
            if (rows.Length == 1)
            {
                lblProtocolOrg.Text = string.Format(GUIIntercept.ApplyTranslation("Protocols shown for {0}"), rows[0].DESCRIPTION);
                FilterProtocolGridByStudiesAndLocation();
            }
            else
            {
                lblProtocolOrg.Text = GUIIntercept.ApplyTranslation(string.Format("No default oragnization was found."));
            }
        }

        private decimal GetDefaultProtocolOrg()
        {
            // Works out the default organization from the current context's data set, with null
            // passed as the second argument.
            return ProtocolHelper.GetDefaultProtocolOrg(CurrentContext.DSC, null);
        }

        #endregion ugProtocolList_InitializeLayout
    }
}
