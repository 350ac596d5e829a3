/*
 * Builds a text-match filter row: the user picks a relation and types a value, which become a
 * quoted SQL condition on the row's field. The row's state is saved as Relation and Value
 * elements, and the second constructor restores it by matching the relation's display name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class CharCondition : FilterConditionPanel
    {
        private ComboBox relationCombobox;
        private TextBox Value;
        /// <summary>
        /// Each format takes the table, the field and the escaped value. The Not form also keeps
        /// rows where the field is NULL, since SQL inequality alone skips them.
        /// </summary>
        Relation[] mRelations = new Relation[] { 
            new Relation("Equals to", "{0}.{1} = '{2}'"),
            new Relation("Not", "({0}.{1} != '{2}' OR {0}.{1} IS NULL)")
        };

        public CharCondition(bool displaySetupOptions, MammoFilterField field)
            : base(displaySetupOptions, field)
        {
            InitializeComponent();            
            // Hiding the setup options trims 52 pixels, so the separator is moved to the new
            // bottom edge.
            if (!displaySetupOptions) this.Height -= 52;
            seperatorPanel.Location = new Point(0, this.Height - 1);
        }

        public CharCondition(Dictionary<string, string> initializationProperties, bool displaySetupOptions)
            : base(initializationProperties, displaySetupOptions)
        {
            InitializeComponent();
            if (!displaySetupOptions) this.Height -= 52;
            seperatorPanel.Location = new Point(0, this.Height - 1);
            // Both the Relation and Value keys must be present or the indexer throws. An unknown
            // relation name leaves nothing selected, so GetWhereClause then returns empty.
            var op = relationCombobox.Items.Cast<Relation>().Where(r => r.DisplayName == initializationProperties["Relation"]);
            if (op.Count() > 0) relationCombobox.SelectedItem = op.First();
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
            Relation selectedRelation = relationCombobox.SelectedItem as Relation;
            if (selectedRelation == null)
            {
                return string.Empty;
            }
            // Single quotes are doubled so the value stays one literal: O'Neil with Equals to
            // gives T.F = 'O''Neil'.
            string escapedValue = (Value.Text ?? string.Empty).Replace("'", "''");
            return string.Format(selectedRelation.RelationFormat, RelatedField.DataTable, RelatedField.DataField, escapedValue);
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
            this.relationCombobox.Items.AddRange(mRelations);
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
    }
}
