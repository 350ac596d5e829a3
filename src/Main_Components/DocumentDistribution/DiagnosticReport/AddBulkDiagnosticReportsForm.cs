/*
 * A modal dialog where the user picks one delivery method (print, email or fax) for a batch of
 * diagnostic reports, and fills in a shared DocumentDistributionDetails object. The caller builds
 * the form and then must call Initialize before showing it. Initialize keeps the details object,
 * builds the three option controls, stores the local and server printer lists, and checks one
 * radio button. That radio button's CheckedChanged handler places the matching control in the
 * group box. The print control's PrintingTypeChanged event swaps its list between local and server
 * printers and remembers an index for each. Distribute checks the active control's input, writes
 * it to the details object and closes with OK. Close sets the details to null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Properties;
using System.Text.RegularExpressions;
using System.Linq;
using Velneto.LandeTor.DocumentDistribution;

namespace Velneto.LandeTor.UI.Main_Components.DocumentDistribution.DiagnosticReport
{
    public class AddBulkDiagnosticReportsForm : Form
    {
        private System.Windows.Forms.GroupBox grbOptions;
        private System.Windows.Forms.CheckBox cbxSetApproved;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblSelected;
        private System.Windows.Forms.RadioButton rdbEmail;
        private System.Windows.Forms.RadioButton rdbFax;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.RadioButton rdbPrint;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel pnlButtons;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel4;

        /// <summary>
        /// Returns the object passed to Initialize as Distribute updated it. It is null before
        /// Initialize and after the Close button.
        /// </summary>
        public DocumentDistributionDetails DistributionDetails
        {
            get { return mDistributionDetails; }
        }

        /// <summary>
        /// The three option controls are created in Initialize and kept for the life of the form.
        /// ShowControl only swaps which one sits in the group box, so input typed into a hidden
        /// control is kept.
        /// </summary>
        private EmailControl ctrlEmail = null;
        private FaxControl ctrlFax = null;
        private PrintControl ctrlPrint = null;
        /// <summary>
        /// The print control shows only one list at a time. These fields keep both lists, and an
        /// index for each, so the user can switch between local and server printing without losing
        /// a choice. The index -1 means no printer.
        /// </summary>
        private string[] mLocalPrinters = null;
        private string[] mServerPrinters = null;
        private int mSelectedLocalPrinter = -1;
        private int mSelectedServerPrinter = -1;
        private DocumentDistributionDetails mDistributionDetails = null;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Sets colour, right-to-left layout and translated labels only. The option controls and
        /// printer lists do not exist until Initialize runs.
        /// </summary>
        public AddBulkDiagnosticReportsForm()
        {
            //
            // Required for Windows Form Designer support
            InitializeComponent();

            //
            // Color and Style Support
            //
            this.BackColor = ColourManager.getInstance().BackColour;
            if (UserPreferenceContainer.getInstance().RightToLeftSetting)
            {
                this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                this.RightToLeftLayout = true;
            }

            //
            // Labels
            //
            this.Text = GUIIntercept.ApplyTranslation("Add Bulk Diagnostic Reports Distribution");
            this.rdbPrint.Text = GUIIntercept.ApplyTranslation("Print");
            this.rdbEmail.Text = GUIIntercept.ApplyTranslation("Email");
            this.rdbFax.Text = GUIIntercept.ApplyTranslation("Fax");
            this.cbxSetApproved.Text = GUIIntercept.ApplyTranslation("Set Report to Approved");

            this.btnOK.Text = GUIIntercept.ApplyTranslation("Distribute");
            this.btnCancel.Text = GUIIntercept.ApplyTranslation("Close");
            this.grbOptions.Text = GUIIntercept.ApplyTranslation("Distribution Details");
        }

        /// <summary>
        /// count is used only for the label. A null or empty availableDeliveryMethodsCodes leaves
        /// all three radio buttons visible. distributionDetails supplies the starting delivery
        /// method, printer type and carbon-copy flag, and is the object Distribute later writes
        /// into.
        /// </summary>
        public void Initialize(int count, bool showCarbonCopy, bool setApproved, DocumentDistributionDetails distributionDetails
            , string[] localPrinters, string defaultLocalPrinter, string[] serverPrinters, string defaultServerPrinter, string[] availableDeliveryMethodsCodes)
        {
            this.mDistributionDetails = distributionDetails;
            this.lblSelected.Text = string.Format(GUIIntercept.ApplyTranslation("{0} Reports selected"), count);

            ctrlEmail = new EmailControl(true);
            ctrlFax = new FaxControl(true);
            ctrlPrint = new PrintControl(showCarbonCopy, distributionDetails.PrintCarbonCopy);
            // The constructor has already applied RightToLeft, so the controls dock to whichever
            // side the reading direction starts from.
            this.ctrlPrint.Dock = this.ctrlFax.Dock = this.ctrlEmail.Dock = this.RightToLeft == RightToLeft.Yes ? DockStyle.Right : DockStyle.Left;

            // Both lists must be stored before the handler call below, because that handler loads
            // the print control from these fields.
            InitPrinter(localPrinters, defaultLocalPrinter, DistributionType.Local);
            InitPrinter(serverPrinters, defaultServerPrinter, DistributionType.Server);
            ctrlPrint.PrinterDistributionType = distributionDetails.Distributer;

            // Initialize the events
            ctrlPrint.PrintingTypeChanged += new PrintingTypeEventHandler(ctrlPrint_PrintingTypeChanged);
            // Called directly, not through the event, so the print control starts with the list
            // that matches the saved distribution type.
            ctrlPrint_PrintingTypeChanged(this, distributionDetails.Distributer);

            if (availableDeliveryMethodsCodes != null && availableDeliveryMethodsCodes.Length > 0)
            {
                rdbPrint.Visible = availableDeliveryMethodsCodes.Contains("P");
                rdbEmail.Visible = availableDeliveryMethodsCodes.Contains("E");
                rdbFax.Visible = availableDeliveryMethodsCodes.Contains("F");
            }

            // The handlers are attached before the switch below on purpose. Setting Checked there
            // raises CheckedChanged, and that is what first puts a control into the empty group
            // box.
            RadioButton[] rdbs = { rdbEmail, rdbFax, rdbPrint };
            for (int i = 0; i < rdbs.Length; i++)
            {
                rdbs[i].CheckedChanged += new EventHandler(DistributionMethodChanged);
            }

            switch (DistributionUtils.DeliveryMethodKeyToCodeTransalator(distributionDetails.DeliveryMethod))
            {
                case "E":
                    this.rdbEmail.Checked = true;
                    break;
                case "F":
                    this.rdbFax.Checked = true;
                    break;
                default:
                    // Print is the fallback only if it is allowed. For example, with codes
                    // {"E","F"} and a saved print method, printHidden is true and Email is
                    // checked. With codes null, Print is checked.
                    bool printHidden = availableDeliveryMethodsCodes != null && availableDeliveryMethodsCodes.Length > 0 && !availableDeliveryMethodsCodes.Contains("P");
                    if (printHidden && availableDeliveryMethodsCodes.Contains("E"))
                        this.rdbEmail.Checked = true;
                    else if (printHidden && availableDeliveryMethodsCodes.Contains("F"))
                        this.rdbFax.Checked = true;
                    else
                        this.rdbPrint.Checked = true;
                    break;
            }

            cbxSetApproved.Checked = setApproved;
        }

        /// <summary>
        /// Loads the required control to the group box
        /// </summary>
        /// <param name="deliveryMethod">The delivery method</param>
        private void ShowControl(string deliveryMethod)
        {
            // Removes the current control so that only one option control shows. Clear does not
            // dispose it, and the field still holds it for reuse.
            grbOptions.Controls.Clear();
            switch (deliveryMethod)
            {
                case "E":
                    grbOptions.Controls.Add(ctrlEmail);
                    break;
                case "F":
                    grbOptions.Controls.Add(ctrlFax);
                    break;
                default:
                    grbOptions.Controls.Add(ctrlPrint);
                    break;
            }
        }

        /// <summary>
        /// Works out which index to select. It matches the default name ignoring case, uses 0 when
        /// no default is given, and uses -1 when there are no printers. For example, with ["A","B"]
        /// and default "b" the index is 1. With default "" the index is 0. With default "C" the
        /// index is -1, because FindIndex finds no match.
        /// </summary>
        private void InitPrinter(string[] printers, string selectedPrinter, DistributionType type)
        {
            int selectedIndex;
            if (printers != null && !string.IsNullOrEmpty(selectedPrinter))
            {
                selectedIndex = Array.FindIndex(printers, delegate (string t) { return t.Equals(selectedPrinter, StringComparison.InvariantCultureIgnoreCase); });
            }
            else if (printers != null && printers.Length > 0)
            {
                selectedIndex = 0;
            }
            else
            {
                selectedIndex = -1;
            }

            if (type == DistributionType.Local)
            {
                mLocalPrinters = printers;
                this.mSelectedLocalPrinter = selectedIndex;
            }
            else
            {
                mServerPrinters = printers;
                this.mSelectedServerPrinter = selectedIndex;
            }
        }

        /// <summary>
        /// Both the radio button being unchecked and the one being checked raise this event. Acting
        /// only on the checked one loads the group box once per change.
        /// </summary>
        private void DistributionMethodChanged(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                string deliveryMethod = string.Empty;
                RadioButton rdb = sender as RadioButton;
                if (rdb.Checked)
                {
                    // Maps by control Name, so renaming a radio button would make it fall through
                    // to print.
                    switch (rdb.Name)
                    {
                        case "rdbEmail":
                            deliveryMethod = "E";
                            break;
                        case "rdbFax":
                            deliveryMethod = "F";
                            break;
                        default:
                            deliveryMethod = "P";
                            break;
                    }

                    ShowControl(deliveryMethod);
                }
            }
        }

        /// <summary>
        /// The index the print control holds at this moment belongs to the list that was shown
        /// before the switch, so it is saved for the other type before the new list loads. For
        /// example, with server index 2 selected, switching to Local sets mSelectedServerPrinter to
        /// 2 and then shows the local list with mSelectedLocalPrinter. An index of -1 is not saved,
        /// so an earlier remembered choice stays.
        /// </summary>
        private void ctrlPrint_PrintingTypeChanged(object sender, DistributionType distributionType)
        {
            if (distributionType == DistributionType.Local)
            {
                if (ctrlPrint.SelectedPrinterIndex >= 0)
                {
                    mSelectedServerPrinter = ctrlPrint.SelectedPrinterIndex;
                }
                ctrlPrint.PrintersList = mLocalPrinters;
                ctrlPrint.SelectedPrinterIndex = mSelectedLocalPrinter;
            }
            else
            {
                if (ctrlPrint.SelectedPrinterIndex >= 0)
                {
                    mSelectedLocalPrinter = ctrlPrint.SelectedPrinterIndex;
                }
                ctrlPrint.PrintersList = mServerPrinters;
                ctrlPrint.SelectedPrinterIndex = mSelectedServerPrinter;
            }
        }

        /// <summary>
        /// Writes the chosen method's data into mDistributionDetails. If a check fails, it shows
        /// the message and leaves the dialog open. DeliveryMethod is assigned before the checks, so
        /// it stays changed even when an error keeps the dialog open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            string errorMessage = null;

            // A checked but disabled box does not request approval.
            mDistributionDetails.ChangeStatusToApproved = cbxSetApproved.Checked && cbxSetApproved.Enabled;
            if (rdbEmail.Checked)
            {
                mDistributionDetails.DeliveryMethod = ((SystemConfiguration)GUIConfiguration.getInstance()).EmailDeliveryMethodKey;
                // An email address must be present and must match the resource regex before it
                // becomes SendTo.
                if (!ctrlEmail.SearchedEmail.IsNullEmptyOrSpaces())
                {
                    if (Regex.IsMatch(ctrlEmail.SearchedEmail, Resources.EmailValidationRegex))
                    {
                        mDistributionDetails.SendTo = ctrlEmail.SearchedEmail;
                    }
                    else
                    {
                        errorMessage = "Email address format is not valid";
                    }
                }
                else
                {
                    errorMessage = "No Email address selected";
                }
            }
            else if (rdbFax.Checked)
            {
                mDistributionDetails.DeliveryMethod = ((SystemConfiguration)GUIConfiguration.getInstance()).FaxDeliveryMethodKey;
                // The fax text is reduced to digits first. If nothing is left, for example "ext.",
                // it counts as no fax number.
                mDistributionDetails.SendTo = GetFaxNumber(ctrlFax.SearchedFax);

                if (mDistributionDetails.SendTo.IsNullEmptyOrSpaces())
                {
                    errorMessage = "No Fax number selected";
                }
            }
            else
            {
                mDistributionDetails.DeliveryMethod = ((SystemConfiguration)GUIConfiguration.getInstance()).PrintDeliveryMethodKey;
                // The index is read against the list that matches the print control's current
                // type. That same type decides which of the two printer arrays the index refers
                // to.
                if (ctrlPrint.SelectedPrinterIndex >= 0)
                {
                    if (ctrlPrint.PrinterDistributionType == DistributionType.Local)
                    {
                        mDistributionDetails.SendTo = mLocalPrinters[ctrlPrint.SelectedPrinterIndex];
                    }
                    else
                    {
                        mDistributionDetails.SendTo = mServerPrinters[ctrlPrint.SelectedPrinterIndex];
                    }

                    if (mDistributionDetails.SendTo.Length == 0)
                    {
                        errorMessage = "Invalid Printer";
                    }
                    else
                    {
                        // Copies, printer type and carbon copy are written only once a non-empty
                        // printer name has been accepted.
                        mDistributionDetails.Copies = (int)ctrlPrint.Copies;
                        mDistributionDetails.Distributer = ctrlPrint.PrinterDistributionType;
                        mDistributionDetails.PrintCarbonCopy = ctrlPrint.PrintCarbonCopy;
                    }
                }
                else
                {
                    errorMessage = "No Printer Selected";
                }
            }

            // Returning without setting DialogResult keeps the form open so the user can correct
            // the input.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageBoxCS.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Keeps each character that parses as an integer on its own, which means the digits, and
        /// drops all the others. For example, "(01) 234-5678" becomes "012345678".
        /// </summary>
        private string GetFaxNumber(string faxNumber)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < faxNumber.Length; i++)
            {
                int val;
                if (int.TryParse(faxNumber[i].ToString(), out val))
                {
                    sb.Append(val);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Setting the details to null is how the caller tells a cancel apart, through the
        /// DistributionDetails property. CancelButton makes Escape run this handler as well.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            mDistributionDetails = null;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Unsubscribes on the first layout pass, so the form is registered with
        /// AuthorizationManager only once, after its controls exist.
        /// </summary>
        private void AddBulkDiagnosticReportsForm_Layout(object sender, LayoutEventArgs e)
        {
            Form form = sender as Form;
            if (form != null)
            {
                form.Layout -= AddBulkDiagnosticReportsForm_Layout;
                AuthorizationManager.Register(form);
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.grbOptions = new System.Windows.Forms.GroupBox();
            this.cbxSetApproved = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblSelected = new System.Windows.Forms.Label();
            this.rdbEmail = new System.Windows.Forms.RadioButton();
            this.rdbFax = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.rdbPrint = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel3 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel4 = new System.Windows.Forms.FlowLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.pnlButtons.SuspendLayout();
            this.flowLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // grbOptions
            // 
            this.grbOptions.Location = new System.Drawing.Point(12, 70);
            this.grbOptions.Name = "grbOptions";
            this.grbOptions.Padding = new System.Windows.Forms.Padding(8, 7, 8, 3);
            this.grbOptions.Size = new System.Drawing.Size(497, 112);
            this.grbOptions.TabIndex = 31;
            this.grbOptions.TabStop = false;
            this.grbOptions.Text = "Distribution Details";
            // 
            // cbxSetApproved
            // 
            this.cbxSetApproved.AccessibleName = "UI.PPS.Report.ApproveAndPrint";
            this.cbxSetApproved.AutoSize = true;
            this.cbxSetApproved.Location = new System.Drawing.Point(3, 3);
            this.cbxSetApproved.Name = "cbxSetApproved";
            this.cbxSetApproved.Size = new System.Drawing.Size(142, 17);
            this.cbxSetApproved.TabIndex = 34;
            this.cbxSetApproved.Text = "Set Report To Approved";
            this.cbxSetApproved.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(419, 3);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 32;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblSelected
            // 
            this.lblSelected.AutoSize = true;
            this.lblSelected.Location = new System.Drawing.Point(3, 3);
            this.lblSelected.Margin = new System.Windows.Forms.Padding(3);
            this.lblSelected.Name = "lblSelected";
            this.lblSelected.Size = new System.Drawing.Size(88, 13);
            this.lblSelected.TabIndex = 29;
            this.lblSelected.Text = "0 Rows Selected";
            // 
            // rdbEmail
            // 
            this.rdbEmail.AutoSize = true;
            this.rdbEmail.Location = new System.Drawing.Point(62, 3);
            this.rdbEmail.Name = "rdbEmail";
            this.rdbEmail.Size = new System.Drawing.Size(50, 17);
            this.rdbEmail.TabIndex = 3;
            this.rdbEmail.Text = "Email";
            this.rdbEmail.UseVisualStyleBackColor = true;
            // 
            // rdbFax
            // 
            this.rdbFax.AutoSize = true;
            this.rdbFax.Location = new System.Drawing.Point(118, 3);
            this.rdbFax.Name = "rdbFax";
            this.rdbFax.Size = new System.Drawing.Size(42, 17);
            this.rdbFax.TabIndex = 4;
            this.rdbFax.Text = "Fax";
            this.rdbFax.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI.Misc.DocumentPicker.Buttons.Print";
            this.btnOK.Location = new System.Drawing.Point(338, 3);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 33;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // rdbPrint
            // 
            this.rdbPrint.AutoSize = true;
            this.rdbPrint.Location = new System.Drawing.Point(10, 3);
            this.rdbPrint.Name = "rdbPrint";
            this.rdbPrint.Size = new System.Drawing.Size(46, 17);
            this.rdbPrint.TabIndex = 2;
            this.rdbPrint.Text = "Print";
            this.rdbPrint.UseVisualStyleBackColor = true;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.rdbPrint);
            this.flowLayoutPanel1.Controls.Add(this.rdbEmail);
            this.flowLayoutPanel1.Controls.Add(this.rdbFax);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(12, 32);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(7, 0, 0, 0);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(497, 30);
            this.flowLayoutPanel1.TabIndex = 30;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Controls.Add(this.btnCancel);
            this.pnlButtons.Controls.Add(this.btnOK);
            this.pnlButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.pnlButtons.Location = new System.Drawing.Point(12, 222);
            this.pnlButtons.Name = "pnlButtons";
            this.pnlButtons.Size = new System.Drawing.Size(497, 29);
            this.pnlButtons.TabIndex = 37;
            // 
            // flowLayoutPanel3
            // 
            this.flowLayoutPanel3.Controls.Add(this.cbxSetApproved);
            this.flowLayoutPanel3.Location = new System.Drawing.Point(12, 190);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(497, 24);
            this.flowLayoutPanel3.TabIndex = 38;
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.Controls.Add(this.lblSelected);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(12, 4);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(497, 20);
            this.flowLayoutPanel4.TabIndex = 39;
            // 
            // AddBulkDiagnosticReportsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleName = "UI.Misc.DocumentPicker.OpenForm";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(518, 256);
            this.Controls.Add(this.flowLayoutPanel4);
            this.Controls.Add(this.flowLayoutPanel3);
            this.Controls.Add(this.pnlButtons);
            this.Controls.Add(this.grbOptions);
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddBulkDiagnosticReportsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AddBulkDiagnosticReportsForm";
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.AddBulkDiagnosticReportsForm_Layout);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.pnlButtons.ResumeLayout(false);
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
