/*
 * Shows a small dialog that re-authenticates a user and, for a SignatureControl, checks that the
 * user may sign and which resource ID the signature uses. The OK click authenticates, then either
 * closes early (wrong user, or the pre-load constructor) or checks the PermissionCanSign level for
 * the signer's person key. When the signer differs from the logged-in user and has resource IDs,
 * checkForResourceID grows the form to show a grid, and the second OK button finishes.
 * SaveValuesAndCloseWindow is the one place that writes the user, token, person key and full name
 * back to the control and raises SignatureVerified.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using Velneto.LandeTor.Datastore.WebReference;
using Velneto.LandeTor.Datastore;
using Velneto.LandeTor.r2Common.ControlIntercept;
using Velneto.LandeTor.r2Common.Controls;
using Velneto.LandeTor.r2Common.Login;
using Velneto.LandeTor.r2Common.Utils;
using Velneto.LandeTor.UI.Utils;

using AuthServer.Proxy;

using Infragistics.Win.UltraWinGrid;

namespace Velneto.LandeTor.UI.Main_Components.Base.Signature
{
    public  class SignatureVerification : BaseToolboxForm
    {
        #region constants
        /// <summary>
        /// Parent form names for which checkForResourceID skips the grid and uses the logged-in
        /// user's resource ID key.
        /// </summary>
        const string M_S_POST_EXAM = "PostExam";
        const string M_S_DOCUMENTATION = "Documentation";
        const string M_S_DOCUMENTATION_TOGETHER = "DocumentationTogether";

        private SignatureControl mSignatureControl;
        #endregion
        /// <summary>
        /// Stays 0 until GetAuthLevel returns Yes for the signer in btnOK_Click.
        /// </summary>
        private decimal mPersonKey = 0;
        private string mFullyQualifiedUserName;
        private bool mIsAbleToChangeUser = true;
        private bool mIsPreFormLoad = false;

        /// <summary>
        /// Filled by LoginHelpers.Authenticate; copied to the control only when it is not null.
        /// </summary>
        private AccessToken mToken = null;

        private System.Windows.Forms.TextBox txtUser;
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Button btnCancel;
        public System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblResourceIDExplanation;
        public System.Windows.Forms.Button btnOK2;
        private System.Windows.Forms.Button btnCancel2;
        private System.Windows.Forms.Label label1;
        private Velneto.LandeTor.UI.Main_Components.Login.LdapDropDownBox cboDomainLDAP;
        private Infragistics.Win.UltraWinGrid.UltraGrid ugResourceID;
        private System.ComponentModel.IContainer components = null;

        public SignatureVerification(SignatureControl signatureControl)
        {
            InitializeComponent();
            // Cuts the designer's 239x344 client area to 245x140, so only the login fields and
            // first buttons show; the grid at y=168 and the second buttons at y=312 fall outside
            // until checkForResourceID enlarges the form.
            this.ClientSize = new System.Drawing.Size(245, 140);
            txtUser.LostFocus += new EventHandler(txtUser_LostFocus);
            mSignatureControl = signatureControl;
        }

        public SignatureVerification(bool isPreFormLoad)
        {
            InitializeComponent();
            this.ClientSize = new System.Drawing.Size(245, 140);
            txtUser.LostFocus += new EventHandler(txtUser_LostFocus);
            // The flag is always set here and mSignatureControl stays null, so btnOK_Click closes
            // with OK right after authentication.
            mIsPreFormLoad = true;
        }


        void txtUser_LostFocus(object sender, EventArgs e)
        {
            // The signature verification window is losing focus, so bring it to the front.
            BringToFront();
        }

        private void SignatureVerification_Layout(object sender, LayoutEventArgs e)
        {
            // Register the form for authorization once, on its first layout.
            Form formControl = sender as Form;
            if (formControl != null)
            {
                // Unsubscribing before Register means later layout passes do not register the form
                // again.
                formControl.Layout -= new LayoutEventHandler(SignatureVerification_Layout);
                AuthorizationManager.Register(formControl);
            }
        }

        private void SignatureVerification_Load(object sender, EventArgs e)
        {
            // Prefills the logged-in user's ID without domain and leaves the caret in the password
            // box.
            txtUser.Text = UserContext.getInstance().UserIDWithoutDomain;
            txtPassword.Focus();
        }

        public bool IsAbleToChangeUser
        {
            get
            {
                return mIsAbleToChangeUser;
            }
            set
            {
                mIsAbleToChangeUser = value;
            }
        }

        /// <summary>
        /// A failed login leaves the form open for another try; every other path either closes the
        /// form or switches it to resource ID selection.
        /// </summary>
        public void btnOK_Click(Object sender, EventArgs e)
        {
            string domainStr = this.cboDomainLDAP.SelectedItem.DOMAIN_NAME;

            Exception err;



            if (!LoginHelpers.Authenticate(txtUser.Text, txtPassword.Text, domainStr, out err, out mToken, false))
            {
                LoginHelpers.DisplayLoginError(err, "Signature Verification", "Signature verification failed");
            }
            else
            {
                // When the user may not be changed, a case-insensitive mismatch with the logged-in
                // ID closes with Ignore, and a match sets OK before the signing checks continue.
                if (!IsAbleToChangeUser)
                {
                    bool validUser = UserContext.getInstance().UserIDWithoutDomain.Equals(txtUser.Text, StringComparison.OrdinalIgnoreCase);

                    if (!validUser)
                    {
                        // cancel the defer
                        this.DialogResult = DialogResult.Ignore;
                        Close();
                        return;
                    }
                    else
                    {
                        this.DialogResult = DialogResult.OK;
                    }
                }

                if (mIsPreFormLoad && mSignatureControl == null)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                    return;
                }

                // GetPersonKey returns 0 when no application user row matches this name.
                mFullyQualifiedUserName = LoginHelpers.GetFullUserName(txtUser.Text, this.cboDomainLDAP.SelectedItem);

                decimal tmpPersonKey = GetPersonKey(mFullyQualifiedUserName);

                AuthLevelEnum auth = AuthorizationManager.GetAuthLevel(mSignatureControl.PermissionCanSign, tmpPersonKey);
                if (auth == AuthLevelEnum.Yes)
                {
                    mPersonKey = tmpPersonKey;

                    // A false result means no grid was shown, so the signature completes here if
                    // the user has at least one resource ID; a true result leaves the form open
                    // with the grid waiting for btnOK2.
                    if (checkForResourceID() == false)
                    {
                        ApplicationUser appUserDs = RISDataStore.getInstance().getUserDetailByUserID(mFullyQualifiedUserName);

                        if (appUserDs.RESOURCE_ID.Count > 0)
                        {
                            SaveValuesAndCloseWindow();
                        }
                        else
                        {

                            MessageBoxCS.Show("Your user account does not have a resource ID.  Please contact your system administrator.");
                        }
                    }
                }
                else
                {
                    // A user without sign permission is told so, using the control's DisplayText
                    // as the verb, and the form closes without saving anything.
                    string verb = mSignatureControl.DisplayText;
                    String message = GUIIntercept.ApplyTranslation("You do not have permission to {0}");
                    MessageBoxCS.Show(String.Format(message, verb), false);
                    Close();
                }
            }
        }

        /// <summary>
        /// Values are written before SignatureVerified is raised, so handlers see the new signer;
        /// the token is copied only when Authenticate supplied one.
        /// </summary>
        private void SaveValuesAndCloseWindow()
        {
            mSignatureControl.SignatureUser = mFullyQualifiedUserName;
            if (mToken != null)
            {
                mSignatureControl.SignatureToken = mToken;
            }
            mSignatureControl.SignaturePersonKey = mPersonKey;
            mSignatureControl.SignatureFullName = GetFullName(mPersonKey);
            SignatureVerified(null, null);
            Close();
        }

        private bool checkForResourceID()
        {
            #region get resource IDs
            string funcName = mSignatureControl.ParentFormName;
            // Signing as oneself (compared upper-cased, so case is ignored) or from one of the
            // three named forms takes the logged-in user's resource ID key with no prompt.
            if ((mFullyQualifiedUserName.ToUpper() == UserContext.getInstance().userID.ToUpper()) ||
                funcName == M_S_DOCUMENTATION || funcName == M_S_DOCUMENTATION_TOGETHER || funcName == M_S_POST_EXAM)
            {
                mSignatureControl.SignatureResourceIDKey = UserContext.getInstance().resourceID_key;
                return false;
            }
            #endregion

            //Go get the resource id info and fill the grids
            ApplicationUser appUserDataSet = RISDataStore.getInstance().getUserDetailByUserID(mFullyQualifiedUserName);
            DataTable dt = new DataTable();
            dt.Columns.Add("ConcatedValue");
            dt.Columns.Add("RESOURCE_ID");
            dt.Columns.Add("DESCRIPTION");
            dt.Columns.Add("ORG_STRUCTURE");
            dt.Columns.Add("RESOURCE_ID_KEY");
            dt.Columns.Add("RESOURCE_ROLE_KEY");

            // A signer with no resource IDs returns false, and btnOK_Click then shows the
            // no-resource-ID message.
            if (appUserDataSet.RESOURCE_ID.Count > 0)
            {
                // Moves the form up 183 pixels because the client height grows from 140 to 345
                // below; that is 205 pixels more, so the bottom edge ends about 22 pixels lower
                // than before.
                Location = new Point(Location.X, Location.Y - 183);

                for (int i = 0; i < appUserDataSet.RESOURCE_ID.Count; i++)
                {
                    DataRow dr = dt.NewRow();

                    // Each row is filled from the i-th RESOURCE_ID entry of the signer's data set.
                    UserContext.GetResourceNiceNameAsDataRow(i, appUserDataSet, dr);

                    dt.Rows.Add(dr);
                }
            }
            else
            {
                return false;
            }

            // The second button pair is designed with TabStop off while hidden below the visible
            // area; it joins the tab order only now.
            btnCancel2.TabStop = btnOK2.TabStop = true;

            ugResourceID.DataSource = dt;

            // Only ConcatedValue stays visible; the key columns remain in the data so
            // button2_Click and the role match below can read them.
            foreach (UltraGridColumn col in ugResourceID.DisplayLayout.Bands[0].Columns)
            {
              if(col.Header.Caption != "ConcatedValue")
              {
                col.Hidden = true;
              }
            }

            this.ClientSize = new System.Drawing.Size(245, 345);

            // Login inputs are locked so the grid choice applies to the user already
            // authenticated.
            btnCancel.Visible = btnOK.Visible = false;
            txtPassword.Enabled = false;
            txtUser.Enabled = false;
            cboDomainLDAP.Enabled = false;

            this.ugResourceID.Focus();

            ugResourceID.DisplayLayout.Bands[0].Columns["DESCRIPTION"].SortIndicator = SortIndicator.Ascending;
            ugResourceID.DisplayLayout.Bands[0].Columns["RESOURCE_ID"].SortIndicator = SortIndicator.Ascending;
            // Row 0 is the default choice in case no row matches the logged-in user's role key.
            ugResourceID.Rows[0].Selected = true;
            ugResourceID.Rows[0].Activated = true;

            // try to select the row for the resource_role_key that corresponds to resource_id_key
            decimal idKey = UserContext.getInstance().resourceID_key;

            ApplicationUser userDataSet = RISDataStore.getInstance().getUserDetailByUserID(UserContext.getInstance().userID);
            // Uses the role of the logged-in user's current resource ID key; the first grid row
            // with the same RESOURCE_ROLE_KEY replaces the default selection.
            string roleKey = userDataSet.RESOURCE_ID.FindByRESOURCE_ID_KEY(idKey).RESOURCE_ROLE_KEY.ToString();
            foreach (UltraGridRow row in ugResourceID.Rows)
            {
                if (row.Cells["RESOURCE_ROLE_KEY"].Value.ToString() == roleKey)
                {
                    row.Selected = true;
                    row.Activated = true;
                    break;
                }
            }

            lblResourceIDExplanation.Visible = true;

            // Enter and Escape now go to the second pair, since the first pair is hidden.
            CancelButton = btnCancel2;
            AcceptButton = btnOK2;

            return true;

        }


        private void btnCancel_Click(Object sender, EventArgs e)
        {
            // btnCancel also has DialogResult Cancel from the designer, so ShowDialog callers get
            // Cancel.
            if (mSignatureControl != null)
                mSignatureControl.SignatureVerfied = false; 
            Close();

        }

        public event EventHandler SignatureVerified;

        /// <summary>
        /// Returns the PERSON_KEY of the first APPLICATION_USER row whose USERID equals userID, or
        /// 0 when none matches.
        /// </summary>
        decimal GetPersonKey(string userID)
        {
            decimal pKey = 0;

            ApplicationUser ds = new ApplicationUser();
            RISDataStore.getInstance().getLookupTable(
              ds, ds.APPLICATION_USER, ds.APPLICATION_USER.USERIDColumn, userID);
            if (ds.APPLICATION_USER.Rows.Count > 0)
            {
                pKey = ds.APPLICATION_USER[0].PERSON_KEY;

            }
            return pKey;
        }

        /// <summary>
        /// Joins the first PERSON row's first and last names with one space.
        /// </summary>
        string GetFullName(decimal personKey)
        {
            string fullName = "";

            fullName = RISDataStore.getInstance().getPersonDetails(personKey).PERSON[0].FIRST_NAME + " " +
            RISDataStore.getInstance().getPersonDetails(personKey).PERSON[0].LAST_NAME;

            return fullName;
        }

        #region disable ALT_F4

        private const int WM_SYS_COMMAND = 0x0112;
        private const int SC_CLOSE = 0xF060;
        private const int WM_NC_LBUTTON_DOWN = 0x00A1;
        private const int HT_CAPTION = 0x0002;

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {

            // Swallows the system close command, so Alt+F4 does not close the form; with
            // ControlBox off, the buttons are the way out.
            if ((m.Msg == WM_SYS_COMMAND) && (m.WParam.ToInt32() == SC_CLOSE))
            {
                // Do nothing to prevent user from closing by double clicking the control box, or using alt-f4.
            }
            else if (m.Msg == WM_NC_LBUTTON_DOWN && m.WParam.ToInt32() == HT_CAPTION)
            {
                // Ignore a click on the caption so the window cannot be dragged.
            }

            else
            {
                base.WndProc(ref m);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when the grid has no active row; otherwise the chosen RESOURCE_ID_KEY is
        /// stored before the remaining values are saved.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            UltraGridRow row = ugResourceID.ActiveRow;
            if (row != null)
            {
                mSignatureControl.SignatureResourceIDKey = Convert.ToDecimal(row.Cells["RESOURCE_ID_KEY"].Value);
                SaveValuesAndCloseWindow();
            }
        }

        /// <summary>
        /// btnCancel2 carries DialogResult Cancel, so closing here reports Cancel without touching
        /// the signature control.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void lstResourceID_DoubleClick(object sender, EventArgs e)
        {
            // Sends a double-click on the list through the same path as the second OK button.
            button2_Click(this, null); //we didn't do anything with the paramaters anyway.  this is to avoid compiling error
        }

        /// <summary>
        /// Puts the caret back in the password box each time the form is activated.
        /// </summary>
        private void SignatureVerification_Activated(object sender, EventArgs e)
        {
            txtPassword.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: the grid's column headers are hidden, the first OK and Cancel buttons
        /// start as AcceptButton and CancelButton, and the second pair starts out of the tab order.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            this.txtUser = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblResourceIDExplanation = new System.Windows.Forms.Label();
            this.btnOK2 = new System.Windows.Forms.Button();
            this.btnCancel2 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.cboDomainLDAP = new Velneto.LandeTor.UI.Main_Components.Login.LdapDropDownBox();
            this.ugResourceID = new Infragistics.Win.UltraWinGrid.UltraGrid();
            ((System.ComponentModel.ISupportInitialize)(this.ugResourceID)).BeginInit();
            this.SuspendLayout();
            // 
            // txtUser
            // 
            this.txtUser.Location = new System.Drawing.Point(96, 9);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new System.Drawing.Size(131, 20);
            this.txtUser.TabIndex = 0;
            // 
            // lblName
            // 
            this.lblName.AccessibleName = "UI";
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 12);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(46, 13);
            this.lblName.TabIndex = 0;
            this.lblName.Text = "User ID:";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(96, 36);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '•';
            this.txtPassword.Size = new System.Drawing.Size(131, 20);
            this.txtPassword.TabIndex = 1;
            // 
            // lblPassword
            // 
            this.lblPassword.AccessibleName = "UI";
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(12, 39);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(56, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password:";
            // 
            // btnOK
            // 
            this.btnOK.AccessibleName = "UI";
            this.btnOK.Location = new System.Drawing.Point(12, 105);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 6;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleName = "UI";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(152, 105);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblResourceIDExplanation
            // 
            this.lblResourceIDExplanation.AccessibleName = "UI";
            this.lblResourceIDExplanation.Location = new System.Drawing.Point(9, 110);
            this.lblResourceIDExplanation.Name = "lblResourceIDExplanation";
            this.lblResourceIDExplanation.Size = new System.Drawing.Size(218, 67);
            this.lblResourceIDExplanation.TabIndex = 8;
            this.lblResourceIDExplanation.Text = "Your user account has multiple resource ID's.  Please select the ID under which this order will be signed";
            this.lblResourceIDExplanation.Visible = false;
            // 
            // btnOK2
            // 
            this.btnOK2.AccessibleName = "UI";
            this.btnOK2.Location = new System.Drawing.Point(12, 312);
            this.btnOK2.Name = "btnOK2";
            this.btnOK2.Size = new System.Drawing.Size(75, 23);
            this.btnOK2.TabIndex = 10;
            this.btnOK2.TabStop = false;
            this.btnOK2.Text = "&OK";
            this.btnOK2.UseVisualStyleBackColor = true;
            this.btnOK2.Click += new System.EventHandler(this.button2_Click);
            // 
            // btnCancel2
            // 
            this.btnCancel2.AccessibleName = "UI";
            this.btnCancel2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel2.Location = new System.Drawing.Point(152, 312);
            this.btnCancel2.Name = "btnCancel2";
            this.btnCancel2.Size = new System.Drawing.Size(75, 23);
            this.btnCancel2.TabIndex = 11;
            this.btnCancel2.TabStop = false;
            this.btnCancel2.Text = "&Cancel";
            this.btnCancel2.UseVisualStyleBackColor = true;
            this.btnCancel2.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AccessibleName = "UI";
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(46, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Domain:";
            // 
            // cboDomainLDAP
            // 
            this.cboDomainLDAP.AccessibleName = "Data";
            this.cboDomainLDAP.Location = new System.Drawing.Point(96, 62);
            this.cboDomainLDAP.Name = "cboDomainLDAP";
            this.cboDomainLDAP.SelectedIndex = -1;
            this.cboDomainLDAP.SelectedItem = null;
            this.cboDomainLDAP.Size = new System.Drawing.Size(131, 25);
            this.cboDomainLDAP.TabIndex = 5;
            // 
            // ugResourceID
            // 
            this.ugResourceID.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ExtendLastColumn;
            ultraGridBand1.ColHeadersVisible = false;
            this.ugResourceID.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.ugResourceID.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            this.ugResourceID.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            this.ugResourceID.DisplayLayout.Override.AllowGroupCollapsing = Infragistics.Win.DefaultableBoolean.False;
            this.ugResourceID.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.ugResourceID.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.ugResourceID.DisplayLayout.Override.ColumnHeaderTextOrientation = new Infragistics.Win.TextOrientationInfo(0, Infragistics.Win.TextFlowDirection.Horizontal);
            this.ugResourceID.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.ugResourceID.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this.ugResourceID.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.ugResourceID.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.ugResourceID.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.ugResourceID.Location = new System.Drawing.Point(12, 168);
            this.ugResourceID.Name = "ugResourceID";
            this.ugResourceID.Size = new System.Drawing.Size(218, 134);
            this.ugResourceID.TabIndex = 12;
            this.ugResourceID.Text = "ultraGrid1";
            this.ugResourceID.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // SignatureVerification
            // 
            this.AcceptButton = this.btnOK;
            this.AccessibleName = "UI";
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(239, 344);
            this.ControlBox = false;
            this.Controls.Add(this.ugResourceID);
            this.Controls.Add(this.cboDomainLDAP);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel2);
            this.Controls.Add(this.btnOK2);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtPassword);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtUser);
            this.Controls.Add(this.lblResourceIDExplanation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(211, 24);
            this.Name = "SignatureVerification";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Signature Verification";
            this.Activated += new System.EventHandler(this.SignatureVerification_Activated);
            this.Load += new System.EventHandler(this.SignatureVerification_Load);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.SignatureVerification_Layout);
            ((System.ComponentModel.ISupportInitialize)(this.ugResourceID)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
