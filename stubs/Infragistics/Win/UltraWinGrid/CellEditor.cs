// Part of the Infragistics stand-in: the editor view of one grid cell (reads the hosted view's edit box while editing).
using Infragistics.Win;

namespace Infragistics.Win.UltraWinGrid
{
    internal class CellEditor : EmbeddableEditorBase
    {
        private readonly UltraGridCell mCell;

        public CellEditor(UltraGridCell cell)
        {
            mCell = cell;
            EmbeddableEditorBase columnEditor = cell.Column.Editor;
            if (columnEditor != null) DataFilter = columnEditor.DataFilter;
        }

        private UltraGridBase Grid { get { return mCell.Row.Grid; } }

        public override bool IsInEditMode { get { return mCell.IsInEditMode; } }

        public override object Value
        {
            get
            {
                if (!IsInEditMode) return mCell.Value;
                string text = Grid.EditText;
                if (mCell.IsFilterRowCell) return text;
                try { return mCell.Column.ParseText(text); }
                catch (System.Exception) { return text; }
            }
            set { mCell.Value = value; }
        }

        public override bool IsValid
        {
            get
            {
                if (!IsInEditMode || mCell.IsFilterRowCell) return true;
                try { mCell.Column.ParseText(Grid.EditText); return true; }
                catch (System.Exception) { return false; }
            }
        }

        public override string CurrentEditText { get { return IsInEditMode ? Grid.EditText : mCell.Text; } }
        public override bool SupportsSelectableText { get { return Grid != null && Grid.EditingTextBox != null; } }

        public override int SelectionStart
        {
            get { return mCell.SelStart; }
            set { mCell.SelStart = value; }
        }

        public override int SelectionLength
        {
            get { return mCell.SelLength; }
            set { mCell.SelLength = value; }
        }

        public override void SelectAll()
        {
            mCell.SelectAll();
        }
    }
}
