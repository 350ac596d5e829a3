/*
 * Gives typed access to site settings held as CODE and VALUE rows of the server's CONFIGURATION
 * table. The rows are loaded once, on first read, into a case-insensitive dictionary, and Reload
 * drops it so the next read loads again. The typed getters parse text with the invariant culture
 * and fall back to a default when a setting is missing, null or unparsable. Each property is one
 * getter call with its own code and default. getInstance creates one shared SystemConfiguration on
 * first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// The site's GUI settings, read from the server's configuration table (CONFIGURATION: CODE,
    /// VALUE). Each setting is a property named after its CODE; a setting the site has not
    /// configured takes the default written beside it. The instance is the
    /// <see cref="SystemConfiguration"/>, which adds the system-wide settings.
    /// </summary>
    public class GUIConfiguration
    {
        public const string ConfigurationTableName = "CONFIGURATION";

        /// <summary>
        /// Shared by all callers and created lazily by getInstance.
        /// </summary>
        private static GUIConfiguration mInstance;
        private static readonly object mInstanceLock = new object();

        /// <summary>
        /// Guards loading and Reload; reads of a dictionary that is already loaded do not take it.
        /// </summary>
        private readonly object mLoadLock = new object();
        /// <summary>
        /// null means not loaded yet, or dropped by Reload.
        /// </summary>
        private Dictionary<string, string> mValues;

        /// <summary>
        /// The configuration rows as the server sends them (lookup table "Configuration").
        /// </summary>
        public System.Data.DataSet configuration;

        /// <summary>
        /// Protected, so instances come only from subclasses, which getInstance uses.
        /// </summary>
        protected GUIConfiguration()
        {
        }

        public static GUIConfiguration getInstance()
        {
            // The outer check skips the lock once the instance exists. The inner check stops two
            // threads that both passed the outer check from creating two instances.
            if (mInstance == null)
            {
                lock (mInstanceLock)
                {
                    if (mInstance == null)
                    {
                        // The instance is always a SystemConfiguration, whatever the declared
                        // return type.
                        mInstance = new SystemConfiguration();
                    }
                }
            }
            return mInstance;
        }

        /// <summary>
        /// Drops the loaded settings; the next read loads them again from the server.
        /// </summary>
        public void Reload()
        {
            // Taking the load lock makes Reload wait for a load in progress, so that load cannot
            // store its result after the fields are cleared.
            lock (mLoadLock)
            {
                // Both fields are dropped together. configuration is filled again only when the
                // settings are next loaded through Values.
                mValues = null;
                configuration = null;
            }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                // The local copy means that if Reload sets mValues to null between the check and
                // the return, this read still returns a complete dictionary.
                Dictionary<string, string> values = mValues;
                if (values != null)
                {
                    return values;
                }
                lock (mLoadLock)
                {
                    // Checked again under the lock, because another thread may have finished
                    // loading while this one waited.
                    if (mValues == null)
                    {
                        System.Data.DataSet ds = null;
                        try
                        {
                            ds = RISDataStore.getInstance().getLookupTable("Configuration");
                        }
                        catch (Exception)
                        {
                            // Not signed in or server off line: defaults are used this time and
                            // the table is asked for again on the next read.
                            return new Dictionary<string, string>();
                        }
                        // Case-insensitive, so 'signlevel' finds the row coded 'SignLevel'.
                        values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        // With a null data set or no CONFIGURATION table, the empty dictionary is
                        // still cached, so every setting takes its default until Reload. Only an
                        // exception leaves nothing cached.
                        if (ds != null && ds.Tables.Contains(ConfigurationTableName))
                        {
                            foreach (DataRow row in ds.Tables[ConfigurationTableName].Rows)
                            {
                                // Deleted rows and rows without a CODE are skipped.
                                if (row.RowState == DataRowState.Deleted || row["CODE"] == DBNull.Value)
                                {
                                    continue;
                                }
                                // Codes are trimmed but values are not. A null VALUE is stored as
                                // null, which every getter treats like a missing setting. A
                                // repeated CODE keeps the value of its last row.
                                values[row["CODE"].ToString().Trim()] = row["VALUE"] == DBNull.Value ? null : row["VALUE"].ToString();
                            }
                        }
                        // Keeps the raw data set for callers that read the rows themselves; it is
                        // set only together with a successful load.
                        configuration = ds;
                        mValues = values;
                    }
                    return mValues;
                }
            }
        }

        #region typed access

        public bool HasValue(string aCode)
        {
            string value;
            // True only for a code that is present with a non-null value; an empty string counts
            // as a value here.
            return Values.TryGetValue(aCode, out value) && value != null;
        }

        public string getString(string aCode)
        {
            return getString(aCode, null);
        }

        public string getString(string aCode, string aDefault)
        {
            string value;
            // An empty string set by the site is returned as it is; only a missing or null value
            // gives the default.
            if (Values.TryGetValue(aCode, out value) && value != null)
            {
                return value;
            }
            return aDefault;
        }

        public bool getBoolean(string aCode)
        {
            return getBoolean(aCode, false);
        }

        /// <summary>
        /// Y/YES/TRUE/1 are true, N/NO/FALSE/0 false; anything else gives the default.
        /// </summary>
        public bool getBoolean(string aCode, bool aDefault)
        {
            // Trimming and upper-casing make ' yes ' and 'True' both true, while 'T' or '2' give
            // the default.
            string value = getString(aCode);
            if (value == null)
            {
                return aDefault;
            }
            switch (value.Trim().ToUpperInvariant())
            {
                case "Y":
                case "YES":
                case "TRUE":
                case "1":
                    return true;
                case "N":
                case "NO":
                case "FALSE":
                case "0":
                    return false;
                default:
                    return aDefault;
            }
        }

        public int getInt(string aCode)
        {
            return getInt(aCode, 0);
        }

        public int getInt(string aCode, int aDefault)
        {
            int result;
            string value = getString(aCode);
            // ' 42 ' gives 42, while '4.5', an empty text or a number beyond the int range gives
            // the default.
            return value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        public decimal getDecimal(string aCode, decimal aDefault)
        {
            decimal result;
            string value = getString(aCode);
            // Number style with the invariant culture accepts a leading sign, thousands commas and
            // a point as decimal mark, so '1,234.5' gives 1234.5.
            return value != null && decimal.TryParse(value.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        public double getDouble(string aCode, double aDefault)
        {
            double result;
            string value = getString(aCode);
            // Float style accepts a decimal point and an exponent but no thousands separator, so
            // '1e3' gives 1000 and '1,000' gives the default.
            return value != null && double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        public ulong getULong(string aCode, ulong aDefault)
        {
            ulong result;
            string value = getString(aCode);
            // Negative text or a number beyond the ulong range gives the default.
            return value != null && ulong.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : aDefault;
        }

        public char getChar(string aCode)
        {
            return getChar(aCode, '\0');
        }

        public char getChar(string aCode, char aDefault)
        {
            string value = getString(aCode);
            // Only the first character is used: 'abc' gives 'a', and null or empty gives the
            // default.
            return string.IsNullOrEmpty(value) ? aDefault : value[0];
        }

        /// <summary>
        /// A comma separated list, each item trimmed, empty items left out.
        /// </summary>
        public List<string> getList(string aCode)
        {
            string value = getString(aCode);
            if (string.IsNullOrEmpty(value))
            {
                return new List<string>();
            }
            // Splits on ';' as well as ',', so 'a, b;;c ' gives a, b and c. An unset code gives an
            // empty list, never null.
            return value.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        public List<decimal> getDecimalList(string aCode)
        {
            List<decimal> result = new List<decimal>();
            // Items that do not parse are skipped, so '3, x, 5' gives 3 and 5.
            foreach (string item in getList(aCode))
            {
                decimal d;
                if (decimal.TryParse(item, NumberStyles.Number, CultureInfo.InvariantCulture, out d))
                {
                    result.Add(d);
                }
            }
            return result;
        }

        public T getEnum<T>(string aCode, T aDefault) where T : struct
        {
            T result;
            string value = getString(aCode);
            // Enum.TryParse ignores case here and also accepts numeric text, including numbers
            // that no member has.
            return value != null && Enum.TryParse(value.Trim(), true, out result) ? result : aDefault;
        }

        #endregion

        #region list settings

        /// <summary>
        /// The list settings are parsed again on every read, so each call returns a new list that
        /// the caller may change.
        /// </summary>
        public List<string> CancelledStatusKeys
        {
            get { return getList("CancelledStatusKeys"); }
        }

        public List<decimal> ShowExistingDictationWarningOnStatusKeys
        {
            get { return getDecimalList("ShowExistingDictationWarningOnStatusKeys"); }
        }

        public decimal[] BatchMammoAvailableGroups
        {
            // An unset code or one with no parsable item gives an empty array.
            get { return getDecimalList("BatchMammoAvailableGroups").ToArray(); }
        }

        #endregion

        #region enum settings

        public SystemConfiguration.ReschedulePPSStudiesLevel ReschedulePPSStudies
        {
            // default of the enum is its zero value, used when the setting is missing or names no
            // member.
            get { return getEnum("ReschedulePPSStudies", default(SystemConfiguration.ReschedulePPSStudiesLevel)); }
        }

        public SystemConfiguration.TabsTitleContentType TabsTitleContent
        {
            get { return getEnum("TabsTitleContent", default(SystemConfiguration.TabsTitleContentType)); }
        }

        #endregion

        #region bool settings

        /// <summary>
        /// Every bool property parses its setting on every read and keeps no copy, so a Reload
        /// shows on the next read.
        /// </summary>
        public bool AllocatePACSSessionOnStudyLoading
        {
            get { return getBoolean("AllocatePACSSessionOnStudyLoading", false); }
        }

        public bool AllowBlankReportOverride
        {
            get { return getBoolean("AllowBlankReportOverride", false); }
        }

        /// <summary>
        /// These two default to true, so column pickers stay on unless the site sets N, NO, FALSE
        /// or 0; text such as 'maybe' keeps the default.
        /// </summary>
        public bool AllowColumnPickerOnGridInnerBand
        {
            get { return getBoolean("AllowColumnPickerOnGridInnerBand", true); }
        }

        public bool AllowColumnPickerOnGridPrimaryBand
        {
            get { return getBoolean("AllowColumnPickerOnGridPrimaryBand", true); }
        }

        public bool AllowHoldAcrossStatuses
        {
            get { return getBoolean("AllowHoldAcrossStatuses", false); }
        }

        public bool AllowPopulateOnReportTabFocus
        {
            get { return getBoolean("AllowPopulateOnReportTabFocus", false); }
        }

        public bool ApplyUserGroupStyleToRisForms
        {
            get { return getBoolean("ApplyUserGroupStyleToRisForms", false); }
        }

        public bool AutoGeneratePatientID
        {
            get { return getBoolean("AutoGeneratePatientID", false); }
        }

        public bool AutomaticFolderLoanReturn
        {
            get { return getBoolean("AutomaticFolderLoanReturn", false); }
        }

        public bool CaptureRISPerformanceTimings
        {
            get { return getBoolean("CaptureRISPerformanceTimings", false); }
        }

        public bool CheckIdleTimeBeforeWorklistRefresh
        {
            get { return getBoolean("CheckIdleTimeBeforeWorklistRefresh", false); }
        }

        public bool CompleteResolutionInReading
        {
            get { return getBoolean("CompleteResolutionInReading", false); }
        }

        public bool ConferencesShareViewsEnabled
        {
            get { return getBoolean("ConferencesShareViewsEnabled", false); }
        }

        public bool DistributeCRNToCRNManagementTeam
        {
            get { return getBoolean("DistributeCRNToCRNManagementTeam", false); }
        }

        /// <summary>
        /// Another setting that is on by default; only an explicit false value turns it off.
        /// </summary>
        public bool DocumentTogetherOpenPrimaryStudyForm
        {
            get { return getBoolean("DocumentTogetherOpenPrimaryStudyForm", true); }
        }

        public bool DocumentTogetherSameModality
        {
            get { return getBoolean("DocumentTogetherSameModality", false); }
        }

        public bool DocumentTogetherSameModalityType
        {
            get { return getBoolean("DocumentTogetherSameModalityType", false); }
        }

        public bool EnableDictatedButtonWhenDictationExists
        {
            get { return getBoolean("EnableDictatedButtonWhenDictationExists", false); }
        }

        public bool EnableImmediateFinalizationUponFinalSign
        {
            get { return getBoolean("EnableImmediateFinalizationUponFinalSign", false); }
        }

        public bool EnableLabelsAndFormsAutoPrint
        {
            get { return getBoolean("EnableLabelsAndFormsAutoPrint", false); }
        }

        public bool EnablePatientIdentificationDockablePane
        {
            get { return getBoolean("EnablePatientIdentificationDockablePane", false); }
        }

        public bool ExtendAuditingForMU
        {
            get { return getBoolean("ExtendAuditingForMU", false); }
        }

        public bool ExternalActivationEnabled
        {
            get { return getBoolean("ExternalActivationEnabled", false); }
        }

        public bool FilmBatchActionsByFolderType
        {
            get { return getBoolean("FilmBatchActionsByFolderType", false); }
        }

        public bool GenerateCRNLetterOnClient
        {
            get { return getBoolean("GenerateCRNLetterOnClient", false); }
        }

        public bool HidePACSOnNonContextAwareForm
        {
            get { return getBoolean("HidePACSOnNonContextAwareForm", false); }
        }

        public bool InstantMessagingAvailable
        {
            get { return getBoolean("InstantMessagingAvailable", false); }
        }

        public bool IsDrFirstNotificationsActive
        {
            get { return getBoolean("IsDrFirstNotificationsActive", false); }
        }

        /// <summary>
        /// Defaults to true, like the other chat and message settings that are on unless set
        /// otherwise.
        /// </summary>
        public bool IsGroupsTabAvailableInChat
        {
            get { return getBoolean("IsGroupsTabAvailableInChat", true); }
        }

        public bool IsPatientIdentificationReadOnly
        {
            get { return getBoolean("IsPatientIdentificationReadOnly", false); }
        }

        public bool IsThirdReaderOneOfTwoBlindReaders
        {
            get { return getBoolean("IsThirdReaderOneOfTwoBlindReaders", false); }
        }

        public bool LoginLastRoleUsed
        {
            get { return getBoolean("LoginLastRoleUsed", false); }
        }

        public bool MultipleTabsForPeriodicConferences
        {
            get { return getBoolean("MultipleTabsForPeriodicConferences", false); }
        }

        public bool NotifySchedulerOnCriticalLookupChanges
        {
            get { return getBoolean("NotifySchedulerOnCriticalLookupChanges", false); }
        }

        public bool OpenPatientSearchWindowWhenPatientIDPresent
        {
            get { return getBoolean("OpenPatientSearchWindowWhenPatientIDPresent", false); }
        }

        public bool PatientLanguageLayLetters
        {
            get { return getBoolean("PatientLanguageLayLetters", false); }
        }

        public bool PreventSetPresentationContextCall
        {
            get { return getBoolean("PreventSetPresentationContextCall", false); }
        }

        public bool PrintLettersFormSelectAllLettersDefault
        {
            get { return getBoolean("PrintLettersFormSelectAllLettersDefault", false); }
        }

        /// <summary>
        /// Defaults to true; unrecognised text keeps the prompt on.
        /// </summary>
        public bool PromptOnHoldAcrossStatuses
        {
            get { return getBoolean("PromptOnHoldAcrossStatuses", true); }
        }

        public bool ReasonRequiredOnProtocolChange
        {
            get { return getBoolean("ReasonRequiredOnProtocolChange", false); }
        }

        public bool ReSignDuringGracePeriodByOther
        {
            get { return getBoolean("ReSignDuringGracePeriodByOther", false); }
        }

        public bool SAMR
        {
            get { return getBoolean("SAMR", false); }
        }

        public bool ScheduledStatusOnReschedule
        {
            get { return getBoolean("ScheduledStatusOnReschedule", false); }
        }

        /// <summary>
        /// On by default; only N, NO, FALSE or 0 turn it off.
        /// </summary>
        public bool ShowAddendumQuestionMessage
        {
            get { return getBoolean("ShowAddendumQuestionMessage", true); }
        }

        public bool ShowEncDecMenu
        {
            get { return getBoolean("ShowEncDecMenu", false); }
        }

        /// <summary>
        /// Defaults to true, as do the two settings after it.
        /// </summary>
        public bool ShowLabelAndFormsDialogWhileAutoPrinting
        {
            get { return getBoolean("ShowLabelAndFormsDialogWhileAutoPrinting", true); }
        }

        public bool ShowPatientBannerInProtocolMultipleStudiesWindow
        {
            get { return getBoolean("ShowPatientBannerInProtocolMultipleStudiesWindow", true); }
        }

        public bool SignatureOnDocumentation
        {
            get { return getBoolean("SignatureOnDocumentation", false); }
        }

        public bool SignatureOnDocumentationSave
        {
            get { return getBoolean("SignatureOnDocumentationSave", false); }
        }

        public bool SignatureOnPostExamFollowUp
        {
            get { return getBoolean("SignatureOnPostExamFollowUp", false); }
        }

        public bool SingleBandedDiagnoseMiniPatientHistory
        {
            get { return getBoolean("SingleBandedDiagnoseMiniPatientHistory", false); }
        }

        public bool SMOnlineSync
        {
            get { return getBoolean("SMOnlineSync", false); }
        }

        public bool SMSingleProcessorAffinity
        {
            get { return getBoolean("SMSingleProcessorAffinity", false); }
        }

        public bool SMSyncAuto
        {
            get { return getBoolean("SMSyncAuto", false); }
        }

        public bool SMSyncAutoOnSwitchUser
        {
            get { return getBoolean("SMSyncAutoOnSwitchUser", false); }
        }

        public bool SMSyncNewUser
        {
            get { return getBoolean("SMSyncNewUser", false); }
        }

        public bool SUMS
        {
            get { return getBoolean("SUMS", false); }
        }

        public bool UnlinkStudyOnRead
        {
            get { return getBoolean("UnlinkStudyOnRead", false); }
        }

        public bool UseAllPatientIDsOnBatchPatientFolderSearch
        {
            get { return getBoolean("UseAllPatientIDsOnBatchPatientFolderSearch", false); }
        }

        public bool UseIssuerForPACSCall
        {
            get { return getBoolean("UseIssuerForPACSCall", false); }
        }

        public bool UsePatientIdentificationDataWindow
        {
            get { return getBoolean("UsePatientIdentificationDataWindow", false); }
        }

        public bool UsePIDForPACSCall
        {
            get { return getBoolean("UsePIDForPACSCall", false); }
        }

        public bool UseUniqueFolderType
        {
            get { return getBoolean("UseUniqueFolderType", false); }
        }

        public bool UseWeekNumbersInCalendars
        {
            get { return getBoolean("UseWeekNumbersInCalendars", false); }
        }

        public bool ValidateLateralityAndModifierEnteredWhenRequired
        {
            get { return getBoolean("ValidateLateralityAndModifierEnteredWhenRequired", false); }
        }

        public bool VIPatientActive
        {
            get { return getBoolean("VIPatientActive", false); }
        }

        /// <summary>
        /// Defaults to true; only an explicit false value turns it off.
        /// </summary>
        public bool VueReportingMdiFormClosingAllowed
        {
            get { return getBoolean("VueReportingMdiFormClosingAllowed", true); }
        }

        /// <summary>
        /// The last bool setting; its default is false like most of this group.
        /// </summary>
        public bool WorklistOrganizationsPerUser
        {
            get { return getBoolean("WorklistOrganizationsPerUser", false); }
        }

        #endregion

        #region string settings

        /// <summary>
        /// Most string settings default to an empty string, so callers get text rather than null
        /// when the code is unset.
        /// </summary>
        public string AddendumFirstAutoTextName
        {
            get { return getString("AddendumFirstAutoTextName", string.Empty); }
        }

        public string AddendumSignatureAutotextName
        {
            get { return getString("AddendumSignatureAutotextName", string.Empty); }
        }

        public string AddendumSubsequentAutoTextName
        {
            get { return getString("AddendumSubsequentAutoTextName", string.Empty); }
        }

        /// <summary>
        /// One of the few string settings with a non-empty default.
        /// </summary>
        public string AddendumTitle
        {
            get { return getString("AddendumTitle", "Addendum"); }
        }

        public string CRNDistributionRuleSetName
        {
            get { return getString("CRNDistributionRuleSetName", string.Empty); }
        }

        public string DataWindowsForCriticalResult
        {
            get { return getString("DataWindowsForCriticalResult", string.Empty); }
        }

        public string DataWindowsForPatientHistory
        {
            get { return getString("DataWindowsForPatientHistory", string.Empty); }
        }

        public string DataWindowsForReportingHelper
        {
            get { return getString("DataWindowsForReportingHelper", string.Empty); }
        }

        public string DefaultPatientSearchField
        {
            get { return getString("DefaultPatientSearchField", string.Empty); }
        }

        public string DocumentTypeCorrespondence
        {
            get { return getString("DocumentTypeCorrespondence", string.Empty); }
        }

        public string DocumentTypeDiagnosticReport
        {
            get { return getString("DocumentTypeDiagnosticReport", string.Empty); }
        }

        public string DocumentTypeFollowupLetter
        {
            get { return getString("DocumentTypeFollowupLetter", string.Empty); }
        }

        public string DocumentTypeLayLetter
        {
            get { return getString("DocumentTypeLayLetter", string.Empty); }
        }

        public string DocumentTypeLetter
        {
            get { return getString("DocumentTypeLetter", string.Empty); }
        }

        public string DrFirstUserGroupRolesForNotifications
        {
            get { return getString("DrFirstUserGroupRolesForNotifications", string.Empty); }
        }

        public string ExternalActivationPatientSearchToLoad
        {
            get { return getString("ExternalActivationPatientSearchToLoad", string.Empty); }
        }

        /// <summary>
        /// Flag-like text such as this 'Y' default is returned raw, not parsed the way the bool
        /// settings are.
        /// </summary>
        public string FinalizeReportOnLastSignButton
        {
            get { return getString("FinalizeReportOnLastSignButton", "Y"); }
        }

        public string HISPVendorType
        {
            get { return getString("HISPVendorType", string.Empty); }
        }

        public string IDMaskFormat
        {
            get { return getString("IDMaskFormat", string.Empty); }
        }

        public string LinkManagerAddedWorklistColumns
        {
            get { return getString("LinkManagerAddedWorklistColumns", string.Empty); }
        }

        public string MammographyFlowInUse
        {
            get { return getString("MammographyFlowInUse", string.Empty); }
        }

        public string PatientIDSearchField
        {
            get { return getString("PatientIDSearchField", string.Empty); }
        }

        public string PrintLayLetterAutoOnStatus
        {
            get { return getString("PrintLayLetterAutoOnStatus", string.Empty); }
        }

        public string QATechnologistSearchPanelName
        {
            get { return getString("QATechnologistSearchPanelName", string.Empty); }
        }

        public string RadiologistAssignmentSearchPanelName
        {
            get { return getString("RadiologistAssignmentSearchPanelName", string.Empty); }
        }

        public string RadiologistDWCName
        {
            get { return getString("RadiologistDWCName", string.Empty); }
        }

        public string ReportDataWindowTabName
        {
            get { return getString("ReportDataWindowTabName", "Report"); }
        }

        /// <summary>
        /// Returned as raw text, 'R' when unset.
        /// </summary>
        public string ReportingAddendumMode
        {
            get { return getString("ReportingAddendumMode", "R"); }
        }

        public string ReportingPath
        {
            get { return getString("ReportingPath", string.Empty); }
        }

        /// <summary>
        /// A number kept as text: '0' is returned when unset, and nothing here parses it.
        /// </summary>
        public string SMAudioWarningThreshold
        {
            get { return getString("SMAudioWarningThreshold", "0"); }
        }

        /// <summary>
        /// A yes or no value read as text, 'N' when unset; not parsed the way getBoolean would
        /// parse it.
        /// </summary>
        public string UseExternalReporting
        {
            get { return getString("UseExternalReporting", "N"); }
        }

        #endregion

        #region int settings

        /// <summary>
        /// For every int setting, non-integer text such as '10.5' or '1e2' gives the default
        /// written beside it.
        /// </summary>
        public int BatchMammoNumberOfRecordsToProcess
        {
            get { return getInt("BatchMammoNumberOfRecordsToProcess", 100); }
        }

        public int BulkDistributeChunkSize
        {
            get { return getInt("BulkDistributeChunkSize", 50); }
        }

        public int BulkDistributeMaxDistributedDocumentsBeforeClean
        {
            get { return getInt("BulkDistributeMaxDistributedDocumentsBeforeClean", 500); }
        }

        public int CalendarIncrementBarInterval
        {
            get { return getInt("CalendarIncrementBarInterval", 15); }
        }

        /// <summary>
        /// Height and width limits are separate codes, each falling back to its own default when
        /// unset.
        /// </summary>
        public int CLICMaxHeight
        {
            get { return getInt("CLICMaxHeight", 1024); }
        }

        public int CLICMaxWidth
        {
            get { return getInt("CLICMaxWidth", 1280); }
        }

        public int CLICQualitySetting
        {
            get { return getInt("CLICQualitySetting", 80); }
        }

        public int ClientDiagnosticReportsDistributionChunkSize
        {
            get { return getInt("ClientDiagnosticReportsDistributionChunkSize", 50); }
        }

        public int ClientDiagnosticReportsDistributionMaxConcurrentThreads
        {
            get { return getInt("ClientDiagnosticReportsDistributionMaxConcurrentThreads", 4); }
        }

        public int DashboardTabLimitOn32BitClient
        {
            get { return getInt("DashboardTabLimitOn32BitClient", 10); }
        }

        public int DocumentTogetherSpanWarningMinutes
        {
            get { return getInt("DocumentTogetherSpanWarningMinutes", 60); }
        }

        public int DrFirstNotificationsPopupHeight
        {
            get { return getInt("DrFirstNotificationsPopupHeight", 400); }
        }

        public int DrFirstNotificationsPopupWidth
        {
            get { return getInt("DrFirstNotificationsPopupWidth", 600); }
        }

        public int DynamicSearchPagedWorklistSize
        {
            get { return getInt("DynamicSearchPagedWorklistSize", 100); }
        }

        /// <summary>
        /// An unset or unparsable value gives 0.
        /// </summary>
        public int FilmBatchActionsPadPID
        {
            get { return getInt("FilmBatchActionsPadPID", 0); }
        }

        public int HoldPeriod
        {
            get { return getInt("HoldPeriod", 24); }
        }

        public int InstantMessageNumberOfPreviousMessages
        {
            get { return getInt("InstantMessageNumberOfPreviousMessages", 50); }
        }

        public int KpiAutoRefreshInterval
        {
            get { return getInt("KpiAutoRefreshInterval", 5); }
        }

        public int MinimumStudyDuration
        {
            get { return getInt("MinimumStudyDuration", 1); }
        }

        public int QADefaultAuditorCount
        {
            get { return getInt("QADefaultAuditorCount", 1); }
        }

        public int RefreshModalityScheduleViewerInterval
        {
            get { return getInt("RefreshModalityScheduleViewerInterval", 60); }
        }

        public int ReportingModeIndicationBlinkBehaviour
        {
            get { return getInt("ReportingModeIndicationBlinkBehaviour", 0); }
        }

        /// <summary>
        /// The code keeps this lower-case name, but lookup ignores case anyway.
        /// </summary>
        public int worklistRefresh
        {
            get { return getInt("worklistRefresh", 60); }
        }

        #endregion

        #region double settings

        /// <summary>
        /// 0 when unset. Parsed with Float style, so '2.5' and '1e1' both read.
        /// </summary>
        public double WorkstationLockTime
        {
            get { return getDouble("WorkstationLockTime", 0); }
        }

        #endregion

        #region char settings

        public char MaskPromptChar
        {
            // Only the first character counts: '_-' reads '_', and an empty value gives '_'.
            get { return getChar("MaskPromptChar", '_'); }
        }

        #endregion

        #region decimal settings

        /// <summary>
        /// -1 marks a key the site has not configured; the decimal keys below use the same default.
        /// </summary>
        public decimal ApprovedStatusKey
        {
            get { return getDecimal("ApprovedStatusKey", -1); }
        }

        public decimal CurrentStudyFlagKey
        {
            get { return getDecimal("CurrentStudyFlagKey", -1); }
        }

        /// <summary>
        /// The availability indicator new unavailable blocks of a schedule template get.
        /// </summary>
        public int DefUnAvailIndKey
        {
            // The editors keep a block's indicator as an int.
            get { return (int)getDecimal("DefUnAvailIndKey", -1); }
        }

        /// <summary>
        /// The availability indicator new available blocks of a schedule template get.
        /// </summary>
        public decimal scheduleTemplateDefaultIndicator
        {
            // Returned as a decimal, whereas the unavailable counterpart above casts to int, which
            // drops any fraction (2.7 becomes 2).
            get { return getDecimal("scheduleTemplateDefaultIndicator", -1); }
        }

        public decimal DictatedStatusKey
        {
            get { return getDecimal("DictatedStatusKey", -1); }
        }

        public decimal DistributeCRNToCRNManagementTeamDocumentType
        {
            get { return getDecimal("DistributeCRNToCRNManagementTeamDocumentType", -1); }
        }

        public decimal DocumentContentSystemValue
        {
            get { return getDecimal("DocumentContentSystemValue", -1); }
        }

        public decimal DocumentTypeCRNLetter
        {
            get { return getDecimal("DocumentTypeCRNLetter", -1); }
        }

        public decimal DocumentTypeCRNSmsLetter
        {
            get { return getDecimal("DocumentTypeCRNSmsLetter", -1); }
        }

        public decimal EmailDeliveryMethodKey
        {
            get { return getDecimal("EmailDeliveryMethodKey", -1); }
        }

        public decimal ExamDoneStatusKey
        {
            get { return getDecimal("ExamDoneStatusKey", -1); }
        }

        public decimal FaxDeliveryMethodKey
        {
            get { return getDecimal("FaxDeliveryMethodKey", -1); }
        }

        /// <summary>
        /// This and FilmLoanReturned are read as int among the decimal keys, so a value with a
        /// fraction gives -1 here.
        /// </summary>
        public int FilmLoanOnLoan
        {
            get { return getInt("FilmLoanOnLoan", -1); }
        }

        public int FilmLoanReturned
        {
            get { return getInt("FilmLoanReturned", -1); }
        }

        public decimal HoldStatusKey
        {
            get { return getDecimal("HoldStatusKey", -1); }
        }

        public decimal MessageAcceptStatus
        {
            get { return getDecimal("MessageAcceptStatus", -1); }
        }

        public decimal MessageUnreadStatus
        {
            get { return getDecimal("MessageUnreadStatus", -1); }
        }

        public decimal NeedsVerificationStatusKey
        {
            get { return getDecimal("NeedsVerificationStatusKey", -1); }
        }

        public decimal NewPatientIDAssigningAuthorityKey
        {
            get { return getDecimal("NewPatientIDAssigningAuthorityKey", -1); }
        }

        public decimal NotRequiredStatusKey
        {
            get { return getDecimal("NotRequiredStatusKey", -1); }
        }

        public decimal PeerReviewRequiredStatusKey
        {
            get { return getDecimal("PeerReviewRequiredStatusKey", -1); }
        }

        public decimal PrintDeliveryMethodKey
        {
            get { return getDecimal("PrintDeliveryMethodKey", -1); }
        }

        public decimal ReadApprovedStatusKey
        {
            get { return getDecimal("ReadApprovedStatusKey", -1); }
        }

        public decimal ReadConflictedStatusKey
        {
            get { return getDecimal("ReadConflictedStatusKey", -1); }
        }

        public decimal ReadRequiredStatusKey
        {
            get { return getDecimal("ReadRequiredStatusKey", -1); }
        }

        public decimal RequestedSignedStatusKey
        {
            get { return getDecimal("RequestedSignedStatusKey", -1); }
        }

        public decimal RequestedStatusKey
        {
            get { return getDecimal("RequestedStatusKey", -1); }
        }

        public decimal RequiredStatusKey
        {
            get { return getDecimal("RequiredStatusKey", -1); }
        }

        public decimal ScannedOrderDocumentTypeKey
        {
            get { return getDecimal("ScannedOrderDocumentTypeKey", -1); }
        }

        public decimal ScheduledStatusKey
        {
            get { return getDecimal("ScheduledStatusKey", -1); }
        }

        public decimal Signed1StatusKey
        {
            get { return getDecimal("Signed1StatusKey", -1); }
        }

        public decimal Signed2StatusKey
        {
            get { return getDecimal("Signed2StatusKey", -1); }
        }

        public decimal Signed3StatusKey
        {
            get { return getDecimal("Signed3StatusKey", -1); }
        }

        /// <summary>
        /// Also -1 when unset or not a number.
        /// </summary>
        public decimal SignLevel
        {
            get { return getDecimal("SignLevel", -1); }
        }

        public decimal SmsDeliveryMethodKey
        {
            get { return getDecimal("SmsDeliveryMethodKey", -1); }
        }

        public decimal TechnicalRecallStatusKey
        {
            get { return getDecimal("TechnicalRecallStatusKey", -1); }
        }

        public decimal USAMammoFollowupExamFollowupTypeKey
        {
            get { return getDecimal("USAMammoFollowupExamFollowupTypeKey", -1); }
        }

        #endregion

        #region ulong settings

        /// <summary>
        /// The ulong settings default to 0, since ulong cannot hold -1. Negative or unparsable text
        /// also gives 0.
        /// </summary>
        public ulong CurrentPatientHistoryFlag
        {
            get { return getULong("CurrentPatientHistoryFlag", 0); }
        }

        public ulong CurrentStudyFlag
        {
            get { return getULong("CurrentStudyFlag", 0); }
        }

        public ulong LinkedIDStudyFlagWithoutReport
        {
            get { return getULong("LinkedIDStudyFlagWithoutReport", 0); }
        }

        public ulong LinkedStudyFlag
        {
            get { return getULong("LinkedStudyFlag", 0); }
        }

        public ulong LinkingStudyFlag
        {
            get { return getULong("LinkingStudyFlag", 0); }
        }

        /// <summary>
        /// 0 when the site sets no flag value.
        /// </summary>
        public ulong MarkedStudyFlag
        {
            get { return getULong("MarkedStudyFlag", 0); }
        }

        #endregion
    }
}
