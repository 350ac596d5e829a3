// Stand-in for the Word automation behind IReportingSystem: a report document kept as text. A field
// (Word bookmark) is a region of the text between the markers {{Id}} and {{/Id}}; regions may nest. The
// document map (DocumentMap) says which field ids carry which names. The editor is a RichTextBox over the
// text; images are kept in the text as [image:NAME;base64,DATA].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using r2Common.Fields;

namespace WordProxyInf
{
    public class TextReportingSystem : IReportingSystem
    {
        private static readonly Regex sMarker = new Regex(@"\{\{(/?)([^{}/]+)\}\}");

        private string mText;
        private string mChangeBaseline;
        private readonly Stack<string> mUndo = new Stack<string>();
        private RichTextBox mEditor;
        private bool mUpdatingEditor;
        private bool mProtected;
        private bool mReadOnly;
        private bool mShowBookmarks = true;
        private bool mFullScreen;
        private string mCurrentFieldId;

        public object Document
        {
            // Gives the document's text string, or null once closed, whereas Word automation hands
            // out a Word Document object here.
            get { return mText; }
        }

        public DocumentMap DocumentMap { get; set; }

        public string FileName { get; private set; }

        public bool Saved { get; set; }

        public bool ReadOnly
        {
            get { return mReadOnly; }
            set
            {
                mReadOnly = value;
                ReDraw();
            }
        }

        public bool FullScreen
        {
            get { return mFullScreen; }
            set
            {
                mFullScreen = value;
                ReDraw();
            }
        }

        public bool ShowBookmarks
        {
            get { return mShowBookmarks; }
            set
            {
                mShowBookmarks = value;
                ReDraw();
            }
        }

        #region open, save, close

        /// <summary>
        /// Opens the file; a file that is already the open document stays as it is open (as Word does).
        /// </summary>
        public void Open(string fileName)
        {
            if (mText != null && FileName != null && string.Equals(Path.GetFullPath(FileName), Path.GetFullPath(fileName), StringComparison.OrdinalIgnoreCase))
            {
                ReDraw();
                return;
            }
            FileName = fileName;
            // A file that does not exist opens as an empty document in this stub, whereas Word's
            // Documents.Open fails on a missing file.
            mText = File.Exists(fileName) ? File.ReadAllText(fileName, Encoding.UTF8) : string.Empty;
            mUndo.Clear();
            mChangeBaseline = mText;
            Saved = true;
            ReDraw();
        }

        public void Save()
        {
            SyncFromEditor();
            if (mText == null || FileName == null)
            {
                return;
            }
            // Writes the plain text with its field markers as UTF-8, not a file in Word's own
            // format as Word's Save does.
            File.WriteAllText(FileName, mText, Encoding.UTF8);
            Saved = true;
        }

        public void Close()
        {
            Close(false);
        }

        public void Close(bool saveChanges)
        {
            if (saveChanges)
            {
                Save();
            }
            mText = null;
            mUndo.Clear();
            mCurrentFieldId = null;
            ReDraw();
        }

        public void CloseApplicationObject()
        {
            Close(false);
            if (mEditor != null)
            {
                mEditor.Dispose();
                mEditor = null;
            }
        }

        public void Dispose()
        {
            CloseApplicationObject();
        }

        public string BuildDocumentToFile(byte[] templateContents, string templateMap, string fileName, byte[] bodyDocument, string bodyMap)
        {
            // Open reads these bytes back as UTF-8 text, so a binary Word template is not parsed
            // into a document here as Word would parse it.
            File.WriteAllBytes(fileName, templateContents ?? new byte[0]);
            Open(fileName);
            DocumentMap = DocumentMap.Deserialize(templateMap);
            if (DocumentMap != null && bodyDocument != null)
            {
                List<Field> bodyFields = DocumentMap.GetFieldsByName("Body", typeof(InternalField));
                if (bodyFields.Count > 0)
                {
                    // The body and its map go beside each other, as the document map reads them.
                    string bodyFile = Path.ChangeExtension(fileName, ".body.doc");
                    File.WriteAllBytes(bodyFile, bodyDocument);
                    File.WriteAllText(Path.ChangeExtension(bodyFile, ".xml"), bodyMap ?? string.Empty);
                    SetFieldValue(bodyFields[0], string.Empty);
                    MoveToField(bodyFields[0]);
                    List<Field> newFields = DocumentMap.InsertDocumentMap(GetParentFieldID(), bodyFile);
                    InsertFileOutsideEditor(bodyFile);
                    RenameBookmarks(DocumentMap.OldFields, newFields);
                    File.Delete(bodyFile);
                    File.Delete(Path.ChangeExtension(bodyFile, ".xml"));
                }
            }
            Save();
            return fileName;
        }

