/*
 * Shows a dialog that collects settings for distributing letters in bulk: the delivery method, the
 * target printers and the copy count. The constructor fills the summary label, binds the cached
 * printer lookup table and lists the translated delivery methods. When OK is clicked, btnOK_Click
 * checks the input and fills a BulkProperties object, which callers read afterwards. If a check
 * fails, isError makes FormClosing cancel the close that the OK button's DialogResult would
 * otherwise cause. Choosing Email hides the printer and copies controls.
 */
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.MultiselectionPicker;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Reporting;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.Letters
{
    public partial class BulkDistributerProperties : RISForm
    {

        /// <summary>
        /// Stays null until OK is first clicked, so a caller that reads BulkProperties after
        /// cancelling straight away gets null.
        /// </summary>
        private BulkProperties mBulkProperties = null;
        /// <summary>
        /// Set by a failed check in btnOK_Click, then read and reset in FormClosing, so only the
        /// close caused by that one click is cancelled.
        /// </summary>
        private bool isError = false;
        public BulkDistributerProperties(decimal documentsCount, String documentType)
        {
            InitializeComponent();
            InitializeLables(documentsCount, documentType);
            PopulatePrintersList();
            PopulateDeliveryMethod();
        }
        /// <summary>
        /// Before translation this builds text such as "5 Rows selected, Document Type: X". The
        /// document-type part is left out when documentType is null or empty.
        /// </summary>
        private void InitializeLables(decimal documentsCount, String documentType)
        {
            this.Text = GUIIntercept.ApplyTranslation("Bulk Letters Distribution");
            lblDetals.Text = documentsCount.ToString() + " " + GUIIntercept.ApplyTranslation("Rows selected") + (!string.IsNullOrEmpty(documentType) ? ", " + GUIIntercept.ApplyTranslation("Document Type:") + " " + documentType : "");
           
        }
        /// <summary>
        /// Values are printer full paths and display text is printer names. The user's server
        /// printer is pre-checked if its path is found, and otherwise the first row is checked.
        /// </summary>
        private void PopulatePrintersList()
        {
            Printer aPrinters = new Printer();
            aPrinters = (Printer)RISDataStore.getInstance().getLookupTable(aPrinters.DataSetName);
            msddPrinters.Init();
            msddPrinters.DataSource = aPrinters.PRINTER;
            msddPrinters.ValueMember = aPrinters.PRINTER.FULL_PATHColumn.ColumnName;
            msddPrinters.DisplayMember = aPrinters.PRINTER.NAME_IN_RISColumn.ColumnName;
            if (!String.IsNullOrEmpty(UserPreferenceContainer.getInstance().ServerPrinterName))
            {
                int index = GetPrinterIndex(aPrinters, UserPreferenceContainer.getInstance().ServerPrinterName);
                if (index != -1)
                {
                    msddPrinters.SetItemChecked(index, true);
                }
                else
                {
                    msddPrinters.SetItemChecked(0, true);
                }
            }
            else
            {
                msddPrinters.SetItemChecked(0, true);
            }
            msddPrinters.UpdateText();
        }

        /// <summary>
        /// Searches for an exact FULL_PATH match and returns -1 when none is found. The row index
        /// is then used as the drop-down item index.
        /// </summary>
        private int GetPrinterIndex(Printer aPrinters, string value)
        {
            for (int i = 0; i < aPrinters.PRINTER.Count; i++)
            {
                if (aPrinters.PRINTER[i].FULL_PATH == value)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// The combo holds translated enum names, so the other handlers compare the selection
        /// against GetTranslatedName rather than against enum values.
        /// </summary>
        private void PopulateDeliveryMethod()
        {
            DeliveryEnum deliveryMethod = DeliveryEnum.Print;
            cbDistributionMethod.DataSource = deliveryMethod.GetTranslatedNames().ToArray();
        }

        /// <summary>
        /// If the selected text matches none of the three names, DeliveryMethod keeps its previous
        /// value, which on a new object is the enum default.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (mBulkProperties == null)
            {
                mBulkProperties = new BulkProperties();
            }

            if (cbDistributionMethod.SelectedValue == null)
            {
                isError = true;
                MessageBoxCS.Show("Please select the delivery method.", "Bulk Letters Distribution", MessageBoxButtons.OK);
                return;
            }


            if (cbDistributionMethod.SelectedValue.ToString() == DeliveryEnum.Print.GetTranslatedName())
            {
                mBulkProperties.DeliveryMethod = DeliveryEnum.Print;
            }
            else if (cbDistributionMethod.SelectedValue.ToString() == DeliveryEnum.Email.GetTranslatedName())
            {
                mBulkProperties.DeliveryMethod = DeliveryEnum.Email;
            }
            else if (cbDistributionMethod.SelectedValue.ToString() == DeliveryEnum.PatientPreference.GetTranslatedName())
            {
                mBulkProperties.DeliveryMethod = DeliveryEnum.PatientPreference;
            }

            // Printers and copies are captured only when the method is not Email. With Email they
            // keep earlier values, which are null and 1 on a new object.
            if (mBulkProperties.DeliveryMethod != DeliveryEnum.Email)
            {
                object[] checkedRows = msddPrinters.GetCheckedRows();
                if (checkedRows.Length == 0)
                {
                    isError = true;
                    MessageBoxCS.Show("Please select at least one printer.", "Bulk Letters Distribution", MessageBoxButtons.OK);
                    return;
                }

                List<string> selectedPrinters = new List<string>();
                for (int i = 0; i < checkedRows.Length; i++)
                {
                    // Checked items are DataRowView objects from the bound table, so each one is
                    // unwrapped to the typed row to read its path.
                    selectedPrinters.Add(((Printer.PRINTERRow)((DataRowView)checkedRows[i]).Row).FULL_PATH);
                }
                mBulkProperties.SelectedPrinters = selectedPrinters;
                mBulkProperties.Copies = upCopies.Value;
            }
         

        }

        public BulkProperties BulkProperties
        {
            get { return mBulkProperties; }
        }

        /// <summary>
        /// The handler detaches itself after the first layout, so the form is registered with
        /// AuthorizationManager only once.
        /// </summary>
        private void BulkDistributerProperties_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= BulkDistributerProperties_Layout;
                AuthorizationManager.Register(form);
            }
        }

        private void cbDistributionMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool visible = cbDistributionMethod.SelectedValue.ToString() == DeliveryEnum.Email.GetTranslatedName();
            lblPrinter.Visible = !visible;
            msddPrinters.Visible = !visible;
            upCopies.Visible = !visible;
            lblCopies.Visible = !visible;
        }

        /// <summary>
        /// Cancels the close set off by OK's DialogResult when a check failed, then clears the flag
        /// so that Cancel or a later valid OK can close the dialog.
        /// </summary>
        private void BulkDistributerProperties_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (isError) { e.Cancel = true; }
            isError = false;
        }


    }

    /// <summary>
    /// Holds the dialog's result. Copies defaults to 1, which matches the spinner's minimum.
    /// </summary>
    public class BulkProperties
    {
        private DeliveryEnum mDeliveryMethod;
        private List<string> mSelectedPrinters;
        private decimal mCopies = 1;

        public DeliveryEnum DeliveryMethod
        {
            get { return mDeliveryMethod; }
            set { mDeliveryMethod = value; }
        }

        public List<string> SelectedPrinters
        {
            get { return mSelectedPrinters; }
            set { mSelectedPrinters = value; }
        }

        public decimal Copies
        {
            get { return mCopies; }
            set { mCopies = value; }
        }
    }
}
