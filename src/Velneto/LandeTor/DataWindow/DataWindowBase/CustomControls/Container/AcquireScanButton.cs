using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Container
{
    /// <summary>
    /// A DataWindow button that asks the shell to scan a document of its type for the current
    /// context; the shell listens to ScanButtonClick.
    /// </summary>
    public class AcquireScanButton : Button
    {
        public delegate void ScanButtonClickHandler(object sender, AquireScanButtonClickedEventArgs e);

        public static event ScanButtonClickHandler ScanButtonClick;

        public string ScanDocType { get; set; }
        public string ScanDocDescription { get; set; }
        public bool ShowScanDialog { get; set; }
        public bool ShowPreview { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (ScanButtonClick != null)
            {
                ScanButtonClick(this, new AquireScanButtonClickedEventArgs
                {
                    ScanDocType = ScanDocType,
                    ScanDocDescription = ScanDocDescription,
                    ShowDialog = ShowScanDialog,
                    ShowPreview = ShowPreview
                });
            }
        }
    }
}
