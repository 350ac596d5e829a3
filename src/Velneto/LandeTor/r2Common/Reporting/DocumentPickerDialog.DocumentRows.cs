/*
 * Collects candidate letter documents into flat DataTables that back the dialog's document grids,
 * and adds archived documents to the stored-documents grid. The interpretation path takes either
 * an already chosen interpretation letter key or the auto-text entries mapped to the
 * interpretation type. For each SPS row, requested procedure row and study series it then fills a
 * temporary Document set through RISDataStore, filters its DOCUMENT table, merges the matches into
 * the caller's result set and passes each one to AddDocumentRowToGrid. The letter-stream path does
 * the same, starting from the BIRADS key of the first order follow-up. AddArchiveRowToGrid inserts
 * at the top of _FlatStoredDocuments, may preselect the new row and refreshes the count header,
 * while FillTotalDocumentHashTable counts document keys across tables and PopulatePrinters fills
 * the printer combo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Properties;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using log4net;
using CentralManagement.Common;
using Infragistics.Documents.Excel;
using Infragistics.Win.UltraWinGrid.ExcelExport;
using WebReference = Velneto.LandeTor.Datastore.WebReference;

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// Fills the SPS, requested-procedure and series grids with interpretation lay letters, and
        /// also merges every matched DOCUMENT row into wResultsDS. LanguageFilter is appended
        /// verbatim to each Select expression, so it must be empty or begin with an AND clause. If
        /// a valid interpretation letter key already exists, only that document is kept; otherwise
        /// documents are matched by the auto-text keys of the interpretation type.
        /// </summary>
        private void PopulateInterpretationLayLettersDocuments(WebReference.Document wResultsDS,
                                                               string LanguageFilter)
        {
            // Proceeds only if there is an interpretation resolution row or a report row with an
            // interpretation type key, since interpTypeKey is taken from one of them. It also
            // needs spsDetail, because both loops read from it. If either condition fails it logs
            // and adds nothing.
            if (
                !((_DSC.ppsDetail != null && _DSC.ppsDetail.INTERPRETATION_RESOLUTION.Count > 0)
                    || (_DSC.reportDetail != null && _DSC.reportDetail.REPORT.Count > 0 &&
                        !_DSC.reportDetail.REPORT[0].IsINTERPRETATION_TYPE_KEYNull()))
                || (_DSC.spsDetail == null))
            {
                Logger.Log(124875, "PopulateInterpretationLayLettersDocuments: prerequisite parameters invalid");
                return;
            }

            WebReference.Document wAutoTextResultsDS = new WebReference.Document();
            WebReference.InterpretationType.INTERP_TYPE_X_AUTO_TEXTRow[]
                interpTypeXAutoTextRows = null;
            // Decimal.MinValue marks "not set" for both keys; interpLetterKey keeps that value
            // unless a valid letter key is found below.
            decimal interpTypeKey = Decimal.MinValue;
            DataRow[] documentRows = null;

            // Check if we already have an interpretation letter
            decimal interpLetterKey = Decimal.MinValue;
            // The stored letter key is used only if it is non-null and DistributionUtils accepts
            // it for this context; otherwise the auto-text search below runs.
            if (_DSC.ppsDetail != null && _DSC.ppsDetail.INTERPRETATION_RESOLUTION.Count > 0 &&
                !_DSC.ppsDetail.INTERPRETATION_RESOLUTION[0].IsINTERPRETATION_LETTER_KEYNull() &&
                DistributionUtils.IsValidInterpretationLetterKey(
                    _DSC.ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_LETTER_KEY,
                    _DSC))
            {
                interpLetterKey = _DSC.ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_LETTER_KEY;
            }

            // While interpLetterKey is still Decimal.MinValue, the auto-text rows for the
            // interpretation type are loaded. When a letter key was found they stay null, and
            // every loop below takes the interpLetterKey branch instead.
            if (interpLetterKey < 0) // interpLetterKey not valid. Start looking for new ones.
            {
                // Get the interpTypeXAutoText rows of interest
                //
                if (_DSC.ppsDetail != null && _DSC.ppsDetail.INTERPRETATION_RESOLUTION.Count > 0)
                {
                    // The resolution's type key takes priority over the report's.
                    interpTypeKey = _DSC.ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_TYPE_KEY;
                }
                else
                {
                    // Reached only when there is no resolution row, so the guard above ensures a
                    // report row with a non-null type key exists.
                    interpTypeKey = _DSC.reportDetail.REPORT[0].INTERPRETATION_TYPE_KEY;
                }

                WebReference.InterpretationType interpTypeDS = new WebReference.InterpretationType();
                interpTypeDS =
                    (WebReference.InterpretationType)
                    RISDataStore.getInstance().getLookupTable(interpTypeDS.DataSetName);
                interpTypeXAutoTextRows =
                    (WebReference.InterpretationType.INTERP_TYPE_X_AUTO_TEXTRow[])
                    interpTypeDS.INTERP_TYPE_X_AUTO_TEXT.Select(
                        interpTypeDS.INTERP_TYPE_X_AUTO_TEXT.DOCUMENT_TYPE_KEYColumn + " = " +
                        _DocumentTypeFilter
                        + " AND " + interpTypeDS.INTERP_TYPE_X_AUTO_TEXT.INTERPRETATION_TYPE_KEYColumn + " = " +
                        interpTypeKey + LanguageFilter);


                // Logs the search inputs together with the number of auto-text rows found and the
                // SPS and requested procedure counts.
                Logger.Log(124875,
                           String.Format(
                               "PopulateInterpretationLayLettersDocuments: LanguageFilter={0}\n InterpTypeKey={1}\n DocumentTypeFilter={2}\n interpTypeXAutoTextRows.Length={3}\n SPS.Count={4}\n RP.Count={5}",
                               LanguageFilter, interpTypeKey, _DocumentTypeFilter, interpTypeXAutoTextRows.Length,
                               _DSC.spsDetail.SPS.Count, _DSC.spsDetail.REQUESTED_PROCEDURE.Count));
            }

            // Iterate through the SPS rows, picking out letters by SPSCode
            foreach (WebReference.SPSDetail.SPSRow spsRow in _DSC.spsDetail.SPS.Select("", "", DataViewRowState.CurrentRows))
            {
                // Loads the documents linked to this SPS code into wAutoTextResultsDS, whose
                // DOCUMENT table the Selects below search. Select("", "", CurrentRows) above skips
                // deleted SPS rows but includes added and modified ones.
                RISDataStore.getInstance().getLookupTable(wAutoTextResultsDS,
                                                              wAutoTextResultsDS.DOCUMENT_X_SPS_CODE,
                                                              wAutoTextResultsDS.DOCUMENT_X_SPS_CODE.SPS_CODE_KEYColumn,
                                                              spsRow.SPS_CODE_KEY);

                // Keep __only__ those letters which the user picked from triage opt 3
                if (interpLetterKey > 0)
                {
                    // Only the previously chosen letter is kept, and only if it is linked to this
                    // SPS code; with no match nothing is added for this row.
                    documentRows = wAutoTextResultsDS.DOCUMENT.Select(wAutoTextResultsDS.DOCUMENT.DOCUMENT_KEYColumn + " = " + interpLetterKey);

                    // Merge puts the matches into the caller's result set before
                    // wAutoTextResultsDS is cleared at the end of this iteration.
                    wResultsDS.Merge(documentRows);

                    foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                    {
                        // Make sure documents has SPS row and SPS Code description
                        string spsCodeString = "(" + spsRow.SPS_CODE_KEY + ") "
                                               + _SPSCodesDS.SPS_CODE.FindBySPS_CODE_KEY(spsRow.SPS_CODE_KEY).
                                                     DESCRIPTION;
                        // The study text reads like "(12) Description" for SPS code key 12, and
                        // the code must exist in _SPSCodesDS for the description lookup. SPS_ID is
                        // the only real id; the requested procedure id and series key get the
                        // Decimal.MinValue sentinel.
                        AddDocumentRowToGrid(_FlatPSCDocuments, docRow,
                            spsCodeString, spsRow.SPS_ID, Decimal.MinValue, Decimal.MinValue);
                    }
                }
                else
                {
                    // Keep only those letters that are the right kind for this type of bundle
                    foreach (WebReference.InterpretationType.INTERP_TYPE_X_AUTO_TEXTRow interpXRow in
                        interpTypeXAutoTextRows)
                    {
                        // Each auto-text entry of the interpretation type picks active documents
                        // of the filtered document type and language. A document that matches
                        // several entries is passed to AddDocumentRowToGrid once per entry.
                        documentRows = wAutoTextResultsDS.DOCUMENT.Select(
                            wAutoTextResultsDS.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName
                            + " = " + _DocumentTypeFilter
                            + " AND " + wAutoTextResultsDS.DOCUMENT.AUTO_TEXT_KEYColumn +
                            " = " + interpXRow.AUTO_TEXT_KEY
                            + " AND ACTIVE = 'Y'" + LanguageFilter);

                        wResultsDS.Merge(documentRows);
                        foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                        {
                            string spsCodeString = "(" + spsRow.SPS_CODE_KEY + ") "
                                                   + _SPSCodesDS.SPS_CODE.FindBySPS_CODE_KEY(spsRow.SPS_CODE_KEY).
                                                         DESCRIPTION;
                            // Same study text and ids as the chosen-letter branch, so both
                            // branches produce the same kind of grid row for a document.
                            AddDocumentRowToGrid(_FlatPSCDocuments, docRow,
                                spsCodeString, spsRow.SPS_ID, Decimal.MinValue, Decimal.MinValue);
                        }
                    }
                }

                // Clearing after each SPS row stops documents found for one SPS code from being
                // found again under the next one.
                wAutoTextResultsDS.Clear();
            }
            // Iterate through the RP rows, picking out letters by RPCode
            foreach (
                WebReference.SPSDetail.REQUESTED_PROCEDURERow rpRow in
                    _DSC.spsDetail.REQUESTED_PROCEDURE.Select("", "", DataViewRowState.CurrentRows))
            {
                // Same lookup as for SPS rows but keyed by the requested procedure's RP code.
                // Results go to _FlatRPCodeDocuments, with REQUESTED_PROCEDURE_ID as the only real
                // id.
                RISDataStore.getInstance().getLookupTable(wAutoTextResultsDS,
                                                              wAutoTextResultsDS.DOCUMENT_X_RP_CODE,
                                                              wAutoTextResultsDS.DOCUMENT_X_RP_CODE.RP_CODE_KEYColumn,
                                                              rpRow.RP_CODE_KEY);

                if (interpLetterKey > 0)
                {
                    documentRows = wAutoTextResultsDS.DOCUMENT.Select(wAutoTextResultsDS.DOCUMENT.DOCUMENT_KEYColumn + " = " + interpLetterKey);

                    wResultsDS.Merge(documentRows);

                    foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                    {
                        // Make sure documents has RP row and RP Code description
                        string spsCodeString = "(" + rpRow.RP_CODE_KEY + ") "
                                               + _RPCodesSD.RP_CODE.FindByRP_CODE_KEY(rpRow.RP_CODE_KEY).
                                                     DESCRIPTION;
                        // The RP code must exist in _RPCodesSD; the text follows the SPS format,
                        // e.g. "(7) Description" for RP code key 7.
                        AddDocumentRowToGrid(_FlatRPCodeDocuments, docRow,
                            spsCodeString, Decimal.MinValue, rpRow.REQUESTED_PROCEDURE_ID, Decimal.MinValue);
                    }
                }
                else
                {
                    // Keep only those letters that are the right kind for this type of bundle
                    foreach (WebReference.InterpretationType.INTERP_TYPE_X_AUTO_TEXTRow interpXRow in
                        interpTypeXAutoTextRows)
                    {
                        documentRows = wAutoTextResultsDS.DOCUMENT.Select(
                            wAutoTextResultsDS.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName
                            + " = " + _DocumentTypeFilter
                            + " AND " + wAutoTextResultsDS.DOCUMENT.AUTO_TEXT_KEYColumn +
                            " = " + interpXRow.AUTO_TEXT_KEY
                            + " AND ACTIVE = 'Y'" + LanguageFilter);

                        wResultsDS.Merge(documentRows);
                        foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                        {
                            string spsCodeString = "(" + rpRow.RP_CODE_KEY + ") "
                                                   + _RPCodesSD.RP_CODE.FindByRP_CODE_KEY(rpRow.RP_CODE_KEY).
                                                         DESCRIPTION;
                            AddDocumentRowToGrid(_FlatRPCodeDocuments, docRow,
                                spsCodeString, Decimal.MinValue, rpRow.REQUESTED_PROCEDURE_ID, Decimal.MinValue);
                        }
                    }
                }

                // Cleared before the series lookup reuses the same data set, so series documents
                // are not mixed with RP-code documents.
                wAutoTextResultsDS.Clear();

                // Iterate through the RP rows, picking out letters by SERIES
                if (!rpRow.IsSTUDY_SERIES_KEYNull())
                {
                    // Series documents are searched only when the requested procedure has a study
                    // series. The series description becomes the study text and the series key is
                    // passed as the last id.
                    RISDataStore.getInstance().getLookupTable(wAutoTextResultsDS,
                                                                  wAutoTextResultsDS.DOCUMENT_X_STUDY_SERIES,
                                                                  wAutoTextResultsDS.DOCUMENT_X_STUDY_SERIES.STUDY_SERIES_KEYColumn,
                                                                  rpRow.STUDY_SERIES_KEY);

                    if (interpLetterKey > 0)
                    {
                        documentRows = wAutoTextResultsDS.DOCUMENT.Select(wAutoTextResultsDS.DOCUMENT.DOCUMENT_KEYColumn + " = " + interpLetterKey);

                        wResultsDS.Merge(documentRows);
                       
                        foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                        {
                            // The series key must exist in _StudySeriesDS for the description
                            // lookup.
                            AddDocumentRowToGrid(_FlatSeriesDocuments, docRow,
                                _StudySeriesDS.STUDY_SERIES.FindBySTUDY_SERIES_KEY(rpRow.STUDY_SERIES_KEY).
                                    DESCRIPTION, Decimal.MinValue, Decimal.MinValue, rpRow.STUDY_SERIES_KEY);
                        }
                    }
                    else
                    {
                        // Keep only those letters that are the right kind for this type of bundle
                        foreach (WebReference.InterpretationType.INTERP_TYPE_X_AUTO_TEXTRow interpXRow
                            in interpTypeXAutoTextRows)
                        {
                            documentRows = wAutoTextResultsDS.DOCUMENT.Select(
                                wAutoTextResultsDS.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName + " = " + _DocumentTypeFilter
                                + " AND " + wAutoTextResultsDS.DOCUMENT.AUTO_TEXT_KEYColumn +
                                " = " + interpXRow.AUTO_TEXT_KEY
                                + " AND ACTIVE = 'Y'" + LanguageFilter);

                            wResultsDS.Merge(documentRows);

                            foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                            {
                                AddDocumentRowToGrid(_FlatSeriesDocuments, docRow,
                                    _StudySeriesDS.STUDY_SERIES.FindBySTUDY_SERIES_KEY(rpRow.STUDY_SERIES_KEY).
                                        DESCRIPTION, Decimal.MinValue, Decimal.MinValue, rpRow.STUDY_SERIES_KEY);
                            }
                        }
                    }

                    // This clear sits only inside the series branch because the set was already
                    // cleared after the RP-code search.
                    wAutoTextResultsDS.Clear();
                }
            }
        }

        /// <summary>
        /// Fills the letter-stream grid with active documents whose auto-text keys are mapped to
        /// the original BIRADS key of the first order follow-up row, and merges the matches into
        /// wResultsDS. LanguageFilter is appended to each Select exactly as in the interpretation
        /// path.
        /// </summary>
        private void PopulateLetterStreamDocuments(WebReference.Document wResultsDS, string LanguageFilter)
        {
            // Without a follow-up row there is no BIRADS key to match, so nothing is added; only
            // row 0 is ever read.
            if (_DSC.orderDetail.ORDER_FOLLOWUP.Count == 0)
            {
                return;
            }

            WebReference.Document wAutoTextResultsDS = new WebReference.Document();

            WebReference.Birads biradsDS = new WebReference.Birads();
            biradsDS = (WebReference.Birads)(RISDataStore.getInstance().getLookupTable(biradsDS.DataSetName));
            // Example: document type filter 3 and original BIRADS key 4 give "<type column> = 3
            // AND <BIRADS column> = 4", followed by any language clause.
            WebReference.Birads.BIRADS_X_AUTO_TEXTRow[] autoTextRows =
                (WebReference.Birads.BIRADS_X_AUTO_TEXTRow[]) biradsDS.BIRADS_X_AUTO_TEXT.Select(
                    biradsDS.BIRADS_X_AUTO_TEXT.DOCUMENT_TYPE_KEYColumn + " = " + _DocumentTypeFilter
                    + " AND " + biradsDS.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn + " = " +
                    _DSC.orderDetail.ORDER_FOLLOWUP[0].ORIGINAL_BIRADS_KEY + LanguageFilter);

            // Load lookup table(s) - RISDataStore handles this by parsing for us
            RISDataStore.getInstance().loadLookupTable(wAutoTextResultsDS);
            // Unlike the interpretation path, the document table is loaded once without a key, and
            // every auto-text entry searches the same contents.
            foreach (WebReference.Birads.BIRADS_X_AUTO_TEXTRow autoTextRow in autoTextRows)
            {
                DataRow[] documentRows = wAutoTextResultsDS.DOCUMENT.Select(
                    wAutoTextResultsDS.DOCUMENT.DOCUMENT_TYPE_KEYColumn.ColumnName
                    + " = " + _DocumentTypeFilter
                    + " AND " + wAutoTextResultsDS.DOCUMENT.AUTO_TEXT_KEYColumn + " = " + autoTextRow.AUTO_TEXT_KEY
                    + " AND ACTIVE = 'Y'" + LanguageFilter);

                wResultsDS.Merge(documentRows);
                foreach (WebReference.Document.DOCUMENTRow docRow in documentRows)
                {
                    // Letter-stream rows have no study text, and all three ids are the
                    // Decimal.MinValue sentinel.
                    AddDocumentRowToGrid(_FlatLetterStreamDocuments, docRow, "", Decimal.MinValue, Decimal.MinValue, Decimal.MinValue);
                }
            }
            // The table is loaded once for all auto text rows, so it is cleared only after the
            // last of them.
            wAutoTextResultsDS.Clear();
        }

        /// <summary>
        /// Counts how often each document key occurs across all the given tables, adding to any
        /// counts already in totalDocuments. Example: tables holding keys {5, 7} and {5} raise the
        /// count for 5 by 2 and for 7 by 1. The key cell is parsed from its string form, so a
        /// DBNull or non-numeric cell makes Decimal.Parse throw a FormatException.
        /// </summary>
        private void FillTotalDocumentHashTable(System.Data.DataTable[] dtVec)
        {
            foreach (System.Data.DataTable dt in dtVec)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    if (this.totalDocuments.ContainsKey(Decimal.Parse(dr[DocumentKeyColName].ToString())))
                    {
                        // The stored count is read back through ToString and int.Parse, and the
                        // incremented value is written back as an int.
                        int currentCount = int.Parse(this.totalDocuments[Decimal.Parse(dr[DocumentKeyColName].ToString())].ToString());
                        this.totalDocuments[Decimal.Parse(dr[DocumentKeyColName].ToString())] = currentCount = currentCount + 1;
                    }
                    else
                        this.totalDocuments[Decimal.Parse(dr[DocumentKeyColName].ToString())] = 1;
                }

            }
        }
		
		/// <summary>
		/// Builds one grid row for a document and loads it into aFlatTable. The row is created from
		/// _FlatPSCDocuments and copied by position through ItemArray, so every target table must
		/// share _FlatPSCDocuments' column order. LoadDataRow with true accepts the change; if
		/// aFlatTable has a primary key, an existing row with the same key is updated instead of a
		/// second row being added.
		/// </summary>
		private void AddDocumentRowToGrid(DataTable aFlatTable, 
                                          WebReference.Document.DOCUMENTRow docRow, 
                                          string aSPSCodeDescription, 
                                          decimal aSpsID, 
                                          decimal aRequestedProcedureID, 
                                          decimal aSeriesKey)
        {
            decimal docKey = docRow.DOCUMENT_KEY;
            string description = "";
            if (!docRow.IsDESCRIPTIONNull())
            {
                description = docRow.DESCRIPTION;
            }
            // The document type key must exist in _DocumentTypesDS, because its NAME is read
            // without a null check.
            WebReference.DocumentType.DOCUMENT_TYPERow dtRow = _DocumentTypesDS.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(docRow.DOCUMENT_TYPE_KEY);
            string documentType = dtRow.NAME;

            // A document without a language gets an empty language name here and Decimal.MinValue
            // as its language key below.
            string docLanguage = "";
            if (!docRow.IsLANGUAGE_KEYNull())
            {
                docLanguage = _LanguageDS.LANGUAGE.FindByLANGUAGE_KEY(docRow.LANGUAGE_KEY).LANGUAGE;
            }

            DataRow newFlatRow = _FlatPSCDocuments.NewRow();
            newFlatRow[DocumentStudy] = aSPSCodeDescription;
            newFlatRow[DocumentTypeColName] = documentType;
            newFlatRow[DescriptionColName] = description;
            newFlatRow[DocumentKeyColName] = docKey;
            newFlatRow[DocumentTypeKeyColName] = docRow.DOCUMENT_TYPE_KEY;
            newFlatRow[spsIDColName] = aSpsID;
            newFlatRow[RequestedProcedureIDColName] = aRequestedProcedureID;            
            newFlatRow[seriesKeyColName] = aSeriesKey;
            // New candidate rows always start as not printed.
            newFlatRow[Printed] = false;
            
            if (!docRow.IsLANGUAGE_KEYNull())
            {
                newFlatRow[DocumentLanguageKeyColName] = docRow.LANGUAGE_KEY;
            }
            else
            {
                newFlatRow[DocumentLanguageKeyColName] = Decimal.MinValue;
            }
            newFlatRow[DocumentLanguageColName] = docLanguage;
            if (!docRow.IsORG_STRUCTURE_KEYNull())
            {
                newFlatRow[orgStructureKeyColName] = docRow.ORG_STRUCTURE_KEY;
                // The string from GetLocationString, built with "." as separator, has its first
                // character dropped; an empty result would make Remove throw. Without an org
                // structure key, both org columns keep their defaults.
                newFlatRow[orgStructureColName] = OrganizationStructureHelper.GetLocationString(docRow.ORG_STRUCTURE_KEY, ".").Remove(0,1);
            }
            aFlatTable.LoadDataRow(newFlatRow.ItemArray, true);
        }

        /// <summary>
        /// Adds an archived document to the stored-documents grid and refreshes the row count
        /// header. DataRowCollection.InsertAt accepts only a row created by the same table, so
        /// aFlatTable has to be _FlatStoredDocuments. sentToPrinter fills the Printed column, and
        /// addToTotalNewArchivedDocuments marks the row as newly archived.
        /// </summary>
        private void AddArchiveRowToGrid(DataTable aFlatTable, 
                                         WebReference.DocumentArchive.DOCUMENT_ARCHIVERow docRow, 
                                         string aDescription, bool sentToPrinter, bool addToTotalNewArchivedDocuments)
        {
            
            DataRow newFlatRow = aFlatTable.NewRow();
            newFlatRow[DocumentTypeColName] = _DocumentTypesDS.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(docRow.DOCUMENT_TYPE_KEY).NAME;
            newFlatRow[DescriptionColName] = aDescription;
            newFlatRow[PrintedDateColName] = docRow.CREATION_DATE;
            newFlatRow[DocumentArchiveKeyColName] = docRow.DOCUMENT_ARCHIVE_KEY;
            newFlatRow[DocumentColName] = (docRow.IsDOCUMENTNull()) ? null : docRow.DOCUMENT;
            newFlatRow[DocumentTypeKeyColName] = docRow.DOCUMENT_TYPE_KEY;
            newFlatRow[Printed] = sentToPrinter;
            // Empty descriptions are skipped as well as nulls, leaving the cell at its default.
            if (!docRow.IsDOCUMENT_DESCRIPTIONNull() && docRow.DOCUMENT_DESCRIPTION != string.Empty)
            {
                newFlatRow[DocumentDescriptionColName] = docRow.DOCUMENT_DESCRIPTION;
            }
            if (!docRow.IsORG_STRUCTURE_KEYNull())
            {
                newFlatRow[orgStructureKeyColName] = docRow.ORG_STRUCTURE_KEY;
                newFlatRow[orgStructureColName] = OrganizationStructureHelper.GetLocationString(docRow.ORG_STRUCTURE_KEY, ".").Remove(0,1);
            }
            // The language columns are set only when the key resolves to a LANGUAGE row; an
            // unknown key leaves both cells at their defaults instead of failing.
            if (!docRow.IsLANGUAGE_KEYNull())
            {
                WebReference.Language.LANGUAGERow languageRow = _LanguageDS.LANGUAGE.FindByLANGUAGE_KEY(docRow.LANGUAGE_KEY);
                if (languageRow != null)
                {
                    newFlatRow[DocumentLanguageKeyColName] = docRow.LANGUAGE_KEY;
                    newFlatRow[DocumentLanguageColName] = languageRow.LANGUAGE;
                }
            }
            // Inserting at position 0 puts the most recently added archived document at the top of
            // the table.
            _FlatStoredDocuments.Rows.InsertAt(newFlatRow, 0);

            // when schedule allows new documents it's important to update the header counter 
            if (addToTotalNewArchivedDocuments)
            {
                totalNewArchivedDocuments.Add(docRow.DOCUMENT_ARCHIVE_KEY);
            }

            // preselect the first newly inserted row in the archived documents grid
            if (addToTotalNewArchivedDocuments && ugPrintedDocs.DataSource == _FlatStoredDocuments)
            {
                // The grid row is found by comparing the archive key cell's text with the key's
                // string form, so both must format alike; the first match is used.
                UltraGridRow newArchivedRow = null;
                foreach (UltraGridRow ugr in ugPrintedDocs.Rows)
                {
                    if (ugr.Cells[DocumentArchiveKeyColName].Text == docRow.DOCUMENT_ARCHIVE_KEY.ToString())
                    {
                        newArchivedRow = ugr;
                        break;
                    }
                }

                // The row is added to the selection only in extended row selection mode; otherwise
                // nothing is selected.
                if (newArchivedRow != null && ugPrintedDocs.DisplayLayout.Override.SelectTypeRow == SelectType.Extended)
                {
                    ugPrintedDocs.Selected.Rows.Add(newArchivedRow);
                }
            }

            // Runs on every call, including for archived rows that are not new.
            UpdateRowCountHeader();
        }

        /// <summary>
        /// Adds every installed printer to cmbPrinters and selects the one equal to the default
        /// printer. If the default is not in the list, the selection is left unchanged; if names
        /// repeat, IndexOf selects the first one.
        /// </summary>
        private void PopulatePrinters()
        {
            string defaultPrinter = PrintEngine.GetDefaultPrinter();
            foreach (string printer in PrintEngine.GetInstalledPrinters())
            {
                this.cmbPrinters.Items.Add(printer);
                if (printer == defaultPrinter)
                {
                    this.cmbPrinters.SelectedIndex = this.cmbPrinters.Items.IndexOf(printer);
                }
            }
        }
    }
}
