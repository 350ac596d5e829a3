/*
 * Turns the label and form reports listed in the ManagementReports lookup into text pages for a
 * set of studies and sends them to a printer, a print preview or a text file. Every constructor
 * goes through the private one, which fills the grid with one row per report name (tick, name,
 * copies). The overloads that take an action output at once and dispose the form, while the plain
 * one leaves the grid to the user. Each output rebuilds its pages from the grid's current ticks
 * and copies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.MgmtRpts
{
    /// <summary>
    /// Prints, previews or exports labels and forms (the label and form reports of the lookup
    /// ManagementReports, by CONFIGURATION_FILE_NAME) for studies: one page per study and copy,
    /// showing the study's patient and order. Without studies given, the shell's selected
    /// studies are used.
    /// </summary>
    public class LabelAndFormDialog : Form
    {
        public enum ActionType
        {
            Preview,
            Export,
            Print
        }

        private const string ReportsTable = "MANAGEMENT_REPORTS";
        private const string FileNameColumn = "CONFIGURATION_FILE_NAME";

        /// <summary>
        /// Holds the studies to output; it is never null after construction but may be empty.
        /// </summary>
        private RISContext[] mContexts;
        private string mPrinter = string.Empty;
        private bool mPrinterProperties = false;
        private DataGridView grdForms;
        private Button btnPreview;
        private Button btnPrint;
        private Button btnExport;
        private Button btnClose;

        /// <summary>
        /// Holds the pages of the current print document and the index of the next page to draw,
        /// shared between NewDocument and its PrintPage handler.
        /// </summary>
        private List<string> mPages = new List<string>();
        private int mNextPage = 0;

        public LabelAndFormDialog()
            : this(null, null)
        {
        }

        /// <summary>
        /// Auto printing: the given forms (name -> copies) are ticked; with aPrintWithoutShowing
        /// they are printed at once on the default printer and the dialog is not shown.
        /// </summary>
        public LabelAndFormDialog(RISContext[] aContexts, Dictionary<string, int> aCopyLimits, bool aPrintWithoutShowing)
            : this(aContexts, aCopyLimits)
        {
            // mPrinter is still empty here, so the document's default printer is used. When no row
            // is ticked with copies above zero, nothing is printed and the form stays alive for
            // the caller to show.
            if (aPrintWithoutShowing && SelectedLabelsAndForms > 0)
            {
                PrintSelected(false);
                Dispose();
            }
        }

        /// <summary>
        /// The labels and forms action: the given forms are output at once (preview, export or
        /// print on aPrinter); the dialog itself is not shown.
        /// </summary>
        public LabelAndFormDialog(RISContext[] aContexts, Dictionary<string, int> aCopyLimits, ActionType aAction, string aPrinter, bool aPrinterProperties)
            : this(aContexts, aCopyLimits)
        {
            // The printer is stored before any output because NewDocument reads it; a null name
            // falls back to the default printer.
            mPrinter = aPrinter ?? string.Empty;
            mPrinterProperties = aPrinterProperties;
            if (SelectedLabelsAndForms == 0)
            {
                return;
            }
            // Print asks for printer settings only when aPrinterProperties is set, and any action
            // other than Print or Export previews.
            switch (aAction)
            {
                case ActionType.Print:
                    PrintSelected(mPrinterProperties);
                    break;
                case ActionType.Export:
                    ExportSelected();
                    break;
                default:
                    PreviewSelected();
                    break;
            }
            // The form is disposed after output even when no pages were made; when nothing is
            // ticked the constructor returns before this line.
            Dispose();
        }

        private LabelAndFormDialog(RISContext[] aContexts, Dictionary<string, int> aCopyLimits)
        {
            InitializeComponent();
            mContexts = aContexts;
            // Without given studies, the shell's current selection is used with null entries
            // dropped. With no selection the array is empty, so later loops make no pages.
            if (mContexts == null || mContexts.Length == 0)
            {
                List<RISContext> selected = RISShellView.getInstance().CurrentContexts;
                mContexts = selected == null ? new RISContext[0] : selected.FindAll(c => c != null).ToArray();
            }
            FillForms(aCopyLimits);
        }

        /// <summary>
        /// How many labels and forms are ticked.
        /// </summary>
        public int SelectedLabelsAndForms
        {
            get
            {
                int count = 0;
                foreach (DataGridViewRow row in grdForms.Rows)
                {
                    // Cell 0 is the tick and cell 2 the copies; a ticked row with zero copies is
                    // not counted.
                    if (Convert.ToBoolean(row.Cells[0].Value) && Convert.ToInt32(row.Cells[2].Value) > 0)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        private void FillForms(Dictionary<string, int> aCopyLimits)
        {
            DataSet reports = RISDataStore.getInstance().getLookupTable("ManagementReports");
            if (reports == null || !reports.Tables.Contains(ReportsTable) || !reports.Tables[ReportsTable].Columns.Contains(FileNameColumn))
            {
                return;
            }
            foreach (DataRow row in reports.Tables[ReportsTable].Rows)
            {
                if (row.IsNull(FileNameColumn))
                {
                    continue;
                }
                string name = row[FileNameColumn].ToString();
                int copies = 1;
                // TryGetValue writes 0 into copies when the name is absent, and the next check
                // turns that back into 1. So a report missing from aCopyLimits shows unticked with
                // 1 copy, and one given 0 or fewer copies shows ticked with 1.
                bool chosen = aCopyLimits != null && aCopyLimits.TryGetValue(name, out copies);
                if (copies <= 0)
                {
                    copies = 1;
                }
                grdForms.Rows.Add(chosen, name, copies);
            }
        }

        /// <summary>
        /// The pages of the ticked forms: one per study and copy.
        /// </summary>
        private List<string> BuildPages()
        {
            List<string> pages = new List<string>();
            foreach (DataGridViewRow row in grdForms.Rows)
            {
                if (!Convert.ToBoolean(row.Cells[0].Value))
                {
                    continue;
                }
                string form = row.Cells[1].Value.ToString();
                int copies = Convert.ToInt32(row.Cells[2].Value);
                // Pages are ordered by form, then study, then copy. With form A (2 copies) and
                // form B (1 copy) ticked for studies S1 and S2, the list is A S1, A S1, A S2, A
                // S2, B S1, B S2, six pages. A cleared copies cell converts to 0 and adds none.
                foreach (RISContext context in mContexts)
                {
                    for (int copy = 0; copy < copies; copy++)
                    {
                        pages.Add(PageText(form, context));
                    }
                }
            }
            return pages;
        }

        private static string PageText(string aForm, RISContext aContext)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(aForm);
            text.AppendLine();
            text.AppendLine(GUIIntercept.ApplyTranslation("Patient") + ": " + aContext.PatientFullName);
            text.AppendLine(GUIIntercept.ApplyTranslation("Patient ID") + ": " + aContext.PatientID);
            // The birth date, accession number and procedure lines are added only when a value is
            // present; an accession number of 0 counts as absent.
            if (!string.IsNullOrEmpty(aContext.DisplayedBirthDate))
            {
                text.AppendLine(GUIIntercept.ApplyTranslation("Birth date") + ": " + aContext.DisplayedBirthDate);
            }
            text.AppendLine(GUIIntercept.ApplyTranslation("Order") + ": " + aContext.OrderID);
            if (aContext.AccessionNumber != 0)
            {
                text.AppendLine(GUIIntercept.ApplyTranslation("Accession number") + ": " + aContext.AccessionNumber);
            }
            if (aContext.WorklistRow != null && aContext.WorklistRow.Table.Columns.Contains("PROCEDURE_DESCRIPTION") && !aContext.WorklistRow.IsNull("PROCEDURE_DESCRIPTION"))
            {
                text.AppendLine(GUIIntercept.ApplyTranslation("Procedure") + ": " + aContext.WorklistRow["PROCEDURE_DESCRIPTION"]);
            }
            return text.ToString();
        }

        private PrintDocument NewDocument()
        {
            // The pages are rebuilt here, so callers check mPages.Count after this call to learn
            // whether there is anything to output.
            mPages = BuildPages();
            mNextPage = 0;
            PrintDocument document = new PrintDocument { DocumentName = GUIIntercept.ApplyTranslation("Labels and Forms") };
            if (mPrinter.Length > 0)
            {
                document.PrinterSettings.PrinterName = mPrinter;
            }
            // Resetting the index on BeginPrint lets the same document be rendered again from its
            // first page, for example by the preview and then by the preview's print button.
            document.BeginPrint += delegate { mNextPage = 0; };
            document.PrintPage += delegate (object sender, PrintPageEventArgs e)
            {
                if (mNextPage < mPages.Count)
                {
                    e.Graphics.DrawString(mPages[mNextPage], Font, Brushes.Black, e.MarginBounds);
                    mNextPage++;
                }
                // HasMorePages stays true until the last page is drawn; with no pages it is false
                // on the first call.
                e.HasMorePages = mNextPage < mPages.Count;
            };
            return document;
        }

        private void PrintSelected(bool aAskPrinter)
        {
            using (PrintDocument document = NewDocument())
            {
                // The using block still disposes the document when nothing is printed or when the
                // print dialog is cancelled.
                if (mPages.Count == 0)
                {
                    return;
                }
                if (aAskPrinter)
                {
                    // The print dialog edits the document's PrinterSettings, so the printer and
                    // options chosen there apply to the Print call below.
                    using (PrintDialog dialog = new PrintDialog { Document = document, UseEXDialog = true })
                    {
                        if (dialog.ShowDialog() != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
                document.Print();
            }
        }

        private void PreviewSelected()
        {
            using (PrintDocument document = NewDocument())
            using (PrintPreviewDialog preview = new PrintPreviewDialog { Document = document, Width = 800, Height = 600 })
            {
                if (mPages.Count > 0)
                {
                    preview.ShowDialog();
                }
            }
        }

        private void ExportSelected()
        {
            // Export builds its own page list and ignores the printer settings. It writes all
            // pages to one text file, separated by a form feed plus a line break.
            List<string> pages = BuildPages();
            if (pages.Count == 0)
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Text (*.txt)|*.txt", FileName = "LabelsAndForms.txt" })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(dialog.FileName, string.Join("\f" + Environment.NewLine, pages.ToArray()));
                }
            }
        }

        /// <summary>
        /// It is called only by the buttons; the constructors that output at once skip it and
        /// output nothing when nothing is ticked.
        /// </summary>
        private bool CheckSelection()
        {
            if (mContexts.Length == 0)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please select a study in the worklist."));
                return false;
            }
            if (SelectedLabelsAndForms == 0)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please tick the labels and forms to output."));
                return false;
            }
            return true;
        }

        private void InitializeComponent()
        {
            grdForms = new DataGridView
            {
                Name = "grdForms",
                Location = new Point(12, 12),
                Size = new Size(460, 220),
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };
            grdForms.Columns.Add(new DataGridViewCheckBoxColumn { HeaderText = string.Empty, FillWeight = 10 });
            grdForms.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GUIIntercept.ApplyTranslation("Label or form"), ReadOnly = true, FillWeight = 70 });
            grdForms.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = GUIIntercept.ApplyTranslation("Copies"), FillWeight = 20, ValueType = typeof(int) });
            btnPreview = new Button { Text = GUIIntercept.ApplyTranslation("Preview"), Location = new Point(154, 242), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnPrint = new Button { Text = GUIIntercept.ApplyTranslation("Print"), Location = new Point(235, 242), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnExport = new Button { Text = GUIIntercept.ApplyTranslation("Export"), Location = new Point(316, 242), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnClose = new Button { Text = GUIIntercept.ApplyTranslation("Close"), DialogResult = DialogResult.Cancel, Location = new Point(397, 242), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnPreview.Click += delegate { if (CheckSelection()) { PreviewSelected(); } };
            btnPrint.Click += delegate { if (CheckSelection()) { PrintSelected(true); } };
            btnExport.Click += delegate { if (CheckSelection()) { ExportSelected(); } };
            Text = GUIIntercept.ApplyTranslation("Labels and Forms");
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ClientSize = new Size(484, 277);
            CancelButton = btnClose;
            Controls.AddRange(new Control[] { grdForms, btnPreview, btnPrint, btnExport, btnClose });
        }
    }
}
