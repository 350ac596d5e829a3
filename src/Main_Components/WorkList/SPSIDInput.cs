/*
 * Shows a fixed-size dialog where the user picks an ID type with one of four radio buttons
 * (SPS_ID, PACS_SPS_ID, PPS_KEY, ORDER_KEY), types a value into a masked box, and looks up a
 * patient person key through RISDataStore. Setup is deferred to the first Layout event, which
 * sizes the controls, moves the visible radio buttons up, picks a default type and then applies
 * the user's quick-search preference. If no usable option remains, the form warns and closes with
 * Abort. OK runs the lookup for the checked type; a success stores the key and closes with OK, and
 * a failure keeps the dialog open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Velneto.LandeTor.Configuration;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;

namespace Velneto.LandeTor.UI.Main_Components.WorkList
{
    public class SPSIDInput : FormCS
    {
        /// <summary>
        /// Stays decimal.MinValue until a lookup in btnOK_Click succeeds, so callers reading
        /// PatientPersonKey after Cancel or Abort get this value.
        /// </summary>
        private decimal mPatientPersonKey = decimal.MinValue;

        public decimal PatientPersonKey
        {
            get { return mPatientPersonKey; }
        }

        public string UserInput
        {
            // TextMaskFormat is ExcludePromptAndLiterals, so prompt characters are not part of the
            // returned text.
            get { return txtInput.Text; }
        }

        public bool Internal
        {
            get { return rbInternal.Checked; }
        }

        public bool Order
        {
            get { return rbOrderKey.Checked; }
        }

        public bool PPS
        {
            get { return rbPPSKey.Checked; }
        }

        #region Constructor

        public SPSIDInput()
        {
            InitializeComponent();

            // The prompt character is set here, before the Layout handler assigns the mask.
            txtInput.PromptChar = GUIConfiguration.getInstance().MaskPromptChar;

            // The handler detaches itself on its first run, so this setup happens once, on the
            // first layout pass after construction.
            Layout += SimpleInput_Layout;
        }

        #endregion

        #region Layout handler

        private void SimpleInput_Layout(object sender, LayoutEventArgs e)
        {
            var form = sender as Form;
            if (form != null)
            {
                // Unhooked first because the size and AutoSize changes below raise Layout again
                // and would otherwise re-run all of this setup.
                form.Layout -= SimpleInput_Layout;

                Text = "Vue RIS";

                // Done before any radio button's Visible or Enabled state is read below.
                AuthorizationManager.Register(form);

                panelIDType.Left = 8;
                panelIDType.Size = GetPanelSize();

                txtInput.Mask = "00000000000000000000000000000";
                // The input is as wide as both buttons plus their 8px gap, e.g. 75 + 75 + 8 = 158
                // with the designer sizes.
                txtInput.Size = new Size(btnOK.Width + btnCancel.Width + 8, txtInput.Height);
                txtInput.Left = panelIDType.Left + panelIDType.Width + 8;

                // With a 105px panel and a 158px input, the form becomes 158 + 105 + 40 = 303
                // wide.
                form.Size = new Size(txtInput.Width + panelIDType.Width + 40, form.Height);
                form.AutoSize = true;
                btnOK.Anchor = btnCancel.Anchor = AnchorStyles.Right;

                // Right-aligns the buttons with a 30px margin, e.g. OK at 303 - 75 - 75 - 30 = 123
                // and Cancel at 123 + 75 + 8 = 206.
                btnOK.Left = form.Width - btnCancel.Width - btnOK.Width - 30;
                btnCancel.Left = btnOK.Left + btnOK.Width + 8;

                //set the radio Buttons
                try
                {
                    // Keeps rbExternal's original Top so rbPPSKey can take that slot after
                    // rbExternal moves up into rbInternal's place.
                    var external = 0;

                    // Closes the gaps left by hidden buttons among the first three, and selects a
                    // button when it is the only one of them still visible.
                    if (rbInternal.Visible)
                    {
                        if (rbExternal.Visible)
                        {
                            //default
                        }
                        else if (rbPPSKey.Visible)
                        {
                            //still okay
                            rbPPSKey.Top = rbExternal.Top;
                        }
                        else
                        {
                            //internal only...no problem then
                            rbInternal.Checked = true;
                            RadioButton_Click(rbInternal, new EventArgs());
                        }

                    }
                    else if (rbExternal.Visible)
                    {
                        external = rbExternal.Top;
                        rbExternal.Top = rbInternal.Top;
                        if (rbPPSKey.Visible)
                        {
                            //still okay
                            rbPPSKey.Top = external;
                        }
                        else
                        {
                            //external only...no problem then
                            rbExternal.Checked = true;
                            RadioButton_Click(rbExternal, new EventArgs());
                        }
                    }
                    else if (rbPPSKey.Visible)
                    {
                        rbPPSKey.Top = rbInternal.Top;
                        // RadioButton_Click sets Checked itself, so this selects PPS_KEY without
                        // an explicit Checked assignment.
                        RadioButton_Click(rbPPSKey, new EventArgs());
                    }

                    //default the selection to the first visible option
                    //but first check if internal is enabled, then external, then pps

                    if (rbInternal.Enabled && rbInternal.Visible)
                    {
                        rbInternal.Checked = true;
                        RadioButton_Click(rbInternal, new EventArgs());
                    }
                    else if (rbExternal.Enabled && rbExternal.Visible)
                    {
                        rbExternal.Checked = true;
                        RadioButton_Click(rbExternal, new EventArgs());
                    }
                    else if (rbPPSKey.Enabled && rbPPSKey.Visible)
                    {
                        rbPPSKey.Checked = true;
                        RadioButton_Click(rbPPSKey, new EventArgs());
                    }
                    else if (rbOrderKey.Enabled && rbOrderKey.Visible)
                    {
                        rbOrderKey.Checked = true;
                        RadioButton_Click(rbOrderKey, new EventArgs());
                    }

                    // overwrite defaults with rad quicksearch default option.
                    switch (UserPreferenceContainer.getInstance().StudyQuickSearchDefaultOption)
                    {
                        case "SPSID":
                            if (rbInternal.Visible)
                            {
                                rbInternal.Checked = true;
                                RadioButton_Click(rbInternal, EventArgs.Empty);
                            }
                            break;
                        case "ACCESSION":
                            if (rbExternal.Visible)
                            {
                                rbExternal.Checked = true;
                                RadioButton_Click(rbExternal, EventArgs.Empty);
                            }
                            break;
                        case "PPSKEY":
                            if (rbPPSKey.Visible)
                            {
                                rbPPSKey.Checked = true;
                                RadioButton_Click(rbPPSKey, EventArgs.Empty);
                            }
                            break;
                        case "ORDERKEY":
                            if (rbOrderKey.Visible)
                            {
                                rbOrderKey.Checked = true;
                                RadioButton_Click(rbOrderKey, EventArgs.Empty);
                            }
                            break;

                        default:
                            break;
                    }
                }
                finally
                {
                    //check
                    if (!rbExternal.Visible && !rbInternal.Visible && !rbPPSKey.Visible && !rbOrderKey.Visible)
                    {
                        MessageBoxCS.Show("The SPS/PPS ID search form is not configured correctly. Please contact your system administrator.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        DialogResult = DialogResult.Abort;
                        Close();
                    }
                    else if (!((rbExternal.Enabled || rbInternal.Visible) && (rbInternal.Enabled || rbExternal.Visible)) && (!rbPPSKey.Enabled && !rbPPSKey.Visible))
                    {
                        //show that the form is not configured correctly
                        MessageBoxCS.Show("The SPS/PPS ID search form is not configured correctly. Please contact your system administrator.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        DialogResult = DialogResult.Abort;
                        Close();
                    }
                    else if (!rbExternal.Enabled && !rbInternal.Enabled && !rbPPSKey.Enabled && !rbOrderKey.Enabled)
                    {
                        MessageBoxCS.Show("The SPS/PPS ID search form is not configured correctly. Please contact your system administrator.", "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        DialogResult = DialogResult.Abort;
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Width is the widest of the internal, external and PPS buttons plus 8, e.g. 97 + 8 = 105
        /// with designer sizes.
        /// </summary>
        private Size GetPanelSize()
        {
            var width = Math.Max(rbExternal.Width, Math.Max(rbInternal.Width, rbPPSKey.Width)) + 8;
            // Counts visible RadioButtons in the form's own Controls collection; a count of one or
            // two gives 25 or 50 px height with a 17px button, otherwise the panel keeps its
            // current height.
            var count = Controls.OfType<RadioButton>().Count(rb => rb.Visible);
            if (count == 1)
                return new Size(width, rbInternal.Height + 8);

            if (count == 2)
                return new Size(width, (rbInternal.Height + 8)*2);
            return new Size(width, panelIDType.Height);
        }

        #endregion

        #region Control events

        /// <summary>
        /// Any exception from parsing or from the data store is caught, so the dialog stays open
        /// and focus goes back to the input for another try.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Numeric types go through decimal.Parse, while PACS_SPS_ID is passed as text. The
                // final else covers PPS_KEY and also the case where no button is checked.
                if (rbInternal.Checked)
                    mPatientPersonKey = RISDataStore.getInstance().getPatientKeyBySPSID(decimal.Parse(txtInput.Text));
                else if (rbExternal.Checked)
                    mPatientPersonKey = RISDataStore.getInstance().getPatientKeyByPacsSPSID(txtInput.Text);
                else if (rbOrderKey.Checked)
                    mPatientPersonKey = RISDataStore.getInstance().getPatientKeyByOrderKey(decimal.Parse(txtInput.Text));
                else
                    mPatientPersonKey = RISDataStore.getInstance().getPatientKeyByPPSKey(decimal.Parse(txtInput.Text));

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // The data store's message is matched case-insensitively; any other error is shown
                // as a general exception.
                if (ex.Message.ToLower().Contains("could not find"))
                {
                    string searchOption = "";
                    // build s detailed explanation
                    if (rbExternal.Checked)
                        searchOption = rbExternal.Text;
                    else if (rbInternal.Checked)
                        searchOption = rbInternal.Text;
                    else if (rbPPSKey.Checked)
                        searchOption = rbPPSKey.Text;
                    else if (rbOrderKey.Checked)
                        searchOption = rbOrderKey.Text;

                    // With SPS_ID checked and input 123, this shows "Could not find SPS_ID: 123",
                    // after translation of the format string.
                    var searchFailSpecificMessageBaseString = GUIIntercept.ApplyTranslation("Could not find {0}: {1}");
                    var searchFailSpecificMessageString = string.Format(searchFailSpecificMessageBaseString, searchOption, txtInput.Text);

                    MessageBoxCS.Show(searchFailSpecificMessageString, "Vue RIS", MessageBoxButtons.OK, MessageBoxIcon.Warning, false);
                }
                else
                    MessageBoxCS.ShowException(ex);

                txtInput.Focus();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // btnCancel is also the form's CancelButton, so Esc ends up here as well.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Clears the other three-way selection explicitly, since this is also called from code;
        /// rbOrderKey is not set here. Mask '0' allows digits only and 'A' allows alphanumerics,
        /// each over 29 positions.
        /// </summary>
        private void RadioButton_Click(object sender, EventArgs e)
        {
            rbInternal.Checked = (sender == rbInternal);
            rbExternal.Checked = (sender == rbExternal);
            rbPPSKey.Checked = (sender == rbPPSKey);

            // RIS internal ids
            if (rbInternal.Checked || rbPPSKey.Checked || rbOrderKey.Checked) 
                txtInput.Mask = "00000000000000000000000000000";

            // RIS external id
            else if (rbExternal.Checked) 
                txtInput.Mask = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAA";
        }

        /// <summary>
        /// Fires both for the button that gains the check and for the one that loses it, so every
        /// type switch starts with an empty, focused input.
        /// </summary>
        private void RadioButton_CheckedChanged(object sender, EventArgs e)
        {
            txtInput.Text = string.Empty;
            txtInput.Focus();
        }

        private void txtInput_TextChanged_1(object sender, EventArgs e)
        {
            // OK is enabled only for non-blank input. Stripping spaces, e.g. "12 34" to "1234",
            // raises TextChanged again, and that second pass finds no spaces and stops.
            btnOK.Enabled = (txtInput.Text.Trim().Length > 0);
            if (txtInput.Text.Contains(" "))
            {
                txtInput.Text = txtInput.Text.Replace(" ", string.Empty);
                ResetPosToEndOfText(sender);
            }
        }

        private void txtInput_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The caret is moved back within the typed text when Space is pressed.
            if (e.KeyChar.Equals(' '))
            {
                ResetPosToEndOfText(sender);
            }
        }

        private void txtInput_Enter(object sender, EventArgs e)
        {
            ResetPosToEndOfText(sender);
        }

        private void txtInput_MouseClick(object sender, MouseEventArgs e)
        {
            ResetPosToEndOfText(sender);
        }

        private void ResetPosToEndOfText(object sender)
        {
            var textBox = sender as MaskedTextBox;
            if (textBox != null)
            {
                // BeginInvoke delays the move until the MaskedTextBox has finished placing its own
                // caret for the current event.
                BeginInvoke(new MethodInvoker(() =>
                                                  {
                                                      var pos = textBox.SelectionStart;
                                                      // Clamps the caret to the typed text, e.g. a click
                                                      // at position 20 with 5 digits entered puts the
                                                      // caret at 5.
                                                      if (pos > textBox.Text.Length)
                                                          pos = textBox.Text.Length;
                                                      textBox.Select(pos, 0);
                                                  }));
            }
        }

        private void txtInput_KeyDown(object sender, KeyEventArgs e)
        {
            // Right and Down at or past the end are swallowed, so the caret never moves into the
            // empty prompt area.
            if ((e.KeyCode.Equals(Keys.Right) || e.KeyCode.Equals(Keys.Down)) && txtInput.SelectionStart >= txtInput.Text.Length)
            {
                e.Handled = true;
                ResetPosToEndOfText(sender);
            }
        }
        #endregion

        #region Dispose / Generated Code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is set to null and never assigned afterward, so only base.Dispose does
            // any work here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The designer starts with rbInternal checked and btnOK disabled. AcceptButton and
        /// CancelButton map Enter and Esc to OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtInput = new System.Windows.Forms.MaskedTextBox();
            this.panelIDType = new System.Windows.Forms.Panel();
            this.rbOrderKey = new System.Windows.Forms.RadioButton();
            this.rbPPSKey = new System.Windows.Forms.RadioButton();
            this.rbExternal = new System.Windows.Forms.RadioButton();
            this.rbInternal = new System.Windows.Forms.RadioButton();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelIDType.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI";
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(137, 89);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(218, 89);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // txtInput
            // 
            this.txtInput.AccessibleName = "";
            this.txtInput.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.txtInput.Location = new System.Drawing.Point(139, 6);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(154, 20);
            this.txtInput.TabIndex = 0;
            this.txtInput.TextMaskFormat = System.Windows.Forms.MaskFormat.ExcludePromptAndLiterals;
            this.txtInput.MouseClick += new System.Windows.Forms.MouseEventHandler(this.txtInput_MouseClick);
            this.txtInput.TextChanged += new System.EventHandler(this.txtInput_TextChanged_1);
            this.txtInput.Enter += new System.EventHandler(this.txtInput_Enter);
            this.txtInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtInput_KeyDown);
            this.txtInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtInput_KeyPress);
            // 
            // panelIDType
            // 
            this.panelIDType.AccessibleName = "UI";
            this.panelIDType.Controls.Add(this.flowLayoutPanel1);
            this.panelIDType.Location = new System.Drawing.Point(4, 6);
            this.panelIDType.Name = "panelIDType";
            this.panelIDType.Size = new System.Drawing.Size(129, 112);
            this.panelIDType.TabIndex = 4;
            // 
            // rbOrderKey
            // 
            this.rbOrderKey.AccessibleName = "UI.Misc.SPSIDSearch.OrderKey";
            this.rbOrderKey.AutoSize = true;
            this.rbOrderKey.Location = new System.Drawing.Point(3, 72);
            this.rbOrderKey.Name = "rbOrderKey";
            this.rbOrderKey.Size = new System.Drawing.Size(91, 17);
            this.rbOrderKey.TabIndex = 3;
            this.rbOrderKey.Text = "ORDER_KEY";
            this.rbOrderKey.UseVisualStyleBackColor = true;
            this.rbOrderKey.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            this.rbOrderKey.Click += new System.EventHandler(this.RadioButton_Click);
            // 
            // rbPPSKey
            // 
            this.rbPPSKey.AccessibleName = "UI.Misc.SPSIDSearch.PPSKEY";
            this.rbPPSKey.AutoSize = true;
            this.rbPPSKey.Location = new System.Drawing.Point(3, 49);
            this.rbPPSKey.Name = "rbPPSKey";
            this.rbPPSKey.Size = new System.Drawing.Size(73, 17);
            this.rbPPSKey.TabIndex = 2;
            this.rbPPSKey.Text = "PPS_KEY";
            this.rbPPSKey.UseVisualStyleBackColor = true;
            this.rbPPSKey.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            this.rbPPSKey.Click += new System.EventHandler(this.RadioButton_Click);
            // 
            // rbExternal
            // 
            this.rbExternal.AccessibleName = "UI.Misc.SPSIDSearch.PACSSPSID";
            this.rbExternal.AutoSize = true;
            this.rbExternal.Location = new System.Drawing.Point(3, 26);
            this.rbExternal.Name = "rbExternal";
            this.rbExternal.Size = new System.Drawing.Size(97, 17);
            this.rbExternal.TabIndex = 1;
            this.rbExternal.Text = "PACS_SPS_ID";
            this.rbExternal.UseVisualStyleBackColor = true;
            this.rbExternal.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            this.rbExternal.Click += new System.EventHandler(this.RadioButton_Click);
            // 
            // rbInternal
            // 
            this.rbInternal.AccessibleName = "UI.Misc.SPSIDSearch.SPSID";
            this.rbInternal.AutoSize = true;
            this.rbInternal.Checked = true;
            this.rbInternal.Location = new System.Drawing.Point(3, 3);
            this.rbInternal.Name = "rbInternal";
            this.rbInternal.Size = new System.Drawing.Size(63, 17);
            this.rbInternal.TabIndex = 0;
            this.rbInternal.TabStop = true;
            this.rbInternal.Text = "SPS_ID";
            this.rbInternal.UseVisualStyleBackColor = true;
            this.rbInternal.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
            this.rbInternal.Click += new System.EventHandler(this.RadioButton_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.rbInternal);
            this.flowLayoutPanel1.Controls.Add(this.rbExternal);
            this.flowLayoutPanel1.Controls.Add(this.rbPPSKey);
            this.flowLayoutPanel1.Controls.Add(this.rbOrderKey);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(129, 112);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // SPSIDInput
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleDescription = "";
            this.AccessibleName = "UI";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(305, 132);
            this.Controls.Add(this.panelIDType);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SPSIDInput";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Enter SPS_ID";
            this.panelIDType.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Public, unlike the other controls, so code outside the form can reach the input box
        /// directly.
        /// </summary>
        public MaskedTextBox txtInput;
        private IContainer components = null;
        private Panel panelIDType;
        private RadioButton rbExternal;
        private RadioButton rbInternal;
        private RadioButton rbPPSKey;
        private RadioButton rbOrderKey;
        private FlowLayoutPanel flowLayoutPanel1;
    }
}
