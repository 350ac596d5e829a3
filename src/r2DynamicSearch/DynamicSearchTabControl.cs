/*
 * Edits search criteria in a grid of field, operator and value rows and turns them to XML and
 * back. LoadControl must run first: it picks the searched table, fills the field choices and
 * clears the grid. Until it runs, the field list is empty, so loading a definition drops every
 * criterion, and FieldType falls back to FilterField.GetType. SerializeTab writes what the grid
 * holds. LoadFilterFieldsValuesFromXML reads it back against the current field and operator lists
 * and records what it dropped in ChangesNotification. Cell validation checks typed values against
 * each field's column type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using r2DynamicSearch.Filters;

namespace r2DynamicSearch
{
    /// <summary>
    /// The query part of a dynamic worklist search: a tab of criteria rows (field, operator, value)
    /// over the columns of the searched table (the site worklist unless another is given). The
    /// criteria are kept as XML (<see cref="SerializeTab"/>), which the server turns into the
    /// worklist's filter.
    /// </summary>
    public class DynamicSearchTabControl : UserControl
    {
        /// <summary>
        /// Both element names are used for writing and reading, so changing either makes stored
        /// definitions load with no criteria.
        /// </summary>
        public const string ROOT_ELEMENT = "DynamicSearch";
        public const string CRITERION_ELEMENT = "Criterion";

        /// <summary>The operators a criterion can use, as they are stored.</summary>
        public static readonly string[] Operators = { "=", "<>", "<", ">", "<=", ">=", "LIKE", "IS NULL", "IS NOT NULL" };

        private TabControl tabSearch;
        private TabPage tabCriteria;
        private DataGridView dgvCriteria;
        private DataGridViewComboBoxColumn colField;
        private DataGridViewComboBoxColumn colOperator;
        private DataGridViewTextBoxColumn colValue;

        private string mSearchName = ROOT_ELEMENT;
        private string mTableName = "SITE_WORKLIST";
        private DataTable mSearchedTable;
        private string mChangesNotification = string.Empty;

        public DynamicSearchTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text describing what was dropped from the last definition loaded (fields that the
        /// searched table no longer has, unknown operators); empty when it loaded unchanged.
        /// </summary>
        public string ChangesNotification
        {
            get { return mChangesNotification; }
        }

        /// <summary>
        /// Prepares the control for a search: its name, and the table whose columns can be
        /// searched (a table of <paramref name="aSearchedDataSet"/>; the site worklist when null).
        /// </summary>
        public void LoadControl(string aSearchName, DataSet aSearchedDataSet, string aTableName, bool aExpanded)
        {
            // An empty name or table name falls back to the defaults, and a null data set falls
            // back to a new WorklistTable.
            mSearchName = string.IsNullOrEmpty(aSearchName) ? ROOT_ELEMENT : aSearchName;
            mTableName = string.IsNullOrEmpty(aTableName) ? "SITE_WORKLIST" : aTableName;
            DataSet searched = aSearchedDataSet ?? new WorklistTable();
            // An unknown table name falls back to the first table; for example, "ORDERS" missing
            // from the set picks Tables[0], and a set with no tables throws here.
            mSearchedTable = searched.Tables.Contains(mTableName) ? searched.Tables[mTableName] : searched.Tables[0];
            // Overwritten so the Table attribute that SerializeTab writes names the table that is
            // actually searched.
            mTableName = mSearchedTable.TableName;

            colField.Items.Clear();
            // Field choices are the searched table's column names, sorted by name.
            foreach (DataColumn column in mSearchedTable.Columns.Cast<DataColumn>().OrderBy(c => c.ColumnName))
            {
                colField.Items.Add(column.ColumnName);
            }
            tabCriteria.Text = GUIIntercept.ApplyTranslation("Search Criteria");
            // Reloading the control also discards any criteria and the last change notice.
            Clear();
            Expanded(aExpanded);
        }

        /// <summary>Removes every criterion.</summary>
        public void Clear()
        {
            dgvCriteria.Rows.Clear();
            mChangesNotification = string.Empty;
        }

        /// <summary>Shows the criteria (true) or folds the control to its tab headers (false).</summary>
        public void Expanded(bool aExpanded)
        {
            // Only hides the grid; the criteria rows are kept and still serialize.
            dgvCriteria.Visible = aExpanded;
        }

        /// <summary>The criteria as XML: a DynamicSearch element with one Criterion element a row.</summary>
        public string SerializeTab()
        {
            // Commits the cell being edited, so a value that is still being typed is included in
            // the XML.
            dgvCriteria.EndEdit();
            StringBuilder text = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true };
            using (XmlWriter writer = XmlWriter.Create(text, settings))
            {
                writer.WriteStartElement(ROOT_ELEMENT);
                writer.WriteAttributeString("Name", mSearchName);
                writer.WriteAttributeString("Table", mTableName);
                foreach (DataGridViewRow row in dgvCriteria.Rows)
                {
                    // Skips the grid's new-row placeholder and rows with no field chosen.
                    if (row.IsNewRow || row.Cells[colField.Index].Value == null)
                    {
                        continue;
                    }
                    string field = row.Cells[colField.Index].Value.ToString();
                    writer.WriteStartElement(CRITERION_ELEMENT);
                    writer.WriteAttributeString("Field", field);
                    writer.WriteAttributeString("Type", FieldType(field));
                    // A row with no operator is written with "=", and one with no value is written
                    // with an empty Value.
                    writer.WriteAttributeString("Operator", Convert.ToString(row.Cells[colOperator.Index].Value ?? "="));
                    writer.WriteAttributeString("Value", Convert.ToString(row.Cells[colValue.Index].Value ?? string.Empty));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            return text.ToString();
        }

        /// <summary>
        /// Fills the criteria from a definition written by <see cref="SerializeTab"/>. Criteria on
        /// fields the searched table no longer has, or with an unknown operator, are left out and
        /// told in <see cref="ChangesNotification"/>.
        /// </summary>
        public void LoadFilterFieldsValuesFromXML(string aXml, bool aIsPersonalSearch)
        {
            // Clears first, so nothing from an earlier definition survives, and empty XML leaves
            // an empty grid with an empty notice.
            Clear();
            // A loaded definition shows its criteria.
            Expanded(true);
            if (string.IsNullOrEmpty(aXml))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            // XML that is not well formed throws from LoadXml and leaves the grid empty.
            document.LoadXml(aXml);
            StringBuilder changes = new StringBuilder();
            // Criterion elements are found at any depth, and the root's Name and Table attributes
            // are not read, so criteria are checked only against the fields now loaded.
            foreach (XmlElement criterion in document.DocumentElement.GetElementsByTagName(CRITERION_ELEMENT))
            {
                string field = criterion.GetAttribute("Field");
                string op = criterion.GetAttribute("Operator");
                // The field is checked before the operator, so a criterion that fails both reports
                // only the missing field.
                if (!colField.Items.Contains(field))
                {
                    changes.AppendLine(string.Format(GUIIntercept.ApplyTranslation("The search field {0} is no longer available and was removed from the search."), field));
                    continue;
                }
                if (!Operators.Contains(op))
                {
                    changes.AppendLine(string.Format(GUIIntercept.ApplyTranslation("The condition '{0}' of the search field {1} is not supported and was removed from the search."), op, field));
                    continue;
                }
                // The stored Type attribute is ignored, and the value is restored as its stored
                // text.
                dgvCriteria.Rows.Add(field, op, criterion.GetAttribute("Value"));
            }
            mChangesNotification = changes.ToString();
        }

        /// <summary>
        /// Returns the column's .NET type name, such as "Int32" or "DateTime", when the searched
        /// table has the field.
        /// </summary>
        private string FieldType(string aField)
        {
            if (mSearchedTable != null && mSearchedTable.Columns.Contains(aField))
            {
                return mSearchedTable.Columns[aField].DataType.Name;
            }
            return FilterField.GetType(mTableName, aField);
        }

        private void dgvCriteria_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // Clears the row's error on every validation, so a corrected value removes the
            // message.
            dgvCriteria.Rows[e.RowIndex].ErrorText = string.Empty;
            if (e.ColumnIndex != colValue.Index || dgvCriteria.Rows[e.RowIndex].IsNewRow)
            {
                return;
            }
            object field = dgvCriteria.Rows[e.RowIndex].Cells[colField.Index].Value;
            object op = dgvCriteria.Rows[e.RowIndex].Cells[colOperator.Index].Value;
            string value = Convert.ToString(e.FormattedValue);
            // No check when there is no field, the value is empty, the operator is LIKE, or the
            // value starts with ":"; those values are accepted as typed.
            if (field == null || string.IsNullOrEmpty(value) || "LIKE".Equals(op) || value.StartsWith(":"))
            {
                return;
            }
            string type = FieldType(field.ToString());
            bool valid = true;
            // All four numeric types are parsed as decimal in the current culture, with group
            // separators allowed; other types accept any text.
            if (type == "Decimal" || type == "Int32" || type == "Int64" || type == "Double")
            {
                decimal number;
                valid = decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out number);
            }
            else if (type == "DateTime")
            {
                DateTime date;
                valid = DateTime.TryParse(value, CultureInfo.CurrentCulture, DateTimeStyles.None, out date);
            }
            if (!valid)
            {
                dgvCriteria.Rows[e.RowIndex].ErrorText = string.Format(GUIIntercept.ApplyTranslation("{0} is not a valid value for {1}"), value, field);
                // Cancelling keeps the user in the cell until the value parses or is cleared.
                e.Cancel = true;
            }
        }

        private void dgvCriteria_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            // New rows start with "=", the same operator SerializeTab writes when none is set.
            e.Row.Cells[colOperator.Index].Value = "=";
        }

        /// <summary>
        /// Builds the tab, the grid and its three columns; the operator list is filled from
        /// Operators, and fill weights 40/20/40 split the width as field, condition, value.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabSearch = new TabControl();
            this.tabCriteria = new TabPage();
            this.dgvCriteria = new DataGridView();
            this.colField = new DataGridViewComboBoxColumn();
            this.colOperator = new DataGridViewComboBoxColumn();
            this.colValue = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCriteria)).BeginInit();
            this.tabSearch.SuspendLayout();
            this.tabCriteria.SuspendLayout();
            this.SuspendLayout();

            this.colField.Name = "colField";
            this.colField.HeaderText = GUIIntercept.ApplyTranslation("Field");
            this.colField.FillWeight = 40;
            this.colOperator.Name = "colOperator";
            this.colOperator.HeaderText = GUIIntercept.ApplyTranslation("Condition");
            this.colOperator.FillWeight = 20;
            this.colOperator.Items.AddRange(Operators);
            this.colValue.Name = "colValue";
            this.colValue.HeaderText = GUIIntercept.ApplyTranslation("Value");
            this.colValue.FillWeight = 40;

            this.dgvCriteria.Name = "dgvCriteria";
            this.dgvCriteria.Dock = DockStyle.Fill;
            this.dgvCriteria.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvCriteria.RowHeadersWidth = 24;
            this.dgvCriteria.Columns.AddRange(new DataGridViewColumn[] { this.colField, this.colOperator, this.colValue });
            this.dgvCriteria.CellValidating += new DataGridViewCellValidatingEventHandler(this.dgvCriteria_CellValidating);
            this.dgvCriteria.DefaultValuesNeeded += new DataGridViewRowEventHandler(this.dgvCriteria_DefaultValuesNeeded);

            this.tabCriteria.Name = "tabCriteria";
            this.tabCriteria.Text = "Search Criteria";
            this.tabCriteria.Controls.Add(this.dgvCriteria);

            this.tabSearch.Name = "tabSearch";
            this.tabSearch.Dock = DockStyle.Fill;
            this.tabSearch.Controls.Add(this.tabCriteria);

            this.Controls.Add(this.tabSearch);
            this.Name = "DynamicSearchTabControl";
            this.Size = new Size(600, 300);
            ((System.ComponentModel.ISupportInitialize)(this.dgvCriteria)).EndInit();
            this.tabCriteria.ResumeLayout(false);
            this.tabSearch.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
