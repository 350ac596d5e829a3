/*
 * Dialog that collects how a batch of call-in letters is distributed. Init must run before the
 * dialog is shown. It keeps the study ids, showing only their count. It binds the delivery methods
 * from their lookup table and preselects the configured print method. It then lists the printer
 * names and fills in the user's preferred printer. OK checks that there are ids, a method and a
 * destination before closing with DialogResult.OK. The caller then reads DeliveryMethod, SendTo
 * and Copies.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;

namespace Qualerex.MassScheduling.Common.UI
{
    /// <summary>
    /// Asks how the call-in letters of the given studies (SPS ids) are distributed: the delivery
    /// method (lookup DeliveryMethod), where they go (a server printer of the Printer lookup, or an
    /// address typed in) and the number of copies.
    /// </summary>
    public class DistributeMassSchedulingCallInLettersForm : Form
    {
        /// <summary>
        /// Starts empty so that pressing OK before Init reports that there are no letters instead
        /// of failing on a null list.
        /// </summary>
        private List<decimal> mSPSIDs = new List<decimal>();

        private Label lblCount;
        private Label lblDeliveryMethod;
        private ComboBox cboDeliveryMethod;
        private Label lblSendTo;
        private ComboBox cboSendTo;
        private Label lblCopies;
        private NumericUpDown nudCopies;
        private Button btnOK;
        private Button btnCancel;

        public DistributeMassSchedulingCallInLettersForm(string aTitle)
        {
            InitializeComponent();
            Text = aTitle;
        }

        /// <summary>The chosen DELIVERY_METHOD_KEY.</summary>
        public decimal DeliveryMethod
        {
            // -1 means nothing is selected, and btnOK_Click rejects any negative value. Once the
            // list is bound, SelectedValue is the DELIVERY_METHOD_KEY of the selected row.
            get { return cboDeliveryMethod.SelectedValue == null ? -1m : Convert.ToDecimal(cboDeliveryMethod.SelectedValue); }
        }

        /// <summary>The printer or address the letters go to.</summary>
        public string SendTo
        {
            // Reads Text rather than SelectedItem because the box is editable and an address may
            // be typed in. Trimming makes a destination of blanks alone count as empty in
            // btnOK_Click.
            get { return cboSendTo.Text.Trim(); }
        }

        public int Copies
        {
            // nudCopies only allows whole numbers from 1 to 99, so the cast loses nothing.
            get { return (int)nudCopies.Value; }
        }

        /// <summary>Fills the choices for the letters of these studies.</summary>
        public void Init(List<decimal> aSPSIDs)
        {
            // A null list is treated as no letters, so the count reads 0 and OK refuses to close.
            mSPSIDs = aSPSIDs ?? new List<decimal>();
            lblCount.Text = string.Format(GUIIntercept.ApplyTranslation("Letters to distribute: {0}"), mSPSIDs.Count);

            // Lookup tables are fetched by the DataSetName of the typed DataSet and cast back to
            // that type.
            DeliveryMethod methods = (DeliveryMethod)RISDataStore.getInstance().getLookupTable(new DeliveryMethod().DataSetName);
            // The display and value members are set before DataSource so that the binding uses
            // them from the start.
            cboDeliveryMethod.DisplayMember = methods.DELIVERY_METHOD.DESCRIPTIONColumn.ColumnName;
            cboDeliveryMethod.ValueMember = methods.DELIVERY_METHOD.DELIVERY_METHOD_KEYColumn.ColumnName;
            cboDeliveryMethod.DataSource = methods.DELIVERY_METHOD;
            // The configured print method is selected only when its key exists in the table;
            // otherwise the binding's own first row stays selected.
            DataRow print = methods.DELIVERY_METHOD.FindByDELIVERY_METHOD_KEY(GUIConfiguration.getInstance().PrintDeliveryMethodKey);
            if (print != null)
            {
                cboDeliveryMethod.SelectedValue = GUIConfiguration.getInstance().PrintDeliveryMethodKey;
            }

            Printer printers = (Printer)RISDataStore.getInstance().getLookupTable(new Printer().DataSetName);
            cboSendTo.Items.Clear();
            // Only printers with a non-null NAME_IN_RIS are offered, as that name is what the box
            // lists.
            foreach (Printer.PRINTERRow row in printers.PRINTER.Rows)
            {
                if (!row.IsNAME_IN_RISNull())
                {
                    cboSendTo.Items.Add(row.NAME_IN_RIS);
                }
            }
            string preferred = UserPreferenceContainer.getInstance().ServerPrinterName;
            // A saved preferred printer wins even when it is not among the listed printers,
            // because Text accepts any string. With neither a preference nor a printer the box is
            // left empty, and OK then asks for a destination.
            cboSendTo.Text = !string.IsNullOrEmpty(preferred) ? preferred : (cboSendTo.Items.Count > 0 ? cboSendTo.Items[0].ToString() : string.Empty);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The checks run in this order, and the first one that fails shows its message and
            // leaves the dialog open.
            if (mSPSIDs.Count == 0)
            {
                MessageBoxCS.Show("There are no letters to distribute.");
                return;
            }
            if (DeliveryMethod < 0)
            {
                MessageBoxCS.Show("Please select a delivery method.");
                return;
            }
            if (SendTo.Length == 0)
            {
                MessageBoxCS.Show("Please enter where the letters are sent to.");
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lblCount = new Label { Location = new Point(12, 12), AutoSize = true, Name = "lblCount" };
            lblDeliveryMethod = new Label { Location = new Point(12, 44), AutoSize = true, Text = GUIIntercept.ApplyTranslation("Delivery Method:") };
            cboDeliveryMethod = new ComboBox { Location = new Point(130, 41), Size = new Size(220, 21), DropDownStyle = ComboBoxStyle.DropDownList, Name = "cboDeliveryMethod" };
            lblSendTo = new Label { Location = new Point(12, 74), AutoSize = true, Text = GUIIntercept.ApplyTranslation("Send To:") };
            cboSendTo = new ComboBox { Location = new Point(130, 71), Size = new Size(220, 21), Name = "cboSendTo" };
            lblCopies = new Label { Location = new Point(12, 104), AutoSize = true, Text = GUIIntercept.ApplyTranslation("Copies:") };
            nudCopies = new NumericUpDown { Location = new Point(130, 101), Size = new Size(60, 21), Minimum = 1, Maximum = 99, Value = 1, Name = "nudCopies" };
            btnOK = new Button { Location = new Point(184, 138), Size = new Size(80, 25), Text = GUIIntercept.ApplyTranslation("OK"), Name = "btnOK" };
            btnCancel = new Button { Location = new Point(270, 138), Size = new Size(80, 25), Text = GUIIntercept.ApplyTranslation("Cancel"), Name = "btnCancel", DialogResult = DialogResult.Cancel };
            btnOK.Click += btnOK_Click;
            Controls.AddRange(new Control[] { lblCount, lblDeliveryMethod, cboDeliveryMethod, lblSendTo, cboSendTo, lblCopies, nudCopies, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(362, 175);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "DistributeMassSchedulingCallInLettersForm";
        }
    }
}
