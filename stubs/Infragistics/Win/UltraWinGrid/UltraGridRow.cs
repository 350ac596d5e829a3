// Part of the Infragistics stand-in: a grid row over one item of the bound list (a DataRowView or object), with its cells and child rows.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridRow
    {
        internal UltraGridBand mBand;
        internal RowsCollection mParentCollection;
        internal object mListObject;
        private CellsCollection mCells;
        private ChildBandsCollection mChildBands;
        private Appearance mAppearance, mCellAppearance;
        private bool mHidden, mExpanded;
        internal bool mFilteredOut;
        internal bool mDeleted;

        internal UltraGridRow(UltraGridBand band, RowsCollection parentCollection, object listObject)
        {
            mBand = band;
            mParentCollection = parentCollection;
            mListObject = listObject;
        }

        public UltraGridBand Band { get { return mBand; } }
        public object ListObject { get { return mListObject; } }
        public RowsCollection ParentCollection { get { return mParentCollection; } }
        public UltraGridBase Grid { get { return mBand == null || mBand.Layout == null ? null : mBand.Layout.Grid; } }
        public CellsCollection Cells { get { return IsGroupByRow ? null : (mCells ?? (mCells = new CellsCollection(this))); } }
        internal CellsCollection CellsOrNull { get { return mCells; } }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        public string Description { get; set; }
        public int Height { get; set; } = 20;
        public Activation Activation { get; set; }
        public bool Fixed { get; set; }

        public virtual bool IsGroupByRow { get { return false; } }
        public virtual bool IsFilterRow { get { return false; } }
        public bool IsDataRow { get { return !IsGroupByRow && !IsFilterRow; } }
        public bool IsFilteredOut { get { return mFilteredOut; } }
        public bool IsDeleted { get { return mDeleted; } }
        /// <summary>
        /// This reads the bound DataRow's state, so it stays true after Update until the table
        /// accepts its changes. Infragistics clears it once the row's edit is committed.
        /// </summary>
        public bool DataChanged { get { DataRowView v = mListObject as DataRowView; return v != null && (v.IsEdit || v.Row.RowState == DataRowState.Modified || v.Row.RowState == DataRowState.Added); } }

        /// <summary>The parent row: the data row of the parent band, or the group-by row this row sits in.</summary>
        public UltraGridRow ParentRow { get { return mParentCollection == null ? null : mParentCollection.ParentRow; } }

        public int Index { get { return mParentCollection == null ? -1 : mParentCollection.IndexOf(this); } }
        public int VisibleIndex { get { UltraGridBase g = Grid; return g == null ? -1 : g.VisibleIndexOf(this); } }

        public bool Hidden
        {
            get { return mHidden; }
            set { if (mHidden != value) { mHidden = value; Changed(true); } }
        }

        public bool HiddenResolved { get { return mHidden || (mFilteredOut && FilterHides) || (mBand != null && mBand.Hidden); } }

        private bool FilterHides
        {
            get { return mBand == null || mBand.Resolve(o => o.RowFilterAction, RowFilterAction.HideFilteredOutRows) == RowFilterAction.HideFilteredOutRows; }
        }

        public bool Expanded
        {
            get { return mExpanded; }
            set
            {
                if (mExpanded == value) return;
                UltraGridBase g = Grid;
                if (g != null && !g.OnExpandChanging(this, value)) return;
                mExpanded = value;
                Changed(true);
                if (g != null) g.OnExpandChanged(this, value);
            }
        }

        public bool IsExpanded { get { return mExpanded; } }

        public Appearance Appearance { get { return mAppearance ?? (mAppearance = NewAppearance()); } set { mAppearance = value; Changed(false); } }
        public Appearance CellAppearance { get { return mCellAppearance ?? (mCellAppearance = NewAppearance()); } set { mCellAppearance = value; Changed(false); } }
        internal Appearance AppearanceOrNull { get { return mAppearance; } }
        internal Appearance CellAppearanceOrNull { get { return mCellAppearance; } }

        private Appearance NewAppearance()
        {
            Appearance a = new Appearance();
            a.PropertyChanged += delegate { Changed(false); };
            return a;
        }

        public bool Selected
        {
            get { UltraGridBase g = Grid; return g != null && g.Selected.Rows.Contains(this); }
            set
            {
                UltraGridBase g = Grid;
                if (g == null) return;
                if (value) g.Selected.Rows.Add(this);
                else g.Selected.Rows.Remove(this);
            }
        }

        public bool Activated
        {
            get { UltraGridBase g = Grid; return g != null && g.ActiveRow == this; }
            set { if (value) Activate(); else { UltraGridBase g = Grid; if (g != null && g.ActiveRow == this) g.ActiveRow = null; } }
        }

        /// <summary>Expands the parent rows so that this row shows.</summary>
        public void ExpandAncestors()
        {
            for (UltraGridRow p = ParentRow; p != null; p = p.ParentRow) p.Expanded = true;
        }

        public object GetCellValue(string columnKey)
        {
            return Cells[columnKey].Value;
        }
        public bool IsActiveRow { get { return Activated; } }

        public bool Activate()
        {
            UltraGridBase g = Grid;
            if (g == null) return false;
            g.ActiveRow = this;
            return g.ActiveRow == this;
        }

        public ChildBandsCollection ChildBands { get { return mChildBands ?? (mChildBands = new ChildBandsCollection(this)); } }

        /// <summary>Forgets the child lists read so far (they follow the row's key as it was then).</summary>
        internal void ResetChildBands()
        {
            mChildBands = null;
        }

        public bool HasChild()
        {
            return HasChild(false);
        }

        /// <summary>
        /// The excludeHidden argument is ignored here, so hidden child rows still count. In
        /// Infragistics, passing true leaves them out.
        /// </summary>
        public bool HasChild(bool excludeHidden)
        {
            foreach (UltraGridChildBand cb in ChildBands)
            {
                if (cb.Rows.Count > 0) return true;
            }
            return false;
        }

        public bool HasChild(UltraGridBand band)
        {
            foreach (UltraGridChildBand cb in ChildBands)
            {
                if ((band == null || cb.Band == band) && cb.Rows.Count > 0) return true;
            }
            return false;
        }

        public void ExpandAll()
        {
            Expanded = true;
            foreach (UltraGridChildBand cb in ChildBands)
            {
                foreach (UltraGridRow r in cb.Rows) r.ExpandAll();
            }
        }

        public void CollapseAll()
        {
            foreach (UltraGridChildBand cb in ChildBands)
            {
                foreach (UltraGridRow r in cb.Rows) r.CollapseAll();
            }
            Expanded = false;
        }

        public object GetCellValue(UltraGridColumn column)
        {
            return Cells[column].Value;
        }

        public string GetCellText(UltraGridColumn column)
        {
            return Cells[column].Text;
        }

        /// <summary>Commits the pending edit of the bound item.</summary>
        public bool Update()
        {
            IEditableObject edit = mListObject as IEditableObject;
            if (edit != null) edit.EndEdit();
            // This always returns true here. Infragistics returns false when the update is
            // cancelled or fails.
            return true;
        }

        public void CancelUpdate()
        {
            IEditableObject edit = mListObject as IEditableObject;
            if (edit != null) edit.CancelEdit();
            Changed(false);
        }

        public bool Delete()
        {
            return Delete(true);
        }

        /// <summary>Removes the item from the bound list (asking first when displayPrompt and the grid's handler allows it).</summary>
        public bool Delete(bool displayPrompt)
        {
            UltraGridBase g = Grid;
            if (g != null) return g.DeleteRows(new[] { this }, displayPrompt);
            DeleteFromList();
            return true;
        }

        internal void DeleteFromList()
        {
            DataRowView view = mListObject as DataRowView;
            if (view != null)
            {
                view.Delete();
            }
            else
            {
                IList list = mParentCollection == null ? null : mParentCollection.List;
                if (list != null && !list.IsReadOnly && !list.IsFixedSize) list.Remove(mListObject);
            }
            mDeleted = true;
        }

        public void Refresh()
        {
            Refresh(RefreshRow.RefreshDisplay);
        }

        public void Refresh(RefreshRow action)
        {
            UltraGridBase g = Grid;
            if (g == null) return;
            // ReloadData only fires InitializeRow and repaints in this stub. Infragistics also
            // reloads the row's values from the data source.
            if (action == RefreshRow.FireInitializeRow || action == RefreshRow.ReloadData) g.FireInitializeRow(this, true);
            g.InvalidateRow(this);
        }

        public UIElement GetUIElement()
        {
            UltraGridBase g = Grid;
            return g == null ? null : g.CreateRowElement(this);
        }

        public UIElement GetUIElement(bool ensureInView)
        {
            UltraGridBase g = Grid;
            if (g != null && ensureInView) g.EnsureVisible(this);
            return GetUIElement();
        }

        internal void Changed(bool structure)
        {
            UltraGridBase g = Grid;
            if (g == null) return;
            if (structure) g.OnRowsStructureChanged();
            else g.InvalidateRow(this);
        }
    }

    public enum RefreshRow { RefreshDisplay, FireInitializeRow, ReloadData }
}
