/*
 * Shows one filter field's name with Visible and Read Only check boxes and a Remove button, and
 * copies the two boxes into DisplayPanel and ReadOnlyPanel through their CheckedChanged handlers.
 * It is built either from a MammoFilterField or from a property dictionary, and SerializePanel
 * writes those same values back out as a Panel element, with derived classes adding their own
 * elements through SerializePanelElements. Clicking Remove only raises PanelRemoved, and whoever
 * listens must take the control away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public partial class FilterConditionPanel : UserControl
    {
        /// <summary>
        /// The owning form uses this as the key for the panel, and it stays unset when the
        /// field-taking constructor receives null.
        /// </summary>
        public MammoFilterField RelatedField { get; set; }
        public event EventHandler PanelRemoved;

        /// <summary>
        /// Determines whether control is visible in the Mammo grid
        /// </summary>
        public bool DisplayPanel { get; set; }

        /// <summary>
        /// Determines whether control is ReadOnly in the Mammo grid
        /// </summary>
        public bool ReadOnlyPanel { get; set; }

        public FilterConditionPanel()
            : this(true, new MammoFilterField())
        {
        }

        public FilterConditionPanel(bool displaySetupOptions, MammoFilterField field)
        {
            InitializeComponent();
            // Visible starts checked in the designer, so DisplayPanel starts true, while
            // ReadOnlyPanel keeps its default false to match the unchecked Read Only box.
            DisplayPanel = visibleCheckbox.Checked;

            if (field != null)
            {
                RelatedField = field;
                fieldLabel.Text = field.DataField;
            }
        }

        public FilterConditionPanel(Dictionary<string, string> initializationProperties, bool displaySetupOptions)
            : this(displaySetupOptions, null)
        {
            // A missing key throws KeyNotFoundException, and bool.Parse throws on anything other
            // than true or false in any letter case, which accepts the lowercase values XElement
            // writes in SerializePanel.
            RelatedField = new MammoFilterField(initializationProperties["Field"]);

            fieldLabel.Text = RelatedField.DataField;
            readonlyCheckbox.Checked = bool.Parse(initializationProperties["ReadOnly"]);

            visibleCheckbox.Checked = bool.Parse(initializationProperties["Visible"]);
            // Assigned again so the properties match the boxes even when setting Checked left the
            // value unchanged and raised no CheckedChanged.
            DisplayPanel = visibleCheckbox.Checked;
            ReadOnlyPanel = readonlyCheckbox.Checked;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (PanelRemoved != null)
            {
                PanelRemoved(this, e);
            }
        }

        public string SerializePanel()
        {
            var panelComponents = new List<XElement>()
            {
                new XElement("Type", this.GetType().ToString()),
                new XElement("Field", RelatedField.ToString()),
                new XElement("Visible", visibleCheckbox.Checked),
                new XElement("ReadOnly", readonlyCheckbox.Checked)
            };

            // Elements from a derived panel go after the four common ones, inside the same Panel
            // element.
            panelComponents.AddRange(SerializePanelElements());
            return new XDocument(
                            new XElement("Panel", panelComponents)
                       ).ToString();
        }

        private void visibleCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            DisplayPanel = visibleCheckbox.Checked;
        }

        private void readonlyCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            ReadOnlyPanel = readonlyCheckbox.Checked;
        }

        protected virtual IEnumerable<XElement> SerializePanelElements()
        {
            return new List<XElement>();
        }

        public virtual string GetWhereClause()
        {
            return string.Empty;
        }
    }
}
