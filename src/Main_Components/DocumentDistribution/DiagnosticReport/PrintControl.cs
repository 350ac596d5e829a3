/*
 * Holds the print settings of a distribution in two radio buttons, a printer list, a copies box
 * and an optional carbon copy box. Property setters keep values in range instead of failing. The
 * two change events fire only for changes made after construction, because mChanging silences them
 * while the constructor sets the carbon copy box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
    /// <summary>
    /// The print options of a document distribution: local or server printing, the printer, the
    /// number of copies and (when shown) whether the carbon copies are printed too.
    /// Changing between local and server raises PrintingTypeChanged, so the owner can swap the
    /// printer list; changing the carbon copy box raises PrintCarbonCopiesChanged.
    /// </summary>
    public class PrintControl : UserControl
    {
        public event PrintingTypeEventHandler PrintingTypeChanged;
        public event GenericEventHandler<bool> PrintCarbonCopiesChanged;

        /// <summary>
        /// True while the constructor sets initial values, so no change event fires for them.
        /// </summary>
        private bool mChanging;

        private RadioButton rdbLocal;
        private RadioButton rdbServer;
        private Label lblPrinter;
        private ComboBox cmbPrinters;
        private Label lblCopies;
        private NumericUpDown nudCopies;
        private CheckBox cbxCarbonCopy;

        public PrintControl(bool showCarbonCopy, bool printCarbonCopy)
        {
            InitializeComponent();
            mChanging = true;
            cbxCarbonCopy.Visible = showCarbonCopy;
            cbxCarbonCopy.Checked = printCarbonCopy;
            mChanging = false;
        }

        /// <summary>Local (the workstation's printers) or Server printing.</summary>
        public DistributionType PrinterDistributionType
        {
            // When neither button is checked, as before the first set, the getter reports Server.
            get { return rdbLocal.Checked ? DistributionType.Local : DistributionType.Server; }
            set
            {
                bool local = value == DistributionType.Local;
                // Returns early only when the wanted button is already checked and the other is
                // not; with both unchecked, setting Server still checks rdbServer. Checking a
                // button raises PrintingTypeChanged through its CheckedChanged handler.
                if (local == rdbLocal.Checked && rdbLocal.Checked != rdbServer.Checked)
                {
                    return;
                }
                rdbLocal.Checked = local;
                rdbServer.Checked = !local;
            }
        }

        /// <summary>The printers offered; null empties the list.</summary>
        public string[] PrintersList
        {
            get
            {
                string[] printers = new string[cmbPrinters.Items.Count];
                // The items are copied into a string array, so every item must be a string, as the
                // setter adds them.
                cmbPrinters.Items.CopyTo(printers, 0);
                return printers;
            }
            set
            {
                cmbPrinters.Items.Clear();
                if (value != null)
                {
                    cmbPrinters.Items.AddRange(value);
                }
            }
        }

        /// <summary>Index of the chosen printer in PrintersList, -1 when none.</summary>
        public int SelectedPrinterIndex
        {
            get { return cmbPrinters.SelectedIndex; }
            // An out-of-range index, such as 5 with three printers, clears the choice instead of
            // throwing.
            set { cmbPrinters.SelectedIndex = value >= 0 && value < cmbPrinters.Items.Count ? value : -1; }
        }

        /// <summary>The chosen printer, or an empty string.</summary>
        public string Printer
        {
            get { return cmbPrinters.SelectedItem == null ? string.Empty : cmbPrinters.SelectedItem.ToString(); }
        }

        public decimal Copies
        {
            get { return nudCopies.Value; }
            // Clamped to the box's 1..99 range, so 0 becomes 1 and 150 becomes 99.
            set { nudCopies.Value = Math.Max(nudCopies.Minimum, Math.Min(nudCopies.Maximum, value)); }
        }

        public bool PrintCarbonCopy
        {
            // A hidden box counts as unchecked, whatever its state.
            get { return cbxCarbonCopy.Visible && cbxCarbonCopy.Checked; }
            set { cbxCarbonCopy.Checked = value; }
        }

        private void rdbPrintingType_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton radio = (RadioButton)sender;
            // raised once per change, by the button that became checked
            if (!radio.Checked || mChanging)
            {
                return;
            }
            if (PrintingTypeChanged != null)
            {
                // The event carries the new type, read back from the buttons.
                PrintingTypeChanged(this, PrinterDistributionType);
            }
        }

        private void cbxCarbonCopy_CheckedChanged(object sender, EventArgs e)
        {
            if (mChanging)
            {
                return;
            }
            if (PrintCarbonCopiesChanged != null)
            {
                // The new checked state is passed with the event.
                PrintCarbonCopiesChanged(this, cbxCarbonCopy.Checked);
            }
        }

        private void InitializeComponent()
        {
            this.rdbLocal = new RadioButton();
            this.rdbServer = new RadioButton();
            this.lblPrinter = new Label();
            this.cmbPrinters = new ComboBox();
            this.lblCopies = new Label();
            this.nudCopies = new NumericUpDown();
            this.cbxCarbonCopy = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudCopies)).BeginInit();
            this.SuspendLayout();

            this.rdbLocal.Name = "rdbLocal";
            this.rdbLocal.Text = GUIIntercept.ApplyTranslation("Local Printer");
            this.rdbLocal.Location = new Point(6, 6);
            this.rdbLocal.AutoSize = true;
            this.rdbLocal.CheckedChanged += new EventHandler(rdbPrintingType_CheckedChanged);

            this.rdbServer.Name = "rdbServer";
            this.rdbServer.Text = GUIIntercept.ApplyTranslation("Server Printer");
            this.rdbServer.Location = new Point(130, 6);
            this.rdbServer.AutoSize = true;
            this.rdbServer.CheckedChanged += new EventHandler(rdbPrintingType_CheckedChanged);

            this.lblPrinter.Text = GUIIntercept.ApplyTranslation("Printer:");
            this.lblPrinter.Location = new Point(6, 37);
            this.lblPrinter.AutoSize = true;
            this.cmbPrinters.Name = "cmbPrinters";
            this.cmbPrinters.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbPrinters.Location = new Point(70, 34);
            this.cmbPrinters.Size = new Size(200, 21);

            this.lblCopies.Text = GUIIntercept.ApplyTranslation("Copies:");
            this.lblCopies.Location = new Point(6, 67);
            this.lblCopies.AutoSize = true;
            this.nudCopies.Name = "nudCopies";
            this.nudCopies.Location = new Point(70, 64);
            this.nudCopies.Size = new Size(60, 21);
            this.nudCopies.Minimum = 1;
            this.nudCopies.Maximum = 99;
            this.nudCopies.Value = 1;

            this.cbxCarbonCopy.Name = "cbxCarbonCopy";
            this.cbxCarbonCopy.Text = GUIIntercept.ApplyTranslation("Print Carbon Copies");
            this.cbxCarbonCopy.Location = new Point(6, 94);
            this.cbxCarbonCopy.AutoSize = true;
            this.cbxCarbonCopy.CheckedChanged += new EventHandler(cbxCarbonCopy_CheckedChanged);

            this.Controls.Add(this.rdbLocal);
            this.Controls.Add(this.rdbServer);
            this.Controls.Add(this.lblPrinter);
            this.Controls.Add(this.cmbPrinters);
            this.Controls.Add(this.lblCopies);
            this.Controls.Add(this.nudCopies);
            this.Controls.Add(this.cbxCarbonCopy);
            this.Name = "PrintControl";
            this.Size = new Size(280, 120);
            ((System.ComponentModel.ISupportInitialize)(this.nudCopies)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
