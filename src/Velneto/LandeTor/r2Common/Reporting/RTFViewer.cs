using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Reporting
{
    /// <summary>
    /// Shows a report in rich text, read only.
    /// </summary>
    public class RTFViewer : UserControl
    {
        public RichTextBox richTextBox1;

        public RTFViewer()
        {
            richTextBox1 = new RichTextBox { Dock = DockStyle.Fill, ReadOnly = true, BorderStyle = BorderStyle.None, Name = "richTextBox1" };
            Controls.Add(richTextBox1);
        }
    }
}
