// Part of the Infragistics stand-in: the editor behind a grid cell (value, edit text, selection) and the data filter that converts values between owner and editor.
using System;

namespace Infragistics.Win
{
    public class EmbeddableEditorBase
    {
        private object mValue;

        /// <summary>Converts values between the cell's data and what the editor shows (e.g. "Y"/"N" to a check box).</summary>
        public IEditorDataFilter DataFilter { get; set; }

        public virtual object Value { get { return mValue; } set { mValue = value; } }
        public virtual bool IsInEditMode { get { return false; } }
        public virtual bool IsValid { get { return true; } }
        public virtual string CurrentEditText { get { return mValue == null ? string.Empty : mValue.ToString(); } }
        public virtual bool SupportsSelectableText { get { return false; } }
        public virtual int SelectionStart { get; set; }
        public virtual int SelectionLength { get; set; }
        public virtual int TextLength { get { return CurrentEditText.Length; } }

        public virtual void SelectAll()
        {
        }

        /// <summary>Runs the data filter in one direction; values pass unchanged without one.</summary>
        public object ConvertValue(object value, ConversionDirection direction)
        {
            if (DataFilter == null) return value;
            EditorDataFilterConvertArgs args = new EditorDataFilterConvertArgs(this, direction, value);
            object result = DataFilter.Convert(args);
            return args.Handled ? result : value;
        }
    }

    public enum ConversionDirection { EditorToOwner, OwnerToEditor, DisplayToEditor, EditorToDisplay }

    public interface IEditorDataFilter
    {
        object Convert(EditorDataFilterConvertArgs conversionArgs);
    }

    public class EditorDataFilterConvertArgs
    {
        public EditorDataFilterConvertArgs(EmbeddableEditorBase editor, ConversionDirection direction, object value)
        {
            Editor = editor;
            Direction = direction;
            Value = value;
            IsValid = true;
        }

        public EmbeddableEditorBase Editor { get; private set; }
        public ConversionDirection Direction { get; private set; }
        public object Value { get; private set; }
        public bool Handled { get; set; }
        public bool IsValid { get; set; }
    }

    /// <summary>A cell editor that uses a control of the program's own for editing and drawing.</summary>
    public class ControlContainerEditor : EmbeddableEditorBase
    {
        public System.Windows.Forms.Control EditingControl { get; set; }
        public System.Windows.Forms.Control RenderingControl { get; set; }
        public Infragistics.Win.UltraWinEditors.EnterEditModeMouseBehavior EnterEditModeMouseBehavior { get; set; }
    }

    /// <summary>Editors that show text (grid text cells).</summary>
    public class EditorWithText : EmbeddableEditorBase
    {
    }

    public class EditorWithMask : EmbeddableEditorBase
    {
    }
}
