/*
 * Builds the control that stands in for a PDF view: a panel with a centred label and an Open
 * button. Open records the file and shows its name and page count, and Close clears both. The
 * button passes the recorded file to the shell, so the workstation's associated reader opens it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.r2Common.Reporting
{
    /// <summary>
    /// Makes the PDF viewer screens host. The viewer shows the document's name and page count
    /// and opens it in the workstation's PDF reader.
    /// </summary>
    public static class PDFViewerFactory
    {
        public static IPDFViewer GetPDFViewer()
        {
            // Each call returns a new viewer with its own controls and file name, so nothing is
            // shared between viewers.
            return new ExternalPDFViewer();
        }

        private class ExternalPDFViewer : IPDFViewer
        {
            private readonly Panel mPanel = new Panel { Dock = DockStyle.Fill, BackColor = SystemColors.Window };
            private readonly Label mLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            private readonly Button mOpen = new Button { Dock = DockStyle.Bottom, Height = 28, Enabled = false };
            private string mFileName;

            public ExternalPDFViewer()
            {
                mOpen.Text = GUIIntercept.ApplyTranslation("Open");
                mOpen.Click += delegate { Show(); };
                mPanel.Controls.Add(mLabel);
                // The button is added after the label, so it docks to the bottom first and the
                // label fills the space above it.
                mPanel.Controls.Add(mOpen);
            }

            public Control GetControl()
            {
                return mPanel;
            }

            public void Open(string aFileName)
            {
                // The name is kept even when the file is missing, but the button then stays
                // disabled, so Show only runs after an Open that found the file.
                mFileName = aFileName;
                bool exists = !string.IsNullOrEmpty(aFileName) && File.Exists(aFileName);
                mLabel.Text = exists ? string.Format(GUIIntercept.ApplyTranslation("{0} ({1} pages)"), Path.GetFileName(aFileName), CountPages(aFileName))
                                     : GUIIntercept.ApplyTranslation("No document");
                mOpen.Enabled = exists;
            }

            public void Close()
            {
                mFileName = null;
                mLabel.Text = string.Empty;
                mOpen.Enabled = false;
            }

            private void Show()
            {
                // The file is checked again because it may have been removed since Open.
                if (mFileName != null && File.Exists(mFileName))
                {
                    Process.Start(new ProcessStartInfo(mFileName) { UseShellExecute = true });
                }
            }

            /// <summary>
            /// The number of page objects ("/Type /Page") in the file.
            /// </summary>
            private static int CountPages(string aFileName)
            {
                string text = File.ReadAllText(aFileName, System.Text.Encoding.GetEncoding(28591));
                // The (?!s) lookahead rejects '/Type /Pages' tree nodes, and \s* allows any
                // whitespace between the names. A file with one /Pages node and three '/Type/Page'
                // objects counts 3.
                return System.Text.RegularExpressions.Regex.Matches(text, @"/Type\s*/Page(?!s)").Count;
            }
        }
    }
}
