/*
 * Maps the shortcut action names read from the lookup table back to ShortcutAction values, and
 * gives any enum value its Description or name. A lookup compares normalized forms of both an
 * action's Description and its name, so several spellings find the same action. Normalizing drops
 * case, spaces and underscores, so some actions collapse to the same form; the lookup then returns
 * whichever is declared first.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Velneto.LandeTor.r2Common.RISShortcuts
{
    /// <summary>
    /// The keyboard shortcut actions of the screens, the shortcut groups of the RISShortcut
    /// lookup table (SHORTCUT_GROUP) and the shortcut loggers. A shortcut row names its action by
    /// display name (ACTION_NAME): the action's Description, or its name.
    /// </summary>
    public static class ShortcutsEnums
    {
        /// <summary>
        /// DisplayName turns these into the group texts; for example, RisPacsSessionView gives
        /// "RisPacs Session View".
        /// </summary>
        public enum ShortcutGroup
        {
            [Description("Generic")]
            Generic,
            [Description("Shortcut")]
            Shortcut,
            [Description("RisPacs Session View")]
            RisPacsSessionView
        }

        /// <summary>
        /// The Descriptions are logger names; for example, DisplayName(ShortcutLoggers.logSHORTCUT)
        /// gives "r2ui.Shortcuts".
        /// </summary>
        public enum ShortcutLoggers
        {
            [Description("r2ui.ShortcutManager")]
            ShortcutManager,
            [Description("r2ui.Shortcuts")]
            logSHORTCUT
        }

        /// <summary>
        /// No member has a Description, so each display name is the member name itself. Values run
        /// from 0 upward in declaration order, which is also the order the lookup scans, so a
        /// member's position decides which of several normalization-equal members wins.
        /// </summary>
        public enum ShortcutAction
        {
            APPLY_BUTTON,
            ActionButtonsClose,
            ActionButtonsNext,
            ActionButtonsPrevious,
            ActionButtonsSave,
            AddStudyImage,
            AddtoProtocol,
            AppointmentCal,
            Arrive,
            ButtonCancel,
            ButtonHold,
            ButtonHoldNext,
            ButtonJustify,
            ButtonJustifyNext,
            ButtonNext,
            ButtonPrevious,
            ButtonReject,
            ButtonRejectNext,
            ButtonRequireJustification,
            ButtonRequireJustificationNext,
            ButtonSave,
            CANCEL_BUTTON,
            /// <summary>
            /// CLOSE normalizes the same as Close; being declared first, CLOSE is what a lookup of
            /// either spelling returns.
            /// </summary>
            CLOSE,
            Cancel,
            Close,
            CloseButton,
            /// <summary>
            /// CloseWindow normalizes the same as closeWindow; being declared first, CloseWindow is
            /// what a lookup of either spelling returns.
            /// </summary>
            CloseWindow,
            Closing_Cancel,
            Closing_OK,
            Commit,
            Complete,
            CompleteNext,
            CopyRecordInPatientHistory,
            DICTATE_BUTTON,
            DICTATE_NEXT_BUTTON,
            DOCKER,
            DRAFT_READ,
            DWC_SELECT_NEXT_TAB,
            DWC_SELECT_PREVIOUS_TAB,
            DW_NEGATIVE_READ,
            DataWindow,
            DataWindowNextSection,
            DataWindow_FirstField,
            DataWindow_LastField,
            DataWindow_Tabs,
            DeleteRecordInPatientHistory,
            Details_View,
            DockPanel,
            DocumentationScreenAltExclamation,
            DocumentationScreenAltExclamationAndComplete,
            DocumentationScreenAltN,
            DocumentationScreenAltS,
            DocumentationScreenAltT,
            DocumentationScreenAltV,
            DocumentationScreenEscape,
            DocumentationScreenF2,
            DocumentationScreenF3,
            EXAM_TAB_CHANGE,
            Edit,
            EditIndex,
            FINDING_FIND,
            FINDING_LISTBOX,
            FocusDataWindow,
            FullWindow,
            Full_View,
            GenTmpPatientID,
            Go_To_Calendar,
            HISTORY_FIND,
            HISTORY_LISTBOX,
            HOLD_CHECKBOX,
            Icon_View,
            InsertNewRecordInPatientHistory,
            LaunchDocumentsPane,
            LoadStudy,
            LocateExistingPatient,
            MassUpdateRecordInPatientHistory,
            MenuFileUndoAction,
            Modality1,
            Modality2,
            NAV_BAR_COLLAPSE,
            NAV_BAR_EXPAND,
            NAV_BAR_TABSELECT_NEXT,
            NAV_BAR_TABSELECT_PREVIOUS,
            NAV_BAR_TOGGLE,
            /// <summary>
            /// NEXT normalizes the same as Next, and NEXT_BUTTON the same as NextButton; in both
            /// pairs, these earlier members are what lookups return.
            /// </summary>
            NEXT,
            NEXT_BUTTON,
            NOTE_TO_RAD_CHECKBOX,
            NavNextThumbnail,
            NavPreviousThumbnail,
            NeedsVerification,
            NeedsVerificationNext,
            NewOrder_GenPatID,
            Next,
            NextButton,
            NextProtocol,
            NextStudy,
            OK_BUTTON,
            Ok,
            OrderInfo,
            Order_Arrive,
            Order_Finish,
            Order_Save,
            /// <summary>
            /// PREVIOUS normalizes the same as Previous, and PREVIOUS_BUTTON the same as
            /// PreviousButton; in both pairs, these earlier members are what lookups return.
            /// </summary>
            PREVIOUS,
            PREVIOUS_BUTTON,
            PRINT_CHECKBOX,
            PacsLoadStudy,
            PacsLocatePatient,
            PacsSessionAddImages,
            PatientHistoryBack,
            PatientHistoryDocuments,
            PatientHistoryExams,
            PatientHistoryFocus,
            PatientHistoryForward,
            PatientHistoryLast30,
            PatientHistoryLast30Plus,
            /// <summary>
            /// PatientHistoryNext normalizes the same as PatientHistory_Next, and
            /// PatientHistoryPrevious the same as PatientHistory_Previous; these earlier members
            /// are what lookups return.
            /// </summary>
            PatientHistoryNext,
            PatientHistoryOpen,
            PatientHistoryPrevious,
            PatientHistoryReports,
            PatientHistoryRequisitions,
            PatientHistory_First,
            PatientHistory_Last,
            PatientHistory_Next,
            PatientHistory_Previous,
            Previous,
            PreviousButton,
            PreviousProtocol,
            PreviousStudy,
            READ,
            READ_NEXT,
            REPORT_TAB_CHANGE,
            RemoveFromProtocolList,
            RequestChange,
            RequestChangeNext,
            ReviewedComplete,
            ReviewedNext,
            RightClickContextMenuCAF,
            /// <summary>
            /// SAVE normalizes the same as Save; being declared first, SAVE is what a lookup of
            /// either spelling returns.
            /// </summary>
            SAVE,
            SIGN2_BUTTON,
            SIGN2_NEXT_BUTTON,
            SIGN3_BUTTON,
            SIGN3_NEXT_BUTTON,
            SIGN_BUTTON,
            SIGN_NEXT_BUTTON,
            Save,
            Schedule_View,
            ScreenFinancialArrive,
            ScreenFinancialCancel,
            ScreenFinancialCompleteScan,
            ScreenFinancialFocusPreviousTab,
            ScreenFinancialSave,
            ScreenFinancialsCycleWithinDW,
            ScreenFinancialsDeleteScan,
            ScreenFinancialsRevertsCurrentTab,
            ScreenFinancialsViewScanSps,
            Select,
            SelectLeftPane,
            SelectPreparedForOrderDetails,
            SelectPreparedForSeriesDetails,
            SelectProtocolDates,
            SelectProtocolName,
            SetDocumentsTabActive,
            SetScanPerformedTabActive,
            ShortCut_Cancel,
            ShortCut_Documentation_TogetherCancel,
            ShortCut_Documentation_TogetherComplete,
            ShortCut_Documentation_TogetherCompleteOnly,
            ShortCut_Documentation_TogetherNewStudy,
            ShortCut_Documentation_TogetherOK,
            ShortCut_Documentation_TogetherPateFromPrevious,
            ShortCut_Documentation_TogetherStart,
            ShortCut_General_SchedulingSettings,
            ShortCut_Navigate,
            ShortCut_OK,
            ShortCut_PH_Done,
            ShortCut_PH_Down,
            ShortCut_PH_Previous,
            ShortCut_PH_Up,
            ShowHideAlertsPane,
            ShowHideAllergiesPane,
            ShowHideArrivedPane,
            ShowHidePatientPane,
            ShowHidePrintPane,
            ShowHideReasonPane,
            ShowHideStudyPane,
            Show_Hide_History,
            Study_Comment,
            ToggleDevice,
            ToggleDockPanes,
            ToggleNavBar,
            TogglePresented,
            ToggleProtocol,
            UIViewScan,
            Ward1,
            Ward2,
            Ward3,
            Ward4,
            Window_Add_Studies,
            Window_Close,
            clickNext,
            clickPH,
            clickPrev,
            clickTab1,
            clickTab2,
            closeWindow,
            optionsShow1,
            optionsShowBoth,
            optionsShowOrders,
            optionsShowStudy,
            saveForm,
        }

        /// <summary>
        /// The action whose display name (Description or name; case, spaces and underscores
        /// ignored) is given; null when none is.
        /// </summary>
        public static ShortcutAction? GetShortcutActionEnumByDisplayName(string aDisplayName)
        {
            // Null or empty input returns null before Normalize, whose Replace calls can't run on
            // null.
            if (string.IsNullOrEmpty(aDisplayName))
            {
                return null;
            }
            string wanted = Normalize(aDisplayName);
            // Enum.GetValues lists the members by value, which here is declaration order, so the
            // first match wins: "Patient History Next" returns PatientHistoryNext, not
            // PatientHistory_Next.
            foreach (ShortcutAction action in Enum.GetValues(typeof(ShortcutAction)))
            {
                // Both the Description and the member name are tried; for ShortcutAction the two
                // are the same text.
                if (Normalize(DisplayName(action)) == wanted || Normalize(action.ToString()) == wanted)
                {
                    return action;
                }
            }
            return null;
        }

        /// <summary>
        /// The Description of an enum value, else its name.
        /// </summary>
        public static string DisplayName(Enum aValue)
        {
            // Looks up the field with the value's name. A value that isn't a named member, such as
            // a cast number, has no field, so its ToString text is returned.
            FieldInfo field = aValue.GetType().GetField(aValue.ToString());
            DescriptionAttribute description = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description != null ? description.Description : aValue.ToString();
        }

        private static string Normalize(string aName)
        {
            // For example, "Order Save", "ORDER_SAVE" and "Order_Save" all become ORDERSAVE.
            // Invariant upper-casing gives the same result under any culture.
            return aName.Replace(" ", string.Empty).Replace("_", string.Empty).ToUpperInvariant();
        }
    }
}
