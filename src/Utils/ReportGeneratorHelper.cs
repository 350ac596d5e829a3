/*
 * Turns stored report templates and auto-text bodies into finished report documents, using data
 * from a DataSetContainer. GenerateReport looks up the body and template rows, builds a Word
 * document file through a reporting system it creates, fills it from a STND_REPORT_ITEMS
 * datawindow, and returns the file bytes and the serialized document map. GenerateReportBodyRTF
 * works with a reporting system and datawindow supplied by the caller, fills only the auto-text
 * body and returns it as RTF. Both methods write a temporary file under
 * ReportingSettings.ReportingPath and try to delete it when they finish. Neither method throws:
 * each reports failure by returning false with a message in OutputMessage.
 */
using System;
using System.IO;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Logging;
using WordProxyInf;
using Velneto.LandeTor.r2Common.Word;
using Velneto.LandeTor.DataWindow.DataWindowBase;

using r2Common.Fields;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.DocumentDistribution;

namespace Velneto.LandeTor.UI.Utils
{
    class ReportGeneratorHelper
    {
        /// <summary>
        /// Message texts for the failure paths; each is logged and also passed through
        /// GUIIntercept.ApplyTranslation to fill OutputMessage.
        /// </summary>
        private const string REPORT_BODY_NOT_FOUND = "Docuemnt's body that is associated to the interpretation type does not exist.";
        private const string REPORT_TEMPLATE_NOT_FOUND = "Docuemnt's template that is associated to the interpretation type does not exist.";
        private const string FAILED_TO_CREATE_REPORTING_SYSTEM = "Failed to create reporting system.";
        private const string FAILED_TO_CREATE_DOCUMENT_MAP = "Failed to build document.";
        private const string FAILED_TO_CREATE_STND_REPORT_ITEMS_DWC = "Failed to create STAND_REPORT_ITEMS dwc.";