        #endregion

        #region fields

        public ICollection GetFieldNamesInDocument()
        {
            return DocumentMap == null ? (ICollection)new List<string>() : DocumentMap.GetFieldNamesInDocument();
        }

        public void SetFieldValue(Field field, string value)
        {
            int start, end;
            SyncFromEditor();
            if (field == null || !FindContent(field.Id, out start, out end))
            {
                return;
            }
            Change(mText.Substring(0, start) + (value ?? string.Empty) + mText.Substring(end));
        }

        /// <summary>
        /// The field's text without the markers of the fields inside it; paragraphs end with "\r", as in Word.
        /// </summary>
        public string GetFieldText(Field field)
        {
            int start, end;
            SyncFromEditor();
            if (field == null || !FindContent(field.Id, out start, out end))
            {
                return string.Empty;
            }
            return StripMarkers(mText.Substring(start, end - start)).Replace("\r\n", "\r").Replace("\n", "\r");
        }

        public void ClearField(Field field)
        {
            SetFieldValue(field, string.Empty);
        }

        public void MoveToField(Field field)
        {
            int start, end;
            SyncFromEditor();
            if (field == null || !FindContent(field.Id, out start, out end))
            {
                return;
            }
            mCurrentFieldId = field.Id;
            if (mEditor != null && mShowBookmarks)
            {
                mEditor.Select(start, end - start);
            }
        }

        public void MoveToFirstJumpFieldIn(List<Field> fields)
        {
            int start, end;
            SyncFromEditor();
            foreach (Field field in fields ?? new List<Field>())
            {
                if (field != null && FindContent(field.Id, out start, out end))
                {
                    MoveToField(field);
                    return;
                }
            }
        }

        public void RenameBookmarks(List<Field> oldFields, List<Field> newFields)
        {
            if (oldFields == null || newFields == null)
            {
                return;
            }
            SyncFromEditor();
            string text = mText;
            for (int i = 0; i < Math.Min(oldFields.Count, newFields.Count); i++)
            {
                string oldId = oldFields[i].Id;
                string newId = newFields[i].Id;
                text = text.Replace("{{" + oldId + "}}", "{{" + newId + "}}").Replace("{{/" + oldId + "}}", "{{/" + newId + "}}");
                if (mCurrentFieldId == oldId)
                {
                    mCurrentFieldId = newId;
                }
            }
            Change(text);
        }

        public string GetParentFieldID()
        {
            SyncFromEditor();
            if (mEditor != null && mShowBookmarks && mText != null)
            {
                string innermost = FieldAt(mEditor.SelectionStart);
                if (innermost != null)
                {
                    mCurrentFieldId = innermost;
                }
            }
            return mCurrentFieldId;
        }

        #endregion

        #region inserting

        /// <summary>
        /// Puts the file's text into the field the cursor is in (replacing it when it holds only blanks),
        /// or at the end of the document when the cursor is in no field.
        /// </summary>
        public void InsertFileOutsideEditor(string fileName)
        {
            InsertIntoCurrentField(File.ReadAllText(fileName, Encoding.UTF8));
        }

        /// <summary>
        /// Adds the image to the "Images" field (or where the cursor is), kept in the text.
        /// </summary>
        public void InsertImageInReport(string imageFile)
        {
            string image = ImageText(imageFile);
            List<Field> images = DocumentMap == null ? new List<Field>() : DocumentMap.GetFieldByName("Images");
            if (images.Count > 0)
            {
                string current = RawFieldContent(images[0].Id);
                SetFieldValue(images[0], (current ?? string.Empty) + image);
            }
            else
            {
                InsertIntoCurrentField(image);
            }
        }

