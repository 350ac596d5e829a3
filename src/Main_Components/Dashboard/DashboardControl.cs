/*
 * Runs the dashboard's master filter bar. It fills mMasterFilter with default organization,
 * patient class, date and grid size values, listens to the filter controls, and forwards a
 * WidgetFilterData to the tile panel so the tiles refresh. mMasterFilter is the shared state. Each
 * handler compares the new selection with it and forwards only real changes. The constructor must
 * create dashboardTilePanel1 before calling InitMasterFilter, because the size spinners'
 * ValueChanged handler calls into that panel. BuildXML and LoadXML serialize the filters and the
 * tiles together, and export and import store that XML compressed in .dTab files.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Linq;
using Infragistics.Win;
using Infragistics.Win.Peek;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Lib.util;
using Velneto.LandeTor.Lib.Dashboard;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Dashboard.Filters;
using Velneto.LandeTor.r2Dashboard.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Utils;
using r2lib;


namespace Velneto.LandeTor.UI.Main_Components.Dashboard
{
    public partial class DashboardControl : UserControl
    {
        #region private methods

        #region brand new data loading and refreshing logic

        /// <summary>
        /// Takes the widget-to-location map and passes it unchanged to the DashboardTilePanel it
        /// creates, which fills ultraPanel2.
        /// </summary>
        public DashboardControl(Dictionary<string, string> WidgetsAndLocations)
        {
            InitializeComponent();

            // When DesignTime.Check is true, construction stops after the designer layout. The
            // tile panel, translations and filter defaults are then never set up, and
            // dashboardTilePanel1 stays null.
            if (DesignTime.Check)
            {
                return;
            }

            (ultraPeekPopup1).Content = instructionsContent;
            (ultraPeekPopup1).Caption = GUIIntercept.ApplyTranslation("Chart Controls");
            ultraPeekPopup1.StyleSetName = "Default";
            ultraPeekPopup1.CaptionAppearance.FontData.SizeInPoints = 13f;
            ultraPeekPopup1.InitialDelay = 500;
            ultraPeekPopup1.AutoHideDelay = 500;
            toolTip1.SetToolTip(this.btnExport, GUIIntercept.ApplyTranslation("Export the current dashboard tab to file"));
            toolTip1.SetToolTip(this.btnImport, GUIIntercept.ApplyTranslation("Import a dashboard tab from a file"));

            // Create the panel for storing tiles
            dashboardTilePanel1 = new DashboardTilePanel(WidgetsAndLocations);
            // The tile panel is created and attached here, before InitMasterFilter runs. Setting
            // numHeight and numWidth there fires numeric_ValueChanged, which calls
            // dashboardTilePanel1.SetNewProportions.
            ultraPanel2.ClientArea.Controls.Add(dashboardTilePanel1);
            dashboardTilePanel1.Dock = DockStyle.Fill;
            dashboardTilePanel1.Location = new Point(0, 0);
            dashboardTilePanel1.Name = "dashboardTilePanel1";
            dashboardTilePanel1.Size = new Size(1210, 492);
            dashboardTilePanel1.TabIndex = 0;

            // Events
            EventHelper.RegisterEvent(dashboardTilePanel1, "OnTileStateChanged", new DashboardTilePanel.TileStateChanged(this.DashboardTilePanel1_OnTileStateChanged));

            ugbOrgStr.Text = GUIIntercept.ApplyTranslation("Organization Structure");
            ugbDate.Text = GUIIntercept.ApplyTranslation("Date");
            ugbPatientClass.Text = GUIIntercept.ApplyTranslation("Patient Class");
            ugbDashboardSize.Text = GUIIntercept.ApplyTranslation("Dashboard Size");
            label1.Text = GUIIntercept.ApplyTranslation(label1.Text);
            label2.Text = GUIIntercept.ApplyTranslation(label2.Text);
            // These readonly message fields can only be reassigned inside the constructor, so they
            // are translated here once. The import handler then uses the translated text.
            mIncorrectFileMsg = GUIIntercept.ApplyTranslation(mIncorrectFileMsg);
            mIncorrectFileTitle = GUIIntercept.ApplyTranslation(mIncorrectFileTitle);
            mErrorImportMsg = GUIIntercept.ApplyTranslation(mErrorImportMsg);

            // Translates the dock pane caption that the designer set on the single pane in the
            // single dock area.
            ultraDockManager1.DockAreas[0].Panes[0].Text = GUIIntercept.ApplyTranslation(ultraDockManager1.DockAreas[0].Panes[0].Text);

            InitMasterFilter();
            // The date handler is subscribed only after InitMasterFilter. So the default date
            // written there is stored directly in mMasterFilter.Date and does not pass through
            // DateFilter1_OnDataChanged.
            dateFilter1.OnDataChanged += DateFilter1_OnDataChanged;
        }

        // Summary:
        //      When a large tile is opened or closed on the dashboard tile panel, enable or disable the dashboard size setting
        private void DashboardTilePanel1_OnTileStateChanged(object sender, TileStateOnTilePanelEventArgs e)
        {
            // While a large tile is open, the whole size group is disabled so the grid proportions
            // cannot be edited. numeric_ValueChanged also reverts values that the panel refuses.
            if (e.IsLargeTileExist)
            {
                ugbDashboardSize.Enabled = false;
            }
            else
            {
                ugbDashboardSize.Enabled = true;
            }
        }

        // Summary:
        //      Initializes the master filters to default values.
        public void InitMasterFilter()
        {
            // Changing the spinners from the designer value of 1 fires numeric_ValueChanged, which
            // applies a 3-wide by 2-high grid and stores it in SelectedMasterFilterData.Size.
            numHeight.Value = 2;
            numWidth.Value = 3;

            // Both populate methods write straight into mMasterFilter: PatientClass becomes every
            // checked key, and OrgKeys receives every org in the current organization.
            PopulatePatientClass();
            PopulateOrgStr();
            WidgetFilterData widgetFilterData = dateFilter1.GetFilterData();
            // Moves the first date value back seven days before writing it back. For example, a
            // first value of the 10th becomes the 3rd. The adjusted values then become the master
            // date.
            widgetFilterData.Values[0] = (((DateTime)widgetFilterData.Values[0]).AddDays(-7));
            dateFilter1.SetFilterData(widgetFilterData);
            mMasterFilter.Date = dateFilter1.GetFilterData().Values;
        }

        // Summary:
        //      Refreshes the control bar
        public void RefreshMasterFilter()
        {
            // Pushes the stored mMasterFilter values back into the controls, as LoadXML does after
            // reading saved data. Patient class keys are converted to strings before being
            // assigned as the combo value.
            List<string> selectedPatClasses = new List<string>();
            foreach (object value in mMasterFilter.PatientClass)
            {
                selectedPatClasses.Add(value.ToString());
            }

            ucPatientClass.Value = selectedPatClasses;
            dateFilter1.SetFilterData(new WidgetFilterData("DateFilter",
                WidgetFilterType.EQUALS,
                mMasterFilter.Date, true, new Dictionary<object, string>()));
            // Called directly with null arguments so that validation runs and the tiles may
            // refresh. When the date filter reports two values this always raises a change. With
            // one value it raises a change only if the conditions differ from mMasterFilter.Date.
            DateFilter1_OnDataChanged(this, null);

            // Only the height handler is detached while the stored size is written into the
            // spinners. The panel is then resized explicitly with the stored width and height.
            this.numHeight.ValueChanged -= new EventHandler(this.numeric_ValueChanged);
            this.numHeight.Value = SelectedMasterFilterData.Size.Height;
            this.numWidth.Value = SelectedMasterFilterData.Size.Width;
            dashboardTilePanel1.SetNewProportions(SelectedMasterFilterData.Size.Width, SelectedMasterFilterData.Size.Height);
            this.numHeight.ValueChanged += new EventHandler(this.numeric_ValueChanged);

        }

        // Summary:
        //      Opens the org structure filter dialog for selecting orgs across tile filters
        private void btnOrgStr_Click(object sender, EventArgs e)
        {
            // The org dialog is scoped to the user's current organization. It is pre-checked with
            // the keys already in mMasterFilter.OrgKeys, converted to strings.
            OrganizationStructureFilterForm orgStrFilterForm = new OrganizationStructureFilterForm(
                new List<string>() { UserContext.getInstance().CurrentOrganization.ToString() }, false);

            List<string> orgKeys = new List<string>();
            foreach (object key in mMasterFilter.OrgKeys)
            {
                orgKeys.Add(key.ToString());
            }
            orgStrFilterForm.CheckOrgKeysInTree(orgKeys);

            if (Logger.IsDebugEnabled)
            {
                Logger.Debug("Opening org structure form");
            }
            orgStrFilterForm.ShowDialog();
            if (orgStrFilterForm.DialogResult == DialogResult.OK)
            {
                // Change is detected as a set difference in both directions, so order and
                // duplicates are ignored. For example, {A,B} against {B,A} counts as unchanged and
                // the tiles are not refreshed.
                List<object> lsNewsSelectedOrgKeys = orgStrFilterForm.GetAllCheckedOrgKeys().ToList();
                // do not invoke when no org keys has been modified
                if (lsNewsSelectedOrgKeys.Except(mMasterFilter.OrgKeys).ToList().Count > 0 ||
                    mMasterFilter.OrgKeys.Except(lsNewsSelectedOrgKeys).ToList().Count > 0)
                {
                    mMasterFilter.OrgKeys = lsNewsSelectedOrgKeys;
                    Dictionary<object, string> possibleValues = new Dictionary<object, string>();
                    // possibleValues maps each checked key to its DESCRIPTION, taken from the
                    // dialog's full table. A row is kept when its key, converted to a string, is
                    // found in the checked list.
                    DataTable allOrgInCurrentOrg = orgStrFilterForm.GetStoredDataTable();
                    // populate possible values using all displayed orgs in org structure component
                    DataRow[] filteredOrgStrs = allOrgInCurrentOrg.AsEnumerable()
                                    .Where(row => lsNewsSelectedOrgKeys.Contains(row["ORG_STRUCTURE_KEY"].ToString()))
                                    .ToArray();
                    foreach (DataRow row in filteredOrgStrs)
                    {
                        possibleValues.Add(row["ORG_STRUCTURE_KEY"], row["DESCRIPTION"].ToString()); //IExpressionValue, DisplayText
                    }

                    // This is true whenever the number of checked keys differs from the number of
                    // rows in the table. For example, 3 of 5 gives true, and 5 of 5 gives false.
                    bool bAllSelected = !(mMasterFilter.OrgKeys.Count == allOrgInCurrentOrg.Rows.Count);
                    WidgetFilterData widgetFilterData = new WidgetFilterData(OrganizationStructureFilter.Identifier,
                        WidgetFilterType.ONE_OF, mMasterFilter.OrgKeys, bAllSelected, possibleValues);

                    MasterFilterChanged(widgetFilterData);
                }

                // Logs the resulting keys after any OK, whether or not they changed.
                if (Logger.IsDebugEnabled)
                {
                    Logger.DebugFormat("Org structure selected: {0}", String.Join(",", mMasterFilter.OrgKeys));
                }
            }
        }

        // Summary:
        //      Invoked when the Patient Class filter changes
        private void ucPatientClass_AfterCloseUp(object sender, EventArgs e)
        {
            // set mMasterFilter.PatientClass
            List<object> valuesChecked = ucPatientClass.Value as List<object>;

            // populate possible values using all displayed patient classes in patient class component
            Dictionary<object, string> possibleValues = new Dictionary<object, string>();
            // possibleValues holds only the rows whose unbound Selected checkbox is ticked,
            // mapping ValueMember to DisplayMember text.
            UltraGridRow[] filteredPC = this.ucPatientClass.Rows.Where(row => (bool)row.Cells["Selected"].Value).ToArray();
            foreach (UltraGridRow row in filteredPC)
            {
                possibleValues.Add(row.Cells[ucPatientClass.ValueMember].Value, row.Cells[ucPatientClass.DisplayMember].Value.ToString()); //IExpressionValue, DisplayText
            }

            // The `as` cast gives null when the combo value is not a List<object>. In that case
            // nothing is stored or refreshed.
            if (valuesChecked != null)
            {
                if (valuesChecked.Except(mMasterFilter.PatientClass).ToList().Count > 0 ||
                    mMasterFilter.PatientClass.Except(valuesChecked).ToList().Count > 0)
                {
                    mMasterFilter.PatientClass = ucPatientClass.Value as List<object>;

                    // The null-conditional makes the comparison false when Rows is null, so the
                    // flag is true then. Otherwise it is true when the checked count differs from
                    // the row count, for example 2 of 4.
                    bool bAllSelected = !(this.ucPatientClass.Rows?.Count == mMasterFilter.PatientClass.Count);

                    SetValidationFlags();

                    // An empty selection is still stored and marked by SetValidationFlags, but it
                    // is never sent to the tiles. The tiles keep their previous patient class
                    // filter.
                    if (mMasterFilter.PatientClass.Count > 0)
                    {
                        WidgetFilterData widgetFilterData =
                            new WidgetFilterData(PatientClassFilter.Identifier, WidgetFilterType.ONE_OF, mMasterFilter.PatientClass, bAllSelected, possibleValues);
                        MasterFilterChanged(widgetFilterData);
                    }
                }
            }
        }

        // Summary:
        //      Invoked when the DateSelectionControl changes
        private void DateFilter1_OnDataChanged(object sender, EventArgs e)
        {
            // Validation runs first, so an invalid date shows its error icon and the method stops
            // without touching mMasterFilter.
            SetValidationFlags();

            if (dateFilter1.IsValid)
            {
                bool raiseMasterFilterChanged = false;

                WidgetFilterData widgetFilterData = dateFilter1.GetFilterData();

                // if two Date filters share the same values, take the 1st of collection in mMasterFilter DateFilter values
                if (widgetFilterData.Values.Count == 1)
                {
                    if (mMasterFilter.Date.Count == 2)
                    {
                        raiseMasterFilterChanged = true;
                    }
                    else
                    {
                        List<FilterCondition> filterConditions = (List<FilterCondition>)widgetFilterData.Values[0];
                        List<FilterCondition> masterFilterConditions = (List<FilterCondition>)mMasterFilter.Date[0];

                        if (filterConditions[0].ToString() != masterFilterConditions[0].ToString()
                            || filterConditions[1].ToString() != masterFilterConditions[1].ToString())
                        {
                            raiseMasterFilterChanged = true;
                        }
                    }

                    // only deep clone if value differs
                    if (raiseMasterFilterChanged)
                    {
                        // The two conditions are cloned so that later edits inside dateFilter1
                        // cannot change the stored master date through shared references.
                        List<FilterCondition> curFilterConditions = (List<FilterCondition>)widgetFilterData.Values[0];
                        List<FilterCondition> filterConditions = new List<FilterCondition>();
                        filterConditions.Add((FilterCondition)curFilterConditions[0].Clone());
                        filterConditions.Add((FilterCondition)curFilterConditions[1].Clone());
                        mMasterFilter.Date.Clear();
                        mMasterFilter.Date.Add(filterConditions);
                    }
                }
                else if (widgetFilterData.Values.Count == 2)
                {
                    raiseMasterFilterChanged = true;
                    // A two-value date is copied into a new list, not cloned element by element.
                    mMasterFilter.Date = ((List<object>)widgetFilterData.Values).ToList();
                }
                if (raiseMasterFilterChanged)
                {
                    // The tiles always receive the date as ONE_OF with allSelected set to true and
                    // no possible values, whichever branch raised the change.
                    widgetFilterData = new WidgetFilterData("DateFilter", WidgetFilterType.ONE_OF, mMasterFilter.Date, true,
                        new Dictionary<object, string>());
                    MasterFilterChanged(widgetFilterData);
                }
            }
        }

        // Summary:
        //      Clear all existing validation flags and set the validation flags where applicable.
        private void SetValidationFlags()
        {
            // Clearing first removes errors that no longer apply. Each check then sets its own
            // flag: an empty patient class selection, or an invalid date.
            errorProvider1.Clear();
            if (mMasterFilter.PatientClass.Count == 0)
            {
                errorProvider1.SetError(ucPatientClass, GUIIntercept.ApplyTranslation("Patient Class must be selected"));
            }
            if (!dateFilter1.IsValid)
            {
                errorProvider1.SetError(dateFilter1, GUIIntercept.ApplyTranslation("Date is not valid"));
            }
        }

        // Summary:
        //      When the Master Filter has been changed, refresh the information on all tiles
        private void MasterFilterChanged(WidgetFilterData changedWidgetFilterData)
        {
            // Every master filter change reaches the tiles only through this one call.
            dashboardTilePanel1.RefreshTilesByMasterFilter(changedWidgetFilterData);
        }

        // Summary:
        //      Invoked to populate the patient class drop down.
        private void PopulatePatientClass()
        {
            // get "PATIENT_CLASS" table from cache
            Datastore.WebReference.PatientClass currentTable = new Datastore.WebReference.PatientClass();
            // Reads the PATIENT_CLASS lookup from the data store cache. Its keys and descriptions
            // are copied into a string-typed table that feeds the combo.
            currentTable = (Datastore.WebReference.PatientClass)RISDataStore.getInstance().getLookupTable(currentTable.DataSetName);

            DataTable dtPC = new DataTable();
            dtPC.Columns.Add(currentTable.PATIENT_CLASS.PATIENT_CLASS_KEYColumn.ColumnName, typeof(string));
            dtPC.Columns.Add(currentTable.PATIENT_CLASS.DESCRIPTIONColumn.ColumnName, typeof(string));

            foreach (DataRow row in currentTable.PATIENT_CLASS.Rows)
            {
                dtPC.Rows.Add(new object[] {
                    row[currentTable.PATIENT_CLASS.PATIENT_CLASS_KEYColumn],
                    row[currentTable.PATIENT_CLASS.DESCRIPTIONColumn.ColumnName]
                });
            }

            this.ucPatientClass.ValueMember = currentTable.PATIENT_CLASS.PATIENT_CLASS_KEYColumn.ColumnName;
            this.ucPatientClass.DisplayMember = currentTable.PATIENT_CLASS.DESCRIPTIONColumn.ColumnName;

            this.ucPatientClass.DataSource = dtPC;
            // Hides the key column and any other column whose caption is not the description
            // column name. Only the description stays visible.
            this.ucPatientClass.DisplayLayout.Bands[0].Columns[currentTable.PATIENT_CLASS.PATIENT_CLASS_KEYColumn.ColumnName].Hidden = true;
            foreach (UltraGridColumn column in this.ucPatientClass.DisplayLayout.Bands[0].Columns)
            {
                if (column.Header.Caption != currentTable.PATIENT_CLASS.DESCRIPTIONColumn.ColumnName)
                {
                    column.Hidden = true;
                }
            }
            // Adds an unbound boolean Selected column. It is the first visible column and has a
            // header checkbox, and it acts as the check state for every row.
            UltraGridColumn ugCol = ucPatientClass.DisplayLayout.Bands[0].Columns.Add();
            ugCol.Key = "Selected";
            ugCol.Header.Caption = string.Empty;
            ugCol.Header.CheckBoxVisibility = HeaderCheckBoxVisibility.Always;
            ugCol.DataType = typeof(bool);
            ugCol.Header.VisiblePosition = 0;
            ugCol.Width = 20;

            this.ucPatientClass.DisplayLayout.AutoFitStyle = AutoFitStyle.ExtendLastColumn;

            // With CheckedItems as the value source, the combo Value is the list of ValueMember
            // values of the checked rows, shown separated by ", ".
            this.ucPatientClass.CheckedListSettings.EditorValueSource = EditorWithComboValueSource.CheckedItems;
            this.ucPatientClass.CheckedListSettings.ListSeparator = ", ";
            this.ucPatientClass.CheckedListSettings.ItemCheckArea = ItemCheckArea.Item;
            this.ucPatientClass.CheckedListSettings.CheckStateMember = "Selected";
            // Checking the header checks every row. So the initial mMasterFilter.PatientClass
            // below holds all patient class keys.
            this.ucPatientClass.DisplayLayout.Bands[0].Columns["Selected"].SetHeaderCheckedState(this.ucPatientClass.DisplayLayout.Rows, true);

            // set mMasterFilter.PatientClass
            mMasterFilter.PatientClass = ucPatientClass.Value as List<object>;
        }

        // Summary:
        //      Invoked to populate the orgStructureFilter
        private void PopulateOrgStr()
        {
            // Builds an org dialog that is never shown, only to check every tree node and read
            // back all keys in the current organization.
            OrganizationStructureFilterForm orgStrFilterForm = new OrganizationStructureFilterForm(
                new List<string>() { UserContext.getInstance().CurrentOrganization.ToString() }, false);

            // AddRange appends to whatever OrgKeys already holds rather than replacing it.
            orgStrFilterForm.CheckAllTreeNodes();
            // set mMasterFilter.OrgKeys here
            mMasterFilter.OrgKeys.AddRange(orgStrFilterForm.GetAllCheckedOrgKeys());
        }

        #endregion brand new data loading and refreshing logic

        #region under refactoring

        private void DashboardForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shared by both spinners. The panel applies the new grid size and returns whether it
        /// accepted it.
        /// </summary>
        private void numeric_ValueChanged(object sender, EventArgs e)
        {
            if (Logger.IsDebugEnabled)
            {
                Logger.Debug(String.Format("Tile proportion changed to: {0} X {1}", ((int)this.numHeight.Value).ToString(), ((int)this.numWidth.Value).ToString()));
            }
            // Not allowed to change tile grid size if there exists large tiles on the panel
            if (dashboardTilePanel1.SetNewProportions((int)this.numWidth.Value, (int)this.numHeight.Value))
            {
                SelectedMasterFilterData.Size = new Size((int)this.numWidth.Value, (int)this.numHeight.Value);
            }
            else
            {
                // When the panel refuses, both handlers are detached so the revert does not
                // re-enter this method. For example, with a stored size of 3x2, a width of 4 is
                // reset to 3.
                this.numWidth.ValueChanged -= new EventHandler(this.numeric_ValueChanged);
                this.numHeight.ValueChanged -= new EventHandler(this.numeric_ValueChanged);
                this.numHeight.Value = SelectedMasterFilterData.Size.Height;
                this.numWidth.Value = SelectedMasterFilterData.Size.Width;
                this.numWidth.ValueChanged += new EventHandler(this.numeric_ValueChanged);
                this.numHeight.ValueChanged += new EventHandler(this.numeric_ValueChanged);
            }
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            dashboardTilePanel1.RefreshTiles();
        }

        /// <summary>
        /// The root element is named after the runtime type. It holds the master filter XML
        /// followed by the tile panel XML, and LoadXML and export both rely on this layout.
        /// </summary>
        public XElement BuildXML()
        {
            XElement element = new XElement(this.GetType().Name);
            element.Add(SelectedMasterFilterData.BuildXML());
            element.Add(dashboardTilePanel1.BuildXML());
            return element;
        }

        public void LoadXML(XElement element)
        {
            // Set DASHBOARDWIDGETINFO and DASHBOARDSELECTEDMASTERFILTER inside these 2 methods (very important)
            SelectedMasterFilterData.LoadXML(element);
            // Filter data must be loaded and pushed into the controls before the tile panel loads.
            // That way the restored tiles see the restored master filter.
            RefreshMasterFilter();

            dashboardTilePanel1.LoadXML(element);
        }

        #region peekPopup
        private void pcbInformation_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            // The instructions popup opens below the information icon on hover and closes when the
            // pointer leaves it.
            ultraPeekPopup1.Show(e.Element, PeekLocation.BelowItem);
        }

        private void pcbInformation_MouseLeaveElement(object sender, Infragistics.Win.UIElementEventArgs e)
        {
            ultraPeekPopup1.Hide();
        }
        #endregion peekPopup

        private void btnImport_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = "DashboardTab (*.dTab)|*.dTab";
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // EndsWith here is case-sensitive, so a name ending in ".DTAB" gets the
                    // incorrect-format message.
                    if (ofd.FileName.EndsWith(".dTab"))
                    {
                        try
                        {
                            // The file is decompressed to XML text, parsed, and handed to the
                            // enclosing container as a new tab. This reverses btnExport_Click.
                            byte[] data = File.ReadAllBytes(ofd.FileName);
                            string xmlBlob = DataCompression.Decompress(data);

                            XElement element = XElement.Parse(xmlBlob);

                            DashboardContainerForm parentForm = GetDashboardContainer(this);

                            // If the control has no DashboardContainerForm ancestor, the parsed
                            // tab is dropped without any message.
                            if (parentForm != null)
                            {
                                parentForm.LoadNewTabFromXML(element);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure in reading, decompressing, parsing or loading ends here.
                            // It is logged with the exception and shown to the user as a generic
                            // import error.
                            if (DashboardControl.Logger.IsErrorEnabled)
                            {
                                DashboardControl.Logger.ErrorFormat("{0}\n{1}", mErrorImportMsg, ex);
                            }
                            using (var dbMessageBox = new DashboardMessageBox(mErrorImportMsg, mIncorrectFileTitle, string.Empty))
                            {
                                dbMessageBox.ShowDialog();
                            }
                        }
                    }
                    else
                    {
                        using (var dbMessageBox = new DashboardMessageBox(mIncorrectFileMsg, mIncorrectFileTitle, string.Empty))
                        {
                            dbMessageBox.ShowDialog();
                        }
                    }
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "DashboardTab (*.dTab)|*.dTab";
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // Serializes the current tab with BuildXML, compresses the XML text, and
                    // overwrites the chosen file.
                    XElement xml = BuildXML();

                    byte[] blobData = DataCompression.Compress(xml.ToString());

                    // Write the byte array to a file
                    File.WriteAllBytes(sfd.FileName, blobData);
                }
            }
        }

        private DashboardContainerForm GetDashboardContainer(Control ctr)
        {
            // The walk starts at the given control itself and follows Parent links. It returns the
            // first DashboardContainerForm found, or null at the top of the chain.
            for (Control p = ctr; p != null; p = p.Parent)
            {
                if (p is DashboardContainerForm)
                {
                    return (DashboardContainerForm)p;
                }
            }
            return null;
        }
        #endregion under refactoring
        #endregion private methods
    }
}
