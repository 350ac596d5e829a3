// In-process stand-in for the RIS application server: lookup tables, sign-in, configuration files,
// audits, conferences, folders, mammography groups, QA, messages and the other web methods. The
// licence server behind IsFeatureLicenseValid and the speech-recognition seats always refuses.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using RISServer;

namespace Velneto.LandeTor.Datastore.WebReference
{
    /// <summary>
    /// Serves the workstation's web-method calls in process: nearly every public method runs its
    /// work through Call, or CallAsync for the Async variants, naming the method and some of its
    /// arguments, and reads or writes rows of the shared Db tables. Lookup-table change times,
    /// mass-scheduling group locks, saved report searches and their last results are held in static
    /// collections, so every instance shares them and they last only as long as the process. The
    /// Async methods pass their result, error, cancel flag and user state to the matching Completed
    /// event, whose Result throws after an error or cancel.
    /// </summary>
    public delegate void getReportAsPDFCompletedEventHandler(object sender, getReportAsPDFCompletedEventArgs e);
    public delegate void GetScheduledManagementReportsCompletedEventHandler(object sender, GetScheduledManagementReportsCompletedEventArgs e);
    public delegate void reportTryToAcquireLicenseCompletedEventHandler(object sender, reportTryToAcquireLicenseCompletedEventArgs e);
    public delegate void reportSwitchActiveLicenseCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void reportAliveSessionCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
    public delegate void reportEndSessionCompletedEventHandler(object sender, AsyncCompletedEventArgs e);

    public class getReportAsPDFCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly DataSetContainer mResult;
        public getReportAsPDFCompletedEventArgs(DataSetContainer result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { mResult = result; }
        public DataSetContainer Result { get { RaiseExceptionIfNecessary(); return mResult; } }
    }

    public class GetScheduledManagementReportsCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly ScheduleManagementReport mResult;
        public GetScheduledManagementReportsCompletedEventArgs(ScheduleManagementReport result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { mResult = result; }
        public ScheduleManagementReport Result { get { RaiseExceptionIfNecessary(); return mResult; } }
    }

    public class reportTryToAcquireLicenseCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly VRLicenseAcquireStatus mResult;
        public reportTryToAcquireLicenseCompletedEventArgs(VRLicenseAcquireStatus result, Exception error, bool cancelled, object userState) : base(error, cancelled, userState) { mResult = result; }
        public VRLicenseAcquireStatus Result { get { RaiseExceptionIfNecessary(); return mResult; } }
    }

    public partial class ServiceWse
    {
        #region lookup tables

        /// <summary>A lookup table by DataSet name, with all its rows.</summary>
        public DataSet GetLookupTable(string aDataSetName)
        {
            return Call("GetLookupTable", new object[] { aDataSetName }, () =>
            {
                DataSet ds = ServerDatabase.NewDataSet(aDataSetName);
                Db.FillAll(ds);
                return ds;
            });
        }

        /// <summary>Stores the changes made to a lookup table; returns it as stored (with new keys).</summary>
        public DataSet UpdateLookupTable(DataSet aLookupTable)
        {
            return Call("UpdateLookupTable", new object[] { aLookupTable.DataSetName }, () =>
            {
                Db.Save(aLookupTable);
                mLookupChanged[aLookupTable.DataSetName] = DateTime.Now;
                return aLookupTable;
            });
        }

        private static readonly Dictionary<string, DateTime> mLookupChanged = new Dictionary<string, DateTime>(StringComparer.OrdinalIgnoreCase);
        private static readonly DateTime mServerStarted = DateTime.Now;

        public DateTime getLookupTableLastUpdated(string aDataSetName)
        {
            return Call("getLookupTableLastUpdated", new object[] { aDataSetName }, () =>
            {
                DateTime changed;
                return mLookupChanged.TryGetValue(aDataSetName, out changed) ? changed : mServerStarted;
            });
        }

        /// <summary>When each of the named lookup tables last changed, in one call.</summary>
        public DateTime[] getLookupTablesLastUpdated(string[] aDataSetNames)
        {
            return Call("getLookupTablesLastUpdated", new object[] { aDataSetNames }, () => aDataSetNames.Select(n =>
            {
                DateTime changed;
                return mLookupChanged.TryGetValue(n, out changed) ? changed : mServerStarted;
            }).ToArray());
        }

        /// <summary>The translations of the language tags into a language (LANGUAGE_TAG rows: TAG, TRANSLATION).</summary>
        protected Dictionary<string, string> LanguageTags(decimal aLanguageKey)
        {
            var tags = new Dictionary<string, string>();
            foreach (DataRow r in Db.Find("LANGUAGE_TAG", "LANGUAGE_KEY", aLanguageKey))
            {
                string tag = Convert.ToString(ServerDatabase.Value(r, "TAG")), text = Convert.ToString(ServerDatabase.Value(r, "TRANSLATION"));
                if (!string.IsNullOrEmpty(tag) && !string.IsNullOrEmpty(text))
                    tags[tag] = text;
            }
            return tags;
        }

        #endregion

        #region sign-in

        /// <summary>The application user with this user ID (its APPLICATION_USER rows and what hangs below them).</summary>
        public ApplicationUser getUserDetailByUserID(string aUserID, bool aIncludeGroups = true)
        {
            return Call("getUserDetailByUserID", new object[] { aUserID }, () =>
            {
                ApplicationUser au = new ApplicationUser();
                DataRow user = Db.Rows("APPLICATION_USER").FirstOrDefault(r => string.Equals(Convert.ToString(ServerDatabase.Value(r, "USERID")), aUserID, StringComparison.OrdinalIgnoreCase));
                if (user != null)
                    Db.FillDetail(au, "APPLICATION_USER", "USERID", user["USERID"]);
                return au;
            });
        }

        /// <summary>The server's own sign-in check: the user exists, is enabled and the password matches.</summary>
        internal static DataRow CheckCredentials(string aUserID, string aPassword, out int errorCode, out string errorText)
        {
            DataRow user = ServerDatabase.Instance.Rows("APPLICATION_USER").FirstOrDefault(r => string.Equals(Convert.ToString(ServerDatabase.Value(r, "USERID")), aUserID, StringComparison.OrdinalIgnoreCase));
            errorCode = 0;
            errorText = string.Empty;
            if (user == null || Convert.ToString(ServerDatabase.Value(user, "PASSWORD")) != aPassword)
            {
                errorCode = AuthServer.Proxy.LoginStatus.InvalidCredentials;
                errorText = "The user name or password is incorrect.";
                return null;
            }
            if (Convert.ToString(ServerDatabase.Value(user, "ENABLED") ?? "Y") == "N")
            {
                errorCode = AuthServer.Proxy.LoginStatus.AccountDisabled;
                errorText = "Your account has been disabled.";
                return null;
            }
            return user;
        }

        /// <summary>Sets a user's new password when the current one matches; false when it does not.</summary>
        public bool changePassword(string aUserID, string aOldPassword, string aNewPassword)
        {
            return Call("changePassword", new object[] { aUserID }, () =>
            {
                int code;
                string text;
                DataRow user = CheckCredentials(aUserID, aOldPassword, out code, out text);
                if (user == null)
                    return false;
                Db.Update("APPLICATION_USER", "USERID", user["USERID"], "PASSWORD", aNewPassword);
                return true;
            });
        }

        /// <summary>The server's time zone (Windows id), for the workstation's time display.</summary>
        public string getTimeZone()
        {
            return Call("getTimeZone", new object[0], () => TimeZoneInfo.Local.Id);
        }

        #endregion

        #region configuration files

        /// <summary>A configuration file's contents at a version (0 or below: the newest).</summary>
        public byte[] getConfigurationFile(string aFileName, int aVersion)
        {
            return Call("getConfigurationFile", new object[] { aFileName, aVersion }, () =>
            {
                DataRow r = Db.Find("CONFIGURATION_FILE", "FILE_NAME", aFileName)
                    .Where(f => aVersion <= 0 || ServerDatabase.SameValue(ServerDatabase.Value(f, "VERSION"), aVersion))
                    .OrderByDescending(f => Convert.ToDecimal(ServerDatabase.Value(f, "VERSION") ?? 0m)).FirstOrDefault();
                object content = ServerDatabase.Value(r, "CONTENTS");
                return content as byte[] ?? (content == null ? null : Convert.FromBase64String(content.ToString()));
            });
        }

        public ConfigurationFileList getConfigurationFileListByType(string aFileType, string aOwner)
        {
            return Call("getConfigurationFileListByType", new object[] { aFileType, aOwner }, () =>
            {
                ConfigurationFileList list = new ConfigurationFileList();
                foreach (DataTable t in list.Tables)
                    Db.FillWhere(list, t.TableName, "FILE_TYPE", aFileType);
                return list;
            });
        }

        /// <summary>The newest version of each named file.</summary>
        public stringByteArrayKeyValuePair[] getMultipleConfigurationFilesMaxVersion(string[] aFileNames)
        {
            return aFileNames.Select(n => new stringByteArrayKeyValuePair { key = n, value = getConfigurationFile(n, 0) }).Where(p => p.value != null).ToArray();
        }

        #endregion

        #region audits

        private void Audit(string method, decimal patientPK, decimal orderKey, decimal ppsKey, string description)
        {
            Call(method, new object[] { patientPK, description }, () =>
            {
                Db.Insert("AUDIT_LOG", new Dictionary<string, object>
                {
                    { "AUDIT_LOG_KEY", Db.NextKey("AUDIT_LOG", "AUDIT_LOG_KEY") }, { "ACTION", method }, { "PERSON_KEY", mSessionPersonKey },
                    { "PATIENT_PERSON_KEY", patientPK }, { "ORDER_KEY", orderKey }, { "PPS_KEY", ppsKey }, { "DESCRIPTION", description ?? "" }, { "AUDIT_DATE", DateTime.Now },
                });
            });
        }

        public void recordPHIExportEvent(TransactionType aType, decimal aPatientPK, decimal aVisitKey, decimal aOrderKey, decimal aRequestedProcedureID, decimal aSPSID, decimal aPPSKey, decimal aReportKey, string aDescription)
        {
            Audit("recordPHIExportEvent", aPatientPK, aOrderKey, aPPSKey, aType + ": " + aDescription);
        }

        public void recordPrintPHI(decimal aPPSKey, string aPrinter) { Audit("recordPrintPHI", -1m, -1m, aPPSKey, aPrinter); }
        public void logEmergencyPrivilegesActivation(bool aActivated) { Audit("logEmergencyPrivilegesActivation", -1m, -1m, -1m, aActivated ? "activated" : "deactivated"); }
        public void logGeneralActionAudit(decimal aKey, string aAction, string[] aDetails, ActionType aType) { Audit("logGeneralActionAudit", -1m, -1m, -1m, aAction + " " + aKey + " " + string.Join(", ", aDetails ?? new string[0])); }
        public void pasteDocumentationAudit(decimal aPatientPK, string aText, string[] aDetails = null) { Audit("pasteDocumentationAudit", aPatientPK, -1m, -1m, aText); }

        #endregion

        #region patient log

        public void addPatientLogComment(decimal aPatientPK, decimal aOrderKey, decimal aCommentTypeKey, string aComment)
        {
            addPatientLogCommentWithOrgStruct(aPatientPK, aOrderKey, aCommentTypeKey, aComment, -1m);
        }

        public bool addPatientLogCommentWithOrgStruct(decimal aPatientPK, decimal aOrderKey, decimal aCommentTypeKey, string aComment, decimal aOrgStructureKey)
        {
            return Call("addPatientLogCommentWithOrgStruct", new object[] { aPatientPK, aOrderKey, aCommentTypeKey, aComment, aOrgStructureKey }, () =>
            {
                Db.EnsureTable(new OrderDetail().PATIENT_LOG_COMMENT);
                Db.Insert("PATIENT_LOG_COMMENT", new Dictionary<string, object>
                {
                    { "PATIENT_LOG_COMMENT_KEY", Db.NextKey("PATIENT_LOG_COMMENT", "PATIENT_LOG_COMMENT_KEY") }, { "PATIENT_PERSON_KEY", aPatientPK }, { "ORDER_KEY", aOrderKey },
                    { "PATIENT_LOG_COMMENT_TYPE_KEY", aCommentTypeKey }, { "COMMENT_ENTRY", aComment }, { "AUTHOR_ORG_STRUCTURE_KEY", aOrgStructureKey },
                    { "AUTHOR_PERSON_KEY", mSessionPersonKey }, { "COMMENT_DATE", DateTime.Now },
                });
                return true;
            });
        }

        public bool updatePatientLogCommentWithOrgStruct(decimal aCommentKey, string aComment, decimal aCommentTypeKey, decimal aOrgStructureKey)
        {
            return Call("updatePatientLogCommentWithOrgStruct", new object[] { aCommentKey, aComment, aCommentTypeKey, aOrgStructureKey }, () =>
            {
                if (Db.Update("PATIENT_LOG_COMMENT", "PATIENT_LOG_COMMENT_KEY", aCommentKey, "COMMENT_ENTRY", aComment) == 0)
                    return false;
                Db.Update("PATIENT_LOG_COMMENT", "PATIENT_LOG_COMMENT_KEY", aCommentKey, "PATIENT_LOG_COMMENT_TYPE_KEY", aCommentTypeKey);
                Db.Update("PATIENT_LOG_COMMENT", "PATIENT_LOG_COMMENT_KEY", aCommentKey, "AUTHOR_ORG_STRUCTURE_KEY", aOrgStructureKey);
                return true;
            });
        }

        public bool deletePatientLogComment(decimal aCommentKey)
        {
            return Call("deletePatientLogComment", new object[] { aCommentKey }, () => Db.Delete("PATIENT_LOG_COMMENT", "PATIENT_LOG_COMMENT_KEY", aCommentKey) > 0);
        }

        #endregion

        #region conferences

        public void AddStudiesToConference(decimal aConferenceKey, WorklistTable aStudies) { AddToConference("AddStudiesToConference", aConferenceKey, null, aStudies); }
        public void AddStudiesToDatedConference(decimal aConferenceKey, DateTime aDate, WorklistTable aStudies) { AddToConference("AddStudiesToDatedConference", aConferenceKey, aDate, aStudies); }

        private static IEnumerable<object> SiteWorklistKeys(DataSet studies)
        {
            foreach (DataTable t in studies.Tables)
                if (t.Columns.Contains("SITE_WORKLIST_KEY"))
                    foreach (DataRow r in t.Rows)
                        if (r.RowState != DataRowState.Deleted && r["SITE_WORKLIST_KEY"] != DBNull.Value)
                            yield return r["SITE_WORKLIST_KEY"];
        }

        private void AddToConference(string method, decimal conferenceKey, DateTime? date, WorklistTable studies)
        {
            Call(method, new object[] { conferenceKey, date }, () =>
            {
                int sequence = Db.Find("CONFERENCE_STUDY", "CONFERENCE_KEY", conferenceKey).Length;
                foreach (object key in SiteWorklistKeys(studies))
                {
                    if (Db.Find("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", key).Any(r => ServerDatabase.SameValue(r["CONFERENCE_KEY"], conferenceKey)))
                        continue;
                    var values = new Dictionary<string, object> { { "CONFERENCE_KEY", conferenceKey }, { "SITE_WORKLIST_KEY", key }, { "SEQUENCE_ID", ++sequence } };
                    if (date != null)
                        values["CONFERENCE_DATE"] = date.Value;
                    Db.Insert("CONFERENCE_STUDY", values);
                }
            });
        }

        public void RemoveStudiesFromConference(decimal aConferenceKey, WorklistTable aStudies)
        {
            Call("RemoveStudiesFromConference", new object[] { aConferenceKey }, () =>
            {
                foreach (object key in SiteWorklistKeys(aStudies).ToList())
                    foreach (DataRow r in Db.Find("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", key).Where(r => ServerDatabase.SameValue(r["CONFERENCE_KEY"], aConferenceKey)))
                        r.Table.Rows.Remove(r);
            });
        }

        public void SetStudySequenceIDInConference(decimal aConferenceKey, decimal aSiteWorklistKey, decimal aSequenceID)
        {
            Call("SetStudySequenceIDInConference", new object[] { aConferenceKey, aSiteWorklistKey, aSequenceID }, () =>
            {
                foreach (DataRow r in Db.Find("CONFERENCE_STUDY", "SITE_WORKLIST_KEY", aSiteWorklistKey).Where(r => ServerDatabase.SameValue(r["CONFERENCE_KEY"], aConferenceKey)))
                    r["SEQUENCE_ID"] = ServerDatabase.ConvertTo(aSequenceID, r.Table.Columns["SEQUENCE_ID"].DataType);
            });
        }

        #endregion

        #region documents and letters

        public bool uploadDocument(DocumentArchive aDocuments) { return Call("uploadDocument", new object[] { aDocuments }, () => { Db.Save(aDocuments); return true; }); }

        public DocumentArchive getDocumentList(decimal aOrderKey, decimal aDocumentTypeKey)
        {
            return Call("getDocumentList", new object[] { aOrderKey, aDocumentTypeKey }, () =>
            {
                DocumentArchive da = new DocumentArchive();
                foreach (DataTable t in da.Tables)
                {
                    Db.EnsureTable(t);
                    foreach (DataRow r in Db.Find(t.TableName, "ORDER_KEY", aOrderKey).Where(r => aDocumentTypeKey <= 0 || ServerDatabase.SameValue(ServerDatabase.Value(r, "DOCUMENT_TYPE_KEY"), aDocumentTypeKey)))
                        ServerDatabase.CopyRow(r, t);
                }
                da.AcceptChanges();
                return da;
            });
        }

        /// <summary>One archived document, by its key.</summary>
        public DocumentArchive getDocument(decimal aDocumentKey)
        {
            return Call("getDocument", new object[] { aDocumentKey }, () =>
            {
                DocumentArchive da = new DocumentArchive();
                if (da.Tables.Count > 0)
                    Db.FillDetail(da, da.Tables[0].TableName, Db.KeyColumn(da.Tables[0]), aDocumentKey);
                return da;
            });
        }

        public void deleteScanDocument(decimal aPersonKey, decimal aScanDocumentKey, string aDescription)
        {
            Call("deleteScanDocument", new object[] { aPersonKey, aScanDocumentKey, aDescription }, () => { Db.Delete("SCAN_DOCUMENT", "SCAN_DOCUMENT_KEY", aScanDocumentKey); });
        }

        public UploadMUClinicalDocumentResult UploadMUClinicalDocument(MUClinicalDocumentDS aDocument)
        {
            return Call("UploadMUClinicalDocument", new object[] { aDocument }, () =>
            {
                Db.Save(aDocument);
                return new UploadMUClinicalDocumentResult { UploadProcessSuccessful = true, ErrorMessage = string.Empty };
            });
        }

        /// <summary>
        /// A report to be sent by the server (fax, e-mail, a server printer): the stand-in does not
        /// send it, it records the request in the report's distribution audit.
        /// </summary>
        public void ManuallyDistributeReport(decimal aPPSKey, decimal aDeliveryMethodKey, string aDestination)
        {
            Call("ManuallyDistributeReport", new object[] { aPPSKey, aDeliveryMethodKey, aDestination }, () =>
            {
                var row = new Dictionary<string, object>
                {
                    { "REPORT_DISTRIBUTION_AUDIT_KEY", Db.NextKey("REPORT_DISTRIBUTION_AUDIT", "REPORT_DISTRIBUTION_AUDIT_KEY") }, { "PPS_KEY", aPPSKey },
                    { "DELIVERY_METHOD_KEY", aDeliveryMethodKey }, { "DELIVERY_METHOD_NAME", DeliveryMethodName(aDeliveryMethodKey) }, { "SEND_TO", aDestination ?? "" },
                    { "DISTRIBUTION_DATETIME", DateTime.Now }, { "LAST_UPDATED", DateTime.Now }, { "DISTRIBUTION_STATUS", "S" }, { "COPIES", 1m }, { "OUTPUT", "" },
                };
                DataRow worklist = Db.Find("SITE_WORKLIST", "PPS_KEY", aPPSKey).FirstOrDefault();
                foreach (string column in new[] { "ORDER_KEY", "SPS_ID", "PATIENT_PERSON_KEY", "REPORT_KEY" })
                    if (ServerDatabase.Value(worklist, column) != null)
                        row[column] = worklist[column];
                object reportKey = ServerDatabase.Value(Db.Find("PPS", "PPS_KEY", aPPSKey).FirstOrDefault(), "REPORT_KEY");
                if (reportKey != null)
                    row["REPORT_KEY"] = reportKey;
                if (row.ContainsKey("REPORT_KEY"))
                {
                    DataRow report = Db.Find("REPORT", "REPORT_KEY", row["REPORT_KEY"]).OrderByDescending(r => Convert.ToDecimal(ServerDatabase.Value(r, "VERSION") ?? 0m)).FirstOrDefault();
                    if (ServerDatabase.Value(report, "VERSION") != null)
                        row["REPORT_VERSION"] = report["VERSION"];
                }
                Db.Insert("REPORT_DISTRIBUTION_AUDIT", row);
            });
        }

        private static string DeliveryMethodName(object aDeliveryMethodKey)
        {
            return Convert.ToString(ServerDatabase.Value(Db.Find("DELIVERY_METHOD", "DELIVERY_METHOD_KEY", aDeliveryMethodKey).FirstOrDefault(), "DESCRIPTION") ?? aDeliveryMethodKey);
        }

        /// <summary>
        /// The letters (or order requisitions) stored for the study, order or patient, one row a
        /// distribution (an archived letter that was not distributed has one row of its own).
        /// </summary>
        public PagedDataContainer getDocumentsDistributionHistory(RequestData aRequest, decimal aPPSKey, decimal aSPSID, decimal aOrderKey, int aPage, decimal aPatientPK, bool aLetters)
        {
            return Call("getDocumentsDistributionHistory", new object[] { aPPSKey, aSPSID, aOrderKey, aPage, aPatientPK, aLetters }, () =>
            {
                HashSet<string> orders = new HashSet<string>(OrdersOf(aPPSKey, aSPSID, aOrderKey, aPatientPK).Select(o => Convert.ToString(o)));
                DataTable t = new DataTable("vwdoc_distribution_history");
                foreach (string c in new[] { "LETTER_TYPE", "CREATED_BY", "GENERATED_BY", "DELIVERY_METHOD_NAME", "SENT_TO", "OUTPUT" })
                    t.Columns.Add(c, typeof(string));
                foreach (string c in new[] { "ORDER_KEY", "DOCUMENT_ARCHIVE_KEY", "DOC_ARCHIVE_DISTRIBUTION_KEY", "Rnum" })
                    t.Columns.Add(c, typeof(decimal));
                t.Columns.Add("CREATION_DATE", typeof(DateTime));
                t.Columns.Add("DISTRIBUTION_DATE_TIME", typeof(DateTime));
                DataRow[] distributions = Db.Rows("DOC_ARCHIVE_DISTRIBUTION");
                foreach (DataRow archive in Db.Rows("DOCUMENT_ARCHIVE").Where(r => orders.Contains(Convert.ToString(ServerDatabase.Value(r, "ORDER_KEY")))))
                {
                    if (IsOrderRequisition(archive) == aLetters)
                        continue;
                    DataRow[] sent = distributions.Where(d => ServerDatabase.SameValue(ServerDatabase.Value(d, "DOCUMENT_ARCHIVE_KEY"), archive["DOCUMENT_ARCHIVE_KEY"])).ToArray();
                    foreach (DataRow d in sent.Length > 0 ? sent : new DataRow[] { null })
                    {
                        DataRow h = t.NewRow();
                        h["ORDER_KEY"] = archive["ORDER_KEY"];
                        h["DOCUMENT_ARCHIVE_KEY"] = archive["DOCUMENT_ARCHIVE_KEY"];
                        h["DOC_ARCHIVE_DISTRIBUTION_KEY"] = d == null ? 0 : Array.IndexOf(distributions, d) + 1;
                        h["LETTER_TYPE"] = ServerDatabase.Value(Db.Find("DOCUMENT_TYPE", "DOCUMENT_TYPE_KEY", ServerDatabase.Value(archive, "DOCUMENT_TYPE_KEY")).FirstOrDefault(), "NAME") ?? (object)DBNull.Value;
                        h["CREATION_DATE"] = ServerDatabase.Value(archive, "CREATION_DATE") ?? DBNull.Value;
                        h["CREATED_BY"] = h["GENERATED_BY"] = PersonName(ServerDatabase.Value(archive, "CREATOR_PERSON_KEY"));
                        if (d != null)
                        {
                            h["DELIVERY_METHOD_NAME"] = DeliveryMethodName(ServerDatabase.Value(d, "PREFERRED_DELIVERY_METHOD_KEY"));
                            h["SENT_TO"] = ServerDatabase.Value(d, "SENT_TO") ?? DBNull.Value;
                            h["DISTRIBUTION_DATE_TIME"] = h["CREATION_DATE"];
                        }
                        t.Rows.Add(h);
                    }
                }
                return PagedHistory(t, aRequest, aPage);
            });
        }

        /// <summary>The distribution audit of the reports of the study, order or patient.</summary>
        public PagedDataContainer getReportsDistributionHistory(RequestData aRequest, decimal aPPSKey, decimal aSPSID, decimal aOrderKey, int aPage, decimal aPatientPK)
        {
            return Call("getReportsDistributionHistory", new object[] { aPPSKey, aSPSID, aOrderKey, aPage, aPatientPK }, () =>
            {
                DataTable audit = Db.Table("REPORT_DISTRIBUTION_AUDIT");
                DataTable t = audit == null ? new DataTable() : audit.Clone();
                t.TableName = "reports_distribution_audit";
                t.PrimaryKey = new DataColumn[0];
                t.Constraints.Clear();
                foreach (string c in new[] { "REPORT_KEY", "REPORT_VERSION", "R2I_RETRY_COUNT", "COPIES", "REPORT_DISTRIBUTION_AUDIT_KEY", "R2I_EVENT_TRANSACTION_KEY", "Rnum" })
                    if (!t.Columns.Contains(c))
                        t.Columns.Add(c, typeof(decimal));
                foreach (string c in new[] { "DISTRIBUTED_BY_PERSON_NAME", "DELIVERY_METHOD_NAME", "SEND_TO", "DISTRIBUTION_STATUS", "OUTPUT" })
                    if (!t.Columns.Contains(c))
                        t.Columns.Add(c, typeof(string));
                foreach (string c in new[] { "DISTRIBUTION_DATETIME", "LAST_UPDATED" })
                    if (!t.Columns.Contains(c))
                        t.Columns.Add(c, typeof(DateTime));
                if (audit != null)
                {
                    HashSet<string> orders = new HashSet<string>(OrdersOf(aPPSKey, aSPSID, aOrderKey, aPatientPK).Select(o => Convert.ToString(o)));
                    foreach (DataRow r in audit.Rows)
                        if (aPPSKey > 0 ? ServerDatabase.SameValue(ServerDatabase.Value(r, "PPS_KEY"), aPPSKey) : orders.Contains(Convert.ToString(ServerDatabase.Value(r, "ORDER_KEY"))))
                            t.ImportRow(r);
                }
                return PagedHistory(t, aRequest, aPage);
            });
        }

        /// <summary>Order requisitions are the archived documents whose document type is named for them.</summary>
        private static bool IsOrderRequisition(DataRow aArchive)
        {
            object type = ServerDatabase.Value(Db.Find("DOCUMENT_TYPE", "DOCUMENT_TYPE_KEY", ServerDatabase.Value(aArchive, "DOCUMENT_TYPE_KEY")).FirstOrDefault(), "NAME");
            return Convert.ToString(type).IndexOf("Requisition", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The order keys that the keys given (those above zero) name: the study's, the order, or all of the patient's.</summary>
        private static IEnumerable<object> OrdersOf(decimal aPPSKey, decimal aSPSID, decimal aOrderKey, decimal aPatientPK)
        {
            if (aPPSKey > 0)
                return Db.Find("SITE_WORKLIST", "PPS_KEY", aPPSKey).Select(r => ServerDatabase.Value(r, "ORDER_KEY")).Where(o => o != null);
            if (aSPSID > 0)
                return Db.Find("SITE_WORKLIST", "SPS_ID", aSPSID).Select(r => ServerDatabase.Value(r, "ORDER_KEY")).Where(o => o != null);
            if (aOrderKey > 0)
                return new object[] { aOrderKey };
            return Db.Find("ORDERS", "PATIENT_PERSON_KEY", aPatientPK).Select(r => r["ORDER_KEY"]);
        }

        private static string PersonName(object aPersonKey)
        {
            DataRow person = Db.Find("PERSON", "PERSON_KEY", aPersonKey).FirstOrDefault();
            return person == null ? Convert.ToString(aPersonKey) : (Convert.ToString(ServerDatabase.Value(person, "LAST_NAME")) + ", " + Convert.ToString(ServerDatabase.Value(person, "FIRST_NAME"))).Trim(',', ' ');
        }

        /// <summary>
        /// One page of history rows, filtered and sorted as the request asks (filters by operator on
        /// the column's value; sorts in order), numbered in Rnum.
        /// </summary>
        private static PagedDataContainer PagedHistory(DataTable aRows, RequestData aRequest, int aPage)
        {
            IEnumerable<DataRow> rows = aRows.Rows.Cast<DataRow>();
            if (aRequest != null)
            {
                foreach (RequestData.FILTERRow f in aRequest.FILTER)
                {
                    if (f.IsCOLUMN_NAMENull() || !aRows.Columns.Contains(f.COLUMN_NAME))
                        continue;
                    object wanted = !f.IsDECIMAL_VALUENull() ? (object)f.DECIMAL_VALUE : !f.IsDATE_VALUENull() ? (object)f.DATE_VALUE : f.IsSTRING_VALUENull() ? "" : f.STRING_VALUE;
                    string op = f.IsFILTER_TYPENull() ? "Equals" : f.FILTER_TYPE;
                    string column = f.COLUMN_NAME;
                    rows = rows.Where(r => FilterMatches(r[column], wanted, op)).ToList();
                }
                IOrderedEnumerable<DataRow> sorted = null;
                foreach (RequestData.SORTRow s in aRequest.SORT)
                {
                    if (s.IsCOLUMN_NAMENull() || !aRows.Columns.Contains(s.COLUMN_NAME))
                        continue;
                    string column = s.COLUMN_NAME;
                    bool desc = !s.IsORDERNull() && s.ORDER.StartsWith("DESC", StringComparison.OrdinalIgnoreCase);
                    Func<DataRow, object> key = r => r[column] == DBNull.Value ? null : r[column];
                    sorted = sorted == null ? (desc ? rows.OrderByDescending(key, Comparer<object>.Default) : rows.OrderBy(key, Comparer<object>.Default))
                        : (desc ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
                }
                if (sorted != null)
                    rows = sorted;
            }
            DataRow[] all = rows.ToArray();
            const int perPage = 50;
            aPage = Math.Max(aPage, 1);
            DataTable page = aRows.Clone();
            int number = (aPage - 1) * perPage;
            foreach (DataRow r in all.Skip((aPage - 1) * perPage).Take(perPage))
            {
                DataRow copy = page.Rows.Add(r.ItemArray);
                if (page.Columns.Contains("Rnum"))
                    copy["Rnum"] = ++number;
            }
            DataSet ds = new DataSet("DistributionHistory");
            ds.Tables.Add(page);
            ds.AcceptChanges();
            return new PagedDataContainer { DataSet = ds, EntireRowsCount = all.Length, PageNumber = aPage, RowsPerPage = perPage };
        }

        private static bool FilterMatches(object aValue, object aWanted, string aOperator)
        {
            if (aValue == DBNull.Value)
                return aOperator == "NotEquals";
            int cmp;
            if (aWanted is DateTime)
                cmp = Convert.ToDateTime(aValue).Date.CompareTo(((DateTime)aWanted).Date);
            else if (aWanted is decimal)
                cmp = Convert.ToDecimal(aValue).CompareTo((decimal)aWanted);
            else
            {
                string text = Convert.ToString(aValue), wanted = Convert.ToString(aWanted);
                switch (aOperator)
                {
                    case "Contains": case "Like": return text.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) >= 0;
                    case "DoesNotContain": case "NotLike": return text.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) < 0;
                    case "StartsWith": return text.StartsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
                    case "EndsWith": return text.EndsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
                }
                cmp = string.Compare(text, wanted, StringComparison.CurrentCultureIgnoreCase);
            }
            switch (aOperator)
            {
                case "NotEquals": return cmp != 0;
                case "LessThan": return cmp < 0;
                case "LessThanOrEqualTo": return cmp <= 0;
                case "GreaterThan": return cmp > 0;
                case "GreaterThanOrEqualTo": return cmp >= 0;
                default: return cmp == 0;
            }
        }

        #endregion

        #region studies: links, keys, protocols

        /// <summary>A new link id for a group of linked studies.</summary>
        public decimal getPPSLinkedID() { return Call("getPPSLinkedID", new object[0], () => Db.NextKey("SITE_WORKLIST", "LINKED_ID")); }

        public decimal findLinkedIDByPPSId(decimal aPPSKey) { return Call("findLinkedIDByPPSId", new object[] { aPPSKey }, () => Convert.ToDecimal(Db.Find("SITE_WORKLIST", "PPS_KEY", aPPSKey).Select(r => ServerDatabase.Value(r, "LINKED_ID")).FirstOrDefault(v => v != null) ?? 0m)); }
        public decimal findLinkedIDBySPSId(decimal aSPSID) { return Call("findLinkedIDBySPSId", new object[] { aSPSID }, () => Convert.ToDecimal(Db.Find("SITE_WORKLIST", "SPS_ID", aSPSID).Select(r => ServerDatabase.Value(r, "LINKED_ID")).FirstOrDefault(v => v != null) ?? 0m)); }
        public string getPACSSPSIDByPPSKey(decimal aPPSKey) { return Call("getPACSSPSIDByPPSKey", new object[] { aPPSKey }, () => Convert.ToString(Db.Find("SPS", "SPS_ID", SpsIdsOfPps(aPPSKey).Cast<object>().ToArray()).Select(r => ServerDatabase.Value(r, "PACS_SPS_ID")).FirstOrDefault(v => v != null))); }
        public decimal getPatientKeyBySPSID(decimal aSPSID) { return PatientKeyBy("SITE_WORKLIST", "SPS_ID", aSPSID); }
        public decimal getPatientKeyByPacsSPSID(string aPACSSPSID) { return PatientKeyBy("SITE_WORKLIST", "PACS_SPS_ID", aPACSSPSID); }
        public decimal getPatientKeyByOrderKey(decimal aOrderKey) { return PatientKeyBy("ORDERS", "ORDER_KEY", aOrderKey); }
        public decimal getPatientKeyByPPSKey(decimal aPPSKey) { return PatientKeyBy("SITE_WORKLIST", "PPS_KEY", aPPSKey); }

        private decimal PatientKeyBy(string table, string column, object key)
        {
            return Call("getPatientKeyBy" + column, new object[] { key }, () =>
            {
                object v = Db.Find(table, column, key).Select(r => ServerDatabase.Value(r, "PATIENT_PERSON_KEY")).FirstOrDefault(x => x != null);
                if (v == null)
                    throw new ArgumentException("Could not find a patient for " + column + " " + key);
                return Convert.ToDecimal(v);
            });
        }

        public bool isPPSExistsForOrder(decimal aOrderKey)
        {
            return Call("isPPSExistsForOrder", new object[] { aOrderKey }, () => SpsIdsOfOrder(aOrderKey).Any(s => PpsKeysOf(s).Length > 0));
        }

        public DataTable getProtocolList(decimal[] aSPSIDs)
        {
            return Call("getProtocolList", new object[] { aSPSIDs }, () => ProtocolList(aSPSIDs));
        }

        public DataSet getRelatedProtocolsBySpsIDs(decimal[] aSPSIDs)
        {
            return Call("getRelatedProtocolsBySpsIDs", new object[] { aSPSIDs }, () => RowsAsDataSet("RelatedProtocols", "PROTOCOL", Db.Find("PROTOCOL", "SPS_ID", aSPSIDs.Cast<object>().ToArray())));
        }

        /// <summary>The protocol hold is lifted from the studies of these worklist rows.</summary>
        public void OverrideProtocolHoldBySiteWorklistKeys(decimal[] aSiteWorklistKeys)
        {
            Call("OverrideProtocolHoldBySiteWorklistKeys", new object[] { aSiteWorklistKeys }, () =>
            {
                foreach (DataRow wl in Db.Find("SITE_WORKLIST", "SITE_WORKLIST_KEY", aSiteWorklistKeys.Cast<object>().ToArray()))
                    if (IsOnProtocolHold(Db.FindByKey("SPS", wl["SPS_ID"])))
                        Db.Update("SPS", "SPS_ID", wl["SPS_ID"], "PROTOCOL_STATUS_KEY", DBNull.Value);
            });
        }

        /// <summary>
        /// Sets the fields of the worklist rows' studies ("DataSet;TABLE;FIELD;value", or "FIELD=value" on
        /// the study, procedure or order) and returns the worklist keys that could not be updated.
        /// </summary>
        public decimal[] setFields(string[] aUpdates, decimal[] aSiteWorklistKeys)
        {
            return Call("setFields", new object[] { aUpdates, aSiteWorklistKeys }, () =>
            {
                var failed = new List<decimal>(aSiteWorklistKeys);
                foreach (DataRow wl in Db.Find("SITE_WORKLIST", "SITE_WORKLIST_KEY", aSiteWorklistKeys.Cast<object>().ToArray()))
                {
                    bool updated = true;
                    foreach (string update in aUpdates)
                    {
                        string[] parts = update.Split(new[] { ';' }, 4);
                        if (parts.Length == 4)
                        {
                            DataTable t = Db.Table(parts[1]);
                            string keyColumn = t == null ? null : Db.KeyColumn(t);
                            object k = keyColumn == null ? null : ServerDatabase.Value(wl, keyColumn == "PERSON_KEY" ? "PATIENT_PERSON_KEY" : keyColumn);
                            updated &= k != null && Db.Update(parts[1], keyColumn, k, parts[2], parts[3]) > 0;
                            continue;
                        }
                        int eq = update.IndexOf('=');
                        if (eq <= 0)
                            continue;
                        string column = update.Substring(0, eq).Trim(), value = update.Substring(eq + 1).Trim().Trim('\'');
                        bool done = false;
                        foreach (string table in new[] { "SPS", "REQUESTED_PROCEDURE", "ORDERS" })
                        {
                            string key = table == "SPS" ? "SPS_ID" : table == "ORDERS" ? "ORDER_KEY" : "REQUESTED_PROCEDURE_ID";
                            object k = ServerDatabase.Value(wl, key);
                            if (k != null && Db.Update(table, key, k, column, value) > 0)
                            {
                                done = true;
                                break;
                            }
                        }
                        updated &= done;
                    }
                    decimal sps;
                    if (ServerDatabase.TryDecimal(wl["SPS_ID"], out sps))
                        RefreshWorklistRow(sps);
                    if (updated)
                        failed.Remove(Convert.ToDecimal(wl["SITE_WORKLIST_KEY"]));
                }
                return failed.ToArray();
            });
        }

        /// <summary>The studies that a resource (person) attends between two times.</summary>
        public ResourceAppointment[] getResourceAppointments(decimal aPersonKey, DateTime aFrom, DateTime aTo)
        {
            return Call("getResourceAppointments", new object[] { aPersonKey, aFrom, aTo }, () =>
            {
                var result = new List<ResourceAppointment>();
                foreach (DataRow att in Db.Find("SPS_X_RESOURCE", "PERSON_KEY", aPersonKey))
                {
                    DataRow sps = Db.FindByKey("SPS", att["SPS_ID"]);
                    object start = ServerDatabase.Value(sps, "START_DATETIME");
                    if (!(start is DateTime) || (DateTime)start < aFrom || (DateTime)start > aTo)
                        continue;
                    DataRow wl = Db.Find("SITE_WORKLIST", "SPS_ID", sps["SPS_ID"]).FirstOrDefault();
                    result.Add(new ResourceAppointment
                    {
                        SPS_ID = Convert.ToDecimal(sps["SPS_ID"]), AppointmentDate = (DateTime)start,
                        Duration = Convert.ToDecimal(ServerDatabase.Value(sps, "DURATION") ?? 30m),
                        SPSCodeKey = Convert.ToDecimal(ServerDatabase.Value(sps, "SPS_CODE_KEY") ?? 0m),
                        StudyDescription = Convert.ToString(ServerDatabase.Value(wl, "SPS_DESCRIPTION") ?? ServerDatabase.Value(sps, "DESCRIPTION")),
                        ModalityDescription = Convert.ToString(ServerDatabase.Value(wl, "MODALITY_DESCRIPTION")),
                        Location = Convert.ToString(ServerDatabase.Value(wl, "LOCATION")),
                        PatientFirstName = Convert.ToString(ServerDatabase.Value(wl, "FIRST_NAME")),
                        PatientLastName = Convert.ToString(ServerDatabase.Value(wl, "LAST_NAME")),
                        AttendingResources = Db.Find("SPS_X_RESOURCE", "SPS_ID", sps["SPS_ID"]).Select(a =>
                        {
                            DataRow person = Db.FindByKey("PERSON", a["PERSON_KEY"]);
                            return new AttendingResource { PersonKey = Convert.ToDecimal(a["PERSON_KEY"]), FirstName = Convert.ToString(ServerDatabase.Value(person, "FIRST_NAME")), LastName = Convert.ToString(ServerDatabase.Value(person, "LAST_NAME")), RoleDescription = Convert.ToString(ServerDatabase.Value(a, "ROLE_DESCRIPTION")) };
                        }).ToArray(),
                    });
                }
                return result.ToArray();
            });
        }

        /// <summary>The application users, each with the approval rules that apply to them.</summary>
        public DataTable GetApplicationUsersJoinedWithRules()
        {
            return Call("GetApplicationUsersJoinedWithRules", new object[0], () =>
            {
                // One row a user: names, the names of the user's groups and of the approval rule the user is joined to.
                DataTable t = new DataTable("APPLICATION_USER");
                t.Columns.Add("PERSON_KEY", typeof(decimal));
                foreach (string column in new[] { "USERID", "FIRST_NAME", "LAST_NAME", "USER_GROUPS", "APPROVAL_RULE" })
                    t.Columns.Add(column, typeof(string));
                foreach (DataRow u in Db.Rows("APPLICATION_USER"))
                {
                    object key = ServerDatabase.Value(u, "PERSON_KEY");
                    DataRow person = Db.Find("PERSON", "PERSON_KEY", key).FirstOrDefault();
                    IEnumerable<object> groups = Db.Find("USER_X_USER_GROUP", "PERSON_KEY", key)
                        .Select(g => Db.Find("USER_GROUP", "USER_GROUP_KEY", ServerDatabase.Value(g, "USER_GROUP_KEY")).FirstOrDefault()).Where(g => g != null).Select(g => g["NAME"]);
                    DataRow rule = Db.Find("APRV_RULE_X_APP_USER", "APP_USER_PERSON_KEY", key).Where(r => !Equals(ServerDatabase.Value(r, "ACTIVE"), "N"))
                        .Select(r => Db.Find("APPROVAL_RULE", "APPROVAL_RULE_KEY", ServerDatabase.Value(r, "APPROVAL_RULE_KEY")).FirstOrDefault()).FirstOrDefault(r => r != null);
                    t.Rows.Add(key, u["USERID"], person == null ? null : person["FIRST_NAME"], person == null ? null : person["LAST_NAME"],
                        string.Join(", ", groups), rule == null ? null : rule["NAME"]);
                }
                t.AcceptChanges();
                return t;
            });
        }

        #endregion

        #region peer review

        public PeerReviewNowEnum PeerReviewNowTryToAddStudy(decimal aPPSKey, ListLevel aLevel)
        {
            return Call("PeerReviewNowTryToAddStudy", new object[] { aPPSKey, aLevel }, () =>
            {
                DataRow wl = Db.Find("SITE_WORKLIST", "PPS_KEY", aPPSKey).FirstOrDefault();
                if (wl == null || ServerDatabase.Value(wl, "REPORT_KEY") == null)
                    return PeerReviewNowEnum.StudyNotValidForPeerReview;
                if (ServerDatabase.SameValue(ServerDatabase.Value(wl, "VERIFIED1_BY_RESOURCE_ID_KEY"), mSessionPersonKey))
                    return PeerReviewNowEnum.StudyBelongsToTheUserLoggedInTheSystem;
                object linked = ServerDatabase.Value(wl, "LINKED_ID");
                if (linked != null && Convert.ToDecimal(linked) > 0 && Db.Find("SITE_WORKLIST", "LINKED_ID", linked).Length > 1)
                    return PeerReviewNowEnum.StudyHasLinkedStudies;
                decimal holder = mLocks.Holder(Convert.ToDecimal(wl["SITE_WORKLIST_KEY"]));
                if (holder >= 0 && holder != mSessionPersonKey)
                    return PeerReviewNowEnum.Busy;
                AddPeerReview(aPPSKey, aLevel);
                return PeerReviewNowEnum.Success;
            });
        }

        public AddStudiesReply PeerReviewAddStudies(decimal aPPSKey, ListLevel aLevel, bool aOnlyThisStudy, bool aLinkedToo)
        {
            return Call("PeerReviewAddStudies", new object[] { aPPSKey, aLevel, aOnlyThisStudy, aLinkedToo }, () =>
            {
                DataRow wl = Db.Find("SITE_WORKLIST", "PPS_KEY", aPPSKey).FirstOrDefault();
                if (wl == null)
                    return AddStudiesReply.ErrorOther;
                var pps = new List<object> { aPPSKey };
                object linked = ServerDatabase.Value(wl, "LINKED_ID");
                if (!aOnlyThisStudy && linked != null)
                    pps = Db.Find("SITE_WORKLIST", "LINKED_ID", linked).Select(r => r["PPS_KEY"]).ToList();
                foreach (object k in pps)
                {
                    DataRow row = Db.Find("SITE_WORKLIST", "PPS_KEY", k).FirstOrDefault();
                    decimal holder = row == null ? -1m : mLocks.Holder(Convert.ToDecimal(row["SITE_WORKLIST_KEY"]));
                    if (holder >= 0 && holder != mSessionPersonKey)
                        return AddStudiesReply.ErrorStudiesBusy;
                }
                foreach (object k in pps)
                    AddPeerReview(Convert.ToDecimal(k), aLevel);
                return AddStudiesReply.Success;
            });
        }

        private void AddPeerReview(decimal ppsKey, ListLevel level)
        {
            Db.Insert("PEER_REVIEW", new Dictionary<string, object> { { "PPS_KEY", ppsKey }, { "REVIEWER_PERSON_KEY", mSessionPersonKey }, { "LIST_LEVEL", level.ToString() }, { "CREATE_DATE", DateTime.Now } });
        }

        #endregion

        #region mammography screening

        private static readonly Dictionary<decimal, string> mGroupLocks = new Dictionary<decimal, string>();

        public bool LockMassSchedulingGroup(decimal aGroupKey, string aUserID)
        {
            return Call("LockMassSchedulingGroup", new object[] { aGroupKey, aUserID }, () =>
            {
                string holder;
                if (mGroupLocks.TryGetValue(aGroupKey, out holder) && holder != aUserID)
                    return false;
                mGroupLocks[aGroupKey] = aUserID;
                return true;
            });
        }

        public bool UnLockMassSchedulingGroup(decimal aGroupKey, string aUserID)
        {
            return Call("UnLockMassSchedulingGroup", new object[] { aGroupKey, aUserID }, () =>
            {
                string holder;
                if (mGroupLocks.TryGetValue(aGroupKey, out holder) && holder != aUserID)
                    return false;
                return mGroupLocks.Remove(aGroupKey);
            });
        }

        public void SetBatchPrintedFlagPerSPSs(decimal[] aSPSIDs)
        {
            Call("SetBatchPrintedFlagPerSPSs", new object[] { aSPSIDs }, () => { foreach (decimal s in aSPSIDs) Db.Update("SPS", "SPS_ID", s, "BATCH_PRINTED", "Y"); });
        }

        /// <summary>Queues the mass reports (letters) of the studies for distribution.</summary>
        public void DistributeMassReports(decimal aPersonKey, decimal aScreeningTypeKey, decimal[] aSPSIDs, decimal aDeliveryMethodKey, string aPrinter, string aDocumentName, int aCopies, bool aIsBatch)
        {
            Call("DistributeMassReports", new object[] { aPersonKey, aSPSIDs, aDeliveryMethodKey }, () =>
            {
                foreach (decimal s in aSPSIDs)
                    Db.Insert("DOCUMENT_DISTRIBUTION", new Dictionary<string, object> { { "SPS_ID", s }, { "DELIVERY_METHOD_KEY", aDeliveryMethodKey }, { "DESTINATION", aPrinter ?? "" }, { "DOCUMENT_NAME", aDocumentName ?? "" }, { "COPIES", aCopies }, { "DISTRIBUTION_DATE", DateTime.Now } });
            });
        }

        #endregion

        #region HISP secure mail

        // The secure mail providers (the local exchange, the DataMotion account the inbox signs in to) are a
        // plain stand-in: the mailboxes are the seeded HISP_MESSAGE rows (HISP_ATTACHMENT: their attachments),
        // and the credentials a client signs in with are taken as given.
        private static IEnumerable<DataRow> Mailbox(decimal hisp, MailboxType box)
        {
            return Db.Find("HISP_MESSAGE", "HISP_KEY", hisp).Where(r => Convert.ToString(ServerDatabase.Value(r, "MAILBOX") ?? "Inbox") == box.ToString());
        }

        private static EMessage ToEMessage(DataRow r)
        {
            return new EMessage
            {
                MessageID = Convert.ToDecimal(r["HISP_MESSAGE_KEY"]), From = Convert.ToString(ServerDatabase.Value(r, "SENDER")), To = Convert.ToString(ServerDatabase.Value(r, "RECIPIENT")),
                Subject = Convert.ToString(ServerDatabase.Value(r, "SUBJECT")), TextBody = Convert.ToString(ServerDatabase.Value(r, "BODY")),
                CreateTime = Convert.ToDateTime(ServerDatabase.Value(r, "SENT_ON") ?? DateTime.MinValue), SentOn = Convert.ToDateTime(ServerDatabase.Value(r, "SENT_ON") ?? DateTime.MinValue),
                Attachments = Db.Find("HISP_ATTACHMENT", "HISP_MESSAGE_KEY", r["HISP_MESSAGE_KEY"]).Select(a => new EAttachment { FileName = Convert.ToString(ServerDatabase.Value(a, "FILE_NAME")), Content = Convert.ToString(ServerDatabase.Value(a, "CONTENT")) }).ToArray(),
            };
        }

        public EMessages GetMessages(decimal aHispKey, string[] aCredentials, MailboxType aMailbox, int aPage, int aPerPage, string aSortBy)
        {
            return Call("GetMessages", new object[] { aHispKey, aMailbox, aPage }, () =>
            {
                DataRow[] all = Mailbox(aHispKey, aMailbox).OrderByDescending(r => Convert.ToDateTime(ServerDatabase.Value(r, "SENT_ON") ?? DateTime.MinValue)).ToArray();
                aPerPage = Math.Max(aPerPage, 1);
                return new EMessages { Messages = all.Skip((Math.Max(aPage, 1) - 1) * aPerPage).Take(aPerPage).Select(ToEMessage).ToArray(), TotalMessages = all.Length, TotalPages = (all.Length + aPerPage - 1) / aPerPage };
            });
        }

        public EMessage GetMessage(decimal aHispKey, string[] aCredentials, int aMessageID)
        {
            return Call("GetMessage", new object[] { aHispKey, aMessageID }, () =>
            {
                DataRow r = Db.Find("HISP_MESSAGE", "HISP_MESSAGE_KEY", aMessageID).FirstOrDefault();
                return r == null ? null : ToEMessage(r);
            });
        }

        public void SendMessage(decimal aHispKey, string[] aCredentials, EMessage aMessage)
        {
            Call("SendMessage", new object[] { aHispKey, aMessage }, () =>
            {
                Db.Insert("HISP_MESSAGE", new Dictionary<string, object>
                {
                    { "HISP_MESSAGE_KEY", Db.NextKey("HISP_MESSAGE", "HISP_MESSAGE_KEY") }, { "HISP_KEY", aHispKey }, { "MAILBOX", MailboxType.Outbox.ToString() },
                    { "SENDER", aCredentials != null && aCredentials.Length > 0 ? aCredentials[0] : "" }, { "RECIPIENT", aMessage.To ?? "" }, { "SUBJECT", aMessage.Subject ?? "" }, { "BODY", aMessage.TextBody ?? "" }, { "SENT_ON", DateTime.Now },
                });
            });
        }

        #endregion

        #region report text search

        private static readonly List<SearchFilterCriterias> mReportSearches = new List<SearchFilterCriterias>();
        private static readonly Dictionary<decimal, decimal[]> mReportSearchResults = new Dictionary<decimal, decimal[]>();

        public SearchFilterCriterias[] ReportSearchGetUserCriterias(decimal aPersonKey)
        {
            return Call("ReportSearchGetUserCriterias", new object[] { aPersonKey }, () => mReportSearches.Where(s => s.OwnerPersonKey == aPersonKey || s.IsPublic).ToArray());
        }

        /// <summary>Stores a search (new when its id is not above zero); returns its id.</summary>
        public decimal ReportSearchSubmitFilterCriteria(SearchFilterCriterias aSearch)
        {
            return Call("ReportSearchSubmitFilterCriteria", new object[] { aSearch }, () =>
            {
                mReportSearches.RemoveAll(s => s.Id == aSearch.Id);
                if (aSearch.Id <= 0)
                    aSearch.Id = mReportSearches.Select(s => s.Id).DefaultIfEmpty(0m).Max() + 1;
                mReportSearches.Add(aSearch);
                return aSearch.Id;
            });
        }

        public void ReportSearchRemoveFilterCriteria(decimal aSearchId)
        {
            Call("ReportSearchRemoveFilterCriteria", new object[] { aSearchId }, () => { mReportSearches.RemoveAll(s => s.Id == aSearchId); mReportSearchResults.Remove(aSearchId); });
        }

        /// <summary>
        /// Runs a search: each criterion takes the studies whose row in its table has the field
        /// holding one of its values (free text: contained in it); the result is what all criteria take.
        /// </summary>
        public void ReportSearchPerformSearchNow(decimal aSearchId)
        {
            Call("ReportSearchPerformSearchNow", new object[] { aSearchId }, () =>
            {
                SearchFilterCriterias search = mReportSearches.FirstOrDefault(s => s.Id == aSearchId);
                if (search == null)
                    return;
                try
                {
                    HashSet<decimal> result = null;
                    foreach (ReportSearchFilterCriteria c in (search.Criterias ?? new ReportSearchFilterCriteria[0]).Where(c => c.Values != null && c.Values.Any(v => !string.IsNullOrEmpty(Convert.ToString(v)))))
                    {
                        string[] values = c.Values.Select(v => v is DateTime ? ((DateTime)v).ToString("s") : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                        string table = string.IsNullOrEmpty(c.DataTable) ? "REPORT" : c.DataTable;
                        var taken = new HashSet<decimal>();
                        foreach (DataRow r in Db.Rows(table))
                        {
                            string text = Convert.ToString(string.IsNullOrEmpty(c.DataField) ? string.Join(" ", r.ItemArray.OfType<string>()) : ServerDatabase.Value(r, c.DataField)) ?? "";
                            object value = string.IsNullOrEmpty(c.DataField) ? null : ServerDatabase.Value(r, c.DataField);
                            bool match = c.FilterType == ReportSearchFilterTypes.FreeText || c.FilterType == ReportSearchFilterTypes.None
                                ? values.Where(v => !string.IsNullOrEmpty(v)).All(v => text.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0)
                                : c.FilterType == ReportSearchFilterTypes.Range && values.Length == 2
                                    ? value != null && CompareValues(value, values[0]) >= 0 && CompareValues(value, values[1]) <= 0
                                    : values.Any(v => ServerDatabase.SameValue(text, v));
                            if (!match)
                                continue;
                            foreach (var k in KeysAround(table, Db.KeyColumn(r.Table) ?? r.Table.Columns[0].ColumnName, r[Db.KeyColumn(r.Table) ?? r.Table.Columns[0].ColumnName]).Where(k => k.Key == "PPS_KEY").SelectMany(k => k.Value))
                                taken.Add(k);
                        }
                        result = result == null ? taken : new HashSet<decimal>(result.Intersect(taken));
                    }
                    decimal[] pps = (result ?? new HashSet<decimal>()).ToArray();
                    mReportSearchResults[aSearchId] = pps;
                    search.LastResultCount = pps.Length;
                    search.LastResultsDate = DateTime.Now;
                    search.LastException = null;
                }
                catch (Exception ex)
                {
                    search.LastException = ex.Message;
                }
            });
        }

        /// <summary>Orders a stored value against a criterion's text: as numbers, as dates, else as text.</summary>
        private static int CompareValues(object aValue, string aCriterion)
        {
            decimal number, criterionNumber;
            if (!(aValue is DateTime) && ServerDatabase.TryDecimal(aValue, out number) && ServerDatabase.TryDecimal(aCriterion, out criterionNumber))
                return number.CompareTo(criterionNumber);
            DateTime date, criterionDate;
            if (DateTime.TryParse(Convert.ToString(aValue is DateTime ? ((DateTime)aValue).ToString("s") : aValue, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out date)
                && DateTime.TryParse(aCriterion, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out criterionDate))
                return date.Date.CompareTo(criterionDate.Date);
            return string.Compare(Convert.ToString(aValue, System.Globalization.CultureInfo.InvariantCulture), aCriterion, StringComparison.OrdinalIgnoreCase);
        }

        public WorklistContainer ReportSearchRetrieveResults(decimal aSearchId, WorklistFilter aFilter, int aPage)
        {
            return Call("ReportSearchRetrieveResults", new object[] { aSearchId, aPage }, () =>
            {
                decimal[] pps;
                mReportSearchResults.TryGetValue(aSearchId, out pps);
                return Page<WorklistContainer>(Db.Find("SITE_WORKLIST", "PPS_KEY", (pps ?? new decimal[0]).Cast<object>().ToArray()), aPage, 100);
            });
        }

        #endregion

        #region management reports

        public ManagementReports GetAutoPrintManagementReportsByOrderKey(decimal aOrderKey, decimal aSectionCode) { return AutoPrintReports("GetAutoPrintManagementReportsByOrderKey", "ORDER_KEY", aOrderKey, aSectionCode); }
        public ManagementReports GetAutoPrintManagementReportsByWorklistKey(decimal aSiteWorklistKey, decimal aSectionCode) { return AutoPrintReports("GetAutoPrintManagementReportsByWorklistKey", "SITE_WORKLIST_KEY", aSiteWorklistKey, aSectionCode); }

        /// <summary>
        /// The auto-print settings that apply to the studies now (those of the section, or of no section, whose
        /// STATUS_KEY, when set, is the status a study of the worklist row or order has), with their procedures and reports.
        /// </summary>
        private ManagementReports AutoPrintReports(string method, string column, decimal key, decimal section)
        {
            return Call(method, new object[] { key, section }, () =>
            {
                ManagementReports mr = new ManagementReports();
                mr.EnforceConstraints = false;
                List<object> statuses = Db.Find("SITE_WORKLIST", column, key).Select(r => ServerDatabase.Value(r, "STATUS_KEY")).ToList();
                foreach (DataRow setting in Db.Rows("MANAGMNT_REPORT_AUTO_PRINT"))
                {
                    object org = ServerDatabase.Value(setting, "ORG_STRUCTURE_KEY"), status = ServerDatabase.Value(setting, "STATUS_KEY");
                    if ((org != null && !ServerDatabase.SameValue(org, section)) || (status != null && !statuses.Any(s => ServerDatabase.SameValue(s, status))))
                        continue;
                    ServerDatabase.CopyRow(setting, mr.MANAGMNT_REPORT_AUTO_PRINT);
                    foreach (DataRow procedure in Db.Find("MGMT_RPT_AUTO_PRINT_X_PROC", "MANAGMNT_REPORT_AUTO_PRINT_KEY", setting["MANAGMNT_REPORT_AUTO_PRINT_KEY"]))
                        ServerDatabase.CopyRow(procedure, mr.MGMT_RPT_AUTO_PRINT_X_PROC);
                    if (mr.MANAGEMENT_REPORTS.Select("MANAGEMENT_REPORTS_KEY = " + Convert.ToDecimal(setting["MANAGEMENT_REPORTS_KEY"])).Length == 0)
                        foreach (DataRow report in Db.Find("MANAGEMENT_REPORTS", "MANAGEMENT_REPORTS_KEY", setting["MANAGEMENT_REPORTS_KEY"]))
                            ServerDatabase.CopyRow(report, mr.MANAGEMENT_REPORTS);
                }
                mr.AcceptChanges();
                return mr;
            });
        }

        public event GetScheduledManagementReportsCompletedEventHandler GetScheduledManagementReportsCompleted;

        public void GetScheduledManagementReportsAsync()
        {
            CallAsync("GetScheduledManagementReports", new object[0], () => ScheduledManagementReports(), null, (r, e, c, s) =>
            {
                var handler = GetScheduledManagementReportsCompleted;
                if (handler != null)
                    handler(this, new GetScheduledManagementReportsCompletedEventArgs(r, e, c, s));
            });
        }

        public event getReportAsPDFCompletedEventHandler getReportAsPDFCompleted;

        public void getReportAsPDFAsync(decimal aPPSKey, object userState)
        {
            CallAsync("getReportAsPDF", new object[] { aPPSKey }, () => aPPSKey <= 0 ? NewContainer(StudyMembers) : LoadContainer("PPS", "PPS_KEY", aPPSKey, StudyMembers), userState, (r, e, c, s) =>
            {
                var handler = getReportAsPDFCompleted;
                if (handler != null)
                    handler(this, new getReportAsPDFCompletedEventArgs(r, e, c, s));
            });
        }

        #endregion

        #region licence server (always refuses)

        /// <summary>The licence server stand-in: no feature is licensed here.</summary>
        public bool IsFeatureLicenseValid(string aFeatureName)
        {
            return Call("IsFeatureLicenseValid", new object[] { aFeatureName }, () => false);
        }

        /// <summary>The speech-recognition seat server stand-in: no seat is ever free.</summary>
        public VRLicenseAcquireStatus reportTryToAcquireLicense(decimal aSessionTypeKey, decimal aPersonKey, decimal aResourceIdKey, decimal aSiteWorklistKey, bool aShowAlert)
        {
            return Call("reportTryToAcquireLicense", new object[] { aSessionTypeKey, aPersonKey, aResourceIdKey, aSiteWorklistKey }, () => VRLicenseAcquireStatus.NoLicenseAvailable);
        }

        public event reportTryToAcquireLicenseCompletedEventHandler reportTryToAcquireLicenseCompleted;
        public event reportSwitchActiveLicenseCompletedEventHandler reportSwitchActiveLicenseCompleted;
        public event reportAliveSessionCompletedEventHandler reportAliveSessionCompleted;
        public event reportEndSessionCompletedEventHandler reportEndSessionCompleted;

        /// <summary>Moving a seat to another study fails the same way: there is no seat to move.</summary>
        public void reportSwitchActiveLicenseAsync(decimal aSessionTypeKey, decimal aPersonKey, decimal aResourceIdKey, decimal aOldSiteWorklistKey, decimal aNewSiteWorklistKey)
        {
            CallAsync<object>("reportSwitchActiveLicense", new object[] { aSessionTypeKey, aPersonKey }, () => { throw new InvalidOperationException("No speech recognition licence is held."); }, null, (r, e, c, s) =>
            {
                var handler = reportSwitchActiveLicenseCompleted;
                if (handler != null)
                    handler(this, new AsyncCompletedEventArgs(e, c, s));
            });
        }

        public void reportAliveSessionAsync(decimal aSessionTypeKey, decimal aPersonKey, decimal aResourceIdKey, decimal aSiteWorklistKey)
        {
            CallAsync<object>("reportAliveSession", new object[] { aSessionTypeKey, aPersonKey }, () => { throw new InvalidOperationException("No speech recognition licence is held."); }, null, (r, e, c, s) =>
            {
                var handler = reportAliveSessionCompleted;
                if (handler != null)
                    handler(this, new AsyncCompletedEventArgs(e, c, s));
            });
        }

        public void reportEndSessionAsync(decimal aSessionTypeKey, decimal aPersonKey, decimal aResourceIdKey, string aReason)
        {
            CallAsync<object>("reportEndSession", new object[] { aSessionTypeKey, aPersonKey, aReason }, () => null, null, (r, e, c, s) =>
            {
                var handler = reportEndSessionCompleted;
                if (handler != null)
                    handler(this, new AsyncCompletedEventArgs(e, c, s));
            });
        }

        #endregion
    }
}