        /// <summary>
        /// Replaces the content of the "Images" field with these images.
        /// </summary>
        public void LoadReportImages(string[] imageFiles)
        {
            StringBuilder images = new StringBuilder();
            foreach (string imageFile in imageFiles)
            {
                images.Append(ImageText(imageFile));
            }
            List<Field> fields = DocumentMap == null ? new List<Field>() : DocumentMap.GetFieldByName("Images");
            if (fields.Count > 0)
            {
                SetFieldValue(fields[0], images.ToString());
            }
            else
            {
                InsertIntoCurrentField(images.ToString());
            }
        }

        #endregion

        #region protection, editor, undo

        public void Protect()
        {
            mProtected = true;
            ReDraw();
        }

        public void UnProtect()
        {
            mProtected = false;
            ReDraw();
        }

        public Control ProvideEditorControl()
        {
            if (mEditor == null)
            {
                mEditor = new RichTextBox { Dock = DockStyle.Fill, HideSelection = false, DetectUrls = false, AcceptsTab = true };
                mEditor.TextChanged += Editor_TextChanged;
            }
            ReDraw();
            return mEditor;
        }

        /// <summary>
        /// Shows the document in the editor: with its field markers when bookmarks are shown, else as plain
        /// read-only text.
        /// </summary>
        public void ReDraw()
        {
            if (mEditor == null)
            {
                return;
            }
            mUpdatingEditor = true;
            try
            {
                string shown = mText == null ? string.Empty : (mShowBookmarks ? mText : StripMarkers(mText));
                if (mEditor.Text != shown)
                {
                    mEditor.Text = shown;
                }
                mEditor.ReadOnly = mText == null || mReadOnly || mProtected || !mShowBookmarks;
                mEditor.BorderStyle = mFullScreen ? BorderStyle.None : BorderStyle.Fixed3D;
            }
            finally
            {
                mUpdatingEditor = false;
            }
        }

        public string GetRTF()
        {
            SyncFromEditor();
            string plain = StripMarkers(mText ?? string.Empty).Replace("\r\n", "\n").Replace("\r", "\n");
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            foreach (char c in plain)
            {
                if (c == '\\' || c == '{' || c == '}')
                {
                    rtf.Append('\\').Append(c);
                }
                else if (c == '\n')
                {
                    rtf.Append(@"\par ");
                }
                else if (c > 127)
                {
                    rtf.Append(@"\u").Append((int)c).Append('?');
                }
                else
                {
                    rtf.Append(c);
                }
            }
            return rtf.Append('}').ToString();
        }

        public void Undo()
        {
            if (mUndo.Count > 0)
            {
                // Each step restores a whole-text snapshot taken by Change. Text typed in the
                // editor is never recorded as a step of its own, unlike Word's Undo, which reverts
                // typing.
                mText = mUndo.Pop();
                Saved = false;
                ReDraw();
            }
        }

        /// <summary>
        /// Finalizes the document's field map and protects the document against further edits.
        /// </summary>
        public void FinalizeReport()
        {
            SyncFromEditor();
            if (DocumentMap != null)
            {
                DocumentMap.FinalizeMap();
            }
            Protect();
        }

        #endregion

        #region addenda and change tracking

