/*
 * Holds the static members of DocumentPickerDialog: a print-state enum, translated column
 * captions, and selection, delivery and print settings. Each caption is translated once, when the
 * class is first initialized. Every field is static, so all instances of the dialog share the same
 * values, and a value set by one dialog is seen by the next.
 */
using System;
using System.Windows.Forms;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.Logging;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Lib;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.UI.Views;
using System.Drawing.Printing;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.Lib.util;
using System.Net.Mail;
using System.Net.Mime;
using log4net;

namespace Velneto.LandeTor.r2Common.Reporting
{
    public partial class DocumentPickerDialog : RISForm
    {
        /// <summary>
        /// The declaration order sets the numeric values of the three print-run states, with Pause
        /// as 0.
        /// </summary>
        private enum PrintState
        {
            Pause,
            Continue,
            Start
        }

        private static bool StartedPrinting = false;
        /// <summary>
        /// Shared by every dialog instance and starts as Print.
        /// </summary>
        public static DeliveryEnum deliveryMethod = DeliveryEnum.Print;

        #region 
        /// <summary>
        /// Captions are translated once in the static initializer, so they keep the translation in
        /// effect at that moment.
        /// </summary>
        private static string DocumentStudy = GUIIntercept.ApplyTranslation("Study");
        private static string DocumentTypeColName = GUIIntercept.ApplyTranslation("Document Type");
        private static string DescriptionColName = GUIIntercept.ApplyTranslation("Description");
        private static string PrintedDateColName = GUIIntercept.ApplyTranslation("Date");
        private static string DocumentArchiveKeyColName = GUIIntercept.ApplyTranslation("Template Name");
        public static string DocumentKeyColName = GUIIntercept.ApplyTranslation("Document_Key");
        private static string DocumentColName = GUIIntercept.ApplyTranslation("Document");
        private static string DocumentMapColumn = GUIIntercept.ApplyTranslation("Document Map");

        public static string DocumentTypeKeyColName = GUIIntercept.ApplyTranslation("Document Type Key");
        public static string DocumentLanguageKeyColName = GUIIntercept.ApplyTranslation("Document_Language_Key");
        
        private static string DocumentLanguageColName = GUIIntercept.ApplyTranslation("Document_Language");

        private static string CurrentReportStatus = GUIIntercept.ApplyTranslation("Status");
        private static string VersionedStatus = GUIIntercept.ApplyTranslation("VersionedStatus");
        private static string Distributed = GUIIntercept.ApplyTranslation("Distributed");
        private static string LastModifiedBy = GUIIntercept.ApplyTranslation("LastModifiedBy");
        private static string LastModifiedDate = GUIIntercept.ApplyTranslation("LastModifiedDate");
        private static string Revision = GUIIntercept.ApplyTranslation("Revision");
        private static string Printed = GUIIntercept.ApplyTranslation("Printed Now");
        private static string PrintedTooltip = GUIIntercept.ApplyTranslation("Indicates whether the document was printed/emailed in the current session.");
        private static string Format = GUIIntercept.ApplyTranslation("Format");
        private static string SPSID = GUIIntercept.ApplyTranslation("SPSID");
        private static string spsIDColName = GUIIntercept.ApplyTranslation("spsID");
        private static string RequestedProcedureIDColName = GUIIntercept.ApplyTranslation("RequestedProcedureID");
        private static string seriesKeyColName = GUIIntercept.ApplyTranslation("seriesKey");
        private static string orgStructureColName = GUIIntercept.ApplyTranslation("org_structure");
        /// <summary>
        /// This key column and HideType skip translation, so their names stay fixed whatever the
        /// language.
        /// </summary>
        private static string orgStructureKeyColName = "org_structure_key";
        private static string DocumentDescriptionColName = GUIIntercept.ApplyTranslation("DocumentDescription");
        private static string HideTypeColName = "HideType";

        #endregion

        /// <summary>
        /// The document and type keys start at 0, while the language key starts at
        /// decimal.MinValue, so a language key of 0 can be told apart from one that was never set.
        /// </summary>
        public static decimal sDocKey = 0;
        public static decimal sDocTypeKey = 0;
        public static decimal sDocLanguageKey = decimal.MinValue;
        /// <summary>
        /// Batch and single-patient modes start off and then keep whatever value was last set,
        /// since the fields are static.
        /// </summary>
        private static bool sBatchPrint = false;
        private static bool sSinglePatient = false;
        private static string SelectedPrinter = "";
        private static string sPatientEmailAddress = "";

        /// <summary>
        /// Defaults to one copy per document.
        /// </summary>
        public static int sNumCopies = 1;
    }
}
