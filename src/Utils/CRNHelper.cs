/*
 * Sends a CRN message to its recipients. The data is the first MESSAGE row and the recipient rows
 * of a DataSetContainer. DistributeCRN first decides from that row's dates whether distribution is
 * due, then runs a configured rule set. When the rule set returns false, it builds one
 * DocumentData per recipient key. These are either real letters generated through
 * CRNLetterDistributer and a Word reporting system, or empty placeholders, depending on
 * configuration. AddToDocumentArchive then turns each entry into an archive row and a distribution
 * row. The key -1 stands for the CRN management team throughout. Finally the message is stamped as
 * distributed and every current recipient is set to the unread status, all inside the in-memory
 * container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velneto.LandeTor.Datastore;
using Qualerex.RulesEngine;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.Datastore.WebReference;
using System.Data;
using Velneto.LandeTor.DocumentDistribution;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.DataWindow.DataWindowBase;

namespace Velneto.LandeTor.UI.Utils
{
    public static class CRNHelper
    {

        /// <summary>
        /// Edits aDSC in place and returns nothing. Failures surface only as a log entry and a
        /// message box. Because all steps share one try block, an exception thrown part way can
        /// leave archive rows or message changes already applied to aDSC.
        /// </summary>
        public static void DistributeCRN(DataSetContainer aDSC)
        {
            try
            {
                // Distribution is due in two cases. In the first, DISTRIBUTION_DATE is null,
                // meaning the message was never sent. In the second, the message was distributed,
                // then modified later and not yet accepted. For example, distributed at 10:00,
                // modified at 11:00 and ACCEPTED_BY_PERSON_KEY null means it goes out again. If
                // LAST_MODIFIED_DATE is null after a distribution, nothing is sent.
                if (aDSC.messageDetail != null && aDSC.messageDetail.MESSAGE.Count > 0 &&
                    (aDSC.messageDetail.MESSAGE[0].IsDISTRIBUTION_DATENull()
                    || (!aDSC.messageDetail.MESSAGE[0].IsDISTRIBUTION_DATENull() && !aDSC.messageDetail.MESSAGE[0].IsLAST_MODIFIED_DATENull() && aDSC.messageDetail.MESSAGE[0].DISTRIBUTION_DATE < aDSC.messageDetail.MESSAGE[0].LAST_MODIFIED_DATE && aDSC.messageDetail.MESSAGE[0].IsACCEPTED_BY_PERSON_KEYNull())))
                {
                    // The worker is built from the "FullDataSetContainer" repository definition,
                    // so the rule set receives the whole container.
                    RuleSetExecutionWorker<DataSetContainer> dswSaveuDSC =
                        new RuleSetExecutionWorker<DataSetContainer>(_RuleSetMain.RuleSetRepositoryDefinitions["FullDataSetContainer"], new Qualerex.RulesEngine.Client.RuleSetSerializer());

                    // The rule set name comes from configuration and the rules run against the
                    // same aDSC that is changed below.
                    bool ruleSetResult = dswSaveuDSC.ExecuteRuleSets(GUIConfiguration.getInstance().CRNDistributionRuleSetName, aDSC);
                    // Only a false result continues to letter creation; a true result ends the
                    // method with no changes made here.
                    if (!ruleSetResult)
                    {
                        Dictionary<decimal, DocumentData> dicLetterForRecipients;
                        string resultMessage = string.Empty;
                        bool letterCreationCompleted = true;
                        // The configuration flag chooses between generating the letters here and
                        // storing empty placeholders; both fill the same recipient-key dictionary.
                        if (GUIConfiguration.getInstance().GenerateCRNLetterOnClient)
                            letterCreationCompleted = CreateLettersForRecipients(aDSC, out dicLetterForRecipients, out resultMessage);
                        else
                            letterCreationCompleted = CreateEmptyLettersForRecipients(aDSC, out dicLetterForRecipients, out resultMessage);

                        // The && skips reading the dictionary when creation failed. A successful
                        // run with no current recipients also lands in the else branch, which
                        // shows the failure box with an empty resultMessage.
                        if (letterCreationCompleted && dicLetterForRecipients.Keys.Count > 0)
                        {
                            //save the used letters in the document archive with the creation date as internal distribution date
                            DateTime distributionDate = DateTime.Now;
                            // The same timestamp is used for the archive CREATION_DATE and the
                            // message DISTRIBUTION_DATE. This makes the DISTRIBUTION_DATE <
                            // LAST_MODIFIED_DATE test above false on a later call, unless the
                            // message is modified again.
                            AddToDocumentArchive(dicLetterForRecipients, distributionDate, aDSC);
                            //mark message as processed (those letters should not be distributed again):
                            aDSC.messageDetail.MESSAGE[0].DISTRIBUTION_DATE = distributionDate;
                            // Retry bookkeeping is reset so the message starts clean after a
                            // successful distribution.
                            aDSC.messageDetail.MESSAGE[0].RETRY = 0;
                            aDSC.messageDetail.MESSAGE[0].SetLAST_RETRY_DATENull();
                            aDSC.messageDetail.MESSAGE[0].IS_POST_TO_QUEUE = "Y";
                            // CurrentRows excludes deleted recipient rows, matching the set the
                            // letter creators iterated over.
                            foreach (MessagingDetail.MESSAGE_RECIPIENTSRow recipientRow in aDSC.messageDetail.MESSAGE_RECIPIENTS.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                            {
                                recipientRow.MESSAGE_STATUS_KEY = GUIConfiguration.getInstance().MessageUnreadStatus;
                            }
                        }
                        else
                        {
                            MessageBoxCS.Show(GUIIntercept.ApplyTranslation("CRN distribution failed: ") + Environment.NewLine + resultMessage, GUIIntercept.ApplyTranslation("CRN Distribution"), false);
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the rule engine, is logged with its full text
                // and reported with a fixed, untranslated message.
                Logger.Log(125810, "CRN distribution failed - Exception: " + ex.ToString());
                MessageBoxCS.Show("CRN automatic distribution failed.", "CRN Distribution");
            }
        }

        /// <summary>
        /// Creates the letter of each recipient
        /// </summary>
        private static bool CreateLettersForRecipients(DataSetContainer aDSC, out Dictionary<decimal, DocumentData> letterForRecipient, out string message)
        {
            // The out values are assigned before the try, so they are defined even when an
            // exception makes the method return false.
            letterForRecipient = new Dictionary<decimal, DocumentData>();
            message = string.Empty;
            try
            {
                // The report-items container is taken from the cache and made read-only. It is
                // created once, together with one Word reporting system, and both are reused for
                // every letter generated below.
                DWContainer sSystemReportItems = (DWContainer)CachableDWContainer.GetInstance("DataWindow.dll", "DataWindow.dwc.STND_REPORT_ITEMS").Controls[0];
                sSystemReportItems.ReadOnly = true;
                WordProxyInf.IReportingSystem wordReportingSystem =  WordProxyInf.WordProxyFactory.CreateInstance();

                byte[] letter;
                // DocumentData is a struct, so this single local is overwritten per recipient.
                // Each Add into a dictionary stores a copy, and later changes to the local do not
                // alter stored entries.
                DocumentData documentData = new DocumentData();
                CRNLetterDistributer CRNDistributer = new CRNLetterDistributer();
                // These act as per-type caches, so each document type is generated at most once.
                // For example, five recipients, three by SMS and two by another method, cause only
                // two CreateLetter calls.
                Dictionary<decimal, byte[]> usedDocuments = new Dictionary<decimal, byte[]>();
                Dictionary<decimal, DocumentData> usedDocumentData = new Dictionary<decimal, DocumentData>();
                // The recipient's delivery method picks the document type: the SMS key selects the
                // SMS letter type and any other method selects the standard CRN letter type.
                foreach (MessagingDetail.MESSAGE_RECIPIENTSRow recipientRow in aDSC.messageDetail.MESSAGE_RECIPIENTS.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                {
                    //get letter type
                    if (recipientRow.DELIVERY_METHOD_KEY == GUIConfiguration.getInstance().SmsDeliveryMethodKey)
                        documentData.DocumentTypeKey = GUIConfiguration.getInstance().DocumentTypeCRNSmsLetter;
                    else
                        documentData.DocumentTypeKey = GUIConfiguration.getInstance().DocumentTypeCRNLetter;

                    //check if this type of letter was already generated and use it
                    if (!usedDocuments.Keys.Contains(documentData.DocumentTypeKey))
                    {
                        // Description and org structure key are written straight into the local
                        // struct's fields. On failure the method returns false at once, and
                        // entries already added for earlier recipients stay in letterForRecipient.
                        if (CreateLetter(CRNDistributer, documentData.DocumentTypeKey, aDSC, sSystemReportItems, wordReportingSystem, out letter, out message, out documentData.DocumentDescription, out documentData.OrgStructureKey))
                        {
                            usedDocuments.Add(documentData.DocumentTypeKey, letter);
                            usedDocumentData.Add(documentData.DocumentTypeKey, documentData);
                        }
                        else
                        {
                            return false;
                        }
                    }

                    //add document of relevant type to the output dictionary
                    documentData = usedDocumentData[documentData.DocumentTypeKey];
                    // The cached struct is copied back and its Document set. Every recipient of
                    // the same type shares the same byte array.
                    documentData.Document = usedDocuments[documentData.DocumentTypeKey];
                    // A repeated RECIPIENT_KEY makes Add throw; the catch below then turns it into
                    // a false result.
                    letterForRecipient.Add(recipientRow.RECIPIENT_KEY, documentData);

                }

                // The management team gets its own entry under key -1, using a separately
                // configured document type.
                if (GUIConfiguration.getInstance().DistributeCRNToCRNManagementTeam)
                {
                    DocumentData documentDataForSelf = new DocumentData();
                    documentDataForSelf.DocumentTypeKey = GUIConfiguration.getInstance().DistributeCRNToCRNManagementTeamDocumentType;
                    if (letterForRecipient.Keys.Count > 0) //Do not distribute to CRN management team if there are no recipients at all
                    {
                        // If the team's document type equals a recipient letter type, the already
                        // generated letter and its data are reused instead of generating again.
                        if (!usedDocuments.Keys.Contains(documentDataForSelf.DocumentTypeKey))
                        {
                            if (CreateLetter(CRNDistributer, documentDataForSelf.DocumentTypeKey, aDSC, sSystemReportItems, wordReportingSystem, out letter, out message, out documentDataForSelf.DocumentDescription, out documentDataForSelf.OrgStructureKey))
                            {
                                usedDocuments.Add(documentDataForSelf.DocumentTypeKey, letter);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            documentDataForSelf = usedDocumentData[documentDataForSelf.DocumentTypeKey];
                        }

                        //add document of relevant type to the output dictionary
                        documentDataForSelf.Document = usedDocuments[documentDataForSelf.DocumentTypeKey];
                        // The key -1 tells AddToDocumentArchive to address this entry to the
                        // management team instead of looking up a recipient. A real recipient with
                        // key -1 would make this Add throw.
                        letterForRecipient.Add(-1, documentDataForSelf);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(125810, "CRN distribution failed - Exception: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Creates an empty letter placeholder for each recipient
        /// </summary>
        private static bool CreateEmptyLettersForRecipients(DataSetContainer aDSC, out Dictionary<decimal, DocumentData> letterForRecipient, out string message)
        {
            // Outputs are set first so the caller can read them even if the loop throws.
            letterForRecipient = new Dictionary<decimal, DocumentData>();
            message = string.Empty;

            //create empty place holders instead of letters:
            DocumentData documentData = new DocumentData();
            // These placeholder values line up with the checks in AddToDocumentArchive. The empty
            // description and the OrgStructureKey of -1 (not > 0) leave those archive columns
            // unset, and the archived document is a zero-length array.
            documentData.DocumentDescription = string.Empty;
            documentData.Document = new byte[0];
            documentData.OrgStructureKey = -1;

            try
            {
                // Each Add stores a struct copy carrying the type key set for that recipient.
                // Reassigning DocumentTypeKey on the next pass does not change earlier entries.
                foreach (MessagingDetail.MESSAGE_RECIPIENTSRow recipientRow in aDSC.messageDetail.MESSAGE_RECIPIENTS.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows))
                {
                    //get letter type
                    if (recipientRow.DELIVERY_METHOD_KEY == GUIConfiguration.getInstance().SmsDeliveryMethodKey)
                        documentData.DocumentTypeKey = GUIConfiguration.getInstance().DocumentTypeCRNSmsLetter;
                    else
                        documentData.DocumentTypeKey = GUIConfiguration.getInstance().DocumentTypeCRNLetter;

                    //add document of relevant type to the output dictionary
                    letterForRecipient.Add(recipientRow.RECIPIENT_KEY, documentData);
                }

                if (GUIConfiguration.getInstance().DistributeCRNToCRNManagementTeam)
                {
                    // Changing the type here affects only the copy added under -1 below, not the
                    // recipient entries already stored.
                    documentData.DocumentTypeKey = GUIConfiguration.getInstance().DistributeCRNToCRNManagementTeamDocumentType;             
                    if (letterForRecipient.Keys.Count > 0)//Do not distribute to CRN management team if there are no recipients at all
                    {
                        letterForRecipient.Add(-1, documentData);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Log(125810, "CRN distribution failed - Exception: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Asks CRNDistributer.Validate for a key and maps a FAIL result to -1 after logging the
        /// message; any other result returns Validate's value unchanged.
        /// </summary>
        private static decimal getLetterTypeKey(CRNLetterDistributer CRNDistributer, DataSetContainer aDSC)
        {
            string message = string.Empty;
            ResultType resultType = new ResultType();
            decimal GenericKey = -1;
            //Get order key
            GenericKey = CRNDistributer.Validate(null, aDSC, ref message, ref resultType);
            if (resultType == ResultType.FAIL)
            {
                Logger.Log(125810, "CRN distribution failed - " + message);
                return -1;
            }
            return GenericKey;
        }

        /// <summary>
        /// Create one letter for one document type
        /// </summary>
        private static bool CreateLetter(CRNLetterDistributer CRNDistributer, decimal docTypeKey, DataSetContainer aDSC, DWContainer StndReportItems, WordProxyInf.IReportingSystem reportingSystem, out byte[] letter, out string message, out string docDescription, out decimal orgStructure)
        {
            // Defaults are set first so every failure path returns an empty letter, empty
            // description and org structure -1, which AddToDocumentArchive reads as "none".
            letter = new byte[0];
            docDescription = string.Empty;
            orgStructure = -1;
            message = string.Empty;
            ResultType resultType = new ResultType();
            // Resolve maps the document type to candidate document keys. A FAIL result is logged
            // with its detail, while the caller gets a generic translated message.
            List<decimal> documentKeys = CRNDistributer.Resolve(docTypeKey, aDSC, ref message, ref resultType);
            if (resultType == ResultType.FAIL)
            {
                Logger.Log(125810, "CRN distribution failed - " + message);
                message = GUIIntercept.ApplyTranslation("Error occured during generation of the CRN letter.");
                return false;
            }
            // An empty key list is reported with the document type's NAME from the DocumentType
            // lookup table, so the user sees which type has no document.
            if (documentKeys.Count == 0)
            {
                Logger.Log(125810, "CRN distribution failed - document key resolution failed.");
                DocumentType dtSDocumentType = new DocumentType();
                dtSDocumentType = (DocumentType)RISDataStore.getInstance().getLookupTable(dtSDocumentType.DataSetName);
                message = GUIIntercept.ApplyTranslation("There is no document associated to the document type : ") + dtSDocumentType.DOCUMENT_TYPE.FindByDOCUMENT_TYPE_KEY(docTypeKey).NAME;
                return false;
            }

            //Get Document Description and Org Structure Key
            Document dtSDocument = new Document();
            dtSDocument = (Document)RISDataStore.getInstance().getLookupTable(dtSDocument.DataSetName);
            // Only the first resolved document key is used, both for these metadata values and for
            // loading the letter below.
            Document.DOCUMENTRow drDocument = dtSDocument.DOCUMENT.FindByDOCUMENT_KEY(documentKeys[0]);
            // If the document row is missing or its columns are null, the defaults from the top of
            // the method remain.
            if (drDocument != null)
            {
                if (!drDocument.IsDESCRIPTIONNull())
                {
                    docDescription = drDocument.DESCRIPTION;
                }

                if (!drDocument.IsORG_STRUCTURE_KEYNull())
                {
                    orgStructure = drDocument.ORG_STRUCTURE_KEY;
                }
            }
            // The same message variable is passed by ref, so on FAIL it holds LoadDocument's
            // detail for the log before being replaced with the translated text.
            byte[] temp = CRNDistributer.LoadDocument(documentKeys[0], aDSC, StndReportItems, reportingSystem, false, ref message, ref resultType);
            if (resultType == ResultType.FAIL)
            {
                Logger.Log(125810, "CRN distribution failed - " + message);
                message = GUIIntercept.ApplyTranslation("Error occured during generation of the CRN letter.");
                return false;
            }

            // letter receives the generated bytes only on success; on failure it stays the
            // zero-length array.
            letter = temp;
            return true;
        }

        /// <summary>
        /// Being a value type, DocumentData is copied on every assignment and dictionary insert.
        /// Its Document array is still shared between copies.
        /// </summary>
        private struct DocumentData
        {
            public decimal DocumentTypeKey;
            public byte[] Document;
            public string DocumentDescription;
            public decimal OrgStructureKey;
        }

        /// <summary>
        /// Writes one DOCUMENT_ARCHIVE row and one DOC_ARCHIVE_DISTRIBUTION row per dictionary
        /// entry. It requires aDSC to contain ORDERS[0] and MESSAGE[0].
        /// </summary>
        private static void AddToDocumentArchive(Dictionary<decimal, DocumentData> letterForRecipient, DateTime creationDate, DataSetContainer aDSC)
        {
            foreach (decimal key in letterForRecipient.Keys)
            {
                //add archive row (document)
                OrderDetail.DOCUMENT_ARCHIVERow drDocumentArchive = aDSC.orderDetail.DOCUMENT_ARCHIVE.NewDOCUMENT_ARCHIVERow();
                // Every archive row gets the same creation date and the current user as creator.
                drDocumentArchive.CREATION_DATE = creationDate;
                drDocumentArchive.CREATOR_PERSON_KEY = UserContext.getInstance().userPersonKey;
                drDocumentArchive.DOCUMENT = letterForRecipient[key].Document;
                drDocumentArchive.DOCUMENT_TYPE_KEY = letterForRecipient[key].DocumentTypeKey;
                drDocumentArchive.ORDER_KEY = aDSC.orderDetail.ORDERS[0].ORDER_KEY;
                // The message key is stored as a generic key with its type named, which ties each
                // archived letter to this message.
                drDocumentArchive.GENERIC_KEY = aDSC.messageDetail.MESSAGE[0].MESSAGE_KEY;
                drDocumentArchive.GENERIC_KEY_TYPE = "MESSAGE_KEY";

                // An empty description is left unset rather than written as an empty string.
                if (letterForRecipient[key].DocumentDescription != string.Empty)
                {
                    drDocumentArchive.DOCUMENT_DESCRIPTION = letterForRecipient[key].DocumentDescription;
                }

                // Only a positive org structure key is stored, so the -1 default is never written.
                if (letterForRecipient[key].OrgStructureKey > 0)
                {
                    drDocumentArchive.ORG_STRUCTURE_KEY = letterForRecipient[key].OrgStructureKey;
                }

                aDSC.orderDetail.DOCUMENT_ARCHIVE.AddDOCUMENT_ARCHIVERow(drDocumentArchive);

                //add archive distribution row (poor-man's link between document and distribution)
                OrderDetail.DOC_ARCHIVE_DISTRIBUTIONRow drDistribution = aDSC.orderDetail.DOC_ARCHIVE_DISTRIBUTION.NewDOC_ARCHIVE_DISTRIBUTIONRow();
                // The distribution row is linked to its document by taking the key of the archive
                // row just added.
                drDistribution.DOCUMENT_ARCHIVE_KEY = drDocumentArchive.DOCUMENT_ARCHIVE_KEY;
                // Every key other than -1 came from a current MESSAGE_RECIPIENTS row, so the
                // lookup finds it. The recipient's delivery method and delivery detail are copied
                // onto the distribution row.
                if (key != -1)
                {
                    drDistribution.PREFERRED_DELIVERY_METHOD_KEY = aDSC.messageDetail.MESSAGE_RECIPIENTS.FindByRECIPIENT_KEY(key).DELIVERY_METHOD_KEY;
                    drDistribution.SENT_TO = aDSC.messageDetail.MESSAGE_RECIPIENTS.FindByRECIPIENT_KEY(key).DELIVERY_METHOD_DETAIL;
                }
                else //Automatic letter to crn management team
                {
                    // The -1 entry is only created while this flag is on, so the re-check normally
                    // passes. Its distribution goes by the configured email method to the fixed
                    // "CRN_MANAGEMENT_TEAM" target.
                    if (GUIConfiguration.getInstance().DistributeCRNToCRNManagementTeam)
                    {
                        drDistribution.PREFERRED_DELIVERY_METHOD_KEY = GUIConfiguration.getInstance().EmailDeliveryMethodKey;
                        drDistribution.SENT_TO = "CRN_MANAGEMENT_TEAM";
                    }
                }
                aDSC.orderDetail.DOC_ARCHIVE_DISTRIBUTION.AddDOC_ARCHIVE_DISTRIBUTIONRow(drDistribution);
            }
        }
    }
}