        /// <summary>
        /// Returns true with report and map filled on success; otherwise returns false with
        /// OutputMessage set. documentKey appears only in log messages.
        /// </summary>
        public static bool GenerateReport(DataSetContainer aDSC, decimal documentKey, decimal templateKey, decimal autoTextKey, 
            out byte[] report, out string map, out string OutputMessage)
        {
            // Out parameters are set first so that every early return leaves defined values, as C#
            // requires.
            OutputMessage = string.Empty;
            report = null;
            map = string.Empty;

            try
            {
                Document aDocument = new Document();
                // The new instance only supplies DataSetName; the shared lookup table from the
                // datastore replaces it.
                aDocument = (Document)RISDataStore.getInstance().getLookupTable(aDocument.DataSetName);
                Logger.Log(125428, "GenerateReport - Document key: " + documentKey);

                //This code is used to generate the report and to fill the report and report map column of Report table
                AutoText aAutoText = new AutoText();
                aAutoText = (AutoText)RISDataStore.getInstance().getLookupTable(aAutoText.DataSetName);
                // FindByAUTO_TEXT_KEY yields null when no row has the key, which the next check
                // turns into a translated failure message.
                AutoText.AUTO_TEXTRow aAutoTextRow = aAutoText.AUTO_TEXT.FindByAUTO_TEXT_KEY(autoTextKey);

                if (aAutoTextRow == null)
                {
                    Logger.Log(124885, "Docuemnt's body that is associated to the interpretation type does not exist. Auto text key: " + autoTextKey);
                    OutputMessage = GUIIntercept.ApplyTranslation(REPORT_BODY_NOT_FOUND);
                    return false;                    
                }

                // One key is requested, so the first element of the result is taken as its
                // details; this element supplies both the body document and its map.
                AutoTextDetails autoTextDetails = RISDataStore.getInstance().getAutoTextByAutoTextKeys(new decimal[] { aAutoTextRow.AUTO_TEXT_KEY })[0];
                Logger.Log(125428, "GenerateReport - Auto text key: " + autoTextKey);

                ReportTemplate reportTemplate = new ReportTemplate();
                reportTemplate = (ReportTemplate)RISDataStore.getInstance().getLookupTable(reportTemplate.DataSetName);
                ReportTemplate.REPORT_TEMPLATERow reportTemplateRow = reportTemplate.REPORT_TEMPLATE.FindByREPORT_TEMPLATE_KEY(templateKey);

                if (reportTemplateRow == null)
                {
                    Logger.Log(124885, "Docuemnt's template that is associated to the interpretation type does not exist. Report template key: " + templateKey);
                    OutputMessage = GUIIntercept.ApplyTranslation(REPORT_TEMPLATE_NOT_FOUND);
                    return false;
                }
                Logger.Log(125428, "GenerateReport - Report template key: " + templateKey);

                // ToFileTimeUtc counts 100-nanosecond ticks, so the stamp makes the file name
                // differ between calls made at different moments.
                string fileNameStamp = DateTime.Now.ToFileTimeUtc().ToString();
                // Uses the first PPS row, so aDSC must hold at least one. For example, PPS_KEY 42
                // with stamp 1234 gives ReportingPath\R42_1234.doc; the "\\" in the literal
                // becomes a single backslash.
                string docFileName = string.Format("{0}\\{1}.{2}", ReportingSettings.ReportingPath,
                    string.Format("R{0}_{1}", aDSC.ppsDetail.PPS[0].PPS_KEY, fileNameStamp), "doc");

                // Try to create a reporting object
                IReportingSystem reportingSystem = WordProxyFactory.CreateInstance();

                if (reportingSystem == null)
                {
                    Logger.Log(124885, ReportGeneratorHelper.FAILED_TO_CREATE_REPORTING_SYSTEM);
                    OutputMessage = GUIIntercept.ApplyTranslation(ReportGeneratorHelper.FAILED_TO_CREATE_REPORTING_SYSTEM);
                    return false;
                }
                Logger.Log(125428, "GenerateReport - Reporting system created");

                // The inner try/finally disposes the reporting system and deletes the temporary
                // file on success, on the early returns below, and on exceptions; exceptions still
                // reach the outer catch.
                try
                {
                    // Build the body and map document
                    string aTempFile = reportingSystem.BuildDocumentToFile(reportTemplateRow.CONTENTS, reportTemplateRow.MAP, docFileName, autoTextDetails.Doc, autoTextDetails.Map);

                    // A null DocumentMap after the build is treated as a failed build.
                    if (reportingSystem.DocumentMap == null)
                    {
                        Logger.Log(124885, ReportGeneratorHelper.FAILED_TO_CREATE_DOCUMENT_MAP);
                        OutputMessage = GUIIntercept.ApplyTranslation(ReportGeneratorHelper.FAILED_TO_CREATE_DOCUMENT_MAP);
                        return false;
                    }
                    Logger.Log(125428, "GenerateReport - BuildDocumentToFile succeed");

                    // Initialize the format datawindow and report object
                    DWContainer _reportDWC = (DWContainer)CachableDWContainer.GetInstance("DataWindow.dll", "DataWindow.dwc.STND_REPORT_ITEMS").Controls[0];
                    if (_reportDWC == null)
                    {
                        Logger.Log(124885, ReportGeneratorHelper.FAILED_TO_CREATE_STND_REPORT_ITEMS_DWC);
                        OutputMessage = GUIIntercept.ApplyTranslation(ReportGeneratorHelper.FAILED_TO_CREATE_STND_REPORT_ITEMS_DWC);
                        return false;
                    }
                    Logger.Log(125428, "GenerateReport - DataWindow.dwc.STND_REPORT_ITEMS created");
                    _reportDWC.ReadOnly = true;
                    Logger.Log(125428, "GenerateReport - DataWindow.dwc.STND_REPORT_ITEMS initialized");

                    // Load the datawindow with data and perform substitutions
                    _reportDWC.LoadData(aDSC.toDataSetArrayList(), reportingSystem.GetFieldNamesInDocument());
                    Logger.Log(125428, "GenerateReport - DataWindow.dwc.STND_REPORT_ITEMS LoadData succeed");

                    // Populate the body
                    
                    ReportHelper.Populate(reportingSystem, reportTemplateRow.CONTENTS, docFileName, _reportDWC, false, true, aDSC, true);
                    Logger.Log(125428, "GenerateReport - Populate succeed");

                    ReportHelper.PopulateCCField(reportingSystem, aDSC);
                    Logger.Log(125428, "GenerateReport - PopulateCCField succeed");

                    // Finalization runs after all field population and before Save, so its changes
                    // are part of the saved file.
                    FinalizationHelper.FinalizeReport(aDSC, reportingSystem);

                    reportingSystem.Save();
                    Logger.Log(125428, "GenerateReport - reportingSystem.Save succeed");
                    // Save and then Close come before the file is read, so the bytes returned are
                    // those of the saved document.
                    reportingSystem.Close(false);
                    Logger.Log(125428, "GenerateReport - reportingSystem.Close succeed");
                    
                    // The whole document file is read into memory; an exception here goes to the
                    // outer catch and the method returns false.
                    report = File.ReadAllBytes(docFileName);
                    // The map is still read from the reporting system after Close; it is
                    // serialized here so the caller receives it as text.
                    map = reportingSystem.DocumentMap.Serialize();
                    Logger.Log(125428, "GenerateReport - report row is updated");
                }
                finally
                {
                    // Dispose runs even when a step above throws or returns early; the variable is
                    // then cleared.
                    reportingSystem.Dispose();
                    reportingSystem = null;
                    try
                    {
                        //so the file can be used again (can only be used if no user has connections to it. also appears to create periodic file access errors for unknown reasons, so wrap it in a try-catch)
                        if (File.Exists(docFileName))
                        {
                            // Deletion errors are caught and logged only, so a file that cannot be
                            // deleted does not change the result.
                            File.Delete(docFileName);
                        }
                    }
                    catch (Exception x)
                    {
                        Logger.Log(124885, "GenerateReport delete temp file failed. Document key = " + documentKey.ToString() + " Exception: " + x.ToString());
                        //not critical if local disk not deleted, so just continue
                    }
                }

                // Reached only when every step inside the inner try finished without returning
                // false or throwing.
                return true;
            }
            catch (Exception e)
            {
                // Unlike the other failures, OutputMessage here holds the full exception text
                // rather than a translated message.
                Logger.Log(124885, "GenerateReport exception : " + e);
                OutputMessage = e.ToString();
                return false;
            }
        }


