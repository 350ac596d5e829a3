/*
 * Gathers the active documents that can be chosen for the current study or order and sorts them
 * into flat grid tables by the link through which each was found: SPS code, requested procedure
 * code or study series. PopulateApplicableDocuments first builds a language clause. It then picks
 * one path by the configured mammography flow and the document-type filter, falling back to
 * walking the SPS detail or, when that is absent, the order detail. Every path reuses one scratch
 * Document set: a lookup fills it for one key, its DOCUMENT table is filtered, the matches are
 * merged into an accumulating set and added to a grid table, and the scratch set is cleared before
 * the next key. At the end the accumulated set becomes _DocumentsDS, each flat table is reduced to
 * distinct rows, and all four go to FillTotalDocumentHashTable.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// Reads _DSC, _DocumentTypeFilter, sPersonLanguageKey and CurrentContext. Writes
        /// _DocumentsDS and reassigns the four _Flat tables once all lookups are done.
        /// </summary>
        private void PopulateApplicableDocuments()
        {
            // spsDT can be null, in which case the order-detail branch further down supplies the
            // documents instead.
            SPSDetail spsDT = _DSC.spsDetail;
            // documentDTStudy collects every matched row across all lookups and ends up in
            // _DocumentsDS, while documentDT is scratch space that is reloaded and cleared for
            // each key.
            Document documentDTStudy = new Document();
            Document documentDT = new Document();
            // Every clause built below starts with " AND (", so it is appended straight after
            // another condition in each Select, including the ones inside the mammography helpers.
            string sADDITIONALWHERE = "";
            #region Patient language
            // Lay letters must match a language exactly and never accept documents with no
            // language. Example: patient key 3 with PatientLanguageLayLetters on gives " AND (col
            // = 3)", where col is the language column's name. With the setting off, or with
            // patient key -1, the default system language key is used instead.
            if (_DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter ||
                _DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeInterpretationLayLetter)
            {
                // Patient Language for Lay Letters and Interpretation Lay Letters
                if (((SystemConfiguration)GUIConfiguration.getInstance()).PatientLanguageLayLetters)
                {
                    // Weave in patient language or default system.  If there is no patient
                    // language, assume the default system.
                    if (sPersonLanguageKey == -1)
                        sADDITIONALWHERE = " AND (" + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).DefaultSystemLanguageKey + ")";
                    else
                        sADDITIONALWHERE = " AND (" + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " = " + sPersonLanguageKey + ")";
                }
                // Regardless of the patient language just use the default system language
                else
                    sADDITIONALWHERE = " AND (" + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).DefaultSystemLanguageKey + ")";
            }
            else
            {
                // All other document types also accept language-neutral documents. Example:
                // patient key -1 and default system language 1 give " AND (col = 1 OR col IS
                // NULL)".
                if (sPersonLanguageKey == -1)
                    sADDITIONALWHERE = " AND (" + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).DefaultSystemLanguageKey + " OR " + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " IS NULL)";
                else
                    sADDITIONALWHERE = " AND (" + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " = " + sPersonLanguageKey + " OR " + documentDT.DOCUMENT.LANGUAGE_KEYColumn.ColumnName + " IS NULL)";
            }
            #endregion Patient language
            // The helper compares DOCUMENT_TYPE_KEY with "=" rather than "in", so it depends on
            // the filter being exactly the single lay-letter key that this condition matched.
            if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM" && _DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter)
            {
                // if flow is MF_US_MM then get the final assessment BIRADS and filter letters by BIRADS_X_AUTO_TEXT.
                PopulateNewMammoLayLettersDocuments(documentDTStudy, sADDITIONALWHERE);
            }
            else
            {
                // _DocumentTypeFilter is a comma-separated key list used inside an SQL-style "in
                // (...)" clause. A letter-stream letter is asked for on its own, so the filter must
                // equal its key; a key such as 1 does not match within 12.
                if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "MF_US_MM"
                && (_DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_1ST_REMINDER_LETTER").ToString() ||
                _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_2ND_REMINDER_LETTER").ToString() ||
                _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_3RD_REMINDER_LETTER").ToString() ||
                _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_1ST_CERTIFIED_LETTER").ToString() ||
                _DocumentTypeFilter == GetDocTypeKeyByCode("MF_US_MM_2ND_CERTIFIED_LETTER").ToString()))
                    PopulateLetterStreamDocuments(documentDTStudy, sADDITIONALWHERE);
                else if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "EAMER_MM" && _DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeInterpretationLayLetter)
                {
                    // Receives the same accumulator and language clause as the other helpers.
                    PopulateInterpretationLayLettersDocuments(documentDTStudy, sADDITIONALWHERE);
                }
                else if (spsDT != null)
                {
                    // While this stays true, the block further down walks every SPS row. It is
                    // cleared only when the SPS linked to the current PPS is found and is not
                    // deleted.
                    bool doRevertBackLogic = true;
                    if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "US_MM" && _DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter &&
                      CurrentContext != null)
                    {
                        // find the SPS linked to the current PPS:
                        DataRow[] spsData = _DSC.spsDetail.SPS_X_PPS.Select(_DSC.spsDetail.SPS_X_PPS.PPS_KEYColumn.ColumnName + " = " + CurrentContext.PPSKEY);
                        // If no SPS_X_PPS row links to this PPS, the flag stays true and the full
                        // SPS walk runs instead.
                        if (spsData.Length > 0)
                        {
                            // Only the first linked row is used. Its SPS_ID is read as text and
                            // parsed back to decimal for the FindBySPS_ID lookup.
                            SPSDetail.SPSRow selectedSPSrow = spsDT.SPS.FindBySPS_ID(decimal.Parse(spsData[0][_DSC.spsDetail.SPS_X_PPS.SPS_IDColumn.ColumnName].ToString()));
                            // A missing or deleted SPS row leaves the flag true, so the code falls
                            // back to the full walk rather than offering nothing.
                            if (selectedSPSrow != null && selectedSPSrow.RowState != DataRowState.Deleted)
                            {
                                doRevertBackLogic = false;
                                // Document (SPS)
                                RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_SPS_CODE, documentDT.DOCUMENT_X_SPS_CODE.SPS_CODE_KEYColumn, selectedSPSrow.SPS_CODE_KEY);
                                // The lookup above loaded documentDT for this SPS code. This keeps
                                // only active documents whose type key appears in the filter list
                                // and whose language passes sADDITIONALWHERE.
                                DataRow[] selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                                  "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                // The matches go into the accumulator that becomes _DocumentsDS.
                                // The grid rows added below only reference these documents through
                                // doc.
                                documentDTStudy.Merge(selectedRows);
                                foreach (DataRow dr in selectedRows)
                                {

                                    Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                    // Example: SPS code key 42 with description "Chest PA" gives
                                    // "(42) Chest PA". The code key must exist in _SPSCodesDS,
                                    // because DESCRIPTION is read from the found row without a
                                    // null check.
                                    string DisplayName = "(" + selectedSPSrow.SPS_CODE_KEY + ") " + _SPSCodesDS.SPS_CODE.FindBySPS_CODE_KEY(selectedSPSrow.SPS_CODE_KEY).DESCRIPTION;
                                    // The three trailing arguments are filled as the SPS ID,
                                    // requested procedure ID and series key across the calls in
                                    // this file, with -1 in whichever positions do not apply to
                                    // this grid.
                                    AddDocumentRowToGrid(_FlatPSCDocuments, doc, DisplayName, selectedSPSrow.SPS_ID, -1, -1);
                                }
                                // Clearing is needed because the next lookup refills the same set.
                                // Leftover rows would otherwise match the next Select again and be
                                // listed under the wrong code.
                                documentDT.Clear();

                                // Document (RPCode)
                                foreach (SPSDetail.REQUESTED_PROCEDURERow reqPRrow in spsDT.REQUESTED_PROCEDURE)
                                {
                                    // Even in this narrowed path, requested procedures come from
                                    // the whole SPS detail, not only those belonging to the
                                    // selected SPS. Deleted rows are skipped because reading their
                                    // columns throws.
                                    if (reqPRrow.RowState == DataRowState.Deleted)
                                        continue;
                                    // Loads the documents tied to this requested procedure code
                                    // through DOCUMENT_X_RP_CODE into the emptied scratch set.
                                    RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_RP_CODE, documentDT.DOCUMENT_X_RP_CODE.RP_CODE_KEYColumn, reqPRrow.RP_CODE_KEY);
                                    selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                           "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                    documentDTStudy.Merge(selectedRows);
                                    foreach (DataRow dr in selectedRows)
                                    {
                                        Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                        // Example: RP code key 7 gives "(7) " followed by its
                                        // description. The key must exist in _RPCodesSD for the
                                        // same reason as the SPS code.
                                        string DisplayName = "(" + reqPRrow.RP_CODE_KEY + ") " + _RPCodesSD.RP_CODE.FindByRP_CODE_KEY(reqPRrow.RP_CODE_KEY).DESCRIPTION;
                                        AddDocumentRowToGrid(_FlatRPCodeDocuments, doc, DisplayName, -1, reqPRrow.REQUESTED_PROCEDURE_ID, -1);
                                    }
                                    // Cleared here as well, because the series lookup below reuses
                                    // documentDT for the same requested procedure.
                                    documentDT.Clear();

                                    // Document (STUDY_SERIES)
                                    if (!reqPRrow.IsSTUDY_SERIES_KEYNull())
                                    {
                                        // A series lookup happens only when the requested
                                        // procedure carries a series key; otherwise the procedure
                                        // contributes RP-code documents alone.
                                        RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_STUDY_SERIES, documentDT.DOCUMENT_X_STUDY_SERIES.STUDY_SERIES_KEYColumn, reqPRrow.STUDY_SERIES_KEY);
                                        selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                               "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                        documentDTStudy.Merge(selectedRows);
                                        foreach (DataRow dr in selectedRows)
                                        {
                                            Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                            // Unlike the code-based entries, series entries show
                                            // the plain description with no key prefix.
                                            string DisplayName = _StudySeriesDS.STUDY_SERIES.FindBySTUDY_SERIES_KEY(reqPRrow.STUDY_SERIES_KEY).DESCRIPTION;
                                            AddDocumentRowToGrid(_FlatSeriesDocuments, doc, DisplayName, -1, -1, reqPRrow.STUDY_SERIES_KEY);
                                        }
                                        documentDT.Clear();
                                    }
                                }
                            }
                        }
                    }

                    // The fallback runs the same SPS, RP-code and series lookups for every SPS row
                    // instead of a single one.
                    if (doRevertBackLogic)
                    {
                        foreach (SPSDetail.SPSRow rowSPS in spsDT.SPS)
                        {
                            // Deleted SPS rows are skipped before SPS_CODE_KEY is read, since
                            // reading a deleted row's value throws.
                            if (rowSPS.RowState == DataRowState.Deleted)
                                continue;
                            // Document (SPS)
                            RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_SPS_CODE, documentDT.DOCUMENT_X_SPS_CODE.SPS_CODE_KEYColumn, rowSPS.SPS_CODE_KEY);
                            DataRow[] selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                              "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                            documentDTStudy.Merge(selectedRows);
                            foreach (DataRow dr in selectedRows)
                            {

                                Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                string DisplayName = "(" + rowSPS.SPS_CODE_KEY + ") " + _SPSCodesDS.SPS_CODE.FindBySPS_CODE_KEY(rowSPS.SPS_CODE_KEY).DESCRIPTION;
                                AddDocumentRowToGrid(_FlatPSCDocuments, doc, DisplayName, rowSPS.SPS_ID, -1, -1);
                            }
                            documentDT.Clear();

                            // Document (RPCode)
                            foreach (SPSDetail.REQUESTED_PROCEDURERow reqPRrow in spsDT.REQUESTED_PROCEDURE)
                            {
                                // This loop sits inside the SPS loop, so every requested procedure
                                // is looked up once per non-deleted SPS row. The repeated grid
                                // rows are equal in all listed columns and are collapsed by the
                                // distinct pass at the end.
                                if (reqPRrow.RowState == DataRowState.Deleted)
                                    continue;
                                RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_RP_CODE, documentDT.DOCUMENT_X_RP_CODE.RP_CODE_KEYColumn, reqPRrow.RP_CODE_KEY);
                                selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                       "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                documentDTStudy.Merge(selectedRows);
                                foreach (DataRow dr in selectedRows)
                                {
                                    Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                    string DisplayName = "(" + reqPRrow.RP_CODE_KEY + ") " + _RPCodesSD.RP_CODE.FindByRP_CODE_KEY(reqPRrow.RP_CODE_KEY).DESCRIPTION;
                                    AddDocumentRowToGrid(_FlatRPCodeDocuments, doc, DisplayName, -1, reqPRrow.REQUESTED_PROCEDURE_ID, -1);
                                }
                                documentDT.Clear();

                                // Document (STUDY_SERIES)
                                if (!reqPRrow.IsSTUDY_SERIES_KEYNull())
                                {
                                    // Same series rule as in the narrowed path: this runs only
                                    // when STUDY_SERIES_KEY is set, and documentDT is cleared
                                    // afterwards.
                                    RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_STUDY_SERIES, documentDT.DOCUMENT_X_STUDY_SERIES.STUDY_SERIES_KEYColumn, reqPRrow.STUDY_SERIES_KEY);
                                    selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                           "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                    documentDTStudy.Merge(selectedRows);
                                    foreach (DataRow dr in selectedRows)
                                    {
                                        Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                        string DisplayName = _StudySeriesDS.STUDY_SERIES.FindBySTUDY_SERIES_KEY(reqPRrow.STUDY_SERIES_KEY).DESCRIPTION;
                                        AddDocumentRowToGrid(_FlatSeriesDocuments, doc, DisplayName, -1, -1, reqPRrow.STUDY_SERIES_KEY);
                                    }
                                    // Leaves the scratch set empty for the next requested
                                    // procedure or SPS row.
                                    documentDT.Clear();
                                }
                            }
                        }
                    }
                }
                else if (_DSC.orderDetail != null)
                {
                    // Order detail is consulted only when there is no SPS detail, so for a given
                    // call documents come from one source or the other, never both.
                    OrderDetail orderDetailDS = _DSC.orderDetail;
                    // With no ordered items nothing is added, and the flat tables go to the
                    // distinct pass unchanged.
                    if (orderDetailDS.ORDERED_PROCEDURE_ITEM.Count > 0)
                    {
                        foreach (OrderDetail.ORDERED_PROCEDURE_ITEMRow rowOPI in orderDetailDS.ORDERED_PROCEDURE_ITEM)
                        {
                            // A deleted item is skipped whole, before any of its columns is read.
                            if (rowOPI.RowState == DataRowState.Deleted)
                                continue;
                            // Document (RPCode)
                            if (!rowOPI.IsRP_CODE_KEYNull())
                            {
                                // An item without an RP code key skips this lookup but can still
                                // contribute through its SPS code key below.
                                RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_RP_CODE, documentDT.DOCUMENT_X_RP_CODE.RP_CODE_KEYColumn, rowOPI.RP_CODE_KEY);
                                DataRow[] selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                                  "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                documentDTStudy.Merge(selectedRows);
                                foreach (DataRow dr in selectedRows)
                                {
                                    Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                    // Example: RP code key 7 is shown as "(7) " plus its
                                    // description, the same label format used on the SPS path.
                                    string DisplayName = "(" + rowOPI.RP_CODE_KEY + ") " + _RPCodesSD.RP_CODE.FindByRP_CODE_KEY(rowOPI.RP_CODE_KEY).DESCRIPTION;
                                    AddDocumentRowToGrid(_FlatRPCodeDocuments, doc, DisplayName, -1, rowOPI.RP_CODE_KEY, -1);
                                }
                                documentDT.Clear();
                            }

                            // Document (SPS)
                            if (!rowOPI.IsSPS_CODE_KEYNull())
                            {
                                if (rowOPI.RowState == DataRowState.Deleted)
                                    continue;
                                // An item that has both keys is looked up twice, once per link
                                // table, and can appear in both the RP-code and the SPS grids.
                                RISDataStore.getInstance().getLookupTable(documentDT, documentDT.DOCUMENT_X_SPS_CODE, documentDT.DOCUMENT_X_SPS_CODE.SPS_CODE_KEYColumn, rowOPI.SPS_CODE_KEY);
                                DataRow[] selectedRows = documentDT.DOCUMENT.Select(documentDT.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " in (" + _DocumentTypeFilter + ") " +
                                                                                  "AND ACTIVE = 'Y'" + sADDITIONALWHERE);
                                documentDTStudy.Merge(selectedRows);
                                foreach (DataRow dr in selectedRows)
                                {
                                    Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                    // The label uses the same "(key) description" format, so the
                                    // code key must be present in _SPSCodesDS.
                                    string DisplayName = "(" + rowOPI.SPS_CODE_KEY + ") " + _SPSCodesDS.SPS_CODE.FindBySPS_CODE_KEY(rowOPI.SPS_CODE_KEY).DESCRIPTION;
                                    AddDocumentRowToGrid(_FlatPSCDocuments, doc, DisplayName, rowOPI.SPS_CODE_KEY, -1, -1);
                                }
                                // Cleared so the next ordered item's lookups start from an empty
                                // scratch set.
                                documentDT.Clear();
                            }
                        }
                    }
                }
            }


            // On the helper paths this is the same set that was passed to them, so their merged
            // rows end up here too.
            _DocumentsDS = documentDTStudy;

            //Remove Duplicate Rows
            _FlatPSCDocuments = SelectDistinct(_FlatPSCDocuments, new string[] { DocumentStudy, DocumentTypeColName, DocumentTypeKeyColName, DocumentKeyColName, DocumentArchiveKeyColName,
                                                                               DescriptionColName, DocumentDescriptionColName, PrintedDateColName, Printed,orgStructureKeyColName, orgStructureColName,
                                                                                DocumentColName, DocumentLanguageKeyColName, DocumentLanguageColName, spsIDColName, RequestedProcedureIDColName, seriesKeyColName, HideTypeColName });
            _FlatSeriesDocuments = SelectDistinct(_FlatSeriesDocuments, new string[] { DocumentStudy, DocumentTypeColName, DocumentTypeKeyColName, DocumentKeyColName,DocumentArchiveKeyColName,
                                                                               DescriptionColName, DocumentDescriptionColName, PrintedDateColName, Printed,orgStructureKeyColName, orgStructureColName,
                                                                                DocumentColName, DocumentLanguageKeyColName, DocumentLanguageColName, spsIDColName, RequestedProcedureIDColName, seriesKeyColName, HideTypeColName });
            _FlatRPCodeDocuments = SelectDistinct(_FlatRPCodeDocuments, new string[] { DocumentStudy, DocumentTypeColName, DocumentTypeKeyColName, DocumentKeyColName,DocumentArchiveKeyColName,
                                                                               DescriptionColName, DocumentDescriptionColName, PrintedDateColName, Printed,orgStructureKeyColName, orgStructureColName,
                                                                                DocumentColName, DocumentLanguageKeyColName, DocumentLanguageColName, spsIDColName, RequestedProcedureIDColName, seriesKeyColName, HideTypeColName });
            // All four calls use the same column list. A column added to the grid tables must
            // therefore be added to each list, or rows differing only in that column will be
            // merged.
            _FlatLetterStreamDocuments = SelectDistinct(_FlatLetterStreamDocuments, new string[] { DocumentStudy, DocumentTypeColName, DocumentTypeKeyColName, DocumentKeyColName,DocumentArchiveKeyColName,
                                                                               DescriptionColName, DocumentDescriptionColName, PrintedDateColName, Printed,orgStructureKeyColName, orgStructureColName,
                                                                                DocumentColName, DocumentLanguageKeyColName, DocumentLanguageColName, spsIDColName, RequestedProcedureIDColName, seriesKeyColName, HideTypeColName });


            // This runs after the distinct pass, so FillTotalDocumentHashTable receives the
            // reassigned, deduplicated tables rather than the originals.
            DataTable[] sourceTables = new DataTable[] { _FlatPSCDocuments, _FlatSeriesDocuments, _FlatRPCodeDocuments, _FlatLetterStreamDocuments };
            FillTotalDocumentHashTable(sourceTables);
        }

        /// <summary>
        /// Does nothing unless finding detail exists with at least one final assessment whose first
        /// row has a BIRADS key, and SPS detail exists. Only FINAL_ASSESMENT[0] is consulted.
        /// Matches are merged into wResultsDS and added to the SPS, RP-code and series grids.
        /// </summary>
        private void PopulateNewMammoLayLettersDocuments(Document wResultsDS, string LanguageFilter)
        {
            if (_DSC.findingDetail != null && _DSC.findingDetail.FINAL_ASSESMENT.Count > 0
                && !_DSC.findingDetail.FINAL_ASSESMENT[0].IsBIRADS_KEYNull() && _DSC.spsDetail != null)
            {
                Document myDocument = new Document();
                Birads myBirads = new Birads();
                // The BIRADS lookup set is fetched by data set name and replaces the freshly
                // created instance.
                myBirads = (Birads)RISDataStore.getInstance().getLookupTable(myBirads.DataSetName);

                // Picks the auto-text rows mapped to this document type and BIRADS key. The
                // language clause is built from the DOCUMENT column name, so BIRADS_X_AUTO_TEXT
                // must have a column of that name or Select throws.
                Birads.BIRADS_X_AUTO_TEXTRow[] birads_x_auto_textRow = (Birads.BIRADS_X_AUTO_TEXTRow[])myBirads.BIRADS_X_AUTO_TEXT.Select(
                    myBirads.BIRADS_X_AUTO_TEXT.DOCUMENT_TYPE_KEYColumn + " = " + _DocumentTypeFilter + " AND " +
                    myBirads.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn + " = " + _DSC.findingDetail.FINAL_ASSESMENT[0].BIRADS_KEY + LanguageFilter);

                DataRow[] selectedRows = null;
                // Select() with no arguments returns only current rows, so deleted SPS rows are
                // left out here without an explicit RowState check.
                foreach (SPSDetail.SPSRow rowSPS in _DSC.spsDetail.SPS.Select())
                {
                    // The scratch set is loaded once per SPS code, then filtered once for each
                    // mapped auto text.
                    RISDataStore.getInstance().getLookupTable(myDocument, myDocument.DOCUMENT_X_SPS_CODE, myDocument.DOCUMENT_X_SPS_CODE.SPS_CODE_KEYColumn, rowSPS.SPS_CODE_KEY);

                    foreach (Birads.BIRADS_X_AUTO_TEXTRow rowBirads in birads_x_auto_textRow)
                    {
                        // Example: if BIRADS key 4 maps to auto-text keys 10 and 11, two Selects
                        // run for each SPS code, and the grid receives the union of their matches.
                        selectedRows = myDocument.DOCUMENT.Select(myDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " = " + _DocumentTypeFilter + " AND " +
                            myDocument.DOCUMENT.AUTO_TEXT_KEYColumn + " = " + rowBirads.AUTO_TEXT_KEY +
                            " AND ACTIVE = 'Y'" + LanguageFilter);

                        // wResultsDS is the caller's accumulator, which becomes _DocumentsDS.
                        wResultsDS.Merge(selectedRows);

                        foreach (DataRow dr in selectedRows)
                        {
                            Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                            string DisplayName = "(" + rowSPS.SPS_CODE_KEY + ") " + _SPSCodesDS.SPS_CODE.FindBySPS_CODE_KEY(rowSPS.SPS_CODE_KEY).DESCRIPTION;
                            AddDocumentRowToGrid(_FlatPSCDocuments, doc, DisplayName, rowSPS.SPS_ID, -1, -1);
                        }
                    }
                    // Cleared only after every auto text has been checked, since all of them
                    // filter the same loaded set.
                    myDocument.Clear();
                }

                // As with the SPS rows, Select() leaves out deleted requested procedures.
                foreach (SPSDetail.REQUESTED_PROCEDURERow reqPRrow in _DSC.spsDetail.REQUESTED_PROCEDURE.Select())
                {
                    RISDataStore.getInstance().getLookupTable(myDocument, myDocument.DOCUMENT_X_RP_CODE, myDocument.DOCUMENT_X_RP_CODE.RP_CODE_KEYColumn, reqPRrow.RP_CODE_KEY);

                    foreach (Birads.BIRADS_X_AUTO_TEXTRow rowBirads in birads_x_auto_textRow)
                    {
                        selectedRows = myDocument.DOCUMENT.Select(myDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " = " + _DocumentTypeFilter + " AND " +
                            myDocument.DOCUMENT.AUTO_TEXT_KEYColumn + " = " + rowBirads.AUTO_TEXT_KEY +
                            " AND ACTIVE = 'Y'" + LanguageFilter);

                        wResultsDS.Merge(selectedRows);
                        foreach (DataRow dr in selectedRows)
                        {
                            Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                            string DisplayName = "(" + reqPRrow.RP_CODE_KEY + ") " + _RPCodesSD.RP_CODE.FindByRP_CODE_KEY(reqPRrow.RP_CODE_KEY).DESCRIPTION;
                            AddDocumentRowToGrid(_FlatRPCodeDocuments, doc, DisplayName, -1, reqPRrow.REQUESTED_PROCEDURE_ID, -1);
                        }
                    }
                    // Cleared before the series lookup below reuses myDocument for the same
                    // requested procedure.
                    myDocument.Clear();

                    // The series step runs only for requested procedures that have a series key,
                    // matching the rule in the main method.
                    if (!reqPRrow.IsSTUDY_SERIES_KEYNull())
                    {
                        RISDataStore.getInstance().getLookupTable(myDocument, myDocument.DOCUMENT_X_STUDY_SERIES, myDocument.DOCUMENT_X_STUDY_SERIES.STUDY_SERIES_KEYColumn, reqPRrow.STUDY_SERIES_KEY);
                        foreach (Birads.BIRADS_X_AUTO_TEXTRow rowBirads in birads_x_auto_textRow)
                        {
                            selectedRows = myDocument.DOCUMENT.Select(myDocument.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " = " + _DocumentTypeFilter + " AND " +
                                myDocument.DOCUMENT.AUTO_TEXT_KEYColumn + " = " + rowBirads.AUTO_TEXT_KEY +
                                " AND ACTIVE = 'Y'" + LanguageFilter);

                            wResultsDS.Merge(selectedRows);
                            foreach (DataRow dr in selectedRows)
                            {
                                Document.DOCUMENTRow doc = (Document.DOCUMENTRow)dr;
                                // Series entries show the plain series description, with no key
                                // prefix.
                                string DisplayName = _StudySeriesDS.STUDY_SERIES.FindBySTUDY_SERIES_KEY(reqPRrow.STUDY_SERIES_KEY).DESCRIPTION;
                                AddDocumentRowToGrid(_FlatSeriesDocuments, doc, DisplayName, -1, -1, reqPRrow.STUDY_SERIES_KEY);
                            }
                        }
                        // Leaves the scratch set empty before the next requested procedure's
                        // RP-code lookup.
                        myDocument.Clear();
                    }
                }
            }
        }
    }
}
