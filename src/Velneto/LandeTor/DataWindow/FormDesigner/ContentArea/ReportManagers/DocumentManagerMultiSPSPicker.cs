/*
 * Implements a two-grid picker. Initialize binds the left grid to a table of a source DataSet,
 * either read from the lookup store by DataSet type or passed in directly. It binds the right grid
 * to the same-named table of SelectedItemsDS, an empty DataSet of the source's kind. Moving rows
 * right imports copies into SelectedItemsDS, and moving them left removes those copies. After each
 * change ApplyFilter rebuilds the left view's RowFilter, hiding chosen rows and, once
 * FilterSPSCodes has run, rows outside the SPS code list. Until Initialize runs, moves do nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.Datastore;

namespace Velneto.LandeTor.DataWindow.FormDesigner.ContentArea.ReportManagers
{
    /// <summary>
    /// Two lists side by side: the rows of a table (a lookup DataSet type or a given DataSet) on
    /// the left, the chosen ones on the right, moved with the arrow buttons or a double click.
    /// SelectedItemsDS holds the chosen rows in a DataSet of the source's kind.
    /// </summary>
    public class DocumentManagerMultiSPSPicker : UserControl
    {
        /// <summary>A source column and the caption it is shown with.</summary>
        public class ColumnMapping
        {
            public ColumnMapping(string aColumn, string aCaption)
            {
                Column = aColumn;
                Caption = aCaption;
            }

            public string Column { get; private set; }
            public string Caption { get; private set; }
        }

        public event EventHandler DataChanged;

        private readonly DataGridView mSource = new DataGridView();
        private readonly DataGridView mTarget = new DataGridView();
        private readonly Label mSourceCaption = new Label();
        private readonly Label mTargetCaption = new Label();
        /// <summary>
        /// This is the source table itself, not a copy; the left grid shows its rows through its
        /// own DataView.
        /// </summary>
        private DataTable mSourceTable;
        private string mTableName;
        /// <summary>
        /// Names of the visible columns; an empty array shows every column.
        /// </summary>
        private string[] mColumns = new string[0];
        /// <summary>
        /// Null applies no SPS filter, while an empty list hides every row on the left.
        /// </summary>
        private List<decimal> mFilterKeys;

        public DocumentManagerMultiSPSPicker()
        {
            // Two half-width grids sit around a 48-pixel button column, under a 20-pixel row of
            // captions.
            TableLayoutPanel layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };
            layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 50));
            layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Absolute, 48));
            layout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(SizeType.Percent, 50));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            foreach (DataGridView grid in new[] { mSource, mTarget })
            {
                grid.Dock = DockStyle.Fill;
                grid.ReadOnly = true;
                grid.AllowUserToAddRows = false;
                grid.AllowUserToDeleteRows = false;
                grid.RowHeadersVisible = false;
                grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            }
            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            Button add = new Button { Text = ">", Width = 40 };
            Button remove = new Button { Text = "<", Width = 40 };
            // The buttons and double clicks all move the rows currently selected in the grid they
            // belong to.
            add.Click += delegate { MoveRows(mSource, true); };
            remove.Click += delegate { MoveRows(mTarget, false); };
            mSource.CellDoubleClick += delegate { MoveRows(mSource, true); };
            mTarget.CellDoubleClick += delegate { MoveRows(mTarget, false); };
            buttons.Controls.Add(add);
            buttons.Controls.Add(remove);
            layout.Controls.Add(mSourceCaption, 0, 0);
            layout.Controls.Add(mTargetCaption, 2, 0);
            layout.Controls.Add(mSource, 0, 1);
            layout.Controls.Add(buttons, 1, 1);
            layout.Controls.Add(mTarget, 2, 1);
            Controls.Add(layout);
            // Starts as an empty list, so callers can add to it without a null check.
            DriverSourceDataSets = new List<DataSet>();
        }

        #region Designer properties

        public string SourceGridCaption
        {
            get { return mSourceCaption.Text; }
            set { mSourceCaption.Text = value; }
        }

        public string TargetGridCaption
        {
            get { return mTargetCaption.Text; }
            set { mTargetCaption.Text = value; }
        }

        public bool AllowRowUpdatesInTargetGrid
        {
            get { return !mTarget.ReadOnly; }
            // Only the chosen grid can become editable; the source grid stays read-only.
            set { mTarget.ReadOnly = !value; }
        }

        /// <summary>The screen the picker works for.</summary>
        public object CallingClass { get; set; }

        /// <summary>Further DataSets the source rows refer to.</summary>
        public List<DataSet> DriverSourceDataSets { get; set; }

        /// <summary>The procedure plan the picked studies belong to.</summary>
        public DataSet RPPlan { get; set; }

        /// <summary>True while a cell of the chosen list is being edited.</summary>
        public bool UltraGridTargetIsInEditMode
        {
            get { return mTarget.IsCurrentCellInEditMode; }
            set
            {
                // Setting false commits an edit in progress; setting true has no effect.
                if (!value && mTarget.IsCurrentCellInEditMode)
                {
                    mTarget.EndEdit();
                }
            }
        }

        public AutoFitStyle PickerAutoFitStyle
        {
            // The getter reads only the source grid, while the setter gives both grids the same
            // mode. Any style other than None maps to Fill.
            get { return mSource.AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill ? AutoFitStyle.ResizeAllColumns : AutoFitStyle.None; }
            set
            {
                DataGridViewAutoSizeColumnsMode mode = value == AutoFitStyle.None ? DataGridViewAutoSizeColumnsMode.None : DataGridViewAutoSizeColumnsMode.Fill;
                mSource.AutoSizeColumnsMode = mode;
                mTarget.AutoSizeColumnsMode = mode;
            }
        }

        #endregion

        /// <summary>The chosen rows; null until Initialize.</summary>
        public DataSet SelectedItemsDS { get; private set; }

        public void Initialize(Type aDataSetType, string aTableName, string[] aColumns, List<ColumnMapping> aMappings)
        {
            // The type must have a public parameterless constructor, and its DataSetName is the
            // lookup name. The lookup must return a DataSet that contains aTableName.
            DataSet lookup = RISDataStore.getInstance().getLookupTable(((DataSet)Activator.CreateInstance(aDataSetType)).DataSetName) as DataSet;
            Initialize(lookup, aTableName, aColumns, aMappings);
        }

        public void Initialize(DataSet aSource, string aTableName, string[] aColumns, List<ColumnMapping> aMappings)
        {
            mTableName = aTableName;
            mColumns = aColumns ?? new string[0];
            mSourceTable = aSource.Tables[aTableName];
            // A plain DataSet gets an empty namesake. A typed DataSet gets a fresh instance of its
            // own type, which already brings the table's schema.
            SelectedItemsDS = aSource.GetType() == typeof(DataSet) ? new DataSet(aSource.DataSetName) : (DataSet)Activator.CreateInstance(aSource.GetType());
            if (!SelectedItemsDS.Tables.Contains(aTableName))
            {
                // Adds a schema-only clone when the table is missing, which is always the case for
                // a plain DataSet.
                SelectedItemsDS.Tables.Add(mSourceTable.Clone());
            }
            // Constraints are off, so rows imported without their related rows, or with repeated
            // keys, are not rejected.
            SelectedItemsDS.EnforceConstraints = false;
            Bind(aMappings);
        }

        private void Bind(List<ColumnMapping> aMappings)
        {
            // A fresh DataView means RowFilter affects only this grid and not other users of the
            // shared lookup table.
            mSource.DataSource = new DataView(mSourceTable);
            mTarget.DataSource = new DataView(SelectedItemsDS.Tables[mTableName]);
            foreach (DataGridView grid in new[] { mSource, mTarget })
            {
                foreach (DataGridViewColumn column in grid.Columns)
                {
                    // For example, mColumns {"CODE", "DESCRIPTION"} leaves only those two columns
                    // visible in both grids.
                    column.Visible = mColumns.Length == 0 || mColumns.Contains(column.DataPropertyName);
                    // Matched by DataPropertyName and the first mapping wins; columns without a
                    // mapping keep their generated header.
                    ColumnMapping mapping = aMappings == null ? null : aMappings.FirstOrDefault(m => m.Column == column.DataPropertyName);
                    if (mapping != null)
                    {
                        column.HeaderText = mapping.Caption;
                    }
                }
            }
            ApplyFilter();
        }

        /// <summary>
        /// Puts the given rows on the chosen side (the others stay on the left).
        /// </summary>
        public void InitValues(Type aDataSetType, string aTableName, DataRow[] aSelected, string aCaption, decimal aKey)
        {
            // Unlike the DataSet overload, this one does not initialize, so Initialize must
            // already have run or SelectedItemsDS is null here.
            InitValues(aTableName, aSelected, aCaption);
        }

        public void InitValues(DataSet aSource, string aTableName, DataRow[] aSelected, string aCaption, decimal aKey)
        {
            if (SelectedItemsDS == null)
            {
                // Initializes lazily with the current visible columns and no caption mappings.
                Initialize(aSource, aTableName, mColumns, null);
            }
            InitValues(aTableName, aSelected, aCaption);
        }

        private void InitValues(string aTableName, DataRow[] aSelected, string aCaption)
        {
            // An empty caption keeps the current target caption.
            if (!string.IsNullOrEmpty(aCaption))
            {
                TargetGridCaption = aCaption;
            }
            DataTable target = SelectedItemsDS.Tables[aTableName];
            // Replaces the whole chosen set. ImportRow matches columns by name, and null entries
            // are skipped.
            target.Clear();
            foreach (DataRow row in aSelected.Where(r => r != null))
            {
                target.ImportRow(row);
            }
            // The initial rows become Unchanged, so only later moves show as changes against this
            // set.
            target.AcceptChanges();
            ApplyFilter();
        }

        /// <summary>
        /// Offers on the left only the SPS codes of the list.
        /// </summary>
        public void FilterSPSCodes(List<decimal> aSPSCodeKeys)
        {
            // The list is kept by reference; passing null removes the SPS filter.
            mFilterKeys = aSPSCodeKeys;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            // Before Initialize nothing is bound and the call does nothing.
            DataView view = mSource.DataSource as DataView;
            if (view == null)
            {
                return;
            }
            List<string> parts = new List<string>();
            if (mFilterKeys != null && mSourceTable.Columns.Contains("SPS_CODE_KEY"))
            {
                // For example, keys 3 and 7 give "SPS_CODE_KEY IN (3, 7)", and the invariant
                // culture keeps the decimal point a dot.
                parts.Add(mFilterKeys.Count == 0 ? "1 = 0" : "SPS_CODE_KEY IN (" + string.Join(", ", mFilterKeys.Select(k => k.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray()) + ")");
            }
            DataColumn[] keys = mSourceTable.PrimaryKey;
            // Chosen rows are hidden only for a single-column primary key. With a composite key or
            // no key, chosen rows stay visible on the left.
            if (keys.Length == 1 && SelectedItemsDS != null)
            {
                // Both sides are compared as quoted strings. For example, with key column ID and
                // chosen IDs 5 and 12 the filter reads "Convert(ID, 'System.String') NOT IN ('5',
                // '12')".
                List<string> chosen = SelectedItemsDS.Tables[mTableName].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => "'" + Convert.ToString(r[keys[0].ColumnName], System.Globalization.CultureInfo.InvariantCulture).Replace("'", "''") + "'").ToList();
                if (chosen.Count > 0)
                {
                    parts.Add("Convert(" + keys[0].ColumnName + ", 'System.String') NOT IN (" + string.Join(", ", chosen.ToArray()) + ")");
                }
            }
            // Conditions are joined with AND, and no conditions give an empty filter that shows
            // every row.
            view.RowFilter = string.Join(" AND ", parts.ToArray());
        }

        private void MoveRows(DataGridView aFrom, bool aToTarget)
        {
            DataTable target = SelectedItemsDS == null ? null : SelectedItemsDS.Tables[mTableName];
            if (target == null)
            {
                return;
            }
            // The rows are collected first because importing or removing rows changes the bound
            // views and their selection during the loop.
            List<DataRow> rows = aFrom.SelectedRows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem).OfType<DataRowView>().Select(v => v.Row).ToList();
            foreach (DataRow row in rows)
            {
                if (aToTarget)
                {
                    // The copy goes to the target, while the source row stays in the lookup and is
                    // hidden by ApplyFilter.
                    target.ImportRow(row);
                }
                else
                {
                    // Only rows from the target grid arrive here, so each belongs to the target
                    // table; after ApplyFilter the source row shows on the left again.
                    target.Rows.Remove(row);
                }
            }
            // The filter is refreshed and DataChanged raised only when at least one row actually
            // moved.
            if (rows.Count > 0)
            {
                ApplyFilter();
                if (DataChanged != null)
                {
                    DataChanged(this, EventArgs.Empty);
                }
            }
        }

        public void PerformAutoResizeColumns()
        {
            mSource.AutoResizeColumns();
            mTarget.AutoResizeColumns();
        }
    }
}
