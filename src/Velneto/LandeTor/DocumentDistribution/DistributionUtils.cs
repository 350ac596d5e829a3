using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Helpers of report and letter distribution: the codes of the delivery methods (P print,
    /// E e-mail, F fax, S SMS) and the documents of an interpretation type.
    /// </summary>
    public static class DistributionUtils
    {
        public const string PrintCode = "P";
        public const string EmailCode = "E";
        public const string FaxCode = "F";
        public const string SmsCode = "S";

        /// <summary>
        /// The code of a configured delivery method key, or an empty string for another key.
        /// </summary>
        public static string DeliveryMethodKeyToCodeTransalator(decimal aDeliveryMethodKey)
        {
            GUIConfiguration wConfig = GUIConfiguration.getInstance();
            if (aDeliveryMethodKey == wConfig.PrintDeliveryMethodKey)
            {
                return PrintCode;
            }
            if (aDeliveryMethodKey == wConfig.EmailDeliveryMethodKey)
            {
                return EmailCode;
            }
            if (aDeliveryMethodKey == wConfig.FaxDeliveryMethodKey)
            {
                return FaxCode;
            }
            if (aDeliveryMethodKey == wConfig.SmsDeliveryMethodKey)
            {
                return SmsCode;
            }
            return string.Empty;
        }

        public static decimal? DeliveryMethodCodeToKeyTransalator(string aCode)
        {
            GUIConfiguration wConfig = GUIConfiguration.getInstance();
            switch ((aCode ?? string.Empty).Trim().ToUpperInvariant())
            {
                case PrintCode:
                    return wConfig.PrintDeliveryMethodKey;
                case EmailCode:
                    return wConfig.EmailDeliveryMethodKey;
                case FaxCode:
                    return wConfig.FaxDeliveryMethodKey;
                case SmsCode:
                    return wConfig.SmsDeliveryMethodKey;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The default code when it is one of the available ones (or nothing restricts them),
        /// otherwise the first available code.
        /// </summary>
        public static string GetDefaultAvailableDeliveryMethodCode(string aDefaultCode, string[] aAvailableCodes)
        {
            if (aAvailableCodes == null || aAvailableCodes.Length == 0 || aAvailableCodes.Contains(aDefaultCode))
            {
                return aDefaultCode;
            }
            return aAvailableCodes[0];
        }

        /// <summary>
        /// Lets go of the data of a distributed chunk.
        /// </summary>
        public static void FreeDSCList(DataSetContainerList aList)
        {
            if (aList == null || aList.List == null)
            {
                return;
            }
            foreach (DataSetContainer wDSC in aList.List)
            {
                if (wDSC == null)
                {
                    continue;
                }
                foreach (object wDataSet in wDSC.toDataSetArrayList())
                {
                    ((DataSet)wDataSet).Dispose();
                }
            }
            aList.List = new DataSetContainer[0];
        }

        /// <summary>
        /// Whether the key is an active document (letter); no key is not.
        /// </summary>
        public static bool IsValidInterpretationLetterKey(decimal? aLetterKey, DataSetContainer aDSC)
        {
            if (!aLetterKey.HasValue)
            {
                return false;
            }
            Document wDocuments = (Document)RISDataStore.getInstance().getLookupTable(new Document().DataSetName);
            Document.DOCUMENTRow wRow = wDocuments.DOCUMENT.FindByDOCUMENT_KEY(aLetterKey.Value);
            return wRow != null && (wRow.IsACTIVENull() || wRow.ACTIVE == "Y");
        }

        /// <summary>
        /// The active documents of the type whose body is one of the interpretation type's auto
        /// texts, for the patient's language where the document names one; null when the lookups
        /// cannot be read.
        /// </summary>
        public static List<Document.DOCUMENTRow> FindInterpretationDocument(decimal aInterpretationTypeKey, decimal aDocumentTypeKey, DataSetContainer aDSC)
        {
            try
            {
                InterpretationType wTypes = (InterpretationType)RISDataStore.getInstance().getLookupTable(new InterpretationType().DataSetName);
                Document wDocuments = (Document)RISDataStore.getInstance().getLookupTable(new Document().DataSetName);
                HashSet<decimal> wAutoTexts = new HashSet<decimal>(wTypes.INTERP_TYPE_X_AUTO_TEXT.Rows.Cast<InterpretationType.INTERP_TYPE_X_AUTO_TEXTRow>()
                    .Where(r => r.RowState != DataRowState.Deleted && r.INTERPRETATION_TYPE_KEY == aInterpretationTypeKey && r.DOCUMENT_TYPE_KEY == aDocumentTypeKey)
                    .Select(r => r.AUTO_TEXT_KEY));
                decimal? wLanguage = PatientLanguage(aDSC);
                return wDocuments.DOCUMENT.Rows.Cast<Document.DOCUMENTRow>()
                    .Where(r => r.RowState != DataRowState.Deleted && !r.IsAUTO_TEXT_KEYNull() && wAutoTexts.Contains(r.AUTO_TEXT_KEY)
                        && r.DOCUMENT_TYPE_KEY == aDocumentTypeKey && (r.IsACTIVENull() || r.ACTIVE == "Y")
                        && (r.IsLANGUAGE_KEYNull() || !wLanguage.HasValue || r.LANGUAGE_KEY == wLanguage.Value))
                    .ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The keys of the diagnostic report documents of the interpretation type.
        /// </summary>
        public static List<decimal> FindInterpretationReportBody(decimal aInterpretationTypeKey, DataSetContainer aDSC)
        {
            decimal wReportType;
            if (!decimal.TryParse(GUIConfiguration.getInstance().DocumentTypeDiagnosticReport, out wReportType))
            {
                return null;
            }
            List<Document.DOCUMENTRow> wRows = FindInterpretationDocument(aInterpretationTypeKey, wReportType, aDSC);
            return wRows == null ? null : wRows.Select(r => r.DOCUMENT_KEY).ToList();
        }

        /// <summary>
        /// The language the patient wants letters in, when the patient detail says.
        /// </summary>
        internal static decimal? PatientLanguage(DataSetContainer aDSC)
        {
            if (aDSC == null || aDSC.patientDetail == null)
            {
                return null;
            }
            foreach (DataTable wTable in aDSC.patientDetail.Tables)
            {
                if (wTable.Columns.Contains("LANGUAGE_KEY"))
                {
                    foreach (DataRow wRow in wTable.Rows)
                    {
                        if (wRow.RowState != DataRowState.Deleted && wRow["LANGUAGE_KEY"] != DBNull.Value)
                        {
                            return Convert.ToDecimal(wRow["LANGUAGE_KEY"]);
                        }
                    }
                }
            }
            return null;
        }
    }
}
