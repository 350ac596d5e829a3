/*
 * Edits and stores the rules for filling a QA worklist: modalities, a days-back window, a
 * percentage of studies and a maximum count. LoadFromXML first resets every box through
 * ClearValues, then overwrites the boxes from the XML attributes. Numbers are clamped into each
 * box's range, and absent attributes stay at the defaults. SerializeValues writes the same
 * attributes back with normalized modalities. The owner organization key is only carried through,
 * and DuringChangesInTheCode is raised around every programmatic change.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.QA
{
    /// <summary>
    /// The search criteria of a QA worklist configuration: which studies (modalities, how many
    /// days back) and how many of them (percentage, maximum) go on the QA worklist. The values
    /// are kept in QA_WORKLIST_CONFIG.SEARCH_CRITERIA_VALUES as XML:
    /// &lt;QASearchCriteria OrgStructureKey="n" Modalities="CT,MR" DaysBack="7" Percentage="10" MaxStudies="50"/&gt;.
    /// </summary>
    public class QASearchCriteria : UserControl
    {
        private TextBox txtModalities;
        private NumericUpDown numDaysBack;
        private NumericUpDown numPercentage;
        private NumericUpDown numMaxStudies;

        /// <summary>
        /// Starts at -1, which LoadFromXML treats as no organization when it finds that value in
        /// saved XML.
        /// </summary>
        private decimal mOrgStructureKey = -1;
        private string mNotification = string.Empty;

        public QASearchCriteria()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set by the screen while it fills the control itself, so that the changes are not
        /// taken as the user's.
        /// </summary>
        public bool DuringChangesInTheCode { get; set; }

        /// <summary>
        /// A remark about the last loaded criteria (values that were adjusted), or empty.
        /// </summary>
        public string Notification
        {
            get { return mNotification; }
        }

        /// <summary>
        /// Why the current values cannot be saved, or empty when they can.
        /// </summary>
        public string ValidationString
        {
            get
            {
                StringBuilder errors = new StringBuilder();
                // Maximum studies is not checked, since 0 there means no limit.
                if (numPercentage.Value <= 0)
                {
                    errors.AppendLine(GUIIntercept.ApplyTranslation("The percentage of studies must be greater than 0."));
                }
                if (numDaysBack.Value <= 0)
                {
                    errors.AppendLine(GUIIntercept.ApplyTranslation("The number of days to search must be greater than 0."));
                }
                // Trim removes the final line break, so no errors gives an empty string.
                return errors.ToString().Trim();
            }
        }

        /// <summary>
        /// Moves the criteria to another owner organization. Always accepted: the criteria hold
        /// no organization-specific values.
        /// </summary>
        public bool ChangeOwnerOrganization(decimal aOrgStructureKey, bool aPrompt)
        {
            // aPrompt is not used; the key is stored and written out by the next SerializeValues.
            mOrgStructureKey = aOrgStructureKey;
            return true;
        }

        public void ClearValues()
        {
            // The flag is reset in finally, so it is false again even if a setter throws.
            DuringChangesInTheCode = true;
            try
            {
                txtModalities.Text = string.Empty;
                numDaysBack.Value = 7;
                numPercentage.Value = 10;
                // Defaults: 7 days, 10 percent, no maximum.
                numMaxStudies.Value = 0;
                mNotification = string.Empty;
            }
            finally
            {
                DuringChangesInTheCode = false;
            }
        }

        public string SerializeValues()
        {
            // Numbers are written as whole values and the org key in invariant culture, so the XML
            // reads back the same in any locale.
            return new XElement("QASearchCriteria",
                new XAttribute("OrgStructureKey", mOrgStructureKey.ToString(CultureInfo.InvariantCulture)),
                new XAttribute("Modalities", NormalizeModalities(txtModalities.Text)),
                new XAttribute("DaysBack", (int)numDaysBack.Value),
                new XAttribute("Percentage", (int)numPercentage.Value),
                new XAttribute("MaxStudies", (int)numMaxStudies.Value)).ToString(SaveOptions.DisableFormatting);
        }

        public void LoadFromXML(string aXml, decimal aOrgStructureKey)
        {
            // ClearValues ends with the flag false and an empty notification, which is why the
            // flag is raised again below.
            ClearValues();
            // The caller's key wins over the one saved in the XML; the saved key only decides the
            // notification.
            mOrgStructureKey = aOrgStructureKey;
            DuringChangesInTheCode = true;
            try
            {
                XElement root = XElement.Parse(aXml);
                // Modalities are taken as stored and only normalized on the next save.
                txtModalities.Text = (string)root.Attribute("Modalities") ?? string.Empty;
                // A missing attribute keeps the default from ClearValues. A non-integer one throws
                // into the catch, leaving earlier fields loaded and later ones at their defaults.
                numDaysBack.Value = Clamp(numDaysBack, (int?)root.Attribute("DaysBack"));
                numPercentage.Value = Clamp(numPercentage, (int?)root.Attribute("Percentage"));
                numMaxStudies.Value = Clamp(numMaxStudies, (int?)root.Attribute("MaxStudies"));
                decimal savedOrg;
                string org = (string)root.Attribute("OrgStructureKey");
                // A saved key of -1, or one equal to the current owner, gives no notification.
                if (org != null && decimal.TryParse(org, NumberStyles.Number, CultureInfo.InvariantCulture, out savedOrg) && savedOrg != aOrgStructureKey && savedOrg != -1)
                {
                    mNotification = GUIIntercept.ApplyTranslation("The criteria were saved for another organization.");
                }
            }
            catch (Exception)
            {
                // Also reached for null or malformed XML, where XElement.Parse throws and all
                // values stay at the defaults.
                mNotification = GUIIntercept.ApplyTranslation("The saved criteria could not be read and were reset.");
            }
            finally
            {
                DuringChangesInTheCode = false;
            }
        }

        private static decimal Clamp(NumericUpDown aBox, int? aValue)
        {
            if (!aValue.HasValue)
            {
                return aBox.Value;
            }
            // For example, Percentage="150" loads as 100 and DaysBack="-3" loads as 0.
            return Math.Max(aBox.Minimum, Math.Min(aBox.Maximum, aValue.Value));
        }

        private static string NormalizeModalities(string aText)
        {
            StringBuilder sb = new StringBuilder();
            // Commas, semicolons and spaces all separate entries, and empty entries are dropped,
            // so "ct; mr ,us" becomes "CT,MR,US".
            foreach (string part in (aText ?? string.Empty).Split(new char[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (sb.Length > 0)
                {
                    sb.Append(',');
                }
                sb.Append(part.Trim().ToUpper());
            }
            return sb.ToString();
        }

        private void InitializeComponent()
        {
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Top, ColumnCount = 2, AutoSize = true };
            txtModalities = new TextBox { Width = 200, Name = "txtModalities" };
            numDaysBack = new NumericUpDown { Minimum = 0, Maximum = 3650, Value = 7, Name = "numDaysBack" };
            numPercentage = new NumericUpDown { Minimum = 0, Maximum = 100, Value = 10, Name = "numPercentage" };
            numMaxStudies = new NumericUpDown { Minimum = 0, Maximum = 100000, Value = 0, Name = "numMaxStudies" };
            AddRow(layout, "Modalities (comma separated, empty for all)", txtModalities);
            AddRow(layout, "Studies of the last (days)", numDaysBack);
            AddRow(layout, "Percentage of studies", numPercentage);
            AddRow(layout, "Maximum number of studies (0 for no limit)", numMaxStudies);
            Controls.Add(layout);
            Name = "QASearchCriteria";
            Size = new Size(500, 140);
        }

        private static void AddRow(TableLayoutPanel aLayout, string aLabel, Control aControl)
        {
            // With two columns, each label and control pair fills one row, left to right.
            aLayout.Controls.Add(new Label { Text = GUIIntercept.ApplyTranslation(aLabel), AutoSize = true, Anchor = AnchorStyles.Left });
            aLayout.Controls.Add(aControl);
        }
    }
}
