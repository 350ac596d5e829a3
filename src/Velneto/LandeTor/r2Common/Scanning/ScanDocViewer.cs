/*
 * Shows scanned documents page by page in a form. open turns each image document into one page per
 * frame and gives each PDF a single page with no image, and ShowPage moves between pages and
 * switches between the picture and the PDF note. Delete raises the static delete event with the
 * document's key, drops every page of that document, then raises the after-delete event, and
 * closes the form once no page is left. Closing raises the static closing event and gives focus
 * back to the button that opened the viewer, and Dispose frees the images the pages still hold.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;

namespace Velneto.LandeTor.r2Common.Scanning
{
    public delegate void ScanDocViewerClosingEventHandler(object sender, EventArgs e);

    public delegate void ScanDocViewerAfterDeleteImageEventHandler(object sender, EventArgs e);

    public delegate void ScanDocViewerDeleteImageEventHandler(ScanDocDeleteEventArgs e);

    /// <summary>
    /// Shows scanned documents page by page (every frame of a multi-page image is a page; a PDF
    /// is opened in the program the system has for it). Unless view only, the user may delete the
    /// document of the page shown: ScanDocViewerDeleteImage asks the listeners to delete it, and
    /// ScanDocViewerAfterDeleteImage tells that it is gone. As a preview (of a new scan) it offers
    /// Accept and Cancel and ends with DialogResult OK or Cancel. ScanDocViewerClosing is raised
    /// when any viewer closes.
    /// </summary>
    public class ScanDocViewer : Form
    {
        /// <summary>
        /// These events are static, so a handler attached once receives them from every viewer. It
        /// can tell viewers apart only by the sender, or by the viewer passed in
        /// ScanDocDeleteEventArgs.
        /// </summary>
        public static event ScanDocViewerClosingEventHandler ScanDocViewerClosing;
        public static event ScanDocViewerAfterDeleteImageEventHandler ScanDocViewerAfterDeleteImage;
        public static event ScanDocViewerDeleteImageEventHandler ScanDocViewerDeleteImage;

        /// <summary>A page: the document it belongs to and its frame in that document (-1 for a PDF).</summary>
        private class Page
        {
            /// <summary>
            /// All frames of one multi-page image share a single Image object, and Frame picks
            /// which of them SelectActiveFrame shows.
            /// </summary>
            public KeyValuePair<string, MemoryStream_With_ScanDocKey> Document;
            public Image Image;
            public int Frame;
        }

        private readonly bool mViewOnly;
        private readonly bool mPreview;
        /// <summary>
        /// The pages in display order: the order of the documents given to open, then frame order
        /// inside each document.
        /// </summary>
        private readonly List<Page> mPages = new List<Page>();
        /// <summary>
        /// Index into mPages of the page shown. ShowPage keeps it within 0..Count-1, and it stays 0
        /// when there are no pages.
        /// </summary>
        private int mCurrent;

        /// <summary>
        /// Zoom scales the page to fit the form while keeping its aspect ratio.
        /// </summary>
        private readonly PictureBox mPicture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.White };
        private readonly Label mPdfNote = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Visible = false };
        private readonly Label mPageLabel = new Label { AutoSize = true, Padding = new Padding(0, 6, 0, 0) };
        private readonly FlowLayoutPanel mButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, WrapContents = false };
        private readonly Button mPrevious = new Button { Text = "<", Width = 30 };
        private readonly Button mNext = new Button { Text = ">", Width = 30 };
        private readonly Button mOpen = new Button { AutoSize = true };
        private readonly Button mDelete = new Button { AutoSize = true };
        /// <summary>
        /// Because a DialogResult is set on this button and on Cancel, a click closes a modal
        /// viewer with that result and needs no handler.
        /// </summary>
        private readonly Button mAccept = new Button { AutoSize = true, DialogResult = DialogResult.OK };
        private readonly Button mCancel = new Button { AutoSize = true, DialogResult = DialogResult.Cancel };

        public decimal _OrderKey;
        public decimal _PersonKey;
        public decimal _ScanDocTypeKey;

        /// <summary>The View Scans button the viewer was opened from; it gets the focus back on close.</summary>
        public Button ParentViewScansButton { get; set; }

        /// <summary>Shown as a small preview in a popup: the pages only, no buttons but paging.</summary>
        public bool ShowDynamicPreview { get; set; }

        public string _DocumentDescription
        {
            get { return Text; }
            set { Text = value; }
        }

        public ScanDocViewer(bool aViewOnly, bool aPreview)
        {
            mViewOnly = aViewOnly;
            mPreview = aPreview;
            Size = new Size(700, 850);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            mOpen.Text = GUIIntercept.ApplyTranslation("Open");
            mDelete.Text = GUIIntercept.ApplyTranslation("Delete");
            mAccept.Text = GUIIntercept.ApplyTranslation("Accept");
            mCancel.Text = GUIIntercept.ApplyTranslation("Cancel");
            mPdfNote.Text = GUIIntercept.ApplyTranslation("PDF document: use Open to view it.");
            // The flow panel lays these out left to right in this order, so the page label sits
            // between the two paging buttons.
            mButtons.Controls.AddRange(new Control[] { mPrevious, mPageLabel, mNext, mOpen, mDelete, mAccept, mCancel });
            // WinForms docks controls from the last added to the first. The bottom button strip
            // therefore takes its space first, and the two Fill controls share the rest; ShowPage
            // shows only one of them at a time.
            Controls.Add(mPicture);
            Controls.Add(mPdfNote);
            Controls.Add(mButtons);
            // ShowPage clamps the index, so paging past either end stays on the first or last
            // page.
            mPrevious.Click += (s, e) => ShowPage(mCurrent - 1);
            mNext.Click += (s, e) => ShowPage(mCurrent + 1);
            mOpen.Click += (s, e) => OpenExternally();
            mDelete.Click += (s, e) => DeleteCurrentDocument();
            // Enter presses Accept and Escape presses Cancel.
            AcceptButton = mAccept;
            CancelButton = mCancel;
        }

        /// <summary>
        /// Takes the documents (file extension and contents) and shows the first page.
        /// </summary>
        public void open(List<KeyValuePair<string, MemoryStream_With_ScanDocKey>> aDocuments)
        {
            // Each call replaces the whole page list with the pages of aDocuments.
            mPages.Clear();
            foreach (KeyValuePair<string, MemoryStream_With_ScanDocKey> document in aDocuments)
            {
                // Documents are told apart only by their extension key, compared without regard to
                // case. A PDF is not decoded: it gets one page without an image, which ShowPage
                // shows as the PDF note.
                if (string.Equals(document.Key, "pdf", StringComparison.OrdinalIgnoreCase))
                {
                    mPages.Add(new Page { Document = document, Frame = -1 });
                    continue;
                }
                // The stream is rewound because Image.FromStream reads from the current position.
                // GDI+ keeps reading the stream while the Image is in use, so the MemoryStream has
                // to outlive the pages.
                document.Value.Position = 0;
                Image image = Image.FromStream(document.Value);
                // Frames are counted along the first frame dimension, and an image that reports no
                // dimension counts as one page. For example, a three-page TIFF adds pages with
                // Frame 0, 1 and 2, all sharing this one Image.
                int frames = image.FrameDimensionsList.Length > 0 ? image.GetFrameCount(new FrameDimension(image.FrameDimensionsList[0])) : 1;
                for (int frame = 0; frame < frames; frame++)
                {
                    mPages.Add(new Page { Document = document, Image = image, Frame = frame });
                }
            }
            // With no documents the viewer shows nothing, the label reads 0 / 0, and Open and
            // Delete are disabled.
            ShowPage(0);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // This is set on load rather than in the constructor because ShowDynamicPreview is
            // only assigned after construction. Delete appears only in a viewer that is editable,
            // not a preview and not a popup.
            mDelete.Visible = !mViewOnly && !mPreview && !ShowDynamicPreview;
            mAccept.Visible = mCancel.Visible = mPreview;
            mOpen.Visible = !ShowDynamicPreview;
        }

        private void ShowPage(int aIndex)
        {
            // For example, with 5 pages an index of 7 gives 4 and an index of -1 gives 0. With no
            // pages, Min gives -1 and Max lifts it to 0.
            mCurrent = Math.Max(0, Math.Min(aIndex, mPages.Count - 1));
            Page page = mPages.Count > 0 ? mPages[mCurrent] : null;
            if (page != null && page.Image != null)
            {
                // Frames share one Image, so the page's frame must be selected every time that
                // page is shown.
                page.Image.SelectActiveFrame(new FrameDimension(page.Image.FrameDimensionsList[0]), page.Frame);
            }
            mPicture.Image = page == null ? null : page.Image;
            // Paging between frames of the same Image sets the same object again, which may not
            // repaint on its own; the invalidate forces a repaint.
            mPicture.Invalidate();
            // Not read back from mPdfNote.Visible: before the form shows, that reads false.
            bool pdf = page != null && page.Image == null;
            mPdfNote.Visible = pdf;
            mPicture.Visible = !pdf;
            // The label is one-based: the third of five pages shows 3 / 5.
            mPageLabel.Text = string.Format("{0} / {1}", mPages.Count == 0 ? 0 : mCurrent + 1, mPages.Count);
            mPrevious.Enabled = mCurrent > 0;
            mNext.Enabled = mCurrent < mPages.Count - 1;
            // Open and Delete need a page to act on; with an empty list both are disabled.
            mOpen.Enabled = mDelete.Enabled = page != null;
        }

        /// <summary>
        /// Writes the document of the page to a temporary file and opens it with the system's program.
        /// </summary>
        private void OpenExternally()
        {
            Page page = mPages[mCurrent];
            // A new GUID gives each Open its own file, so opening the same document twice never
            // reuses a path. The extension comes from the document key so the shell can pick the
            // program.
            string file = Path.Combine(Path.GetTempPath(), "ScanDoc_" + Guid.NewGuid().ToString("N") + "." + page.Document.Key);
            // ToArray copies the stream's whole contents whatever its Position, so a stream that
            // was just read for an image is still written in full.
            File.WriteAllBytes(file, page.Document.Value.ToArray());
            try
            {
                // UseShellExecute lets the shell open a document file with the program registered
                // for its extension.
                Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBoxCS.ShowException(ex);
            }
        }

        private void DeleteCurrentDocument()
        {
            // Nothing is deleted unless the user answers Yes.
            if (MessageBoxCS.Show(this, "Delete this scanned document?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            MemoryStream_With_ScanDocKey document = mPages[mCurrent].Document.Value;
            ScanDocViewerDeleteImageEventHandler deleting = ScanDocViewerDeleteImage;
            if (deleting != null)
            {
                // The listeners do the actual deletion, using the key. The viewer then removes its
                // own pages whether or not any listener ran.
                deleting(new ScanDocDeleteEventArgs(this, document.ScanDocKey));
            }
            // Taken before the pages are removed. A PDF page has no image, so removed is null in
            // that case.
            Image removed = mPages[mCurrent].Image;
            // Pages are matched by stream reference, so every frame of the deleted document goes
            // and no other document does, even one with equal contents.
            mPages.RemoveAll(p => ReferenceEquals(p.Document.Value, document));
            if (removed != null)
            {
                // The image is detached from the PictureBox before it is disposed, so the box
                // never paints a disposed image.
                mPicture.Image = null;
                removed.Dispose();
            }
            ScanDocViewerAfterDeleteImageEventHandler deleted = ScanDocViewerAfterDeleteImage;
            if (deleted != null)
            {
                deleted(this, EventArgs.Empty);
            }
            if (mPages.Count == 0)
            {
                Close();
                return;
            }
            // mCurrent may now point at the next document's first page or past the end, and
            // ShowPage clamps it. For example, deleting the last of four one-page documents at
            // index 3 shows index 2.
            ShowPage(mCurrent);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Raised for every viewer that closes, whether it ended with Accept, with Cancel, by
            // deleting its last document, or from the window frame.
            ScanDocViewerClosingEventHandler closing = ScanDocViewerClosing;
            if (closing != null)
            {
                closing(this, EventArgs.Empty);
            }
            // The button may already be disposed, for example if its form closed while the viewer
            // stayed open, so it is checked before getting focus.
            if (ParentViewScansButton != null && !ParentViewScansButton.IsDisposed)
            {
                ParentViewScansButton.Focus();
            }
            base.OnFormClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detached first so the PictureBox never paints an image that the loop below
                // disposes. Pages of one document share an Image, so the loop can meet the same
                // one more than once.
                mPicture.Image = null;
                foreach (Page page in mPages)
                {
                    if (page.Image != null)
                    {
                        page.Image.Dispose();
                    }
                }
                mPages.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
