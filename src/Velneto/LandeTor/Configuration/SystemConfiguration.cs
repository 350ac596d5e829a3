/*
 * Exposes system-wide settings as read-only typed properties, each of which passes a key name and
 * a fallback value to an inherited lookup (getBoolean, getString, getInt, getDouble, getDecimal,
 * getULong or getList). The class declares no fields, so every property read calls the inherited
 * lookup again instead of returning a value stored here. Callers reach the object through
 * getInstance, which casts the single object the base class hands out. The nested enums are
 * declared here but no property in this class reads or returns them.
 */
using System.Collections.Generic;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.Configuration
{
    /// <summary>
    /// The configuration object that GUIConfiguration.getInstance() returns: the GUI settings plus
    /// the system-wide ones below, read from the same server configuration table. A setting the
    /// site has not configured takes the default written beside it.
    /// </summary>
    public class SystemConfiguration : GUIConfiguration
    {
        /// <summary>
        /// What rescheduling an order does with studies that already have a performed step.
        /// </summary>
        public enum ReschedulePPSStudiesLevel
        {
            /// <summary>
            /// No member has an explicit value, so DoNotReschedule is 0,
            /// DisplayPPSRowsAndAlsoOfferToReschedule is 1 and DoNotDelete is 2; any code that
            /// stores or compares these as numbers depends on this order, so insert new members
            /// only at the end.
            /// </summary>
            DoNotReschedule,
            DisplayPPSRowsAndAlsoOfferToReschedule,
            DoNotDelete
        }

        /// <summary>
        /// What a context tab's title shows of its patient.
        /// </summary>
        public enum TabsTitleContentType
        {
            /// <summary>
            /// Values follow declaration order: NameWithPatientId 0, PatientId 1, MRN 2, Mixed 3;
            /// NameWithPatientId is also what default(TabsTitleContentType) yields.
            /// </summary>
            NameWithPatientId,
            PatientId,
            MRN,
            Mixed
        }

        /// <summary>
        /// Lowest level of the procedure code hierarchy a picker offers.
        /// </summary>
        public enum ProcedureCodeLevel
        {
            /// <summary>
            /// _MIN is the only member and has value 0, so it is also this enum's default value.
            /// </summary>
            _MIN
        }

        /// <summary>
        /// Being internal, this constructor lets only code in this assembly create the object;
        /// getInstance depends on whatever object the base lookup created being of this type.
        /// </summary>
        internal SystemConfiguration()
        {
        }

        /// <summary>
        /// The new modifier hides GUIConfiguration.getInstance for callers that name
        /// SystemConfiguration, so they get the derived type without casting themselves.
        /// </summary>
        public static new SystemConfiguration getInstance()
        {
            // A direct cast, not "as": if the base instance is a plain GUIConfiguration, this
            // throws InvalidCastException instead of returning null.
            return (SystemConfiguration)GUIConfiguration.getInstance();
        }

        #region bool settings

        /// <summary>
        /// Most flags in this region default to false; only the four EnableReportingRecovery
        /// settings, IsContextAwareFormGetDataExceptionMsgEnabled, LinkingAllowedAcrossOrders and
        /// ReportingProvideDictationToReferring default to true.
        /// </summary>
        public bool AutoCopyPriorFindings
        {
            get { return getBoolean("AutoCopyPriorFindings", false); }
        }

        public bool CanEditOtherResourceExceptions
        {
            get { return getBoolean("CanEditOtherResourceExceptions", false); }
        }

        public bool CredentialChangeOnDiagnoseEnabled
        {
            get { return getBoolean("CredentialChangeOnDiagnoseEnabled", false); }
        }

        public bool DistributeOnPrintRuleSignLevelReached
        {
            get { return getBoolean("DistributeOnPrintRuleSignLevelReached", false); }
        }

        /// <summary>
        /// EnableReportingRecovery and the three variants after it each read their own key, so
        /// turning one off leaves the others at their own value; callers decide how they combine.
        /// </summary>
        public bool EnableReportingRecovery
        {
            get { return getBoolean("EnableReportingRecovery", true); }
        }

        public bool EnableReportingRecoveryBeforeSave
        {
            get { return getBoolean("EnableReportingRecoveryBeforeSave", true); }
        }

        public bool EnableReportingRecoveryOnStop
        {
            get { return getBoolean("EnableReportingRecoveryOnStop", true); }
        }

        public bool EnableReportingRecoveryTimer
        {
            get { return getBoolean("EnableReportingRecoveryTimer", true); }
        }

        public bool FilterPatientFolderLocations
        {
            get { return getBoolean("FilterPatientFolderLocations", false); }
        }

        public bool IgnoreOtherStudiesInDocumentPopulation
        {
            get { return getBoolean("IgnoreOtherStudiesInDocumentPopulation", false); }
        }

        public bool IncludeOrgStructureHeirarchyInTemplates
        {
            get { return getBoolean("IncludeOrgStructureHeirarchyInTemplates", false); }
        }

        public bool IncludeReportExtentionForRads
        {
            get { return getBoolean("IncludeReportExtentionForRads", false); }
        }

        public bool IncludeReportExtentionForTranscription
        {
            get { return getBoolean("IncludeReportExtentionForTranscription", false); }
        }

        public bool IsAsyncSaveEnabled
        {
            get { return getBoolean("IsAsyncSaveEnabled", false); }
        }

        public bool IsContextAwareFormGetDataExceptionMsgEnabled
        {
            get { return getBoolean("IsContextAwareFormGetDataExceptionMsgEnabled", true); }
        }

        public bool IsPeekNextEnabled
        {
            get { return getBoolean("IsPeekNextEnabled", false); }
        }

        public bool IsVRLicenseMonitoringActive
        {
            get { return getBoolean("IsVRLicenseMonitoringActive", false); }
        }

        /// <summary>
        /// Defaults to true, so linking is allowed unless a site sets this key.
        /// </summary>
        public bool LinkingAllowedAcrossOrders
        {
            get { return getBoolean("LinkingAllowedAcrossOrders", true); }
        }

        public bool QACoordinatorFilterByOrgStructure
        {
            get { return getBoolean("QACoordinatorFilterByOrgStructure", false); }
        }

        public bool ReportingProvideDictationToReferring
        {
            get { return getBoolean("ReportingProvideDictationToReferring", true); }
        }

        public bool RetrieveAllStudiesForAppointmentOnPrepLetterDistribution
        {
            get { return getBoolean("RetrieveAllStudiesForAppointmentOnPrepLetterDistribution", false); }
        }

        public bool RISChatGroupAdminEnabled
        {
            get { return getBoolean("RISChatGroupAdminEnabled", false); }
        }

        public bool ShowExecutingMessages
        {
            get { return getBoolean("ShowExecutingMessages", false); }
        }

        public bool SignatureUnique
        {
            get { return getBoolean("SignatureUnique", false); }
        }

        public bool SortWorklistColumnsEmptyFirst
        {
            get { return getBoolean("SortWorklistColumnsEmptyFirst", false); }
        }

        public bool STATCaseWarningEnabled
        {
            get { return getBoolean("STATCaseWarningEnabled", false); }
        }

        public bool UpdateSPSOnChangeStudy
        {
            get { return getBoolean("UpdateSPSOnChangeStudy", false); }
        }

        public bool UsePatientPictureAsPatientSummaryImage
        {
            get { return getBoolean("UsePatientPictureAsPatientSummaryImage", false); }
        }

        #endregion

        #region string settings

        /// <summary>
        /// The "N" and "B" defaults here and in IntegrationContextMenuActionsLocation are the only
        /// non-empty string defaults; every other string setting in this region defaults to
        /// string.Empty.
        /// </summary>
        public string AuditOpeningOfPatientWL
        {
            get { return getString("AuditOpeningOfPatientWL", "N"); }
        }

        /// <summary>
        /// Defaults to string.Empty, so callers that use the value as a name or path get an empty
        /// string, not null, when the key is absent.
        /// </summary>
        public string CRNPopupValidationRuleSetName
        {
            get { return getString("CRNPopupValidationRuleSetName", string.Empty); }
        }

        public string DocumentTypeInterpretationLayLetter
        {
            get { return getString("DocumentTypeInterpretationLayLetter", string.Empty); }
        }

        public string EarlyMessageBeforeRestart
        {
            get { return getString("EarlyMessageBeforeRestart", string.Empty); }
        }

        public string EmailAddressSearchPanelName
        {
            get { return getString("EmailAddressSearchPanelName", string.Empty); }
        }

        public string ExceedingConcurrentSpeechSessionsBehavior
        {
            get { return getString("ExceedingConcurrentSpeechSessionsBehavior", string.Empty); }
        }

        public string FaxNumberMask
        {
            get { return getString("FaxNumberMask", string.Empty); }
        }

        public string FaxNumberSearchPanelName
        {
            get { return getString("FaxNumberSearchPanelName", string.Empty); }
        }

        public string FilesShareServer
        {
            get { return getString("FilesShareServer", string.Empty); }
        }

        public string FinalMessageBeforeRestart
        {
            get { return getString("FinalMessageBeforeRestart", string.Empty); }
        }

        public string HidePatientLettersForStatusKeys
        {
            get { return getString("HidePatientLettersForStatusKeys", string.Empty); }
        }

        public string ImportStudyAllowedStatusesForAssociatedStudies
        {
            get { return getString("ImportStudyAllowedStatusesForAssociatedStudies", string.Empty); }
        }

        public string InstantMessageContextChatHeaderFormat
        {
            get { return getString("InstantMessageContextChatHeaderFormat", string.Empty); }
        }

        /// <summary>
        /// The fallback "B" is returned as is; this class does not check the value against any
        /// allowed set.
        /// </summary>
        public string IntegrationContextMenuActionsLocation
        {
            get { return getString("IntegrationContextMenuActionsLocation", "B"); }
        }

        public string MammoFilterSourceDW
        {
            get { return getString("MammoFilterSourceDW", string.Empty); }
        }

        public string MassSchedulingRoundNumber
        {
            get { return getString("MassSchedulingRoundNumber", string.Empty); }
        }

        public string PACSShowStudyXPath
        {
            get { return getString("PACSShowStudyXPath", string.Empty); }
        }

        public string QAViewAuditRISActionCode
        {
            get { return getString("QAViewAuditRISActionCode", string.Empty); }
        }

        public string ResourceAvailabilityViewerResourcePnl
        {
            get { return getString("ResourceAvailabilityViewerResourcePnl", string.Empty); }
        }

        public string ResourceAvailabilityViewerStudyPnl
        {
            get { return getString("ResourceAvailabilityViewerStudyPnl", string.Empty); }
        }

        /// <summary>
        /// These two settings are read as strings, not as numbers or times, so any parsing is left
        /// to the caller.
        /// </summary>
        public string RestartGraceTime
        {
            get { return getString("RestartGraceTime", string.Empty); }
        }

        public string RestartInitiatedTime
        {
            get { return getString("RestartInitiatedTime", string.Empty); }
        }

        #endregion

        #region int settings

        /// <summary>
        /// Returns 1000 when the key is absent; the value is handed on without a range check, so
        /// zero or negative values reach callers unchanged.
        /// </summary>
        public int DynamicWorklistMaxRows
        {
            get { return getInt("DynamicWorklistMaxRows", 1000); }
        }

        /// <summary>
        /// The two MSWord defaults differ, 5 against 30, so by default the message value is one
        /// sixth of the busy value.
        /// </summary>
        public int MSWordBusyMessageTimeout
        {
            get { return getInt("MSWordBusyMessageTimeout", 5); }
        }

        public int MSWordBusyTimeout
        {
            get { return getInt("MSWordBusyTimeout", 30); }
        }

        /// <summary>
        /// This key and the three orderJustification settings after it (whose names keep their
        /// lowercase first letter) default to -1, the same fallback most decimal key settings use.
        /// </summary>
        public int OrderJustificationRequiredStatusKey
        {
            get { return getInt("OrderJustificationRequiredStatusKey", -1); }
        }

        public int orderJustificationStatusCompleted
        {
            get { return getInt("orderJustificationStatusCompleted", -1); }
        }

        public int orderJustificationStatusOnHold
        {
            get { return getInt("orderJustificationStatusOnHold", -1); }
        }

        public int orderJustificationStatusRejected
        {
            get { return getInt("orderJustificationStatusRejected", -1); }
        }

        /// <summary>
        /// Defaults to 7; like every int setting here it is returned without bounds checking.
        /// </summary>
        public int PasswordWarningDays
        {
            get { return getInt("PasswordWarningDays", 7); }
        }

        /// <summary>
        /// With the defaults, height 240 and width 180 give a 4:3 height-to-width box; changing one
        /// key alone changes that ratio.
        /// </summary>
        public int PatientPictureCropBoxHeight
        {
            get { return getInt("PatientPictureCropBoxHeight", 240); }
        }

        public int PatientPictureCropBoxWidth
        {
            get { return getInt("PatientPictureCropBoxWidth", 180); }
        }

        public int PatientPictureDPI
        {
            get { return getInt("PatientPictureDPI", 96); }
        }

        /// <summary>
        /// The two reporting recovery intervals default to 60 and 30, so by default the diagnose
        /// timer value is twice the general write interval.
        /// </summary>
        public int ReportingDiagnoseRecoveryWriteTimerIntervalInSec
        {
            get { return getInt("ReportingDiagnoseRecoveryWriteTimerIntervalInSec", 60); }
        }

        public int ReportingRecoveryWriteIntervalInSec
        {
            get { return getInt("ReportingRecoveryWriteIntervalInSec", 30); }
        }

        public int ScanDocDefaultTypeToScan
        {
            get { return getInt("ScanDocDefaultTypeToScan", -1); }
        }

        /// <summary>
        /// Defaults to 0, unlike the other int settings here, which all have non-zero fallbacks.
        /// </summary>
        public int ScannedOrderPopupDelay
        {
            get { return getInt("ScannedOrderPopupDelay", 0); }
        }

        public int VRLicenseKeepAliveInterval
        {
            get { return getInt("VRLicenseKeepAliveInterval", 5); }
        }

        /// <summary>
        /// Defaults are 24 bits per pixel at 640 by 480; at 3 bytes per pixel that is 640 × 480 × 3
        /// = 921,600 bytes for one uncompressed frame.
        /// </summary>
        public int WebCamResolutionBPP
        {
            get { return getInt("WebCamResolutionBPP", 24); }
        }

        public int WebCamResolutionHeight
        {
            get { return getInt("WebCamResolutionHeight", 480); }
        }

        public int WebCamResolutionWidth
        {
            get { return getInt("WebCamResolutionWidth", 640); }
        }

        public int WorkstationLockTimeWarning
        {
            get { return getInt("WorkstationLockTimeWarning", 60); }
        }

        #endregion

        #region double settings

        /// <summary>
        /// The only setting read as a double; its fallback of 60 is an int literal that converts
        /// implicitly to 60.0.
        /// </summary>
        public double MassSchedulingAdminRefresh
        {
            get { return getDouble("MassSchedulingAdminRefresh", 60); }
        }

        #endregion

        #region decimal settings

        /// <summary>
        /// Every decimal setting in this region falls back to -1 except DefaultSystemLanguageKey,
        /// which falls back to 1.
        /// </summary>
        public decimal ArrivedStatusKey
        {
            get { return getDecimal("ArrivedStatusKey", -1); }
        }

        public decimal CancelledByRISStatusKey
        {
            get { return getDecimal("CancelledByRISStatusKey", -1); }
        }

        public decimal CancelledStatusKey
        {
            get { return getDecimal("CancelledStatusKey", -1); }
        }

        public decimal CancelOrderCommentType
        {
            get { return getDecimal("CancelOrderCommentType", -1); }
        }

        public decimal DefAvailIndKey
        {
            get { return getDecimal("DefAvailIndKey", -1); }
        }

        public decimal DefaultDocumentKeyforDiagnosticReports
        {
            get { return getDecimal("DefaultDocumentKeyforDiagnosticReports", -1); }
        }

        public decimal DefaultOrgStructureKey
        {
            get { return getDecimal("DefaultOrgStructureKey", -1); }
        }

        /// <summary>
        /// Falls back to 1 rather than -1, so an unconfigured site still gets a positive key here.
        /// </summary>
        public decimal DefaultSystemLanguageKey
        {
            get { return getDecimal("DefaultSystemLanguageKey", 1); }
        }

        public decimal DiagnoseSpeechMagicSessionTypeKey
        {
            get { return getDecimal("DiagnoseSpeechMagicSessionTypeKey", -1); }
        }

        public decimal InProgressStatusKey
        {
            get { return getDecimal("InProgressStatusKey", -1); }
        }

        public decimal LetterStreamAbortedStatusKey
        {
            get { return getDecimal("LetterStreamAbortedStatusKey", -1); }
        }

        public decimal LinkingAllowedUntilSignStatus
        {
            get { return getDecimal("LinkingAllowedUntilSignStatus", -1); }
        }

        public decimal ProtocolingTogetherActionKey
        {
            get { return getDecimal("ProtocolingTogetherActionKey", -1); }
        }

        public decimal ProtocolingTogetherReadOnlyModeKey
        {
            get { return getDecimal("ProtocolingTogetherReadOnlyModeKey", -1); }
        }

        public decimal scheduleTemplateDefaultScheme
        {
            get { return getDecimal("scheduleTemplateDefaultScheme", -1); }
        }

        public decimal TranscribedStatusKey
        {
            get { return getDecimal("TranscribedStatusKey", -1); }
        }

        public decimal UnlinkingAllowedUntilSignStatus
        {
            get { return getDecimal("UnlinkingAllowedUntilSignStatus", -1); }
        }

        #endregion

        #region ulong settings

        /// <summary>
        /// The fallback 0 has no bits set, so any bitwise AND against the default yields 0.
        /// </summary>
        public ulong UnlinkingStudyFlag
        {
            get { return getULong("UnlinkingStudyFlag", 0); }
        }

        #endregion

        #region list settings

        /// <summary>
        /// Unlike the other regions, list settings pass no fallback to getList, so what an absent
        /// key yields is decided by getList itself.
        /// </summary>
        public List<string> FaxFinalStatuses
        {
            get { return getList("FaxFinalStatuses"); }
        }

        public List<string> ScreensThatLockWLData
        {
            get { return getList("ScreensThatLockWLData"); }
        }

        public List<string> SPSColumnsCausingReminderSendingUponScheduleChange
        {
            get { return getList("SPSColumnsCausingReminderSendingUponScheduleChange"); }
        }

        /// <summary>
        /// The only list setting exposed as an array instead of a List&lt;string&gt;.
        /// </summary>
        public string[] PrepLetterForPatientClass
        {
            // ToArray copies the list into a new array on every read, so changes a caller makes to
            // the array do not reach the list that getList returned.
            get { return getList("PrepLetterForPatientClass").ToArray(); }
        }

        #endregion
    }
}
