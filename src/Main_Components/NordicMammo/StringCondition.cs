/*
 * Provides a WinForms filter panel where the user picks a text relation and types a value, and
 * turns that pair into a SQL WHERE fragment on the panel's field. Both constructors build the
 * controls and shrink the panel by 52 pixels when setup options are hidden. The dictionary
 * constructor also selects a relation by display name and restores the value text.
 * SerializePanelElements writes the relation and value out as elements. GetWhereClause fills the
 * chosen relation's pattern with the field's table, column and upper-cased value.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class StringCondition : FilterConditionPanel
    {

        /// <summary>
        /// Each format takes the table as {0}, the column as {1} and the value as {2}; e.g.
        /// Contains on table T, column NAME with value "o'neil" gives UPPER(T.NAME) LIKE
        /// '%O''NEIL%'.
        /// </summary>
        private Relation[] mRelations = new Relation[]
        {
            new Relation("Starts With", "UPPER({0}.{1}) LIKE '{2}%'"), 
            new Relation("Contains", "UPPER({0}.{1}) LIKE '%{2}%'"), 
            new Relation("Equals to", "UPPER({0}.{1}) LIKE '{2}'")
        };

        private IContainer components = null;

        public StringCondition(bool displaySetupOptions, MammoFilterField field)
            : base(displaySetupOptions, field)
        {
            InitializeComponent();
            if (!displaySetupOptions)
            {
                Height -= 52;
            }
            // Re-anchors the separator to the bottom edge after any height change.
            seperatorPanel.Location = new System.Drawing.Point(0, (Height - 1));
        }

        public StringCondition(Dictionary<string, string> initializationProperties, bool displaySetupOptions)
            : base(initializationProperties, displaySetupOptions)
        {

            InitializeComponent();

            if (!displaySetupOptions) Height -= 52;
            seperatorPanel.Location = new System.Drawing.Point(0, (Height - 1));
            var matching = from r in relationCombobox.Items.Cast<Relation>()
                           where r.DisplayName == initializationProperties["Relation"]
                           select r;

            // When no relation has the stored display name, the selection is left unchanged.
            if (matching.Count() > 0)
                relationCombobox.SelectedItem = matching.First();
            Value.Text = initializationProperties["Value"];

        }

        protected override IEnumerable<XElement> SerializePanelElements()
        {

            return new List<XElement>()
            {

                  new XElement("Relation",(this.relationCombobox.SelectedItem==null)?string.Empty:this.relationCombobox.SelectedItem.ToString())
                , new XElement("Value",Value.Text.ToString())
            };

        }


        public override string GetWhereClause()
        {
            var relation = relationCombobox.SelectedItem as Relation;
            // With no relation chosen, this panel adds no condition.
            if (relation == null)
                return string.Empty;
            else if (Value.Text == string.Empty && relation.DisplayName != "Equals to")
            {
                // An empty value is accepted only for Equals to, which yields LIKE ''; for other
                // relations the box is highlighted as required and no clause is produced.
                Value.BackColor = StyleManager.RequiredBackColor;
                return string.Empty;
            }
            else
                return string.Format(relation.RelationFormat, RelatedField.DataTable, RelatedField.DataField, Value.Text.ToUpper().Replace("'", "''"));
        }

        private Combobox relationCombobox;
        private TextBox Value;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.relationCombobox = new Combobox();
            this.Value = new TextBox();
            this.SuspendLayout();
            // 
            // relationCombobox
            // 
            this.relationCombobox.AllowDefaultsToAddInactiveItems = true;
            this.relationCombobox.FlatStyle = FlatStyle.Flat;
            this.relationCombobox.FormattingEnabled = true;
            this.relationCombobox.Items.AddRange(this.mRelations);
            this.relationCombobox.Location = new System.Drawing.Point(178, 6);
            this.relationCombobox.Name = "relationCombobox";
            this.relationCombobox.Size = new System.Drawing.Size(127, 21);
            this.relationCombobox.TabIndex = 1;
            // 
            // Value
            // 
            this.Value.Location = new System.Drawing.Point(3, 34);
            this.Value.Name = "Value";
            this.Value.Size = new System.Drawing.Size(301, 20);
            this.Value.TabIndex = 2;
            this.Value.TextChanged += new EventHandler(Value_TextChanged); 
            // 
            // StringCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.Value);
            this.Controls.Add(this.relationCombobox);
            this.Name = "StringCondition";
            this.Size = new System.Drawing.Size(332, 114);
            this.Controls.SetChildIndex(this.visibleCheckbox, 0);
            this.Controls.SetChildIndex(this.readonlyCheckbox, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.fieldLabel, 0);
            this.Controls.SetChildIndex(this.relationCombobox, 0);
            this.Controls.SetChildIndex(this.Value, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void Value_TextChanged(object sender, EventArgs e)
        {
            // Clears the required highlight set by GetWhereClause once text is typed; clearing the
            // text again does not restore the highlight.
            if (Value.Text.Length > 0)
                Value.BackColor = System.Drawing.Color.Empty;
        }

    }
}
