using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Reporting
{
    /// <summary>
    /// A viewer of PDF files hosted in a screen.
    /// </summary>
    public interface IPDFViewer
    {
        Control GetControl();

        void Open(string aFileName);

        void Close();
    }
}
