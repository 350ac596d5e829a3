/*
 * Builds the document shown in the picker's viewer from a stored report template. It fills the
 * template's body with auto-text and its fields with the current data set container, trimming that
 * container to the selected study when asked. loadDocument reads the Document, AutoText and
 * ReportTemplate lookup tables from RISDataStore and writes the template and auto-text files to
 * the reporting folders. It then takes one of two paths: a Word proxy editor, or an Aspose-built
 * document saved as PDF and opened in a PDF viewer. For US_MM lay letters the auto-text key is
 * swapped for one tied to the BI-RADS level, trying languages in a fixed fallback order. Both
 * paths pick their data through the same check-box choice, where FilterDSCBySelectedRow builds a
 * reduced DataSetContainer holding only the chosen SPS, requested procedure or series and their
 * dependent rows.
 */
using System;
using System.IO;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;

using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using r2ReportingController;
using r2Common.Fields;
using Velneto.LandeTor.UI.Main_Components.Base;

using Velneto.LandeTor.r2Transcription;
using WordProxyInf;
using Velneto.LandeTor.UI.Views;
using r2Common;

namespace Velneto.LandeTor.r2Common.Reporting
{
	public partial class DocumentPickerDialog : RISForm
	{
        /// <summary>
        /// Loads the template for document key aDocKey and shows it filled in. The document row is
        /// looked up in the cached Document table, not in _DocumentsDS, which is only checked for
        /// having any rows; if it has none, nothing is loaded. The report template key comes from
        /// the document row, while the auto-text key may be replaced by the BI-RADS lookup below.
        /// </summary>
        private void loadDocument(decimal aDocKey)
        {

            Document lCachedPatientNotesDS = new Document();
            // The fresh instance only supplies DataSetName, the key under which the shared lookup
            // table is fetched; the variable is then pointed at the cached set. The same pattern
            // is used for AutoText, ReportTemplate and Birads below.
            lCachedPatientNotesDS = (Document)RISDataStore.getInstance().getLookupTable(((Document)lCachedPatientNotesDS).DataSetName);
            // In batch print the document key is stored in sDocKey, while sDocTypeKey and
            // sDocLanguageKey are set only when the row has a LANGUAGE_KEY, otherwise they keep
            // their earlier values. sDocLanguageKey is later the first language tried in the
            // BI-RADS lookup.
            if (sBatchPrint)
            {
                sDocKey = aDocKey;
                if (!((Document)lCachedPatientNotesDS).DOCUMENT.FindByDOCUMENT_KEY(aDocKey).IsLANGUAGE_KEYNull())
                {
                    sDocTypeKey = ((Document)lCachedPatientNotesDS).DOCUMENT.FindByDOCUMENT_KEY(aDocKey).DOCUMENT_TYPE_KEY;
                    sDocLanguageKey = ((Document)lCachedPatientNotesDS).DOCUMENT.FindByDOCUMENT_KEY(aDocKey).LANGUAGE_KEY;
                }
            }

            AutoText lCachedPatientNotesDS3 = new AutoText();
            lCachedPatientNotesDS3 = (AutoText)RISDataStore.getInstance().getLookupTable(((AutoText)lCachedPatientNotesDS3).DataSetName);

            ReportTemplate lCachedPatientNotesDS4 = new ReportTemplate();
            lCachedPatientNotesDS4 = (ReportTemplate)RISDataStore.getInstance().getLookupTable(((ReportTemplate)lCachedPatientNotesDS4).DataSetName);
         

            if (_DocumentsDS.DOCUMENT.Count > 0)
            {

                decimal lReportKey = ((Document)lCachedPatientNotesDS).DOCUMENT.FindByDOCUMENT_KEY(aDocKey).REPORT_TEMPLATE_KEY;
                decimal lAutoTextKey = ((Document)lCachedPatientNotesDS).DOCUMENT.FindByDOCUMENT_KEY(aDocKey).AUTO_TEXT_KEY;

                // The BI-RADS substitution happens only when the US_MM mammography flow is
                // configured, the picker is filtered to the configured lay-letter document type,
                // and _DSC has procedure step details.
                if (((SystemConfiguration)GUIConfiguration.getInstance()).MammographyFlowInUse == "US_MM"
                    && _DocumentTypeFilter == ((SystemConfiguration)GUIConfiguration.getInstance()).DocumentTypeLayLetter)
                {
                    if (_DSC.ppsDetail != null)//and the report is a lay letter
                    {

                        // A result of -1 means no BI-RADS level was found, and the document's own
                        // auto-text key is kept.
                        decimal biradsKey = getBiradLevelKey(_DSC);
                        if (biradsKey != -1)
                        {
                            Birads lCachedBiradsAutotext = new Birads();
                            lCachedBiradsAutotext = (Birads)RISDataStore.getInstance().getLookupTable(((Birads)lCachedBiradsAutotext).DataSetName);

                            DataRow[] foundDSRows;
                            // Language fallback for the BIRADS_X_AUTO_TEXT row: first the document
                            // language; then, if patient-language lay letters are on and a person
                            // language is known, that language; then the system default; then rows
                            // with no language; finally any row for the BI-RADS key. For example,
                            // if language 2 of the document has no row and patient language 5 has
                            // one, the row for 5 is used and the later steps are skipped.
                            foundDSRows = ((DataTable)lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT).Select(lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn.ColumnName + " = " + biradsKey + " AND " +
                                                                                                        lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.LANGUAGE_KEYColumn.ColumnName + " = " + sDocLanguageKey);
                            if (foundDSRows.Length == 0)
                            {
                                // When the patient-language option is off or no person language is
                                // set (-1), the person-language step is skipped and the default
                                // language is tried directly.
                                if (!((SystemConfiguration)GUIConfiguration.getInstance()).PatientLanguageLayLetters
                                    || sPersonLanguageKey == -1)
                                {
                                    foundDSRows = ((DataTable)lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT).Select(lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn.ColumnName + " = " + biradsKey + " AND " +
                                                                                                                lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.LANGUAGE_KEYColumn.ColumnName + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).DefaultSystemLanguageKey);
                                }
                                else
                                {
                                    foundDSRows = ((DataTable)lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT).Select(lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn.ColumnName + " = " + biradsKey + " AND " +
                                                                                                                lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.LANGUAGE_KEYColumn.ColumnName + " = " + sPersonLanguageKey);

                                    if (foundDSRows.Length == 0)
                                    {
                                        foundDSRows = ((DataTable)lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT).Select(lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn.ColumnName + " = " + biradsKey + " AND " +
                                                                                                                    lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.LANGUAGE_KEYColumn.ColumnName + " = " + ((SystemConfiguration)GUIConfiguration.getInstance()).DefaultSystemLanguageKey);
                                    }
                                }

                                //And if we don't find it on the default them we just need to pull lay the first system value found with that biradskey
                                if (foundDSRows.Length == 0)
                                {
                                    foundDSRows = ((DataTable)lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT).Select(lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn.ColumnName + " = " + biradsKey + " AND " +
                                                                                                                lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.LANGUAGE_KEYColumn.ColumnName + " IS NULL");
                                }
                                if (foundDSRows.Length == 0)
                                {
                                    // Last resort ignores language entirely; if several rows
                                    // match, the first one returned by Select wins.
                                    foundDSRows = ((DataTable)lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT).Select(lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.BIRADS_KEYColumn.ColumnName + " = " + biradsKey);

                                }
                            }

                            // If every step found nothing, lAutoTextKey stays the document's own
                            // value; otherwise only the first matching row supplies the new key.
                            if (foundDSRows.Length != 0)
                            {
                                lAutoTextKey = decimal.Parse(foundDSRows[0][lCachedBiradsAutotext.BIRADS_X_AUTO_TEXT.AUTO_TEXT_KEYColumn.ColumnName].ToString());
                            }
                        }
                    }
                }

                AutoText.AUTO_TEXTRow lATRow = lCachedPatientNotesDS3.AUTO_TEXT.FindByAUTO_TEXT_KEY(lAutoTextKey);
                ReportTemplate.REPORT_TEMPLATERow lRPRow = lCachedPatientNotesDS4.REPORT_TEMPLATE.FindByREPORT_TEMPLATE_KEY(lReportKey);



                // The template's binary contents are written to ReportingPath plus template name
                // plus .doc, overwriting any file of that name. The name is appended directly, so
                // ReportingPath must already end in a separator for the file to land inside that
                // folder.
                byte[] lTMPData = lRPRow.CONTENTS;

                string lNewFilename = ReportingSettings.ReportingPath + lRPRow.NAME + ".doc";

                File.WriteAllBytes(lNewFilename, lTMPData);
                // A Word proxy is created only when Word is installed; otherwise
                // viewer.ReportingSystem keeps whatever it already held, and the branch below
                // depends on that value together with UseAdobeInsteadOfWord.
                if (RISShellView.getInstance().IsWordInstalled)
                {
                    viewer.ReportingSystem = WordProxyFactory.CreateInstance();
                }

                if ((viewer.ReportingSystem != null) && (!WordProxyFactory.UseAdobeInsteadOfWord))
                {
                    // Word path: the template's field map is deserialized onto the proxy before
                    // Populate opens the written file. _DWC is taken as the first control of the
                    // cached STND_REPORT_ITEMS container and is needed later by LoadData and
                    // Refresh.
                    viewer.ReportingSystem.DocumentMap = DocumentMap.Deserialize(lRPRow.MAP);
                    _DWC = (DWContainer)CachableDWContainer.GetInstance("DataWindow.dll", "DataWindow.dwc.STND_REPORT_ITEMS").Controls[0];
                    ReportHelper.Populate(viewer.ReportingSystem, null, lNewFilename, null, false, false, _DSC);

                    // The editor control is added to the viewer and redrawn before the body
                    // auto-text is inserted.
                    viewer.Controls.Add(viewer.ReportingSystem.ProvideEditorControl());
                    viewer.ReportingSystem.ReDraw();


                    // Only the first InternalField named Body receives auto-text; if the template
                    // has none, this step is skipped and the fields are still populated below.
                    List<Field> lFields1 = viewer.ReportingSystem.DocumentMap.GetFieldsByName("Body", typeof(InternalField));
                    if (lFields1.Count > 0)
                    {

                        // The auto-text document and its map are written side by side in the
                        // auto-text folder, e.g. key 42 gives AT42.doc and AT42.xml, and the .doc
                        // path is what InsertDocumentMap receives.
                        string lNewFilename1 = Path.Combine(ReportingSettings.ReportingAutoTextPath, "AT" + lAutoTextKey.ToString() + ".doc");

                        // One key is requested, so index 0 of the result is its entry.
                        AutoTextDetails lTextDetails = RISDataStore.getInstance().getAutoTextByAutoTextKeys(new decimal[1] { lAutoTextKey })[0];

                        File.WriteAllBytes(lNewFilename1, lTextDetails.Doc);
                        File.WriteAllText(Path.ChangeExtension(lNewFilename1, ".xml"), lTextDetails.Map);

                        // The document is unprotected, the body field blanked to one space and the
                        // cursor moved onto it; only after that are the parent field ID read and
                        // the file inserted, so this order has to be kept.
                        viewer.ReportingSystem.UnProtect();

                        viewer.ReportingSystem.SetFieldValue(lFields1[0], " ");
                        viewer.ReportingSystem.MoveToField(lFields1[0]);

                        // InsertDocumentMap returns the fields of the inserted text;
                        // RenameBookmarks then maps the map's OldFields onto this list, and the
                        // cursor lands on the first jump field among NewFields.
                        List<Field> lNewListOfFields = viewer.ReportingSystem.DocumentMap.InsertDocumentMap(viewer.ReportingSystem.GetParentFieldID(), lNewFilename1);

                        // The auto-text is inserted only if its file exists and the proxy holds an
                        // open document.
                        if (File.Exists(lNewFilename1))
                        {
                            if ((viewer.ReportingSystem != null) && (viewer.ReportingSystem.Document != null))
                            {
                                viewer.ReportingSystem.InsertFileOutsideEditor(lNewFilename1);


                                viewer.ReportingSystem.RenameBookmarks(viewer.ReportingSystem.DocumentMap.OldFields, lNewListOfFields);

                                viewer.ReportingSystem.MoveToFirstJumpFieldIn(viewer.ReportingSystem.DocumentMap.NewFields);


                            }
                        }
                    }


                    DataSetContainer lCulledDataSetContainer;

                    // Ignoring other studies takes precedence; otherwise hidden statuses are
                    // filtered out unless they are shown; only with hidden statuses shown is the
                    // full _DSC used. LoadData gets the culled container, while Refresh still
                    // receives the full _DSC.
                    if (chkIgnoreOtherStudiesInDocumentPopulation.Checked)
                    {
                        lCulledDataSetContainer = FilterDSCBySelectedRow(_DSC, SelectedSpsID, SelectedRequestedProcedureID, SelectedSeriesKey);
                    }
                    else if (!cbShowHiddenStatuses.Checked)
                    {
                        //filter df statuses not on
                        lCulledDataSetContainer = FilterDSCByHiddenStatuses(_DSC);
                    }
                    else
                    {
                        lCulledDataSetContainer = _DSC;
                    }
                    // LoadData is limited to the field names actually present in the document.
                    _DWC.LoadData(lCulledDataSetContainer.toDataSetArrayList(), viewer.ReportingSystem.GetFieldNamesInDocument());
                    ReportHelper.Refresh(viewer.ReportingSystem, _DWC, _DSC);

                    viewer.ReportingSystem.UnProtect();
                    // After population the document is left unprotected and flagged as saved.
                    viewer.ReportingSystem.Saved = true;

                }
                else
                { //Aspose pdf

                    // Reached when no Word proxy is set or Adobe is configured instead of Word. It
                    // follows the same steps on asposeHelper but ends by saving a PDF and showing
                    // that.
                    asposeHelper.DocumentMap = DocumentMap.Deserialize(lRPRow.MAP);
                    _DWC = (DWContainer)CachableDWContainer.GetInstance("DataWindow.dll", "DataWindow.dwc.STND_REPORT_ITEMS").Controls[0];
                    // asposeHelper opens the template file written above, after its map has been
                    // set.
                    asposeHelper.OpenExistingDocument(lNewFilename);


                    // Body auto-text is handled as in the Word path, with the files written to the
                    // same AT names.
                    List<Field> lFields1 = asposeHelper.DocumentMap.GetFieldsByName("Body", typeof(InternalField));
                    if (lFields1.Count > 0)
                    {

                        string lNewFilename1 = Path.Combine(ReportingSettings.ReportingAutoTextPath, "AT" + lAutoTextKey.ToString() + ".doc");

                        AutoTextDetails lTextDetails = RISDataStore.getInstance().getAutoTextByAutoTextKeys(new decimal[1] { lAutoTextKey })[0];

                        File.WriteAllBytes(lNewFilename1, lTextDetails.Doc);
                        File.WriteAllText(Path.ChangeExtension(lNewFilename1, ".xml"), lTextDetails.Map);

                        asposeHelper.Unprotect();

                        asposeHelper.SetFieldValue(lFields1[0], " ", DocumentMap.FieldContentType.Text);

                        // Unlike the Word path, the map insertion and the file insertion are keyed
                        // to the body field's Id directly, with no cursor move and no jump to a
                        // first field afterwards.
                        List<Field> lNewListOfFields = asposeHelper.DocumentMap.InsertDocumentMap(lFields1[0].Id, lNewFilename1);

                        if (File.Exists(lNewFilename1))
                        {
                            if ((asposeHelper.Document != null))
                            {
                                asposeHelper.InsertDocumentAtBookmark(lFields1[0].Id, lNewFilename1);


                                asposeHelper.RenameBookmarks(asposeHelper.DocumentMap.OldFields, lNewListOfFields);
                            }
                        }
                    }


                    // Same data choice as the Word path; PopulateDocument gets the culled data
                    // through _DWC and the full _DSC.
                    DataSetContainer lCulledDataSetContainer;

                    if (chkIgnoreOtherStudiesInDocumentPopulation.Checked)
                    {
                        lCulledDataSetContainer = FilterDSCBySelectedRow(_DSC, SelectedSpsID, SelectedRequestedProcedureID, SelectedSeriesKey);
                    }
                    else if (!cbShowHiddenStatuses.Checked)
                    {
                        //filter df statuses not on
                        lCulledDataSetContainer = FilterDSCByHiddenStatuses(_DSC);
                    }
                    else
                    {
                        lCulledDataSetContainer = _DSC;
                    }
                    _DWC.LoadData(lCulledDataSetContainer.toDataSetArrayList(), asposeHelper.DocumentMap.GetFieldNamesInDocument());
                    asposeHelper.PopulateDocument(_DWC, _DSC);

                    asposeHelper.Unprotect();
                    // The PDF is saved next to the .doc under the template name, and a new viewer
                    // from PDFViewerFactory is assigned and opened on it before its control is
                    // added.
                    asposeHelper.SaveAsPDF(ReportingSettings.ReportingPath + lRPRow.NAME + ".pdf");
                    viewer.PDFsystem = PDFViewerFactory.GetPDFViewer();
                    viewer.PDFsystem.Open(ReportingSettings.ReportingPath + lRPRow.NAME + ".pdf");
                    viewer.Controls.Add(viewer.PDFsystem.GetControl());

                }
            }
        }

