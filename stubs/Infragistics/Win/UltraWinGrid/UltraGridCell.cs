// Part of the Infragistics stand-in: one cell of a row; reads and writes the bound item's field (or holds an unbound value).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    public class UltraGridCell
    {
        private readonly UltraGridRow mRow;
        private readonly UltraGridColumn mColumn;
        private object mUnboundValue;
        private bool mHasUnboundValue;
        private Appearance mAppearance;
        private Activation mActivation = Activation.AllowEdit;

        internal UltraGridCell(UltraGridRow row, UltraGridColumn column)
        {
            mRow = row;
            mColumn = column;
        }

        public UltraGridRow Row { get { return mRow; } }
        public UltraGridColumn Column { get { return mColumn; } }
        public UltraGridBand Band { get { return mColumn.Band; } }
        public object Tag { get; set; }
        public string ToolTipText { get; set; }
        public bool Hidden { get; set; }
        public ColumnStyle Style { get; set; }
        public IValueList ValueList { get; set; }
        public IValueList ValueListResolved { get { return ValueList ?? mColumn.ValueList; } }
        public EmbeddableEditorBase Editor { get; set; }
        public EmbeddableEditorBase EditorResolved { get { return Editor ?? new CellEditor(this); } }
        public virtual bool IsFilterRowCell { get { return false; } }
        public bool DataChanged { get; internal set; }
        public object OriginalValue { get; private set; }

        public Activation Activation { get { return mActivation; } set { mActivation = value; mRow.Changed(false); } }

        /// <summary>The strictest of the cell's, the row's and the column's activation.</summary>
        public Activation ActivationResolved
        {
            get { return (Activation)Math.Max((int)mActivation, Math.Max((int)mRow.Activation, (int)mColumn.CellActivation)); }
        }

        public Appearance Appearance { get { return mAppearance ?? (mAppearance = NewAppearance()); } set { mAppearance = value; mRow.Changed(false); } }
        internal Appearance AppearanceOrNull { get { return mAppearance; } }

        private Appearance NewAppearance()
        {
            Appearance a = new Appearance();
            a.PropertyChanged += delegate { mRow.Changed(false); };
            return a;
        }

        /// <summary>The field value of the bound item (DBNull for a null database value), or the unbound value.</summary>
        public virtual object Value
        {
            get
            {
                if (mColumn.mDescriptor != null && mRow.ListObject != null && !mRow.mDeleted)
                {
                    try
                    {
                        return mColumn.mDescriptor.GetValue(mRow.ListObject);
                    }
                    catch (Exception)
                    {
                        return DBNull.Value;
                    }
                }
                if (mHasUnboundValue) return mUnboundValue;
                // An unbound cell of a value type (a check box column) holds that type's default until set.
                if (mColumn.DefaultCellValue == null && mColumn.DataType.IsValueType) return Activator.CreateInstance(mColumn.DataType);
                return mColumn.DefaultCellValue;
            }
            set
            {
                SetValue(value, true);
            }
        }

        /// <summary>
        /// storeInUndoStatck is passed on but never read, and the overload below also ignores
        /// fireInitializeRow, so this stub records no undo step; Infragistics keeps the change for
        /// undo when storeInUndoStatck is true and raises InitializeRow only when fireInitializeRow
        /// is true.
        /// </summary>
        public bool SetValue(object value, bool storeInUndoStatck)
        {
            return SetValue(value, storeInUndoStatck, true);
        }

        /// <summary>Writes the value into the bound item (ending its edit) and raises the grid's update events.</summary>
        public bool SetValue(object value, bool storeInUndoStatck, bool fireInitializeRow)
        {
            UltraGridBase grid = mRow.Grid;
            object old = Value;
            if (grid != null && !grid.OnBeforeCellUpdate(this, value)) return false;
            if (!DataChanged) OriginalValue = old;
            if (mColumn.mDescriptor != null && mRow.ListObject != null)
            {
                object stored = value;
                if (stored == null) stored = DBNull.Value;
                Type target = System.Nullable.GetUnderlyingType(mColumn.DataType) ?? mColumn.DataType;
                if (!(stored is DBNull) && target != typeof(object) && !target.IsInstanceOfType(stored))
                {
                    stored = stored is string ? mColumn.ParseText((string)stored) : Convert.ChangeType(stored, target);
                }
                if (stored is DBNull && !(mRow.ListObject is System.Data.DataRowView)) stored = null;
                mColumn.mDescriptor.SetValue(mRow.ListObject, stored);
                IEditableObject edit = mRow.ListObject as IEditableObject;
                if (edit != null && grid != null && grid.CommitEachCellChange) edit.EndEdit();
            }
            else
            {
                mUnboundValue = value;
                mHasUnboundValue = true;
            }
            DataChanged = true;
            if (grid != null) grid.OnAfterCellUpdate(this);
            else mRow.Changed(false);
            return true;
        }

        /// <summary>The text shown: the value (a check box's clicked state during CellChange) through the column's value list and format, or the editor's text while editing.</summary>
        public virtual string Text
        {
            get
            {
                UltraGridBase grid = mRow.Grid;
                if (grid != null && grid.IsEditing(this) && grid.ChangingCell != this) return grid.EditText;
                IValueList list = ValueListResolved;
                object v = grid != null && grid.ChangingCell == this ? grid.ChangingValue : Value;
                if (list != null && list != mColumn.ValueList)
                {
                    string t = list.GetText(v);
                    if (t != null) return t;
                }
                return mColumn.FormatValue(v);
            }
        }

        public string GetText(Infragistics.Win.UltraWinMaskedEdit.MaskMode maskMode)
        {
            // maskMode is ignored in this stub, which always returns the plain Text, whereas
            // Infragistics applies the given mask mode to the cell's text.
            return Text;
        }

        public bool Selected
        {
            get { UltraGridBase g = mRow.Grid; return g != null && g.Selected.Cells.Contains(this); }
            set
            {
                UltraGridBase g = mRow.Grid;
                if (g == null) return;
                if (value) g.Selected.Cells.Add(this);
                else g.Selected.Cells.Remove(this);
            }
        }

        public bool Activated { get { UltraGridBase g = mRow.Grid; return g != null && g.ActiveCell == this; } }
        public bool IsActiveCell { get { return Activated; } }
        public bool IsInEditMode { get { UltraGridBase g = mRow.Grid; return g != null && g.IsEditing(this); } }

        public bool Activate()
        {
            UltraGridBase g = mRow.Grid;
            if (g == null) return false;
            g.ActiveCell = this;
            return g.ActiveCell == this;
        }

        public void CancelUpdate()
        {
            UltraGridBase g = mRow.Grid;
            if (g != null && g.IsEditing(this)) g.CancelEdit();
            else if (DataChanged && OriginalValue != null) SetValue(OriginalValue, false);
        }

        public void Refresh()
        {
            mRow.Changed(false);
        }

        public UIElement GetUIElement()
        {
            UltraGridBase g = mRow.Grid;
            return g == null ? null : g.CreateCellElement(this);
        }

        public string SelText
        {
            get { TextBox t = EditBox; return t == null ? string.Empty : t.SelectedText; }
            set { TextBox t = EditBox; if (t != null) t.SelectedText = value; }
        }

        public int SelStart
        {
            get { TextBox t = EditBox; return t == null ? 0 : t.SelectionStart; }
            set { TextBox t = EditBox; if (t != null) t.SelectionStart = value; }
        }

        public int SelLength
        {
            get { TextBox t = EditBox; return t == null ? 0 : t.SelectionLength; }
            set { TextBox t = EditBox; if (t != null) t.SelectionLength = value; }
        }

        public void SelectAll()
        {
            TextBox t = EditBox;
            if (t != null) t.SelectAll();
        }

        private TextBox EditBox
        {
            get { UltraGridBase g = mRow.Grid; return g != null && g.IsEditing(this) ? g.EditingTextBox : null; }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
