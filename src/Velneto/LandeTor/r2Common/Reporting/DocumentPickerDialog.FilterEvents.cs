/*
 * Handles the document picker's tab, grid, checkbox and closing events, keeping each tab's grid
 * filtered and its caption counts current, and guarding unsaved Word report edits. Tab and filter
 * changes call ultraGridDocuments_AfterSelectChange with the active tab's grid so the preview
 * follows the selection. Org, duplicate and hidden-status filtering share state: a DataView row
 * filter per tab, a hide-type cell that marks why a row is hidden, and the m_lstHideSPSIDs list,
 * which FilterDSCByHiddenStatuses also uses to prune a data container. After each filter change
 * the first visible row is selected and the tab captions are recounted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinTabControl;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using Infragistics.Documents.Excel;

using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Transcription;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.Login;


namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// Runs after the switch, so the new tab's grid (the first control on its page) is passed
        /// to the selection handler with null args to reload the preview for that tab's selection.
        /// </summary>
        private void ultraTabControl1_SelectedTabChanged(object sender, SelectedTabChangedEventArgs e)
        {
            this.ultraGridDocuments_AfterSelectChange(this.ultraTabControl1.SelectedTab.TabPage.Controls[0], null);
        }

        private void DocumentPickerDialog_Activated(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs before the form closes, so an unsaved Word document gets its save prompt while the
        /// viewer is still alive; Dispose closes the reporting system afterwards.
        /// </summary>
        private void DocumentPickerDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.PromptToSaveChanges();
            // Cleared on every close, including after a save or a No answer.
            StartedPrinting = false;
        }

        /// <summary>
        /// Shared guard called before the viewer's document can be replaced or lost (grid selection
        /// change, tab change, closing). It prompts only when Word reporting is in use (Word
        /// installed and Adobe not preferred), a document is open and it is marked unsaved.
        /// </summary>
        private void PromptToSaveChanges()
        {
            bool suppressSaveReminder = false;
            // Batch printing without preview has no visible document to edit, so the reminder is
            // skipped.
            if (sBatchPrint && !this.chkPreview.Checked)
                suppressSaveReminder = true;

            if (suppressSaveReminder == false &&
                    WordProxyInf.WordProxyFactory.IsWordInstalled &&          //word reporting
                    !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord &&   //word reporting
                    this.viewer.ReportingSystem != null &&                   //word reporting
                    this.viewer.ReportingSystem.Document != null &&          //word reporting
                    this.viewer.ReportingSystem.Saved == false)             //word reporting
            {
                // Only users with Full rights on the Save button are asked; others cannot save, so
                // the document is marked saved without asking.
                if (AuthorizationManager.GetAuthLevelCurrentUser("UI.Misc.DocumentPicker.Buttons.Save") == AuthLevelEnum.Full)
                {
                    switch (Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show("Do you want to save your changes?", "There are unsaved changes", MessageBoxButtons.YesNo, MessageBoxIcon.Warning))
                    {
                        case DialogResult.Yes:
                            // Yes archives the document; the switch has no other branch, so a
                            // dialog result other than Yes or No leaves Saved false and the prompt
                            // appears again on the next call.
                            SaveToDocumentArchive();
                            break;
                        case DialogResult.No:
                            //CR 22300:  Document is in modified state, the user just select No option.
                            this.viewer.ReportingSystem.Saved = true;
                            break;
                    }
                }
                else
                {
                    // Marking it saved stops later calls (tab or row change, close) from reaching
                    // this branch again for the same document.
                    this.viewer.ReportingSystem.Saved = true;
                }
            }
        }

        /// <summary>
        /// Fires before the grid selection moves, giving the user the chance to save edits made to
        /// the current document first.
        /// </summary>
        private void UltraGrid_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
        {
            PromptToSaveChanges();
        }

        /// <summary>
        /// Same guard as the grid selection, fired before the tab switch replaces the previewed
        /// document.
        /// </summary>
        private void ultraTabControl1_SelectedTabChanging(object sender, SelectedTabChangingEventArgs e)
        {
            PromptToSaveChanges();
        }

        private void txtEmailAddress_TextChanged(object sender, EventArgs e)
        {
            //determine if the email address is valid
            if (Regex.IsMatch(this.txtEmailAddress.Text, @"^[A-Z0-9._%+-]+@[A-Z0-9._%+-]+$", RegexOptions.IgnoreCase))
                this.btnEmail.Enabled = true;
            else
                this.btnEmail.Enabled = false;

            // Stored whether or not the text is valid; only the button state depends on the match.
            sPatientEmailAddress = this.txtEmailAddress.Text;
        }

        /// <summary>
        /// Looks up the DOCUMENT_TYPE_KEY for a document type CODE in the lookup table cached by
        /// RISDataStore, returning decimal.MinValue when no row matches so callers can test for the
        /// sentinel.
        /// </summary>
        private static decimal GetDocTypeKeyByCode(string aDocType)
        {
            decimal retVal = decimal.MinValue;
            // This instance only supplies DataSetName for the lookup call; it is replaced by the
            // cached table on the next line.
            Velneto.LandeTor.Datastore.WebReference.DocumentType DocTypeDS = new Velneto.LandeTor.Datastore.WebReference.DocumentType();
            DocTypeDS = (Velneto.LandeTor.Datastore.WebReference.DocumentType) RISDataStore.getInstance().getLookupTable(DocTypeDS.DataSetName);
            Velneto.LandeTor.Datastore.WebReference.DocumentType.DOCUMENT_TYPERow[] rows =
                                    (Velneto.LandeTor.Datastore.WebReference.DocumentType.DOCUMENT_TYPERow[])
                                    DocTypeDS.DOCUMENT_TYPE.Select("CODE = '" + (aDocType ?? string.Empty).Replace("'", "''") + "'");

            if( rows.Length != 0 )
            {
                retVal = rows[0].DOCUMENT_TYPE_KEY;
            }
            return retVal;
        }

        /// <summary>
        /// Toggling this changes which documents belong in the list, so the selected tab's grid is
        /// refiltered through the same selection handler.
        /// </summary>
        private void chkIgnoreOtherStudiesInDocumentPopulation_CheckedChanged(object sender, EventArgs e)
        {
            //need to refilter the grid
            ultraGridDocuments_AfterSelectChange(this.ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid, null);
        }

        private void cmbPrinters_MouseHover(object sender, EventArgs e)
        {
            // The tooltip is reset on each hover so it always carries the combo's current text,
            // including text too long to show in the box.
            this.cmbPrintersToolTip.SetToolTip(this.cmbPrinters, this.cmbPrinters.Text);
        }

        /// <summary>
        /// Rewrites each visible tab's caption as its base name plus counts. Everything from the
        /// first '(' is stripped first, so repeated calls do not stack counts: "Series (2/5)"
        /// becomes "Series", then "Series (1/7)" with 1 selected of 7 visible rows, or "Series (0)"
        /// when none are visible. A base name holding '(' would be cut there too.
        /// </summary>
        private void UpdateRowCountHeader()
        {
            foreach (UltraTab tab in ultraTabControl1.Tabs)
            {
                if (tab.Visible)
                {
                    var txt = tab.Text;
                    if (txt.Contains("("))
                    {
                        txt = txt.Remove(txt.IndexOf("(")).Trim();
                    }

                    if ((tab.TabPage.Controls[0] as UltraGrid).Rows.VisibleRowCount == 0)
                    {
                        txt += " (0)";
                    }
                    else
                    {
                        txt += " (" + (tab.TabPage.Controls[0] as UltraGrid).Selected.Rows.Count + "/" + (tab.TabPage.Controls[0] as UltraGrid).Rows.VisibleRowCount + ")";
                    }

                    tab.Text = txt;

                }
            }
        }


        #region cbShowAllOrgs event handlers

        /// <summary>
        /// Tab indexes map to fixed sources: 0 series, 1 PSC, 2 RP code, 3 letter stream, 4 stored
        /// documents. Checked clears each visible tab's DataView filter; unchecked restores the org
        /// structure filter. Hidden tabs are left as they are.
        /// </summary>
        private void cbShowAllOrgs_CheckedChanged(object sender, EventArgs e)
        {
            if (this.cbShowAllOrgs.Checked)
            {
                if (ultraTabControl1.Tabs[1].Visible)
                {
                    _FlatPSCDocuments.DefaultView.RowFilter = String.Empty;
                }
                if (ultraTabControl1.Tabs[0].Visible)
                {
                    _FlatSeriesDocuments.DefaultView.RowFilter = String.Empty;
                }
                if (ultraTabControl1.Tabs[4].Visible)
                {
                    _FlatStoredDocuments.DefaultView.RowFilter = String.Empty;
                }
                if (ultraTabControl1.Tabs[2].Visible)
                {
                    _FlatRPCodeDocuments.DefaultView.RowFilter = String.Empty;
                }
                if (ultraTabControl1.Tabs[3].Visible)
                {
                    _FlatLetterStreamDocuments.DefaultView.RowFilter = String.Empty;
                }
                // RIS-25326
                // For "Show all Orgs" need to reset to ignore "Hide Status" and "Hide Duplicates"
                this.cbShowHiddenStatuses_CheckedChanged(null, EventArgs.Empty);
                this.cbHideDuplicate_CheckedChanged(null, EventArgs.Empty);
            }
            else
            {
                if (ultraTabControl1.Tabs[1].Visible)
                {
                    _FlatPSCDocuments.DefaultView.RowFilter = m_strOrgStructureRowFilter;
                }
                if (ultraTabControl1.Tabs[0].Visible)
                {
                    _FlatSeriesDocuments.DefaultView.RowFilter = m_strOrgStructureRowFilter;
                }
                if (ultraTabControl1.Tabs[4].Visible)
                {
                    _FlatStoredDocuments.DefaultView.RowFilter = m_strOrgStructureRowFilter;
                }
                if (ultraTabControl1.Tabs[2].Visible)
                {
                    _FlatRPCodeDocuments.DefaultView.RowFilter = m_strOrgStructureRowFilter;
                }
                if (ultraTabControl1.Tabs[3].Visible)
                {
                    _FlatLetterStreamDocuments.DefaultView.RowFilter = m_strOrgStructureRowFilter;
                }
            }

            // Refreshes run after all filters are applied so the selection, tooltip and counts
            // reflect the final visible rows.
            this.SelectFirtVisibleRowInActiveGrid();
            this.SetTooltip();  //  CR 336:  Refresh tooltip everytime user changes the "Show only studies from my site" checkbox.
            this.UpdateRowCountHeader();
        }

        # region cbHideDuplicate event handlers

        /// <summary>
        /// Checked hides later rows whose document key was already seen among the tab's visible
        /// rows, marking them "D"; unchecked shows only rows marked "D". Tab 4 (stored documents)
        /// and hidden tabs are skipped. Example: visible keys 10, 12, 10 hide the third row.
        /// </summary>
        private void cbHideDuplicate_CheckedChanged(object sender, EventArgs e)
        {
            if (cbHideDuplicate.Checked)
            {
                foreach (UltraTab t in ultraTabControl1.Tabs)
                {
                    if (!t.Visible || t.Index == 4) continue;

                    List<decimal> dupIDs = new List<decimal>();

                    var grid = (t.TabPage.Controls[0] as UltraGrid);

                    foreach (UltraGridRow row in grid.Rows)
                    {
                        // Rows already hidden (for example by status, marked "S") are not counted,
                        // so a key seen only on a hidden row does not hide a later visible one.
                        if (!row.Hidden)
                        {
                            if (!dupIDs.Contains((decimal)row.Cells[DocumentKeyColName].Value))
                            {
                                dupIDs.Add((decimal)row.Cells[DocumentKeyColName].Value);
                            }
                            else
                            {
                                // The hide type records why the row is hidden so unchecking
                                // restores only the duplicates, not status-hidden rows. A row
                                // holds one mark, the last one written.
                                row.Hidden = true;
                                row.Cells[HideTypeColName].Value = "D";
                                // Update commits the cell change to the bound row.
                                row.Update();
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (UltraTab t in ultraTabControl1.Tabs)
                {
                    if (!t.Visible || t.Index == 4) continue;

                    var grid = (t.TabPage.Controls[0] as UltraGrid);

                    foreach (UltraGridRow row in grid.Rows)
                    {
                        // DBNull is checked first because the cast to string would fail on it.
                        if (row.Cells[HideTypeColName].Value != DBNull.Value && (string)row.Cells[HideTypeColName].Value == "D")
                        {
                            row.Hidden = false;
                            row.Cells[HideTypeColName].Value = string.Empty;
                            row.Update();
                        }
                    }
                }

                // RIS-25326
                if (sender != null)
                {
                    this.cbShowHiddenStatuses_CheckedChanged(null, EventArgs.Empty);
                }

            }

            this.SelectFirtVisibleRowInActiveGrid();
            this.UpdateRowCountHeader();

        }


        #endregion cbHideDuplicate event handlers

        #region cbShowHiddenStatuses event handlers

        /// <summary>
        /// Shows or hides rows whose SPS ID is in m_lstHideSPSIDs, using the "S" mark. With no IDs
        /// to hide it returns at once, skipping even the selection and count refresh.
        /// </summary>
        private void cbShowHiddenStatuses_CheckedChanged(object sender, EventArgs e)
        {
            if (m_lstHideSPSIDs == null || m_lstHideSPSIDs.Count < 1)
            {
                //can't find any
                return;
            }
            
            // The preview letter is rebuilt at the end of this method, so manual edits in it would
            // be lost; the user may back out.
            if (this.chkPreview.Checked)
            {
                if (Velneto.LandeTor.r2Common.Controls.MessageBoxCS.Show(this, "To refresh letter content any manual changes will be lost. Do you wish to continue?", "Letter Refresh", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, true) == DialogResult.No)
                {
                    // The handler is detached while the checkbox is flipped back, so the revert
                    // does not re-enter this method and prompt again.
                    cbShowHiddenStatuses.CheckedChanged -= this.cbShowHiddenStatuses_CheckedChanged;
                    this.cbShowHiddenStatuses.Checked = !this.cbShowHiddenStatuses.Checked;
                    cbShowHiddenStatuses.CheckedChanged += this.cbShowHiddenStatuses_CheckedChanged;
                    return;
                }
            }
           

            // Checked means hidden statuses are shown: rows marked "S" are unhidden and their mark
            // cleared.
            if (this.cbShowHiddenStatuses.Checked)
            {
                foreach (UltraTab t in ultraTabControl1.Tabs)
                {
                    if (!t.Visible || t.Index == 4) continue;

                    var grid = (t.TabPage.Controls[0] as UltraGrid);

                    foreach (UltraGridRow row in grid.Rows)
                    {
                        if (row.Cells[HideTypeColName].Value != DBNull.Value && (string)row.Cells[HideTypeColName].Value == "S")
                        {
                            row.Hidden = false;
                            row.Cells[HideTypeColName].Value = string.Empty;
                            row.Update();
                        }
                    }
                }

                // A real click then reapplies duplicate hiding to rows just revealed; the
                // null-sender guard stops the two handlers calling each other indefinitely.
                if (sender != null)
                {
                    this.cbHideDuplicate_CheckedChanged(null, EventArgs.Empty);
                }
            }
            else
            {
                //hide rows with hideStatus
                foreach (UltraTab t in ultraTabControl1.Tabs)
                {
                    if (!t.Visible || t.Index == 4) continue;

                    var grid = (t.TabPage.Controls[0] as UltraGrid);
                    // Rows whose grid lacks the SPS ID column or whose ID is DBNull are never
                    // hidden here.
                    foreach (UltraGridRow row in grid.Rows.All)
                    {
                        if (row.Cells.Exists(spsIDColName) && row.Cells[spsIDColName].Value != DBNull.Value && m_lstHideSPSIDs.Contains((decimal)row.Cells[spsIDColName].Value))
                        {
                            // The "S" mark overwrites any "D" mark, so such a row stays hidden
                            // when duplicate hiding is later turned off.
                            row.Hidden = true;
                            row.Cells[HideTypeColName].Value = "S";
                            row.Update();
                        }
                    }
                }


            }

            this.SelectFirtVisibleRowInActiveGrid();
            this.UpdateRowCountHeader();
            // The preview is reloaded for the active grid after the visible rows change.
            ultraGridDocuments_AfterSelectChange(ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid, null);
        }

        /// <summary>
        /// Returns a copy of the container without the SPS rows in m_lstHideSPSIDs and without the
        /// child rows tied to them. The same container is returned when it is null, there are no
        /// IDs to hide, or it has at most one SPS row.
        /// </summary>
        private Velneto.LandeTor.Datastore.WebReference.DataSetContainer FilterDSCByHiddenStatuses(Velneto.LandeTor.Datastore.WebReference.DataSetContainer dsc)
        {
            if (dsc == null || m_lstHideSPSIDs == null || m_lstHideSPSIDs.Count < 1)
            {
                return dsc;
            }

            if (dsc.spsDetail != null && dsc.spsDetail.SPS.Count > 1)
            {
                var result = new Velneto.LandeTor.Datastore.WebReference.DataSetContainer();

                // These detail sets are not filtered; the result points to the same objects as the
                // source.
                result.patientDetail = dsc.patientDetail;
                result.orderDetail = dsc.orderDetail;
                result.reportDetail = dsc.reportDetail;
                result.ppsDetail = dsc.ppsDetail;
                result.visitDetail = dsc.visitDetail;
                result.mergedPatientDetail = dsc.mergedPatientDetail;
                result.mergedVisitDetail = dsc.mergedVisitDetail;
                result.messageDetail = dsc.messageDetail;
                result.patientFolderDetail = dsc.patientFolderDetail;
                result.ppsMessage = dsc.ppsMessage;
                result.scanDocumentDetail = dsc.scanDocumentDetail;
                result.scanDocumentList = dsc.scanDocumentList;
                result.orderRulesDetail = dsc.orderRulesDetail;
                result.dictationDetail = dsc.dictationDetail;

                // A set from getSPSDetails(-1) is the base the kept rows are added to, so the
                // source container's tables are never altered.
                result.spsDetail = RISDataStore.getInstance().getSPSDetails(-1).spsDetail;
                // The ID list is joined into an IN filter: hidden IDs 3 and 7 give "SPS_ID not in
                // (3,7)", so of SPS rows 1, 3 and 5 only 1 and 5 are copied.
                Velneto.LandeTor.Datastore.WebReference.SPSDetail.SPSRow[] spsRows = (Velneto.LandeTor.Datastore.WebReference.SPSDetail.SPSRow[])dsc.spsDetail.SPS.Select(String.Format("SPS_ID not in ({0})", string.Join(",", m_lstHideSPSIDs)));
                foreach (Velneto.LandeTor.Datastore.WebReference.SPSDetail.SPSRow thisRow in spsRows)
                {
                    result.spsDetail.SPS.Rows.Add(thisRow.ItemArray);
                }

                // If every SPS is hidden, no requested procedures or child rows are copied and the
                // result keeps the shared source PPS set.
                if (spsRows.Length != 0)
                {
                    // Only requested procedures referenced by a kept SPS row are copied.
                    List<decimal> reqProcIDs = spsRows.Select(row => row.REQUESTED_PROCEDURE_ID).ToList();

                    Velneto.LandeTor.Datastore.WebReference.SPSDetail.REQUESTED_PROCEDURERow[] reqProcRows
                        = (Velneto.LandeTor.Datastore.WebReference.SPSDetail.REQUESTED_PROCEDURERow[])dsc.spsDetail.REQUESTED_PROCEDURE.Select(
                        String.Format("REQUESTED_PROCEDURE_ID in ({0})", string.Join(",", reqProcIDs)));

                    foreach (Velneto.LandeTor.Datastore.WebReference.SPSDetail.REQUESTED_PROCEDURERow thisRow in reqProcRows)
                    {
                        result.spsDetail.REQUESTED_PROCEDURE.Rows.Add(thisRow.ItemArray);
                    }
                }

                // Select() gives a snapshot array of the kept SPS rows, each of which drives the
                // copying of its child rows.
                if (result.spsDetail.SPS.Count > 0)
                {
                    foreach (Velneto.LandeTor.Datastore.WebReference.SPSDetail.SPSRow row in result.spsDetail.SPS.Select())
                    {
                        // SPS_ID is numeric, so it is placed in the filter without quotes.
                        foreach (DataRow thisRow in dsc.spsDetail.SPS_ITEM.Select("SPS_ID = " + row.SPS_ID))
                        {
                            result.spsDetail.SPS_ITEM.Rows.Add(thisRow.ItemArray);
                        }
                        foreach (DataRow thisRow in dsc.spsDetail.SPS_ITEM_EXTRA.Select("SPS_ID = " + row.SPS_ID))
                        {
                            result.spsDetail.SPS_ITEM_EXTRA.Rows.Add(thisRow.ItemArray);
                        }
                        foreach (DataRow thisRow in dsc.spsDetail.SPS_X_PPS.Select("SPS_ID = " + row.SPS_ID))
                        {
                            result.spsDetail.SPS_X_PPS.Rows.Add(thisRow.ItemArray);
                        }
                        foreach (DataRow thisRow in dsc.spsDetail.SPS_PERSON_REFERENCE.Select("SPS_ID = " + row.SPS_ID))
                        {
                            result.spsDetail.SPS_PERSON_REFERENCE.Rows.Add(thisRow.ItemArray);
                        }


                        // SITE_ tables are found by name. Their schema is cloned once, and rows
                        // are limited to this SPS when the table has SPS_ID. Otherwise all of its
                        // rows are copied once, with the first SPS.
                        foreach (DataTable tbl in dsc.spsDetail.Tables)
                        {
                            // DataTable.ToString returns the table name, which is used as the key
                            // into the result's table collection.
                            if (tbl.ToString().StartsWith("SITE_"))
                            {
                                if (!result.spsDetail.Tables.Contains(tbl.ToString()))
                                {
                                    result.spsDetail.Tables.Add(tbl.Clone());
                                }
                                if (tbl.Columns.Contains("SPS_ID"))
                                {
                                    foreach (DataRow thisRow in tbl.Select("SPS_ID = " + row.SPS_ID))
                                    {
                                        result.spsDetail.Tables[tbl.ToString()].Rows.Add(thisRow.ItemArray);
                                    }
                                }
                                else if (result.spsDetail.Tables[tbl.ToString()].Rows.Count == 0)
                                {
                                    foreach (DataRow thisRow in tbl.Select())
                                    {
                                        result.spsDetail.Tables[tbl.ToString()].Rows.Add(thisRow.ItemArray);
                                    }
                                }
                            }
                        }

                        // PPS data is copied only when the source has PPS rows; otherwise the
                        // shared source set stays in the result.
                        if (dsc.ppsDetail != null && dsc.ppsDetail.PPS.Count > 0)
                        {
                            // PPS rows are matched to the SPS through SPS_CODE_KEY against
                            // PPS_CODE_KEY, and their child tables are copied through PPS_KEY.
                            // The PPS set is created once, on the first SPS row, and then
                            // collects the procedure steps of every shown SPS.
                            if (result.ppsDetail == dsc.ppsDetail)
                            {
                                result.ppsDetail = RISDataStore.getInstance().getSPSDetails(-1).ppsDetail;
                            }
                            List<Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow> addedPPSRows = new List<Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow>();
                            // Several SPS rows can share an SPS_CODE_KEY, so the same PPS may
                            // match more than once; the PPS_KEY check adds it only the first time.
                            foreach (DataRow thisRow in dsc.ppsDetail.PPS.Select("PPS_CODE_KEY = " + row.SPS_CODE_KEY))
                            {
                                if (result.ppsDetail.PPS.Select("PPS_KEY = " + thisRow["PPS_KEY"]).Length == 0)
                                {
                                    // Only the rows newly added for this SPS are collected, so
                                    // their child rows below are copied once and not again for a
                                    // later SPS with the same code.
                                    addedPPSRows.Add((Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow)result.ppsDetail.PPS.Rows.Add(thisRow.ItemArray));
                                }
                            }
                            if (result.ppsDetail.PPS.Count > 0)
                            {
                                foreach (Velneto.LandeTor.Datastore.WebReference.PPSDetail.PPSRow pps in addedPPSRows)
                                {
                                    foreach (DataRow thisRow in dsc.ppsDetail.PPS_ITEM.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.PPS_ITEM.Rows.Add(thisRow.ItemArray);
                                    }
                                    foreach (DataRow thisRow in dsc.ppsDetail.PPS_ITEM_EXTRA.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.PPS_ITEM_EXTRA.Rows.Add(thisRow.ItemArray);
                                    }
                                    foreach (DataRow thisRow in dsc.ppsDetail.RP_X_PPS.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.RP_X_PPS.Rows.Add(thisRow.ItemArray);
                                    }
                                    foreach (DataRow thisRow in dsc.ppsDetail.SPS_X_PPS.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.SPS_X_PPS.Rows.Add(thisRow.ItemArray);
                                    }
                                    foreach (DataRow thisRow in dsc.ppsDetail.PPS_PERSON_REFERENCE.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.PPS_PERSON_REFERENCE.Rows.Add(thisRow.ItemArray);
                                    }
                                    foreach (DataRow thisRow in dsc.ppsDetail.INTERPRETATION.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.INTERPRETATION.Rows.Add(thisRow.ItemArray);
                                    }
                                    foreach (DataRow thisRow in dsc.ppsDetail.LINKED_REPORT.Select("PPS_KEY = " + pps.PPS_KEY))
                                    {
                                        result.ppsDetail.LINKED_REPORT.Rows.Add(thisRow.ItemArray);
                                    }
                                    // PPS SITE_ tables follow the same rule as the SPS ones, keyed
                                    // by PPS_KEY: rows of tables without that column are copied
                                    // once, when the result table is still empty.
                                    foreach (DataTable tbl in dsc.ppsDetail.Tables)
                                    {
                                        if (tbl.ToString().StartsWith("SITE_"))
                                        {
                                            if (!result.ppsDetail.Tables.Contains(tbl.ToString()))
                                            {
                                                result.ppsDetail.Tables.Add(tbl.Clone());
                                            }
                                            if (tbl.Columns.Contains("PPS_KEY"))
                                            {
                                                foreach (DataRow thisRow in tbl.Select("PPS_KEY = " + pps.PPS_KEY))
                                                {
                                                    result.ppsDetail.Tables[tbl.ToString()].Rows.Add(thisRow.ItemArray);
                                                }
                                            }
                                            else if (result.ppsDetail.Tables[tbl.ToString()].Rows.Count == 0)
                                            {
                                                foreach (DataRow thisRow in tbl.Select())
                                                {
                                                    result.ppsDetail.Tables[tbl.ToString()].Rows.Add(thisRow.ItemArray);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Reached only when the source had more than one SPS row.
                return result;
            }
            return dsc;
        }
        #endregion cbShowHiddenStatuses event handlers        

        #endregion cbShowAllOrgs event handlers
        /// <summary>
        /// Clearing the active row as well as the selection leaves the grid with no current row.
        /// </summary>
        private void btnDeselectRows_Click(object sender, EventArgs e)
        {
            (this.ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid).Selected.Rows.Clear();
            (this.ultraTabControl1.SelectedTab.TabPage.Controls[0] as UltraGrid).ActiveRow = null;
        }
        /// <summary>
        /// The Word saviour form's controls are cleared before it is dropped, and the Word report
        /// is closed along with its application object before the components and base form are
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (wWordSaviorForm != null)
            {
                wWordSaviorForm.Controls.Clear();
            }
            wWordSaviorForm = null;


            #region Adobe
            // Same Word-reporting condition as the save prompt; the reporting system is nulled
            // after closing so later code sees no open document.
            if (WordProxyInf.WordProxyFactory.IsWordInstalled && !WordProxyInf.WordProxyFactory.UseAdobeInsteadOfWord && this.viewer.ReportingSystem != null)
            {
                this.viewer.ReportingSystem.Close();
                this.viewer.ReportingSystem.CloseApplicationObject();

                // RIS-13448  CR Remove Adobe crash reference:  Set ReportingSystem to null
                this.viewer.ReportingSystem = null;
            }
            #endregion
            cmbPrintersToolTip = null;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
