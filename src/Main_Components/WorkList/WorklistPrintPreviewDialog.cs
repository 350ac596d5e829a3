/*
 * Shows a worklist grid's print document in a preview and lets the user change two of the
 * worklist's print settings before printing. The constructor loads the current settings into two
 * toggle buttons and only then attaches their handler. Each toggle writes both settings back to
 * the worklist and makes the preview render the same document again. Print shows the system print
 * dialog on that document, prints and closes on OK, and leaves the preview open otherwise.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    /// <summary>
    /// Print preview of a worklist grid. Two switches set the worklist's print options (all
    /// columns fitted on the page, only the rows shown on screen) and redraw the preview; Print
    /// asks for the printer and prints the document.
    /// </summary>
    public class WorklistPrintPreviewDialog : Form
    {
        private readonly BaseWorkListControl mWorklist;
        private readonly UltraGridPrintDocument mDocument;
        /// <summary>
        /// AutoZoom scales the rendered page to the control's size, so resizing the form resizes
        /// the page.
        /// </summary>
        private readonly PrintPreviewControl mPreview = new PrintPreviewControl { Dock = DockStyle.Fill, AutoZoom = true };
        private readonly ToolStripButton mFitColumns = new ToolStripButton { CheckOnClick = true };
        private readonly ToolStripButton mVisibleRows = new ToolStripButton { CheckOnClick = true };

        public WorklistPrintPreviewDialog(BaseWorkListControl aWorklist, UltraGridPrintDocument aDocument)
        {
            mWorklist = aWorklist;
            mDocument = aDocument;

            Text = GUIIntercept.ApplyTranslation("Print Preview");
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Size = new Size(900, 700);

            ToolStripButton print = new ToolStripButton(GUIIntercept.ApplyTranslation("Print..."));
            ToolStripButton close = new ToolStripButton(GUIIntercept.ApplyTranslation("Close"));
            mFitColumns.Text = GUIIntercept.ApplyTranslation("Fit all columns to page");
            mVisibleRows.Text = GUIIntercept.ApplyTranslation("Print only visible rows");
            // These run before the handlers are attached below, so loading the current settings
            // neither writes them back nor redraws the preview.
            mFitColumns.Checked = mWorklist.FitAllColumnsToPrintPage;
            mVisibleRows.Checked = mWorklist.PrintOnlyVisibleRows;

            print.Click += print_Click;
            close.Click += (s, e) => Close();
            mFitColumns.CheckedChanged += options_CheckedChanged;
            mVisibleRows.CheckedChanged += options_CheckedChanged;

            ToolStrip tools = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            tools.Items.AddRange(new ToolStripItem[] { print, new ToolStripSeparator(), mFitColumns, mVisibleRows, new ToolStripSeparator(), close });

            mPreview.Document = mDocument;
            Controls.Add(mPreview);
            // Added after the preview so it is docked first and takes the top edge; the Fill
            // preview then gets only the space below it.
            Controls.Add(tools);
        }

        private void options_CheckedChanged(object sender, EventArgs e)
        {
            // Both settings are written on either toggle, so the worklist matches both buttons
            // whichever one changed.
            mWorklist.FitAllColumnsToPrintPage = mFitColumns.Checked;
            mWorklist.PrintOnlyVisibleRows = mVisibleRows.Checked;
            mPreview.InvalidatePreview();
        }

        private void print_Click(object sender, EventArgs e)
        {
            using (PrintDialog dialog = new PrintDialog { Document = mDocument, UseEXDialog = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The print dialog edits the document's own printer settings, so this prints
                    // to the printer the user chose.
                    mDocument.Print();
                    Close();
                }
            }
        }
    }
}
