/*
 * Builds a form page from a DataWindow layout and keeps its field controls in step with rows of
 * the loaded DataSets. Build lays out the fields through AddFields and CreateEditor, registers
 * each data field with fieldInfoProvider and hooks its change event. LoadData stores the DataSets
 * and refreshes custom views; LoadControls then fills each field from the row picked by FindRow
 * while mLoading is set, so change handlers ignore values set by the code itself. A user edit goes
 * through OnEditorChanged to CommitChanges, SaveControlToDataset and WriteValue, which may create
 * the row through NewRow and clears the column's default mark; strategies run after that.
 * Read-only state is applied again after every load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.AppointmentCalendar;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Buttons.RISAction;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Container;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Grid;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomDataSet;
using Velneto.LandeTor.DataWindow.DataWindowBase.DefaultValues;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Search.DynamicFilters;
using Velneto.LandeTor.DataWindow.DataWindowBase.DWHelpers;
using Velneto.LandeTor.DataWindow.DataWindowBase.Providers;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.DataWindow.DataWindowBase
{
    /// <summary>
    /// One page of labelled fields built from a DataWindow layout. Each field control is bound to
    /// a column of a table of one of the loaded DataSets (found by DataSetName); the value shown
    /// is taken from the first row that matches the field's filter, and every user edit is written
    /// back to that row at once.
    /// </summary>
    public class DataWindow : UserControl
    {
        /// <summary>
        /// The only record of which controls are data fields and of their layouts; labels, buttons,
        /// captions and hidden fields are never registered, while panels are.
        /// </summary>
        public FieldInfoProvider fieldInfoProvider = new FieldInfoProvider();
        public ValidationProvider validationiProvider1;
        public StrategyProvider strategyProvider;

        /// <summary>
        /// Order matters: GetTable takes the last DataSet of a matching name, and mHashDataSets is
        /// overwritten in the same order, so a later DataSet of the same name wins.
        /// </summary>
        private readonly List<DataSet> mDataSets = new List<DataSet>();

        /// <summary>The loaded DataSets by upper-case DataSetName.</summary>
        public Hashtable mHashDataSets = new Hashtable();
        /// <summary>
        /// True while the code itself fills or empties controls; the change handlers check it so
        /// those values are not written back and do not raise ChangesMade.
        /// </summary>
        private bool mLoading;
        private bool mReadOnly;
        private bool mHasChanges;
        private List<string> mReadOnlyDataSetNames = new List<string>();
        private bool mDWAutoResize = true;

        /// <summary>Set before a LoadData with new data: the controls are emptied first.</summary>
        public bool ResetControlsFlag;

        public event EventHandler ChangesMade;
        public event EventHandler InternalControlSizeChanged;

        public DataWindow()
        {
            validationiProvider1 = new ValidationProvider(this);
            strategyProvider = new StrategyProvider(this);
            AutoScroll = true;
            BackColor = DWContainer.BackColour;
        }

        /// <summary>
        /// Builds the window from the layout of that name ("DataWindow.dw.X"); the types that
        /// CachableDWContainer makes for each layout name call this.
        /// </summary>
        protected DataWindow(string aLayoutName) : this()
        {
            // Only the layout's first page is built; a missing layout is an error, not an empty
            // window.
            DataWindowLayout layout = DataWindowLayout.Load(aLayoutName);
            if (layout == null)
            {
                throw new DataWindowConfigurationException("DataWindow layout not found: " + aLayoutName);
            }
            Name = aLayoutName;
            Build(layout.Pages[0]);
        }

        public DataWindow(DataWindowLayout.PageLayout aPage) : this()
        {
            Name = aPage.Name;
            Build(aPage);
        }

        public string Title { get; private set; }

        /// <summary>The field controls of the window, without their labels.</summary>
        public List<Control> mControlsCachedExcludingLables
        {
            get { return fieldInfoProvider.Controls.ToList(); }
        }

        #region Building

        private void Build(DataWindowLayout.PageLayout aPage)
        {
            SuspendLayout();
            Title = GUIIntercept.ApplyTranslation(aPage.Title);
            int y = AddFields(this, aPage.Fields, 8);
            // The width reaches the rightmost control plus an 8 px margin, at least 400; the
            // height is the bottom of the last field plus 8.
            Size = new Size(Math.Max(400, Controls.Cast<Control>().Select(c => c.Right).DefaultIfEmpty(0).Max() + 8), y + 8);
            ResumeLayout(false);
            // Strategies are added after the fields exist.
            foreach (DataWindowLayout.StrategyLayout strategy in aPage.Strategies)
            {
                strategyProvider.AddStrategy(strategy);
            }
        }

        /// <summary>
        /// Adds the labelled controls of the fields to aParent from the top y; returns the y
        /// below the last one.
        /// </summary>
        private int AddFields(Control aParent, IEnumerable<DataWindowLayout.FieldLayout> aFields, int aTop)
        {
            int y = aTop;
            // Starts again at 0 for each parent, so the fields inside a panel have tab indexes of
            // their own.
            int tabIndex = 0;
            foreach (DataWindowLayout.FieldLayout field in aFields)
            {
                Control editor = CreateEditor(field);
                editor.Name = field.Name;
                editor.TabIndex = tabIndex++;
                bool button = field.Type == "button" || field.Type == "risaction" || field.Type == "scan" || field.Type == "viewscans";
                // Check boxes, radio buttons and buttons show their text themselves; captions,
                // hidden fields and panels have no separate label.
                bool unlabelled = field.Type == "check" || field.Type == "radio" || field.Type == "caption" || field.Type == "hidden" || field.Type == "panel" || button;
                if (!unlabelled)
                {
                    Label label = new Label();
                    label.Name = "lbl" + field.Name;
                    label.Text = GUIIntercept.ApplyTranslation(field.Label) + (field.Required ? " *" : "");
                    label.Location = new Point(8, y + 3);
                    label.Size = new Size(150, 18);
                    label.ForeColor = StyleManager.SE_Label_ForeColor;
                    aParent.Controls.Add(label);
                }
                // Labels take x 8 to 158, so editors start at 162. Check boxes, radio buttons and
                // buttons line up with the editors; captions, hidden fields and panels span from
                // the left edge at 8.
                editor.Location = new Point(unlabelled && field.Type != "check" && field.Type != "radio" && !button ? 8 : 162, y);
                editor.Width = field.Width;
                if (field.Height > 0)
                {
                    editor.Height = field.Height;
                }
                if (field.Required)
                {
                    editor.BackColor = StyleManager.RequiredBackColor;
                }
                aParent.Controls.Add(editor);
                if (field.Type == "panel")
                {
                    Label caption = new Label { Text = GUIIntercept.ApplyTranslation(field.Label), Location = new Point(4, 4), AutoSize = true, Font = new Font(Font, FontStyle.Bold) };
                    editor.Controls.Add(caption);
                    // The children are laid out inside the panel, starting below its 24 px
                    // caption, by the same method; the panel's height is the y below its last
                    // child plus 2.
                    editor.Height = AddFields(editor, field.Children, 24) + 2;
                    // Panels are registered but not hooked for changes, and LoadControls skips
                    // them.
                    fieldInfoProvider.SetField(editor, field);
                }
                else if (!button && field.Type != "caption" && field.Type != "hidden")
                {
                    fieldInfoProvider.SetField(editor, field);
                    HookChange(editor);
                }
                // A hidden field takes no space. Each other field moves y down by its height plus
                // a 6 px gap; for example, a 20 px field at y 8 puts the next one at 34.
                if (field.Type != "hidden")
                {
                    y += editor.Height + 6;
                }
            }
            return y;
        }

        private Control CreateEditor(DataWindowLayout.FieldLayout aField)
        {
            // Any type not listed becomes a plain text box that shows the layout's text.
            switch (aField.Type)
            {
                case "memo":
                    return new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true };
                case "number":
                    return new TextBox { TextAlign = HorizontalAlignment.Right };
                case "date":
                    return new VelnetoDateTimePicker { ShowTime = false };
                case "datetime":
                    return new VelnetoDateTimePicker { ShowTime = true };
                case "check":
                    return new CheckBox { Text = GUIIntercept.ApplyTranslation(aField.Label) };
                case "lookup":
                    Combobox combo = new Combobox { DropDownStyle = ComboBoxStyle.DropDownList };
                    BindLookup(combo, aField);
                    return combo;
                case "search":
                    TextBoxSearch search = new TextBoxSearch();
                    search.SpecialKeyHandling = aField.SpecialKeyHandling;
                    search.SetLookup(GetLookupView(aField), aField.ValueMember, aField.DisplayMember);
                    return search;
                case "grid":
                    DataGridTable grid = new DataGridTable();
                    // An empty list gives no columns; otherwise each comma-separated name is
                    // trimmed.
                    grid.ColumnNames = aField.Columns == "" ? new string[0] : aField.Columns.Split(',').Select(c => c.Trim()).ToArray();
                    return grid;
                case "calendar":
                    return new AppointmentCalendarCtr();
                case "procedures":
                    return new ProcedureCodeEdit();
                case "label":
                    return new DataMappedLabel { AutoSize = false, Height = 20 };
                case "button":
                    return new Button { Text = GUIIntercept.ApplyTranslation(aField.Label) };
                case "risaction":
                    return new RISActionButton { Text = GUIIntercept.ApplyTranslation(aField.Label), RISAction = aField.Text };
                case "scan":
                    return new AcquireScanButton { Text = GUIIntercept.ApplyTranslation(aField.Label), ScanDocType = aField.Text, ShowScanDialog = true };
                case "viewscans":
                    return new ViewScansButton { Text = GUIIntercept.ApplyTranslation(aField.Label) };
                case "panel":
                    return new Panel { BorderStyle = BorderStyle.FixedSingle };
                case "radio":
                    return new RadioButton { Text = GUIIntercept.ApplyTranslation(aField.Label) };
                case "hidden":
                    return new TextBox { Visible = false, Text = aField.Text };
                case "caption":
                    return new Label { Text = GUIIntercept.ApplyTranslation(aField.Label), Font = new Font(Font, FontStyle.Bold) };
                case "tree":
                    MetadataTreeView tree = new MetadataTreeView { Height = 120 };
                    DataView nodes = GetLookupView(aField);
                    if (nodes != null)
                    {
                        foreach (DataRowView row in nodes)
                        {
                            // Each row of the lookup becomes a node at the top level of the tree.
                            tree.AddNode(tree.Nodes, Convert.ToString(row[aField.DisplayMember]), Convert.ToString(row[aField.ValueMember]));
                        }
                    }
                    return tree;
                default:
                    return new TextBox { Text = aField.Text };
            }
        }

        private static DataView GetLookupView(DataWindowLayout.FieldLayout aField)
        {
            if (aField.Lookup == "")
            {
                return null;
            }
            DataSet lookup = RISDataStore.getInstance().getLookupTable(aField.Lookup) as DataSet;
            if (lookup == null || lookup.Tables.Count == 0)
            {
                return null;
            }
            // The named table when the lookup has it, otherwise the lookup's first table.
            DataTable table = aField.LookupTable != "" && lookup.Tables.Contains(aField.LookupTable) ? lookup.Tables[aField.LookupTable] : lookup.Tables[0];
            // The layout's lookup filter narrows the offered rows (a status field offers its own kind).
            DataView view = new DataView(table);
            view.RowFilter = aField.LookupFilter;
            return view;
        }

        private void BindLookup(Combobox aCombo, DataWindowLayout.FieldLayout aField)
        {
            DataView view = GetLookupView(aField);
            if (view == null)
            {
                return;
            }
            // When the layout's members are missing, the value falls back to the first column and
            // the display falls back to the value column.
            string valueMember = view.Table.Columns.Contains(aField.ValueMember) ? aField.ValueMember : view.Table.Columns[0].ColumnName;
            string displayMember = view.Table.Columns.Contains(aField.DisplayMember) ? aField.DisplayMember : valueMember;
            // A binding context of its own keeps the selection when the window is put on a form
            // (the parent's context would move the list back to its first row).
            aCombo.BindingContext = new BindingContext();
            aCombo.DisplayMember = displayMember;
            aCombo.ValueMember = valueMember;
            aCombo.DataSource = view;
            if (aField.DynamicFilter != "")
            {
                // The filter is asked again each time the list opens, so it follows the current context.
                aCombo.DropDown += delegate
                {
                    DynamicFilter filter = DynamicFilterFactory.getDynamicFilter(aField.DynamicFilter);
                    object selected = aCombo.SelectedValue;
                    view.RowFilter = filter.GetFilterExpression(view.Table);
                    SetValue(aCombo, selected);
                };
            }
        }

        private void HookChange(Control aEditor)
        {
            // Controls that show a single value write it back through OnEditorChanged. The
            // procedure editor, the calendar and the grid are bound to views of the table, so
            // their edits reach the table through those views; for them only ChangesMade is
            // raised.
            EventHandler changed = delegate(object sender, EventArgs e) { OnEditorChanged((Control)sender); };
            if (aEditor is CheckBox)
            {
                ((CheckBox)aEditor).CheckedChanged += changed;
            }
            else if (aEditor is ComboBox)
            {
                ((ComboBox)aEditor).SelectedIndexChanged += changed;
            }
            else if (aEditor is VelnetoDateTimePicker)
            {
                ((VelnetoDateTimePicker)aEditor).ValueChanged += changed;
            }
            else if (aEditor is ProcedureCodeEdit)
            {
                ((ProcedureCodeEdit)aEditor).ProceduresChanged += delegate(object sender, EventArgs e) { if (!mLoading) RaiseChangesMade((Control)sender); };
            }
            else if (aEditor is AppointmentCalendarCtr)
            {
                ((AppointmentCalendarCtr)aEditor).OnValidationThreadsEnded += delegate(object sender, EventArgs e) { if (!mLoading) RaiseChangesMade((Control)sender); };
            }
            else if (aEditor is DataGridTable)
            {
                ((DataGridTable)aEditor).CurrentCellChanged += delegate(object sender, EventArgs e) { if (!mLoading) RaiseChangesMade((Control)sender); };
            }
            else if (aEditor is MetadataTreeView)
            {
                ((MetadataTreeView)aEditor).AfterSelect += delegate(object sender, TreeViewEventArgs e) { OnEditorChanged((Control)sender); };
            }
            else if (aEditor is TextBoxSearch)
            {
                ((TextBoxSearch)aEditor).SelectedKeyChanged += changed;
            }
            else
            {
                aEditor.TextChanged += changed;
            }
            // Lets a container redo its layout when a field changes size.
            aEditor.SizeChanged += delegate { if (InternalControlSizeChanged != null) InternalControlSizeChanged(this, EventArgs.Empty); };
        }

        /// <summary>
        /// The value is written to the row before the strategies run, so they see the new value in
        /// the data.
        /// </summary>
        private void OnEditorChanged(Control aEditor)
        {
            if (mLoading)
            {
                return;
            }
            CommitChanges(aEditor);
            strategyProvider.PerformStrategies(aEditor);
        }

        /// <summary>
        /// Reports a change of the window's data that was made outside its fields (aSender may be null).
        /// </summary>
        public void FireChangesMadeEvent(Control aSender)
        {
            RaiseChangesMade(aSender);
        }

        private void RaiseChangesMade(Control aEditor)
        {
            // Set even when nothing listens for ChangesMade.
            mHasChanges = true;
            if (ChangesMade != null)
            {
                DataWindowLayout.FieldLayout f = fieldInfoProvider.GetFieldLayout(aEditor);
                ChangesMade(this, new ChangesMadeEventArgs(aEditor, new FieldMapping(f.DataSet, f.Table, f.Column)));
            }
        }

        #endregion

        #region Properties

        public bool DWAutoResize
        {
            get { return mDWAutoResize; }
            set { mDWAutoResize = value; }
        }

        public bool HasChanges
        {
            get { return mHasChanges; }
            set { mHasChanges = value; }
        }

        /// <summary>
        /// The DWContainer this window is a page of; null for a single DataWindow.
        /// </summary>
        public DWContainer ParentContainer
        {
            get
            {
                // Walks up the parent chain to the nearest DWContainer, so a window nested inside
                // panels still finds it.
                Control c = Parent;
                while (c != null && !(c is DWContainer))
                {
                    c = c.Parent;
                }
                return (DWContainer)c;
            }
        }

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                ApplyReadOnly();
            }
        }

        public List<string> ReadOnlyDataSetNames
        {
            get { return mReadOnlyDataSetNames; }
            set
            {
                mReadOnlyDataSetNames = value ?? new List<string>();
                ApplyReadOnly();
            }
        }

        private void ApplyReadOnly()
        {
            foreach (Control c in fieldInfoProvider.Controls)
            {
                DataWindowLayout.FieldLayout f = fieldInfoProvider.GetFieldLayout(c);
                // A field is read-only when the window, its own layout, or its DataSet name
                // (matched case-sensitively) says so.
                bool ro = mReadOnly || f.ReadOnly || mReadOnlyDataSetNames.Contains(f.DataSet);
                // Text boxes and grids stay enabled and are only made read-only, so their text can
                // still be selected; other controls are disabled, and labels are left as they are.
                if (c is TextBoxBase)
                {
                    ((TextBoxBase)c).ReadOnly = ro;
                }
                else if (c is DataGrid)
                {
                    ((DataGrid)c).ReadOnly = ro;
                }
                else if (!(c is Label))
                {
                    c.Enabled = !ro;
                }
            }
        }

        /// <summary>
        /// The DataSets given to the last LoadData.
        /// </summary>
        public IList<DataSet> DataSets
        {
            get { return mDataSets; }
        }

        #endregion

        #region Data

        /// <summary>
        /// Loads the DataSets and shows their values. With null the DataSets already loaded are
        /// shown again (after their rows were changed in place).
        /// </summary>
        public void LoadData(ICollection aDataSets)
        {
            // With null the current DataSets are kept; objects in the collection that are not
            // DataSets are dropped.
            if (aDataSets != null)
            {
                mDataSets.Clear();
                mHashDataSets.Clear();
                mDataSets.AddRange(aDataSets.OfType<DataSet>());
            }
            foreach (DataSet ds in mDataSets)
            {
                // Names are stored in upper case, so lookups in mHashDataSets need an upper-case
                // key.
                mHashDataSets[ds.DataSetName.ToUpperInvariant()] = ds;
                // Custom views of a DataSet are refreshed only when some field reads one of those
                // view tables.
                if (CustomViewFactory.GetViews(ds.DataSetName).Any(v => fieldInfoProvider.Controls.Any(c => fieldInfoProvider.GetDataTable(c) == v.ViewTableName)))
                {
                    DSCustomView.RefreshViews(ds);
                }
            }
            // Acts once: the flag is cleared, and the controls are emptied before the new values
            // are shown.
            if (ResetControlsFlag)
            {
                ResetControlsFlag = false;
                ResetControls();
            }
            LoadData();
            // Strategies are told about the load only after the fields show their values.
            strategyProvider.OnLoad();
        }

        /// <summary>
        /// Shows again the values of the DataSets already loaded.
        /// </summary>
        public void LoadData()
        {
            LoadControls(null);
            mHasChanges = false;
        }

        /// <summary>
        /// Shows the data of the fields that match one of the mappings (an empty field name
        /// matches every column of the table); all fields when aMappings is null.
        /// </summary>
        public void LoadControls(IList<FieldMapping> aMappings)
        {
            mLoading = true;
            try
            {
                // Works on a copy of the control list.
                foreach (Control c in fieldInfoProvider.Controls.ToList())
                {
                    DataWindowLayout.FieldLayout f = fieldInfoProvider.GetFieldLayout(c);
                    // With mappings, only the fields that one of them matches are loaded again;
                    // the others keep what they show.
                    if (f.Type == "panel" || (aMappings != null && !aMappings.Any(m => m.Matches(f))))
                    {
                        continue;
                    }
                    LoadControl(c, f);
                }
            }
            finally
            {
                // Cleared in finally, so an exception during loading does not leave the change
                // handlers silenced.
                mLoading = false;
            }
            // Applied again after each load because the DataSet-level read-only names may now
            // match other fields.
            ApplyReadOnly();
        }

        private void LoadControl(Control aControl, DataWindowLayout.FieldLayout aField)
        {
            DataTable table = GetTable(aField);
            // These controls show every current row of the filtered table, not a single value.
            if (aControl is ProcedureCodeEdit)
            {
                ((ProcedureCodeEdit)aControl).Bind(table == null ? null : new DataView(table, GetRowFilter(aField, table), "", DataViewRowState.CurrentRows), aField.Column, GetLookupView(aField), aField.DisplayMember);
                return;
            }
            if (aControl is AppointmentCalendarCtr)
            {
                ((AppointmentCalendarCtr)aControl).Bind(table == null ? null : new DataView(table, GetRowFilter(aField, table), "", DataViewRowState.CurrentRows));
                return;
            }
            if (aControl is DataGridTable)
            {
                DataGridTable grid = (DataGridTable)aControl;
                if (table == null)
                {
                    grid.DataSource = null;
                    return;
                }
                DataView view = new DataView(table);
                view.RowFilter = GetRowFilter(aField, table);
                grid.Bind(view);
                return;
            }
            if (table == null || !table.Columns.Contains(aField.Column))
            {
                // A field whose table or column is not loaded is emptied, so it does not show data
                // from an earlier load.
                ControlHelper.ResetControl(aControl);
                return;
            }
            DataRow row = FindRow(aField, table);
            object value = row == null ? null : row[aField.Column];
            // The layout default is shown only while the stored value is empty and the column
            // still carries its default mark, for example in the new rows of generatePatientDSC.
            // Because mLoading is set, the default is not written to the row; SaveData or a user
            // edit writes it.
            if ((value == null || value == DBNull.Value) && aField.DefaultValue != "" && row != null && DataTableHelper.IsDefaultValue(row, aField.Column))
            {
                value = DefaultValueHelper.FindDefaultValue(this, aControl);
            }
            SetValue(aControl, value);
        }

        /// <summary>
        /// Shows a value in a field control; null and DBNull empty it.
        /// </summary>
        public static void SetValue(Control aControl, object aValue)
        {
            ControlHelper.SetValue(aControl, aValue);
        }

        public DataTable GetTable(DataWindowLayout.FieldLayout aField)
        {
            if (aField.DataSet == "" || aField.Table == "")
            {
                return null;
            }
            // Matches the DataSet name without regard to case; with several matches, the last one
            // loaded wins.
            DataSet ds = mDataSets.LastOrDefault(s => string.Equals(s.DataSetName, aField.DataSet, StringComparison.OrdinalIgnoreCase));
            if (ds == null || !ds.Tables.Contains(aField.Table))
            {
                return null;
            }
            return ds.Tables[aField.Table];
        }

        /// <summary>
        /// The filter that picks the field's row: the layout's filter field and value, and the
        /// container's current PPS key for tables that hold PPS_KEY.
        /// </summary>
        public string GetRowFilter(DataWindowLayout.FieldLayout aField, DataTable aTable)
        {
            DWContainer container = ParentContainer;
            // Without a container the PPS key passed is 0.
            return TypeHelper.GetFilterString(aField.FilterField, ResolveFilterValue(aField.FilterValue), aTable, container == null ? 0 : container.CurrentPPSKey);
        }

        /// <summary>
        /// Resolves a filter value of the layout: "@PPS_KEY" stands for the container's current
        /// PPS key; any other value is taken as it is.
        /// </summary>
        public string ResolveFilterValue(string aFilterValue)
        {
            if (aFilterValue == null)
            {
                return "";
            }
            // Only this exact text is replaced. The key is formatted with the invariant culture so
            // the filter text does not depend on the user's culture.
            if (aFilterValue == "@PPS_KEY")
            {
                DWContainer container = ParentContainer;
                return container == null ? "0" : container.CurrentPPSKey.ToString(CultureInfo.InvariantCulture);
            }
            return aFilterValue;
        }

        private DataRow FindRow(DataWindowLayout.FieldLayout aField, DataTable aTable)
        {
            string filter = GetRowFilter(aField, aTable);
            // Without a filter all rows are searched, deleted ones included, so the row state
            // check is what skips them; Select already returns only current rows.
            IEnumerable<DataRow> rows = filter == "" ? aTable.Rows.Cast<DataRow>() : aTable.Select(filter);
            return rows.FirstOrDefault(r => r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
        }

        /// <summary>
        /// Writes the control's value to its row, making the row when the table has none that
        /// matches, and returns the filter that picks the row ("" for the table's first row).
        /// When aOnlyFilter is true the data is left as it is.
        /// </summary>
        public string SaveControlToDataset(Control aControl, bool aOnlyFilter)
        {
            DataWindowLayout.FieldLayout f = fieldInfoProvider.GetFieldLayout(aControl);
            DataTable table = GetTable(f);
            if (table == null)
            {
                return "";
            }
            string filter = GetRowFilter(f, table);
            // Grids, calendars and procedure editors are skipped because their views edit the
            // table directly.
            if (!aOnlyFilter && !(aControl is DataGridTable) && !(aControl is AppointmentCalendarCtr) && !(aControl is ProcedureCodeEdit) && table.Columns.Contains(f.Column))
            {
                WriteValue(aControl, f, table);
            }
            // The filter is returned even when nothing was written.
            return filter;
        }

        /// <summary>
        /// Writes the value of the field control that lost the focus to the data.
        /// </summary>
        public void ctr_LostFocus(object sender, EventArgs e)
        {
            CommitChanges(sender as Control);
        }

        /// <summary>
        /// Writes the value of one field control to the data and raises ChangesMade.
        /// </summary>
        public void CommitChanges(Control aControl)
        {
            if (!fieldInfoProvider.IsField(aControl))
            {
                return;
            }
            // ChangesMade is raised even when WriteValue left the row as it was.
            SaveControlToDataset(aControl, false);
            RaiseChangesMade(aControl);
        }

        private void WriteValue(Control aControl, DataWindowLayout.FieldLayout aField, DataTable aTable)
        {
            DataColumn column = aTable.Columns[aField.Column];
            object value;
            // A value that cannot be converted to the column's type is not written; the control
            // keeps showing it.
            if (!TypeHelper.TryConvert(ControlHelper.GetValueFromControl(aControl), column.DataType, out value))
            {
                return;
            }
            DataRow row = FindRow(aField, aTable);
            if (row == null)
            {
                // Emptying a field that has no row creates no empty row.
                if (value == DBNull.Value)
                {
                    return;
                }
                row = NewRow(aField, aTable);
                if (row == null)
                {
                    return;
                }
            }
            // Writing an equal value would mark the row as modified and clear its default mark for
            // nothing.
            if (column.ReadOnly || object.Equals(row[column], value))
            {
                return;
            }
            row[column] = value;
            DataTableHelper.SetDefaultValueFlag(row, new string[] { column.ColumnName }, false);
        }

        private DataRow NewRow(DataWindowLayout.FieldLayout aField, DataTable aTable)
        {
            DataRow row = aTable.NewRow();
            try
            {
                // The new row gets the filter field's value so that FindRow picks it next time.
                // For example, FilterField TYPE with FilterValue H gives a row with TYPE = H.
                if (aField.FilterField != "" && aTable.Columns.Contains(aField.FilterField))
                {
                    object filterValue;
                    if (TypeHelper.TryConvert(ResolveFilterValue(aField.FilterValue), aTable.Columns[aField.FilterField].DataType, out filterValue))
                    {
                        row[aField.FilterField] = filterValue;
                    }
                }
                DWContainer container = ParentContainer;
                // PPS_KEY is set only for a positive current key.
                if (container != null && container.CurrentPPSKey > 0 && aTable.Columns.Contains("PPS_KEY"))
                {
                    row["PPS_KEY"] = container.CurrentPPSKey;
                }
                aTable.Rows.Add(row);
                return row;
            }
            catch (Exception)
            {
                // The table needs values the layout does not give (keys, required columns): the
                // value is not kept rather than breaking the table's constraints.
                return null;
            }
        }

        /// <summary>
        /// Writes every field to the data (grids edit their table directly).
        /// </summary>
        public void SaveData()
        {
            // Unlike CommitChanges, this writes values without raising ChangesMade, and it skips
            // read-only fields.
            foreach (Control c in fieldInfoProvider.Controls)
            {
                if (!(c is DataGridTable) && !(c is AppointmentCalendarCtr) && !(c is ProcedureCodeEdit) && !(c is Label) && !ReadOnlyField(c))
                {
                    SaveControlToDataset(c, false);
                }
            }
        }

        private bool ReadOnlyField(Control aControl)
        {
            DataWindowLayout.FieldLayout f = fieldInfoProvider.GetFieldLayout(aControl);
            return mReadOnly || f.ReadOnly || mReadOnlyDataSetNames.Contains(f.DataSet);
        }

        /// <summary>
        /// Validates every field; the invalid ones are marked. True when all are valid.
        /// </summary>
        public bool ValidateData()
        {
            bool valid = true;
            foreach (Control c in fieldInfoProvider.Controls)
            {
                // &= does not stop at the first failure, so every field is validated and every
                // invalid one is marked.
                valid &= validationiProvider1.DoValidation(c);
            }
            return valid;
        }

        /// <summary>
        /// Empties every field and forgets the DataSets.
        /// </summary>
        public void ClearControls()
        {
            // The strategies are cleared first, then the data; the controls are emptied under
            // mLoading, so emptying them changes no data.
            strategyProvider.ClearState();
            mDataSets.Clear();
            mHashDataSets.Clear();
            ResetControls();
            validationiProvider1.Clear();
            mHasChanges = false;
        }

        private void ResetControls()
        {
            mLoading = true;
            try
            {
                foreach (Control c in fieldInfoProvider.Controls)
                {
                    ControlHelper.ResetControl(c);
                }
            }
            finally
            {
                mLoading = false;
            }
        }

        /// <summary>
        /// Shows every field of the window and scrolls back to its top.
        /// </summary>
        public void ExpandAllCollapsibleControls()
        {
            // Only the window's direct children are made visible; controls inside panels keep
            // their own visibility.
            foreach (Control c in Controls)
            {
                c.Visible = true;
            }
            AutoScrollPosition = new Point(0, 0);
        }

        #endregion
    }
}
