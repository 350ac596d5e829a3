// Stand-in for the Word proxy's reporting-system contract: one open report document with named fields
// (bookmarks) that the reporting code fills, moves between, renames and saves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using r2Common.Fields;

namespace WordProxyInf
{
    public interface IReportingSystem : IDisposable
    {
        /// <summary>
        /// The open document, or null when none is open.
        /// </summary>
        object Document { get; }

        DocumentMap DocumentMap { get; set; }

        string FileName { get; }

        bool Saved { get; set; }

        bool ReadOnly { get; set; }

        bool FullScreen { get; set; }

        bool ShowBookmarks { get; set; }

        void Open(string fileName);

        void Save();

        /// <summary>
        /// Closes the document without saving it.
        /// </summary>
        void Close();

        void Close(bool saveChanges);

        void CloseApplicationObject();

        /// <summary>
        /// Writes the template to the file, opens it with the template's map, inserts the body document (with its
        /// map) into the template's Body field and saves; returns the file written.
        /// </summary>
        string BuildDocumentToFile(byte[] templateContents, string templateMap, string fileName, byte[] bodyDocument, string bodyMap);

        ICollection GetFieldNamesInDocument();

        void SetFieldValue(Field field, string value);

        string GetFieldText(Field field);

        void ClearField(Field field);

        void MoveToField(Field field);

        void MoveToFirstJumpFieldIn(List<Field> fields);

        void RenameBookmarks(List<Field> oldFields, List<Field> newFields);

        /// <summary>
        /// The id of the field the cursor is in.
        /// </summary>
        string GetParentFieldID();

        void InsertFileOutsideEditor(string fileName);

        void InsertImageInReport(string imageFile);

        void LoadReportImages(string[] imageFiles);

        void Protect();

        void UnProtect();

        Control ProvideEditorControl();

        void ReDraw();

        string GetRTF();

        void Undo();

        void FinalizeReport();

        bool ValidateAddendumFields();

        bool IsAddendumFirst();

        /// <summary>
        /// Whether the user changed the document since the change timer was started.
        /// </summary>
        bool IsDocumentChangeCheck();

        void InstantiateAndStartDocummentChangeTimer();

        void CheckStartingCharactersInDocument();
    }
}
