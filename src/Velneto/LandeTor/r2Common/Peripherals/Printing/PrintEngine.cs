/*
 * Prints a report object by reflection. The dialog overload lets the user pick the printer and
 * copies. The three-argument overload records the printer and calls the object's Print or PrintOut
 * method taking a string and an int; without one, it prints the text file named by the object's
 * FileName property. The two static fields are shared by all callers: SelectedPrinter preselects
 * the next dialog, and toBeDistributed holds the outcome of the last print through the dialog
 * overload.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Velneto.LandeTor.r2Common.Peripherals.Printing
{
    /// <summary>
    /// Prints reports. The printers are the workstation's; a report is printed by its reporting
    /// system (a Print or PrintOut method taking the printer and the number of copies), or, when
    /// the system has none, the text of its file is printed page by page.
    /// </summary>
    public static class PrintEngine
    {
        /// <summary>
        /// The printer of the last print.
        /// </summary>
        public static string SelectedPrinter = string.Empty;

        /// <summary>
        /// Set by Print with a dialog: the report was printed and is final, so it counts as
        /// distributed.
        /// </summary>
        public static bool toBeDistributed;

        /// <summary>
        /// Returns empty when there is no valid default printer or the settings can't be read.
        /// PrintTextFile then leaves the printer unset.
        /// </summary>
        public static string GetDefaultPrinter()
        {
            try
            {
                PrinterSettings settings = new PrinterSettings();
                return settings.IsValid ? settings.PrinterName : string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static string[] GetInstalledPrinters()
        {
            try
            {
                // InstalledPrinters is a non-generic collection of printer names, hence the Cast.
                return PrinterSettings.InstalledPrinters.Cast<string>().ToArray();
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>
        /// Shows the dialog and treats the report as not finalized.
        /// </summary>
        public static void Print(object aReportingSystem)
        {
            Print(aReportingSystem, true, false);
        }

        /// <summary>
        /// Prints after the user chose the printer and the copies (when aShowDialog); a cancelled
        /// dialog prints nothing.
        /// </summary>
        public static void Print(object aReportingSystem, bool aShowDialog, bool aReportIsFinalized)
        {
            // Cleared first so that a cancelled dialog or a failing print leaves it false.
            toBeDistributed = false;
            string printer = GetDefaultPrinter();
            int copies = 1;
            if (aShowDialog)
            {
                using (PrintDialog dialog = new PrintDialog())
                {
                    // New settings start at the default printer, and the last used printer
                    // replaces it when there is one.
                    dialog.PrinterSettings = new PrinterSettings();
                    if (!string.IsNullOrEmpty(SelectedPrinter))
                    {
                        dialog.PrinterSettings.PrinterName = SelectedPrinter;
                    }
                    dialog.UseEXDialog = true;
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    printer = dialog.PrinterSettings.PrinterName;
                    // A copy count below 1 is raised to 1.
                    copies = Math.Max((int)dialog.PrinterSettings.Copies, 1);
                }
            }
            Print(aReportingSystem, printer, copies);
            // Set only after the print call returns, so it is true only when a finalized report
            // printed without throwing.
            toBeDistributed = aReportIsFinalized;
        }

        public static void Print(object aReportingSystem, string aPrinter, int aCopies)
        {
            if (aReportingSystem == null)
            {
                throw new ArgumentNullException("aReportingSystem");
            }
            // Recorded before printing, so it stays set even if printing then fails; a null
            // printer is kept as empty.
            SelectedPrinter = aPrinter ?? string.Empty;
            foreach (string name in new[] { "Print", "PrintOut" })
            {
                // Print is tried before PrintOut. Only a public method with exactly (string, int)
                // parameters matches, and its return value is ignored. An exception it throws
                // arrives wrapped in a TargetInvocationException.
                MethodInfo method = aReportingSystem.GetType().GetMethod(name, new[] { typeof(string), typeof(int) });
                if (method != null)
                {
                    method.Invoke(aReportingSystem, new object[] { aPrinter, aCopies });
                    return;
                }
            }
            // Without such a method, the object must expose an existing file through a FileName
            // property.
            PropertyInfo fileName = aReportingSystem.GetType().GetProperty("FileName");
            string file = fileName == null ? null : fileName.GetValue(aReportingSystem, null) as string;
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                throw new InvalidOperationException("The report has no document to print.");
            }
            PrintTextFile(file, aPrinter, aCopies);
        }

        private static void PrintTextFile(string aFile, string aPrinter, int aCopies)
        {
            // Refilled in BeginPrint, which runs once per print job, so every job starts again at
            // the file's first line.
            Queue<string> lines = new Queue<string>();
            using (PrintDocument document = new PrintDocument())
            using (Font font = new Font(FontFamily.GenericMonospace, 10f))
            {
                if (!string.IsNullOrEmpty(aPrinter))
                {
                    document.PrinterSettings.PrinterName = aPrinter;
                }
                // Copies is a short, and the value is raised to at least 1.
                document.PrinterSettings.Copies = (short)Math.Max(aCopies, 1);
                document.DocumentName = Path.GetFileName(aFile);
                document.BeginPrint += delegate
                {
                    lines = new Queue<string>(File.ReadAllLines(aFile));
                };
                document.PrintPage += delegate(object sender, PrintPageEventArgs e)
                {
                    // Each page fills from the top margin with lines of the font's height until
                    // the next line would cross the bottom margin. For example, a margin area 900
                    // units tall with 15-unit lines holds 60 lines.
                    float y = e.MarginBounds.Top;
                    float height = font.GetHeight(e.Graphics);
                    while (lines.Count > 0 && y + height <= e.MarginBounds.Bottom)
                    {
                        e.Graphics.DrawString(lines.Dequeue(), font, Brushes.Black, e.MarginBounds.Left, y);
                        y += height;
                    }
                    // While lines remain, HasMorePages makes the document raise PrintPage again
                    // for another page.
                    e.HasMorePages = lines.Count > 0;
                };
                // Print runs the whole job before returning, so the font and the queue are still
                // alive while the events run.
                document.Print();
            }
        }
    }
}