        /// <summary>
        /// Returns a DataSetContainer reduced to the selected SPS, requested procedure or series.
        /// Each ID uses -1 for not set, and only the first one set is applied, in the order SPS,
        /// requested procedure, series. Culling happens only when there is more than one SPS row,
        /// or more than one ordered procedure item; in every other case dsc itself is returned.
        /// spsDetail is checked first, so orderDetail is only considered when spsDetail is null.
        /// </summary>
        private Velneto.LandeTor.Datastore.WebReference.DataSetContainer FilterDSCBySelectedRow(DataSetContainer dsc, decimal aSpsID, decimal aRequestedProcedureID, decimal aSeriesKey)
        {
            if (dsc == null || (aSpsID == -1 && aRequestedProcedureID == -1 && aSeriesKey == -1))
            {
                return dsc;
            }
            if (dsc.spsDetail != null)
            {
                // With one SPS row or none there is nothing to cull, and the method falls through
                // to return dsc.
                if (dsc.spsDetail.SPS.Count > 1)
                {
                    // All detail sets except spsDetail, and ppsDetail when PPS rows get culled,
                    // are assigned straight across from dsc.
                    DataSetContainer culledDSC = new DataSetContainer();

                    culledDSC.patientDetail = dsc.patientDetail;
                    culledDSC.visitDetail = dsc.visitDetail;
                    culledDSC.orderDetail = dsc.orderDetail;
                    culledDSC.reportDetail = dsc.reportDetail;
                    culledDSC.ppsDetail = dsc.ppsDetail;
                    culledDSC.mergedPatientDetail = dsc.mergedPatientDetail;
                    culledDSC.mergedVisitDetail = dsc.mergedVisitDetail;
                    culledDSC.messageDetail = dsc.messageDetail;
                    culledDSC.patientFolderDetail = dsc.patientFolderDetail;
                    culledDSC.ppsMessage = dsc.ppsMessage;
                    culledDSC.scanDocumentDetail = dsc.scanDocumentDetail;
                    culledDSC.scanDocumentList = dsc.scanDocumentList;
                    culledDSC.orderRulesDetail = dsc.orderRulesDetail;
                    culledDSC.dictationDetail = dsc.dictationDetail;

                    // A set fetched with key -1 takes the place of spsDetail and receives only the
                    // chosen rows, added from each source row's ItemArray.
                    culledDSC.spsDetail = RISDataStore.getInstance().getSPSDetails(-1).spsDetail;

                    // By SPS ID only the first matching SPS row and its requested procedure are
                    // kept; index 0 is read, so a match is required.
                    if (aSpsID != -1)
                    {
                        SPSDetail.SPSRow[] lTmpSPS = (SPSDetail.SPSRow[])((DataTable)dsc.spsDetail.SPS).Select("SPS_ID = " + aSpsID);
                        ((DataTable)culledDSC.spsDetail.SPS).Rows.Add(lTmpSPS[0].ItemArray);
                        SPSDetail.REQUESTED_PROCEDURERow[] lTmpRP = (SPSDetail.REQUESTED_PROCEDURERow[])((DataTable)dsc.spsDetail.REQUESTED_PROCEDURE).Select("REQUESTED_PROCEDURE_ID = " + lTmpSPS[0].REQUESTED_PROCEDURE_ID);
                        ((DataTable)culledDSC.spsDetail.REQUESTED_PROCEDURE).Rows.Add(lTmpRP[0].ItemArray);
                    }
                    else if (aRequestedProcedureID != -1)
                    {
                        // By requested procedure: every SPS under it plus the procedure row
                        // itself.
                        foreach (SPSDetail.SPSRow dr in (SPSDetail.SPSRow[])((DataTable)dsc.spsDetail.SPS).Select("REQUESTED_PROCEDURE_ID = " + aRequestedProcedureID))
                        {
                            ((DataTable)culledDSC.spsDetail.SPS).Rows.Add(dr.ItemArray);
                        }
                        SPSDetail.REQUESTED_PROCEDURERow[] lTmpRP = (SPSDetail.REQUESTED_PROCEDURERow[])((DataTable)dsc.spsDetail.REQUESTED_PROCEDURE).Select("REQUESTED_PROCEDURE_ID = " + aRequestedProcedureID);
                        ((DataTable)culledDSC.spsDetail.REQUESTED_PROCEDURE).Rows.Add(lTmpRP[0].ItemArray);
                    }
                    else if (aSeriesKey != -1)
                    {
                        // By series: every requested procedure in that series, each with all of
                        // its SPS rows, so several procedures can be kept.
                        foreach (SPSDetail.REQUESTED_PROCEDURERow lInRp in (SPSDetail.REQUESTED_PROCEDURERow[])((DataTable)dsc.spsDetail.REQUESTED_PROCEDURE).Select("STUDY_SERIES_KEY = " + aSeriesKey))
                        {
                            foreach (SPSDetail.SPSRow dr in (SPSDetail.SPSRow[])((DataTable)dsc.spsDetail.SPS).Select("REQUESTED_PROCEDURE_ID = " + lInRp.REQUESTED_PROCEDURE_ID))
                            {
                                ((DataTable)culledDSC.spsDetail.SPS).Rows.Add(dr.ItemArray);
                            }
                            ((DataTable)culledDSC.spsDetail.REQUESTED_PROCEDURE).Rows.Add(lInRp.ItemArray);
                        }
                    }

                    // Copy Out the dependant tables
                    if (culledDSC.spsDetail.SPS.Count > 0)
                    {
                        // Dependent rows are gathered for each culled SPS row, iterating the array
                        // that Select() returns.
                        foreach (SPSDetail.SPSRow lCulledSPSRow in culledDSC.spsDetail.SPS.Select())
                        {
                            // The four SPS child tables are filtered by SPS_ID.
                            foreach (DataRow dr in ((DataTable)dsc.spsDetail.SPS_ITEM).Select("SPS_ID = " + lCulledSPSRow.SPS_ID))
                            {
                                ((DataTable)culledDSC.spsDetail.SPS_ITEM).Rows.Add(dr.ItemArray);
                            }
                            foreach (DataRow dr in ((DataTable)dsc.spsDetail.SPS_ITEM_EXTRA).Select("SPS_ID = " + lCulledSPSRow.SPS_ID))
                            {
                                ((DataTable)culledDSC.spsDetail.SPS_ITEM_EXTRA).Rows.Add(dr.ItemArray);
                            }
                            foreach (DataRow dr in ((DataTable)dsc.spsDetail.SPS_X_PPS).Select("SPS_ID = " + lCulledSPSRow.SPS_ID))
                            {
                                ((DataTable)culledDSC.spsDetail.SPS_X_PPS).Rows.Add(dr.ItemArray);
                            }
                            foreach (DataRow dr in ((DataTable)dsc.spsDetail.SPS_PERSON_REFERENCE).Select("SPS_ID = " + lCulledSPSRow.SPS_ID))
                            {
                                ((DataTable)culledDSC.spsDetail.SPS_PERSON_REFERENCE).Rows.Add(dr.ItemArray);
                            }
                            // SITE_ tables are cloned for schema on first sight. Those with an
                            // SPS_ID column get matching rows only, while the others are copied
                            // whole once, with the first culled SPS.
                            foreach (DataTable siteTable in dsc.spsDetail.Tables)
                            {
                                if (siteTable.ToString().StartsWith("SITE_"))
                                {
                                    if (!culledDSC.spsDetail.Tables.Contains(siteTable.ToString()))
                                    {
                                        culledDSC.spsDetail.Tables.Add(siteTable.Clone());
                                    }
                                    if (siteTable.Columns.Contains("SPS_ID"))
                                    {
                                        foreach (DataRow dr in siteTable.Select("SPS_ID = " + lCulledSPSRow.SPS_ID))
                                        {
                                            culledDSC.spsDetail.Tables[siteTable.ToString()].Rows.Add(dr.ItemArray);
                                        }
                                    }
                                    else if (culledDSC.spsDetail.Tables[siteTable.ToString()].Rows.Count == 0)
                                    {
                                        foreach (DataRow dr in siteTable.Select())
                                        {
                                            culledDSC.spsDetail.Tables[siteTable.ToString()].Rows.Add(dr.ItemArray);
                                        }
                                    }
                                }
                            }
                            // A PPS row is kept when its PPS_CODE_KEY equals the culled SPS row's
                            // SPS_CODE_KEY. If dsc has no PPS rows, ppsDetail stays the original
                            // set.
                            if (dsc.ppsDetail != null && dsc.ppsDetail.PPS.Count > 0)
                            {
                                // The PPS set is created once, on the first culled SPS row, and
                                // then collects the procedure steps of every culled SPS.
                                if (culledDSC.ppsDetail == dsc.ppsDetail)
                                {
                                    culledDSC.ppsDetail = RISDataStore.getInstance().getSPSDetails(-1).ppsDetail;
                                }
                                // lAddedPPSRows holds only the PPS rows added for this SPS, so
                                // child rows are copied once per PPS.
                                List<PPSDetail.PPSRow> lAddedPPSRows = new List<PPSDetail.PPSRow>();
                                foreach (DataRow dr in ((DataTable)dsc.ppsDetail.PPS).Select("PPS_CODE_KEY = " + lCulledSPSRow.SPS_CODE_KEY))
                                {
                                    // A PPS_KEY already present is skipped: if two culled SPS rows
                                    // share code 7, a PPS with code 7 and key 100 is added on the
                                    // first pass and skipped on the second, so its child rows are
                                    // not copied twice.
                                    if (((DataTable)culledDSC.ppsDetail.PPS).Select("PPS_KEY = " + dr["PPS_KEY"]).Length == 0)
                                    {
                                        lAddedPPSRows.Add((PPSDetail.PPSRow)((DataTable)culledDSC.ppsDetail.PPS).Rows.Add(dr.ItemArray));
                                    }
                                }

                                // The inner loop does nothing when this SPS added no new PPS rows.
                                if (culledDSC.ppsDetail.PPS.Count > 0)
                                {
                                    foreach (PPSDetail.PPSRow lCulledPPSRow in lAddedPPSRows)
                                    {
                                        // Seven PPS child tables are copied by PPS_KEY, including
                                        // the PPS side of SPS_X_PPS.
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.PPS_ITEM).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.PPS_ITEM).Rows.Add(dr.ItemArray);
                                        }
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.PPS_ITEM_EXTRA).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.PPS_ITEM_EXTRA).Rows.Add(dr.ItemArray);
                                        }
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.RP_X_PPS).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.RP_X_PPS).Rows.Add(dr.ItemArray);
                                        }
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.SPS_X_PPS).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.SPS_X_PPS).Rows.Add(dr.ItemArray);
                                        }
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.PPS_PERSON_REFERENCE).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.PPS_PERSON_REFERENCE).Rows.Add(dr.ItemArray);
                                        }
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.INTERPRETATION).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.INTERPRETATION).Rows.Add(dr.ItemArray);
                                        }
                                        foreach (DataRow dr in ((DataTable)dsc.ppsDetail.LINKED_REPORT).Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                        {
                                            ((DataTable)culledDSC.ppsDetail.LINKED_REPORT).Rows.Add(dr.ItemArray);
                                        }
                                        // SITE_ tables of ppsDetail follow the same rule as those
                                        // of spsDetail, keyed by PPS_KEY instead of SPS_ID.
                                        foreach (DataTable siteTable in dsc.ppsDetail.Tables)
                                        {
                                            if (siteTable.ToString().StartsWith("SITE_"))
                                            {
                                                if (!culledDSC.ppsDetail.Tables.Contains(siteTable.ToString()))
                                                {
                                                    culledDSC.ppsDetail.Tables.Add(siteTable.Clone());
                                                }
                                                if (siteTable.Columns.Contains("PPS_KEY"))
                                                {
                                                    foreach (DataRow dr in siteTable.Select("PPS_KEY = " + lCulledPPSRow.PPS_KEY))
                                                    {
                                                        culledDSC.ppsDetail.Tables[siteTable.ToString()].Rows.Add(dr.ItemArray);
                                                    }
                                                }
                                                else if (culledDSC.ppsDetail.Tables[siteTable.ToString()].Rows.Count == 0)
                                                {
                                                    foreach (DataRow dr in siteTable.Select())
                                                    {
                                                        culledDSC.ppsDetail.Tables[siteTable.ToString()].Rows.Add(dr.ItemArray);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    return culledDSC;
                }
            }
            else if (dsc.orderDetail != null)
            {
                // The order path culls only when there is more than one ordered procedure item.
                if (dsc.orderDetail.ORDERED_PROCEDURE_ITEM.Count > 1)
                {
                    DataSetContainer culledDSC = new DataSetContainer();

                    culledDSC.patientDetail = dsc.patientDetail;
                    culledDSC.ppsDetail = dsc.ppsDetail;
                    culledDSC.spsDetail = dsc.spsDetail;
                    culledDSC.reportDetail = dsc.reportDetail;
                    culledDSC.visitDetail = dsc.visitDetail;
                    culledDSC.mergedPatientDetail = dsc.mergedPatientDetail;

                    culledDSC.mergedVisitDetail = dsc.mergedVisitDetail;
                    culledDSC.messageDetail = dsc.messageDetail;
                    culledDSC.patientFolderDetail = dsc.patientFolderDetail;
                    culledDSC.ppsMessage = dsc.ppsMessage;
                    culledDSC.scanDocumentDetail = dsc.scanDocumentDetail;
                    culledDSC.scanDocumentList = dsc.scanDocumentList;
                    culledDSC.orderRulesDetail = dsc.orderRulesDetail;
                    culledDSC.dictationDetail = dsc.dictationDetail;


                    // A set fetched with key -1 replaces orderDetail; ORDERS and the other
                    // order-level tables are copied whole, and only ORDERED_PROCEDURE_ITEM is
                    // filtered.
                    culledDSC.orderDetail = RISDataStore.getInstance().getOrderDetail(-1).orderDetail;

                    foreach (DataRow lR in ((DataTable)dsc.orderDetail.ORDERS).Select()) { ((DataTable)culledDSC.orderDetail.ORDERS).Rows.Add(lR.ItemArray); }
                    foreach (DataRow lR in ((DataTable)dsc.orderDetail.ORDER_INDICATION).Select()) { ((DataTable)culledDSC.orderDetail.ORDER_INDICATION).Rows.Add(lR.ItemArray); }
                    foreach (DataRow lR in ((DataTable)dsc.orderDetail.ORDER_PERSON_REFERENCE).Select()) { ((DataTable)culledDSC.orderDetail.ORDER_PERSON_REFERENCE).Rows.Add(lR.ItemArray); }
                    foreach (DataRow lR in ((DataTable)dsc.orderDetail.PATIENT_LOG_COMMENT).Select()) { ((DataTable)culledDSC.orderDetail.PATIENT_LOG_COMMENT).Rows.Add(lR.ItemArray); }
                    foreach (DataRow lR in ((DataTable)dsc.orderDetail.ORDER_MESSAGE_LOG).Select()) { ((DataTable)culledDSC.orderDetail.ORDER_MESSAGE_LOG).Rows.Add(lR.ItemArray); }
                    foreach (DataRow lR in ((DataTable)dsc.orderDetail.DOCUMENT_ARCHIVE).Select()) { ((DataTable)culledDSC.orderDetail.DOCUMENT_ARCHIVE).Rows.Add(lR.ItemArray); }

                    // Here aSpsID is matched against SPS_CODE_KEY and aRequestedProcedureID
                    // against RP_CODE_KEY. With only aSeriesKey set, no ordered procedure items
                    // are copied.
                    if (aSpsID != -1)
                    {
                        foreach (DataRow dr in ((DataTable)dsc.orderDetail.ORDERED_PROCEDURE_ITEM).Select("SPS_CODE_KEY = " + aSpsID))
                        {
                            ((DataTable)culledDSC.orderDetail.ORDERED_PROCEDURE_ITEM).Rows.Add(dr.ItemArray);
                        }
                    }
                    else if (aRequestedProcedureID != -1)
                    {
                        foreach (DataRow dr in ((DataTable)dsc.orderDetail.ORDERED_PROCEDURE_ITEM).Select("RP_CODE_KEY = " + aRequestedProcedureID))
                        {
                            ((DataTable)culledDSC.orderDetail.ORDERED_PROCEDURE_ITEM).Rows.Add(dr.ItemArray);
                        }
                    }
                    // Every SITE_ table of orderDetail is copied with all its rows, since none is
                    // filtered by key; a table is cloned for schema only when the culled set lacks
                    // it.
                    foreach (DataTable siteTable in dsc.orderDetail.Tables)
                    {
                        if (siteTable.ToString().StartsWith("SITE_"))
                        {
                            if (!culledDSC.orderDetail.Tables.Contains(siteTable.ToString()))
                            {
                                culledDSC.orderDetail.Tables.Add(siteTable.Clone());
                            }
                            foreach (DataRow dr in siteTable.Select())
                            {
                                culledDSC.orderDetail.Tables[siteTable.ToString()].Rows.Add(dr.ItemArray);
                            }
                        }
                    }

                    return culledDSC;
                }
            }
            // Reached when dsc has neither spsDetail nor orderDetail, or too few rows to cull.
            return dsc;
        }
	}
}
