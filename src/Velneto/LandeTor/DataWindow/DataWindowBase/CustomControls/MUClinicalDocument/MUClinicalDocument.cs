/*
 * Parses an XML text as a clinical document and rejects it when parsing fails or the root element
 * is not ClinicalDocument. It then copies the patient's family names, given names and birth date
 * into the properties. MatchesPerson compares those properties with the row passed to the
 * constructor, so they must be filled before it runs. On a mismatch, the user's Yes or No answer
 * becomes the result. Element names are matched by local name only, so namespaces play no part.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MUClinicalDocument
{
    /// <summary>
    /// A clinical document (HL7 CDA XML) received for a patient. Reading it checks that it is a
    /// clinical document and that the patient it names (family and given name, birth date) is
    /// the person it is filed for; on a mismatch the user decides.
    /// </summary>
    public class MUClinicalDocument
    {
        /// <summary>
        /// The row the document is checked against; when it is null, every document matches.
        /// </summary>
        private readonly DataRow mPerson;

        public MUClinicalDocument(DataRow aPerson)
        {
            mPerson = aPerson;
        }

        public string FamilyName { get; private set; }

        public string GivenName { get; private set; }

        public DateTime? BirthDate { get; private set; }

        /// <summary>
        /// Reads the document; false (after telling the user) when it is no clinical document or
        /// the user does not accept a patient mismatch.
        /// </summary>
        public bool InitializeFromXML(string aFileName, string aContent)
        {
            XDocument doc;
            try
            {
                // Any failure to parse ends in the catch below, with a message and false.
                doc = XDocument.Parse(aContent);
            }
            catch (Exception)
            {
                MessageBox.Show(string.Format("{0} is not a valid clinical document.", aFileName));
                return false;
            }
            if (doc.Root == null || doc.Root.Name.LocalName != "ClinicalDocument")
            {
                MessageBox.Show(string.Format("{0} is not a clinical document.", aFileName));
                return false;
            }
            // The patient element may lie at any depth and only the first one found counts; name
            // and birthTime must be its direct children.
            XElement patient = doc.Root.Descendants().FirstOrDefault(e => e.Name.LocalName == "patient");
            XElement name = patient == null ? null : patient.Elements().FirstOrDefault(e => e.Name.LocalName == "name");
            // Several family or given elements are each trimmed and joined with single spaces;
            // without a name element both properties become empty strings.
            FamilyName = name == null ? "" : string.Join(" ", name.Elements().Where(e => e.Name.LocalName == "family").Select(e => e.Value.Trim()).ToArray());
            GivenName = name == null ? "" : string.Join(" ", name.Elements().Where(e => e.Name.LocalName == "given").Select(e => e.Value.Trim()).ToArray());
            XElement birth = patient == null ? null : patient.Elements().FirstOrDefault(e => e.Name.LocalName == "birthTime");
            DateTime date;
            // Only the first eight characters are read, as year, month and day in invariant
            // culture, so a value with a time and offset after the date still parses. A shorter or
            // unparseable value leaves BirthDate unset by this call.
            if (birth != null && birth.Attribute("value") != null && birth.Attribute("value").Value.Length >= 8
                && DateTime.TryParseExact(birth.Attribute("value").Value.Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                BirthDate = date;
            }
            if (!MatchesPerson())
            {
                // Yes accepts the mismatch and returns true, No returns false; the birth date is
                // added in brackets only when one was read.
                return MessageBox.Show(string.Format("The document is for {0} {1}{2}, which does not match the selected patient. Attach it anyway?",
                    GivenName, FamilyName, BirthDate.HasValue ? " (" + BirthDate.Value.ToShortDateString() + ")" : ""),
                    "Clinical document", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
            }
            return true;
        }

        private bool MatchesPerson()
        {
            if (mPerson == null)
            {
                return true;
            }
            // Each of the three checks passes when its column is missing or null, so a row with
            // none of these columns always matches. The family name must equal the whole trimmed
            // column value, ignoring case.
            bool lastOk = !mPerson.Table.Columns.Contains("LAST_NAME") || mPerson.IsNull("LAST_NAME")
                || string.Equals(Convert.ToString(mPerson["LAST_NAME"]).Trim(), FamilyName, StringComparison.CurrentCultureIgnoreCase);
            // The first name only has to appear somewhere in the joined given names, so one of
            // several given names, or part of one, matches; an empty first name always matches.
            bool firstOk = !mPerson.Table.Columns.Contains("FIRST_NAME") || mPerson.IsNull("FIRST_NAME")
                || GivenName.IndexOf(Convert.ToString(mPerson["FIRST_NAME"]).Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
            // Only the date parts are compared, so times of day are ignored; a document without a
            // birth date skips this check.
            bool birthOk = !BirthDate.HasValue || !mPerson.Table.Columns.Contains("BIRTH_DATE") || mPerson.IsNull("BIRTH_DATE")
                || Convert.ToDateTime(mPerson["BIRTH_DATE"]).Date == BirthDate.Value.Date;
            return lastOk && firstOk && birthOk;
        }
    }
}
