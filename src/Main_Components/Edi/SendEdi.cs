/*
 * Lets the user pick a recipient and sends the shell's current study report to that recipient by
 * EDI. The recipients are either ordering organizations or persons, taken from the data store's
 * lookup tables according to the type passed to the constructor. The constructor stores that type
 * before InitializeComponent, because the label text depends on it, and then fills the combo box.
 * Send checks the study, then the choice, then the configured delivery method key; each failure
 * shows a message and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;

namespace Velneto.LandeTor.UI.Main_Components.Edi
{
    /// <summary>
    /// Sends the diagnostic report of the shell's current study by EDI to a resource (person) or
    /// an ordering organization: the server distributes it with the EDI delivery method
    /// (setting "EdiDeliveryMethodKey") to the chosen recipient's key.
    /// </summary>
    public class SendEdi : Form
    {
        /// <summary>
        /// Set once in the constructor; it picks both the lookup table and the label text.
        /// </summary>
        private readonly EdiRecipientsType mRecipientsType;
        private ComboBox cboRecipients;
        private Button btnSend;
        private Button btnCancel;

        /// <summary>
        /// Combo box item that pairs a key with display text; ToString returns Name, so the combo
        /// box displays and sorts items by Name.
        /// </summary>
        private class Recipient
        {
            public decimal Key;
            public string Name;

            public override string ToString()
            {
                return Name;
            }
        }

        public SendEdi(EdiRecipientsType aRecipientsType)
        {
            mRecipientsType = aRecipientsType;
            InitializeComponent();
            FillRecipients();
        }

        private void FillRecipients()
        {
            if (mRecipientsType == EdiRecipientsType.Organizations)
            {
                OrderingOrganization organizations = (OrderingOrganization)RISDataStore.getInstance().getLookupTable(new OrderingOrganization().DataSetName);
                foreach (OrderingOrganization.ORDERING_ORGANIZATIONRow row in organizations.ORDERING_ORGANIZATION.Rows)
                {
                    cboRecipients.Items.Add(new Recipient { Key = row.ORDERING_ORGANIZATION_KEY, Name = row.NAME });
                }
            }
            else
            {
                PersonResource persons = (PersonResource)RISDataStore.getInstance().getLookupTable(new PersonResource().DataSetName);
                foreach (PersonResource.PERSONRow row in persons.PERSON.Rows)
                {
                    // Builds the display text as last name, comma, first name; for example, first
                    // "Ann" and last "Lee" give "Lee, Ann".
                    cboRecipients.Items.Add(new Recipient { Key = row.PERSON_KEY, Name = row.LAST_NAME + ", " + row.FIRST_NAME });
                }
            }
            // Setting Sorted after the items are added sorts them all by display text; items with
            // the same name stay as separate entries.
            cboRecipients.Sorted = true;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            RISContext context = RISShellView.getInstance().CurrentContext;
            Recipient recipient = cboRecipients.SelectedItem as Recipient;
            // A PPSKEY of zero or below counts as no study selected.
            if (context == null || context.PPSKEY <= 0)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please select a study with a report."));
                return;
            }
            if (recipient == null)
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("Please choose the recipient."));
                return;
            }
            decimal deliveryMethodKey;
            // The setting defaults to an empty string, which fails TryParse, so a missing key
            // stops the send; the value is parsed with the current culture.
            if (!decimal.TryParse(((SystemConfiguration)GUIConfiguration.getInstance()).getString("EdiDeliveryMethodKey", string.Empty), out deliveryMethodKey))
            {
                MessageBoxCS.Show(GUIIntercept.ApplyTranslation("EDI delivery is not configured (EdiDeliveryMethodKey)."));
                return;
            }
            ((ServiceWse)RISDataStore.getInstance()).ManuallyDistributeReport(context.PPSKEY, deliveryMethodKey, recipient.Key.ToString());
            // Close is reached only after the distribute call returns, so an exception from that
            // call leaves the dialog open.
            Close();
        }

        private void InitializeComponent()
        {
            Label lblRecipient = new Label
            {
                Text = GUIIntercept.ApplyTranslation(mRecipientsType == EdiRecipientsType.Organizations ? "Organization:" : "Recipient:"),
                Location = new Point(12, 15),
                AutoSize = true
            };
            cboRecipients = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(100, 12), Width = 260, Name = "cboRecipients" };
            btnSend = new Button { Text = GUIIntercept.ApplyTranslation("Send"), Location = new Point(204, 45) };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(285, 45) };
            btnSend.Click += btnSend_Click;
            btnCancel.Click += delegate { Close(); };
            Text = GUIIntercept.ApplyTranslation("Send report by EDI");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(372, 80);
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblRecipient, cboRecipients, btnSend, btnCancel });
        }
    }
}
