/*
 * Drives a document engine obtained from WordProxyFactory, so a report file can be opened, filled
 * from study data, finalized and saved with no editor on screen. Every member but Document,
 * Dispose and the static TextAsPDF goes through the private Engine property, which throws
 * InvalidOperationException when the factory gave no engine or after Dispose has released it.
 * FinalizeReport ends by saving through SaveAsDoc. TextAsPDF builds a PDF from plain text by hand,
 * without the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using r2Common.Fields;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.DataWindow.DataWindowBase;
using Velneto.LandeTor.r2Common.Word;
using WordProxyInf;

namespace r2ReportingController
{
    /// <summary>
    /// Report documents handled without a word processor on screen: open, fill, finalize and save
    /// a document, also as PDF (a plain text PDF of the document's text).
    /// </summary>
    public class AsposeHelper : IDisposable
    {
        public AsposeHelper()
        {
            ReportingSystem = WordProxyFactory.CreateInstance();
        }

        /// <summary>
        /// The document engine the helper works with; null when none is available.
        /// </summary>
        public IReportingSystem ReportingSystem { get; private set; }

        public object Document
        {
            get { return ReportingSystem == null ? null : ReportingSystem.Document; }
        }

        public DocumentMap DocumentMap
        {
            get { return Engine.DocumentMap; }
            set { Engine.DocumentMap = value; }
        }

        /// <summary>
        /// The file of the open document.
        /// </summary>
        public string FileName { get; private set; }

        public void OpenExistingDocument(string aFileName)
        {
            Engine.Open(aFileName);
            // Set only after Open returns, so a failed open keeps the previous file name.
            FileName = aFileName;
        }

        public void Unprotect()
        {
            Engine.UnProtect();
        }

        public void SetFieldValue(Field aField, string aValue, DocumentMap.FieldContentType aContentType)
        {
            Engine.SetFieldValue(aField, aValue);
        }

        public void InsertDocumentAtBookmark(string aFieldId, string aFileName)
        {
            // Uses the first field whose Id equals aFieldId, compared case-sensitively. When none
            // matches, nothing is inserted and no error is raised.
            foreach (Field wField in Engine.DocumentMap.Fields)
            {
                if (wField.Id == aFieldId)
                {
                    Engine.MoveToField(wField);
                    Engine.InsertFileOutsideEditor(aFileName);
                    return;
                }
            }
        }

        public void RenameBookmarks(List<Field> aOldFields, List<Field> aNewFields)
        {
            Engine.RenameBookmarks(aOldFields, aNewFields);
        }

        /// <summary>
        /// Fills the document's data fields with the study's data.
        /// </summary>
        public void PopulateDocument(DWContainer aDWC, DataSetContainer aDSC)
        {
            ReportHelper.Refresh(Engine, aDWC, aDSC);
        }

        /// <summary>
        /// Finalizes the open document and saves it to the file.
        /// </summary>
        public void FinalizeReport(string aFormat, string aFileName)
        {
            // Finalization runs before the save, so the saved file and any copy made by SaveAsDoc
            // hold the finalized content.
            Engine.FinalizeReport();
            SaveAsDoc(aFileName);
        }

        public void SaveAsDoc(string aFileName)
        {
            Engine.Saved = false;
            Engine.Save();
            // The engine always saves to its own file. A copy is made only when a target is given
            // and its full path differs from the engine's, ignoring case: C:\R\a.doc and
            // c:\r\A.DOC count as one file, so nothing is copied. File.Copy overwrites an existing
            // target.
            if (!string.IsNullOrEmpty(aFileName) && !string.Equals(Path.GetFullPath(aFileName), Path.GetFullPath(Engine.FileName), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(Engine.FileName, aFileName, true);
            }
        }

        /// <summary>
        /// Writes the document's text as a PDF: A4 pages of Helvetica lines.
        /// </summary>
        public void SaveAsPDF(string aPdfFileName)
        {
            // Convert.ToString gives an empty string for a null document, which still yields a
            // one-page PDF. An existing file at the path is replaced.
            File.WriteAllBytes(aPdfFileName, TextAsPDF(Convert.ToString(Engine.Document)));
        }

        /// <summary>
        /// A text as a PDF document: A4 pages of Helvetica lines.
        /// </summary>
        public static byte[] TextAsPDF(string aText)
        {
            string wText = aText ?? string.Empty;
            // Null becomes empty text, and CR characters are dropped so CRLF and LF endings split
            // alike. Empty text splits into one empty line.
            List<string> wLines = new List<string>(wText.Replace("\r", string.Empty).Split('\n'));
            const int wLinesPerPage = 60;
            // Ceiling division: 60 lines give 1 page, 61 give 2, and 130 give 3.
            int wPages = Math.Max(1, (wLines.Count + wLinesPerPage - 1) / wLinesPerPage);
            List<string> wObjects = new List<string>();
            // Object numbers are positions in wObjects plus one: 1 is the catalog, 2 the page tree
            // and 3 the font. For page p, the page object is 4+2p and its content stream 5+2p. The
            // references written here depend on this order of adds.
            wObjects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            StringBuilder wKids = new StringBuilder();
            for (int p = 0; p < wPages; p++)
            {
                wKids.AppendFormat("{0} 0 R ", 4 + p * 2);
            }
            wObjects.Add(string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>", wKids, wPages));
            wObjects.Add("<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>");
            for (int p = 0; p < wPages; p++)
            {
                // Sets 10 pt Helvetica starting at x 50, y 800 in the 595 by 842 point A4 box,
                // with 13 pt leading. The 60th line therefore sits at 800 - 59 × 13 = 33.
                StringBuilder wContent = new StringBuilder("BT /F1 10 Tf 50 800 Td 13 TL");
                foreach (string wLine in wLines.GetRange(p * wLinesPerPage, Math.Min(wLinesPerPage, wLines.Count - p * wLinesPerPage)))
                {
                    // Backslashes are escaped before parentheses, so the escapes added for ( and )
                    // are not doubled.
                    wContent.Append(" (").Append(wLine.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*");
                }
                wContent.Append(" ET");
                wObjects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {0} 0 R >>", 5 + p * 2));
                // Length is counted in the same code page the writer uses, so it equals the byte
                // count of the stream data.
                wObjects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", Encoding.GetEncoding(1252).GetByteCount(wContent.ToString()), wContent));
            }
            using (MemoryStream wPdf = new MemoryStream())
            {
                Encoding wEncoding = Encoding.GetEncoding(1252);
                List<long> wOffsets = new List<long>();
                Action<string> wWrite = s => { byte[] b = wEncoding.GetBytes(s); wPdf.Write(b, 0, b.Length); };
                wWrite("%PDF-1.4\n");
                for (int i = 0; i < wObjects.Count; i++)
                {
                    wOffsets.Add(wPdf.Position);
                    wWrite(string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, wObjects[i]));
                }
                long wXref = wPdf.Position;
                // Entry 0 is the free-list head and Size counts it: one page makes 5 objects and
                // Size 6. Every entry line is exactly 20 bytes: ten-digit offset, space,
                // five-digit generation, space, type letter, space, newline.
                wWrite(string.Format("xref\n0 {0}\n0000000000 65535 f \n", wObjects.Count + 1));
                foreach (long wOffset in wOffsets)
                {
                    wWrite(wOffset.ToString("0000000000") + " 00000 n \n");
                }
                wWrite(string.Format("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", wObjects.Count + 1, wXref));
                return wPdf.ToArray();
            }
        }

        /// <summary>
        /// A second call does nothing, since ReportingSystem is already null.
        /// </summary>
        public void Dispose()
        {
            if (ReportingSystem != null)
            {
                ReportingSystem.Dispose();
                ReportingSystem = null;
            }
        }

        private IReportingSystem Engine
        {
            get
            {
                if (ReportingSystem == null)
                {
                    throw new InvalidOperationException("No document engine is available.");
                }
                return ReportingSystem;
            }
        }
    }
}
