/*
 * Shows a small dialog that collects a fax number and asks the datastore service to send the
 * current study's diagnostic report to it. On load it reads the current context from the shell and
 * the fax settings from the system configuration. It closes if the study's status is not among the
 * configured fax statuses or the settings cannot be applied. The search button can fill in the
 * number from a search panel. Send keeps only the digits and commas of the entry and passes them,
 * with the study key and the configured delivery method key, to ManuallyDistributeReport.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls;
using Popup = Velneto.LandeTor.DataWindow.DataWindowBase.CustomControls.Popup;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Main_Components.Base;
using Velneto.LandeTor.UI.Main_Components.DataWindowViewers;
using Velneto.LandeTor.UI.Views;
using System.Text.RegularExpressions;

#endregion

namespace Velneto.LandeTor.UI.Main_Components.Fax
{
    public class SendFax : BaseToolboxForm
    {
        /// <summary>
        /// Study key copied from the current context on load and passed to
        /// ManuallyDistributeReport.
        /// </summary>
        private decimal mPPSKey;
        private RISContext wContext = null;
        /// <summary>
        /// Delivery method key read from FaxDeliveryMethodKey on load.
        /// </summary>
        private decimal wDeliveryMethodKey;
        private Label lblPhone;
        private Button btnSend;
        private Button btnCancel;
        private MaskedTextBox txtPhone;
        private TextBoxSearch txtPhoneSearch;
        private IContainer components = null;

        public SendFax()
        {
            InitializeComponent();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            // At least one digit is required, so a mask with only its literal characters filled in
            // counts as empty.
            if (!Regex.IsMatch(this.txtPhone.Text, "\\d")) 
            { 
                MessageBoxCS.Show("Fax number can not be empty", "Fax number error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.txtPhone.Focus();
                return;
            }

            char[] chars;
            chars = txtPhone.Text.ToCharArray();
            string sphonenumber = "";
            int temp = 0;
            // Keeps digits and commas and drops every other character, so "(555) 123,4" becomes
            // "555123,4".
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars.GetValue(i).ToString().Trim().Contains(""))
                {
                    try
                    {
                        // Convert.ToInt32 throws on a non-digit character, which sends that
                        // character to the catch, where only a comma is kept.
                        temp = Convert.ToInt32(chars.GetValue(i).ToString());
                        sphonenumber = sphonenumber + Convert.ToString(temp);
                    }
                    catch (Exception ex)
                    {
                        
                        if (chars.GetValue(i).ToString().Trim().Contains(","))
                        {
                            sphonenumber = sphonenumber + chars.GetValue(i).ToString().Trim();
                        }
                    }
                }
            }

            // The datastore singleton is cast to the web service client to reach
            // ManuallyDistributeReport, and the dialog closes once the call returns.
            ServiceWse wDatastore = (ServiceWse) RISDataStore.getInstance();
            wDatastore.ManuallyDistributeReport(mPPSKey, wDeliveryMethodKey, sphonenumber);
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void SendFax_Load(object sender, EventArgs e)
        {
            wContext = RISShellView.getInstance().CurrentContext;

            // Check the study status against the system configuration in case the study selected does not have 
            // a status that enables the faxing of a report.
            SystemConfiguration wTempConf = (SystemConfiguration)GUIConfiguration.getInstance();
            // The study's status key is converted to text before it is looked up in
            // FaxFinalStatuses.
            if (wContext == null || !wTempConf.FaxFinalStatuses.Contains(wContext.StatusKey.ToString()))
            {
                MessageBoxCS.Show("The selected study does not have the required status to fax the diagnostic report.", "Fax Diagnostic Report Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }

            if (wContext != null)
            {
                mPPSKey = wContext.PPSKEY;
            }
            try
            {
                wDeliveryMethodKey = wTempConf.FaxDeliveryMethodKey;
                txtPhone.Mask = wTempConf.FaxNumberMask;
                txtPhoneSearch.SearchPanel = wTempConf.FaxNumberSearchPanelName;
            }
            catch (Exception ex)
            {
                // An exception message containing "Failed to load" is reported as an unknown
                // search panel name, and any other message is shown as it is.
                if(ex.Message.ToString().Contains("Failed to load"))
                { 

                    // A new TopMost form is the owner, so the message box appears above other
                    // windows.
                    MessageBoxCS.Show(new Form { TopMost = true }, String.Format("The search panel name {0} specified by the FaxNumberSearchPanelName configuration detail value does not exist.", wTempConf.FaxNumberSearchPanelName), "Vue RIS");
                }
                else
                { 
                    MessageBoxCS.Show(new Form { TopMost = true }, ex.Message, "Vue RIS", false);
                }
                Close();
            }
        }

        private void txtPhoneSearch_SelectedKeyChanged(object sender, EventArgs e)
        {
            // A null or -1 key means nothing was chosen, so the number already typed is kept.
            if (txtPhoneSearch.SelectedKey == null || txtPhoneSearch.SelectedKey.Equals(-1m))
            {
                return;
            }

            txtPhone.Text = txtPhoneSearch.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout of the dialog: Enter triggers Send through AcceptButton, Escape triggers Cancel
        /// through CancelButton, and the Load event runs SendFax_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPhone = new Label();
            this.btnSend = new Button();
            this.btnCancel = new Button();
            this.txtPhone = new MaskedTextBox();
            this.txtPhoneSearch = new TextBoxSearch();
            this.SuspendLayout();
            // 
            // lblPhone
            // 
            this.lblPhone.AutoSize = true;
            this.lblPhone.Location = new Point(12, 9);
            this.lblPhone.Name = "lblPhone";
            this.lblPhone.Size = new Size(81, 13);
            this.lblPhone.TabIndex = 1;
            this.lblPhone.Text = "Phone Number:";
            // 
            // btnSend
            // 
            this.btnSend.Location = new Point(114, 32);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new Size(75, 23);
            this.btnSend.TabIndex = 2;
            this.btnSend.Text = "Send";
            this.btnSend.UseVisualStyleBackColor = true;
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(195, 32);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new Point(114, 6);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.Size = new Size(138, 20);
            this.txtPhone.TabIndex = 7;
            // 
            // txtPhoneSearch
            // 
            this.txtPhoneSearch.AlternateWidth = 0;
            this.txtPhoneSearch.CriteriaFilter = "txtLastName";
            this.txtPhoneSearch.DataSetName = "";
            this.txtPhoneSearch.DisplayFormat = "{0}, {1}";
            this.txtPhoneSearch.Location = new Point(250, 6);
            this.txtPhoneSearch.Name = "txtPhoneSearch";
            this.txtPhoneSearch.PopupPlacement = Popup.ePlacement.BottomRight;
            this.txtPhoneSearch.SearchControl = null;
            this.txtPhoneSearch.Size = new Size(20, 20);
            this.txtPhoneSearch.SpecialKeyHandling = "";
            this.txtPhoneSearch.TabIndex = 8;
            this.txtPhoneSearch.TouchScreenEnhanced = false;
            this.txtPhoneSearch.SelectedKeyChanged += new EventHandler(this.txtPhoneSearch_SelectedKeyChanged);
            // 
            // SendFax
            // 
            this.AcceptButton = this.btnSend;
            this.AutoScaleMode = AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(284, 67);
            this.Controls.Add(this.txtPhoneSearch);
            this.Controls.Add(this.txtPhone);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.lblPhone);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = "SendFax";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Fax Diagnostic Report";
            this.Load += new EventHandler(this.SendFax_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
