/*
 * Holds the keys of one worklist row as decimal properties, alongside display strings and flag
 * data. CreateContextFromWLRow fills them column by column through GetDecimal and GetString, which
 * fall back to defaults for missing or null columns. Setting DSC later fills the patient key,
 * name, ID and requested procedure, but only where they are still unset. PatientIdentifier builds
 * a tab title from the configuration and the ID mask. ToXML and XML serialize the keys, and XML
 * also appends every DataSet in the container. A string-keyed dictionary carries further values
 * through setInfo and getExtraInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Xml.Linq;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.DataWindowViewers
{
    /// <summary>
    /// The study (worklist row) a form works on: the keys read from the worklist row and the
    /// DataSetContainer that the form loaded for it.
    /// </summary>
    public class RISContext
    {
        /// <summary>
        /// Put between the patient name and the patient ID in titles.
        /// </summary>
        public const string PatientIdSeparator = " - ";

        /// <summary>
        /// Uses the default case-sensitive string comparer, and setInfo overwrites an existing key.
        /// </summary>
        private Dictionary<string, object> mExtraInfo = new Dictionary<string, object>();

        /// <summary>
        /// -1 marks SiteWorklistKey and StatusKey as unset. The other decimal keys start at 0,
        /// which the DSC setter reads as no patient and no requested procedure. VisitID, Addendum
        /// and DisplayedBirthDate start null.
        /// </summary>
        public RISContext()
        {
            SiteWorklistKey = -1;
            StatusKey = -1;
            PatientID = string.Empty;
            PatientFullName = string.Empty;
            WorklistName = string.Empty;
        }

        #region Properties

        /// <summary>
        /// The loaded data; a context that has no patient yet takes the patient of the data (its
        /// key, and the name and ID that titles show), and one that names only its study (a study
        /// just added) takes the study's requested procedure.
        /// </summary>
        public DataSetContainer DSC
        {
            get { return mDSC; }
            set
            {
                mDSC = value;
                // Only a context with PatientPK zero or less takes the first PERSON row. Name and
                // ID are filled only where still empty, so values read from the worklist row win.
                if (PatientPK <= 0 && value != null && value.patientDetail != null && value.patientDetail.PERSON.Count > 0)
                {
                    PatientDetail.PERSONRow person = value.patientDetail.PERSON[0];
                    PatientPK = person.PERSON_KEY;
                    if (string.IsNullOrEmpty(PatientFullName) && !person.IsLAST_NAMENull())
                    {
                        // For example, last name "A" and first name "B" give "A, B"; with no first
                        // name the result is just "A".
                        PatientFullName = person.IsFIRST_NAMENull() ? person.LAST_NAME : person.LAST_NAME + ", " + person.FIRST_NAME;
                    }
                    if (string.IsNullOrEmpty(PatientID) && value.patientDetail.PATIENT_ID_LIST.Count > 0)
                    {
                        PatientID = value.patientDetail.PATIENT_ID_LIST.GetPrimaryOrFirstPatientId().PATIENT_ID;
                    }
                }
                // The study is looked up only while RequestedProcID is zero or less, using this
                // context's SPSID. Setting DSC to null clears none of the keys.
                SPSDetail.SPSRow study = RequestedProcID > 0 || value == null || value.spsDetail == null ? null : value.spsDetail.SPS.FindBySPS_ID(SPSID);
                if (study != null && !study.IsREQUESTED_PROCEDURE_IDNull())
                {
                    RequestedProcID = study.REQUESTED_PROCEDURE_ID;
                }
            }
        }
        private DataSetContainer mDSC;
        /// <summary>
        /// FillFromWLRow sets both WorklistRow and SelectedRow to the same row.
        /// </summary>
        public DataRow WorklistRow { get; set; }
        public DataRow SelectedRow { get; set; }
        public string WorklistName { get; set; }

        public decimal SiteWorklistKey { get; set; }
        public decimal StatusKey { get; set; }
        public decimal PPSKEY { get; set; }
        public decimal SPSID { get; set; }
        public decimal OrderID { get; set; }
        public decimal RequestedProcID { get; set; }
        public decimal PatientPK { get; set; }
        public decimal ReportKey { get; set; }
        public decimal LinkedID { get; set; }
        public decimal DictationKey { get; set; }
        public decimal CRMessageKey { get; set; }
        public decimal ConferenceKey { get; set; }
        public string ConferenceName { get; set; }
        public decimal IssuerOfPidKey { get; set; }
        public decimal AccessionNumber { get; set; }
        public decimal PatientPermissionLevel { get; set; }
        public decimal Verified1ByResourceIDKey { get; set; }
        public decimal Verified2ByResourceIDKey { get; set; }
        public decimal Verified3ByResourceIDKey { get; set; }
        public string Addendum { get; set; }

        public string PatientID { get; set; }
        public string PatientFullName { get; set; }
        public string DisplayedBirthDate { get; set; }
        public string VisitID { get; set; }
        public bool Deceased { get; set; }
        public bool DeceasedWarningShown { get; set; }

        /// <summary>
        /// Taken from an optional "flags" column when that column holds a Bitmap.
        /// </summary>
        public Bitmap Flags { get; set; }
        /// <summary>
        /// These three are filled from the ORDER_FLAGSET, PATIENT_FLAGSET and RP_FLAGSET columns,
        /// cast from decimal.
        /// </summary>
        public ulong OrderFlagsSignature { get; set; }
        public ulong PatientFlagsSignature { get; set; }
        public ulong RPFlagsSignature { get; set; }
        public UltraGridCell InclusionFlagsSignature { get; set; }
        public UltraGridCell ExclusionFlagsSignature { get; set; }

        /// <summary>
        /// The patient as the tab titles show it: the masked ID, the name, or both, as the
        /// system's tab title setting says.
        /// </summary>
        public string PatientIdentifier
        {
            get
            {
                // With the PatientId setting and a non-empty ID, the result is the masked ID
                // alone. NameWithPatientId gives "Name - maskedID". In every other case, including
                // an empty ID, the result is the name, or the masked ID when the name is empty, or
                // an empty string when both are empty.
                SystemConfiguration.TabsTitleContentType content = GUIConfiguration.getInstance().TabsTitleContent;
                if (content == SystemConfiguration.TabsTitleContentType.PatientId && !string.IsNullOrEmpty(PatientID))
                {
                    return PatientIdByPattern(PatientID);
                }
                if (content == SystemConfiguration.TabsTitleContentType.NameWithPatientId && !string.IsNullOrEmpty(PatientID))
                {
                    return PatientFullName + PatientIdSeparator + PatientIdByPattern(PatientID);
                }
                return string.IsNullOrEmpty(PatientFullName) ? PatientIdByPattern(PatientID) : PatientFullName;
            }
        }

        /// <summary>
        /// The context's keys as XML, handed to listeners that show the study elsewhere.
        /// </summary>
        public string ToXML
        {
            get
            {
                // Only these twelve keys are written; DictationKey, ConferenceKey and the rest are
                // left out. Null strings become empty elements.
                return new XElement("RISContext",
                    new XElement("SiteWorklistKey", SiteWorklistKey),
                    new XElement("StatusKey", StatusKey),
                    new XElement("PatientPK", PatientPK),
                    new XElement("PatientID", PatientID ?? string.Empty),
                    new XElement("PatientFullName", PatientFullName ?? string.Empty),
                    new XElement("OrderID", OrderID),
                    new XElement("AccessionNumber", AccessionNumber),
                    new XElement("RequestedProcID", RequestedProcID),
                    new XElement("SPSID", SPSID),
                    new XElement("PPSKEY", PPSKEY),
                    new XElement("ReportKey", ReportKey),
                    new XElement("LinkedID", LinkedID)).ToString();
            }
        }

        /// <summary>
        /// The context's keys and the data sets of its DataSetContainer as one XML document.
        /// </summary>
        public XmlDocument XML
        {
            get
            {
                // ToXML is parsed back into an element so that the data sets can be added under
                // the same root. Items in the container that are not DataSets are skipped, and the
                // rest are appended in list order.
                XElement root = XElement.Parse(ToXML);
                if (DSC != null)
                {
                    foreach (object item in DSC.toDataSetArrayList())
                    {
                        DataSet ds = item as DataSet;
                        if (ds != null)
                        {
                            root.Add(XElement.Parse(ds.GetXml()));
                        }
                    }
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(root.ToString());
                return doc;
            }
        }

        #endregion

        #region Extra info

        /// <summary>
        /// Returns the value stored under aKey by setInfo, or null.
        /// </summary>
        public object getExtraInfo(string aKey)
        {
            // A missing key and a stored null both return null. A null key throws
            // ArgumentNullException, as Dictionary does.
            object value;
            return mExtraInfo.TryGetValue(aKey, out value) ? value : null;
        }

        public void setInfo(string aKey, object aValue)
        {
            // Adds the key, or replaces the value already stored under it.
            mExtraInfo[aKey] = aValue;
        }

        #endregion

        #region Static helpers

        /// <summary>
        /// A patient ID shown through the configured ID mask.
        /// </summary>
        public static string PatientIdByPattern(string aPatientId)
        {
            // A null or empty ID returns an empty string without consulting the mask.
            if (string.IsNullOrEmpty(aPatientId))
            {
                return string.Empty;
            }
            return MaskTextHelper.ApplyMask(GUIConfiguration.getInstance().IDMaskFormat, aPatientId);
        }

        /// <summary>
        /// The worklist columns CreateContextFromWLRow reads; a worklist always fetches them.
        /// </summary>
        public static string[] ConstantColumnsForWorklistRetrieve()
        {
            // A new array is built on every call. FillFromWLRow also reads optional columns not
            // listed here, such as CONFERENCE_KEY, PERSON_KEY, VISIT_NUMBER, BIRTH_DATE and
            // "flags", and uses them only when the row's table has them.
            return new string[] { "SITE_WORKLIST_KEY", "STATUS_KEY", "ORDER_KEY", "ACCESSION_NUMBER", "REQUESTED_PROCEDURE_ID",
                "SPS_ID", "SPS_CODE_KEY", "PPS_KEY", "REPORT_KEY", "LINKED_ID", "DICTATION_KEY", "MESSAGE_CR_KEY", "ADDENDUM",
                "PATIENT_PERSON_KEY", "PATIENT_ID", "ISSUER_OF_PATIENT_ID_KEY", "LAST_NAME", "FIRST_NAME", "DECEASED",
                "VERIFIED1_BY_RESOURCE_ID_KEY", "VERIFIED2_BY_RESOURCE_ID_KEY", "VERIFIED3_BY_RESOURCE_ID_KEY",
                "ORDER_FLAGSET", "PATIENT_FLAGSET", "RP_FLAGSET" };
        }

        /// <summary>
        /// Builds a context from a worklist row. Columns the row's table lacks, or that are null,
        /// leave the context's defaults.
        /// </summary>
        public static RISContext CreateContextFromWLRow(DataRow aRow)
        {
            RISContext context = new RISContext();
            FillFromWLRow(context, aRow);
            return context;
        }

        /// <summary>
        /// Both row references are stored even when the row is null; in that case every other
        /// property keeps its current value.
        /// </summary>
        protected static void FillFromWLRow(RISContext context, DataRow aRow)
        {
            context.WorklistRow = aRow;
            context.SelectedRow = aRow;
            if (aRow == null)
            {
                return;
            }
            // SiteWorklistKey and StatusKey fall back to their current values, -1 on a new
            // context; every other key falls back to 0.
            context.SiteWorklistKey = GetDecimal(aRow, "SITE_WORKLIST_KEY", context.SiteWorklistKey);
            context.StatusKey = GetDecimal(aRow, "STATUS_KEY", context.StatusKey);
            context.OrderID = GetDecimal(aRow, "ORDER_KEY", 0);
            context.AccessionNumber = GetDecimal(aRow, "ACCESSION_NUMBER", 0);
            context.RequestedProcID = GetDecimal(aRow, "REQUESTED_PROCEDURE_ID", 0);
            context.SPSID = GetDecimal(aRow, "SPS_ID", 0);
            context.PPSKEY = GetDecimal(aRow, "PPS_KEY", 0);
            context.ReportKey = GetDecimal(aRow, "REPORT_KEY", 0);
            context.LinkedID = GetDecimal(aRow, "LINKED_ID", 0);
            context.DictationKey = GetDecimal(aRow, "DICTATION_KEY", 0);
            context.CRMessageKey = GetDecimal(aRow, "MESSAGE_CR_KEY", 0);
            context.ConferenceKey = GetDecimal(aRow, "CONFERENCE_KEY", 0);
            context.IssuerOfPidKey = GetDecimal(aRow, "ISSUER_OF_PATIENT_ID_KEY", 0);
            context.Verified1ByResourceIDKey = GetDecimal(aRow, "VERIFIED1_BY_RESOURCE_ID_KEY", 0);
            context.Verified2ByResourceIDKey = GetDecimal(aRow, "VERIFIED2_BY_RESOURCE_ID_KEY", 0);
            context.Verified3ByResourceIDKey = GetDecimal(aRow, "VERIFIED3_BY_RESOURCE_ID_KEY", 0);
            // PATIENT_PERSON_KEY is preferred, then PERSON_KEY, then 0.
            context.PatientPK = GetDecimal(aRow, "PATIENT_PERSON_KEY", GetDecimal(aRow, "PERSON_KEY", 0));
            context.Addendum = GetString(aRow, "ADDENDUM") ?? string.Empty;
            context.PatientID = GetString(aRow, "PATIENT_ID") ?? string.Empty;
            // When the column is missing, VisitID stays null, unlike Addendum and PatientID, which
            // become empty strings.
            context.VisitID = GetString(aRow, "VISIT_NUMBER");

            string lastName = GetString(aRow, "LAST_NAME");
            string firstName = GetString(aRow, "FIRST_NAME");
            // Without a last name the full name is empty, even when a first name exists.
            context.PatientFullName = lastName == null ? string.Empty : (firstName == null ? lastName : lastName + ", " + firstName);

            string deceased = GetString(aRow, "DECEASED");
            if (deceased != null)
            {
                // Any value other than "N" sets Deceased, including "Y" and an empty string. A
                // null or missing column leaves it false.
                context.Deceased = deceased != "N";
            }
            if (aRow.Table.Columns.Contains("BIRTH_DATE") && !aRow.IsNull("BIRTH_DATE"))
            {
                // Formatted as a short date in the current culture.
                context.DisplayedBirthDate = Convert.ToDateTime(aRow["BIRTH_DATE"]).ToShortDateString();
            }
            if (aRow.Table.Columns.Contains("flags") && !aRow.IsNull("flags"))
            {
                // A value that is not a Bitmap leaves Flags null.
                context.Flags = aRow["flags"] as Bitmap;
            }
            // The explicit decimal-to-ulong cast drops any fraction and throws OverflowException
            // for values below zero or above ulong's range.
            context.OrderFlagsSignature = (ulong)GetDecimal(aRow, "ORDER_FLAGSET", 0);
            context.PatientFlagsSignature = (ulong)GetDecimal(aRow, "PATIENT_FLAGSET", 0);
            context.RPFlagsSignature = (ulong)GetDecimal(aRow, "RP_FLAGSET", 0);
        }

        private static decimal GetDecimal(DataRow aRow, string aColumn, decimal aDefault)
        {
            decimal value;
            // The value is turned into text and parsed back in the current culture. So "123" gives
            // 123, while text that does not parse, such as "abc", gives aDefault.
            if (aRow.Table.Columns.Contains(aColumn) && !aRow.IsNull(aColumn) && decimal.TryParse(aRow[aColumn].ToString(), out value))
            {
                return value;
            }
            return aDefault;
        }

        private static string GetString(DataRow aRow, string aColumn)
        {
            if (aRow.Table.Columns.Contains(aColumn) && !aRow.IsNull(aColumn))
            {
                // Non-string values are returned as their string form.
                return Convert.ToString(aRow[aColumn]);
            }
            return null;
        }

        #endregion
    }
}
