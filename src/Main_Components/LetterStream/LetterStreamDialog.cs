/*
 * Lets the user choose which of a patient's orders get their letter streams aborted. The
 * constructor fills the list from the patient's history and then opens itself modally over the
 * shell view, so callers need only construct it. With no patient, no person row or no orders, it
 * returns without showing. Orders come from the SITE_WORKLIST table of the history, one item per
 * distinct ORDER_KEY, and the Close streams button aborts the stream of each ticked order through
 * WebMethodHelpers.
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
using Velneto.LandeTor.UI.Utils;

namespace Velneto.LandeTor.UI.Main_Components.LetterStream
{
    /// <summary>
    /// Closes the letter streams (the series of letters sent for an order) of a patient: lists
    /// the patient's orders and aborts the streams of those the user ticks. Opened after a new
    /// study (the patient's earlier streams are then ticked) or by the "close letter streams"
    /// action; the dialog is shown as soon as it is made.
    /// </summary>
    public class LetterStreamDialog : Form
    {
        private CheckedListBox lstOrders;
        private Button btnClose;
        private Button btnCancel;
        private Label lblPatient;

        public LetterStreamDialog(PatientDetail aPatientDetail, bool aAfterNewStudy)
        {
            InitializeComponent();
            // Missing patient data leaves the dialog unshown, with no message.
            if (aPatientDetail == null || aPatientDetail.PERSON.Count == 0)
            {
                return;
            }
            PatientDetail.PERSONRow person = aPatientDetail.PERSON[0];
            // A null first name leaves the label as the last name followed by a comma and a space.
            lblPatient.Text = person.LAST_NAME + ", " + (person.IsNull("FIRST_NAME") ? string.Empty : person.FIRST_NAME);
            FillOrders(person.PERSON_KEY, aAfterNewStudy);
            if (lstOrders.Items.Count == 0)
            {
                // After a new study an empty list passes silently; otherwise the user is told
                // there is nothing to close.
                if (!aAfterNewStudy)
                {
                    MessageBoxCS.Show(GUIIntercept.ApplyTranslation("The patient has no orders with letter streams."));
                }
                return;
            }
            ShowDialog(Views.RISShellView.getInstance());
        }

        /// <summary>
        /// A list item that displays Text and carries the order key for btnClose_Click.
        /// </summary>
        private class OrderItem
        {
            public decimal OrderKey;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        private void FillOrders(decimal aPersonKey, bool aTickAll)
        {
            DataSet history = RISDataStore.getInstance().getPatientHistory(aPersonKey);
            if (history == null || !history.Tables.Contains("SITE_WORKLIST"))
            {
                return;
            }
            DataTable rows = history.Tables["SITE_WORKLIST"];
            // The worklist can hold several rows for one order, so keys already seen are skipped,
            // and the first row of each order gives its text.
            HashSet<decimal> seen = new HashSet<decimal>();
            foreach (DataRow row in rows.Rows)
            {
                // A row without a key, or a table without the column, adds nothing.
                if (!rows.Columns.Contains("ORDER_KEY") || row.IsNull("ORDER_KEY"))
                {
                    continue;
                }
                decimal orderKey = Convert.ToDecimal(row["ORDER_KEY"]);
                if (!seen.Add(orderKey))
                {
                    continue;
                }
                // The text is "Order" and the key, then each of the three columns that exists and
                // is not null, each after two spaces. For example, key 42 with only accession
                // number A1 gives "Order 42  A1".
                string text = GUIIntercept.ApplyTranslation("Order") + " " + orderKey;
                foreach (string column in new string[] { "ACCESSION_NUMBER", "PROCEDURE_DESCRIPTION", "EFFECTIVE_DATE" })
                {
                    if (rows.Columns.Contains(column) && !row.IsNull(column))
                    {
                        text += "  " + row[column];
                    }
                }
                // aTickAll decides whether every item starts checked.
                lstOrders.Items.Add(new OrderItem { OrderKey = orderKey, Text = text }, aTickAll);
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            foreach (OrderItem item in lstOrders.CheckedItems)
            {
                // One abort call per checked order, made in list order.
                WebMethodHelpers.abortLetterStreamByOrderKey(this, item.OrderKey, false, false);
            }
            // Setting DialogResult closes the modal dialog.
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            lblPatient = new Label { Location = new Point(12, 12), AutoSize = true, Name = "lblPatient" };
            lstOrders = new CheckedListBox { Location = new Point(12, 36), Size = new Size(420, 180), CheckOnClick = true, Name = "lstOrders" };
            btnClose = new Button { Text = GUIIntercept.ApplyTranslation("Close streams"), AutoSize = true, Location = new Point(250, 226) };
            btnCancel = new Button { Text = GUIIntercept.ApplyTranslation("Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(357, 226) };
            btnClose.Click += btnClose_Click;
            Text = GUIIntercept.ApplyTranslation("Letter streams");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(444, 261);
            CancelButton = btnCancel;
            Controls.AddRange(new Control[] { lblPatient, lstOrders, btnClose, btnCancel });
        }
    }
}
