/*
 * Lets the user pick the printer for automatic printing. The combo is bound to a small table whose
 * first row, with an empty path, stands for the workstation default printer, followed by the
 * usable server printers from the Printer lookup table. The stored preference is selected once the
 * form's handle exists. OK stores the selected path and saves the preferences; an empty path means
 * the workstation default. Cancel changes nothing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Peripherals.Printing;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.r2Common.DefaultPrintersManagement
{
    /// <summary>
    /// The user's default printer for automatic printing: one of the server printers (lookup
    /// Printer, NAME_IN_RIS and FULL_PATH), kept as the user preference ServerPrinterName, or
    /// none, when the workstation's default printer is used.
    /// </summary>
    public class DefaultPrintersSettings : Form
    {
        private ComboBox cboServerPrinter;
        private Label lblLocalPrinter;
        private Button btnOK;
        private Button btnCancel;

        public DefaultPrintersSettings()
        {
            InitializeComponent();
            string localPrinter = PrintEngine.GetDefaultPrinter();
            // Shows "(none)" when the workstation has no default printer.
            lblLocalPrinter.Text = GUIIntercept.ApplyTranslation("Workstation default printer:") + " " +
                (string.IsNullOrEmpty(localPrinter) ? GUIIntercept.ApplyTranslation("(none)") : localPrinter);

            DataTable printers = new DataTable();
            printers.Columns.Add("NAME_IN_RIS", typeof(string));
            printers.Columns.Add("FULL_PATH", typeof(string));
            printers.Rows.Add(GUIIntercept.ApplyTranslation("(Workstation default printer)"), string.Empty);
            Printer serverPrinters = (Printer)RISDataStore.getInstance().getLookupTable(new Printer().DataSetName);
            foreach (Printer.PRINTERRow row in serverPrinters.PRINTER)
            {
                // Deleted rows and rows without a path are skipped; a printer without a name in
                // the list is shown by its path.
                if (row.RowState != DataRowState.Deleted && !row.IsFULL_PATHNull())
                {
                    printers.Rows.Add(row.IsNAME_IN_RISNull() ? row.FULL_PATH : row.NAME_IN_RIS, row.FULL_PATH);
                }
            }
            cboServerPrinter.DisplayMember = "NAME_IN_RIS";
            cboServerPrinter.ValueMember = "FULL_PATH";
            // DisplayMember and ValueMember are set before DataSource, so the binding uses those
            // columns from the start.
            cboServerPrinter.DataSource = printers;
            string current = UserPreferenceContainer.getInstance().ServerPrinterName;
            // The selection is applied once the handle exists; a null preference selects the
            // workstation row.
            HandleCreated += delegate { cboServerPrinter.SelectedValue = current ?? string.Empty; };
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            UserPreferenceContainer preferences = UserPreferenceContainer.getInstance();
            // With nothing selected, SelectedValue is null and Convert.ToString gives an empty
            // string, the same as the workstation row.
            preferences.ServerPrinterName = Convert.ToString(cboServerPrinter.SelectedValue);
            preferences.saveUserPreferences();
            // Setting DialogResult closes the modal form after saving.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// OK has no DialogResult of its own, so an OK close always passes through btnOK_Click and
        /// saves first; Cancel closes without saving.
        /// </summary>
        private void InitializeComponent()
        {
            Label lblServer = new Label { Text = GUIIntercept.ApplyTranslation("Printer for automatic printing:"), Location = new Point(12, 15), AutoSize = true };
            cboServerPrinter = new ComboBox { Name = "cboServerPrinter", Location = new Point(12, 35), Width = 360, DropDownStyle = ComboBoxStyle.DropDownList };
            lblLocalPrinter = new Label { Name = "lblLocalPrinter", Location = new Point(12, 70), Size = new Size(360, 20) };
            btnOK = new Button { Name = "btnOK", Text = GUIIntercept.ApplyTranslation("OK"), Location = new Point(216, 100) };
            btnCancel = new Button { Name = "btnCancel", Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(297, 100) };
            btnOK.Click += btnOK_Click;
            Text = GUIIntercept.ApplyTranslation("Default Printers");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(384, 135);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblServer, cboServerPrinter, lblLocalPrinter, btnOK, btnCancel });
        }
    }
}
