// Plain stand-in for the WPF scanned-documents viewer: WPF does not run here, so the viewer shows the
// documents of its view model read only in the WinForms ScanDocViewer. Its WPF-typed members are kept
// as plain values, so the class loads without WPF; the conversion to a WPF Window (for callers that
// set an owner handle) yields a hidden placeholder window.
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.Model;
using Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.ViewModel;

namespace Velneto.LandeTor.r2Common.Scanning.NewScanDocViewer.View
{
    public delegate void NewScanDocViewerClosingEventHandler(object sender, EventArgs e);

    public class NewScanDocViewerWPF
    {
        /// <summary>Raised when any viewer closed; DialogResult tells how.</summary>
        public static event NewScanDocViewerClosingEventHandler NewScanDocViewerClosing;

        private int mStartupLocation;
        private int mWindowState;
        private object mWindow;

        public NewScanDocViewerWPF(ScanDocViewModel aDataContext)
        {
            DataContext = aDataContext;
        }

        public object DataContext { get; set; }

        public double Top { get; set; }

        public double Left { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>False when a modal viewer was closed without accepting; null for a modeless one.</summary>
        public bool? DialogResult { get; set; }

        public System.Windows.WindowStartupLocation WindowStartupLocation
        {
            get { return (System.Windows.WindowStartupLocation)mStartupLocation; }
            set { mStartupLocation = (int)value; }
        }

        public System.Windows.WindowState WindowState
        {
            get { return (System.Windows.WindowState)mWindowState; }
            set { mWindowState = (int)value; }
        }

        public static implicit operator System.Windows.Window(NewScanDocViewerWPF aViewer)
        {
            return (System.Windows.Window)(aViewer.mWindow ?? (aViewer.mWindow = new System.Windows.Window()));
        }

        public void Show()
        {
            Open(false);
        }

        public bool? ShowDialog()
        {
            Open(true);
            return DialogResult;
        }

        private void Open(bool aModal)
        {
            ScanDocViewModel model = (ScanDocViewModel)DataContext;
            StudyScanGroup group = (StudyScanGroup)model.SelectedStudyGroup;
            ScanDocViewer viewer = new ScanDocViewer(true, false);
            viewer._ScanDocTypeKey = model.SelectedScanDocTypeKey;
            viewer._OrderKey = group.ORDER_KEY;
            viewer.open(model.GetDisplayedDocumentContents());
            if (mStartupLocation == (int)System.Windows.WindowStartupLocation.Manual && Width > 0 && Height > 0)
            {
                viewer.StartPosition = FormStartPosition.Manual;
                viewer.Bounds = new Rectangle((int)Left, (int)Top, (int)Width, (int)Height);
            }
            if (mWindowState == (int)System.Windows.WindowState.Maximized)
            {
                viewer.WindowState = FormWindowState.Maximized;
            }
            viewer.FormClosed += (s, e) =>
            {
                if (model.SelectedScanDocTypeKey > 0)
                {
                    ScanDocTypeHelper.SaveLocationAndSizeOfScanDocToUserPref(model.SelectedScanDocTypeKey, viewer.WindowState == FormWindowState.Normal ? viewer.Bounds : viewer.RestoreBounds);
                }
                DialogResult = aModal ? viewer.DialogResult == System.Windows.Forms.DialogResult.OK : (bool?)null;
                NewScanDocViewerClosingEventHandler handlers = NewScanDocViewerClosing;
                if (handlers != null)
                {
                    handlers(this, EventArgs.Empty);
                }
            };
            if (aModal)
            {
                viewer.ShowDialog();
                viewer.Dispose();
            }
            else
            {
                viewer.Show();
            }
        }
    }
}
