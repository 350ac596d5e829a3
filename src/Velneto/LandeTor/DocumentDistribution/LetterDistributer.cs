/*
 * Turns a letter type into finished letters in three steps. Validate checks the type key against
 * the DocumentType lookup. Resolve picks the matching Document rows, most specific first.
 * LoadDocument fills a document's template into a temporary .doc through an IReportingSystem and
 * returns the saved bytes. Each step reports through its ref message and ref result arguments
 * instead of throwing, and the temporary file never outlives the call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using r2Common.Fields;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Word;
using WordProxyInf;

namespace Velneto.LandeTor.DocumentDistribution
{
    /// <summary>
    /// Makes a study's letters from the Document lookup: the active documents of the letter type,
    /// in the patient's language and of the study's organization where the document names them.
    /// A letter is the document's template filled with the study's data, with the document's
    /// auto text as body, finalized.
    /// </summary>
    public class LetterDistributer : ILetterDistributer
    {
        /// <summary>
        /// Returns decimal.MinValue with ErrorNoResult when no key is given. An inactive or unknown
        /// type still returns its key, with ErrorWithResult.
        /// </summary>
        public virtual decimal Validate(decimal? aDocumentTypeKey, DataSetContainer aDSC, ref string aMessage, ref ResultType aResult)
        {
            if (!aDocumentTypeKey.HasValue)
            {
                aMessage = "No letter type was chosen.";
                aResult = ResultType.ErrorNoResult;
                return decimal.MinValue;
            }
            DocumentType wTypes = (DocumentType)RISDataStore.getInstance().getLookupTable(new DocumentType().DataSetName);
            DocumentType.DOCUMENT_TYPERow wType = wTypes.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(aDocumentTypeKey.Value);
            // A null ACTIVE counts as active; only a non-null value other than "Y" makes the type
            // inactive. A key missing from the lookup is treated as inactive.
            if (wType == null || (!wType.IsACTIVENull() && wType.ACTIVE != "Y"))
            {
                aMessage = "The letter type is not active.";
                aResult = ResultType.ErrorWithResult;
                return aDocumentTypeKey.Value;
            }
            aResult = ResultType.Successful;
            return aDocumentTypeKey.Value;
        }

        /// <summary>
        /// Always returns a list, which is empty on failure. A document passes when it is not
        /// deleted, has this type and is active. Its language and organization must each be null,
        /// unknown for the study, or equal to the study's value.
        /// </summary>
        public virtual List<decimal> Resolve(decimal aDocumentTypeKey, DataSetContainer aDSC, ref string aMessage, ref ResultType aResult)
        {
            Document wDocuments = (Document)RISDataStore.getInstance().getLookupTable(new Document().DataSetName);
            decimal? wLanguage = DistributionUtils.PatientLanguage(aDSC);
            // The organization is the first non-deleted, non-null ORG_STRUCTURE_KEY in the order's
            // ORDERS table. It is null when the container, the order detail, the table or the
            // column is missing.
            decimal? wOrganization = FirstValue(aDSC == null || aDSC.orderDetail == null ? null : aDSC.orderDetail.Tables["ORDERS"], "ORG_STRUCTURE_KEY");
            List<decimal> wKeys = wDocuments.DOCUMENT.Rows.Cast<Document.DOCUMENTRow>()
                .Where(r => r.RowState != DataRowState.Deleted && r.DOCUMENT_TYPE_KEY == aDocumentTypeKey && (r.IsACTIVENull() || r.ACTIVE == "Y")
                    && (r.IsLANGUAGE_KEYNull() || !wLanguage.HasValue || r.LANGUAGE_KEY == wLanguage.Value)
                    && (r.IsORG_STRUCTURE_KEYNull() || !wOrganization.HasValue || r.ORG_STRUCTURE_KEY == wOrganization.Value))
                .OrderByDescending(r => (r.IsLANGUAGE_KEYNull() ? 0 : 1) + (r.IsORG_STRUCTURE_KEYNull() ? 0 : 1))
                .Select(r => r.DOCUMENT_KEY)
                .ToList();
            if (wKeys.Count == 0)
            {
                aMessage = "No document of the letter type fits the study.";
                aResult = ResultType.ErrorWithResult;
            }
            else
            {
                aResult = ResultType.Successful;
            }
            return wKeys;
        }

        /// <summary>
        /// Writes the template to a temporary file, opens it in the reporting system, loads the
        /// study data into the fields, and inserts the auto text as the body. It then finalizes,
        /// saves and closes the document and returns the file's bytes. On any exception it returns
        /// null with FAIL and the exception's message.
        /// </summary>
        public byte[] LoadDocument(decimal aDocumentKey, DataSetContainer aDSC, DWContainer aReportItems, IReportingSystem aReportingSystem, bool aReadOnly, ref string aMessage, ref ResultType aResult)
        {
            // The file name is L, the document key, an underscore and the first eight hex digits
            // of a new Guid. The random part keeps concurrent calls for the same document from
            // sharing a file.
            string wFile = Path.Combine(ReportingSettings.ReportingPath, string.Format("L{0}_{1}.doc", aDocumentKey, Guid.NewGuid().ToString("N").Substring(0, 8)));
            try
            {
                Document wDocuments = (Document)RISDataStore.getInstance().getLookupTable(new Document().DataSetName);
                Document.DOCUMENTRow wDocument = wDocuments.DOCUMENT.FindByDOCUMENT_KEY(aDocumentKey);
                if (wDocument == null || wDocument.IsREPORT_TEMPLATE_KEYNull())
                {
                    // These checks throw so that the catch block reports the problem through
                    // aMessage with FAIL.
                    throw new InvalidOperationException("The document has no template.");
                }
                ReportTemplate wTemplates = (ReportTemplate)RISDataStore.getInstance().getLookupTable(new ReportTemplate().DataSetName);
                ReportTemplate.REPORT_TEMPLATERow wTemplate = wTemplates.REPORT_TEMPLATE.FindByREPORT_TEMPLATE_KEY(wDocument.REPORT_TEMPLATE_KEY);
                if (wTemplate == null || wTemplate.IsCONTENTSNull())
                {
                    throw new InvalidOperationException("The document's template has no contents.");
                }
                File.WriteAllBytes(wFile, wTemplate.CONTENTS);
                aReportingSystem.Open(wFile);
                if (!wTemplate.IsMAPNull())
                {
                    // DocumentMap is set only from a stored MAP. Without one, the body step below
                    // is skipped.
                    aReportingSystem.DocumentMap = DocumentMap.Deserialize(wTemplate.MAP);
                }
                if (aReportItems != null)
                {
                    // Only the field names that appear in the opened document are loaded from the
                    // container's data sets.
                    aReportItems.LoadData(aDSC.toDataSetArrayList(), aReportingSystem.GetFieldNamesInDocument());
                }
                ReportHelper.Refresh(aReportingSystem, aReportItems, aDSC);
                // The path is joined by plain concatenation, so ReportingAutoTextPath must end
                // with a directory separator.
                string wBody = wDocument.IsAUTO_TEXT_KEYNull() ? null : ReportingSettings.ReportingAutoTextPath + wDocument.AUTO_TEXT_KEY + ".doc";
                if (wBody != null && File.Exists(wBody) && aReportingSystem.DocumentMap != null)
                {
                    // Only the first field named Body receives the auto text.
                    List<Field> wBodyFields = aReportingSystem.DocumentMap.GetFieldByName("Body");
                    if (wBodyFields.Count > 0)
                    {
                        aReportingSystem.MoveToField(wBodyFields[0]);
                        aReportingSystem.InsertFileOutsideEditor(wBody);
                    }
                }
                // The document is saved and closed before the file is read, so the returned bytes
                // hold the finalized letter.
                aReportingSystem.FinalizeReport();
                aReportingSystem.Saved = false;
                aReportingSystem.Save();
                aReportingSystem.Close(false);
                aResult = ResultType.Successful;
                return File.ReadAllBytes(wFile);
            }
            catch (Exception ex)
            {
                aMessage = ex.Message;
                aResult = ResultType.FAIL;
                return null;
            }
            finally
            {
                // Runs on success and on failure alike. The bytes are read before this point, so
                // removing the file does not affect the result.
                if (File.Exists(wFile))
                {
                    File.Delete(wFile);
                }
            }
        }

        public byte[] LoadDocument(decimal aDocumentKey, DataSetContainer aDSC, DWContainer aReportItems, r2ReportingController.AsposeHelper aAsposeHelper, bool aReadOnly, ref string aMessage, ref ResultType aResult)
        {
            // Passes the helper's ReportingSystem to the overload above.
            return LoadDocument(aDocumentKey, aDSC, aReportItems, aAsposeHelper.ReportingSystem, aReadOnly, ref aMessage, ref aResult);
        }

        private static IEnumerable<decimal> Values(DataTable aTable, string aColumn)
        {
            if (aTable == null || !aTable.Columns.Contains(aColumn))
            {
                return Enumerable.Empty<decimal>();
            }
            // Deleted rows and DBNull values are skipped. Each remaining value is converted to
            // decimal, and a value that cannot be converted throws while enumerating.
            return aTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r[aColumn] != DBNull.Value).Select(r => Convert.ToDecimal(r[aColumn]));
        }

        /// <summary>
        /// Returns the first value from Values, or null when there is none. Enumeration stops at
        /// the first row, so later rows are never converted.
        /// </summary>
        private static decimal? FirstValue(DataTable aTable, string aColumn)
        {
            foreach (decimal wValue in Values(aTable, aColumn))
            {
                return wValue;
            }
            return null;
        }
    }
}