        /// <summary>
        /// Generate report body in RTF format.
        /// </summary>
        public static bool GenerateReportBodyRTF(DataSetContainer aDSC, decimal autoTextKey,
            DWContainer aDWC, IReportingSystem aWP, out string reportBodyRTF, out string OutputMessage)
        {
            Logger.Log(125428, "GenerateReportBodyRTF");

            OutputMessage = string.Empty;
            reportBodyRTF = string.Empty;
            try
            {
                Logger.Log(125428, "GenerateReportBodyRTF - Auto text key: " + autoTextKey);
                AutoText aAutoTextTable = new AutoText();
                aAutoTextTable = (AutoText)RISDataStore.getInstance().getLookupTable(aAutoTextTable.DataSetName);
                AutoText.AUTO_TEXTRow aAutoTextRow = aAutoTextTable.AUTO_TEXT.FindByAUTO_TEXT_KEY(autoTextKey);

                if (aAutoTextRow == null)
                {
                    Logger.Log(124885, "Docuemnt's body that is associated to the interpretation type does not exist. Auto text key: "
                        + autoTextKey);
                    OutputMessage = GUIIntercept.ApplyTranslation(REPORT_BODY_NOT_FOUND);
                    return false;
                }

                AutoTextDetails autoTextDetails = RISDataStore.getInstance().
                    getAutoTextByAutoTextKeys(new decimal[] { aAutoTextRow.AUTO_TEXT_KEY })[0];

                // Same naming scheme as GenerateReport, so aDSC again needs at least one PPS row
                // to build the file name.
                string fileNameStamp = DateTime.Now.ToFileTimeUtc().ToString();
                string docFileName = string.Format("{0}\\{1}.{2}", ReportingSettings.ReportingPath,
                    string.Format("R{0}_{1}", aDSC.ppsDetail.PPS[0].PPS_KEY, fileNameStamp), "doc");

                try
                {
                    // The stored body bytes are written unchanged to the temporary file, with no
                    // template merged in.
                    File.WriteAllBytes(docFileName, autoTextDetails.Doc);

                    // The map stored with the auto-text body is attached to aWP, so the field
                    // lookups below work against the body's own map.
                    aWP.DocumentMap = DocumentMap.Deserialize(autoTextDetails.Map);

                    // A null result from Deserialize is reported as a failed document build.
                    if (aWP.DocumentMap == null)
                    {
                        Logger.Log(124885, ReportGeneratorHelper.FAILED_TO_CREATE_DOCUMENT_MAP);
                        OutputMessage = GUIIntercept.ApplyTranslation(ReportGeneratorHelper.FAILED_TO_CREATE_DOCUMENT_MAP);
                        return false;
                    }
                    Logger.Log(125428, "GenerateReportBodyRTF - BuildDocumentToFile succeed");

                    Logger.Log(125428, "GenerateReportBodyRTF - DataWindow.dwc.STND_REPORT_ITEMS initialized");

                    // Load the datawindow with data and perform substitutions
                    aDWC.LoadData(aDSC.toDataSetArrayList(), aWP.GetFieldNamesInDocument());
                    Logger.Log(125428, "GenerateReportBodyRTF - DataWindow.dwc.STND_REPORT_ITEMS LoadData succeed");

                    // Populate the body
                    ReportHelper.Populate(aWP, null, docFileName, aDWC, false, false, aDSC, false);
                    Logger.Log(125428, "GenerateReportBodyRTF - Populate succeed");

                    ReportHelper.PopulateCCField(aWP, aDSC);
                    Logger.Log(125428, "GenerateReportBodyRTF - PopulateCCField succeed");

                    // The caller's reporting system does its own finalization here rather than
                    // going through FinalizationHelper.
                    aWP.FinalizeReport();

                    aWP.Save();
                    Logger.Log(125428, "GenerateReportBodyRTF - reportingSystem.Save succeed");
                    // The RTF is read after Save and before Close, while the document is still
                    // open.
                    reportBodyRTF = aWP.GetRTF();
                    Logger.Log(125428, "GenerateReportBodyRTF - reportingSystem.GetRTF succeed");

                    aWP.Close(false);
                    Logger.Log(125428, "GenerateReportBodyRTF - reportingSystem.Close succeed");

                    Logger.Log(125428, "GenerateReport - report row is updated");
                }
                finally
                {
                    // Only the temporary file is removed here; aWP is left for the caller to
                    // dispose.
                    try
                    {
                        if (File.Exists(docFileName))
                        {
                            File.Delete(docFileName);
                        }
                    }
                    catch (Exception x)
                    {
                        // A failed deletion is logged with the auto-text key and otherwise
                        // ignored.
                        Logger.Log(124885, "GenerateReportBodyRTF delete temp file failed. AutoTextKey = " +
                            autoTextKey.ToString() + " Exception: " + x.ToString());
                        //not critical if local disk not deleted, so just continue
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Log(124885, "GenerateReportBodyRTF exception : " + e);
                // As in GenerateReport, the untranslated exception text becomes the output message
                // and the method returns false.
                OutputMessage = e.ToString();
                return false;
            }


        }
    }
}
