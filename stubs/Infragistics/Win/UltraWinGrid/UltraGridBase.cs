// Part of the Infragistics stand-in: the grid control: binds a DataSet/DataTable/DataView/list, keeps bands, rows and cells over it and shows them in a hosted DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    [ToolboxItem(false)]
    public class UltraGridBase : Control, ISupportInitialize
    {
        private readonly GridView mView;
        private readonly Label mCaption = new Label { Dock = DockStyle.Top, Visible = false, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.InactiveCaption, ForeColor = SystemColors.InactiveCaptionText };
        private readonly UltraGridLayout mLayout;
        private readonly Selected mSelected;
        private readonly UltraGridUIElement mRootElement;
        private readonly RowScrollRegion mRowScrollRegion;
        private readonly ColScrollRegion mColScrollRegion;
        private object mDataSource;
        private string mDataMember = string.Empty;
        private IList mList;
        private IBindingList mHookedList;
        private RowsCollection mRows;
        private List<UltraGridRow> mFlat = new List<UltraGridRow>();
        private readonly Dictionary<UltraGridRow, int> mFlatIndex = new Dictionary<UltraGridRow, int>();
        private UltraGridRow mActiveRow;
        private UltraGridCell mActiveCell;
        private int mUpdateCount, mInitCount;
        private bool mSyncing, mLoading, mRowsDirty, mViewDirty, mRefreshPosted, mColumnsDirty = true, mColumnsReadOnly;
        private UIElement mLastEntered;
        private int mUserAction;
        private bool mShown = true;
        private Control mParent;
        private Size mParentSize;

        public UltraGridBase()
        {
            mLayout = new UltraGridLayout(this);
            mSelected = new Selected(this);
            mRootElement = new UltraGridUIElement(this);
            mRowScrollRegion = new RowScrollRegion(this);
            mColScrollRegion = new ColScrollRegion(this);
            mView = new GridView(this);
            mView.Dock = DockStyle.Fill;
            Controls.Add(mView);
            Controls.Add(mCaption);
            mRows = new RowsCollection(mLayout.Bands[0], null, null);
            CommitEachCellChange = true;
            HookView();
        }

        #region Events

        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;
        public event InitializeGroupByRowEventHandler InitializeGroupByRow;
        public event InitializeRowsCollectionEventHandler InitializeRowsCollection;
        public event AfterSelectChangeEventHandler AfterSelectChange;
        public event BeforeSelectChangeEventHandler BeforeSelectChange;
        public event DoubleClickRowEventHandler DoubleClickRow;
        public event DoubleClickCellEventHandler DoubleClickCell;
        public event ClickCellEventHandler ClickCell;
        public event EventHandler AfterRowActivate;
        public event RowEventHandler BeforeRowActivate;
        public event CancelableCellEventHandler BeforeCellActivate;
        public event EventHandler AfterCellActivate;
        public event CellEventHandler CellChange;
        public event CellEventHandler AfterCellUpdate;
        /// <summary>Raised when the value list of a cell being edited closes.</summary>
        public event CellEventHandler AfterCellListCloseUp;
        public event BeforeCellUpdateEventHandler BeforeCellUpdate;
        public event CancelableCellEventHandler BeforeEnterEditMode;
        public event EventHandler AfterEnterEditMode;
        public event EventHandler AfterExitEditMode;
        public event RowEventHandler AfterRowUpdate;
        public event RowEventHandler AfterRowInsert;
        public event RowEventHandler AfterRowExpanded;
        public event RowEventHandler AfterRowCollapsed;
        public event CancelableRowEventHandler BeforeRowExpanded;
        public event CancelableRowEventHandler BeforeRowCollapsed;
        public event BandEventHandler AfterSortChange;
        public event ErrorEventHandler Error;
        public event CellDataErrorEventHandler CellDataError;
        public event BeforeRowsDeletedEventHandler BeforeRowsDeleted;
        public event EventHandler AfterRowsDeleted;
        public event FilterCellValueChangedEventHandler FilterCellValueChanged;
        public event AfterRowFilterChangedEventHandler AfterRowFilterChanged;
        public event BeforeRowFilterChangedEventHandler BeforeRowFilterChanged;
        public event BeforeRowFilterDropDownEventHandler BeforeRowFilterDropDown;
        public event AfterRowFilterDropDownPopulateEventHandler AfterRowFilterDropDownPopulate;
        public event BeforeCustomRowFilterDialogEventHandler BeforeCustomRowFilterDialog;
        public event BeforeUltraGridPerformActionEventHandler BeforePerformAction;
        public event BeforeColumnChooserDisplayedEventHandler BeforeColumnChooserDisplayed;
        public event AfterColPosChangedEventHandler AfterColPosChanged;
        public event RowScrollRegionEventHandler AfterRowRegionScroll;
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        #endregion

        #region Properties

        public UltraGridLayout DisplayLayout { get { return mLayout; } }
        public Selected Selected { get { return mSelected; } }
        /// <summary>
        /// Setting this property, or ActiveColScrollRegion on the next line, is ignored in this
        /// stub and the grid's single region stays. In Infragistics, the setter makes the given
        /// scroll region the active one.
        /// </summary>
        public RowScrollRegion ActiveRowScrollRegion { get { return mRowScrollRegion; } set { } }
        public ColScrollRegion ActiveColScrollRegion { get { return mColScrollRegion; } set { } }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public string StyleSetName { get; set; }
        public bool UseFlatMode { get; set; }
        public UpdateMode UpdateMode { get; set; }
        public bool IsBound { get { return mList != null; } }
        internal bool CommitEachCellChange { get; set; }
        internal int RowHeight { get { return mView.RowTemplate.Height; } }

        /// <summary>The layouts of the grid (the display layout and its grid).</summary>
        public LayoutsCollection Layouts { get { return new LayoutsCollection(this); } }
        internal UIElement RootElement { get { return mRootElement; } }
        internal DataGridView View { get { return mView; } }

        public object DataSource
        {
            get { return mDataSource; }
            set { SetDataBinding(value, mDataMember); }
        }

        public string DataMember
        {
            get { return mDataMember; }
            set { SetDataBinding(mDataSource, value); }
        }

        /// <summary>Top-level rows (group-by rows when band 0 is grouped).</summary>
        public RowsCollection Rows
        {
            get
            {
                if (mRowsDirty && !mLoading) ReloadRows();
                return mRows;
            }
        }

        public UltraGridRow ActiveRow
        {
            get { return mActiveRow; }
            set { SetActiveRow(value, true); }
        }

        public UltraGridCell ActiveCell
        {
            get { return mActiveCell; }
            set
            {
                if (value == mActiveCell) return;
                if (value != null && !RaiseBeforeCellActivate(value)) return;
                mActiveCell = value;
                if (value != null) SetActiveRow(value.Row, true);
                SelectViewCell(value);
                if (AfterCellActivate != null) AfterCellActivate(this, EventArgs.Empty);
            }
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            set { base.ContextMenuStrip = value; mView.ContextMenuStrip = value; }
        }

        /// <summary>The caption shown above the grid (unless the layout hides it).</summary>
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; ShowCaption(); }
        }

        private void ShowCaption()
        {
            mCaption.Text = Text;
            mCaption.Font = new Font(Font, FontStyle.Bold);
            mCaption.Height = Font.Height + 6;
            Appearance ca = mLayout.CaptionVisible == DefaultableBoolean.False ? null : mLayout.CaptionAppearanceOrNull;
            if (ca != null) ca.ApplyTo(mCaption);
            mCaption.Visible = mLayout.CaptionVisible != DefaultableBoolean.False && !string.IsNullOrEmpty(Text) && !(this is UltraCombo);
        }

        #endregion

        #region Binding

        public void SetDataBinding(object dataSource, string dataMember)
        {
            SetDataBinding(dataSource, dataMember, false);
        }

        public void SetDataBinding(object dataSource, string dataMember, bool hideNewColumns)
        {
            SetDataBinding(dataSource, dataMember, hideNewColumns, false);
        }

        public void SetDataBinding(object dataSource, string dataMember, bool hideNewColumns, bool hideNewBands)
        {
            // The hideNewBands argument is ignored in this stub: new child bands are always built
            // and shown. Infragistics hides the bands that the binding adds when this argument is
            // true.
            mDataSource = dataSource;
            mDataMember = dataMember ?? string.Empty;
            if (mInitCount > 0) return;
            // A binding made on another thread is made on the grid's own, so its view is never built on two at once.
            if (InvokeRequired) Invoke(new Action(() => Rebind(hideNewColumns)));
            else Rebind(hideNewColumns);
        }

        /// <summary>Re-reads the structure and rows of the data source.</summary>
        public void DataBind()
        {
            Rebind(false);
        }

        private static IList ResolveList(object dataSource, string dataMember)
        {
            if (dataSource == null) return null;
            DataSet ds = dataSource as DataSet;
            if (ds != null && string.IsNullOrEmpty(dataMember)) return ds.Tables.Count > 0 ? ds.Tables[0].DefaultView : null;
            DataTable table = dataSource as DataTable;
            if (table != null && string.IsNullOrEmpty(dataMember)) return table.DefaultView;
            try
            {
                object list = ListBindingHelper.GetList(dataSource, dataMember);
                // Any other sequence (such as a dictionary, whose rows show Key and Value) is shown as a list of its items.
                Type sequence = list == null || list is IList || list is string ? null : Array.Find(list.GetType().GetInterfaces(), i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
                if (sequence == null) return list as IList;
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(sequence.GetGenericArguments()));
                foreach (object item in (IEnumerable)list) items.Add(item);
                return items;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private void Rebind(bool hideNewColumns)
        {
            Unhook();
            mList = ResolveList(mDataSource, mDataMember);
            mSelected.Rows.Set(new UltraGridRow[0]);
            mSelected.Cells.Set(new UltraGridCell[0]);
            mActiveRow = null;
            mActiveCell = null;
            if (mList == null)
            {
                foreach (UltraGridBand b in mLayout.Bands)
                {
                    foreach (UltraGridColumn c in b.Columns) c.mDescriptor = null;
                }
                mRows = new RowsCollection(mLayout.Bands[0], null, null);
                mColumnsDirty = true;
                RefreshView();
                return;
            }
            BeginUpdate();
            try
            {
                BuildBands(hideNewColumns);
                Hook(mList);
                if (InitializeLayout != null) InitializeLayout(this, new InitializeLayoutEventArgs(mLayout));
                mRows = new RowsCollection(mLayout.Bands[0], null, mList);
                LoadRows();
                mColumnsDirty = true;
                mRowsBoundWhileSuspended = mRowSyncSuspended > 0;
            }
            finally
            {
                EndUpdate();
            }
        }

        private void BuildBands(bool hideNewColumns)
        {
            PropertyDescriptorCollection props = ListBindingHelper.GetListItemProperties(mList);
            string key = ListName(mList);
            UltraGridBand band0 = mLayout.Bands.Find(key);
            if (band0 == null)
            {
                band0 = mLayout.Bands.Count > 0 ? mLayout.Bands[0] : mLayout.Bands.Add(new UltraGridBand(key, -1));
                band0.Key = key;
            }
            else if (mLayout.Bands.IndexOf(band0) != 0)
            {
                mLayout.Bands.InternalRemove(band0);
                mLayout.Bands.InternalInsert(0, band0);
            }
            List<UltraGridBand> used = new List<UltraGridBand> { band0 };
            BuildBand(band0, null, null, props, hideNewColumns, used, 1);
            foreach (UltraGridBand b in mLayout.Bands)
            {
                if (!used.Contains(b)) mLayout.Bands.InternalRemove(b);
            }
        }

        private void BuildBand(UltraGridBand band, UltraGridBand parent, PropertyDescriptor childDescriptor, PropertyDescriptorCollection props,
            bool hideNewColumns, List<UltraGridBand> used, int depth)
        {
            band.mParentBand = parent;
            band.mChildDescriptor = childDescriptor;
            band.mItemProperties = props;
            List<PropertyDescriptor> children = new List<PropertyDescriptor>();
            foreach (UltraGridColumn c in band.Columns)
            {
                if (c.mDescriptor != null && props.Find(c.Key, true) == null) band.Columns.InternalRemove(c);
            }
            foreach (PropertyDescriptor p in props)
            {
                if (typeof(IList).IsAssignableFrom(p.PropertyType) && !p.PropertyType.IsArray)
                {
                    children.Add(p);
                    continue;
                }
                UltraGridColumn column = band.Columns.Find(p.Name);
                if (column == null)
                {
                    column = new UltraGridColumn(p.Name);
                    column.mBand = band;
                    // Bound columns come before the unbound ones, so a bound column's index is its data column's.
                    UltraGridColumn unbound = Array.Find(band.Columns.All, c => c.mDescriptor == null && props.Find(c.Key, true) == null);
                    if (unbound == null) band.Columns.InternalAdd(column);
                    else band.Columns.InternalInsert(band.Columns.IndexOf(unbound), column);
                    if (hideNewColumns) column.Hidden = true;
                    DataColumn dc = DataColumnOf(p);
                    if (dc != null && !string.IsNullOrEmpty(dc.Caption) && dc.Caption != dc.ColumnName) column.Header.Caption = dc.Caption;
                }
                column.mDescriptor = p;
            }
            // Bands stop at a depth of 8 here even when MaxBandDepth allows more, while
            // Infragistics accepts MaxBandDepth values up to 100.
            if (mLayout.ViewStyle == ViewStyle.SingleBand || depth >= Math.Min(mLayout.MaxBandDepth, 8)) return;
            foreach (PropertyDescriptor p in children)
            {
                UltraGridBand child = mLayout.Bands.Find(p.Name);
                if (child == null || used.Contains(child))
                {
                    if (child != null) continue;
                    child = mLayout.Bands.Add(new UltraGridBand(p.Name, band.Index));
                }
                used.Add(child);
                PropertyDescriptorCollection childProps;
                try
                {
                    childProps = ListBindingHelper.GetListItemProperties(mList, Chain(band, p));
                }
                catch (Exception)
                {
                    continue;
                }
                BuildBand(child, band, p, childProps, hideNewColumns, used, depth + 1);
            }
        }

        private static PropertyDescriptor[] Chain(UltraGridBand band, PropertyDescriptor last)
        {
            List<PropertyDescriptor> chain = new List<PropertyDescriptor> { last };
            for (UltraGridBand b = band; b != null && b.mChildDescriptor != null; b = b.mParentBand) chain.Insert(0, b.mChildDescriptor);
            return chain.ToArray();
        }

        private static DataColumn DataColumnOf(PropertyDescriptor p)
        {
            return null;
        }

        private static string ListName(IList list)
        {
            DataView view = list as DataView;
            if (view != null && view.Table != null) return view.Table.TableName;
            ITypedList typed = list as ITypedList;
            string name = typed == null ? null : typed.GetListName(null);
            if (!string.IsNullOrEmpty(name)) return name;
            Type itemType = ListBindingHelper.GetListItemType(list);
            return itemType == null ? "List" : itemType.Name;
        }

        private void Hook(IList list)
        {
            mHookedList = list as IBindingList;
            if (mHookedList != null) mHookedList.ListChanged += OnListChanged;
        }

        private void Unhook()
        {
            if (mHookedList != null) mHookedList.ListChanged -= OnListChanged;
            mHookedList = null;
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            // A column added to the bound table is in the grid at once, as its callers expect.
            if (!mLoading && e.ListChangedType == ListChangedType.PropertyDescriptorAdded && !InvokeRequired) { Rebind(false); return; }
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorDeleted
                || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                // A BindingSource that gets another data source changes the grid's structure at once.
                if (!mLoading && sender is BindingSource && !InvokeRequired) Rebind(false);
                else if (!mLoading) BeginInvokeSafe(() => Rebind(false));
                return;
            }
            if (e.ListChangedType == ListChangedType.ItemChanged && e.NewIndex >= 0 && e.NewIndex < mList.Count && !mRowsDirty)
            {
                UltraGridRow row = mRows.GetRowWithListIndex(e.NewIndex);
                if (row != null)
                {
                    if (!mLoading) FireInitializeRow(row, true);
                    InvalidateRow(row);
                    return;
                }
            }
            mRowsDirty = true;
            PostRefresh();
        }

        internal void ReloadData()
        {
            if (mList == null) return;
            mRowsDirty = true;
            ReloadRows();
            RefreshView();
        }

        private void ReloadRows()
        {
            mRowsDirty = false;
            LoadRows();
        }

        private void LoadRows()
        {
            mLoading = true;
            try
            {
                mRowsDirty = false;
                mRows.Load(this);
                mSelected.Rows.RemoveWhere(r => r.IsDeleted);
                if (mActiveRow != null && mActiveRow.IsDeleted) mActiveRow = null;
            }
            finally
            {
                mLoading = false;
            }
            mViewDirty = true;
        }

        private void PostRefresh()
        {
            if (mRefreshPosted) return;
            mRefreshPosted = true;
            if (!BeginInvokeSafe(DoPostedRefresh)) DoPostedRefresh();
        }

        private void DoPostedRefresh()
        {
            mRefreshPosted = false;
            if (IsDisposed) return;
            if (mRowsDirty) ReloadRows();
            RefreshView();
        }

        private bool BeginInvokeSafe(Action action)
        {
            if (!IsHandleCreated || IsDisposed) return false;
            try
            {
                BeginInvoke(action);
                return true;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        #endregion

        #region Model callbacks

        internal void FireInitializeRowsCollection(RowsCollection rows)
        {
            if (InitializeRowsCollection != null) InitializeRowsCollection(this, new InitializeRowsCollectionEventArgs(rows));
        }

        // The row whose InitializeRow runs: values its handler sets raise no second one for it.
        private UltraGridRow mInitializingRow;

        internal void FireInitializeRow(UltraGridRow row, bool reInitialize)
        {
            if (InitializeRow != null && !row.IsGroupByRow && !row.IsFilterRow && row != mInitializingRow)
            {
                UltraGridRow outer = mInitializingRow;
                mInitializingRow = row;
                try
                {
                    InitializeRow(this, new InitializeRowEventArgs(row, reInitialize));
                }
                finally
                {
                    mInitializingRow = outer;
                }
            }
        }

        internal void FireInitializeGroupByRow(UltraGridGroupByRow row)
        {
            if (InitializeGroupByRow != null) InitializeGroupByRow(this, new InitializeGroupByRowEventArgs(row, false));
        }

        internal void OnLayoutChanged(bool structure)
        {
            if (structure) mColumnsDirty = true;
            mViewDirty = true;
            PostRefresh();
        }

        internal void OnRowsStructureChanged()
        {
            mViewDirty = true;
            PostRefresh();
        }

        internal void OnSortChanged(UltraGridBand band)
        {
            if (mList == null) return;
            RearrangeAll();
        }

        internal void OnFilterChanged(UltraGridBand band)
        {
            if (mList == null) return;
            RearrangeAll();
        }

        private void RearrangeAll()
        {
            if (mLoading) return;
            if (mRowsDirty) ReloadRows();
            mRows.Arrange();
            foreach (UltraGridRow r in mRows.GetAllNonGroupByRows()) RearrangeChildren(r);
            mViewDirty = true;
            PostRefresh();
        }

        private static void RearrangeChildren(UltraGridRow row)
        {
            if (!row.IsExpanded) return;
            foreach (UltraGridChildBand cb in row.ChildBands)
            {
                cb.Rows.Arrange();
                foreach (UltraGridRow r in cb.Rows.GetAllNonGroupByRows()) RearrangeChildren(r);
            }
        }

        internal bool OnExpandChanging(UltraGridRow row, bool expanding)
        {
            CancelableRowEventArgs e = new CancelableRowEventArgs(row);
            if (expanding && BeforeRowExpanded != null) BeforeRowExpanded(this, e);
            if (!expanding && BeforeRowCollapsed != null) BeforeRowCollapsed(this, e);
            return !e.Cancel;
        }

        internal void OnExpandChanged(UltraGridRow row, bool expanded)
        {
            if (expanded && AfterRowExpanded != null) AfterRowExpanded(this, new RowEventArgs(row));
            if (!expanded && AfterRowCollapsed != null) AfterRowCollapsed(this, new RowEventArgs(row));
        }

        internal bool OnBeforeCellUpdate(UltraGridCell cell, object newValue)
        {
            if (BeforeCellUpdate == null) return true;
            BeforeCellUpdateEventArgs e = new BeforeCellUpdateEventArgs(cell, newValue);
            BeforeCellUpdate(this, e);
            return !e.Cancel;
        }

        internal void OnAfterCellUpdate(UltraGridCell cell)
        {
            InvalidateRow(cell.Row);
            if (AfterCellUpdate != null) AfterCellUpdate(this, new CellEventArgs(cell));
        }

        internal bool OnBeforeSelectChange(Type type, IList newItems)
        {
            if (BeforeSelectChange == null || mSyncing) return true;
            BeforeSelectChangeEventArgs e = new BeforeSelectChangeEventArgs(type, new Selected(mSelected, type, newItems));
            BeforeSelectChange(this, e);
            return !e.Cancel;
        }

        internal void OnSelectionChangedByCode(Type type)
        {
            ShowSelection();
            if (AfterSelectChange != null) AfterSelectChange(this, new AfterSelectChangeEventArgs(type));
        }

        /// <summary>Adds a new item to the band's list, and returns its row (made active).</summary>
        internal UltraGridRow AddNewRow(UltraGridBand band)
        {
            IList list = band.Index == 0 ? mList : (mActiveRow != null ? ListOfChildBand(band) : null);
            IBindingList bl = list as IBindingList;
            if (bl == null || !bl.AllowNew) throw new InvalidOperationException("The bound list does not allow new rows.");
            object item = bl.AddNew();
            DataRowView view = item as DataRowView;
            if (view != null) view.EndEdit();
            UltraGridRow parent = band.Index == 0 ? null : mActiveRow;
            while (parent != null && parent.Band != band.ParentBand) parent = parent.ParentRow;
            if (parent != null) parent.ResetChildBands();
            ReloadRows();
            UltraGridRow row = FindRow(item, band);
            RefreshView();
            if (row != null)
            {
                if (AfterRowInsert != null) AfterRowInsert(this, new RowEventArgs(row));
                ActiveRow = row;
            }
            return row;
        }

        private IList ListOfChildBand(UltraGridBand band)
        {
            UltraGridRow parent = mActiveRow;
            while (parent != null && parent.Band != band.ParentBand) parent = parent.ParentRow;
            if (parent == null) return null;
            // Read again from the parent item: a child view made before the parent's key was set would file the row under no parent.
            parent.ResetChildBands();
            UltraGridChildBand cb = parent.ChildBands[band];
            return cb == null ? null : cb.Rows.List;
        }

        private UltraGridRow FindRow(object item, UltraGridBand band)
        {
            object key = item is DataRowView ? (object)((DataRowView)item).Row : item;
            foreach (UltraGridRow r in AllDataRows(mRows))
            {
                object k = r.ListObject is DataRowView ? (object)((DataRowView)r.ListObject).Row : r.ListObject;
                if (Equals(k, key)) return r;
            }
            return null;
        }

        private static IEnumerable<UltraGridRow> AllDataRows(RowsCollection rows)
        {
            foreach (UltraGridRow r in rows.GetAllNonGroupByRows())
            {
                yield return r;
                // A row added to a collapsed parent's band is found too.
                foreach (UltraGridChildBand cb in r.ChildBands)
                {
                    foreach (UltraGridRow c in AllDataRows(cb.Rows)) yield return c;
                }
            }
        }

        /// <summary>Deletes rows from their lists after the BeforeRowsDeleted event (and the prompt, when asked).</summary>
        internal bool DeleteRows(UltraGridRow[] rows, bool displayPrompt)
        {
            BeforeRowsDeletedEventArgs e = new BeforeRowsDeletedEventArgs(rows, displayPrompt);
            if (BeforeRowsDeleted != null) BeforeRowsDeleted(this, e);
            if (e.Cancel) return false;
            if (e.DisplayPromptMsg && MessageBox.Show(this, string.Format("You have selected {0} row(s) for deletion. Choose Yes to delete the row(s) or No to exit.", rows.Length),
                "Delete Rows", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            foreach (UltraGridRow r in rows)
            {
                mSelected.Rows.RemoveWhere(x => x == r);
                if (mActiveRow == r) mActiveRow = null;
                r.DeleteFromList();
            }
            mRowsDirty = true;
            ReloadRows();
            RefreshView();
            if (AfterRowsDeleted != null) AfterRowsDeleted(this, EventArgs.Empty);
            return true;
        }

        public void DeleteSelectedRows()
        {
            DeleteSelectedRows(true);
        }

        public void DeleteSelectedRows(bool displayPrompt)
        {
            if (mSelected.Rows.Count > 0) DeleteRows(new List<UltraGridRow>(mSelected.Rows).ToArray(), displayPrompt);
        }

        #endregion

        #region Update batching

        public void BeginUpdate()
        {
            mUpdateCount++;
        }

        public void EndUpdate()
        {
            EndUpdate(true);
        }

        public void EndUpdate(bool invalidate)
        {
            // The invalidate argument is ignored in this stub: the view is rebuilt whenever the
            // outermost EndUpdate finds the rows or columns dirty. In Infragistics, the argument
            // decides whether the control is invalidated.
            if (mUpdateCount > 0) mUpdateCount--;
            if (mUpdateCount == 0 && (mViewDirty || mColumnsDirty)) RefreshView();
        }

        private int mRowSyncSuspended;
        private bool mRowsBoundWhileSuspended;

        public void SuspendRowSynchronization()
        {
            mRowSyncSuspended++;
            BeginUpdate();
        }

        /// <summary>Rows bound while row synchronization was suspended get their InitializeRow now.</summary>
        public void ResumeRowSynchronization()
        {
            EndUpdate();
            if (mRowSyncSuspended > 0 && --mRowSyncSuspended == 0 && mRowsBoundWhileSuspended)
            {
                mRowsBoundWhileSuspended = false;
                foreach (UltraGridRow r in mRows.GetAllNonGroupByRows()) FireInitializeRow(r, false);
            }
        }

        public void BeginInit()
        {
            mInitCount++;
        }

        public void EndInit()
        {
            if (mInitCount > 0) mInitCount--;
            if (mInitCount == 0 && mDataSource != null && mList == null) Rebind(false);
        }

        public override void Refresh()
        {
            if (mRowsDirty) ReloadRows();
            mViewDirty = true;
            RefreshView();
            base.Refresh();
        }

        #endregion

        #region Display

        /// <summary>The rows in shown order: group-by rows, data rows and expanded child rows.</summary>
        private List<UltraGridRow> Flatten()
        {
            List<UltraGridRow> flat = new List<UltraGridRow>();
            AddRows(flat, mRows);
            return flat;
        }

        internal int VisibleRowCountOf(RowsCollection rows)
        {
            List<UltraGridRow> flat = new List<UltraGridRow>();
            AddRows(flat, rows);
            return flat.Count;
        }

        private void AddRows(List<UltraGridRow> flat, RowsCollection rows)
        {
            foreach (UltraGridRow r in rows)
            {
                if (r.HiddenResolved) continue;
                UltraGridGroupByRow g = r as UltraGridGroupByRow;
                if (g != null)
                {
                    if (g.Rows.GetFilteredInNonGroupByRows().Length == 0 && g.Rows.Count > 0) continue;
                    flat.Add(g);
                    if (g.IsExpanded) AddRows(flat, g.Rows);
                    continue;
                }
                flat.Add(r);
                if (r.IsExpanded)
                {
                    foreach (UltraGridChildBand cb in r.ChildBands)
                    {
                        if (!cb.Band.Hidden) AddRows(flat, cb.Rows);
                    }
                }
            }
        }

        private List<UltraGridColumn> mShownColumns = new List<UltraGridColumn>();

        private void BuildColumns()
        {
            mColumnsDirty = false;
            // Only band 0's columns become the view's columns. A child band's row fills those same
            // slots with its own band's visible columns, in order and under band 0's headers.
            // Infragistics gives each band its own column headers.
            UltraGridBand band = mLayout.Bands[0];
            mShownColumns = band.Columns.InVisibleOrder().FindAll(c => !c.Hidden);
            mView.Columns.Clear();
            bool readOnlyBand = mColumnsReadOnly = ReadOnlyBand();
            foreach (UltraGridColumn c in mShownColumns)
            {
                DataGridViewColumn gc;
                Type t = System.Nullable.GetUnderlyingType(c.DataType) ?? c.DataType;
                if ((t == typeof(bool) && c.ValueList == null) || c.Style == ColumnStyle.CheckBox)
                {
                    gc = new DataGridViewCheckBoxColumn();
                }
                else if (c.ValueList != null && !readOnlyBand && c.CellActivation == Activation.AllowEdit && c.Style != ColumnStyle.Edit)
                {
                    DataGridViewComboBoxColumn cc = new DataGridViewComboBoxColumn { DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing, FlatStyle = FlatStyle.Flat };
                    foreach (ValueListItem item in c.ValueList.GetItems())
                    {
                        string text = item.DisplayText ?? string.Empty;
                        if (!cc.Items.Contains(text)) cc.Items.Add(text);
                    }
                    if (!cc.Items.Contains(string.Empty)) cc.Items.Add(string.Empty);
                    gc = cc;
                }
                else if (typeof(Image).IsAssignableFrom(t) || c.Style == ColumnStyle.Image)
                {
                    DataGridViewImageColumn ic = new DataGridViewImageColumn();
                    ic.ImageLayout = DataGridViewImageCellLayout.Normal;
                    ic.DefaultCellStyle.NullValue = null;
                    gc = ic;
                }
                else
                {
                    gc = new DataGridViewTextBoxColumn();
                }
                gc.Tag = c;
                gc.Name = c.Key;
                gc.HeaderText = c.Header.Caption;
                gc.ToolTipText = c.Header.ToolTipText ?? string.Empty;
                gc.Width = Math.Max(c.Width, 5);
                if (c.MinWidth > 0) gc.MinimumWidth = Math.Min(c.MinWidth, gc.Width);
                gc.SortMode = DataGridViewColumnSortMode.Programmatic;
                // Under a filter row, text columns stay open for its cells; their data cells are refused in View_CellBeginEdit.
                gc.ReadOnly = !(gc is DataGridViewTextBoxColumn && mRows.FilterRow != null) && (readOnlyBand || c.CellActivation != Activation.AllowEdit || c.Style == ColumnStyle.Image);
                Appearance ha = c.Header.AppearanceOrNull;
                if (ha != null) ha.ApplyTo(gc.HeaderCell.Style, Font);
                mView.Columns.Add(gc);
            }
            ApplyAutoFit();
        }

        private void ApplyAutoFit()
        {
            AutoFitStyle fit = mLayout.AutoFitStyle;
            for (int i = 0; i < mView.Columns.Count; i++)
            {
                DataGridViewColumn gc = mView.Columns[i];
                bool fill = fit == AutoFitStyle.ResizeAllColumns || (fit == AutoFitStyle.ExtendLastColumn && i == mView.Columns.Count - 1);
                if (fill) gc.FillWeight = Math.Max(1, ((UltraGridColumn)gc.Tag).Width);
                gc.AutoSizeMode = fill ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
            }
        }

        private void ApplyViewSettings()
        {
            ShowCaption();
            UltraGridBand band = mLayout.Bands[0];
            CellClickAction click = band.Resolve(o => o.CellClickAction, CellClickAction.Edit);
            SelectType rowSelect = band.Resolve(o => o.SelectTypeRow, SelectType.Extended);
            // Where cells can't be selected, a click in a cell selects its row.
            bool cellSelect = band.Resolve(o => o.SelectTypeCell, SelectType.Extended) != SelectType.None;
            mView.SelectionMode = click == CellClickAction.RowSelect || !cellSelect ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
            mView.MultiSelect = rowSelect == SelectType.Extended || rowSelect == SelectType.ExtendedAutoDrag;
            mView.RowHeadersVisible = band.Resolve(o => o.RowSelectors, DefaultableBoolean.True) != DefaultableBoolean.False || HasExpandableRows();
            mView.ColumnHeadersVisible = band.ColHeadersVisible;
            mView.AllowUserToOrderColumns = band.Resolve(o => o.AllowColMoving, AllowColMoving.WithinBand) != AllowColMoving.NotAllowed;
            mView.AllowUserToResizeColumns = band.Resolve(o => o.AllowColSizing, AllowColSizing.Free) != AllowColSizing.None;
            mView.AllowUserToResizeRows = false;
            mView.ReadOnly = false;
            Appearance back = mLayout.AppearanceOrNull;
            mView.BackgroundColor = back != null && !back.BackColor.IsEmpty && back.BackColor.A == 255 ? back.BackColor : SystemColors.Window;
            Appearance header = mLayout.Override.HeaderAppearanceOrNull ?? (band.OverrideOrNull == null ? null : band.OverrideOrNull.HeaderAppearanceOrNull);
            if (header != null && (!header.BackColor.IsEmpty || !header.ForeColor.IsEmpty))
            {
                mView.EnableHeadersVisualStyles = false;
                header.ApplyTo(mView.ColumnHeadersDefaultCellStyle, Font);
            }
            int minHeight = mLayout.Override.MinRowHeight;
            mView.RowTemplate.Height = Math.Max(minHeight, Font.Height + 6);
        }

        private bool ReadOnlyBand()
        {
            return mLayout.Bands[0].Resolve(o => o.AllowUpdate, DefaultableBoolean.True) == DefaultableBoolean.False;
        }

        private bool HasExpandableRows()
        {
            return mLayout.Bands.Count > 1 || mLayout.Bands[0].SortedColumns.GroupByCount > 0;
        }

        /// <summary>Re-fills the hosted view from the row model, keeping selection, current row and scroll position.</summary>
        internal void RefreshView()
        {
            if (mUpdateCount > 0 || mInitCount > 0)
            {
                mViewDirty = true;
                return;
            }
            mViewDirty = false;
            if (mRowsDirty) ReloadRows();
            mSyncing = true;
            try
            {
                int firstShown = mView.FirstDisplayedScrollingRowIndex;
                mView.Rows.Clear();
                // Columns are made read-only with the band: once its AllowUpdate changes they are made again.
                if (mColumnsDirty || mColumnsReadOnly != ReadOnlyBand()) BuildColumns();
                ApplyViewSettings();
                mFlat = Flatten();
                mFlatIndex.Clear();
                List<DataGridViewRow> rows = new List<DataGridViewRow>();
                UltraGridFilterRow filterRow = mRows.FilterRow;
                if (filterRow != null && mView.Columns.Count > 0) rows.Add(MakeViewRow(filterRow, 0));
                foreach (UltraGridRow r in mFlat)
                {
                    mFlatIndex[r] = rows.Count;
                    if (mView.Columns.Count > 0) rows.Add(MakeViewRow(r, rows.Count));
                }
                if (rows.Count > 0) mView.Rows.AddRange(rows.ToArray());
                if (filterRow != null && mView.Rows.Count > 0) mView.Rows[0].Frozen = true;
                ShowSelection();
                ShowActiveRow();
                if (firstShown >= 0 && firstShown < mView.Rows.Count)
                {
                    try { mView.FirstDisplayedScrollingRowIndex = firstShown; } catch (InvalidOperationException) { }
                }
            }
            finally
            {
                mSyncing = false;
            }
        }

        private DataGridViewRow MakeViewRow(UltraGridRow r, int index)
        {
            DataGridViewRow gr = new DataGridViewRow();
            gr.CreateCells(mView);
            gr.Tag = r;
            FillViewRow(gr, r);
            return gr;
        }

        private void FillViewRow(DataGridViewRow gr, UltraGridRow r)
        {
            UltraGridGroupByRow g = r as UltraGridGroupByRow;
            if (g != null)
            {
                gr.HeaderCell.Value = g.IsExpanded ? "-" : "+";
                for (int i = 0; i < gr.Cells.Count; i++)
                {
                    gr.Cells[i].Value = EmptyValue(gr.Cells[i]);
                    gr.Cells[i].ReadOnly = true;
                }
                return;
            }
            bool expandable = !r.IsFilterRow && mLayout.Bands.Count > 1 && r.HasChild();
            gr.HeaderCell.Value = expandable ? (r.IsExpanded ? "-" : "+") : null;
            List<UltraGridColumn> columns = r.Band == mLayout.Bands[0] ? mShownColumns : r.Band.Columns.InVisibleOrder().FindAll(c => !c.Hidden);
            for (int i = 0; i < gr.Cells.Count; i++)
            {
                UltraGridColumn column = i < columns.Count ? columns[i] : null;
                if (column == null)
                {
                    gr.Cells[i].Value = EmptyValue(gr.Cells[i]);
                    gr.Cells[i].ReadOnly = true;
                    continue;
                }
                UltraGridCell cell = r.Cells[column];
                object value;
                if (r.IsFilterRow)
                {
                    value = gr.Cells[i] is DataGridViewTextBoxCell || gr.Cells[i] is DataGridViewComboBoxCell ? cell.Text : EmptyValue(gr.Cells[i]);
                    // Filter cells take typing where the band's data cells are read-only.
                    gr.Cells[i].ReadOnly = !(gr.Cells[i] is DataGridViewTextBoxCell);
                }
                else if (r.Band != mLayout.Bands[0] && !(gr.Cells[i] is DataGridViewTextBoxCell))
                {
                    value = EmptyValue(gr.Cells[i]);
                    gr.Cells[i].ToolTipText = cell.Text;
                }
                else if (gr.Cells[i] is DataGridViewCheckBoxCell)
                {
                    object v = cell.Value;
                    EmbeddableEditorBase editor = column.EditorOrNull;
                    if (editor != null) v = editor.ConvertValue(v, ConversionDirection.OwnerToEditor);
                    value = v is bool ? v : (object)(v != null && !(v is DBNull) && IsTrue(v));
                }
                else if (gr.Cells[i] is DataGridViewImageCell)
                {
                    value = cell.Value as Image;
                }
                else if (gr.Cells[i] is DataGridViewComboBoxCell)
                {
                    string text = cell.Text ?? string.Empty;
                    DataGridViewComboBoxColumn cc = mView.Columns[i] as DataGridViewComboBoxColumn;
                    if (cc != null && !cc.Items.Contains(text)) cc.Items.Add(text);
                    value = text;
                }
                else
                {
                    value = cell.Text;
                }
                gr.Cells[i].Value = value;
                gr.Cells[i].ToolTipText = cell.ToolTipText ?? r.ToolTipText ?? string.Empty;
            }
        }

        /// <summary>The blank value of a view cell of any kind.</summary>
        private static object EmptyValue(DataGridViewCell cell)
        {
            if (cell is DataGridViewCheckBoxCell) return false;
            if (cell is DataGridViewImageCell) return null;
            return string.Empty;
        }

        /// <summary>Draws a group-by row's description across the whole row.</summary>
        private void View_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            UltraGridGroupByRow g = RowOfViewIndex(e.RowIndex) as UltraGridGroupByRow;
            if (g == null) return;
            int left = mView.RowHeadersVisible ? mView.RowHeadersWidth : 0;
            Rectangle r = new Rectangle(e.RowBounds.Left + left, e.RowBounds.Top, Math.Max(0, e.RowBounds.Width - left), e.RowBounds.Height - 1);
            Appearance ga = mLayout.Override.GroupByRowAppearanceOrNull;
            Color back = ga != null && !ga.BackColor.IsEmpty && ga.BackColor.A == 255 ? ga.BackColor : Color.Gainsboro;
            if (mSelected.Rows.Contains(g)) back = SystemColors.Highlight;
            using (Brush b = new SolidBrush(back)) e.Graphics.FillRectangle(b, r);
            using (Font bold = new Font(Font, FontStyle.Bold))
            {
                TextRenderer.DrawText(e.Graphics, new string(' ', 4 * Depth(g)) + (g.Description ?? g.DefaultDescription), ga != null ? ga.FontData.CreateFont(bold) : bold,
                    r, ga != null && !ga.ForeColor.IsEmpty ? ga.ForeColor : SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        private static bool IsTrue(object v)
        {
            string s = v.ToString();
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("Y", StringComparison.OrdinalIgnoreCase);
        }

        private static int Depth(UltraGridRow r)
        {
            int d = 0;
            for (UltraGridRow p = r.ParentRow; p != null; p = p.ParentRow) d++;
            return d;
        }

        internal void InvalidateRow(UltraGridRow row)
        {
            int index;
            if (mSyncing || mViewDirty || !mFlatIndex.TryGetValue(row, out index) || index >= mView.Rows.Count) return;
            mSyncing = true;
            try
            {
                FillViewRow(mView.Rows[index], row);
                mView.InvalidateRow(index);
            }
            finally
            {
                mSyncing = false;
            }
        }

        private void ShowSelection()
        {
            bool old = mSyncing;
            mSyncing = true;
            try
            {
                mView.ClearSelection();
                foreach (UltraGridRow r in mSelected.Rows)
                {
                    int index;
                    if (mFlatIndex.TryGetValue(r, out index) && index < mView.Rows.Count) mView.Rows[index].Selected = true;
                }
            }
            finally
            {
                mSyncing = old;
            }
        }

        private void ShowActiveRow()
        {
            int index;
            if (mActiveRow == null || !mFlatIndex.TryGetValue(mActiveRow, out index) || index >= mView.Rows.Count) return;
            int col = mView.CurrentCell != null ? mView.CurrentCell.ColumnIndex : FirstVisibleViewColumn();
            if (col < 0) return;
            bool old = mSyncing;
            mSyncing = true;
            try
            {
                bool selected = mView.Rows[index].Selected;
                mView.CurrentCell = mView.Rows[index].Cells[col];
                if (!selected && mView.SelectionMode == DataGridViewSelectionMode.FullRowSelect && !mSelected.Rows.Contains(mActiveRow)) mView.Rows[index].Selected = false;
                ShowSelection();
            }
            catch (InvalidOperationException)
            {
            }
            catch (ArgumentOutOfRangeException)
            {
                // Mono's grid view refuses a current cell while its rows are being laid out.
            }
            finally
            {
                mSyncing = old;
            }
        }

        private int FirstVisibleViewColumn()
        {
            for (int i = 0; i < mView.Columns.Count; i++)
            {
                if (mView.Columns[i].Visible) return i;
            }
            return -1;
        }

        private void SetActiveRow(UltraGridRow row, bool showInView)
        {
            if (row == mActiveRow) return;
            if (BeforeRowActivate != null && row != null) BeforeRowActivate(this, new RowEventArgs(row));
            mActiveRow = row;
            if (mActiveCell != null && mActiveCell.Row != row) mActiveCell = null;
            if (showInView && row != null) EnsureVisible(row);
            if (showInView) ShowActiveRow();
            if (AfterRowActivate != null && row != null) AfterRowActivate(this, EventArgs.Empty);
        }

        private bool RaiseBeforeCellActivate(UltraGridCell cell)
        {
            if (BeforeCellActivate == null) return true;
            CancelableCellEventArgs e = new CancelableCellEventArgs(cell);
            BeforeCellActivate(this, e);
            return !e.Cancel;
        }

        private void SelectViewCell(UltraGridCell cell)
        {
            if (cell == null) return;
            int index, col = ViewColumnOf(cell.Column);
            if (col < 0 || !mFlatIndex.TryGetValue(cell.Row, out index))
            {
                if (cell.Row.IsFilterRow && mRows.FilterRow == cell.Row && mView.Rows.Count > 0) index = 0;
                else return;
            }
            if (index >= mView.Rows.Count || col < 0) return;
            bool old = mSyncing;
            mSyncing = true;
            try { mView.CurrentCell = mView.Rows[index].Cells[col]; }
            catch (InvalidOperationException) { }
            finally { mSyncing = old; }
        }

        private int ViewColumnOf(UltraGridColumn column)
        {
            for (int i = 0; i < mView.Columns.Count; i++)
            {
                if (mView.Columns[i].Tag == column) return i;
            }
            return -1;
        }

        internal int VisibleIndexOf(UltraGridRow row)
        {
            if (mViewDirty) RefreshView();
            int i;
            return mFlatIndex.TryGetValue(row, out i) ? mFlat.IndexOf(row) : -1;
        }

        internal UltraGridRow RowAtVisibleIndex(int visibleIndex)
        {
            if (mViewDirty) RefreshView();
            return visibleIndex >= 0 && visibleIndex < mFlat.Count ? mFlat[visibleIndex] : null;
        }

        private UltraGridRow RowOfViewIndex(int viewIndex)
        {
            return viewIndex >= 0 && viewIndex < mView.Rows.Count ? mView.Rows[viewIndex].Tag as UltraGridRow : null;
        }

        private UltraGridColumn ColumnOfViewCell(UltraGridRow row, int viewColumn)
        {
            if (viewColumn < 0 || viewColumn >= mView.Columns.Count || row == null || row.IsGroupByRow) return null;
            if (row.Band == mLayout.Bands[0]) return mView.Columns[viewColumn].Tag as UltraGridColumn;
            List<UltraGridColumn> cols = row.Band.Columns.InVisibleOrder().FindAll(c => !c.Hidden);
            return viewColumn < cols.Count ? cols[viewColumn] : null;
        }

        internal int FirstDisplayedIndex
        {
            get
            {
                int i = mView.FirstDisplayedScrollingRowIndex;
                UltraGridRow r = RowOfViewIndex(i);
                return r == null ? 0 : Math.Max(0, mFlat.IndexOf(r));
            }
            set
            {
                if (mViewDirty) RefreshView();
                if (value < 0 || value >= mFlat.Count) return;
                int index;
                if (!mFlatIndex.TryGetValue(mFlat[value], out index)) return;
                try { mView.FirstDisplayedScrollingRowIndex = index; } catch (InvalidOperationException) { }
                if (AfterRowRegionScroll != null) AfterRowRegionScroll(this, new RowScrollRegionEventArgs(mRowScrollRegion));
            }
        }

        internal int HorizontalOffset
        {
            get { return mView.HorizontalScrollingOffset; }
            set { try { mView.HorizontalScrollingOffset = value; } catch (Exception) { } }
        }

        internal void EnsureVisible(UltraGridRow row)
        {
            if (row == null) return;
            for (UltraGridRow p = row.ParentRow; p != null; p = p.ParentRow)
            {
                if (!p.IsExpanded) p.Expanded = true;
            }
            if (mViewDirty) RefreshView();
            int index;
            if (!mFlatIndex.TryGetValue(row, out index) || index >= mView.Rows.Count) return;
            if (mView.Rows[index].Displayed) return;
            try { mView.FirstDisplayedScrollingRowIndex = index; } catch (InvalidOperationException) { }
        }

        internal List<VisibleHeader> GetVisibleHeaders()
        {
            if (mViewDirty) RefreshView();
            List<VisibleHeader> list = new List<VisibleHeader>();
            int origin = 0;
            foreach (DataGridViewColumn gc in mView.Columns)
            {
                UltraGridColumn c = gc.Tag as UltraGridColumn;
                if (c == null || !gc.Visible) continue;
                list.Add(new VisibleHeader(c.Header, origin));
                origin += gc.Width;
            }
            return list;
        }

        internal int MeasureColumn(UltraGridColumn column, PerformAutoSizeType type, bool includeHeader)
        {
            int width = 20;
            // Measured off screen: a window made here, before its parent has one, would stay parked outside it under Mono.
            using (Bitmap b = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(b))
            {
                if (includeHeader) width = Math.Max(width, (int)g.MeasureString(column.Header.Caption ?? string.Empty, Font).Width + 24);
                if (type != PerformAutoSizeType.None && column.Band != null)
                {
                    int n = 0;
                    // Only rows of band 0 are measured. A child band's column gets its width from
                    // the header alone (or the 20-pixel minimum), while Infragistics also measures
                    // the child rows' cell text.
                    foreach (UltraGridRow r in column.Band == mLayout.Bands[0] ? (IEnumerable<UltraGridRow>)Rows.GetFilteredInNonGroupByRows() : new UltraGridRow[0])
                    {
                        width = Math.Max(width, (int)g.MeasureString(r.Cells[column].Text, Font).Width + 10);
                        // VisibleRows stops after the first 201 filtered-in rows, whether or not
                        // they are on screen. Infragistics measures the rows currently displayed.
                        if (type == PerformAutoSizeType.VisibleRows && ++n > 200) break;
                    }
                }
            }
            return width;
        }

        #endregion

        #region Editing

        /// <summary>The check box cell whose CellChange is being raised, and the state just clicked (not yet its value).</summary>
        internal UltraGridCell ChangingCell { get; private set; }
        internal object ChangingValue { get; private set; }

        internal bool IsEditing(UltraGridCell cell)
        {
            if (!mView.IsCurrentCellInEditMode || mView.CurrentCell == null) return false;
            UltraGridRow row = RowOfViewIndex(mView.CurrentCell.RowIndex);
            return row == cell.Row && ColumnOfViewCell(row, mView.CurrentCell.ColumnIndex) == cell.Column;
        }

        internal string EditText
        {
            get { return mView.EditingControl != null ? mView.EditingControl.Text : string.Empty; }
        }

        internal TextBox EditingTextBox
        {
            get { return mView.EditingControl as TextBox; }
        }

        internal void CancelEdit()
        {
            mView.CancelEdit();
            mView.EndEdit();
        }

        public bool PerformAction(UltraGridAction action)
        {
            return PerformAction(action, false, false);
        }

        /// <summary>Performs a keyboard-style action on the active row or cell.</summary>
        public bool PerformAction(UltraGridAction action, bool shift, bool control)
        {
            if (BeforePerformAction != null)
            {
                BeforeUltraGridPerformActionEventArgs e = new BeforeUltraGridPerformActionEventArgs(action);
                BeforePerformAction(this, e);
                if (e.Cancel) return false;
            }
            switch (action)
            {
                case UltraGridAction.EnterEditMode:
                case UltraGridAction.EnterEditModeAndDropdown:
                    // EnterEditModeAndDropdown only starts editing here and opens no list. In
                    // Infragistics, it also drops down the cell's list.
                    if (mActiveCell != null) SelectViewCell(mActiveCell);
                    return mView.CurrentCell != null && mView.BeginEdit(true);
                case UltraGridAction.ExitEditMode:
                case UltraGridAction.CommitRow:
                    // A check box's change being committed (its CellChange raised) is not committed again.
                    bool ended = ChangingCell != null || mView.EndEdit();
                    if (action == UltraGridAction.CommitRow && mActiveRow != null) mActiveRow.Update();
                    return ended;
                case UltraGridAction.UndoCell:
                case UltraGridAction.UndoRow:
                    mView.CancelEdit();
                    if (action == UltraGridAction.UndoRow && mActiveRow != null) mActiveRow.CancelUpdate();
                    return true;
                case UltraGridAction.NextRow:
                case UltraGridAction.BelowCell:
                    return MoveActive(1);
                case UltraGridAction.PrevRow:
                case UltraGridAction.AboveCell:
                    return MoveActive(-1);
                case UltraGridAction.FirstRowInGrid:
                    return mFlat.Count > 0 && SetActive(mFlat[0]);
                case UltraGridAction.LastRowInGrid:
                    return mFlat.Count > 0 && SetActive(mFlat[mFlat.Count - 1]);
                case UltraGridAction.ToggleRowSel:
                    if (mActiveRow == null) return false;
                    mActiveRow.Selected = !mActiveRow.Selected;
                    return true;
                case UltraGridAction.ExpandRow:
                    if (mActiveRow == null) return false;
                    mActiveRow.Expanded = true;
                    return true;
                case UltraGridAction.CollapseRow:
                    if (mActiveRow == null) return false;
                    mActiveRow.Expanded = false;
                    return true;
                case UltraGridAction.DeleteRows:
                    DeleteSelectedRows();
                    return true;
                case UltraGridAction.ToggleFiltering:
                    UltraGridOverride o = mLayout.Override;
                    o.FilterUIType = o.FilterUIType == FilterUIType.FilterRow ? FilterUIType.HeaderIcons : FilterUIType.FilterRow;
                    OnLayoutChanged(false);
                    return true;
                case UltraGridAction.ActivateCell:
                    return mActiveCell != null && mActiveCell.Activate();
                case UltraGridAction.DeactivateCell:
                    mActiveCell = null;
                    return true;
                default:
                    // Any other action does nothing and returns false in this stub. Infragistics
                    // carries out the many other UltraGridAction values, such as moving to the
                    // next or previous cell.
                    return false;
            }
        }

        private bool MoveActive(int delta)
        {
            if (mViewDirty) RefreshView();
            int i = mActiveRow == null ? -1 : mFlat.IndexOf(mActiveRow);
            int next = i + delta;
            if (next < 0 || next >= mFlat.Count) return false;
            return SetActive(mFlat[next]);
        }

        private bool SetActive(UltraGridRow row)
        {
            ActiveRow = row;
            return mActiveRow == row;
        }

        #endregion

        #region Hit testing and UI elements

        internal UIElement HitTestElement(UltraGridUIElement root, Point point)
        {
            DataGridView.HitTestInfo hit = mView.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader && hit.ColumnIndex >= 0)
            {
                UltraGridColumn c = mView.Columns[hit.ColumnIndex].Tag as UltraGridColumn;
                if (c == null) return null;
                HeaderUIElement he = new HeaderUIElement(root, c.Header);
                he.Rect = mView.GetCellDisplayRectangle(hit.ColumnIndex, -1, false);
                TextUIElement te = new TextUIElement(he, c.Header.Caption) { Rect = he.Rect };
                he.ChildElements.Add(te);
                root.ChildElements.Clear();
                root.ChildElements.Add(he);
                return te;
            }
            if (hit.RowIndex < 0) return null;
            UltraGridRow row = RowOfViewIndex(hit.RowIndex);
            if (row == null) return null;
            RowUIElement re = BuildRowElement(root, row, hit.RowIndex);
            root.ChildElements.Clear();
            root.ChildElements.Add(re);
            for (int i = re.ChildElements.Count - 1; i >= 0; i--)
            {
                UIElement child = re.ChildElements[i];
                if (child.Rect.Contains(point))
                {
                    UIElement deepest = child.ElementFromPoint(point);
                    return deepest ?? child;
                }
            }
            return re;
        }

        private RowUIElement BuildRowElement(UIElement parent, UltraGridRow row, int viewIndex)
        {
            RowUIElement re = new RowUIElement(parent, row);
            re.Rect = mView.GetRowDisplayRectangle(viewIndex, false);
            if (row.IsGroupByRow) return re;
            if (mView.RowHeadersVisible)
            {
                re.ChildElements.Add(new RowSelectorUIElement(re, row)
                {
                    Rect = new Rectangle(re.Rect.X, re.Rect.Y, mView.RowHeadersWidth, re.Rect.Height)
                });
            }
            for (int i = 0; i < mView.Columns.Count; i++)
            {
                UltraGridColumn c = ColumnOfViewCell(row, i);
                if (c == null) continue;
                UltraGridCell cell = row.Cells[c];
                CellUIElement ce = row.IsFilterRow ? new FilterCellUIElement(re, cell) : new CellUIElement(re, cell);
                ce.Rect = mView.GetCellDisplayRectangle(i, viewIndex, false);
                Image image = cell.Value as Image;
                if (image != null)
                {
                    EmbeddableImageRendererUIElement renderer = new EmbeddableImageRendererUIElement(ce, cell) { Rect = ce.Rect };
                    renderer.ChildElements.Add(new ImageUIElement(renderer, image) { Rect = new Rectangle(ce.Rect.Location, new Size(Math.Min(image.Width, ce.Rect.Width), Math.Min(image.Height, ce.Rect.Height))) });
                    ce.ChildElements.Add(renderer);
                }
                else
                {
                    ce.ChildElements.Add(new EditorWithTextDisplayTextUIElement(ce, cell, cell.Text) { Rect = ce.Rect });
                }
                re.ChildElements.Add(ce);
            }
            // These elements are built only for hit tests and element queries, and the hosted view
            // paints its own cells. So changes a creation filter makes here never alter what is
            // drawn, while Infragistics paints from the filtered element tree.
            if (CreationFilter != null) re.ApplyCreationFilter(CreationFilter);
            return re;
        }

        internal UIElement CreateRowElement(UltraGridRow row)
        {
            if (mViewDirty) RefreshView();
            int index;
            if (!mFlatIndex.TryGetValue(row, out index) || index >= mView.Rows.Count || !mView.Rows[index].Displayed) return null;
            DataAreaUIElement area = new DataAreaUIElement(mRootElement) { Rect = mView.DisplayRectangle };
            RowUIElement re = BuildRowElement(area, row, index);
            area.ChildElements.Add(re);
            return re;
        }

        internal UIElement CreateCellElement(UltraGridCell cell)
        {
            RowUIElement re = CreateRowElement(cell.Row) as RowUIElement;
            if (re == null) return null;
            foreach (UIElement child in re.ChildElements)
            {
                if (child.GetContext(typeof(UltraGridCell), false) == cell) return child;
            }
            return null;
        }

        internal UIElement CreateHeaderElement(ColumnHeader header)
        {
            if (mViewDirty) RefreshView();
            int col = ViewColumnOf(header.Column);
            if (col < 0 || !mView.ColumnHeadersVisible) return null;
            Rectangle rect = mView.GetCellDisplayRectangle(col, -1, false);
            if (rect.IsEmpty) return null;
            return new HeaderUIElement(mRootElement, header) { Rect = rect };
        }

        #endregion

        #region View events

        private void HookView()
        {
            mView.CellFormatting += View_CellFormatting;
            mView.SelectionChanged += View_SelectionChanged;
            mView.CurrentCellChanged += View_CurrentCellChanged;
            mView.CellClick += View_CellClick;
            mView.CellDoubleClick += View_CellDoubleClick;
            mView.CellMouseClick += delegate (object s, DataGridViewCellMouseEventArgs e)
            {
                if (e.RowIndex == -1 && e.ColumnIndex == -1 && e.Button == MouseButtons.Left
                    && mLayout.Bands[0].Resolve(o => o.RowSelectorHeaderStyle, RowSelectorHeaderStyle.Default) == RowSelectorHeaderStyle.ColumnChooserButton)
                {
                    ShowColumnChooser();
                }
            };
            mView.ColumnHeaderMouseClick += View_ColumnHeaderMouseClick;
            mView.CellBeginEdit += View_CellBeginEdit;
            mView.CellValueChanged += View_CellValueChanged;
            mView.CellEndEdit += delegate { if (AfterExitEditMode != null) AfterExitEditMode(this, EventArgs.Empty); };
            mView.CurrentCellDirtyStateChanged += View_CurrentCellDirtyStateChanged;
            mView.DataError += View_DataError;
            mView.ColumnWidthChanged += View_ColumnWidthChanged;
            mView.ColumnDisplayIndexChanged += View_ColumnDisplayIndexChanged;
            mView.CellPainting += View_CellPainting;
            mView.RowPrePaint += View_RowPrePaint;
            mView.RowPostPaint += View_RowPostPaint;
            mView.EditingControlShowing += delegate (object s, DataGridViewEditingControlShowingEventArgs e)
            {
                TextBox tb = e.Control as TextBox;
                if (tb != null)
                {
                    tb.TextChanged -= EditBox_TextChanged;
                    tb.TextChanged += EditBox_TextChanged;
                }
                ComboBox cb = e.Control as ComboBox;
                if (cb != null)
                {
                    cb.DropDownClosed -= EditCombo_DropDownClosed;
                    cb.DropDownClosed += EditCombo_DropDownClosed;
                }
            };
            mView.Scroll += delegate
            {
                if (AfterRowRegionScroll != null) AfterRowRegionScroll(this, new RowScrollRegionEventArgs(mRowScrollRegion));
            };
            mView.MouseDown += delegate (object s, MouseEventArgs e) { OnMouseDown(e); };
            mView.MouseUp += delegate (object s, MouseEventArgs e) { OnMouseUp(e); };
            mView.MouseClick += delegate (object s, MouseEventArgs e) { View_RowHeaderMouseClick(e); OnMouseClick(e); };
            mView.MouseDoubleClick += delegate (object s, MouseEventArgs e) { OnMouseDoubleClick(e); };
            mView.MouseMove += View_MouseMove;
            mView.MouseLeave += delegate (object s, EventArgs e) { SetEntered(null); OnMouseLeave(e); };
            mView.MouseEnter += delegate (object s, EventArgs e) { OnMouseEnter(e); };
            mView.Click += delegate (object s, EventArgs e) { OnClick(e); };
            mView.DoubleClick += delegate (object s, EventArgs e) { OnDoubleClick(e); };
            mView.KeyDown += delegate (object s, KeyEventArgs e) { OnKeyDown(e); };
            mView.KeyUp += delegate (object s, KeyEventArgs e) { OnKeyUp(e); };
            mView.KeyPress += delegate (object s, KeyPressEventArgs e) { OnKeyPress(e); };
            mView.DragEnter += delegate (object s, DragEventArgs e) { OnDragEnter(e); };
            mView.DragOver += delegate (object s, DragEventArgs e) { OnDragOver(e); };
            mView.DragDrop += delegate (object s, DragEventArgs e) { OnDragDrop(e); };
            mView.DragLeave += delegate (object s, EventArgs e) { OnDragLeave(e); };
            mView.GotFocus += delegate (object s, EventArgs e) { OnGotFocus(e); };
            mView.LostFocus += delegate (object s, EventArgs e) { OnLostFocus(e); };
        }

        public override bool AllowDrop
        {
            get { return base.AllowDrop; }
            set { base.AllowDrop = value; mView.AllowDrop = value; }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            mView.Font = Font;
        }

        protected override void OnCursorChanged(EventArgs e)
        {
            base.OnCursorChanged(e);
            mView.Cursor = Cursor;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (mRowsDirty || mViewDirty || mColumnsDirty) PostRefresh();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && (mViewDirty || mColumnsDirty)) RefreshView();
        }

        // Mono lays out no hidden child: a hidden grid follows its parent's resizing here, as its anchors say
        // (a worklist keeps its grid hidden while it loads).
        protected override void SetVisibleCore(bool value)
        {
            mShown = value;
            base.SetVisibleCore(value);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            if (mParent != null) mParent.Resize -= Parent_Resize;
            mParent = Parent;
            if (mParent != null)
            {
                mParentSize = mParent.ClientSize;
                mParent.Resize += Parent_Resize;
            }
            base.OnParentChanged(e);
        }

        private void Parent_Resize(object sender, EventArgs e)
        {
            int dw = mParent.ClientSize.Width - mParentSize.Width, dh = mParent.ClientSize.Height - mParentSize.Height;
            mParentSize = mParent.ClientSize;
            if (mShown || Dock != DockStyle.None) return;
            Rectangle b = Bounds;
            if ((Anchor & AnchorStyles.Right) != 0) { if ((Anchor & AnchorStyles.Left) != 0) b.Width = Math.Max(0, b.Width + dw); else b.X += dw; }
            if ((Anchor & AnchorStyles.Bottom) != 0) { if ((Anchor & AnchorStyles.Top) != 0) b.Height = Math.Max(0, b.Height + dh); else b.Y += dh; }
            Bounds = b;
        }

        private void EditBox_TextChanged(object sender, EventArgs e)
        {
            if (mSyncing || mView.CurrentCell == null) return;
            UltraGridRow row = RowOfViewIndex(mView.CurrentCell.RowIndex);
            UltraGridColumn column = ColumnOfViewCell(row, mView.CurrentCell.ColumnIndex);
            if (row == null || column == null || row.IsFilterRow) return;
            if (CellChange != null) CellChange(this, new CellEventArgs(row.Cells[column]));
        }

        private void View_MouseMove(object sender, MouseEventArgs e)
        {
            OnMouseMove(e);
            if (MouseEnterElement == null && MouseLeaveElement == null && CreationFilter == null) return;
            UIElement element = mRootElement.ElementFromPoint(e.Location);
            if (mLastEntered != null && element != null && mLastEntered.GetType() == element.GetType()
                && Equals(mLastEntered.GetContext(), element.GetContext())) return;
            SetEntered(element);
        }

        private void SetEntered(UIElement element)
        {
            if (mLastEntered != null && MouseLeaveElement != null) MouseLeaveElement(this, new UIElementEventArgs(mLastEntered));
            mLastEntered = element;
            mRootElement.LastElementEntered = element;
            if (element == null) return;
            if (MouseEnterElement != null) MouseEnterElement(this, new UIElementEventArgs(element));
            ShowElementToolTip(element);
        }

        private ToolTip mElementTip;

        private void ShowElementToolTip(UIElement element)
        {
            IToolTipItem item = null;
            for (UIElement e = element; e != null && item == null; e = e.Parent) item = e.ToolTipItem as IToolTipItem;
            if (item == null)
            {
                if (mElementTip != null) mElementTip.Hide(mView);
                return;
            }
            ToolTipInfo info = item.GetToolTipInfo(PointToClient(Cursor.Position), element, null, new ToolTipInfo());
            if (info == null) return;
            if (mElementTip == null)
            {
                mElementTip = new ToolTip { OwnerDraw = true };
                mElementTip.Popup += (s, pe) =>
                {
                    Image img = mElementTip.Tag as Image;
                    if (img != null) pe.ToolTipSize = new Size(img.Width + 4, img.Height + 4);
                };
                mElementTip.Draw += (s, de) =>
                {
                    de.DrawBackground();
                    de.DrawBorder();
                    Image img = mElementTip.Tag as Image;
                    if (img != null) de.Graphics.DrawImage(img, 2, 2, img.Width, img.Height);
                    else de.DrawText();
                };
            }
            mElementTip.Tag = info.CustomToolTipImage;
            string text = string.IsNullOrEmpty(info.ToolTipText) ? " " : info.ToolTipText;
            Point at = mView.PointToClient(Cursor.Position);
            mElementTip.Show(text, mView, at.X + 12, at.Y + 12, 5000);
        }

        private void View_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Only the BeforeDrawFocus phase reaches the draw filter in this stub, with the root
            // element's draw parameters, and returning true only removes the focus rectangle.
            // Infragistics calls the draw filter for each phase of each element it draws.
            if (DrawFilter == null) return;
            UIElementDrawParams p = new UIElementDrawParams(mRootElement, e.Graphics, e.ClipBounds);
            if ((DrawFilter.GetPhasesToFilter(ref p) & DrawPhase.BeforeDrawFocus) != 0 && DrawFilter.DrawElement(DrawPhase.BeforeDrawFocus, ref p))
            {
                e.PaintParts &= ~DataGridViewPaintParts.Focus;
            }
        }

        private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0) return;
            UltraGridColumn c = mView.Columns[e.ColumnIndex].Tag as UltraGridColumn;
            if (c == null || !ShowsFilterIcon(c)) return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Rectangle r = FilterIconRect(e.CellBounds);
            bool active = c.Band.ColumnFilters[c].FilterConditions.Count > 0;
            Point[] funnel = { new Point(r.Left, r.Top + 2), new Point(r.Right, r.Top + 2), new Point(r.Left + r.Width / 2 + 1, r.Top + r.Height / 2 + 1), new Point(r.Left + r.Width / 2 + 1, r.Bottom - 1), new Point(r.Left + r.Width / 2 - 1, r.Bottom - 1), new Point(r.Left + r.Width / 2 - 1, r.Top + r.Height / 2 + 1) };
            using (Brush b = new SolidBrush(active ? Color.RoyalBlue : Color.Gray)) e.Graphics.FillPolygon(b, funnel);
            e.Handled = true;
        }

        private static Rectangle FilterIconRect(Rectangle cell)
        {
            return new Rectangle(cell.Right - 14, cell.Top + (cell.Height - 10) / 2, 10, 10);
        }

        private bool ShowsFilterIcon(UltraGridColumn c)
        {
            UltraGridBand band = c.Band;
            if (band == null) return false;
            bool allowed = c.AllowRowFiltering != DefaultableBoolean.Default ? c.AllowRowFiltering == DefaultableBoolean.True
                : band.Resolve(o => o.AllowRowFiltering, DefaultableBoolean.False) == DefaultableBoolean.True;
            return allowed && band.Resolve(o => o.FilterUIType, FilterUIType.HeaderIcons) == FilterUIType.HeaderIcons;
        }

        private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            UltraGridRow row = RowOfViewIndex(e.RowIndex);
            if (row == null) return;
            UltraGridBand band = row.Band;
            DataGridViewCellStyle style = e.CellStyle;
            if (row.IsFilterRow)
            {
                Appearance fa = mLayout.Override.FilterRowAppearanceOrNull;
                style.BackColor = Color.FromArgb(240, 244, 255);
                if (fa != null) fa.ApplyTo(style, Font);
                return;
            }
            if (row.IsGroupByRow)
            {
                style.BackColor = Color.Gainsboro;
                style.Font = new Font(Font, FontStyle.Bold);
                Appearance ga = mLayout.Override.GroupByRowAppearanceOrNull;
                if (ga != null) ga.ApplyTo(style, Font);
                if (row.AppearanceOrNull != null) row.AppearanceOrNull.ApplyTo(style, Font);
                return;
            }
            Apply(style, mLayout.Override.RowAppearanceOrNull);
            if (band.OverrideOrNull != null) Apply(style, band.OverrideOrNull.RowAppearanceOrNull);
            Apply(style, mLayout.Override.CellAppearanceOrNull);
            if (band.OverrideOrNull != null) Apply(style, band.OverrideOrNull.CellAppearanceOrNull);
            UltraGridColumn column = ColumnOfViewCell(row, e.ColumnIndex);
            if (column != null) Apply(style, column.CellAppearanceOrNull);
            Apply(style, row.AppearanceOrNull);
            Apply(style, row.CellAppearanceOrNull);
            if (column != null)
            {
                UltraGridCell cell = row.CellsOrNull == null ? null : row.CellsOrNull.GetCellIfAllocated(column);
                if (cell != null) Apply(style, cell.AppearanceOrNull);
            }
            if (row.IsFilteredOut) style.ForeColor = SystemColors.GrayText;
            UltraGridOverride o = mLayout.Override;
            if (o.HasSelectedRowAppearance)
            {
                if (!o.SelectedRowAppearance.BackColor.IsEmpty) style.SelectionBackColor = o.SelectedRowAppearance.BackColor;
                if (!o.SelectedRowAppearance.ForeColor.IsEmpty) style.SelectionForeColor = o.SelectedRowAppearance.ForeColor;
            }
            if (row == mActiveRow && o.HasActiveRowAppearance && !mSelected.Rows.Contains(row))
            {
                o.ActiveRowAppearance.ApplyTo(style, Font);
            }
        }

        private void Apply(DataGridViewCellStyle style, Appearance a)
        {
            if (a != null) a.ApplyTo(style, Font);
        }

        private void View_SelectionChanged(object sender, EventArgs e)
        {
            if (mSyncing) return;
            if (mUserAction == 0)
            {
                ShowSelection();
                return;
            }
            List<UltraGridRow> rows = new List<UltraGridRow>();
            foreach (DataGridViewRow gr in mView.SelectedRows)
            {
                UltraGridRow r = gr.Tag as UltraGridRow;
                if (r != null && !r.IsFilterRow) rows.Add(r);
            }
            rows.Sort((a, b) => mFlatIndex[a].CompareTo(mFlatIndex[b]));
            // A single-select grid keeps only the row the user moved to, also where code had selected another;
            // a ctrl+click on that row leaves it selected, as a plain click does.
            UltraGridRow current = mView.CurrentCell == null ? null : RowOfViewIndex(mView.CurrentCell.RowIndex);
            bool single = !mView.MultiSelect && (rows.Count > 1 && rows.Contains(current)
                || rows.Count == 0 && (ModifierKeys & Keys.Control) != 0 && mSelected.Rows.Contains(current));
            if (single) rows = new List<UltraGridRow> { current };
            List<UltraGridCell> cells = new List<UltraGridCell>();
            if (mView.SelectionMode != DataGridViewSelectionMode.FullRowSelect)
            {
                foreach (DataGridViewCell gc in mView.SelectedCells)
                {
                    UltraGridRow r = RowOfViewIndex(gc.RowIndex);
                    UltraGridColumn c = ColumnOfViewCell(r, gc.ColumnIndex);
                    if (r != null && c != null && !r.IsFilterRow && !rows.Contains(r)) cells.Add(r.Cells[c]);
                }
            }
            bool rowsChanged = !SameItems(rows, mSelected.Rows);
            bool cellsChanged = cells.Count > 0 || mSelected.Cells.Count > 0;
            if (!rowsChanged && !cellsChanged)
            {
                if (single) ShowSelection();
                return;
            }
            Type type = rowsChanged ? typeof(UltraGridRow) : typeof(UltraGridCell);
            if (BeforeSelectChange != null)
            {
                // A change the user makes hands BeforeSelectChange the current selection rather
                // than the proposed one; code changes pass the proposed one through Selected's
                // second constructor. In Infragistics, NewSelections always holds the selection
                // about to be made.
                BeforeSelectChangeEventArgs be = new BeforeSelectChangeEventArgs(type, mSelected);
                BeforeSelectChange(this, be);
                if (be.Cancel)
                {
                    ShowSelection();
                    return;
                }
            }
            mSelected.Rows.Set(rows);
            mSelected.Cells.Set(cells);
            if (single) ShowSelection();
            if (AfterSelectChange != null) AfterSelectChange(this, new AfterSelectChangeEventArgs(type));
        }

        private static bool SameItems(List<UltraGridRow> a, SelectedRowsCollection b)
        {
            if (a.Count != b.Count) return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (!b.Contains(a[i])) return false;
            }
            return true;
        }

        private void View_CurrentCellChanged(object sender, EventArgs e)
        {
            if (mSyncing || mView.CurrentCell == null || mUserAction == 0) return;
            UltraGridRow row = RowOfViewIndex(mView.CurrentCell.RowIndex);
            if (row == null) return;
            UltraGridColumn column = ColumnOfViewCell(row, mView.CurrentCell.ColumnIndex);
            UltraGridCell cell = column == null ? null : row.Cells[column];
            if (cell != null && cell != mActiveCell && !RaiseBeforeCellActivate(cell)) return;
            if (!row.IsFilterRow) SetActiveRow(row, false);
            if (cell != mActiveCell)
            {
                mActiveCell = cell;
                if (AfterCellActivate != null) AfterCellActivate(this, EventArgs.Empty);
            }
        }

        private void View_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridRow row = RowOfViewIndex(e.RowIndex);
            if (row == null) return;
            if (row.IsGroupByRow)
            {
                if (e.ColumnIndex < 0) row.Expanded = !row.Expanded;
                return;
            }
            UltraGridColumn column = ColumnOfViewCell(row, e.ColumnIndex);
            // A click in a filter cell starts its editing at once, as the grid's filter row does.
            if (row.IsFilterRow && column != null && !mView.IsCurrentCellInEditMode && mView.CurrentCell != null && mView.CurrentCell.RowIndex == e.RowIndex) mView.BeginEdit(false);
            if (column != null && ClickCell != null) ClickCell(this, new ClickCellEventArgs(row.Cells[column]));
        }

        private void View_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            UltraGridRow row = RowOfViewIndex(e.RowIndex);
            if (row == null || row.IsFilterRow) return;
            if (row.IsGroupByRow)
            {
                row.Expanded = !row.Expanded;
                return;
            }
            UltraGridColumn column = ColumnOfViewCell(row, e.ColumnIndex);
            if (column != null && DoubleClickCell != null) DoubleClickCell(this, new DoubleClickCellEventArgs(row.Cells[column]));
            if (DoubleClickRow != null) DoubleClickRow(this, new DoubleClickRowEventArgs(row, e.ColumnIndex < 0 ? RowArea.RowSelectorArea : RowArea.Cell));
        }

        /// <summary>A click on a row selector (Mono's view raises no row-header click event of its own).</summary>
        private void View_RowHeaderMouseClick(MouseEventArgs e)
        {
            DataGridView.HitTestInfo hit = mView.HitTest(e.X, e.Y);
            if (e.Button != MouseButtons.Left || hit.Type != DataGridViewHitTestType.RowHeader) return;
            UltraGridRow row = RowOfViewIndex(hit.RowIndex);
            if (row == null || row.IsFilterRow) return;
            // A click on the row selector makes its row the active one, as a click in a cell does.
            SetActiveRow(row, true);
            if (!row.IsGroupByRow && mLayout.Bands.Count > 1 && e.X < 16 && row.HasChild()) row.Expanded = !row.Expanded;
        }

        private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left || e.ColumnIndex < 0) return;
            UltraGridColumn column = mView.Columns[e.ColumnIndex].Tag as UltraGridColumn;
            if (column == null) return;
            Rectangle cellRect = mView.GetCellDisplayRectangle(e.ColumnIndex, -1, false);
            if (ShowsFilterIcon(column) && e.X >= cellRect.Width - 16)
            {
                ShowFilterDropDown(column, new Point(cellRect.Left, cellRect.Bottom));
                return;
            }
            HeaderClickAction action = column.Band.Resolve(o => o.HeaderClickAction, HeaderClickAction.SortSingle);
            if (action == HeaderClickAction.Select) return;
            SortedColumnsCollection sorted = column.Band.SortedColumns;
            SortedColumnsCollection.Entry entry = sorted.GetEntry(column);
            bool descending = entry != null && !entry.Descending;
            bool multi = (action == HeaderClickAction.SortMulti || action == HeaderClickAction.ExternalSortMulti) && (ModifierKeys & Keys.Control) != 0;
            BeginUpdate();
            try
            {
                if (!multi)
                {
                    foreach (SortedColumnsCollection.Entry other in sorted.Entries)
                    {
                        if (!other.GroupBy && other.Column != column) sorted.Remove(other.Column);
                    }
                }
                sorted.Add(column, descending, entry != null && entry.GroupBy);
            }
            finally
            {
                EndUpdate();
            }
            if (AfterSortChange != null) AfterSortChange(this, new BandEventArgs(column.Band));
        }

        private void View_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            UltraGridRow row = RowOfViewIndex(e.RowIndex);
            UltraGridColumn column = ColumnOfViewCell(row, e.ColumnIndex);
            if (row == null || column == null || row.IsGroupByRow)
            {
                e.Cancel = true;
                return;
            }
            if (row.IsFilterRow)
            {
                FilterOperandStyle fs = column.FilterOperandStyle != FilterOperandStyle.Default ? column.FilterOperandStyle : row.Band.Resolve(o => o.FilterOperandStyle, FilterOperandStyle.Edit);
                e.Cancel = fs == FilterOperandStyle.None || fs == FilterOperandStyle.Disabled || column.AllowRowFiltering == DefaultableBoolean.False;
                return;
            }
            UltraGridCell cell = row.Cells[column];
            bool allowUpdate = row.Band.Resolve(o => o.AllowUpdate, DefaultableBoolean.True) != DefaultableBoolean.False;
            if (!allowUpdate || cell.ActivationResolved != Activation.AllowEdit)
            {
                e.Cancel = true;
                return;
            }
            if (BeforeEnterEditMode != null)
            {
                CancelableCellEventArgs ce = new CancelableCellEventArgs(cell);
                BeforeEnterEditMode(this, ce);
                e.Cancel = ce.Cancel;
            }
            if (!e.Cancel && AfterEnterEditMode != null) AfterEnterEditMode(this, EventArgs.Empty);
        }

        private void EditCombo_DropDownClosed(object sender, EventArgs e)
        {
            if (AfterCellListCloseUp == null || mView.CurrentCell == null || mView.CurrentCell.RowIndex < 0) return;
            if (mView.IsCurrentCellDirty) mView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            UltraGridRow row = RowOfViewIndex(mView.CurrentCell.RowIndex);
            UltraGridColumn column = ColumnOfViewCell(row, mView.CurrentCell.ColumnIndex);
            if (row != null && column != null) AfterCellListCloseUp(this, new CellEventArgs(row.Cells[column]));
        }

        private void View_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (mView.IsCurrentCellDirty && (mView.CurrentCell is DataGridViewCheckBoxCell || mView.CurrentCell is DataGridViewComboBoxCell)) mView.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (mSyncing || e.RowIndex < 0) return;
            UltraGridRow row = RowOfViewIndex(e.RowIndex);
            UltraGridColumn column = ColumnOfViewCell(row, e.ColumnIndex);
            if (row == null || column == null) return;
            object shown = mView.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
            if (row.IsFilterRow)
            {
                UltraGridFilterCell fc = (UltraGridFilterCell)row.Cells[column];
                fc.Value = shown == null ? null : shown.ToString();
                // The filter remakes the view's rows: that waits until the view has ended the edit.
                Action apply = delegate
                {
                    fc.ApplyFilters();
                    FilterCellValueChangedEventArgs fe = new FilterCellValueChangedEventArgs(fc);
                    if (FilterCellValueChanged != null) FilterCellValueChanged(this, fe);
                    if (AfterRowFilterChanged != null) AfterRowFilterChanged(this, new AfterRowFilterChangedEventArgs(column, column.Band.ColumnFilters[column]));
                };
                if (!BeginInvokeSafe(apply)) apply();
                return;
            }
            UltraGridCell cell = row.Cells[column];
            object value = shown;
            try
            {
                if (shown is string) value = column.ParseText((string)shown);
                else if (shown is bool && column.EditorOrNull != null) value = column.EditorOrNull.ConvertValue(shown, ConversionDirection.EditorToOwner);
                if (CellChange != null && shown is bool)
                {
                    ChangingCell = cell;
                    ChangingValue = value;
                    try { CellChange(this, new CellEventArgs(cell)); }
                    finally { ChangingCell = null; }
                }
                if (!cell.SetValue(value, true)) InvalidateRow(row);
                if (AfterRowUpdate != null) AfterRowUpdate(this, new RowEventArgs(row));
            }
            catch (Exception ex)
            {
                ReportDataError(cell, shown, ex);
                InvalidateRow(row);
            }
        }

        private void ReportDataError(UltraGridCell cell, object invalidValue, Exception ex)
        {
            CellDataErrorEventArgs ce = new CellDataErrorEventArgs(false);
            if (CellDataError != null) CellDataError(this, ce);
            if (!ce.RaiseErrorEvent) return;
            string text = "Unable to update the data value: " + ex.Message;
            ErrorEventArgs ee = new ErrorEventArgs(new DataErrorInfo(ex, invalidValue, cell.Row, cell, text), text);
            if (Error != null) Error(this, ee);
            if (!ee.Cancel) MessageBox.Show(this, ee.ErrorText, "Data Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void View_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }

        private void View_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (mSyncing) return;
            UltraGridColumn c = e.Column.Tag as UltraGridColumn;
            if (c == null) return;
            // The width is the view's own; a column change not shown yet (a caption, a hidden column) stays to be shown.
            bool old = mSyncing, dirty = mColumnsDirty;
            mSyncing = true;
            try { c.Width = e.Column.Width; }
            finally { mSyncing = old; }
            mColumnsDirty = dirty;
            if (AfterColPosChanged != null) AfterColPosChanged(this, new AfterColPosChangedEventArgs(PosChanged.Sized, new[] { c.Header }));
        }

        private void View_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            if (mSyncing) return;
            UltraGridColumn c = e.Column.Tag as UltraGridColumn;
            if (c == null) return;
            mSyncing = true;
            try
            {
                foreach (DataGridViewColumn gc in mView.Columns)
                {
                    UltraGridColumn uc = gc.Tag as UltraGridColumn;
                    if (uc != null) uc.Header.VisiblePosition = gc.DisplayIndex;
                }
            }
            finally
            {
                mSyncing = false;
            }
            mColumnsDirty = false;
            mViewDirty = false;
            if (AfterColPosChanged != null) AfterColPosChanged(this, new AfterColPosChangedEventArgs(PosChanged.Moved, new[] { c.Header }));
        }

        #endregion

        /// <summary>Lists the columns of band 0 with a check for each shown one; unchecking hides the column.</summary>
        public void ShowColumnChooser()
        {
            BeforeColumnChooserDisplayedEventArgs e = new BeforeColumnChooserDisplayedEventArgs();
            if (BeforeColumnChooserDisplayed != null) BeforeColumnChooserDisplayed(this, e);
            if (e.Cancel) return;
            // A context menu of check items stands in for the column chooser here. Infragistics'
            // ShowColumnChooser opens a separate column chooser dialog.
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (UltraGridColumn c in mLayout.Bands[0].Columns.InVisibleOrder())
            {
                if (c.ExcludeFromColumnChooser == ExcludeFromColumnChooser.True) continue;
                UltraGridColumn column = c;
                ToolStripMenuItem item = new ToolStripMenuItem(c.Header.Caption) { Checked = !c.Hidden, CheckOnClick = true };
                item.CheckedChanged += delegate { column.Hidden = !item.Checked; };
                menu.Items.Add(item);
            }
            menu.Closed += delegate { BeginInvokeSafe(menu.Dispose); };
            menu.Show(mView, new Point(0, mView.ColumnHeadersHeight));
        }

        #region Header filter drop-down

        /// <summary>Shows the column's filter list: (All), (Custom), (Blanks), (NonBlanks) and the distinct values, as the handlers leave it.</summary>
        private void ShowFilterDropDown(UltraGridColumn column, Point at)
        {
            ValueList list = new ValueList();
            list.ValueListItems.Add("(All)", "(All)");
            list.ValueListItems.Add("(Custom)", "(Custom)");
            list.ValueListItems.Add("(Blanks)", "(Blanks)");
            list.ValueListItems.Add("(NonBlanks)", "(NonBlanks)");
            SortedDictionary<string, object> distinct = new SortedDictionary<string, object>(StringComparer.CurrentCultureIgnoreCase);
            foreach (UltraGridRow r in Rows.GetAllNonGroupByRows())
            {
                if (r.Band != column.Band) continue;
                object v = r.Cells[column].Value;
                if (v == null || v is DBNull || v is Image) continue;
                string t = column.FormatValue(v);
                if (t.Length > 0 && !distinct.ContainsKey(t)) distinct[t] = v;
            }
            foreach (KeyValuePair<string, object> kv in distinct) list.ValueListItems.Add(kv.Value, kv.Key);
            AfterRowFilterDropDownPopulateEventArgs pe = new AfterRowFilterDropDownPopulateEventArgs(column, list, mRows);
            if (AfterRowFilterDropDownPopulate != null) AfterRowFilterDropDownPopulate(this, pe);
            BeforeRowFilterDropDownEventArgs be = new BeforeRowFilterDropDownEventArgs(column, list, mRows);
            if (BeforeRowFilterDropDown != null) BeforeRowFilterDropDown(this, be);
            if (be.Cancel) return;
            ContextMenuStrip menu = new ContextMenuStrip();
            foreach (ValueListItem item in list.ValueListItems)
            {
                ValueListItem captured = item;
                ToolStripMenuItem mi = new ToolStripMenuItem(item.DisplayText, item.Appearance.GetImage(null));
                mi.Click += delegate { ApplyFilterChoice(column, captured.DataValue); };
                menu.Items.Add(mi);
            }
            menu.Closed += delegate { BeginInvokeSafe(menu.Dispose); };
            menu.Show(mView, at);
        }

        private void ApplyFilterChoice(UltraGridColumn column, object choice)
        {
            ColumnFilter proposed = new ColumnFilter(column, column.Key) { Detached = true };
            string text = choice as string;
            if (choice is FilterCondition) proposed.FilterConditions.Add((FilterCondition)choice);
            else if (text == "(All)") { }
            else if (text == "(Custom)")
            {
                if (BeforeCustomRowFilterDialog != null)
                {
                    BeforeCustomRowFilterDialogEventArgs ce = new BeforeCustomRowFilterDialogEventArgs(column, mRows);
                    BeforeCustomRowFilterDialog(this, ce);
                    if (ce.Cancel) return;
                }
                FilterCondition custom = CustomFilterDialog.Ask(this, column);
                if (custom == null) return;
                proposed.FilterConditions.Add(custom);
            }
            else if (text == "(Blanks)") proposed.FilterConditions.Add(new FilterCondition(column, FilterComparisionOperator.Equals, "(Blanks)"));
            else if (text == "(NonBlanks)") proposed.FilterConditions.Add(new FilterCondition(column, FilterComparisionOperator.Equals, "(NonBlanks)"));
            else proposed.FilterConditions.Add(new FilterCondition(column, FilterComparisionOperator.Equals, choice));
            BeforeRowFilterChangedEventArgs be = new BeforeRowFilterChangedEventArgs(column, proposed);
            if (BeforeRowFilterChanged != null) BeforeRowFilterChanged(this, be);
            if (be.Cancel) return;
            ColumnFilter target = column.Band.ColumnFilters[column];
            BeginUpdate();
            try
            {
                target.FilterConditions.Clear();
                target.LogicalOperator = proposed.LogicalOperator;
                foreach (FilterCondition c in proposed.FilterConditions.ToArray()) target.FilterConditions.Add(c);
            }
            finally
            {
                EndUpdate();
            }
            if (AfterRowFilterChanged != null) AfterRowFilterChanged(this, new AfterRowFilterChangedEventArgs(column, target));
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Unhook();
                if (mElementTip != null) mElementTip.Dispose();
                mSyncing = true;
                try
                {
                    mView.Rows.Clear();
                    mView.Columns.Clear();
                }
                catch (InvalidOperationException)
                {
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>The hosted view: double-buffered, and handing the grid's own keys on.</summary>
        internal class GridView : DataGridView
        {
            private readonly UltraGridBase mOwner;

            public GridView(UltraGridBase owner)
            {
                mOwner = owner;
                DoubleBuffered = true;
                AllowUserToAddRows = false;
                AllowUserToDeleteRows = false;
                AllowUserToResizeRows = false;
                RowHeadersWidth = 24;
                RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
                BorderStyle = System.Windows.Forms.BorderStyle.None;
                BackgroundColor = SystemColors.Window;
                // A single click never starts editing here; only a keystroke or F2 does. In
                // Infragistics, a click in an editable cell enters edit mode when CellClickAction
                // resolves to Edit.
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                ShowCellToolTips = true;
            }

            // The right button moves neither the current cell nor the selection: what the grid's handlers select stays.
            private bool mRightPress;

            protected override void OnMouseDown(MouseEventArgs e)
            {
                mRightPress = e.Button == MouseButtons.Right;
                mOwner.mUserAction++;
                try { base.OnMouseDown(e); }
                finally { mOwner.mUserAction--; mRightPress = false; }
            }

            protected override bool SetCurrentCellAddressCore(int columnIndex, int rowIndex, bool setAnchorCellAddress, bool validateCurrentCell, bool throughMouseClick)
            {
                return (!mRightPress || mOwner.mSyncing) && base.SetCurrentCellAddressCore(columnIndex, rowIndex, setAnchorCellAddress, validateCurrentCell, throughMouseClick);
            }

            protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
            {
                if (!mRightPress || mOwner.mSyncing) base.SetSelectedCellCore(columnIndex, rowIndex, selected);
            }

            protected override void SetSelectedRowCore(int rowIndex, bool selected)
            {
                if (!mRightPress || mOwner.mSyncing) base.SetSelectedRowCore(rowIndex, selected);
            }

            // Mono's view keeps its first shown row when it grows: it scrolls back so the rows above that now fit come into view.
            protected override void OnResize(EventArgs e)
            {
                int room = ClientSize.Height - (ColumnHeadersVisible ? ColumnHeadersHeight : 0) - (HorizontalScrollBar.Visible ? HorizontalScrollBar.Height : 0);
                int offset = Math.Max(VerticalScrollBar.Minimum, Rows.GetRowsHeight(DataGridViewElementStates.Visible) - room);
                if (VerticalScrollBar.Value > offset) VerticalScrollBar.Value = offset;
                base.OnResize(e);
            }

            protected override void OnMouseMove(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.None)
                {
                    base.OnMouseMove(e);
                    return;
                }
                mOwner.mUserAction++;
                try { base.OnMouseMove(e); }
                finally { mOwner.mUserAction--; }
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                mOwner.mUserAction++;
                try { base.OnKeyDown(e); }
                finally { mOwner.mUserAction--; }
            }

            protected override bool ProcessDialogKey(Keys keyData)
            {
                mOwner.mUserAction++;
                try { return base.ProcessDialogKey(keyData); }
                finally { mOwner.mUserAction--; }
            }

            protected override bool ProcessDataGridViewKey(KeyEventArgs e)
            {
                // Enter in a filter cell ends the typing there; the filter applies and the cell stays current.
                if (e.KeyCode == Keys.Enter && IsCurrentCellInEditMode && CurrentCell != null && mOwner.RowOfViewIndex(CurrentCell.RowIndex) is UltraGridFilterRow)
                {
                    EndEdit();
                    return true;
                }
                if (e.KeyCode == Keys.Delete && !IsCurrentCellInEditMode && mOwner.mSelected.Rows.Count > 0
                    && mOwner.mLayout.Bands[0].Resolve(o => o.AllowDelete, DefaultableBoolean.True) == DefaultableBoolean.True
                    && mOwner.mLayout.Bands[0].Resolve(o => o.AllowUpdate, DefaultableBoolean.True) != DefaultableBoolean.False)
                {
                    mOwner.DeleteSelectedRows();
                    return true;
                }
                return base.ProcessDataGridViewKey(e);
            }
        }
    }

    public class LayoutsCollection
    {
        internal LayoutsCollection(UltraGridBase grid)
        {
            Grid = grid;
        }

        public UltraGridBase Grid { get; private set; }
        public UltraGridLayout this[int index] { get { return Grid.DisplayLayout; } }
        public int Count { get { return 1; } }
    }

    public enum UpdateMode { OnRowChange, OnCellChange, OnUpdate, OnRowChangeOrLostFocus, OnCellChangeOrLostFocus, OnRowChangeOrLostFocusOrCancel }
}