        /// <summary>
        /// True when the map has an "Addendum" field and every one of them is in the document.
        /// </summary>
        public bool ValidateAddendumFields()
        {
            int start, end;
            SyncFromEditor();
            if (DocumentMap == null || mText == null)
            {
                return false;
            }
            List<Field> addenda = DocumentMap.GetFieldsByName("Addendum", typeof(InternalField));
            if (addenda.Count == 0)
            {
                return false;
            }
            foreach (Field addendum in addenda)
            {
                if (!FindContent(addendum.Id, out start, out end))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True while no "Addendum" field of the document holds text yet.
        /// </summary>
        public bool IsAddendumFirst()
        {
            if (DocumentMap == null)
            {
                return true;
            }
            foreach (Field addendum in DocumentMap.GetFieldsByName("Addendum", typeof(InternalField)))
            {
                if (GetFieldText(addendum).Trim().Length > 0)
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsDocumentChangeCheck()
        {
            SyncFromEditor();
            return mText != null && mChangeBaseline != null && mText != mChangeBaseline;
        }

        public void InstantiateAndStartDocummentChangeTimer()
        {
            SyncFromEditor();
            mChangeBaseline = mText;
        }

        /// <summary>
        /// Drops blank lines and stray control characters at the start of the document.
        /// </summary>
        public void CheckStartingCharactersInDocument()
        {
            SyncFromEditor();
            if (string.IsNullOrEmpty(mText))
            {
                return;
            }
            int i = 0;
            while (i < mText.Length && (char.IsControl(mText[i]) || mText[i] == '\uFEFF'))
            {
                i++;
            }
            if (i > 0)
            {
                Change(mText.Substring(i));
            }
        }

        #endregion

        #region text helpers

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            if (!mUpdatingEditor && mText != null && mShowBookmarks)
            {
                mText = mEditor.Text;
                Saved = false;
            }
        }

        private void SyncFromEditor()
        {
            if (mEditor != null && !mEditor.IsDisposed && mText != null && mShowBookmarks && !mEditor.ReadOnly && mEditor.Text != mText)
            {
                mText = mEditor.Text;
                Saved = false;
            }
        }

        private void Change(string text)
        {
            if (mText == null)
            {
                mText = string.Empty;
            }
            if (text == mText)
            {
                return;
            }
            mUndo.Push(mText);
            mText = text;
            Saved = false;
            ReDraw();
        }

        private void InsertIntoCurrentField(string insert)
        {
            int start, end;
            SyncFromEditor();
            if (mText == null)
            {
                return;
            }
            string fieldId = GetParentFieldID();
            if (fieldId != null && FindContent(fieldId, out start, out end))
            {
                string content = mText.Substring(start, end - start);
                string replaced = content.Trim().Length == 0 ? insert : content + insert;
                Change(mText.Substring(0, start) + replaced + mText.Substring(end));
            }
            else
            {
                Change(mText + insert);
            }
        }

        private string RawFieldContent(string id)
        {
            int start, end;
            return FindContent(id, out start, out end) ? mText.Substring(start, end - start) : null;
        }

        /// <summary>
        /// The span between {{id}} and {{/id}}.
        /// </summary>
        private bool FindContent(string id, out int start, out int end)
        {
            start = end = -1;
            if (mText == null || id == null)
            {
                return false;
            }
            string open = "{{" + id + "}}";
            int openAt = mText.IndexOf(open, StringComparison.Ordinal);
            if (openAt < 0)
            {
                return false;
            }
            int closeAt = mText.IndexOf("{{/" + id + "}}", openAt, StringComparison.Ordinal);
            if (closeAt < 0)
            {
                return false;
            }
            start = openAt + open.Length;
            end = closeAt;
            return true;
        }

        /// <summary>
        /// The innermost field whose region holds the position.
        /// </summary>
        private string FieldAt(int position)
        {
            Stack<KeyValuePair<string, int>> open = new Stack<KeyValuePair<string, int>>();
            string innermost = null;
            int innermostStart = -1;
            foreach (Match marker in sMarker.Matches(mText))
            {
                string id = marker.Groups[2].Value;
                if (marker.Groups[1].Value.Length == 0)
                {
                    open.Push(new KeyValuePair<string, int>(id, marker.Index + marker.Length));
                }
                else if (open.Count > 0 && open.Peek().Key == id)
                {
                    KeyValuePair<string, int> region = open.Pop();
                    if (position >= region.Value && position <= marker.Index && region.Value > innermostStart)
                    {
                        innermost = region.Key;
                        innermostStart = region.Value;
                    }
                }
            }
            return innermost;
        }

        private static string StripMarkers(string text)
        {
            return sMarker.Replace(text, string.Empty);
        }

        private static string ImageText(string imageFile)
        {
            byte[] data = File.ReadAllBytes(imageFile);
            string size = string.Empty;
            using (MemoryStream stream = new MemoryStream(data))
            using (Image image = Image.FromStream(stream))
            {
                size = image.Width + "x" + image.Height;
            }
            return "[image:" + Path.GetFileName(imageFile) + " " + size + ";base64," + Convert.ToBase64String(data) + "]" + Environment.NewLine;
        }

        #endregion
    }
}
