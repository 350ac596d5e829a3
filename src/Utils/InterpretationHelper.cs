/*
 * Static helpers drive the interpretation-resolution workflow: they ask a registered event handler
 * to resolve interpretation data, check status and interpretation type keys against lookup tables,
 * record the chosen resolution on the PPS dataset, and build report rows, report documents and
 * report bodies. GenerateReport calls CreateReportRow first and then
 * GenerateReportForInterpretationType, which writes into the last REPORT row, so the two must run
 * in that order on the same DataSetContainer. The state these methods share lives in the
 * container's tables (reportDetail.REPORT, ppsDetail.PPS, INTERPRETATION and
 * INTERPRETATION_RESOLUTION) and in the static resolution event. Most methods log failures and
 * return false or null instead of throwing. SaveInterperetationData,
 * InterpretationResolutionExist, GetInterpretationRowFromInterpretationResolution and
 * IsDoubleReadStatusKey have no try/catch, so their exceptions reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.LandeTor.Datastore.WebReference;

using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.EAMER;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using WordProxyInf;
using SerializationTools;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Utils
{
    /// <summary>
    /// Every member is static, and the only static state is the EAMERMammoGetResolution event, so
    /// handlers attached to it serve every caller in the process.
    /// </summary>
    public class InterpretationHelper
    {
        #region Delagates
        /// <summary>
        /// Delegate for raising event for EAMER mammo get resolution
        /// </summary>
        public delegate ResolvedInterpretationData EAMERMammoGetResolutionEvent(DataSetContainer aDSC);
        #endregion

        /// <summary>
        /// getResolution invokes this event directly. If several handlers are attached, the
        /// multicast call returns the value of the last one. With none attached, resolution always
        /// yields null.
        /// </summary>
        public static event EAMERMammoGetResolutionEvent EAMERMammoGetResolution;

        #region Private functions
        /// <summary>
        /// FAILED_TO_FIND_DOCUMENT is logged untranslated and also passed through
        /// GUIIntercept.ApplyTranslation to form the message returned to the caller.
        /// NO_DOCUMENT_ASSOCIATED is only used in translated form.
        /// </summary>
        private const string FAILED_TO_FIND_DOCUMENT = "Failed to find document for report.";
        private const string NO_DOCUMENT_ASSOCIATED = "No document is associated to the interpretation type.";
        private const string INTERPRETATION_ROW_IS_NULL = "Interpretation row is null.";
        #endregion

        #region Public functions
        /// <summary>
        /// Returns null in two cases: no handler is registered, or the handler path throws. A null
        /// aDSC fails at the Copy call and lands in the catch, so it also produces null.
        /// </summary>
        public static ResolvedInterpretationData getResolution(DataSetContainer aDSC)
        {
            if (EAMERMammoGetResolution != null)
            {
                try
                {
                    // The handler receives the result of aDSC.Copy() rather than aDSC itself.
                    ResolvedInterpretationData resolvedInterpretationRow = EAMERMammoGetResolution(aDSC.Copy());

                    // If the handler returns null, this line throws a NullReferenceException. The
                    // catch then logs it and returns null, so callers see the same result as a
                    // failed resolution.
                    Logger.Log(124906, "getResolution - Status key: " + resolvedInterpretationRow.StatusKey);
                    Logger.Log(124906, "getResolution - Interpretation type key: " + resolvedInterpretationRow.InterpretationTypeKey);
                    Logger.Log(124906, "getResolution - Interpretation row key: " + resolvedInterpretationRow.InterpretationRowKey);

                    return resolvedInterpretationRow;
                }
                catch (Exception exception)
                {
                    Logger.Log(124868, "getResolution - Failed to resolve interpretation data. Exception: " + exception);
                    return null;
                }
            }
            else
            {
                Logger.Log(124868, "getResolution - EAMER Resolution plugin is not properly registered.");
                return null;
            }
        }

        /// <summary>
        /// Returns true only when an active INTERPRETATION_TYPE row with this key has
        /// REPORT_REQUIRED exactly "Y". A missing key, an inactive row, any other flag value or an
        /// exception all give false.
        /// </summary>
        public static bool isReportRequired(decimal interpretationTypeKey)
        {
            try
            {
                InterpretationType iTypeTable = new InterpretationType();
                // The freshly constructed table only supplies DataSetName. It is then replaced by
                // the shared lookup table from the data store.
                iTypeTable = (InterpretationType)RISDataStore.getInstance().getLookupTable(iTypeTable.DataSetName);
                // The filter is built from the column names. For key 12 it reads
                // "INTERPRETATION_TYPE_KEY = 12 and ACTIVE = 'Y'", so inactive types are treated
                // the same as keys that do not exist.
                InterpretationType.INTERPRETATION_TYPERow[] interpRows = (InterpretationType.INTERPRETATION_TYPERow[])iTypeTable.INTERPRETATION_TYPE.Select(iTypeTable.INTERPRETATION_TYPE.INTERPRETATION_TYPE_KEYColumn + " = " + interpretationTypeKey + " and " +
                                                                                                                                                            iTypeTable.INTERPRETATION_TYPE.ACTIVEColumn + " = 'Y'");
                if(interpRows.Length == 0)
                {
                    Logger.Log(124885, "isReportRequired - Interpretation type key does not exist. Interpretation type key : " + interpretationTypeKey);
                    return false;
                }
                else
                {
                    // Only the first matching row is checked. The comparison is case-sensitive, so
                    // "y" counts as not required.
                    if(interpRows[0].REPORT_REQUIRED == "Y")
                    {
                        Logger.Log(124906, "isReportRequired - True - Interpretation row key: " + interpretationTypeKey);
                        return true;
                    }
                    else
                    {
                        Logger.Log(124906, "isReportRequired - False - Interpretation row key: " + interpretationTypeKey);
                        return false;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Log(124885, "isReportRequired - Exception : " + exception);
                return false;
            }
        }

        /// <summary>
        /// The report row must exist before generation, because GenerateReportForInterpretationType
        /// writes into the last REPORT row. If the row cannot be created, generation is skipped and
        /// OutputMessage keeps the creation error.
        /// </summary>
        public static bool GenerateReport(ResolvedInterpretationData resolvedInterpretationData, DataSetContainer aDSC, out string OutputMessage)
        {
            bool success = true;
            
            // OutputMessage is set here even on success and is overwritten by the generation step.
            // If row creation fails, it keeps the exception text from CreateReportRow.
            success = CreateReportRow(aDSC, resolvedInterpretationData, out OutputMessage);
            if(success)
            {
                // Uses the type key from the resolved data. The report row's template and body
                // keys are filled in from the document that this step finds.
                success = GenerateReportForInterpretationType(aDSC, resolvedInterpretationData.InterpretationTypeKey, out OutputMessage);
            }
            return success;
        }

        /// <summary>
        /// This will generate the report for submitted interpretation type.
        /// </summary>
        public static bool GenerateReportForInterpretationType(DataSetContainer aDSC, decimal interpretationTypeKey, out string OutputMessage)
        {
            OutputMessage = string.Empty;
            try
            {
                // The document type comes from configuration and goes through Convert.ToDecimal. A
                // value that cannot be converted throws, and the catch below turns that into false
                // with the exception text.
                List<Document.DOCUMENTRow> documentRows = DistributionUtils.FindInterpretationDocument(interpretationTypeKey, Convert.ToDecimal(GUIConfiguration.getInstance().DocumentTypeDiagnosticReport), aDSC);
                
                // A null list and an empty list are reported with different messages, but both
                // return false before the REPORT table is touched.
                if (documentRows == null)
                {
                    Logger.Log(125427, FAILED_TO_FIND_DOCUMENT);
                    OutputMessage = GUIIntercept.ApplyTranslation(FAILED_TO_FIND_DOCUMENT);
                    return false;
                }

                if (documentRows.Count == 0)
                {
                    Logger.Log(125427, "No document is associated to the interpretation type. Interpretation type key: " + interpretationTypeKey);
                    OutputMessage = GUIIntercept.ApplyTranslation(NO_DOCUMENT_ASSOCIATED);
                    return false;
                }

                Document docTable = new Document();
                docTable = (Document)RISDataStore.getInstance().getLookupTable(docTable.DataSetName);

                // Only the first matching document is used, even when several are associated with
                // the interpretation type.
                Document.DOCUMENTRow documentRow = documentRows[0];
                byte[] data = null;
                string map = string.Empty;

                // The out parameters data and map receive the generated document and its map.
                // OutputMessage is passed straight through, so a generator failure message reaches
                // the caller unchanged. If REPORT has no rows, the indexing below throws, and the
                // catch returns false with the exception text.
                if (ReportGeneratorHelper.GenerateReport(aDSC, documentRow.DOCUMENT_KEY, documentRow.REPORT_TEMPLATE_KEY, documentRow.AUTO_TEXT_KEY, out data, out map, out OutputMessage))
                {
                    // Writes into the last REPORT row, which is the row CreateReportRow just
                    // added.
                    ReportDetail.REPORTRow reportRow = aDSC.reportDetail.REPORT[aDSC.reportDetail.REPORT.Count - 1];
                    reportRow.DOCUMENT = data;
                    reportRow.MAP = map;
                    // These two assignments replace the -1 template placeholder set by
                    // CreateReportRow with the keys of the document actually used.
                    reportRow.REPORT_TEMPLATE_KEY = documentRow.REPORT_TEMPLATE_KEY;
                    reportRow.BODY_KEY = documentRow.AUTO_TEXT_KEY;
                }
                else
                {
                    Logger.Log(125427, "GenerateReportForInterpretationType failed : " + OutputMessage);
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                Logger.Log(125427, "GenerateReportForInterpretationType exception : " + exception);
                OutputMessage = exception.ToString();
                return false;
            }
        }

        /// <summary>
        /// This will create a new report row 
        /// </summary>
        public static bool CreateReportRow(DataSetContainer dsc, ResolvedInterpretationData resolvedInterpretationData, out string OutputMessage)
        {
            // Builds one new REPORT row from the interpretation that the resolution names and adds
            // it to the container. It returns false, with the exception text in OutputMessage, if
            // any step throws. In that case no row is added, because the row is only attached at
            // the end.
            OutputMessage = string.Empty;
            try
            {
                if(dsc.reportDetail == null)
                {
                    // When the container has no report dataset yet, one is fetched with arguments
                    // -1, -1 so that a REPORT table exists to add the new row to.
                    dsc.reportDetail = RISDataStore.getInstance().getReportByVersion(-1, -1);
                }
                ReportDetail.REPORTRow report = dsc.reportDetail.REPORT.NewREPORTRow();
                // REPORT_KEY is read-only in the schema. It is unlocked only long enough to store
                // -1 and then locked again.
                dsc.reportDetail.REPORT.REPORT_KEYColumn.ReadOnly = false;
                report.REPORT_KEY = -1;
                dsc.reportDetail.REPORT.REPORT_KEYColumn.ReadOnly = true;
                report.VERSION = 1;
                // FindByINTERPRETATION_KEY returns null for an unknown key. The later reads of
                // INTERPRETED_BY_RES_ID_KEY then throw, the catch returns false, and no row is
                // added.
                PPSDetail.INTERPRETATIONRow interpretationRow = dsc.ppsDetail.INTERPRETATION.FindByINTERPRETATION_KEY(resolvedInterpretationData.InterpretationRowKey);
                // The three sign-level checks are independent. The VERIFIEDn date and resource are
                // set for whichever configured Signed status key equals SignLevel. If none
                // matches, no verified fields are set, while the approved fields below are set in
                // every case.
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed1StatusKey)
                {
                    report.VERIFIED1_DATE = DateTime.Now;
                    report.VERIFIED1_BY_RESOURCE_ID_KEY = interpretationRow.INTERPRETED_BY_RES_ID_KEY;
                    
                }
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed2StatusKey)
                {
                    report.VERIFIED2_DATE = DateTime.Now;
                    report.VERIFIED2_BY_RESOURCE_ID_KEY = interpretationRow.INTERPRETED_BY_RES_ID_KEY;
                    
                }
                if (GUIConfiguration.getInstance().SignLevel == GUIConfiguration.getInstance().Signed3StatusKey)
                {
                    report.VERIFIED3_DATE = DateTime.Now;
                    report.VERIFIED3_BY_RESOURCE_ID_KEY = interpretationRow.INTERPRETED_BY_RES_ID_KEY;
                    
                }
                // Each timestamp comes from its own DateTime.Now call, so the approved, modified
                // and created times can differ by a few ticks.
                report.APPROVED_DATE = DateTime.Now;
                report.APPROVED_BY_RESOURCE_ID_KEY = interpretationRow.INTERPRETED_BY_RES_ID_KEY;
                // FORMAT, ADDENDUM and DISTRIBUTED get fixed values. Every new row starts as a
                // non-addendum, undistributed report.
                report.FORMAT = "XML.1";
                report.LAST_MODIFIED_RESOURCE_ID_KEY = interpretationRow.INTERPRETED_BY_RES_ID_KEY;
                report.LAST_MODIFIED_DATE = DateTime.Now;
                report.REPORT_CREATED_DATE = DateTime.Now;
                report.CREATED_BY_RESOURCE_ID_KEY = interpretationRow.INTERPRETED_BY_RES_ID_KEY;
                report.ADDENDUM = "N";
                report.DISTRIBUTED = "N";
                // The report's version status comes from the first PPS row. An empty PPS table
                // throws and is handled by the catch.
                report.VERSION_STATUS_KEY = dsc.ppsDetail.PPS[0].STATUS_KEY;
                // -1 is a placeholder. GenerateReportForInterpretationType overwrites it after a
                // successful generation.
                report.REPORT_TEMPLATE_KEY = -1;

                // Adding the row last makes it the final row of REPORT, which is the row that
                // GenerateReportForInterpretationType indexes with Count - 1.
                dsc.reportDetail.REPORT.Rows.Add(report);
                Logger.Log(124906, "CreateReportRow - report row is created");
                return true;
            }
            catch (Exception exception)
            {
                Logger.Log(124868, "CreateReportRow exception : " + exception);
                OutputMessage = exception.ToString();
                return false;
            }
        }

        /// <summary>
        /// This will return if this is valid double read status key
        /// </summary>
        public static bool IsValidDoubleReadStatusKey(decimal originalStatusKey, decimal newStatusKey)
        {
            // Three checks run in order, and the first failure returns false: the new key exists
            // in the STATUS lookup, it is a double-read status, and StatusHelper allows the move
            // from the original key. Exceptions, including those from IsDoubleReadStatusKey, are
            // caught and give false.
            try
            {
                Datastore.WebReference.Status statusTable = new Datastore.WebReference.Status();
                statusTable = (Datastore.WebReference.Status)RISDataStore.getInstance().getLookupTable(statusTable.DataSetName);
                // Unlike the interpretation type checks, this STATUS filter has no ACTIVE
                // condition, so any row with the key passes.
                Datastore.WebReference.Status.STATUSRow[] statusRows = (Datastore.WebReference.Status.STATUSRow[])statusTable.STATUS.Select(statusTable.STATUS.STATUS_KEYColumn + " = " + newStatusKey);
                if (statusRows.Length == 0)
                {
                    Logger.Log(124885, "IsValidDoubleReadStatusKey - Resolution status is not valid. status key :" + newStatusKey);
                    return false;
                }

                if (!IsDoubleReadStatusKey(newStatusKey))
                {
                    Logger.Log(124885, "IsValidDoubleReadStatusKey - Resolution status is not double read status. status key :" + newStatusKey);
                    return false;
                }

                if (!StatusHelper.IsThisStatusTransitionValid(originalStatusKey, newStatusKey))
                {
                    Logger.Log(124885, "IsValidDoubleReadStatusKey - Status transition is not allowed. original status key : " + originalStatusKey +
                        " new status key :" + newStatusKey);
                    return false;
                }
                Logger.Log(124906, "IsValidDoubleReadStatusKey - Status valid and transition is allowed. original status key : " + originalStatusKey +
                        " new status key :" + newStatusKey);
                return true;
            }
            catch (Exception exp)
            {
                Logger.Log(124885, "IsValidEamerMammoStatusKey - Exception : " + exp);
                return false;
            }
        }

        /// <summary>
        /// This will return if this double read status key
        /// </summary>
        public static bool IsDoubleReadStatusKey(decimal StatusKey)
        {
            // A key counts when either the key itself or its core status equals one of four
            // configured keys. For example, a status whose GetCoreStatus result is
            // ReadConflictedStatusKey returns true even though the key itself is not configured.
            // With no try/catch here, exceptions reach the caller.
            decimal coreStatus = StatusHelper.GetCoreStatus(StatusKey);

            if (StatusKey == GUIConfiguration.getInstance().ReadApprovedStatusKey ||
                StatusKey == GUIConfiguration.getInstance().TechnicalRecallStatusKey ||
                StatusKey == GUIConfiguration.getInstance().ReadRequiredStatusKey ||
                StatusKey == GUIConfiguration.getInstance().ReadConflictedStatusKey ||
                coreStatus == GUIConfiguration.getInstance().ReadApprovedStatusKey ||
                coreStatus == GUIConfiguration.getInstance().TechnicalRecallStatusKey ||
                coreStatus == GUIConfiguration.getInstance().ReadRequiredStatusKey ||
                coreStatus == GUIConfiguration.getInstance().ReadConflictedStatusKey)
                return true;
            else
                return false;
        }

        /// <summary>
        /// This will return if this is valid interpretation type key
        /// </summary>
        public static bool IsValidInterpretationTypeKey(decimal interpretationTypeKey)
        {
            try
            {
                // Uses the same active-only filter as isReportRequired. A key that exists but is
                // not active is therefore reported as invalid.
                InterpretationType interpretationTypeTable = new InterpretationType();
                interpretationTypeTable = (InterpretationType)RISDataStore.getInstance().getLookupTable(interpretationTypeTable.DataSetName);
                InterpretationType.INTERPRETATION_TYPERow[] interpretationTypeRows = (InterpretationType.INTERPRETATION_TYPERow[])interpretationTypeTable.INTERPRETATION_TYPE.Select(interpretationTypeTable.INTERPRETATION_TYPE.INTERPRETATION_TYPE_KEYColumn +
                                                                                        " = " + interpretationTypeKey + " and " + interpretationTypeTable.INTERPRETATION_TYPE.ACTIVEColumn + " = 'Y'");
                if (interpretationTypeRows.Length == 0)
                {
                    Logger.Log(124885, "IsValidInterpretationTypeKey - Resolution interpretation type is not valid. interpretation type key :" + interpretationTypeKey);
                    return false;
                }
                Logger.Log(124906, "IsValidInterpretationTypeKey - Resolution interpretation type is valid. interpretation type key :" + interpretationTypeKey);
                return true;
            }
            catch (Exception exp)
            {
                Logger.Log(124885, "IsValidInterpretationTypeKey - Exception : " + exp);
                return false;
            }
        }

        /// <summary>
        /// This will return if this is valid iterpretation key
        /// </summary>
        public static bool IsValidInterpretationKey(decimal interpretationKey, PPSDetail ppsDetail)
        {
            try
            {
                // Looks only in the given ppsDetail, not in a lookup table. A null ppsDetail
                // throws here and the catch turns it into false.
                PPSDetail.INTERPRETATIONRow interpRow = ppsDetail.INTERPRETATION.FindByINTERPRETATION_KEY(interpretationKey);
                if (interpRow == null)
                {
                    Logger.Log(124885, "IsValidInterpretationKey - Interpretation key is not valid. interpretation type key :" + interpretationKey);
                    return false;
                }
                Logger.Log(124906, "IsValidInterpretationKey - Interpretation key is valid. interpretation type key :" + interpretationKey);
                return true;
            }
            catch(Exception exp)
            {
                Logger.Log(124885, "IsValidInterpretationKey - Exception : " + exp);
                return false;
            }

        }

        /// <summary>
        /// This will update the status of PPS
        /// </summary>
        public static void UpdatePPSStatus(decimal statusKey, PPSDetail ppsDetail)
        {
            try
            {
                // decimal.MinValue is treated as "no status", and the PPS status is left
                // unchanged. Only the first PPS row is updated. Errors are logged but never
                // reported back, because the method returns nothing.
                if (statusKey != decimal.MinValue)
                {
                    // STATUS_KEY is read-only in the schema. It is unlocked just for this write
                    // and locked again afterwards.
                    ppsDetail.PPS.STATUS_KEYColumn.ReadOnly = false;
                    ppsDetail.PPS[0].STATUS_KEY = statusKey;
                    ppsDetail.PPS.STATUS_KEYColumn.ReadOnly = true;
                    Logger.Log(124906, "UpdatePPSStatus - PPS status is updated to status key :" + statusKey);
                }
            }
            catch(Exception exp)
            {
                Logger.Log(124885, "UpdatePPSStatus - Exception : " + exp);
            }
        }

        public static bool UpdateInterpForDocGenerationColumn(PPSDetail ppsDetail, decimal interpretationRowKey)
        {
            try
            {
                if (ppsDetail != null)
                {
                    // Every row's flag is cleared first, so at most one INTERPRETATION row carries
                    // "Y" afterwards.
                    foreach (PPSDetail.INTERPRETATIONRow row in ppsDetail.INTERPRETATION)
                    {
                        row.SetINTERP_FOR_DOC_GENERATIONNull();
                    }
                    PPSDetail.INTERPRETATIONRow interpretationRow = ppsDetail.INTERPRETATION.FindByINTERPRETATION_KEY(interpretationRowKey);
                    // An unknown key leaves every row cleared and still returns true. false comes
                    // only from a null ppsDetail or an exception.
                    if (interpretationRow != null)
                    {
                        interpretationRow.INTERP_FOR_DOC_GENERATION = "Y";
                    }
                    return true;
                }
            }
            catch(Exception exp)
            {
                Logger.Log(124885, "UpdateInterpForDocGenerationColumn - Exception : " + exp);
            }
            return false;
        }

        /// <summary>
        /// Keeps at most one INTERPRETATION_RESOLUTION row per PPS: the first existing row is
        /// updated in place, or a new row is added. There is no try/catch, so dataset errors reach
        /// the caller.
        /// </summary>
        public static void SaveInterperetationData(RISContext aContext, DataSetContainer aDSC, ResolvedInterpretationData resolvedInterpretationData)
        {
            if (InterpretationResolutionExist(aDSC.ppsDetail))
            {
                aDSC.ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_KEY = resolvedInterpretationData.InterpretationRowKey;
                aDSC.ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_TYPE_KEY = resolvedInterpretationData.InterpretationTypeKey;
                // A null letter key leaves the existing row's INTERPRETATION_LETTER_KEY as it was,
                // rather than clearing it.
                if (resolvedInterpretationData.InterpretationLetterKey != null)
                {
                    aDSC.ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_LETTER_KEY = (decimal)resolvedInterpretationData.InterpretationLetterKey;
                }
            }
            else
            {
                // A new row gets PPS_KEY from the context. The update branch above never changes
                // PPS_KEY.
                PPSDetail.INTERPRETATION_RESOLUTIONRow interpretationRow = aDSC.ppsDetail.INTERPRETATION_RESOLUTION.NewINTERPRETATION_RESOLUTIONRow();

                interpretationRow.INTERPRETATION_KEY = resolvedInterpretationData.InterpretationRowKey;
                interpretationRow.INTERPRETATION_TYPE_KEY = resolvedInterpretationData.InterpretationTypeKey;
                if (resolvedInterpretationData.InterpretationLetterKey != null)
                {
                    interpretationRow.INTERPRETATION_LETTER_KEY = (decimal)resolvedInterpretationData.InterpretationLetterKey;
                }

                interpretationRow.PPS_KEY = aContext.PPSKEY;

                aDSC.ppsDetail.INTERPRETATION_RESOLUTION.AddINTERPRETATION_RESOLUTIONRow(interpretationRow);
            }
        }

        /// <summary>
        /// True when at least one resolution row exists. Callers read only row 0.
        /// </summary>
        public static bool InterpretationResolutionExist(PPSDetail ppsDetail)
        {
            if (ppsDetail.INTERPRETATION_RESOLUTION.Count > 0)
                return true;
            else
                return false;
        }

        public static PPSDetail.INTERPRETATIONRow GetInterpretationRowFromInterpretationResolution(PPSDetail ppsDetail)
        {
            // Can still return null when a resolution exists but its INTERPRETATION_KEY has no
            // matching INTERPRETATION row.
            if (InterpretationResolutionExist(ppsDetail))
                return ppsDetail.INTERPRETATION.FindByINTERPRETATION_KEY(ppsDetail.INTERPRETATION_RESOLUTION[0].INTERPRETATION_KEY);
            else
                return null;
        }

        /// <summary>
        /// This will generate report body
        /// </summary>
        public static bool GenerateReportBody(ResolvedInterpretationData ResolvedInterpretationData, DataSetContainer aDSC, DWContainer aDWC, IReportingSystem aWP, out string reportBodyRTF, out string outputMessage)
        {
            // Both out values start empty, so on any early failure reportBodyRTF stays empty.
            reportBodyRTF = string.Empty;
            outputMessage = string.Empty;
            try
            {
                // Looks up report-body document keys for the resolved type. As with document
                // generation, a null list and an empty list give different messages but the same
                // false result.
                List<decimal> documentKeys = DistributionUtils.FindInterpretationReportBody(ResolvedInterpretationData.InterpretationTypeKey, aDSC);

                if (documentKeys == null)
                {
                    Logger.Log(125427, FAILED_TO_FIND_DOCUMENT);
                    outputMessage = GUIIntercept.ApplyTranslation(FAILED_TO_FIND_DOCUMENT);
                    return false;
                }

                if (documentKeys.Count == 0)
                {
                    Logger.Log(125427, "No document is associated to the interpretation type. Interpretation type key: " + ResolvedInterpretationData.InterpretationTypeKey);
                    outputMessage = GUIIntercept.ApplyTranslation(NO_DOCUMENT_ASSOCIATED);
                    return false;
                }

                // Only the first key is used. The RTF and any message from the generator are
                // passed straight through to the caller's out parameters.
                if (!ReportGeneratorHelper.GenerateReportBodyRTF(aDSC, documentKeys[0], aDWC, aWP, out reportBodyRTF, out outputMessage))
                {
                    Logger.Log(125427, "GenerateReportForInterpretationType failed : " + outputMessage);
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                Logger.Log(125427, "GenerateReportForInterpretationType exception : " + exception);
                outputMessage = exception.ToString();
                return false;
            }
        }
        #endregion
    }
}
