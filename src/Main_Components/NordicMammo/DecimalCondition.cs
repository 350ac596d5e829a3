/*
 * Builds a numeric filter row whose relation list holds plain operator strings. Its condition is
 * the field, the operator and the parsed number joined with no spaces. Empty or unparsable input
 * marks the text box with the required color and yields no clause, and typing any text clears the
 * mark again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class DecimalCondition : FilterConditionPanel
    {
        private ComboBox relationCombobox;
        private TextBox Value;
        public DecimalCondition(bool displaySetupOptions, MammoFilterField field)
            : base(displaySetupOptions, field)
        {
            InitializeComponent();
            if (!displaySetupOptions) this.Height -= 52;
            seperatorPanel.Location = new Point(0, this.Height - 1);
        }

        public DecimalCondition(Dictionary<string, string> initializationProperties, bool displaySetupOptions)
            : base(initializationProperties, displaySetupOptions)
        {
            InitializeComponent();
            if (!displaySetupOptions) this.Height -= 52;
            seperatorPanel.Location = new Point(0, this.Height - 1);
            // The items are strings, so the saved operator text selects its equal item. A value
            // with no match leaves nothing selected.
            relationCombobox.SelectedItem = initializationProperties["Relation"];
            Value.Text = initializationProperties["Value"];
        }

        protected override IEnumerable<XElement> SerializePanelElements()
        {
            return new List<XElement>(){
                new XElement("Relation", relationCombobox.SelectedItem == null ? string.Empty : relationCombobox.SelectedItem.ToString()),
                new XElement("Value", Value.Text.ToString())
            };

        }

        public override string GetWhereClause()
        {
            // The emptiness check marks the box before the relation is checked, so a missing value
            // is flagged even when no relation is chosen.
            if (Value.Text == string.Empty)
            {
                Value.BackColor = StyleManager.RequiredBackColor;
                return string.Empty;
            }

            if (relationCombobox.SelectedItem == null)
            {
                return string.Empty;
            }

            decimal number;
            // Parsing follows the user's culture and allows signs, group separators and a decimal
            // separator.
            if (!decimal.TryParse(Value.Text, NumberStyles.Number, CultureInfo.CurrentCulture, out number))
            {
                Value.BackColor = StyleManager.RequiredBackColor;
                return string.Empty;
            }

            // Invariant output keeps a dot as the separator: with relation >= and text 1,5 under a
            // comma-decimal culture, this yields T.F>=1.5.
            return RelatedField.DataTable + "." + RelatedField.DataField + relationCombobox.SelectedItem.ToString() + number.ToString(CultureInfo.InvariantCulture);
        }

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;


        private void InitializeComponent()
        {
            this.relationCombobox = new System.Windows.Forms.ComboBox();
            this.Value = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(230, 56);
            this.readonlyCheckbox.Location = new System.Drawing.Point(6, 60);
            this.visibleCheckbox.Location = new System.Drawing.Point(6, 37);
            this.seperatorPanel.Location = new System.Drawing.Point(0, 86);
            // 
            // relationCombobox
            // 
            this.relationCombobox.FormattingEnabled = true;
            this.relationCombobox.Items.AddRange(new object[] {
            ">=",
            ">",
            "=",
            "<",
            "<=",
            "<>"});
            this.relationCombobox.Location = new System.Drawing.Point(125, 6);
            this.relationCombobox.Name = "relationCombobox";
            this.relationCombobox.Size = new System.Drawing.Size(74, 21);
            this.relationCombobox.TabIndex = 10;
            // 
            // Value
            // 
            this.Value.Location = new System.Drawing.Point(205, 6);
            this.Value.Name = "Value";
            this.Value.Size = new System.Drawing.Size(100, 20);
            this.Value.TabIndex = 11;
            this.Value.TextChanged += new System.EventHandler(this.Value_TextChanged);
            // 
            // DecimalCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Value);
            this.Controls.Add(this.relationCombobox);
            this.Name = "DecimalCondition";
            this.Size = new System.Drawing.Size(332, 86);
            this.Controls.SetChildIndex(this.seperatorPanel, 0);
            this.Controls.SetChildIndex(this.visibleCheckbox, 0);
            this.Controls.SetChildIndex(this.readonlyCheckbox, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.fieldLabel, 0);
            this.Controls.SetChildIndex(this.relationCombobox, 0);
            this.Controls.SetChildIndex(this.Value, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private void Value_TextChanged(object sender, EventArgs e)
        {
            // This only clears the mark; a non-number is flagged again on the next GetWhereClause
            // call.
            if (Value.Text.Length > 0) Value.BackColor = System.Drawing.Color.Empty;

        }
    }
}
