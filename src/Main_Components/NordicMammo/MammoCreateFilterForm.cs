/*
 * Creates a saved mammo filter or edits one, made of a name, a description and a stack of
 * condition panels with one panel per data field. The default constructor creates the data window
 * named in system configuration and collects each bound control's field whose metadata type maps
 * to a .NET type. The Add button offers the fields not used yet and asks FilterConditionFactory
 * for a matching panel. addPanel and the removal handler keep mExistingFields and
 * mFilterFieldControls in step. Saving serializes every panel into one XML document, stored as
 * UTF-8 bytes in a MAMMO_SAVED_FILTERS row, and the editing constructor parses that XML back into
 * panels.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using System.Xml.Linq;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using System.Collections;
using System.Reflection;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.NordicMammo
{
    public partial class MammoCreateFilterForm : Form
    {
        /// <summary>
        /// Maps every selectable field to its mapped type, and the type picks the kind of panel;
        /// this stays null when the configured data window type does not resolve.
        /// </summary>
        private Dictionary<MammoFilterField, Type> mFilterFields;
        private List<MammoFilterField> mExistingFields;
        private Dictionary<MammoFilterField, FilterConditionPanel> mFilterFieldControls;
        private MammoSavedFilters.MAMMO_SAVED_FILTERSRow mEditedRow;
        public MammoSavedFilters.MAMMO_SAVED_FILTERSRow EditedRow { get { return mEditedRow; } }
        /// <summary>
        /// Caches metadata by table name alone, so each table is fetched and merged once for each
        /// form.
        /// </summary>
        private Dictionary<string, SiteTableDetails.MetaDataDataTable> tablesMetadata = new Dictionary<string, SiteTableDetails.MetaDataDataTable>();

        public MammoCreateFilterForm()
        {
            InitializeComponent();
            //Which data window to show? according to Mammo Filter Source DW from system configuration
            Type type = CachableDWContainer.GetDWType(((SystemConfiguration)GUIConfiguration.getInstance()).MammoFilterSourceDW);
            if (type != null)
            {
                Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw = Activator.CreateInstance(type) as Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow;
                mFilterFields = extractFilterFields(dw);
            }
            mExistingFields = new List<MammoFilterField>();
            mFilterFieldControls = new Dictionary<MammoFilterField, FilterConditionPanel>();
        }

        public MammoCreateFilterForm(MammoSavedFilters.MAMMO_SAVED_FILTERSRow editedRow)
            : this()
        {
            byte[] filterContents = editedRow.FILTER_CONTENTS;

            nameTextBox.Text = editedRow.MAMMO_FILTER_NAME;
            descriptionTextBox.Text = editedRow.DESCRIPTION;

            mEditedRow = editedRow;

            // Decodes as UTF-8 to match the encoding used when saving.
            string filterContentsString = Encoding.UTF8.GetString(filterContents);
            IEnumerable<FilterConditionPanel> panels = getPanelsFromContent(filterContentsString);

            foreach (var panel in panels)
            {
                // The factory may return null for a Panel element it cannot rebuild, and such
                // entries are dropped instead of added.
                if (panel == null)
                    continue;

                addPanel(panel);
            }
            // Widths are set once, after every panel is placed, so the scroll bar's visibility
            // reflects the whole stack.
            FixConditionPanelsWidth();
        }

        private static IEnumerable<FilterConditionPanel> getPanelsFromContent(string filterContentsString)
        {
            //filterContentsString is xml. we'll deserialize it and get back the contained panels
            var content = XDocument.Parse(filterContentsString);
            // Parse throws XmlException on malformed text before any panel exists, and the query
            // itself is lazy, so the factory calls run only while the caller enumerates.
            IEnumerable<FilterConditionPanel> panels = from panelElement in content.Descendants("Panel")
                                                       select FilterConditionFactory.GetFilterConditionPanel(panelElement, true);

            return panels;
        }

        /// <summary>
        /// gets the filter fields from the given data window.
        /// returns a dictionary containing a MammoFilterField object as its keys, and a Type object as its values.
        /// the type will help determine the corresponding UI of the MammoFilterField element in the DW
        /// </summary>
        private Dictionary<MammoFilterField, Type> extractFilterFields(Velneto.LandeTor.DataWindow.DataWindowBase.DataWindow dw)
        {
            Dictionary<MammoFilterField, Type> filterFields = new Dictionary<MammoFilterField, Type>();
            // get list of controls
            IList controlList = ControlHelper.GetControls((Control)dw);
            foreach (Control cNew in controlList)
            {
                // get the field properties of the control
                string datasetName = dw.fieldInfoProvider.GetDataSet(cNew);
                string datatable = dw.fieldInfoProvider.GetDataTable(cNew);
                string field = dw.fieldInfoProvider.GetField(cNew);

                // Skips a control when its dataset, table or field binding is missing.
                if (datasetName != string.Empty && datatable != string.Empty && field != string.Empty)
                {
                    //get type variable
                    Type t = getTypeVariable(datasetName, datatable, field);
                    if (t != null)
                    {
                        MammoFilterField mammoField = new MammoFilterField { DataField = field, DataSet = datasetName, DataTable = datatable };
                        // Dictionary.Add throws ArgumentException when an equal field is already
                        // present.
                        filterFields.Add(mammoField, t);
                    }
                }
            }
            return filterFields;
        }

        /// <summary>
        /// returns a type variable. What data type does the dataField belong to? returns null if undetermined
        /// </summary>
        private Type getTypeVariable(string dataSet, string dataTable, string dataField)
        {
            DataRow metaDataRow;

            //get meta data xml (from lookup table).
            //loads meta data xml by the RIS extensions (or if from plugin - current plugin).
            if (!tablesMetadata.ContainsKey(dataTable))
            {
                SiteTableDetails r2Data = RISDataStore.getInstance().getTableDetailsObj(dataTable);
                SiteTableDetails extData = (SiteTableDetails)RISDataStore.getInstance().getSiteTableDetailsObj(dataTable).Copy();
                r2Data.Merge(extData);
                tablesMetadata.Add(dataTable, r2Data.MetaData);
            }
            //find field data type
            SiteTableDetails.MetaDataDataTable metaData = tablesMetadata[dataTable];
            // The expression compares the metadata's column-name column with the field in quotes,
            // and First throws InvalidOperationException when no metadata row names the field.
            metaDataRow = metaData.Select(metaData.ColumnNameColumn.ColumnName + "='" + dataField + "'").First();
            string dataType = (string)metaDataRow[metaData.TypeColumn.ColumnName];

            // Only these four metadata types produce a type; any other type returns null, and
            // extractFilterFields then leaves that field out.
            switch (dataType)
            {
                case "NUMBER":
                    return typeof(decimal);
                case "VARCHAR2":
                    return typeof(string);
                case "DATE":
                    return typeof(DateTime);
                case "CHAR":
                    return typeof(Char);

                default:
                    return null;
            }
        }

        private void addNewFieldButton_Click(object sender, EventArgs e)
        {
            List<MammoFilterField> remainingFields = new List<MammoFilterField>();
            //this list of critria contains all the mammo filter fields, which we haven't yet converted into a panel
            foreach (MammoFilterField field in mFilterFields.Keys)
            {
                // Contains relies on MammoFilterField equality, so a field that already has a
                // panel is not offered again.
                if (!mExistingFields.Contains(field))
                {
                    remainingFields.Add(field);
                }
            }
            NewFieldForm fieldForm = new NewFieldForm(remainingFields);
            DialogResult dr = fieldForm.ShowDialog(); //modal dialog. user will choose a field to add
            if (dr == DialogResult.OK) //if the user clicked cancel - no reason to add anything
            {
                IEnumerable<MammoFilterField> chosenFilterFields = fieldForm.SelectedFields;
                foreach (MammoFilterField filterField in chosenFilterFields) //may contain only one element
                {
                    //get the type we need to check based on our mammoFilterFields dictionary object
                    Type t = mFilterFields[filterField];
                    //get the correct conditionPanel based on "t"
                    FilterConditionPanel panel = FilterConditionFactory.GetFilterConditionPanel(t, true, filterField);
                    if (panel == null)
                        throw new Exception("No panel has been designed for this field type!"); //panel shouldn't be null.
                    addPanel(panel);
                }
                FixConditionPanelsWidth();
            }
        }

        private void addPanel(FilterConditionPanel filterPanel)
        {
            MammoFilterField field = filterPanel.RelatedField;
            mExistingFields.Add(field);

            // Finds the lowest panel, because a panel becomes the new base whenever its Y is at
            // least basePos - 1. Example: with panels at Y 0 and 115, each 116 high, basePos ends
            // at 115 and the new panel goes to 115 + 116 - 1 = 230. With no panels the new one
            // goes to -1.
            int basePos = 0, basePanelSize = 0;
            foreach (Control basePanel in mFilterFieldControls.Values)
            {
                if (basePanel.Location.Y + 1 >= basePos)
                {
                    basePos = basePanel.Location.Y;
                    basePanelSize = basePanel.Height;
                }
            }
            // Subtracting one puts each panel's top row on the bottom row of the panel above it.
            filterPanel.Location = new Point(0, basePos + basePanelSize - 1);
            FiltersContainerPanel.Controls.Add(filterPanel);

            // Subscribing here lets a Remove click reach filterPanel_PanelRemoved, which does the
            // actual removal.
            filterPanel.PanelRemoved += filterPanel_PanelRemoved;
            mFilterFieldControls.Add(field, filterPanel);
        }

        private void FixConditionPanelsWidth()
        {
            // Subtracts the vertical scroll bar when it shows; for example, a container 332 wide
            // gives panels 332 minus the system scroll bar width.
            int width = FiltersContainerPanel.VerticalScroll.Visible ?
                FiltersContainerPanel.Width - SystemInformation.VerticalScrollBarWidth :
                FiltersContainerPanel.Width;

            // Set all the panels widths to the container panel width
            foreach (var filterPanel in mFilterFieldControls.Values)
                filterPanel.Width = width;
        }

        private void filterPanel_PanelRemoved(object sender, EventArgs e)
        {
            FilterConditionPanel senderPanel = sender as FilterConditionPanel;
            if (senderPanel == null)
                return;

            MammoFilterField field = senderPanel.RelatedField;
            int panelHeight = senderPanel.Height;
            // Height and position are read before removal because they are needed to shift the
            // panels below.
            int deletedPos = senderPanel.Location.Y;

            mExistingFields.Remove(field);
            mFilterFieldControls.Remove(field);
            FiltersContainerPanel.Controls.Remove(senderPanel);

            // Each panel below the removed one moves up by the removed panel's full height; for
            // example, removing the panel at 115 with height 116 moves a panel at 230 to 114.
            foreach (FilterConditionPanel filterPanel in mFilterFieldControls.Values)
            {
                if (filterPanel.Location.Y > deletedPos)
                {
                    filterPanel.Location = new Point(filterPanel.Location.X,
                        filterPanel.Location.Y - panelHeight);
                }
            }
            FixConditionPanelsWidth();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown modally closes it, and the caller gets Cancel.
            DialogResult = DialogResult.Cancel;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Checks run in this order and stop at the first failure, which leaves the dialog
            // open.
            if (nameTextBox.Text.Trim() == string.Empty)
            {
                MessageBoxCS.Show("You must provide a name for the filter", "Error", true);
                return;
            }
            if (descriptionTextBox.Text.Trim() == string.Empty)
            {
                MessageBoxCS.Show("You must provide a description for the filter", "Error", true);
                return;
            }
            if (mFilterFieldControls.Count == 0)
            {
                MessageBoxCS.Show("You can't create a filter which does not contain any field", "Error", true);
                return;
            }

            //save filter - set row name, description, and serialize panels
            MammoSavedFilters lookupTable = RISDataStore.getInstance().getLookupTable("MAMMOSAVEDFILTERS") as MammoSavedFilters;
            MammoSavedFilters.MAMMO_SAVED_FILTERSDataTable lookupMammoSavedFiltersTable = lookupTable.MAMMO_SAVED_FILTERS;
            if (lookupTable != null)
            {
                bool isNew = false;
                MammoSavedFilters.MAMMO_SAVED_FILTERSRow row = null;
                // Doubles single quotes in the name for the DataTable expression, so a'b becomes
                // 'a''b'.
                DataRow[] filters = lookupTable.MAMMO_SAVED_FILTERS.Select(lookupMammoSavedFiltersTable.MAMMO_FILTER_NAMEColumn.ColumnName + "='" + nameTextBox.Text.Replace("'", "''") + "'");
                if (filters.Count() > 0)
                {//update
                    // A new filter asks before overwriting one of the same name. A filter being
                    // edited overwrites its own row without asking.
                    if (mEditedRow == null || filters[0] != mEditedRow)
                    {
                        DialogResult dr = MessageBoxCS.Show("Filter with this name already exists. Do you want to overwrite it?", GUIIntercept.ApplyTranslation("Filter exists"), MessageBoxButtons.YesNo, true);
                        if (dr == System.Windows.Forms.DialogResult.No)
                            return;
                    }
                    // Reuses the existing row of that name and sets isNew to true here; only a row
                    // whose isNew stays false is added to the table further down.
                    row = filters[0] as MammoSavedFilters.MAMMO_SAVED_FILTERSRow;
                    isNew = true;
                }
                else //new
                {
                    // NewMAMMO_SAVED_FILTERSRow makes a detached row, which joins the table only
                    // when added further down.
                    row = lookupMammoSavedFiltersTable.NewMAMMO_SAVED_FILTERSRow();

                }
                // EditedRow now returns the row being saved, including when a new filter overwrote
                // an existing one.
                mEditedRow = row;

                // Both length limits come from the typed table's column MaxLength.
                if (nameTextBox.Text.Length > lookupTable.MAMMO_SAVED_FILTERS.MAMMO_FILTER_NAMEColumn.MaxLength)
                {
                    MessageBoxCS.Show(String.Format(GUIIntercept.ApplyTranslation("Filter name is too long! Maximum length is {0} characters."), lookupTable.MAMMO_SAVED_FILTERS.MAMMO_FILTER_NAMEColumn.MaxLength), GUIIntercept.ApplyTranslation("Error"), false);
                    return;
                }
                if (descriptionTextBox.Text.Length > lookupTable.MAMMO_SAVED_FILTERS.DESCRIPTIONColumn.MaxLength)
                {
                    MessageBoxCS.Show(String.Format(GUIIntercept.ApplyTranslation("Filter description is too long! Maximum length is {0} characters."), lookupTable.MAMMO_SAVED_FILTERS.DESCRIPTIONColumn.MaxLength), GUIIntercept.ApplyTranslation("Error"), false);
                    return;
                }
                row.MAMMO_FILTER_NAME = nameTextBox.Text;
                row.DESCRIPTION = descriptionTextBox.Text;

                // Builds a Filters element holding one Panel element per panel, which is the shape
                // getPanelsFromContent reads back through its Panel descendants.
                XDocument filterContents = new XDocument
                    (new XElement("Filters", //all the panels are under this
                            from panel in mFilterFieldControls.Values //serialize each one of them
                            select XElement.Parse(panel.SerializePanel())
                    )
                );

                row.FILTER_CONTENTS = Encoding.UTF8.GetBytes(filterContents.ToString());
                if (!isNew)
                {
                    lookupMammoSavedFiltersTable.AddMAMMO_SAVED_FILTERSRow(row);
                }
                try
                {

                    // Sends the whole lookup table through RISDataStore, not just this row.
                    RISDataStore.getInstance().updateLookupTable(lookupTable);
                }
                catch (Exception ex)
                {
                    MessageBoxCS.ShowException(ex);
                    // On failure, the row is taken out of the table and the dialog stays open
                    // without a DialogResult.
                    lookupMammoSavedFiltersTable.RemoveMAMMO_SAVED_FILTERSRow(row);
                    return;
                }
            }

            // Closes the dialog with OK after the update succeeds.
            DialogResult = DialogResult.OK;
        }
    }
}
