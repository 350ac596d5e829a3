using System;
using System.Windows.Forms;

namespace Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Container
{
    /// <summary>
    /// A DataWindow button that asks the shell to show the scanned documents of the current
    /// context (of one document type when ScanDocTypeKey is set); the shell listens to
    /// ScanButtonClick.
    /// </summary>
    public class ViewScansButton : Button
    {
        public class ScanButtonClickedEventArgs : EventArgs
        {
            public ScanButtonClickedEventArgs(decimal aScanDocTypeKey)
            {
                ScanDocTypeKey = aScanDocTypeKey;
            }

            public decimal ScanDocTypeKey { get; private set; }

            /// <summary>Show the scans of the whole patient, not only of the current study.</summary>
            public bool ShowPatientScans { get; set; }

            /// <summary>The scans are shown without the means to change them.</summary>
            public bool ViewOnly { get; set; }
        }

        public delegate void ScanButtonClickHandler(object sender, ScanButtonClickedEventArgs e);

        public static event ScanButtonClickHandler ScanButtonClick;

        public decimal ScanDocTypeKey { get; set; }
        public bool ShowPatientScans { get; set; }
        public bool ViewOnly { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (ScanButtonClick != null)
            {
                ScanButtonClick(this, new ScanButtonClickedEventArgs(ScanDocTypeKey) { ShowPatientScans = ShowPatientScans, ViewOnly = ViewOnly });
            }
        }
    }
}
