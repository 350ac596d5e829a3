/*
 * Builds a date filter row that compares the field against one or two dates. Each date comes
 * either from a fixed picker or from a relative-date panel, chosen by its Relative checkbox. Each
 * constructor adds the relation list after InitializeComponent, and choosing a relation enables
 * the second-date panel only when its format uses a second date. Settings are saved as seven
 * elements and restored in LoadInitializationValues. Its assignments fire the same change handlers
 * as user edits, so visibility and the second panel follow the loaded values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public class DateCondition : FilterConditionPanel
    {
        private DateTimePicker dateTimePicker1;
        private Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox relationCombobox;
        private RelativeDatePanel relativeDatePanel1;
        private CheckBox relativeDate1;
        private CheckBox relativeDate2;
        private RelativeDatePanel relativeDatePanel2;
        private DateTimePicker dateTimePicker2;
        private Panel secondDatePanel;

        public DateCondition(bool displaySetupOptions, MammoFilterField field)
            : base(displaySetupOptions, field)
        {
            InitializeComponent();
            ((ComboBox)relationCombobox).Items.AddRange(mRelations);
            if (!displaySetupOptions) this.Height -= 52;
            seperatorPanel.Location = new Point(0, this.Height - 1);
        }

        public DateCondition(Dictionary<string, string> initializationProperties, bool displaySetupOptions)
            : base(initializationProperties, displaySetupOptions)
        {
            InitializeComponent();

            ((ComboBox)relationCombobox).Items.AddRange(mRelations);

            if (!displaySetupOptions) this.Height -= 52;
            seperatorPanel.Location = new Point(0, this.Height - 1);

            LoadInitializationValues(initializationProperties);
        }

        void LoadInitializationValues(Dictionary<string, string> initializationProperties)
        {
            // The Relation and Value keys are required. The display name written by
            // SerializePanelElements selects the matching relation, and a date that fails to parse
            // leaves the picker's current value.
            IEnumerable<Relation> r = ((ComboBox)relationCombobox).Items.Cast<Relation>().Where(r2 => r2.DisplayName == initializationProperties["Relation"]);
            if (r.Count() > 0) ((ComboBox)relationCombobox).SelectedItem = r.First();

            DateTime temp;
            if (DateTime.TryParse(initializationProperties["Value"], out temp))
            {
                dateTimePicker1.Value = temp;
            }

            // Without Value2, the second date and both relative settings keep their designer
            // defaults. With it, all four relative keys must exist, and the checkbox values must
            // be True or False as bool.ToString writes them.
            if (initializationProperties.ContainsKey("Value2"))
            {
                DateTime temp2;
                if (DateTime.TryParse(initializationProperties["Value2"], out temp2))
                {
                    dateTimePicker2.Value = temp2;
                }

                relativeDate1.Checked = Boolean.Parse(initializationProperties["RelativeCheckbox"]);
                relativeDate2.Checked = Boolean.Parse(initializationProperties["RelativeCheckbox2"]);
                relativeDatePanel1.Deserialize(initializationProperties["RelativePanel"]);
                relativeDatePanel2.Deserialize(initializationProperties["RelativePanel2"]);
            }
        }

        protected override IEnumerable<XElement> SerializePanelElements()
        {
            return new List<XElement>(){
                new XElement("Relation", ((ComboBox)relationCombobox).SelectedItem == null ? string.Empty : ((ComboBox)relationCombobox).SelectedItem.ToString()),
                new XElement("Value", dateTimePicker1.Value.ToString()),
                new XElement("Value2", dateTimePicker2.Value.ToString()),
                new XElement("RelativeCheckbox", relativeDate1.Checked.ToString()),
                new XElement("RelativeCheckbox2", relativeDate2.Checked.ToString()),
                new XElement("RelativePanel", relativeDatePanel1.Serialize()),
                new XElement("RelativePanel2", relativeDatePanel2.Serialize()),
            };
        }

        const string DB_DATE_FORMAT = "dd/mm/yyyy";
        /// <summary>
        /// The client format uses MM because .NET reads mm as minutes. Only day, month and year are
        /// sent, so the time of day is dropped.
        /// </summary>
        const string CLIENT_DATE_FORMAT = "dd/MM/yyyy";

        public override string GetWhereClause()
        {
            Relation selectedRelation = ((ComboBox)relationCombobox).SelectedItem as Relation;
            if (selectedRelation == null) return string.Empty;

            // A checked Relative box swaps in its panel's computed date for the picker value.
            DateTime val1 = relativeDate1.Checked ? relativeDatePanel1.Date : dateTimePicker1.Value;
            DateTime val2 = relativeDate2.Checked ? relativeDatePanel2.Date : dateTimePicker2.Value;

            string stringVal1 = string.Format(@"TO_DATE('{0}','{1}')", val1.ToString(CLIENT_DATE_FORMAT), DB_DATE_FORMAT);
            string stringVal2 = string.Format(@"TO_DATE('{0}','{1}')", val2.ToString(CLIENT_DATE_FORMAT), DB_DATE_FORMAT);
            // Both dates are always formatted. Single-date relations ignore the extra argument,
            // and Between uses it as the upper bound, giving T.F >= TO_DATE(...) AND T.F
            // <=TO_DATE(...).
            return string.Format(selectedRelation.RelationFormat, RelatedField.DataTable, RelatedField.DataField, stringVal1, stringVal2);
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The relative panel and the picker sit at nearly the same spot, so only one is shown.
            relativeDatePanel1.Visible = relativeDate1.Checked;
            dateTimePicker1.Visible = !relativeDate1.Checked;
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            // Inside the second-date panel, the relative panel and the picker share the origin;
            // only the relative panel's visibility is switched here.
            relativeDatePanel2.Visible = relativeDate2.Checked;
        }

        Relation[] mRelations = new Relation[] { 
            new Relation("Later Than", "{0}.{1} > {2}"), 
            new Relation("Later or Equals To", "{0}.{1} >= {2}"),
            new Relation("Equals To", "{0}.{1} = {2}"),
            new Relation("Earlier Than", "{0}.{1} < {2}"), 
            new Relation("Earlier or Equals To", "{0}.{1} <= {2}"),
            new Relation("Between (including)", "{0}.{1} >= {2} AND {0}.{1} <={3}")
        };

        private void relationCombobox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Relation selectedRelation = ((ComboBox)relationCombobox).SelectedItem as Relation;
            // Only Between (including) contains {3}, so the second date is editable just for that
            // relation.
            secondDatePanel.Enabled = selectedRelation.RelationFormat.Contains("{3}");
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
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.relativeDatePanel1 = new RelativeDatePanel();
            this.relativeDate1 = new System.Windows.Forms.CheckBox();
            this.relativeDate2 = new System.Windows.Forms.CheckBox();
            this.relativeDatePanel2 = new RelativeDatePanel();
            this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
            this.secondDatePanel = new System.Windows.Forms.Panel();
            this.relationCombobox = new Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Combobox();
            this.secondDatePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnRemove
            // 
            this.btnRemove.Location = new System.Drawing.Point(230, 117);
            this.readonlyCheckbox.Location = new System.Drawing.Point(6, 124);
            this.visibleCheckbox.Location = new System.Drawing.Point(6, 101);
            this.seperatorPanel.Location = new System.Drawing.Point(0, 147);
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Location = new System.Drawing.Point(6, 37);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(227, 20);
            this.dateTimePicker1.TabIndex = 10;
            this.dateTimePicker1.Value = new System.DateTime(2014, 8, 14, 17, 17, 3, 0);
            // 
            // relationCombobox
            // 
            this.relationCombobox.AllowDefaultsToAddInactiveItems = true;
            this.relationCombobox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.relationCombobox.FormattingEnabled = true;
            this.relationCombobox.Location = new System.Drawing.Point(178, 9);
            this.relationCombobox.Name = "relationCombobox";
            this.relationCombobox.Size = new System.Drawing.Size(127, 21);
            this.relationCombobox.TabIndex = 11;
            this.relationCombobox.SelectedIndexChanged += new System.EventHandler(this.relationCombobox_SelectedIndexChanged);
            // 
            // relativeDatePanel1
            // 
            this.relativeDatePanel1.Location = new System.Drawing.Point(6, 35);
            this.relativeDatePanel1.Name = "relativeDatePanel1";
            this.relativeDatePanel1.Size = new System.Drawing.Size(227, 21);
            this.relativeDatePanel1.TabIndex = 12;
            this.relativeDatePanel1.Visible = false;
            // 
            // relativeDate1
            // 
            this.relativeDate1.AutoSize = true;
            this.relativeDate1.Location = new System.Drawing.Point(239, 39);
            this.relativeDate1.Name = "relativeDate1";
            this.relativeDate1.Size = new System.Drawing.Size(65, 17);
            this.relativeDate1.TabIndex = 13;
            this.relativeDate1.Text = "Relative";
            this.relativeDate1.UseVisualStyleBackColor = true;
            this.relativeDate1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // 
            // relativeDate2
            // 
            this.relativeDate2.AutoSize = true;
            this.relativeDate2.Location = new System.Drawing.Point(233, 2);
            this.relativeDate2.Name = "relativeDate2";
            this.relativeDate2.Size = new System.Drawing.Size(65, 17);
            this.relativeDate2.TabIndex = 16;
            this.relativeDate2.Text = "Relative";
            this.relativeDate2.UseVisualStyleBackColor = true;
            this.relativeDate2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // 
            // relativeDatePanel2
            // 
            this.relativeDatePanel2.Location = new System.Drawing.Point(0, 0);
            this.relativeDatePanel2.Name = "relativeDatePanel2";
            this.relativeDatePanel2.Size = new System.Drawing.Size(227, 21);
            this.relativeDatePanel2.TabIndex = 15;
            this.relativeDatePanel2.Visible = false;
            // 
            // dateTimePicker2
            // 
            this.dateTimePicker2.Location = new System.Drawing.Point(0, 0);
            this.dateTimePicker2.Name = "dateTimePicker2";
            this.dateTimePicker2.Size = new System.Drawing.Size(227, 20);
            this.dateTimePicker2.TabIndex = 14;
            this.dateTimePicker2.Value = new System.DateTime(2014, 8, 14, 17, 17, 3, 0);
            // 
            // secondDatePanel
            // 
            this.secondDatePanel.Controls.Add(this.relativeDatePanel2);
            this.secondDatePanel.Controls.Add(this.relativeDate2);
            this.secondDatePanel.Controls.Add(this.dateTimePicker2);
            this.secondDatePanel.Enabled = false;
            this.secondDatePanel.Location = new System.Drawing.Point(6, 62);
            this.secondDatePanel.Name = "secondDatePanel";
            this.secondDatePanel.Size = new System.Drawing.Size(299, 22);
            this.secondDatePanel.TabIndex = 17;
            // 
            // DateCondition
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.secondDatePanel);
            this.Controls.Add(this.relativeDate1);
            this.Controls.Add(this.relationCombobox);
            this.Controls.Add(this.relativeDatePanel1);
            this.Controls.Add(this.dateTimePicker1);
            this.Name = "DateCondition";
            this.Size = new System.Drawing.Size(332, 147);
            this.Controls.SetChildIndex(this.seperatorPanel, 0);
            this.Controls.SetChildIndex(this.visibleCheckbox, 0);
            this.Controls.SetChildIndex(this.readonlyCheckbox, 0);
            this.Controls.SetChildIndex(this.btnRemove, 0);
            this.Controls.SetChildIndex(this.fieldLabel, 0);
            this.Controls.SetChildIndex(this.dateTimePicker1, 0);
            this.Controls.SetChildIndex(this.relativeDatePanel1, 0);
            this.Controls.SetChildIndex(this.relationCombobox, 0);
            this.Controls.SetChildIndex(this.relativeDate1, 0);
            this.Controls.SetChildIndex(this.secondDatePanel, 0);
            this.secondDatePanel.ResumeLayout(false);
            this.secondDatePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
